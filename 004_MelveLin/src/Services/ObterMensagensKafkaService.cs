/*
 * Pulls and processes Scania Kafka messages in repeated passes while the digital-dealer
 * integration check returns true. The queue is consumed first and the stored messages are
 * processed after, each on the thread pool and one after the other. Success is recorded in
 * monitoring. A failure is logged, recorded and written to SisLog with the name of the step that
 * failed. Every pass then waits an interval read from the database.
 */
using MelveLin.Application.Fabrica.Scania.Services;
using MelveLin.DTO.Models.SisLog;
using MelveLin.Fabrica.Scania.Modulos;
using MelveLin.Fabrica.Ixrano.Modulos;
using MelveLin.Geral.Modulos;
using MelveLin.SisLog.Modulo;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace MelveLin.Services
{
    public class ObterMensagensKafkaService : BackgroundService
    {
        private readonly ILogger<ObterMensagensKafkaService> _logger;
        /// <summary>
        /// Database parameter module used here only to read the wait interval.
        /// </summary>
        private ScaParametroModulo moduloParametroBD = new ScaParametroModulo();
        /// <summary>
        /// Answers whether the integration runs on this pass; it is checked every pass, so when it
        /// returns false the work is skipped but the wait still happens.
        /// </summary>
        private ScaParametroService moduloParametro = new ScaParametroService();
        private ScaApiKafkaService scaapikafkaModulo = new ScaApiKafkaService();
        /// <summary>
        /// Built with a null argument and reused on every pass.
        /// </summary>
        private ScaKafkaService scaKafkaModulo = new ScaKafkaService(null);
        private GerMonitoramentoServicoModulo MonitoramentoModulo = new GerMonitoramentoServicoModulo();

        public ObterMensagensKafkaService(ILogger<ObterMensagensKafkaService> demoservicelogger)
        {
            _logger = demoservicelogger;
        }

        protected override async Task ExecuteAsync(CancellationToken stoppingToken)
        {
            await Task.Yield();
            _logger.LogDebug(message: "Inicializando serviço de obter mensagens Kafka Scania.");
            stoppingToken.Register(() =>
            {
                _logger.LogDebug(message: "Finalizando serviço de obter mensagens Kafka Scania.");

                return;
            });

            while (!stoppingToken.IsCancellationRequested)
            {
                _logger.LogDebug(message: "Efetuando processo de obter mensagens Kafka Scania.");
                await DoAtualizaKafkaScania();
            }
        }

        private async Task DoAtualizaKafkaScania()
        {
            // Holds the step in progress so error messages can name it; it stays empty if the
            // integration check itself throws.
            string msg = "";

            try
            {
                if (moduloParametro.ExecutaIntegracadoDigitalDealer())
                {
                    msg = "consumir Fila Kafka";
                    // Task.Run moves the synchronous consume onto a pool thread, and the await
                    // makes processing start only after consumption ends.
                    await Task.Run(() =>
                    {
                        scaapikafkaModulo.ConsumirFilaKafka();
                    });

                    msg = "processar Fila Kafka";
                    await Task.Run(() =>
                    {
                        scaKafkaModulo.ProcessamentoFilaKafka();
                    });

                    _logger.LogDebug(message: "Atualização mensagens Kafka Scania realizada.");
                    MonitoramentoModulo.GravaLog("ObterMensagensKafkaService", "S", string.Empty);
                }
            }
            catch (Exception ex)
            {
                _logger.LogDebug(message: "Erro ao " + msg + " Scania: " + ex.Message);
                MonitoramentoModulo.GravaLog("ObterMensagensKafkaService", "E", ex.Message);

                // Records the exception in SisLog under the Scania mobile integration process and
                // its inclusion operation, with the same text as the debug log.
                SisLogSingleton.GravarLogExcecaoAsync(new SisLogBaseModel()
                {
                    Processo = EnumListaProcessos.Integracao_Mobile_Scania,
                    Operacao = (int)EnumSisLogOperacao.Integracao_Mobile_Scania_Inclusao,
                    Descricao = "Erro ao " + msg + " Scania: " + ex.Message
                }, ex);
            }

            // The interval is read in seconds on every pass, so a change in the database applies
            // from the next wait; a failure reading it is logged and the wait is the 60-second
            // default.
            try
            {
                await Task.Delay(TimeSpan.FromSeconds(moduloParametroBD.RetornaIntervaloIntegracaoKafka(null)));
            }
            catch (Exception ex)
            {
                _logger.LogDebug(message: "Erro ao obter intervalo da Fila Kafka Scania: " + ex.Message);
                await Task.Delay(TimeSpan.FromSeconds(60));
            }
        }
    }
}
