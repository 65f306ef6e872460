/*
 * Defines the data shapes for a delivery-quality report, laid out like the customer service
 * report. QualidadeDeEntregaModel holds a flat summary list and a detailed list whose entries pair
 * one ficha with its activities, evaluations and payments. Two helper types give fixed-slot
 * layouts for data that the summary row keeps as JSON strings. All types hold data only, and no
 * member validates dates, counts or survey answers. Unset value types read as their defaults, and
 * lists start null.
 */
using System;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Fabrica.Selrozo.Relatorios
{
	/// <summary>
	/// Model responsável por qualidade de entrega
	/// </summary>
	public class QualidadeDeEntregaModel
    {
		/// <summary>
		/// Sintético do de qualidade de entrega
		/// </summary>
		public List<SinteticoQualidadeDeEntregaModel> Sintetico { get; set; }

		/// <summary>
		/// Analítico do atendimento de qualidade de entrega
		/// </summary>
		public List<AnaliticoQualidadeDeEntregaModel> Analitico { get; set; }
	}

	/// <summary>
	/// Modelo sintético de qualidade de entrega
	/// </summary>
	public class SinteticoQualidadeDeEntregaModel
    {
		/// <summary>
		/// Proposta is non-nullable here, unlike in FichaQualidadeDeEntregaModel, so a missing
		/// proposal reads as 0 in the summary row.
		/// </summary>
		public int Empresa { get; set; }
		public int Revenda { get; set; }
		public long Ficha { get; set; }
		public string NomeCliente { get; set; }
		public int Proposta { get; set; }
		public string DesFamilia { get; set; }
		public string DesModelo { get; set; }
		public string NomeVendedor { get; set; }
		public string Chassi { get; set; }
		public DateTime? DtaEstoque { get; set; }
		public DateTime? DtaProposta { get; set; }
		/// <summary>
		/// The five PedVal* amounts are independent nullable decimals with no total; the payment
		/// methods sit separately in JsonFormaPagamentos as unparsed text.
		/// </summary>
		public decimal? PedValRecursoProprio { get; set; }
		public decimal? PedValFinanciamento { get; set; }
		public decimal? PedValLeasing { get; set; }
		public decimal? PedValUsadoNaTroca { get; set; }
		public decimal? PedValConsorcio { get; set; }
		public string JsonFormaPagamentos { get; set; }
		public DateTime? DtaReserva { get; set; }
		public DateTime? DtaNegocioFechado { get; set; }
		public DateTime? DtaPrevisaoFatura { get; set; }
		public DateTime? DtaFatura { get; set; }
		public DateTime? DtaCanFatura { get; set; }
		public DateTime? DtaNovaFatura { get; set; }
		public DateTime? DtaCancelamentoPedido { get; set; }
		public DateTime? DtaPrevisaoEmplacamento { get; set; }
		public DateTime? DtaEmplacamento { get; set; }
		public DateTime? DtaDevolucao { get; set; }
		/// <summary>
		/// The first and last OS each carry a number, an opening date and two closing dates;
		/// nothing here ties QuantidadeTotalOs or the Ultima* dates to those two blocks.
		/// </summary>
		public int? NumeroPrimeiraOs { get; set; }
		public DateTime? DtaPrimeiraOs { get; set; }
		public DateTime? DtaPreEncPrimeiraOs { get; set; }
		public DateTime? DtaEncPrimeiraOs { get; set; }
		public int? NumeroUltimaOs { get; set; }
		public DateTime? DtaUltimaOs { get; set; }
		public DateTime? DtaPreEncUltimaOs { get; set; }
		public DateTime? DtaEncUltimaOs { get; set; }
		public int? QuantidadeTotalOs { get; set; }
		public DateTime? UltimaDtaPrevisaoOs { get; set; }
		public DateTime? UltimaDtaEncerramentoOs { get; set; }
		public DateTime? DtaPrevisaoEntrega { get; set; }
		/// <summary>
		/// JsonAgendaEntrega is unparsed JSON text; DtaUltimaPrevisaoEntrega and QtdAgendaEntrega
		/// sit beside it as separate values, and nothing here keeps them consistent with the JSON.
		/// </summary>
		public string JsonAgendaEntrega { get; set; }
		public DateTime? DtaUltimaPrevisaoEntrega { get; set; }
		public int? QtdAgendaEntrega { get; set; }
		/// <summary>
		/// QtdReaCliente, QtdReaDealer and QtdReaSelrozo are separate nullable counts; no member
		/// checks that they add up to QtdAgendaEntrega.
		/// </summary>
		public int? QtdReaCliente { get; set; }
		public int? QtdReaDealer { get; set; }
		public int? QtdReaSelrozo { get; set; }
		public DateTime? DtaEntrega { get; set; }
		public DateTime? DtaPesquisaIsc { get; set; }
		/// <summary>
		/// Survey answers from here through VerbalizacaoOutrosProduto are all strings, NotaPesquisa
		/// included, so a grade is not typed as a number and any numeric use needs parsing.
		/// </summary>
		public string ProntoAtendimento { get; set; }
		public string VendedorCordial { get; set; }
		public string EntregueDataPrometida { get; set; }
		public string VeiculoPerfeitasCondicoes { get; set; }
		public string EquipePosVendaApresentada { get; set; }
		public string NotaPesquisa { get; set; }
		public string Recomendacao { get; set; }
		public string Verbalizacao { get; set; }
		public string Documentacao { get; set; }
		public string AcessorioInstalado { get; set; }
		public string Entrega { get; set; }
		public string VeiculoProntaEntrega { get; set; }
		public string Esclarecimento { get; set; }
		public string Atendimento { get; set; }
		public string TestDrive { get; set; }
		public string InsatisfacaoPreco { get; set; }
		public string BaixaPrecoAvaliacaoUsado { get; set; }
		public string InstalacoesConcessionaria { get; set; }
		public string FaltaPromocoes { get; set; }
		public string VerbalizacaoOutrosAtendimento { get; set; }
		public string Design { get; set; }
		public string Qualidade { get; set; }
		public string Conforto { get; set; }
		public string Equipamentos { get; set; }
		public string EspacoInterno { get; set; }
		public string DesempenhoMotor { get; set; }
		public string PortaMalas { get; set; }
		public string Visibilidade { get; set; }
		public string VerbalizacaoOutrosProduto { get; set; }
		public string Interesse { get; set; }
		public string FilialEntrega { get; set; }
		public int? NumeroPedVenDireta { get; set; }
		public DateTime? DtaPedVenDireta { get; set; }
	}

	/// <summary>
	/// Modelo com as informações da entrega referente ao relatório de qualidade de entrega jsonString
	/// </summary>
	public class EntregaQualidadeDeEntregaModel
    {
		/// <summary>
		/// The dates are strings, not DateTime, so filling this type does no date parsing or
		/// validation. Each date pairs with the reason of the same number, and only four pairs
		/// exist.
		/// </summary>
		public string DtaPreEntAgenda1 { get; set; }
		public string MotivoReagendamento1 { get; set; }
		public string DtaPreEntAgenda2 { get; set; }
		public string MotivoReagendamento2 { get; set; }
		public string DtaPreEntAgenda3 { get; set; }
		public string MotivoReagendamento3 { get; set; }
		public string DtaPreEntAgenda4 { get; set; }
		public string MotivoReagendamento4 { get; set; }
	}

	/// <summary>
	/// Modelo com as informações das formas de pagamento referente ao relatório de qualidade de entrega jsonString
	/// </summary>
	public class FormasPagamentoQualidadeDeEntregaModel
    {
		/// <summary>
		/// There are ten string slots, numbered 01 to 10 with two digits; an eleventh payment
		/// method has no slot.
		/// </summary>
		public string FormaPagamento01 { get; set; }
		public string FormaPagamento02 { get; set; }
		public string FormaPagamento03 { get; set; }
		public string FormaPagamento04 { get; set; }
		public string FormaPagamento05 { get; set; }
		public string FormaPagamento06 { get; set; }
		public string FormaPagamento07 { get; set; }
		public string FormaPagamento08 { get; set; }
		public string FormaPagamento09 { get; set; }
		public string FormaPagamento10 { get; set; }
	}

	/// <summary>
	/// Modelo com as informações referente ao analítico da qualidade de entrega
	/// </summary>
	public class AnaliticoQualidadeDeEntregaModel
	{
		/// <summary>
		/// Has the same shape as the customer service detailed entry; the child lists are null
		/// until assigned.
		/// </summary>
		public FichaQualidadeDeEntregaModel Ficha { get; set; }
		public List<AtividadesQualidadeDeEntregaModel> Atividades { get; set; }
		public List<AvaliacaoQualidadeDeEntregaModel> Avaliacoes { get; set; }
		public List<PagamentoQualidadeDeEntregaModel> Pagamentos { get; set; }
	}

	/// <summary>
	/// Modelo com informações de ficha do analítico
	/// </summary>
	public class FichaQualidadeDeEntregaModel
	{
		/// <summary>
		/// Unlike the summary row, Proposta here is nullable, and the NegVal* amounts take the
		/// place of the summary's PedVal* amounts.
		/// </summary>
		public int Empresa { get; set; }
		public int Revenda { get; set; }
		public long Ficha { get; set; }
		public string NomeCliente { get; set; }
		public string NomeVendedor { get; set; }
		public string DesFamilia { get; set; }
		public string DesModelo { get; set; }
		public decimal? NegValRecursoProprio { get; set; }
		public decimal? NegValFinanciamento { get; set; }
		public decimal? NegValLeasing { get; set; }
		public decimal? NegValConsorcio { get; set; }
		public decimal? NegValUsadoNaTroca { get; set; }
		public int? Proposta { get; set; }
		public DateTime? DtaProposta { get; set; }
		public DateTime? DtaEstoque { get; set; }
		public DateTime? DtaDevolucao { get; set; }
		public string Chassi { get; set; }
		public string Interesse { get; set; }
	}

	/// <summary>
	/// Modelo com as informações do analítico para a aba de atividades
	/// </summary>
	public class AtividadesQualidadeDeEntregaModel
	{
		/// <summary>
		/// Has the same members as AtividadesAtendimentoClienteModel but is a separate type, so
		/// changes to one are not reflected in the other.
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
	/// Modelo com as informações do analítico para a aba de avaliações
	/// </summary>
	public class AvaliacaoQualidadeDeEntregaModel
	{
		/// <summary>
		/// Avaliacao is a non-nullable int here but int? in PagamentoQualidadeDeEntregaModel, so an
		/// evaluation row always has a number while a payment row may not.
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
	/// Modelo com as informações do analítico na aba de pagamentno
	/// </summary>
	public class PagamentoQualidadeDeEntregaModel
	{
		/// <summary>
		/// Evaluation data is flattened into each payment row as nullable members, so a payment
		/// without an evaluation keeps them null; the payment keys and ValPagamento are
		/// non-nullable.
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
