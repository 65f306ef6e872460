/*
 * Reads queued Kafka event records for each dealership set up for the DD integration and applies
 * each event to workshop data: appointments, service orders, jobs, services and parts.
 * ProcessamentoFilaKafka loops over the dealerships and loads each one's settings with
 * CarregaPropriedadesClasse. It then fetches that dealership's records and, for each record whose
 * key has no pending outbound records, dispatches it by event id in ProcessaEventosKafka. Handlers
 * share the private per-dealership properties (Parametro, Usuario, Departamento and the like)
 * rather than receiving them as arguments, so they depend on the load that ran for the current
 * dealership. CriaAgendamento writes a contact, an attendance, a link record and a credit
 * reservation under one transaction. ExcluiAgendamento picks a deletion path depending on whether
 * the appointment already has a service order.
 */
using MelveLin.Fabrica.Ixrano.Modulos;
using MelveLin.Application.Oficina.Modulo;
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.ScaReservaCredito;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.DTO.Results.Fabrica.Scania;
using MelveLin.DTO.Results.Fabrica.Ixrano;
using MelveLin.DTO.Results.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Fabrica.Scania.Modulos;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Pecas.Modulos;
using MelveLin.SisLog.Modulo;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Text.Json;

namespace MelveLin.Application.Fabrica.Scania.Services
{
    public partial class ScaKafkaService : BaseModulo
    {
        /// <summary>
        /// Module and service dependencies, all built in Inicializa; most receive the shared
        /// context so their work can join a transaction opened here.
        /// </summary>
        private AberturaOSModulo AberturaOSModulo { get; set; }
        private CacContatoModulo CacContatoModulo { get; set; }
        private FatClienteModulo FatClienteModulo { get; set; }
        private FatVendedorModulo FatVendedorModulo { get; set; }
        private FuncoesGerais FuncoesGerais { get; set; }
        private FuncoesGeraisOficinaModulo FuncoesGeraisOficina { get; set; }
        private GerDepartamentoModulo GerDepartamentoModulo { get; set; }
        private OfiFichaSeguimentoModulo OfiFichaSeguimentoModulo { get; set; }
        private OfiParametroModulo OfiParametroModulo { get; set; }
        private OfiAtendimentoModulo OfiAtendimentoModulo { get; set; }
        private OfiOrdemServicoModulo OfiOrdemServicoModulo { get; set; }
        private OfiSolicitacaoModulo OfiSolicitacaoModulo { get; set; }
        private OfiTipoServicoModulo OfiTipoServicoModulo { get; set; }
        private OfiServicoOSModulo OfiServicoOSModulo { get; set; }
        private OrdemServicoModulo OrdemServicoModulo { get; set; }
        private OfiServicoSolicitadoModulo OfiServicoSolicitadoModulo { get; set; }
        private OfiServicoOrcamentoModulo OfiServicoOrcamentoModulo { get; set; }
        private AtendimentoOficinaModulo AtendimentoOficinaModulo { get; set; }
        private OfiMecanicoModulo OfiMecanicoModulo { get; set; }
        private PecItemEstoqueModulo PecItemEstoqueModulo { get; set; }
        private MovimentaItemModulo MovimentaItemModulo { get; set; }
        private OfiPecaSolicitadaModulo OfiPecaSolicitadaModulo { get; set; }
        private OfiPecaOSModulo OfiPecaOSModulo { get; set; }
        private OfiPecaPendenteModulo OfiPecaPendenteModulo { get; set; }
        private OfiServicoModulo OfiServicoModulo { get; set; }
        /// <summary>
        /// Holds the same instance as ScaParametroService, assigned at the end of Inicializa, so
        /// the two names can be used interchangeably.
        /// </summary>
        private ScaParametroService ScaParametroModulo { get; set; }
        private ScaKafkaModulo ScaKafkaBDModulo { get; set; }
        private ScaOrdemServicoService ScaOrdemServicoModulo { get; set; }
        private ScaOfiAtendimentoService ScaOfiAtendimentoModulo { get; set; }
        private ScaTagService ScaTagModulo { get; set; }
        private ScaSolicitacaoService ScaSolicitacaoModulo { get; set; }
        private ScaPecaService ScaPecaModulo { get; set; }
        private ScaServicoService ScaServicoModulo { get; set; }
        private ScaCancelamentoDdService ScaCancelamentoDdModulo { get; set; }
        private ScaSolicitacaoModulo ScaSolicitacaoBDModulo { get; set; }
        private ScaCancelamentoJobDdService ScaCancelamentoJobDdModulo { get; set; }
        private ScaCancelamentoLabourDdService ScaCancelamentoLabourDdModulo { get; set; }
        private ScaCancelamentoPartDService ScaCancelamentoPartDModulo { get; set; }
        private ScaOsEnviarService ScaOsEnviarModulo { get; set; }
        private ScaOsTransitoWhiModulo ScaOsTransitoBDWhiModulo { get; set; }
        private ScaOrdemServicoDetalheService ScaOrdemServicoDetalheModulo { get; set; }
        private ScaCadManutencaoFlexibleService ScaCadManutencaoFlexibleService { get; set; }
        private ScaReservaCreditoService ScaReservaCreditoService { get; set; }
        private ScaParametroService ScaParametroService { get; set; }
        /// <summary>
        /// Builds every dependent module on the one context so that calls given a transaction share
        /// the same database connection. FatClienteModulo, GerDepartamentoModulo,
        /// OfiFichaSeguimentoModulo, OfiParametroModulo, OfiTipoServicoModulo and the parameter,
        /// order and tag services get no context. ScaParametroService is the ScaParametroModulo instance.
        /// </summary>
        protected override void Inicializa(IMelveLinDbContext? dbContext = null)
        {
            AberturaOSModulo = new AberturaOSModulo(dbContext);
            CacContatoModulo = new CacContatoModulo(dbContext);
            FatClienteModulo = new FatClienteModulo();
            FatVendedorModulo = new FatVendedorModulo(dbContext);
            FuncoesGerais = new FuncoesGerais(dbContext);
            FuncoesGeraisOficina = new FuncoesGeraisOficinaModulo(dbContext);
            GerDepartamentoModulo = new GerDepartamentoModulo();
            OfiFichaSeguimentoModulo = new OfiFichaSeguimentoModulo();
            OfiParametroModulo = new OfiParametroModulo();
            OfiAtendimentoModulo = new OfiAtendimentoModulo(dbContext);
            OfiOrdemServicoModulo = new OfiOrdemServicoModulo(dbContext);
            OfiSolicitacaoModulo = new OfiSolicitacaoModulo(dbContext);
            OfiTipoServicoModulo = new OfiTipoServicoModulo();
            OfiServicoOSModulo = new OfiServicoOSModulo(dbContext);
            OrdemServicoModulo = new OrdemServicoModulo(dbContext);
            OfiServicoSolicitadoModulo = new OfiServicoSolicitadoModulo(dbContext);
            OfiServicoOrcamentoModulo = new OfiServicoOrcamentoModulo(dbContext);
            AtendimentoOficinaModulo = new AtendimentoOficinaModulo(dbContext);
            OfiMecanicoModulo = new OfiMecanicoModulo(dbContext);
            PecItemEstoqueModulo = new PecItemEstoqueModulo(dbContext);
            MovimentaItemModulo = new MovimentaItemModulo(dbContext);
            OfiPecaSolicitadaModulo = new OfiPecaSolicitadaModulo(dbContext);
            OfiPecaOSModulo = new OfiPecaOSModulo(dbContext);
            OfiPecaPendenteModulo = new OfiPecaPendenteModulo(dbContext);
            OfiServicoModulo = new OfiServicoModulo(dbContext);
            ScaParametroModulo = new ScaParametroService();
            ScaKafkaBDModulo = new ScaKafkaModulo(dbContext);
            ScaOrdemServicoModulo = new ScaOrdemServicoService();
            ScaOfiAtendimentoModulo = new ScaOfiAtendimentoService(dbContext);
            ScaTagModulo = new ScaTagService();
            ScaSolicitacaoModulo = new ScaSolicitacaoService(dbContext);
            ScaPecaModulo = new ScaPecaService(dbContext);
            ScaServicoModulo = new ScaServicoService(dbContext);
            ScaCancelamentoDdModulo = new ScaCancelamentoDdService(dbContext);
            ScaSolicitacaoBDModulo = new ScaSolicitacaoModulo(dbContext);
            ScaCancelamentoJobDdModulo = new ScaCancelamentoJobDdService(dbContext);
            ScaCancelamentoLabourDdModulo = new ScaCancelamentoLabourDdService(dbContext);
            ScaCancelamentoPartDModulo = new ScaCancelamentoPartDService(dbContext);
            ScaOsEnviarModulo = new ScaOsEnviarService(dbContext);
            ScaOsTransitoBDWhiModulo = new ScaOsTransitoWhiModulo(dbContext);
            ScaOrdemServicoDetalheModulo = new ScaOrdemServicoDetalheService(dbContext);
            ScaCadManutencaoFlexibleService = new ScaCadManutencaoFlexibleService(dbContext);
            ScaReservaCreditoService = new ScaReservaCreditoService(dbContext);
            ScaParametroService = ScaParametroModulo;
        }

