/*
 * Processes appointment events taken from Kafka records for ScaKafkaService: recreating a
 * workorder for an existing O.S., cancelling an appointment with no O.S., and updating an
 * appointment's dates or its client and vehicle. Each method reads the workorder id from KeyKafka
 * and the record id from IdKafka. Any remote ScaOrdemServicoModulo calls run first, outside a
 * transaction; local writes then run in one DbContext transaction that also marks the Kafka record
 * successful through AlteraRegistroScaKafkaSucesso. Any exception rolls back a started
 * transaction, is logged through LogExcecaoAsync and yields false. The last three methods first
 * call CarregaPropriedadesAtendimento(key), which fills the OfiAtendimento and ScaOfiAtendimento
 * members they read afterwards.
 */
using MelveLin.Fabrica.Ixrano.Modulos;
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.ScaReservaCredito;
using MelveLin.DTO.Models.SisLog;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.DTO.Requests.Oficina;
using MelveLin.DTO.Requests.Oficina.Atendimento;
using MelveLin.DTO.Results.Fabrica.Scania;
using MelveLin.DTO.Results.Fabrica.Ixrano;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.SisLog.Modulo;
using System;
using System.Data.Common;
using System.Linq;
using MelveLin.Application.Oficina.Modulo;

namespace MelveLin.Application.Fabrica.Scania.Services
{
    public partial class ScaKafkaService : BaseModulo
    {
        /// <summary>
        /// Gives an existing O.S. a new workorder: it asks for a new Id, reads the full order,
        /// pushes appointment and check-in data, and creates a tag remotely. Inside one transaction
        /// it then records the cancellation, rewrites the solicitations and sends a message to
        /// Usuario. If any step fails, the catch also asks ExcluiOrdemServico to remove the
        /// workorder held in Id.
        /// </summary>
        private bool TratarExclusaoAgendamentoComOs(ScaKafkaModel itemKafka, string nroOs, long contato, long seqAtendimento)
        {
            DbTransaction dbtran = null;
            string key = itemKafka.KeyKafka;
            long idKafka = itemKafka.IdKafka;

            // Declared outside the try so the catch block can pass whatever Id was obtained to
            // ExcluiOrdemServico.
            string Id = "";

            // An O.S. already cancelled for this key is treated as handled, so the method returns
            // true before any remote call.
            if (TemOsCancelada(key))
            {
                LogLoopSucesso(key, idKafka, $"O.S. já foi cancelada. O.S.: {nroOs}.");
                return true;
            }

            try
            {
                // nroOs must parse as an int, because it is parsed again for every request built
                // below.
                var returnOSRegistro = ScaOrdemServicoModulo.SelecionaNovoIdOrdemServico(new ScaOsEnviarPendente
                {
                    Empresa = Parametro.Empresa,
                    Revenda = Parametro.Revenda,
                    Sequencia = idKafka,
                    NroOs = int.Parse(nroOs)
                }, Parametro);

                // A null result and a result carrying Erro both become BeltaroException, so one
                // catch block handles rollback, logging and remote cleanup.
                if (returnOSRegistro == null)
                {
                    throw new BeltaroException($"Não foi possível gravar Atendimento no DD. O.S.: {nroOs}.");
                }
                if (returnOSRegistro.Erro != null)
                {
                    throw new BeltaroException($"Não foi possível gravar Atendimento no DD. StatusCode: {returnOSRegistro.Erro.StatusCode} Mensagem: {returnOSRegistro.Erro.Mensagem}");
                }

                // From here on the catch can remove this new workorder if a later step fails.
                Id = returnOSRegistro.Id;

                // Replaces the id-only result with the full order; its Product.Vin and
                // CustomerName are read further down.
                returnOSRegistro = ScaOrdemServicoModulo.SelecionaOrdemServico(new ScaOrigemRequest { Id = Id, Origem = ScaOrigem.API, Sequencia = idKafka }, Parametro);

                // These remote updates run before any local transaction exists, so a rollback
                // cannot undo them; only the ExcluiOrdemServico call in the catch reverses remote
                // work.
                ScaOrdemServicoModulo.AlteraOrdemServicoApontamento(new ScaOsEnviarPendente
                {
                    Empresa = Parametro.Empresa,
                    Revenda = Parametro.Revenda,
                    Sequencia = idKafka,
                    NroOs = int.Parse(nroOs)
                }, Parametro, Id);

                ScaOrdemServicoModulo.AlteraOrdemServicoCheckIn(new ScaOsEnviarPendente
                {
                    Empresa = Parametro.Empresa,
                    Revenda = Parametro.Revenda,
                    Sequencia = idKafka,
                    NroOs = int.Parse(nroOs),
                    Contato = contato
                }, Parametro, Id);

                // tag.Location is stored with the cancellation record by GravaCancelamentoDD.
                ScaTagResult tag = CriaTagNroOs(Id, idKafka, nroOs);

                // The transaction starts only after every remote step has succeeded, so every
                // local write below commits or rolls back together with the Kafka success mark.
                dbtran = base.DbContext.BeginTrasaction();

                GravaCancelamentoDD(contato, int.Parse(nroOs), seqAtendimento, key, Id, tag.Location, dbtran);

                RegravaSolicitacoes(contato, int.Parse(nroOs), dbtran);

                string chassi = returnOSRegistro.Product.Vin;
                int codCliente = 0;
                string nomeCliente = "";

                // The client comes from the order's CustomerName when one is present; otherwise it
                // comes from the first entry of the vehicle's current-owner list, looked up by
                // chassi.
                if (returnOSRegistro.CustomerName != null)
                {
                    codCliente = FatClienteModulo.ObterCliente(returnOSRegistro.CustomerName, "", "");
                    nomeCliente = returnOSRegistro.CustomerName;
                }
                else
                {
                    OfiFichaProprietarioModulo OfiFichaProprietarioModulo = new OfiFichaProprietarioModulo();

                    var clientesVeiculo = OfiFichaProprietarioModulo.ProcurarClientesDoVeiculo(new ClientesVeiculoRequest
                    {
                        Empresa = Parametro.Empresa,
                        Revenda = Parametro.Revenda,
                        ApenasProprietarioAtual = true,
                        Chassi = chassi

                    });

                    codCliente = clientesVeiculo[0].Cliente;
                    nomeCliente = clientesVeiculo[0].Nome;
                }

                // The message module is built on the same DbContext and dbtran, so the
                // notification exists only if the whole transaction commits.
                GerMensagemModulo GerMensagemModulo = new GerMensagemModulo(base.DbContext, dbtran);
                GerMensagemModulo.PostGerMensagem(new GerMensagemModel
                {
                    DtaMensagem = DateTime.Now,
                    UsuarioOrigem = 0,
                    UsuarioDestino = Usuario,
                    Assunto = "REASSOCIAÇÃO DE OS NA DD",
                    Mensagem =
                    $"Favor acessar o DD para reassociar os módulos, " +
                    $"devido a exclusão realizada na DD, " +
                    $"a O.S. {nroOs} será vinculada a uma nova workorder." + "\r\n" +
                    $"Workorderid: {Id}" + "\r\n" +
                    $"Chassi: {chassi}" + "\r\n" +
                    $"Cliente: {codCliente} - {nomeCliente}" + "\r\n",
                    Situacao = 'N'
                });

                // Marking the Kafka record inside the transaction ties its success state to the
                // local writes above.
                AlteraRegistroScaKafkaSucesso(idKafka, $"Agendamento(+O.S.) tratado com sucesso, O.S.: {nroOs}, foi vinculada a nova WorkOrder: {Id}.", 1, dbtran);

                base.DbContext.CommitTransaction(dbtran);

                return true;
            }
            catch (Exception ex)
            {
                // dbtran is still null when the failure happened before BeginTrasaction, for
                // example during the remote calls.
                if (dbtran != null)
                {
                    base.DbContext.RollbackTransaction(dbtran);
                }
                LogExcecaoAsync(itemKafka, $"Erro ao recriar O.S. no DD. O.S.: {nroOs} - Erro: {ex.Message}.", ex);

                ScaOrdemServicoModulo.ExcluiOrdemServico(new ScaOsEnviarPendente
                {
                    Empresa = Parametro.Empresa,
                    Revenda = Parametro.Revenda,
                    Sequencia = idKafka,
                    NroOs = int.Parse(nroOs)
                }, Parametro, Id);

                return false;
            }
        }

