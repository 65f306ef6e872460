/*
 * Validated payload naming one event of a company by number, with a description of at most 40
 * characters.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.CRM
{
    public class CacListaEventosResponse
    {
        [Required]
        [Range(1, 999999, ErrorMessage ="O valor da Empresa deve ser dentre 1 e 999999.")]
        public int empresa { get; set; }

        /// <summary>
        /// evento is capped at 99999, five digits, one fewer than empresa allows.
        /// </summary>
        [Required]
        [Range(1, 99999, ErrorMessage = "O valor de Evento deve ser dentre 1 e 99999.")]
        public int evento { get; set; }

        [Required]
        [MaxLength(40, ErrorMessage ="Máximo de 40 caracteres.")]
        public string descricao { get; set; }
    }
}
