/*
 * Two optional filter values, each tagged with a SQLPaginacaoFiltro attribute that carries a
 * column expression string.
 */
using MelveLin.Utils.Model;

namespace MelveLin.DTO.Models.Financeiro
{
    public class FinLocalizacaoFiltro
    {
        [SQLPaginacaoFiltro("L.LOCALIZACAO")]
        public long? Codigo { get; set; }
        
        [SQLPaginacaoFiltro("L.DES_LOCALIZACAO")]
        public string? Descricao { get; set; }
    }
}