        /// <summary>
        /// Cancels an appointment that has no O.S.: each open solicitation loses its services and
        /// parts and is cancelled, a cancellation record and a ScaOsEnviar record are written, and
        /// the attendance is cancelled, all in one transaction.
        /// </summary>
        private bool ExclusaoAgendamentoSemOs(ScaKafkaModel itemKafka, long contato)
        {
            DbTransaction dbtran = null;
            string key = itemKafka.KeyKafka;
            long idKafka = itemKafka.IdKafka;

            try
            {
                // Loads OfiAtendimento for the workorder key; the Situacao checks below depend on
                // it.
                CarregaPropriedadesAtendimento(key);

                // Situacao 8 ends as a logged success with no writes. Situacao 9 throws, so the
                // catch logs the error and the Kafka record is not marked successful.
                if (OfiAtendimento.Situacao == 8)
                {
                    LogLoopSucesso(key, idKafka, $"Agendamento já foi cancelado. Contato: {contato} (Loop DMS).");
                    return true;
                }
                else if (OfiAtendimento.Situacao == 9)
                {
                    throw new BeltaroException($"Não foi possível apagar agendamento. Contato: {contato} - Situação: {OfiAtendimento.Situacao} - Encerrado.");
                }

                dbtran = base.DbContext.BeginTrasaction();

                // Both numbers are taken inside the transaction. SCA_OS_ENVIAR uses the fixed
                // arguments 1, 1, while SCA_CANCELAMENTO_DD uses Parametro's Empresa and Revenda.
                int sequencia = FuncoesGerais.BuscaProximoNumeroTran(
                   1,
                   1,
                   "SCA_OS_ENVIAR",
                   "SEQUENCIA",
                   1,
                   "",
                   0,
                   dbtran);

                int proximoCodigoCancelamento = FuncoesGerais.BuscaProximoNumeroTran(
                    Parametro.Empresa,
                    Parametro.Revenda,
                    "SCA_CANCELAMENTO_DD",
                    "ID_CANCELA_DD",
                    1,
                    "",
                    0,
                    dbtran);

                // Only solicitations not yet cancelled are visited. Each one has its services and
                // then its parts removed before it is cancelled with Parametro.MotivoCancelamento.
                foreach (int nroSolicitacao in OfiSolicitacaoModulo.ObterListaOfiSolicitacao(Parametro.Empresa, Parametro.Revenda, contato, dbtran, somenteNaoCanceladas: true).Select(x => x.NroSolicitacao))
                {
                    ExcluiServicosSolicitacao(contato, nroSolicitacao, 0, 0, dbtran);

                    ExcluiPecasSolicitacao(contato, nroSolicitacao, 0, 0, dbtran);

                    OfiSolicitacaoModulo.CancelaOfiSolicitacao(Parametro.Empresa, Parametro.Revenda, contato, nroSolicitacao, Parametro.MotivoCancelamento.ToString(), dbtran);
                }

                // Stores the cancelled key as WorkorderOld, with no O.S. number and no new
                // workorder, because the appointment is dropped rather than relinked.
                ScaCancelamentoDdModulo.CriaRegistroScaCancelamentoDd(new ScaCancelamentoDdModel
                {
                    IdCancelaDd = proximoCodigoCancelamento,
                    Empresa = Parametro.Empresa,
                    Revenda = Parametro.Revenda,
                    Contato = (int)contato,
                    NrOs = null,
                    WorkorderOld = key,
                    WorkorderNew = null,
                    Origem = 'O',
                    DtaEvento = DateTime.Now
                }, dbtran);

                // The ScaOsEnviar record is written already marked as processed, with Tentativa 1,
                // and carries the contact instead of an O.S. number.
                ScaOsEnviarModulo.CriaRegistroScaOsEnviar(new ScaOsEnviarModel
                {
                    Sequencia = sequencia,
                    DtaLog = DateTime.Now,
                    Empresa = Parametro.Empresa,
                    Revenda = Parametro.Revenda,
                    NroOs = null,
                    Evento = 'A',
                    Acao = 3,
                    Status = 1,
                    Tentativa = 1,
                    Mensagem = "Processado com Sucesso",
                    Contato = contato
                }, dbtran);

                // The attendance is cancelled last, after its solicitations, and in the same
                // transaction.
                AtendimentoOficinaModulo.CancelarAtendimento(new CancelarAtendimentoRequest
                {
                    Empresa = this.Parametro.Empresa,
                    Revenda = this.Parametro.Revenda,
                    Contato = (int)contato
                }, dbtran);

                AlteraRegistroScaKafkaSucesso(idKafka, $"Agendamento apagado com sucesso. Contato: {contato}", 1, dbtran);

                base.DbContext.CommitTransaction(dbtran);

                // The audit log is written only after the commit has returned, so it records only
                // cancellations that were saved.
                SisLogSingleton.GravarLog(
                    new SisLogBaseModel
                    {
                        Empresa = Parametro.Empresa,
                        Revenda = Parametro.Revenda,
                        Usuario = Usuario,
                        Processo = EnumListaProcessos.ApagarAgendamentoDD,
                        Operacao = (int)EnumOperacaoLog.Insercao,
                        Descricao = $"Exclusão de Agendamento. Contato: {contato} - WorkorderId: {key}"
                    },
                    EnumListaSeveridades.Debug);

                return true;
            }
            catch (Exception ex)
            {
                if (dbtran != null)
                {
                    base.DbContext.RollbackTransaction(dbtran);
                }
                LogExcecaoAsync(itemKafka, "Erro ao apagar o Agendamento. Erro: " + ex.Message, ex);
                return false;
            }
        }

