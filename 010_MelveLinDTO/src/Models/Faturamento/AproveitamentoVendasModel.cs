namespace MelveLin.DTO.Models.Faturamento
{
    public class AproveitamentoVendasModel
    {
    }
}
