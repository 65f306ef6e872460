/*
 * Holds the RNA record for a part. The note date, quantity and two money values arrive in
 * NotMapped properties, and read-only properties emit them either as eight-digit day-month-year
 * text or with commas turned into periods.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.Scania.Cores
{
    public class ScaSegmentoRnaModel
    {
        public string Fixo { get; set; } = "RNA";

		[MaxLength(5), DisplayFormat(DataFormatString = "n")]
		public string Concessionaria { get; set; } = "";
		[MaxLength(7), DisplayFormat(DataFormatString = "n")]
		public string NrPeca { get; set; } = "";
		[NotMapped] public DateTime DataNota { get; set; }
		public string Data { get { return DataNota.ToString("ddMMyyyy"); } }
		[MaxLength(1), DisplayFormat(DataFormatString = "n")]
		public string Situacao { get; set; } = "";
		[MaxLength(2), DisplayFormat(DataFormatString = "n")]
		public string TipoFaturamento { get; set; } = "";
		/// <summary>
		/// QtdePeca, ValorMercadoriaPeca and ValorICMSPeca start null, so Qtde, ValorMercadoria and
		/// ValorICMS throw NullReferenceException until their sources are set. For example, "2,5"
		/// becomes "2.5".
		/// </summary>
		[NotMapped] public string QtdePeca { get; set; }
		[MaxLength(8), DisplayFormat(DataFormatString = "n")]
		public string Qtde { get { return QtdePeca.Replace(",", "."); } }
		[NotMapped] public string ValorMercadoriaPeca { get; set; }
		[MaxLength(11), DisplayFormat(DataFormatString = "n")]
		public string ValorMercadoria { get { return ValorMercadoriaPeca.Replace(",", "."); } }
		[NotMapped] public string ValorICMSPeca { get; set; }
		[MaxLength(11), DisplayFormat(DataFormatString = "n")]
		public string ValorICMS { get { return ValorICMSPeca.Replace(",", "."); } }
		[MaxLength(1), DisplayFormat(DataFormatString = "n")]
		public string LocalVendas { get; set; } = "";
	}
}
