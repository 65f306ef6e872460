/*
 * Reads and writes rows of the GER_IMPRESSAO_ROMANEIO table through the DbContext inherited from
 * BaseModulo. The read methods alias each column to a property name of GerImpressaoRomaneioModel
 * so the returned rows map onto model objects. The write methods bind ":Name" placeholders from
 * the properties of the model object they are given. Insert works out the next ID itself. Update
 * and delete wrap any database failure in a BeltaroException. Every method accepts an optional
 * transaction, which is passed through so the calls can share one unit of work.
 */
namespace MelveLin.Application.Geral;

using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Requests.Geral;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Data;

public class GerImpressaoRomaneioModulo : BaseModulo
{
	public List<GerImpressaoRomaneioModel> ObterListaGerImpressaoRomaneio(IDbTransaction transaction = null)
	{
		// The query has no WHERE clause, so every row of the table is returned.
		string sql = $"SELECT ID Id," +
					$"\n\t\t\t\t\tEMPRESA Empresa," +
					$"\n\t\t\t\t\tREVENDA Revenda," +
					$"\n\t\t\t\t\tIMPRESSORA Impressora," +
					$"\n\t\t\t\t\tCONTATO Contato," +
					$"\n\t\t\t\t\tROMANEIO Romaneio," +
					$"\n\t\t\t\t\tTIPO_ROMANEIO TipoRomaneio," +
					$"\n\t\t\t\t\tDATA_SOLICITACAO DataSolicitacao," +
					$"\n\t\t\t\t\tUSUARIO_SOLICITACAO UsuarioSolicitacao," +
					$"\n\t\t\t\t\tDATA_IMPRESSAO DataImpressao," +
					$"\n\t\t\t\t\tUSUARIO_IMPRESSAO UsuarioImpressao" +
					$" FROM GER_IMPRESSAO_ROMANEIO ";

		// The SQL has no placeholders, so an empty anonymous object is passed as the parameter
		// set.
		var arg = new { };
		List<GerImpressaoRomaneioModel> result = DbContext.ObterLista<GerImpressaoRomaneioModel>(sql, arg, transaction);

		return result;
	}
	public List<GerImpressaoRomaneioModel> ObterListaGerImpressaoRomaneioPorImpressoras(GerImpressaoRomaneioRequest dados, IDbTransaction transaction = null)
	{
		// Selects the dialect name that DataPSql uses to format date literals; any connection that
		// is not SQL Server is treated as Oracle.
		string tipoBancoDados = DbContext.IsSqlServer() ? "SQLSERVER" : "ORACLE";

		// The printer filter is the only condition in the WHERE clause, so the date conditions
		// below can be appended with a leading AND.
		string sql = $"SELECT ID Id," +
					$"\n\t\t\t\t\tEMPRESA Empresa," +
					$"\n\t\t\t\t\tREVENDA Revenda," +
					$"\n\t\t\t\t\tIMPRESSORA Impressora," +
					$"\n\t\t\t\t\tCONTATO Contato," +
					$"\n\t\t\t\t\tROMANEIO Romaneio," +
					$"\n\t\t\t\t\tTIPO_ROMANEIO TipoRomaneio," +
					$"\n\t\t\t\t\tDATA_SOLICITACAO DataSolicitacao," +
					$"\n\t\t\t\t\tUSUARIO_SOLICITACAO UsuarioSolicitacao," +
					$"\n\t\t\t\t\tDATA_IMPRESSAO DataImpressao," +
					$"\n\t\t\t\t\tUSUARIO_IMPRESSAO UsuarioImpressao" +
					$" FROM GER_IMPRESSAO_ROMANEIO " +
					$"\n\t\t\t\t\tWHERE {CNPUtils.AjustaInSelect("IMPRESSORA", dados.Impressoras)}";

		// Each date bound is added only when it has a value and is inclusive. For example, with
		// only DataFim set, the query keeps rows whose DATA_SOLICITACAO is on or before that
		// value, with no lower limit.
		if (dados.DataInicio.HasValue)
			sql += $" AND DATA_SOLICITACAO >= {CNPUtils.DataPSql(dados.DataInicio.Value, tipoBancoDados)}";
		if (dados.DataFim.HasValue)
			sql += $" AND DATA_SOLICITACAO <= {CNPUtils.DataPSql(dados.DataFim.Value, tipoBancoDados)}";


		var arg = new { };
		List<GerImpressaoRomaneioModel> result = DbContext.ObterLista<GerImpressaoRomaneioModel>(sql, arg, transaction);

		return result;
	}

	public GerImpressaoRomaneioModel ObterRegistroGerImpressaoRomaneio(GerImpressaoRomaneioBaseModel identificadorRegistro, IDbTransaction transaction = null)
	{
		string sql = $"SELECT ID Id," +
					$"\n\t\t\t\t\tEMPRESA Empresa," +
					$"\n\t\t\t\t\tREVENDA Revenda," +
					$"\n\t\t\t\t\tIMPRESSORA Impressora," +
					$"\n\t\t\t\t\tCONTATO Contato," +
					$"\n\t\t\t\t\tROMANEIO Romaneio," +
					$"\n\t\t\t\t\tTIPO_ROMANEIO TipoRomaneio," +
					$"\n\t\t\t\t\tDATA_SOLICITACAO DataSolicitacao," +
					$"\n\t\t\t\t\tUSUARIO_SOLICITACAO UsuarioSolicitacao," +
					$"\n\t\t\t\t\tDATA_IMPRESSAO DataImpressao," +
					$"\n\t\t\t\t\tUSUARIO_IMPRESSAO UsuarioImpressao" +
					$" FROM GER_IMPRESSAO_ROMANEIO WHERE ID = :Id";

		// The :Id placeholder is bound from the Id property of identificadorRegistro, and Obter
		// returns the single mapped row.
		GerImpressaoRomaneioModel result = DbContext.Obter<GerImpressaoRomaneioModel>(sql, identificadorRegistro, transaction);

		return result;
	}

