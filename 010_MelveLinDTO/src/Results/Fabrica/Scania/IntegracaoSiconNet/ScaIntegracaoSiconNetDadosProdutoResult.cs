/*
 * Maps vehicle product data from the SiconNet integration onto public fields that Json.NET fills
 * by their JsonProperty keys. The identity, year, weight and colour fields at the top, and the
 * engine fields at the bottom, use the same keys and types as the engine-data result. In between
 * sit chassis, series, axle, fuel, paint, vehicle-type and capacity fields. Most values stay
 * strings, and integer fields are left at 0 when their key is absent.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Results.Fabrica.Scania.IntegracaoSiconNet
{
    public class ScaIntegracaoSiconNetDadosProdutoResult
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
        [JsonProperty(PropertyName = "chassi")]
        public string Chassis;
        [JsonProperty(PropertyName = "vehicleSeries")]
        public string Serie;
        [JsonProperty(PropertyName = "grossVehicleWeight")]
        public string CapacidadeCarga;
        [JsonProperty(PropertyName = "rearAxleGearRatio")]
        public string RelacaoDiferencial;
        [JsonProperty(PropertyName = "axleDistance")]
        public string EntreEixos;
        [JsonProperty(PropertyName = "fuel")]
        public string Combustivel;
        [JsonProperty(PropertyName = "painting")]
        public string TipoPintura;
        [JsonProperty(PropertyName = "vehicleType")]
        public string TipoVeiculo;
        /// <summary>
        /// The key "productionStatus" maps to Condicao, while "vinCondition" maps to CondicaoVin
        /// just below.
        /// </summary>
        [JsonProperty(PropertyName = "productionStatus")]
        public string Condicao;
        [JsonProperty(PropertyName = "makeAndModelCode")]
        public string MarcaModelo;
        [JsonProperty(PropertyName = "vinCondition")]
        public string CondicaoVin;
        /// <summary>
        /// The colour code is an int while the external colour above is a string, so the two are
        /// not interchangeable.
        /// </summary>
        [JsonProperty(PropertyName = "colourCode")]
        public int CodigoCor;
        [JsonProperty(PropertyName = "species")]
        public string Especie;
        [JsonProperty(PropertyName = "passengersCapacity")]
        public int CapacidadeLotacao;
        /// <summary>
        /// The JSON key is spelled "descrTypev"; changing the attribute text would stop this field
        /// from binding.
        /// </summary>
        [JsonProperty(PropertyName = "descrTypev")]
        public string DescTipoVeiculo;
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
