namespace MelveLin.DTO.Models.CRM
{
    public class CacSubtipoTrafegoModel : CacSubtipoTrafegoBaseModel
    {
    }
}
