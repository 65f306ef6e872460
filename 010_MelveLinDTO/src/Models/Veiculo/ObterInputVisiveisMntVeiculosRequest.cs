/*
 * All four identifiers are [Required]; Veiculo, being a string, also fails when it is empty or all
 * whitespace.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo
{
    public class ObterInputVisiveisMntVeiculosRequest
    {
        [Required]
        public int Empresa { get; set; }
        
        [Required]
        public int Revenda { get; set; }
        
        [Required]
        public int Usuario { get; set; }
        
        [Required]
        public string Veiculo { get; set; }
    }
}
