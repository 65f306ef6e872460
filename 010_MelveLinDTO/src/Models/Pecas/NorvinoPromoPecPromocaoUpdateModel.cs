namespace MelveLin.DTO.Models.Pecas
{
    public class NorvinoPromoPecPromocaoUpdateModel
    {
    }
}
