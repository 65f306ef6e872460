/*
 * Holds an optional approved decimal amount together with a condition given as text.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class AprovacaoValor
    {
        public decimal? ValorAprovado { get; set; }
        public string Condicao { get; set; }
    }
}
