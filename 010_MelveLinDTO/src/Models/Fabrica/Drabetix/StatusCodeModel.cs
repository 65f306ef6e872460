/*
 * Status block nested under "STATUS_CODE" in the header, so the code itself is read at
 * HEADER.STATUS_CODE.STATUS_CODE.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Fabrica.Drabetix
{
    public class StatusCodeModel
    {
        [JsonProperty("STATUS_CODE")]
        public int StatusCode { get; set; }

        /// <summary>
        /// QtdeTtl, QtdeOk and QtdeErros are independent ints; nothing here checks them against
        /// each other.
        /// </summary>
        [JsonProperty("QTDE_TTL")]
        public int QtdeTtl { get; set; }

        [JsonProperty("QTDE_OK")]
        public int QtdeOk { get; set; }

        [JsonProperty("QTDE_ERROS")]
        public int QtdeErros { get; set; }
    }
}
