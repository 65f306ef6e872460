/*
 * Declares no members beyond what VeiBonusOpcionalSemBaseModel provides.
 */
using MelveLin.DTO.Enumerations;

namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiBonusOpcionalSemModel : VeiBonusOpcionalSemBaseModel
    {
    }
}
