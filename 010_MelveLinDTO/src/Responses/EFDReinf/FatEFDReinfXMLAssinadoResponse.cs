/*
 * Wraps signed XML text in a get-only property that the constructor sets once; it is serialized
 * under the XMLASSINADO key.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Responses.EFDReinf
{
    public class FatEFDReinfXMLAssinadoResponse
    {
        [JsonProperty("XMLASSINADO")]
        public string XmlAssinado { get; }

        public FatEFDReinfXMLAssinadoResponse(string xmlAssinado)
        {
            XmlAssinado = xmlAssinado;
        }
    }
}
