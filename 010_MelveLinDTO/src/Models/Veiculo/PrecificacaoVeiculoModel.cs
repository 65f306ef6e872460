/*
 * Request and response shapes for vehicle pricing: a color lookup, a check request whose ranges
 * the validation attributes enforce, a full request that adds tax codes, a result with three flags
 * and a price, and a holder for cost and tax figures.
 */
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo
{
    public class ObterCoresVeiculosModel
    {
        [Required]
        public int Empresa { get; set; }
        /// <summary>
        /// Required on a string rejects null and, by default, empty or whitespace text.
        /// </summary>
        [Required]
        public string Cor { get; set; }
    }
    public class VerificaPrecificacaoVeiculoModel
    {
        [Required]
        [Range(1, 999999)]
        public int Empresa { get; set; }

        [Required]
        [Range(1, 99)]
        public int Revenda { get; set; }

        [Required]
        [Range(1, 99999999)]
        public int Cliente { get; set; }

        /// <summary>
        /// StringLength lets null pass, so Veiculo and Transacao are optional but limited to 20 and
        /// 3 characters when given.
        /// </summary>
        [StringLength(20)]
        public string? Veiculo { get; set; }

        [StringLength(3)]
        public string? Transacao { get; set; }
    }

    public class PrecificacaoVeiculoModel : VerificaPrecificacaoVeiculoModel
    {
        [Range(0, 99999)]
        public int CodigoTributacao { get; set; }

        /// <summary>
        /// Unlike the tax code, which allows 0, the fiscal code starts at 1, so its default of 0
        /// fails validation.
        /// </summary>
        [Range(1, 9999)]
        public int CodigoFiscal { get; set; }
    }

    public class PrecificacaoRetornoModel
    {
        public bool ClienteEmpresaGrupo { get; set; }
        public bool ValorizacaoTransacaoPrecificacao { get; set; }
        public bool CalcularPrecificacao { get; set; }
        public decimal ValorPrecificacao { get; set; }
    }

    /// <summary>
    /// Only stores values; none of the formulas in the member summaries is computed in this class.
    /// </summary>
    public class CustoVeiculoModel
    {
        /// <summary>
        /// Custo Unitário
        /// </summary>
        public decimal CustoContabil { get; set; }

        /// <summary>
        /// ICMS_OUTROS (Nota de Entrada)
        /// </summary>
        public decimal IcmsOutrosNotaEntrada { get; set; }

        /// <summary>
        /// ICMS_ST (Nota de Entrada)
        /// </summary>
        public decimal IcmsStNotaEntrada { get; set; }

        /// <summary>
        /// Base Pis=VALOR_VENDA_VEICULO
        /// </summary>
        public decimal ValorBasePis { get; set; }

        /// <summary>
        /// Valor Pis=VALOR_VENDA_VEICULO*PIS
        /// </summary>
        public decimal ValorPis { get; set; }

        /// <summary>
        /// Base Cofins=VALOR_VENDA_VEICULO
        /// </summary>
        public decimal ValorBaseCofins { get; set; }

        /// <summary>
        /// Valor Cofins=VALOR_VENDA_VEICULO*C0FINS
        /// </summary>
        public decimal ValorCofins { get; set; }
    }
}
