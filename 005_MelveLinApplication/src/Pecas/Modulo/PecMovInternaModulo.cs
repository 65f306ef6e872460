/*
 * Reads and writes rows of PEC_MOV_INTERNA, keyed by EMPRESA, REVENDA and ID, through the
 * DbContext inherited from BaseModulo, and counts rows whose STATUS_ENTRADA is 'P'. Each SQL text
 * uses :name placeholders whose names match the properties of the object passed with it. The
 * select columns are aliased with PecMovInternaModel property names. Every method takes an
 * optional transaction and hands it to DbContext unchanged, so a caller can run several of these
 * calls in one unit of work. PecParametroMovInternaModulo uses the two counting overloads to
 * decide when to send alerts and when to block access.
 */
using System;
using System.Collections.Generic;
using System.Data;
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Infra.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.ExceptionManager;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Http;



namespace MelveLin.Application.Pecas.Modulo
{
    /// <summary>
    /// Classe PecMovInterna
    /// </summary>
    public class PecMovInternaModulo : BaseModulo
    {
        /// <summary>
        /// Passes null as the context to the base constructor; PecParametroMovInternaModulo creates
        /// its instance of this class through this constructor.
        /// </summary>
        public PecMovInternaModulo() : this(null) { }

        /// <summary>
        /// Construtor de PecMovInternaModulo
        /// </summary>
        public PecMovInternaModulo(IMelveLinDbContext dbContext) : base(dbContext) { }
               
        /// <summary>
        /// Obtem a lista de PecMovInterna de acordo com as condições
        /// </summary>
        public List<PecMovInternaModel> ObterListaPecMovInterna(int empresa, int revenda, IDbTransaction transaction = null)
        {
            // Returns every row of one empresa/revenda pair, with no ID filter; the alias after
            // each column is spelled as the matching PecMovInternaModel property.
            var sql = @$"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						ID Id,
						ITEM_ESTOQUE ItemEstoque,
						QUANTIDADE Quantidade,
						VAL_TOTAL_ITEM ValTotalItem,
						NUMERO_NOTA_FISCAL_MI NumeroNotaFiscalMi,
						SERIE_NOTA_FISCAL_MI SerieNotaFiscalMi,
						TIPO_TRANSACAO_MI TipoTransacaoMi,
						CONTADOR_MI ContadorMi,
						DTA_NF_MI DtaNfMi,
						STATUS_MI StatusMi,
						NUMERO_NOTA_FISCAL_ENTRADA NumeroNotaFiscalEntrada,
						SERIE_NOTA_FISCAL_ENTRADA SerieNotaFiscalEntrada,
						TIPO_TRANSACAO_ENTRADA TipoTransacaoEntrada,
						CONTADOR_ENTRADA ContadorEntrada,
						DTA_NF_ENTRADA DtaNfEntrada,
						STATUS_ENTRADA StatusEntrada
					FROM PEC_MOV_INTERNA
						 WHERE EMPRESA = :empresa AND REVENDA = :revenda ";

            // An anonymous object supplies empresa and revenda for the lowercase placeholders in
            // the query.
            return DbContext.ObterLista<PecMovInternaModel>(sql, new { empresa, revenda }, transaction);
        }

