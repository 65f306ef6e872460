/*
 * Extends FatCondicaoPagamentoBaseModel with the remaining fields of a FatCondicaoPagamento
 * record. Each Column attribute names the database column a property maps to for a mapper that
 * reads it, such as Entity Framework Core. Required and MaxLength are checked by DataAnnotations
 * validation, and in such a mapper MaxLength can also size the column. Only DesCondicao,
 * TipoPagto, BloqueiaCredito, SolicitaAprovacao and EnviaPayhub are marked Required.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.VeiculoCompartilhado
{
    public class FatCondicaoPagamentoModel : FatCondicaoPagamentoBaseModel
    {

        /// <summary>
        /// Required turns away null, empty and whitespace-only text, and MaxLength(30) caps the
        /// length, so a 31-character description fails before it reaches DES_CONDICAO.
        /// </summary>
        [Required]
        [MaxLength(30)]
        [Column("DES_CONDICAO")]
        public string DesCondicao{ get; set; }

        [Column("NROPAGAMENTOS")]
        public int? Nropagamentos{ get; set; }

        [Column("PERACRESCIMO")]
        public double? Peracrescimo{ get; set; }

        [Column("PERDESCONTO")]
        public double? Perdesconto{ get; set; }

        [Column("PERDES_ENCARGO")]
        public double? PerdesEncargo{ get; set; }

        /// <summary>
        /// Required cannot fail on a non-nullable char, so an unset TipoPagto is '\0' rather than a
        /// validation error. The same holds for BloqueiaCredito, SolicitaAprovacao and EnviaPayhub.
        /// </summary>
        [Required]
        [Column("TIPO_PAGTO")]
        public char TipoPagto{ get; set; }

        /// <summary>
        /// This property is not marked Required, and MaxLength skips null, so null passes
        /// validation even though the type is a non-nullable string. A value that is set must be 16
        /// characters or fewer.
        /// </summary>
        [MaxLength(16)]
        [Column("CODIGO_ECF")]
        public string CodigoEcf{ get; set; }

        [Column("REVENDA_ORIGEM")]
        public int? RevendaOrigem{ get; set; }

        [Column("ORIGEM")]
        public int? Origem{ get; set; }

        [Column("GRUPO_PAGTO")]
        public int? GrupoPagto{ get; set; }

        /// <summary>
        /// Using decimal rather than double keeps the value in base ten without binary rounding.
        /// </summary>
        [Column("VAL_MINIMO_FATURAMENTO")]
        public decimal? ValMinimoFaturamento{ get; set; }

        [Required]
        [Column("BLOQUEIA_CREDITO")]
        public char BloqueiaCredito{ get; set; }

        /// <summary>
        /// DiasMinimo and DiasMaximo are checked independently: no rule requires the minimum to be
        /// at most the maximum, and either may be null.
        /// </summary>
        [Column("DIAS_MINIMO")]
        public int? DiasMinimo{ get; set; }

        [Column("DIAS_MAXIMO")]
        public int? DiasMaximo{ get; set; }

        [Required]
        [Column("SOLICITA_APROVACAO")]
        public char SolicitaAprovacao{ get; set; }

        [Column("POSICAO_PAGAMENTO_ECF")]
        public int? PosicaoPagamentoEcf{ get; set; }

        [Column("CONTRA_APRESENTACAO")]
        public char? ContraApresentacao{ get; set; }

        [Column("TIPO_CARTAO")]
        public char? TipoCartao{ get; set; }

        [MaxLength(200)]
        [Column("CATEGORIAS_VALIDAS")]
        public string? CategoriasValidas{ get; set; }

        [Column("DEVOLUCAO_AUTOMATICA")]
        public char? DevolucaoAutomatica{ get; set; }

        [Column("DTA_BASE_PAGAMENTO")]
        public char? DtaBasePagamento{ get; set; }

        [MaxLength(30)]
        [Column("PALAVRA_ADIANTAMENTO_NEGATIVO")]
        public string? PalavraAdiantamentoNegativo{ get; set; }

        [Column("ADMIN_CARTAO_CRED")]
        public int? AdminCartaoCred{ get; set; }

        [Column("CONSIDERA_DEFLACAO")]
        public char? ConsideraDeflacao{ get; set; }

        [Column("RESTRICAO_NFE")]
        public char? RestricaoNfe{ get; set; }

        [Column("TIPO_DATA_ADIANTAMENTO_CR")]
        public char? TipoDataAdiantamentoCr{ get; set; }

        [Column("FINAME")]
        public char? Finame{ get; set; }

        /// <summary>
        /// MaxLength(2000) limits the text to 2000 characters, and null is allowed.
        /// </summary>
        [MaxLength(2000)]
        [Column("OBSERVACAO_ORCAMENTO")]
        public string? ObservacaoOrcamento{ get; set; }

        [Column("BLOQUEAR_DESCONTO")]
        public char? BloquearDesconto{ get; set; }

        [Column("REQUISITAR_NRO_PAC")]
        public char? RequisitarNroPac{ get; set; }

        [Column("SOLICITA_DDBANCARIOS")]
        public char? SolicitaDdbancarios{ get; set; }

        [Column("VERIFICA_AVALIACAO_USADO")]
        public char? VerificaAvaliacaoUsado{ get; set; }

        /// <summary>
        /// As with the day limits, nothing keeps QtdeParcelasCartaoMin at or below
        /// QtdeParcelasCartaoMax.
        /// </summary>
        [Column("QTDE_PARCELAS_CARTAO_MIN")]
        public int? QtdeParcelasCartaoMin{ get; set; }

        [Column("QTDE_PARCELAS_CARTAO_MAX")]
        public int? QtdeParcelasCartaoMax{ get; set; }

        [Column("COD_INSTIT_CONSORCIO")]
        public int? CodInstitConsorcio{ get; set; }

        [Column("ENVIA_EMAIL_BOLETO_NF")]
        public char? EnviaEmailBoletoNf{ get; set; }

        [Column("IMPRIME_DADOS_CHEQUE_DANFE")]
        public char? ImprimeDadosChequeDanfe{ get; set; }

        [MaxLength(2)]
        [Column("COD_OPV")]
        public string? CodOpv{ get; set; }

        [Column("UTILIZA_TAXA_ACESSORIOS")]
        public char? UtilizaTaxaAcessorios{ get; set; }

        [Column("INDICADOR_TIPO_PAGAMENTO")]
        public char? IndicadorTipoPagamento{ get; set; }

        [Column("PER_TAXA_ADICIONAL")]
        public double? PerTaxaAdicional{ get; set; }

        [Column("INDICE")]
        public int? Indice{ get; set; }

        [Column("INDICE_CUSTO_FINANC")]
        public double? IndiceCustoFinanc{ get; set; }

        [Column("USA_LIMITE_DIAS_DESPESAS")]
        public char? UsaLimiteDiasDespesas{ get; set; }

        [Column("CONFIRMA_CONDICAO_1VEZ")]
        public char? ConfirmaCondicao1vez{ get; set; }

        [MaxLength(150)]
        [Column("USUARIO_APROV_COND_PORTARIA")]
        public string? UsuarioAprovCondPortaria{ get; set; }

        [Column("DEVOLUCAO_AUTOMATICA_CARTAO")]
        public char? DevolucaoAutomaticaCartao{ get; set; }

        /// <summary>
        /// Here the value is a nullable char, while TaxaCartaoModel carries a property of the same
        /// name as a string and ReturnTaxaCartaoModel as a bool. Moving the value between these
        /// types therefore needs a conversion.
        /// </summary>
        [Column("UTILIZAR_TAXA_CARTAO_CUSTO")]
        public char? UtilizarTaxaCartaoCusto{ get; set; }

        [Required]
        [Column("ENVIA_PAYHUB")]
        public char EnviaPayhub{ get; set; }

        [Column("NRO_DIAS_CONDICAO_FINAME")]
        public int? NroDiasCondicaoFiname{ get; set; }

        [Column("FINANCIAMENTO_VEICULO")]
        public char? FinanciamentoVeiculo{ get; set; }

        [Column("CONSORCIO_VEICULO")]
        public char? ConsorcioVeiculo{ get; set; }

        [Column("COD_PART_IP")]
        public int? CodPartIp{ get; set; }

        [Column("CONDICAO_PAGAMENTO_AVALIACAO")]
        public char? CondicaoPagamentoAvaliacao{ get; set; }


    }
}
