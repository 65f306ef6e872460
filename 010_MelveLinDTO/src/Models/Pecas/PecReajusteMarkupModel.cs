/*
 * Holds a markup readjustment rule with two values, a percentage and a base price flag; precoBase
 * must be exactly 'P' or 'V'.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas
{
    public class PecReajusteMarkupModel
    {
        [Required]
        public int empresa { get; set; }
        public int codReajusteMarkup { get; set; }
        public decimal valor1 { get; set; }
        public decimal valor2 { get; set; }
        public decimal pctReajuste { get; set; }
        [RegularExpression("[PV]")]
        public char precoBase { get; set; }
    }
}
