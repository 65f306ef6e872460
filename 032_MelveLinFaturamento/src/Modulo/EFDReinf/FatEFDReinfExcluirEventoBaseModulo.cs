/*
 * Deletes a REINF base event and every child row reachable from its ID, all inside one database
 * transaction. It refuses when the event already holds a delivery receipt or protocol.
 * ExcluirEventoBase opens the transaction, stores the ID in ModelGravar and asks
 * VerificaSeEventoPossuiReciboEntrega whether EFD_EVENTOS has a receipt. Only then does it call
 * DeletarRegistros, which runs the per-table delete helpers in a fixed child-to-parent order.
 * Every helper reads the ID from ModelGravar rather than from a parameter, so ModelGravar must be
 * set before any of them runs.
 */
using MelveLin.DTO.Interfaces.Faturamento.EFDReinf;
using static MelveLin.DTO.Models.Faturamento.EFDReinf.FatEFDReinfExcluirEventoBaseModel;
using MelveLin.DTO.Requests.Faturamento.EFDReinf;
using MelveLin.DTO.Responses.EFDReinf;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using System;
using System.Data;

namespace MelveLin.Faturamento.Modulo.EFDReinf
{
    public class FatEFDReinfExcluirEventoBaseModulo : BaseModulo, IFatEFDReinfExcluirEventoBaseModulo
    {
        /// <summary>
        /// Responsável por realizar a gravação de operações log
        /// </summary>
        private readonly FatEFDReinfLogs GravarLog;

        /// <summary>
        /// Função para criar objeto de entrada de dados
        /// </summary>
        public FatEFDReinfExcluirEventoBaseModulo()
        {
            // A single log writer is created here and shared by every helper; each one logs its
            // SQL text after executing it.
            GravarLog = new FatEFDReinfLogs();
        }

        /// <summary>
        /// Model de entrada da grava do excluirEventoBase
        /// </summary>
        private FatEFDReinfExcluirEventoBaseRequest ModelGravar { get; set; }

        /// <summary>
        /// Responsável por consumir os dados da tela Excluir Evento base
        /// </summary>
        /// <param name="id">ID a ser excluido</param>
        public FatEFDReinfRespostaResponse ExcluirEventoBase(string id)
        {
            // The transaction starts before the ID is validated, and everything that follows,
            // including the receipt check, uses this same transaction.
            var conn = DbContext.BeginTrasaction();

            try
            {
                // A null, empty or whitespace ID yields Erro 9 and returns before any query or
                // delete runs; for example an ID of three spaces comes back inside the message as
                // "ID: [   ] informado não é válido.".
                if (string.IsNullOrWhiteSpace(id))
                {
                    return new FatEFDReinfRespostaResponse
                    {
                        Erro      = 9,
                        Mensagem = $"ID: [{id}] informado não é válido."
                    };
                }

                // The helpers take the ID from this request and bind it to their :ID placeholder
                // through the anonymous parameter object { ModelGravar.ID }.
                ModelGravar = new FatEFDReinfExcluirEventoBaseRequest
                {
                    ID = id,
                };

                VerificaSeEventoPossuiReciboEntrega _verificaSeEventoPossuiReciboEntrega = new VerificaSeEventoPossuiReciboEntrega();

                // A null result means the query found no row with a receipt number or protocol,
                // which includes the case where no EFD_EVENTOS row has this ID at all; deletion
                // then proceeds, and the commit happens only after every delete has succeeded.
                if (VerificaSeEventoPossuiReciboEntrega(conn) == null)
                {
                    DeletarRegistros(conn);
                    DbContext.CommitTransaction(conn);
                }
                else
                {
                    // This exception is caught by the catch below, so the transaction is rolled
                    // back and the caller receives a new BeltaroException carrying the same
                    // message.
                    throw new BeltaroException("Este evento possui recibo de entrega, portanto, não pode ser excluído.", "", null);
                }

                return new FatEFDReinfRespostaResponse
                {
                    Erro = 0,
                    Mensagem = "[REINF0009] Dados excluídos com sucesso!"
                };
            }
            catch (Exception exception)
            {
                // Any failure rolls back and is rethrown as a BeltaroException holding only the
                // original message text; this covers both the receipt refusal and the REINF0002
                // error wrapped by DeletarRegistros.
                DbContext.RollbackTransaction();
                throw new BeltaroException(exception.Message, "", null);
            }
        }

