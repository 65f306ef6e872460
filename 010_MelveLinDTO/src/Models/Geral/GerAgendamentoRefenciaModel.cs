/*
 * Identifies a schedule by a required menu and an optional counter, and holds its last generation
 * date.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Geral
{
    public class GerAgendamentoRefenciaModel
    {

        [Required]
        public int Menu { get; set; }
        public int? Contador { get; set; }

        
        public DateTime? UltimaGeracao { get; set; }
    }

}
