/*
 * Describes an equipment model for synchronisation. Familia is used only in memory, because
 * [JsonIgnore] leaves it out of the serialised payload.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Parcerias
{
    public class SincronizaModeloEquipamentoSimovaModel
    {
        public string Descricao { get; set; }
        public string CodigoModeloEquipamento { get; set; }
        public string SeqTipoEquipamento { get; set; }
        [JsonIgnore]
        public int Familia { get; set; }
        public string Ativo { get; set; }
    }

}