        /// <summary>
        /// The base constructor runs first; if no context was passed, the ??= swaps in the base's
        /// DbContext before the modules are built, so every module gets that same context.
        /// </summary>
        public ScaKafkaService(IMelveLinDbContext? dbContext = null) : base(dbContext)
        {
            Inicializa(dbContext ??= DbContext);
        }

        /// <summary>
        /// Per-dealership and per-message state shared by the handlers; values left from the
        /// previous item stay until something overwrites them.
        /// </summary>
        private int Usuario { get; set; }
        private int Departamento { get; set; }
        private int? Mecanico { get; set; }
        private int? Vendedor { get; set; }
        private int PoliticaPreco { get; set; }
        private ScaParametroModel Parametro { get; set; }
        private GerDepartamentoModelOfi GerDepartamentoOfi { get; set; }
        private ObterPadroesNovoContatoOficinaResult OfiParametrosNovoContato { get; set; }
        private OfiFichaSeguimento OfiFichaSeguimento { get; set; }
        private OfiAtendimento OfiAtendimento { get; set; }
        private ScaOfiAtendimentoModel ScaOfiAtendimento { get; set; }
        private OfiSolicitacaoModel OfiSolicitacao { get; set; }
        private ScaOfiSolicitacaoModel ScaOfiSolicitacao { get; set; }

