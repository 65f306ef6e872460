/*
 * Records requests to send or resend items to the XENTRY portal, and lets a user move an item's
 * control between the DMS and the portal. EnviaXEntry and ReenviaXEntry open a transaction on the
 * shared DbContext and pick a handler by TipoJob: 0 uses the contact, 1 the budget number and 2
 * the service-order number. They commit on success; on any exception they roll back and rethrow it
 * as a BeltaroException with status 500. Each handler writes a process row and then refreshes the
 * XENTRY grid through RennotiaProcessoXentryModulo. AlteraControleXentry uses its own transaction
 * and writes a panel row for every change.
 */
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.RENNOTIA.Modulo;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using System;
using System.Data;

namespace MelveLin.Application.Fabrica.RENNOTIA.Modulos
{
    public class IntegracaoXentryModulo : BaseModulo
    {
        /// <summary>
        /// This field and the three below are created once in the constructor on the same
        /// DbContext, so every handler's reads and writes go through one context and can share one
        /// transaction.
        /// </summary>
        private readonly RennotiaProcessoXentryModulo rennotiaModuloXEntry;
        private readonly OfiOrdemServicoModulo moduloOrdemServico;
        private readonly OfiAtendimentoModulo moduloAtendimento;
        private readonly OfiOrcamentoModulo moduloOrcamento;

        public IntegracaoXentryModulo() : this(null) { }

        public IntegracaoXentryModulo(MelveLin.Infra.Interfaces.IMelveLinDbContext dbContext) : base(dbContext)
        {
            this.rennotiaModuloXEntry = new RennotiaProcessoXentryModulo(this.DbContext);
            this.moduloOrdemServico = new OfiOrdemServicoModulo(this.DbContext);
            this.moduloAtendimento = new OfiAtendimentoModulo(this.DbContext);
            this.moduloOrcamento = new OfiOrcamentoModulo(this.DbContext);
        }

        /// <summary>
        /// TipoJob values other than 0, 1 and 2 match no case, so an empty RetornoXEntry is
        /// returned and the empty transaction is still committed.
        /// </summary>
        public RetornoXEntry EnviaXEntry(ReenviaXEntryRequest request)
        {
            RetornoXEntry retorno = new RetornoXEntry();
            var transaction = this.DbContext.IniciaTransacao();
            try
            {
                switch (request.TipoJob)
                {
                    case 0:
                        retorno = this.EnviaTipoJobZeroEUm(request, 0, transaction);
                        break;
                    case 1:
                        retorno = this.EnviaTipoJobZeroEUm(request, 1, transaction);
                        break;
                    case 2:
                        retorno = this.EnviaTipoJobDois(request, transaction);
                        break;
                    default:
                        break;
                }

                this.DbContext.CommitTransaction(transaction);
            }
            catch (Exception exceptionMessage)
            {
                this.DbContext.RollbackTransaction(transaction);
                // Inner 412 errors keep their message but leave this method with status 500.
                throw new BeltaroException(exceptionMessage.Message, null, 500, "", null);
            }
            return retorno;
        }

