/*
 * Holds the RLA record. The emission date and three money values are entered in NotMapped
 * properties, and read-only properties turn them into output text: the date as eight digits and
 * the values with commas changed to periods.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.Scania.Cores
{
    public class ScaSegmentoRlaModel
    {
        public string Fixo { get; set; } = "RLA";
		
		[MaxLength(5), DisplayFormat(DataFormatString = "n")]
		public string Concessionaria { get; set; } = "";
		[MaxLength(17), DisplayFormat(DataFormatString = "n")]
		public string CNPJ { get; set; } = "";
		/// <summary>
		/// Data formats the date as two-digit day, two-digit month and four-digit year with no
		/// separators. An unset DataEmissao yields DateTime.MinValue in that form rather than an
		/// error.
		/// </summary>
		[NotMapped] public DateTime DataEmissao { get; set; }
		public string Data { get { return DataEmissao.ToString("ddMMyyyy"); } }
		[MaxLength(4), DisplayFormat(DataFormatString = "s")]
		public string SerieNota { get; set; } = "";
		[MaxLength(15), DisplayFormat(DataFormatString = "n")]
		public string NumeroNota { get; set; } = "";
		[MaxLength(5), DisplayFormat(DataFormatString = "s")]
		public string CFOP { get; set; } = "";
		[MaxLength(4), DisplayFormat(DataFormatString = "n")]
		public string Transportadora { get; set; } = "";
		/// <summary>
		/// ValorTotal, ValorICMS and ValorIPI have no default, so each must be set before its
		/// computed property is read; otherwise Replace throws NullReferenceException. For example,
		/// "1500,00" reads back as "1500.00".
		/// </summary>
		[NotMapped] public string ValorTotal { get; set; }
		[MaxLength(17), DisplayFormat(DataFormatString = "n")]
		public string Total { get { return ValorTotal.Replace(",", "."); } }
		[NotMapped] public string ValorICMS { get; set; }
		[MaxLength(17), DisplayFormat(DataFormatString = "n")]
		public string ICMS { get { return ValorICMS.Replace(",", "."); } }
		[NotMapped] public string ValorIPI { get; set; }
		[MaxLength(17), DisplayFormat(DataFormatString = "n")]
		public string IPI { get { return ValorIPI.Replace(",", "."); } }
		[NotMapped] public string TipoTransacao { get; set; }
		[NotMapped] public string Contador { get; set; }
	}
}
