/*
 * Manages the "Cores" file definitions and starts their processing. Record reads and writes are
 * handed straight to ScaArquivosCoresModulo. A manual run follows a fixed order: it loads the
 * parameters, can check for runs already scheduled today, validates the configured directories,
 * writes a log entry, renames the file through ScaArquivoCoresDadosService and then hands it to
 * the entrada or saída processing service. The scheduled path first releases schedules that have
 * been locked too long, then dispatches by file name. It also lists "SCA_ERRO_" files from both
 * SFTP directories and filters already-selected rows out of two selection lists.
 */
using MelveLin.Fabrica.Ixrano.Modulos;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.DTO.Results.Fabrica.Scania;
using MelveLin.DTO.Results.Fabrica.Ixrano;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Scania.Modulos;
using MelveLin.Geral.Modulos;
using MelveLin.Modulos.Faturamento;
using MelveLin.Seguranca;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;

namespace MelveLin.Application.Fabrica.Scania.Services
{
    /// <summary>
    /// Each instance builds its own four collaborators in field initializers; nothing is injected,
    /// and the class keeps no other state between calls.
    /// </summary>
    public class ScaArquivosCoresService
    {
        private readonly ScaArquivosCoresModulo moduloArquivoCoresBD = new ScaArquivosCoresModulo();
        private readonly ScaSislogService moduloScaSislog = new ScaSislogService();
        /// <summary>
        /// The scheduling module is built with a null argument. Both schedule queries below pass
        /// the fixed value -44804 as their first argument.
        /// </summary>
        private readonly GerAgendamentoBaseModulo moduloAgendamento = new GerAgendamentoBaseModulo(null);
        private readonly ScaArquivoCoresDadosService moduloCoresDados = new ScaArquivoCoresDadosService();

        /// <summary>
        ///   Cadastra um novo arquivo
        /// </summary>
        /// <param name="arquivo">Entidade</param>
        /// <returns></returns>
        public string CadastrarArquivo(ScaCadastrarArquivoRequest arquivo)
        {
            // GetModel turns the request into the model the database module expects; the string it
            // returns is passed back unchanged.
            return moduloArquivoCoresBD.InserirNoBanco(arquivo.GetModel());
        }

        /// <summary>
        ///   Atualiza arquivo
        /// </summary>
        /// <param name="arquivo">Entidade</param>
        /// <returns></returns>
        public string AtualizarArquivo(ScaAtualizarArquivoRequest arquivo)
        {
            return moduloArquivoCoresBD.AtualizarNoBanco(arquivo.GetModel());
        }

        /// <summary>
        ///   Lista todos arquivos
        /// </summary>
        /// <returns></returns>
        public List<ScaArquivosCoresModel> ListarArquivos()
        {
            return moduloArquivoCoresBD.ListarArquivos();
        }

        /// <summary>
        /// Consulta Arquivo pelo código
        /// </summary>
        /// <param name="arquivo"></param>
        /// <returns></returns>
        public ScaArquivosCoresModel ConsultarArquivo(int arquivo)
        {
            return moduloArquivoCoresBD.ConsultarArquivo(arquivo);
        }

        /// <summary>
        ///  Cria diretório caso não exista
        /// </summary>
        /// <param name="diretorio"></param>
        /// <param name="dadosArquivo"></param>
        /// <param name="parametro"></param>
        public void CriaDiretorio(string diretorio, ScaArquivosCoresModel dadosArquivo, ScaParametroModel parametro)
        {
            // Any failure from Exists or CreateDirectory is turned into a BeltaroException that
            // names the directory, company, revenda and file. The caught exception itself is not
            // passed on, only a new StackTrace. Both models are read inside the catch, so they
            // must be non-null here.
            try
            {
                if (!Directory.Exists(diretorio))
                {
                    Directory.CreateDirectory(diretorio);
                }
            }
            catch (Exception)
            {
                throw new BeltaroException($"Falha ao criar diretório SFTP: {diretorio}, Empresa = {parametro.Empresa}, Revenda = {parametro.Revenda}, arquivo = {dadosArquivo.Arquivo}-{dadosArquivo.NomeArquivo}", new StackTrace(true));
            }
        }

