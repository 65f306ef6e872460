namespace MelveLin.DTO.Models.Pecas
{
    public class NorvinoPromoPecPromocaoBaseModel
    {
    }
}
