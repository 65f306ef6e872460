namespace MelveLin.DTO.Models.Veiculo
{
    /// <summary>
    /// Carries the basic and total values alongside a suggested value, so a caller can decide
    /// whether to apply the suggestion.
    /// </summary>
    public class UtilizarValorSugeridoRequest
    {
        public decimal Basico { get; set; }
        public decimal Total { get; set; }
        public decimal ValorSugerido { get; set; }
    }
}
