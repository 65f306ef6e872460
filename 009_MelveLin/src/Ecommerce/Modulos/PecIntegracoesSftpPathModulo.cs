/*
 * Reads and maintains rows of PEC_INTEGRACOES_SFTP_PATH, each linking an ID_INTSFPT and an ID_FILA
 * to a PATH. The reads return all paths or those of one ID_INTSFPT, the paths of one ID_INTSFPT
 * and ID_FILA pair, or one path by ID_INTSFPT_PATH. The insert assigns its own key through
 * FuncoesGerais.BuscaProximoNumero. Update and delete address one row by ID_INTSFPT_PATH, turn the
 * affected row count into a status message, and wrap failures in a BeltaroException with status
 * 412.
 */
using System;
using System.Collections.Generic;
using System.Data;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.ExceptionManager;
using MelveLin.DTO.Models.Ecommerce;
using MelveLin.Geral;

namespace MelveLin.Ecommerce.Modulos
{
	public class PecIntegracoesSftpPathModulo : BaseModulo
	{
		public PecIntegracoesSftpPathModulo() : this(null)
		{
		}

		public PecIntegracoesSftpPathModulo(IMelveLinDbContext dbContext) : base(dbContext)
		{
		}
		#region PecIntegracoesSftpPath
		/// <summary>
		/// Busca uma lista que representa a tabela PEC_INTEGRACOES_SFTP_PATH
		/// </summary>
		public List<PecIntegracoesSftpPathModel> ObterListaPecIntegracoesSftpPath(int IdIntsfpt, IDbTransaction transaction = null)
		{
			var query = @"SELECT 
						ID_INTSFPT_PATH IdIntsfptPath,
						ID_INTSFPT IdIntsfpt,
						ID_FILA IdFila,
						PATH Path
					FROM PEC_INTEGRACOES_SFTP_PATH ";
			// The filter is added only for a positive IdIntsfpt. Example: 3 returns the paths of
			// ID_INTSFPT 3, while 0 or a negative value returns the whole table.
			if (IdIntsfpt > 0) {
				query += " WHERE ID_INTSFPT = :IdIntsfpt";
			}
			// IdIntsfpt is passed in both cases. When the WHERE is left out, the query simply has
			// no placeholder that uses it.
			var retorno = DbContext.ObterLista<PecIntegracoesSftpPathModel>(query, new { IdIntsfpt }, transaction);
			return retorno;
		}

		/// <summary>
		/// Busca uma lista que representa a tabela PEC_INTEGRACOES_SFTP_PATH
		/// </summary>
		public List<PecIntegracoesSftpPathModel> ObterListaPecIntegracoesSftpPathFila(PecIntegracoesSftpPathBaseFilaModel request, IDbTransaction transaction = null)
		{
			// Both IdIntsfpt and IdFila on request are always bound, with no special case for
			// zero. A zero value therefore matches only rows stored with that key.
			var query = @"SELECT 
						ID_INTSFPT_PATH IdIntsfptPath,
						ID_INTSFPT IdIntsfpt,
						ID_FILA IdFila,
						PATH Path
					FROM PEC_INTEGRACOES_SFTP_PATH 
					WHERE ID_INTSFPT = :IdIntsfpt 
					  AND ID_FILA = :IdFila";
			var retorno = DbContext.ObterLista<PecIntegracoesSftpPathModel>(query, request, transaction);
			return retorno;
		}

		/// <summary>
		/// Busca um registro específico na tabela PEC_INTEGRACOES_SFTP_PATH
		/// </summary>
		public PecIntegracoesSftpPathModel ObterRegistroPecIntegracoesSftpPath(PecIntegracoesSftpPathBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			var query = @"SELECT 
						ID_INTSFPT_PATH IdIntsfptPath,
						ID_INTSFPT IdIntsfpt,
						ID_FILA IdFila,
						PATH Path
					FROM PEC_INTEGRACOES_SFTP_PATH 
					WHERE ID_INTSFPT_PATH = :IdIntsfptPath";

			// The query reads only IdIntsfptPath from identificadorRegistro.
			var retorno = DbContext.Obter<PecIntegracoesSftpPathModel>(query, identificadorRegistro, transaction);
			return retorno;
		}

