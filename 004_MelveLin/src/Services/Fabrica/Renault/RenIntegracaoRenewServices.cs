/*
 * Runs a hosted background loop. Each pass reads one project record's situation to pick a wait in
 * minutes, uses it to decide whether to call the Renew module, and then sleeps for that long. The
 * module first transmits vehicles and then clears unavailable ones. The lookup happens on every
 * pass, so a changed situation takes effect on the next cycle.
 */
using MelveLin.Application.Fabrica.Renault;
using MelveLin.DTO.Models.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Utils.Geral;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace MelveLin.Services.Fabrica.Renault
{
	public class RenIntegracaoRenewServices : BackgroundService
	{
		private readonly ILogger<RenIntegracaoRenewServices> _logger;
		private readonly GerMonitoramentoServicoModulo _monitoramentoModulo;
		private readonly RenIntegracaoRenewApplicationModulo _RenewModulo;
		private readonly GerProjetosModulo _gerProjetoModulo;

		public RenIntegracaoRenewServices(ILogger<RenIntegracaoRenewServices> logger)
		{
			_logger = logger;
			_monitoramentoModulo = new GerMonitoramentoServicoModulo();
			_RenewModulo = new RenIntegracaoRenewApplicationModulo();
			_gerProjetoModulo = new GerProjetosModulo();
		}

		protected override async Task ExecuteAsync(CancellationToken stoppingToken)
		{
			// Yielding first lets host startup continue, instead of running the first synchronous
			// pass inside the startup call.
			await Task.Yield();

			_logger.LogDebug("Inicializando serviço de integração Renew.");
			stoppingToken.Register(() => _logger.LogDebug("Finalizando serviço de integração Renew."));

			// Cancellation is only checked here, between passes; a pass that has started runs
			// through its delay.
			while (!stoppingToken.IsCancellationRequested)
			{
				_logger.LogDebug("Efetuando serviço de integração Renew.");

				await DoIntegracaoRenew();
			}
		}

		private int GetIntervalo()
		{
			int intervalo = 120;
			try
			{
				GerProjetosModel gerProjetoModel = _gerProjetoModulo.RetornaGerProjeto("P692");
				switch (gerProjetoModel.Situacao)
				{
					// A blank situation returns -1: the integration is skipped and the pass waits
					// 30 minutes. 'H' gives a 1-minute cadence. Any other value, or a lookup that
					// throws (including a null record), gives 120 minutes.
					case '\0':
						return -1;
					case 'H':
						return 1;
					default:
						return intervalo;
				}
			}
			catch (Exception ex)
			{
				_logger.LogDebug(ex, "Erro ao buscar situação do projeto.");
				return intervalo;
			}
		}

		private async Task DoIntegracaoRenew()
		{
			int intervalo = GetIntervalo();
			if (intervalo > 0)
			{
				try
				{
					_RenewModulo.TransmitirVeiculosRenew(false);
					// This runs only when the transmission above returned normally, because both
					// calls share one try block.
					_RenewModulo.LimparVeiculosIndisponiveis(true);
				}
				catch (Exception ex)
				{
					_logger.LogDebug(ex, "Erro ao integrar com o Renew: {Renault}", ex.Message);
					_monitoramentoModulo.GravaLog("RenIntegracaoRenewServices", "E", ex.Message);
				}
			}

			await Task.Delay(TimeSpan.FromMinutes(intervalo > 0 ? intervalo : 30));
		}
	}
}
