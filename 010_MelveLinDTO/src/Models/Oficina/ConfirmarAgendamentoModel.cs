/*
 * Identifies the attendance to confirm by Empresa, Revenda and Contato, plus the confirming
 * Usuario. Column maps the first three to upper-case database column names.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina
{
    public class ConfirmarAgendamentoModel
    {
        [Required, Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required, Column("REVENDA")]
        public int Revenda { get; set; }

        [Required, Column("CONTATO")]
        public int Contato { get; set; }

        [Required]
        public int Usuario { get; set; }
    }
}
