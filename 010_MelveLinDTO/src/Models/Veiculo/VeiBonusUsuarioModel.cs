/*
 * Declares no members beyond those inherited from VeiBonusUsuarioBaseModel.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiBonusUsuarioModel : VeiBonusUsuarioBaseModel
    {
    }
}
