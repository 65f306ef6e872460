/*
 * Turns events from the Scania Kafka feed into workshop records: opening a service order (O.S.)
 * for an attendance, creating or updating a request (job), cancelling a request, and adding or
 * removing parts. Every handler follows the same shape: early exits for events already handled,
 * loading attendance and request state into shared members, fetching and validating the event's
 * data, then opening a DB transaction for the writes. Each handler marks the sca_kafka record as
 * success inside that same transaction before committing, so the writes and the success mark
 * commit together. Any exception rolls back the transaction if one was opened, is logged against
 * the Kafka item and makes the method return false, so callers get true for handled or skipped
 * events and false for failures. Shared members such as Parametro, ScaOfiAtendimento,
 * OfiAtendimento and OfiSolicitacao carry state from the loading calls to the writes, so the
 * loading calls must run first.
 */
using MelveLin.Fabrica.Ixrano.Modulos;
using Confluent.Kafka;
using CurlThin.Helpers;
using MelveLin.Application.Oficina.Modulo;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Scania.Modulos;
using MelveLin.Geral.Compartilhado;
using MelveLin.Oficina.Modulo;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils;
using MelveLin.Veiculo.Modulo;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.DTO.Results.Fabrica.Scania;
using MelveLin.DTO.Results.Fabrica.Ixrano;
using MelveLin.Infra.Modulos;
using MelveLin.SisLog.Modulo;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;
using System.Net.Http;
using System.Transactions;
using MelveLin.Geral.Modulo;



