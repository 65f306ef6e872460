/*
 * Holds a required text of up to 20 characters, a required location character and a company number
 * limited to six digits, the same Empresa limit used in other types.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina
{
    public class VeiVeiculoAux
    {
        [Required]
        [MaxLength(20)]
        public string Veiculo { get; set; }
        [Required]
        public char Localizacao { get; set; }
        [Required]
        [Range(0, 999999, ErrorMessage = ("Campo pode ter no máximo de 6 digitos"))]
        public int Empresa { get; set; }
    }
}
