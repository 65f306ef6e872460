/*
 * Maps engine data from the SiconNet integration onto public fields rather than properties;
 * Json.NET still fills them through their JsonProperty names. Integer fields such as the years,
 * weight, rpm and cylinders stay at 0 when their key is absent. Power and stroke volume arrive as
 * strings.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Results.Fabrica.Scania.IntegracaoSiconNet
{
    public class ScaIntegracaoSiconNetDadosMotorResult
    {
        [JsonProperty(PropertyName = "popId")]
        public int PopId;
        [JsonProperty(PropertyName = "assemblyYear")]
        public int AnoFabricacao;
        [JsonProperty(PropertyName = "modelYear")]
        public int AnoModelo;
        [JsonProperty(PropertyName = "productType")]
        public string TipoProduto;
        [JsonProperty(PropertyName = "model")]
        public string Modelo;
        [JsonProperty(PropertyName = "netWeight")]
        public int PesoLiquido;
        [JsonProperty(PropertyName = "externalColour")]
        public string CorExterna;
        /// <summary>
        /// The JSON key "number" lands here, separate from "engine", which goes to Motor.
        /// </summary>
        [JsonProperty(PropertyName = "number")]
        public int NumeroMotor;
        [JsonProperty(PropertyName = "engine")]
        public int Motor;
        [JsonProperty(PropertyName = "engineType")]
        public string TipoMotor;
        [JsonProperty(PropertyName = "rpm")]
        public int Rpm;
        [JsonProperty(PropertyName = "cylinder")]
        public int Cilindros;
        [JsonProperty(PropertyName = "power")]
        public string Potencia;
        [JsonProperty(PropertyName = "strokeVolume")]
        public string VolumeLitros;
        [JsonProperty(PropertyName = "traction")]
        public string Tracao;
    }
}