        /// <summary>
        /// Valida Parametros
        /// </summary>
        /// <param name="dadosArquivo"></param>
        /// <param name="parametro"></param>
        /// <exception cref="BeltaroException"></exception>
        public void ValidaParametros(ScaArquivosCoresModel dadosArquivo, ScaParametroModel parametro)
        {
            // Checks run in a fixed order, and the first missing item throws with status 412.
            // parametro is checked first because every later check reads it.
            if (parametro == null)
            {
                throw new BeltaroException("Parâmetros Cores não cadastrados", "", null, 412);
            }
            if (dadosArquivo == null)
            {
                throw new BeltaroException("Arquivo Cores não cadastrado", "", null, 412);
            }
            if (string.IsNullOrEmpty(parametro.NumeroDn))
            {
                throw new BeltaroException($"Número DN não cadastrado para Empresa {parametro.Empresa} e Revenda {parametro.Revenda}.", "", null, 412);
            }
            // Only 'E' selects the entrada checks. Any other indicator, 'S' included, is validated
            // as saída.
            if (dadosArquivo.IndicadorEntradaSaida == 'E')
            {
                if (string.IsNullOrEmpty(parametro.DiretorioCoresEntrada))
                {
                    throw new BeltaroException("Parâmetro Cores Diretório de Entrada não cadastrado", "", null, 412);
                }
                if (string.IsNullOrEmpty(parametro.DiretorioEntradaSftpLidos))
                {
                    throw new BeltaroException("Parâmetro Cores Diretório de Entrada Lidos não cadastrado", "", null, 412);
                }
                if (string.IsNullOrEmpty(parametro.DiretorioEntradaSftp))
                {
                    throw new BeltaroException("Parâmetro Cores Diretório de Entrada SFTP não cadastrado", "", null, 412);
                }
                // Of the entrada directories, only the "lidos" one is created when absent; the
                // other two are only checked for a non-empty setting.
                CriaDiretorio(parametro.DiretorioEntradaSftpLidos, dadosArquivo, parametro);
            }
            else
            {
                if (string.IsNullOrEmpty(parametro.DiretorioCoresSaida))
                {
                    throw new BeltaroException("Parâmetro Cores Diretório de Saída não cadastrado", "", null, 412);
                }
                if (string.IsNullOrEmpty(parametro.DiretorioSaidaSftp))
                {
                    throw new BeltaroException("Parâmetro Cores Diretório de Saída SFTP não cadastrado", "", null, 412);
                }
                if (string.IsNullOrEmpty(parametro.DiretorioSaidaSftpEnviados))
                {
                    throw new BeltaroException("Parâmetro Cores Diretório de Saída SFTP não cadastrado", "", null, 412);
                }
                // On the saída side, only the "enviados" directory is created when absent; the
                // others are only checked for a non-empty setting.
                CriaDiretorio(parametro.DiretorioSaidaSftpEnviados, dadosArquivo, parametro);
            }
        }

