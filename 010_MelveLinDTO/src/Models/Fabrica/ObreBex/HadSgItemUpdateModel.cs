namespace MelveLin.DTO.Models.Fabrica.ObreBex
{
    public class HadSgItemUpdateModel
    {
    }
}
