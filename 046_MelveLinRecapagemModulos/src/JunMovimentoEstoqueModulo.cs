/*
 * Reads and writes rows of the JUN_MOVIMENTO_ESTOQUE table through the DbContext inherited from
 * BaseModulo, using raw SQL whose colon-prefixed named binds are filled from the properties of a
 * model or an anonymous object. Rows are keyed by EMPRESA, REVENDA and SEQUENCIA: the list query
 * filters on the first two, while the single-row read and the status update filter on all three.
 * An insert fills in a missing sequence before writing, a full update finds the row by its
 * previous key, and a narrower update touches only the send-related columns. Every method takes an
 * optional DbTransaction and hands it to each database call, so a caller can group several
 * operations. Write methods return one Portuguese message when no row is affected and another
 * otherwise.
 */
using MelveLin.DTO.Models.Recapagem;
using MelveLin.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using System.Data.Common;

namespace MelveLin.Recapagem.Modulos
{
    /// <summary>
    /// Holds no state of its own; all database access goes through the DbContext supplied to
    /// BaseModulo.
    /// </summary>
    public class JunMovimentoEstoqueModulo : BaseModulo
    {
        /// <summary>
        /// Chains to the other constructor with a null context, so whatever BaseModulo does with a
        /// missing context applies here.
        /// </summary>
        public JunMovimentoEstoqueModulo() : this(null)
        {
        }

        public JunMovimentoEstoqueModulo(IMelveLinDbContext _dbContext) : base(_dbContext)
        {
        }


        /// <summary>
        /// Returns every movement row for one empresa and revenda pair, with no ordering clause, so
        /// row order is whatever the database yields.
        /// </summary>
        public List<JunMovimentoEstoqueModel> ObterListaJunMovimentoEstoque(int empresa, int revenda, DbTransaction transaction = null)
        {
            // Each column is aliased to the matching JunMovimentoEstoqueModel property name, so
            // the result columns line up with the model's properties by name; a new column needs
            // an alias that matches a property.
            var query = @"SELECT EMPRESA Empresa,
                               REVENDA Revenda,
                               SEQUENCIA Sequencia,
                               ID_MOVIMENTO_ALVODOR IdMovimentoAlvodor,
                               CODIGO_ITEM_ALVODOR CodigoItemAlvodor,
                               ITEM_ESTOQUE ItemEstoque,
                               DTA_MOVIMENTO DtaMovimento,
                               TIPO_OPERACAO TipoOperacao,
                               QUANTIDADE Quantidade,
                               VAL_TOTAL_ITEM ValTotalItem,
                               DOCUMENTO Documento,
                               OBSERVACAO Observacao,
                               NRO_OS_CONSUMO NroOsConsumo,
                               NUMERO_NOTA_FISCAL NumeroNotaFiscal,
                               SERIE_NOTA_FISCAL SerieNotaFiscal,
                               TIPO_TRANSACAO TipoTransacao,
                               CONTADOR Contador,
                               ORDEM Ordem,
                               DTA_ENVIO_ALVODOR DtaEnvioAlvodor,
                               STATUS_ENVIO_ALVODOR StatusEnvioAlvodor,
                               TIPO_MOVIMENTO TipoMovimento
                          FROM JUN_MOVIMENTO_ESTOQUE
                         WHERE EMPRESA = :empresa
                           AND REVENDA = :revenda";

            // The anonymous object's property names supply the :empresa and :revenda binds.
            return DbContext.ObterLista<JunMovimentoEstoqueModel>(query, new
            {
                empresa,
                revenda
            }, transaction);
        }