        /// <summary>
        /// Responsável por fazer a exclusão das tabelas EFD que estão no escopo da tela
        /// </summary>
        /// <param name="transaction">Dados da conexão em aberto</param>
        private void DeletarRegistros(IDbTransaction transaction)
        {
            // The order runs from the deepest tables up to the event's own rows. Most helpers find
            // their rows by joining through EFD_INFOPGTO, EFD_IDEPGTO, EFD_IDEOPSAUDE or
            // EFD_EVTRET_RETORNO, so those parents must still exist when their children are
            // deleted. Moving a parent delete earlier would leave its children unmatched and still
            // in the database.
            try
            {
                // DeletarPorDedSusp reaches its rows through EFD_INFOPROCRET, which the
                // INFOPROCRET call further down removes, so this call has to run first.
                DeletarPorDedSusp(transaction, "EFD_BENEFPEN");
                DeletarPorDetDed(transaction, "EFD_BENEFPEN");
                // With tabela "DEDSUSP" and campoChave "INFOPROCRET" the statement becomes delete
                // from EFD_DEDSUSP where ID_INFOPROCRET in (select CHA.ID_INFOPROCRET from
                // EFD_INFOPROCRET CHA, ...). This removes the DEDSUSP rows hanging off the event's
                // process records.
                DeletarPorInfoPgto(transaction, "DEDSUSP", "INFOPROCRET");

                // These IDEADV rows are matched through their INFORRA and INFOPROCJUD parents, so
                // they go before those parents are deleted in the next block.
                DeletarPorInfoPgto(transaction, "IDEADV", "INFORRA");
                DeletarPorInfoPgto(transaction, "IDEADV", "INFOPROCJUD");
                DeletarPorInfoPgto(transaction, "INFOPGTOEXT", "");

                // An empty campoChave makes the table its own key, so "INFORRA" deletes
                // EFD_INFORRA rows whose ID_INFORRA belongs to this event's payments. EFD_INFOPGTO
                // itself goes last in this block because every statement above joins through it.
                DeletarPorInfoPgto(transaction, "INFOPROCJUD", "");
                DeletarPorInfoPgto(transaction, "INFORRA", "");
                DeletarPorInfoPgto(transaction, "INFOPROCRET", "");
                DeletarPorInfoPgto(transaction, "RENDISENTO", "");
                DeletarPorInfoPgto(transaction, "DETDED", "");
                DeletarPorInfoPgto(transaction, "INFOPGTO", "");

                // EFD_INFOREEMBDEP is matched through EFD_INFODEPENDPL, and both EFD_INFOREEMB and
                // EFD_INFODEPENDPL are matched through EFD_IDEOPSAUDE. The deepest table therefore
                // comes first and EFD_IDEOPSAUDE last.
                DeletarPorInfoDependPl(transaction, "EFD_INFOREEMBDEP");
                DeletarPorIdeOpSaude(transaction, "EFD_INFOREEMB");
                DeletarPorIdeOpSaude(transaction, "EFD_INFODEPENDPL");
                DeletarPorIdePgto(transaction, "EFD_IDEOPSAUDE");

                // The event-level rows go last. EFD_EVTRET_RETORNO is removed at the very end
                // because the health-plan statements above need a row there with the same
                // ID_EVENTO. EFD_NFS is keyed by its ID column instead of ID_EVENTO.
                DeletarPorIdEvento(transaction, "EFD_NFS", "ID");
                DeletarPorIdEvento(transaction, "EFD_IDEPGTO","ID_EVENTO");
                DeletarPorIdEvento(transaction, "EFD_IDEDEP", "ID_EVENTO");
                DeletarPorIdEvento(transaction, "EFD_EVTRET_RETORNO", "ID_EVENTO");
            }
            catch (Exception exception)
            {
                // A failure in any helper stops the remaining deletes and is wrapped with the
                // REINF0002 code and the event ID; the caller then rolls back the whole
                // transaction.
                throw new BeltaroException($"[Erro REINF0002] Falha ao remover os registros para o ID [{ModelGravar.ID}]. Erro completo: [{exception.Message}].", "", null);
            }
        }

