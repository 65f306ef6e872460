namespace MelveLin.DTO.Models.Faturamento
{
    public class FatClienteReferenciaBaseModel
    {
    }
}
