/*
 * Additional data for a revision coupon: invoice number and series, revision value, consultant,
 * closing user, order, mileage, chassis and dates. Only NroOs and Kilometragem are required, and
 * both are limited by digit count.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class OfiOrdemServicoCupomRevisaoDadosAdicionaisModel
    {
        public long? NumeroNotaFiscal { get; set; }

        [MaxLength(5)]
        public string SerieNotaFiscal { get; set; }
        public decimal? ValRevisao { get; set; }
        public int? Consultor { get; set; }

        [MaxLength(50)]
        public string NomeConsultor { get; set; }

        [MaxLength(40)]
        public string NomeUsuarioBaixa { get; set; }

        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 dígitos")]
        public int NroOs { get; set; }
        public DateTime? DtaEntradaSaida { get; set; }

        /// <summary>
        /// Eight digits: 99999999 passes, while 100000000 and any negative mileage fail.
        /// </summary>
        [Required]
        [Range(0, 99999999, ErrorMessage = "Campo pode ter no máximo de 8 dígitos")]
        public int Kilometragem { get; set; }

        [MaxLength(17)]
        public string Chassi { get; set; }
        public DateTime? DtaRevisao { get; set; }
    }
}
