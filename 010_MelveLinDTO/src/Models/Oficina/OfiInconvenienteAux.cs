/*
 * Pairs a required one-character CodInconveniente with an optional description of at most 40
 * characters.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class OfiInconvenienteAux
    {
        [Required()]
        public char CodInconveniente { get; set; }

        [MaxLength(40)]
        public string DesInconveniente { get; set; }
    }
}
