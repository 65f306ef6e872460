/*
 * Request and result shapes for item classification. ObterInputsClassificacaoItensRequest supplies
 * Empresa, Revenda and Usuario and is the base of ClassificacaoItensRequest, which adds S/N flags,
 * selection strings, a demand start date and an optional item code. The results return flags with
 * an end date, or both dates split into year, month and day ints with a success flag and optional
 * message.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas
{
	public class ClassificacaoItensRequest : ObterInputsClassificacaoItensRequest
	{
		/// <summary>
		/// The pattern must match the whole text, so only 'S' or 'N' passes, and null skips the
		/// check.
		/// </summary>
		[RegularExpression("[SN]", ErrorMessage = "S -> Sim  N -> Não")]
		public char? ApenasValoresOrdemCompra { get; set; }

		[RegularExpression("[SN]", ErrorMessage = "S -> Sim  N -> Não")]
		public char? ReclassificaMesesRetroativos { get; set; }

		public string GrupoSelecionados { get; set; }

		public string RevendasSelecionadas { get; set; }

		public string PerguntaExecutarOperacao { get; set; }

		public DateTime? DataIniDemanda { get; set; }

		public long? CodItem { get; set; }
	}

	public class ObterInputsClassificacaoItensRequest
	{
		/// <summary>
		/// Required never fails on an int, since it can't be null, so an omitted field arrives as
		/// 0.
		/// </summary>
		[Required]
		public int Empresa { get; set; }

		[Required]
		public int Revenda { get; set; }

		[Required]
		public int Usuario { get; set; }
	}

	public class ObterInputsClassificacaoItensResult
	{
		public bool Funcao284 { get; set; }

		public bool Funcao228 { get; set; }

		public bool BtnAgendar { get; set; }

		public DateTime DataEncerramento { get; set; }
	}

	public class VerParametrosClassificaItensResult
	{
		public int AnoEncerramento { get; set; }

		public int MesEncerramento { get; set; }

		public int DiaEncerramento { get; set; }

		public int AnoAtual { get; set; }

		public int MesAtual { get; set; }

		public int DiaAtual { get; set; }

		public bool Result { get; set; }

		public string? Mensagem { get; set; }
	}
}
