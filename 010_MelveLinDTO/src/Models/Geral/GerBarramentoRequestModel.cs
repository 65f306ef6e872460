/*
 * Names a table and carries an optional last-request timestamp.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;


namespace MelveLin.DTO.Models.Geral
{
    public class GerBarramentoRequestModel
    {
        /// <summary>
        /// [Required] rejects null and, by default, empty or whitespace strings. So despite
        /// MinimumLength = 0, at least one non-whitespace character is needed, up to 100.
        /// </summary>
        [Required]
        [StringLength(100, MinimumLength = 0)]
        public string tabela_dms { get; set; }
        public DateTime? data_ultimo_request { get; set; }
    }
}
