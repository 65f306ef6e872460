/*
 * Filter with a single property, tied by SQLPaginacaoFiltro to the name CATEGORIA_OS.
 */
using MelveLin.Utils.Model;

namespace MelveLin.DTO.Requests.Oficina
{
    public class OfiCategoriaOsFiltro
    {
        /// <summary>
        /// CATEGORIA_OS
        /// </summary>
        [SQLPaginacaoFiltro("CATEGORIA_OS")]
        public string CategoriaOs { get; set; }
    }
}
