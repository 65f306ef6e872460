/*
 * Carries DDA link data: Enviado as an int, barcode, last-change date, optional remittance bank
 * and entry type.
 */
namespace MelveLin.DTO.Models.Financeiro
{
    public class VinculaDadosDDAModel
    {
        public int Enviado { get; set; }
        public string Dda { get; set; }
        public DateTime DtaUltimaAlteracao { get; set; }
        public string CodigoBarra { get; set; }
        public int? BancoRemessa { get; set; }
        public string TipoLancamento { get; set; }
    }
}
