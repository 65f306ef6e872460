/*
 * Defines a subclass row keyed by empresa, revenda and a classeSubClasse of one or two characters,
 * with a required fazSugestao flag that validation accepts only as S or N.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Fabrica.Selrozo
{
    public class ToyClasseSubClasseModel
    {
        [Key]
        public int empresa { get; set; }

        [Key]
        public int revenda { get; set; }

        [Key]
        [StringLength(2, MinimumLength = 1)]
        public string classeSubClasse { get; set; }

        [Required]
        [RegularExpression(@"[SN]", ErrorMessage = "Apenas os caracteres S ou N são permitidos")]
        public char fazSugestao { get; set; }
    }
}
