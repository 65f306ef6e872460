/*
 * Builds the typed data set that one report binds to: six named tables, one per model, created and
 * registered in the constructor. Each table can be reached through its typed property or by name
 * through Tables.
 */
using System.Data;
using MelveLin.DTO.Models.Financeiro;
using MelveLin.Oficina.Modulo;

namespace MelveLin.Financeiro.Modulos
{
    /// <summary>
    /// Data set of the MovimentacaoFinanceira report (RelatorioMovimentacaoFinanceiraModulo): tables Parametros,
    /// Cabecalho, Consulta, TotalReceber, TotalPagar and Movimentos, each with the columns of the model it is
    /// filled from.
    /// </summary>
    public class MovimentacaoFinanceiraDS : DataSet
    {
        public TabelaRelatorio<MovimentacaoFinanceiraImpParamModel> Parametros { get; }
        public TabelaRelatorio<MovimentacaoFinanceiraCabecalhoModel> Cabecalho { get; }
        public TabelaRelatorio<MovimentacaoFinanceiraConsultaModel> Consulta { get; }
        /// <summary>
        /// TotalReceber and TotalPagar share one model type and differ only by table name, so the
        /// two sets of totals are told apart by that name alone.
        /// </summary>
        public TabelaRelatorio<MovimentacaoFinanceiraTotaisModel> TotalReceber { get; }
        public TabelaRelatorio<MovimentacaoFinanceiraTotaisModel> TotalPagar { get; }
        public TabelaRelatorio<MovimentacaoFinanceiraModel> Movimentos { get; }

        public MovimentacaoFinanceiraDS()
        {
            // The data set name is set first, and each table is added to Tables right after it is
            // built, so each property and its Tables entry hold the same instance.
            DataSetName = "MovimentacaoFinanceiraDS";
            Parametros = new TabelaRelatorio<MovimentacaoFinanceiraImpParamModel>("Parametros");
            Tables.Add(Parametros);
            Cabecalho = new TabelaRelatorio<MovimentacaoFinanceiraCabecalhoModel>("Cabecalho");
            Tables.Add(Cabecalho);
            Consulta = new TabelaRelatorio<MovimentacaoFinanceiraConsultaModel>("Consulta");
            Tables.Add(Consulta);
            TotalReceber = new TabelaRelatorio<MovimentacaoFinanceiraTotaisModel>("TotalReceber");
            Tables.Add(TotalReceber);
            TotalPagar = new TabelaRelatorio<MovimentacaoFinanceiraTotaisModel>("TotalPagar");
            Tables.Add(TotalPagar);
            Movimentos = new TabelaRelatorio<MovimentacaoFinanceiraModel>("Movimentos");
            Tables.Add(Movimentos);
        }
    }
}
