/*
 * Parses one fixed-width line into an object, cutting each field at a fixed offset and converting
 * numeric fields with int.Parse or long.Parse. The constructor reads up to offset 182, so a
 * shorter line makes Substring throw, and a blank or non-numeric numeric field makes Parse throw.
 * The constructor does not apply the validation attributes. Empresa and Revenda are left at 0 for
 * the caller to fill.
 */
using Newtonsoft.Json;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.Scania.Cores
{
    public class ScaSegmentoEceModel
	{
		/// <summary>
		/// The constructor overwrites this with whatever three characters open the line.
		/// </summary>
		public string Fixo { get; set; } = "ECE";

		[MaxLength(4)]
		public string SerieNotaFiscal { get; set; }

		[Range(0, 999999999999999, ErrorMessage = "Campo pode ter no máximo de 15 digitos")]
		public long NumeroNotaFiscal { get; set; }

		[MaxLength(11)]
		public string ScaPedido { get; set; }

		[MaxLength(7)]
		public string ItemEstoquePub { get; set; }

		[Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
		public int Quantidade { get; set; }

		[Range(0, 9999999999999999, ErrorMessage = "Campo pode ter no máximo de 16 digitos")]
		public long ValUnitario { get; set; }

		[Range(0, 9999999999999999, ErrorMessage = "Campo pode ter no máximo de 16 digitos")]
		public long BaseCalcIcms { get; set; }

		[Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
		public int AliquotaIcms { get; set; }

		[Range(0, 99999999999999, ErrorMessage = "Campo pode ter no máximo de 14 digitos")]
		public long ValIcms { get; set; }

		[Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
		public int AliquotaIpi { get; set; }

		[Range(0, 99999999999999, ErrorMessage = "Campo pode ter no máximo de 14 digitos")]
		public long ValIpi { get; set; }

		[MaxLength(11)]
		public string PedidoOriginal { get; set; }

		[MaxLength(3)]
		public string Cst { get; set; }

		[MaxLength(50)]
		public string Packing { get; set; }

		public ScaSegmentoEceModel(string linhaArq)
		{
			Fixo = linhaArq.Substring(0, 3);
			SerieNotaFiscal = linhaArq.Substring(3, 4);
			NumeroNotaFiscal = long.Parse(linhaArq.Substring(7, 15));
			ScaPedido = linhaArq.Substring(22, 11);
			// Only this field is trimmed, so a code padded to seven characters is stored shorter.
			// The other text fields keep their padding; Packing, for example, is always 50
			// characters long.
			ItemEstoquePub = linhaArq.Substring(33, 7).Trim();
			Quantidade = int.Parse(linhaArq.Substring(40, 7));
			ValUnitario = long.Parse(linhaArq.Substring(47, 16));
			BaseCalcIcms = long.Parse(linhaArq.Substring(63, 16));
			// Rates are stored as the raw digits, with no decimal point inserted.
			AliquotaIcms = int.Parse(linhaArq.Substring(79, 5));
			ValIcms = long.Parse(linhaArq.Substring(84, 14));
			AliquotaIpi = int.Parse(linhaArq.Substring(98, 6));
			ValIpi = long.Parse(linhaArq.Substring(104, 14));
			PedidoOriginal = linhaArq.Substring(118, 11);
			Cst = linhaArq.Substring(129, 3);
			Packing = linhaArq.Substring(132, 50);
		}

		/// <summary>
		/// NotMapped keeps Empresa and Revenda out of the mapped columns.
		/// </summary>
		[NotMapped]
		public int Empresa { get; set; }

		[NotMapped]
		public int Revenda { get; set; }
	}
}
