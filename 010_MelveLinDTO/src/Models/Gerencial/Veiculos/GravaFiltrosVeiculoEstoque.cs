/*
 * Pairs GerencialFiltroPadraoModel with a FiltrosVeiculoEstoque that stays null until assigned.
 */
namespace MelveLin.DTO.Models.Gerencial.Veiculos
{
    public class GravaFiltrosVeiculoEstoque : GerencialFiltroPadraoModel
    {
        public FiltrosVeiculoEstoque veiculoEstoque { get; set; }
    }
}
