/*
 * Filter for a summary query: the Empresa and Revenda codes plus a start date and an end date.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina
{
	public class OfiOrdemServicoIapoResumoRequest
	{
		[Required]
		[Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
		[Column("EMPRESA")]
		public int Empresa { get; set; }

		/// <summary>
		/// Accepts values from 0 to 99 inclusive.
		/// </summary>
		[Required]
		[Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
		[Column("REVENDA")]
		public int Revenda { get; set; }

		/// <summary>
		/// Both dates carry the same column name, DTA_EMISSAO.
		/// </summary>
		[Required]
		[Column("DTA_EMISSAO")]
		public DateTime DataInicial { get; set; }

		[Required]
		[Column("DTA_EMISSAO")]
		public DateTime DataFinal { get; set; }
	}
}
