namespace MelveLin.DTO.Models.Fabrica.GM
{
    public class GmcGsaBasenoteModel : GmcGsaBasenoteBaseModel
    {
    }
}
