/*
 * Holds BaseImposto and ValImposto for one Impressora position on a DtaReducao date, within an
 * Empresa and Revenda.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Faturamento
{
    public class FatImpFiscalBaseModel
    {
        [Required]
        public int Empresa { get; set; }

        [Required]
        public int Revenda { get; set; }

        [Required]
        public int Impressora { get; set; }

        [Required]
        public DateTime DtaReducao { get; set; }

        /// <summary>
        /// MaxLength(2) sets only an upper bound with no minimum, though Required still rejects an
        /// empty string.
        /// </summary>
        [Required]
        [MaxLength(2)]
        public string PosicaoImpressora { get; set; }

        public decimal BaseImposto { get; set; }

        public decimal ValImposto { get; set; }
    }
}
