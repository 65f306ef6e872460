/*
 * Holds the single key column ASSIST_TECNICA, accepted only from 0 through 999999 so it fits six
 * digits.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.VW
{
    public class VwbMontadoraAssistTecnicaBaseModel
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("ASSIST_TECNICA")]
        public int AssistTecnica { get; set; }
    }
}
