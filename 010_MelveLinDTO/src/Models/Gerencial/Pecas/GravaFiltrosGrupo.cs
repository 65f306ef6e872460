/*
 * Adds the parts group options in pecasGrupo to the shared filter fields.
 */
namespace MelveLin.DTO.Models.Gerencial.Pecas
{
    public class GravaFiltrosGrupo : GerencialFiltroPadraoModel
    {
        public FiltrosPecasGrupo pecasGrupo { get; set; }
    }
}
