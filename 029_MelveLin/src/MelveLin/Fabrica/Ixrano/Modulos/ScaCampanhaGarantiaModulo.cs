/*
 * Manages SCA_CAMPANHA_GARANTIA rows, each holding EMPRESA, REVENDA, COD_CAMPANHA and COD_PRODUTO,
 * through the inherited DbContext. Lookups, update and delete identify a row by EMPRESA,
 * COD_CAMPANHA and COD_PRODUTO; REVENDA is stored but is not part of that key. The insert is an
 * INSERT … SELECT guarded by NOT EXISTS, so repeating a key writes nothing, and its SQL tail is
 * chosen by DbContext.IsOracle. Writes return Portuguese status strings, and update and delete
 * turn errors into a BeltaroException with status 412.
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
    public class ScaCampanhaGarantiaModulo : BaseModulo
    {
        public ScaCampanhaGarantiaModulo() : this(null)
        {
        }

        public ScaCampanhaGarantiaModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

		public List<ScaCampanhaGarantiaModel> ObterListaScaCampanhaGarantia(IDbTransaction transaction = null)
		{
			var sql = @"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						COD_CAMPANHA CodCampanha,
						COD_PRODUTO CodProduto
					FROM SCA_CAMPANHA_GARANTIA ";
			// The SQL has no placeholders, so the parameter object passed here is empty.
			return DbContext.ObterLista<ScaCampanhaGarantiaModel>(sql, new { }, transaction);
		}

		/// <summary>
		/// Filters on EMPRESA alone, so rows for all REVENDA values of that company come back.
		/// </summary>
		public List<ScaCampanhaGarantiaModel> ObterListaScaCampanhaGarantia(int empresa, int revenda, IDbTransaction transaction = null)
		{
			var sql = @"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						COD_CAMPANHA CodCampanha,
						COD_PRODUTO CodProduto
					FROM SCA_CAMPANHA_GARANTIA
						 WHERE EMPRESA = :empresa ";
			return DbContext.ObterLista<ScaCampanhaGarantiaModel>(sql, new { empresa, revenda }, transaction);
		}

		/// <summary>
		/// Matches the three key columns, which are read from the identifier's Empresa, CodCampanha
		/// and CodProduto properties.
		/// </summary>
		public ScaCampanhaGarantiaModel ObterRegistroScaCampanhaGarantia(ScaCampanhaGarantiaBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			var sql = @"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						COD_CAMPANHA CodCampanha,
						COD_PRODUTO CodProduto
					FROM SCA_CAMPANHA_GARANTIA 
					WHERE 
						EMPRESA = :Empresa
					AND COD_CAMPANHA = :CodCampanha
					AND COD_PRODUTO = :CodProduto";

			return DbContext.Obter<ScaCampanhaGarantiaModel>(sql, identificadorRegistro, transaction);
		}

		/// <summary>
		/// Written as INSERT … SELECT so the existence check and the insert run as one statement.
		/// The same :Empresa, :CodCampanha and :CodProduto values feed both the new row and the NOT
		/// EXISTS check, so an existing key gives zero affected rows and the "nothing written"
		/// message instead of an error.
		/// </summary>
		public string CriaRegistroScaCampanhaGarantia(ScaCampanhaGarantiaModel registro, IDbTransaction transaction = null)
		{
			var sql = @"INSERT INTO SCA_CAMPANHA_GARANTIA (
						EMPRESA,
						REVENDA,
						COD_CAMPANHA,
						COD_PRODUTO)
					select
						:Empresa,
						:Revenda,
						:CodCampanha,
						:CodProduto ";

			// Oracle requires a FROM clause on every SELECT, and this fragment supplies its
			// one-row DUAL table.
			var dualPostgres = " FROM dual ";

			var whereAdd = @" WHERE NOT EXISTS(SELECT 1 FROM SCA_CAMPANHA_GARANTIA 
                                    WHERE EMPRESA = :Empresa 
                                    AND COD_CAMPANHA = :CodCampanha 
                                    AND COD_PRODUTO = :CodProduto) ";

			// On Oracle the tail is FROM dual followed by the filter; the other branch appends
			// only the filter, relying on the database accepting a SELECT with no FROM.
			if (DbContext.IsOracle())
			{
				sql += dualPostgres + whereAdd;
			}
			else
			{
				sql += whereAdd;
			}


			if (DbContext.Execute(sql, registro, transaction) > 0)
			{
				return "Registro gravado com sucesso";
			}
			return "Nenhum registro foi gravado";
		}

		/// <summary>
		/// All four columns, including the key ones, can be rewritten, while the WHERE matches the
		/// Original* values taken from the identifier through the update model.
		/// </summary>
		public string AlteraRegistroScaCampanhaGarantia(ScaCampanhaGarantiaModel registro, ScaCampanhaGarantiaBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			var sql = @"UPDATE SCA_CAMPANHA_GARANTIA SET 
						EMPRESA = :Empresa,
						REVENDA = :Revenda,
						COD_CAMPANHA = :CodCampanha,
						COD_PRODUTO = :CodProduto
					WHERE
						EMPRESA = :OriginalEmpresa
					AND COD_CAMPANHA = :OriginalCodCampanha
					AND COD_PRODUTO = :OriginalCodProduto";
			try
			{
				if (DbContext.Execute(sql, new ScaCampanhaGarantiaUpdateModel(registro, identificadorRegistro), transaction) > 0)
				{
					return "Registro atualizado com sucesso";
				}
				return "Nenhum registro foi atualizado";
			}
			catch (Exception err)
			{
				throw new BeltaroException("Erro ao atualizar registro na tabela 'SCA_CAMPANHA_GARANTIA'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + err.ToString(), "", null, 412);
			}
		}

		public string ExcluiRegistroScaCampanhaGarantia(int Empresa, int CodCampanha, int CodProduto, IDbTransaction transaction = null)
		{
			var sql = @"DELETE FROM SCA_CAMPANHA_GARANTIA WHERE EMPRESA = :Empresa
					AND COD_CAMPANHA = :CodCampanha
					AND COD_PRODUTO = :CodProduto";
			try
			{
				// A model holding only the three key values serves as the parameter source; the
				// success message then includes the affected count.
				var result = DbContext.Execute(sql, new ScaCampanhaGarantiaModel { Empresa = Empresa, CodCampanha = CodCampanha, CodProduto = CodProduto }, transaction);
				if (result > 0)
				{
					return result + " registro(s) excluído(s) com sucesso";
				}
				return "Nenhum registro foi excluído.";
			}
			catch (Exception err)
			{
				throw new BeltaroException("Erro ao excluir registro na tabela 'SCA_CAMPANHA_GARANTIA'." + err.ToString(), null, 412);
			}
		}
	}
}
