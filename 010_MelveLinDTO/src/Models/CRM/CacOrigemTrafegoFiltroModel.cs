/*
 * Holds optional filter values, each tagged with SQLPaginacaoFiltroAttribute carrying
 * ORIGEM_TRAFEGO or DES_ORIGEM_TRAFEGO.
 */
using MelveLin.Utils.Model;

namespace MelveLin.DTO.Models.CRM
{
    public class CacOrigemTrafegoFiltroModel
    {
        [SQLPaginacaoFiltroAttribute("ORIGEM_TRAFEGO")]
        public int? Codigo { get; set; }

        [SQLPaginacaoFiltroAttribute("DES_ORIGEM_TRAFEGO")]
        public string Descricao { get; set; } 
    }
}
