/*
 * Reads and writes rows of the RENNOTIA_ETAPA table through the DbContext inherited from
 * BaseModulo, with each method holding its own SQL whose :parameters are filled from the
 * properties of the object it passes. Reads map columns onto RennotiaEtapaModel by alias. Writes
 * turn the affected row count into a Portuguese status message, and update and delete wrap
 * database errors in a BeltaroException. Every data method takes an optional transaction, so a
 * caller can group several calls into one unit of work, while SelRegistro configures and runs a
 * selection component over the same table.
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
	/// Data access for the RENNOTIA_ETAPA table: list, read by key, insert, update, delete and a
	/// selection dialog.
	/// </summary>
	public class RennotiaEtapaModulo : BaseModulo
	{
		/// <summary>
		/// Passes a null context on to BaseModulo through the other constructor.
		/// </summary>
		public RennotiaEtapaModulo() : this(null)
		{
		}

		public RennotiaEtapaModulo(IMelveLinDbContext dbContext) : base(dbContext)
		{
		}

		public List<RennotiaEtapaModel> ObterListaRennotiaEtapa(IDbTransaction transaction = null)
		{
			// The column aliases match the RennotiaEtapaModel property names, so renaming either side
			// stops the value from being filled.
			const string selectCommand = @"SELECT 
						COD_ETAPA CodEtapa,
						DES_ETAPA DesEtapa
					FROM RENNOTIA_ETAPA";

			return DbContext.ObterLista<RennotiaEtapaModel>(selectCommand, new { }, transaction);
		}

		public RennotiaEtapaModel ObterRegistroRennotiaEtapa(RennotiaEtapaBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			// The :CodEtapa parameter is read from identificadorRegistro, so only its key property
			// needs a value.
			const string selectCommand = @"SELECT 
						COD_ETAPA CodEtapa,
						DES_ETAPA DesEtapa
					FROM RENNOTIA_ETAPA 
					WHERE 
						COD_ETAPA = :CodEtapa";

			return DbContext.Obter<RennotiaEtapaModel>(selectCommand, identificadorRegistro, transaction);
		}

		public string CriaRegistroRennotiaEtapa(RennotiaEtapaModel registro, IDbTransaction transaction = null)
		{
			const string insertCommand = @"INSERT INTO RENNOTIA_ETAPA (
					COD_ETAPA,
					DES_ETAPA)
					VALUES (
					:CodEtapa,
					:DesEtapa)";

			// There is no try/catch here, so any exception from Execute reaches the caller
			// unwrapped; a row count of zero gives the second message instead.
			if (DbContext.Execute(insertCommand, registro, transaction) > 0)
				return "Registro gravado com sucesso";

			return "Nenhum registro foi gravado";
		}

		public string AlteraRegistroRennotiaEtapa(RennotiaEtapaModel registro, RennotiaEtapaBaseModel identificadorRegistro, IDbTransaction transaction = null)
		{
			// The WHERE uses OriginalCodEtapa while SET writes CodEtapa, so the key itself can
			// change: editing stage 3 to code 5 finds the row by 3 and stores 5.
			const string updateCommand = @"UPDATE RENNOTIA_ETAPA SET 
						COD_ETAPA = :CodEtapa,
						DES_ETAPA = :DesEtapa
					WHERE
						COD_ETAPA = :OriginalCodEtapa";

			try
			{
				// RennotiaEtapaUpdateModel carries the new values plus OriginalCodEtapa taken from
				// identificadorRegistro; if no row has that key, a message is returned instead of
				// an exception.
				if (DbContext.Execute(updateCommand, new RennotiaEtapaUpdateModel(registro, identificadorRegistro), transaction) > 0)
					return "Registro atualizado com sucesso";

				return "Nenhum registro foi atualizado";
			}
			catch (Exception ex)
			{
				throw new BeltaroException("Erro ao atualizar registro na tabela 'RENNOTIA_ETAPA'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString(), "", null, 412);
			}
		}

		public string ExcluiRegistroRennotiaEtapa(int CodEtapa, IDbTransaction transaction = null)
		{
			const string deleteCommand = @"DELETE FROM RENNOTIA_ETAPA WHERE COD_ETAPA = :CodEtapa";

			try
			{
				// A model with only CodEtapa set acts as the parameter object that supplies
				// :CodEtapa.
				int quantidadeRegistrosExcluidos = DbContext.Execute(deleteCommand, new RennotiaEtapaModel { CodEtapa = CodEtapa }, transaction);

				// The count is put into the message, e.g. 1 gives "1 registro(s) excluído(s) com
				// sucesso".
				if (quantidadeRegistrosExcluidos > 0)
					return quantidadeRegistrosExcluidos + " registro(s) excluído(s) com sucesso";

				return "Nenhum registro foi excluído.";
			}
			catch (Exception ex)
			{
				throw new BeltaroException("Erro ao excluir registro na tabela 'RENNOTIA_ETAPA'." + ex.ToString(), null, 412);
			}
		}

		public Utils.CNPComponentes.SelRegistro SelRegistro()
		{
			string sql;

			sql = "SELECT COD_ETAPA, DES_ETAPA FROM RENNOTIA_ETAPA ";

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

			// All settings are assigned before execute() runs, and the key label in fCampoChave
			// matches the first Colunas entry, "Cód.".
			result.execute();

			return result;
		}
	}
}