        /// <summary>
        /// Looks up a single row by its full key; only the Empresa, Revenda and Sequencia values of
        /// identificadorRegistro are referenced by the query.
        /// </summary>
        public JunMovimentoEstoqueModel ObterRegistroJunMovimentoEstoque(JunMovimentoEstoqueBaseModel identificadorRegistro, DbTransaction transaction = null)
        {
            // Same column list and aliases as the list query, so both methods return identically
            // shaped models; keep the two in step when columns change.
            var query = @"SELECT EMPRESA Empresa,
                               REVENDA Revenda,
                               SEQUENCIA Sequencia,
                               ID_MOVIMENTO_ALVODOR IdMovimentoAlvodor,
                               CODIGO_ITEM_ALVODOR CodigoItemAlvodor,
                               ITEM_ESTOQUE ItemEstoque,
                               DTA_MOVIMENTO DtaMovimento,
                               TIPO_OPERACAO TipoOperacao,
                               QUANTIDADE Quantidade,
                               VAL_TOTAL_ITEM ValTotalItem,
                               DOCUMENTO Documento,
                               OBSERVACAO Observacao,
                               NRO_OS_CONSUMO NroOsConsumo,
                               NUMERO_NOTA_FISCAL NumeroNotaFiscal,
                               SERIE_NOTA_FISCAL SerieNotaFiscal,
                               TIPO_TRANSACAO TipoTransacao,
                               CONTADOR Contador,
                               ORDEM Ordem,
                               DTA_ENVIO_ALVODOR DtaEnvioAlvodor,
                               STATUS_ENVIO_ALVODOR StatusEnvioAlvodor,
                               TIPO_MOVIMENTO TipoMovimento
                          FROM JUN_MOVIMENTO_ESTOQUE
                         WHERE EMPRESA = :Empresa
                           AND REVENDA = :Revenda
                           AND SEQUENCIA = :Sequencia";

            // The identifier object itself is passed as the parameter source, so its property
            // names must match :Empresa, :Revenda and :Sequencia.
            return DbContext.Obter<JunMovimentoEstoqueModel>(query, identificadorRegistro, transaction);
        }

        /// <summary>
        /// Inserts one row from the model. Every column is written, so unset model properties are
        /// stored as whatever defaults they hold.
        /// </summary>
        public string CriaRegistroJunMovimentoEstoque(JunMovimentoEstoqueModel registro, DbTransaction transaction = null)
        {
            var query = @"INSERT INTO JUN_MOVIMENTO_ESTOQUE (EMPRESA,
                                                           REVENDA,
                                                           SEQUENCIA,
                                                           ID_MOVIMENTO_ALVODOR,
                                                           CODIGO_ITEM_ALVODOR,
                                                           ITEM_ESTOQUE,
                                                           DTA_MOVIMENTO,
                                                           TIPO_OPERACAO,
                                                           QUANTIDADE,
                                                           VAL_TOTAL_ITEM,
                                                           DOCUMENTO,
                                                           OBSERVACAO,
                                                           NRO_OS_CONSUMO,
                                                           NUMERO_NOTA_FISCAL,
                                                           SERIE_NOTA_FISCAL,
                                                           TIPO_TRANSACAO,
                                                           CONTADOR,
                                                           ORDEM,
                                                           DTA_ENVIO_ALVODOR,
                                                           STATUS_ENVIO_ALVODOR,
                                                           TIPO_MOVIMENTO)
                                                   VALUES (:Empresa,
                                                           :Revenda,
                                                           :Sequencia,
                                                           :IdMovimentoAlvodor,
                                                           :CodigoItemAlvodor,
                                                           :ItemEstoque,
                                                           :DtaMovimento,
                                                           :TipoOperacao,
                                                           :Quantidade,
                                                           :ValTotalItem,
                                                           :Documento,
                                                           :Observacao,
                                                           :NroOsConsumo,
                                                           :NumeroNotaFiscal,
                                                           :SerieNotaFiscal,
                                                           :TipoTransacao,
                                                           :Contador,
                                                           :Ordem,
                                                           :DtaEnvioAlvodor,
                                                           :StatusEnvioAlvodor,
                                                           :TipoMovimento)";

            // A Sequencia of 0 is treated as "not yet assigned". Any other value, including a
            // negative one, is inserted as given.
            if (registro.Sequencia == 0)
            {
                // The value returned for this empresa, revenda, table and column is written back
                // into registro, so the caller sees the sequence that was used. It must be set
                // before Execute because the insert binds :Sequencia from the same object. The
                // transaction is passed along so the lookup runs inside the caller's transaction.
                registro.Sequencia = new FuncoesGerais(DbContext).BuscaProximoNumeroTran(registro.Empresa, registro.Revenda, "JUN_MOVIMENTO_ESTOQUE", "SEQUENCIA", 1, "", 0, transaction);
            }

            // A result of zero or less is reported as a message, not as an exception; the caller
            // has to inspect the returned string to tell the outcomes apart.
            if (DbContext.Execute(query, registro, transaction) <= 0)
            {
                return "Nenhum registro foi gravado";
            }

            return "Registro gravado com sucesso";
        }

