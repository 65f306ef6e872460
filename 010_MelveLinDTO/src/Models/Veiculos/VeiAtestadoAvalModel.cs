namespace MelveLin.DTO.Models.Veiculos
{
    public class VeiAtestadoAvalModel : VeiAtestadoAvalBaseModel
    {
    }
}
