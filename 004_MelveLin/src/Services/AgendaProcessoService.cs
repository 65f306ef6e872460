/*
 * Polls stored schedules every five minutes and runs each one that is due by reflection.
 * EfetuaAgendaProcesso lists schedules with situation 'L', keeps those whose BrirazoGeracao has
 * passed, marks each as running and hands it to DisparaExecucao. DisparaExecucao finds the class
 * named in Formulario through ProcuraTipoNasBibliotecas, creates it and calls the method named in
 * Botao on a pool thread. It then writes the end-of-run mark whether the call succeeded or failed,
 * and each pass records "S" or "E" in the monitoring log.
 */
using System;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using MelveLin.DTO.Models.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Utils.Extensions;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;

namespace MelveLin.Services
{
    public class AgendaProcessoService : BackgroundService
    {
        private readonly ILogger<AgendaProcessoService> _logger;
        GerAgendamentoBaseModulo agendaProcessoModulo = new GerAgendamentoBaseModulo(null);
        GerMonitoramentoServicoModulo MonitoramentoModulo = new GerMonitoramentoServicoModulo();

        public AgendaProcessoService(ILogger<AgendaProcessoService> demoservicelogger)
        {
            _logger = demoservicelogger;
        }

        protected override async Task ExecuteAsync(CancellationToken stoppingToken)
        {

            // Yielding lets ExecuteAsync hand control back to the host before any work runs, so
            // host startup does not wait on the first pass.
            await Task.Yield();
            _logger.LogDebug("Inicializando serviço de Execução de Agenda de Processo.");
            stoppingToken.Register(() =>
            {
                _logger.LogDebug("Finalizando serviço de Execução de Agenda de Processo.");
            });
            while (!stoppingToken.IsCancellationRequested)
            {
                _logger.LogDebug("Efetuando processo de Agenda de Processo.");
                // Each pass ends with its own five-minute delay, which ignores the token, so a
                // stop request is seen only after that delay ends.
                await EfetuaAgendaProcesso();
            }
        }
        
        private async Task EfetuaAgendaProcesso()
        {
            try
            {
                await Task.Yield();

                var agendas = agendaProcessoModulo.ObterTodosAgendamentos(situacao: 'L');

                foreach (var agenda in agendas)
                {
                    if (agenda.BrirazoGeracao.HasValue)
                    {
                        // Schedules without a date are skipped, and dates are compared with local
                        // time: a schedule due at 10:00 is dispatched on the first pass after
                        // 10:00.
                        if (agenda.BrirazoGeracao.Value < DateTime.Now)
                        {
                            _logger.LogDebug($"Disparando execução da agenda {agenda.Menu}.{agenda.Contador}: {agenda.Formulario}.{agenda.Botao}");


                            // Only a schedule the module reports as marked is dispatched, and the
                            // returned task is not awaited, so runs can overlap while the loop
                            // continues.
                            if (agendaProcessoModulo.MarcaAgendaEmExecucao(agenda))
                            {
                                DisparaExecucao(agenda);
                            }
                        }
                    }
                }

                MonitoramentoModulo.GravaLog("AgendaProcessoService", "S", string.Empty);

            }
            catch (Exception e)
            {
                // The exact-type check joins the error messages only for BeltaroException itself,
                // not for a subclass; any other exception logs Message.
                string msg = e.GetType() == typeof(ExceptionManager.BeltaroException) ? ((ExceptionManager.BeltaroException)e).GetErrorMessage().ConcatToString() : e.Message;

                _logger.LogDebug("Erro ao executar agenda de processo: " + msg);

                MonitoramentoModulo.GravaLog("AgendaProcessoService", "E", msg);
            }


            await Task.Delay(TimeSpan.FromMinutes(5));
        }

        private async Task DisparaExecucao(GerAgendamentoModel agenda)
        {
            await Task.Run(() => {
                var type = ProcuraTipoNasBibliotecas(agenda.Formulario);
                if (type == null) throw new ExceptionManager.BeltaroException("O tipo de objeto " + agenda.Formulario + " não foi localizado dentro do projeto", "", null, 412, "");
                // CreateInstance needs a public parameterless constructor, and the public method
                // found by name is called with Menu and Contador as its two arguments.
                var instancia = Activator.CreateInstance(type);
                MethodInfo metodo = type.GetMethod(agenda.Botao);
                metodo.Invoke(instancia, new object[] { agenda.Menu, agenda.Contador });
            })
            .ContinueWith(t1 =>
            {
                // ContinueWith runs on success and on fault alike, so the end-of-run mark is
                // written on every outcome.
                agendaProcessoModulo.MarcaAgendaFinalDaExecucao(agenda);
                if (t1.IsFaulted)
                {
                    // GetBaseException unwraps the AggregateException and the
                    // TargetInvocationException from Invoke down to the innermost exception in the
                    // chain.
                    var ex = t1.Exception.GetBaseException();
                    string msg = ex is ExceptionManager.BeltaroException be ? be.GetErrorMessage().ConcatToString() : ex.Message;
                    _logger.LogError(ex, $"Erro ao executar agenda {agenda.Menu}.{agenda.Contador}: " + msg);
                    MonitoramentoModulo.GravaLog("AgendaProcessoService", "E", msg);
                }
            });
        }

        private Type ProcuraTipoNasBibliotecas(string typeName)
        {
            // With a plain name, Type.GetType searches only the calling assembly and the core
            // library, so the other loaded assemblies are scanned next; the first match wins and
            // null means none had it.
            Type tp = Type.GetType(typeName);

            if (tp == null)
            {
                var appDomainAssemblies = AppDomain.CurrentDomain.GetAssemblies();
                foreach (var assembly in appDomainAssemblies)
                {
                    tp = assembly.GetType(typeName);
                    if (tp != null)
                        break;
                }
            }

            return tp;
        }

    }
}