        /// <summary>
        /// Valida se há algum processo que esteja marcado para hoje, e não se não estiver em execução
        /// </summary>
        /// <param name="dadosArquivo">Arquivo</param>
        /// <returns></returns>
        private ScaErroResult ValidaProcessamentoHoje(ScaArquivosCoresModel dadosArquivo)
        {
            // The prefix is always built, but it only reaches the caller when at least one time is
            // appended below.
            StringBuilder executandoHoje = new StringBuilder($"Há Agendamento(s) do arquivo '{dadosArquivo.NomeArquivo}' marcado(s) para: ");
            bool marcadoParaHoje = false;
            // Schedules are filtered by the name "ExecutaCores" followed by the file name, so only
            // runs of this file are considered.
            var ListaAgendamento = moduloAgendamento.ObterAgendamentos(-44804, null, $"ExecutaCores{dadosArquivo.NomeArquivo}");

            // Entries without a BrirazoGeracao are dropped before sorting because the comparer
            // reads .Value. This also makes the listed times come out in ascending order.
            ListaAgendamento.RemoveAll(x => x.BrirazoGeracao.HasValue == false);
            ListaAgendamento.Sort((x, y) => DateTime.Compare(x.BrirazoGeracao.Value, y.BrirazoGeracao.Value));
            // index only marks that the first time has been written. It stays at 1 afterwards, so
            // every later time gets a leading comma.
            int index = 0;
            foreach (var agendamento in ListaAgendamento)
            {
                // A time is listed when its situation is 'L', its date is today and it is still
                // ahead. Example: at 10:00, with 'L' entries at 09:00, 11:00 and 15:00 today, the
                // message ends in "11:00…, 15:00…. " and 428 is returned.
                if (agendamento.Situacao == 'L' && agendamento.BrirazoGeracao.HasValue && agendamento.BrirazoGeracao.Value.Date == DateTime.Today && agendamento.BrirazoGeracao.Value > DateTime.Now)
                {
                    if (index == 0)
                    {
                        executandoHoje.Append(agendamento.BrirazoGeracao.ToString());
                        index++;
                    }
                    else
                    {
                        executandoHoje.Append(", " + agendamento.BrirazoGeracao.ToString());
                    }
                    marcadoParaHoje = true;
                }
            }
            // The closing ". " is only added when at least one time was written.
            if (index > 0)
            {
                executandoHoje.Append(". ");
            }
            // 428 tells the caller a run is still pending today; otherwise the result is 200 "OK".
            if (marcadoParaHoje)
            {
                return new ScaErroResult()
                {
                    StatusCode = "428",
                    Mensagem = executandoHoje.ToString()
                };
            }
            return new ScaErroResult()
            {
                StatusCode = "200",
                Mensagem = "OK"
            };

        }

