/*
 * Links a technician to a service order together with its status for synchronisation. The numeric
 * Mecanico value is excluded from the JSON.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Parcerias
{
    public class SincronizaTecnicoOrdemServicoSimovaModel : SincronizaSimovaModel
    {
        public string SeqOs { get; set; }
        public string SeqStatusOs { get; set; }
        public string SeqTecnico { get; set; }
        public string Ativo { get; set; }

        [JsonIgnore]
        public int Mecanico { get; set; }
    }
}
