/*
 * Pairs a nullable char flag with an optional decimal amount. It has no logic.
 */
namespace MelveLin.DTO.Models.Geral
{
    public class IRModelAuxiliar
    {
        public char? ReterIR { get; set; }
        public decimal? Valor { get; set; }
    }

}
