/*
 * Keys an invoice by company, branch, number, series and transaction type, and carries a counter.
 */
namespace MelveLin.DTO.Models.CRM
{
    public class ParametrosItensNotaFiscal
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int NumeroNotaFiscal { get; set; }
        public string SerieNotaFiscal { get; set; }
        public string TipoTransacao { get; set; }
        /// <summary>
        /// Contador is nullable but starts at 0, so it is empty only when a caller sets null
        /// explicitly.
        /// </summary>
        public int? Contador { get; set; } = 0;
    }
}
