/*
 * Gives the same style of CRUD access to PEC_LINXIO_FEEDBACK, plus an asynchronous purge of rows
 * older than a cutoff. SELECT aliases map the columns onto PecLinxioFeedbackModel, and the :Name
 * placeholders take their values from the object passed with each query. Unlike the
 * PEC_INTEGRACOES_ML insert, no id is generated here, so the caller must fill Id before inserting.
 * The single-row methods accept an optional transaction, while the purge always runs without one.
 */
using MelveLin.DTO.Models.PecBeltaroIOFeedback;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;


namespace MelveLin.Data.Modulos.Ecommerce
{
	public class PecLinxioFeedbackModulo: BaseModulo
	{

		#region Construtor
		public PecLinxioFeedbackModulo() : this(null) { }
		
		public PecLinxioFeedbackModulo(IMelveLinDbContext dbContext): base(dbContext) { }
		#endregion

		#region Metodos
		/// <summary>
		/// Returns all feedback rows, unfiltered and unordered, which can be large because the
		/// table is only trimmed by the date purge below.
		/// </summary>
		public List<PecLinxioFeedbackModel> ObterListaPecLinxioFeedback(IDbTransaction transaction = null)
		{
			var query = @"SELECT 
						ID Id,
						EMPRESA Empresa,
						REVENDA Revenda,
						TIPO Tipo,
						ORIGEM Origem,
						ADIC_INFO_STACK AdicInfoStack,
						CODE Code,
						DES_CODE DesCode,
						MSG_REFERENCIA MsgReferencia,
						ENTITY_ID EntityId,
						TOPIC_ID TopicId,
						MESSAGE Message,
						CREATED_AT CreatedAt,
						APPLICATION_ID ApplicationId,
						PROCESSED_DATE ProcessedDate,
						TECNICAL_MESSAGE TecnicalMessage,
						FEEDBACK_CODE FeedbackCode
					FROM PEC_LINXIO_FEEDBACK";

			return DbContext.ObterLista<PecLinxioFeedbackModel>(query, new { }, transaction);
			
		}

		public PecLinxioFeedbackModel ObterRegistroPecLinxioFeedback(PecLinxioFeedbackBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			var query = @"SELECT 
						ID Id,
						EMPRESA Empresa,
						REVENDA Revenda,
						TIPO Tipo,
						ORIGEM Origem,
						ADIC_INFO_STACK AdicInfoStack,
						CODE Code,
						DES_CODE DesCode,
						MSG_REFERENCIA MsgReferencia,
						ENTITY_ID EntityId,
						TOPIC_ID TopicId,
						MESSAGE Message,
						CREATED_AT CreatedAt,
						APPLICATION_ID ApplicationId,
						PROCESSED_DATE ProcessedDate,
						TECNICAL_MESSAGE TecnicalMessage,
						FEEDBACK_CODE FeedbackCode
					FROM PEC_LINXIO_FEEDBACK 
					WHERE 
						ID = :Id";
			// Only the Id property of the identifier is used by the WHERE clause.
			return DbContext.Obter<PecLinxioFeedbackModel>(query, identificadorRegistro, transaction);
		}

		public string CriaRegistroPecLinxioFeedback(PecLinxioFeedbackModel registro, IDbTransaction transaction = null)
		{
			var query = @"INSERT INTO PEC_LINXIO_FEEDBACK (
					ID,
					EMPRESA,
					REVENDA,
					TIPO,
					ORIGEM,
					ADIC_INFO_STACK,
					CODE,
					DES_CODE,
					MSG_REFERENCIA,
					ENTITY_ID,
					TOPIC_ID,
					MESSAGE,
					CREATED_AT,
					APPLICATION_ID,
					PROCESSED_DATE,
					TECNICAL_MESSAGE,
					FEEDBACK_CODE)
					VALUES (
					:Id,
					:Empresa,
					:Revenda,
					:Tipo,
					:Origem,
					:AdicInfoStack,
					:Code,
					:DesCode,
					:MsgReferencia,
					:EntityId,
					:TopicId,
					:Message,
					:CreatedAt,
					:ApplicationId,
					:ProcessedDate,
					:TecnicalMessage,
					:FeedbackCode)";
			// Id comes straight from registro, so it must be set and unique beforehand. Insert
			// failures are not wrapped and reach the caller as thrown by the context.
			return DbContext.Execute(query, registro, transaction) > 0 ? "Registro gravado com sucesso" : "Nenhum registro foi gravado";
		}

