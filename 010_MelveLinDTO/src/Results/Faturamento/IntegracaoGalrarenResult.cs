/*
 * Maps integration responses whose upper-case JSON keys are bound to differently named C#
 * properties through Newtonsoft JsonProperty. retornoGenericoResult nests a retornoGenerico under
 * SalvarDadosDocumentoInformacaoResult, which has no attribute and so uses its own name as the
 * key.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Results.Faturamento
{
    public class IntegracaoGalrarenResult
    {
        [JsonProperty(PropertyName ="NUMEROPROTOCOLO")]
        public string NrProtocolo { get; set; }

        [JsonProperty(PropertyName = "STATUSINTEGRACAO")]
        public string StatusIntegracao { get; set; }
        
        [JsonProperty(PropertyName = "MENSAGEMINTEGRACAO")]
        public string MsgmIntegracao { get; set; }

        /// <summary>
        /// Nullable, so a null DATAINTEGRACAO deserializes as null instead of failing the
        /// conversion to DateTime.
        /// </summary>
        [JsonProperty(PropertyName = "DATAINTEGRACAO")]
        public DateTime? DataIntegracao {get;set;}
    }

    public class retornoGenericoResult
    {
        public retornoGenerico SalvarDadosDocumentoInformacaoResult { get; set; }
    }

    public class retornoGenerico
    {
        [JsonProperty(PropertyName = "STATUSINTEGRACAO")]
        public string StatusIntegracao { get; set; }

        [JsonProperty(PropertyName = "MENSAGEMINTEGRACAO")]
        public string MsgmIntegracao { get; set; }
    }
}
