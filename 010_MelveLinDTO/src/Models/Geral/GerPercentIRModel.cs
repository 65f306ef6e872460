/*
 * Carries one IR percentage; Required never rejects a non-nullable double.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Geral
{
    public class GerPercentIRModel
    {
        [Required] 
        public double PctIR { get; set; }
    }
}
