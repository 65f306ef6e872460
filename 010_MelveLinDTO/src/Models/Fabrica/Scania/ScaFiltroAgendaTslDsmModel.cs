/*
 * Filter for ScaAgendaTslDsmModel. ImportaTsl defaults to false when not set.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaFiltroAgendaTslDsmModel
    {
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }
        public bool ImportaTsl { get; set; }
    }
}
