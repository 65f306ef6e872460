/*
 * Defines a validated row for a special class, keyed by empresa, revenda and a classeEspecial of
 * one or two characters. It also carries a description of up to 40 characters and a fazSugestao
 * flag that accepts only S or N.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Fabrica.Selrozo
{
    public class ToyClasseEspecialModel
    {
        [Key]
        public int empresa { get; set; }

        [Key]
        public int revenda { get; set; }

        [Key]
        [StringLength(2, MinimumLength = 1)]
        public string classeEspecial { get; set; }

        [StringLength(40)]
        public string desClasseEspecial { get; set; }

        [Required]
        [RegularExpression(@"[SN]", ErrorMessage = "Apenas os caracteres S ou N são permitidos")]
        public char fazSugestao { get; set; }
    }
}
