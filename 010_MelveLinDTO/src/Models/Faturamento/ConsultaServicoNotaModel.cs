/*
 * Queries an invoice's services by optional number, transaction type of up to 3 characters, series
 * of up to 5 and an entry/exit date.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Faturamento
{
    public class ConsultaServicoNotaModel
    {
        public long? NumeroNotaFiscal { get; set; }
        [Required]
        [MaxLength(3)]
        public string TipoTransacao { get; set; }
        [Required]
        [MaxLength(5)]
        public string SerieNotaFiscal { get; set; }
        /// <summary>
        /// DateTime is a value type, so Required never fails and an unset date arrives as
        /// DateTime.MinValue.
        /// </summary>
        [Required]
        public DateTime DtaEntradaSaida { get; set; }
    }
}
