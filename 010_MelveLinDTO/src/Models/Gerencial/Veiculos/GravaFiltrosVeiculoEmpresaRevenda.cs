/*
 * Pairs GerencialFiltroPadraoModel with a FiltrosVeiculoEmpresaRevenda that stays null until
 * assigned.
 */
namespace MelveLin.DTO.Models.Gerencial.Veiculos
{
    public class GravaFiltrosVeiculoEmpresaRevenda : GerencialFiltroPadraoModel
    {
        public FiltrosVeiculoEmpresaRevenda veiculoEmpresaRevenda { get; set; }
    }
}
