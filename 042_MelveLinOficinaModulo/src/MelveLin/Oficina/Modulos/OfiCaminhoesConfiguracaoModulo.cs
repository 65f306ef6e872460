/*
 * Reads, inserts, updates and deletes rows of OFI_CAMINHOES_CONFIGURACAO through the DbContext
 * inherited from BaseModulo, and returns Portuguese status messages. Delete and update open a
 * transaction on DbContext and pass the returned object to Execute. They then commit when at least
 * one row changed and roll back otherwise, so each call ends in exactly one commit or rollback.
 * Insert runs without a transaction and first checks the full list for a duplicate code.
 */
using MelveLin.DTO.Models.Oficina;
using Dapper;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;

namespace MelveLin.Oficina.Modulos
{
	public class OfiCaminhoesConfiguracaoModulo: BaseModulo
    {
		/// <summary>
		/// Column aliases match the model's property names, and with no filter the whole table is
		/// loaded.
		/// </summary>
		public List<OfiCaminhoesConfiguracaoModel> GetOfiCaminhoesConfiguracao()
		{
			var strSql = @"SELECT CAMINHOES_CONFIGURACAO CaminhoesConfiguracao,
					DESCRICAO Descricao FROM OFI_CAMINHOES_CONFIGURACAO ";
			return DbContext.ObterLista<OfiCaminhoesConfiguracaoModel>(strSql, new { });
		}

		public string DeleteOfiCaminhoesConfiguracao(int identificadorRegistro)
		{
			var commandDeleteOfiCaminhoesConfiguracao = DbContext.BeginTrasaction();
			try
			{
				var sqlDelete= "DELETE FROM OFI_CAMINHOES_CONFIGURACAO WHERE CAMINHOES_CONFIGURACAO = :identificadorRegistro";
				// Zero affected rows means no row had that code, so the transaction is rolled back
				// and a message is returned instead of an exception.
				if (DbContext.Execute(sqlDelete,new{identificadorRegistro}, commandDeleteOfiCaminhoesConfiguracao) > 0)
				{
					DbContext.CommitTransaction();
					return "Registro excluído com sucesso";
				}
				DbContext.RollbackTransaction();
				return "Nenhum registro foi excluído";
			}
			catch
			{
				// Any failure during the delete is reported with the same in-use message and code
				// 412, and only after the rollback.
				DbContext.RollbackTransaction();
				throw new BeltaroException("Não foi possível excluir o registro, pois o mesmo é utilizado em outras tabelas do sistema.",null,412);
			}
		}
		public string PostOfiCaminhoesConfiguracao(OfiCaminhoesConfiguracaoModel registro)
		{

			// The duplicate check loads every row and compares codes in memory; for example,
			// posting code 5 when a row with 5 already exists throws before the insert.
			if (GetOfiCaminhoesConfiguracao().FindIndex(e => e.CaminhoesConfiguracao == registro.CaminhoesConfiguracao) > -1)
			{
				throw new BeltaroException("Não foi possível criar o registro, pois o código informado já existe",null,412);
			}
			var strSql = @"INSERT INTO OFI_CAMINHOES_CONFIGURACAO (CAMINHOES_CONFIGURACAO,
					DESCRICAO) VALUES (:CaminhoesConfiguracao,
					:Descricao)";
			if (DbContext.Execute(strSql, registro) > 0)
			{
				return "Registro gravado com sucesso";
			}
			return "Nenhum registro foi gravado";
		}
		public string PutOfiCaminhoesConfiguracao(OfiCaminhoesConfiguracaoModel registro, int identificadorRegistro)
		{
			var commandPutOfiCaminhoesConfiguracao = DbContext.BeginTrasaction();
			try
			{
				var strSql = @"UPDATE OFI_CAMINHOES_CONFIGURACAO SET CAMINHOES_CONFIGURACAO = :CaminhoesConfiguracao,
					DESCRICAO = :Descricao WHERE CAMINHOES_CONFIGURACAO = :identificadorRegistro";
				if (DbContext.Execute(strSql,new
				{
					CaminhoesConfiguracao = registro.CaminhoesConfiguracao,
					Descricao = registro.Descricao,
					identificadorRegistro
				}, commandPutOfiCaminhoesConfiguracao) > 0)
				{
					DbContext.CommitTransaction();
					return "Registro atualizado com sucesso";
				}
				DbContext.RollbackTransaction();
				return "Nenhum registro foi atualizado";
			}
			catch
			{
				DbContext.RollbackTransaction();
				throw new BeltaroException("Não foi possível atualizar o registro, pois o mesmo é utilizado em outras tabelas do sistema.",null,412);
			}
		}
	}
}