        /// <summary>
        /// Copies the agreed pickup and drop-off times of the remote appointment into the local
        /// attendance, then updates the credit reservation dates using the ScaParametro settings.
        /// </summary>
        private bool AtualizaDatasAgendamento(ScaKafkaModel itemKafka)
        {
            DbTransaction dbtran = null;
            string key = itemKafka.KeyKafka;
            long idKafka = itemKafka.IdKafka;

            try
            {
                CarregaPropriedadesAtendimento(key);

                // The remote lookup runs before the transaction begins; a null result or an Erro
                // turns into BeltaroException and the method returns false.
                var returnAppointment = ScaOrdemServicoModulo.SelecionaOrdemServicoApontamento(new ScaOrigemRequest { Id = key, Origem = ScaOrigem.API, Sequencia = idKafka }, Parametro);
                if (returnAppointment == null)
                {
                    throw new BeltaroException("Não encontrou datas do Agendamento no DD");
                }
                if (returnAppointment.Erro != null)
                {
                    throw new BeltaroException("Não encontrou datas do Agendamento no DD. StatusCode: " + returnAppointment.Erro.StatusCode + " Mensagem: " + returnAppointment.Erro.Mensagem);
                }

                dbtran = base.DbContext.BeginTrasaction();

                // When no ScaOfiAtendimento was loaded, nothing is written and the Kafka record is
                // not marked, yet the empty transaction is committed and the method returns true.
                if (ScaOfiAtendimento != null)
                {
                    // The attendance gets the unshifted pickup time, because the credit-analysis
                    // shift below is applied to the same object only after this call.
                    OfiAtendimentoModulo.AtualizaDatasAtendimento(Parametro.Empresa, Parametro.Revenda, (long)ScaOfiAtendimento.Contato, returnAppointment.Appointment.AgreedPickupTime, returnAppointment.Appointment.AgreedDropOffTime, dbtran);

                    AlteraRegistroScaKafkaSucesso(idKafka,
                        $"Datas do Agendamento atualizadas com sucesso. Contato: {(long)ScaOfiAtendimento.Contato}.",
                        1,
                        dbtran);

                    var param = ScaParametroService.ObterRegistroScaParametro(new ScaParametroBaseModel
                    {
                        Empresa = Parametro.Empresa,
                        Revenda = Parametro.Revenda
                    });

                    // With automatic credit analysis ('S'), the pickup time is moved back by
                    // DiasAnaliseCreditoPrevia days. For example, a pickup on the 10th with 3 days
                    // becomes the 7th, and that date becomes both DataConfirmacao and DataReserva.
                    if (param.AnaliseCreditoAutomatico == 'S')
                    {
                        returnAppointment.Appointment.AgreedPickupTime = returnAppointment.Appointment.AgreedPickupTime.AddDays((double)-param.DiasAnaliseCreditoPrevia);
                    }

                    // The second model (Empresa, Revenda, Contato) picks the reservation record to
                    // change. Situacao becomes 'N' when DesfazReservaCredito is 'S', and 'S'
                    // otherwise.
                    ScaReservaCreditoService.AlteraRegistroScaReservaCredito(new ScaReservaCreditoModel
                    {
                        Empresa = Parametro.Empresa,
                        Revenda = Parametro.Revenda,
                        Contato = (long)ScaOfiAtendimento.Contato,
                        DataAgendamento = returnAppointment.Appointment.AgreedDropOffTime,
                        DataConfirmacao = returnAppointment.Appointment.AgreedPickupTime,
                        DataReserva = returnAppointment.Appointment.AgreedPickupTime,
                        Situacao = param.DesfazReservaCredito == 'S' ? 'N' : 'S',
                    },
                    new ScaReservaCreditoBaseModel
                    {
                        Empresa = Parametro.Empresa,
                        Revenda = Parametro.Revenda,
                        Contato = (long)ScaOfiAtendimento.Contato
                    });
                }

                base.DbContext.CommitTransaction(dbtran);

                return true;
            }
            catch (Exception ex)
            {
                if (dbtran != null)
                {
                    base.DbContext.RollbackTransaction(dbtran);
                }
                LogExcecaoAsync(itemKafka, "Erro ao atualizar Datas do Agendamento. Erro: " + ex.Message, ex);
                return false;
            }
        }

