/*
 * Holds replacement and average cost results plus a flag to update the item.
 */
namespace MelveLin.DTO.Models.Pecas {
    public class CalcCustoReposicaoMedio {
        public decimal VReposicao { get; set; }
        public decimal VCustoMedio { get; set; }
        public bool AtualizaItem { get; set; }
    }
}
