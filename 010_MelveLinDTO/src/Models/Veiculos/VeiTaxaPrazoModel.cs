namespace MelveLin.DTO.Models.Veiculos
{
    public class VeiTaxaPrazoModel : VeiTaxaPrazoBaseModel
    {
    }
}
