/*
 * Represents a service line on a service order for synchronisation. Only the order, service,
 * technician, standard time and active flag serialise, and SeqServicoErp repeats SeqServico.
 * NroLancamento, Servico, Tempo, SeqGrupoServico, Porcentagem and Mecanico are kept in memory next
 * to the payload.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Parcerias
{
    public class SincronizaServicoOrdemServicoSimovaModel : SincronizaSimovaModel
    {
        public string SeqOs { get; set; }
        public string SeqServico { get; set; }
        public string SeqServicoErp { get => SeqServico; }
        public string SeqFuncionario { get; set; }
        public string TempoPadrao { get; set; }
        public string Ativo { get; set; }

        [JsonIgnore]
        public string NroLancamento { get; set; }

        [JsonIgnore]
        public int Servico { get; set; }

        [JsonIgnore]
        public double Tempo { get; set; }

        [JsonIgnore]
        public string SeqGrupoServico { get; set; }

        [JsonIgnore]
        public double Porcentagem { get; set; }

        [JsonIgnore]
        public int? Mecanico { get; set; }
    }
}
