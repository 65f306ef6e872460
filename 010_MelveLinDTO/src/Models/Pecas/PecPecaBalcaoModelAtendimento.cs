/*
 * Describes one counter-attendance item row: company, revenda, user, counter service and stock
 * item keys, quantities, unit and total values, and a long run of tax, freight, shipping,
 * warehouse and WMS fields, each tied to a column by its Column attribute. Data annotations carry
 * the validation rules. Required and Range bound the five key integers, Required marks the core
 * quantities and values, and MaxLength caps most strings. Every member without Required is
 * nullable, so a row built without it holds null rather than zero.
 */
namespace MelveLin.DTO.Models.Pecas
{
    using MelveLin.Utils;
    using System;
    using System.ComponentModel.DataAnnotations;

    /// <summary>
    /// Tabela usada no Pv 855 36 
    /// </summary>
#nullable enable
    public class PecPecaBalcaoModelAtendimento
    {

        /// <summary>
        /// Range(0, 999999) accepts up to six digits, so 1000000 or any negative number fails with
        /// the given message. An unset Empresa is 0, which passes both checks.
        /// </summary>
        [Required]
        //decimal
        [Range(0, 999999, ErrorMessage = "Campo pode ter no m\u00e1ximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        /// <summary>
        /// Revenda is limited to 0 through 99, so a value of 100 is rejected.
        /// </summary>
        [Required]
        //decimal
        [Range(0, 99, ErrorMessage = "Campo pode ter no m\u00e1ximo de 2 digitos")]
        [Column("REVENDA")]
        public int Revenda { get; set; }

        /// <summary>
        /// Usuario accepts 0 through 99999; 100000 fails validation.
        /// </summary>
        [Required]
        //decimal
        [Range(0, 99999, ErrorMessage = "Campo pode ter no m\u00e1ximo de 5 digitos")]
        [Column("USUARIO")]
        public int Usuario { get; set; }

        /// <summary>
        /// The bound 9999999999 does not fit in an int, so this Range binds to its double overload.
        /// AtendeBalcao is Int64 because a ten-digit value such as 9999999999 could not be held in
        /// an int at all.
        /// </summary>
        [Required]
        //decimal
        [Range(0, 9999999999, ErrorMessage = "Campo pode ter no m\u00e1ximo de 10 digitos")]
        [Column("ATENDE_BALCAO")]
        public Int64 AtendeBalcao { get; set; }

        /// <summary>
        /// ItemEstoque accepts up to seven digits, 0 through 9999999.
        /// </summary>
        [Required]
        //decimal
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no m\u00e1ximo de 7 digitos")]
        [Column("ITEM_ESTOQUE")]
        public int ItemEstoque { get; set; }


        /// <summary>
        /// Ordem has no Required or Range, so a row may carry no order number and null is valid.
        /// </summary>
        [Column("ORDEM")]
        public int? Ordem { get; set; }


        /// <summary>
        /// QtdeDisponivel, Quantidade, ValDesconto, ValUnitario and ValTotal are the Required
        /// non-nullable doubles. With no Range on them, negative values pass validation.
        /// </summary>
        [Required]
        [Column("QTDE_DISPONIVEL")]
        public double QtdeDisponivel { get; set; }

        [Required]
        [Column("QUANTIDADE")]
        public double Quantidade { get; set; }


        /// <summary>
        /// QtdeRomaneio, unlike Quantidade, is optional and may be null.
        /// </summary>
        [Column("QTDE_ROMANEIO")]
        public double? QtdeRomaneio { get; set; }

        [Required]
        [Column("VAL_DESCONTO")]
        public double ValDesconto { get; set; }

        [Required]
        [Column("VAL_UNITARIO")]
        public double ValUnitario { get; set; }


        /// <summary>
        /// Tax amounts such as BaseIcmsRetido are decimal?, while the quantity and price members
        /// above are double. Mixing them, for example ValTotal plus ValorIcmsRetido, needs an
        /// explicit cast, since C# converts neither type to the other implicitly, and a null
        /// decimal? makes the lifted result null.
        /// </summary>
        [Column("BASE_ICMS_RETIDO")]
        public decimal? BaseIcmsRetido { get; set; }

        [Required]
        [Column("VAL_TOTAL")]
        public double ValTotal { get; set; }


        [Column("VALOR_ICMS_RETIDO")]
        public decimal? ValorIcmsRetido { get; set; }


        /// <summary>
        /// Autorizado is the one string here without MaxLength, so validation sets no length limit
        /// on it. string? marks it as allowed to be null in the enabled nullable context.
        /// </summary>
        [Column("AUTORIZADO")]
        public string? Autorizado { get; set; }


        /// <summary>
        /// Single-character flags like SomaIcmsRetido are char?, so an absent flag is null rather
        /// than the '\0' default a plain char would take.
        /// </summary>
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
        /// MaxLength(3) caps TipoTransacao at three characters; a four-character value fails
        /// validation.
        /// </summary>
        [MaxLength(3)]
        [Column("TIPO_TRANSACAO")]
        public string? TipoTransacao { get; set; }


        /// <summary>
        /// NroSolicitaCredito is a string of at most 10 characters, not a number, so leading zeros
        /// are kept as given.
        /// </summary>
        [MaxLength(10)]
        [Column("NRO_SOLICITA_CREDITO")]
        public string? NroSolicitaCredito { get; set; }


        /// <summary>
        /// ValCusto, ValDespesas and Rentabilidade are nullable doubles, so they may be null on a
        /// row even when ValTotal is set.
        /// </summary>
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


        /// <summary>
        /// DtaExpedicao and the other DateTime? members stay null until a date is set, instead of
        /// defaulting to DateTime.MinValue.
        /// </summary>
        [Column("DTA_EXPEDICAO")]
        public DateTime? DtaExpedicao { get; set; }


        [Column("MOTIVO")]
        public int? Motivo { get; set; }


        [Column("DTA_VALIDADE_ATENDIMENTO")]
        public DateTime? DtaValidadeAtendimento { get; set; }


        /// <summary>
        /// NroRomaneio is long?, wider than the int? members, so numbers beyond the int range fit.
        /// </summary>
        [Column("NRO_ROMANEIO")]
        public long? NroRomaneio { get; set; }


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
        /// OrdemCompraCliente may hold up to 37 characters.
        /// </summary>
        [MaxLength(37)]
        [Column("ORDEM_COMPRA_CLIENTE")]
        public string? OrdemCompraCliente { get; set; }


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


        /// <summary>
        /// ItemEstoquePubPaf is a string of up to 20 characters, unlike the int ItemEstoque key
        /// above.
        /// </summary>
        [MaxLength(20)]
        [Column("ITEM_ESTOQUE_PUB_PAF")]
        public string? ItemEstoquePubPaf { get; set; }


        [Column("COD_ITEM_PEDIDO_COMPRA")]
        public int? CodItemPedidoCompra { get; set; }


        [Column("CONTATO_BOUTIQUE")]
        public char? ContatoBoutique { get; set; }


        [Column("VAL_RETENCAO_PIS")]
        public decimal? ValRetencaoPis { get; set; }


        [Column("VAL_RETENCAO_COFINS")]
        public decimal? ValRetencaoCofins { get; set; }


        /// <summary>
        /// Pedido is text of at most seven characters.
        /// </summary>
        [MaxLength(7)]
        [Column("PEDIDO")]
        public string? Pedido { get; set; }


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


        /// <summary>
        /// Rates such as AliquotaIcms are double?, while amounts like ValorIcms are decimal?, so
        /// multiplying one by the other needs a cast.
        /// </summary>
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


        [Column("ENCOMENDA_VENDA_FUTURA")]
        public char? EncomendaVendaFutura { get; set; }


        /// <summary>
        /// ContatoNfsimplesFatSai allows the longest text here, up to 100 characters.
        /// </summary>
        [MaxLength(100)]
        [Column("CONTATO_NFSIMPLES_FAT_SAI")]
        public string? ContatoNfsimplesFatSai { get; set; }


        [Column("ATUALIZAR_PRECO")]
        public char? AtualizarPreco { get; set; }


        /// <summary>
        /// PrioridadeItemOrdem is limited to two characters.
        /// </summary>
        [MaxLength(2)]
        [Column("PRIORIDADE_ITEM_ORDEM")]
        public string? PrioridadeItemOrdem { get; set; }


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
        /// Six members ending in ReferencialArmaz hold company, revenda, NotaFiscal number, series
        /// (at most 5 characters), transaction (at most 3) and counter. All are nullable, so each
        /// may be set or left null on its own.
        /// </summary>
        [Column("EMPRESA_REFERENCIAL_ARMAZ")]
        public int? EmpresaReferencialArmaz { get; set; }


        [Column("REVENDA_REFERENCIAL_ARMAZ")]
        public int? RevendaReferencialArmaz { get; set; }


        [Column("NOTA_FISCAL_REFERENCIAL_ARMAZ")]
        public long? NotaFiscalReferencialArmaz { get; set; }


        [MaxLength(5)]
        [Column("SERIE_REFERENCIAL_ARMAZ")]
        public string? SerieReferencialArmaz { get; set; }


        [MaxLength(3)]
        [Column("TRANSACAO_REFERENCIAL_ARMAZ")]
        public string? TransacaoReferencialArmaz { get; set; }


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


        /// <summary>
        /// These last two flags follow the char? pattern: null stands for a missing value, distinct
        /// from any character.
        /// </summary>
        [Column("CALCULA_PIS_COFINS_ST_NAOMONOF")]
        public char? CalculaPisCofinsStNaoMonoF { get; set; }


        [Column("CALCULA_PIS_COFINS_ST_MONOFASE")]
        public char? CalculaPisCofinsStMonoFase { get; set; }
    }
#nullable disable
}
