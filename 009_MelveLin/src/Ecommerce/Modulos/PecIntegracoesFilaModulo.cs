/*
 * Reads and maintains the queue rows of PEC_INTEGRACOES_FILA through the DbContext inherited from
 * BaseModulo. The reads return every queue, the queues of one integration, one queue by ID_FILA,
 * or a joined view that pairs each queue of an integration with its application ids and canonical
 * model text. Insert, update and delete call DbContext.Execute and turn the affected row count
 * into a Portuguese status message. Update and delete also wrap any failure in a BeltaroException
 * with status 412.
 */
using System;
using System.Collections.Generic;
using System.Data;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.ExceptionManager;
using MelveLin.DTO.Models.Ecommerce;
using MelveLin.DTO.Responses.Ecommerce;
using MelveLin.Geral;

namespace MelveLin.Ecommerce.Modulos
{
	public class PecIntegracoesFilaModulo : BaseModulo
	{
		public PecIntegracoesFilaModulo() : this(null)
		{
		}

		public PecIntegracoesFilaModulo(IMelveLinDbContext dbContext) : base(dbContext)
		{
		}
		#region PecIntegracoesFila
		/// <summary>
		/// Busca uma lista que representa a tabela PEC_INTEGRACOES_FILA
		/// </summary>
		public List<PecIntegracoesFilaModel> ObterListaPecIntegracoesFila(IDbTransaction transaction = null)
		{
			// Each column is aliased to a property name of PecIntegracoesFilaModel so that rows
			// map onto the model. The same column list is repeated in the other reads, so a new
			// column has to be added to each of them.
			var query = @"SELECT 
						ID_FILA IdFila,
						ID_INTEGRACAO IdIntegracao,
						QTD_REGISTRO_ENVIO QtdRegistroEnvio,
						INTERVALO_INBOUND IntervaloInbound,
						INTERVALO_OUTBOUND IntervaloOutbound,
						ULTIMA_EXECUCAO UltimaExecucao,
						ACTIVE Active,
						INBOUND Inbound,
						OUTBOUND Outbound,
						FEEDBACK Feedback,
						CANONICAL_MODEL CanonicalModel,
						DTA_CARGA_FULL_INICIAL DtaCargaFullInicial,
						DTA_CARGA_FULL_FINAL DtaCargaFullFinal,
						QTD_REGISTRO_PAGINACAO QtdRegistroPaginacao
					FROM PEC_INTEGRACOES_FILA";

			var retorno = DbContext.ObterLista<PecIntegracoesFilaModel>(query, new { }, transaction);
			return retorno;
		}

		/// <summary>
		/// Busca uma lista que representa a tabela PEC_INTEGRACOES_FILA
		/// </summary>
		public List<PecIntegracoesFilaModel> ObterListaPecIntegracoesFilaPorIntegracao(int idIntegracao, IDbTransaction transaction = null)
		{
			var query = @"SELECT 
							ID_FILA IdFila,
							ID_INTEGRACAO IdIntegracao,
							QTD_REGISTRO_ENVIO QtdRegistroEnvio,
							INTERVALO_INBOUND IntervaloInbound,
							INTERVALO_OUTBOUND IntervaloOutbound,
							ULTIMA_EXECUCAO UltimaExecucao,
							ACTIVE Active,
							INBOUND Inbound,
							OUTBOUND Outbound,
							FEEDBACK Feedback,
							CANONICAL_MODEL CanonicalModel,
							DTA_CARGA_FULL_INICIAL DtaCargaFullInicial,
							DTA_CARGA_FULL_FINAL DtaCargaFullFinal,
							QTD_REGISTRO_PAGINACAO QtdRegistroPaginacao
						FROM PEC_INTEGRACOES_FILA
						WHERE ID_INTEGRACAO = :idIntegracao";

			// The idIntegracao property of the anonymous object fills the :idIntegracao
			// placeholder. An integration with no queues matches no rows.
			var retorno = DbContext.ObterLista<PecIntegracoesFilaModel>(query, new { idIntegracao }, transaction);
			return retorno;
		}

