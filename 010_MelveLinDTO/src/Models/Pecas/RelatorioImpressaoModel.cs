/*
 * Holds the data for printing a parts order report: order header, item lines, opening text blocks,
 * minimum-value and lot summaries, multibrand items and totals. FormulasGerais holds SQL
 * expressions for available stock. Validation attributes bound digit counts and text lengths, and
 * they take effect only when a validator checks the object.
 */
using System.ComponentModel.DataAnnotations;

#nullable enable
namespace MelveLin.DTO.Models.Pecas
{
    public class RelatorioImpressaoPedidoPecaDadosPedidoModel
    {
        /// <summary>
        /// The 0 to 99999999 range keeps Cliente to at most eight digits and rejects negatives.
        /// </summary>
        [Range(0, 99999999, ErrorMessage = "Campo pode ter no máximo de 8 digitos")]
        public int Cliente { get; set; }

        [MaxLength(70)]
        public string? Nome { get; set; }

        public int? Transportadora { get; set; }

        [MaxLength(70)]
        public string? NomeTransportadora { get; set; }

        [MaxLength(30)]
        public string? DesCondicao { get; set; }

        [MaxLength(50)]
        public string? NomeRazaoSocial { get; set; }

        [MaxLength(40)]
        public string? NomeEmpresa { get; set; }

        [MaxLength(40)]
        public string? NomeUsuario { get; set; }
    }

    public class RelatorioImpressaoPedidoPecaDadosPecasPedidoModel
    {
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        public int ItemEstoque { get; set; }

        [MaxLength(7)]
        public string? Pedido { get; set; }

        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public int Qtde { get; set; }
        /// <summary>
        /// PrecoUnitario and PercLote may be null, unlike the two cost fields at the end of the
        /// class.
        /// </summary>
        public decimal? PrecoUnitario { get; set; }
        public double? PercLote { get; set; }

        /// <summary>
        /// Required on a double is met by the default 0, so an omitted QtdEmbalagem or AliquotaIpi
        /// passes validation.
        /// </summary>
        [Required]
        public double QtdEmbalagem { get; set; }

        [MaxLength(24)]
        public string? ItemEdicao { get; set; }

        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }

        [MaxLength(5)]
        public string? Fornecedor { get; set; }

        [MaxLength(7)]
        public string? LoteEconomico { get; set; }

        [Required]
        public double AliquotaIpi { get; set; }

        [MaxLength(90)]
        public string? DesItemEstoque { get; set; }

        public long? PosicaoFiscal { get; set; }

