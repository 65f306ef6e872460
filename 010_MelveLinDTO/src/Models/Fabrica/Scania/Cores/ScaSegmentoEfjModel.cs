/*
 * Converts one fixed-width line of at least 264 characters into a typed record. Fields are read in
 * one contiguous pass, each offset being the previous offset plus its length. Numeric fields go
 * through int.Parse or long.Parse, so a blank, non-digit or overflowing field throws and no object
 * is produced. Dates and status text are copied as raw substrings. Validation attributes are
 * evaluated only by an external validator. The four NotMapped properties are not read from the
 * line and stay 0 until the caller sets them.
 */
using Newtonsoft.Json;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Fabrica.Scania.Cores
{
    public class ScaSegmentoEfjModel
	{
		/// <summary>
		/// The constructor replaces this with the line's own first three characters, unchecked.
		/// </summary>
		public string Fixo { get; set; } = "EFJ";

		[Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
		public int CodConc { get; set; }

		[Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
		public int NroRrMatriz { get; set; }

		[Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos")]
		public int AnoMatriz { get; set; }

		[Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
		public int CodConcFilial { get; set; }

		[Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
		public int NroRrRevenda { get; set; }

		[Range(0, 9999, ErrorMessage = "Campo pode ter no máximo de 4 digitos")]
		public int AnoRevenda { get; set; }

		[Range(0, 9, ErrorMessage = "Campo pode ter no máximo 1 digito")]
		public int TipoProduto { get; set; }

		[Range(0, 999999999, ErrorMessage = "Campo pode ter no máximo de 9 digitos")]
		public int Chassi { get; set; }

		[Range(0, 999999999, ErrorMessage = "Campo pode ter no máximo de 9 digitos")]
		public int Motor { get; set; }

		[Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
		public int CodNaturezaGarantia { get; set; }

		[Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
		public int NroOs { get; set; }

		[MaxLength(17)]
		public string DtaEncerramento { get; set; }

		[MaxLength(8)]
		public string DtaRecebimento { get; set; }

		[MaxLength(15)]
		public string Situacao { get; set; }

		[Range(0, 999, ErrorMessage = "Campo pode ter no máximo de 3 digitos")]
		public int CodRetorno { get; set; }

		[MaxLength(5)]
		public string TipoNota { get; set; }

		[MaxLength(8)]
		public string DtaNota { get; set; }

		[Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
		public int NumeroNotaFiscal { get; set; }

		[Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
		public int Adicional { get; set; }

		public char Reconsideracao { get; set; }

		[Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
		public int QtdGuinchoReclamada { get; set; }

		[Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
		public int QtdGuinchoAprovada { get; set; }

		[Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
		public int QtdPickupReclamada { get; set; }

		[Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
		public int QtdPickupAprovada { get; set; }

		[Range(0, 99999999999999, ErrorMessage = "Campo pode ter no máximo de 14 digitos")]
		public long VlrGuinchoReclamada { get; set; }

		[Range(0, 99999999999999, ErrorMessage = "Campo pode ter no máximo de 14 digitos")]
		public long VlrGuinchoAprovada { get; set; }

		[Range(0, 99999999999999, ErrorMessage = "Campo pode ter no máximo de 14 digitos")]
		public long VlrPickupReclamada { get; set; }

		[Range(0, 99999999999999, ErrorMessage = "Campo pode ter no máximo de 14 digitos")]
		public long VlrPickupAprovada { get; set; }

		[Range(0, 99999999999999, ErrorMessage = "Campo pode ter no máximo de 14 digitos")]
		public long VlrIcmsReclamada { get; set; }

		[Range(0, 99999999999999, ErrorMessage = "Campo pode ter no máximo de 14 digitos")]
		public long VlrIcmsAprovada { get; set; }

		[Range(0, 99999999999999, ErrorMessage = "Campo pode ter no máximo de 14 digitos")]
		public long VlrTotalReclamada { get; set; }

		[Range(0, 99999999999999, ErrorMessage = "Campo pode ter no máximo de 14 digitos")]
		public long VlrTotalAprovada { get; set; }

		public ScaSegmentoEfjModel(string linhaArq)
		{
			Fixo = linhaArq.Substring(0, 3);
			CodConc = int.Parse(linhaArq.Substring(3, 5));
			NroRrMatriz = int.Parse(linhaArq.Substring(8, 7));
			AnoMatriz = int.Parse(linhaArq.Substring(15, 4));
			CodConcFilial = int.Parse(linhaArq.Substring(19, 5));
			NroRrRevenda = int.Parse(linhaArq.Substring(24, 7));
			AnoRevenda = int.Parse(linhaArq.Substring(31, 4));
			// A single digit, so TipoProduto is always 0 to 9 once parsed.
			TipoProduto = int.Parse(linhaArq.Substring(35, 1));
			// Chassi and Motor are parsed as numbers, which drops leading zeros: "000012345"
			// becomes 12345. Any letter in those nine characters throws.
			Chassi = int.Parse(linhaArq.Substring(36, 9));
			Motor = int.Parse(linhaArq.Substring(45, 9));
			CodNaturezaGarantia = int.Parse(linhaArq.Substring(54, 5));
			NroOs = int.Parse(linhaArq.Substring(59, 6));
			// DtaEncerramento, DtaRecebimento and DtaNota are each eight raw characters. No
			// separators are added and no date check is made.
			DtaEncerramento = linhaArq.Substring(65, 8);
			DtaRecebimento = linhaArq.Substring(73, 8);
			// Situacao keeps its trailing padding, up to 15 characters.
			Situacao = linhaArq.Substring(81, 15);
			CodRetorno = int.Parse(linhaArq.Substring(96, 3));
			TipoNota = linhaArq.Substring(99, 5);
			DtaNota = linhaArq.Substring(104, 8);
			// Ten digits are parsed into an int, so any value above 2147483647 makes int.Parse
			// throw OverflowException.
			NumeroNotaFiscal = int.Parse(linhaArq.Substring(112, 10));
			Adicional = int.Parse(linhaArq.Substring(122, 5));
			// Any single character is accepted, a space included.
			Reconsideracao = char.Parse(linhaArq.Substring(127, 1));
			// Each Reclamada field is followed directly by its Aprovada counterpart. Counts take
			// six digits each, from 128 to 152.
			QtdGuinchoReclamada = int.Parse(linhaArq.Substring(128, 6));
			QtdGuinchoAprovada = int.Parse(linhaArq.Substring(134, 6));
			QtdPickupReclamada = int.Parse(linhaArq.Substring(140, 6));
			QtdPickupAprovada = int.Parse( linhaArq.Substring(146, 6));
			// Values take fourteen digits each from offset 152, again in Reclamada/Aprovada pairs,
			// and are stored as whole numbers with no decimal scaling.
			VlrGuinchoReclamada = long.Parse(linhaArq.Substring(152, 14));
			VlrGuinchoAprovada = long.Parse(linhaArq.Substring(166, 14));
			VlrPickupReclamada = long.Parse(linhaArq.Substring(180, 14));
			VlrPickupAprovada = long.Parse(linhaArq.Substring(194, 14));
			VlrIcmsReclamada = long.Parse(linhaArq.Substring(208, 14));
			VlrIcmsAprovada = long.Parse(linhaArq.Substring(222, 14));
			VlrTotalReclamada = long.Parse(linhaArq.Substring(236, 14));
			// This is the last field, ending at offset 264; any characters beyond it are ignored.
			VlrTotalAprovada = long.Parse(linhaArq.Substring(250, 14));
		}

		/// <summary>
		/// NotMapped keeps all four of these properties out of the mapped columns. EmpresaFilial
		/// and RevendaFilial sit beside Empresa and Revenda and are filled only by the caller.
		/// </summary>
		[NotMapped]
		public int Empresa { get; set; }

		[NotMapped]
		public int Revenda { get; set; }

		[NotMapped]
		public int EmpresaFilial { get; set; }

		[NotMapped]
		public int RevendaFilial { get; set; }
	}
}
