/*
 * Holds invoice data for reprocessing: number, series, transaction type, counter, entry or exit
 * date, order type, chassis and a status char.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
    public class OfiReprocessamentoOsAuxFuncoes
    {
        /// <summary>
        /// 999999999999 is a long literal, so the (double, double) Range overload is chosen, since
        /// twelve digits would overflow int.
        /// </summary>
        [Required][Range(0, 999999999999, ErrorMessage = "Campo pode ter no máximo de 12 digitos")]
        public long NumeroNotaFiscal { get; set; }
        [Required][MaxLength(5)] public string SerieNotaFiscal { get; set; }
        [Required][MaxLength(3)] public string TipoTransacao { get; set; }
        [Required][Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public int Contador { get; set; }
        [Required] public DateTime DtaEntradaSaida { get; set; }
        [MaxLength(6)] public string TipoOs { get; set; }
        [MaxLength(17)] public string Chassi { get; set; }
        [Required] public char Status { get; set; }
    }
}
