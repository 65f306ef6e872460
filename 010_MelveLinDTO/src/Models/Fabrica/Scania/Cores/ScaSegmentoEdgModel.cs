/*
 * Builds a typed record from one fixed-width line of at least 159 characters. Numbers at fixed
 * positions become ints through int.Parse, and text fields are copied as they stand, padding
 * included. Substring throws on a short line and int.Parse throws on a blank or non-numeric field,
 * so construction either fills every parsed field or fails. Empresa and Revenda are not taken from
 * the line.
 */
using Newtonsoft.Json;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.Scania.Cores
{
    public class ScaSegmentoEdgModel
	{
		public string Fixo { get; set; } = "EDG";

		[Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
		public int CodigoMatriz { get; set; }

		[Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
		public int NroReclamacaoMatriz { get; set; }

		[Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos")]
		public int AnoReclamacaoMatriz { get; set; }

		[Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
		public int CodigoRevenda { get; set; }

		[Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
		public int NroReclamacaoRevenda { get; set; }

		[Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos")]
		public int AnoReclamacaoRevenda { get; set; }

		[Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
		public int NroOs { get; set; }

		[MaxLength(9)]
		public string Chassi { get; set; }

		[MaxLength(9)]
		public string Motor { get; set; }

		[MaxLength(20)]
		public string CodigoCritica { get; set; }

		[MaxLength(80)]
		public string DescricaoCritica { get; set; }

		public ScaSegmentoEdgModel(string linhaArq)
		{
			// Stored as read; the default value is not used as a check.
			Fixo = linhaArq.Substring(0, 3);
			CodigoMatriz = int.Parse(linhaArq.Substring(3, 5));
			NroReclamacaoMatriz = int.Parse(linhaArq.Substring(8, 7));
			AnoReclamacaoMatriz = int.Parse(linhaArq.Substring(15, 4));
			CodigoRevenda = int.Parse(linhaArq.Substring(19, 5));
			NroReclamacaoRevenda = int.Parse(linhaArq.Substring(24, 7));
			AnoReclamacaoRevenda = int.Parse(linhaArq.Substring(31, 4));
			NroOs = int.Parse(linhaArq.Substring(35, 6));
			// Chassi and Motor are kept as text, so leading zeros and letters survive.
			Chassi = linhaArq.Substring(41, 9);
			Motor = linhaArq.Substring(50, 9);
			CodigoCritica = linhaArq.Substring(59, 20);
			// Takes 80 characters from offset 79, so the line must reach offset 159. Trailing
			// spaces stay in the value.
			DescricaoCritica = linhaArq.Substring(79, 80);
		}

		[NotMapped]
		public int Empresa { get; set; }

		[NotMapped]
		public int Revenda { get; set; }
	}
}
