/*
 * Every ten minutes, on weekdays between 06:00 and 18:00 local time, asks StoneOpenBankingModulo
 * to run the DDA status step for each account whose SituacaoDDA is not "AUTORIZADO" and whose
 * CadastrarContaDDA is "S". This targets the accounts that the import and barcode services skip.
 * Each account is tried on its own and failures are collected into a single exception, so each
 * pass writes one monitoring entry: "S" if no account failed, otherwise "E".
 */
using MelveLin.Financeiro.Modulos;
using MelveLin.DTO.Models.Financeiro;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using MelveLin.Application.Financeiro.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.DTO.Models.Geral;

namespace MelveLin.Services
{
    public class DDASituacaoService : BackgroundService
    {
        private readonly ILogger<DDASituacaoService> _logger;

        private StoneOpenBankingModulo stoneOpenBankingModulo = new StoneOpenBankingModulo();

        /// <summary>
        /// Shared by every pass; its entries use the key "DDASituacaoService".
        /// </summary>
        private GerMonitoramentoServicoModulo MonitoramentoModulo = new GerMonitoramentoServicoModulo();

        public DDASituacaoService(ILogger<DDASituacaoService> logger)
        {
            _logger = logger;
        }

        protected override async Task ExecuteAsync(CancellationToken stoppingToken)
        {
            // Yielding returns to the host so startup does not wait on this loop.
            await Task.Yield();

            _logger.LogDebug("Inicializando serviço de situação DDA.");

            stoppingToken.Register(() => { _logger.LogDebug("Finalizando serviço de situação DDA."); });

            // Cancellation is tested only between passes; the delay does not take the token.
            while (!stoppingToken.IsCancellationRequested)
            {
                _logger.LogDebug("Efetuando serviço de situação DDA.");

                await DoSevicoSituacaoDDA();
            }
        }

        private async Task DoSevicoSituacaoDDA()
        {
            try
            {
                // Becomes true as soon as any account throws; the check after the loop compares it
                // with true, so it is treated the same as a plain bool.
                bool? condition = false;
                string mensagemErro = "";
                string mensagemContas = "";

                // Reloaded on every pass; an empty list, or a pass outside the window, still ends
                // by recording "S".
                List<FinContaStoneModel> listaContasStone = new FinContaStoneModulo().BuscaListaContasStone();
                for (int i = 0; i < listaContasStone.Count; i++)
                {
                    try
                    {
                        // 1 to 5 in DayOfWeek is Monday to Friday, since Sunday is 0. The clock is
                        // read again for each account, so a pass running past 18:00 stops calling
                        // for the accounts that remain.
                        if ((int)DateTime.Today.DayOfWeek >= 1 && ((int)DateTime.Today.DayOfWeek <= 5))
                        {
                            // verifica se o horario esta dentro do range 6 as 18 horas
                            if (((DateTime.Now.TimeOfDay >= new TimeSpan(06, 00, 00))) && ((DateTime.Now.TimeOfDay <= new TimeSpan(18, 00, 00))))
                            {
                                // Verifica se a conta está cadastrada na stone e com a situacao DDA DIFERENTE de AUTORIZADA e se a opcao de cadastrar conta DDA automatico esta ativa.
                                if (listaContasStone[i].SituacaoDDA != "AUTORIZADO" && listaContasStone[i].CadastrarContaDDA == "S")
                                {
                                    // carrega lista da consulta pendente da stone
                                    stoneOpenBankingModulo.ExecucaoServicoDDASituacaoService(listaContasStone[i]);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Failing accounts accumulate in mensagemContas, but mensagemErro keeps
                        // only the last failure's message.
                        condition = true;
                        mensagemErro = ex.Message;
                        mensagemContas += " " + listaContasStone[i];
                    }
                }
                // Throwing after the loop lets every account be tried before the pass is reported
                // as failed.
                if (condition == true)
                    throw new Exception("Erro na verificação das contas:" + mensagemContas + mensagemErro);

                _logger.LogDebug("Serviço de situação do DDA realizado");
                MonitoramentoModulo.GravaLog("DDASituacaoService", "S", string.Empty);

            }
            catch (Exception ex)
            {
                _logger.LogDebug("Erro Serviço de Situação DDA:", ex.Message);
                MonitoramentoModulo.GravaLog("DDASituacaoService", "E", ex.Message);
            }
            // After both paths, so failures also wait ten minutes before the next pass.
            await Task.Delay(TimeSpan.FromMinutes(10));
        }
    }
}
