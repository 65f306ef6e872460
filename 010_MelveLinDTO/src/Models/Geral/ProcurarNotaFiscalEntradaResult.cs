/*
 * Holds the six-field note key with the same limits as FatMovimentoCapaCigParametrosModel, two
 * required dates, a Cancelar flag and two optional decimal totals. The annotations take effect
 * only when a validator runs over the object.
 */
namespace MelveLin.DTO.Models.Geral
{
    using System;
    using System.ComponentModel.DataAnnotations;

    public class ProcurarNotaFiscalEntradaResult
    {
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        public int Revenda { get; set; }

        [Required]
        [Range(0, 999999999999, ErrorMessage = "Campo pode ter no máximo de 12 digitos")]
        public long NumeroNotaFiscal { get; set; }

        [Required]
        [MaxLength(5)]
        public string SerieNotaFiscal { get; set; }

        [Required]
        [MaxLength(3)]
        public string TipoTransacao { get; set; }

        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public int Contador { get; set; }

        /// <summary>
        /// Required cannot reject a DateTime, so an unset date reads DateTime.MinValue and still
        /// passes.
        /// </summary>
        [Required]
        public DateTime DtaDocumento { get; set; }

        [Required]
        public DateTime DtaEntradaSaida { get; set; }

        public char? Cancelar { get; set; }

        public decimal? TotMercadoria { get; set; }

        public decimal? TotNotaFiscal { get; set; }
    }
}
