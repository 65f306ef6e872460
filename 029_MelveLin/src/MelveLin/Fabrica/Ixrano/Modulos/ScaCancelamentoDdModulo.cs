/*
 * Reads and writes rows of the SCA_CANCELAMENTO_DD table through the DbContext inherited from
 * BaseModulo. Every statement is literal SQL with colon-prefixed named placeholders. Lookups cover
 * the whole table, one row by ID_CANCELA_DD, a list built from optional filter criteria, and
 * single rows matched by EMPRESA, REVENDA and either WORKORDER_OLD or WORKORDER_NEW. Inserts and
 * updates report their outcome as a Portuguese message string chosen from the affected row count,
 * not as a count or boolean.
 */
using System;
using System.Collections.Generic;
using System.Data;

using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.FENLEMEXComponentes;

namespace MelveLin.Fabrica.Ixrano.Modulos
{
    /// <summary>
    /// Every public method takes an optional transaction and passes it unchanged to its DbContext
    /// call. None of them commits or rolls back, so a caller can group several of these operations
    /// inside one transaction it owns.
    /// </summary>
    public class ScaCancelamentoDdModulo : BaseModulo
    {
        // Construtores
        public ScaCancelamentoDdModulo() : this(null) { }
        /// <summary>
        /// The context given here backs every query in the class; the parameterless overload chains
        /// here with null.
        /// </summary>
        public ScaCancelamentoDdModulo(IMelveLinDbContext dbContext) : base(dbContext) { }

        #region[Métodos públicos]
        public List<ScaCancelamentoDdModel> ListaRegistrosScaCancelamentoDd(IDbTransaction transaction = null)
        {
            // Each column alias repeats a ScaCancelamentoDdModel property name so the selected
            // values line up with the model by name. Renaming a property means renaming its alias
            // in every SELECT below.
            var sqlStmt = @"SELECT
                            ID_CANCELA_DD IdCancelaDd,
                            EMPRESA Empresa,
                            REVENDA Revenda,
                            CONTATO Contato,
                            NR_OS NrOs,
                            WORKORDER_OLD WorkorderOld,
                            WORKORDER_NEW WorkorderNew,
                            ORIGEM Origem,
                            DTA_EVENTO DtaEvento
                        FROM SCA_CANCELAMENTO_DD
                        ";

            // No parameters are sent because the statement has no WHERE clause, so every row in
            // the table is returned.
            return this.DbContext.ObterLista<ScaCancelamentoDdModel>(sqlStmt, null, transaction);
        }

        public ScaCancelamentoDdModel ObtemRegistroScaCancelamentoDd(ScaCancelamentoDdBaseModel identificador, IDbTransaction transaction = null)
        {
            var sqlStmt = @"SELECT
                            ID_CANCELA_DD IdCancelaDd,
                            EMPRESA Empresa,
                            REVENDA Revenda,
                            CONTATO Contato,
                            NR_OS NrOs,
                            WORKORDER_OLD WorkorderOld,
                            WORKORDER_NEW WorkorderNew,
                            ORIGEM Origem,
                            DTA_EVENTO DtaEvento
                        FROM SCA_CANCELAMENTO_DD
                        WHERE ID_CANCELA_DD = :IdCancelaDd";

            // identificador supplies the :IdCancelaDd value, so only its IdCancelaDd property
            // matters for this lookup.
            return this.DbContext.Obter<ScaCancelamentoDdModel>(sqlStmt, identificador, transaction);
        }

