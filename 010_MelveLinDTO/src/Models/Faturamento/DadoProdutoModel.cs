/*
 * Holds the values of one product line: identification, quantities, order link, totals and
 * discounts, plus the Ipi, Icms, Pis, Cofins, import, freight and expense amounts. Money amounts
 * are decimal and rates and percentages are double, so arithmetic that mixes them needs explicit
 * conversion. Only DesItemEstoque, Quantidade, QtdContabil and ValTotalNotaItem are marked
 * Required. Apart from DesItemEstoque, those are value types that always hold a value, so Required
 * never rejects them, and an absent number arrives as 0.
 */
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;

namespace MelveLin.DTO.Models.Faturamento
{
    public class DadoProdutoModel
    {

        /// <summary>
        /// MaxLength limits apply only when the model is validated; ItemEdicao may be null or hold
        /// up to 24 characters.
        /// </summary>
        [MaxLength(24)]
        public string? ItemEdicao { get; set; }

        [MaxLength(90), Required]
        public string DesItemEstoque { get; set; }
        public int? CodtributacaoItem { get; set; }
        public int? CodtributacaoAux { get; set; }

        /// <summary>
        /// Quantidade and QtdContabil are doubles while QuantidadeAlterada is a nullable decimal,
        /// so comparing them needs a conversion.
        /// </summary>
        [Required]
        public double Quantidade { get; set; }

        [Required]
        public double QtdContabil { get; set; }
        public decimal? QuantidadeAlterada { get; set; }

        /// <summary>
        /// Pedido allows seven characters, the same limit as ConsultaPedidoModel.Pedido, and sits
        /// beside a nullable RevendaPedido.
        /// </summary>
        [MaxLength(7)]
        public string? Pedido { get; set; }
        public int? RevendaPedido { get; set; }

        public decimal? ValCustoMedio { get; set; }

        public int? CodfiscalOperacao { get; set; }

        [Required]
        public decimal ValTotalNotaItem { get; set; }

        public decimal? ValDesconto { get; set; }

        public decimal? ValBaseIpi { get; set; }
        public decimal? ValIpi { get; set; }

        public double? AliquotaIpi { get; set; }
        public double? PerDesconto { get; set; }
        public double? PctMargemLucroItem { get; set; }
        /// <summary>
        /// ItemIcmsretArecolher is a nullable single char, not a bool, so callers compare it
        /// against character values.
        /// </summary>
        public char? ItemIcmsretArecolher { get; set; }
        public decimal? ValFrete { get; set; }
        public decimal? ValSeguro { get; set; }
        public decimal? ValEmbalagem { get; set; }
        public decimal? ValEncargosFinanceiros { get; set; }
        public decimal? OutrasDespesas { get; set; }
        public decimal? ImpostoImportacao { get; set; }
        public double? AliquotaImpostoImportacao { get; set; }
        public decimal? ValDespAduaneira { get; set; }
        public decimal? ValServicoComander { get; set; }
        public decimal? ValBaseMajoracaoCofins { get; set; }
        public decimal? ValMajoracaoCofins { get; set; }

        public decimal? ValAfrmm { get; set; }

        public decimal? ValBaseIcmRetido { get; set; }
        public decimal? ValIcmsRetido { get; set; }
        public decimal? BaseIcms { get; set; }

        public double? AliquotaIcms { get; set; }

        public decimal? ValIcms { get; set; }

        public decimal? BaseIcmsFsee { get; set; }

        public decimal? ValIcmsFsee { get; set; }

        public decimal? BaseIcmsTotal { get; set; }

        public decimal? ValIcmsTotal { get; set; }

        public decimal? ValOutros { get; set; }

        public decimal? ValIsento { get; set; }
        public decimal? ValOutrosFsee { get; set; }
        public decimal? ValIsentoFsee { get; set; }


        public decimal? BaseIcmsAuxOutros { get; set; }
        public double? AliqIcmsAuxOutros { get; set; }
        public decimal? ValorIcmsAuxOutros { get; set; }

        public decimal? ValFcpSt { get; set; }

        /// <summary>
        /// CodigoLivrofiscal is capped at six characters.
        /// </summary>
        [MaxLength(6)]
        public string? CodigoLivrofiscal { get; set; }


        /// <summary>
        /// Pis and Cofins each appear three times: as base, percentage and value; as Outros base
        /// and value; and as St base and value.
        /// </summary>
        public decimal? BasePis { get; set; }
        public double? PctPis { get; set; }

        public decimal? ValPis { get; set; }

        public decimal? BaseCofins { get; set; }

        public double? PctCofins { get; set; }

        public decimal? ValCofins { get; set; }
        public decimal? BasePisOutros { get; set; }
        public decimal? ValPisOutros { get; set; }

        public decimal? BaseCofinsOutros { get; set; }
        public decimal? ValCofinsOutros { get; set; }

        public decimal? ValBasePisSt { get; set; }
        public decimal? ValPisSubtributaria { get; set; }
        public decimal? ValBaseCofinsSt { get; set; }
        public decimal? ValCofinsSubstTributaria { get; set; }
        public decimal? ValTxsiscomex { get; set; }
        public decimal? ValPesoLiquido { get; set; }

    }
}
