/*
 * Describes one stock item row, adding to PecItemEstoqueModel a large set of properties, most of
 * them bound to upper-case column names through Column attributes. Required and MaxLength give
 * DataAnnotations validation its rules: nine members are required (brand, group, discount group,
 * IPI rate, package quantity, weight, cost, unit and category), and every string limit rejects a
 * longer value. A block of descriptions, margin, replacement cost and location members carries no
 * Column attribute. Every member is a plain auto-property, so nothing here computes or checks
 * values beyond those attributes.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Pecas
{
    public class PecItemEstoque : PecItemEstoqueModel
    {
        /// <summary>
        /// Must be present and at most four characters: "ABCD" passes and "ABCDE" fails. Required
        /// also rejects an empty or whitespace-only string by default.
        /// </summary>
        [Required]
        [Column("MARCA")]
        [MaxLength(4)]
        public string Marca { get; set; }

        /// <summary>
        /// An int here and in ListaPrecoPecasMarkup, but a string in FiltroItemModel, so matching a
        /// filter against this value needs a conversion.
        /// </summary>
        [Required]
        [Column("GRUPO")]
        public int Grupo { get; set; }

        /// <summary>
        /// At most three characters, for example "A12" passes and "A123" fails.
        /// </summary>
        [Required]
        [Column("GRUPO_DESCONTO")]
        [MaxLength(3)]
        public string GrupoDesconto { get; set; }

        /// <summary>
        /// Optional: MaxLength treats null as valid and only limits a present value to 40
        /// characters.
        /// </summary>
        [Column("CODIGO_INVERTIDO"), MaxLength(40)]
        public string CodigoInvertido { get; set; }

        /// <summary>
        /// The required amounts here are decimals, while several later measures such as
        /// PesoEmbalagem use double, so mixing them in arithmetic needs an explicit cast.
        /// </summary>
        [Required]
        [Column("ALIQUOTA_IPI")]
        public decimal AliquotaIpi { get; set; }

        [Required]
        [Column("QTD_EMBALAGEM")]
        public decimal QtdEmbalagem { get; set; }

        [Required]
        [Column("PESO_ITEM")]
        public decimal PesoItem { get; set; }

        [Required]
        [Column("PRECO_CUSTO")]
        public decimal PrecoCusto { get; set; }

        /// <summary>
        /// Two characters at most, the same limit as UnidadeMedidaConversao.
        /// </summary>
        [Required]
        [Column("UNIDADE_MEDIDA")]
        [MaxLength(2)]
        public string UnidadeMedida { get; set; }

        [Required]
        [Column("CATEGORIA")]
        public int Categoria { get; set; }
        /// <summary>
        /// Excecao, UsuarioExcecao and DtaExcecao are all nullable and are not tied together by any
        /// attribute, so any one can be set without the others.
        /// </summary>
        [Column("EXCECAO")]
        public char? Excecao { get; set; }
        [Column("USUARIO_EXCECAO")]
        public int? UsuarioExcecao { get; set; }

        [Column("DTA_EXCECAO")]
        public DateTime? DtaExcecao { get; set; }

        /// <summary>
        /// The current price date pairs with PrecoPublicoAnter and DtaPrecoAnter below, which hold
        /// the previous price and its date.
        /// </summary>
        [Column("DTA_PRECO_ATUAL")]
        public DateTime? DtaPrecoAtual { get; set; }

        [Column("CODIGO_ITEM_FILIAL")]
        public int? CodigoItemFilial { get; set; }

        [Column("PRECO_ALTERNATIVO")]
        public decimal? PrecoAlternativo { get; set; }

        [Column("INDICE_DE_PRECO")]
        public decimal? IndiceDePreco { get; set; }

        [Column("PRECO_PUBLICO_ANTER")]
        public decimal? PrecoPublicoAnter { get; set; }

        [Column("DTA_PRECO_ANTER")]
        public DateTime? DtaPrecoAnter { get; set; }

        /// <summary>
        /// Same long? type as DadosPecItemEstoque.PosicaoFiscal, so values copy across without
        /// conversion.
        /// </summary>
        [Column("POSICAO_FISCAL")]
        public long? PosicaoFiscal { get; set; }

        [Column("PESO_EMBALAGEM")]
        public double? PesoEmbalagem { get; set; }

        [Column("BASE_PIS")]
        public decimal? BasePis { get; set; }

        /// <summary>
        /// Declared decimal? here but double? in DadosPecItemEstoque, so copying between the two
        /// needs an explicit cast.
        /// </summary>
        [Column("BASE_COFINS")]
        public decimal? BaseCofins { get; set; }

        /// <summary>
        /// The char? flags in this class carry no RegularExpression, so validation accepts any
        /// single character or null.
        /// </summary>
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

        /// <summary>
        /// Previous and substitute item references are int?, the same type as
        /// BuscaItemAlternativo.ItemEstoque.
        /// </summary>
        [Column("ITEM_ESTOQUE_ANTERIOR")]
        public int? ItemEstoqueAnterior { get; set; }

        [Column("ITEM_ESTOQUE_SUBSTITUTO")]
        public int? ItemEstoqueSubstituto { get; set; }

        [Column("ACRESCIMO_DESCONTO")]
        public char? AcrescimoDesconto { get; set; }

        [Column("ITEM_DE_FABRICA")]
        public char? ItemDeFabrica { get; set; }

        [Column("FORNECEDOR"), MaxLength(5)]
        public string Fornecedor { get; set; }

        /// <summary>
        /// Capped at 20 characters here, while FiltroItemModel.CodigoReferenciaFabrica has no
        /// length limit, so a filter value can be longer than any stored value.
        /// </summary>
        [Column("CODIGO_REFERENCIA_FABRICA"), MaxLength(20)]
        public string CodigoReferenciaFabrica { get; set; }

        [Column("LOTE_ECONOMICO"), MaxLength(7)]
        public string LoteEconomico { get; set; }

        [Column("PRECO_BASE_GARANTIA")]
        public decimal? PrecoBaseGarantia { get; set; }

        [Column("PRECO_GARANTIA_BALCAO")]
        public decimal? PrecoGarantiaBalcao { get; set; }

        [Column("PECA_DSH")]
        public char? PecaDsh { get; set; }

        [Column("COD_REFERENCIA_RENNOTIA"), MaxLength(3)]
        public string CodReferenciaRennotia { get; set; }

        [Column("CANCEL_DISTRIB")]
        public char? CancelDistrib { get; set; }

        [Column("DTA_CANCEL_DISTRIB")]
        public DateTime? DtaCancelDistrib { get; set; }

        [Column("PRECO_EMERGENCIAL_IXVIVAN")]
        public decimal? PrecoEmergencialIxvivan { get; set; }

        [Column("STATUS_IXVIVAN")]
        public int? StatusIxvivan { get; set; }

        [Column("PCT_PIS_IMPORTA")]
        public decimal? PctPisImporta { get; set; }

        [Column("PCT_COFINS_IMPORTA")]
        public decimal? PctCofinsImporta { get; set; }

        /// <summary>
        /// The ANP members are four int? codes plus the decimal? ValCaracteristicaAnp, and all may
        /// be null independently.
        /// </summary>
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
        /// Nullable here, while ListaPrecoPecasMarkup.PrecoMarkup is a non-nullable decimal, so
        /// copying a null markup there needs a default such as 0.
        /// </summary>
        [Column("PRECO_MARKUP")]
        public decimal? PrecoMarkup { get; set; }

        [Column("DATA_PRECO_MARKUP")]
        public DateTime? DataPrecoMarkup { get; set; }

        [Column("ARREDONDA_TRUNCA")]
        public char? ArredondaTrunca { get; set; }

        [Column("MANUFATURA_PROPRIA_TERCEIROS")]
        public char? ManufaturaPropriaTerceiros { get; set; }

        [Column("DEPOSITO_PREF_ATEND_FORD"), MaxLength(2)]
        public string DepositoPrefAtendFord { get; set; }

        [Column("CLASSE_FABRICA"), MaxLength(3)]
        public string ClasseFabrica { get; set; }

        /// <summary>
        /// The EAN codes are strings of at most 15 characters, so leading zeros are kept as given.
        /// </summary>
        [Column("COD_EAN_GTIN"), MaxLength(15)]
        public string CodEanGtin { get; set; }

        [Column("COD_EAN_TRIB_GTIN"), MaxLength(15)]
        public string CodEanTribGtin { get; set; }

        [Column("PECA_SPRINTER")]
        public char? PecaSprinter { get; set; }

        [Column("ORIGEM_PECA")]
        public char? OrigemPeca { get; set; }

        [Column("IMPOSTO_IMPORTACAO")]
        public decimal? ImpostoImportacao { get; set; }

        [Column("ALIQ_MAJORACAO_COFINS")]
        public decimal? AliqMajoracaoCofins { get; set; }

        /// <summary>
        /// A single char here, whereas FiltroItemModel.TipoIndustrializacao is an enum with values
        /// 1 to 3. The two do not share a type, so comparing them needs a conversion.
        /// </summary>
        [Column("TIPO_INDUSTRIALIZACAO")]
        public char? TipoIndustrializacao { get; set; }

        /// <summary>
        /// The ICMS and PIS/COFINS figures for FIASA and Concess are double? values, unlike the
        /// decimal? BasePis and BaseCofins.
        /// </summary>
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

        [Column("DES_ITEM_ESTOQUE_ANP"), MaxLength(90)]
        public string DesItemEstoqueAnp { get; set; }

        [Column("CODIGO_SPEEDER")]
        public char? CodigoSpeeder { get; set; }

        [Column("SUBSTITUIDO_CITROEN_TORDAVIK")]
        public char? SubstituidoCitroenTordavik { get; set; }

        [Column("CODIGO_EXTARIFARIO")]
        public int? CodigoExtarifario { get; set; }

        [Column("CEST")]
        public int? Cest { get; set; }

        /// <summary>
        /// Same two-character limit as UnidadeMedida.
        /// </summary>
        [Column("UNIDADE_MEDIDA_CONVERSAO"), MaxLength(2)]
        public string UnidadeMedidaConversao { get; set; }

        [Column("PRE_SEL_INVENTARIO")]
        public char? PreSelInventario { get; set; }

        [Column("COD_MKT"), MaxLength(6)]
        public string CodMkt { get; set; }

        /// <summary>
        /// EnviadoDatalake and DtaEnviadoDatalake are separate nullable members, so the flag and
        /// its date can disagree unless callers set both.
        /// </summary>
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

        [Column("ITEM_RAIZ_AGRUPADO"), MaxLength(20)]
        public string ItemRaizAgrupado { get; set; }

        [Column("FRANCHISE")]
        public char? Franchise { get; set; }

        [Column("LOTE_COMPRA")]
        public int? LoteCompra { get; set; }

        /// <summary>
        /// Height, width and length are independent double? values, and any of them may be null.
        /// </summary>
        [Column("ALTURA_ITEM")]
        public double? AlturaItem { get; set; }

        [Column("LARGURA_ITEM")]
        public double? LarguraItem { get; set; }

        [Column("COMPRIMENTO_ITEM")]
        public double? ComprimentoItem { get; set; }

        [Column("DTA_PROCESSAMENTO")]
        public DateTime? DtaProcessamento { get; set; }

        /// <summary>
        /// Limited to three characters, while FiltroItemModel.SubGrupo is an unbounded string.
        /// </summary>
        [Column("SUB_GRUPO"), MaxLength(3)]
        public string SubGrupo { get; set; }

        [Column("DIVCOD_RENNOTIA"), MaxLength(2)]
        public string DivcodRennotia { get; set; }

        [Column("INDICE_LINXCOMMERCE")]
        public double? IndiceLinxcommerce { get; set; }

        [Column("ITEM_RECON")]
        public char? ItemRecon { get; set; }

        [Column("ITEM_VENDIDO_RECON"), MaxLength(22)]
        public string ItemVendidoRecon { get; set; }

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

        /// <summary>
        /// At 500 characters, this is the longest string limit in the class.
        /// </summary>
        [Column("DESCR_LONGA"), MaxLength(500)]
        public string DescrLonga { get; set; }

        /// <summary>
        /// FiltroItemModel's FiltrarListarItensSemPrefixoVolvo and
        /// FiltrarListarItensSemPartNumberVolvo flags refer to these two fields by name.
        /// </summary>
        [Column("PREFIXO_VOLVO"), MaxLength(3)]
        public string PrefixoVolvo { get; set; }

        [Column("PARTNUMBER_VOLVO"), MaxLength(20)]
        public string PartnumberVolvo { get; set; }

        /// <summary>
        /// The three dealer net prices are separate decimal? columns and may be null individually.
        /// </summary>
        [Column("PRECO_DEALER_NET_RS_VOLVO")]
        public decimal? PrecoDealerNetRsVolvo { get; set; }

        [Column("PRECO_DEALER_NET_SC_VOLVO")]
        public decimal? PrecoDealerNetScVolvo { get; set; }

        [Column("PRECO_DEALER_NET_PR_VOLVO")]
        public decimal? PrecoDealerNetPrVolvo { get; set; }

        /// <summary>
        /// DesGrupo, DesMarca, DesCategoria and PctMargemLucroItem have no Column attribute, unlike
        /// the surrounding members.
        /// </summary>
        public string DesGrupo { get; set; }
        public string DesMarca { get; set; }
        public string DesCategoria { get; set; }
        public decimal? PctMargemLucroItem { get; set; }

        /// <summary>
        /// Stored as a single char?, while FiltroItemModel.FiltrarItemCoringa filters with S, N or
        /// T, where T means all.
        /// </summary>
        [Column("ITEM_CORINGA")]
        public char? ItemCoringa { get; set; }

        [Column("PENDENTE_APROVACAO")]
        public char? PendenteAprovacao { get; set; }

        /// <summary>
        /// A double? with no Column attribute, unlike the decimal PrecoCusto above.
        /// </summary>
        public double? CustoReposicao { get; set; }

        /// <summary>
        /// This location block matches LocalizacoesModel member for member, except that the strings
        /// here are declared string rather than string?. Rua, Estante and Numero default to 0, and
        /// the alternative ints stay null when absent.
        /// </summary>
        public string Zona { get; set; }
        public int Rua { get; set; }
        public int Estante { get; set; }
        public string Prateleira { get; set; }
        public int Numero { get; set; }
        public string ZonaAlternativa { get; set; }
        public int? RuaAlternativa { get; set; }
        public int? EstanteAlternativa { get; set; }
        public string PrateleiraAlternativa { get; set; }
        public int? NumeroAlternativo { get; set; }

        /// <summary>
        /// Mapped to SALDO_MINIMO and nullable, so an unset minimum stays null rather than 0.
        /// </summary>
        [Column("SALDO_MINIMO")]
        public int? SaldoMinimo { get; set; }

    }
}
