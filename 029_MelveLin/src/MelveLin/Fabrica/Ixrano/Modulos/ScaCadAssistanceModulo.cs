/*
 * Reads and writes rows of SCA_CAD_ASSISTANCE through the inherited DbContext. Each method builds
 * SQL with :Name placeholders and passes it a parameter object whose members fill those
 * placeholders by name, optionally inside the caller's transaction. The read methods return all
 * rows, one row by ID_ASSISTANCE, a filtered list joined to client and dealer tables, or an export
 * list of active rows. The write methods report the affected-row count as a Portuguese status
 * string. Update and delete failures are rethrown as BeltaroException with code 412.
 */
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Results.Fabrica.Ixrano;
using MelveLin.DTO.Results.Fabrica.Scania;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.Fabrica.Ixrano.Modulos
{
  public class ScaCadAssistanceModulo : BaseModulo
  {
    public ScaCadAssistanceModulo() : this(null) { }

    public ScaCadAssistanceModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

    /// <summary>
    /// Returns every row with no filter. Each column is aliased to the model's property name, which
    /// is what lets the rows map onto ScaCadAssistanceModel.
    /// </summary>
    public List<ScaCadAssistanceModel> ObterListaScaCadAssistance(IDbTransaction transaction = null)
    {
      var sql = @"SELECT 
						ID_ASSISTANCE IdAssistance,
						EMPRESA Empresa,
						REVENDA Revenda,
						ID_CLIENTE IdCliente,
						REVENDA_RESP RevendaResp,
						GOP_CONSULTA GopConsulta,
						GOP_LBRANCA GopLbranca,
						GOP_LBRANCA_EXPEDIENTE GopLbrancaExpediente,
						VALOR_ADICIONAL ValorAdicional,
						DTA_VALIDADE DtaValidade,
						SITUACAO Situacao,
						DTA_ATUALIZA_IXRANO DtaAtualizaIxrano,
						DTA_ALTERACAO DtaAlteracao,
						DTA_INATIVACAO DtaInativacao
					FROM SCA_CAD_ASSISTANCE";
      return DbContext.ObterLista<ScaCadAssistanceModel>(sql, new { }, transaction, true);
    }

    /// <summary>
    /// Only the IdAssistance member of identificadorRegistro is bound, through :IdAssistance.
    /// </summary>
    public ScaCadAssistanceModel ObterRegistroScaCadAssistance(ScaCadAssistanceBaseModel identificadorRegistro, IDbTransaction transaction = null)
    {
      var sql = @"SELECT 
						ID_ASSISTANCE IdAssistance,
						EMPRESA Empresa,
						REVENDA Revenda,
						ID_CLIENTE IdCliente,
						REVENDA_RESP RevendaResp,
						GOP_CONSULTA GopConsulta,
						GOP_LBRANCA GopLbranca,
						GOP_LBRANCA_EXPEDIENTE GopLbrancaExpediente,
						VALOR_ADICIONAL ValorAdicional,
						DTA_VALIDADE DtaValidade,
						SITUACAO Situacao,
						DTA_ATUALIZA_IXRANO DtaAtualizaIxrano,
						DTA_ALTERACAO DtaAlteracao,
						DTA_INATIVACAO DtaInativacao
					FROM SCA_CAD_ASSISTANCE 
					WHERE 
						ID_ASSISTANCE = :IdAssistance";
      return DbContext.Obter<ScaCadAssistanceModel>(sql, identificadorRegistro, transaction);
    }

    public string CriaRegistroScaCadAssistance(ScaCadAssistanceModel registro, IDbTransaction transaction = null)
    {
      var sql = @"INSERT INTO SCA_CAD_ASSISTANCE (
					ID_ASSISTANCE,
					EMPRESA,
					REVENDA,
					ID_CLIENTE,
					REVENDA_RESP,
					GOP_CONSULTA,
					GOP_LBRANCA,
					GOP_LBRANCA_EXPEDIENTE,
					VALOR_ADICIONAL,
					DTA_VALIDADE,
					SITUACAO,
					DTA_ATUALIZA_IXRANO,
					DTA_ALTERACAO,
					DTA_INATIVACAO)
					VALUES (
					:IdAssistance,
					:Empresa,
					:Revenda,
					:IdCliente,
					:RevendaResp,
					:GopConsulta,
					:GopLbranca,
					:GopLbrancaExpediente,
					:ValorAdicional,
					:DtaValidade,
					:Situacao,
					:DtaAtualizaIxrano,
					:DtaAlteracao,
					:DtaInativacao)";
      // The new key is written onto the caller's object before the insert runs, overwriting any
      // IdAssistance it already held. The caller keeps that value even if no row is written. The
      // transaction is not passed to this lookup.
      registro.IdAssistance = new Geral.FuncoesGerais().BuscaProximoNumero(1, 1, "SCA_CAD_ASSISTANCE", "ID_ASSISTANCE", 1);
      // Execute returns the affected-row count. Any positive count is reported as success.
      if (DbContext.Execute(sql, registro, transaction) > 0)
        return "Registro gravado com sucesso";
      else
        return "Nenhum registro foi gravado";
    }

    public string AlteraRegistroScaCadAssistance(ScaCadAssistanceModel registro, ScaCadAssistanceBaseModel identificadorRegistro, IDbTransaction transaction = null)
    {
      // ID_ASSISTANCE is in the SET list, so an update can change the key. The WHERE clause
      // matches the old key through :OriginalIdAssistance. For example, renumbering row 5 to 7
      // means registro carries 7 and identificadorRegistro carries 5.
      var sql = @"UPDATE SCA_CAD_ASSISTANCE SET 
						ID_ASSISTANCE = :IdAssistance,
						EMPRESA = :Empresa,
						REVENDA = :Revenda,
						ID_CLIENTE = :IdCliente,
						REVENDA_RESP = :RevendaResp,
						GOP_CONSULTA = :GopConsulta,
						GOP_LBRANCA = :GopLbranca,
						GOP_LBRANCA_EXPEDIENTE = :GopLbrancaExpediente,
						VALOR_ADICIONAL = :ValorAdicional,
						DTA_VALIDADE = :DtaValidade,
						SITUACAO = :Situacao,
						DTA_ATUALIZA_IXRANO = :DtaAtualizaIxrano,
						DTA_ALTERACAO = :DtaAlteracao,
						DTA_INATIVACAO = :DtaInativacao
					WHERE
						ID_ASSISTANCE = :OriginalIdAssistance";

      try
      {
        // ScaCadAssistanceUpdateModel merges the new values and the original key into one
        // parameter object, because the SQL needs both the SET values and :OriginalIdAssistance.
        if (DbContext.Execute(sql, new ScaCadAssistanceUpdateModel(registro, identificadorRegistro), transaction) > 0)
          return "Registro atualizado com sucesso";
        else
          return "Nenhum registro foi atualizado";
      }
      catch (System.Exception erro)
      {
        // The text of the original exception is appended to the message, and the status code is
        // 412.
        throw new BeltaroException("Erro ao atualizar registro na tabela 'SCA_CAD_ASSISTANCE'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + erro, "", null, 412, "", null);
      }
    }

    public string ExcluiRegistroScaCadAssistance(int IdAssistance, IDbTransaction transaction = null)
    {
      var sql = "DELETE FROM SCA_CAD_ASSISTANCE WHERE ID_ASSISTANCE = :IdAssistance";
      try
      {
        // The bare int is wrapped in a model so that its IdAssistance member binds to
        // :IdAssistance. The row count is then echoed in the success message.
        var rows = DbContext.Execute(sql, new ScaCadAssistanceModel { IdAssistance = IdAssistance }, transaction);
        if (rows > 0)
          return $"{rows} registro(s) excluído(s) com sucesso";
        else
          return "Nenhum registro foi excluído.";
      }
      catch (System.Exception erro)
      {
        throw new BeltaroException("Erro ao excluir registro na tabela 'SCA_CAD_ASSISTANCE'." + erro, (System.Diagnostics.StackTrace)null, 412, "", null);
      }
    }

    public List<ScaCadAssistanceResult> ObtemListaScaCadAssistance(ScaCadAssistanceRequest filtro, IDbTransaction transaction = null)
    {
      // The LEFT JOINs keep assistance rows that have no matching client or dealer. Any SITUACAO
      // other than 'A', including null, is shown as 'Inativo'. WHERE 1 = 1 lets every optional
      // filter below begin with AND.
      var sql = @"SELECT 
						sca.ID_ASSISTANCE IdAssistance,
						sca.EMPRESA Empresa,
						sca.REVENDA Revenda,
						fc.NOME NomeCliente,
						fpj.CGC CnpjCliente,
						gr.RAZAO_SOCIAL NomeRevenda,
						sca.SITUACAO CodSituacao,
						CASE sca.SITUACAO
							WHEN 'A' THEN 'Ativo'
							ELSE 'Inativo'
						END AS DescSituacao
					FROM SCA_CAD_ASSISTANCE sca
						LEFT JOIN FAT_CLIENTE fc ON sca.ID_CLIENTE = fc.CLIENTE
						LEFT JOIN FAT_PESSOA_JURIDICA fpj ON sca.ID_CLIENTE = fpj.CLIENTE
						LEFT JOIN GER_REVENDA gr ON (sca.REVENDA = gr.REVENDA AND sca.EMPRESA = gr.EMPRESA)
					WHERE 1 = 1";

      // String filters are skipped when they are null or empty, and the other filters when they
      // are null. Filtering on a joined column drops rows whose join found no match.
      if (!string.IsNullOrEmpty(filtro.CnpjCliente))
        sql += " AND fpj.CGC = :CnpjCliente";
      if (filtro.CodSituacao != null)
        sql += " AND sca.SITUACAO = :CodSituacao";
      if (filtro.Empresa != null)
        sql += " AND sca.EMPRESA = :Empresa";
      if (!string.IsNullOrEmpty(filtro.NomeCliente))
      {
        // This rewrites the caller's filtro, so "abc" becomes "%abc%" and matches any name
        // containing it. Reusing the same object wraps the value again.
        filtro.NomeCliente = $"%{filtro.NomeCliente}%";
        sql += " AND fc.NOME LIKE :NomeCliente";
      }
      if (filtro.Revenda != null)
        sql += " AND sca.REVENDA = :Revenda";

      return DbContext.ObterLista<ScaCadAssistanceResult>(sql, filtro, transaction, true);
    }

    /// <summary>
    /// Selects ID_CLIENTE itself, so a match yields the same idCliente that was passed in.
    /// </summary>
    public int PesquisaIdClienteScaCadAssistance(int idCliente, IDbTransaction transaction = null)
    {
      var sql = @"SELECT ID_CLIENTE IdCliente
						FROM SCA_CAD_ASSISTANCE sca 
						WHERE ID_CLIENTE = :idCliente";
      return DbContext.ExecuteScalar<int>(sql, new { idCliente }, transaction);
    }

    public List<ScaCadAssistenceAtualizaListaResult> ObterListaSetGOPDealer(IDbTransaction transaction = null)
    {
      // Only rows with SITUACAO 'A' are returned. The INNER JOIN to FAT_CLIENTE also drops any
      // assistance row without a client. e_CustomerID takes the individual's CPF as text when a
      // FAT_PESSOA_FISICA row exists, and otherwise the company CGC. e_IsHomeDealer is 'Y' only
      // when the row's EMPRESA and REVENDA both equal the client's origin. e_GOP_Value is
      // VALOR_SAINT plus VALOR_ADICIONAL when GOP_LBRANCA is 'S' and GOP_CONSULTA is 'N'; a null
      // addition counts as 0, so 100 + null gives 100. When both are 'S' it is '0.00', and
      // otherwise null. e_Remarks is null for any GOP_CONSULTA other than 'S'.
      var sql = @"SELECT 
						sca.ID_ASSISTANCE AS IdAssistance, 
						COALESCE(
							CAST(fpf.CPF AS VARCHAR),
							fpj.CGC) e_CustomerID, 
						sp.NUMERO_DN AS e_DealerId, 
						CASE WHEN (sca.EMPRESA = fc.EMPRESA_ORIGEM AND sca.REVENDA = fc.REVENDA_ORIGEM) THEN 'Y'
							 ELSE 'N'
						END AS e_IsHomeDealer,
						CASE WHEN (sca.GOP_LBRANCA = 'S' AND sca.GOP_CONSULTA = 'N') THEN (sp.VALOR_SAINT + COALESCE(sca.VALOR_ADICIONAL, 0))
							 WHEN (sca.GOP_LBRANCA = 'S' AND sca.GOP_CONSULTA = 'S') THEN '0.00'
							 ELSE NULL
						END AS e_GOP_Value, 
						sca.DTA_VALIDADE AS e_GOP_ValidityDate, 
						CASE sca.GOP_CONSULTA
							WHEN 'S' THEN 'Lista Branca valida durante horario do expediente'
							WHEN 'N' THEN NULL
						END AS e_Remarks 
						FROM 
						SCA_CAD_ASSISTANCE sca
						LEFT JOIN FAT_PESSOA_FISICA fpf
						ON sca.ID_CLIENTE = fpf.CLIENTE
						LEFT JOIN FAT_PESSOA_JURIDICA fpj
						ON sca.ID_CLIENTE = fpj.CLIENTE 
						LEFT JOIN SCA_PARAMETRO sp
							ON sca.EMPRESA = sp.EMPRESA
							AND sca.REVENDA = sp.REVENDA  
						INNER JOIN FAT_CLIENTE fc
							ON sca.ID_CLIENTE = fc.CLIENTE 
						WHERE 
						sca.SITUACAO = 'A' ";
      return DbContext.ObterLista<ScaCadAssistenceAtualizaListaResult>(sql, new { }, transaction, true);
    }
    /// <summary>
    /// Sets only DTA_ATUALIZA_IXRANO, leaving every other column unchanged.
    /// </summary>
    public string AlteraDtaAtualizaIxranoScaCadAssistance(System.DateTime dtaAtualizaIxrano, int idAssistance, IDbTransaction transaction = null)
    {
      var sql = @"UPDATE SCA_CAD_ASSISTANCE SET
						DTA_ATUALIZA_IXRANO = :DtaAtualizaIxrano
					WHERE
						ID_ASSISTANCE = :IdAssistance";
      try
      {
        // The anonymous members are bound to :DtaAtualizaIxrano and :IdAssistance, so the
        // parameter lookup must ignore case.
        if (DbContext.Execute(sql, new { dtaAtualizaIxrano, idAssistance }, transaction) > 0)
          return "Registro atualizado com sucesso";
        else
          return "Nenhum registro foi atualizado";
      }
      catch (System.Exception erro)
      {
        // Same 412 wrapping as the full update, with a message naming the single column.
        throw new BeltaroException("Erro ao atualizar DTA_ATUALIZA_IXRANO na tabela 'SCA_CAD_ASSISTANCE'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + erro, "", null, 412, "", null);
      }
    }
  }
}
