/*
 * One typed count of an item: company, resale, item, count sequence and counted quantity, plus an
 * optional page, line and row colour string.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas
{
    public class PecItemInventarioDigitacaoContagemResult
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 dígitos")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 dígitos")]
        public int Revenda { get; set; }

        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 dígitos")]
        public int ItemEstoque { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 dígitos")]
        public int SeqContagem { get; set; }

        /// <summary>
        /// Pagina and Linha are nullable, so a count without a sheet position stays null, and
        /// CorLinha has no length or format check.
        /// </summary>
        [Required]
        public double Contagem { get; set; }
        public int? Pagina { get; set; }
        public int? Linha { get; set; }
        public string CorLinha { get; set; }
    }

}
