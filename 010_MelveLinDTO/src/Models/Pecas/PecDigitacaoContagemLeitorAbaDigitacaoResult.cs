namespace MelveLin.DTO.Models.Pecas
{
    public class PecDigitacaoContagemLeitorAbaDigitacaoResult
    {
    }
}
