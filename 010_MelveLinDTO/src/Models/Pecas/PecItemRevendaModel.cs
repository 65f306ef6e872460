/*
 * Maps one stock item of an Empresa and Revenda onto table columns, each property tied to a column
 * name by its Column attribute, with the three-part key inherited from PecItemRevendaBaseModel.
 * The first block of properties is marked Required, and the later block is mostly optional. The
 * parameterless constructor leaves every property at its type default, so Required strings and
 * nullable ints start null and fail validation. The three-argument constructor fills every
 * Required field, so a new row passes those checks. The CUS_ and VAL_EST columns are decimal,
 * while most quantity and demand columns are double, so arithmetic across them needs explicit
 * conversion.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Pecas;
public class PecItemRevendaModel : PecItemRevendaBaseModel
{
    /// <summary>
    /// A char always holds a value, so Required by itself accepts any char here, including '\0'.
    /// The three-argument constructor starts both classifications at 'N'.
    /// </summary>
    [Column("CLASS_ABC"), Required]
    public char ClassAbc { get; set; }

    [Column("CLASS_XYZ"), Required]
    public char ClassXyz { get; set; }

    /// <summary>
    /// LocacaoZona takes at most 2 characters and LocacaoPrateleira at most 3. The nullable ints
    /// LocacaoRua, LocacaoEstante and LocacaoNumero still fail Required when they are null.
    /// </summary>
    [Column("LOCACAO_ZONA"), Required, MaxLength(2)]
    public string LocacaoZona { get; set; }

    [Column("LOCACAO_RUA"), Required]
    public int? LocacaoRua { get; set; }

    [Column("LOCACAO_ESTANTE"), Required]
    public int? LocacaoEstante { get; set; }

    [Column("LOCACAO_PRATELEIRA"), Required, MaxLength(3)]
    public string LocacaoPrateleira { get; set; }

    [Column("LOCACAO_NUMERO"), Required]
    public int? LocacaoNumero { get; set; }

    /// <summary>
    /// A non-nullable DateTime cannot hold null, so the three-argument constructor gives this date
    /// and the other unknown dates the OLE Automation base date.
    /// </summary>
    [Column("DTA_SAIDA"), Required]
    public DateTime DtaSaida { get; set; }

    [Column("DTA_ULT_ENTRADA"), Required]
    public DateTime DtaUltEntrada { get; set; }

    [Column("QTD_ULT_ENTRADA"), Required]
    public double QtdUltEntrada { get; set; }

    [Column("CUS_ULT_ENTRADA"), Required]
    public decimal CusUltEntrada { get; set; }

    [Column("DTA_ULT_COMPRA"), Required]
    public DateTime DtaUltCompra { get; set; }

    [Column("QTD_ULT_COMPRA"), Required]
    public double QtdUltCompra { get; set; }

    [Column("CUS_ULT_COMPRA"), Required]
    public decimal CusUltCompra { get; set; }

    [Column("DEMANDA_MES"), Required]
    public double DemandaMes { get; set; }

    [Column("DEMANDA_MEDIA"), Required]
    public double DemandaMedia { get; set; }

    [Column("DEMANDA_AJUSTADA"), Required]
    public double DemandaAjustada { get; set; }

    [Column("DEMANDA_BALCAO"), Required]
    public double DemandaBalcao { get; set; }

    [Column("DEMANDA_OFICINA"), Required]
    public double DemandaOficina { get; set; }

    [Column("DEMANDA_TELEMARK"), Required]
    public double DemandaTelemark { get; set; }

    [Column("OCORRENCIA_VENDAS"), Required]
    public int OcorrenciaVendas { get; set; }

    [Column("VAL_ESTOQUE"), Required]
    public decimal ValEstoque { get; set; }

    [Column("QTD_CONTABIL"), Required]
    public double QtdContabil { get; set; }

    [Column("QTD_PEDIDA"), Required]
    public double QtdPedida { get; set; }

    [Column("QTD_RES_OFICINA"), Required]
    public double QtdResOficina { get; set; }

    [Column("QTD_NEGOCIACAO"), Required]
    public double QtdNegociacao { get; set; }

    [Column("QTD_ALOCADA"), Required]
    public double QtdAlocada { get; set; }

    [Column("QTD_ORCADA"), Required]
    public double QtdOrcada { get; set; }

    [Column("QTD_LITIGIO"), Required]
    public double QtdLitigio { get; set; }

    [Column("QTD_TRANSITO"), Required]
    public double QtdTransito { get; set; }

    [Column("QTD_TERCEIROS"), Required]
    public double QtdTerceiros { get; set; }

    [Column("QTD_CONFERENCIA"), Required]
    public double QtdConferencia { get; set; }

    /// <summary>
    /// The property name and the Column string match here. Mapping follows the Column string.
    /// </summary>
    [Column("QTD_COMPROMETIDA"), Required]
    public double QtdComprometida { get; set; }

    [Column("QTD_FABRICACAO"), Required]
    public double QtdFabricacao { get; set; }

    [Column("VAL_EST_MOEDA1"), Required]
    public decimal ValEstMoeda1 { get; set; }

    [Column("VAL_EST_MOEDA2"), Required]
    public decimal ValEstMoeda2 { get; set; }

    [Column("VAL_EST_MOEDA3"), Required]
    public decimal ValEstMoeda3 { get; set; }

    /// <summary>
    /// SituacaoItem and TipoBloqueio are single chars, which the three-argument constructor sets to
    /// 'A' and 'N'.
    /// </summary>
    [Column("SITUACAO_ITEM"), Required]
    public char SituacaoItem { get; set; }

    [Column("DTA_ULT_ALTERACAO"), Required]
    public DateTime DtaUltAlteracao { get; set; }

    [Column("BASE_ICMS_RETIDO"), Required]
    public decimal BaseIcmsRetido { get; set; }

    [Column("TIPO_BLOQUEIO"), Required]
    public char TipoBloqueio { get; set; }

    [Column("DTA_PRIM_ENTRADA"), Required]
    public DateTime DtaPrimEntrada { get; set; }

    [Column("TIPO_PRIM_ENTRADA"), Required]
    public char TipoPrimEntrada { get; set; }

    [Column("TIPO_FABRICACAO"), Required]
    public char TipoFabricacao { get; set; }

    [Column("ORDEM_TRANSACAO"), Required]
    public int OrdemTransacao { get; set; }

    /// <summary>
    /// From here on most columns are nullable and lack Required. Both constructors leave them null,
    /// except QtdOrdem, which the three-argument constructor sets to 0.
    /// </summary>
    [Column("TAXA_ESGOTAMENTO")]
    public decimal? TaxaEsgotamento { get; set; }

    [Column("QTD_RESERVA")]
    public double? QtdReserva { get; set; }

    [Column("PONTO_REPOSICAO")]
    public double? PontoReposicao { get; set; }

    [Column("ESTOQUE_MEDIO")]
    public double? EstoqueMedio { get; set; }

    [Column("ESTOQUE_MAXIMO")]
    public double? EstoqueMaximo { get; set; }

    [Column("DTA_PRIM_SAIDA")]
    public DateTime? DtaPrimSaida { get; set; }

    /// <summary>
    /// A second location set, suffixed A, with the same 2- and 3-character limits but no Required,
    /// so any of its parts may be null.
    /// </summary>
    [Column("LOCACAO_ZONA_A"), MaxLength(2)]
    public string? LocacaoZonaA { get; set; }

    [Column("LOCACAO_RUA_A")]
    public int? LocacaoRuaA { get; set; }

    [Column("LOCACAO_ESTANTE_A")]
    public int? LocacaoEstanteA { get; set; }

    [Column("LOCACAO_PRATELEIRA_A"), MaxLength(3)]
    public string? LocacaoPrateleiraA { get; set; }

    [Column("LOCACAO_NUMERO_A")]
    public int? LocacaoNumeroA { get; set; }

    [Column("VAL_ESTOQUE_SEM_ICMSRET")]
    public decimal? ValEstoqueSemIcmsret { get; set; }

    [Column("PCT_MARGEM_LUCRO")]
    public double? PctMargemLucro { get; set; }

    [Column("DTA_ENVIO_VOLVO")]
    public DateTime? DtaEnvioVolvo { get; set; }

    [Column("VAL_ICMS_RETIDO")]
    public decimal? ValIcmsRetido { get; set; }

    [Column("COD_ITEM_TRANSFERENCIA"), MaxLength(20)]
    public string? CodItemTransferencia { get; set; }

    [Column("CODIGO_FCI"), MaxLength(36)]
    public string? CodigoFci { get; set; }

    [Column("PRC_IMPORTACAO_CI")]
    public double? PrcImportacaoCi { get; set; }

    [Column("QTD_PERTENCE_TERCEIROS")]
    public double? QtdPertenceTerceiros { get; set; }

    /// <summary>
    /// QtdBoutique and QtdNegociacaoBoutique are the only Required columns in this later block, and
    /// the three-argument constructor sets both to 0.0.
    /// </summary>
    [Column("QTD_BOUTIQUE"), Required]
    public double QtdBoutique { get; set; }

    [Column("QTD_NEGOCIACAO_BOUTIQUE"), Required]
    public double QtdNegociacaoBoutique { get; set; }

    [Column("QTD_FULFILLMENT")]
    public double? QtdFulfillment { get; set; }

    [Column("QTD_NEGOCIACAO_FULFILLMEN")]
    public double? QtdFulfillmentNeg { get; set; }

    [Column("QTD_ENTREGA_FUTURA")]
    public decimal? QtdEntregaFutura { get; set; }

    [Column("QTD_VENDA_FUTURA")]
    public decimal? QtdVendaFutura { get; set; }

    [Column("QTD_ORDEM")]
    public decimal? QtdOrdem { get; set; }

    [Column("ENVIADO_DATALAKE")]
    public char? EnviadoDatalake { get; set; }

    [Column("DTA_ENVIADO_DATALAKE")]
    public DateTime? DtaEnviadoDatalake { get; set; }

    [Column("QTDE_REPOS_ATUAL_AUTOPART_VW")]
    public double? QtdeReposAtualAutopartVw { get; set; }

    [Column("VAL_ESTOQUE_TERCEIROS")]
    public decimal? ValEstoqueTerceiros { get; set; }

    [Column("INTEGRA_ECOMMERCE")]
    public char? IntegraEcommerce { get; set; }

    [Column("ESTOQUE_IDEAL_MAD_FIXO_TOY")]
    public double? EstoqueIdealMadFixoToy { get; set; }

    [Column("AGRUPO_ITEM")]
    public int? AgrupoItem { get; set; }

    [Column("DTA_ESTOQUE_ALTERADO")]
    public DateTime? DtaEstoqueAlterado { get; set; }

    [Column("CODIGO_ITEM_ALVODOR")]
    public long? CodigoItemAlvodor { get; set; }

    [Column("VAL_FRETE_ECOMMERCE")]
    public double? ValFreteEcommerce { get; set; }

    [Column("NIVEL_MAXIMO")]
    public double? NivelMaximo { get; set; }

    [Column("NIVEL_MINIMO")]
    public double? NivelMinimo { get; set; }

    [Column("DSM_ENVIO_LOCACAO")]
    public char? DsmEnvioLocacao { get; set; }

    [Column("QTD_MOV_INTERNA")]
    public double? QtdMovInterna { get; set; }

    [Column("DSM_ENVIO_CORRECAO")]
    public char? DsmEnvioCorrecao { get; set; }

    [Column("NOME_INTEGRACAO")]
    public string? NomeIntegracao { get; set; }

    [Column("INTEGRACAO")]
    public char? Integracao { get; set; }

    [Column("INTEGRADO")]
    public char? Integrado { get; set; }

    [Column("SALDO_MINIMO")]
    public int? SaldoMinimo { get; set; }

    public PecItemRevendaModel() { }
    /// <summary>
    /// Builds a new row that passes the Required checks. The key comes from the arguments;
    /// ClassAbc, ClassXyz and the type flags start at 'N', and SituacaoItem starts at 'A'. The
    /// location starts at zona "A", rua 1, estante 1, prateleira "A", numero 1. Every Required
    /// quantity, demand and value starts at zero, and OrdemTransacao at 1. For example, (1, 2, 300)
    /// yields Empresa 1, Revenda 2, ItemEstoque 300 with location A, 1, 1, A, 1.
    /// </summary>
    public PecItemRevendaModel(int empresa, int revenda, int itemEstoque)
    {
        // DateTime.FromOADate(0) returns the OLE Automation base date. DtaSaida, DtaUltEntrada,
        // DtaUltCompra and DtaPrimEntrada all take this value.
        DateTime DefaultDate = DateTime.FromOADate(0);

        Empresa = empresa;
        Revenda = revenda;
        ItemEstoque = itemEstoque;
        ClassAbc = 'N';
        ClassXyz = 'N';
        LocacaoZona = "A";
        LocacaoRua = 1;
        LocacaoEstante = 1;
        LocacaoPrateleira = "A";
        LocacaoNumero = 1;
        DtaSaida = DefaultDate;
        DtaUltEntrada = DefaultDate;
        QtdUltEntrada = 0.0;
        CusUltEntrada = 0;
        DtaUltCompra = DefaultDate;
        QtdUltCompra = 0.0;
        CusUltCompra = 0;
        DemandaMes = 0.0;
        DemandaMedia = 0.0;
        DemandaAjustada = 0.0;
        DemandaBalcao = 0.0;
        DemandaOficina = 0.0;
        DemandaTelemark = 0.0;
        OcorrenciaVendas = 0;
        ValEstoque = 0;
        QtdContabil = 0.0;
        QtdPedida = 0.0;
        QtdResOficina = 0.0;
        QtdNegociacao = 0.0;
        QtdAlocada = 0.0;
        QtdOrcada = 0.0;
        QtdLitigio = 0.0;
        QtdTransito = 0.0;
        QtdTerceiros = 0.0;
        QtdOrdem = 0;
        QtdConferencia = 0.0;
        QtdComprometida = 0.0;
        QtdBoutique = 0.0;
        QtdNegociacaoBoutique = 0.0;
        QtdFabricacao = 0.0;
        ValEstMoeda1 = 0;
        ValEstMoeda2 = 0;
        ValEstMoeda3 = 0;
        SituacaoItem = 'A';
        // DateTime.Now is local machine time, so this stamp follows the server's time zone.
        DtaUltAlteracao = DateTime.Now;
        BaseIcmsRetido = 0;
        TipoBloqueio = 'N';
        DtaPrimEntrada = DefaultDate;
        TipoPrimEntrada = 'N';
        TipoFabricacao = 'N';
        OrdemTransacao = 1;
    }
}