        /// <summary>
        /// Desbloqueia os agendamentos travados a mais de 10 minutos
        /// </summary>
        /// <param name="dadosArquivoCores"></param>
        /// <param name="parametro"></param>
        private void LiberaAgendamentoTravado(ScaDadosArquivoCoresModel dadosArquivoCores, ScaParametroModel parametro)
        {
            // The name filter is null here, so locked schedules of every Cores file are released,
            // not just the one being processed.
            var agendamento = moduloAgendamento.ObterAgendamentos(-44804, null, null);

            foreach (var item in agendamento)
            {
                // Only schedules in situation 'U' are candidates for release.
                if (item.Situacao == 'U')
                {
                    // The schedule whose Contador matches the current run is skipped, so a run
                    // does not release itself. When the current Contador is null, every 'U'
                    // schedule is considered.
                    if ((dadosArquivoCores.Contador != null && dadosArquivoCores.Contador != item.Contador) || dadosArquivoCores.Contador == null)
                    {
                        // UltimaGeracao is nullable. When it is null, both comparisons are false
                        // and the schedule is left alone.
                        if (item.UltimaGeracao < DateTime.Now)
                        {
                            // More than 10 minutes must have passed. Example: at 10:00, a last run
                            // at 09:45 (15 minutes ago) is released, while one at 09:52 (8 minutes
                            // ago) is kept.
                            if ((DateTime.Now - item.UltimaGeracao)?.TotalMinutes > 10)
                            {
                                // The schedule is marked as finished before the log is written, so
                                // the release happens even if the file lookup or logging below
                                // fails.
                                moduloAgendamento.MarcaAgendaFinalDaExecucao(item);
                                // The log entry describes the schedule just released, in a model of
                                // its own, so the caller's model still names the current run.
                                ScaAgendaModel agenda = new(item);
                                ScaDadosArquivoCoresModel dadosAgendaLiberada = new()
                                {
                                    Empresa = dadosArquivoCores.Empresa,
                                    Revenda = dadosArquivoCores.Revenda,
                                    Contador = item.Contador,
                                    Menu = item.Menu,
                                    DadosArquivo = ConsultarArquivo(agenda.ParametrosFiltro.Arquivo)
                                };
                                // Log type 5 records the release, with the released schedule's
                                // Contador in the text.
                                moduloScaSislog.GravaLogCores(dadosAgendaLiberada, parametro, 5, $"Agendamento desbloqueado - Contador: {item.Contador}");
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Stuck schedules are released before any work starts, so every call begins with that
        /// cleanup, even when the file turns out to be invalid.
        /// </summary>
        public void ProcessaArquivoCores(ScaDadosArquivoCoresModel dadosArquivoCores, ScaParametroModel parametro)
        {
            LiberaAgendamentoTravado(dadosArquivoCores, parametro);

            // SegurancaArquivos wraps the file model with the property name "NomeArquivo". An
            // IsValid of null counts as false, and then nothing is processed.
            var arq = new SegurancaArquivos<ScaArquivosCoresModel>(dadosArquivoCores.DadosArquivo, "NomeArquivo");
            if (arq.IsValid ?? false)
            {
                // The name is compared in upper case. "ENTRADA" does nothing in this method,
                // "TESTE" goes to the test sender, and every other name goes to saída processing.
                switch (arq.NomeArquivo.ToUpper())
                {
                    case "ENTRADA":
                        break;

                    case "TESTE":
                        ScaProcessaCoresTesteService arquivoTeste = new ScaProcessaCoresTesteService();
                        arquivoTeste.EnviaArquivo(dadosArquivoCores, parametro);
                        break;

                    default:
                        ScaProcessaCoresSaidaService processaArquivoSaida = new ScaProcessaCoresSaidaService();
                        processaArquivoSaida.ProcessaArquivos(dadosArquivoCores, parametro);
                        break;
                }
            }
        }

        /// <summary>
        /// Processa Arquivo Manual
        /// </summary>
        /// <param name="processaArquivo"></param>
        public ScaErroResult ProcessaArquivo(ScaProcessaArquivoRequest processaArquivo)
        {
            // tipo is the log type. It starts at 2 so the error log in the catch has a value even
            // if the failure happens before the direction is known.
            int tipo = 2;
            ScaParametroService moduloCoresParametro = new ScaParametroService();
            // Parameters are loaded outside the try, so a failure here reaches the caller as an
            // exception and not as a 500 result.
            var parametro = moduloCoresParametro.ObterRegistroScaParametro(new ScaParametroBaseModel() { Empresa = processaArquivo.Empresa, Revenda = processaArquivo.Revenda });
            try
            {
                var dadosArquivo = moduloArquivoCoresBD.ConsultarArquivo(processaArquivo.Arquivo);
                // The check for today's schedules runs only when the request asks for it, and a
                // non-200 result is returned as is, without logging.
                if (processaArquivo.ValidaProcessamentoHoje)
                {
                    var ProcessaHoje = ValidaProcessamentoHoje(dadosArquivo);
                    if (ProcessaHoje != null)
                    {
                        if (ProcessaHoje.StatusCode != "200")
                        {
                            return ProcessaHoje;
                        }
                    }
                }
                // tipo is set before validation so that a validation failure is logged under the
                // right type: 3 for entrada, 2 otherwise.
                tipo = (dadosArquivo.IndicadorEntradaSaida == 'E') ? 3 : 2;
                // Missing configuration throws here and ends in the catch below, which returns
                // 500.
                ValidaParametros(dadosArquivo, parametro);
                // The log entry carries only the file code and direction, not the full file model.
                moduloScaSislog.GravaLogCores(new ScaDadosArquivoCoresModel()
                {
                    Empresa = processaArquivo.Empresa,
                    Revenda = processaArquivo.Revenda,
                    DadosArquivo = new ScaArquivosCoresModel()
                    {
                        Arquivo = processaArquivo.Arquivo,
                        IndicadorEntradaSaida = dadosArquivo.IndicadorEntradaSaida
                    }
                }, parametro, tipo, $"Processamento manual: {processaArquivo.ArquivoNome}");

                ScaDadosArquivoCoresModel dados = new ScaDadosArquivoCoresModel()
                {
                    Empresa = processaArquivo.Empresa,
                    Revenda = processaArquivo.Revenda,
                    DadosArquivo = dadosArquivo
                };

                // The file is looked for in the SFTP directory that matches the direction.
                var diretorio = (dadosArquivo.IndicadorEntradaSaida == 'E') ? parametro.DiretorioEntradaSftp : parametro.DiretorioSaidaSftp;
                var arquivo = new ScaArquivoModel()
                {
                    ArquivoNome = processaArquivo.ArquivoNome,
                    ArquivoDiretorio = diretorio
                };
                // The model returned by RenomeiaArquivoTiraPrefixoErro replaces the original, so
                // the name and directory used from here on are the ones it gives back.
                arquivo = moduloCoresDados.RenomeiaArquivoTiraPrefixoErro(arquivo);

                // The entrada service takes a list, so the single manual file is wrapped in one.
                // The saída service gets only dados and parametro, not this file model.
                if (dadosArquivo.IndicadorEntradaSaida == 'E')
                {
                    var ListaArquivo = new List<ScaArquivoModel>();
                    ListaArquivo.Add(arquivo);
                    ScaProcessaCoresEntradaService processaManual = new ScaProcessaCoresEntradaService();
                    return processaManual.ProcessaArquivos(ListaArquivo, dados, parametro);
                }
                else
                {
                    ScaProcessaCoresSaidaService processaManual = new ScaProcessaCoresSaidaService();
                    return processaManual.ProcessaArquivos(dados, parametro);
                }
            }
            catch (Exception ex)
            {
                // The error log records only the file code, together with the exception and the
                // tipo set so far.
                moduloScaSislog.GravaLogCoresErro(new ScaDadosArquivoCoresModel()
                {
                    Empresa = processaArquivo.Empresa,
                    Revenda = processaArquivo.Revenda,
                    DadosArquivo = new ScaArquivosCoresModel()
                    {
                        Arquivo = processaArquivo.Arquivo
                    }
                }, parametro, ex, tipo);
                // The message includes ex.ToString(), so the caller receives the full exception
                // text with its stack trace.
                return new ScaErroResult()
                {
                    StatusCode = "500",
                    Mensagem = $"Erro ao processar arquivo '{processaArquivo.ArquivoNome}' {ex.ToString()}"
                };
            }
        }

        /// <summary>
        /// Lista os Arquivos com Erro para ser Reprocessados
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <returns></returns>
        /// <exception cref="BeltaroException"></exception>
        public List<ScaArquivoErroResult> ListaArquivosErro(int empresa, int revenda)
        {
            // Unlike the manual run, nothing here checks parametro for null before its directories
            // are read.
            ScaParametroService moduloCoresParametro = new ScaParametroService();
            var parametro = moduloCoresParametro.ObterRegistroScaParametro(new ScaParametroBaseModel() { Empresa = empresa, Revenda = revenda });

            // Both SFTP directories must exist; a missing one throws 404 before any listing
            // starts.
            if (!Directory.Exists(parametro.DiretorioEntradaSftp))
            {
                throw new BeltaroException($"Diretório inexistente: {parametro.DiretorioEntradaSftp}. Revise os Parâmetros.", null, 404);
            }
            if (!Directory.Exists(parametro.DiretorioSaidaSftp))
            {
                throw new BeltaroException($"Diretório inexistente: {parametro.DiretorioSaidaSftp}. Revise os Parâmetros.", null, 404);
            }

            List<ScaArquivoErroResult> erro = new List<ScaArquivoErroResult>();
            // Any failure from the private overload is replaced by a 500 exception that names the
            // company and revenda.
            try
            {
                // Entrada files come first, then saída files, each tagged with its direction.
                erro.AddRange(ListaArquivosErro(parametro.DiretorioEntradaSftp, 'E'));
                erro.AddRange(ListaArquivosErro(parametro.DiretorioSaidaSftp, 'S'));
            }
            catch (Exception)
            {
                throw new BeltaroException($"Erro ao listar Arquivos com erro ", $"Empresa: {empresa}, Revenda: {revenda}", new StackTrace(true), 500);
            }
            return erro;
        }

        /// <summary>
        /// Only files whose name starts with "SCA_ERRO_" are listed. The match is case-sensitive,
        /// and other files are skipped without being read.
        /// </summary>
        private List<ScaArquivoErroResult> ListaArquivosErro(string diretorio, char indicadorEntradaSaida)
        {
            List<ScaArquivoErroResult> listadeErros = new List<ScaArquivoErroResult>();
            try
            {
                var arquivos = Directory.GetFiles(diretorio);

                foreach (var arquivo in arquivos)
                {
                    var nome = Path.GetFileName(arquivo);
                    if (nome.StartsWith("SCA_ERRO_"))
                    {
                        StreamReader sr = null;
                        try
                        {
                            // The reader is opened per file and closed in the finally block, even
                            // when reading the header throws.
                            sr = new StreamReader(arquivo);

                            // RetornaHeaderUNH reads the header from the open stream; only its
                            // NomeArquivoHeader goes into the result.
                            ScaHeaderCoresModel header = moduloCoresDados.RetornaHeaderUNH(sr);
                            listadeErros.Add(new ScaArquivoErroResult()
                            {
                                Arquivo = 1,
                                ArquivoNome = nome,
                                IndicadorEntradaSaida = indicadorEntradaSaida,
                                NomeHeader = header.NomeArquivoHeader
                            });
                        }
                        finally
                        {
                            if (sr != null)
                            {
                                sr.Close();
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // One unreadable file aborts the whole listing for this directory, and no partial
                // list is returned.
                throw new BeltaroException($"Erro ao listar Arquivos com erro({indicadorEntradaSaida}): {diretorio}", null, 500);
            }
            return listadeErros;
        }

        public object SelRegistroGerDepartamentoCores(MelveLin.Geral.Modulos.GerDepartamentoModuloSelRegistro pFiltro
            , int indiceCase = 0, string jaSelecionado = "")
        {
            // The query runs outside the try, so its failures are not wrapped in the exception
            // below.
            var resultado = GerDepartamentoModulo.SelRegistroGerDepartamentoModulo(pFiltro, indiceCase);

            try
            {
                //remove espaços
                jaSelecionado = jaSelecionado.Replace(" ", "");
                // After the spaces are removed, an empty list returns the query result unchanged.
                // Example: "1, 3" becomes "1,3", and rows whose first column reads "1" or "3" are
                // removed.
                if (jaSelecionado != "")
                {
                    //seleciona os registros marcado e remove do SelRegistro
                    var rows = new List<System.Data.DataRow>();
                    // Matching rows are gathered first and removed in a second loop, because
                    // removing rows from a DataRowCollection while enumerating it throws.
                    foreach (System.Data.DataRow row in resultado.FTClientDataSet.Rows)
                        foreach (var item in jaSelecionado.Split(','))
                            if (row.ItemArray[0].ToString() == item)
                            {
                                rows.Add(row);
                            }
                    foreach (var item in rows)
                        resultado.FTClientDataSet.Rows.Remove(item);
                }
            }
            catch (Exception)
            {
                throw new BeltaroException("Falha ao obter SelRegistro de Departamentos.", new StackTrace(true));
            }
            return resultado;
        }

        /// <summary>
        /// Uses the same already-selected filtering as the department list, but applied to
        /// transaction types.
        /// </summary>
        public object SelRegistroFatTipoTransacao(MelveLin.Modulos.Faturamento.FatTipoTransacao pFiltro, int indiceCase
            , string jaSelecionado = "")
        {
            var resultado = FatTipoTransacao.SelRegistroFatTipoTransacao(pFiltro, indiceCase);
            // execute is called before FTClientDataSet is read, which fills the rows that the
            // filter below walks through.
            resultado.execute();
            try
            {
                //remove espaços
                jaSelecionado = jaSelecionado.Replace(" ", "");
                if (jaSelecionado != "")
                {
                    //seleciona os registros marcado e remove do SelRegistro
                    var rows = new List<System.Data.DataRow>();
                    // Rows are compared by the text of their first column against each code in the
                    // comma-separated list, and collected before any removal.
                    foreach (System.Data.DataRow row in resultado.FTClientDataSet.Rows)
                        foreach (var item in jaSelecionado.Split(','))
                            if (row.ItemArray[0].ToString() == item)
                            {
                                rows.Add(row);
                            }
                    foreach (var item in rows)
                        resultado.FTClientDataSet.Rows.Remove(item);
                }
            }
            catch (Exception)
            {
                throw new BeltaroException("Falha ao obter SelRegistro de Departamentos.", new StackTrace(true));
            }
            return resultado;
        }
    }
}