namespace MelveLin.Application.Fabrica.Scania.Services
{
    public partial class ScaKafkaService : BaseModulo
    {
        #region CriaOrdemServico
        /// <summary>
        /// Opens the O.S. for the work order in KeyKafka, or returns true at once when the
        /// attendance already has one. The remote reads and validations run before the transaction.
        /// Inside it, the code commits stock items, writes the O.S., reads back its number, sets
        /// the promised date and box, and creates the remote tag. It then links work order and tag
        /// to the attendance and adds the detail and transit rows. If any step throws, the catch
        /// also deletes the tag, because the rollback cannot undo it.
        /// </summary>
        private bool CriaOrdemServico(ScaKafkaModel itemKafka)
        {
            // Starts as null so the catch can tell whether the failure happened before
            // BeginTrasaction, when there is nothing to roll back.
            DbTransaction trans = null;
            var itemKafkaKeyKafka = itemKafka.KeyKafka;
            var itemKafkaIdKafka = itemKafka.IdKafka;
            // Declared outside the try so the catch can see whether CriaTagNroOs already created a
            // tag that must be removed.
            ScaTagResult ScaTagResult = null;

            try
            {
                // Filled by GravaOS through ref; its MensagemCliente is put into both error
                // messages below.
                var aberturaOSResposta = new AberturaOSResposta();

                // Loads the attendance members that the following lines read, starting with
                // ScaOfiAtendimento.NroOs.
                CarregaPropriedadesAtendimento(itemKafkaKeyKafka);

                // Guard for a repeated event: if NroOs is already set, the O.S. exists, so nothing
                // is written and the event counts as handled.
                if (ScaOfiAtendimento.NroOs != null)
                {
                    LogLoopSucesso(itemKafkaKeyKafka, itemKafkaIdKafka, $"O.S. já foi criada para o atendimento : {ScaOfiAtendimento.Contato} O.S. {ScaOfiAtendimento.NroOs}. (Loop DMS)");
                    return true;
                }

                // Seleciona os dados da ordem de serviço
                var scaOrdemServicoResult = ScaOrdemServicoModulo.SelecionaOrdemServico(new ScaOrigemRequest() { Id = itemKafkaKeyKafka, Origem = ScaOrigem.ScaKafka, Sequencia = itemKafkaIdKafka }, Parametro);

                //Retorna primeiro appointment ordem de servico
                var ScaOrdemServicoAppointmentResult = ScaOrdemServicoModulo.SelecionaOrdemServicoApontamento(new ScaOrigemRequest() { Id = itemKafkaKeyKafka, Origem = ScaOrigem.ScaKafka, Sequencia = itemKafkaIdKafka }, Parametro);

                // Validações antes de abrir a OS
                ValidaOrdemServicoWorkOrder(scaOrdemServicoResult, ScaOrdemServicoAppointmentResult);

                // Verifica se o chassi é da família Scania
                OfiFichaSeguimento = ValidaChassi(scaOrdemServicoResult.Product.Vin);

                //Inicia transação para atualizações sqlserver
                trans = DbContext.BeginTrasaction();

                // Comprometer o item no estoque para o caso da O.S vir de scaKafka
                // Existe o caso do Serviço/Requisição serem cancelados, o item fica comprometidos e não é desfeito seu compromentimento.
                AberturaOSModulo.ComprometeItens(Parametro.Empresa, Parametro.Revenda, ScaOfiAtendimento.Contato.Value, trans);

                // Mileage null becomes "0". ActualDropOffTime is parsed with the invariant culture
                // for both date and time, so an unparseable value throws into the catch and the
                // transaction is rolled back.
                var aberturaOSModel = new AberturaOSModel()
                {
                    Empresa = Parametro.Empresa,
                    Revenda = Parametro.Revenda,
                    Contato = ScaOfiAtendimento.Contato.Value,

                    Cliente = OfiAtendimento.ClienteFaturamento.Value,
                    CategoriaOS = Parametro.CategoriaOsPadraoDd.ToString(),
                    Kilometragem = (scaOrdemServicoResult.Mileage ?? 0).ToString(),
                    DataEmissao = DateTime.Parse(scaOrdemServicoResult.ActualDropOffTime, CultureInfo.InvariantCulture),
                    HoraEmissao = DateTime.Parse(scaOrdemServicoResult.ActualDropOffTime, CultureInfo.InvariantCulture),
                    Chassi = scaOrdemServicoResult.Product.Vin,
                    DepartamentoInterno = $"{Parametro.Revenda}.{Departamento}",
                    Observacao = "Abertura de O.S. Integração Digital Dealer"
                };

                // Gera a O.S.
                if (!AberturaOSModulo.GravaOS(aberturaOSModel, ref aberturaOSResposta, ref trans, "T", null, null, null, false, -1))
                {
                    // Throwing here sends control to the catch, which rolls back the stock
                    // commitment done above; a null customer name shows as 'sem nome'.
                    throw new BeltaroException($"Não foi possível abrir a O.S. - Cliente: {scaOrdemServicoResult.CustomerName ?? "'sem nome'"} - Contato: {ScaOfiAtendimento.Contato} - Erro: {aberturaOSResposta.MensagemCliente}");
                }

                // Reads the number back through the same transaction, so it sees the O.S. that
                // GravaOS wrote but has not yet committed.
                var nroOs = OfiOrdemServicoModulo.ObterNroOs(Parametro.Empresa, Parametro.Revenda, ScaOfiAtendimento.Contato.Value, trans);

                // Every later step uses nroOs.Value, so a missing number must stop the flow here.
                if (nroOs == null)
                {
                    throw new BeltaroException($"Erro ao abrir a O.S. - Cliente: {scaOrdemServicoResult.CustomerName ?? "'sem nome'"} - Contato: {ScaOfiAtendimento.Contato} - Erro: {aberturaOSResposta.MensagemCliente}");
                }

                // Inclui a data do appointment somente se ele for diferente de null

                //Inclui data agendada prometida
                if (ScaOrdemServicoAppointmentResult != null)
                {
                    // Runs only when an appointment was returned; AgreedPickupTime becomes the
                    // O.S. promised date.
                    OfiOrdemServicoModulo.AtualizaDtaPrometidaOS(Parametro.Empresa, Parametro.Revenda, ScaOfiAtendimento.Contato.Value, nroOs.Value, ScaOrdemServicoAppointmentResult.Appointment.AgreedPickupTime, trans);
                }

                // Atualiza o Box pardrão para a integração digital dealer.
                if (OfiAtendimento.Box != null)
                {
                    // The box is copied only when the attendance has one; otherwise the O.S. keeps
                    // whatever GravaOS set.
                    OfiOrdemServicoModulo.AtualizaBoxOS(Parametro.Empresa, Parametro.Revenda, ScaOfiAtendimento.Contato.Value, nroOs.Value, OfiAtendimento.Box.Value, trans);
                }

                // Cria a tag na O.S. via API
                ScaTagResult = CriaTagNroOs(itemKafkaKeyKafka, itemKafkaIdKafka, nroOs.ToString());

                // Atualiza o WorkorderId e TagId na Sca_Ofi_Atendimento 
                ScaOfiAtendimentoModulo.AlteraRegistroScaOfiAtendimento(
                    new ScaOfiAtendimentoModel()
                    {
                        Empresa = Parametro.Empresa,
                        Revenda = Parametro.Revenda,
                        Contato = ScaOfiAtendimento.Contato,
                        NroOs = nroOs,
                        SeqAtendimento = ScaOfiAtendimento.SeqAtendimento,
                        WorkorderId = itemKafkaKeyKafka,
                        TagId = ScaTagResult.Location
                    },
                    new ScaOfiAtendimentoBaseModel
                    {
                        SeqAtendimento = ScaOfiAtendimento.SeqAtendimento
                    },
                    trans);




                // Turns the checklist-service count into a flag: a count of 2 gives 'S', and 0
                // gives 'N'.
                var TemOrdemServDetalheCheckList = ScaOrdemServicoDetalheModulo.TemServicoCheckListNaOS(new ScaOrdemServicoDetalheIdRequest()
                {
                    Empresa = Parametro.Empresa,
                    Revenda = Parametro.Revenda,
                    Contato = ScaOfiAtendimento.Contato.Value,
                    NroOs = nroOs.Value
                }, trans) > 0 ? 'S' : 'N';


                // Creates the detail row with the O.S. type from Parametro and the checklist flag
                // computed just above.
                ScaOrdemServicoDetalheModulo.CriaRegistroScaOrdemServicoDetalhe(new ScaOrdemServicoDetalheCodModel
                {
                    Empresa = Parametro.Empresa,
                    Revenda = Parametro.Revenda,
                    Contato = ScaOfiAtendimento.Contato.Value,
                    NroOs = nroOs.Value,
                    CodTipoOrdemServico = Parametro.CodTipoOrdemServico,
                    AlocarChecklist = TemOrdemServDetalheCheckList,
                },
                trans);

                // The first transit row of the O.S.: Sequencia 0, Movimento 'A', Status 0, stamped
                // with the same drop-off time used for the emission date.
                ScaOsTransitoBDWhiModulo.CriaRegistroScaOsTransitoWhi(new ScaOsTransitoWhiModel()
                {
                    Empresa = Parametro.Empresa,
                    Revenda = Parametro.Revenda,
                    NumeroOs = nroOs.Value,
                    Sequencia = 0,

                    DataHora = DateTime.Parse(scaOrdemServicoResult.ActualDropOffTime, CultureInfo.InvariantCulture),
                    Movimento = 'A',
                    Status = 0,

                }, trans);








                //Altera o sca_kafka em sucesso, para que no servico do dms não sejam chamados novamente
                var IdKafka = itemKafkaIdKafka;
                // Marked inside the transaction, so the success flag is saved only if every write
                // above commits with it.
                AlteraRegistroScaKafkaSucesso(IdKafka, $"O.S. criada com sucesso. O.S. {nroOs} ", 1, trans);

                //Commit da transacao
                DbContext.CommitTransaction(trans);

                // True only after the commit; every failure path reaches the catch and returns
                // false.
                return true;
            }
            catch (Exception ex)
            {
                // A null transaction means the failure came from the reads or validations, and
                // nothing was written.
                if (trans != null)
                {
                    DbContext.RollbackTransaction(trans);
                }

                // Logged before the tag cleanup, so the original error is recorded even if the
                // cleanup fails as well.
                LogExcecaoAsync(itemKafka, $@"Erro ao criar a O.S. Erro: {ex.Message}", ex);

                // Has its own try so a failure to delete the tag cannot escape the outer catch and
                // replace its false result.
                try
                {
                    // The tag exists only when CriaTagNroOs returned a Location; failures before
                    // that call leave ScaTagResult null.
                    if (ScaTagResult != null && !string.IsNullOrEmpty(ScaTagResult.Location))
                    {
                        ScaTagModulo.ExcluiTag(new ScaOrigemRequest() { Id = ScaTagResult.Location, Origem = ScaOrigem.ScaKafka, Sequencia = itemKafkaIdKafka }, Parametro);
                    }
                }
                catch (Exception exTag)
                {
                    // Logged under the work-order key, separately from the main error, with the
                    // tag exception attached.
                    SisLogSingleton.GravarLogExcecaoAsync(new ScaGeralService().GeraSisLogBaseModel(new ScaOrigemRequest() { Id = itemKafkaKeyKafka, Origem = ScaOrigem.ScaKafka, Sequencia = itemKafkaIdKafka, Descricao = "Erro ao excluir Tag no DD. Erro: " + exTag.Message }, Parametro), exTag);
                }

                // Returns false whether or not the tag cleanup worked.
                return false;
            }
        }

