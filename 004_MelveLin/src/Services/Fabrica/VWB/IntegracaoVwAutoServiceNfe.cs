/*
 * Runs a hosted background loop that reads the AutoService parameter rows once a minute. For each
 * row with AutoService enabled and the invoice (Nfe) API flag set to "S", it calls TransmitirNfe
 * when the row's interval has elapsed since UltEnvioNfe. UltEnvioNfe is re-read from the list on
 * each pass and never written here. Each attempt is logged to the monitoring module as a success
 * or an error.
 */
using MelveLin.DTO.Models.Fabrica.VW;
using MelveLin.DTO.Models.Geral.Fabrica;
using MelveLin.Fabrica.VW.Modulo;
using MelveLin.Geral.Modulos;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace MelveLin.Services.Fabrica.VWB
{
	public class IntegracaoVwAutoServiceNfe : BackgroundService
	{
		private readonly ILogger<IntegracaoVwAutoServiceNfe> _logger;
		private readonly GerMonitoramentoServicoModulo _monitoramentoModulo;
		private readonly AutoserviceModulo _autoserviceModulo;

		public IntegracaoVwAutoServiceNfe(ILogger<IntegracaoVwAutoServiceNfe> logger)
		{
			_logger = logger;
			_monitoramentoModulo = new GerMonitoramentoServicoModulo();
			_autoserviceModulo = new AutoserviceModulo();
		}

		protected override async Task ExecuteAsync(CancellationToken stoppingToken)
		{
			// Yielding first lets host startup continue before the first pass runs.
			await Task.Yield();

			_logger.LogDebug("Inicializando serviço Autoservice VW.");
			stoppingToken.Register(() => _logger.LogDebug("Finalizando serviço Autoservice VW."));

			while (!stoppingToken.IsCancellationRequested)
			{
				_logger.LogDebug("Efetuando serviço Autoservice VW.");

				await DoAutoServiceVwNfe();
			}
		}

		private async Task DoAutoServiceVwNfe()
		{
			try
			{
				// An exception from one branch's transmission is logged and the remaining branches
				// are still processed in this pass.
				List<ParametrosAutoServiceModel> retorno = _autoserviceModulo.ObterListaParametros();

				if (retorno.Any())
				{
					foreach (ParametrosAutoServiceModel parametros in retorno)
					{
						// The comparison is ordinal and case-sensitive, so any value other than
						// "S", null included, skips the row.
						if (parametros.AutoServiceHabilitado != "S")
							continue;

						var dadosModel = new DadosFabricaModel { Empresa = parametros.Empresa, Revenda = parametros.Revenda };

						if (parametros.ApiAutoServiceNfe == "S")
						{
							DateTime dataComparar = DateTime.Now;
							// The interval falls back to 5 minutes when the row has none.
							int intervalo = parametros.IntervaloExecucaoService ?? 5;
							DateTime ultimaIntegracao = parametros.UltEnvioNfe ?? DateTime.Now;

							double diferencaMinutos = (dataComparar - ultimaIntegracao).TotalMinutes;

							// A null UltEnvioNfe means the row is sent right away. Otherwise, with
							// a 5-minute interval and a last send at 10:00, a pass at 10:03 skips
							// and a pass at 10:05 sends.
							if (diferencaMinutos < intervalo && parametros.UltEnvioNfe != null)
								continue;

							try
							{
								_autoserviceModulo.TransmitirNfe(dadosModel);
								_logger.LogDebug("Integração Autoservice VW - Transmissão Notas fiscais OS realizada");
								_monitoramentoModulo.GravaLog("Integração Autoservice VW - Transmissão de Notas Fiscais realizada", "S", string.Empty);
							}
							catch (Exception ex)
							{
								_logger.LogDebug("Erro ao integrar Autoservice VW: " + ex.Message);
								_monitoramentoModulo.GravaLog("IntegracaoVWAutoService", "E", ex.Message);
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				// This is reached when loading the list or other code outside the per-row try
				// fails. The rest of the pass is dropped, but the delay still follows.
				_logger.LogDebug("Erro ao integrar Autoservice VW: " + ex.Message);
				_monitoramentoModulo.GravaLog("IntegracaoVWAutoService", "E", ex.Message);
			}

			// The constant one-minute wait means each row is sent at most once per pass.
			await Task.Delay(TimeSpan.FromMinutes(1));
		}
	}
}
