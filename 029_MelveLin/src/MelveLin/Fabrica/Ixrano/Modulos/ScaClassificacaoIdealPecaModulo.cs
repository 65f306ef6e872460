using System;
using System.Collections.Generic;
using System.Data;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using MelveLin.Infra.Interfaces;

namespace MelveLin.Fabrica.Ixrano.Modulos
{
	/// <summary>
	/// Classe de negócios do modelo ScaClassificacaoIdealPeca
	/// </summary>
	public class ScaClassificacaoIdealPecaModulo : BaseModulo
	{
		/// <summary>
		/// Construtor
		/// </summary>
		public ScaClassificacaoIdealPecaModulo(): this(null)
		{
		}

		/// <summary>
		/// Construtor
		/// </summary>
		/// <param name="dbContext">Recebe o contexto de banco de dados</param>
		public ScaClassificacaoIdealPecaModulo(IMelveLinDbContext dbContext) : base(dbContext)
		{
		}

		/// <summary>
		/// Obtém a lista do registro de ScaClassificacaoIdealPeca.
		/// </summary>
		/// <returns>Retorna uma lista do modelo ScaClassificacaoIdealPeca</returns>
		public List<ScaClassificacaoIdealPecaModel> ObterListaScaClassificacaoIdealPeca(IDbTransaction transaction = null)
		{
			// Reads every row of the table with no company or branch filter, so the result grows
			// with all companies and branches together.
			const string sql = @"SELECT 
						ID_CLASSIFICACAO_IDEAL IdClassificacaoIdeal,
						DATA_MOVTO DataMovto,
						ITEM_ESTOQUE ItemEstoquePub,
						QTD_ESTOQUE_IDEAL QtdEstoqueIdeal,
						TIPO_CLASSIFICACAO TipoClassificacao,
						EMPRESA Empresa,
						REVENDA Revenda
					FROM SCA_CLASSIFICACAO_IDEAL_PECA";

			// No parameters are bound, so the null parameter object is enough for this query.
			return DbContext.ObterLista<ScaClassificacaoIdealPecaModel>(sql, null, transaction);
		}

		/// <summary>
		/// Obtém o registro de ScaClassificacaoIdealPeca através da sua primary key.
		/// </summary>
		/// <param name="identificadorRegistro">Inseriro o objeto composto por PK da tabela.</param>
		/// <returns>Retorna um registro do modelo ScaClassificacaoIdealPeca</returns>
		public ScaClassificacaoIdealPecaModel ObterRegistroScaClassificacaoIdealPeca(ScaClassificacaoIdealPecaBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			// The key is the combination of the classification id, company and branch, so the same
			// id may appear under other companies.
			const string sql = @"SELECT 
						ID_CLASSIFICACAO_IDEAL IdClassificacaoIdeal,
						DATA_MOVTO DataMovto,
						ITEM_ESTOQUE ItemEstoquePub,
						QTD_ESTOQUE_IDEAL QtdEstoqueIdeal,
						TIPO_CLASSIFICACAO TipoClassificacao,
						EMPRESA Empresa,
						REVENDA Revenda
					FROM SCA_CLASSIFICACAO_IDEAL_PECA 
					WHERE 
						ID_CLASSIFICACAO_IDEAL = :IdClassificacaoIdeal
					AND EMPRESA = :Empresa
					AND REVENDA = :Revenda";

			// Parameter names in the SQL must match property names on the base model, which
			// supplies only the key fields.
			return DbContext.Obter<ScaClassificacaoIdealPecaModel>(sql, identificadorRegistro, transaction);
		}

		/// <summary>
		/// Cria um registro do modelo ScaClassificacaoIdealPeca no banco de dados
		/// </summary>
		/// <param name="registro">Registro que será adicionado.</param>
		/// <returns>Retorna uma mensagem de sucesso ou falha.</returns>
		public string CriaRegistroScaClassificacaoIdealPeca(ScaClassificacaoIdealPecaModel registro, IDbTransaction transaction = null)
		{
			// ITEM_ESTOQUE is bound from ItemEstoque, while the select statements read the same
			// column into ItemEstoquePub, so a change to either name breaks the round trip.
			const string sql = @"INSERT INTO SCA_CLASSIFICACAO_IDEAL_PECA (
					ID_CLASSIFICACAO_IDEAL,
					DATA_MOVTO,
					ITEM_ESTOQUE,
					QTD_ESTOQUE_IDEAL,
					TIPO_CLASSIFICACAO,
					EMPRESA,
					REVENDA)
					VALUES (
					:IdClassificacaoIdeal,
					:DataMovto,
					:ItemEstoque,
					:QtdEstoqueIdeal,
					:TipoClassificacao,
					:Empresa,
					:Revenda)";

