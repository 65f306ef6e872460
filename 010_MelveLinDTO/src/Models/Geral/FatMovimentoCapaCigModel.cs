/*
 * Holds a required date, a note number of up to 12 digits and an optional Cliente.
 */
namespace MelveLin.DTO.Models.Geral
{
    using System;
    using System.ComponentModel.DataAnnotations;

    public class FatMovimentoCapaCigModel
    {
        /// <summary>
        /// Required never rejects a non-nullable DateTime, so an unset value is DateTime.MinValue.
        /// </summary>
        [Required]
        public DateTime DtaEntradaSaida { get; set; }

        [Required]
        [Range(0, 999999999999, ErrorMessage = "Campo pode ter no máximo de 12 digitos")]
        public long NumeroNotaFiscal { get; set; }

        public int? Cliente { get; set; }
    }
}
