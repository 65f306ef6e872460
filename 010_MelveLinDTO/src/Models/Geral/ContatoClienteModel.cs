/*
 * Carries one customer contact record. Validation attributes require the revenda, contact number,
 * contact date and login, limit the numbers to 2 and 10 digits, and cap the login and status text
 * lengths.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Geral
{
    public class ContatoClienteModel
    {
        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Revenda { get; set; }

        /// <summary>
        /// Ten digits can exceed the int range, so Contato is a long and its upper bound is written
        /// as a double.
        /// </summary>
        [Required]
        [Range(0, 9999999999D, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        public long Contato { get; set; }

        [Required]
        public DateTime DtaContato { get; set; }

        [Required]
        [MaxLength(15)]
        public string Login { get; set; }

        [MaxLength(30)]
        public string DesStatusContato { get; set; }
    }
}
