/*
 * Groups the seven tables of one report in a single DataSet, all built once in the constructor.
 * Each table is created under its name, registered in Tables and kept in a get-only property that
 * refers to that same instance. Rows added through a property are therefore rows of this data set.
 */
using System.Data;

namespace MelveLin.Oficina.Modulo
{
    /// <summary>
    /// Data set of the service control report of the OAP (RelatorioControleServicoOapModulo): tables dadosRevenda, dadosBasicos, dadosClienteProprietario, dadosComerciaisClientePagador, dadosBasicosClientePagador, dadosReclamacoes, dadosSolicitacoes,
    /// each with the columns of the model it is filled from.
    /// </summary>
    public class RelControleServicoOapDS : DataSet
    {
        /// <summary>
        /// TabelaRelatorio must be a DataTable, since Tables.Add accepts it. The property is
        /// assigned only in the constructor, so it never drifts from the instance held in Tables.
        /// </summary>
        public TabelaRelatorio<MelveLin.DTO.Models.Geral.DadosIdentificacaoRevendaParaOrcamento> dadosRevenda { get; }
        public TabelaRelatorio<MelveLin.DTO.Models.Oficina.ControleServicoOapDadosBasicos> dadosBasicos { get; }
        public TabelaRelatorio<MelveLin.DTO.Models.Geral.Compartilhado.ControleServicoOapDadosCliente> dadosClienteProprietario { get; }
        public TabelaRelatorio<MelveLin.DTO.Models.Geral.Compartilhado.ControleServicoOapDadosCliente> dadosComerciaisClientePagador { get; }
        public TabelaRelatorio<MelveLin.DTO.Models.Faturamento.FatClienteModel> dadosBasicosClientePagador { get; }
        public TabelaRelatorio<MelveLin.DTO.Models.Oficina.ControleServicoOapReclamacao> dadosReclamacoes { get; }
        public TabelaRelatorio<MelveLin.DTO.Models.Oficina.ControleServicoOapSolicitacao> dadosSolicitacoes { get; }

        public RelControleServicoOapDS()
        {
            DataSetName = "RelControleServicoOapDS";
            dadosRevenda = new TabelaRelatorio<MelveLin.DTO.Models.Geral.DadosIdentificacaoRevendaParaOrcamento>("dadosRevenda");
            // Tables.Add throws DuplicateNameException for a second table with the same name, so
            // every name string here must stay unique. Add order also fixes positions:
            // dadosRevenda is Tables[0] and dadosSolicitacoes Tables[6].
            Tables.Add(dadosRevenda);
            dadosBasicos = new TabelaRelatorio<MelveLin.DTO.Models.Oficina.ControleServicoOapDadosBasicos>("dadosBasicos");
            Tables.Add(dadosBasicos);
            dadosClienteProprietario = new TabelaRelatorio<MelveLin.DTO.Models.Geral.Compartilhado.ControleServicoOapDadosCliente>("dadosClienteProprietario");
            Tables.Add(dadosClienteProprietario);
            // Uses the same model as dadosClienteProprietario, so only the table name tells the
            // two apart.
            dadosComerciaisClientePagador = new TabelaRelatorio<MelveLin.DTO.Models.Geral.Compartilhado.ControleServicoOapDadosCliente>("dadosComerciaisClientePagador");
            Tables.Add(dadosComerciaisClientePagador);
            dadosBasicosClientePagador = new TabelaRelatorio<MelveLin.DTO.Models.Faturamento.FatClienteModel>("dadosBasicosClientePagador");
            Tables.Add(dadosBasicosClientePagador);
            dadosReclamacoes = new TabelaRelatorio<MelveLin.DTO.Models.Oficina.ControleServicoOapReclamacao>("dadosReclamacoes");
            Tables.Add(dadosReclamacoes);
            dadosSolicitacoes = new TabelaRelatorio<MelveLin.DTO.Models.Oficina.ControleServicoOapSolicitacao>("dadosSolicitacoes");
            Tables.Add(dadosSolicitacoes);
        }
    }
}
