/*
 * Tags each paged filter property with a column expression through SQLPaginacaoFiltro.
 * CodigoEstoque is nullable, so it can be left unset.
 */
using MelveLin.Utils.Model;

namespace MelveLin.DTO.Models.Pecas
{
    public class SelPecaFiltroPaginadoOutrasInformacoesModel
    {
        [SQLPaginacaoFiltro("PIE.ITEM_ESTOQUE_PUB")]
        public string ItemEstoquePublico { get; set; }

        [SQLPaginacaoFiltro("PIE.COD_REFERENCIA_RENNOTIA")]
        public string Referencia { get; set; }

        [SQLPaginacaoFiltro("PIE.ITEM_ESTOQUE")]
        public int? CodigoEstoque { get; set; }
    }
}
