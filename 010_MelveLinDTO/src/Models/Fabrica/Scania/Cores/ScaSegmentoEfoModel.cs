/*
 * Reads one fixed-width line of at least 92 characters into typed fields. Text is copied with its
 * padding. Numbers go through long.Parse or int.Parse, which throw on blank or non-digit input.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.Scania.Cores
{
    public class ScaSegmentoEfoModel
	{
		public string Fixo { get; set; } = "EFO";

		[MaxLength(3)]
		public string TipoCustoMo { get; set; }

		[MaxLength(40)]
		public string DesCustoMo { get; set; }

		[Range(0, 99999999999999, ErrorMessage = "Campo pode ter no máximo de 14 digitos")]
		public long VlrCustoReclamadaMo { get; set; }

		[Range(0, 99999999999999, ErrorMessage = "Campo pode ter no máximo de 14 digitos")]
		public long VlrCustoAprovadaMo { get; set; }

		[Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
		public int FatorCustoMo { get; set; }

		[Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
		public int SeqItemCustoMo { get; set; }

		[MaxLength(10)]
		public string ExtrowidCustoMo { get; set; }

		public ScaSegmentoEfoModel(string linhaArq)
		{
			// Fields follow one another with no gaps: TipoCustoMo covers 3..5 and DesCustoMo
			// covers 6..45, so the first value starts at 46.
			Fixo = linhaArq.Substring(0, 3);
			TipoCustoMo = linhaArq.Substring(3, 3);
			DesCustoMo = linhaArq.Substring(6, 40); 
			// Values are kept as the parsed whole numbers.
			VlrCustoReclamadaMo = long.Parse(linhaArq.Substring(46, 14));
			VlrCustoAprovadaMo = long.Parse(linhaArq.Substring(60, 14));
			FatorCustoMo = int.Parse(linhaArq.Substring(74, 5));
			SeqItemCustoMo = int.Parse(linhaArq.Substring(79, 3));
			// The last field read, ending at offset 92.
			ExtrowidCustoMo = linhaArq.Substring(82, 10);
		}

	}
}
