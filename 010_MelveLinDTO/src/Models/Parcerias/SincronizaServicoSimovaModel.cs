/*
 * Service record for Simova sync. Time and group sequence travel as text, and the numeric group id
 * is excluded from JSON. It has no Filial or Local, since it does not extend
 * SincronizaSimovaModel.
 */
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Parcerias
{
    public class SincronizaServicoSimovaModel
    {
        public string Descricao { get; set; }
        public string CodigoServico { get; set; }
        public string TempoPadrao { get; set; }
        public string SeqGrupoServico { get; set; }
        public string Ativo { get; set; }
        [JsonIgnore]
        public int GrupoServico { get; set; }
        public string MaoDeObra { get; set; }
    }
}
