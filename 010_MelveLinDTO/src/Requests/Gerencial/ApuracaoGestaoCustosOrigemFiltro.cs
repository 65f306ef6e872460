/*
 * Like the module filter, pairs each optional property with a column expression via
 * SQLPaginacaoFiltro.
 */
using MelveLin.Utils.Model;

namespace MelveLin.DTO.Requests.Gerencial
{
    public class ApuracaoGestaoCustosOrigemFiltro
    {
        [SQLPaginacaoFiltro("FO.ORIGEM")]
        public int? Origem { get; set; }

        [SQLPaginacaoFiltro("FO.DES_ORIGEM")]
        public string DesOrigem { get; set; }
    }
}
