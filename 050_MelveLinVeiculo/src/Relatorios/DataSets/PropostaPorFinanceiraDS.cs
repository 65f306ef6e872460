/*
 * Builds an empty set of ten report tables: one header table and nine that share the
 * ConsultaPropostaPorFinanceiraResult columns and differ only by name. Because of that, the table
 * a result row is put in is what decides its grouping. The constructor passes every table through
 * Adiciona, which registers it in Tables and hands the same instance back for the property, so no
 * table ends up assigned but unregistered. Tables therefore holds the tables in constructor order,
 * starting with DadosCabecalho.
 */
using MelveLin.DTO.Models.Veiculo;
using MelveLin.Oficina.Modulo;
using System.Data;

namespace MelveLin.Veiculo.Modulo
{
    /// <summary>
    /// Data set of the proposals-by-financing-company reports (RelatorioPropostaPorFinanceiraModulo,
    /// RelatorioResumosPropostaPorFinanceiraModulo): the header table DadosCabecalho and one table of
    /// ConsultaPropostaPorFinanceiraResult rows per grouping of the listing and of the summaries.
    /// </summary>
    public class PropostaPorFinanceiraDS : DataSet
    {
        public TabelaRelatorio<RelatorioPropostaPorFinanceiraCabecalho> DadosCabecalho { get; }
        public TabelaRelatorio<ConsultaPropostaPorFinanceiraResult> DadosFinanceiraPropostaDepartamento { get; }
        public TabelaRelatorio<ConsultaPropostaPorFinanceiraResult> DadosFinanceiraPropostaCaixa { get; }
        public TabelaRelatorio<ConsultaPropostaPorFinanceiraResult> DadosFinanceiraPropostaFinanceira { get; }
        public TabelaRelatorio<ConsultaPropostaPorFinanceiraResult> DadosFinanceiraPropostaVendedor { get; }
        public TabelaRelatorio<ConsultaPropostaPorFinanceiraResult> DadosFinanceiraPropostaGeral { get; }
        /// <summary>
        /// There are four summary tables, for Vendedor, Caixa, Financeira and Departamento. Geral
        /// has a listing table above but no summary table.
        /// </summary>
        public TabelaRelatorio<ConsultaPropostaPorFinanceiraResult> ResumoVendedorPropostaFinanceira { get; }
        public TabelaRelatorio<ConsultaPropostaPorFinanceiraResult> ResumoCaixaPropostaFinanceira { get; }
        public TabelaRelatorio<ConsultaPropostaPorFinanceiraResult> ResumoFinanceiraPropostaFinanceira { get; }
        public TabelaRelatorio<ConsultaPropostaPorFinanceiraResult> ResumoDepartamentoPropostaFinanceira { get; }

        public PropostaPorFinanceiraDS()
        {
            DataSetName = "PropostaPorFinanceiraDS";
            // Adiciona infers TModel from the table it is given, so each line only needs to build
            // the concrete TabelaRelatorio.
            DadosCabecalho = Adiciona(new TabelaRelatorio<RelatorioPropostaPorFinanceiraCabecalho>("DadosCabecalho"));
            DadosFinanceiraPropostaDepartamento = Adiciona(new TabelaRelatorio<ConsultaPropostaPorFinanceiraResult>("DadosFinanceiraPropostaDepartamento"));
            DadosFinanceiraPropostaCaixa = Adiciona(new TabelaRelatorio<ConsultaPropostaPorFinanceiraResult>("DadosFinanceiraPropostaCaixa"));
            DadosFinanceiraPropostaFinanceira = Adiciona(new TabelaRelatorio<ConsultaPropostaPorFinanceiraResult>("DadosFinanceiraPropostaFinanceira"));
            DadosFinanceiraPropostaVendedor = Adiciona(new TabelaRelatorio<ConsultaPropostaPorFinanceiraResult>("DadosFinanceiraPropostaVendedor"));
            DadosFinanceiraPropostaGeral = Adiciona(new TabelaRelatorio<ConsultaPropostaPorFinanceiraResult>("DadosFinanceiraPropostaGeral"));
            ResumoVendedorPropostaFinanceira = Adiciona(new TabelaRelatorio<ConsultaPropostaPorFinanceiraResult>("ResumoVendedorPropostaFinanceira"));
            ResumoCaixaPropostaFinanceira = Adiciona(new TabelaRelatorio<ConsultaPropostaPorFinanceiraResult>("ResumoCaixaPropostaFinanceira"));
            ResumoFinanceiraPropostaFinanceira = Adiciona(new TabelaRelatorio<ConsultaPropostaPorFinanceiraResult>("ResumoFinanceiraPropostaFinanceira"));
            ResumoDepartamentoPropostaFinanceira = Adiciona(new TabelaRelatorio<ConsultaPropostaPorFinanceiraResult>("ResumoDepartamentoPropostaFinanceira"));
        }

        /// <summary>
        /// Adiciona is generic so that each property keeps its exact TabelaRelatorio&lt;TModel&gt;
        /// type instead of the plain DataTable that Tables.Add works with. The table passed in is
        /// the one returned.
        /// </summary>
        private TabelaRelatorio<TModel> Adiciona<TModel>(TabelaRelatorio<TModel> tabela)
        {
            // A duplicate table name throws here, so the constructor fails before the property is
            // assigned.
            Tables.Add(tabela);
            return tabela;
        }
    }
}