        #region Entrada DMS

        /// <summary>
        /// Entry point for one polling pass over the queue; each dealership and each message has
        /// its own try/catch, so a failure is logged and the pass moves on.
        /// </summary>
        public void ProcessamentoFilaKafka()
        {
            // Only parameter rows with UtilizaIntegracaoDd equal to 'S' are processed; any other
            // value, including blank, skips the dealership.
            foreach (var item in ScaParametroModulo.ObterListaScaParametro().FindAll(x => x.UtilizaIntegracaoDd == 'S'))
            {
                try
                {
                    CarregaPropriedadesClasse(item);
                    // Uses the organisation id and the reprocess limit from the parameters just
                    // loaded, so CarregaPropriedadesClasse must run before this line.
                    var lstScaKafkaPesquisa = ObterListaScaKafka(Parametro.OrganizacaoIdDd, Parametro.NvezesReprocessoEntradaDd);
                    // Called after the list is fetched but before any handler runs, so the
                    // increment is already done whatever the handlers later do.
                    IncrementaScaKafkaTentativa(Parametro.OrganizacaoIdDd);
                    //Processa a lista de manutenções DD
                    foreach (var itemKafka in lstScaKafkaPesquisa)
                    {
                        try
                        {
                        // The payload is deserialised once here and handed to the job, labour and
                        // part handlers. A malformed message is logged and skipped, and the rest
                        // of this dealership's batch continues.
                        KafkaPayload kafkaPayload = JsonSerializer.Deserialize<KafkaPayload>(itemKafka.MensagemKafka);

                        // When the same key still has records pending to send, the message is left
                        // untouched here and no status is written, so it can come up again on a
                        // later pass.
                        var pendenteGeral = VerificaRegistrosPendentesEnviar(itemKafka.KeyKafka);
                        if (pendenteGeral == false)
                        {
                            // se não existir registros pendentes geral para o mesmo JOB (workorderId)
                            ProcessaEventosKafka(itemKafka, kafkaPayload);
                        }
                        }
                        catch (Exception exItem)
                        {
                            // The message-level catch means one bad record stops only itself; the
                            // remaining records for the dealership are still handled.
                            LogExcecaoAsync(itemKafka, $"Erro ao processar mensagem do Kafka. Erro: {exItem.Message}", exItem);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Batch-level failures have no single message, so the log request carries a
                    // null Id and sequence 0 under the EntradaDd origin.
                    SisLogSingleton.GravarLogExcecaoAsync(new ScaGeralService().GeraSisLogBaseModel(new ScaOrigemRequest() { Id = null, Origem = ScaOrigem.EntradaDd, Sequencia = 0, Descricao = "Erro ao processar fila do Kafka: " + ex.Message }, Parametro), ex);
                }
            }
        }

        /// <summary>
        /// Maps the stored event id to a handler. Events 3 and 10 and any unmapped id are closed
        /// through AlteraRegistroScaKafkaSucesso with an explanatory text instead of being left
        /// open.
        /// </summary>
        private void ProcessaEventosKafka(ScaKafkaModel itemKafka, KafkaPayload kafkaPayload)
        {
            switch (itemKafka.IdEvento)
            {
                case 0://Criar Novo Ordem de serviço - Agendamento
                    CriaAgendamento(itemKafka);
                    break;
                case 1://A ordem de serviço foi reprogramada
                    // Event 1 first updates the dates and runs the full appointment update only
                    // when that date step returns true; event 6 does only the date step.
                    if (AtualizaDatasAgendamento(itemKafka))
                    {
                        AtualizaAgendamento(itemKafka);
                    }
                    break;
                case 2://Abertura de OS
                    CriaOrdemServico(itemKafka);
                    break;
                case 3://A Ordem de Serviço foi encerrada. Um evento wipObsoleted também será gerado para Ordens de Serviço encerradas.
                    AlteraRegistroScaKafkaSucesso(itemKafka.IdKafka, "Evento de 'encerramento da O.S.' não pode ser utilizado pelo DD, o encerramento da O.S. deve ser pelo MelveLin.");
                    break;
                case 4://Atualize uma Ordem de Serviço existente
                    // Event 4 runs the appointment update without the date step that event 1
                    // performs first.
                    AtualizaAgendamento(itemKafka);
                    break;
                case 5://A ordem de serviço foi cancelada
                    ExcluiAgendamento(itemKafka);
                    break;
                case 6://A ordem de serviço foi reprogramada da área do cliente
                    AtualizaDatasAgendamento(itemKafka);
                    break;
                case 7://criar um novo job
                    // Ids 7, 8 and 9 read jobAdded, jobRemoved and jobUpdated respectively. If the
                    // payload lacks the expected section, the access throws and the message is
                    // logged and skipped.
                    CriaAlteraSolicitacao(itemKafka, kafkaPayload.jobAdded.jobId);
                    break;
                case 8://remover um job existente
                    CancelaSolicitacao(itemKafka, kafkaPayload.jobRemoved.jobId);
                    break;
                case 9://atualizar um novo job
                    CriaAlteraSolicitacao(itemKafka, kafkaPayload.jobUpdated.jobId, false);
                    break;
                case 10://planejamento de trabalho atualizado
                    AlteraRegistroScaKafkaSucesso(itemKafka.IdKafka, "Funcionalidade indisponível \"planejamento de trabalho atualizado\" ou não implementado: em jobPlanningUpdated. ");
                    break;
                case 11://Evento de demanda para serviços serão eventos adicionados
                    // Events 11 to 16 hand the already deserialised payload to the service and
                    // part handlers, which take their data from it.
                    IncluiServicos(itemKafka, kafkaPayload);
                    break;
                case 12://Evento de demanda para serviços serão eventos removidos
                    ExcluiServicos(itemKafka, kafkaPayload);
                    break;
                case 13://Evento de demanda para serviços serão eventos atualizados
                    AtualizaServicos(itemKafka, kafkaPayload);
                    break;
                case 14://Evento de demanda para as peças devem ser eventos adicionados*
                    IncluiPecas(itemKafka, kafkaPayload);
                    break;
                case 15://Evento de demanda para as peças devem ser eventos removidos*
                    ExcluiPecas(itemKafka, kafkaPayload);
                    break;
                case 16://Evento de demanda para as peças serão eventos atualizados*
                    AtualizaPecas(itemKafka, kafkaPayload);
                    break;
                default:
                    AlteraRegistroScaKafkaSucesso(itemKafka.IdKafka, $"Funcionalidade indisponível: Evento {itemKafka.IdEvento} não mapeado: foi ignorado. ");
                    break;
            }
        }

        #region Agendamento

        /// <summary>
        /// Returns true when the appointment is created or already has an order, and false after
        /// any failure, which is logged. The value is not used by ProcessaEventosKafka.
        /// </summary>
        private bool CriaAgendamento(ScaKafkaModel itemKafka)
        {
            DbTransaction transaction = null;
            var keyKafka = itemKafka.KeyKafka;
            var idKafka = itemKafka.IdKafka;
            try
            {
                // att_registro serves twice: as the record type passed to NovoContato and,
                // converted to a char, as the attendance Origem.
                string att_registro = "O";
                string att_origem = "A";
                int contato = 0;
                int cliente = 0;
                ScaOfiAtendimentoModel ofiAtendimento = ScaOfiAtendimentoModulo.ObterRegistroScaOfiAtendimento(Parametro.Empresa, Parametro.Revenda, keyKafka);

                // An existing link record with an order number means this event has already been
                // turned into an order, so it is closed as a DMS loop. A link record with NroOs
                // null does not stop a new creation.
                if (ofiAtendimento != null && ofiAtendimento.NroOs != null)
                {
                    LogLoopSucesso(keyKafka, idKafka, $"Agendamento já foi criado para O.S.: {ofiAtendimento.NroOs}. (Loop DMS)");
                    return true;
                }

                // Both DD lookups use the same origin request (key, EntradaDd, record id); only
                // the order result is checked for null or error below.
                var scaOrdemServicoResult = ScaOrdemServicoModulo.SelecionaOrdemServico(new ScaOrigemRequest() { Id = keyKafka, Origem = ScaOrigem.EntradaDd, Sequencia = idKafka }, Parametro);
                var scaOrdemServicoApontamento = ScaOrdemServicoModulo.SelecionaOrdemServicoApontamento(new ScaOrigemRequest() { Id = keyKafka, Origem = ScaOrigem.EntradaDd, Sequencia = idKafka }, Parametro);

                if (scaOrdemServicoResult == null)
                {
                    // Thrown before any transaction is open, so the catch logs it and returns
                    // false with nothing to roll back.
                    throw new BeltaroException($"Não encontrou Agendamento no DD", "", null, 500);
                }
                else if (scaOrdemServicoResult.Erro != null)
                {
                    throw new BeltaroException($"Não encontrou Agendamento no DD. StatusCode: {scaOrdemServicoResult.Erro.StatusCode} Mensagem: {scaOrdemServicoResult.Erro.Mensagem}", "", null, 500);
                }

                // Chassis and customer validation run before the transaction begins; their results
                // (OfiFichaSeguimento and cliente) feed the inserts below.
                OfiFichaSeguimento = ValidaChassi(scaOrdemServicoResult.Product.Vin);
                cliente = ValidaCliente(scaOrdemServicoResult.CustomerName, scaOrdemServicoResult.Product.Vin);

                // Everything from here to the commit uses this transaction, and the catch rolls it
                // back on any exception.
                transaction = DbContext.BeginTrasaction();
                // The contact number returned here is the key tying together the attendance, the
                // link record and the credit reservation.
                contato = CacContatoModulo.NovoContato(att_origem, "Agendamento Integração Digital Dealer", "P", att_registro, Departamento, Convert.ToInt64(OfiParametrosNovoContato.TipoContato),
                                                            Convert.ToInt64(OfiParametrosNovoContato.SubTipoContato), Usuario, Usuario, cliente, OfiParametrosNovoContato.FormaContato.GetValueOrDefault(),
                                                            OfiParametrosNovoContato.OrigemTrafego, Parametro.Empresa, Parametro.Revenda, 0, "0", "", "", 0, 0, false, false,
                                                            null, null, transaction);

                // The single resolved customer fills all four customer fields, and the status is
                // "AE". The plate comes from DD when it has one, otherwise from the vehicle
                // record.
                OfiAtendimentoModulo.InserirOfiAtendimento(new DTO.Models.Oficina.OfiAtendimento()
                {
                    Empresa = Parametro.Empresa,
                    Revenda = Parametro.Revenda,
                    Contato = contato,
                    Origem = Convert.ToChar(att_registro),
                    Situacao = 0,
                    Usuario = Usuario,
                    BrirazoSolicitacao = 1,
                    Chassi = scaOrdemServicoResult.Product.Vin,
                    Modelo = OfiFichaSeguimento.Modelo,
                    Kilometragem = scaOrdemServicoResult.Mileage,
                    Departamento = Departamento,
                    ClienteEmissaoNf = cliente,
                    ClienteEmissaoNfS = cliente,
                    ClienteFaturamento = cliente,
                    ClienteFaturamentoS = cliente,
                    Vendedor = Parametro.VendedorPadraoDd,
                    PoliticaPreco = PoliticaPreco,
                    Placa = string.IsNullOrEmpty(scaOrdemServicoResult.Product.RegistrationNumber) ? OfiFichaSeguimento.Placa : scaOrdemServicoResult.Product.RegistrationNumber,
                    Status = "AE",
                    VendedorAgendado = Parametro.VendedorPadraoDd
                }, transaction);

                // The sequence number is drawn inside the transaction. NroOs stays null until an
                // order exists, which is what the loop check above reads.
                ScaOfiAtendimentoModulo.CriaRegistroScaOfiAtendimento(new ScaOfiAtendimentoModel()
                {
                    SeqAtendimento = Convert.ToInt32(FuncoesGerais.BuscaProximoNumeroTran(1, 1, "SCA_OFI_ATENDIMENTO", "SEQ_ATENDIMENTO", 1, "", 0, transaction)),
                    Empresa = Parametro.Empresa,
                    Revenda = Parametro.Revenda,
                    Contato = contato,
                    NroOs = null,
                    WorkorderId = keyKafka
                }, transaction);

                // The success mark is written within the same transaction, so a later failure
                // rolls it back together with the inserts.
                AlteraRegistroScaKafkaSucesso(idKafka, $"Agendamento criado com sucesso. Contato: {contato}. ", 1, transaction);
                // Re-reads this dealership's parameters by company and branch to get the
                // credit-analysis settings.
                var scaParametro = ScaParametroService.ObterRegistroScaParametro(new ScaParametroBaseModel()
                {
                    Empresa = Parametro.Empresa,
                    Revenda = Parametro.Revenda
                });
                if (scaParametro.AnaliseCreditoAutomatico == 'S')
                {
                    // With automatic credit analysis on, the agreed pickup time is moved back
                    // DiasAnaliseCreditoPrevia days; for example, a pickup on the 10th with 3 days
                    // becomes the 7th. A null day count makes .Value throw, which rolls everything
                    // back.
                    scaOrdemServicoApontamento.Appointment.AgreedPickupTime = scaOrdemServicoApontamento.Appointment.AgreedPickupTime.AddDays(-scaParametro.DiasAnaliseCreditoPrevia.Value);
                }

                // Drop-off time becomes DataAgendamento, and the (possibly shifted) pickup time
                // fills both DataConfirmacao and DataReserva. Situacao starts at 'N', and the
                // transaction argument here is null, unlike the earlier inserts.
                ScaReservaCreditoService.CriaRegistroScaReservaCredito(new ScaReservaCreditoModel() {
                    Empresa = Parametro.Empresa,
                    Revenda = Parametro.Revenda,
                    Contato = Convert.ToInt64(contato),
                    DataAgendamento = scaOrdemServicoApontamento.Appointment.AgreedDropOffTime,
                    DataConfirmacao = scaOrdemServicoApontamento.Appointment.AgreedPickupTime,
                    DataReserva = scaOrdemServicoApontamento.Appointment.AgreedPickupTime,
                    Situacao = 'N'
                }, null);

                // The commit comes only after every step above has succeeded, so the contact and
                // attendance are stored together or not at all.
                DbContext.CommitTransaction(transaction);
                return true;
            }
            catch (Exception ex)
            {
                if (transaction != null)
                    DbContext.RollbackTransaction(transaction);

                LogExcecaoAsync(itemKafka, $"Erro ao criar o Agendamento. Erro: {ex.Message}", ex);
                return false;
            }
        }

        /// <summary>
        /// Returns false when either deletion path reports failure or an exception is logged, and
        /// true otherwise.
        /// </summary>
        private bool ExcluiAgendamento(ScaKafkaModel itemKafka)
        {
            var keyKafka = itemKafka.KeyKafka;
            
            try
            {
                string chassi;
                long contato = 0;
                // Loads ScaOfiAtendimento for this key; the .Value on Contato throws when the link
                // has no contact, and that is caught below.
                CarregaPropriedadesAtendimento(keyKafka);
                contato = ScaOfiAtendimento.Contato.Value;

                // A non-empty chassis from PossuiOs means the appointment already has a service
                // order, which selects the branch that deals with it.
                chassi = PossuiOs(keyKafka);
                if (!string.IsNullOrEmpty(chassi))
                {
                    if (!TratarExclusaoAgendamentoComOs(itemKafka, chassi, contato, ScaOfiAtendimento.SeqAtendimento))
                    {
                        return false;
                    }
                }
                else
                {
                    // Without an order, only the contact is needed to remove the appointment.
                    if (!ExclusaoAgendamentoSemOs(itemKafka, contato))
                    {
                        return false;
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                // Any exception from loading or from either branch is logged against the message,
                // and false is returned.
                LogExcecaoAsync(itemKafka, $"Erro ao excluir o Agendamento. Erro: {ex.Message} ", ex);
                return false;
            }
        }

        #endregion
        #endregion
    }
}
