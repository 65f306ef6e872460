/*
 * Inventory-count data for parts. PecItemInventarioBaseModel keys a row by Empresa, Revenda and
 * ItemEstoque, and PecItemInventarioModel extends it with the columns of PEC_ITEM_INVENTARIO.
 * These cover current and previous quantity and cost, up to four count passes each with its
 * divergence, a boutique set of the same shape, and Terceiros cost fields.
 * PecItemInventarioCalcContagemModel carries working quantities for a count calculation, and the
 * last two classes are the request and result rows of UP_PEC_CONSULTA_ITENS_NAO_CONTADOS.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace MelveLin.DTO.Models.Pecas {
    /// <summary>Classe base para PecItemInventarioModel</summary>
    public class PecItemInventarioBaseModel {
        /// <summary>
        /// Range caps the value at 999999 and rejects negatives; [Required] on a non-nullable int
        /// is already met by the default 0, so the Range is the effective bound.
        /// </summary>
        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("EMPRESA")]
        public int Empresa { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("REVENDA")]
        public int Revenda { get; set; }

        /// <summary>
        /// Up to seven digits: 9999999 passes, while 10000000 fails validation.
        /// </summary>
        [Required]
        [Range(0, 9999999, ErrorMessage = "Campo pode ter no máximo de 7 digitos")]
        [Column("ITEM_ESTOQUE")]
        public int ItemEstoque { get; set; }
    }

    /// <summary>Classe para a tabela de PEC_ITEM_INVENTARIO</summary>
    public class PecItemInventarioModel : PecItemInventarioBaseModel {

        [Required]
        [Column("QUANTIDADE")]
        public double Quantidade { get; set; }

        [Required]
        [Column("CUSTO_MEDIO")]
        public decimal CustoMedio { get; set; }

        [Required]
        [Column("QTDE_ANTERIOR")]
        public double QtdeAnterior { get; set; }

        [Required]
        [Column("CMED_ANTERIOR")]
        public decimal CmedAnterior { get; set; }

        [Required]
        [Column("CUSTO_TOT_ANTERIOR")]
        public decimal CustoTotAnterior { get; set; }

        /// <summary>
        /// A single char; unset it is '\0', which still satisfies [Required] because a char is
        /// never null.
        /// </summary>
        [Required]
        [Column("SITUACAO")]
        public char Situacao { get; set; }

        [Required]
        [Range(0, 99, ErrorMessage = "Campo pode ter no máximo de 2 digitos")]
        [Column("SEQ_CONTAGEM")]
        public int SeqContagem { get; set; }

        /// <summary>
        /// Each count pass N has a ContagemN/DivergenciaN pair, and all four pairs are required
        /// doubles, so passes not yet made hold 0 rather than null.
        /// </summary>
        [Required]
        [Column("CONTAGEM_1")]
        public double Contagem1 { get; set; }

        [Required]
        [Column("DIVERGENCIA_1")]
        public double Divergencia1 { get; set; }

        [Required]
        [Column("CONTAGEM_2")]
        public double Contagem2 { get; set; }

        [Required]
        [Column("DIVERGENCIA_2")]
        public double Divergencia2 { get; set; }

        [Required]
        [Column("CONTAGEM_3")]
        public double Contagem3 { get; set; }

        [Required]
        [Column("DIVERGENCIA_3")]
        public double Divergencia3 { get; set; }

        [Required]
        [Column("CONTAGEM_4")]
        public double Contagem4 { get; set; }

        [Required]
        [Column("DIVERGENCIA_4")]
        public double Divergencia4 { get; set; }

        [Required]
        [Column("QTDE_AJUSTE")]
        public double QtdeAjuste { get; set; }

        [Required]
        [Range(0, 999999, ErrorMessage = "Campo pode ter no máximo de 6 digitos")]
        [Column("ORDEM_TRANSACAO")]
        public int OrdemTransacao { get; set; }

        /// <summary>
        /// From here on columns are nullable, so rows without page, line or boutique data can map
        /// them to null.
        /// </summary>
        [Column("PAGINA")]
        public int? Pagina { get; set; }

        [Column("LINHA")]
        public int? Linha { get; set; }

        [Column("BRIRAZO_CONTAGEM")]
        public int? BrirazoContagem { get; set; }

        /// <summary>
        /// Boutique counts mirror the four main pass pairs but are nullable, unlike their required
        /// counterparts above.
        /// </summary>
        [Column("CONTAGEM_BOUTIQUE_1")]
        public double? ContagemBoutique1 { get; set; }

        [Column("DIVERGENCIA_BOUTIQUE_1")]
        public double? DivergenciaBoutique1 { get; set; }

        [Column("CONTAGEM_BOUTIQUE_2")]
        public double? ContagemBoutique2 { get; set; }

        [Column("DIVERGENCIA_BOUTIQUE_2")]
        public double? DivergenciaBoutique2 { get; set; }

        [Column("CONTAGEM_BOUTIQUE_3")]
        public double? ContagemBoutique3 { get; set; }

        [Column("DIVERGENCIA_BOUTIQUE_3")]
        public double? DivergenciaBoutique3 { get; set; }

        [Column("CONTAGEM_BOUTIQUE_4")]
        public double? ContagemBoutique4 { get; set; }

        [Column("DIVERGENCIA_BOUTIQUE_4")]
        public double? DivergenciaBoutique4 { get; set; }

        [Column("QUANTIDADE_BOUTIQUE")]
        public double? QuantidadeBoutique { get; set; }

        [Column("QTDE_ANTERIOR_BOUTIQUE")]
        public double? QtdeAnteriorBoutique { get; set; }

        [Column("QTDE_AJUSTE_BOUTIQUE")]
        public double? QtdeAjusteBoutique { get; set; }

        /// <summary>
        /// The Terceiros costs mirror CustoMedio, CmedAnterior and CustoTotAnterior as nullable
        /// decimals.
        /// </summary>
        [Column("CUSTO_MEDIO_TERCEIROS")]
        public decimal? CustoMedioTerceiros { get; set; }

        [Column("CMED_ANTERIOR_TERCEIROS")]
        public decimal? CmedAnteriorTerceiros { get; set; }

        [Column("CUSTO_TOT_ANTERIOR_TERCEIROS")]
        public decimal? CustoTotAnteriorTerceiros { get; set; }
    }

    /// <summary>Calcula o valor da contagem</summary>
    public class PecItemInventarioCalcContagemModel {
        /// <summary>
        /// Plain working numbers with no validation; the QtdeBase0–3 and QtdeBaseBoutique0–3 sets
        /// are numbered from 0, while the stored count columns run from 1 to 4.
        /// </summary>
        public double QtdeDiv { get; set; }
        public double Qtde { get; set; }
        public double QtdeBoutique { get; set; }
        public double QtdeBase0 { get; set; }
        public double QtdeBase1 { get; set; }
        public double QtdeBase2 { get; set; }
        public double QtdeBase3 { get; set; }
        public double QtdeBaseBoutique0 { get; set; }
        public double QtdeBaseBoutique1 { get; set; }
        public double QtdeBaseBoutique2 { get; set; }
        public double QtdeBaseBoutique3 { get; set; }
    }

    /// <summary>Classe para execução UP_PEC_CONSULTA_ITENS_NAO_CONTADOS</summary>
    public class ConsultaItensNaoContadosRequest {
        /// <summary>
        /// Empresa, Revenda and Usuario are marked required, while Contagem has no attribute and
        /// defaults to 0.
        /// </summary>
        [Required]
        public int Empresa { get; set; }
        [Required]
        public int Revenda { get; set; }
        [Required]
        public int Usuario { get; set; }
        public int Contagem { get; set; }
        /// <summary>
        /// RegularExpressionAttribute must match the whole text, so only "S" or "N" pass; a null
        /// value is not checked and passes.
        /// </summary>
        [RegularExpression(@"[SN]", ErrorMessage = "S -> Sim  N -> Não")]
        public char? Divergencias { get; set; }
        public int? FiltroEstoque { get; set; }
    }

    /// <summary>Classe para execução UP_PEC_CONSULTA_ITENS_NAO_CONTADOS</summary>
    public class ConsultaItensNaoContadosModel {
        public int ItemEstoque { get; set; }
        public string DesItemEstoque { get; set; }
        public string ItemEdicao { get; set; }
        public int Categoria { get; set; }
        public int Grupo { get; set; }
        public int LocacaoRua { get; set; }
        public int LocacaoEstante { get; set; }
        public string LocacaoPrateleira { get; set; }
        public string LocacaoZona { get; set; }
        public int LocacaoNumero { get; set; }
        /// <summary>
        /// Text here, whereas PecItemInventarioModel.SeqContagem is an int, so values crossing
        /// between them need conversion.
        /// </summary>
        public string SeqContagem { get; set; }
        public string LocacaoCompleta { get; set; }
    }
}
