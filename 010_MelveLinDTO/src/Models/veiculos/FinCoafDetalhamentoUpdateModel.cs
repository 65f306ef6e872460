namespace MelveLin.DTO.Models.veiculos
{
    public class FinCoafDetalhamentoUpdateModel
    {
    }
}
