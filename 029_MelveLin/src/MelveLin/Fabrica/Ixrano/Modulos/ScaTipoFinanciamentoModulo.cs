/*
 * Reads and writes rows of SCA_TIPO_FINANCIAMENTO through the inherited DbContext, keyed by the
 * pair EMPRESA and TIPO_FINANCIAMENTO. Each method builds its SQL text and binds colon-prefixed
 * parameters by name from an anonymous object or a model. It passes both to the context with an
 * optional transaction, so callers can group several calls into one unit of work. Writes report
 * their outcome as a Portuguese message string rather than a count. The SelRegistro builder
 * prepares and runs a code/description list for one EMPRESA value.
 */
using System;
using System.Collections.Generic;
using System.Data;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Extensions;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Fabrica.Ixrano.Modulos
{
	public class ScaTipoFinanciamentoModulo : BaseModulo
	{
		/// <summary>
		/// Forwards null to the context-taking constructor, so queries then depend on how
		/// BaseModulo handles a null context.
		/// </summary>
		public ScaTipoFinanciamentoModulo():this(null){}
		public ScaTipoFinanciamentoModulo(IMelveLinDbContext dbContext) : base(dbContext){}

		public List<ScaTipoFinanciamentoModel> ObterListaScaTipoFinanciamento(IDbTransaction transaction = null)
		{
			// The column aliases match the model's property names so the context can map each
			// selected column onto ScaTipoFinanciamentoModel; the empty anonymous object passed
			// with it means the query binds no parameters.
			string sql = "SELECT \n" +
						 "\t\t\t\t\t\tEMPRESA Empresa,\n" +
						 "\t\t\t\t\t\tTIPO_FINANCIAMENTO TipoFinanciamento,\n" +
						 "\t\t\t\t\t\tDESCRICAO Descricao\n" +
						 "\t\t\t\t\tFROM SCA_TIPO_FINANCIAMENTO ";

			var model = DbContext.ObterLista<ScaTipoFinanciamentoModel>(sql, new { }, transaction);

			return model;
		}

		
		public List<ScaTipoFinanciamentoModel> ObterListaScaTipoFinanciamento(int empresa, IDbTransaction transaction = null)
		{
			// Same projection as the unfiltered list, narrowed to one EMPRESA; the :empresa
			// placeholder is filled from the anonymous object's empresa property, so the two names
			// must stay in step.
			string sql = "SELECT \n" +
						 "\t\t\t\t\t\tEMPRESA Empresa,\n" +
						 "\t\t\t\t\t\tTIPO_FINANCIAMENTO TipoFinanciamento,\n" +
						 "\t\t\t\t\t\tDESCRICAO Descricao\n" +
						 "\t\t\t\t\tFROM SCA_TIPO_FINANCIAMENTO\n" +
						 "\t\t\t\t\t\t WHERE EMPRESA = :empresa ";

			var model = DbContext.ObterLista<ScaTipoFinanciamentoModel>(sql, new { empresa }, transaction);

			return model;
		}

		public ScaTipoFinanciamentoModel ObterRegistroScaTipoFinanciamento(ScaTipoFinanciamentoBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			// Both key columns must match, with :Empresa and :TipoFinanciamento read from the
			// identifier's properties of those names.
			string sql = "SELECT \n" +
						 "\t\t\t\t\t\tEMPRESA Empresa,\n" +
						 "\t\t\t\t\t\tTIPO_FINANCIAMENTO TipoFinanciamento,\n" +
						 "\t\t\t\t\t\tDESCRICAO Descricao\n" +
						 "\t\t\t\t\tFROM SCA_TIPO_FINANCIAMENTO \n" +
						 "\t\t\t\t\tWHERE \n" +
						 "\t\t\t\t\t\tEMPRESA = :Empresa\n" +
						 "\t\t\t\t\tAND TIPO_FINANCIAMENTO = :TipoFinanciamento";

			var model = DbContext.Obter<ScaTipoFinanciamentoModel>(sql, identificadorRegistro, transaction);

			return model;
		}

		public string CriaRegistroScaTipoFinanciamento(ScaTipoFinanciamentoModel registro, IDbTransaction transaction = null)
		{
			var sql = "INSERT INTO SCA_TIPO_FINANCIAMENTO (\n" +
					  "\t\t\t\t\tEMPRESA,\n" +
					  "\t\t\t\t\tTIPO_FINANCIAMENTO,\n" +
					  "\t\t\t\t\tDESCRICAO)\n" +
					  "\t\t\t\t\tVALUES (\n" +
					  "\t\t\t\t\t:Empresa,\n" +
					  "\t\t\t\t\t:TipoFinanciamento,\n" +
					  "\t\t\t\t\t:Descricao)";

			// Unlike update and delete, the insert has no try/catch, so a database error such as a
			// duplicate key reaches the caller exactly as the context throws it.
			int linhasAfetadas = DbContext.Execute(sql, registro, transaction);
			if (linhasAfetadas > 0)
			{
				return "Registro gravado com sucesso";
			}
			return "Nenhum registro foi gravado";
		}

		public string AlteraRegistroScaTipoFinanciamento(ScaTipoFinanciamentoModel registro, ScaTipoFinanciamentoBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			// The SET list can rewrite the key columns themselves. The WHERE clause finds the row
			// through the Original* parameters, which the update model takes from
			// identificadorRegistro, while the new values come from registro.
			var sql = "UPDATE SCA_TIPO_FINANCIAMENTO SET \n" +
					  "\t\t\t\t\t\tEMPRESA = :Empresa,\n" +
					  "\t\t\t\t\t\tTIPO_FINANCIAMENTO = :TipoFinanciamento,\n" +
					  "\t\t\t\t\t\tDESCRICAO = :Descricao\n" +
					  "\t\t\t\t\tWHERE\n" +
					  "\t\t\t\t\t\tEMPRESA = :OriginalEmpresa\n" +
					  "\t\t\t\t\tAND TIPO_FINANCIAMENTO = :OriginalTipoFinanciamento";

			try
			{
				int linhasAfetadas = DbContext.Execute(sql, new ScaTipoFinanciamentoUpdateModel(registro, identificadorRegistro), transaction);

				if (linhasAfetadas > 0)
				{
					return "Registro atualizado com sucesso";
				}
				return "Nenhum registro foi atualizado";
			}
			catch (Exception ex)
			{
				// Any failure is rethrown as BeltaroException with HTTP code 412, and the inner
				// exception's full text is appended to the message.
				throw new BeltaroException("Erro ao atualizar registro na tabela 'SCA_TIPO_FINANCIAMENTO'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString(), httpCode: 412);
			}
		}


		public string ExcluiRegistroScaTipoFinanciamento(int Empresa, int TipoFinanciamento, IDbTransaction transaction = null)
		{
			var sql = "DELETE FROM SCA_TIPO_FINANCIAMENTO WHERE EMPRESA = :Empresa\n" +
					  "\t\t\t\t\tAND TIPO_FINANCIAMENTO = :TipoFinanciamento";

			try
			{
				// Only the two key properties are set because the DELETE binds no other parameter;
				// the model's remaining default values are never read.
				int linhasAfetadas = DbContext.Execute(sql, new ScaTipoFinanciamentoModel
				{
					Empresa = Empresa,
					TipoFinanciamento = TipoFinanciamento
				}, transaction);

				if (linhasAfetadas > 0)
				{
					// The real affected-row count goes into the text, e.g. one matching row gives
					// "1 registro(s) excluído(s) com sucesso".
					return $"{linhasAfetadas} registro(s) excluído(s) com sucesso";
				}

				return "Nenhum registro foi excluído.";
			}
			catch (Exception ex)
			{
				throw new BeltaroException("Erro ao excluir registro na tabela 'SCA_TIPO_FINANCIAMENTO'." + ex.ToString(), httpCode: 412);
			}
		}

		public SelRegistro SelRegistroTipoFinanciamento(int Empresa)
		{
			SelRegistro _SelRegistro = new SelRegistro();
			// Every setting is assigned before execute() is called, so the query runs with this
			// configuration, and the configured instance is returned to the caller.
			_SelRegistro.fChaveTipoString = false;
			_SelRegistro.fCampoChave = "Código";
			_SelRegistro.fCampoDescricao = "Descrição";
			_SelRegistro.fSeparadorCampo = ".";
			_SelRegistro.fSeparadorRegistro = ", ";
			// The int EMPRESA value is written straight into the command text rather than bound as
			// a parameter, and rows come back ordered by TIPO_FINANCIAMENTO.
			_SelRegistro.fCommandText = $" SELECT TIPO_FINANCIAMENTO, DESCRICAO\n" +
			                            "                                           FROM SCA_TIPO_FINANCIAMENTO \n" +
			                            $"                                           WHERE EMPRESA = {Empresa}\n" +
			                            "\t\t\t\t\t\t\t\t\t\t   ORDER BY TIPO_FINANCIAMENTO";
			_SelRegistro.Colunas = new string[] { "Código", "Descrição" };
			_SelRegistro.fIndice = 0;
			_SelRegistro.fMultiplaEscolha = false;
			_SelRegistro.execute();
			return _SelRegistro;
		}
	}
}
