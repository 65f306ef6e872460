/*
 * Data for a customer discard receipt: receipt number and text, item and its group, quantity,
 * invoice, customer name and tax id, and the dealer's city, street and street number.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class PecReciboGestDescarteClienteModel
    {
        public string CidadeRevenda { get; set; }
        public string TextoRecibo { get; set; }
        public string DescricaoItem { get; set; }
        public decimal QuantidadeRecibo { get; set; }
        public string NotaFiscal { get; set; }
        public string NomeCliente { get; set; }
        public string CpfCliente { get; set; }
        public string GrupoPeca { get; set; }
        public string EnderecoRevenda { get; set; }
        public int NroEnderecoRevenda { get; set; }
        public long NroRecibo { get; set; }
    }
}
