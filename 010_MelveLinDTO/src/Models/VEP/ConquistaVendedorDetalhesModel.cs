/*
 * One sale row in a seller's conquest details: the client code and name, with an optional invoice
 * number and value.
 */
namespace MelveLin.DTO.Models.VEP
{
    public class ConquistaVendedorDetalhesModel
    {
        public int CodigoCliente { get; set; }
        public string NomeCliente { get; set; }
        public long? NumeroNotaFiscal { get; set; }
        public string SerieNotaFiscal { get; set; }
        public string Transacao { get; set; }
        public decimal? Valor { get; set; }
    }
}
