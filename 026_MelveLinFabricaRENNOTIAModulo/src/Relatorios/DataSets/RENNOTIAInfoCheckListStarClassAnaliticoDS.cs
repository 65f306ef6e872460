using System.Data;
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Oficina.Modulo;

namespace MelveLin.Fabrica.RENNOTIA.Modulo
{
    /// <summary>
    /// Data set of the StarClass checklist report, analitico view (RelatorioRennotiaInfoCheckListStarClassModulo): tables
    /// dadosCabecalho (the request filters), dadosRevenda, dadosRelatorio, each with the columns of the model it is
    /// filled from.
    /// </summary>
    public class RENNOTIAInfoCheckListStarClassAnaliticoDS : DataSet
    {
        public TabelaRelatorio<InfoCheckListStarClassRequest> dadosCabecalho { get; }
        public TabelaRelatorio<DadosRevendaModel> dadosRevenda { get; }
        public TabelaRelatorio<InfoCheckListStarClassAnaliticoResponse> dadosRelatorio { get; }

        public RENNOTIAInfoCheckListStarClassAnaliticoDS()
        {
            DataSetName = "RENNOTIAInfoCheckListStarClassAnaliticoDS";
            dadosCabecalho = new TabelaRelatorio<InfoCheckListStarClassRequest>("dadosCabecalho");
            Tables.Add(dadosCabecalho);
            dadosRevenda = new TabelaRelatorio<DadosRevendaModel>("dadosRevenda");
            Tables.Add(dadosRevenda);
            dadosRelatorio = new TabelaRelatorio<InfoCheckListStarClassAnaliticoResponse>("dadosRelatorio");
            Tables.Add(dadosRelatorio);
        }
    }
}
