/*
 * Defines an inactivity class row keyed by empresa, revenda and a single-character classe. It
 * holds an S or N temFrequencia flag and the bounds inatividadeDe and inatividadeAte, each limited
 * to 0 through 9999.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Fabrica.Selrozo
{
    public class ToyClasseInatividadeModel
    {
        [Key]
        public int empresa { get; set; }

        [Key]
        public int revenda { get; set; }

        [Key]
        public char classe { get; set; }

        [Required]
        [RegularExpression(@"[SN]", ErrorMessage = "Apenas os caracteres S ou N são permitidos")]
        public char temFrequencia { get; set; }

        [Required]
        [Range(0, 9999)]
        public int inatividadeDe { get; set; }

        [Required]
        [Range(0, 9999)]
        public int inatividadeAte{ get; set; }
    }
}
