/*
 * Carries four required numeric codes. The first two are long because their ten-digit limit,
 * 9999999999, exceeds int.MaxValue (2147483647), and that bound makes Range compare as a double.
 * The last two fit in four digits, so an int is enough.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class DadosOfiParametroAux
    {
        [Required]
        [Range(0, 9999999999, ErrorMessage = ("Campo pode ter no máximo de 10 digitos"))]
        public long TipoContato { get; set; }
        [Required]
        [Range(0, 9999999999, ErrorMessage = ("Campo pode ter no máximo de 10 digitos"))]
        public long SubTipoContato { get; set; }
        [Required]
        [Range(0, 9999, ErrorMessage = ("Campo pode ter no máximo de 4 digitos"))]
        public int FormaContato { get; set; }
        [Required]
        [Range(0, 9999, ErrorMessage = ("Campo pode ter no máximo de 4 digitos"))]
        public int OrigemTrafego { get; set; }
    }
}
