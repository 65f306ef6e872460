/*
 * Maps the part code and description filters to SQL expressions through SQLPaginacaoFiltro; the
 * description filter reads OPS.DESCRICAO, falling back to PIE.DES_ITEM_ESTOQUE when that is null.
 */
using MelveLin.Utils;
using MelveLin.Utils.Model;

namespace MelveLin.DTO.Results.Oficina.Atendimento
{
    public class ManutencaoAtendimentoPecasItemFiltro
    {
        [SQLPaginacaoFiltro("PIE.ITEM_ESTOQUE_PUB")]
        public string ItemEstoquePub { get; set; }

        [SQLPaginacaoFiltro("coalesce( OPS.DESCRICAO, PIE.DES_ITEM_ESTOQUE )")]
        public string Descricao { get; set; }
    }
}
