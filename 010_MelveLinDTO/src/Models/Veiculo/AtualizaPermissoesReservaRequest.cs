/*
 * Identifies the Empresa, Revenda and Usuario whose reservation permissions are evaluated; Veiculo
 * has no [Required], so it may be null.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo
{
    public class AtualizaPermissoesReservaRequest
    {
        [Required]
        public int Empresa { get; set; }
        
        [Required]
        public int Revenda { get; set; }

        [Required]
        public int Usuario { get; set; }
        public string Veiculo { get; set; }
    }
}
