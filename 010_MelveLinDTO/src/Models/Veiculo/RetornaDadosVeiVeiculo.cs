/*
 * Validated vehicle record made of two required, length-capped strings and two int fields with
 * range checks.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;

namespace MelveLin.DTO.Models.Veiculo
{
    public class RetornaDadosVeiVeiculo
    {
        [Required]
        [MaxLength(20)]
        public string Veiculo { get; set; }

        [Required]
        [MaxLength(2)]
        public string Situacao { get; set; }

        /// <summary>
        /// Range starts at 0 here, so 0 passes, while 1000000 fails the upper bound.
        /// </summary>
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int RevendaOrigem { get; set; }
    }
}
