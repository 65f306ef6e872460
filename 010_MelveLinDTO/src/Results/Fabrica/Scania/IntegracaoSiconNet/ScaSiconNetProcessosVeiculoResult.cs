/*
 * Holds one vehicle process number, read from the "processNumber" key.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Results.Fabrica.Scania.IntegracaoSiconNet
{
    public class ScaSiconNetProcessosVeiculoResult
    {
        [JsonProperty(PropertyName = "processNumber")]
        public int ProcessNumber;
    }
}
