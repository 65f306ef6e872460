/*
 * Wraps one list of Ck7001 entries serialized under the key "ck7001".
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Fabrica.VW
{
    public class NotaFiscalPecaServicoOficina
    {
        [JsonProperty("ck7001")]
        public List<Ck7001> ListaCk7001 { get; set; }
    }
}
