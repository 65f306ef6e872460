/*
 * Request for a vehicle cost printout: ImprimirCustoVeiculoRequest inherits InfoRevendaModel and
 * carries a CalculoCustoVeiculoResponseModel, vehicle details and three optional lists. The
 * calculation object groups sale values, payment-condition values, the VeiculoFormulaCusteioModel
 * lines, profit figures, an optional LogTeste list and an alert message. Each formula line extends
 * VeiVeiculoCusteioHistoricoModel, so it carries both the historic and present values and the flag
 * characters. System.Text.Json and DataAnnotations attributes control how lines are serialised and
 * which codes pass validation.
 */
using Beltaro.Automotivo.Relatorios.DTO.Model;
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;

namespace Beltaro.Automotivo.Relatorios.DTO.Requests
{
    public class ImprimirCustoVeiculoRequest : InfoRevendaModel
    {
        public CalculoCustoVeiculoResponseModel? InfoCalculo { get; set; }
        public InfoCustoVeiculoModel? DetalhesVeiculo { get; set; }
        public IList<OutrasDepesasModel>? ListaOutrasDespesas { get; set; }
        public IList<CondicoesPagamentoListaModel>? ListaCondicoesPagamento { get; set; }
        public IList<OpcionaisModel>? ListaOpcionais { get; set; }
    }

    public class OpcionaisModel
    {
        public string? OpcionalPub { get; set; }
        public string? DesOpcional { get; set; }   
    }

    public class CalculoCustoVeiculoResponseModel
    {
        public ValoresVendaModel? ValoresVenda { get; set; }
        /// <summary>
        /// Initialised to a fresh instance, so it is non-null after construction unless explicitly
        /// set to null. A System.Text.Json payload that omits it keeps this instance.
        /// </summary>
        public CondicoesPagamentoValoresModel CondicoesPagamentoValores { get; set; } = new CondicoesPagamentoValoresModel();
        /// <summary>
        /// Starts as an empty list rather than null, so code can iterate it without a null check
        /// unless it is set to null.
        /// </summary>
        public List<VeiculoFormulaCusteioModel> FormulaCusteioLista { get; set; } = new List<VeiculoFormulaCusteioModel>();
        public CustoVeiculoValoresLucroModel? CustoVeiculoValoresLucro { get; set; }
        public List<LogTeste>? ListaLogTeste { get; set; }
        public string? MensagemAlerta { get; set; }
    }

    /// <summary>
    /// Pairs historic and present decimal values with a Tipo string and two integer positions,
    /// Passagem and Linha.
    /// </summary>
    public class LogTeste
    {
        public decimal ValorHistorico { get; set; }
        public decimal ValorPresente { get; set; }
        public string Tipo { get; set; }
        public int Passagem { get; set; }
        public int Linha { get; set; }
    }

    /// <summary>
    /// Adds flag and setting fields to the base class, from which it inherits Formula,
    /// LinhaFormula, the two values, Percentual, ClienteFI and DtaCusto.
    /// </summary>
    public class VeiculoFormulaCusteioModel : VeiVeiculoCusteioHistoricoModel
    {
        /// <summary>
        /// Defaults to 'N', while the other non-nullable char flags default to the char value
        /// U+0000 when not assigned.
        /// </summary>
        public char Alterar { get; set; } = 'N';
        public int Sequencia { get; set; }
        public string? Descricao { get; set; }
        public char CustoTotal { get; set; }
        public char LucroBruto { get; set; }
        public char MargemContribuicao { get; set; }
        public char PrecoVista { get; set; }
        public decimal? ValorFixo { get; set; }
        public char Referencia { get; set; }
        public char? ConsiderarDeflacao { get; set; }

        /// <summary>
        /// JsonIgnore keeps this flag out of System.Text.Json output and input, so a deserialised
        /// line reads true until code changes it.
        /// </summary>
        [JsonIgnore]
        public bool Exibir { get; set; } = true;

        public string? Incidencia { get; set; }
        public char CustoContabil { get; set; }
        public char BaseFinanceira { get; set; }
        public char Comissao { get; set; }
        public int? Indice { get; set; }
        public char Status { get; set; }
        public char Tipo { get; set; }
        public int? DiasAdicionaisVenda { get; set; }
        public char? GerarTituloParaFi { get; set; }
        public char? TipoRetorno { get; set; }
    }