	public string CriaRegistroGerImpressaoRomaneio(GerImpressaoRomaneioModel registro, bool? confirmaSubstituicao = null, IDbTransaction transaction = null)
	{
		// The next key is MAX(ID) + 1; if the highest ID is 41, the new row gets 42. On an empty
		// table MAX yields NULL, so chave is null and GetValueOrDefault(1) below makes the first
		// ID 1. The lookup runs on the caller's transaction.
		int? chave = DbContext.ObterScalar<int?>($"(select(CAST(MAX(ID) as numeric(5)) + 1)" +
			$"  FROM GER_IMPRESSAO_ROMANEIO)", null, transaction);
		// The computed ID is written directly into the SQL text, while the other ten columns are
		// bound from registro's properties.
		string sql = $"INSERT INTO GER_IMPRESSAO_ROMANEIO (ID," +
					$"\n\t\t\t\t\tEMPRESA," +
					$"\n\t\t\t\t\tREVENDA," +
					$"\n\t\t\t\t\tIMPRESSORA," +
					$"\n\t\t\t\t\tCONTATO," +
					$"\n\t\t\t\t\tROMANEIO," +
					$"\n\t\t\t\t\tTIPO_ROMANEIO," +
					$"\n\t\t\t\t\tDATA_SOLICITACAO," +
					$"\n\t\t\t\t\tUSUARIO_SOLICITACAO," +
					$"\n\t\t\t\t\tDATA_IMPRESSAO," +
					$"\n\t\t\t\t\tUSUARIO_IMPRESSAO) VALUES ({chave.GetValueOrDefault(1)}," +
					$"\n\t\t\t\t\t:Empresa," +
					$"\n\t\t\t\t\t:Revenda," +
					$"\n\t\t\t\t\t:Impressora," +
					$"\n\t\t\t\t\t:Contato," +
					$"\n\t\t\t\t\t:Romaneio," +
					$"\n\t\t\t\t\t:TipoRomaneio," +
					$"\n\t\t\t\t\t:DataSolicitacao," +
					$"\n\t\t\t\t\t:UsuarioSolicitacao," +
					$"\n\t\t\t\t\t:DataImpressao," +
					$"\n\t\t\t\t\t:UsuarioImpressao)";

		// The outcome is reported as a message string chosen by the affected-row count, not as a
		// boolean.
		int affectedRows = DbContext.Execute(sql, registro, transaction);
		if (affectedRows > 0)
			return "Registro gravado com sucesso";

		return "Nenhum registro foi gravado";
	}
	/// <summary>
	/// Overwrites every column except ID on the row whose ID equals registro.Id. If no row matches,
	/// the method returns the "nothing updated" message rather than throwing.
	/// </summary>
	public string AlteraRegistroGerImpressaoRomaneio(GerImpressaoRomaneioModel registro, IDbTransaction transaction = null)
	{
		string sql = $"UPDATE GER_IMPRESSAO_ROMANEIO SET" +
					$"\n\t\t\t\t\tEMPRESA = :Empresa," +
					$"\n\t\t\t\t\tREVENDA = :Revenda," +
					$"\n\t\t\t\t\tIMPRESSORA = :Impressora," +
					$"\n\t\t\t\t\tCONTATO = :Contato," +
					$"\n\t\t\t\t\tROMANEIO = :Romaneio," +
					$"\n\t\t\t\t\tTIPO_ROMANEIO = :TipoRomaneio," +
					$"\n\t\t\t\t\tDATA_SOLICITACAO = :DataSolicitacao," +
					$"\n\t\t\t\t\tUSUARIO_SOLICITACAO = :UsuarioSolicitacao," +
					$"\n\t\t\t\t\tDATA_IMPRESSAO = :DataImpressao," +
					$"\n\t\t\t\t\tUSUARIO_IMPRESSAO = :UsuarioImpressao" +
					$" WHERE ID = :Id";

		try
		{
			int affectedRows = DbContext.Execute(sql, registro, transaction);
			if (affectedRows > 0)
				return "Registro atualizado com sucesso";

			return "Nenhum registro foi atualizado";
		}
		catch (Exception ex)
		{
			// The wrapped message appends the full text of the original exception, and the value
			// 412 is passed along with it.
			throw new BeltaroException("Erro ao atualizar registro na tabela 'GER_IMPRESSAO_ROMANEIO'.Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString(), "", null, 412);
		}
	}
	public string ExcluiRegistroGerImpressaoRomaneio(int id, IDbTransaction transaction = null)
	{
		string sql = $"DELETE FROM GER_IMPRESSAO_ROMANEIO WHERE ID = :Id";

		try
		{
			// A model with only Id set is used to supply the :Id placeholder.
			var executhandoSql = DbContext.Execute(sql, new GerImpressaoRomaneioModel { Id = id }, transaction);

			if (executhandoSql > 0)
				return $"{executhandoSql}registro(s) excluído(s) com sucesso";

			return "Nenhum registro foi excluído.";
		}
		catch (Exception ex)
		{
			// Unlike the update path, only the message is passed to BeltaroException here.
			throw new BeltaroException("Erro ao excluir registro na tabela 'GER_IMPRESSAO_ROMANEIO'." + ex.ToString());
		}
	}

}
