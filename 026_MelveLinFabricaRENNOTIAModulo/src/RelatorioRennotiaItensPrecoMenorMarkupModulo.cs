/*
 * Builds the listing of items priced below a given markup and returns it as bytes. GerarRelatorio
 * runs the search with the request's company, dealer, categories, markup, price base and stock
 * options. If nothing is found it throws with code 412; otherwise it inserts the items and a
 * header holding only the dealer's trade name, then renders the report.
 */
using MelveLin.DTO.Models.Fabrica.RENNOTIA.Pecas.ListagemItensPrecoMenorMarkup;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.RENNOTIA.Modulo.Pecas;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Fabrica.RENNOTIA.Modulo;

public class RelatorioRennotiaItensPrecoMenorMarkupModulo
{
    #region  ATRIBUTOS

    private const string NOME_RELATORIO = "RennotiaListagemItensPrecoMenorMarkup";

    #endregion

    /// <summary>
    /// Runs the search, checks the result, fills a new data set and renders it.
    /// </summary>
    public byte[] GerarRelatorio(RequestImprimirModel model)
    {
        RennotiaListagemItensPrecoMenorMarkupModulo reportModule = new RennotiaListagemItensPrecoMenorMarkupModulo(null);

        var items = reportModule.Pesquisar(new()
        {
            Empresa = model.Empresa,
            Revenda = model.Revenda,
            Categorias = model.Categorias,
            Markup = model.Markup,
            OpcaoPrecoBase = model.OpcaoPrecoBase,
            OpcaoEstoque = model.OpcaoEstoque
        });

        // The search runs before the trade-name lookup, so an empty result throws without that
        // lookup.
        if (!items.IsAny())
        {
            throw new BeltaroException("Nenhum registro foi encontrado!", null, 412, "", null);
        }

        var gerRevendaModulo = new GerRevendaModulo();
        var nomeFantasia = gerRevendaModulo.RetornaNomeFantasia(model.Empresa, model.Revenda);

        var modelDateSet = new RennotiaListagemItensPrecoMenorMarkupDS();

        // Items and header go into a data set created for this call, so separate calls share no
        // rows.
        GerenciadorDataSet.Insere(modelDateSet.Itens, items.ToArray());
        GerenciadorDataSet.Insere(modelDateSet.DadosGerais, new RelatorioItensDadosGeraisModel
        {
            NomeFantasia = nomeFantasia
        });

        return RelatoriosModulo.GeraRelatorio(NOME_RELATORIO, modelDateSet);
    }
}