        /// <summary>
        /// Reloads the remote workorder and updates the local contact and attendance with the
        /// client, chassi, model and mileage it reports.
        /// </summary>
        private bool AtualizaAgendamento(ScaKafkaModel itemKafka)
        {
            DbTransaction dbtran = null;
            string key = itemKafka.KeyKafka;
            long idKafka = itemKafka.IdKafka;

            try
            {
                int clienteId = 0;
                CarregaPropriedadesAtendimento(key);

                var returnService = ScaOrdemServicoModulo.SelecionaOrdemServico(new ScaOrigemRequest { Id = key, Origem = ScaOrigem.API, Sequencia = idKafka }, Parametro);
                if (returnService == null)
                {
                    throw new BeltaroException("Não encontrou Agendamento no DD");
                }
                if (returnService.Erro != null)
                {
                    throw new BeltaroException("Não encontrou Agendamento no DD. StatusCode: " + returnService.Erro.StatusCode + " Mensagem: " + returnService.Erro.Mensagem);
                }

                // ValidaChassi runs before the transaction and sets OfiFichaSeguimento, whose
                // Modelo is written to the attendance below.
                OfiFichaSeguimento = ValidaChassi(returnService.Product.Vin);

                // The client is resolved from CustomerName and the VIN before any local write, so
                // a failure here ends in the catch with no transaction to roll back.
                clienteId = ValidaCliente(returnService.CustomerName, returnService.Product.Vin);

                dbtran = base.DbContext.BeginTrasaction();

                // As in AtualizaDatasAgendamento, with no loaded ScaOfiAtendimento nothing is
                // written and the method still commits and returns true.
                if (ScaOfiAtendimento != null)
                {
                    CacContatoModulo.AtualizaClienteContato(Parametro.Empresa, Parametro.Revenda, (long)ScaOfiAtendimento.Contato, clienteId, dbtran);

                    // A null Mileage from the remote order is written as 0 kilometres.
                    OfiAtendimentoModulo.AtualizaClienteVeiculoAtendimento(new OfiAtendimentoClienteVeiculoRequest
                    {
                        Empresa = Parametro.Empresa,
                        Revenda = Parametro.Revenda,
                        Contato = (long)ScaOfiAtendimento.Contato,
                        Cliente = clienteId,
                        Chassi = returnService.Product.Vin,
                        Modelo = OfiFichaSeguimento.Modelo,
                        Kilometragem = returnService.Mileage ?? default(int)
                    }, dbtran);

                    AlteraRegistroScaKafkaSucesso(idKafka,
                        $"Agendamento atualizado com sucesso. Contato: {(long)ScaOfiAtendimento.Contato}. ",
                        1,
                        dbtran);
                }

                base.DbContext.CommitTransaction(dbtran);

                return true;
            }
            catch (Exception ex)
            {
                if (dbtran != null)
                {
                    base.DbContext.RollbackTransaction(dbtran);
                }
                LogExcecaoAsync(itemKafka, "Erro ao atualizar o Agendamento. Erro: " + ex.Message, ex);
                return false;
            }
        }
    }
}
