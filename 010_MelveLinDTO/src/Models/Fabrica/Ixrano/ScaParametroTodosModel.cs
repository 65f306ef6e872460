/*
 * Carries one parameter record together with its Kafka parameter record in a single object.
 */
using MelveLin.DTO.Models.Fabrica.Scania;

namespace MelveLin.DTO.Models.Fabrica.Ixrano
{
    public class ScaParametroTodosModel
    {
        public ScaParametroModel Parametro { get; set; }
        public ScaParametroKafkaModel ParametroKafka { get; set; }
    }
}
