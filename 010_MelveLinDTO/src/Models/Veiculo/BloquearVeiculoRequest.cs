/*
 * Names one vehicle through Empresa, Revenda and Veiculo; [Required] on the string rejects null,
 * empty and all-whitespace values.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo
{
    public class BloquearVeiculoRequest
    {
        [Required]
        public int Empresa { get; set; }
        
        [Required]
        public int Revenda { get; set; }
        
        [Required]
        public string Veiculo { get; set; }
    }
}
