/*
 * Adds a required DES_ASSIST_TECNICA of up to 100 characters to the AssistTecnica key of the base
 * model.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.VW
{
    public class VwbMontadoraAssistTecnicaModel : VwbMontadoraAssistTecnicaBaseModel
    {
        [Required]
        [MaxLength(100)]
        [Column("DES_ASSIST_TECNICA")]
        public string DesAssistTecnica { get; set; }
    }
}
