/*
 * Declares a file-sync request and a client query request that always starts with a payload
 * object; the payload's option flags are nullable bools so each can stay unset.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Requests.Geral
{
    public class ReshopSyncFileRequest
    {
        /// <summary>
        /// Newtonsoft.Json reads and writes this property under the key Type instead of Tipo.
        /// </summary>
        [JsonProperty("Type")]
        public int Tipo { get; set; }

        public string UrlFileBlob { get; set; }
    }

    public class ReshopConsultaClienteRequest
    {
        /// <summary>
        /// Building the payload here lets callers set its fields directly without a null check.
        /// </summary>
        public ReshopConsultaClienteRequest()
        {
            Payload = new ReshopConsultaClientePayload();
        }
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public ReshopConsultaClientePayload Payload { get; set; }
    }

    public class ReshopConsultaClientePayload
    {
        public string documentoFidelidade { get; set; }
        public string codigoLoja { get; set; }
        public string codigoVendedor { get; set; }
        public bool? consultaCompleta { get; set; }
        public string categoria { get; set; }
        public string numeroFidelidade { get; set; }
        public bool? validDocument { get; set; }
        public bool? considerarTransacoesPendestesSaldo { get; set; }
        public bool? retornaFinalidadesAceite { get; set; }
        public string categoriaVenda { get; set; }
    }
}
