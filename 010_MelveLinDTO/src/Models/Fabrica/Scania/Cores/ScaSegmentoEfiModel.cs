/*
 * Fills an object from the first 59 characters of a fixed-width line, parsing each field with
 * int.Parse. IdReclamacaoGarantia, Empresa and Revenda carry Required but are not read by the
 * constructor, so they hold 0 until set. Because they are value types, Required never reports them
 * as missing. Range checks run only when a validator is invoked. A short line or a blank field
 * makes the constructor throw.
 */
using Newtonsoft.Json;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.Scania.Cores
{
    public class ScaSegmentoEfiModel
	{
		public string Fixo { get; set; } = "EFI";

		[Required]
		[Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
		public long IdReclamacaoGarantia { get; set; }

		[Required]
		[Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
		public int Empresa { get; set; }

		[Required]
		[Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
		public int Revenda { get; set; }

		[Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
		public int CodConcMatriz { get; set; }

		[Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
		public int ReclamacaoMatriz { get; set; }

		[Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos")]
		public int AnoMatriz { get; set; }

		[Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
		public int CodConcFilial { get; set; }

		[Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
		public int ReclamacaoFilial { get; set; }

		[Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos")]
		public int AnoFilial { get; set; }

		[Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
		public int OrdemServico { get; set; }

		[Range(0, 999999999, ErrorMessage = "Campo pode ter no máximo de 9 digitos")]
		public int Chassi { get; set; }

		[Range(0, 999999999, ErrorMessage = "Campo pode ter no máximo de 9 digitos")]
		public int Motor { get; set; }

		public ScaSegmentoEfiModel(string linhaArq)
		{
			// Offsets 3 to 59 follow the same layout as the leading fields of ScaSegmentoEdgModel.
			// Here, though, Chassi and Motor are parsed as numbers, so any non-digit in those nine
			// characters throws.
			Fixo = linhaArq.Substring(0, 3);
			CodConcMatriz = int.Parse(linhaArq.Substring(3, 5));
			ReclamacaoMatriz = int.Parse(linhaArq.Substring(8, 7));
			AnoMatriz = int.Parse(linhaArq.Substring(15, 4));
			CodConcFilial = int.Parse(linhaArq.Substring(19, 5));
			ReclamacaoFilial = int.Parse(linhaArq.Substring(24, 7));
			AnoFilial = int.Parse(linhaArq.Substring(31, 4));
			OrdemServico = int.Parse(linhaArq.Substring(35, 6));
			// Parsing as a number drops leading zeros, so "000012345" becomes 12345.
			Chassi = int.Parse(linhaArq.Substring(41, 9));
			Motor = int.Parse(linhaArq.Substring(50, 9));
		}
	}
}