		public string AlteraRegistroPecLinxioFeedback(PecLinxioFeedbackModel registro, PecLinxioFeedbackBaseModel identificadorRegistro, IDbTransaction transaction = null) 
		{ 
			// ID itself is reassigned from registro, so the row is matched by :OriginalId, which
			// comes from the combined update model built below.
			var query = @"UPDATE PEC_LINXIO_FEEDBACK SET 
						ID = :Id,
						EMPRESA = :Empresa,
						REVENDA = :Revenda,
						TIPO = :Tipo,
						ORIGEM = :Origem,
						ADIC_INFO_STACK = :AdicInfoStack,
						CODE = :Code,
						DES_CODE = :DesCode,
						MSG_REFERENCIA = :MsgReferencia,
						ENTITY_ID = :EntityId,
						TOPIC_ID = :TopicId,
						MESSAGE = :Message,
						CREATED_AT = :CreatedAt,
						APPLICATION_ID = :ApplicationId,
						PROCESSED_DATE = :ProcessedDate,
						TECNICAL_MESSAGE = :TecnicalMessage,
						FEEDBACK_CODE = :FeedbackCode
					WHERE
						ID = :OriginalId";
			try
			{
				// The combined model merges registro's values with the identifier so that both :Id
				// and :OriginalId can be bound.
				var linhasAfetadas = DbContext.Execute(query, new PecLinxioFeedbackUpdateModel(registro, identificadorRegistro), transaction);
				return linhasAfetadas > 0 ? "Registro atualizado com sucesso" : "Nenhum registro foi atualizado";

			}
			catch (Exception ex)
			{
				throw new BeltaroException($"Erro ao atualizar registro na tabela 'PEC_LINXIO_FEEDBACK'. Verifique se a tabela está em uso, ou se há alguma FK vinculada.{ex}", "", null, 412, "", null);
			} 
		}

		public string ExcluiRegistroPecLinxioFeedback(int Id, IDbTransaction transaction = null)
		{
			var query = @"DELETE FROM PEC_LINXIO_FEEDBACK WHERE ID = :Id";
			try
			{
				// A model holding only Id is enough to bind the single placeholder.
				var linhasAfetadas = DbContext.Execute(query, new PecLinxioFeedbackModel { Id = Id }, transaction);
				return linhasAfetadas > 0 ? $"{linhasAfetadas} registro(s) excluído(s) com sucesso" : "Nenhum registro foi excluído.";

			}
			catch (Exception ex)
			{
				throw new BeltaroException($"Erro ao excluir registro na tabela 'PEC_LINXIO_FEEDBACK'.{ex}", null, 412, "", null);
			}
		}

		/// <summary>
		/// Deletes every feedback row created before dataLimite and returns how many rows went. The
		/// method takes no transaction, so it cannot join a caller's unit of work.
		/// </summary>
		public async Task<int> ExcluiRegistrosPorDataPecFeedback(DateTime dataLimite)
		{
			try
			{

				// The comparison is strict: a row created one second before dataLimite is removed,
				// while a row created exactly at dataLimite is kept.
				var sqlText =
					@"DELETE
							FROM
								PEC_LINXIO_FEEDBACK 
							WHERE
								CREATED_AT < :dataLimite ";

				// The anonymous object's property name dataLimite must match the :dataLimite
				// placeholder for the value to bind.
				int linhasAfetadas = await DbContext.ExecuteCommandAsync(sqlText, new { dataLimite }, null);

				return linhasAfetadas;


			}
			catch (Exception e)
			{
				// Only the exception message is kept here, whereas the other methods embed the
				// whole exception text, including the stack trace.
				throw new BeltaroException($"Erro ao executar limpeza da tabela PEC_LINXIO_FEEDBACK: {e.Message}", null, null, "", null);
			}
		}
		#endregion

	}
}
