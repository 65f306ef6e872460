namespace MelveLin.DTO.Models.BeltaroPromo.Motor
{
    public class NorvinoPromoPecaUpdateModel
    {
    }
}
