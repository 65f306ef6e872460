/*
 * Vehicle data returned under "VEICULO": identifiers, plating date, model, version, years, and
 * engine and color codes with their descriptions, each read from its upper-case JSON key.
 */
using Newtonsoft.Json;
using System;

namespace MelveLin.DTO.Models.Fabrica.Drabetix
{
    public class VeiculoResultModel
    {
        [JsonProperty("CHASSI")]
        public string Chassi { get; set; }

        [JsonProperty("PLACA")]
        public string Placa { get; set; }

        /// <summary>
        /// A non-nullable DateTime, so a JSON null makes Newtonsoft throw, and a missing key leaves
        /// DateTime.MinValue.
        /// </summary>
        [JsonProperty("DT_EMPLAC")]
        public DateTime DtEmplac { get; set; }

        [JsonProperty("EIM")]
        public string Eim { get; set; }

        [JsonProperty("COD_SEMI_CLARO")]
        public string CodSemiClaro { get; set; }

        [JsonProperty("COD_MODELO")]
        public string CodModelo { get; set; }

        [JsonProperty("MODELO")]
        public string Modelo { get; set; }

        [JsonProperty("VERSAO")]
        public string Versao { get; set; }

        /// <summary>
        /// The years are int, so a missing key reads as 0 rather than null.
        /// </summary>
        [JsonProperty("ANO_PRODUCAO")]
        public int AnoProducao { get; set; }

        [JsonProperty("ANO_MODELO")]
        public int AnoModelo { get; set; }

        [JsonProperty("COD_MOTOR")]
        public string CodMotor { get; set; }

        [JsonProperty("DESC_MOTOR")]
        public string DescMotor { get; set; }

        [JsonProperty("COD_COR")]
        public string CodCor { get; set; }

        [JsonProperty("TP_COR")]
        public string TpCor { get; set; }

        [JsonProperty("COR")]
        public string Cor { get; set; }
    }
}
