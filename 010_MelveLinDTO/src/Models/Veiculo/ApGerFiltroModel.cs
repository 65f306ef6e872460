/*
 * Serializable filter for a vehicle proposal search, holding optional criteria such as client,
 * proposal number, vehicle, chassis, plate and an emission-date window. Each property carries a
 * Newtonsoft.Json attribute with DefaultValueHandling.Ignore, so a criterion left at its default
 * is omitted from the serialized JSON. Data-annotation attributes limit lengths, numeric ranges
 * and single-letter codes when the model is validated. All of the validation attributes on
 * nullable properties accept null, so a filter with nothing set still passes validation.
 */
using Newtonsoft.Json;
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace MelveLin.DTO.Models.Veiculo
{
    public class ApGerFiltroModel
    {
        /// <summary>
        /// RangeAttribute treats null as valid, so an absent client passes, while a value such as
        /// 100000000 fails.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("Cliente", DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Ignore)]
        [Range(0, 99999999, ErrorMessage = "O valor deve estar entre 1 e 99999999.")]
        public int? Cliente { get; set; }

        /// <summary>
        /// StringLength caps the name at 70 characters; with MinimumLength 0 an empty string is
        /// accepted too.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("Nome", DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Ignore)]
        [DefaultValue(null)]
        [StringLength(70, MinimumLength = 0)]
        public string? Nome { get; set; }

        [Newtonsoft.Json.JsonProperty("Proposta", DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Ignore)]
        [DefaultValue(null)]
        [Range(0, 9999999, ErrorMessage = "O valor deve estar entre 1 e 9999999.")]
        public int? Proposta { get; set; }

        [Newtonsoft.Json.JsonProperty("Revendas", DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Ignore)]
        [DefaultValue(null)]
        [StringLength(70, MinimumLength = 0)]
        public string? Revendas { get; set; }

        /// <summary>
        /// RegularExpressionAttribute must match the whole text, so only a single N, U or T passes;
        /// "NU" fails and null is accepted.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("NovoUsado", DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Ignore)]
        [DefaultValue("T")]
        [RegularExpression("[NUT]", ErrorMessage = "N -> Novo  U -> Usado T -> Todos")]
        public char? NovoUsado { get; set; }

        [Newtonsoft.Json.JsonProperty("Veiculo", DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Ignore)]
        [DefaultValue(null)]
        [StringLength(20, MinimumLength = 0)]
        public string? Veiculo { get; set; }

        [Newtonsoft.Json.JsonProperty("Chassi", DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Ignore)]
        [DefaultValue(null)]
        [StringLength(17, MinimumLength = 0)]
        public string? Chassi { get; set; }

        /// <summary>
        /// The start and end of the emission-date window are two independent values; nothing here
        /// checks that the start comes before the end.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("DtaEmissaoIni", DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Ignore)]
        [DefaultValue(null)]
        public DateTime? DtaEmissaoIni { get; set; }

        [Newtonsoft.Json.JsonProperty("DtaEmissaoFin", DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Ignore)]
        [DefaultValue(null)]
        public DateTime? DtaEmissaoFin { get; set; }

        /// <summary>
        /// A plate longer than 7 characters fails validation.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("Placa", DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Ignore)]
        [DefaultValue(null)]
        [StringLength(7, MinimumLength = 0)]
        public string? Placa { get; set; }

        /// <summary>
        /// Accepts a single N or O, or null when no choice is made.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("ConsiderarRevenda", DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Ignore)]
        [DefaultValue(null)]
        [RegularExpression("[NO]", ErrorMessage = "N -> Nota Fiscal  O -> Origem Venda")]
        public char? ConsiderarRevenda { get; set; }

        /// <summary>
        /// A single code string of up to 20 characters; AprovacaoGerencialFiltroModel holds the
        /// same criterion as a list.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("SituacaoProposta", DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Ignore)]
        [DefaultValue(null)]
        [StringLength(20, MinimumLength = 0)]
        public string SituacaoProposta { get; set; }

        [Newtonsoft.Json.JsonProperty("TipoVenda", DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Ignore)]
        [DefaultValue(null)]
        [StringLength(20, MinimumLength = 0)]
        public string TipoVenda { get; set; }

        /// <summary>
        /// Non-nullable, so it is always false or true and can never be absent the way the nullable
        /// criteria can.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("SomentePropostasDaRevenda", DefaultValueHandling = Newtonsoft.Json.DefaultValueHandling.Ignore)]
        [DefaultValue(null)]
        public bool SomentePropostasDaRevenda { get; set; }
    }
}
