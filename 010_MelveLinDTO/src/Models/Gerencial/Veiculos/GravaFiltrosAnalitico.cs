/*
 * Pairs GerencialFiltroPadraoModel with a FiltrosVeiculoAnalitico that stays null until assigned.
 */
namespace MelveLin.DTO.Models.Gerencial.Veiculos
{
    public class GravaFiltrosAnalitico : GerencialFiltroPadraoModel
    {
        public FiltrosVeiculoAnalitico veiculoAnalitico { get; set; }
    }
}
