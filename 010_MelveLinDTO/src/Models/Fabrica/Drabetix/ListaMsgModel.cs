/*
 * Wraps the "MSG" array, so messages arrive as {"MSG": [ ... ]} rather than as a bare list.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Fabrica.Drabetix
{
    public class ListaMsgModel
    {
        [JsonProperty("MSG")]
        public List<MsgModel> Msg { get; set; }
    }
}
