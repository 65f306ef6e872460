using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Requests.Fabrica.Scania
{
	/// <summary>
	/// One queued outgoing event. Which optional fields must be filled depends on Evento.
	/// </summary>
	public class ScaOsEnviarRequest
	{
		[Required]
		public int Empresa { get; set; }

		[Required]
		public int Revenda { get; set; }

		[Required]
		public long Contato { get; set; }

		//Obrigatório para o evento do tipo agendamento(Check in e Check out),
		//OS(Inclusão, alteração e cancelamento de uma ordem de serviço) e Peça(Inclusão, alteração e exclusão de uma peça da ordem de serviço).		
		public int? NroOs { get; set; }

		/// <summary>
		/// RegularExpressionAttribute needs the whole value to match, so exactly one of these six
		/// letters is accepted.
		/// </summary>
		[Required]
		[RegularExpression("[AOSPRT]", ErrorMessage = "Apenas os caracteres A -> Agendamento, O -> OS, S -> Servico, P -> Peca, R-> Reclame (Solicitacao) ou T-> TAG são permitidos")]
		public char Evento { get; set; }

		//POST, PUT, DELETE ou PATCH
		[Required]
		[Range(0, 3, ErrorMessage = "Apenas os valores 0 -> POST, 1 -> PUT, 2 -> DELETE ou 3 -> PATCH são permitidos")]
		public int Acao { get; set; }

		//Obrigatório para o evento do tipo Solicitação (Peça em reclamação).
		public int? NroSolicitacao { get; set; }

		//Obrigatório para o evento do tipo Requisição (Peça utilizada na OS).
		public int? NroLancamento { get; set; }

		//Obrigatório para o evento do tipo Peça(Inclusão, alteração e exclusão de uma peça da ordem de serviço).
		[MaxLength(90)]
		public string DesItemEstoque { get; set; }

		//Obrigatório para o evento do tipo Peça(Inclusão, alteração e exclusão de uma peça da ordem de serviço).
		[MaxLength(20)]
		public string ItemEstoquePub { get; set; }

		//Obrigatório para o evento do tipo Peça(Inclusão, alteração e exclusão de uma peça da ordem de serviço).
		public double? Quantidade { get; set; }
	}

	/// <summary>
	/// Filter for listing queued events. Null criteria are left out of the filter.
	/// </summary>
	public class ScaOsEnviarFiltroRequest
	{
		[Required]
		public int Empresa { get; set; }

		[Required]
		public int Revenda { get; set; }

		public DateTime? DataInicio { get; set; }
		public DateTime? DataFinal { get; set; }
		public int? Status { get; set; }
		/// <summary>
		/// Nullable char, so an unset Evento means events of every type.
		/// </summary>
		public char? Evento { get; set; }
	}

	/// <summary>
	/// Sequence numbers of queued events to process again; each entry is a long.
	/// </summary>
	public class ScaListaReprocessarOsEnviarDD
	{
		public List<long> Sequencia { get; set; }
	}
}
