/*
 * Model class that declares no members, so its instances hold no data.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiFipeModel
    {
    }
}