        #endregion CriaOrdemServico

        #region CriaAlteraSolicitacao

        /// <summary>
        /// Creates the job when CriaSolicitacao is true, or updates it when false. Both paths share
        /// the fetch, validation and service preparation steps. Only creation checks for a pending
        /// cancellation first and may stop there with true. The checklist adjustment, the FLEXIBLE
        /// maintenance record and the success mark run in the same transaction as the create or
        /// update.
        /// </summary>
        private bool CriaAlteraSolicitacao(ScaKafkaModel itemKafka, string jobId, bool CriaSolicitacao = true)
        {
            DbTransaction trans = null;
            var itemKafkaKeyKafka = itemKafka.KeyKafka;
            var itemKafkaIdKafka = itemKafka.IdKafka;
            // Set through ref by PreparaTitoServico and later decides whether the O.S. detail gets
            // its checklist flag switched on.
            bool AlocarCheckList = false;
            // Used in messages: "criar" or "atualizar", so with false ValidaOS gets "atualizar a
            // solicitação".
            var acaoSolicitacao = CriaSolicitacao ? "criar" : "atualizar";

            try
            {
                // Stays null unless the job type is MAINTENANCE; codigoServico and
                // itemEstoquePadrao are filled through ref further down.
                ScaSolicitacaoMaintenanceResult scaSolicitacaoMaintenanceResult = null;
                string codigoServico = "";
                string itemEstoquePadrao = "";

                // Loads the attendance members that the cancellation check, ValidaOS and the
                // writes rely on.
                CarregaPropriedadesAtendimento(itemKafkaKeyKafka);

                #region Valida solicitação (Job)

                // Seleciona os dados da solicitação
                var scaSolicitacoesResult = ScaSolicitacaoModulo.SelecionaSolicitacao(new ScaOrigemRequest() { Id = jobId, Origem = ScaOrigem.ScaKafka, Sequencia = itemKafkaIdKafka }, Parametro);

                // The type check ignores case through ToUpper; a null job result skips this fetch
                // and reaches the validation as null.
                if (scaSolicitacoesResult != null && scaSolicitacoesResult.Type.ToUpper() == "MAINTENANCE")
                {
                    scaSolicitacaoMaintenanceResult = ScaSolicitacaoModulo.SelecionaSolicitacaoMaintenance(new ScaOrigemRequest() { Id = jobId, Origem = ScaOrigem.ScaKafka, Sequencia = itemKafkaIdKafka }, Parametro);
                }

                // Passed by ref, so the validation can replace the maintenance result used by the
                // later steps.
                ValidaSolicitacaoJob(scaSolicitacoesResult, ref scaSolicitacaoMaintenanceResult);

                // Prepara o código dos serviços
                PreparaTitoServico(scaSolicitacoesResult, scaSolicitacaoMaintenanceResult, ref codigoServico, ref AlocarCheckList, ref itemEstoquePadrao);

                #endregion Valida solicitação (Job)


                #region Validação Job Cancelamento

                // Only creation checks for a cancellation, because an update applies to a job that
                // has already been created.
                if (CriaSolicitacao)
                {
                   
                    //Verificar Se Solicitação tem cancelemaneto marcado

                    var kafkaPayloadServiceCancelamentoOsJobRequest = new ScaKafkaServiceCancelamentoOsJobRequest()
                    {
                        IdKafka = itemKafkaIdKafka,
                        WorkOrderId = itemKafkaKeyKafka,
                        JobId = jobId,
                        TipoServico = codigoServico,
                        DesSolicitacao = scaSolicitacoesResult?.Description,
                        CriaAlteraSol = acaoSolicitacao,
                    };

                    // A true result means the event was handled as a cancellation, so the method
                    // returns without opening a transaction.
                    if (ValidaCancelamentoOsJob(kafkaPayloadServiceCancelamentoOsJobRequest))
                    {
                        return true;
                    }
                }
                #endregion Validação Job Cancelamento

                // Checks the O.S. before any write; its message reads "criar a solicitação" or
                // "atualizar a solicitação".
                ValidaOS("" + acaoSolicitacao + " a solicitação");
                //Inicia transação para atualizações sqlserver
                trans = DbContext.BeginTrasaction();

                //Cria a solicitação no sqlserver
                if (CriaSolicitacao)
                {
                    // Creation also receives the service code and default stock item prepared
                    // above; the update call does not.
                    CriaSolicitacaoJob(scaSolicitacoesResult, scaSolicitacaoMaintenanceResult, codigoServico, itemEstoquePadrao, jobId, trans);
                }
                else
                {
                    //Altera a solicitação no sqlserver
                    AlteraSolicitacaoJob(scaSolicitacoesResult, scaSolicitacaoMaintenanceResult, jobId, trans);
                }

                //Ajusta os check-list
                if (AlocarCheckList && ScaOfiAtendimento.NroOs.GetValueOrDefault(0) > 0)
                {
                    // Runs only when checklist allocation was requested and the attendance has an
                    // O.S.; a null NroOs becomes 0 and skips this step.
                    ScaOrdemServicoDetalheModulo.AlteraRegistroScaOrdemServicoDetalheAlocarChecklist(new ScaOrdemServicoDetalheAlocarCheckListRequest()
                    {
                        Empresa = Parametro.Empresa,
                        Revenda = Parametro.Revenda,
                        Contato = ScaOfiAtendimento.Contato.Value,
                        NroOs = ScaOfiAtendimento.NroOs.GetValueOrDefault(0),
                        AlocarChecklist = 'S'
                    }, trans);
                }

                // Unlike the type check above, this compares ProgramCode exactly as written, with
                // case.
                if (scaSolicitacaoMaintenanceResult != null && scaSolicitacaoMaintenanceResult.ProgramCode == "FLEXIBLE")
                {
                    ScaCadManutencaoFlexibleService.CriaRegistroScaCadManutencaoFlexibleAutomatico(scaSolicitacaoMaintenanceResult.ModuleCode, scaSolicitacoesResult?.Description, trans);
                }

                //Altera o sca_kafka em sucesso, para que no servco do dms não sejam chamados novamente
                var IdKafka = itemKafkaIdKafka;
                // The message says "criada" or "alterada" to match the path taken.
                AlteraRegistroScaKafkaSucesso(IdKafka, $"Solicitação {(CriaSolicitacao ? $"criada" : "alterada")} com sucesso. Contato: {ScaOfiAtendimento.Contato.Value}.", 1, trans);

                //Commit da transacao
                DbContext.CommitTransaction(trans);

                return true;
            }
            catch (Exception ex)
            {
                // A null transaction means the failure came before BeginTrasaction, during the
                // fetch, validation or cancellation check.
                if (trans != null)
                {
                    DbContext.RollbackTransaction(trans);
                }

                // The message uses acaoSolicitacao, so failed creations and failed updates can be
                // told apart in the log.
                LogExcecaoAsync(itemKafka, @"Erro ao " + acaoSolicitacao + " a Solicitação. Erro: " + ex.Message, ex);

                return false;
            }
        }
        #endregion CriaAlteraSolicitacao







