/*
 * Carries a PrecoEcommerce to validate for one vehicle. All four identifiers are [Required], while
 * the price itself is nullable.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo
{
    public class ValidaPrecoECommerceDrabetixDrabetixRequest
    {
        [Required]
        public int Empresa { get; set; }
        
        [Required]
        public int Revenda { get; set; }
        
        [Required]
        public string Veiculo { get; set; }
        
        [Required]
        public string Chassi { get; set; }
        public decimal? PrecoEcommerce { get; set; }
    }
}
