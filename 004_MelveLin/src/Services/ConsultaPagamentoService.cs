/*
 * Every ten seconds, fetches the pending items from MeioPagamentoQRBeltaroApplicationModulo and
 * asks the module to check each one's payment online, passing that item's company, resale, contact
 * and identifier. ExecuteAsync repeats passes until the host stops, and ConsultaPagamentos runs
 * one pass and then waits. Failures are handled at two levels: per item, and for the whole pass.
 * All of them go only to the debug log, with no monitoring record.
 */
using MelveLin.Application.Financeiro.Modulo;
using MelveLin.DTO.Models.Faturamento;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace MelveLin.Services
{
    public class ConsultaPagamentoService : BackgroundService
    {
        private readonly ILogger<ConsultaPagamentoService> _logger;

        private MeioPagamentoQRBeltaroApplicationModulo _modulo = new MeioPagamentoQRBeltaroApplicationModulo();
        public ConsultaPagamentoService(ILogger<ConsultaPagamentoService> demoservicelogger)
        {
            _logger = demoservicelogger;
        }

        protected override async Task ExecuteAsync(CancellationToken stoppingToken)
        {
            // Yielding returns control to the host so startup is not held up by this loop.
            await Task.Yield();

            _logger.LogDebug("Inicializando serviço para consulta de pagamentos pendentes.");

            stoppingToken.Register(() => { _logger.LogDebug("Finalizando serviço para consulta de pagamentos pendentes."); });

            while (!stoppingToken.IsCancellationRequested)
            {
                _logger.LogDebug("Efetuando processo para consultar pagamentos online.");

                await ConsultaPagamentos();
            }
        }

        private async Task ConsultaPagamentos()
        {
            try
            {
                // If this lookup throws, the outer catch handles it and no item is checked in this
                // pass.
                var itensPendentes = _modulo.BuscaItensPendentes();

                foreach (var item in itensPendentes)
                {
                    // The per-item catch keeps one failed check from stopping the remaining items;
                    // the failing item's Identificador is logged.
                    try
                    {
                        // Each Task.Run is awaited before the next item begins, so checks run one
                        // at a time on a pool thread.
                        await Task.Run(() => {
                            _modulo.ConsultaPagamentoOnline(item.Empresa, item.Revenda, item.Contato, item.Identificador);
                        });
                    }
                    catch(Exception e)
                    {
                        _logger.LogDebug("Erro ao consulta de pagamento com ID = " + item.Identificador + ": " + e.Message);
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogDebug("Erro ao consultar pagamentos: " + ex.Message);
            }
            // Ten thousand milliseconds, that is ten seconds, placed after both catches so every
            // pass waits.
            await Task.Delay(10000);

        }

    }
}
