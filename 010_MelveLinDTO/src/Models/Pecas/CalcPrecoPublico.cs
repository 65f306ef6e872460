/*
 * Holds a public price before and after a change, each paired with its RLc value.
 */
namespace MelveLin.DTO.Models.Pecas {
    public class CalcPrecoPublico {
        public decimal PrecoPublicoAnter { get; set; }
        public decimal RLcPrecoPublicoAnter { get; set; }
        public decimal PrecoPublicoAtual { get; set; }
        public decimal RLcPrecoPublico { get; set; }
    }
}
