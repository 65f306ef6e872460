namespace MelveLin.DTO.Models.Pecas
{
    public class PecDigitacaoContagemConfiguracoesResult
    {
    }
}
