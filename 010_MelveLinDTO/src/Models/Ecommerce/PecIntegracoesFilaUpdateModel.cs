namespace MelveLin.DTO.Models.Ecommerce
{
    public class PecIntegracoesFilaUpdateModel
    {
    }
}
