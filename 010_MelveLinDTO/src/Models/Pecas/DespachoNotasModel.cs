/*
 * Shapes for invoice dispatch. DespachoNotasBaseModel names Empresa, Revenda and Transportadora,
 * and DespachoNotasModel adds invoice, department and date-range filters.
 * RetornoDespachoNotasModel is one returned invoice row, and GerarRelatorioDespachoNotasModel
 * sends a list of those rows with Usuario and an optional AtualizaDespacho switch.
 */
using MelveLin.Utils;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using ColumnAttribute = System.ComponentModel.DataAnnotations.Schema.ColumnAttribute;


namespace MelveLin.DTO.Models.Pecas
{
	public class DespachoNotasBaseModel
	{
		/// <summary>
		/// Range bounds are inclusive, so 999999 passes and 1000000 fails. Required adds nothing on
		/// an int, which can't be null.
		/// </summary>
		[Required]
		[Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
		public int Empresa { get; set; }

		[Required]
		[Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
		public int Revenda { get; set; }

		[Required]
		public int Transportadora { get; set; }
	}

	public class DespachoNotasModel : DespachoNotasBaseModel
	{
		public string NroNota { get; set; }
		public int? Departamento { get; set; }
		/// <summary>
		/// Emission and dispatch dates come as nullable start/end pairs, so either bound can be
		/// omitted.
		/// </summary>
		public DateTime? DtaEmissaoInicial { get; set; }
		public DateTime? DtaEmissaoFinal { get; set; }

		public int? Despacho { get; set; }
		public DateTime? DtaDespachoInicial { get; set; }
		public DateTime? DtaDespachoFinal { get; set; }
	}

	public class RetornoDespachoNotasModel
	{
		[Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
		public int Empresa { get; set; }

		[Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
		public int Revenda { get; set; }

		[Column("CONTATO")]
		public long? Contato { get; set; }

		/// <summary>
		/// Range(0, 999999999999) exceeds int, so the double overload is used, and twelve nines is
		/// the largest accepted number.
		/// </summary>
		[Range(0, 999999999999, ErrorMessage = "Campo pode ter no máximo de 12 digitos")]
		public long NumeroNotaFiscal { get; set; }

		[MaxLength(5)]
		public string SerieNotaFiscal { get; set; }
		public int? Cliente { get; set; }

		[MaxLength(70)]
		public string NomeDestinatario { get; set; }

		/// <summary>
		/// Required cannot fail on a non-nullable DateTime, so an omitted value arrives as
		/// DateTime.MinValue.
		/// </summary>
		[Required]
		public DateTime DtaEntradaSaida { get; set; }
		public decimal? TotalNota { get; set; }
		public decimal? QtdVolumes { get; set; }
		public DateTime? DtaDespacho { get; set; }
	}
	public class GerarRelatorioDespachoNotasModel
	{
		[Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
		public int Empresa { get; set; }

		[Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
		public int Revenda { get; set; }
		
		public int Usuario { get; set; }
		public int Transportadora { get; set; }
		public bool? AtualizaDespacho { get; set; }
		public List<RetornoDespachoNotasModel> ListaNotas { get; set; }
	}
}
