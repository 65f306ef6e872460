/*
 * Thin service that forwards Kafka event queries to ScaEventosKafkaModulo, built over the database
 * context held by BaseModulo.
 */
using MelveLin.Fabrica.Ixrano.Modulos;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.Fabrica.Scania.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.Application.Fabrica.Scania.Services
{
    public class ScaEventosKafkaService : BaseModulo
    {
        private readonly ScaEventosKafkaModulo moduloBd;
        /// <summary>
        /// The parameterless constructor chains with a null context. The module is built from the
        /// base's DbContext property, not from the argument directly.
        /// </summary>
        public ScaEventosKafkaService() : this(null) { }

        public ScaEventosKafkaService(IMelveLinDbContext dbContext) : base(dbContext)
        {
            moduloBd = new ScaEventosKafkaModulo(DbContext);
        }
        public int VerificaEventosKafka(string eventoKafka, IDbTransaction transaction = null)
        {
            return moduloBd.VerificaEventoKafka(eventoKafka, transaction);
        }

        public List<ScaEventosKafkaModel> ObterListaScaEventosKafka(IDbTransaction transaction = null)
        {
            return moduloBd.ObterListaScaEventosKafka(transaction);
        }
    }
}
