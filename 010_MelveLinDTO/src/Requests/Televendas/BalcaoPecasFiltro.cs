/*
 * Gives the counter-parts listing an item-code filter marked with the column expression
 * PIE.ITEM_ESTOQUE_PUB through SQLPaginacaoFiltro, plus company, dealer and contact context.
 */
using MelveLin.Utils.Model;

namespace MelveLin.DTO.Requests.Televendas
{
    public class BalcaoPecasFiltro
    {
        [SQLPaginacaoFiltro("PIE.ITEM_ESTOQUE_PUB")]
        public string ItemEstoquePub { get; set; }
    }

    public class DadosAdicionaisBalcaoPecas
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
    }
}
