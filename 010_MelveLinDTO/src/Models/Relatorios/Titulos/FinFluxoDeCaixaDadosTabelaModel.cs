/*
 * One source row for the table. It holds a due date, the PagarReceber and Tipo texts, the int
 * Origem and Ordem, and decimal Valor, ValorPagamento and ValorDevolucao kept apart, so any
 * netting is left to the code that reads them.
 */
namespace MelveLin.DTO.Models.Relatorios.Titulos
{
    public class FinFluxoDeCaixaDadosTabelaModel
    {
        public int Origem { get; set; }
        public DateTime DtaVencimento { get; set; }
        public string PagarReceber { get; set; }
        public string Identificacao { get; set; }
        public int Ordem { get; set; }
        public decimal Valor { get; set; }
        public decimal ValorPagamento { get; set; }
        public string Tipo { get; set; }
        public decimal ValorDevolucao { get; set; }
    }
}
