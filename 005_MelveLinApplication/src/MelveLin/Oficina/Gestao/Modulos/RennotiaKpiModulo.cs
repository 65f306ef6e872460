/*
 * Reads and writes rows of the RENNOTIA_KPI indicator table through the DbContext inherited from
 * BaseModulo, binding each statement's :parameters to properties of the object passed with it. The
 * list and single-row reads map COD_KPI and DES_KPI onto RennotiaKpiModel by alias. Insert, update
 * and delete return a status message based on how many rows changed, and update and delete wrap
 * failures in BeltaroException with the inner exception text appended. SelRegistro sets up and
 * runs a selection component that lists the indicators.
 */
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;
using System.Data;
using MelveLin.DTO.Models.Oficina.Gestao;
using System;
using MelveLin.ExceptionManager;
namespace MelveLin.Oficina.Gestao.Modulos
{
	/// <summary>
	/// Data access for the RENNOTIA_KPI indicator list: list, read by key, insert, update, delete and a
	/// selection dialog.
	/// </summary>
	public class RennotiaKpiModulo : BaseModulo
	{
		/// <summary>
		/// Passes a null context on to BaseModulo through the other constructor.
		/// </summary>
		public RennotiaKpiModulo() : this(null)
		{
		}

		public RennotiaKpiModulo(IMelveLinDbContext dbContext) : base(dbContext)
		{
		}

		public List<RennotiaKpiModel> ObterListaRennotiaKpi(IDbTransaction transaction = null)
		{
			// The aliases CodKpi and DesKpi have to stay equal to the RennotiaKpiModel property names
			// for the mapping.
			const string selectCommand = @"SELECT 
						COD_KPI CodKpi,
						DES_KPI DesKpi
					FROM RENNOTIA_KPI";

			return DbContext.ObterLista<RennotiaKpiModel>(selectCommand, new { }, transaction);
		}

		public RennotiaKpiModel ObterRegistroRennotiaKpi(RennotiaKpiBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			// Only the CodKpi property of identificadorRegistro is bound, as :CodKpi.
			const string selectCommand = @"SELECT 
						COD_KPI CodKpi,
						DES_KPI DesKpi
					FROM RENNOTIA_KPI 
					WHERE 
						COD_KPI = :CodKpi";

			return DbContext.Obter<RennotiaKpiModel>(selectCommand, identificadorRegistro, transaction);
		}

		public string CriaRegistroRennotiaKpi(RennotiaKpiModel registro, IDbTransaction transaction = null)
		{
			const string insertCommand = @"INSERT INTO RENNOTIA_KPI (
					COD_KPI,
					DES_KPI)
					VALUES (
					:CodKpi,
					:DesKpi)";

			// Any exception from Execute reaches the caller unwrapped, and a row count of zero
			// gives the second message.
			if (DbContext.Execute(insertCommand, registro, transaction) > 0)
				return "Registro gravado com sucesso";

			return "Nenhum registro foi gravado";
		}

		public string AlteraRegistroRennotiaKpi(RennotiaKpiModel registro, RennotiaKpiBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			// Because the WHERE uses OriginalCodKpi and SET writes CodKpi, an update can change
			// the indicator's key, e.g. moving code 2 to 7.
			const string updateCommand = @"UPDATE RENNOTIA_KPI SET 
						COD_KPI = :CodKpi,
						DES_KPI = :DesKpi
					WHERE
						COD_KPI = :OriginalCodKpi";

			try
			{
				// RennotiaKpiUpdateModel joins the new values with the original key from
				// identificadorRegistro.
				if (DbContext.Execute(updateCommand, new RennotiaKpiUpdateModel(registro, identificadorRegistro), transaction) > 0)
					return "Registro atualizado com sucesso";

				return "Nenhum registro foi atualizado";
			}
			catch (Exception ex)
			{
				throw new BeltaroException("Erro ao atualizar registro na tabela 'RENNOTIA_KPI'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString(), "", null, 412);
			}
		}

		public string ExcluiRegistroRennotiaKpi(int CodKpi, IDbTransaction transaction = null)
		{
			const string deleteCommand = @"DELETE FROM RENNOTIA_KPI WHERE COD_KPI = :CodKpi";

			try
			{
				// A model with only CodKpi set serves as the parameter object for :CodKpi.
				int quantidadeRegistrosExcluidos = DbContext.Execute(deleteCommand, new RennotiaKpiModel { CodKpi = CodKpi }, transaction);

				if (quantidadeRegistrosExcluidos > 0)
					return quantidadeRegistrosExcluidos + " registro(s) excluído(s) com sucesso";

				return "Nenhum registro foi excluído.";
			}
			catch (Exception ex)
			{
				throw new BeltaroException("Erro ao excluir registro na tabela 'RENNOTIA_KPI'." + ex.ToString(), null, 412);
			}
		}

		public Utils.CNPComponentes.SelRegistro SelRegistro(int Empresa, int Revenda)
		{
			string sql;

			// The query has no filter or ORDER BY, so every indicator is listed in whatever order
			// the database returns them.
			sql = "SELECT COD_KPI, DES_KPI FROM RENNOTIA_KPI ";

			var result = new Utils.CNPComponentes.SelRegistro();

			result.fChaveTipoString = false;
			result.fCaption = "Selecione um registro";
			result.fCampoChave = "Cód.";
			result.fSeparadorCampo = ".";
			result.fSeparadorRegistro = ",";
			result.fCommandText = sql;
			result.Colunas = new string[] { "Cód.", "Descrição" };
			result.fIndice = 0;
			result.fMultiplaEscolha = false;
			result.fSelecionados = "";

			// execute() runs after the SQL, caption, key label and the two column titles are all
			// assigned.
			result.execute();

			return result;
		}
	}
}
