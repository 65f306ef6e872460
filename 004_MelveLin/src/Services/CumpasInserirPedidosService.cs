/*
 * Every three minutes, calls InserirPedidosDefinitivamente on a CumpasModulo and writes an "S" or
 * "E" monitoring entry, until the host stops. ExecuteAsync loops, and DoInseriPedidosDefinitivos
 * runs one pass and its wait. The monitoring entries are written under "InseriPedidosDefinitivos",
 * not under the class name, so that name is what to look for when checking this service's records.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Hosting;
using MelveLin.Parcerias.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Application.BeltaroPromo.Motor;
using MelveLin.Infra.Interfaces;


namespace MelveLin.Services
{
    public class CumpasInserirPedidosService : BackgroundService
    {

        private readonly ILogger<CumpasInserirPedidosService> _logger;

        /// <summary>
        /// Built once with a BeltaroPromoMotorAlteraOpcaoModulo and null as the second argument,
        /// and reused on every pass.
        /// </summary>
        private CumpasModulo Modulo = new CumpasModulo(new BeltaroPromoMotorAlteraOpcaoModulo(), null);

        private GerMonitoramentoServicoModulo MonitoramentoModulo = new GerMonitoramentoServicoModulo();

        public CumpasInserirPedidosService(ILogger<CumpasInserirPedidosService> demoservicelogger)
        {
            _logger = demoservicelogger;
        }

        protected override async Task ExecuteAsync(CancellationToken stoppingToken)
        {
            // Frees the host to continue startup before the first pass.
            await Task.Yield();

            _logger.LogDebug("Inicializando serviço de gravação definitiva dos pedidos Cumpas.");

            stoppingToken.Register(() => { _logger.LogDebug("Finalizando serviço de gravação definitiva dos pedidos Cumpas."); });

            // Cancellation is tested only between passes; the three-minute delay does not take the
            // token.
            while (!stoppingToken.IsCancellationRequested)
            {
                _logger.LogDebug("Efetuando processo de gravação definitiva dos pedidos Cumpas.");

                await DoInseriPedidosDefinitivos();
            }
        }

        private async Task DoInseriPedidosDefinitivos()
        {
            try
            {
                Modulo.InserirPedidosDefinitivamente();
                _logger.LogDebug("Execução das inserções de pedido realizada");
                // This key differs from the class name, and the catch uses the same key, so
                // success and error entries share one history.
                MonitoramentoModulo.GravaLog("InseriPedidosDefinitivos", "S", string.Empty);
            }
            catch (Exception ex)
            {
                _logger.LogDebug("Erro ao executar gravação definitiva dos pedidos Cumpas: " + ex.Message);
                MonitoramentoModulo.GravaLog("InseriPedidosDefinitivos", "E", ex.Message);
            }            
            // After the try/catch, so failures also wait three minutes.
            await Task.Delay(TimeSpan.FromMinutes(3));
        }

    }
}
