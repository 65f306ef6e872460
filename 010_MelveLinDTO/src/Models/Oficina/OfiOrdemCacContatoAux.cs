/*
 * Declares two codes bounded by DataAnnotations: UsuarioAbriu from 0 to 99999 and FormaContato
 * from 0 to 9999, so 100000 or 10000 fails validation.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class OfiOrdemCacContatoAux
    {
        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public int UsuarioAbriu { get; set; }
        [Required]
        [Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos")]
        public int FormaContato { get; set; }
    }
}