        /// <summary>
        /// Obtem um único registro de PecMovInterna de acordo com as condições.
        /// </summary>
        /// <param name="identificadorRegistro">Dados do registro.</param>
        /// <returns>Dados prenchidos de PecMovInterna</returns>
        public PecMovInternaModel ObterRegistroPecMovInterna(PecMovInternaBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            // Same column list as the list query, narrowed by all three key columns.
            var sql = @$"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						ID Id,
						ITEM_ESTOQUE ItemEstoque,
						QUANTIDADE Quantidade,
						VAL_TOTAL_ITEM ValTotalItem,
						NUMERO_NOTA_FISCAL_MI NumeroNotaFiscalMi,
						SERIE_NOTA_FISCAL_MI SerieNotaFiscalMi,
						TIPO_TRANSACAO_MI TipoTransacaoMi,
						CONTADOR_MI ContadorMi,
						DTA_NF_MI DtaNfMi,
						STATUS_MI StatusMi,
						NUMERO_NOTA_FISCAL_ENTRADA NumeroNotaFiscalEntrada,
						SERIE_NOTA_FISCAL_ENTRADA SerieNotaFiscalEntrada,
						TIPO_TRANSACAO_ENTRADA TipoTransacaoEntrada,
						CONTADOR_ENTRADA ContadorEntrada,
						DTA_NF_ENTRADA DtaNfEntrada,
						STATUS_ENTRADA StatusEntrada
					FROM PEC_MOV_INTERNA 
					WHERE 
						EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND ID = :Id";
            // identificadorRegistro itself is the parameter object, so it must expose Empresa,
            // Revenda and Id for the placeholders.
            return DbContext.Obter<PecMovInternaModel>(sql, identificadorRegistro, transaction);
        }

        /// <summary>
        /// Cria um registro de PecMovInterna.
        /// </summary>
        public string CriaRegistroPecMovInterna(PecMovInternaModel registro, IDbTransaction transaction = null)
        {
            // All eighteen columns are written from the same-named properties of registro,
            // including ID, so the caller supplies the key; nothing here generates it.
            var sql = @$"INSERT INTO PEC_MOV_INTERNA (
					EMPRESA,
					REVENDA,
					ID,
					ITEM_ESTOQUE,
					QUANTIDADE,
					VAL_TOTAL_ITEM,
					NUMERO_NOTA_FISCAL_MI,
					SERIE_NOTA_FISCAL_MI,
					TIPO_TRANSACAO_MI,
					CONTADOR_MI,
					DTA_NF_MI,
					STATUS_MI,
					NUMERO_NOTA_FISCAL_ENTRADA,
					SERIE_NOTA_FISCAL_ENTRADA,
					TIPO_TRANSACAO_ENTRADA,
					CONTADOR_ENTRADA,
					DTA_NF_ENTRADA,
					STATUS_ENTRADA)
					VALUES (
					:Empresa,
					:Revenda,
					:Id,
					:ItemEstoque,
					:Quantidade,
					:ValTotalItem,
					:NumeroNotaFiscalMi,
					:SerieNotaFiscalMi,
					:TipoTransacaoMi,
					:ContadorMi,
					:DtaNfMi,
					:StatusMi,
					:NumeroNotaFiscalEntrada,
					:SerieNotaFiscalEntrada,
					:TipoTransacaoEntrada,
					:ContadorEntrada,
					:DtaNfEntrada,
					:StatusEntrada)";


            // Unlike the update and delete, the insert has no try/catch, so a database error
            // reaches the caller as DbContext throws it; any positive affected-row count is
            // reported as success.
            if (DbContext.Execute(sql, registro, transaction) > 0)
                return "Registro gravado com sucesso";
            else
                return "Nenhum registro foi gravado";
        }

