/*
 * Discard movement: inherited Id plus company, Revenda, item, order, counter, and the invoice
 * number, series and transaction type.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class PecMovGestDescarteModel : PecMovGestDescarteBaseModel
    {
        public int Contador { get; set; }
        public int Empresa { get; set; }
        public string ItemEstoque { get; set; }
        public int NumeroNotaFiscal { get; set; }
        public string Ordem { get; set; }
        public int Revenda { get; set; }
        public string SerieNotaFiscal { get; set; }
        public string TipoTransacao { get; set; }
    }
}
