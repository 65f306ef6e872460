using System;
using System.Data;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Oficina.Modulo;

namespace MelveLin.Pecas.Modulos
{
    /// <summary>
    /// Data set of the ProvidenciaComprador report (RelatorioProvidenciaCompradorModulo): tables ProvidenciaComprador, DadosGeral, each with the columns of the model (or the
    /// values) it is filled from.
    /// </summary>
    public class ProvidenciaCompradorDS : DataSet
    {
        public TabelaRelatorio<ProvidenciaCompradorModel> ProvidenciaComprador { get; }
        public TabelaRelatorio<RelatorioDadosGeralModel> DadosGeral { get; }

        public ProvidenciaCompradorDS()
        {
            DataSetName = "ProvidenciaCompradorDS";
            ProvidenciaComprador = new TabelaRelatorio<ProvidenciaCompradorModel>("ProvidenciaComprador");
            Tables.Add(ProvidenciaComprador);
            DadosGeral = new TabelaRelatorio<RelatorioDadosGeralModel>("DadosGeral");
            Tables.Add(DadosGeral);
        }
    }
}
