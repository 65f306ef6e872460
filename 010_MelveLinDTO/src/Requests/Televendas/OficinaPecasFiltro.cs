/*
 * Pairs a workshop-parts filter marked with PIE.ITEM_ESTOQUE_PUB through SQLPaginacaoFiltro with
 * context data in which Kit, TopmotiveIdCesta and NroSolicitacao are optional.
 */
using MelveLin.Utils.Model;

namespace MelveLin.DTO.Requests.Televendas
{
    public class OficinaPecasFiltro
    {
        [SQLPaginacaoFiltro("PIE.ITEM_ESTOQUE_PUB")]
        public string ItemEstoquePub { get; set; }
    }

    public class DadosAdicionaisOficinaPecas
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public long Contato { get; set; }
        public int? Kit { get; set; }
        public long? TopmotiveIdCesta { get; set; }       
        public int? NroSolicitacao { get; set; }
    }
}
