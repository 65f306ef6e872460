/*
 * Defines the data shapes for a customer service report. AtendimentoAoClienteModel bundles a flat
 * summary list, one row per ficha, with a detailed list in which each entry pairs one ficha with
 * lists of its activities, evaluations and payments. The types hold data only and contain no
 * logic. Child rows repeat the Ficha number so they can be related to their parent, but nothing
 * enforces that link. Nullable members mark values that may be absent, while unset non-nullable
 * value types read as their defaults (0, DateTime.MinValue), and lists stay null until assigned.
 */
using System;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Fabrica.Selrozo.Relatorios
{
	/// <summary>
	/// Model responsável por atendimento ao cliente
	/// </summary>
	public class AtendimentoAoClienteModel
    {
		/// <summary>
		/// Sintético do atendimento ao cliente
		/// </summary>
		public List<SinteticoAtendimentoClienteModel> Sintetico { get; set; }

		/// <summary>
		/// Analítico do atendimento ao cliente
		/// </summary>
		public List<AnaliticoAtendimentoClienteModel> Analitico { get; set; }
	}

	/// <summary>
	/// Modelo sintético do atendimento ao cliente
	/// </summary>
	public class SinteticoAtendimentoClienteModel
    {
		/// <summary>
		/// Empresa, Revenda and Ficha are non-nullable, so a row always has values for them; when
		/// unset they read as 0, and DtaAbertura reads as DateTime.MinValue rather than null.
		/// </summary>
		public int Empresa { get; set; }
		public int Revenda { get; set; }
		public long Ficha { get; set; }
		public DateTime DtaAbertura { get; set; }
		public string NomeCliente { get; set; }
		public string TipoAberturaFicha { get; set; }
		public string TipoMidia { get; set; }
		public string SufixoMidia { get; set; }
		public string DesMidia { get; set; }
		public string NomeVendedor { get; set; }
		public string DesFamilia { get; set; }
		public string DesModelo { get; set; }
		public string SituacaoAtual { get; set; }
		/// <summary>
		/// The ShowRoom group records the first and last passage dates plus a count; all three are
		/// nullable, so a ficha with no passage can leave them null instead of showing a zero
		/// count.
		/// </summary>
		public DateTime? ShowRoomDtaPrimeiraPassagem { get; set; }
		public DateTime? ShowRoomDtaUltimaPassagem { get; set; }
		public int? ShowRoomQtdPassagem { get; set; }
		/// <summary>
		/// Qua, Apr, Tdr, Neg and Pbr each repeat the same five-member pattern: first scheduling,
		/// first realization, last scheduling, last realization and realized quantity. Nothing here
		/// checks that first dates precede last dates or that the quantity agrees with them.
		/// </summary>
		public DateTime? QuaDtaPrimeiroAgendamento { get; set; }
		public DateTime? QuaDtaPrimeiraRealizacao { get; set; }
		public DateTime? QuaDtaUltimoAgendamento { get; set; }
		public DateTime? QuaDtaUltimaRealizacao { get; set; }
		public int? QuaQtdRealizada { get; set; }
		public DateTime? AprDtaPrimeiroAgendamento { get; set; }
		public DateTime? AprDtaPrimeiraRealizacao { get; set; }
		public DateTime? AprDtaUltimoAgendamento { get; set; }
		public DateTime? AprDtaUltimaRealizacao { get; set; }
		public int? AprQtdRealizada { get; set; }
		public DateTime? TdrDtaPrimeiroAgendamento { get; set; }
		public DateTime? TdrDtaPrimeiraRealizacao { get; set; }
		public DateTime? TdrDtaUltimoAgendamento { get; set; }
		public DateTime? TdrDtaUltimaRealizacao { get; set; }
		public int? TdrQtdRealizada { get; set; }
		public DateTime? NegDtaPrimeiroAgendamento { get; set; }
		public DateTime? NegDtaPrimeiraRealizacao { get; set; }
		public DateTime? NegDtaUltimoAgendamento { get; set; }
		public DateTime? NegDtaUltimaRealizacao { get; set; }
		public int? NegQtdRealizada { get; set; }
		public DateTime? DtaHot { get; set; }
		/// <summary>
		/// Both evaluation members hold JSON as plain strings; the type does no parsing, so a
		/// consumer must deserialize them and handle null or malformed text itself.
		/// </summary>
		public string JsonAvaliacaoFicha { get; set; }
		public string JsonAvaliacaoPedido { get; set; }
		/// <summary>
		/// RecursoProprio, Financiamento, Leasing, Consorcio and UsadoNaTroca are independent
		/// nullable decimals with no total member, so any sum must decide how to treat a null
		/// amount.
		/// </summary>
		public decimal? NegValRecursoProprio { get; set; }
		public decimal? NegValFinanciamento { get; set; }
		public decimal? NegValLeasing { get; set; }
		public decimal? NegValConsorcio { get; set; }
		public decimal? NegValUsadoNaTroca { get; set; }
		/// <summary>
		/// The Aco group extends the usual pattern with a string status for each scheduling and a
		/// string type for each realization, plus the shared realized count.
		/// </summary>
		public DateTime? AcoDtaPrimeiroAgendamento { get; set; }
		public DateTime? AcoDtaPrimeiraRealizacao { get; set; }
		public string AcoStatusPrimeiroAgendamento { get; set; }
		public string AcoTipoPrimeiraRealizacao { get; set; }
		public DateTime? AcoDtaUltimoAgendamento { get; set; }
		public DateTime? AcoDtaUltimaRealizacao { get; set; }
		public string AcoStatusUltimoAgendamento { get; set; }
		public string AcoTipoUltimaRealizacao { get; set; }
		public int? AcoQtdRealizada { get; set; }
		public int? Proposta { get; set; }
		public DateTime? DtaProposta { get; set; }
		public decimal? PedValLiquido { get; set; }
		public DateTime? DtaAlocacaoGerente { get; set; }
		public DateTime? DtaNegocioFechado { get; set; }
		public DateTime? DtaEstoque { get; set; }
		public DateTime? DtaFatura { get; set; }
		public DateTime? DtaEntrega { get; set; }
		public DateTime? DtaCanFatura { get; set; }
		public string Chassi { get; set; }
		/// <summary>
		/// The PedVal* amounts repeat the five sources of the NegVal* block, so the two sets can be
		/// compared side by side; they are separate values and nothing keeps them in step.
		/// </summary>
		public decimal? PedValRecursoProprio { get; set; }
		public decimal? PedValFinanciamento { get; set; }
		public decimal? PedValLeasing { get; set; }
		public decimal? PedValConsorcio { get; set; }
		public decimal? PedValUsadoNaTroca { get; set; }
		public DateTime? PbrDtaPrimeiroAgendamento { get; set; }
		public DateTime? PbrDtaPrimeiraRealizacao { get; set; }
		public DateTime? PbrDtaUltimoAgendamento { get; set; }
		public DateTime? PbrDtaUltimaRealizacao { get; set; }
		public int? PbrQtdRealizada { get; set; }
		public DateTime? DtaDesativacao { get; set; }
		public DateTime? DtaVendaPerdida { get; set; }
		public DateTime? DtaPesquisaISC { get; set; }
		public DateTime? DtaFollowUp { get; set; }
		public long? KmFollowUp { get; set; }
		public string Email { get; set; }
		public string Interesse { get; set; }
		public string Telefone { get; set; }
		public string Celular { get; set; }
		public int? NumeroPedVenDireta { get; set; }
		public DateTime? DtaPedVenDireta { get; set; }
		public DateTime? DtaCanPedVenDireta { get; set; }
	}

	/// <summary>
	/// Modelo com informações do tipo Avaliacao em ficha para compor o relatório Sintético do atendimento ao cliente
	/// </summary>
	public class AvaliacaoFichaAtendimentoAoCliente
    {
		/// <summary>
		/// Fixed slots hold at most two evaluations, each with model, fabrication year, model year,
		/// km and value; none of these are nullable, so an unused second slot shows a null string
		/// and zeros rather than nulls.
		/// </summary>
		public string DesModelo1 { get; set; }
		public int AnoFab1 { get; set; }
		public int AnoMod1 { get; set; }
		public long Km1 { get; set; }
		public decimal ValAvaliacao1 { get; set; }
		public string DesModelo2 { get; set; }
		public int AnoFab2 { get; set; }
		public int AnoMod2 { get; set; }
		public long Km2 { get; set; }
		public decimal ValAvaliacao2 { get; set; }
		/// <summary>
		/// QtdTotal is a separate count and is not derived from the filled slots, so nothing stops
		/// it from exceeding two or disagreeing with them.
		/// </summary>
		public int QtdTotal { get; set; }
	}

	/// <summary>
	/// Modelo com as informações do analítico do atendimento ao cliente
	/// </summary>
	public class AnaliticoAtendimentoClienteModel
	{
		/// <summary>
		/// Each entry holds one Ficha object and three child lists; the lists are null until
		/// assigned, so code reading an entry must handle null as well as empty.
		/// </summary>
		public FichaAtendimentoClienteModel Ficha { get; set; }
		public List<AtividadesAtendimentoClienteModel> Atividades { get; set; }
		public List<AvaliacaoAtendimentoClienteModel> Avaliacoes { get; set; }
		public List<PagamentoAtendimentoClienteModel> Pagamentos { get; set; }
	}

	/// <summary>
	/// Model com informações referente a ficha do cliente para compor o aba de ficha no analítico do atendimento ao cliente
	/// </summary>
	public class FichaAtendimentoClienteModel
	{
		/// <summary>
		/// Shares many members with SinteticoAtendimentoClienteModel but is a separate type, so a
		/// member added to one does not appear in the other; DtaDevolucao exists only here.
		/// </summary>
		public int Empresa { get; set; }
		public int Revenda { get; set; }
		public long Ficha { get; set; }
		public DateTime DtaAbertura { get; set; }
		public string NomeCliente { get; set; }
		public string TipoAberturaFicha { get; set; }
		public string TipoMidia { get; set; }
		public string SufixoMidia { get; set; }
		public string DesMidia { get; set; }
		public string NomeVendedor { get; set; }
		public string DesFamilia { get; set; }
		public string DesModelo { get; set; }
		public string SituacaoAtual { get; set; }
		public decimal? NegValRecursoProprio { get; set; }
		public decimal? NegValFinanciamento { get; set; }
		public decimal? NegValLeasing { get; set; }
		public decimal? NegValConsorcio { get; set; }
		public decimal? NegValUsadoNaTroca { get; set; }
		public int? Proposta { get; set; }
		public DateTime? DtaProposta { get; set; }
		public DateTime? DtaEstoque { get; set; }
		public string Chassi { get; set; }
		public DateTime? DtaDevolucao { get; set; }
		public string Email { get; set; }
		public string Interesse { get; set; }
		public string Telefone { get; set; }
		public string Celular { get; set; }
	}

	/// <summary>
	/// Model com informações referente a atividades no analítico do atendimento ao cliente
	/// </summary>
	public class AtividadesAtendimentoClienteModel
    {
		/// <summary>
		/// IdAtividade is the numeric identifier, while CodAtividade is a separate string code.
		/// </summary>
		public long Ficha { get; set; }
		public long IdAtividade { get; set; }
		public string CodAtividade { get; set; }
		public string Status { get; set; }
		public string DesStatus { get; set; }
		public DateTime? DtaAtividade { get; set; }
		public DateTime? DtaRealizacao { get; set; }
		public DateTime? DtaAgendamento { get; set; }
		public string DesFormaContato { get; set; }
	}

	/// <summary>
	/// Model com infomações da avaliacao no analítico do atendimento ao cliente
	/// </summary>
	public class AvaliacaoAtendimentoClienteModel
	{
		/// <summary>
		/// Avaliacao is the local evaluation number, and AvaliacaoSelrozo is kept as a separate
		/// string code.
		/// </summary>
		public long Ficha { get; set; }
		public int Avaliacao { get; set; }
		public string AvaliacaoSelrozo { get; set; }
		public DateTime? DtaAvaliacao { get; set; }
		public DateTime? DtaValidade { get; set; }
		public string DesModelo { get; set; }
		public int? AnoFabricacao { get; set; }
		public int? AnoModelo { get; set; }
		public long? Km { get; set; }
		public decimal? ValAvaliacao { get; set; }
	}

	/// <summary>
	/// Model com informações de pagamento no analítico do atendimento ao cliente
	/// </summary>
	public class PagamentoAtendimentoClienteModel
    {
		/// <summary>
		/// Each payment row flattens an optional evaluation into the same record: the evaluation
		/// members are nullable and can stay null, while Ficha, Proposta, Negociacao,
		/// NumeroPagamento and ValPagamento are non-nullable.
		/// </summary>
		public long Ficha { get; set; }
		public int Proposta { get; set; }
		public int Negociacao { get; set; }
		public int NumeroPagamento { get; set; }
		public string DesPagamento { get; set; }
		public decimal ValPagamento { get; set; }
		public int? QtdParcelas { get; set; }
		public decimal? ValParcelas { get; set; }
		public string Alienacao { get; set; }
		public int? Avaliacao { get; set; }
		public string AvaliacaoSelrozo { get; set; }
		public DateTime? DtaAvaliacao { get; set; }
		public DateTime? DtaValidadeAvaliacao { get; set; }
		public string DesModeloAvaliacao { get; set; }
		public int? AnoFabricacaoAvaliacao { get; set; }
		public int? AnoModeloAvaliacao { get; set; }
		public long? KmAvaliacao { get; set; }
		public decimal? ValAvaliacao { get; set; }
	}
}