        #region CancelaSolicitacao



        /// <summary>
        /// Cancels the job identified by jobId. Two loop guards first skip events that were already
        /// handled. An already-cancelled job only gets its success mark. Otherwise its services and
        /// parts are deleted and the job is cancelled; when the attendance has an O.S., the O.S.
        /// type may also be reset.
        /// </summary>
        private bool CancelaSolicitacao(ScaKafkaModel itemKafka, string jobId)
        {
            DbTransaction trans = null;
            var itemKafkaKeyKafka = itemKafka.KeyKafka;
            var itemKafkaIdKafka = itemKafka.IdKafka;

            try
            {
                // Both conditions must hold: the work order has an O.S. and the job is already
                // recorded as an old job id.
                if (TemOs(itemKafkaKeyKafka) && ScaCancelamentoJobDdModulo.PossuiJobIdAntigo(jobId))
                {
                    LogLoopSucesso(itemKafkaKeyKafka, itemKafkaIdKafka, $"Solicitação já foi cancelada/tratada (JobRemoved + PossuiJobIdAntigo) (Loop DMS).");
                    return true;
                }

                // A second guard for repeated events, checked before any state is loaded.
                if (VerificaLoopJob(itemKafkaKeyKafka, jobId))
                {
                    LogLoopSucesso(itemKafkaKeyKafka, itemKafkaIdKafka, $"Solicitação já foi cancelada (Loop DMS).");
                    return true;
                }

                CarregaPropriedadesAtendimento(itemKafkaKeyKafka);

                // Passes false where the part handlers pass true.
                CarregaPropriedadesSolicitacao(jobId, false);

                // Runs before the transaction, so a refusal here writes nothing.
                ValidaOS("cancelar a solicitação");

                //Inicia transação para atualizações sqlserver
                trans = DbContext.BeginTrasaction();

                //A solicitação já está cancelada
                if (OfiSolicitacao.Situacao == 8)
                {
                    // Cancelling again would repeat the deletions, so only the success mark is
                    // written.
                    AlteraRegistroScaKafkaSucesso(itemKafkaIdKafka, $"Evento ignorado. Solicitação já Cancelada. Contato: {ScaOfiAtendimento.Contato.Value}.", 1, trans);
                }
                else
                {
                    // Exclui os serviços e peças da solicitação. Essa regra é feita na mão, a BD não consegue disparar os triggers disso
                    ExcluiServicosSolicitacao(ScaOfiAtendimento.Contato.Value, ScaOfiSolicitacao.NroSolicitacao.Value, 0, ScaOfiAtendimento.NroOs.GetValueOrDefault(0), trans);
                    // Services and then parts are deleted before the cancellation, with 0 where
                    // ExcluiPecas passes the part's own NroLancamento; a null NroOs is passed as
                    // 0.
                    ExcluiPecasSolicitacao(ScaOfiAtendimento.Contato.Value, ScaOfiSolicitacao.NroSolicitacao.Value, 0, ScaOfiAtendimento.NroOs.GetValueOrDefault(0), trans);

                    // Cancela a solicitação
                    OfiSolicitacaoModulo.CancelaOfiSolicitacao(Parametro.Empresa, Parametro.Revenda, ScaOfiAtendimento.Contato.Value, ScaOfiSolicitacao.NroSolicitacao.Value, Parametro.MotivoCancelamento.ToString(), trans);

                    // The O.S. type is adjusted only when the attendance actually has an O.S.
                    // number.
                    if (ScaOfiAtendimento.NroOs.GetValueOrDefault(0) > 0)
                    {
                        // Obtem os serviços da solicitacao sem interno
                        var existeTipoServico = OfiSolicitacaoModulo.ExisteTipoServico(Parametro.Empresa, Parametro.Revenda, OfiSolicitacao.Contato, OfiSolicitacao.TipoServicoOs.ToString(), false, trans);

                        // Se nao existir solicitacoes com os tipos de servicos passados (interno,garantia ou revisao), atualiza a o.s do atendimento para tipo pms/serviço padrão/documentação conforme o tipo da solicitação
                        if (!existeTipoServico)
                        {
                            OfiOrdemServicoModulo.AtualizaExtIntGarRevPmsCancelamento(Parametro.Empresa, Parametro.Revenda, OfiSolicitacao.Contato, ScaOfiAtendimento.NroOs.Value, OfiSolicitacao.TipoServicoOs.Value, trans);
                        }
                    }

                    //Altera o sca_kafka em sucesso, para que no servco do dms não sejam chamados novamente
                    var IdKafka = itemKafkaIdKafka;
                    // Written in the same transaction as the deletions and the cancellation, so
                    // all of them commit together or none do.
                    AlteraRegistroScaKafkaSucesso(IdKafka, $"Solicitação cancelado com sucesso. Contato: {ScaOfiAtendimento.Contato.Value}.", 1, trans);
                }

                //Commit da transacao
                DbContext.CommitTransaction(trans);

                return true;
            }
            catch (Exception ex)
            {
                // Roll back only if the failure came after BeginTrasaction; the loop guards and
                // loads run before it.
                if (trans != null)
                {
                    DbContext.RollbackTransaction(trans);
                }

                LogExcecaoAsync(itemKafka, @"Erro ao cancelar a Solicitação. Erro: " + ex.Message + " ", ex);
                return false;
            }
        }
        #endregion CancelaSolicitacao



