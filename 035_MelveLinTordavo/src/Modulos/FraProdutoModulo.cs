/*
 * Reads, inserts, updates and deletes rows of FRA_PRODUTO through the inherited DbContext, using
 * colon-prefixed parameters bound from object properties and column aliases that name the
 * FraProdutoModel properties. A row can be fetched either by its own key ID_FRA_PRODUTO or by the
 * string ID column. Inserts draw the key from FuncoesGerais and return it, updates locate the row
 * by its original key, and deletes work by key or by ID_FRA_MARCA, reporting how many rows were
 * removed.
 */
using MelveLin.DTO.Models.Tordavo;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.Tordavo.Modulos
{
	/// <summary>
	/// Each method passes its optional transaction to DbContext, so several calls can share one
	/// unit of work.
	/// </summary>
	public class FraProdutoModulo : BaseModulo
	{
		/// <summary>
		/// Executa o construtor da classe base e atribui a variável global a classe de funcoes gerais
		/// </summary>
		public FraProdutoModulo() : this(null)
		{
		}
		/// <summary>
		/// Used only by CriaRegistroFraProduto to obtain the next ID_FRA_PRODUTO.
		/// </summary>
		readonly FuncoesGerais funcoesGerais = new FuncoesGerais();
		public FraProdutoModulo(IMelveLinDbContext dbContext) : base(dbContext)
		{
		}

        /// <summary>
        /// Obtém uma Lista de FraProdutoModel com seus resultados
        /// 
        /// </summary>
        /// <returns>List<FraProdutoModel></returns>
        public List<FraProdutoModel> ObterListaFraProduto(IDbTransaction transaction = null)
		{
			string sql = $@"SELECT 
						ID_FRA_PRODUTO IdFraProduto,
						ID Id,
						PRODUTO_ID ProdutoId,
						PARTNUMBER Partnumber,
						ID_FRA_MARCA IdFraMarca,
						ID_FRA_GRUPO IdFraGrupo,
						ID_FRA_FAMILIA IdFraFamilia,
						ID_FRA_SISTEMA IdFraSistema,
						DESCRICAO Descricao,
						DESCRICAO_APLICACAO DescricaoAplicacao
					FROM FRA_PRODUTO";

			// No parameters are needed, hence the empty anonymous object; every row of the table
			// is returned.
			return DbContext.ObterLista<FraProdutoModel>(sql,new {}, transaction);
		}

        /// <summary>
        /// Obtém um registro correspondente a FraProdutoModel
        /// </summary>
        /// <returns>FraProdutoModel</returns>
        public FraProdutoModel ObterRegistroFraProduto(FraProdutoBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			string sql = $@"SELECT 
						ID_FRA_PRODUTO IdFraProduto,
						ID Id,
						PRODUTO_ID ProdutoId,
						PARTNUMBER Partnumber,
						ID_FRA_MARCA IdFraMarca,
						ID_FRA_GRUPO IdFraGrupo,
						ID_FRA_FAMILIA IdFraFamilia,
						ID_FRA_SISTEMA IdFraSistema,
						DESCRICAO Descricao,
						DESCRICAO_APLICACAO DescricaoAplicacao
					FROM FRA_PRODUTO 
					WHERE 
						ID_FRA_PRODUTO = :IdFraProduto";
			// Looks up by the table key, so the identifier must expose IdFraProduto for the
			// parameter to bind.
			return DbContext.Obter<FraProdutoModel>(sql,identificadorRegistro, transaction);
		}

        /// <summary>
        /// Obtém um registro correspondente a FraProdutoModel
        /// </summary>
        /// <returns>FraProdutoModel</returns>
        public FraProdutoModel ObterRegistroFraProduto(string idProduto, IDbTransaction transaction = null)
		{
			// This overload searches the ID column instead of ID_FRA_PRODUTO, taking its value as
			// a string.
			string sql = $@"SELECT 
						ID_FRA_PRODUTO IdFraProduto,
						ID Id,
						PRODUTO_ID ProdutoId,
						PARTNUMBER Partnumber,
						ID_FRA_MARCA IdFraMarca,
						ID_FRA_GRUPO IdFraGrupo,
						ID_FRA_FAMILIA IdFraFamilia,
						ID_FRA_SISTEMA IdFraSistema,
						DESCRICAO Descricao,
						DESCRICAO_APLICACAO DescricaoAplicacao
					FROM FRA_PRODUTO 
					WHERE 
						ID = :idProduto";
			// The anonymous property name idProduto is what binds :idProduto.
			return DbContext.Obter<FraProdutoModel>(sql,new { idProduto }, transaction);
		}

        /// <summary>
        /// Cria um registro do tipo FraProdutoModel conforme suas especificações.
        /// </summary>
        /// <param name="registro">FraProdutoModel</param>
        public long CriaRegistroFraProduto(FraProdutoModel registro, IDbTransaction transaction = null)
		{
			string sql = $@"INSERT INTO FRA_PRODUTO (
					ID_FRA_PRODUTO,
					ID,
					PRODUTO_ID,
					PARTNUMBER,
					ID_FRA_MARCA,
					ID_FRA_GRUPO,
					ID_FRA_FAMILIA,
					ID_FRA_SISTEMA,
					DESCRICAO,
					DESCRICAO_APLICACAO)
					VALUES (
					:IdFraProduto,
					:Id,
					:ProdutoId,
					:Partnumber,
					:IdFraMarca,
					:IdFraGrupo,
					:IdFraFamilia,
					:IdFraSistema,
					:Descricao,
					:DescricaoAplicacao)";
			// The caller's IdFraProduto is overwritten with the generated value before the insert,
			// and it remains on registro afterwards.
			registro.IdFraProduto =  funcoesGerais.BuscaProximoNumero("FRA_PRODUTO", "ID_FRA_PRODUTO", 1, "", 0);
			// Returns the new key on success and 0 when no row was inserted, so callers read 0 as
			// failure.
			if (DbContext.Execute(sql, registro, transaction) > 0)
				return registro.IdFraProduto;
			return 0;
		}

        /// <summary>
        /// Atualiza um registro existente correspondente a um objeto da classe FraProdutoModel
        /// </summary>
        /// <param name="registro">FraProdutoModel</param>
        public string AlteraRegistroFraProduto(FraProdutoModel registro, FraProdutoBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			// ID_FRA_PRODUTO is itself in the SET list, so an update can move the row to a new
			// key; the row is found through :OriginalIdFraProduto, which the wrapper built at the
			// Execute call must expose.
			string sql = $@"UPDATE FRA_PRODUTO SET 
						ID_FRA_PRODUTO = :IdFraProduto,
						ID = :Id,
						PRODUTO_ID = :ProdutoId,
						PARTNUMBER = :Partnumber,
						ID_FRA_MARCA = :IdFraMarca,
						ID_FRA_GRUPO = :IdFraGrupo,
						ID_FRA_FAMILIA = :IdFraFamilia,
						ID_FRA_SISTEMA = :IdFraSistema,
						DESCRICAO = :Descricao,
						DESCRICAO_APLICACAO = :DescricaoAplicacao
					WHERE
						ID_FRA_PRODUTO = :OriginalIdFraProduto";
			try
			{
				if (DbContext.Execute(sql, new FraProdutoUpdateModel(registro, identificadorRegistro), transaction) > 0)
					return "Registro atualizado com sucesso";
			}
			catch (System.Exception ex)
			{
				// Database errors become BeltaroException carrying the original exception's text;
				// this call also passes an extra empty string argument.
				throw new BeltaroException("Erro ao atualizar registro na tabela 'FRA_PRODUTO'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString(), "");
			}

			return "Nenhum registro foi atualizado";
		}

        /// <summary>
        /// Deleta um registro existente correspondente a um objeto da FraProdutoModel
        /// </summary>
        public string ExcluiRegistroFraProduto(long IdFraProduto, IDbTransaction transaction = null)
		{
			// Removes rows whose ID_FRA_PRODUTO equals the given value; the message reports the
			// affected count.
			string sql = $@"DELETE FROM FRA_PRODUTO WHERE ID_FRA_PRODUTO = :IdFraProduto";
			
			try
			{
				// A FraProdutoModel is built only to carry IdFraProduto as the parameter.
				int result = DbContext.Execute(sql, new FraProdutoModel {IdFraProduto = IdFraProduto}, transaction);
				if (result > 0)
					return $"{result.ToString()} registro(s) excluído(s) com sucesso";
			}
			catch (System.Exception ex)
			{
				throw new BeltaroException("Erro ao excluir registro na tabela 'FRA_PRODUTO'." + ex.ToString());
			}
			return "Nenhum registro foi excluído.";
		}

		/// <summary>
		/// Deleta os registros da tabela FRA_PRODUTO com referencia a FRA_MARCA informada
		/// </summary>
		public string ExcluiRegistroFraProdutoMarca(int idFraMarca, IDbTransaction transaction = null)
		{
			// Removes every product tied to the given marca, so the count can be large, e.g. 15
			// rows give "15 registro(s) excluído(s) com sucesso".
			string sql = $@"DELETE FROM FRA_PRODUTO WHERE ID_FRA_MARCA = :IdFraMarca";

			try
			{
				int result = DbContext.Execute(sql, new FraProdutoModel { IdFraMarca = idFraMarca }, transaction);
				if (result > 0)
					return $"{result.ToString()} registro(s) excluído(s) com sucesso";
			}
			catch (System.Exception ex)
			{
				throw new BeltaroException("Erro ao excluir registro na tabela 'FRA_PRODUTO'." + ex.ToString());
			}
			// Returned when the marca had no products, which is reported as a message rather than
			// an error.
			return "Nenhum registro foi excluído.";
		}
    }
}
