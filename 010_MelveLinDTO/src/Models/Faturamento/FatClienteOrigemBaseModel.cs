namespace MelveLin.DTO.Models.Faturamento
{
    public class FatClienteOrigemBaseModel
    {
    }
}
