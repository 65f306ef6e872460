/*
 * Vehicle details with string identifiers, int years that default to 0, and string lists for model
 * and engine. The external id is typed object, so whoever fills the record decides its runtime
 * type.
 */
using System.Collections.Generic;

namespace MelveLin.DTO.Responses.Tordavo
{
    public class FraVeiculoResponse
    {
        public string Placa { get; set; }
        public string Marca { get; set; }
        public string Chassi { get; set; }
        public string Cor { get; set; }
        public int AnoFabricacao { get; set; }
        public int AnoModelo { get; set; }
        public string ModeloDetran { get; set; }
        public List<string> Modelo { get; set; }
        public List<string> Motor { get; set; }
        public object IdTordavo { get; set; }
        public string Segmento { get; set; }
    }
}
