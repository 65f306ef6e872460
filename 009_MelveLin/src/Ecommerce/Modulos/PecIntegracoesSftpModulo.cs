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
	/// <summary>
	/// Data access for PEC_INTEGRACOES_SFTP. Reads, updates and deletes target either every row of
	/// an integration or a single server, depending on IdIntegracao and IdIntsfpt.
	/// </summary>
	public class PecIntegracoesSftpModulo : BaseModulo
	{
		public PecIntegracoesSftpModulo() : this(null)
		{
		}

		public PecIntegracoesSftpModulo(IMelveLinDbContext dbContext) : base(dbContext)
		{
		}
		#region PecIntegracoesSftp
		/// <summary>
		/// Busca uma lista que representa a tabela PEC_INTEGRACOES_SFTP
		/// </summary>
		public List<PecIntegracoesSftpModel> ObterListaPecIntegracoesSftp(IDbTransaction transaction = null)
		{
			// This returns the SENHA column with every row.
			var query = @"SELECT 
						ID_INTSFPT IdIntsfpt,
						ID_INTEGRACAO IdIntegracao,
						DESCRICAO Descricao,
						HOST Host,
						PORTA Porta,
						USUARIO Usuario,
						SENHA Senha
					FROM PEC_INTEGRACOES_SFTP";

			var retorno = DbContext.ObterLista<PecIntegracoesSftpModel>(query, new { }, transaction);
			return retorno;
		}

		/// <summary>
		/// Busca um registro específico na tabela PEC_INTEGRACOES_SFTP
		/// </summary>
		public PecIntegracoesSftpModel ObterRegistroPecIntegracoesSftp(PecIntegracoesSftpBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			var query = @"SELECT 
						ID_INTSFPT IdIntsfpt,
						ID_INTEGRACAO IdIntegracao,
						DESCRICAO Descricao,
						HOST Host,
						PORTA Porta,
						USUARIO Usuario,
						SENHA Senha
					FROM PEC_INTEGRACOES_SFTP 
					WHERE ";
			// When IdIntsfpt is above zero the lookup is by ID_INTSFPT. Otherwise, with IdIntegracao
			// above zero, the lookup is by ID_INTEGRACAO. An integration with
			// several servers has more than one matching row, while Obter returns only one model.
			if (identificadorRegistro.SelecionaPorIntegracao()) {
				query += " ID_INTEGRACAO = :IdIntegracao";
			} else {
				query += " ID_INTSFPT = :IdIntsfpt";
			}
			var retorno = DbContext.Obter<PecIntegracoesSftpModel>(query, identificadorRegistro, transaction);
			return retorno;
		}

		/// <summary>
		/// Insere um registro na tabela PEC_INTEGRACOES_SFTP
		/// </summary>
		public string CriaRegistroPecIntegracoesSftp(PecIntegracoesSftpModel registro, IDbTransaction transaction = null)
		{	
			string strRetorno = null;
			string query = @"INSERT INTO PEC_INTEGRACOES_SFTP (
					ID_INTSFPT,
					ID_INTEGRACAO,
					DESCRICAO,
					HOST,
					PORTA,
					USUARIO,
					SENHA)
					VALUES (
					:IdIntsfpt,
					:IdIntegracao,
					:Descricao,
					:Host,
					:Porta,
					:Usuario,
					:Senha)";

			// The key is always generated here, so any IdIntsfpt the caller sets is overwritten.
			// This is called without the transaction, so the next number is read outside it.
			registro.IdIntsfpt = (new FuncoesGerais(DbContext)).BuscaProximoNumero("PEC_INTEGRACOES_SFTP", "ID_INTSFPT", 1, "", 0);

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
		/// Altera um registro na tabela PEC_INTEGRACOES_SFTP
		/// </summary>
		public string AlteraRegistroPecIntegracoesSftp(PecIntegracoesSftpModel registro, PecIntegracoesSftpBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			string strRetorno = null;
			string query = @"UPDATE PEC_INTEGRACOES_SFTP SET 
						ID_INTSFPT = :IdIntsfpt,
						ID_INTEGRACAO = :IdIntegracao,
						DESCRICAO = :Descricao,
						HOST = :Host,
						PORTA = :Porta,
						USUARIO = :Usuario,
						SENHA = :Senha
					WHERE ";
			// The same selection rule applies as in the read. With IdIntegracao above zero and no
			// IdIntsfpt, every server row of that integration receives the same values, including ID_INTSFPT.
			if (identificadorRegistro.SelecionaPorIntegracao()) {
				query += " ID_INTEGRACAO = :IdIntegracao";
			} else {
				query += " ID_INTSFPT = :IdIntsfpt";
			}
			try
			{
				var updateModel = new PecIntegracoesSftpUpdateModel(registro, identificadorRegistro);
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
				throw new BeltaroException("Erro ao atualizar registro na tabela 'PEC_INTEGRACOES_SFTP'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + e.ToString(), "", null, 412, "", null);
			}
		}

		/// <summary>
		/// Deleta um registro na tabela PEC_INTEGRACOES_SFTP
		/// </summary>
		public string ExcluiRegistroPecIntegracoesSftp(PecIntegracoesSftpBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{	
			string strRetorno = null;
			string query = "DELETE FROM PEC_INTEGRACOES_SFTP WHERE ";
			// With IdIntegracao above zero, every server of that integration is deleted; otherwise
			// only the row with the given IdIntsfpt is deleted.
			if (identificadorRegistro.IdIntegracao > 0) {
				query += " ID_INTEGRACAO = :IdIntegracao";
			} else {
				query += " ID_INTSFPT = :IdIntsfpt";
			}
			try
			{
				var retorno = DbContext.Execute(query, identificadorRegistro, transaction);
				
				if (retorno > 0)
				{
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
				// Failures are wrapped with status 412, and the inner exception's text is
				// appended.
				throw new BeltaroException("Erro ao excluir registro na tabela 'PEC_INTEGRACOES_SFTP'." + e.ToString(), null, 412, "", null);
			}
		}
		#endregion PecIntegracoesSftp
	}
}
