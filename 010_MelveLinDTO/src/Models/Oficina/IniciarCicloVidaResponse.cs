/*
 * Response for starting the lifecycle screen: a department panel visibility flag and two selector
 * enable flags.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class IniciarCicloVidaResponse
    {
        public bool PainelDepartamentoVisible { get; set; }
        public bool SelRegistroDepartamentoEnabled { get; set; }
        public bool SelRegistroVendedorEnabled { get; set; }
    }
}
