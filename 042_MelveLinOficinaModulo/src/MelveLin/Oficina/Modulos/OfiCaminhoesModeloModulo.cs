/*
 * Reads, inserts, updates and deletes rows of OFI_CAMINHOES_MODELO via the inherited DbContext and
 * returns Portuguese status strings. Update and delete wrap their statement in a transaction held
 * by DbContext. They commit only when a row changed, and roll back otherwise or on any exception,
 * which becomes a BeltaroException with code 412. Insert issues its statement directly with no
 * prior lookup of the code.
 */
using MelveLin.DTO.Models.Oficina;
using Dapper;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;

namespace MelveLin.Oficina.Modulos
{
	public class OfiCaminhoesModeloModulo: BaseModulo
    {
		public List<OfiCaminhoesModeloModel> GetOfiCaminhoesModelo()
		{
			var strSql = @"SELECT CAMINHOES_MODELO CaminhoesModelo,
					DESCRICAO Descricao FROM OFI_CAMINHOES_MODELO ";
			return DbContext.ObterLista<OfiCaminhoesModeloModel>(strSql, new { });
		}

		public string DeleteOfiCaminhoesModelo(int identificadorRegistro)
		{
			var commandDeleteOfiCaminhoesModelo = DbContext.BeginTrasaction();
			try
			{
				var sqlDelete= "DELETE FROM OFI_CAMINHOES_MODELO WHERE CAMINHOES_MODELO = :identificadorRegistro";
				if (DbContext.Execute(sqlDelete,new{identificadorRegistro}, commandDeleteOfiCaminhoesModelo) > 0)
				{
					DbContext.CommitTransaction();
					return "Registro excluído com sucesso";
				}
				DbContext.RollbackTransaction();
				return "Nenhum registro foi excluído";
			}
			catch
			{
				DbContext.RollbackTransaction();
				throw new BeltaroException("Não foi possível excluir o registro, pois o mesmo é utilizado em outras tabelas do sistema.",null,412);
			}
		}
		/// <summary>
		/// The model's CaminhoesModelo and Descricao properties supply the :CaminhoesModelo and
		/// :Descricao parameters; no lookup precedes the insert and no exception is caught here.
		/// </summary>
		public string PostOfiCaminhoesModelo(OfiCaminhoesModeloModel registro)
		{
			var strSql = @"INSERT INTO OFI_CAMINHOES_MODELO (CAMINHOES_MODELO,
					DESCRICAO) VALUES (:CaminhoesModelo,
					:Descricao)";
			if (DbContext.Execute(strSql, registro) > 0)
			{
				return "Registro gravado com sucesso";
			}
			return "Nenhum registro foi gravado";
		}
		public string PutOfiCaminhoesModelo(OfiCaminhoesModeloModel registro, int identificadorRegistro)
		{
			var commandPutOfiCaminhoesModelo = DbContext.BeginTrasaction();
			try
			{
				var strSql = @"UPDATE OFI_CAMINHOES_MODELO SET CAMINHOES_MODELO = :CaminhoesModelo,
								DESCRICAO = :Descricao WHERE CAMINHOES_MODELO = :identificadorRegistro";
				// The code column itself can be rewritten: the row is found by
				// identificadorRegistro and given registro.CaminhoesModelo, so identifier 3 with
				// model code 7 renumbers row 3 to 7.
				if (DbContext.Execute(strSql,new
				{
					CaminhoesModelo = registro.CaminhoesModelo,
					Descricao = registro.Descricao,
					identificadorRegistro
				}, commandPutOfiCaminhoesModelo) > 0)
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
