/*
 * Per-order summary row whose property names differ from the source columns. For instance,
 * Solicitada maps to QUANTIDADE and Disponivel maps to QTD_ALOCADA.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina
{
	public class OfiOrdemServicoIapoResumoOsModel
	{
		[Required]
		[MaxLength(50)]
		[Column("RAZAO_SOCIAL")]
		public string? Concessionaria { get; set; }

		[Column("DTA_SOLICITACAO")]
		public DateTime? Data { get; set; }

		[Required]
		[MaxLength(50)]
		[Column("DES_SEGUIMENTO")]
		public string? Segmento { get; set; }
		
		/// <summary>
		/// Range is inclusive, so values up to 9999999 (seven digits) pass.
		/// </summary>
		[Required]
		[Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
		[Column("NRO_OS")]
		public int NroOs { get; set; }
		
		[Required]
		[Column("QUANTIDADE")]
		public int Solicitada { get; set; }
		
		[Column("QTD_ALOCADA")]
		public int Disponivel { get; set; }

		/// <summary>
		/// Dia, Mes and Semana are integers that carry the same column name as Data,
		/// DTA_SOLICITACAO.
		/// </summary>
		[Column("DTA_SOLICITACAO")]
		public int Dia { get; set; }

		[Column("DTA_SOLICITACAO")]
		public int Mes { get; set; }

		[Column("DTA_SOLICITACAO")]
		public int Semana { get; set; }

		/// <summary>
		/// This is the only property in this model with no Column attribute.
		/// </summary>
		public string? SeparacaoAntecipada { get; set; }
				
		[Required]
		[Column("CLASS_ABC")]
		public char Curva { get; set; }
		
		[Required]
		[MaxLength(30)]
		[Column("DES_FAMILIA")]
		public string? DesFamilia { get; set; }
	}
}
