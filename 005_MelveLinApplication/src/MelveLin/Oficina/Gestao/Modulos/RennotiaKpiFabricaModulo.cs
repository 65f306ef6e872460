/*
 * Reads and writes rows of RENNOTIA_KPI_FABRICA, where each record links a stage code and an
 * indicator code to a problem, its solution, how it is carried out, a responsible person and an
 * INATIVO flag. Each method passes its SQL and a parameter object to the inherited DbContext.
 * Reads map columns onto RennotiaKpiFabricaModel by alias, and writes turn the affected row count
 * into a status message, with update and delete rethrowing errors as BeltaroException. The list
 * and single-row reads return inactive rows too, while SelRegistro offers only rows with INATIVO =
 * 'N'.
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
	/// Data access for RENNOTIA_KPI_FABRICA, the improvement actions per indicator, each tied to a stage
	/// (COD_ETAPA) and an indicator (COD_KPI).
	/// </summary>
	public class RennotiaKpiFabricaModulo : BaseModulo
	{
		/// <summary>
		/// Passes a null context on to BaseModulo through the other constructor.
		/// </summary>
		public RennotiaKpiFabricaModulo() : this(null)
		{
		}

		public RennotiaKpiFabricaModulo(IMelveLinDbContext dbContext) : base(dbContext)
		{
		}

		public List<RennotiaKpiFabricaModel> ObterListaRennotiaKpiFabrica(IDbTransaction transaction = null)
		{
			// Every alias must equal a RennotiaKpiFabricaModel property name; INATIVO is read into
			// Inativo along with the other columns.
			const string selectCommand = @"SELECT 
						COD_KPI_FAB CodKpiFab,
						COD_ETAPA CodEtapa,
						PROBLEMA Problema,
						SOLUCAO Solucao,
						COMO Como,
						RESPONSAVEL Responsavel,
						COD_KPI CodKpi,
						INATIVO Inativo
					FROM RENNOTIA_KPI_FABRICA";

			return DbContext.ObterLista<RennotiaKpiFabricaModel>(selectCommand, new { }, transaction);
		}

		public RennotiaKpiFabricaModel ObterRegistroRennotiaKpiFabrica(RennotiaKpiFabricaBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			// The key comes from identificadorRegistro's CodKpiFab, and all eight columns are read
			// into the full model.
			const string selectCommand = @"SELECT 
						COD_KPI_FAB CodKpiFab,
						COD_ETAPA CodEtapa,
						PROBLEMA Problema,
						SOLUCAO Solucao,
						COMO Como,
						RESPONSAVEL Responsavel,
						COD_KPI CodKpi,
						INATIVO Inativo
					FROM RENNOTIA_KPI_FABRICA 
					WHERE 
						COD_KPI_FAB = :CodKpiFab";

			return DbContext.Obter<RennotiaKpiFabricaModel>(selectCommand, identificadorRegistro, transaction);
		}

		public string CriaRegistroRennotiaKpiFabrica(RennotiaKpiFabricaModel registro, IDbTransaction transaction = null)
		{
			// The key is inserted from :CodKpiFab and is not produced by this statement, so the
			// caller's model has to carry it along with every other column, Inativo included.
			const string insertCommand = @"INSERT INTO RENNOTIA_KPI_FABRICA (
					COD_KPI_FAB,
					COD_ETAPA,
					PROBLEMA,
					SOLUCAO,
					COMO,
					RESPONSAVEL,
					COD_KPI,
					INATIVO)
					VALUES (
					:CodKpiFab,
					:CodEtapa,
					:Problema,
					:Solucao,
					:Como,
					:Responsavel,
					:CodKpi,
					:Inativo)";

			// Exceptions from Execute propagate unwrapped here; only update and delete convert
			// them into BeltaroException.
			if (DbContext.Execute(insertCommand, registro, transaction) > 0)
				return "Registro gravado com sucesso";

			return "Nenhum registro foi gravado";
		}

		public string AlteraRegistroRennotiaKpiFabrica(RennotiaKpiFabricaModel registro, RennotiaKpiFabricaBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			const string updateCommand = @"UPDATE RENNOTIA_KPI_FABRICA SET 
						COD_KPI_FAB = :CodKpiFab,
						COD_ETAPA = :CodEtapa,
						PROBLEMA = :Problema,
						SOLUCAO = :Solucao,
						COMO = :Como,
						RESPONSAVEL = :Responsavel,
						COD_KPI = :CodKpi,
						INATIVO = :Inativo
					WHERE
						COD_KPI_FAB = :OriginalCodKpiFab";

			try
			{
				// The update model adds OriginalCodKpiFab from identificadorRegistro, so the WHERE
				// finds the row by its old key while SET may give it a new COD_KPI_FAB.
				if (DbContext.Execute(updateCommand, new RennotiaKpiFabricaUpdateModel(registro, identificadorRegistro), transaction) > 0)
					return "Registro atualizado com sucesso";

				return "Nenhum registro foi atualizado";
			}
			catch (Exception ex)
			{
				throw new BeltaroException("Erro ao atualizar registro na tabela 'RENNOTIA_KPI_FABRICA'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString(), "", null, 412);
			}
		}

		public string ExcluiRegistroRennotiaKpiFabrica(int CodKpiFab, IDbTransaction transaction = null)
		{
			const string deleteCommand = @"DELETE FROM RENNOTIA_KPI_FABRICA WHERE COD_KPI_FAB = :CodKpiFab";

			try
			{
				// Only CodKpiFab is set, which is the one parameter the delete SQL reads.
				int quantidadeRegistrosExcluidos = DbContext.Execute(deleteCommand, new RennotiaKpiFabricaModel { CodKpiFab = CodKpiFab }, transaction);

				// A row count above zero is reported with its number; zero falls through to the
				// "nothing deleted" message.
				if (quantidadeRegistrosExcluidos > 0)
					return quantidadeRegistrosExcluidos + " registro(s) excluído(s) com sucesso";

				return "Nenhum registro foi excluído.";
			}
			catch (Exception ex)
			{
				throw new BeltaroException("Erro ao excluir registro na tabela 'RENNOTIA_KPI_FABRICA'." + ex.ToString(), null, 412);
			}
		}

		public Utils.CNPComponentes.SelRegistro SelRegistro()
		{
			string sql;

			// Unlike the list methods, the dialog lists only active rows (INATIVO = 'N'), sorted
			// by key, with the problem text as the description column.
			sql = "select COD_KPI_FAB, PROBLEMA from RENNOTIA_KPI_FABRICA where INATIVO = 'N' order by COD_KPI_FAB ";

			var result = new Utils.CNPComponentes.SelRegistro();

			result.fChaveTipoString = false;
			result.fCaption = "Selecione um registro";
			result.fCampoChave = "Cód.";
			result.fSeparadorCampo = ".";
			result.fSeparadorRegistro = ",";
			result.fCommandText = sql;
			result.Colunas = new string[] { "Cód.", "Problema" };
			result.fIndice = 0;
			result.fMultiplaEscolha = false;
			result.fSelecionados = "";

			// execute() runs after every field is set, as a single choice (fMultiplaEscolha false)
			// with no keys preselected.
			result.execute();

			return result;
		}
	}
}
