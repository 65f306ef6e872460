/*
 * Binds a claim reply carrying the claim number, repair order number, dealer claim number, link
 * and status, plus a list of business-validation rule entries.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace MelveLin.DTO.Responses.Fabrica.RENNOTIA
{
    public class RennotiaClaraClaimResponse
    {
        [JsonProperty("claimNumber")]
        public string NumeroSolicitacao { get; set; }

        [JsonProperty("repairOrderNumber")]
        public string NumeroOrdemReparo { get; set; }

        /// <summary>
        /// dealerClaimNumber binds to NroSg here as a string, while RennotiaSgArquivosClaraResponse
        /// holds NroSg as a long.
        /// </summary>
        [JsonProperty("dealerClaimNumber")]
        public string NroSg { get; set; }

        [JsonProperty("href")]
        public string Href { get; set; }

        [JsonProperty("claimStatus")]
        public string Status { get; set; }

        /// <summary>
        /// This list is null when businessValidation is absent; ValidacaoNegocioClaraModel binds
        /// the same ruleType and ruleDescription keys as BusinessValidation.
        /// </summary>
        [JsonProperty("businessValidation")]
        public List<ValidacaoNegocioClaraModel> ListaValidacaoNegocio { get; set; }
    }

    public class ValidacaoNegocioClaraModel
    {
        [JsonProperty("ruleType")]
        public string RegraTipo { get; set; }

        [JsonProperty("ruleDescription")]
        public string DescricaoRegra { get; set; }
    }

}
