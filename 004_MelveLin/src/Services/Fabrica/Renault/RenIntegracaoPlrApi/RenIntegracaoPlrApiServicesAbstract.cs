/*
 * Runs a scheduled Renault PLR API load as a hosted background loop. A subclass supplies the
 * actual work along with its name, time of day, optional weekday and operation code. Each cycle
 * fetches the active company/branch pairs. For each pair it validates project P680 for the
 * branch's brand, then compares the last recorded run for the key from RetornaChaveProcesso
 * against the schedule. If both pass, it calls ExecutarProcessoEspecifico between start and end
 * monitor log entries. A successful run records "S" under that key, a failed one "E" with the
 * message, and after the cycle the loop sleeps until the next scheduled time.
 */
using MelveLin.Application.Fabrica.Renault;
using MelveLin.DTO.Models.Fabrica.Renault;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.SisLog;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.Geral;

namespace MelveLin.Services.Fabrica.Renault.RenIntegracaoPlrApi
{
    public abstract class RenIntegracaoPlrApiServicesAbstract : BackgroundService
    {
        private readonly ILogger<RenIntegracaoPlrApiServicesAbstract> _logger;
        private readonly GerMonitoramentoServicoModulo _monitoramentoModulo = new GerMonitoramentoServicoModulo();
        public readonly RenIntegracaoPlrApiApplicationModulo _renIntegracaoPlrApi = new RenIntegracaoPlrApiApplicationModulo();
        public readonly FuncoesGerais _funcoesGerais = new FuncoesGerais();
        /// <summary>
        /// Used by the subclasses to look up the supplier name sent in each request.
        /// </summary>
        public readonly FatFonteModulo modulo = new FatFonteModulo();
        private readonly GerProjetosModulo gerProjetosModulo = new GerProjetosModulo();
        /// <summary>
        /// Project code used both to validate the brand of each pair and to read the Situacao that
        /// switches the scheduling mode.
        /// </summary>
        private readonly string projeto = "P680";
        protected RenIntegracaoPlrApiServicesAbstract(ILogger<RenIntegracaoPlrApiServicesAbstract> logger)
        {
            _logger = logger;
        }
        protected override async Task ExecuteAsync(CancellationToken stoppingToken)
        {
            // ExecuteAsync runs synchronously until its first real await, so yielding here lets
            // host startup continue before the database calls below run.
            await Task.Yield();
            _logger.LogDebug("Inicializando serviço de integração Renalt PLR API.");
            while (!stoppingToken.IsCancellationRequested)
            {
                try
                {
                    // Errors from this lookup reach the catch below; per-pair errors are handled
                    // inside ExecutarProcesso, so the remaining pairs still run.
                    var empresasCargaAnalise = await _renIntegracaoPlrApi.RetornaEmpresasRevendasPlrApiAtivo();

                    if (empresasCargaAnalise != null)
                    {
                        foreach (var empresa in empresasCargaAnalise)
                        {
                            await ExecutarProcesso(empresa.Empresa, empresa.Revenda);
                        }
                    }
                }
                catch (Exception ex)
                {
                    _logger.LogError(ex, "Erro ao executar serviço de integração Renalt PLR API");
                }
                finally
                {
                    int intervalo;
                    try
                    {
                        // The wait is computed even after a failed cycle; if the computation
                        // itself throws, the interval falls back through zero to the 5-minute
                        // floor below.
                        intervalo = CalcularMinutosAteBrirazoExecucao(HorarioExecucao);
                    }
                    catch (Exception exIntervalo)
                    {
                        _logger.LogError(exIntervalo, "Erro ao calcular próxima execução serviço de integração Renalt PLR API. {Processo}", NomeProcesso);
                        intervalo = 0;
                    }
                    // Zero or negative values become 5 minutes; e.g. at 20:29:30 with a 20:30
                    // schedule the difference truncates to 0, so the loop sleeps 5 minutes and
                    // wakes just after the scheduled time.
                    intervalo = intervalo > 0 ? intervalo : 5;
                    _logger.LogDebug("Próxima execução serviço de integração Renalt PLR API. {Processo} será em {Intervalo} minutos", NomeProcesso, intervalo);
                    // Cancelling stoppingToken makes this delay throw, and since the exception is
                    // outside the try it ends ExecuteAsync.
                    await Task.Delay(TimeSpan.FromMinutes(intervalo), stoppingToken);
                }
            }
        }
        /// <summary>
        /// Handles one company/branch pair in a fixed order: project check, schedule check, start
        /// log, default parameters, specific load, success marker, end log; any exception jumps to
        /// the error branch.
        /// </summary>
        private async Task ExecutarProcesso(int empresa, int revenda)
        {
            try
            {
                var gerProjetoModel = new GerProjetosModel()
                {
                    Projeto = projeto,
                    Marca = new GerRevendaModulo(empresa, revenda).Marca,
                };
                var validaGerProjeto = gerProjetosModulo.ValidaGerProjeto(gerProjetoModel);
                // The pair is skipped with no monitor entry when P680 is not valid for the
                // branch's brand.
                if (!validaGerProjeto)
                {
                    return;
                }

                // The key includes the subclass identifier, so each service keeps its own last-run
                // date per pair.
                var dataUltimaExecucao = _monitoramentoModulo.GetDtaUltimaExecucao(RetornaChaveProcesso(IdentificacaoServico, empresa, revenda));
                if (!PodeExecutarProcesso(dataUltimaExecucao, HorarioExecucao, DiaExecucao))
                {
                    return;
                }

                _logger.LogDebug("Inicializando serviço de integração Renalt PLR API. {Processo} {Empresa}.{Revenda}", NomeProcesso, empresa, revenda);


                _renIntegracaoPlrApi.GravarMonitorLogs(new PlrApiMonitorLogModel()
                {
                    TipoLog = "R",
                    Operacao = (int)OperacoesRenaultPlrApi,
                    Empresa = empresa,
                    Revenda = revenda,
                    Descricao = "Início da execução do serviço agendado.",
                });

                // Default parameters for the pair are loaded once here and handed to the subclass,
                // which reads its supplier, part groups and date ranges from them.
                var parametrosDefault = _renIntegracaoPlrApi.CarregaDadosImportar(new PlrApiDadosImportarRequest()
                {
                    Empresa = empresa,
                    Revenda = revenda,
                });


                await ExecutarProcessoEspecifico(empresa, revenda, parametrosDefault);


                // The success marker is written only after the specific load completes without
                // throwing.
                _monitoramentoModulo.GravaLog(RetornaChaveProcesso(IdentificacaoServico, empresa, revenda), "S", "");

                _renIntegracaoPlrApi.GravarMonitorLogs(new PlrApiMonitorLogModel()
                {
                    TipoLog = "R",
                    Operacao = (int)OperacoesRenaultPlrApi,
                    Empresa = empresa,
                    Revenda = revenda,
                    Descricao = "Fim da execução do serviço agendado.",
                });

            }
            catch (Exception ex)
            {
                // The exception is handled here and not rethrown, so the caller moves on to the
                // next pair.
                _logger.LogDebug(ex, "Erro serviço de integração Renalt PLR API. {Processo} {Empresa}.{Revenda}", NomeProcesso, empresa, revenda);

                _monitoramentoModulo.GravaLog(RetornaChaveProcesso(IdentificacaoServico, empresa, revenda), "E", ex.Message);

                _renIntegracaoPlrApi.GravarMonitorLogs(new PlrApiMonitorLogModel()
                {
                    TipoLog = "E",
                    Operacao = (int)OperacoesRenaultPlrApi,
                    Empresa = empresa,
                    Revenda = revenda,
                    Descricao = "Erro na execução do serviço agendado",
                }, excecao: ex);
            }
        }

