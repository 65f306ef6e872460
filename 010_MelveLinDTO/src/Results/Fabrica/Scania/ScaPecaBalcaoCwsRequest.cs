/*
 * Input for a counter parts sale: company, dealer, invoice number and series, transaction type,
 * Contador, operation location, contact, customer and user; invoice number and contact are long.
 */
namespace MelveLin.DTO.Results.Fabrica.Scania
{
    public class ScaPecaBalcaoCwsRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long NumeroNotaFiscal { get; set; }
        public string SerieNotaFiscal { get; set; }
        public string TipoTransacao { get; set; }
        public int Contador { get; set; }
        public int IdLocalOperacao { get; set; }
        public long Contato { get; set; }
        public int IdCliente { get; set; }
        public int Usuario { get; set; }
    }
}
