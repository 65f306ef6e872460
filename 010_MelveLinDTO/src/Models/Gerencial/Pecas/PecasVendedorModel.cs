/*
 * Holds the parts-by-seller models: an analytic line and a summary row with double amounts, a
 * filter built on a base set of cost, freight and tax options, and a save wrapper. The properties
 * carry no attributes, so any name-based binding uses the names exactly as written.
 */
using System;

namespace MelveLin.DTO.Models.Gerencial.Pecas
{
    public class PecasVendasPorVendedorAnaliticoModel
    {
        public int empresa { get; set; }
        public int revenda { get; set; }
        public int vendedor { get; set; }
        public string? nomeVendedor { get; set; }
        /// <summary>
        /// The field is named nomeVendedorOrder here but NomeVendedorOrd in
        /// PecasVendasVendedorAnaliticoModel, so the two do not map by name.
        /// </summary>
        public string? nomeVendedorOrder { get; set; }
        public DateTime dtaEntradaSaida { get; set; }
        public int numeroNotaFiscal { get; set; }
        public string? nomeCliente { get; set; }
        public double valorVenda { get; set; }
        public double valorDeveria { get; set; }
        public double precoPublico { get; set; }
        public double valFrete { get; set; }
        public double custo { get; set; }
        public double valFretePf { get; set; }
        public double despesasForm { get; set; }
        public double valIcms { get; set; }
        public double valPis { get; set; }
        public double valCofins { get; set; }
        public double custoFin { get; set; }
        /// <summary>
        /// The property is spelled retabilidade, so name-based mapping from a Rentabilidade source
        /// will not reach it.
        /// </summary>
        public double retabilidade { get; set; }
        public double rentab { get; set; }
        public double pctRentabilidade { get; set; }
        public double rentabilidadePercentual { get; set; }
    }

    public class PecasVendedorModel
    {
        public int vendedor { get; set; }
        public string? nomeVendedor { get; set; }
        public double vendas { get; set; }
        public double custo { get; set; }
        public double imposto { get; set; }
        public double frete { get; set; }
        public double fretePF { get; set; }
        public double fretes { get; set; }
        public double rentabilidade { get; set; }
        public double rentabilidadePer { get; set; }
        public double rentab { get; set; }
        public double rentabPer { get; set; }
        public double valObjetivo { get; set; }
        public double qtdObjetivo { get; set; }
        public double lucObjetivo { get; set; }
        public double difQtd { get; set; }
        public double difVal { get; set; }
        public double vendasMesAnterior { get; set; }
        public double valorDeveria { get; set; }
        public double precoPublico { get; set; }
        public double custoFin { get; set; }
    }

    /// <summary>
    /// Inherits every option of FiltrosBasePecasVendedor and adds Departamentos,
    /// TransacoesDevolucaoVenda, ConsiderarCustoFinanceiroRentabilidade and OpcoesImpressao. With
    /// no constructor, its strings start as null, unlike the empty-string defaults of
    /// FiltrosPecasGrupo.
    /// </summary>
    public class FiltrosPecasVendedor : FiltrosBasePecasVendedor
    {
        public string Departamentos { get; set; }
        public string TransacoesDevolucaoVenda { get; set; }
        public bool ConsiderarCustoFinanceiroRentabilidade { get; set; }
        public int OpcoesImpressao { get; set; }
    }

    /// <summary>
    /// Most of these options also appear in FiltrosPecasGrupo in camelCase, but
    /// considerarIPI_ICMS_ST_ValorVenda there differs from ConsiderarIpiIcmsStValorVenda here by
    /// more than case.
    /// </summary>
    public class FiltrosBasePecasVendedor
    {
        public int OpcoesDeCusto { get; set; }
        public int ConsiderarRevenda { get; set; }
        public bool NaoSubtrairValorFranquiaDosItens { get; set; }
        public bool ConsiderarFretePorContaDestinatario { get; set; }
        public bool ConsiderarFretePorContaEmitente { get; set; }
        public bool IgnorarVendasInternas { get; set; }
        public bool ConsiderarICMSImpostos { get; set; }
        public bool ConsiderarIpiIcmsStValorVenda { get; set; }
        public bool ConsiderarValorIpiImpostos { get; set; }
    }

    /// <summary>
    /// The property is FiltroPecasVendedor in PascalCase, while the other save wrappers use
    /// camelCase names such as pecasGrupo.
    /// </summary>
    public class GravaFiltrosVendedor : GerencialFiltroPadraoModel
    {
        public FiltrosPecasVendedor FiltroPecasVendedor { get; set; }
    }
}