        /// <summary>
        /// Subclasses supply the load and the schedule: HorarioExecucao is the time of day, and
        /// DiaExecucao limits runs to one weekday or, when null, allows them every day.
        /// </summary>
        public abstract Task ExecutarProcessoEspecifico(int empresa, int revenda, PlrApiDadosImportarResponse parametrosDefault);
        public abstract string NomeProcesso { get; }
        public abstract string IdentificacaoServico { get; }
        public abstract TimeSpan HorarioExecucao { get; }
        public abstract EnumListaOperacoesRenaultPlrApi OperacoesRenaultPlrApi { get; }
        public abstract DayOfWeek? DiaExecucao { get; }
        /// <summary>
        /// Example for a daily 20:30 schedule: at 20:45 with the last run yesterday it returns
        /// true; with the last run earlier today, or at 19:00, it returns false. A weekly schedule
        /// also requires today to be DiaExecucao.
        /// </summary>
        private bool PodeExecutarProcesso( DateTime dataUltimaExecucao, TimeSpan horarioExecucao, DayOfWeek? diaExecucao = null)
        {
            // When P680's Situacao is 'H', the schedule and last-run date are ignored and every
            // cycle runs.
            GerProjetosModel projetoModel = gerProjetosModulo.RetornaGerProjeto(projeto);
            if (projetoModel != null && projetoModel.Situacao == 'H')
            {
                return true;
            }

            // The current time comes from DataHoraBD rather than the machine clock, so schedule
            // checks follow that source.
            var dataAtual = _funcoesGerais.DataHoraBD();
            if (diaExecucao.HasValue)
            {
                if (dataAtual.DayOfWeek == diaExecucao.Value && dataAtual.TimeOfDay >= horarioExecucao && dataUltimaExecucao.Date < dataAtual.Date)
                {
                    return true;
                }
            }
            else
            {
                if (dataUltimaExecucao.Date < dataAtual.Date && dataAtual.TimeOfDay >= horarioExecucao)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The weekday is not considered here, so a weekly service still wakes daily and
        /// PodeExecutarProcesso rejects the other days. Example: at 21:00 with a 20:30 schedule the
        /// next run is tomorrow 20:30, giving 1410 minutes; at 20:00 it gives 30.
        /// </summary>
        private int CalcularMinutosAteBrirazoExecucao(TimeSpan horarioExecucao)
        {
            GerProjetosModel projetoModel = gerProjetosModulo.RetornaGerProjeto(projeto);
            if (projetoModel != null && projetoModel.Situacao == 'H')
            {
                // With Situacao 'H' the wait is a fixed 180 minutes plus the operation's enum
                // value instead of a clock-based wait.
                return 180 + (int)OperacoesRenaultPlrApi;
            }

            var dataAtual = _funcoesGerais.DataHoraBD();
            var brirazoExecucao = dataAtual.TimeOfDay >= horarioExecucao? dataAtual.Date.AddDays(1).Add(horarioExecucao) : dataAtual.Date.Add(horarioExecucao);
            // Casting to int truncates partial minutes.
            return (int)(brirazoExecucao - dataAtual).TotalMinutes;
        }
        /// <summary>
        /// Example: identifier RenIntegracaoPlrApiServicesCargaAnalise with company 1 and branch 2
        /// gives "RenIntegracaoPlrApiServicesCargaAnalise-1.2".
        /// </summary>
        private string RetornaChaveProcesso(string identificadorProcesso, int empresa, int revenda)
        {
            return $"{identificadorProcesso}-{empresa}.{revenda}";
        }
    }
}
