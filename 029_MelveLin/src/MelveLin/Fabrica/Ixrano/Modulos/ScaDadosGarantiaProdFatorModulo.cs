using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using System.Data;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.Fabrica.Scania;

namespace MelveLin.Fabrica.Ixrano.Modulos
{
	/// <summary>
	/// Módulo responsável por manipulações na tabela SCA_DADOS_GARANTIA_PROD_FATOR.
	/// </summary>
	public class ScaDadosGarantiaProdFatorModulo : BaseModulo
	{
		#region Variáveis

		FuncoesGerais funcoesGerais = new FuncoesGerais();
		#endregion

		#region Construtores

		/// <summary>
		/// Passes a null context to the base constructor, which then decides which context is used.
		/// </summary>
		public ScaDadosGarantiaProdFatorModulo() : this(null)
		{ }
		public ScaDadosGarantiaProdFatorModulo(IMelveLinDbContext dbContext) : base(dbContext)
		{ }
		#endregion

		/// <summary>
		/// Obtém uma lista de 'ScaDadosGarantiaProdFatorModel'.
		///	</summary>
		///	<param name="transaction">Valor opcional. Caso informado, a consulta será feita dentro da ADO Transaction informada.</param>
		///	<returns>Lista com os dados da entidade 'ScaDadosGarantiaProdFatorModel'.</returns>
		public List<ScaDadosGarantiaProdFatorModel> ObterListaScaDadosGarantiaProdFator(IDbTransaction transaction = null)
		{
			string sql = @"SELECT 
						ID_GARANTIA_PROD_FATOR IdGarantiaProdFator,
						ID_GARANTIA IdGarantia,
						PERCENTUAL_PECA PercentualPeca,
						PERCENTUAL_SERVICO PercentualServico,
						VALOR_TOTAL_PECA ValorTotalPeca,
						VALOR_TOTAL_SERVICO ValorTotalServico
					FROM sca_dados_garantia_prod_Fator";
			// An empty parameter object is passed because the query has no bind variables.
			return DbContext.ObterLista<ScaDadosGarantiaProdFatorModel>(sql, new { }, transaction);
		}
		/// <summary>
		///	Obtém um registro da classe 'ScaDadosGarantiaProdFatorModel'.
		///	</summary>
		///	<param name="identificadorRegistro">Objeto com base para a consulta.</param>
		///	<param name="transaction">Valor opcional. Caso informado, a consulta será feita dentro da ADO Transaction informada.</param>
		///	<returns>Retorna um objeto da classe 'ScaDadosGarantiaProdFatorModel'.</returns>
		public ScaDadosGarantiaProdFatorModel ObterRegistroScaDadosGarantiaProdFator(ScaDadosGarantiaProdFatorBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			string sql = @"SELECT 
						ID_GARANTIA_PROD_FATOR IdGarantiaProdFator,
						ID_GARANTIA IdGarantia,
						PERCENTUAL_PECA PercentualPeca,
						PERCENTUAL_SERVICO PercentualServico,
						VALOR_TOTAL_PECA ValorTotalPeca,
						VALOR_TOTAL_SERVICO ValorTotalServico
					FROM sca_dados_garantia_prod_Fator 
					WHERE 
						ID_GARANTIA_PROD_FATOR = :IdGarantiaProdFator";
			// Only IdGarantiaProdFator of identificadorRegistro is bound by the WHERE clause.
			return DbContext.Obter<ScaDadosGarantiaProdFatorModel>(sql, identificadorRegistro, transaction);
		}
		/// <summary>
		/// Returns all factor rows of one claim by ID_GARANTIA; an empty list means the claim has
		/// none.
		/// </summary>
		public List<ScaDadosGarantiaProdFatorModel> ObterRegistroScaDadosGarantiaProdFatorIDGarantia(ScaDadosGarantiaProdFatorIdGarantiaModel identificadorRegistro, IDbTransaction transaction = null)
		{
			string sql = @"SELECT 
						ID_GARANTIA_PROD_FATOR IdGarantiaProdFator,
						ID_GARANTIA IdGarantia,
						PERCENTUAL_PECA PercentualPeca,
						PERCENTUAL_SERVICO PercentualServico,
						VALOR_TOTAL_PECA ValorTotalPeca,
						VALOR_TOTAL_SERVICO ValorTotalServico
					FROM sca_dados_garantia_prod_Fator 
					WHERE 
						ID_GARANTIA = :IdGarantia";
			return DbContext.ObterLista<ScaDadosGarantiaProdFatorModel>(sql, identificadorRegistro, transaction);
		}
		public string CriaRegistroScaDadosGarantiaProdFator(ScaDadosGarantiaProdFatorModel registro, IDbTransaction transaction = null)
		{
			string sql = @"INSERT INTO sca_dados_garantia_prod_Fator (
					ID_GARANTIA_PROD_FATOR,
					ID_GARANTIA,
					PERCENTUAL_PECA,
					PERCENTUAL_SERVICO,
					VALOR_TOTAL_PECA,
					VALOR_TOTAL_SERVICO)
					VALUES (
					:IdGarantiaProdFator,
					:IdGarantia,
					:PercentualPeca,
					:PercentualServico,
					:ValorTotalPeca,
					:ValorTotalServico)";
			// The key comes from BuscaProximoNumero on SCA_DADOS_GARANTIA_PROD_FATOR, not from the
			// transaction passed in, so any value already set on registro.IdGarantiaProdFator is
			// overwritten before the insert.
			registro.IdGarantiaProdFator = (long)funcoesGerais.BuscaProximoNumero("SCA_DADOS_GARANTIA_PROD_FATOR", "ID_GARANTIA_PROD_FATOR",
						1, "",
						0);

