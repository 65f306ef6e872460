/*
 * Holds a movement header with its number, series, date, contact and counter, and is the base of
 * the Gnre and Belrorix models.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Geral
{
    public class FatMovimentoCapaModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }

        /// <summary>
        /// RangeAttribute compares these bounds as doubles; the upper bound allows at most twelve
        /// digits.
        /// </summary>
        [Range(0, 999999999999)]
        public long NumeroNotaFiscal { get; set; }

        [MaxLength(5)]
        public string SerieNotaFiscal { get; set; }

        public DateTime DtaEntradaSaida { get; set; }

        [Range(0, 9999999999)]
        public int Contato { get; set; }
        public string TipoTransacao { get; set; }

        [Range(0, 99999)]
        public int Contador { get; set; }
    }
}
