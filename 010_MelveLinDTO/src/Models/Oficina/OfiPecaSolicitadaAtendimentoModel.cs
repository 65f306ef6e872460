/*
 * A row without the Empresa, Revenda, Contato and NroSolicitacao key fields of
 * ConPecaSolicitadaModel; it adds DesSituacao and names the mechanic fields CodMecanico and
 * NomeMecanico.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Oficina
{
	public class OfiPecaSolicitadaAtendimentoModel
	{
		/// <summary>
		/// Accepts 0 through 99999; 100000 fails with the five-digit message.
		/// </summary>
		[Required]
		[Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
		public int NroLancamento { get; set; }
		public int? Kit { get; set; }
		public int? ItemEstoque { get; set; }
		[Required]
		public double Quantidade { get; set; }
		[Required]
		public double ValUnitario { get; set; }
		[MaxLength(20)]
		public string ItemEstoquePub { get; set; }
		[MaxLength(90)]
		public string DesItemEstoque { get; set; }
		/// <summary>
		/// Only 0 through 9 passes; DesSituacao below has no limit.
		/// </summary>
		[Required]
		[Range(0, 9, ErrorMessage = "Campo pode ter no máximo de 1 digitos")]
		public int Situacao { get; set; }
		public string DesSituacao { get; set; }
		public double? QtdAlocada { get; set; }
		public double? ValDesconto { get; set; }
		public double? PerDesconto { get; set; }
		public char? TipoDesconto { get; set; }
		public DateTime? DtaSolicitacao { get; set; }
		public long? PosicaoFiscal { get; set; }
		public double? PctPisImporta { get; set; }
		public decimal? PrecoPublicoAtual { get; set; }
		public char? IpiVenda { get; set; }
		public double? AliquotaIpi { get; set; }
		[MaxLength(3)]
		public string GrupoDesconto { get; set; }
		/// <summary>
		/// Counterparts of Mecanico and Nome in ConPecaSolicitadaModel, with the same 40-character
		/// cap on the name; a mapping by property name will not pair them.
		/// </summary>
		public int? CodMecanico { get; set; }
		[MaxLength(40)]
		public string NomeMecanico { get; set; }
		public char? ItemRecon { get; set; }
		public double? QtdPecaOs { get; set; }

		/// <summary>
		/// Atribui 0 para fazer manuntenção na OS_PECAS senão atribui 1 para fazer manuntenção na DBAUTO.TRIBUTACAO
		/// </summary>
		public int IndTot { get; set; } = 1;
	}
}
