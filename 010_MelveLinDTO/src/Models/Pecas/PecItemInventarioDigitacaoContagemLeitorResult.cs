/*
 * Minimal item identification returned for count entry: description, public code and internal item
 * number, with the same length and range limits as the other item models.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas
{
    public class PecItemInventarioDigitacaoContagemLeitorResult
    {
        [Required]
        [MaxLength(90)]
        public string DesItemEstoque { get; set; }

        [Required]
        [MaxLength(20)]
        public string ItemEstoquePub { get; set; }

        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 dígitos")]
        public int ItemEstoque { get; set; }
    }
}
