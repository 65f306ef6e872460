namespace MelveLin.DTO.Models.Fabrica.GM
{
    public class GmcGsaBasenoteltUpdateModel
    {
    }
}
