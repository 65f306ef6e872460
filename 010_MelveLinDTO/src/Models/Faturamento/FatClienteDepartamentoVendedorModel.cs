/*
 * Seller link for a client department: a VENDEDOR of at most seven digits (0 to 9999999) and a
 * single-character IDENTIFICACAO.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Faturamento
{
    public class FatClienteDepartamentoVendedorModel
    {
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        [Required]
        public int VENDEDOR { get; set; }

        [Required]
        public char IDENTIFICACAO { get; set; }
    }
}