    /// <summary>
    /// Base line record: the historic and present decimals are non-nullable and read 0 if unset,
    /// while Percentual, ClienteFI and DtaCusto may be null.
    /// </summary>
    public class VeiVeiculoCusteioHistoricoModel
    {
        public string Formula { get; set; }
        public int LinhaFormula { get; set; }
        public decimal ValHistorico { get; set; }
        public decimal ValPresente { get; set; }
        public decimal? Percentual { get; set; }
        public int? ClienteFI { get; set; }
        public DateTime? DtaCusto { get; set; }
    }

    public class CondicoesPagamentoValoresModel
    {
        public decimal Reposicao { get; set; }
        public decimal Presente { get; set; }
        public decimal LucroPercPVH { get; set; }
        public decimal LucroPercPVP { get; set; }
        public int DiasEstoque { get; set; }
        public decimal? ValorMinimo { get; set; }
        public decimal? BaseICMSST { get; set; }
        public decimal PV { get; set; }
        public decimal? Tabela { get; set; }
    }

    public class CustoVeiculoValoresLucroModel
    {
        public decimal CustoPresente { get; set; }
        public decimal CustoHistorico { get; set; }
        public decimal PercHistorico { get; set; }
        public decimal LucroHistorico { get; set; }
        public decimal PercPresente { get; set; }
        public decimal LucroPresente { get; set; }
        public decimal PercLucroBrutoH { get; set; }
        public decimal LucroBrutoH { get; set; }
        public decimal PercLucroBrutoP { get; set; }
        public decimal LucroBrutoP { get; set; }
        public decimal PercMargemH { get; set; }
        public decimal MargemH { get; set; }
        public decimal PercMargemP { get; set; }
        public decimal MargemP { get; set; }
        public decimal PercHistoricoPV { get; set; }
        public decimal PercPresentePV { get; set; }
        public decimal PV { get; set; }
    }

    public class ValoresVendaModel
    {
        public decimal Basico { get; set; }
        public decimal? PrecoPublicoOri { get; set; }
        public decimal Total { get; set; }
        public decimal Seguro { get; set; }
        public decimal Opcionais { get; set; }
        public decimal Frete { get; set; }
        public decimal ValDesconto { get; set; }
        public decimal Acessorios { get; set; }
        public decimal? Bonus { get; set; }
        public decimal? SubTotal { get; set; }
        public decimal? IPI { get; set; }
        public decimal PerDesconto { get; set; }
        public decimal SubstituicaoTributaria { get; set; }
        public decimal? ICMSDesonerado { get; set; }
        public char ICMSDesoneradoDescontaNota { get; set; }
        public decimal? ImpostoRendaDesconto { get; set; }
        public decimal? PisSubstituicaoTributaria { get; set; }
        public decimal? CofinsSubstituicaoTributaria { get; set; }
        public decimal? ValCsll { get; set; }
        public decimal? LucroDesejado { get; set; }

        /// <summary>
        /// RegularExpressionAttribute converts the char to a one-character string and requires the
        /// whole string to match. So 'L', 'B' or 'M' pass, while 'X' or a lowercase 'l' fails with
        /// this message.
        /// </summary>
        [RegularExpression("[LBM]", ErrorMessage = "Valores possíveis: L -> Lucro / B -> Lucro Bruto / M -> Lucro Gerencial")]
        public char Rentabilidade { get; set; }

        /// <summary>
        /// Same check with two allowed codes: 'H' or 'P' pass, and any other character fails.
        /// </summary>
        [RegularExpression("[HP]", ErrorMessage = "Valores possíveis: H -> Histórico / P -> Presente")]
        public char Valorizacao { get; set; }
    }

    /// <summary>
    /// Groups the vehicle print info and the signature; both are nullable.
    /// </summary>
    public class InfoCustoVeiculoModel
    {
        public InfoVeiculoImpressaoModel? InfoVeiculo { get; set; }
        public AssinaturaVeiculoModel? Assinatura { get; set; }
    }
    /// <summary>
    /// One payment row: a number Nr, a date and an amount, all non-nullable, so unset ones read 0
    /// or DateTime.MinValue.
    /// </summary>
    public class CondicoesPagamentoListaModel
    {
        public int Nr { get; set; }
        public DateTime Data { get; set; }
        public decimal Valor { get; set; }
    }
}
