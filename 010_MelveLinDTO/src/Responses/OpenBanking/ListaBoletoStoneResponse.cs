/*
 * Wraps one page of listed slips: Data holds Datum items from ListaBoletosStoneResponse.cs, and
 * Cursor holds the paging position, whose After and Before are object and may be null.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace MelveLin.DTO.Responses.OpenBanking
{
    public class ListaBoletoStoneResponse
    {
        [JsonProperty("cursor")]
        public Cursor Cursor { get; set; }

        [JsonProperty("data")]
        public List<Datum> Data { get; set; }
    }

    public class Cursor
    {
        [JsonProperty("after")]
        public object After { get; set; }

        [JsonProperty("before")]
        public object Before { get; set; }

        [JsonProperty("limit")]
        public int Limit { get; set; }
    }
}
