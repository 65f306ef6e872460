/*
 * Holds the RQC record as settable strings. Only ValVenda is computed, from the NotMapped decimal
 * ValTotalNotaItem.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.Scania.Cores
{
    public class ScaSegmentoRqcModel
    {
        public string Fixo { get; set; } = "RQC";

        [MaxLength(5), DisplayFormat(DataFormatString = "n")]
        public string Concessionaria { get; set; } = "";
        [MaxLength(20), DisplayFormat(DataFormatString = "n")]
        public string CnpjCpf { get; set; }        
        /// <summary>
        /// Neither Data nor any other member here reads AnoMes; Data is set on its own.
        /// </summary>
        [NotMapped] public DateTime AnoMes { get; set; }
        public string Data { get; set; }
        [MaxLength(3), DisplayFormat(DataFormatString = "n")]
        public string GrupoNegocio { get; set; }        
        [MaxLength(5), DisplayFormat(DataFormatString = "n")]
        public string CodGrupoNegocio { get; set; }
        [MaxLength(10)]
        public string QtdVendida { get; set; }
        [MaxLength(17), DisplayFormat(DataFormatString = "n")]
        public string Margem { get; set; }
        [NotMapped] public decimal ValTotalNotaItem { get; set; }
		/// <summary>
		/// The format pads to 14 integer digits and two decimals, rounding any extra places. For
		/// example, 1234.5 gives "00000000001234.50", which is 17 characters for a non-negative
		/// value. The decimal separator comes from the current culture.
		/// </summary>
		[MaxLength(17), DisplayFormat(DataFormatString = "n")]
		public string ValVenda { get { return ValTotalNotaItem.ToString("00000000000000.00"); } }
	}
}
