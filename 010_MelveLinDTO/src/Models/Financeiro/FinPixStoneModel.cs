/*
 * A flat record for one Pix entry: its identifiers, account, company and reseller, amount,
 * customer, operation date, status and linked title number. It has no validation or behaviour of
 * its own.
 */
namespace MelveLin.DTO.Models.Financeiro
{
    public class FinPixStoneModel
    {
        public string IdentificadorEntrada { get; set; }
        public string IdentificadorPix { get; set; }
        public string AccountId { get; set; }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public decimal Valor { get; set; }
        public int Cliente { get; set; }
        public DateTime DataOperacao { get; set; }
        /// <summary>
        /// Tipo is a char, so an instance whose Tipo was never set holds '\0' rather than null.
        /// </summary>
        public char Tipo { get; set; }
        public string Status { get; set; }
        public string IdentificadorTransacao { get; set; }
        public long Titulo { get; set; }
        public int Operacao { get; set; }
    }
}
