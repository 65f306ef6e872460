using MelveLin.DTO.Models.Fabrica.Renault;

namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiCategoriaVeiculoModel : VeiCategoriaVeiculoBaseModel
    {
    }
}
