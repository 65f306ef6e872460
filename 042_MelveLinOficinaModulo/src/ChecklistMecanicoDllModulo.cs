/*
 * Reads and records a mechanic's checklist for one workshop visit. Both public calls first turn
 * the branch code into company and dealer numbers, then find the service contact from the order or
 * the check-in. That contact, together with the step and item, keys every answer and evidence row.
 * ObterChecklistMecanico builds step, items, answers and evidences with separate queries, and
 * ManterChecklistMecanico writes the answers in one transaction. Both catch every exception and
 * report it in the response instead of throwing.
 */
using MelveLin.DTO.Requests.Mobile;
using MelveLin.DTO.Requests.Oficina;
using MelveLin.DTO.Responses.Mobile;
using MelveLin.DTO.Responses.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace MelveLin.Oficina.Modulo
{
    /// <summary>
    /// The mechanic's checklist of the former ChecklistMecanico library: one step
    /// (MOB_CHECKLIST_MEC_PASSO) with its items (MOB_CHECKLIST_MEC_ITEM), the answers kept per
    /// service contact (MOB_CHECKLIST_MEC_OS) and the evidence photos of each item
    /// (MOB_CHECKLIST_MEC_EVIDENCIA). Every call answers with the shared status block: Erro above 0
    /// and the messages when it fails.
    /// </summary>
    public class ChecklistMecanicoDllModulo : BaseModulo
    {
        public ChecklistMecanicoDllModulo() : this(null)
        {
        }

        public ChecklistMecanicoDllModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
        }

        /// <summary>
        /// The asked step with its active items, each with the answer and evidences recorded for
        /// the contact of the order (or of the check-in when no order is given).
        /// </summary>
        public ObterChecklistMecanicoResponse ObterChecklistMecanico(ObterChecklistMecanicoRequest request)
        {
            // Passo stays null when any step fails, so callers must check Resposta.Erro before
            // reading it.
            var response = new ObterChecklistMecanicoResponse();

            try
            {
                ObterFilial(request.Filial, out int empresa, out int revenda);
                // This call only reads, so no transaction is passed to the contact lookup.
                long contato = ObterContato(empresa, revenda, request.OrdemServico, request.NroCheckin, null);

                var passo = DbContext.ObterLista<PassoCheckListMecanicoResponse>(
                    @"SELECT PASSO Passo,
                             DESCRICAO Descricao
                        FROM MOB_CHECKLIST_MEC_PASSO
                       WHERE EMPRESA = :empresa
                         AND PASSO = :passo
                         AND ATIVO = 'S'",
                    new { empresa, passo = request.Passo }).FirstOrDefault();

                // An unknown step and an inactive one are treated alike, and the error is reported
                // through the catch below.
                if (passo == null)
                {
                    throw new BeltaroException($"Passo {request.Passo} não cadastrado ou inativo.");
                }

                // The LEFT JOIN keeps every active item, and an item not yet answered for this
                // contact comes back with Ok, Observacao and Valor null. REVENDA and CONTATO are
                // part of the answer join, so answers from other visits never match.
                passo.ItensCheckList = DbContext.ObterLista<ItemCheckListMecanicoResponse>(
                    @"SELECT MCMI.ITEM Item,
                             MCMI.DESCRICAO Descricao,
                             MCMI.ACAO Acao,
                             MCMO.OK Ok,
                             MCMO.OBSERVACAO Observacao,
                             MCMO.VALOR Valor
                        FROM MOB_CHECKLIST_MEC_ITEM MCMI
                        LEFT JOIN MOB_CHECKLIST_MEC_OS MCMO ON (MCMO.EMPRESA = MCMI.EMPRESA
                                                           AND MCMO.PASSO = MCMI.PASSO
                                                           AND MCMO.ITEM = MCMI.ITEM
                                                           AND MCMO.REVENDA = :revenda
                                                           AND MCMO.CONTATO = :contato)
                       WHERE MCMI.EMPRESA = :empresa
                         AND MCMI.PASSO = :passo
                         AND MCMI.ATIVO = 'S'
                       ORDER BY MCMI.ITEM",
                    new { empresa, revenda, contato, passo = request.Passo });

                // One evidence query runs per item, keyed by the same company, dealer, contact,
                // step and item as the answer.
                foreach (var item in passo.ItensCheckList)
                {
                    item.Evidencias = DbContext.ObterLista<EvidenciaChecklistMecanicoResponse>(
                        // As the check-in evidences (CheckinOficinaMetodosModulo), only the photo id
                        // is read; the photo itself is fetched by it.
                        @"SELECT ID_FOTO IdFoto,
                                 OBSERVACAO Observacao
                            FROM MOB_CHECKLIST_MEC_EVIDENCIA
                           WHERE EMPRESA = :empresa
                             AND REVENDA = :revenda
                             AND CONTATO = :contato
                             AND PASSO = :passo
                             AND ITEM = :item
                           ORDER BY ID_FOTO",
                        new { empresa, revenda, contato, passo = request.Passo, item = item.Item });
                }

                response.Passo = passo;
                response.Resposta = RespostaSucesso();
            }
            catch (Exception ex)
            {
                // Any failure ends up here, including a bad branch code, a missing contact or an
                // unknown step, and only the exception message is reported.
                response.Resposta = RespostaErro(ex);
            }

            return response;
        }

        /// <summary>
        /// Records the answers of the step's items for the contact of the order (or check-in): an
        /// item already answered takes the new values, a new one is inserted; the observations of
        /// the item's evidences are kept as sent.
        /// </summary>
        public ManterChecklistMecanicoResponse ManterChecklistMecanico(ManterChecklistMecanicoRequest request)
        {
            var response = new ManterChecklistMecanicoResponse();
            IDbTransaction transaction = null;

            try
            {
                ObterFilial(request.Filial, out int empresa, out int revenda);

                // This check runs before the transaction opens, so neither it nor a bad branch
                // code needs a rollback.
                if (request.Passo == null)
                {
                    throw new BeltaroException("Passo do checklist não informado.");
                }

                transaction = DbContext.IniciaTransacao();
                // The contact is looked up inside the same transaction that the writes use.
                long contato = ObterContato(empresa, revenda, request.OrdemServico, request.NroCheckin, transaction);
                // Zero or negative numbers become null, so the NVL in the update keeps what is
                // stored. Example: saving from a check-in with order 0 onto a row that already has
                // NRO_OS 88 keeps 88.
                int? nroOs = request.OrdemServico > 0 ? request.OrdemServico : (int?)null;
                int? nroCheckin = request.NroCheckin > 0 ? request.NroCheckin : (int?)null;

                // A null item list writes nothing, but the call still commits and reports success.
                foreach (var item in request.Passo.ItensCheckList ?? new List<ItemCheckListMecanicoResponse>())
                {
                    var parametros = new
                    {
                        Empresa = empresa,
                        Revenda = revenda,
                        Contato = contato,
                        Passo = request.Passo.Passo,
                        item.Item,
                        NroOs = nroOs,
                        NroCheckin = nroCheckin,
                        item.Ok,
                        item.Valor,
                        item.Observacao
                    };

                    // The row is updated first and inserted only when no row matched, keyed by
                    // company, dealer, contact, step and item. Saving the same item again
                    // overwrites its values instead of adding a row.
                    int alterados = DbContext.Execute(
                        @"UPDATE MOB_CHECKLIST_MEC_OS
                             SET OK = :Ok,
                                 VALOR = :Valor,
                                 OBSERVACAO = :Observacao,
                                 NRO_OS = NVL(:NroOs, NRO_OS),
                                 NRO_CHECKIN = NVL(:NroCheckin, NRO_CHECKIN)
                           WHERE EMPRESA = :Empresa
                             AND REVENDA = :Revenda
                             AND CONTATO = :Contato
                             AND PASSO = :Passo
                             AND ITEM = :Item",
                        parametros, transaction);

                    if (alterados == 0)
                    {
                        DbContext.Execute(
                            @"INSERT INTO MOB_CHECKLIST_MEC_OS
                                     (EMPRESA, REVENDA, CONTATO, PASSO, ITEM, NRO_OS, NRO_CHECKIN, OK, VALOR, OBSERVACAO)
                              VALUES (:Empresa, :Revenda, :Contato, :Passo, :Item, :NroOs, :NroCheckin, :Ok, :Valor, :Observacao)",
                            parametros, transaction);
                    }

                    // Evidences are only updated, never inserted, and are matched by photo id
                    // within the contact. An IdFoto with no stored row changes nothing.
                    foreach (var evidencia in item.Evidencias ?? new List<EvidenciaChecklistMecanicoResponse>())
                    {
                        DbContext.Execute(
                            @"UPDATE MOB_CHECKLIST_MEC_EVIDENCIA
                                 SET OBSERVACAO = :Observacao
                               WHERE EMPRESA = :Empresa
                                 AND REVENDA = :Revenda
                                 AND CONTATO = :Contato
                                 AND ID_FOTO = :IdFoto",
                            new { Empresa = empresa, Revenda = revenda, Contato = contato, evidencia.IdFoto, evidencia.Observacao }, transaction);
                    }
                }

                DbContext.CommitTransaction(transaction);
                response.Resposta = RespostaSucesso();
            }
            catch (Exception ex)
            {
                // transaction is still null when the failure came before it was opened, and then
                // there is nothing to roll back.
                if (transaction != null)
                {
                    DbContext.RollbackTransaction(transaction);
                }

                response.Resposta = RespostaErro(ex);
            }

            return response;
        }

        /// <summary>
        /// The service contact the answers are kept by: the order's, or else the check-in's.
        /// </summary>
        private long ObterContato(int empresa, int revenda, int nroOs, int nroCheckin, IDbTransaction transaction)
        {
            long? contato = null;

            // An order number takes priority over a check-in number when both are positive.
            if (nroOs > 0)
            {
                contato = new OfiOrdemServicoModulo(DbContext).ObterContato(empresa, revenda, nroOs, transaction);
            }
            else if (nroCheckin > 0)
            {
                contato = new MelveLin.Mobile.Modulo.MobCheckinModulo(DbContext).ObterContato(empresa, revenda, nroCheckin, transaction);
            }

            // A null or non-positive contact is an error. With both numbers 0 the message names
            // the check-in, e.g. "Checkin [0] sem atendimento.".
            if (contato.GetValueOrDefault() <= 0)
            {
                throw new BeltaroException(nroOs > 0
                    ? string.Format("[Erro 2572] Ordem de serviço [{0}] não cadastrada.", nroOs)
                    : $"Checkin [{nroCheckin}] sem atendimento.");
            }

            return contato.Value;
        }

        /// <summary>
        /// CodigoFilial is "empresa.revenda", as the callers build it.
        /// </summary>
        private static void ObterFilial(FilialRequest filial, out int empresa, out int revenda)
        {
            // Example: "1.3" gives empresa 1 and revenda 3. "1", "1.3.2", "a.3", an empty code and
            // a null filial all throw.
            var partes = (filial?.CodigoFilial ?? string.Empty).Split('.');

            if (partes.Length != 2 || !int.TryParse(partes[0], out empresa) || !int.TryParse(partes[1], out revenda))
            {
                throw new BeltaroException($"Filial inválida: [{filial?.CodigoFilial}].");
            }
        }

        private static RespostaResponse RespostaSucesso()
        {
            // Erro 0 with an empty message list marks success.
            return new RespostaResponse { Erro = 0, Mensagens = new List<object>() };
        }

        private static RespostaResponse RespostaErro(Exception ex)
        {
            // Every failure uses Erro 1 and carries only the exception message, with no stack
            // trace or inner exception.
            return new RespostaResponse { Erro = 1, Mensagens = new List<object> { ex.Message } };
        }
    }
}