        public List<ScaCancelamentoDdModel> ObtemRegistroScaCancelamentoDdFiltro(ScaExclusaoOsFiltroRequest filtro, IDbTransaction transaction = null)
        {
            // WHERE 1=1 lets each optional criterion below be appended with a leading AND in any
            // combination; with no criteria set, the whole table comes back.
            var sqlStmt = @"SELECT
                            ID_CANCELA_DD IdCancelaDd,
                            EMPRESA Empresa,
                            REVENDA Revenda,
                            CONTATO Contato,
                            NR_OS NrOs,
                            WORKORDER_OLD WorkorderOld,
                            WORKORDER_NEW WorkorderNew,
                            ORIGEM Origem,
                            DTA_EVENTO DtaEvento
                        FROM SCA_CANCELAMENTO_DD
                        WHERE 1=1 ";

            // WorkOrderOld is skipped when null or empty, while the other criteria are skipped
            // only when null. For example, WorkOrderOld "A1" plus a DataInicial gives WHERE 1=1
            // AND WORKORDER_OLD = :WorkOrderOld AND DTA_EVENTO >= :DataInicial.
            if (!String.IsNullOrEmpty(filtro.WorkOrderOld))
            {
                sqlStmt += "AND WORKORDER_OLD = :WorkOrderOld ";
            }

            if (filtro.Origem != null)
            {
                sqlStmt += "AND ORIGEM = :Origem ";
            }

            if (filtro.NumeroOs != null)
            {
                sqlStmt += "AND NR_OS = :NumeroOs ";
            }

            // Both date bounds are inclusive and independent of each other, so either one alone
            // gives an open-ended range.
            if (filtro.DataInicial != null)
            {
                sqlStmt += "AND DTA_EVENTO >= :DataInicial ";
            }

            if (filtro.DataFinal != null)
            {
                sqlStmt += "AND DTA_EVENTO <= :DataFinal ";
            }
            // The date pair goes to ValidarIntervaloDatas after the SQL is assembled but before
            // the query is sent, on every call, even when neither date is set.
            FENLEMEXUtils.ValidarIntervaloDatas(filtro.DataInicial, filtro.DataFinal);
            // The filter object is the parameter source, so each placeholder appended above has to
            // match one of its property names.
            return this.DbContext.ObterLista<ScaCancelamentoDdModel>(sqlStmt, filtro, transaction);
        }


        public String CriaRegistroScaCancelamentoDd(ScaCancelamentoDdModel registro, IDbTransaction transaction = null)
        {
            // ID_CANCELA_DD is written from registro.IdCancelaDd, so the caller must fill the key
            // before calling; nothing here generates it.
            var sqlStmt = @"INSERT INTO SCA_CANCELAMENTO_DD (
                            ID_CANCELA_DD,
                            EMPRESA,
                            REVENDA,
                            CONTATO,
                            NR_OS,
                            WORKORDER_OLD,
                            WORKORDER_NEW,
                            ORIGEM,
                            DTA_EVENTO)
                        VALUES (
                            :IdCancelaDd,
                            :Empresa,
                            :Revenda,
                            :Contato,
                            :NrOs,
                            :WorkorderOld,
                            :WorkorderNew,
                            :Origem,
                            :DtaEvento)";


            var linhasAfetadas = this.DbContext.Execute(sqlStmt, registro, transaction);
            // Unlike the update, this method does not catch failures from Execute, so they reach
            // the caller as raised. A zero count yields the "nothing saved" message.
            return linhasAfetadas > 0 ? "Registro gravado com sucesso" : "Nenhum registro foi gravado";
        }