		/// <summary>
		/// Busca os application ids e o modelo canônico de cada fila de uma integração
		/// </summary>
		public List<ApplicationIdPorIntegracaoResponse> ObterApplicationIdsPorIntegracao(int idIntegracao, IDbTransaction transaction = null)
		{
			// The LEFT JOIN keeps a queue that has no PEC_INTEGRACOES_APPLICATION_ID rows,
			// returning ApplicationId as null. The INNER JOIN drops a queue whose CANONICAL_MODEL
			// has no matching ID_CANONICAL. Example: a queue with application ids A and B gives
			// two rows, and a queue with none gives one row. DISTINCT collapses only rows that
			// repeat in all five columns.
			var query = @"	SELECT
								DISTINCT	piai.APPLICATION_ID AS ApplicationId,
											pic.CANONICAL_MODEL AS CanonicalModel,
											pif.INBOUND AS Inbound,
											pif.OUTBOUND AS Outbound,
											pif.ID_FILA AS IdFila
							FROM
								PEC_INTEGRACOES_FILA pif
							LEFT JOIN PEC_INTEGRACOES_APPLICATION_ID piai ON
								(piai.ID_FILA = pif.ID_FILA)
							INNER JOIN PEC_INTEGRACOES_CANONICAL pic ON
								(pic.ID_CANONICAL = pif.CANONICAL_MODEL)
							WHERE
								pif.ID_INTEGRACAO = :idIntegracao";

			var retorno = DbContext.ObterLista<ApplicationIdPorIntegracaoResponse>(query, new { idIntegracao }, transaction);
			return retorno;
		}

		/// <summary>
		/// Busca um registro específico na tabela PEC_INTEGRACOES_FILA
		/// </summary>
		public PecIntegracoesFilaModel ObterRegistroPecIntegracoesFila(PecIntegracoesFilaBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			var query = @"SELECT 
						ID_FILA IdFila,
						ID_INTEGRACAO IdIntegracao,
						QTD_REGISTRO_ENVIO QtdRegistroEnvio,
						INTERVALO_INBOUND IntervaloInbound,
						INTERVALO_OUTBOUND IntervaloOutbound,
						ULTIMA_EXECUCAO UltimaExecucao,
						ACTIVE Active,
						INBOUND Inbound,
						OUTBOUND Outbound,
						FEEDBACK Feedback,
						CANONICAL_MODEL CanonicalModel,
						DTA_CARGA_FULL_INICIAL DtaCargaFullInicial,
						DTA_CARGA_FULL_FINAL DtaCargaFullFinal,
						QTD_REGISTRO_PAGINACAO QtdRegistroPaginacao
					FROM PEC_INTEGRACOES_FILA 
					WHERE 
						ID_FILA = :IdFila";

			// The :IdFila placeholder is filled from identificadorRegistro, which needs only its
			// IdFila set.
			var retorno = DbContext.Obter<PecIntegracoesFilaModel>(query, identificadorRegistro, transaction);
			return retorno;
		}

		/// <summary>
		/// Insere um registro na tabela PEC_INTEGRACOES_FILA
		/// </summary>
		public string CriaRegistroPecIntegracoesFila(PecIntegracoesFilaModel registro, IDbTransaction transaction = null)
		{
			// ID_FILA comes from registro as given, and no key is generated here, unlike the SFTP
			// modules. The caller must therefore supply an unused IdFila.
			string strRetorno = null;
			string query = @"INSERT INTO PEC_INTEGRACOES_FILA (
					ID_FILA,
					ID_INTEGRACAO,
					QTD_REGISTRO_ENVIO,
					INTERVALO_INBOUND,
					INTERVALO_OUTBOUND,
					ULTIMA_EXECUCAO,
					ACTIVE,
					INBOUND,
					OUTBOUND,
					FEEDBACK,
					CANONICAL_MODEL,
					DTA_CARGA_FULL_INICIAL,
					DTA_CARGA_FULL_FINAL,
					QTD_REGISTRO_PAGINACAO)
					VALUES (
					:IdFila,
					:IdIntegracao,
					:QtdRegistroEnvio,
					:IntervaloInbound,
					:IntervaloOutbound,
					:UltimaExecucao,
					:Active,
					:Inbound,
					:Outbound,
					:Feedback,
					:CanonicalModel,
					:DtaCargaFullInicial,
					:DtaCargaFullFinal,
					:QtdRegistroPaginacao)";

