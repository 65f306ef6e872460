/*
 * Pushes pending DMS changes to Digital Dealer in a host-managed loop. Each pass asks
 * ScaParametroService whether the integration is enabled. When it is, ProcessaDigitalDealer runs
 * on the thread pool, walks the pending rows, loads branch parameters by company and dealership,
 * and hands each row to a handler chosen first by its event and then by its action.
 * ScaParametroModulo supplies only the wait between passes. When the integration is disabled,
 * nothing is sent and no monitoring entry is written; the pass only waits.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using MelveLin.Application.Fabrica.Scania.Services;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.Fabrica.Scania.Modulos;
using MelveLin.Fabrica.Ixrano.Modulos;
using MelveLin.Geral.Modulos;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace MelveLin.Services
{
    public partial class IntegracaoScaniaDDService : BackgroundService
    {
        private readonly ILogger<IntegracaoScaniaDDService> _logger;
        /// <summary>
        /// Used only to read the wait between passes.
        /// </summary>
        private ScaParametroModulo moduloParametroBD = new ScaParametroModulo();
        /// <summary>
        /// Used for the enable check and for the per-row branch parameter lookup.
        /// </summary>
        private ScaParametroService moduloParametro = new ScaParametroService();
        private GerMonitoramentoServicoModulo MonitoramentoModulo = new GerMonitoramentoServicoModulo();
        public IntegracaoScaniaDDService(ILogger<IntegracaoScaniaDDService> demoservicelogger)
        {
            _logger = demoservicelogger;
        }

        protected override async Task ExecuteAsync(CancellationToken stoppingToken)
        {
            await Task.Yield();

            _logger.LogDebug("Inicializando serviço de integração Scania. (DMS para DD)");
            stoppingToken.Register(() =>
            {
                _logger.LogDebug("Finalizando serviço de integração Scania. (DMS para DD)");
            });

            // Cancellation is checked only between passes. The waits below get no token, so a stop
            // request is seen only after the current wait ends.
            while (!stoppingToken.IsCancellationRequested)
            {
                _logger.LogDebug("Efetuando serviço de integração Scania. (DMS para DD)");
                // Each pass finishes its work and its wait before the token is checked again.
                await DoIntegracaoScaniaDD();
            }
        }
        /// <summary>
        /// Faz a integração com a SCANIA (DMS para DD)
        /// </summary>
        private async Task DoIntegracaoScaniaDD()
        {
            try
            {
                // Processamento Scania Pendentes (DMS para DD) 
                if (moduloParametro.ExecutaIntegracadoDigitalDealer())
                {
                    // Awaited, so the delay below starts only after every pending row has been
                    // handled.
                    await Task.Run(() => { ProcessaDigitalDealer(); });

                    // Row failures are caught inside ProcessaDigitalDealer, so this S entry is
                    // written even when some rows were marked as failed.
                    _logger.LogDebug("Integração Scania (DMS para DD) realizada");
                    MonitoramentoModulo.GravaLog("IntegracaoScaniaService", "S", string.Empty);
                }
            }
            catch (Exception ex)
            {
                // Reached by failures outside the per-row handling, such as the enable check or
                // reading the pending list.
                _logger.LogDebug("Erro ao integrar com Scania (DMS para DD): " + ex.Message);
                MonitoramentoModulo.GravaLog("IntegracaoScaniaService", "E", ex.Message);
            }
            // The interval parameter is read as seconds, unlike the other workers, which read
            // minutes; a failure reading it is logged and the wait is the 60-second default.
            try
            {
                await Task.Delay(TimeSpan.FromSeconds(moduloParametroBD.RetornaIntervaloIntegracaoDigitalDealer()));
            }
            catch (Exception ex)
            {
                _logger.LogDebug("Erro ao obter intervalo da integração Scania (DMS para DD): " + ex.Message);
                await Task.Delay(TimeSpan.FromSeconds(60));
            }
        }

        /// <summary>
        /// Sends every pending SCA_OS_ENVIAR row to Digital Dealer, by its event: order, request,
        /// labour, part or attendance tag. Each row is marked processed on success, or failed with
        /// the error text (to be retried after the branch's interval) so one bad row does not stop
        /// the others.
        /// </summary>
        private void ProcessaDigitalDealer()
        {
            var scaOsEnviarService = new ScaOsEnviarService();

            // A failure while reading the pending list is not caught here; it goes to the outer
            // catch in DoIntegracaoScaniaDD.
            foreach (var OSenviar in scaOsEnviarService.SelecionaOSEnviarPendentes())
            {
                try
                {
                    // Parameters are looked up again for every row, keyed by the row's company and
                    // dealership, so rows from different branches use their own settings.
                    var param = moduloParametro.ObterRegistroScaParametro(new ScaParametroBaseModel { Empresa = OSenviar.Empresa, Revenda = OSenviar.Revenda });

                    // An event with no matching case sends nothing, yet the row still reaches the
                    // status update below.
                    switch (OSenviar.Evento)
                    {
                        case ScaOsEnviarEvento.OS:
                            ProcessaOrdemServico(OSenviar, param);
                            break;
                        case ScaOsEnviarEvento.SOLICITACAO:
                            ProcessaReclame(OSenviar, param);
                            break;
                        case ScaOsEnviarEvento.SERVICO:
                            ProcessaServico(OSenviar, param);
                            break;
                        case ScaOsEnviarEvento.PEPECA:
                            ProcessaPeca(OSenviar, param);
                            break;
                        case ScaOsEnviarEvento.ATENDIMENTO:
                            ProcessaTag(OSenviar, param);
                            break;
                    }

                    // Reached only when the handler returned without throwing.
                    scaOsEnviarService.AtualizaProcessoStatusTentativa(OSenviar);
                }
                catch (Exception ex)
                {
                    _logger.LogDebug("Erro ao enviar sequência " + OSenviar.Sequencia + " ao Digital Dealer: " + ex.Message);
                    // The exception message is stored on the row itself; a single failing row gets
                    // only a debug log line, not a monitoring entry.
                    scaOsEnviarService.AtualizaProcessoErro(OSenviar, ex.Message);
                }
            }
        }

        /// <summary>
        /// Each case creates a fresh ScaOrdemServicoService for its one call.
        /// </summary>
        private void ProcessaOrdemServico(ScaOsEnviarPendente OSenviar, ScaParametroModel param)
        {
            // Order rows switch on the action of the pending row itself. The other handlers
            // instead read the action from a child record loaded by sequence.
            switch (OSenviar.Acao)
            {
                case (int)EnumScaAcaoOsEnviar.CREATE:
                    new ScaOrdemServicoService().CriaOrdemServico(OSenviar, param);
                    break;
                case (int)EnumScaAcaoOsEnviar.UPDATE_AP:
                    new ScaOrdemServicoService().AlteraOrdemServicoApontamento(OSenviar, param);
                    break;
                case (int)EnumScaAcaoOsEnviar.DELETE:
                    new ScaOrdemServicoService().ExcluiOrdemServico(OSenviar, param);
                    break;
                case (int)EnumScaAcaoOsEnviar.UPDATE:
                    new ScaOrdemServicoService().AlteraOrdemServico(OSenviar, param);
                    break;
                case (int)EnumScaAcaoOsEnviar.SELECT:
                    new ScaOrdemServicoService().SelecionaOrdemServico(OSenviar, param);
                    break;
                case (int)EnumScaAcaoOsEnviar.SELECT_AP:
                    new ScaOrdemServicoService().SelecionaOrdemServicoApontamento(OSenviar, param);
                    break;
            }
        }

        private void ProcessaReclame(ScaOsEnviarPendente OSenviar, ScaParametroModel param)
        {
            var osenviarsol = new ScaOsEnviarSolicitacaoBaseModel
            {
                Sequencia = OSenviar.Sequencia
            };

            // The action comes from the request record with the same sequence. If that lookup
            // yields null, reading Acao throws, and the caller marks the row as failed.
            var cursol = new ScaOsEnviarSolicitacaoService().ObterRegistroScaOsEnviarSolicitacao(osenviarsol);

            // Besides the shared actions, requests also handle SELECT_MAIN and SELECT_PLANN. Here
            // UPDATE_AP calls PreparaSolicitacao rather than an alter method.
            switch (cursol.Acao)
            {
                case (int)EnumScaAcaoOsEnviar.CREATE:
                    new ScaSolicitacaoService().CriaSolicitacao(OSenviar, param);
                    break;
                case (int)EnumScaAcaoOsEnviar.UPDATE_AP:
                    new ScaSolicitacaoService().PreparaSolicitacao(OSenviar, param);
                    break;
                case (int)EnumScaAcaoOsEnviar.DELETE:
                    new ScaSolicitacaoService().ExcluiSolicitacao(OSenviar, param);
                    break;
                case (int)EnumScaAcaoOsEnviar.UPDATE:
                    new ScaSolicitacaoService().AlteraSolicitacao(OSenviar, param);
                    break;
                case (int)EnumScaAcaoOsEnviar.SELECT:
                    new ScaSolicitacaoService().SelecionaSolicitacoes(OSenviar, param);
                    break;
                case (int)EnumScaAcaoOsEnviar.SELECT_AP:
                    new ScaSolicitacaoService().SelecionaSolicitacao(OSenviar, param);
                    break;
                case (int)EnumScaAcaoOsEnviar.SELECT_MAIN:
                    new ScaSolicitacaoService().SelecionaSolicitacaoMaintenance(OSenviar, param);
                    break;
                case (int)EnumScaAcaoOsEnviar.SELECT_PLANN:
                    new ScaSolicitacaoService().SelecionaSolicitacaoPlanning(OSenviar, param);
                    break;

            }

        }

        private void ProcessaServico(ScaOsEnviarPendente OSenviar, ScaParametroModel param)
        {
            var osenviarser = new ScaOsEnviarServicoModel
            {
                Sequencia = OSenviar.Sequencia
            };

            // Loaded the same way as the request record, by the pending row's sequence.
            var curser = new ScaOsEnviarServicoService().ObterRegistroScaOsEnviarServico(osenviarser);

            // In this mapping, UPDATE_AP calls AlteraServico and UPDATE calls SelecionaServicos.
            // Actions with no matching case send nothing.
            switch (curser.Acao)
            {
                case (int)EnumScaAcaoOsEnviar.CREATE:
                    new ScaServicoService().CriaServico(OSenviar, param);
                    break;
                case (int)EnumScaAcaoOsEnviar.UPDATE_AP:
                    new ScaServicoService().AlteraServico(OSenviar, param);
                    break;
                case (int)EnumScaAcaoOsEnviar.DELETE:
                    new ScaServicoService().ExcluiServico(OSenviar, param);
                    break;
                case (int)EnumScaAcaoOsEnviar.UPDATE:
                    new ScaServicoService().SelecionaServicos(OSenviar, param);
                    break;
                case (int)EnumScaAcaoOsEnviar.SELECT:
                    new ScaServicoService().SelecionaServico(OSenviar, param);
                    break;

            }

        }

        private void ProcessaPeca(ScaOsEnviarPendente OSenviar, ScaParametroModel param)
        {
            var osenviarpec = new ScaOsEnviarPecaModel
            {
                Sequencia = OSenviar.Sequencia
            };

            // Uses the same lookup by sequence as labour rows.
            var curpec = new ScaOsEnviarPecaService().ObterRegistroScaOsEnviarPeca(osenviarpec);

            // Uses the same action mapping as ProcessaServico: UPDATE_AP alters and UPDATE lists
            // the parts.
            switch (curpec.Acao)
            {
                case (int)EnumScaAcaoOsEnviar.CREATE:
                    new ScaPecaService().CriaPeca(OSenviar, param);
                    break;
                case (int)EnumScaAcaoOsEnviar.UPDATE_AP:
                    new ScaPecaService().AlteraPeca(OSenviar, param);
                    break;
                case (int)EnumScaAcaoOsEnviar.DELETE:
                    new ScaPecaService().ExcluiPeca(OSenviar, param);
                    break;
                case (int)EnumScaAcaoOsEnviar.UPDATE:
                    new ScaPecaService().SelecionaPecas(OSenviar, param);
                    break;
                case (int)EnumScaAcaoOsEnviar.SELECT:
                    new ScaPecaService().SelecionaPeca(OSenviar, param);
                    break;

            }

        }

        private void ProcessaTag(ScaOsEnviarPendente OSenviar, ScaParametroModel param)
        {

            // Fetches the order by sequence only to get its WorkorderId for the tag.
            var workorderid = new ScaOrdemServicoModulo().SelecionaOrdemServico(OSenviar.Sequencia);

            var workOrderId2 = "";

            if (workorderid != null)
            {
                // Falls back to an empty string when the order is not found or has no WorkorderId,
                // so CriaTag never receives null.
                workOrderId2 = (workorderid.WorkorderId == null) ? "" : workorderid.WorkorderId;
            }

            // Only CREATE sends a tag. Any other action does nothing, and the caller still marks
            // the row as processed.
            if (OSenviar.Acao == (int)EnumScaAcaoOsEnviar.CREATE)
            {
                new ScaTagService().CriaTag(OSenviar, param, workOrderId2);
            }
        }
    }
}
