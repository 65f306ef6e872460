/*
 * Groups the external-seller parts models: a query row, a summary row, an analytic line, filter
 * options with DataAnnotations rules, a save wrapper and a query carrying a seller code. The query
 * row uses upper-case column-style property names, while the summary and analytic rows use
 * camelCase, so no names match directly between the query row and the output rows.
 */
using MelveLin.Utils;
using System;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Gerencial.Pecas
{
    public class ConsultaPecasVendidasPorVendedorExternoModel
    {
        public int VENDEDOR { get; set; }
        public string NOME_VENDEDOR { get; set; }
        public DateTime DTA_ENTRADA_SAIDA { get; set; }
        /// <summary>
        /// NUMERO_NOTA_FISCAL is a long here and in the analytic line below, while the seller
        /// models in other files use int for the invoice number.
        /// </summary>
        public long NUMERO_NOTA_FISCAL { get; set; }
        public string NOME_CLIENTE { get; set; }
        public double VAL_FRETE_PF { get; set; }
        public double VALOR_VENDA { get; set; }
        public double VAL_FRETE { get; set; }
        public double CUSTO { get; set; }
        public double CUSTO_RENT { get; set; }
        public double VAL_ICMS { get; set; }
        public double VAL_PIS { get; set; }
        public double VAL_COFINS { get; set; }
        public int DEPARTAMENTO { get; set; }
        public double VAL_ICMS_RETIDO { get; set; }
        public double VAL_IPI { get; set; }
    }

    public class PecasVendedorExternoModel
    {
        /// <summary>
        /// A new instance starts labeled "Total" with vendedor 99999999 and zero amounts, so a row
        /// for a real seller must overwrite both the name and the code.
        /// </summary>
        public PecasVendedorExternoModel()
        {
            this.nomeVendedor = "Total";
            this.vendedor = 99999999;
            this.vendas = 0;
            this.valObjetivo = 0;
            this.difVal = 0;
            this.vendaMesAnterior = 0;
            this.custo = 0;
            this.impostos = 0;
            this.frete = 0;
            this.rentabilidade = 0;
            this.rentabilidadePer = 0;
            this.lucObjetivo = 0;
        }

        public string nomeVendedor { get; set; }
        public int vendedor { get; set; }
        public double vendas { get; set; }
        public double valObjetivo { get; set; }
        public double difVal { get; set; }
        public double vendaMesAnterior { get; set; }
        public double custo { get; set; }
        public double impostos { get; set; }
        public double frete { get; set; }
        public double rentabilidade { get; set; }
        public double rentabilidadePer { get; set; }
        public double lucObjetivo { get; set; }
    }

    public class PecasVendedorExternoAnaliticoModel
    {
        /// <summary>
        /// With no constructor, nomeCliente starts as null and dataEntradaSaida as
        /// DateTime.MinValue until they are set.
        /// </summary>
        public string nomeCliente { get; set; }
        public long numeroNotaFiscal { get; set; }
        public DateTime dataEntradaSaida { get; set; }
        public double valorVenda { get; set; }
        public double custo { get; set; }
        public double rentabilidade { get; set; }
        public double rentabilidadePer { get; set; }
        public double valorFrete { get; set; }
        public double valorFretePF { get; set; }
        public double valorPIS { get; set; }
        public double valorCofins { get; set; }
        public double valorICMS { get; set; }
    }

    public class FiltrosPecasVendedorExterno
    {
        /// <summary>
        /// [Required] on a string fails for null, empty or whitespace-only values, so departamentos
        /// must carry text.
        /// </summary>
        [Required]
        public string departamentos { get; set; }
        /// <summary>
        /// On int and bool properties [Required] is always met, because those types cannot be null,
        /// so an omitted value arrives as 0 or false.
        /// </summary>
        [Required]
        public int opcoesDeCusto { get; set; }
        [Required]
        public int considerarRevenda { get; set; }
        [Required]
        public bool considerarApenasCliEmpRev { get; set; }
        [Required]
        public bool considerarVendExternoNota { get; set; }
        [Required]
        public bool considerarFretePorContaDestinatario { get; set; }
        [Required]
        public bool ignorarVendasInternas { get; set; }
        [Required]
        public bool considerarIcmsImpostos { get; set; }
        [Required]
        public bool considerarIpiIcmsStValorVenda { get; set; }
        /// <summary>
        /// considerarValorIpiImpostos and considerarCustoFinanceiroRentabilidade have no [Required]
        /// tag, and both default to false when not supplied.
        /// </summary>
        public bool considerarValorIpiImpostos { get; set; }
        public bool considerarCustoFinanceiroRentabilidade { get; set; }
        [Required]
        public int opcoesImpressao { get; set; }
    }

    public class GravaFiltrosVendedorExterno : GerencialFiltroPadraoModel
    {
        /// <summary>
        /// [Required] here fails only when pecasVendedorExterno is null.
        /// </summary>
        [Required]
        public FiltrosPecasVendedorExterno pecasVendedorExterno { get; set; }
    }

    /// <summary>
    /// Adds codigoVendedor to the fields of GerencialConsultaModel.
    /// </summary>
    public class ConsultaGerencialPecasAnaliticoModel : GerencialConsultaModel
    {
        public int codigoVendedor { get; set; }
    }

}
