/*
 * Reads and maintains SCA_TIPO_FATURAMENTO, whose rows are keyed by the pair EMPRESA and
 * ID_FATURAMENTO, through the DbContext inherited from BaseModulo. Lists are limited to one
 * company, and single reads, updates and deletes all address both key columns. Insert does not
 * keep the caller's id: it first asks a FuncoesGerais helper for the next number and writes that
 * into the record before running the statement. Writes report results as status messages built
 * from the affected-row count, and update and delete rethrow failures as BeltaroException.
 */
namespace MelveLin.Fabrica.Ixrano.Modulos
    {
    using System.Collections.Generic;

    using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.Fabrica.Scania;
    using MelveLin.Infra.Interfaces;
    using MelveLin.Infra.Modulos;

    using System;
    using System.Data;
using MelveLin.Geral;
using System.Data.Common;

	#region Obter Listas

	#endregion



	#region Obter Registros

	/// <summary>
	/// -Classe de Modulo da tabela "SCA_TIPO_FATURAMENTO"
	/// </summary>
	public class ScaTipoFaturamentoModulo : BaseModulo
		{
		#region construtores

		/// <summary>
		/// A single FuncoesGerais instance per module, used by the insert to obtain the next
		/// ID_FATURAMENTO.
		/// </summary>
		private readonly FuncoesGerais funcoes = new FuncoesGerais();
		public ScaTipoFaturamentoModulo() : this(null) { }
		public ScaTipoFaturamentoModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

		#endregion

		public List<ScaTipoFaturamentoModel> ObterListaScaTipoFaturamento(int empresa, IDbTransaction transaction = null)
			{
			string sql = @"SELECT 
						EMPRESA Empresa,
						ID_FATURAMENTO IdFaturamento,
						DESC_FATURAMENTO DescFaturamento
					FROM SCA_TIPO_FATURAMENTO
						 WHERE EMPRESA = :empresa ";

			var result = DbContext.ObterLista<ScaTipoFaturamentoModel>(sql, new { Empresa=empresa }, transaction);
			return result;
			}

		public ScaTipoFaturamentoModel ObterRegistroScaTipoFaturamento(ScaTipoFaturamentoBaseModel identificadorRegistro, IDbTransaction transaction = null)
			{
			string sql = @"SELECT 
						EMPRESA Empresa,
						ID_FATURAMENTO IdFaturamento,
						DESC_FATURAMENTO DescFaturamento
					FROM SCA_TIPO_FATURAMENTO 
					WHERE 
						EMPRESA = :Empresa
					AND ID_FATURAMENTO = :IdFaturamento";

			// Both Empresa and IdFaturamento on the identifier are bound, so the lookup needs the
			// full composite key.
			var result = DbContext.Obter<ScaTipoFaturamentoModel>(sql, identificadorRegistro, transaction);
			return result;
			}
        #endregion

        #region CRUD
        public string CriaRegistroScaTipoFaturamento(ScaTipoFaturamentoModel registro, IDbTransaction transaction = null)
			{
			string sql = @"INSERT INTO SCA_TIPO_FATURAMENTO (
					EMPRESA,
					ID_FATURAMENTO,
					DESC_FATURAMENTO)
					VALUES (
					:Empresa,
					:IdFaturamento,
					:DescFaturamento)";

            // This overwrites any IdFaturamento the caller set, so the inserted row gets the
            // number returned by BuscaProximoNumero. The other arguments to that call are fixed
            // values.
            registro.IdFaturamento = funcoes.BuscaProximoNumero(1, 1, "SCA_TIPO_FATURAMENTO", "ID_FATURAMENTO", 1, "", 0);

			if (DbContext.Execute(sql, registro, transaction) > 0)
				return "Registro gravado com sucesso";

			return "Nenhum registro foi gravado";
			}

		public string AlteraRegistroScaTipoFaturamento(ScaTipoFaturamentoModel registro, ScaTipoFaturamentoBaseModel identificadorRegistro, IDbTransaction transaction = null)
			{
			// Both key columns are in the SET list, so a row can move to another company or id.
			// The WHERE matches the old pair through the Original values carried by the update
			// model.
			string sql = @"UPDATE SCA_TIPO_FATURAMENTO SET 
						EMPRESA = :Empresa,
						ID_FATURAMENTO = :IdFaturamento,
						DESC_FATURAMENTO = :DescFaturamento
					WHERE
						EMPRESA = :OriginalEmpresa
					AND ID_FATURAMENTO = :OriginalIdFaturamento";

			try
				{
				if (DbContext.Execute(sql, new ScaTipoFaturamentoUpdateModel(registro, identificadorRegistro), transaction) > 0)
					return "Registro atualizado com sucesso";

				return "Nenhum registro foi atualizado";
				}
			catch (Exception ex)
				{
				throw new ExceptionManager.BeltaroException(@"Erro ao atualizar registro na tabela 'SCA_TIPO_FATURAMENTO'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString());
				}
			}

		public string ExcluiRegistroScaTipoFaturamento(int Empresa, int IdFaturamento, IDbTransaction transaction = null)
			{
			string sql = @"DELETE FROM SCA_TIPO_FATURAMENTO WHERE EMPRESA = :Empresa
					AND ID_FATURAMENTO = :IdFaturamento";

			
			try
				{
				// A model carrying only the two key values is the parameter object. For example,
				// Empresa 1 and IdFaturamento 5 delete only rows matching that exact pair.
				int retorno = DbContext.Execute(sql, new ScaTipoFaturamentoModel { Empresa = Empresa,IdFaturamento= IdFaturamento }, transaction);

				if (retorno > 0)
					return $"{retorno} registro(s) excluído(s) com sucesso";

				return "Nenhum registro foi excluído.";
				}
			catch (Exception ex)
				{
				throw new ExceptionManager.BeltaroException(@"Erro ao excluir registro na tabela 'SCA_TIPO_FATURAMENTO'." + ex.ToString());
				}
			}
		#endregion
		}
    }
