/*
 * An invoice total and its ICMS for one movement date. Both amounts are nullable and the date is
 * marked Required.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas
{
    public class MovimentoTotNotaFiscalModel
    {
        public Decimal? TotNotaFiscal { get; set; }

        public Decimal? ValIcms { get; set; }

        [Required]
        public DateTime DtaEntradaSaida { get; set; }
    }
}
