/*
 * Maps the JSON key vehicle_models onto ModelosVeiculos through Newtonsoft.Json; the list stays
 * null when that key is absent.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace MelveLin.DTO.Models.Veiculo
{
    public class ReturnVeiculoCredereModel
    {
        [JsonProperty("vehicle_models")]
        public List<ModelosVeiculos> ModelosVeiculos { get; set; }
    }
}
