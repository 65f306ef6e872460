/*
 * Returns an optional date and an optional note number, both nullable.
 */
namespace MelveLin.DTO.Models.Geral
{
    using System;
    using System.ComponentModel.DataAnnotations;

    public class BuscaDadosNfGarantiaResponseModel
    {
        public DateTime? DtaEntradaSaida { get; set; }

        /// <summary>
        /// RangeAttribute treats null as valid, so only a present value is checked against the
        /// 12-digit bound.
        /// </summary>
        [Range(0, 999999999999)]
        public long? NumeroNotaFiscal { get; set; }
    }
}
