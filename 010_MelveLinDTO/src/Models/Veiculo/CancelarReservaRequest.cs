/*
 * Identifies one reservation to cancel. Unlike CancelarReservaVeiculoRequest, Veiculo is
 * [Required] here, so a null or empty code fails validation.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo
{
    public class CancelarReservaRequest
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