        /// <summary>
        /// Precondition: request.Contato must have a value, or .Value throws before anything is
        /// written. tipoJob selects the row shape: 0 writes TipoJob "P" with no budget and 1 writes
        /// "O" carrying NroOrcamento.
        /// </summary>
        public RetornoXEntry EnviaTipoJobZeroEUm(ReenviaXEntryRequest request, int tipoJob, IDbTransaction transaction = null)
        {
            int idInterno = 0;
            string operacao = "";
            var xData = new InsereRennotiaXentry();
            if (tipoJob == 0)
            {
                // Only job 0 is checked: if ExisteAtendimento reports false, the send is refused
                // with 412 before any id is taken.
                var atendimento = this.moduloAtendimento.ExisteAtendimento(request.Empresa, request.Revenda, request.Contato.Value, transaction);
                if (!atendimento)
                {
                    throw new BeltaroException("Ordem de Serviço já aberta. Não é possível enviar para o Portal XENTRY", null, 412, "", null);
                }
            }

            var xentry = this.rennotiaModuloXEntry.RetornaRennotiaProcessoXentry(request.Empresa, request.Revenda, request.Contato.Value, transaction);

            // An existing process row for the same empresa/revenda/contact turns the request into
            // operation "4" instead of "1".
            operacao = "1"; //Inserção
            if (xentry != null)
            {
                operacao = "4"; //Alteração 
            }

            // The new id is one past the current maximum: a maximum of 41 gives 42, and a maximum
            // of 0 or below gives 1. Because it is read inside the caller's transaction, the
            // insert that follows uses the same view of the table.
            idInterno = this.rennotiaModuloXEntry.RetornaNroMaxIdInterno(transaction);
            if (idInterno <= 0)
            {
                idInterno = 1;
            }
            else
            {
                idInterno = idInterno + 1;
            }

            if (tipoJob == 0)
            {
                xData = new InsereRennotiaXentry()
                {
                    Empresa = request.Empresa,
                    Revenda = request.Revenda,
                    IdInterno = idInterno,
                    TipoJob = "P",
                    Operacao = operacao,
                    Situacao = "I",
                    Contato = request.Contato,
                    NroOrcamento = null,
                    NroOs = null,
                    DataUltAtualizacao = DateTime.Now
                };
            }
            if (tipoJob == 1)
            {
                xData = new InsereRennotiaXentry()
                {
                    Empresa = request.Empresa,
                    Revenda = request.Revenda,
                    IdInterno = idInterno,
                    TipoJob = "O",
                    Operacao = operacao,
                    Situacao = "I",
                    Contato = request.Contato,
                    NroOrcamento = request.NroOrcamento,
                    NroOs = null,
                    DataUltAtualizacao = DateTime.Now
                };
            }

            // Situacao "I" is written for both job shapes; the grid refresh below is told which
            // job (0 or 1) was recorded.
            this.rennotiaModuloXEntry.InsereRENNOTIAProcessoXentry(xData, transaction);
            if (tipoJob == 0)
            {
                var retorno0 = this.rennotiaModuloXEntry.AtualizaGradeXentry(request.Empresa, request.Revenda, 0, request.Contato, request.NroOrcamento, null, null);
                // EnviaXEntry is cleared on the returned grid data after each successful send.
                retorno0.EnviaXEntry = false;
                return retorno0;
            }

            var retorno1 = this.rennotiaModuloXEntry.AtualizaGradeXentry(request.Empresa, request.Revenda, 1, request.Contato, request.NroOrcamento, null, null);
            retorno1.EnviaXEntry = false;
            return retorno1;
        }

        /// <summary>
        /// Precondition: request.NroOs and request.Contato must have values, because both are cast
        /// or unwrapped before any write.
        /// </summary>
        public RetornoXEntry EnviaTipoJobDois(ReenviaXEntryRequest request, IDbTransaction transaction = null)
        {
            int idInterno = 0;
            string operacao = "";
            RetornoXEntry retorno = new RetornoXEntry();
            var xData = new InsereRennotiaXentry();

            var ordemServico = this.moduloOrdemServico.ObterOrdemServicoSimplificado(request.Empresa, request.Revenda, (int)request.NroOs, transaction);
            // A value above 7 in any of the five service-order status fields blocks the send with
            // 412. For example, ServicoGarantia 8 is refused even if every other field is 0.
            if (ordemServico.ServicoInterno > 7 || ordemServico.ServicoExterno > 7 || ordemServico.ServicoGarantia > 7 || ordemServico.ServicoRevisao > 7 || ordemServico.SituacaoFranquia > 7)
            {
                throw new BeltaroException("O.S. já possui solicitações enviadas ao frente de caixa/faturadas. Não é possível enviar ao portal XENTRY.", null, 412, "", null);
            }

            // A null status or 'D' lets the send go on. Any other status, such as 'P', returns an
            // empty RetornoXEntry with nothing inserted and the grid not refreshed.
            if (ordemServico.SituacaoXentry != null && ordemServico.SituacaoXentry != 'D')
            {
                return retorno;
            }

            // This chooses operation "1" or "4" the same way as the job 0/1 path, by looking for
            // an existing process row for the contact.
            var xentry = this.rennotiaModuloXEntry.RetornaRennotiaProcessoXentry(request.Empresa, request.Revenda, request.Contato.Value, transaction);
            if (xentry == null)
            {
                operacao = "1"; //Inserção
            }
            else
            {
                operacao = "4"; //Alteração 
            }

            // The id rule is the same as in the job 0/1 path: maximum plus one, or 1 when the
            // table has no positive id.
            idInterno = this.rennotiaModuloXEntry.RetornaNroMaxIdInterno(transaction); //Trazer o Ultimo Mais 1
            if (idInterno <= 0)
            {
                idInterno = 1;
            }
            else
            {
                idInterno = idInterno + 1;
            }

            // If the insert throws, the exception is not rethrown. The service order's XENTRY
            // status is set to P instead, and the method still goes on to refresh the grid and
            // return normally.
            try
            {
                xData = new InsereRennotiaXentry()
                {
                    Empresa = request.Empresa,
                    Revenda = request.Revenda,
                    IdInterno = idInterno,
                    TipoJob = "S",
                    Operacao = operacao,
                    Situacao = "I",
                    Contato = request.Contato,
                    NroOrcamento = null,
                    NroOs = request.NroOs,
                    DataUltAtualizacao = DateTime.Now
                };
                this.rennotiaModuloXEntry.InsereRENNOTIAProcessoXentry(xData, transaction);
            }
            catch
            {
                this.moduloOrdemServico.AlteraSituacaoXentryParaP(request.Empresa, request.Revenda, (int)request.NroOs, transaction);
            }

            // Unlike the job 0/1 path, this refresh receives the current transaction along with
            // the service-order number.
            retorno = this.rennotiaModuloXEntry.AtualizaGradeXentry(request.Empresa, request.Revenda, 2, request.Contato, null, request.NroOs, transaction);
            retorno.EnviaXEntry = false;
            return retorno;
        }

