/*
 * Declares no members beyond the four key values it inherits.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiPedidoOpcionalModel : VeiPedidoOpcionalBaseModel
    {
    }
}
