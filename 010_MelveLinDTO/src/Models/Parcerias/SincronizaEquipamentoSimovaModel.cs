/*
 * Carries one equipment record for synchronisation. CodigoEquipamento repeats ChassiEquipamento
 * and Ativo is always "1". Modelo, Cliente and Empresa stay in memory because [JsonIgnore] keeps
 * them out of the JSON.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Parcerias
{
    public class SincronizaEquipamentoSimovaModel
    {
        public string ChassiEquipamento { get; set; }
        public string CodigoEquipamento { get => ChassiEquipamento; }
        public string Descricao { get; set; }
        public string SeqCliente { get; set; }
        public string SeqModeloEquipamento { get; set; }
        public string Ativo { get => "1"; }

        [JsonIgnore]
        public string Modelo { get; set; }
        [JsonIgnore]
        public int Cliente { get; set; }
        [JsonIgnore]
        public int Empresa { get; set; }
    }

}
