using System.Data;
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Oficina.Modulo;

namespace MelveLin.Fabrica.RENNOTIA.Modulo
{
    /// <summary>
    /// Data set of the StarClass checklist report, resumo view (RelatorioRennotiaInfoCheckListStarClassModulo): tables
    /// dadosCabecalho (the request filters), dadosRevenda, dadosRelatorio, each with the columns of the model it is
    /// filled from.
    /// </summary>
    public class RENNOTIAInfoCheckListStarClassResumoDS : DataSet
    {
        public TabelaRelatorio<InfoCheckListStarClassRequest> dadosCabecalho { get; }
        public TabelaRelatorio<DadosRevendaModel> dadosRevenda { get; }
        public TabelaRelatorio<InfoCheckListStarClassResumoResponse> dadosRelatorio { get; }

        public RENNOTIAInfoCheckListStarClassResumoDS()
        {
            DataSetName = "RENNOTIAInfoCheckListStarClassResumoDS";
            dadosCabecalho = new TabelaRelatorio<InfoCheckListStarClassRequest>("dadosCabecalho");
            Tables.Add(dadosCabecalho);
            dadosRevenda = new TabelaRelatorio<DadosRevendaModel>("dadosRevenda");
            Tables.Add(dadosRevenda);
            dadosRelatorio = new TabelaRelatorio<InfoCheckListStarClassResumoResponse>("dadosRelatorio");
            Tables.Add(dadosRelatorio);
        }
    }
}
