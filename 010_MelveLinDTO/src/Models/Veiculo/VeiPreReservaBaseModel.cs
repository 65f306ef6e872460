/*
 * Declares no members; VeiPreReservaModel derives from it but inherits nothing.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiPreReservaBaseModel
    {
    }
}
