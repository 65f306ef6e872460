/*
 * Identifies the company, revenda and user for a parameter lookup; each of the three is marked
 * Required.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Geral
{
    public class RecepcaoVeiculosParametrosRequest
    {
        [Required]
        public int Empresa { get; set; }

        [Required]
        public int Revenda { get; set; }

        [Required]
        public int Usuario { get; set; }
    }
}
