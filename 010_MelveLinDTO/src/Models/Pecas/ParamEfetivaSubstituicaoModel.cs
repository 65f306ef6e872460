/*
 * Inputs for carrying out a part substitution: retained ICMS base and value, movement value and
 * quantities.
 */
namespace MelveLin.DTO.Models.Pecas {
    public class ParamEfetivaSubstituicaoModel {
        public bool SubstItemExistente { get; set; }
        public decimal BaseICMRetASubs { get; set; }
        public decimal? ValorICMRetASubs { get; set; }
        public decimal ValorMovto { get; set; }
        public double? QuantidadeTerc { get; set; }
        public double QuantidadeMovto { get; set; }
    }
}