        /// <summary>
        /// Overwrites every column of one row. registro carries the new values and
        /// identificadorRegistro carries the key the row currently has.
        /// </summary>
        public string AlteraRegistroJunMovimentoEstoque(JunMovimentoEstoqueModel registro, JunMovimentoEstoqueBaseModel identificadorRegistro, DbTransaction transaction = null)
        {
            // The SET list includes EMPRESA, REVENDA and SEQUENCIA while the WHERE clause binds
            // separate Original parameters, so this statement can move a row to a new key. For
            // example, sequence 5 can be rewritten to 7 by passing 5 in the identifier and 7 in
            // registro.
            var query = @"UPDATE JUN_MOVIMENTO_ESTOQUE SET EMPRESA = :Empresa,
                                                         REVENDA = :Revenda,
                                                         SEQUENCIA = :Sequencia,
                                                         ID_MOVIMENTO_ALVODOR = :IdMovimentoAlvodor,
                                                         CODIGO_ITEM_ALVODOR = :CodigoItemAlvodor,
                                                         ITEM_ESTOQUE = :ItemEstoque,
                                                         DTA_MOVIMENTO = :DtaMovimento,
                                                         TIPO_OPERACAO = :TipoOperacao,
                                                         QUANTIDADE = :Quantidade,
                                                         VAL_TOTAL_ITEM = :ValTotalItem,
                                                         DOCUMENTO = :Documento,
                                                         OBSERVACAO = :Observacao,
                                                         NRO_OS_CONSUMO = :NroOsConsumo,
                                                         NUMERO_NOTA_FISCAL = :NumeroNotaFiscal,
                                                         SERIE_NOTA_FISCAL = :SerieNotaFiscal,
                                                         TIPO_TRANSACAO = :TipoTransacao,
                                                         CONTADOR = :Contador,
                                                         ORDEM = :Ordem,
                                                         DTA_ENVIO_ALVODOR = :DtaEnvioAlvodor,
                                                         STATUS_ENVIO_ALVODOR = :StatusEnvioAlvodor,
                                                         TIPO_MOVIMENTO = :TipoMovimento
                         WHERE EMPRESA = :OriginalEmpresa
                           AND REVENDA = :OriginalRevenda
                           AND SEQUENCIA = :OriginalSequencia";

            // JunMovimentoEstoqueUpdateModel combines both arguments into one parameter source,
            // which must expose both the plain names and the Original-prefixed names used by the
            // query.
            if (DbContext.Execute(query, new JunMovimentoEstoqueUpdateModel(registro, identificadorRegistro), transaction) <= 0)
            {
                return "Nenhum registro foi atualizado";
            }

            return "Registro atualizado com sucesso";
        }

        /// <summary>
        /// Records the outcome of a send for one row, changing only ID_MOVIMENTO_ALVODOR,
        /// STATUS_ENVIO_ALVODOR and DTA_ENVIO_ALVODOR and leaving all other columns as they are.
        /// </summary>
        public string AtualizaStatusJunMovimentoEstoque(int empresa, int revenda, int sequencia, int idMovimentoAlvodor,
            string statusEnvioAlvodor, DateTime dtaEnvioAlvodor, DbTransaction transaction = null)
        {
            // The row is matched on the full key, so at most the single row with that empresa,
            // revenda and sequencia is changed.
            var query = @"UPDATE JUN_MOVIMENTO_ESTOQUE SET ID_MOVIMENTO_ALVODOR = :IdMovimentoAlvodor,
                                                         STATUS_ENVIO_ALVODOR = :StatusEnvioAlvodor,
                                                         DTA_ENVIO_ALVODOR = :DtaEnvioAlvodor
                         WHERE EMPRESA = :Empresa
                           AND REVENDA = :Revenda
                           AND SEQUENCIA = :Sequencia";

            // The six values are gathered into an anonymous object whose property names supply the
            // query's binds.
            if (DbContext.Execute(query, new
            {
                idMovimentoAlvodor,
                statusEnvioAlvodor,
                dtaEnvioAlvodor,
                empresa,
                revenda,
                sequencia
            },
            transaction) <= 0)
            {
                // Returned when no row matches the key, for example when the sequence does not
                // exist for that empresa and revenda.
                return "Nenhum registro foi atualizado";
            }

            return "Registro atualizado com sucesso";
        }
    }
}
