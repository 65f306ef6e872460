/*
 * Kafka event entry: id, name, active flag, processing order and timestamps.
 */
namespace MelveLin.DTO.Models.Fabrica.Scania
{
    public class ScaEventosKafkaModel
    {
        public string Ativo { get; set; }
        public DateTime DtaCadastro { get; set; }
        /// <summary>
        /// Non-nullable, so when unset it holds DateTime.MinValue.
        /// </summary>
        public DateTime DtaInativacao { get; set; }
        public string EventoKafka { get; set; }
        public int IdEvento { get; set; }
        public string OrdProc { get; set; }
    }
}
