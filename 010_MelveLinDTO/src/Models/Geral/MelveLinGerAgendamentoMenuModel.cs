/*
 * Menu placement for a schedule. Its four fields overwrite Botao, Formulario, Menu and Panel in
 * the matching GerAgendamentoModel constructor.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Geral
{
    public class MelveLinGerAgendamentoMenuModel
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
