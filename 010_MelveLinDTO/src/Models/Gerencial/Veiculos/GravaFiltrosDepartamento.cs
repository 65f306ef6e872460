/*
 * Pairs GerencialFiltroPadraoModel with a FiltrosVeiculoDepartamento that stays null until
 * assigned.
 */
namespace MelveLin.DTO.Models.Gerencial.Veiculos
{
    public class GravaFiltrosDepartamento : GerencialFiltroPadraoModel
    {
        public FiltrosVeiculoDepartamento veiculoDepartamento { get; set; }
    }
}
