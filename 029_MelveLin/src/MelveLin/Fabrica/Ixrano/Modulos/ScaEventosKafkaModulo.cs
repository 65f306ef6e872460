/*
 * Reads the SCA_EVENTOS_KAFKA table. One method looks up the id of a single event by its
 * EVENTO_KAFKA value, and another returns every row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using MelveLin.Infra.Interfaces;
using MelveLin.Geral;
using MelveLin.ExceptionManager;
using MelveLin.Utils;
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.Fabrica.Scania;
namespace MelveLin.Fabrica.Ixrano.Modulos
{
	public class ScaEventosKafkaModulo : BaseModulo
	{
		public ScaEventosKafkaModulo() : this(null) { }
		public ScaEventosKafkaModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

		/// <summary>
		/// Returns the ID_EVENTO for the given event name, or -1 when nothing is found.
		/// </summary>
		public int VerificaEventoKafka(string eventoKafka, IDbTransaction transaction = null)
		{
			string query = @"SELECT ID_EVENTO
                           FROM SCA_EVENTOS_KAFKA
                          WHERE EVENTO_KAFKA = :eventoKafka";

            // The scalar is read as int?, so a null result becomes -1 instead of 0.
            return DbContext.ObterScalar<int?>(query, new { eventoKafka }, transaction) ?? -1;
		}

		/// <summary>
		/// Obter lista de Scaeventoskafkamodel
		/// </summary>
		/// <returns>Lista de scaeventoskafkamodel</returns>
        /// <exception cref="Exception" > Ocorreu um erro inesperado</exception>
		public List<ScaEventosKafkaModel> ObterListaScaEventosKafka(IDbTransaction transaction = null)
		{
			// Returns all events, active and inactive, because there is no WHERE clause and no
			// ordering.
			string query = @"SELECT ID_EVENTO IdEvento,
                               EVENTO_KAFKA EventoKafka,
                               ORD_PROC OrdProc,
                               DTA_CADASTRO DtaCadastro,
                               ATIVO Ativo,
                               DTA_INATIVACAO DtaInativacao
                          FROM SCA_EVENTOS_KAFKA";

			return DbContext.ObterLista<ScaEventosKafkaModel>(query, new {}, transaction);
		}
	}
}