			// Success is judged by the affected-row count; no exception handling here, so insert
			// errors reach the caller unwrapped.
			if (DbContext.Execute(sql, registro, transaction) > 0)
			{
				return "Registro gravado com sucesso";
			}
			return "Nenhum registro foi gravado";
		}
		/// <summary>
		///	Atualiza um registro da entidade 'ScaDadosGarantiaProdFatorModel'.
		///	</summary>
		///	<param name="identificadorRegistro">Objeto com base para verificação da existência do registro.</param>
		///	<param name="registro">Objeto com as novas informações que serão ALTERADAS.</param>
		///	<param name="transaction">Valor opcional. Caso informado, a operação será realizada dentro da ADO Transaction informada.</param>
		///	<returns>String com o resultado da operação.</returns>
		public string AlteraRegistroScaDadosGarantiaProdFator(ScaDadosGarantiaProdFatorBaseModel identificadorRegistro, ScaDadosGarantiaProdFatorModel registro, IDbTransaction transaction = null)
		{
			// ID_GARANTIA_PROD_FATOR is left out of SET, so an update can move a row to another
			// claim but cannot change its key.
			string sql = @"UPDATE sca_dados_garantia_prod_Fator SET 
						ID_GARANTIA = :IdGarantia,
						PERCENTUAL_PECA = :PercentualPeca,
						PERCENTUAL_SERVICO = :PercentualServico,
						VALOR_TOTAL_PECA = :ValorTotalPeca,
						VALOR_TOTAL_SERVICO = :ValorTotalServico
					WHERE
						ID_GARANTIA_PROD_FATOR = :OriginalIdGarantiaProdFator";
			try
			{
				// ScaDadosGarantiaProdFatorUpdateModel joins both objects so the WHERE binds
				// :OriginalIdGarantiaProdFator from identificadorRegistro while the SET values
				// come from registro; the key column itself is never changed.
				if (DbContext.Execute(sql, new ScaDadosGarantiaProdFatorUpdateModel(identificadorRegistro, registro), transaction) > 0)
				{
					return "Registro atualizado com sucesso";
				}
				return "Nenhum registro foi atualizado";
			}
			catch (Exception ex)
			{
				// Any database error becomes a BeltaroException with code 412 whose message
				// carries the full ex.ToString(), so callers see the original stack text inside
				// the message.
				throw new BeltaroException("Erro ao atualizar registro na tabela 'sca_dados_garantia_prod_Fator'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString(), "", null, 412, "", null);
			}
		}
		/// <summary>
		///	Exclui um registro da entidade 'ScaDadosGarantiaProdFatorModel'.
		///	</summary>
		///	<param name="IdGarantiaProdFator">Identificador do registro a ser excluído.</param>
		///	<param name="transaction">Valor opcional. Caso informado, a deleção será realizada dentro da ADO Transaction informada.</param>
		///	<returns>String informando a quantidade de registros excluídos.</returns>
		public string ExcluiRegistroScaDadosGarantiaProdFator(long IdGarantiaProdFator, IDbTransaction transaction = null)
		{

			string sql = @"DELETE FROM sca_dados_garantia_prod_Fator WHERE ID_GARANTIA_PROD_FATOR = :IdGarantiaProdFator";
			try
			{
				// Only IdGarantiaProdFator is set; the other properties stay at their defaults and
				// are not bound by this statement.
				int resultado = DbContext.Execute(sql, new ScaDadosGarantiaProdFatorModel()
				{
					IdGarantiaProdFator = IdGarantiaProdFator,
				}, transaction);
				if (resultado > 0)
				{
					// The count is the number of rows the DELETE reported, so a key matching no
					// row gives the "Nenhum registro" message instead.
					return resultado + " registro(s) excluído(s) com sucesso";
				}
				return "Nenhum registro foi excluído.";
			}
			catch (Exception ex)
			{
				throw new BeltaroException("Erro ao excluir registro na tabela 'sca_dados_garantia_prod_Fator'." + ex.ToString(), null, 412, "", null);
			}

		}

		public string ExcluiRegistroScaDadosGarantiaProdFatorIdGarantia(long IdGarantia, IDbTransaction transaction = null)
		{

			// Removes every factor row of one claim; zero rows is reported as a message, not an
			// error.
			string sql = @"DELETE FROM sca_dados_garantia_prod_Fator WHERE ID_GARANTIA = :IdGarantia";
			try
			{
				// Only IdGarantia is set on the model because :IdGarantia is the only parameter
				// bound here.
				int resultado = DbContext.Execute(sql, new ScaDadosGarantiaProdFatorModel()
				{
					IdGarantia = IdGarantia,
				}, transaction);
				if (resultado > 0)
				{
					return resultado + " registro(s) excluído(s) com sucesso";
				}
				return "Nenhum registro foi excluído.";
			}
			catch (Exception ex)
			{
				throw new BeltaroException("Erro ao excluir registro na tabela 'sca_dados_garantia_prod_Fator'." + ex.ToString(), null, 412, "", null);
			}

		}
	}
}
