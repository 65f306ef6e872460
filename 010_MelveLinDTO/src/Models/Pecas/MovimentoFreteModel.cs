/*
 * Freight and freight ICMS amounts for one movement date. A null amount stays distinct from zero.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas
{
    public class MovimentoFreteModel
    {
        public Decimal? ValFretePf { get; set; }

        public Decimal? ValIcmsFretePf { get; set; }

        [Required]
        public DateTime DtaEntradaSaida { get; set; } 
    }
}
