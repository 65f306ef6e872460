/*
 * Defines the pieces of a costing formula request. VeiConsultaCustoRequestBasicoModel identifies
 * the vehicle and the pricing options. ParamAbaSimulacaoResponseModel carries the simulation tab
 * state, and ValoresVendaModel breaks a sale down into its amounts and taxes.
 * VeiFormulaCusteioRequestModel joins the first two with a formula code, a present value and a
 * total. CalculoCustoVeiculoRequestModel reuses the same two types, together with
 * ValoresVendaModel.
 */
using MelveLin.DTO.Models.Geral;
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;

namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiConsultaCustoRequestBasicoModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int EmpresaVeiculo { get; set; }
        public int RevendaOrigem { get; set; }
        public string Veiculo { get; set; }
        public int Usuario { get; set; }
        /// <summary>
        /// As a non-nullable char, this reads '\0' when it is not set.
        /// </summary>
        public char SitLocalizacao { get; set; }
        public bool UsaPrecoPacote { get; set; }
        public bool UsaPrecoEdicao { get; set; }
    }

    public class ParamAbaSimulacaoResponseModel
    {
        public string ParVeiculo { get; set; }
        public int? ParProposta { get; set; }
        public int? ParNegociacao { get; set; }
        public int IndicePagamento { get; set; }
        public decimal? ControleOriginal { get; set; }
        public decimal? ValorSugerido { get; set; }
        /// <summary>
        /// The nested object starts non-null, so an omitted property keeps an empty instance. An
        /// explicit null from a caller or deserializer still replaces it.
        /// </summary>
        public ComponetesAbaSimulacao ComponetesAbaSimulacao { get; set; }= new ComponetesAbaSimulacao();
    }

    /// <summary>
    /// Money values are decimal. The non-nullable ones read 0 when unset, while the nullable ones
    /// can tell "not given" apart from zero.
    /// </summary>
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
        /// <summary>
        /// This char is non-nullable and has no validation attribute, so an unset value is '\0'.
        /// </summary>
        public char ICMSDesoneradoDescontaNota { get; set; }
        public decimal? ImpostoRendaDesconto { get; set; }
        public decimal? PisSubstituicaoTributaria { get; set; }
        public decimal? CofinsSubstituicaoTributaria { get; set; }
        public decimal? ValCsll { get; set; }
        public decimal? LucroDesejado { get; set; }
        /// <summary>
        /// Only L, B or M passes. A default-constructed model holds '\0', which is a non-empty
        /// string that fails the pattern, so it must be set before validation.
        /// </summary>
        [RegularExpression("[LBM]", ErrorMessage = "Valores possíveis: L -> Lucro / B -> Lucro Bruto / M -> Lucro Gerencial")]
        public char Rentabilidade { get; set; }
        [RegularExpression("[HP]", ErrorMessage = "Valores possíveis: H -> Histórico / P -> Presente")]
        public char Valorizacao { get; set; }
    }


    /// <summary>
    /// The formula travels with the same basic request and simulation parameters as a full
    /// calculation request, plus two decimal amounts.
    /// </summary>
    public class VeiFormulaCusteioRequestModel
    {
        public VeiConsultaCustoRequestBasicoModel RequestBasico { get; set; }
        public ParamAbaSimulacaoResponseModel ParamAbaSimulacao { get; set; }
        public string Formula { get; set; }
        public decimal ValorPresente { get; set; }
        public decimal Total { get; set; }
    }
}
