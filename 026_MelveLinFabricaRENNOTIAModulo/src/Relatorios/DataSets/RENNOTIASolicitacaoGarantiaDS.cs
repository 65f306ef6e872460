using System.Data;
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.Oficina.Modulo;

namespace MelveLin.Fabrica.RENNOTIA.Modulo
{
    /// <summary>
    /// Data set of the warranty request report (RelatorioRennotiaSolicitacaoGarantiaModulo): tables DadosGerais,
    /// DadosConsulta, DadosTotalizadoresTabela, each with the columns of the model it is filled from.
    /// </summary>
    public class RENNOTIASolicitacaoGarantiaDS : DataSet
    {
        public TabelaRelatorio<DadosCabecalhoRelatorioConsultaGarantiaRENNOTIAModel> DadosGerais { get; }
        public TabelaRelatorio<SGZeradaModel> DadosConsulta { get; }
        public TabelaRelatorio<MostraTotalizadoresRelatorioSolicitacaoGarantiaRENNOTIA> DadosTotalizadoresTabela { get; }

        public RENNOTIASolicitacaoGarantiaDS()
        {
            DataSetName = "RENNOTIASolicitacaoGarantiaDS";
            DadosGerais = new TabelaRelatorio<DadosCabecalhoRelatorioConsultaGarantiaRENNOTIAModel>("DadosGerais");
            Tables.Add(DadosGerais);
            DadosConsulta = new TabelaRelatorio<SGZeradaModel>("DadosConsulta");
            Tables.Add(DadosConsulta);
            DadosTotalizadoresTabela = new TabelaRelatorio<MostraTotalizadoresRelatorioSolicitacaoGarantiaRENNOTIA>("DadosTotalizadoresTabela");
            Tables.Add(DadosTotalizadoresTabela);
        }
    }
}