        /// <summary>
        /// Responsável por fazer a exclusão da tabela informada pelo EFD_DETDED
        /// </summary>
        /// <param name="transaction">Dados da conexão em aberto</param>
        private void DeletarPorDetDed(IDbTransaction transaction, string tabela)
        {
            // The subquery walks from the event through EFD_EVTRET_RETORNO, EFD_IDEPGTO and
            // EFD_INFOPGTO to the EFD_DETDED rows of its payments. It then deletes the rows of
            // tabela that carry those ID_DETDED values. Because the walk starts at
            // EFD_EVTRET_RETORNO, an event with no row there matches nothing.
            string sql = $@"DELETE FROM {tabela}
                         WHERE
                             id_detded IN (
                                 SELECT
                                     det.id_detded
                                 FROM
                                     efd_detded det,
                                     efd_evtret_retorno ret,
                                     efd_idepgto ide,
                                     efd_infopgto inf,
                                     efd_detded ded,
                                     efd_benefpen ben
                                 WHERE
                                     ret.id_evento = :ID
                                     AND ret.id_evento = ide.id_evento
                                     AND ide.id_idepgto = inf.id_idepgto
                                     AND inf.id_infopgto = ded.id_infopgto
                                     AND det.id_detded = ded.id_detded)";

            DbContext.Execute(sql, new { ModelGravar.ID }, transaction);

            // Logging follows execution, so a statement that throws never reaches the log in any
            // of these helpers.
            GravarLog.GravarLogSQLeJSON(sql, "DeletarPorDetDed");
        }

        /// <summary>
        /// Responsável por fazer a exclusão da tabela informada pelo ID do evento
        /// </summary>
        /// <param name="transaction">Dados da conexão em aberto</param>
        private void DeletarPorIdEvento(IDbTransaction transaction, string tabela, string campoChave = "ID_EVENTO")
        {
            // Table and key column are interpolated into the text while the ID stays a bound
            // parameter; for example ("EFD_NFS", "ID") gives delete from EFD_NFS where ID = :ID.
            string sql = $"delete from {tabela} where {campoChave} = :ID";

            DbContext.Execute(sql, new { ModelGravar.ID }, transaction);
            GravarLog.GravarLogSQLeJSON(sql, "ExcluirEventoBase-DeletarPorIdEvento");
        }

        /// <summary>
        /// Responsável por fazer a exclusão da tabela EFD_INFOPGTO, dentro das filhas
        /// </summary>
        /// <param name="transaction">Dados da conexão em aberto</param>
        private void DeletarPorInfoPgto(IDbTransaction transaction, string tabela, string campoChave = "")
        {
            // With no key given, the table name doubles as the key, so ("INFOPGTO", "") self-joins
            // EFD_INFOPGTO through CHA.ID_INFOPGTO = PGTO.ID_INFOPGTO and removes every payment
            // row of the event.
            if (campoChave == "")
            {
                campoChave = tabela;
            }
            // The EFD_ prefix is added to both names, so callers pass bare names such as "DETDED".
            // The subquery keeps only key-table rows whose payment belongs to an EFD_IDEPGTO row
            // of this event.
            string sql = $@"delete from EFD_{tabela}
                                     where ID_{campoChave} in (select CHA.ID_{campoChave}
                                                              from EFD_{campoChave} CHA,
                                                                   EFD_INFOPGTO PGTO,
                                                                   EFD_IDEPGTO IPGT
                                                             where CHA.ID_INFOPGTO = PGTO.ID_INFOPGTO
                                                               and PGTO.ID_IDEPGTO = IPGT.ID_IDEPGTO
                                                               and IPGT.ID_EVENTO = :ID)";

            DbContext.Execute(sql, new { ModelGravar.ID }, transaction);
            GravarLog.GravarLogSQLeJSON(sql, "ExcluirEventoBase-DeletarPorInfoPgto");
        }

        /// <summary>
        /// Responsável por fazer a exclusão da tabela EFD_INFODEPENDPL, dentro das filhas
        /// </summary>
        /// <param name="transaction">Dados da conexão em aberto</param>
        private void DeletarPorInfoDependPl(IDbTransaction transaction, string tabela)
        {
            // Matches EFD_INFODEPENDPL rows whose EFD_IDEOPSAUDE parent carries this event, which
            // also requires a matching EFD_EVTRET_RETORNO row.
            string sql = $@"delete from {tabela} 
                        where ID_INFODEPENDPL in (select DEPEN.ID_INFODEPENDPL 
                                                from EFD_INFODEPENDPL DEPEN,
                                                     EFD_IDEOPSAUDE SAU,
                                                     EFD_EVTRET_RETORNO EER
                                               where DEPEN.ID_IDEOPSAUDE = SAU.ID_IDEOPSAUDE 
                                                 and SAU.ID_EVENTO = EER.ID_EVENTO 
                                                 and EER.ID_EVENTO = :ID)";

            DbContext.Execute(sql, new { ModelGravar.ID }, transaction);
            GravarLog.GravarLogSQLeJSON(sql, "ExcluirEventoBase-DeletarPorInfoDependPl");
        }

