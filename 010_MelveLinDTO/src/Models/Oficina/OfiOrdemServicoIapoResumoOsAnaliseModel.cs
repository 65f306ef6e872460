/*
 * Row shape for one requested stock item on a service order. Column attributes name the source
 * columns, and DataAnnotations attributes set the length and range limits.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina
{
	public class OfiOrdemServicoIapoResumoOsAnaliseModel
	{
		[Required]
		[MaxLength(50)]
		[Column("RAZAO_SOCIAL")]
		public string? RazaoSocial { get; set; }

		[Column("DTA_SOLICITACAO")]
		public DateTime? DtaSolicitacao { get; set; }

		/// <summary>
		/// Range is inclusive, so 0 through 99999 passes and 100000 fails with the five-digit
		/// message.
		/// </summary>
		[Required]
		[Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
		[Column("NRO_SOLICITACAO")]
		public int NroSolicitacao { get; set; }

		[Column("ITEM_ESTOQUE")]
		public int? ItemEstoque { get; set; }

		[Required]
		[Column("QUANTIDADE")]
		public int Quantidade { get; set; }

		[Column("QTD_ALOCADA")]
		public int QtdAlocada { get; set; }
				
		[Required]
		[MaxLength(50)]
		[Column("DES_SEGUIMENTO")]
		public string? DesSeguimento { get; set; }

		[Required]
		[MaxLength(30)]
		[Column("DES_FAMILIA")]
		public string? DesFamilia { get; set; }

		[Required]
		[Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
		[Column("NRO_OS")]
		public int NroOs { get; set; }

		/// <summary>
		/// A single char, so the ABC class holds exactly one character.
		/// </summary>
		[Required]
		[Column("CLASS_ABC")]
		public char ClassAbc { get; set; }

		/// <summary>
		/// The property name differs from its column; the Column attribute maps it to DTA_INICIO.
		/// </summary>
		[Column("DTA_INICIO")]
		public DateTime? DtaPrimeiroCdt { get; set; }

		[Column("DTA_REQUISICAO")]
		public DateTime? DtaRequisicao { get; set; }
	}
}
