/*
 * Query carrying an Id, a PerApur string, an NrInsc and a list of type and id pairs, as public
 * fields that Newtonsoft.Json maps like properties.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace MelveLin.DTO.Requests.Faturamento.EFDReinf.EvtSerie4000.Evt4099
{
    public class FatConsultaFechAberRequest
    {
        [JsonPropertyAttribute("ID")]
        public string Id;

        [JsonPropertyAttribute("PERAPUR")]
        public string PerApur;

        [JsonPropertyAttribute("TIPOEVENTOS")]
        public List<TipoEvento> TipoEventos;
        /// <summary>
        /// Nested type, referenced outside as FatConsultaFechAberRequest.TipoEvento; TpEvento maps
        /// to the key TIPOEVENTO.
        /// </summary>
        public class TipoEvento
        {
            [JsonPropertyAttribute("TIPOEVENTO")]
            public string TpEvento;

            [JsonPropertyAttribute("IDEVENTO")]
            public string IdEvento;
        }

        [JsonPropertyAttribute("NRINSC")]
        public string NrInsc;
    }
}
