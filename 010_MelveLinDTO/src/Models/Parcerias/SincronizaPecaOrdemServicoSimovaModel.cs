/*
 * Represents a part on a service order for synchronisation. QtdUtilizada always returns
 * QtdRequisitada, so both serialise with the same text. Item is excluded from the JSON.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Parcerias
{
    public class SincronizaPecaOrdemServicoSimovaModel : SincronizaSimovaModel
    {
        public string SeqOs { get; set; }
        public string SeqPeca { get; set; }
        public string QtdRequisitada { get; set; }
        public string QtdUtilizada { get => QtdRequisitada; }
        public string Ativo { get; set; }

        [JsonIgnore]
        public int Item { get; set; }

    }
}