        #region IncluiPecas
        /// <summary>
        /// Adds a part to a job. It fetches and validates the part, works out its stock code,
        /// checks for a pending cancellation, and refuses a part that is already recorded or has no
        /// stock record. Only then does it write the part and the success mark in one transaction.
        /// </summary>
        private bool IncluiPecas(ScaKafkaModel itemKafka, KafkaPayload kafkaPayload)
        {
            DbTransaction trans = null;
            var itemKafkaKeyKafka = itemKafka.KeyKafka;
            // These payload reads sit outside the try, so kafkaPayload.partAdded must not be null.
            var jobId = kafkaPayload.partAdded.jobId;
            var partId = kafkaPayload.partAdded.partId;
            var itemKafkaIdKafka = itemKafka.IdKafka;
            string pecItemEstoque = "";
            // Stays 'N' for numbered parts; it is set to 'S' below when the part has no number.
            char PartFluido = 'N';
            string PartDescription = null;

            double qtde = 0;
            try
            {
                CarregaPropriedadesAtendimento(itemKafkaKeyKafka);

                // Loads OfiSolicitacao, whose TipoServicoOs later sets the unit price.
                CarregaPropriedadesSolicitacao(jobId, true); // a solicitação (job) pode já ter sido cancelada, não passar para cancelar

                #region Valida Part
                
                // Seleciona os dados da peça
                var scaPecasResult = ScaPecaModulo.SelecionaPeca(new ScaOrigemRequest() { Id = partId, Origem = ScaOrigem.ScaKafka, Sequencia = itemKafkaIdKafka }, Parametro);

                // Runs before Number and Quantity are read below.
                ValidaPecaPart(scaPecasResult);
             
                // With no part number, the stock code comes from the description through
                // RetornaCodigoPeca, and the part is flagged as fluid, keeping its description.
                if (string.IsNullOrEmpty(scaPecasResult.Number))
                {
                    pecItemEstoque = RetornaCodigoPeca(scaPecasResult.Description);
                    PartFluido = 'S';
                    PartDescription = scaPecasResult.Description;
                }
                else
                {
                    pecItemEstoque = scaPecasResult.Number;
                }

                // Quantity is nullable; a missing value throws into the catch. A quantity of 1.5
                // becomes 1.5 as a double here and 1.5m at the decimal conversion below.
                qtde = (double)scaPecasResult.Quantity.Value;
                // Identifies the part in log messages, for example "Peça: " followed by the stock
                // code.
                var idRetornoDD = "Peça: " + pecItemEstoque;

                #endregion Valida Part
              

                #region Validação Job Cancelamento

                // LabourId is empty because this event concerns a part, not labour.
                var kafkaPayloadServiceCancelamentoOSPartRequest = new ScaKafkaServiceCancelamentoOSPartRequest()
                {
                    IdKafka = itemKafkaIdKafka,
                    WorkOrderId = itemKafkaKeyKafka,
                    JobId = jobId,
                    PartId = partId,
                    ItemEstoquePub = pecItemEstoque,
                    Qtde = qtde,
                    LabourId = "",
                };

                // True means the part was handled as part of a cancellation, so nothing is written
                // and the event counts as done.
                if (ValidaCancelamentoOSPart(kafkaPayloadServiceCancelamentoOSPartRequest, idRetornoDD))
                {
                    return true;
                }
                #endregion Validação Job Cancelamento

                // Verifica se já existe a peça
                var ofiPecaOs = ScaPecaModulo.ObterRegistroScaOfiPecaOs(ScaOfiAtendimento.SeqAtendimento, ScaOfiSolicitacao.SeqSolicitacao, partId);

                // A part already recorded for this attendance and job makes the event fail rather
                // than be inserted twice; the check runs outside the transaction.
                if (ofiPecaOs != null)
                {
                    throw new BeltaroException($"Peça já gravada na Sca_Ofi_Peca_Os. Contato: {ScaOfiAtendimento.Contato.Value}. {idRetornoDD}");
                }

                // Checked after the duplicate test and before the stock lookup; the part text is
                // added to any message.
                ValidaOS("incluir a peça", idRetornoDD);

                // Obtém dados do ItemEstoque a partir do código público
                var pecItemEstoqueModel = PecItemEstoqueModulo.GetPecItemEstoque(Parametro.Empresa, pecItemEstoque);

                // The code from the event must match a stock record of the company, because the
                // insert uses that record's ItemEstoque.
                if (pecItemEstoqueModel == null)
                {
                    throw new BeltaroException($"Não encontrou o cadastro da peça. Contato: {ScaOfiAtendimento.Contato.Value}. {idRetornoDD}");
                }

                // Converted back to decimal for the request, which stores the quantity as decimal.
                decimal qtdeSolicitada = (decimal)qtde;

                //Inicia transação para atualizações sqlserver
                trans = DbContext.BeginTrasaction();

                // The unit price depends on the job's service type and the stock record; LabourId
                // and LabourDescription are null because the part is not linked to labour.
                IncluiPecasSolicitacao(new ScaKafkaPecaRequest()
                {
                    ItemEstoque = pecItemEstoqueModel.ItemEstoque,
                    Qtde = qtdeSolicitada,
                    ValUnitario = RetornaValorUnitario(OfiSolicitacao.TipoServicoOs.Value, pecItemEstoqueModel),
                    PartId = partId,
                    DesItemEstoque = scaPecasResult.Description,
                    ItemEstoquePub = pecItemEstoque,
                    LabourId = null,
                    LabourDescription = null,
                    PartFluido = PartFluido,
                    PartDescription = PartDescription
                }, null, trans);





                //Altera o sca_kafka em sucesso, para que no servco do dms não sejam chamados novamente
                var IdKafka = itemKafkaIdKafka;
                // Marked in the same transaction as the insert, so a failed commit leaves the
                // event free to be processed again.
                AlteraRegistroScaKafkaSucesso(IdKafka, $"Peça adicionada com sucesso. Contato: {ScaOfiAtendimento.Contato.Value}. {idRetornoDD}.", 1, trans);

                //Commit da transacao
                DbContext.CommitTransaction(trans);

                return true;
            }
            catch (Exception ex)
            {
                // A null transaction means the failure came from the fetches or checks, before any
                // write.
                if (trans != null)
                {
                    DbContext.RollbackTransaction(trans);
                }

                LogExcecaoAsync(itemKafka, @"Erro ao adicionar Peça. Erro: " + ex.Message + " ", ex);
                return false;
            }
        }

