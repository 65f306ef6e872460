/*
 * Describes one item row keyed by Empresa, Revenda, Usuario, AtendeBalcao and ItemEstoque. Each
 * property carries a Column attribute holding its upper-case column name. The key properties and a
 * few quantity and value fields carry DataAnnotations checks, and many string fields carry
 * MaxLength limits. The class computes nothing, so ValTotal, the tax amounts and the quantities
 * hold exactly what was assigned.
 */
using MelveLin.Utils;
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Pecas
{
    /// <summary>
    /// Nullable properties (int?, double?, decimal?, char?, DateTime?) may be left null.
    /// Non-nullable ones always hold a value and default to 0, except IndTot, which has an
    /// initializer.
    /// </summary>
    public class PecaBalcaoModel
    {
        #region Primary Keys

        /// <summary>
        /// Range is inclusive at both ends and rejects negatives, so 999999 passes and 1000000
        /// fails with the six-digit message. Required only rejects null, which a plain int never
        /// is, so Range is the check that bounds this value.
        /// </summary>
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        /// <summary>
        /// Two-digit limit: 99 is accepted and 100 fails validation.
        /// </summary>
        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("REVENDA")]
        public int Revenda { get; set; }

        [Required]
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        [Column("USUARIO")]
        public int Usuario { get; set; }

        /// <summary>
        /// 9999999999 exceeds int.MaxValue, so the literal is a long and RangeAttribute's (double,
        /// double) constructor is chosen. The property is long for the same reason: an int cannot
        /// hold ten digits.
        /// </summary>
        [Required]
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no máximo de 10 digitos")]
        [Column("ATENDE_BALCAO")]
        public long AtendeBalcao { get; set; }

        /// <summary>
        /// Seven digits fit in int (maximum 2147483647), so ItemEstoque stays int, unlike
        /// AtendeBalcao.
        /// </summary>
        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        [Column("ITEM_ESTOQUE")]
        public int ItemEstoque { get; set; }

        #endregion Primary Keys

        [Column("ORDEM")]
        public int? Ordem { get; set; }

        /// <summary>
        /// QtdeDisponivel and Quantidade are Required doubles with no Range, so Required always
        /// passes and these attributes reject neither negative nor fractional amounts.
        /// </summary>
        [Required]
        [Column("QTDE_DISPONIVEL")]
        public double QtdeDisponivel { get; set; }

        [Required]
        [Column("QUANTIDADE")]
        public double Quantidade { get; set; }

        /// <summary>
        /// QtdeRomaneio and QtdeComprometida are nullable and can be null, whereas Quantidade
        /// always holds a number.
        /// </summary>
        [Column("QTDE_ROMANEIO")]
        public double? QtdeRomaneio { get; set; }

        /// <summary>
        /// ValDesconto, ValUnitario and ValTotal are double, while most tax amounts below are
        /// decimal?. C# has no implicit conversion between double and decimal, so any sum mixing
        /// them needs an explicit cast.
        /// </summary>
        [Required]
        [Column("VAL_DESCONTO")]
        public double ValDesconto { get; set; }

        [Required]
        [Column("VAL_UNITARIO")]
        public double ValUnitario { get; set; }

        /// <summary>
        /// Nullable decimals lift arithmetic to null: (decimal?)null + 5m is null. A total over
        /// these fields must therefore supply a default for unset values.
        /// </summary>
        [Column("BASE_ICMS_RETIDO")]
        public decimal? BaseIcmsRetido { get; set; }

        [Required]
        [Column("VAL_TOTAL")]
        public double ValTotal { get; set; }

        [Column("VALOR_ICMS_RETIDO")]
        public decimal? ValorIcmsRetido { get; set; }

        /// <summary>
        /// Autorizado, SomaIcmsRetido, Comprometido, Romaneio, Situacao and the other char? flags
        /// each hold a single character or null. The accepted letters are not defined in this
        /// class.
        /// </summary>
        [Column("AUTORIZADO")]
        public char? Autorizado { get; set; }

        [Column("SOMA_ICMS_RETIDO")]
        public char? SomaIcmsRetido { get; set; }

        [Column("COMPROMETIDO")]
        public char? Comprometido { get; set; }

        [Column("ROMANEIO")]
        public char? Romaneio { get; set; }

        [Column("SITUACAO")]
        public char? Situacao { get; set; }

        [Column("TIPO_VENDA")]
        public char? TipoVenda { get; set; }

        [Column("QTDE_COMPROMETIDA")]
        public double? QtdeComprometida { get; set; }

        [Column("CALCULA_IPI")]
        public char? CalculaIpi { get; set; }

        [Column("VAL_IPI")]
        public decimal? ValIpi { get; set; }

        [Column("BASE_IPI")]
        public decimal? BaseIpi { get; set; }

        /// <summary>
        /// MaxLength fails validation for strings longer than 3 characters. A null TipoTransacao
        /// passes, because MaxLength ignores null.
        /// </summary>
        [MaxLength(3)]
        [Column("TIPO_TRANSACAO")]
        public string TipoTransacao { get; set; }

        [MaxLength(10)]
        [Column("NRO_SOLICITA_CREDITO")]
        public string NroSolicitaCredito { get; set; }

        [Column("VAL_CUSTO")]
        public double? ValCusto { get; set; }

        [Column("VAL_DESPESAS")]
        public double? ValDespesas { get; set; }

        [Column("RENTABILIDADE")]
        public double? Rentabilidade { get; set; }

        [Column("OPERACAO_ORIGINAL")]
        public int? OperacaoOriginal { get; set; }

        [Column("SOLICITACAO")]
        public char? Solicitacao { get; set; }

        [Column("POLITICA")]
        public int? Politica { get; set; }

        [Column("ALIQUOTA_IPI")]
        public double? AliquotaIpi { get; set; }

        [Column("VAL_ICMS_OPER_PROPRIA")]
        public decimal? ValIcmsOperPropria { get; set; }

        [Column("PER_DESCONTO")]
        public double? PerDesconto { get; set; }

        [Column("VAL_FRETE")]
        public double? ValFrete { get; set; }

        [Column("VAL_TAXA")]
        public double? ValTaxa { get; set; }

        [Column("USUARIO_EXPEDICAO")]
        public int? UsuarioExpedicao { get; set; }

        [Column("USUARIO_EXP_AUTO")]
        public int? UsuarioExpAuto { get; set; }

        [Column("QTD_EXPEDICAO")]
        public double? QtdExpedicao { get; set; }

        [Column("DTA_EXPEDICAO")]
        public DateTime? DtaExpedicao { get; set; }

        [Column("MOTIVO")]
        public int? Motivo { get; set; }

        [Column("DTA_VALIDADE_ATENDIMENTO")]
        public DateTime? DtaValidadeAtendimento { get; set; }

        [Column("NRO_ROMANEIO")]
        public long? NroRomaneio { get; set; }

        /// <summary>
        /// Stored as decimal? alongside the double ValUnitario. Nothing in this class keeps the two
        /// in step.
        /// </summary>
        [Column("VAL_UNITARIO_4CASAS")]
        public decimal? ValUnitario4casas { get; set; }

        [Column("VAL_ICMS_COMO_DESCONTO")]
        public decimal? ValIcmsComoDesconto { get; set; }

        [Column("VAL_SEGURO")]
        public decimal? ValSeguro { get; set; }

        [Column("VAL_EMBALAGEM")]
        public decimal? ValEmbalagem { get; set; }

        [Column("VAL_ENCARGOS_FINANCEIROS")]
        public decimal? ValEncargosFinanceiros { get; set; }

        [Column("VAL_TOTAL_ORIGINAL")]
        public decimal? ValTotalOriginal { get; set; }

        [Column("MOTIVO_VENDA")]
        public int? MotivoVenda { get; set; }

        [Column("CALC_ICMS_RETIDO_SEM_SOMARNF")]
        public char? CalcIcmsRetidoSemSomarnf { get; set; }

        /// <summary>
        /// A 37-character OrdemCompraCliente is accepted and a 38-character one fails validation.
        /// </summary>
        [MaxLength(37)]
        [Column("ORDEM_COMPRA_CLIENTE")]
        public string OrdemCompraCliente { get; set; }

        [Column("VAL_DESCONTO_IRRF")]
        public decimal? ValDescontoIrrf { get; set; }

        [Column("VAL_BASE_PCC")]
        public decimal? ValBasePcc { get; set; }

        [Column("VAL_PIS_ST")]
        public decimal? ValPisSt { get; set; }

        [Column("VAL_COFINS_ST")]
        public decimal? ValCofinsSt { get; set; }

        [Column("VAL_CSLL")]
        public decimal? ValCsll { get; set; }

        [Column("CLIENTE_ATENDIMENTO")]
        public int? ClienteAtendimento { get; set; }

        [MaxLength(20)]
        [Column("ITEM_ESTOQUE_PUB_PAF")]
        public string ItemEstoquePubPaf { get; set; }

        [Column("COD_ITEM_PEDIDO_COMPRA")]
        public int? CodItemPedidoCompra { get; set; }

        [Column("CONTATO_BOUTIQUE")]
        public char? ContatoBoutique { get; set; }

        [Column("VAL_RETENCAO_PIS")]
        public decimal? ValRetencaoPis { get; set; }

        [Column("VAL_RETENCAO_COFINS")]
        public decimal? ValRetencaoCofins { get; set; }

        [MaxLength(7)]
        [Column("PEDIDO")]
        public string Pedido { get; set; }

        [Column("CLIENTE_ARMAZEM")]
        public int? ClienteArmazem { get; set; }

        [Column("VAL_BASE_PIS_ST")]
        public decimal? ValBasePisSt { get; set; }

        [Column("VAL_BASE_COFINS_ST")]
        public decimal? ValBaseCofinsSt { get; set; }

        [Column("DTA_EXPEDICAO_FIM")]
        public DateTime? DtaExpedicaoFim { get; set; }

        [Column("ICMS_DA_NF_ENTRADA")]
        public char? IcmsDaNfEntrada { get; set; }

        [Column("BASE_ICMS")]
        public decimal? BaseIcms { get; set; }

        [Column("VALOR_ICMS")]
        public decimal? ValorIcms { get; set; }

        [Column("ALIQUOTA_ICMS")]
        public double? AliquotaIcms { get; set; }

        [Column("VAL_ISENTO")]
        public decimal? ValIsento { get; set; }

        [Column("VAL_OUTROS")]
        public decimal? ValOutros { get; set; }

        [Column("BASE_ICMS_FSEE")]
        public decimal? BaseIcmsFsee { get; set; }

        [Column("VAL_ICMS_FRETE_SEGURO")]
        public decimal? ValIcmsFreteSeguro { get; set; }

        [Column("VAL_ISENTO_FSEE")]
        public decimal? ValIsentoFsee { get; set; }

        [Column("VAL_OUTROS_FSEE")]
        public decimal? ValOutrosFsee { get; set; }

        /// <summary>
        /// IndTot is the only property with an initializer, so a new instance has IndTot = 1
        /// instead of 0. Being a plain int, it can never be null.
        /// </summary>
        [Column("INDTOT")]
        public int IndTot { get; set; } = 1;

        [Column("ENCOMENDA_VENDA_FUTURA")]
        public char? EncomendaVendaFutura { get; set; }

        [MaxLength(100)]
        [Column("CONTATO_NFSIMPLES_FAT_SAI")]
        public string ContatoNfsimplesFatSai { get; set; }

        [Column("ATUALIZAR_PRECO")]
        public char? AtualizarPreco { get; set; }

        [MaxLength(2)]
        [Column("PRIORIDADE_ITEM_ORDEM")]
        public string PrioridadeItemOrdem { get; set; }

        /// <summary>
        /// The FCP fields mix types: bases and values are decimal?, while AliqIcmsCombPobre and
        /// AliqFcpSt are double?, so combining a rate with a base requires an explicit cast.
        /// </summary>
        [Column("VAL_BC_FCP")]
        public decimal? ValBcFcp { get; set; }

        [Column("ALIQ_ICMS_COMB_POBRE")]
        public double? AliqIcmsCombPobre { get; set; }

        [Column("VAL_ICMS_COMB_POBREZA")]
        public decimal? ValIcmsCombPobreza { get; set; }

        [Column("ORDEM_DEVOLUCAO")]
        public int? OrdemDevolucao { get; set; }

        [Column("CUSTO_FIN")]
        public double? CustoFin { get; set; }

        [Column("PERC_CUSTO_FIN")]
        public double? PercCustoFin { get; set; }

        [Column("VAL_BCFCP_ST")]
        public decimal? ValBcfcpSt { get; set; }

        [Column("ALIQ_FCP_ST")]
        public double? AliqFcpSt { get; set; }

        [Column("VAL_FCP_ST")]
        public decimal? ValFcpSt { get; set; }

        [Column("VAL_CUSTO_MEDIO_TERCEIROS")]
        public decimal? ValCustoMedioTerceiros { get; set; }

        [Column("PCT_MARGEM_LUCRO_ITEM")]
        public double? PctMargemLucroItem { get; set; }

        [Column("CODIGO_TRIBUTACAO")]
        public int? CodigoTributacao { get; set; }

        [Column("ALIQ_ICMS_RETIDO")]
        public double? AliqIcmsRetido { get; set; }

        [Column("CODFISCAL_OPERACAO")]
        public int? CodfiscalOperacao { get; set; }

        [Column("DEMANDA_CRIADA")]
        public char? DemandaCriada { get; set; }

        [Column("RENTABILIDADE_GRUPO")]
        public double? RentabilidadeGrupo { get; set; }

        [Column("ITEM_RECON")]
        public char? ItemRecon { get; set; }

        /// <summary>
        /// EmpresaReferencialArmaz through ContadorReferencialArmaz follow the invoice identity
        /// used in PecPecaDuasTributacoesModel: company, branch, number, series, transaction and
        /// counter. All are nullable, so the group can be left entirely unset.
        /// </summary>
        [Column("EMPRESA_REFERENCIAL_ARMAZ")]
        public int? EmpresaReferencialArmaz { get; set; }

        [Column("REVENDA_REFERENCIAL_ARMAZ")]
        public int? RevendaReferencialArmaz { get; set; }

        [Column("NOTA_FISCAL_REFERENCIAL_ARMAZ")]
        public long? NotaFiscalReferencialArmaz { get; set; }

        [MaxLength(5)]
        [Column("SERIE_REFERENCIAL_ARMAZ")]
        public string SerieReferencialArmaz { get; set; }

        [MaxLength(3)]
        [Column("TRANSACAO_REFERENCIAL_ARMAZ")]
        public string TransacaoReferencialArmaz { get; set; }

        [Column("CONTADOR_REFERENCIAL_ARMAZ")]
        public int? ContadorReferencialArmaz { get; set; }

        [Column("DTA_ENTREGA_PEDIDO_WMS")]
        public DateTime? DtaEntregaPedidoWms { get; set; }

        [Column("ESTRATEGIA_ENTREGA_WMS")]
        public int? EstrategiaEntregaWms { get; set; }

        [Column("TRANSPORTADORA_WMS")]
        public int? TransportadoraWms { get; set; }

        [Column("BASE_ICMS_ANTECIPADO")]
        public decimal? BaseIcmsAntecipado { get; set; }

        [Column("ALIQ_ICMS_ANTECIPADO_NF_ORIGEM")]
        public double? AliqIcmsAntecipadoNfOrigem { get; set; }

        [Column("ALIQ_ICMS_ANTECIPADO_INTERNA")]
        public double? AliqIcmsAntecipadoInterna { get; set; }

        [Column("VAL_ICMS_ANTECIPADO")]
        public decimal? ValIcmsAntecipado { get; set; }

        [Column("COND_BLOQUEIO_DESC")]
        public int? CondBloqueioDesc { get; set; }

        [Column("PERDESC_COND_BLOQUEADO")]
        public double? PerdescCondBloqueado { get; set; }

        [Column("BASE_ICMSRET_ARECOLHER")]
        public decimal? BaseIcmsretArecolher { get; set; }

        [Column("VALOR_ICMSRET_ARECOLHER")]
        public decimal? ValorIcmsretArecolher { get; set; }

        [MaxLength(90)]
        [Column("DESCRICAO")]
        public string Descricao { get; set; }

        /// <summary>
        /// EmpresaNotaFiscalE through CodfiscalOperacaoE hold the same kinds of values as
        /// PecPecaDuasTributacoesModel's NumeroNotaFiscal, SerieNotaFiscal, TipoTransacao,
        /// Contador, OrdemItemNf, NfeChaveAcesso, CodigoTributacaoItem and CodigoFiscalOperacao.
        /// Its long and int values convert implicitly to the nullable types here. Its strings must
        /// respect the MaxLength limits of 5, 3 and 50.
        /// </summary>
        [Column("EMPRESA_NOTA_FISCAL_E")]
        public int? EmpresaNotaFiscalE { get; set; }

        [Column("REVENDA_NOTA_FISCAL_E")]
        public int? RevendaNotaFiscalE { get; set; }

        [Column("NUMERO_NOTA_FISCAL_E")]
        public long? NumeroNotaFiscalE { get; set; }

        [MaxLength(5)]
        [Column("SERIE_NOTA_FISCAL_E")]
        public string SerieNotaFiscalE { get; set; }

        [MaxLength(3)]
        [Column("TIPO_TRANSACAO_E")]
        public string TipoTransacaoE { get; set; }

        [Column("CONTADOR_E")]
        public int? ContadorE { get; set; }

        [Column("ORDEM_ITEM_NF_E")]
        public int? OrdemItemNfE { get; set; }

        /// <summary>
        /// A key of up to 50 characters passes, and a null key passes too.
        /// </summary>
        [MaxLength(50)]
        [Column("NFE_CHAVE_ACESSO")]
        public string NfeChaveAcesso { get; set; }

        [Column("CODTRIBUTACAO_ITEM_E")]
        public int? CodtributacaoItemE { get; set; }

        [Column("CODFISCAL_OPERACAO_E")]
        public int? CodfiscalOperacaoE { get; set; }

        [Column("BASE_DESCONTO_IRRF")]
        public decimal? BaseDescontoIrrf { get; set; }

        /// <summary>
        /// PctIrrf is double? while BaseDescontoIrrf is decimal?, so arithmetic between them needs
        /// a cast such as (decimal?)PctIrrf.
        /// </summary>
        [Column("PCT_IRRF")]
        public double? PctIrrf { get; set; }

        [MaxLength(50)]
        [Column("DESC_CATEGORIA_IRRF")]
        public string DescCategoriaIrrf { get; set; }
    }
}
