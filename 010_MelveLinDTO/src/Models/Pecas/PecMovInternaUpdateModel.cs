namespace MelveLin.DTO.Models.Pecas
{
    public class PecMovInternaUpdateModel
    {
    }
}
