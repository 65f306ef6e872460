/*
 * Pushes the Reshop customer-package sync to every tenant every 360 minutes. Each round reads the
 * tenant list from GerCadastroReshopModulo and maps each TenantId to its Empresa and Revenda. It
 * then calls FatClienteModulo.SyncPackage and EndSyncPackage for each tenant in turn. The outcome
 * goes to the monitoring log under "SyncPackage" as "S", or as "N" with the exception message.
 */
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.DTO.Models.Geral;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MelveLin.ExceptionManager;
using MelveLin.Utils.Extensions;
using MelveLin.Geral.Modulo;

namespace MelveLin.Services
{
    public class ReshopSyncPackageService : BackgroundService
    {
        private readonly ILogger<ReshopSyncPackageService> _logger;
        /// <summary>
        /// A single FatClienteModulo instance serves every tenant and every round.
        /// </summary>
        private readonly FatClienteModulo _moduloFatCliente = new();

        private readonly GerMonitoramentoServicoModulo _moduloMonitoramento = new();

        public ReshopSyncPackageService(ILogger<ReshopSyncPackageService> demoservicelogger)
        {
            _logger = demoservicelogger;
        }

        protected override async Task ExecuteAsync(System.Threading.CancellationToken stoppingToken)
        {
            // Yielding lets the host finish starting before the first round runs.
            await Task.Yield();

            _logger.LogDebug("Inicializando serviço Reshop Sync Package.");

            stoppingToken.Register(() =>
            {
                _logger.LogDebug("Finalizando serviço de Reshop Sync Package.");
            });

            while (!stoppingToken.IsCancellationRequested)
            {
                _logger.LogDebug("Efetuando processo de sincronização do cadastro de clientes com o Reshop.");
                try
                {
                    await EfetuaSyncPackage();
                    _moduloMonitoramento.GravaLog("SyncPackage", "S", string.Empty);
                }
                catch (Exception err)
                {
                    // An exact type match is used, so subclasses of BeltaroException fall back to
                    // Message. The richer text goes only to the debug log, while monitoring gets
                    // err.Message.
                    var stringErro = err.GetType() == typeof(BeltaroException)
                        ? ((BeltaroException)err).GetErrorMessage().ConcatToString()
                        : err.Message;

                    _logger.LogDebug("Erro ao executar o processo de sincronização do cadastro de clientes Reshop: " + stringErro);
                    // A failure is recorded with status "N" and the plain exception message.
                    _moduloMonitoramento.GravaLog("SyncPackage", "N", err.Message);
                }
                finally
                {
                    // Because the wait sits in finally, the 6-hour pause follows every round,
                    // whatever its outcome.
                    await Task.Delay(TimeSpan.FromMinutes(360));
                }
            }
        }

        private async Task EfetuaSyncPackage()
        {
            #region Efetua SyncPackage para cada tenant do MelveLin

            List<GerCadastroReshopModel> clientesReshop;
            // If ObterListaTenants throws, the exception is swallowed and the list becomes null.
            // The round then syncs nothing, and the caller still records "S".
            try
            {
                clientesReshop = new GerCadastroReshopModulo().ObterListaTenants();
            }
            catch
            {
                clientesReshop = null;
            }

            if (clientesReshop is not null)
            {
                // The dictionary is keyed by TenantId; for example, TenantId 7 with Empresa 1 and
                // Revenda 2 becomes 7 → (1, 2). A repeated TenantId makes Add throw, and a null
                // TenantId makes .Value throw, either of which ends the round before any sync.
                var idsTenant = new Dictionary<int, Tuple<int, int>>();
                for (int i = 0; i < clientesReshop.Count; i++)
                {
                    idsTenant.Add(clientesReshop[i].TenantId.Value, new Tuple<int, int>(clientesReshop[i].Empresa, clientesReshop[i].Revenda));
                }

                // Tenants are processed one at a time, and EndSyncPackage runs only after
                // SyncPackage completes. An exception from either call skips the remaining tenants
                // for this round.
                foreach (var tenant in idsTenant)
                {
                    await _moduloFatCliente.SyncPackage(tenant.Value.Item1, tenant.Value.Item2);

                    _moduloFatCliente.EndSyncPackage(tenant.Value.Item1, tenant.Value.Item2);
                }
            }

            #endregion
        }
    }
}
