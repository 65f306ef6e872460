/*
 * Holds a model's public price as a double, unlike the decimal PrecoPublico in
 * VeiculoCompartilhadoModel.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiModeloPrecoPublico
    {
        public double PrecoPublico { get; set; }
    }
}
