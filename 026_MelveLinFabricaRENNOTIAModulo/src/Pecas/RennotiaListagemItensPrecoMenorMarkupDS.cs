using System.Data;
using MelveLin.DTO.Models.Fabrica.RENNOTIA.Pecas.ListagemItensPrecoMenorMarkup;
using MelveLin.Oficina.Modulo;

namespace MelveLin.Fabrica.RENNOTIA.Modulo
{
    /// <summary>
    /// Data set of the parts-below-markup report (RelatorioRennotiaItensPrecoMenorMarkupModulo): tables Itens, DadosGerais,
    /// each with the columns of the model it is filled from.
    /// </summary>
    public class RennotiaListagemItensPrecoMenorMarkupDS : DataSet
    {
        public TabelaRelatorio<ResponsePesquisarModel> Itens { get; }
        public TabelaRelatorio<RelatorioItensDadosGeraisModel> DadosGerais { get; }

        public RennotiaListagemItensPrecoMenorMarkupDS()
        {
            DataSetName = "RennotiaListagemItensPrecoMenorMarkupDS";
            Itens = new TabelaRelatorio<ResponsePesquisarModel>("Itens");
            Tables.Add(Itens);
            DadosGerais = new TabelaRelatorio<RelatorioItensDadosGeraisModel>("DadosGerais");
            Tables.Add(DadosGerais);
        }
    }
}
