/*
 * Menu placement of a schedule: button, form and panel names with length limits, and a required
 * menu number.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Geral
{
    public class AutshopGerAgendamentoMenuModel
    {
        [MaxLength(30)]
        public string Botao { get; set; }

        [MaxLength(100)]
        public string Formulario { get; set; }

        [Required]
        public int Menu { get; set; }

        [MaxLength(30)]
        public string Panel { get; set; }
    }

}