        /// <summary>
        /// Atualiza um registro de PecMovInterna.
        /// </summary>
        public string AlteraRegistroPecMovInterna(PecMovInternaModel registro, PecMovInternaBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            // SET also rewrites the key columns, so an update can move a row to a new
            // EMPRESA/REVENDA/ID, while the WHERE clause finds the row through the Original*
            // placeholders.
            var sql = @$"UPDATE PEC_MOV_INTERNA SET 
						EMPRESA = :Empresa,
						REVENDA = :Revenda,
						ID = :Id,
						ITEM_ESTOQUE = :ItemEstoque,
						QUANTIDADE = :Quantidade,
						VAL_TOTAL_ITEM = :ValTotalItem,
						NUMERO_NOTA_FISCAL_MI = :NumeroNotaFiscalMi,
						SERIE_NOTA_FISCAL_MI = :SerieNotaFiscalMi,
						TIPO_TRANSACAO_MI = :TipoTransacaoMi,
						CONTADOR_MI = :ContadorMi,
						DTA_NF_MI = :DtaNfMi,
						STATUS_MI = :StatusMi,
						NUMERO_NOTA_FISCAL_ENTRADA = :NumeroNotaFiscalEntrada,
						SERIE_NOTA_FISCAL_ENTRADA = :SerieNotaFiscalEntrada,
						TIPO_TRANSACAO_ENTRADA = :TipoTransacaoEntrada,
						CONTADOR_ENTRADA = :ContadorEntrada,
						DTA_NF_ENTRADA = :DtaNfEntrada,
						STATUS_ENTRADA = :StatusEntrada
					WHERE
						EMPRESA = :OriginalEmpresa
					AND REVENDA = :OriginalRevenda
					AND ID = :OriginalId";

            try
            {
                // PecMovInternaUpdateModel is built from both arguments, so one parameter object
                // carries the new values and the Original* key values named in the SQL.
                if (DbContext.Execute(sql, new PecMovInternaUpdateModel(registro, identificadorRegistro), transaction) > 0)
                    return "Registro atualizado com sucesso";
                else
                    return "Nenhum registro foi atualizado";
            }
            catch (Exception ex)
            {
                // Any exception is rethrown as a BeltaroException with HTTP status 412, with the
                // inner exception's full text appended to the message; the inner stack trace
                // survives only as text.
                throw new BeltaroException("Erro ao atualizar registro na tabela 'PEC_MOV_INTERNA'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString(), "", null, StatusCodes.Status412PreconditionFailed);
            }
        }

        /// <summary>
        /// Exclui registro de PecMovInterna
        /// </summary>
        public string ExcluiRegistroPecMovInterna(int Empresa, int Revenda, int Id, IDbTransaction transaction = null)
        {
            var sql = @$"DELETE FROM PEC_MOV_INTERNA WHERE EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND ID = :Id";

            try
            {
                // A PecMovInternaModel holding just the three key values serves as the parameter
                // object for the delete.
                int resultado = DbContext.Execute(sql, new PecMovInternaModel() { Empresa = Empresa , Revenda = Revenda , Id = Id }, transaction);
                // The affected-row count goes into the message; for example, 1 gives "1
                // registro(s) excluído(s) com sucesso".
                if (resultado > 0)
                    return resultado + " registro(s) excluído(s) com sucesso";
                else
                    return "Nenhum registro foi excluído.";
            }
            catch (Exception ex)
            {
                        throw new BeltaroException("Erro ao excluir registro na tabela 'PEC_MOV_INTERNA'." + ex.ToString(), null, StatusCodes.Status412PreconditionFailed);
            }
        }

        /// <summary>
        /// Retorna a quantidade de registros pendentes de entrada na tabela PEC_MOV_INTERNA.
        /// </summary>
        public int ExisteRegistro(int empresa, int revenda, IDbTransaction transaction = null)
        {
            // Returns a count rather than a yes/no answer: every row of the pair whose
            // STATUS_ENTRADA is 'P' is counted, whatever its DTA_NF_MI.
            var sql = @$"SELECT count(0) FROM PEC_MOV_INTERNA where STATUS_ENTRADA = 'P' and EMPRESA = :empresa and REVENDA = :revenda ";

            return DbContext.ObterScalar<int>(sql, new { empresa , revenda }, transaction);
        }

        /// <summary>
        /// Adds a strict cutoff on DTA_NF_MI. With the first day of the current month as
        /// primeiroDiaDoMes, a pending row dated on the last day of the previous month is counted,
        /// and one dated on that first day is not.
        /// </summary>
        public int ExisteRegistro(int empresa, int revenda, DateTime primeiroDiaDoMes, IDbTransaction transaction = null)
        {
            var sql = @$"SELECT count(0) FROM PEC_MOV_INTERNA where STATUS_ENTRADA = 'P' and DTA_NF_MI < :primeiroDiaDoMes and EMPRESA = :empresa and REVENDA = :revenda ";
            return DbContext.ObterScalar<int>(sql, new { primeiroDiaDoMes , empresa , revenda }, transaction);
        }
    }
}
