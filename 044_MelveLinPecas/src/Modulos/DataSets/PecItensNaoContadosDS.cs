using System;
using System.Data;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Oficina.Modulo;

namespace MelveLin.Pecas.Modulos
{
    /// <summary>
    /// Data set of the PecItensNaoContados report (RelatorioPecItensNaoContadosModulo): tables DadosGeral, DadosTabela, each with the columns of the model (or the
    /// values) it is filled from.
    /// </summary>
    public class PecItensNaoContadosDS : DataSet
    {
        public TabelaRelatorio<RelatorioItensNaoContadosDadosGeralModel> DadosGeral { get; }
        public TabelaRelatorio<ConsultaItensNaoContadosModel> DadosTabela { get; }

        public PecItensNaoContadosDS()
        {
            DataSetName = "PecItensNaoContadosDS";
            DadosGeral = new TabelaRelatorio<RelatorioItensNaoContadosDadosGeralModel>("DadosGeral");
            Tables.Add(DadosGeral);
            DadosTabela = new TabelaRelatorio<ConsultaItensNaoContadosModel>("DadosTabela");
            Tables.Add(DadosTabela);
        }
    }
}
