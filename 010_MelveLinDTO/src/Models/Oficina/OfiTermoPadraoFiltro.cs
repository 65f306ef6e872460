/*
 * Each string is tagged with a column name through SQLPaginacaoFiltro, and both default to null.
 */
using MelveLin.Utils.Model;

namespace MelveLin.DTO.Models.Oficina
{
    public class OfiTermoPadraoFiltro
    {
        [SQLPaginacaoFiltro("TERMO")]
        public string Termo { get; set; }
        [SQLPaginacaoFiltro("DECRICAO")]
        public string Decricao { get; set; }
    }
}