		/// <summary>
		/// Insere um registro na tabela PEC_INTEGRACOES_SFTP_PATH
		/// </summary>
		public string CriaRegistroPecIntegracoesSftpPath(PecIntegracoesSftpPathModel registro, IDbTransaction transaction = null)
		{	
			string strRetorno = null;
			string query = @"INSERT INTO PEC_INTEGRACOES_SFTP_PATH (
					ID_INTSFPT_PATH,
					ID_INTSFPT,
					ID_FILA,
					PATH)
					VALUES (
					:IdIntsfptPath,
					:IdIntsfpt,
					:IdFila,
					:Path)";

			// The key is overwritten before the insert, so any IdIntsfptPath set by the caller is
			// replaced by the value from BuscaProximoNumero.
			registro.IdIntsfptPath = (new FuncoesGerais(DbContext)).BuscaProximoNumero("PEC_INTEGRACOES_SFTP_PATH", "ID_INTSFPT_PATH", 1, "", 0);

			var retorno = DbContext.Execute(query, registro, transaction);
			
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
		/// Altera um registro na tabela PEC_INTEGRACOES_SFTP_PATH
		/// </summary>
		public string AlteraRegistroPecIntegracoesSftpPath(PecIntegracoesSftpPathModel registro, PecIntegracoesSftpPathBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			string strRetorno = null;
			// Both the SET and the WHERE take :IdIntsfptPath from the same property of the update
			// model, so this statement cannot change a row's key. Only ID_INTSFPT, ID_FILA and
			// PATH receive new values.
			string query = @"UPDATE PEC_INTEGRACOES_SFTP_PATH SET 
						ID_INTSFPT_PATH = :IdIntsfptPath,
						ID_INTSFPT = :IdIntsfpt,
						ID_FILA = :IdFila,
						PATH = :Path
					WHERE ID_INTSFPT_PATH = :IdIntsfptPath";
			try
			{
				// PecIntegracoesSftpPathUpdateModel merges registro and identificadorRegistro into
				// the single parameter object that Execute takes.
				var updateModel = new PecIntegracoesSftpPathUpdateModel(registro, identificadorRegistro);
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
				throw new BeltaroException("Erro ao atualizar registro na tabela 'PEC_INTEGRACOES_SFTP_PATH'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + e.ToString(), "", null, 412, "", null);
			}
		}

		/// <summary>
		/// Deleta um registro na tabela PEC_INTEGRACOES_SFTP_PATH
		/// </summary>
		public string ExcluiRegistroPecIntegracoesSftpPath(int IdIntsfptPath, IDbTransaction transaction = null)
		{	
			string strRetorno = null;
			string query = @"DELETE FROM PEC_INTEGRACOES_SFTP_PATH WHERE ID_INTSFPT_PATH = :IdIntsfptPath";

			try
			{
				// A model with only IdIntsfptPath set is enough, because the DELETE binds only
				// that placeholder.
				var retorno = DbContext.Execute(query, new PecIntegracoesSftpPathModel { IdIntsfptPath = IdIntsfptPath }, transaction);
				
				if (retorno > 0)
				{
					// retorno is the affected row count. Example: one matching row gives "1
					// registro(s) excluído(s) com sucesso", and no match gives the other message
					// instead of an exception.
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
				// Any exception from Execute is rethrown as a BeltaroException with status 412,
				// and the inner exception's full text is appended to the message.
				throw new BeltaroException("Erro ao excluir registro na tabela 'PEC_INTEGRACOES_SFTP_PATH'." + e.ToString(), null, 412, "", null);
			}
		}
		#endregion PecIntegracoesSftpPath
	}
}
