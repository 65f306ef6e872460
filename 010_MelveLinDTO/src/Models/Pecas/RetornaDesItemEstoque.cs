/*
 * Pairs an internal item number of up to seven digits with its required description of at most 90
 * characters.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas {

    public class RetornaDesItemEstoque {

        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        public int ItemEstoque { get; set; }

        [Required]
        [MaxLength(90)]
        public string DesItemEstoque { get; set; }
    }
}
