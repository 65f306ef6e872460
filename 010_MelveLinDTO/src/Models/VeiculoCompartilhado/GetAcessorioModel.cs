/*
 * Carries one accessory's integer code, description and double value, with no validation
 * attributes.
 */
using MelveLin.DTO.Models.VeiculoCompartilhado;

namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class GetAcessorioModel
    {
        public int Acessorio { get; set; }
        public string DesAcessorio { get; set; }
        public double ValAcessorio { get; set; }
    }
}
