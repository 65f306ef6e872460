/*
 * Declares two nullable filters tied to the unqualified EMPRESA and REVENDA column names.
 */
using MelveLin.Utils.Model;

namespace MelveLin.DTO.Requests.Ecommerce
{
    public class FiltroIntegracao
    {
        [SQLPaginacaoFiltro("EMPRESA")]
        public int? Empresa { get; set; }

        [SQLPaginacaoFiltro("REVENDA")]
        public int? Revenda { get; set; }
    }
}
