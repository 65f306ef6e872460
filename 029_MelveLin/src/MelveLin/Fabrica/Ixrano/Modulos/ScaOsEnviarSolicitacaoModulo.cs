/*
 * Provides create, read, update and delete access to the SCA_OS_ENVIAR_SOLICITACAO table, keyed by
 * SEQUENCIA, through the DbContext inherited from BaseModulo. Each method runs a fixed SQL text
 * and binds any colon-prefixed parameters by name from the model it is given, optionally inside a
 * caller-supplied transaction. The column aliases map each column onto the model property of the
 * same name. Writes report their outcome as a Portuguese status string chosen from the
 * affected-row count, and update and delete rethrow any database error as a BeltaroException.
 */
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.Fabrica.Ixrano.Modulos
{
	public class ScaOsEnviarSolicitacaoModulo : BaseModulo
	{
		#region Construtor

		/// <summary>
		/// Passes a null context to the base constructor, so callers of this overload supply no
		/// context of their own.
		/// </summary>
		public ScaOsEnviarSolicitacaoModulo() : this(null)
		{ }

		public ScaOsEnviarSolicitacaoModulo(IMelveLinDbContext dbContext) : base(dbContext)
		{ }

		#endregion

		#region SCA_OS_ENVIAR_SOLICITACAO

		/// <summary>
		/// Returns every row unfiltered; the empty anonymous object binds no parameters because the
		/// query has none.
		/// </summary>
		public List<ScaOsEnviarSolicitacaoModel> ObterListaScaOsEnviarSolicitacao(IDbTransaction transaction = null)
		{
			var sql = @"SELECT SEQUENCIA Sequencia,
                               CONTATO Contato,
                               NRO_SOLICITACAO NroSolicitacao,
                               ACAO Acao
                          FROM SCA_OS_ENVIAR_SOLICITACAO ";

			return DbContext.ObterLista<ScaOsEnviarSolicitacaoModel>(sql, new { }, transaction);
		}

		/// <summary>
		/// Only the Sequencia of the identifier model is used, bound to :Sequencia to select the
		/// single row with that key.
		/// </summary>
		public ScaOsEnviarSolicitacaoModel ObterRegistroScaOsEnviarSolicitacao(ScaOsEnviarSolicitacaoBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			var sql = @"SELECT SEQUENCIA Sequencia,
                               CONTATO Contato,
                               NRO_SOLICITACAO NroSolicitacao,
                               ACAO Acao
                          FROM SCA_OS_ENVIAR_SOLICITACAO
                         WHERE SEQUENCIA = :Sequencia";

			return DbContext.Obter<ScaOsEnviarSolicitacaoModel>(sql, identificadorRegistro, transaction: transaction);
		}

		/// <summary>
		/// The caller must set Sequencia on the model because no number is generated here. Any
		/// affected row count above zero gives the success text, otherwise the 'nothing saved'
		/// text; database errors propagate unwrapped because there is no try block.
		/// </summary>
		public string CriaRegistroScaOsEnviarSolicitacao(ScaOsEnviarSolicitacaoModel registro, IDbTransaction transaction = null)
		{

			var sql = @"INSERT INTO SCA_OS_ENVIAR_SOLICITACAO (SEQUENCIA,
                                                               CONTATO,
                                                               NRO_SOLICITACAO,
                                                               ACAO)
                                                       VALUES (:Sequencia,
                                                               :Contato,
                                                               :NroSolicitacao,
                                                               :Acao)";


			if (DbContext.Execute(sql, registro, transaction) > 0)
				return "Registro gravado com sucesso";

			return "Nenhum registro foi gravado";
		}

		/// <summary>
		/// The key itself can change: SET writes the new Sequencia while WHERE matches
		/// :OriginalSequencia, so the update model is built from both the new values and the
		/// identifier of the row to change. When no row has that key, the method returns a message
		/// instead of throwing.
		/// </summary>
		public string AlteraRegistroScaOsEnviarSolicitacao(ScaOsEnviarSolicitacaoModel registro, ScaOsEnviarSolicitacaoBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{

			var sql = @"UPDATE SCA_OS_ENVIAR_SOLICITACAO SET SEQUENCIA = :Sequencia,
                                                             CONTATO = :Contato,
                                                             NRO_SOLICITACAO = :NroSolicitacao,
                                                             ACAO = :Acao
                         WHERE SEQUENCIA = :OriginalSequencia";

			try
			{
				if (DbContext.Execute(sql, new ScaOsEnviarSolicitacaoUpdateModel(registro, identificadorRegistro), transaction) > 0)
					return "Registro atualizado com sucesso";
				else
					return "Nenhum registro foi atualizado";
			}
			catch (Exception ex)
			{
				// Any failure, such as the table being in use or a foreign key rejecting the
				// change, is rethrown with the full text of the original exception appended.
				throw new BeltaroException("Erro ao atualizar registro na tabela 'SCA_OS_ENVIAR_SOLICITACAO'." +
											"Verifique se a tabela está em uso, ou se há alguma FK vinculada." +
											ex.ToString(), "");
			}

		}

		/// <summary>
		/// The key is wrapped in a model so :Sequencia binds by property name. The returned text
		/// begins with the affected-row count, so deleting one row gives a message starting with
		/// "1".
		/// </summary>
		public string ExcluiRegistroScaOsEnviarSolicitacao(Int64 Sequencia, IDbTransaction transaction = null)
		{
			var sql = @"DELETE FROM SCA_OS_ENVIAR_SOLICITACAO
                         WHERE SEQUENCIA = :Sequencia";

			try
			{
				var retorno = DbContext.Execute(sql, new ScaOsEnviarSolicitacaoModel { Sequencia = Sequencia }, transaction);
				if (retorno > 0)
					return retorno.ToString() + "registro(s) excluído(s) com sucesso";
				else
					return "Nenhum registro foi excluído.";
			}
			catch (Exception ex)
			{
				throw new BeltaroException("Erro ao excluir registro na tabela 'SCA_OS_ENVIAR_SOLICITACAO'." + ex.ToString());
			}
		}

		#endregion
	}
}
