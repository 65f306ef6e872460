/*
 * Turns one fixed-width text line into an object with typed fields. The constructor cuts each
 * field at a fixed offset and length, parses numeric fields with int.Parse or long.Parse, and
 * copies text fields with their padding. The line must be at least 155 characters long, or
 * Substring throws. A numeric field that is blank or holds non-digit characters makes Parse throw,
 * so no partly built object is returned. The Range and MaxLength attributes are checked only when
 * a validator or model binder runs over the finished object, not by the constructor.
 */
using Newtonsoft.Json;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.Scania.Cores
{
    public class ScaSegmentoEcdModel
	{
		/// <summary>
		/// The constructor replaces this with the line's first three characters and does not
		/// compare them with this default.
		/// </summary>
		public string Fixo { get; set; } = "ECD";

		[MaxLength(4)]
		public string SerieNotaFiscal { get; set; }

		[Range(0, 999999999999999, ErrorMessage = "Campo pode ter no máximo de 15 digitos")]
		public long NumeroNotaFiscal { get; set; }

		[MaxLength(10)]
		public string DataEmissao { get; set; }

		[Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
		public int CodConc { get; set; }

		[Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos")]
		public int Cfop { get; set; }

		[Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos")]
		public int CodTransportadora { get; set; }

		public char ViaTransporte { get; set; }

		public char ResFrete { get; set; }

		[Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos")]
		public int Condicao { get; set; }

		[Range(0, 9999999999999999, ErrorMessage = "Campo pode ter no máximo de 16 digitos")]
		public long ValTotalMerc { get; set; }

		[Range(0, 9999999999999999, ErrorMessage = "Campo pode ter no máximo de 16 digitos")]
		public long ValTotalNotaFiscal { get; set; }

		[Range(0, 999999999999, ErrorMessage = "Campo pode ter no máximo de 12 digitos")]
		public long ValIpi { get; set; }

		[Range(0, 9999999999999999, ErrorMessage = "Campo pode ter no máximo de 16 digitos")]
		public long BaseIcmsSubst { get; set; }

		[Range(0, 99999999999999, ErrorMessage = "Campo pode ter no máximo de 14 digitos")]
		public long ValIcmsSubst { get; set; }

		[Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos")]
		public int CodEmpresa { get; set; }

		[MaxLength(14)]
		public string CnpjEmpresa { get; set; }

		[Range(0, 999999999, ErrorMessage = "Campo pode ter no máximo de 9 digitos")]
		public int Peso { get; set; }

		[Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
		public int Quantidade { get; set; }

		/// <summary>
		/// Fields are read left to right with no gaps, each starting where the previous one ends
		/// (for example 7 + 15 = 22 for the date). Changing one length shifts every later offset.
		/// </summary>
		public ScaSegmentoEcdModel(string linhaArq)
		{
			Fixo = linhaArq.Substring(0, 3);
			SerieNotaFiscal = linhaArq.Substring(3, 4);
			NumeroNotaFiscal = long.Parse(linhaArq.Substring(7, 15));
			// Rebuilds the eight characters at 22..29 with slashes, so "15032021" becomes
			// "15/03/2021". The result is ten characters, which matches MaxLength(10). No check is
			// made that the parts form a real date.
			DataEmissao = linhaArq.Substring(22, 2) + "/" + linhaArq.Substring(24, 2) + "/" + linhaArq.Substring(26, 4);
			CodConc = int.Parse(linhaArq.Substring(30, 5));
			Cfop = int.Parse(linhaArq.Substring(35, 4));
			CodTransportadora = int.Parse( linhaArq.Substring(39, 4));
			// char.Parse on a one-character substring cannot fail on length, so any character, a
			// space included, is accepted for ViaTransporte and ResFrete.
			ViaTransporte = char.Parse(linhaArq.Substring(43, 1));
			ResFrete = char.Parse(linhaArq.Substring(44, 1));
			Condicao = int.Parse(linhaArq.Substring(45, 4));
			// Monetary fields are stored as the parsed whole numbers, with no decimal scaling
			// applied here.
			ValTotalMerc = long.Parse(linhaArq.Substring(49, 16));
			ValTotalNotaFiscal = long.Parse(linhaArq.Substring(65, 16));
			ValIpi = long.Parse(linhaArq.Substring(81, 12));
			BaseIcmsSubst = long.Parse(linhaArq.Substring(93, 16));
			ValIcmsSubst = long.Parse(linhaArq.Substring(109, 14));
			CodEmpresa = int.Parse(linhaArq.Substring(123, 4));
			// Kept as text, so leading zeros survive.
			CnpjEmpresa = linhaArq.Substring(127, 14);
			Peso = int.Parse(linhaArq.Substring(141, 9));
			Quantidade = int.Parse(linhaArq.Substring(150, 5));
		}

		/// <summary>
		/// NotMapped keeps Empresa and Revenda out of the mapped columns. The line never fills
		/// them, so they stay 0 until a caller sets them.
		/// </summary>
		[NotMapped]
		public int Empresa { get; set; }

		[NotMapped]
		public int Revenda { get; set; }
	}
}