        public String AlteraRegistroScaCancelamentoDd(ScaCancelamentoDdModel registro, ScaCancelamentoDdBaseModel identificadorRegistro, IDbTransaction transaction = null)
        {
            // The SET list rewrites ID_CANCELA_DD too, while the WHERE reads a separate
            // :OriginalIdCancelamentoDd placeholder. A row can therefore be given a new key, as
            // long as the identifier names its current one.
            var sqlStmt = @"UPDATE SCA_CANCELAMENTO_DD SET
                            ID_CANCELA_DD = :IdCancelaDd,
                            EMPRESA = :Empresa,
                            REVENDA = :Revenda,
                            CONTATO = :Contato,
                            NR_OS = :NrOs,
                            WORKORDER_OLD = :WorkorderOld,
                            WORKORDER_NEW = :WorkorderNew,
                            ORIGEM = :Origem,
                            DTA_EVENTO = :DtaEvento
                        WHERE ID_CANCELA_DD = :OriginalIdCancelamentoDd
                ";

            try
            {
                // The update model is built from both arguments so that one parameter object can
                // supply the new column values and the placeholder that selects the row.
                var linhasAfetadas = this.DbContext.Execute(sqlStmt, new ScaCancelamentoDdUpdateModel(registro, identificadorRegistro), transaction);
                return linhasAfetadas > 0 ? "Registro atualizado com sucesso" : "Nenhum registro foi atualizado";
            }
            catch (Exception ex)
            {
                // Any failure becomes a BeltaroException, and the full text of the inner exception
                // is added to the message.
                throw new BeltaroException("Erro ao atualizar registro na tabela 'SCA_CANCELAMENTO_DD'." +
                    "Verifique se a tabela está em uso, ou se há alguma FK vinculada." + ex.ToString(), "");
            }
        }

        /// <summary>
        /// Esse método busca o Workdorder New de um Workorder Old
        /// </summary>
        public ScaCancelamentoDdModel BuscaWorkorderNewScaCancelamentoDd(int empresa, int revenda, string workorderOld, IDbTransaction transaction = null)
        {
            // EMPRESA, REVENDA and WORKORDER_OLD must all match, so the same old work order
            // recorded under another EMPRESA or REVENDA is not found.
            var sqlStmt = @"SELECT ID_CANCELA_DD IdCancelaDd,
                            EMPRESA Empresa,
                            REVENDA Revenda,
                            CONTATO Contato,
                            NR_OS NrOs,
                            WORKORDER_OLD WorkorderOld,
                            WORKORDER_NEW WorkorderNew,
                            ORIGEM Origem,
                            DTA_EVENTO DtaEvento
                        FROM SCA_CANCELAMENTO_DD
                        WHERE EMPRESA = :Empresa
                          AND REVENDA = :Revenda
                          AND WORKORDER_OLD = :WorkorderOld";



            return this.DbContext.Obter<ScaCancelamentoDdModel>(sqlStmt, new { Empresa = empresa, Revenda = revenda, WorkorderOld = workorderOld }, transaction);
        }

        /// <summary>
        /// Obtém o registro de Cancelamento DD pelo Workorder New (é a O.S. gerada durante o processo de cancelamento).
        /// </summary>
        /// <param name="empresa">Empresa</param>
        /// <param name="revenda">Revenda</param>
        /// <param name="workorderNew">Workorder New (O.S. gerada durante o processo de cancelamento)</param>
        /// <param name="transaction">Transação opcional</param>
        /// <returns>Registro encontrado ou null caso não exista</returns>
        public ScaCancelamentoDdModel ObterScaCancelamentoDdPorWorkOrderNew(int empresa, int revenda, string workorderNew, IDbTransaction transaction = null)
        {
            // This mirrors the previous lookup but is keyed on WORKORDER_NEW, going from a new
            // work order back to its row.
            var sqlStmt = @"SELECT ID_CANCELA_DD IdCancelaDd,
                               EMPRESA Empresa,
                               REVENDA Revenda,
                               CONTATO Contato,
                               NR_OS NrOs,
                               WORKORDER_OLD WorkorderOld,
                               WORKORDER_NEW WorkorderNew,
                               ORIGEM Origem,
                               DTA_EVENTO DtaEvento
                          FROM SCA_CANCELAMENTO_DD
                         WHERE EMPRESA = :Empresa
                           AND REVENDA = :Revenda
                           AND WORKORDER_NEW = :WorkorderNew";

            return this.DbContext.Obter<ScaCancelamentoDdModel>(sqlStmt, new { Empresa = empresa, Revenda = revenda, WorkorderNew = workorderNew }, transaction);
        }
        #endregion
    }

}
