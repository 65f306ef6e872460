namespace MelveLin.DTO.Models.Pecas
{
    public class PecMovGestDescarteBaseModel
    {
    }
}
