/*
 * JSON model with a success flag and message, then employment data: a Cbo code, function
 * description, admission date, PIS and estimated income. All fields ignore nulls, and Success
 * stays null rather than false when missing.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace MelveLin.DTO.Models.Financeiro.Integracao.Deps
{
    public class VinculoEmpresa
    {
        [JsonProperty(PropertyName = "success", NullValueHandling = NullValueHandling.Ignore)]
        public bool? Success { get; set; }

        [JsonProperty(PropertyName = "message", NullValueHandling = NullValueHandling.Ignore)]
        public string Message { get; set; }

        [JsonProperty(PropertyName = "cbo", NullValueHandling = NullValueHandling.Ignore)]
        public string Cbo { get; set; }

        [JsonProperty(PropertyName = "descricaoFuncao", NullValueHandling = NullValueHandling.Ignore)]
        public string DescricaoFuncao { get; set; }

        /// <summary>
        /// DataAdmissao and RendaEstimada are strings, so the date and amount come through as raw
        /// text and need parsing before any date or numeric use.
        /// </summary>
        [JsonProperty(PropertyName = "dataAdmissao", NullValueHandling = NullValueHandling.Ignore)]
        public string DataAdmissao { get; set; }

        [JsonProperty(PropertyName = "pis", NullValueHandling = NullValueHandling.Ignore)]
        public string Pis { get; set; }

        [JsonProperty(PropertyName = "rendaEstimada", NullValueHandling = NullValueHandling.Ignore)]
        public string RendaEstimada { get; set; }

    }
}
