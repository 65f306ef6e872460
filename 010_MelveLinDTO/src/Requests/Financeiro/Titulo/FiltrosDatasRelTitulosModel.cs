/*
 * Date filters for the títulos report: six DataPeriodoInicioFimModel ranges, one per kind of date,
 * an optional TipoData choice, and three flags for counting paid, returned and refunded values
 * within the period.
 */
using MelveLin.DTO.Models.Relatorios;
using MelveLin.DTO.Models.Relatorios.Titulos;

namespace MelveLin.DTO.Requests.Financeiro.Titulo
{
    public class FiltrosDatasRelTitulosModel
    {
        public DataPeriodoInicioFimModel Data { get; set; }
        public DataPeriodoInicioFimModel DataOperacao { get; set; }
        public DataPeriodoInicioFimModel DataVencimento { get; set; }
        public DataPeriodoInicioFimModel DataPagamento { get; set; }
        public DataPeriodoInicioFimModel DataDevolucaoBanco { get; set; }
        public DataPeriodoInicioFimModel DataDevolucaoCliente { get; set; }
        /// <summary>
        /// TipoData is nullable, so no date type need be chosen.
        /// </summary>
        public RelTitulosTiposEnum? TipoData { get; set; }
        public bool ConsiderarValorPagoNoPeriodo { get; set; }
        public bool ConsiderarValorDevolvidoNoPeriodo { get; set; }
        public bool ConsiderarValorDevolucaoNoPeriodo { get; set; }
    }
}
