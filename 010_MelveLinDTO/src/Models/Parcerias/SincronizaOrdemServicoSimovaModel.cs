/*
 * Represents one service order in the synchronisation payload. The JSON includes the order code
 * (mirrored as IdOscapa), status, type, equipment, client, opening date, hour meter and an Ativo
 * flag that is always "1". Cliente, Chassi and SeqOs are kept only in memory.
 */
using System.ComponentModel.DataAnnotations.Schema;
using Newtonsoft.Json;

namespace MelveLin.DTO.Models.Parcerias
{
    public class SincronizaOrdemServicoSimovaModel : SincronizaSimovaModel
    {
        public string CodigoOS { get; set; }
        public string IdOscapa { get => CodigoOS; }
        public string Observacao { get; set; }
        public string DataAbertura { get; set; }
        public string SeqStatusOs { get; set; }
        public string SeqTipoOs { get; set; }
        public string SeqEquipamento { get; set; }
        public string SeqCliente { get; set; }
        public string Ativo { get => "1"; }

        [JsonIgnore]
        public int Cliente { get; set; }

        [JsonIgnore]
        public string Chassi { get; set; }

        [JsonIgnore]
        public string SeqOs { get; set; }

        public string Horimetro { get; set; }
    }

}