        /// <summary>
        /// It runs in the same transaction and error flow as EnviaXEntry. Resend handlers copy the
        /// numeric TipoJob and OperacaoXEntry from the request instead of deriving them, and they
        /// do not allocate an internal id.
        /// </summary>
        public RetornoXEntry ReenviaXEntry(ReenviaXEntryRequest request)
        {
            RetornoXEntry retorno = new RetornoXEntry();
            var transaction = this.DbContext.IniciaTransacao();
            try
            {
                switch (request.TipoJob)
                {
                    case 0:
                        retorno = this.ReenviaTipoJobZero(request, transaction);
                        break;
                    case 1:
                        retorno = this.ReenviaTipoJobUm(request, transaction);
                        break;
                    case 2:
                        retorno = this.ReenviaTipoJobDois(request, transaction);
                        break;
                    default:
                        break;
                }

                this.DbContext.CommitTransaction(transaction);
            }
            catch (Exception exceptionMessage)
            {
                this.DbContext.RollbackTransaction(transaction);
                throw new BeltaroException(exceptionMessage.Message, null, 500, "", null);
            }
            return retorno;
        }

        public RetornoXEntry ReenviaTipoJobZero(ReenviaXEntryRequest request, IDbTransaction transaction = null)
        {
            RetornoXEntry retorno = new RetornoXEntry();
            var xData = new RequestInsereProcessoXentryAlternativo();

            // The attendance check runs only for operation "1" or "4", and it runs before the
            // situation test. A refused request therefore fails with 412 even when nothing would
            // be resent.
            if (request.OperacaoXEntry == "1" || request.OperacaoXEntry == "4")
            {
                var atendimento = this.moduloAtendimento.ExisteAtendimento(request.Empresa, request.Revenda, request.Contato.Value, transaction);
                if (!atendimento)
                {
                    throw new BeltaroException("Ordem de Serviço já aberta. Não é possível enviar para o Portal XENTRY", null, 412, "", null);
                }
            }
            // Only items whose XENTRY situation is 'E' are resent. For any other situation an
            // empty RetornoXEntry comes back and nothing is written.
            if (request.SituacaoXEntry == 'E')
            {
                xData = new RequestInsereProcessoXentryAlternativo()
                {
                    Empresa = request.Empresa,
                    Revenda = request.Revenda,
                    TipoJob = request.TipoJob,
                    Operacao = request.OperacaoXEntry,
                    NroOrcamento = null,
                    Contato = request.Contato,
                    NroOs = request.NroOs,
                    DataHora = DateTime.Now
                };
                this.rennotiaModuloXEntry.InsereRennotiaProcessoXentryAlternativo(xData, transaction);

                retorno = this.rennotiaModuloXEntry.AtualizaGradeXentry(request.Empresa, request.Revenda, request.TipoJob, request.Contato, null, null, null);
                // ReenviaXEntry is cleared on the returned grid data after each resend.
                retorno.ReenviaXEntry = false;
            }

            return retorno;
        }

