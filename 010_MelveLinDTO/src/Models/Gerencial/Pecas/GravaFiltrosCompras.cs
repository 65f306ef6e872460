/*
 * Adds the parts purchase options in pecasCompras to the shared filter fields.
 */
namespace MelveLin.DTO.Models.Gerencial.Pecas
{
    public class GravaFiltrosCompras : GerencialFiltroPadraoModel
    {
        public FiltrosPecasCompras pecasCompras { get; set; }
    }
}
