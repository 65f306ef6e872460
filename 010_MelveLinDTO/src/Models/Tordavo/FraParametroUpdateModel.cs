namespace MelveLin.DTO.Models.Tordavo
{
    public class FraParametroUpdateModel
    {
    }
}
