/*
 * Minimal filter with only Empresa and Revenda, using the same Required, Range and Column rules as
 * those values on PecReciboGestDescarteModel.
 */
using MelveLin.Utils.Model;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Pecas
{
    public class PecReciboGestDescarteFiltroModel
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        /// <summary>
        /// Range 0–99 holds Revenda to two digits; 100 fails validation.
        /// </summary>
        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("REVENDA")]
        public int Revenda { get; set; }
    }
}
