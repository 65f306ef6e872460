/*
 * Item pending stock entry: chassi, registration timestamp, finished flag and entry text.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Veiculo
{
    public class VeiculosPendentesEntradaEstoqueModel
    {
        [JsonProperty(PropertyName = "chassi")]
        public string? Chassi { get; set; }

        /// <summary>
        /// These fields are non-nullable, so a missing dataHoraCadastro reads as DateTime.MinValue
        /// and a missing veiculoAcabado reads as false.
        /// </summary>
        [JsonProperty(PropertyName = "dataHoraCadastro")]
        public DateTime DataHoraCadastro { get; set; }

        [JsonProperty(PropertyName = "veiculoAcabado")]
        public bool VeiculoAcabado { get; set; }

        [JsonProperty(PropertyName = "entradaVeiculo")]
        public string? EntradaVeiculo { get; set; }
    }
}
