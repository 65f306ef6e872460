/*
 * Cancels pending QR Beltaro payments once their per-company timeout has passed. A static list of
 * deadlines is shared between request code, through the static add, remove and query methods, and
 * the hosted loop, and every access takes the same lock. At startup the loop loads the module's
 * pending items. Then, every five minutes, it cancels each expired entry that the module still
 * reports as pending and drops entries the module no longer lists.
 */
using MelveLin.Application.Financeiro.Modulo;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.Geral.Modulos;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace MelveLin.Services
{
    public class TimeoutQRBeltaroService : BackgroundService
    {
        /// <summary>
        /// Static, so request code can register or remove payments without a service instance; each
        /// entry pairs the payment item with its cancel deadline.
        /// </summary>
        private static readonly List<TimeoutQRBeltaroModel> _pagamentosPendentes = new List<TimeoutQRBeltaroModel>();
        // The list is shared by the requests (static methods) and the timeout loop: every access takes this lock.
        private static readonly object bloqueio = new object();

        private readonly ILogger<TimeoutQRBeltaroService> _logger;
        private readonly MeioPagamentoQRBeltaroApplicationModulo _modulo = new MeioPagamentoQRBeltaroApplicationModulo();

        public TimeoutQRBeltaroService(ILogger<TimeoutQRBeltaroService> demoservicelogger)
        {
            _logger = demoservicelogger;
        }

        protected override async Task ExecuteAsync(CancellationToken stoppingToken)
        {
            // Yields first, so the host's startup is not held up by the synchronous load below.
            await Task.Yield();

            _logger.LogDebug("Inicializando serviço de timeout de pagamentos pendentes QR Beltaro.");

            stoppingToken.Register(() =>
                        _logger.LogDebug($"Finalizando serviço de timeout de pagamentos pendentes QR Beltaro."));

            // Deadlines are computed from the moment of loading, so after a restart every pending
            // payment gets a full new timeout.
            PopulaItensPendentes();

            while (!stoppingToken.IsCancellationRequested)
            {
                _logger.LogDebug("Efetuando processo de timeout de pagamentos pendentes QR Beltaro.");

                await ProcessaTimeout();
            }
        }

        private async Task ProcessaTimeout()
        {
            try
            {
                var itensPendentesModulo = _modulo.BuscaItensPendentes();
                // Set of identifiers the module still reports as pending, used for constant-time
                // membership checks below.
                var idsPendentesModulo = new HashSet<string>(itensPendentesModulo.Select(x => x.Identificador));

                List<TimeoutQRBeltaroModel> pendentes;
                lock (bloqueio)
                {
                    // Iterates over a copy, so removals here and additions from requests cannot
                    // change the list during enumeration.
                    pendentes = _pagamentosPendentes.ToList();
                }

                foreach (var pagamento in pendentes)
                {
                    if (pagamento.CancelarEm <= DateTime.Now)
                    {
                        // The module no longer lists this payment as pending, so the entry is
                        // dropped without any cancel call.
                        if (!idsPendentesModulo.Contains(pagamento.Item.Identificador))
                        {
                            lock (bloqueio)
                            {
                                _pagamentosPendentes.Remove(pagamento);
                            }

                            continue;
                        }

                        try
                        {
                            // The entry is removed only after CancelaPagamentoOnline returns
                            // without throwing; on an exception it stays in the list and is tried
                            // again on the next pass.
                            await Task.Run(() =>
                            {
                                _modulo.CancelaPagamentoOnline(pagamento.Item, "S");
                                lock (bloqueio)
                                {
                                    _pagamentosPendentes.Remove(pagamento);
                                }
                            });
                        }
                        catch (Exception ex)
                        {
                            // Loga a falha, e espera para a próxima tentativa do processo automático
                            _logger.LogDebug("Não foi possível cancelar o pagamento de identificador " + pagamento.Item.Identificador + ": " + ex.Message);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure outside the per-item try, such as in BuscaItensPendentes, skips the
                // rest of this pass.
                _logger.LogDebug("Erro durante o processo de timeout de pagamentos pendentes QR Beltaro: " + ex.Message);
            }

            // Runs after every pass, including failed ones, so passes are at least five minutes
            // apart.
            await Task.Delay(TimeSpan.FromMinutes(5));
        }

        public static void AdicionaItemPendente(PagamentoQRBeltaroItem pagamentoQRBeltaroItem)
        {
            // Held from the look-up to the insertion, so the same payment is not added twice.
            lock (bloqueio)
            {
                var pendente = _pagamentosPendentes.Find(pendente => pendente.Item.Identificador == pagamentoQRBeltaroItem.Identificador);
                if (pendente != null)
                    return;

                // The timeout is looked up per company and reseller.
                var tempoEmSegundos = new GerRevendaModulo().ObterTimeoutPagamentoQRBeltaro(pagamentoQRBeltaroItem.Empresa, pagamentoQRBeltaroItem.Revenda);
                // Only 1 to 2592000 seconds is accepted; zero, negative or larger values leave the
                // payment untracked and never auto-cancelled. For example, 900 gives a deadline 15
                // minutes after the item is added.
                if (tempoEmSegundos > 0 && tempoEmSegundos <= 2592000) // 30 dias
                {
                    var timeout = new TimeoutQRBeltaroModel
                    {
                        CancelarEm = DateTime.Now.AddSeconds(tempoEmSegundos),
                        Item = pagamentoQRBeltaroItem
                    };

                    _pagamentosPendentes.Add(timeout);
                }
            }
        }

        public static void RemoveItem(string identificador)
        {
            lock (bloqueio)
            {
                var item = _pagamentosPendentes.Find(x => x.Item.Identificador == identificador);
                // If no entry matches, item is null and Remove simply returns false.
                _pagamentosPendentes.Remove(item);
            }
        }

        public static DateTime? ObterDataDeCancelamento(string identificador)
        {
            lock (bloqueio)
            {
                var item = _pagamentosPendentes.Find(x => x.Item.Identificador == identificador);

                // Null when the payment is not tracked.
                return item?.CancelarEm;
            }
        }

        private void PopulaItensPendentes()
        {
            var itemsPendentes = _modulo.BuscaItensPendentes();

            foreach (var item in itemsPendentes)
            {
                // Duplicates and items whose timeout is out of range are skipped by
                // AdicionaItemPendente.
                AdicionaItemPendente(item);
            }
        }
    }
}
