/*
 * Filter fields for paging queries; each attribute ties a property to the aliased SQL column it
 * filters.
 */
using MelveLin.Utils.Model;

namespace MelveLin.DTO.Models.Oficina
{
    public class SelRegistroOfiServicoFiltroModel
    {
        [SQLPaginacaoFiltro("OSO.SERVICO")] 
        public int? Servico { get; set; }

        [SQLPaginacaoFiltro("OMO.DES_RESUMIDA")]
        public string DesResumida { get; set; }
    }
}
