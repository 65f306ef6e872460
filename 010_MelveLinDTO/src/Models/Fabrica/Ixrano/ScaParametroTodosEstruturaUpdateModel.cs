/*
 * Groups a parameter update: the record's new values, the key it had before the change, and its
 * Kafka parameter record.
 */
using MelveLin.DTO.Models.Fabrica.Scania;

namespace MelveLin.DTO.Models.Fabrica.Ixrano
{
    public class ScaParametroTodosEstruturaUpdateModel
    {
        public ScaParametroModel NovosDadosRegistro { get; set; }
        public ScaParametroBaseModel IdentificadorRegistro { get; set; }
        public ScaParametroKafkaModel KafkaRegistro { get; set; }
    }
}
