/*
 * Adds no members; its shape comes entirely from VeiBonusRevendaBaseModel.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiBonusRevendaModel : VeiBonusRevendaBaseModel
    {
    }
}