        #endregion IncluiPecas


        #region ExcluiPecas
        /// <summary>
        /// Removes a part from a job. It skips the event when loop guards show it was already
        /// handled, loads the attendance and job, validates the O.S., then finds the part record
        /// and deletes it in one transaction with the success mark.
        /// </summary>
        private bool ExcluiPecas(ScaKafkaModel itemKafka, KafkaPayload kafkaPayload)
        {
            DbTransaction trans = null;
            var itemKafkaKeyKafka = itemKafka.KeyKafka;
            // Like the add handler, this requires kafkaPayload.partRemoved to be non-null, since
            // these reads sit outside the try.
            var jobId = kafkaPayload.partRemoved.jobId;
            var partId = kafkaPayload.partRemoved.partId;
            var itemKafkaIdKafka = itemKafka.IdKafka;
            // Stays empty until the part is found, so earlier errors are logged as "Erro ao
            // excluir . Erro: ...".
            var idRetornoDD = "";

            try
            {
                // Skips the event when the work order has an O.S. and the part id is already
                // recorded as an old part id.
                if (TemOs(itemKafkaKeyKafka) && ScaCancelamentoPartDModulo.PossuiPartIdAntigo(partId))
                {
                    LogLoopSucesso(itemKafkaKeyKafka, itemKafkaIdKafka, $"Peça já foi excluída/tratada (PartRemoved + PossuiPartIdAntigo) (Loop DMS).");
                    return true;
                }

                // Second loop guard, checked before any attendance or job state is loaded.
                if (VerificaLoopPart(itemKafkaKeyKafka, partId))
                {
                    LogLoopSucesso(itemKafkaKeyKafka, itemKafkaIdKafka, $"Peça já foi excluída (Loop DMS).");
                    return true;
                }

                ScaOfiPecaOsModel ofiPecaOs = null;

                CarregaPropriedadesAtendimento(itemKafkaKeyKafka);

                // Loads OfiSolicitacao, whose NroSolicitacao the deletion uses below.
                CarregaPropriedadesSolicitacao(jobId, true); // a solicitação (job) pode já ter sido cancelada, não passar para cancelar

                // The message names the part by its remote id, because the part record has not
                // been loaded yet.
                ValidaOS("excluir a peça", "PartId " + partId);

                //Inicia transação para atualizações sqlserver
                trans = DbContext.BeginTrasaction();

                // Verifica se já existe a peça
                ofiPecaOs = ScaPecaModulo.ObterRegistroScaOfiPecaOs(ScaOfiAtendimento.SeqAtendimento, ScaOfiSolicitacao.SeqSolicitacao, partId, trans);

                // Unlike the add handler, the lookup goes through the transaction, and a missing
                // record is an error, not a silent skip.
                if (ofiPecaOs == null)
                {
                    throw new BeltaroException($"Não encontrou Peça na Sca_Ofi_Peca_Os. Contato {ScaOfiAtendimento.Contato.Value}");
                }

                // Falls back to the description when the public code is null, so the text becomes
                // "Peça: " followed by the description.
                idRetornoDD = "Peça: " + (ofiPecaOs.ItemEstoquePub ?? ofiPecaOs.DesItemEstoque);

                // Exclui os serviços e peças da solicitação. Essa regra é feita na mão, a BD não consegue disparar os triggers disso
                ExcluiPecasSolicitacao(ScaOfiAtendimento.Contato.Value, OfiSolicitacao.NroSolicitacao, ofiPecaOs.NroLancamento.Value, ScaOfiAtendimento.NroOs.GetValueOrDefault(0), trans);

                //Altera o sca_kafka em sucesso, para que no servco do dms não sejam chamados novamente
                var IdKafka = itemKafkaIdKafka;
                // Committed together with the deletion, so the event is marked done only if the
                // part was actually removed.
                AlteraRegistroScaKafkaSucesso(IdKafka, $"Peça excluída com sucesso. Contato: {ScaOfiAtendimento.Contato.Value}. {idRetornoDD}", 1, trans);

                //Commit da transacao
                DbContext.CommitTransaction(trans);

                return true;
            }
            catch (Exception ex)
            {
                // The rollback applies only when the failure came after BeginTrasaction, such as a
                // missing part record or a failed deletion.
                if (trans != null)
                {
                    DbContext.RollbackTransaction(trans);
                }

                // The message includes idRetornoDD, which is still empty if the failure came
                // before the part was found.
                LogExcecaoAsync(itemKafka, @"Erro ao excluir " + idRetornoDD + ". Erro: " + ex.Message, ex);
                return false;
            }
        }


        #endregion ExcluiPecas
    }
}
