/*
 * Parses a fixed-width line of at least 109 characters into text, count and value fields at fixed
 * offsets. int.Parse and long.Parse throw on blank or non-numeric numeric fields. Text fields keep
 * their padding, and the constructor does not check the validation attributes.
 */
using Newtonsoft.Json;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.Scania.Cores
{
    public class ScaSegmentoEfnModel
	{
		public string Fixo { get; set; } = "EFN";

		[MaxLength(15)]
		public string Maodeobra { get; set; }

		[MaxLength(40)]
		public string DesMaodeobra { get; set; }

		[Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
		public int QtdReclamadaMo { get; set; }

		[Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
		public int QtdAprovadaMo { get; set; }

		[Range(0, 99999999999999, ErrorMessage = "Campo pode ter no máximo de 14 digitos")]
		public long VlrReclamadaMo { get; set; }

		[Range(0, 99999999999999, ErrorMessage = "Campo pode ter no máximo de 14 digitos")]
		public long VlrAprovadaMo { get; set; }

		[Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
		public int FatorMo { get; set; }

		[Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
		public int SeqItemMo { get; set; }

		[MaxLength(10)]
		public string ExtrowidMo { get; set; }

		public ScaSegmentoEfnModel(string linhaArq)
		{
			Fixo = linhaArq.Substring(0, 3);
			// Eight characters are read at offset 3, which is why DesMaodeobra starts at 3 + 8 =
			// 11.
			Maodeobra = linhaArq.Substring(3, 8);
			DesMaodeobra = linhaArq.Substring(11, 40);
			QtdReclamadaMo = int.Parse(linhaArq.Substring(51, 6));
			QtdAprovadaMo = int.Parse(linhaArq.Substring(57, 6));
			// Values are parsed as whole numbers, with no decimal scaling.
			VlrReclamadaMo = long.Parse(linhaArq.Substring(63, 14));
			VlrAprovadaMo = long.Parse(linhaArq.Substring(77, 14));
			FatorMo = int.Parse(linhaArq.Substring(91, 5));
			SeqItemMo = int.Parse(linhaArq.Substring(96, 3));
			// The last field read, copied as ten raw characters, so the line must reach offset
			// 109.
			ExtrowidMo = linhaArq.Substring(99, 10);
		}
	}
}
