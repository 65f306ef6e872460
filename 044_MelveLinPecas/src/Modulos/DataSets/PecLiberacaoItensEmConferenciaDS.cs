using System;
using System.Data;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Oficina.Modulo;

namespace MelveLin.Pecas.Modulos
{
    /// <summary>
    /// Data set of the PecLiberacaoItensEmConferencia report (RelatorioPecLiberacaoItensEmConferenciaModulo): tables DadosLocacao, DadosIniciais, DadosNotaSerie, each with the columns of the model (or the
    /// values) it is filled from.
    /// </summary>
    public class PecLiberacaoItensEmConferenciaDS : DataSet
    {
        public TabelaRelatorio<RegistroCompletoModel> DadosLocacao { get; }
        public TabelaRelatorio<RelatorioItensEmConferenciaDadosIniciais> DadosIniciais { get; }
        public TabelaRelatorio<RelatorioNotaSerieResult> DadosNotaSerie { get; }

        public PecLiberacaoItensEmConferenciaDS()
        {
            DataSetName = "PecLiberacaoItensEmConferenciaDS";
            DadosLocacao = new TabelaRelatorio<RegistroCompletoModel>("DadosLocacao");
            Tables.Add(DadosLocacao);
            DadosIniciais = new TabelaRelatorio<RelatorioItensEmConferenciaDadosIniciais>("DadosIniciais");
            Tables.Add(DadosIniciais);
            DadosNotaSerie = new TabelaRelatorio<RelatorioNotaSerieResult>("DadosNotaSerie");
            Tables.Add(DadosNotaSerie);
        }
    }
}
