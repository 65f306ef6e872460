/*
 * Holds the three key fields PeriodoTroca, Empresa and Revenda, each mapped to a column and
 * checked against a range.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.CRM
{
    public class CacPeriodoTrocaBaseModel
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("PERIODO_TROCA")]
        public int PeriodoTroca { get; set; }

        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        /// <summary>
        /// Range allows 0 to 99, so 100 fails with the two-digit message. Required adds nothing on
        /// a non-nullable int.
        /// </summary>
        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("REVENDA")]
        public int Revenda { get; set; }
    }
}
