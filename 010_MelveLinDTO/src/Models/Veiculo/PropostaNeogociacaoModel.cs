/*
 * Flat record of one proposal negotiation, keyed by the non-nullable Empresa, Revenda, Proposta
 * and Negociacao. It gathers financing approval data, tax amounts, consortium details, client and
 * seller information, and computed totals and profit. The class has no attributes apart from
 * DefaultValue on the two totals and no logic, so it holds whatever its source supplies.
 */
using Newtonsoft.Json;
using System;
using System.ComponentModel;

namespace MelveLin.DTO.Models.Veiculo
{
    public class PropostaNeogociacaoModel
    {
        /// <summary>
        /// The four key ints default to 0 when absent, not null.
        /// </summary>
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int Proposta { get; set; }
        public int Negociacao { get; set; }
        public string? Financeira { get; set; }
        public string? UsuFinanciamento { get; set; }
        public string? UsuGerencial { get; set; }
        public string? Veiculo { get; set; }
        public decimal? ValVeiculo { get; set; }
        /// <summary>
        /// Financing, managerial and financial-company approvals each have a flag string and a
        /// matching date in DtaAprFinanciamento, DtaAprGeremcial and DtaAprFinanceira.
        /// </summary>
        public string? AprFinanciamento { get; set; }
        public string? AprGerencial { get; set; }
        public string? AprFinanceira { get; set; }
        public string? Status { get; set; }
        public DateTime? DtaNegociacao { get; set; }
        public decimal? ValFrete { get; set; }
        public decimal? ValSeguro { get; set; }
        /// <summary>
        /// QtdParcelas is non-nullable, so an absent instalment count reads as 0.
        /// </summary>
        public int QtdParcelas { get; set; }
        public decimal? ValFinanciado { get; set; }
        public decimal? ValParcelas { get; set; }
        public DateTime? DtaAprFinanciamento { get; set; }
        public DateTime? DtaAprGeremcial { get; set; }
        public DateTime? DtaAprFinanceira { get; set; }
        public string AceiteCliente { get; set; }
        public decimal? ValDesconto { get; set; }
        public decimal? ValBonus { get; set; }
        public decimal? ValEncargosFinanceiros { get; set; }
        public string? Alienacao { get; set; }
        public decimal? ValPropostaNeg { get; set; }
        public decimal? ValPropostaOpcionaisNeg { get; set; }
        /// <summary>
        /// Tax amounts are nullable decimals. Several figures nearby, such as ValCortesia,
        /// BaseSubstTribut and ValRetornoFinanc, are strings, so they must be parsed before any
        /// arithmetic.
        /// </summary>
        public decimal? IcmsDesonerado { get; set; }
        public string? IcmsDesoneradoDescontadoNota { get; set; }
        public decimal? ValIpi { get; set; }
        /// <summary>
        /// Discount percentage held as text, next to the decimal ValDesconto.
        /// </summary>
        public string PERDESCONTO { get; set; }
        public string? ValCortesia { get; set; }
        public string? BaseSubstTribut { get; set; }
        public decimal? ValorSubstTribut { get; set; }
        public string? CodFiscalOperacaoVei { get; set; }
        public string? CodigoTributacaoVei { get; set; }
        public string? ValRetornoFinanc { get; set; }
        public decimal? ValOutrosRetFin { get; set; }
        public decimal? ValComissaoFin { get; set; }
        public decimal? ValRetTacFin { get; set; }
        public decimal? ValPlusFin { get; set; }
        public decimal? ValSeguroFin { get; set; }
        public string? TabelaRetorno { get; set; }
        public string? TaxaFinanc { get; set; }
        public string? FatorParcela { get; set; }
        public decimal? ValOperacaoPropria { get; set; }
        public decimal? ValBaseIpi { get; set; }
        public string? Codigo { get; set; }
        public string? CodTabelaFin { get; set; }
        public string? TaxaRetorno { get; set; }
        public string? SomaIcmsRetidoNota { get; set; }
        public string? MotivoEscolhaBanco { get; set; }
        public string? TipoVendaConjugada { get; set; }
        public string? MotivoEscolhaOoutroBanco { get; set; }
        /// <summary>
        /// The consortium fields are all strings, including the instalment count and the
        /// administration rate.
        /// </summary>
        public string? AdministradoraConsorcio { get; set; }
        public string? QtdParcelaConsorcio { get; set; }
        public string? MotivoEscolhaConsorcio { get; set; }
        public string? PlanoConsorcio { get; set; }
        public string? TaxaAdmConsorcio { get; set; }
        public string? TipoQuotaConsorcio { get; set; }
        public string? ExpectaticaConsorcio { get; set; }
        public string? MotivoDesistenciaFinanc { get; set; }
        public string? SeguradoraSugerida { get; set; }
        public string? MotivoNaoComprouShb { get; set; }
        public string? ClienteAvalista { get; set; }
        public decimal? ValDescontoIRRF { get; set; }
        public decimal? ValPisSubstTributaria { get; set; }
        public decimal? ValcofinsSubstTributa { get; set; }
        public decimal? ValCsll { get; set; }
        public decimal? ValFcpst { get; set; }

        /// <summary>
        /// Client code and contact fields are strings here, except DddTelefone and Telefone,
        /// whereas ApGerResultadoModel holds the same data as ints.
        /// </summary>
        public string? Cliente { get; set; }
        public string? NomeCliente { get; set; }
        public int? DddTelefone { get; set; }
        public int? Telefone { get; set; }
        public string? Ramal { get; set; }
        public string? Celular { get; set; }
        public DateTime? DtaEmissao { get; set; }
        public string Situacao { get; set; }
        public string? Vendedor { get; set; }
        public string? Departamento { get; set; }
        public string? NomeVendedor { get; set; }
        public string? VendedorUsuario { get; set; }
        public string? Pedido { get; set; }
        public string? NumeroNotaNFSaida { get; set; }
        public string? MunicipioEntrega { get; set; }
        public string? Modelo { get; set; }
        public string? Familia { get; set; }
        public string NovoUsado { get; set; }
        /// <summary>
        /// ValLucro is a double while the other amounts are decimals, so combining them needs an
        /// explicit conversion.
        /// </summary>
        public double? ValLucro { get; set; }
        public decimal? PercLucro { get; set; }
        public string? DesaprGerencial { get; set; }
        public decimal? ValVenda { get; set; }
        public string DesSituacao { get; set; }
        /// <summary>
        /// DefaultValue is metadata only; ValSubTotal and ValTotal still start as null.
        /// </summary>
        [DefaultValue(0)]
        public decimal? ValSubTotal { get; set; }
        [DefaultValue(0)]
        public decimal? ValTotal { get; set; }
        /// <summary>
        /// PerLucro is a separate property from PercLucro, and nothing in this class links the two.
        /// </summary>
        public decimal? PerLucro { get; set; }
    }
}
