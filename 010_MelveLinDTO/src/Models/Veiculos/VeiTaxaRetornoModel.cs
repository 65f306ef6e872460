namespace MelveLin.DTO.Models.Veiculos
{
    public class VeiTaxaRetornoModel : VeiTaxaRetornoBaseModel
    {
    }
}