			// A duplicate key or other database error is not caught here and reaches the caller as
			// the raw exception.
			if (DbContext.Execute(sql, registro, transaction) > 0)
			{
				return "Registro gravado com sucesso";
			}

			return "Nenhum registro foi gravado";
		}

		/// <summary>
		/// Atualiza um registro do modelo ScaClassificacaoIdealPeca no banco de dados
		/// </summary>
		/// <param name="registro">Registro que será atualizado.</param>
		/// <param name="identificadorRegistro">Inseriro o objeto composto por PK da tabela.</param>
		/// <returns>Retorna uma mensagem de sucesso ou falha.</returns>
		public string AlteraRegistroScaClassificacaoIdealPeca(ScaClassificacaoIdealPecaModel registro, ScaClassificacaoIdealPecaBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			// Key columns are also in the SET list, so a record can be moved to a new id, company
			// or branch; the WHERE clause uses the Original values to find the row as it was.
			const string sql = @"UPDATE SCA_CLASSIFICACAO_IDEAL_PECA SET 
						ID_CLASSIFICACAO_IDEAL = :IdClassificacaoIdeal,
						DATA_MOVTO = :DataMovto,
						ITEM_ESTOQUE = :ItemEstoque,
						QTD_ESTOQUE_IDEAL = :QtdEstoqueIdeal,
						TIPO_CLASSIFICACAO = :TipoClassificacao,
						EMPRESA = :Empresa,
						REVENDA = :Revenda
					WHERE
						ID_CLASSIFICACAO_IDEAL = :OriginalIdClassificacaoIdeal
					AND EMPRESA = :OriginalEmpresa
					AND REVENDA = :OriginalRevenda";

			try
			{
				// The update model joins the new values with the Original key parameters, so both
				// sets must be filled or the WHERE clause matches nothing.
				if (DbContext.Execute(sql, new ScaClassificacaoIdealPecaUpdateModel(registro, identificadorRegistro), transaction) > 0)
				{
					return "Registro atualizado com sucesso";
				}

				// Zero affected rows means the original key was not found, which is reported as a
				// message rather than an error.
				return "Nenhum registro foi atualizado";
			}
			catch(Exception ex)
			{
				// Any failure, including a key clash after moving a record, is turned into status
				// 412 with the inner exception text appended.
				throw new BeltaroException("Erro ao atualizar registro na tabela 'SCA_CLASSIFICACAO_IDEAL_PECA'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString(), "", null, 412, "", null);
			}

		}

		/// <summary>
		/// Exclui um registro do modelo ScaClassificacaoIdealPeca através de suas chaves primárias
		/// </summary>
		/// <param name="IdClassificacaoIdeal">Recebe o valor da PK.</param>
		/// <param name="Empresa">Recebe o valor da PK.</param>
		/// <param name="Revenda">Recebe o valor da PK.</param>
		/// <returns>Retorna a quantidade de itens excluídos.</returns>
		public string ExcluiRegistroScaClassificacaoIdealPeca(int IdClassificacaoIdeal, int Empresa, int Revenda, IDbTransaction transaction = null)
		{
			// All three key parts are required, so a delete never spans companies or branches.
			const string sql = @"DELETE FROM SCA_CLASSIFICACAO_IDEAL_PECA WHERE ID_CLASSIFICACAO_IDEAL = :IdClassificacaoIdeal
					AND EMPRESA = :Empresa
					AND REVENDA = :Revenda";

			try
			{
				// Only the key properties are set; the other model fields stay at their defaults
				// and are not bound by this statement.
				int retorno = DbContext.Execute(sql, new ScaClassificacaoIdealPecaModel
				{ 
					IdClassificacaoIdeal = IdClassificacaoIdeal,
					Empresa = Empresa,
					Revenda = Revenda
				}, transaction);

				if (retorno > 0)
				{
					return $"{retorno} registro(s) excluído(s) com sucesso";
				}

				return "Nenhum registro foi excluído.";
			}
			catch(Exception ex)
			{
				// This overload takes different arguments from the update error, so the two
				// messages are built differently.
				throw new BeltaroException("Erro ao excluir registro na tabela 'SCA_CLASSIFICACAO_IDEAL_PECA'." + ex.ToString(), null, 412, "", null);
			}

		}
	}
}
