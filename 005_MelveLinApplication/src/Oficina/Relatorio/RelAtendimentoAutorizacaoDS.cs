using System.Data;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Oficina.Modulo;

namespace MelveLin.Application.Oficina.Relatorio
{
    /// <summary>
    /// Data set of the service authorization report (RelatorioAtendimentoAutorizacao): tables DadosIniciais,
    /// DadosCliente, DadosVeiculo and DadosSolicitacoes, each with the columns of the model it is filled from.
    /// </summary>
    public class RelAtendimentoAutorizacaoDS : DataSet
    {
        public TabelaRelatorio<RelAutorizacaoDadosIniciais> DadosIniciais { get; }
        public TabelaRelatorio<RelAutorizacaoDadosCliente> DadosCliente { get; }
        public TabelaRelatorio<RelAutorizacaoDadosVeiculo> DadosVeiculo { get; }
        public TabelaRelatorio<ObterOfiSolicitacoesRelatorio> DadosSolicitacoes { get; }

        public RelAtendimentoAutorizacaoDS()
        {
            DataSetName = "RelAtendimentoAutorizacaoDS";
            DadosIniciais = new TabelaRelatorio<RelAutorizacaoDadosIniciais>("DadosIniciais");
            Tables.Add(DadosIniciais);
            DadosCliente = new TabelaRelatorio<RelAutorizacaoDadosCliente>("DadosCliente");
            Tables.Add(DadosCliente);
            DadosVeiculo = new TabelaRelatorio<RelAutorizacaoDadosVeiculo>("DadosVeiculo");
            Tables.Add(DadosVeiculo);
            DadosSolicitacoes = new TabelaRelatorio<ObterOfiSolicitacoesRelatorio>("DadosSolicitacoes");
            Tables.Add(DadosSolicitacoes);
        }
    }
}
