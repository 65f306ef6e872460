/*
 * Filter for ScaAgendaDsmModel. SoGera starts as "N" on each new instance unless it is set.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaFiltroAgendaDsmModel
    {
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }
        public string SoGera { get; set; } = "N";
    }
}
