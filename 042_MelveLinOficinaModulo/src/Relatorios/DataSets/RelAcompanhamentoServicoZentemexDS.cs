using System.Data;

namespace MelveLin.Oficina.Modulo
{
    /// <summary>
    /// Data set of the Zentemex service follow-up report (RelatorioAcompanhamentoServicoZentemexModulo): tables DadosGerais, each with the columns of
    /// the model it is filled from.
    /// </summary>
    public class RelAcompanhamentoServicoZentemexDS : DataSet
    {
        public TabelaRelatorio<MelveLin.DTO.Models.Oficina.RelatorioAcompanhamentoServicoZentemex.DadosCabecalhoModel> DadosGerais { get; }

        public RelAcompanhamentoServicoZentemexDS()
        {
            DataSetName = "RelAcompanhamentoServicoZentemexDS";
            DadosGerais = new TabelaRelatorio<MelveLin.DTO.Models.Oficina.RelatorioAcompanhamentoServicoZentemex.DadosCabecalhoModel>("DadosGerais");
            Tables.Add(DadosGerais);
        }
    }
}
