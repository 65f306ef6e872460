/*
 * Background service that, once a day, deletes old rows from the eCommerce integration control
 * table and from the feedback table, then writes one combined monitoring entry. ExecuteAsync calls
 * LimpaTabelaControle and then LimpaTabelalinxIOFeedback. Each catches its own exceptions and
 * reports through a LimpezaStatus, so a failed first cleanup does not stop the second. The
 * combined entry is "S" only when both succeeded.
 */
using MelveLin.Data.Modulos.Ecommerce;
using MelveLin.Geral.Modulos;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace MelveLin.Services
{
	public class IntegracaoEcommerceControleService : BackgroundService
	{
		private readonly ILogger<IntegracaoEcommerceControleService> _logger;

		private const string INTEGRACAOECOMMERCE = "IntegracaoECommerce-LimpezaControle";
        private const int DIAS_DE_RETENCAO = 30;
		/// <summary>
		/// Sent as a second, older cutoff alongside the 30-day one; how rows are picked with it is
		/// decided by ExcluiRegistrosPorDataPecIntegracoesControle.
		/// </summary>
		private const int DIAS_EXCECAO_FULFILLMENTSTATUS_INBOUND = 365;

		private readonly GerMonitoramentoServicoModulo MonitoramentoModulo = new GerMonitoramentoServicoModulo();
		private readonly PecIntegracoesControleModulo pecIntegracoesControle = new PecIntegracoesControleModulo();
		private readonly PecLinxioFeedbackModulo pecLinxioFeedbackModulo = new PecLinxioFeedbackModulo();

		public IntegracaoEcommerceControleService(ILogger<IntegracaoEcommerceControleService> demoservicelogger)
		{
            _logger = demoservicelogger;
        }

        protected override async Task ExecuteAsync(CancellationToken stoppingToken)
		{
			await Task.Yield();
			_logger.LogDebug("Inicializando serviço de limpeza da tabela de controle de integração com eCommerce.");

			stoppingToken.Register(() =>
				_logger.LogDebug("Finalizando serviço de limpeza da tabela de controle de integração com eCommerce."));

			while (!stoppingToken.IsCancellationRequested)
			{
				_logger.LogDebug("Efetuando processo de limpeza da tabela de controle de integração com eCommerce.");
				var limpezaControle = await LimpaTabelaControle();
				var msg = limpezaControle.LimpezaOK ? $"Limpeza Controle Ok! Registros removidos: {limpezaControle.RegistrosExcluidos}." : "Erro Limpeza Controle!";

				_logger.LogDebug("Efetuando processo de limpeza da tabela de feedback de integração com eCommerce.");
				var limpezaFeedback = await LimpaTabelalinxIOFeedback();
				// Joins both results into one message, e.g. "Limpeza Controle Ok! Registros
				// removidos: 12.Erro Limpeza FeedBack!"; error texts are appended with no leading
				// space.
				msg += limpezaFeedback.LimpezaOK ? $" Limpeza FeedBack Ok! Registros removidos: {limpezaFeedback.RegistrosExcluidos}." : "Erro Limpeza FeedBack!";

				MonitoramentoModulo.GravaLog(INTEGRACAOECOMMERCE, limpezaControle.LimpezaOK && limpezaFeedback.LimpezaOK ? "S" : "E", msg);
				// Takes the stopping token, so a stop request cancels the 24-hour wait at once and
				// ends ExecuteAsync with an OperationCanceledException instead of sleeping out the
				// day.
				await Task.Delay(TimeSpan.FromHours(24), stoppingToken);
			}
		}

		private async Task<LimpezaStatus> LimpaTabelaControle()
        {
            LimpezaStatus retorno = new LimpezaStatus();
            try
			{
				// Cutoffs use local time and are computed on each run: a run on day D deletes back
				// from D minus 30 days and passes D minus 365 days as the exception cutoff.
				var dataLimite = DateTime.Now.AddDays(-DIAS_DE_RETENCAO);
				var dataLimiteFullFilExcecao = DateTime.Now.AddDays(-DIAS_EXCECAO_FULFILLMENTSTATUS_INBOUND);
				retorno.RegistrosExcluidos = await pecIntegracoesControle.ExcluiRegistrosPorDataPecIntegracoesControle(dataLimite, dataLimiteFullFilExcecao);
				retorno.LimpezaOK = true;
			}
            catch (Exception erro)
            {
				// A failure is recorded here with "E" and again in the combined entry, so it
				// appears twice in monitoring.
				_logger.LogDebug("Erro ao executar limpeza da tabela de controle: " + erro.Message);
				MonitoramentoModulo.GravaLog(INTEGRACAOECOMMERCE, "E", "Erro ao executar limpeza da tabela de controle: " + erro.Message);
			}

			return retorno;
		}

		private async Task<LimpezaStatus> LimpaTabelalinxIOFeedback()
		{
			LimpezaStatus retorno = new LimpezaStatus();
			try
			{
				var dataLimite = DateTime.Now.AddDays(-DIAS_DE_RETENCAO);
				retorno.RegistrosExcluidos = await pecLinxioFeedbackModulo.ExcluiRegistrosPorDataPecFeedback(dataLimite);
				retorno.LimpezaOK = true;
			}
			catch (Exception erro)
			{
				_logger.LogDebug("Erro ao executar limpeza da tabela de feedback: " + erro.Message);
				MonitoramentoModulo.GravaLog(INTEGRACAOECOMMERCE, "E", "Erro ao executar limpeza da tabela de feedback: " + erro.Message);
			}

			return retorno;
		}

		/// <summary>
		/// A caught exception leaves the object unchanged, so its defaults of false and zero are
		/// what a failed cleanup returns.
		/// </summary>
		private sealed class LimpezaStatus
        {
			public bool LimpezaOK { get; set; } = false;
			public int RegistrosExcluidos { get; set; } = 0;
		}
	}
}
