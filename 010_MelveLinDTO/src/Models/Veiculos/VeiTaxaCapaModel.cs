namespace MelveLin.DTO.Models.Veiculos
{
    public class VeiTaxaCapaModel : VeiTaxaCapaBaseModel
    {
    }
}
