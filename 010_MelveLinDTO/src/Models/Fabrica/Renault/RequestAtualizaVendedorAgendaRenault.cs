/*
 * Request body with id, status, first and last name, CPF and BIR id. Newtonsoft writes each value
 * under the exact key in its attribute, and those keys mix snake_case, capitalized and lower-case
 * names, so they must stay as written.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Fabrica.Renault
{
    public class RequestAtualizaVendedorAgendaRenault
    {
        [JsonProperty(PropertyName = "id_Consultor_Tecnico")]
        public string IdConsultorTecnico { get; set; }
        [JsonProperty(PropertyName = "Status")]
        public string Status { get; set; }
        [JsonProperty(PropertyName = "Nome")]
        public string Nome { get; set; }
        [JsonProperty(PropertyName = "Sobrenome")]
        public string Sobrenome { get; set; }
        [JsonProperty(PropertyName = "cpf")]
        public string CPF { get; set; }
        [JsonProperty(PropertyName = "bir_id")]
        public string BirID { get; set; }
    }
}