			// This method has no try/catch, so an error from Execute reaches the caller as thrown
			// rather than as a BeltaroException.
			var retorno = DbContext.Execute(query, registro, transaction);
			
			// A count above zero means the row was written. A count of zero returns the second
			// message instead of throwing, so callers must check the text to tell the cases apart.
			if (retorno > 0)
			{
				strRetorno = "Registro gravado com sucesso";
			}
			else
			{
				strRetorno = "Nenhum registro foi gravado";
			}
			return strRetorno;
		}

		/// <summary>
		/// Altera um registro na tabela PEC_INTEGRACOES_FILA
		/// </summary>
		public string AlteraRegistroPecIntegracoesFila(PecIntegracoesFilaModel registro, PecIntegracoesFilaBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			string strRetorno = null;
			// The SET list also rewrites ID_FILA, so a queue can be renumbered. The row is found
			// through :OriginalIdFila while :IdFila carries the new value. Example: OriginalIdFila
			// 5 with IdFila 7 moves queue 5 to key 7.
			string query = @"UPDATE PEC_INTEGRACOES_FILA SET 
						ID_FILA = :IdFila,
						ID_INTEGRACAO = :IdIntegracao,
						QTD_REGISTRO_ENVIO = :QtdRegistroEnvio,
						INTERVALO_INBOUND = :IntervaloInbound,
						INTERVALO_OUTBOUND = :IntervaloOutbound,
						ULTIMA_EXECUCAO = :UltimaExecucao,
						ACTIVE = :Active,
						INBOUND = :Inbound,
						OUTBOUND = :Outbound,
						FEEDBACK = :Feedback,
						CANONICAL_MODEL = :CanonicalModel,
						DTA_CARGA_FULL_INICIAL = :DtaCargaFullInicial,
						DTA_CARGA_FULL_FINAL = :DtaCargaFullFinal,
						QTD_REGISTRO_PAGINACAO = :QtdRegistroPaginacao
					WHERE
						ID_FILA = :OriginalIdFila";
			try
			{
				// PecIntegracoesFilaUpdateModel combines registro and identificadorRegistro into
				// one parameter object, because a single object has to supply both the new values
				// and :OriginalIdFila.
				var updateModel = new PecIntegracoesFilaUpdateModel(registro, identificadorRegistro);
				var retorno = DbContext.Execute(query, updateModel, transaction);

				if (retorno > 0)
				{
					strRetorno = "Registro atualizado com sucesso";
				}
				else
				{
					strRetorno = "Nenhum registro foi atualizado";
				}
				return strRetorno;
			}
			catch (Exception e)
			{
				// Every failure is rethrown as a BeltaroException with status 412, and the inner
				// exception's full text is appended to the message.
				throw new BeltaroException("Erro ao atualizar registro na tabela 'PEC_INTEGRACOES_FILA'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + e.ToString(), "", null, 412, "", null);
			}
		}

		/// <summary>
		/// Deleta um registro na tabela PEC_INTEGRACOES_FILA
		/// </summary>
		public string ExcluiRegistroPecIntegracoesFila(int IdFila, IDbTransaction transaction = null)
		{
			string strRetorno = null;
			string query = @"DELETE FROM PEC_INTEGRACOES_FILA WHERE ID_FILA = :IdFila";

			try
			{
				// A model with only IdFila set is enough as the parameter object, because the
				// DELETE binds only :IdFila.
				var retorno = DbContext.Execute(query, new PecIntegracoesFilaModel { IdFila = IdFila }, transaction);
				
				if (retorno > 0)
				{
					// retorno is the affected row count. Example: one matching row gives "1
					// registro(s) excluído(s) com sucesso".
					strRetorno = retorno + " registro(s) excluído(s) com sucesso";
				}
				else
				{
					strRetorno = "Nenhum registro foi excluído.";
				}
				return strRetorno;
			}
			catch (Exception e)
			{
				// Any exception from Execute, such as a constraint violation, is rethrown here
				// with status 412, and the inner exception's full text is appended.
				throw new BeltaroException("Erro ao excluir registro na tabela 'PEC_INTEGRACOES_FILA'." + e.ToString(), null, 412, "", null);
			}
		}
		#endregion PecIntegracoesFila
	}
}
