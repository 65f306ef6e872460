/*
 * Reads and writes rows of FAT_MOVIMENTO_ITEM_DEVOLUCAO through the DbContext inherited from
 * BaseModulo. It can list rows by company and dealer, fetch one row by an eight-column key,
 * insert, update and delete. Each SQL statement uses colon-prefixed bind parameters that are
 * filled by property name from a model or an anonymous object. Each method accepts an optional
 * transaction so callers can group several statements. Insert, update and delete turn the
 * affected-row count into a Portuguese message string instead of throwing on zero rows, and update
 * and delete wrap database errors in BeltaroException with code 412.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.Application.Faturamento.Modulo
{
    public class FatMovimentoItemDevolucaoModulo : BaseModulo
    {
        /// <summary>
        /// Passes null as the context to the other constructor, so both construction paths end in
        /// the same base call.
        /// </summary>
        public FatMovimentoItemDevolucaoModulo()
            : this(null)
        {
        }

        public FatMovimentoItemDevolucaoModulo(IMelveLinDbContext dbContext)
            : base(dbContext)
        {
        }

        #region Métodos de Consulta
        
        /// <summary>
        /// The column aliases match the model's property names so the mapper can fill each row by
        /// name. The query has no ORDER BY, so the list comes back in whatever order the database
        /// returns.
        /// </summary>
        public List<FatMovimentoItemDevolucaoModel> ObterListaFatMovimentoItemDevolucao(int empresa, int revenda, IDbTransaction transaction = null)
        {
            string query = @"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						NUMERO_NOTA_FISCAL NumeroNotaFiscal,
						SERIE_NOTA_FISCAL SerieNotaFiscal,
						TIPO_TRANSACAO TipoTransacao,
						CONTADOR Contador,
						ORDEM Ordem,
						CONTA_NOTA_DEVOL ContaNotaDevol,
						ITEM_ESTOQUE ItemEstoque,
						NF_REFERENCIAL_NOTA NfReferencialNota,
						NF_REFERENCIAL_SERIE NfReferencialSerie,
						NF_REFERENCIAL_TRANSACAO NfReferencialTransacao,
						NF_REFERENCIAL_CONTADOR NfReferencialContador,
						NFE_REFERENCIAL_CHAVE_ACESSO NfeReferencialChaveAcesso
					FROM FAT_MOVIMENTO_ITEM_DEVOLUCAO
						 WHERE EMPRESA = :empresa AND REVENDA = :revenda ";
            return this.DbContext.ObterLista<FatMovimentoItemDevolucaoModel>(query, new
            {
                empresa = empresa,
revenda = revenda
            },
transaction);
        }
        #endregion

        #region Métodos de Registro

        /// <summary>
        /// The key is the eight columns from EMPRESA to CONTA_NOTA_DEVOL, and identificadorRegistro
        /// must expose properties with exactly those parameter names.
        /// </summary>
        public FatMovimentoItemDevolucaoModel ObterRegistroFatMovimentoItemDevolucao(FatMovimentoItemDevolucaoBaseModel identificadorRegistro, IDbTransaction transaction = null)
        
        {
            string query = @"SELECT 
						EMPRESA Empresa,
						REVENDA Revenda,
						NUMERO_NOTA_FISCAL NumeroNotaFiscal,
						SERIE_NOTA_FISCAL SerieNotaFiscal,
						TIPO_TRANSACAO TipoTransacao,
						CONTADOR Contador,
						ORDEM Ordem,
						CONTA_NOTA_DEVOL ContaNotaDevol,
						ITEM_ESTOQUE ItemEstoque,
						NF_REFERENCIAL_NOTA NfReferencialNota,
						NF_REFERENCIAL_SERIE NfReferencialSerie,
						NF_REFERENCIAL_TRANSACAO NfReferencialTransacao,
						NF_REFERENCIAL_CONTADOR NfReferencialContador,
						NFE_REFERENCIAL_CHAVE_ACESSO NfeReferencialChaveAcesso
					FROM FAT_MOVIMENTO_ITEM_DEVOLUCAO 
					WHERE 
						EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
					AND SERIE_NOTA_FISCAL = :SerieNotaFiscal
					AND TIPO_TRANSACAO = :TipoTransacao
					AND CONTADOR = :Contador
					AND ORDEM = :Ordem
					AND CONTA_NOTA_DEVOL = :ContaNotaDevol";

            return DbContext.Obter<FatMovimentoItemDevolucaoModel>(query, identificadorRegistro, transaction);
        }



        /// <summary>
        /// Unlike update and delete, this method has no try/catch. A failure such as a duplicate
        /// key reaches the caller as the provider's own exception, not as BeltaroException.
        /// </summary>
        public string CriaRegistroFatMovimentoItemDevolucao(FatMovimentoItemDevolucaoModel registro, IDbTransaction transaction = null)
        {
            string query = @"INSERT INTO FAT_MOVIMENTO_ITEM_DEVOLUCAO (
					EMPRESA,
					REVENDA,
					NUMERO_NOTA_FISCAL,
					SERIE_NOTA_FISCAL,
					TIPO_TRANSACAO,
					CONTADOR,
					ORDEM,
					CONTA_NOTA_DEVOL,
					ITEM_ESTOQUE,
					NF_REFERENCIAL_NOTA,
					NF_REFERENCIAL_SERIE,
					NF_REFERENCIAL_TRANSACAO,
					NF_REFERENCIAL_CONTADOR,
					NFE_REFERENCIAL_CHAVE_ACESSO)
					VALUES (
					:Empresa,
					:Revenda,
					:NumeroNotaFiscal,
					:SerieNotaFiscal,
					:TipoTransacao,
					:Contador,
					:Ordem,
					:ContaNotaDevol,
					:ItemEstoque,
					:NfReferencialNota,
					:NfReferencialSerie,
					:NfReferencialTransacao,
					:NfReferencialContador,
					:NfeReferencialChaveAcesso)";
            // Any count above zero counts as success. A single-row insert normally yields 1.
            var rowsAffected = DbContext.Execute(query, registro, transaction);
            return rowsAffected > 0 ? "Registro gravado com sucesso" : "Nenhum registro foi gravado";
        }



        public string AlteraRegistroFatMovimentoItemDevolucao(
            FatMovimentoItemDevolucaoModel registro,
FatMovimentoItemDevolucaoBaseModel identificadorRegistro,
             IDbTransaction transaction = null)
        {
            // The SET list also rewrites the eight key columns, so an update can move a row to a
            // new key. The WHERE clause matches on the Original-prefixed parameters, so the
            // combined model built below must expose both the new values and the original key.
            string query = @"UPDATE FAT_MOVIMENTO_ITEM_DEVOLUCAO SET 
						EMPRESA = :Empresa,
						REVENDA = :Revenda,
						NUMERO_NOTA_FISCAL = :NumeroNotaFiscal,
						SERIE_NOTA_FISCAL = :SerieNotaFiscal,
						TIPO_TRANSACAO = :TipoTransacao,
						CONTADOR = :Contador,
						ORDEM = :Ordem,
						CONTA_NOTA_DEVOL = :ContaNotaDevol,
						ITEM_ESTOQUE = :ItemEstoque,
						NF_REFERENCIAL_NOTA = :NfReferencialNota,
						NF_REFERENCIAL_SERIE = :NfReferencialSerie,
						NF_REFERENCIAL_TRANSACAO = :NfReferencialTransacao,
						NF_REFERENCIAL_CONTADOR = :NfReferencialContador,
						NFE_REFERENCIAL_CHAVE_ACESSO = :NfeReferencialChaveAcesso
					WHERE
						EMPRESA = :OriginalEmpresa
					AND REVENDA = :OriginalRevenda
					AND NUMERO_NOTA_FISCAL = :OriginalNumeroNotaFiscal
					AND SERIE_NOTA_FISCAL = :OriginalSerieNotaFiscal
					AND TIPO_TRANSACAO = :OriginalTipoTransacao
					AND CONTADOR = :OriginalContador
					AND ORDEM = :OriginalOrdem
					AND CONTA_NOTA_DEVOL = :OriginalContaNotaDevol";
            try{
            var rowsAffected = DbContext.Execute(query, new FatMovimentoItemDevolucaoUpdateModel(registro, identificadorRegistro), transaction);
            // If no row matches the original key, the method returns a message and does not throw,
            // so callers have to check the returned text to detect a miss.
            return rowsAffected > 0 ? "Registro atualizado com sucesso" : "Nenhum registro foi atualizado";
            }
            catch (Exception ex)
            {
                // ex.ToString() is concatenated into the message, so the inner exception's type,
                // text and stack trace become part of the text the caller receives.
                throw new BeltaroException("Erro ao atualizar registro na tabela 'FAT_MOVIMENTO_ITEM_DEVOLUCAO'. Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString(), "",null, 412);
            }

        }


        /// <summary>
        /// The key arrives as separate arguments and is packed into a model, so the property names
        /// line up with the bind parameters in the DELETE.
        /// </summary>
        public string ExcluiRegistroFatMovimentoItemDevolucao(int empresa, int revenda, long numeroNotaFiscal, string serieNotaFiscal, string tipoTransacao, int contador, int ordem, int contaNotaDevol, IDbTransaction transaction = null)
        {
            string query = @"DELETE FROM FAT_MOVIMENTO_ITEM_DEVOLUCAO WHERE EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
					AND SERIE_NOTA_FISCAL = :SerieNotaFiscal
					AND TIPO_TRANSACAO = :TipoTransacao
					AND CONTADOR = :Contador
					AND ORDEM = :Ordem
					AND CONTA_NOTA_DEVOL = :ContaNotaDevol";

            try
            {
                // Only the eight key properties are set. The remaining model properties stay at
                // their defaults and are not used, because the DELETE references only key
                // parameters.
                var rowsAffetead = DbContext.Execute(query, new FatMovimentoItemDevolucaoModel { Empresa = empresa, Revenda = revenda, NumeroNotaFiscal = numeroNotaFiscal, SerieNotaFiscal = serieNotaFiscal, TipoTransacao = tipoTransacao, Contador = contador, Ordem = ordem, ContaNotaDevol = contaNotaDevol }, transaction);
                if (rowsAffetead > 0)
                {
                    // With the full key given, this normally reports one row. The count is still
                    // reported as returned, so a key that matched several rows would show up here,
                    // e.g. "2 registro(s) excluído(s) com sucesso".
                    return rowsAffetead + " registro(s) excluído(s) com sucesso";
                }
                else
                {
                    return "Nenhum registro foi excluído.";
                }
            }
            catch (Exception ex)
            {
                // This call uses a three-argument BeltaroException overload, while the update path
                // passes four arguments with an empty string. Both pass 412 as the last argument.
                throw new BeltaroException("Erro ao excluir registro na tabela 'FAT_MOVIMENTO_ITEM_DEVOLUCAO'." + ex.ToString(), null, 412);
            }
        }
        #endregion
    }
}