        /// <summary>
        /// Responsável por fazer a exclusão da tabela EFD_DEDSUSP, dentro das filhas
        /// </summary>
        /// <param name="transaction">Dados da conexão em aberto</param>
        private void DeletarPorDedSusp(IDbTransaction transaction, string tabela)
        {
            // Four-level walk from DEDSUSP to INFOPROCRET to INFOPGTO to IDEPGTO, filtered by the
            // event ID; it only works while all three parent tables still hold the event's rows.
            string sql = $@"delete from {tabela} 
                        where ID_DEDSUSP in (select SUSP.ID_DEDSUSP
                                                from EFD_DEDSUSP SUSP,
                                                     EFD_INFOPROCRET IPROC, 
                                                     EFD_INFOPGTO PGTO , 
                                                     EFD_IDEPGTO IDE
                                               where SUSP.ID_INFOPROCRET = IPROC.ID_INFOPROCRET
                                                 and IPROC.ID_INFOPGTO = PGTO.ID_INFOPGTO
                                                 and PGTO.ID_IDEPGTO = IDE.ID_IDEPGTO 
                                                 and IDE.ID_EVENTO  = :ID )";

            DbContext.Execute(sql, new { ModelGravar.ID }, transaction);
            GravarLog.GravarLogSQLeJSON(sql, "ExcluirEventoBase-DeletarPorDedSusp");
        }

        /// <summary>
        /// Responsável por fazer a exclusão da tabela EFD_IDEOPSAUDE, dentro das filhas
        /// </summary>
        /// <param name="transaction">Dados da conexão em aberto</param>
        private void DeletarPorIdeOpSaude(IDbTransaction transaction, string tabela)
        {
            // Like the other health-plan deletes, this matches nothing once EFD_EVTRET_RETORNO no
            // longer has a row for the event.
            string sql = $@"delete from {tabela} 
                        where ID_IDEOPSAUDE in (select SAU.ID_IDEOPSAUDE 
                                                from EFD_IDEOPSAUDE SAU,
                                                     EFD_EVTRET_RETORNO EER
                                               where SAU.ID_EVENTO = EER.ID_EVENTO 
                                                 and EER.ID_EVENTO  = :ID)";

            DbContext.Execute(sql, new { ModelGravar.ID }, transaction);
            GravarLog.GravarLogSQLeJSON(sql, "ExcluirEventoBase-DeletarPorIdeOpSaude");
        }

        /// <summary>
        /// Responsável por fazer a exclusão da tabela EFD_IDEPGTO, dentro das filhas
        /// </summary>
        /// <param name="transaction">Dados da conexão em aberto</param>
        private void DeletarPorIdePgto(IDbTransaction transaction, string tabela)
        {
            // Deletes every row of tabela for the event, but only while EFD_EVTRET_RETORNO still
            // has that event; the subquery returns at most the ID itself.
            string sql = $@"delete from {tabela} 
                        where ID_EVENTO in (select EER.ID_EVENTO 
                                                from EFD_EVTRET_RETORNO EER
                                               where EER.ID_EVENTO  = :ID)";

            DbContext.Execute(sql, new { ModelGravar.ID }, transaction);
            GravarLog.GravarLogSQLeJSON(sql, "ExcluirEventoBase-DeletarPorIdePgto");
        }

        /// <summary>
        /// Validar se no campo NRRECARQBASE/Protocolo está nulo, caso contrário não pode deletar
        /// </summary>
        /// <param name="transaction"></param>
        private VerificaSeEventoPossuiReciboEntrega? VerificaSeEventoPossuiReciboEntrega(IDbTransaction transaction)
        {
            // Through coalesce, NrRecArqBase wins over NroProtEntr. The WHERE clause keeps only
            // events holding at least one of the two, so an event with neither yields no row, and
            // DISTINCT collapses repeated values.
            string sql = @"SELECT DISTINCT (coalesce(NrRecArqBase, NroProtEntr)) AS NrRecArqBase
                           FROM EFD_EVENTOS EE
                          WHERE (EE.NRRECARQBASE IS NOT NULL or EE.NROPROTENTR IS NOT NULL)
                            AND EE.IDEVENTO = :ID";

            var retorno = DbContext.Obter<VerificaSeEventoPossuiReciboEntrega>(sql, new { ModelGravar.ID }, transaction);

            // The query is logged whether or not a row came back.
            GravarLog.GravarLogSQLeJSON(sql, " VerificaSeEventoPossuiReciboEntrega");

            return retorno;
        }

    }
}
