/*
 * One cost movement. The average cost, freight and freight ICMS amounts are all nullable.
 * TipoTransacao is Required with at most three characters, and the date is Required.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas
{
    public class MovimentoCustoModel
    {
        public Decimal? CustoMedio { get; set; }

        public Decimal? ValFretePf { get; set; }

        public Decimal? ValIcmsFretePf { get; set; }

        [Required]
        [MaxLength(3)]
        public string TipoTransacao { get; set; }

        [Required]
        public DateTime DtaEntradaSaida { get; set; }
    }
}