        public RetornoXEntry ReenviaTipoJobUm(ReenviaXEntryRequest request, IDbTransaction transaction = null)
        {
            RetornoXEntry retorno = new RetornoXEntry();
            var xData = new RequestInsereProcessoXentryAlternativo();

            // The budget path has no attendance or status check. The 'E' situation alone decides
            // whether the alternative row carrying NroOrcamento is written.
            if (request.SituacaoXEntry == 'E')
            {
                xData = new RequestInsereProcessoXentryAlternativo()
                {
                    Empresa = request.Empresa,
                    Revenda = request.Revenda,
                    TipoJob = request.TipoJob,
                    Operacao = request.OperacaoXEntry,
                    NroOrcamento = request.NroOrcamento,
                    Contato = request.Contato,
                    NroOs = null,
                    DataHora = DateTime.Now
                };
                this.rennotiaModuloXEntry.InsereRennotiaProcessoXentryAlternativo(xData, transaction);

                retorno = this.rennotiaModuloXEntry.AtualizaGradeXentry(request.Empresa, request.Revenda, request.TipoJob, request.Contato, request.NroOrcamento, null, null);
                retorno.ReenviaXEntry = false;
            }

            return retorno;
        }

        public RetornoXEntry ReenviaTipoJobDois(ReenviaXEntryRequest request, IDbTransaction transaction = null)
        {
            RetornoXEntry retorno = new RetornoXEntry();
            var xData = new RequestInsereProcessoXentryAlternativo();

            // Here the service-order status check sits inside the 'E' branch, so non-'E' requests
            // return empty without reading the order; NroOs must have a value only when the
            // situation is 'E'.
            if (request.SituacaoXEntry == 'E')
            {
                var ordemServico = this.moduloOrdemServico.ObterOrdemServicoSimplificado(request.Empresa, request.Revenda, (int)request.NroOs, transaction);
                // This uses the same threshold as EnviaTipoJobDois: any of the five status fields
                // above 7 refuses the resend with 412.
                if (ordemServico.ServicoInterno > 7 || ordemServico.ServicoExterno > 7 || ordemServico.ServicoGarantia > 7 || ordemServico.ServicoRevisao > 7 || ordemServico.SituacaoFranquia > 7)
                {
                    throw new BeltaroException("O.S. já possui solicitações enviadas ao frente de caixa/faturadas. Não é possível enviar ao portal XENTRY.", null, 412, "", null);
                }

                xData = new RequestInsereProcessoXentryAlternativo()
                {
                    Empresa = request.Empresa,
                    Revenda = request.Revenda,
                    TipoJob = request.TipoJob,
                    Operacao = request.OperacaoXEntry,
                    NroOrcamento = null,
                    Contato = request.Contato,
                    NroOs = request.NroOs,
                    DataHora = DateTime.Now
                };
                this.rennotiaModuloXEntry.InsereRennotiaProcessoXentryAlternativo(xData, transaction);

                retorno = this.rennotiaModuloXEntry.AtualizaGradeXentry(request.Empresa, request.Revenda, request.TipoJob, request.Contato, null, request.NroOs, null);
                retorno.ReenviaXEntry = false;
            }

            return retorno;
        }

