/*
 * Row shape for a part reported as unavailable on a service order. The reason and the corrective
 * action are kept as free text of up to 1000 characters each.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Oficina
{
	public class OfiOrdemServicoIapoResumoPecasModel
	{
		[Required]
		[MaxLength(50)]
		[Column("RAZAO_SOCIAL")]
		public string? Concessionaria { get; set; }

		[Required]
		[Column("DTA_INDISPONIBILIDADE")]
		public DateTime? Data { get; set; }

		[Required]
		[Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
		[Column("NRO_OS")]
		public int NroOs { get; set; }
		
		[Required]
		[MaxLength(20)]
		[Column("ITEM_ESTOQUE_PUB")]
		public string? Codigo { get; set; }

		[Required]
		[MaxLength(90)]
		[Column("DES_ITEM_ESTOQUE")]
		public string? Peca { get; set; }
		
		/// <summary>
		/// Stored as a double, unlike the integer quantities in the order row models.
		/// </summary>
		[Required]
		[Column("QUANTIDADE")]
		public double Quantidade { get; set; }
		
		[Required]
		[Column("CLASS_ABC")]
		public char Curva { get; set; }
		
		/// <summary>
		/// Held as a long, so the contact is a number, not text.
		/// </summary>
		[Column("CONTATO")]
		public long Contato { get; set; }

		[MaxLength(1000)]
		[Column("MOTIVO_FALTA")]
		public string? MotivoFalta { get; set; }


		[MaxLength(1000)]
		[Column("ACAO_CORRETIVA")]
		public string? AcaoCorretiva { get; set; }
	}
}
