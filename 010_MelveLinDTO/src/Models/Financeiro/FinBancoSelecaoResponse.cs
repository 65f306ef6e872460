namespace MelveLin.DTO.Models.Financeiro
{
    public class FinBancoSelecaoResponse
    {
    }
}
