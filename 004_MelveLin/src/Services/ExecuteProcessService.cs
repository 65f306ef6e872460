/*
 * Background service that, every five minutes, takes the pending entries of the process queue and
 * runs each one by reflection. NomeFuncao names a class and a public method. DisparaExecucao
 * resolves the class through ProcuraTipoNasBibliotecas, creates an instance, turns the
 * ParametroRelatorio JSON into the method's first argument and invokes the method on a pool
 * thread. Each entry is marked as executing before dispatch, and a continuation later writes back
 * either success with the return value or error with the exception.
 */
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Utils.Extensions;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using System;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace MelveLin.Services
{
    public class ExecuteProcessService : BackgroundService
    {
        private readonly ILogger<ExecuteProcessService> _logger;
        private readonly GerFilaProcessoModulo gerFilaProcessoModulo = new GerFilaProcessoModulo();
        private readonly GerMonitoramentoServicoModulo MonitoramentoModulo = new GerMonitoramentoServicoModulo();

        public ExecuteProcessService(ILogger<ExecuteProcessService> demoservicelogger)
        {
            _logger = demoservicelogger;
        }

        protected override async Task ExecuteAsync(CancellationToken stoppingToken)
        {
            await Task.Yield();

            _logger.LogDebug("Inicializando serviço de ExecuteProcess.");

            stoppingToken.Register(() =>
               _logger.LogDebug("Finalizando serviço de ExecuteProcess.")
            );

            while (!stoppingToken.IsCancellationRequested)
            {
                _logger.LogDebug("Efetuando processo de ExecuteProcess.");
                await ExecuteListaProcessos();
            }
        }

        /// <summary>
        /// An exception while reading the queue or marking an entry stops the remaining entries of
        /// this round; entries already dispatched keep running.
        /// </summary>
        private async Task ExecuteListaProcessos()
        {
            try
            {
                await Task.Yield();

                foreach (var processo in gerFilaProcessoModulo.ObterListaProcessosPendente())
                {
                    _logger.LogDebug("Disparando execução da agenda {NomeFuncao}", processo.NomeFuncao);
                    gerFilaProcessoModulo.AlteraProcessoExecutando(processo.Id);
                    GerFilaProcessoModulo.GerarLogExecuteProcess($"Inicializando processo Id:{processo.Id}!", 1);
                    // Not awaited, so the loop marks and starts every pending process in turn
                    // without waiting for any to finish. The "S" monitoring entry that follows
                    // means the queue was read and dispatched, not that the processes succeeded.
                    DisparaExecucao(processo);
                }

                MonitoramentoModulo.GravaLog("ExecuteProcess", "S", string.Empty);
            }
            catch (Exception erro)
            {
                // BeltaroException is matched by exact type, so subclasses fall back to the plain
                // Message.
                var err = erro.GetType() == typeof(BeltaroException)
                    ? ((BeltaroException)erro).GetErrorMessage().ConcatToString()
                    : erro.Message;

                    _logger.LogDebug(erro, "Erro ao executar agenda de processo: {ErrMessage}", err);

                    MonitoramentoModulo.GravaLog("ExecuteProcess", "E", err);
            }

            await Task.Delay(TimeSpan.FromMinutes(5));
        }

        private async Task DisparaExecucao(DTO.Models.Geral.GerFilaProcessoCompletoModel processo)
        {
            await Task.Run(() =>
            {
                // Splits at the last dot: "A.B.Relatorio.Gerar" gives class "A.B.Relatorio" and
                // method "Gerar". A name with no dot makes LastIndexOf return -1 and Substring
                // throw, which faults the task like any other error here.
                var indexUltimoPonto = processo.NomeFuncao.LastIndexOf('.');
                var nomeClasseAux = processo.NomeFuncao.Substring(0, indexUltimoPonto);
                var metodoAux = processo.NomeFuncao.Substring(indexUltimoPonto + 1);

                Type typeClasseAux = ProcuraTipoNasBibliotecas(nomeClasseAux);

                if (typeClasseAux is null)
                {
                    throw new BeltaroException("O tipo de objeto " + nomeClasseAux + " não foi localizado dentro do projeto", "", null, 412);
                }

                // Needs a public parameterless constructor, and GetMethod looks up public methods
                // by name alone.
                object classeInstanciadaAux = Activator.CreateInstance(typeClasseAux);
                var function = typeClasseAux.GetMethod(metodoAux);
                var parameters = function.GetParameters();

                // Methods with no parameters ignore ParametroRelatorio. Otherwise the JSON is
                // deserialized to the first parameter's type, and methods with two or more
                // parameters also receive the queue entry itself as the second argument.
                if (parameters.Length == 0)
                    return function.Invoke(classeInstanciadaAux, new object[] { });

                object parametro = JsonConvert.DeserializeObject(processo.ParametroRelatorio, parameters[0].ParameterType);

                if (parameters.Length == 1)
                    return function.Invoke(classeInstanciadaAux, new object[] { parametro });

                return function.Invoke(classeInstanciadaAux, new object[] { parametro, processo });
            }).ContinueWith(t1 =>
            {
                if (t1.Status == TaskStatus.RanToCompletion)
                {
                    gerFilaProcessoModulo.AlteraProcessoSucesso(processo.Id, t1.Result);
                }
                else
                {
                    gerFilaProcessoModulo.AlteraProcessoErro(processo.Id, t1.Exception);
                }
            });
        }

        /// <summary>
        /// Type.GetType with a plain name searches only the calling assembly and the core library.
        /// The fallback therefore scans every assembly already loaded in the AppDomain and returns
        /// the first match, or null when none has the name.
        /// </summary>
        private static Type ProcuraTipoNasBibliotecas(string typeName)
        {
            var type = Type.GetType(typeName);
            if (type == null)
            {
                foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
                {
                    type = a.GetType(typeName);
                    if (type != null)
                    {
                        break;
                    }
                }
            }

            return type;
        }
    }
}
