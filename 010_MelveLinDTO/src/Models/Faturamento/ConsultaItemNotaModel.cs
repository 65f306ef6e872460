/*
 * Looks up an invoice item by stock item number and its public code, with an optional operation
 * id.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Faturamento
{
    public class ConsultaItemNotaModel
    {
        /// <summary>
        /// Range(0, 9999999) accepts 0 through 9,999,999, so negatives and eight-digit values fail
        /// validation.
        /// </summary>
        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        public int ItemEstoque { get; set; }
        [Required]
        [MaxLength(20)]
        public string ItemEstoquePub { get; set; }
        public int? Fatoperacao { get; set; }
    }
}
