/*
 * Holds one row of a stock-item table as a flat set of properties, each bound to its column by a
 * Column attribute. Required and MaxLength add checks that DataAnnotations validation and EF Core
 * schema mapping read. Properties with nullable types stand for columns that may hold null. The
 * class has no methods or shared state, so callers fill and read it directly. The smaller models
 * in this folder reuse several of its property names and types.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Pecas;

/// <summary>
/// Public setters and no constructor logic mean every property starts at its type's default until a
/// caller or mapper sets it: 0 for numbers, '\0' for char, and null for strings and nullable types,
/// including the non-nullable strings.
/// </summary>
public class PecItemEstoqueCompletoModel
{
    /// <summary>
    /// An int can never be null, so Required cannot reject it and 0 passes validation; the column
    /// is non-null in the mapping either way.
    /// </summary>
    [Required]
    [Column("EMPRESA")]
    public int Empresa { get; set; }

    /// <summary>
    /// The Column string, not the property name, picks the mapped column. A property can be renamed
    /// freely, but editing the string rebinds or breaks the mapping.
    /// </summary>
    [Required]
    [Column("ITEM_ESTOQUE")]
    public int ItemEstoque { get; set; }

    /// <summary>
    /// Validation of a Required string rejects null, empty and whitespace-only text, and
    /// MaxLength(4) rejects a fifth character: "ABCD" passes and "ABCDE" fails.
    /// </summary>
    [Required]
    [MaxLength(4)]
    [Column("MARCA")]
    public string Marca { get; set; }

    [Required]
    [Column("GRUPO")]
    public int Grupo { get; set; }

    [Required]
    [MaxLength(3)]
    [Column("GRUPO_DESCONTO")]
    public string GrupoDesconto { get; set; }

    [Required]
    [MaxLength(20)]
    [Column("ITEM_ESTOQUE_PUB")]
    public string ItemEstoquePub { get; set; }

    /// <summary>
    /// MaxLength treats null as valid, so this optional string, like every nullable string with a
    /// MaxLength below, is checked only when it holds text.
    /// </summary>
    [MaxLength(40)]
    [Column("CODIGO_INVERTIDO")]
    public string? CodigoInvertido { get; set; }

    [Required]
    [MaxLength(90)]
    [Column("DES_ITEM_ESTOQUE")]
    public string DesItemEstoque { get; set; }

    /// <summary>
    /// Prices here are decimal, which keeps base-10 digits exactly, so 0.10m + 0.20m is exactly
    /// 0.30m. Required on this and the other numeric fields still lets 0 through.
    /// </summary>
    [Required]
    [Column("PRECO_PUBLICO_ATUAL")]
    public decimal PrecoPublicoAtual { get; set; }

    [Required]
    [Column("PRECO_GARANTIA")]
    public decimal PrecoGarantia { get; set; }

    /// <summary>
    /// This and the other double fields are binary floating point: 0.1 + 0.2 gives
    /// 0.30000000000000004. Arithmetic mixing them with the decimal fields needs an explicit cast.
    /// </summary>
    [Required]
    [Column("ALIQUOTA_IPI")]
    public double AliquotaIpi { get; set; }

    [Required]
    [Column("QTD_EMBALAGEM")]
    public double QtdEmbalagem { get; set; }

    /// <summary>
    /// PesoItem is decimal but PesoEmbalagem below is double?, so combining the two needs an
    /// explicit conversion plus a null check.
    /// </summary>
    [Required]
    [Column("PESO_ITEM")]
    public decimal PesoItem { get; set; }

    [Required]
    [Column("PRECO_CUSTO")]
    public decimal PrecoCusto { get; set; }

    [Required]
    [Column("CODIGO_TRIBUTACAO_E")]
    public int CodigoTributacaoE { get; set; }

    /// <summary>
    /// Same name and int type as TributacaoPecaModel.CodigoTributacaoS, so the value copies across
    /// without conversion.
    /// </summary>
    [Required]
    [Column("CODIGO_TRIBUTACAO_S")]
    public int CodigoTributacaoS { get; set; }

    [Required]
    [Column("CODIGO_TRIBUTACAO_BONIF")]
    public int CodigoTributacaoBonif { get; set; }

    [Required]
    [MaxLength(2)]
    [Column("UNIDADE_MEDIDA")]
    public string UnidadeMedida { get; set; }

    [Required]
    [Column("CATEGORIA")]
    public int Categoria { get; set; }

    /// <summary>
    /// A one-character column read into char?. Null stands for a database null, distinct from any
    /// character, and the other char? fields follow the same pattern.
    /// </summary>
    [Column("EXCECAO")]
    public char? Excecao { get; set; }

    [Column("USUARIO_EXCECAO")]
    public int? UsuarioExcecao { get; set; }

    [Column("DTA_EXCECAO")]
    public DateTime? DtaExcecao { get; set; }

    /// <summary>
    /// The largest limit here. MaxLength compares string.Length, which counts UTF-16 code units, so
    /// a 4001-unit value fails even if it shows fewer characters.
    /// </summary>
    [MaxLength(4000)]
    [Column("UTILIZACAO_ITEM")]
    public string? UtilizacaoItem { get; set; }

    [Column("DTA_PRECO_ATUAL")]
    public DateTime? DtaPrecoAtual { get; set; }

    [Column("CODIGO_ITEM_FILIAL")]
    public int? CodigoItemFilial { get; set; }

    /// <summary>
    /// Nullable here but non-nullable in PrecoPecaModel, so copying needs a fallback such as ?? 0m.
    /// Reading .Value when it is null throws InvalidOperationException.
    /// </summary>
    [Column("PRECO_ALTERNATIVO")]
    public decimal? PrecoAlternativo { get; set; }

    [Column("INDICE_DE_PRECO")]
    public decimal? IndiceDePreco { get; set; }

    [Column("PRECO_A_VISTA")]
    public decimal? PrecoAVista { get; set; }

    [Column("PRECO_PUBLICO_ANTER")]
    public decimal? PrecoPublicoAnter { get; set; }

    [Column("DTA_PRECO_ANTER")]
    public DateTime? DtaPrecoAnter { get; set; }

    /// <summary>
    /// Same long? type as TributacaoPecaModel.PosicaoFiscal. Being 64-bit, it holds values above
    /// int.MaxValue (2,147,483,647) without overflow.
    /// </summary>
    [Column("POSICAO_FISCAL")]
    public long? PosicaoFiscal { get; set; }

    [Column("PESO_EMBALAGEM")]
    public double? PesoEmbalagem { get; set; }

    [Column("BASE_PIS")]
    public double? BasePis { get; set; }

    [Column("BASE_COFINS")]
    public double? BaseCofins { get; set; }

    [Column("SIST_CODIFICACAO_MB")]
    public char? SistCodificacaoMb { get; set; }

    [Column("SAZONAL")]
    public char? Sazonal { get; set; }

    [Column("DTA_DO_CADASTRO")]
    public DateTime? DtaDoCadastro { get; set; }

    [Column("IPI_VENDA")]
    public char? IpiVenda { get; set; }

    [Column("SITUACAO")]
    public char? Situacao { get; set; }

    [Column("CANCELADO_FABRICA")]
    public char? CanceladoFabrica { get; set; }

    [Column("STATUS_GMB")]
    public char? StatusGmb { get; set; }

    [Column("AUTOGIRO_GMB")]
    public char? AutogiroGmb { get; set; }

    [Column("DEMANDA_DIARIA_GMB")]
    public char? DemandaDiariaGmb { get; set; }

    [MaxLength(24)]
    [Column("ITEM_EDICAO")]
    public string? ItemEdicao { get; set; }

    /// <summary>
    /// Same int type as ItemEstoque, so a stored value compares with it directly; null means no
    /// value is stored.
    /// </summary>
    [Column("ITEM_ESTOQUE_ANTERIOR")]
    public int? ItemEstoqueAnterior { get; set; }

    [Column("ITEM_ESTOQUE_SUBSTITUTO")]
    public int? ItemEstoqueSubstituto { get; set; }

    [Column("ACRESCIMO_DESCONTO")]
    public char? AcrescimoDesconto { get; set; }

    [Column("ITEM_DE_FABRICA")]
    public char? ItemDeFabrica { get; set; }

    [MaxLength(5)]
    [Column("FORNECEDOR")]
    public string? Fornecedor { get; set; }

    [MaxLength(20)]
    [Column("CODIGO_REFERENCIA_FABRICA")]
    public string? CodigoReferenciaFabrica { get; set; }

    [MaxLength(7)]
    [Column("LOTE_ECONOMICO")]
    public string? LoteEconomico { get; set; }

    [Column("PRECO_BASE_GARANTIA")]
    public decimal? PrecoBaseGarantia { get; set; }

    [Column("PRECO_GARANTIA_BALCAO")]
    public decimal? PrecoGarantiaBalcao { get; set; }

    [Column("PECA_DSH")]
    public char? PecaDsh { get; set; }

    [MaxLength(3)]
    [Column("COD_REFERENCIA_RENNOTIA")]
    public string? CodReferenciaRennotia { get; set; }

    [Column("CANCEL_DISTRIB")]
    public char? CancelDistrib { get; set; }

    [Column("DTA_CANCEL_DISTRIB")]
    public DateTime? DtaCancelDistrib { get; set; }

    [Column("PRECO_EMERGENCIAL_IXVIVAN")]
    public decimal? PrecoEmergencialIxvivan { get; set; }

    [Column("STATUS_IXVIVAN")]
    public int? StatusIxvivan { get; set; }

    [Column("PCT_PIS_IMPORTA")]
    public double? PctPisImporta { get; set; }

    [Column("PCT_COFINS_IMPORTA")]
    public double? PctCofinsImporta { get; set; }

    [Column("COD_PRODUTO_ANP")]
    public int? CodProdutoAnp { get; set; }

    [Column("COD_CARACTERISTICA_ANP")]
    public int? CodCaracteristicaAnp { get; set; }

    [Column("COD_AFERICAO_ANP")]
    public int? CodAfericaoAnp { get; set; }

    [Column("COD_UNID_MED_CARACT_ANP")]
    public int? CodUnidMedCaractAnp { get; set; }

    [Column("VAL_CARACTERISTICA_ANP")]
    public decimal? ValCaracteristicaAnp { get; set; }

    [Column("MASSA_ESPECIFICA")]
    public double? MassaEspecifica { get; set; }

    /// <summary>
    /// Like PrecoAlternativo, this is decimal? here but decimal in PrecoPecaModel, so null has to
    /// be replaced before it is copied there.
    /// </summary>
    [Column("PRECO_MARKUP")]
    public decimal? PrecoMarkup { get; set; }

    [Column("DATA_PRECO_MARKUP")]
    public DateTime? DataPrecoMarkup { get; set; }

    [Column("ARREDONDA_TRUNCA")]
    public char? ArredondaTrunca { get; set; }

    [Column("MANUFATURA_PROPRIA_TERCEIROS")]
    public char? ManufaturaPropriaTerceiros { get; set; }

    [MaxLength(2)]
    [Column("DEPOSITO_PREF_ATEND_FORD")]
    public string? DepositoPrefAtendFord { get; set; }

    [MaxLength(3)]
    [Column("CLASSE_FABRICA")]
    public string? ClasseFabrica { get; set; }

    /// <summary>
    /// This and CodEanTribGtin allow 15 characters, while the COD_BARRA fields below allow 30. A
    /// value copied from those can exceed this limit and fail validation.
    /// </summary>
    [MaxLength(15)]
    [Column("COD_EAN_GTIN")]
    public string? CodEanGtin { get; set; }

    [MaxLength(15)]
    [Column("COD_EAN_TRIB_GTIN")]
    public string? CodEanTribGtin { get; set; }

    [Column("PECA_SPRINTER")]
    public char? PecaSprinter { get; set; }

    [Column("ORIGEM_PECA")]
    public char? OrigemPeca { get; set; }

    [Column("IMPOSTO_IMPORTACAO")]
    public double? ImpostoImportacao { get; set; }

    [Column("ALIQ_MAJORACAO_COFINS")]
    public double? AliqMajoracaoCofins { get; set; }

    [Column("TIPO_INDUSTRIALIZACAO")]
    public char? TipoIndustrializacao { get; set; }

    [Column("ICMS_FIASA")]
    public double? IcmsFiasa { get; set; }

    [Column("ICMS_CONCESS")]
    public double? IcmsConcess { get; set; }

    [Column("PIS_COFINS_FIASA")]
    public double? PisCofinsFiasa { get; set; }

    [Column("PIS_COFINS_CONCESS")]
    public double? PisCofinsConcess { get; set; }

    [Column("SUBSTITUIDO_VNR_RALRETOR")]
    public char? SubstituidoVnrRalretor { get; set; }

    /// <summary>
    /// Same 90-character limit as DesItemEstoque, so a value moved between the two always fits.
    /// </summary>
    [MaxLength(90)]
    [Column("DES_ITEM_ESTOQUE_ANP")]
    public string? DesItemEstoqueAnp { get; set; }

    [Column("CODIGO_SPEEDER")]
    public char? CodigoSpeeder { get; set; }

    [Column("SUBSTITUIDO_CITROEN_TORDAVIK")]
    public char? SubstituidoCitroenTordavik { get; set; }

    [Column("CODIGO_EXTARIFARIO")]
    public int? CodigoExtarifario { get; set; }

    [Column("CEST")]
    public int? Cest { get; set; }

    /// <summary>
    /// Same 2-character limit as UnidadeMedida, so a valid value of either fits the other.
    /// </summary>
    [MaxLength(2)]
    [Column("UNIDADE_MEDIDA_CONVERSAO")]
    public string? UnidadeMedidaConversao { get; set; }

    [Column("PRE_SEL_INVENTARIO")]
    public char? PreSelInventario { get; set; }

    [MaxLength(6)]
    [Column("COD_MKT")]
    public string? CodMkt { get; set; }

    [Column("ENVIADO_DATALAKE")]
    public char? EnviadoDatalake { get; set; }

    [Column("DTA_ENVIADO_DATALAKE")]
    public DateTime? DtaEnviadoDatalake { get; set; }

    [Column("QTDE_REPOS_AUTOPART_VW")]
    public double? QtdeReposAutopartVw { get; set; }

    [Column("BASE_DA_TROCA")]
    public char? BaseDaTroca { get; set; }

    [Column("CALCULA_PIS_COFINS_ST_MONOFASE")]
    public char? CalculaPisCofinsStMonofase { get; set; }

    [Column("COD_SEGMENTO_NCM")]
    public int? CodSegmentoNcm { get; set; }

    [MaxLength(20)]
    [Column("ITEM_RAIZ_AGRUPADO")]
    public string? ItemRaizAgrupado { get; set; }

    [Column("FRANCHISE")]
    public char? Franchise { get; set; }

    [Column("LOTE_COMPRA")]
    public int? LoteCompra { get; set; }

    /// <summary>
    /// This and the other two dimensions are double?, while PecItemEstoqueVolumeItemModel stores
    /// them as long?. Converting needs an explicit cast that drops the fraction, so 12.7 becomes
    /// 12.
    /// </summary>
    [Column("ALTURA_ITEM")]
    public double? AlturaItem { get; set; }

    [Column("LARGURA_ITEM")]
    public double? LarguraItem { get; set; }

    [Column("COMPRIMENTO_ITEM")]
    public double? ComprimentoItem { get; set; }

    [Column("DTA_PROCESSAMENTO")]
    public DateTime? DtaProcessamento { get; set; }

    [MaxLength(3)]
    [Column("SUB_GRUPO")]
    public string? SubGrupo { get; set; }

    [MaxLength(2)]
    [Column("DIVCOD_RENNOTIA")]
    public string? DivcodRennotia { get; set; }

    [Column("INDICE_LINXCOMMERCE")]
    public double? IndiceLinxcommerce { get; set; }

    [Column("ITEM_RECON")]
    public char? ItemRecon { get; set; }

    [MaxLength(22)]
    [Column("ITEM_VENDIDO_RECON")]
    public string? ItemVendidoRecon { get; set; }

    /// <summary>
    /// Decimal like PercDescontoSca, but PerDescontoMaximoPermitido below is double?, so comparing
    /// them needs a cast on one side and a null check on both.
    /// </summary>
    [Column("PERC_DESCONTO_AUTO_BUSCA")]
    public decimal? PercDescontoAutoBusca { get; set; }

    [Column("REDUCAO_BASE_ICMS")]
    public double? ReducaoBaseIcms { get; set; }

    [Column("NAO_CONSIDERA_ADRCST")]
    public char? NaoConsideraAdrcst { get; set; }

    [Column("COR_ITEM")]
    public int? CorItem { get; set; }

    [Column("TAMANHO_ITEM")]
    public int? TamanhoItem { get; set; }

    [MaxLength(2000)]
    [Column("DESCR_LONGA")]
    public string? DescrLonga { get; set; }

    [MaxLength(3)]
    [Column("PREFIXO_VOLVO")]
    public string? PrefixoVolvo { get; set; }

    [MaxLength(20)]
    [Column("PARTNUMBER_VOLVO")]
    public string? PartnumberVolvo { get; set; }

    [Column("PRECO_DEALER_NET_RS_VOLVO")]
    public decimal? PrecoDealerNetRsVolvo { get; set; }

    [Column("PRECO_DEALER_NET_SC_VOLVO")]
    public decimal? PrecoDealerNetScVolvo { get; set; }

    [Column("PRECO_DEALER_NET_PR_VOLVO")]
    public decimal? PrecoDealerNetPrVolvo { get; set; }

    [Column("DRT_RENNOTIA")]
    public char? DrtRennotia { get; set; }

    /// <summary>
    /// With no MaxLength, validation puts no length limit on this string. The same holds for
    /// IgnorarTrigger, CodigoCai, CommerceGarantia and ItemCoringa.
    /// </summary>
    [Column("CODIGO_FABRICANTE")]
    public string? CodigoFabricante { get; set; }

    [Column("DIAS_PREPARACAO_ENVIO")]
    public int? DiasPreparacaoEnvio { get; set; }

    [MaxLength(60)]
    [Column("DES_TITULO_ECOMMERCE")]
    public string? DesTituloEcommerce { get; set; }

    [Column("DTA_ALTER_ECOMMERCE")]
    public DateTime? DtaAlterEcommerce { get; set; }

    [Column("DTA_ALTER_PRECO_ECOMMERCE")]
    public DateTime? DtaAlterPrecoEcommerce { get; set; }

    [MaxLength(30)]
    [Column("COD_BARRA")]
    public string? CodBarra { get; set; }

    [MaxLength(30)]
    [Column("COD_BARRA_TRIB")]
    public string? CodBarraTrib { get; set; }

    [MaxLength(30)]
    [Column("COD_BARRA_CAIXA")]
    public string? CodBarraCaixa { get; set; }

    [MaxLength(20)]
    [Column("CODIGO_TOPMOTIVE")]
    public string? CodigoTopmotive { get; set; }

    [Column("PERC_DESCONTO_SCA")]
    public decimal? PercDescontoSca { get; set; }

    [Column("ICMS_NAO_CONTRIBUINTE")]
    public decimal? IcmsNaoContribuinte { get; set; }

    [Column("ICMS_COMPRA")]
    public decimal? IcmsCompra { get; set; }

    [Column("MARGEM_CONTRIBUICAO")]
    public decimal? MargemContribuicao { get; set; }

    [Column("IGNORAR_TRIGGER")]
    public string? IgnorarTrigger { get; set; }

    [Column("CALCULA_PIS_COFINS_ST_NAOMONOF")]
    public char? CalculaPisCofinsStNaoMonof { get; set; }

    [Column("CODIGO_CAI")]
    public string? CodigoCai { get; set; }

    [Column("COMMERCE_GARANTIA")]
    public string? CommerceGarantia { get; set; }

    [Column("COMMERCE_SOMENTE_SKU")]
    public char? CommerceSomenteSku { get; set; }

    /// <summary>
    /// Decimal? while Categoria is int: comparing them converts Categoria to decimal implicitly,
    /// but going the other way needs a cast that drops any fraction, so 3.5m becomes 3.
    /// </summary>
    [Column("SUB_CATEGORIA")]
    public decimal? SubCategoria { get; set; }

    [Column("PCT_LUCRO_ITEM")]
    public decimal? PctLucroItem { get; set; }

    [Column("SCA_PECA_ENVIO_DSM")]
    public char? ScaPecaEnvioDsm { get; set; }

    [Column("DTA_INATIVACAO")]
    public DateTime? DtaInativacao { get; set; }

    [Column("ITEM_CORINGA")]
    public string? ItemCoringa { get; set; }

    /// <summary>
    /// Unlike the other single-character flags, this char is not nullable. An unset instance holds
    /// '\0', and a database null has no representation here.
    /// </summary>
    [Column("BLOQUEAR_COMPRA")]
    public char BloquearCompra { get; set; }

    [Column("DTA_BLOQUEIO_COMPRA")]
    public DateTime? DtaBloqueioCompra { get; set; }

    [Column("USUARIO_BLOQUEIO_COMPRA")]
    public int? UsuarioBloqueioCompra { get; set; }

    [Column("PENDENTE_APROVACAO")]
    public char? PendenteAprovacao { get; set; }

    /// <summary>
    /// Double? where the other percentage-like fields such as PercDescontoSca are decimal?, so
    /// rounding differs between them, for example 0.1 is not stored exactly here.
    /// </summary>
    [Column("PER_DESCONTO_MAXIMO_PERMITIDO")]
    public double? PerDescontoMaximoPermitido { get; set; }

    [Column("DTA_ULTIMA_ALTERACAO_TRC")]
    public DateTime? DtaUltimaAlteracaoTrc { get; set; }
}
