namespace MelveLin.DTO.Models.Recapagem
{
    public class JunParametroUpdateModel
    {
    }
}