        /// <summary>
        /// CustoUnitario and CustoTotal are stored values; this class does not compute one from the
        /// other or from Qtde.
        /// </summary>
        public decimal CustoUnitario { get; set; }
        public decimal CustoTotal { get; set; }
    }

    /// <summary>
    /// Optional text blocks for the report's opening section and its two reposition column titles.
    /// </summary>
    public class RelatorioImpressaoPedidoPecaDadosIniciaisModel
    {
        public string? CampoDadosReferentePedido { get; set; }
        public string? CampoDadosFornecedor { get; set; }
        public string? CampoDadosTransportadora { get; set; }
        public string? CampoDadosCondPgto { get; set; }
        public string? TituloReposicaoUnitario { get; set; }
        public string? TituloReposicaoTotal { get; set; }
    }

    /// <summary>
    /// Puts the order value next to its minimum for each Empresa and Fornecedor. ValPedido is
    /// decimal and ValMinimoPedido is a nullable double, so comparing them needs a conversion and a
    /// null check.
    /// </summary>
    public class RelatorioImpressaoPedidoPecaResumoValorMinimoModel
    {
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }

        [MaxLength(5)]
        public string? Fornecedor { get; set; }
        public decimal ValPedido { get; set; }

        [MaxLength(30)]
        public string? DesFornecedor { get; set; }
        public double? ValMinimoPedido { get; set; }
    }

    public class RelatorioImpressaoPedidoPecaResumoLoteModel
    {
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        public int Empresa { get; set; }

        [MaxLength(7)]
        public string? LoteEconomico { get; set; }

        /// <summary>
        /// Range is declared with int bounds but applies here to a decimal quantity.
        /// </summary>
        [Range(0, 99999, ErrorMessage = "Campo pode ter no máximo de 5 digitos")]
        public decimal QtdPedida { get; set; }

        [MaxLength(50)]
        public string? DesLoteEconomico { get; set; }
        public decimal PerDesconto { get; set; }
    }

    /// <summary>
    /// Pairs an ItemEstoquePub code with its ordered quantity.
    /// </summary>
    public class RelatorioImpressaoPedidoPecaBuscaItensMultimarcaModel
    {
        public string? ItemEstoquePub { get; set; }
        public int QtdePedida { get; set; }
    }

    /// <summary>
    /// Order totals, held as given; nothing here sums them from the item lines.
    /// </summary>
    public class RelatorioImpressaoPedidoPecaTotalizadorModel
    {
        public decimal ValTotalUnitario { get; set; }
        public decimal ValTotal { get; set; }
        public decimal TotalIpi { get; set; }
        public decimal TotalDesconto { get; set; }
        public decimal TotalLiquido { get; set; }
        public int TotalQtde { get; set; }
    }

    /// <summary>
    /// Each field is SQL expression text over a row source aliased PIR. The $ prefix has no holes
    /// in it, so the text is fixed, and it only works inside a query that names PIR.
    /// </summary>
    public class FormulasGerais
    {
        /// <summary>
        /// Oficina subtracts ten reserved quantities from QTD_CONTABIL and leaves out
        /// QTD_RES_OFICINA and QTD_ORDEM. With CONTABIL 10, NEGOCIACAO 2, RES_OFICINA 3 and the
        /// rest 0, the result is 8. Only the two fulfillment columns are wrapped in COALESCE, so a
        /// null in any other column makes the whole result null under SQL arithmetic.
        /// </summary>
        public static string FormulaDisponivelOficina = $@" ( (PIR.QTD_CONTABIL) - 
                (PIR.QTD_NEGOCIACAO + 
                 PIR.QTD_BOUTIQUE + 
                 PIR.QTD_ALOCADA + 
                 PIR.QTD_ORCADA + 
                 PIR.QTD_LITIGIO + 
                 PIR.QTD_TERCEIROS + 
                 PIR.QTD_CONFERENCIA +
                 COALESCE(PIR.QTD_FULFILLMENT,0)+
                 COALESCE(PIR.QTD_NEGOCIACAO_FULFILLMEN,0)+
                 PIR.QTD_COMPROMETIDA) 
                ) ";

        /// <summary>
        /// Balcao subtracts everything Oficina does plus QTD_RES_OFICINA and COALESCE(QTD_ORDEM,0),
        /// so the same example gives 10 - 5 = 5.
        /// </summary>
        public static string FormulaDisponivelBalcao = $@" ( (PIR.QTD_CONTABIL) - 
                (PIR.QTD_NEGOCIACAO + 
                 PIR.QTD_BOUTIQUE + 
                 PIR.QTD_RES_OFICINA +
                 PIR.QTD_ALOCADA + 
                 PIR.QTD_ORCADA + 
                 PIR.QTD_LITIGIO + 
                 PIR.QTD_TERCEIROS + 
                 COALESCE(PIR.QTD_ORDEM,0) +
                 PIR.QTD_CONFERENCIA +
                 COALESCE(PIR.QTD_FULFILLMENT,0)+
                 COALESCE(PIR.QTD_NEGOCIACAO_FULFILLMEN,0)+
                 PIR.QTD_COMPROMETIDA) 
                ) ";

        /// <summary>
        /// Boutique is just QTD_BOUTIQUE minus QTD_NEGOCIACAO_BOUTIQUE, with no COALESCE, so a null
        /// in either column yields null.
        /// </summary>
        public static string FormulaDisponivelBoutique = $@" ((PIR.QTD_BOUTIQUE)-(PIR.QTD_NEGOCIACAO_BOUTIQUE))";

        /// <summary>
        /// Oc adds QTD_PEDIDA to QTD_CONTABIL and subtracts the Balcao set except QTD_ORDEM. With
        /// QTD_PEDIDA 4, the example gives 14 - 5 = 9.
        /// </summary>
        public static string FormulaDisponivelOc = $@" ((PIR.QTD_CONTABIL+
                       PIR.QTD_PEDIDA)-
                       (PIR.QTD_NEGOCIACAO+
                       PIR.QTD_BOUTIQUE+
                       PIR.QTD_RES_OFICINA+
                       PIR.QTD_ALOCADA+
                       PIR.QTD_ORCADA+
                       PIR.QTD_LITIGIO+
                       PIR.QTD_TERCEIROS+
                       PIR.QTD_CONFERENCIA+
                       COALESCE(PIR.QTD_FULFILLMENT,0)+
                       COALESCE(PIR.QTD_NEGOCIACAO_FULFILLMEN,0)+
                       PIR.QTD_COMPROMETIDA)) ";

        /// <summary>
        /// Same as Oc except that QTD_CONFERENCIA is not subtracted, so a positive QTD_CONFERENCIA
        /// raises the result by that amount.
        /// </summary>
        public static string FormulaDisponivelOcQtdConfere = $@" ((PIR.QTD_CONTABIL+  
                                       PIR.QTD_PEDIDA)-
                                       (PIR.QTD_NEGOCIACAO+
                                       PIR.QTD_BOUTIQUE+
                                       PIR.QTD_RES_OFICINA+
                                       PIR.QTD_ALOCADA+
                                       PIR.QTD_ORCADA+
                                       PIR.QTD_LITIGIO+
                                       PIR.QTD_TERCEIROS+
                                       COALESCE(PIR.QTD_FULFILLMENT,0)+
                                       COALESCE(PIR.QTD_NEGOCIACAO_FULFILLMEN,0)+
                                       PIR.QTD_COMPROMETIDA)) ";
    }
}
