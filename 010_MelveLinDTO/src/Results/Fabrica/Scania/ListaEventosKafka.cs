/*
 * Wraps a list of Kafka event models so they travel as one result object.
 */
using MelveLin.DTO.Models.Fabrica.Scania;
using System.Collections.Generic;

namespace MelveLin.DTO.Results.Fabrica.Scania
{
    public class ListaEventosKafka
    {
        public List<ScaEventosKafkaModel> Eventos { get; set; }
    }
}
