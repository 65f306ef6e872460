/*
 * Query filter mapped to upper-case JSON keys: a company list, start and end dates as raw strings,
 * and an identifier, without the Transacao and Modelo lists of the Evt4020 query.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace MelveLin.DTO.Requests.Faturamento.EFDReinf.EvtSerie4000.Evt4040
{
    public class FatConsultaBenefNaoIdentificadoRequest
    {
        [JsonProperty("EMPRESAS")]
        public List<Empresa> Empresas { get; set; }

        [JsonProperty("DATAINICIAL")]
        public string DataInicial { get; set; }

        [JsonProperty("DATAFINAL")]
        public string DataFinal { get; set; }

        [JsonProperty("ID")]
        public string Id { get; set; }
    }
}