        /// <summary>
        /// The key that must be non-null depends on tipoJob: contato for 0, nroOrcamento for 1 and
        /// nroOs for 2, because each is cast to a non-nullable type. Any other tipoJob leaves
        /// situacao empty and fails with "not integrated".
        /// </summary>
        public void AlteraControleXentry(int empresa, int revenda, int tipoJob, long? contato, int? nroOrcamento, int? nroOs)
        {
            string comando = "";
            var situacao = "";
            string variavelCompartilhada = "";
            string proximoid = "";
            string orderId = "";
            string mensagem = "";

            // This method manages its own transaction with FazCommit/FazRollback instead of the
            // Commit/Rollback pair used by the send methods.
            var transaction = this.DbContext.IniciaTransacao();
            try
            {
                switch (tipoJob)
                {
                    case 0:
                        situacao = this.moduloAtendimento.RetornaSituacaoXentry(empresa, revenda, (long)contato, transaction);
                        break;
                    case 1:
                        situacao = this.moduloOrcamento.RetornaSituacaoXentry(empresa, revenda, (int)nroOrcamento, transaction);
                        break;
                    case 2:
                        situacao = this.moduloOrdemServico.RetornaSituacaoXentry(empresa, revenda, (int)nroOs, transaction);
                        break;
                    default:
                        break;
                }

                // An empty situation means the item was never integrated, so nothing changes and
                // 412 is thrown.
                if (String.IsNullOrEmpty(situacao))
                {
                    throw new BeltaroException("Processo não integrado com o portal XENTRY!", null, 412, "", null);
                }
                var operacaoFiltrada = this.rennotiaModuloXEntry.RetornaOperacaoFiltrada(empresa, revenda, tipoJob, contato, nroOrcamento, nroOs, transaction);
                // Operation 5 marks the process as finished, and the toggle is refused.
                if (operacaoFiltrada == 5)
                {
                    throw new BeltaroException("Processo já finalizado!", null, 412, "", null);
                }

                // Only D and P are swapped: D becomes P (portal) and P becomes D (DMS). Any other
                // situation leaves the new value empty.
                if (situacao == "D")
                {
                    variavelCompartilhada = "P";
                }
                else if (situacao == "P")
                {
                    variavelCompartilhada = "D";
                }
                // The new situation is written back to the same entity it was read from, chosen by
                // tipoJob.
                switch (tipoJob)
                {
                    case 0:
                        this.moduloAtendimento.AlteraSituacaoXentry(empresa, revenda, (long)contato, variavelCompartilhada, transaction);
                        break;
                    case 1:
                        this.moduloOrcamento.AlteraSituacaoXentry(empresa, revenda, (int)nroOrcamento, variavelCompartilhada, transaction);
                        break;
                    case 2:
                        this.moduloOrdemServico.AlteraSituacaoXentry(empresa, revenda, (int)nroOs, variavelCompartilhada, transaction);
                        break;
                    default:
                        break;
                }
                this.DbContext.Execute(comando, new { empresa, revenda, contato, nroOrcamento, nroOs }, transaction, true, false);

                // The panel row takes the next id from RennotiaProcessoXentryModulo, stored as a
                // string.
                proximoid = this.rennotiaModuloXEntry.ProximoId(transaction).ToString();
                switch (tipoJob)
                {
                    case 0:
                        // Order ids are a prefix plus the revenda run through VerificaTamanho with
                        // 'N' and 3, then the key. Job 0 gives PRE- with the contact, job 1 ORC-
                        // with the budget number and job 2 OSV- with the order number.
                        orderId = "PRE-" + MelveLin.Utils.CNPComponentes.CNPUtils.VerificaTamanho(revenda.ToString(), 'N', 3) + $"-{contato}";
                        break;
                    case 1:
                        // For budgets and service orders the contact is reloaded from the record,
                        // so the panel row carries a contact even when the caller passed none.
                        contato = this.moduloOrcamento.RetornaContatoOrcamento(empresa, revenda, (int)nroOrcamento, transaction);
                        orderId = "ORC-" + MelveLin.Utils.CNPComponentes.CNPUtils.VerificaTamanho(revenda.ToString(), 'N', 3) + $"-{nroOrcamento}";
                        break;
                    case 2:
                        contato = this.moduloOrdemServico.ObterContato(empresa, revenda, (int)nroOs, transaction);
                        orderId = "OSV-" + MelveLin.Utils.CNPComponentes.CNPUtils.VerificaTamanho(revenda.ToString(), 'N', 3) + $"-{nroOs}";
                        break;
                    default:
                        break;
                }

                // The message records the direction of the manual change and follows the new
                // situation, not the old one.
                if (variavelCompartilhada == "D")
                {
                    mensagem = "CONTROLE ALTERADO MANUALMENTE -> DMS";
                }
                else if (variavelCompartilhada == "P")
                {
                    mensagem = "CONTROLE ALTERADO MANUALMENTE -> PORTAL XENTRY";
                }

                var xdata = new InserePainelXEntry
                {
                    Empresa = empresa,
                    Revenda = revenda,
                    TipoJob = tipoJob,
                    Situacao = variavelCompartilhada,
                    IdInterno = proximoid,
                    NroOs = nroOs,
                    NroOrcamento = nroOrcamento,
                    Contato = contato,
                    OrderId = orderId,
                    Mensagem = mensagem
                };
                // The panel row is written inside the transaction, so it is committed together
                // with the status change or rolled back with it.
                this.rennotiaModuloXEntry.InsereXEntryPainel(xdata, transaction);

                this.DbContext.FazCommit(transaction);
            }
            catch (Exception exceptionMessage)
            {
                this.DbContext.FazRollback(transaction);
                // Failures leave with status 412 here, not 500 as in the send methods, with the
                // inner message kept.
                throw new BeltaroException(exceptionMessage.Message, null, 412, "", null);
            }
        }
    }
}
