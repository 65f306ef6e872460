namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiBonusRevendaUpdateModel
    {
    }
}
