/*
 * Five-field note key without Contador; SerieNotaFiscal is capped at 5 characters, and
 * TipoTransacao is required but has no length limit.
 */
namespace MelveLin.DTO.Models.Geral
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    public class RetornaNumeroNotaFiscalModel
    {
        [Required]
        public int Empresa { get; set; }

        [Required]
        public int Revenda { get; set; }

        /// <summary>
        /// With no ErrorMessage, RangeAttribute reports its default message; the long upper bound
        /// selects the double overload.
        /// </summary>
        [Required]
        [Range(0, 999999999999)]
        public long NumeroNotaFiscal { get; set; }

        [Required]
        [MaxLength(5)]
        public string SerieNotaFiscal { get; set; }

        [Required]
        public string TipoTransacao { get; set; }
    }
}
