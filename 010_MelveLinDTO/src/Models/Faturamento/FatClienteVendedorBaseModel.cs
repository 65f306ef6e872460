namespace MelveLin.DTO.Models.Faturamento
{
    public class FatClienteVendedorBaseModel
    {
    }
}
