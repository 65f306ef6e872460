/*
 * Sets a requested quantity for one stock item at a company and dealer, with company, dealer and
 * item bounded to six, two and seven digits.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Requests.Pecas
{
    public class EditarPecItemRevendaRequest
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Revenda { get; set; }

        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        public int ItemEstoque { get; set; }

        /// <summary>
        /// QtdPedida is a double with no range attribute, so validation here does not limit its
        /// sign or fractional part.
        /// </summary>
        [Required]
        public double QtdPedida { get; set; }
    }
}
