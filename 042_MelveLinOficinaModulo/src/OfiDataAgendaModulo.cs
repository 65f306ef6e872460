/*
 * Reads and writes OFI_DATA_AGENDA rows, each holding a schedule date and a QTD_TEMPO count for an
 * empresa and revenda. Reads come by date alone or by empresa and revenda. The insert and delete
 * accept an optional outer transaction and otherwise open and finish their own, wrapping any
 * failure in a BeltaroException.
 */
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using System;
using System.Data;
using System.Diagnostics;

namespace MelveLin.Oficina.Modulo
{
    public class OfiDataAgendaModulo : BaseModulo
    {
        /// <summary>
        /// Matches on the date only, across every empresa and revenda.
        /// </summary>
        public OfiDataAgendaModel ObterDataAgenda(DateTime dtaAgenda)
        {
            const string sql = @"SELECT EMPRESA Empresa,
                                       REVENDA Revenda,
                                       DTA_AGENDA DtaAgenda,
                                       QTD_TEMPO QtdTempo
                                  FROM OFI_DATA_AGENDA 
                                 WHERE DTA_AGENDA = :dtaAgenda";

            return DbContext.Obter<OfiDataAgendaModel>(sql, new { dtaAgenda });
        }

        /// <summary>
        /// Passing the transaction lets a caller read a row it has written inside that transaction
        /// before committing.
        /// </summary>
        public OfiDataAgendaModel RetornaDataAgenda(int empresa, int revenda, IDbTransaction transaction = null)
        {
            const string sql = @"SELECT EMPRESA Empresa,
                                       REVENDA Revenda,
                                       DTA_AGENDA DtaAgenda,
                                       QTD_TEMPO QtdTempo
                                  FROM OFI_DATA_AGENDA 
                                 WHERE EMPRESA = :empresa
                                   and REVENDA = :revenda";

            return DbContext.Obter<OfiDataAgendaModel>(sql, new
            {
                empresa,
                revenda
            }, transaction);
        }

        public string InsereDataAgenda(OfiDataAgendaModel request, IDbTransaction transaction = null)
        {
            // The check runs before any transaction is opened, so a missing QtdTempo throws
            // without touching the database.
            if (!request.QtdTempo.HasValue)
            {
                throw new BeltaroException($"O campo {"quantidade de tempos"} deve ser preenchido.");
            }

            // A transaction passed in by the caller is left for the caller to commit or roll back;
            // only a transaction opened here is finished here.
            var transacaoPropria = transaction == null;
            if (transacaoPropria)
                transaction = DbContext.IniciaTransacao();

            try
            {
                // Values bind by name from the request's Empresa, Revenda, DtaAgenda and QtdTempo
                // properties.
                DbContext.Execute(@"INSERT INTO OFI_DATA_AGENDA (EMPRESA, REVENDA, DTA_AGENDA, QTD_TEMPO)
                                                     values
                                                            (:Empresa, :Revenda, :DtaAgenda, :QtdTempo)", request, transaction);

                if (transacaoPropria)
                    DbContext.FazCommit(transaction);
                return "Data Agenda inserida com sucesso.";

            }
            catch (Exception ex)
            {
                if (transacaoPropria)
                    DbContext.FazRollback(transaction);
                // Errors, including a failed commit, are rethrown as a BeltaroException carrying
                // the original exception, its text, the current stack trace and the code 500.
                throw new BeltaroException(ex, "Erro ao Inserir Data Agenda.", ex.ToString(), new StackTrace(true), 500);
            }
        }

        public string DeleteDataAgenda(OfiDataAgendaModel request, IDbTransaction transaction = null)
        {
            var transacaoPropria = transaction == null;
            if (transacaoPropria)
                transaction = DbContext.IniciaTransacao();

            try
            {
                // All four columns must match, QtdTempo included, so the caller must pass the
                // stored quantity. The affected-row count is not checked, so a delete that matches
                // nothing still reports success.
                DbContext.Execute(@"DELETE FROM OFI_DATA_AGENDA
                                 WHERE EMPRESA = :Empresa
                                   and REVENDA = :Revenda
                                   and DTA_AGENDA = :DtaAgenda
                                   and QTD_TEMPO = :QtdTempo", request, transaction);

                // Same rule as the insert: only a transaction opened here is finished here.
                if (transacaoPropria)
                    DbContext.FazCommit(transaction);
                return "Data Agenda Excluída com sucesso.";
            }
            catch (Exception ex)
            {
                if (transacaoPropria)
                    DbContext.FazRollback(transaction);
                throw new BeltaroException(ex, "Erro ao Excluir Data Agenda.", ex.ToString(), new StackTrace(true), 500);
            }
        }
    }
}
