/*
 * Provides the shared loop for the Preditivo services, which checks every 5 minutes whether a run
 * is due. A run is due inside a business-hours window in UTC-3, and only if at least 30 minutes
 * have passed since the last run recorded for NomeServico. When a run is due, the loop awaits the
 * subclass's IntegraAzureFunctionsAsync and records "S", or "E" with the message, through
 * IGerMonitoramentoServicoModulo. Subclasses supply only the name and the work, and each check
 * resolves the monitoring module from a fresh DI scope.
 */
using MelveLin.Geral.Modulos;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace MelveLin.Services
{
    public abstract class PreditivoBaseService : BackgroundService
    {
        protected readonly IServiceScopeFactory _scopeFactory;
        private readonly ILogger<PreditivoBaseService> _logger;

        protected abstract string NomeServico { get; }

        protected abstract Task IntegraAzureFunctionsAsync();

        protected PreditivoBaseService(ILogger<PreditivoBaseService> logger, IServiceScopeFactory scopeFactory)
        {
            _logger = logger;
            this._scopeFactory = scopeFactory;
        }

        protected override async Task ExecuteAsync(System.Threading.CancellationToken stoppingToken)
        {
            await Task.Yield();

            _logger.LogDebug("Inicializando monitoramento do {NomeServico}.", NomeServico);

            stoppingToken.Register(() =>
            {
                _logger.LogDebug("Finalizando monitoramento do {NomeServico}.", NomeServico);
            });

            while (!stoppingToken.IsCancellationRequested)
            {
                _logger.LogDebug("Efetuando monitoramento do {NomeServico}.", NomeServico);
                await SincronizaAzureFunctionsAsync();
                // The delay takes the token, so a stop request ends the 5-minute wait early by
                // throwing out of ExecuteAsync.
                await Task.Delay(TimeSpan.FromMinutes(5), stoppingToken);
            }
        }

        protected virtual async Task SincronizaAzureFunctionsAsync()
        {
            // The offset is a fixed three hours behind UTC, and no daylight-saving rule is
            // applied.
            var dataAtual = DateTime.UtcNow.AddHours(-3);

            using var scope = _scopeFactory.CreateScope();
            var monitoramentoModulo = scope.ServiceProvider.GetRequiredService<IGerMonitoramentoServicoModulo>();

            try
            {
                // The window is Saturday 07:00–12:59 or Monday–Friday (DayOfWeek 1 to 5)
                // 07:00–17:59, and Sunday never matches. For example, Saturday at 13:10 gives
                // false, so the check returns without running or logging.
                var possuiCondicao =
                    ((dataAtual.DayOfWeek == DayOfWeek.Saturday) && (dataAtual.Hour >= 7) && (dataAtual.Hour < 13))
                    ||
                    (((int)dataAtual.DayOfWeek >= 1 && (int)dataAtual.DayOfWeek <= 5) && (dataAtual.Hour >= 7) && (dataAtual.Hour < 18));

                if (!possuiCondicao)
                {
                    return;
                }

                var dtaUltExecucao = monitoramentoModulo.GetDtaUltimaExecucao(NomeServico);
                // When nothing has been recorded yet (MinValue), the date is set 40 minutes back
                // so that the 30-minute test below passes and the first run goes ahead.
                var dtaExecucao = dataAtual.AddMinutes(-40);
                if (dtaUltExecucao != DateTime.MinValue)
                {
                    dtaExecucao = dtaUltExecucao;
                }

                // This test allows at most one run per 30 minutes. For example, with a last run at
                // 10:00, checks return until 10:30, and the run happens at the first 5-minute
                // check after that.
                if (dtaExecucao > dataAtual.AddMinutes(-30))
                {
                    return;
                }

                await IntegraAzureFunctionsAsync();
                monitoramentoModulo.GravaLog(NomeServico, "S", "Finalizado com sucesso");                
                _logger.LogDebug("Finalizado um envio de monitoramento do {NomeServico}.", NomeServico);
            }
            catch (System.Exception ex)
            {                
                // This handler catches errors from the last-run lookup and from the subclass work,
                // and the loop keeps going afterwards.
                monitoramentoModulo.GravaLog(NomeServico, "E", ex.Message);
                _logger.LogError(ex, "Erro ao efetuar monitoramento do {NomeServico}.", NomeServico);
            }
        }
    }
}
