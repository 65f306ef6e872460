/*
 * Holds optional filter values, each tagged with an SQLPaginacaoFiltroAttribute naming a column
 * under alias G; unset values are null.
 */
using MelveLin.Utils.Model;

namespace MelveLin.DTO.Models.Faturamento
{
    public class FatGrupoClienteFiltro
    {
        [SQLPaginacaoFiltroAttribute("G.GRUPO_CLIENTE")]
        public long? Codigo { get; set; }

        [SQLPaginacaoFiltroAttribute("G.DES_GRUPO_CLIENTE")]
        public string Descricao { get; set; }
    }
}
