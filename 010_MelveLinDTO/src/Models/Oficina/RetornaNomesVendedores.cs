/*
 * Pairs a Vendedor number of up to seven digits with a required name capped at 50 characters.
 * IncluirVendedorRequest takes the same number without any limit.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class RetornaNomesVendedores
    {
        [Required]
        [Range(0, 9999999, ErrorMessage = ("Campo pode ter no máximo de 7 digitos"))]
        public int Vendedor { get; set; }
        [Required]
        [MaxLength(50)]
        public string Nome { get; set; }
    }
}
