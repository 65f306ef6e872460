/*
 * Every five minutes, calls CalcCustoRobo on a VeiAnaliseEstoqueVendasModulo kept for the
 * service's lifetime, until the host stops. ExecuteAsync repeats passes; CalcularCustoVeiculo runs
 * one pass, writes an "S" or "E" monitoring entry under "CalculoCustoVeiculosService", and then
 * waits. A thrown exception is logged and recorded, but it never ends the loop.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Hosting;
using MelveLin.Veiculo.Modulo;
using MelveLin.Geral.Modulos;

namespace MelveLin.Services
{
    public class CalculoCustoVeiculosService : BackgroundService
    {

        private readonly ILogger<CalculoCustoVeiculosService> _logger;

        /// <summary>
        /// Single instance shared by all passes.
        /// </summary>
        private VeiAnaliseEstoqueVendasModulo veiAnaliseEstoqueVendasModulo = new VeiAnaliseEstoqueVendasModulo();

        private GerMonitoramentoServicoModulo MonitoramentoModulo = new GerMonitoramentoServicoModulo();

        public CalculoCustoVeiculosService(ILogger<CalculoCustoVeiculosService> demoservicelogger)
        {
            _logger = demoservicelogger;
        }

        protected override async Task ExecuteAsync(CancellationToken stoppingToken)
        {
            // Lets the host's startup continue before the loop begins, since ExecuteAsync is
            // synchronous until its first await.
            await Task.Yield();

            _logger.LogDebug("Inicializando serviço de calcular custo de veiculos.");

            stoppingToken.Register(() => { _logger.LogDebug("Finalizando serviço de calcular custo de veiculos."); });

            // Stop requests are only noticed here; the five-minute delay is not cancellable.
            while (!stoppingToken.IsCancellationRequested)
            {
                _logger.LogDebug("Efetuando processo calcular custo de veiculos.");

                await CalcularCustoVeiculo();
            }
        }

        private async Task CalcularCustoVeiculo()
        {
            try
            {                          
                veiAnaliseEstoqueVendasModulo.CalcCustoRobo();
                _logger.LogDebug("Calculo de custo de veiculos realizado");
                // Runs only when CalcCustoRobo returned without throwing.
                MonitoramentoModulo.GravaLog("CalculoCustoVeiculosService", "S", string.Empty);
            }
            catch (Exception ex)
            {
                _logger.LogDebug("Erro ao efetuar o calculo de custo de veiculos.: " + ex.Message);
                MonitoramentoModulo.GravaLog("CalculoCustoVeiculosService", "E", ex.Message);
            }
            // The delay follows both paths, so an error still waits five minutes before the next
            // attempt.
            await Task.Delay(TimeSpan.FromMinutes(5));
        }

    }
}
