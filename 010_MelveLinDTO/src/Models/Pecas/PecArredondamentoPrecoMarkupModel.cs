/*
 * Rounding rule for markup prices, keyed by company and code, with two optional values and an
 * optional rounding target.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas
{
    public class PecArredondamentoPrecoMarkupModel
    {
        [Required]
        public int empresa { get; set; }
        public int codArredondaMarkup { get; set; }
        public decimal? valor1 { get; set; }
        public decimal? valor2 { get; set; }
        public decimal? arredondaPara { get; set; }
    }
}
