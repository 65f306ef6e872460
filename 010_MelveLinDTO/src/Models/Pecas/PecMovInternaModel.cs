/*
 * Internal movement of an item: key from the base type, quantity and total value, and two invoice
 * blocks, Mi and Entrada, each with number, series, transaction type, counter, date and status;
 * PecMovInternaUpdateModel copies these members one by one.
 */
namespace MelveLin.DTO.Models.Pecas
{
    public class PecMovInternaModel : PecMovInternaBaseModel
    {
        public int ContadorEntrada { get; set; }
        public int ContadorMi { get; set; }
        public DateTime DtaNfEntrada { get; set; }
        public DateTime DtaNfMi { get; set; }
        public string ItemEstoque { get; set; }
        public int NumeroNotaFiscalEntrada { get; set; }
        public int NumeroNotaFiscalMi { get; set; }
        public decimal Quantidade { get; set; }
        public string SerieNotaFiscalEntrada { get; set; }
        public string SerieNotaFiscalMi { get; set; }
        public string StatusEntrada { get; set; }
        public string StatusMi { get; set; }
        public string TipoTransacaoEntrada { get; set; }
        public string TipoTransacaoMi { get; set; }
        public decimal ValTotalItem { get; set; }
    }
}
