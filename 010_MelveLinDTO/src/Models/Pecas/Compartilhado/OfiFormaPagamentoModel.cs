/*
 * Full payment condition record that fills FormasPagamentoModel lists. It extends the
 * counter-service condition query model with amounts, tax values, card, cheque and financing
 * settings, due-date rules and installment text. Most settings are nullable single-character
 * codes, so an absent value is null rather than a default letter. SolicitaAprovacao and
 * EnviaPayHub are the only non-nullable char fields declared here, and they default to '\0'.
 * Amounts and tax fields are decimal while percentages and rates are double, so arithmetic that
 * mixes them needs explicit casts.
 */
using MelveLin.DTO.Models.Geral;
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas.Compartilhado
{
    public class OfiFormaPagamentoModel : PecConsultaCondicoesPagamentoAtendimentoBalcaoModel
    {
            public int Pedido { get; set; }
            public int NumeroProcesso { get; set; }
            /// <summary>
            /// Percentual is double while ValorPagamento is decimal, so converting between them can
            /// lose precision.
            /// </summary>
            public double? Percentual { get; set; }
            public decimal? ValorPagamento { get; set; }
            public char? Origem { get; set; }

            /// <summary>
            /// Validation rejects PAC numbers longer than 35 characters; null passes.
            /// </summary>
            [MaxLength(35)]
            public string NumeroPac { get; set; }
            public char? OrcamentoAprovado { get; set; }
            public DateTime? DataVencimento { get; set; }

            /// <summary>
            /// Range treats null as valid, so the 0 to 99999 inclusive check applies only when a
            /// bank code is present.
            /// </summary>
            [Range(0, 99999)]
            public int? Banco { get; set; }
            public double? ValorTaxaAdicional { get; set; }
            public decimal? ValorBasePisCofinsST { get; set; }
            public decimal? ValorPisST { get; set; }
            public decimal? ValorCofinsST { get; set; }
            public decimal? ValorBaseCSLL { get; set; }
            public decimal? ValorCSLL { get; set; }
            public decimal? ValorPecas { get; set; }
            public decimal? ValorServicos { get; set; }

            /// <summary>
            /// Has the same 0 to 99999 bound as Banco, checked only when a value is set.
            /// </summary>
            [Range(0, 99999)]
            public int? ClienteTitulo { get; set; }
            public int? NumeroPagamentos { get; set; }
            public double? PercentualAcrescimo { get; set; }
            public double? PercentualDesconto { get; set; }
            public double? PercentualDescricaoEncargo { get; set; }
            public string CodigoECF { get; set; }
            public int? NumeroOrigem { get; set; }
            public int? GrupoPagamento { get; set; }
            public decimal? ValorMinimoFaturamento { get; set; }
            /// <summary>
            /// DiasMinimo and DiasMaximo are independent, and nothing here checks that the minimum
            /// is not above the maximum.
            /// </summary>
            public int? DiasMinimo { get; set; }
            public int? DiasMaximo { get; set; }
            public char SolicitaAprovacao { get; set; }
            public int? PosicaoPagamentoECF { get; set; }
            public char? ContraApresentacao { get; set; }
            public char? TipoCartao { get; set; }
            public string CategoriasValidas { get; set; }
            public char? DevolucaoAutomatica { get; set; }
            public char? DataBasePagamento { get; set; }
            public int? AdminCartaoCredito { get; set; }
            public char? ConsideraDeflacao { get; set; }
            public char? RestricaoNFE { get; set; }
            public char? TipoDataAdiantamentoCR { get; set; }
            public char? Finame { get; set; }
            public string ObservacaoOrcamento { get; set; }
            public char? BloquearDesconto { get; set; }
            public char? RequisitarNroPac { get; set; }
            public char? SolicitaDadosBancarios { get; set; }
            public char? VerificaAvaliacaoUsado { get; set; }
            /// <summary>
            /// The minimum and maximum card installment counts are likewise not checked against
            /// each other.
            /// </summary>
            public int? QuantidadeParcelasCartaoMinimo { get; set; }
            public int? QuantidadeParcelasCartaoMaximo { get; set; }
            public int? CodigoINSTITConsorcio { get; set; }
            public char? EnviaEmailBoletoNF { get; set; }
            public char? ImprimeDadosChequeDanfe { get; set; }
            public string CodigoOPV { get; set; }
            public char? UtilizaTaxaAcessorios { get; set; }
            public char? IndicadorTipoPagamento { get; set; }
            public double? PercentualTaxaAdicional { get; set; }
            public int? Indice { get; set; }
            public double? IndiceCustoFinanceiro { get; set; }
            public char? UsaLimiteDiasDespesas { get; set; }
            public char? ConfirmaCondicao1Vez { get; set; }
            public string UsuarioAprovadoCondPortaria { get; set; }
            public char? DevolucaoAutomaticaCartao { get; set; }
            public char? UtilizarTaxaCartaoCusto { get; set; }
            public char EnviaPayHub { get; set; }
            public int? NroDiasCondicaoFinName { get; set; }
            public char? FinanciamentoVeiculo { get; set; }
            public char? ConsorcioVeiculo { get; set; }
            /// <summary>
            /// Parcela, Vencimentos, DiasVencimentos and ValorParcela are strings, so installment
            /// data travels as text and not as numbers or dates.
            /// </summary>
            public string Parcela { get; set; }
            public string Vencimentos { get; set; }
            public string DiasVencimentos { get; set; }
            public string ValorParcela { get; set; }

    }
}
