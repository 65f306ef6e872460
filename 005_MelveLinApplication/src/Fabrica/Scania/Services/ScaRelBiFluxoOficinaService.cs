/*
 * Builds a workshop-flow BI report for one company and branch over a date range, writes it as an
 * Excel workbook to a configured files directory and, when FTP sending is requested, also writes a
 * semicolon-separated CSV, sends it by FTP and moves it to a configured send directory. A
 * scheduled job enters through ExeGeraRelBiFluxoOficina, which turns the stored schedule
 * configuration into a request and hands it to GeraRelBiFluxoOficina; callers can also call
 * GeraRelBiFluxoOficina directly with their own request. GeraRelBiFluxoOficina loads the rows into
 * the DadosAnexo field, and the CSV writers read that field, so the CSV can only be produced after
 * that load. The Excel path runs its own query through GerarPlanilhaAsync and does not read the
 * field. Header and row writers for each format list the same 78 columns by position, so a column
 * added or moved in one must be added or moved at the same place in its partner.
 */
using MelveLin.Fabrica.Ixrano.Modulos;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.DTO.Results.Fabrica.Scania;
using MelveLin.DTO.Results.Fabrica.Ixrano;
using MelveLin.DTO.Results.Geral;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Scania.Modulos;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Extensions;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.Excel;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using PlanilhaModel = MelveLin.Utils.Excel.PlanilhaModel;

namespace MelveLin.Application.Fabrica.Scania.Services
{
    /// <summary>
    /// Keeps one field of per-run state: DadosAnexo is replaced on every GeraRelBiFluxoOficina call
    /// and read later by LinhasCSV, so rows written to the CSV are always those of the most recent
    /// load on this instance.
    /// </summary>
    public class ScaRelBiFluxoOficinaService : BaseModulo
    {
        #region Variaveis
        /// <summary>
        /// Supplies the branch parameters (directories, FTP settings) and the stored FTP password
        /// used by GeraRelBiFluxoOficina.
        /// </summary>
        private readonly ScaParametroService scaParametroService;
        /// <summary>
        /// Reads the scheduled job entries whose serialized configuration drives
        /// ExeGeraRelBiFluxoOficina.
        /// </summary>
        private readonly GerAgendamentoBaseModulo agendamentoModulo;
        /// <summary>
        /// Not readonly because ExeGeraRelBiFluxoOficina replaces it at the start of each job run;
        /// GeraRelBiFluxoOficina uses whichever instance is current to send the CSV.
        /// </summary>
        private ScaArquivoService arquivoService;
        /// <summary>
        /// Report rows from the last query in GeraRelBiFluxoOficina; null until that method has run
        /// on this instance, and the only source LinhasCSV writes from.
        /// </summary>
        List<ScaRelBiFluxoOficinaResult> DadosAnexo;
        #endregion

        /// <summary>
        /// Creates the collaborating services once per instance; the file service created here is
        /// replaced on every job run.
        /// </summary>
        public ScaRelBiFluxoOficinaService()
        {
            scaParametroService = new ScaParametroService();
            agendamentoModulo = new GerAgendamentoBaseModulo();
            arquivoService = new ScaArquivoService();
        }

        #region Exetuar Job
        /// <summary>
        /// Job entry point: returns false without generating anything when the directory check for
        /// the scheduled company and branch fails, returns true when the report ran, and throws
        /// when generation fails. A result of true also covers the case where no rows were found,
        /// because GeraRelBiFluxoOficina then returns a message instead of throwing.
        /// </summary>
        public bool ExeGeraRelBiFluxoOficina(int menu, int contador)
        {
            // A fresh file service per run, so the later FTP send in GeraRelBiFluxoOficina uses
            // this instance rather than the one built in the constructor.
            arquivoService = new ScaArquivoService();
            // Only the first scheduling entry returned for this menu and counter is used; any
            // further entries are ignored by this method.
            var retorno = agendamentoModulo.ObterAgendamentos(menu, contador)[0];

            // The directory validation is the gate for the whole run; the configuration is not
            // even parsed when it fails.
            if (arquivoService.ValidaDiretorio(retorno.Empresa, retorno.Revenda))
            {
                // The stored configuration is UTF-8 JSON bytes holding at least the keys Empresa,
                // Revenda, DtaInicio and DtaFim. A null value becomes an empty string through the
                // coalescing below, and int.Parse or Convert.ToDateTime then throw FormatException
                // on it before any report work starts. Convert.ToDateTime accepts both a DateTime
                // already produced by the JSON reader and a date string.
                IDictionary configuracao = JsonConvert.DeserializeObject<IDictionary>(Encoding.UTF8.GetString(retorno.Configuracao));

                // Scheduled runs always ask for the FTP branch, so a job run produces both the
                // Excel file and the sent CSV whenever rows exist.
                var filtro = new ScaRelBiFluxoOficinaRequest()
                {
                    Empresa = int.Parse(Convert.ToString(configuracao["Empresa"] ?? "")),
                    Revenda = int.Parse(Convert.ToString(configuracao["Revenda"] ?? "")),
                    DtaInicio = Convert.ToDateTime(configuracao["DtaInicio"] ?? ""),
                    DtaFim = Convert.ToDateTime(configuracao["DtaFim"] ?? ""),
                    EnviarFtp = true,
                };

                // Any failure inside generation, including the 412 validation errors and the 500
                // file errors thrown by GeraRelBiFluxoOficina, is rewrapped here with code 412 and
                // the inner message appended, so the job caller sees a single error shape.
                try
                {
                    GeraRelBiFluxoOficina(filtro);
                }
                catch (Exception e)
                {
                    throw new BeltaroException("Ocorreu um erro ao executar a geração do relatório Fluxo Oficina: " + e.Message, null, 412);
                }

                // The text message returned by GeraRelBiFluxoOficina is discarded; the job only
                // reports success as a boolean.
                return true;

            }
            // Reached only when the directory check fails; no exception is raised for that case.
            return false;
        }
        #endregion

        #region GerarRelBI

        /// <summary>
        /// Validates the date range, loads branch parameters and the decrypted FTP password,
        /// queries the rows into DadosAnexo, writes the Excel file and, when EnviarFtp is set,
        /// writes, sends and moves the CSV. It returns a user-facing message naming the produced
        /// file and its location, or a "no records" message when the query is empty; validation
        /// errors are thrown as code 412 and every later failure as code 500.
        /// </summary>
        public string GeraRelBiFluxoOficina(ScaRelBiFluxoOficinaRequest filtro)
        {
            // Only the date parts are compared, so times of day never matter and a start and end
            // on the same day are accepted (zero-day range).
            if (filtro.DtaFim.Date < filtro.DtaInicio.Date)
            {
                throw new BeltaroException("A data final não pode ser menor que a data inicial.", null, 412);
            }
            // Set on every successful path before return: the empty-data message, the FTP message
            // or the local-file message.
            string Retorno;

            // The difference is taken on dates only, so it is a whole number of days.
            TimeSpan diferenca = filtro.DtaFim.Date - filtro.DtaInicio.Date;

            // The limit is inclusive of 365: an end exactly 365 days after the start passes, while
            // 366 days after fails, so a full leap year counted start-to-same-day-next-year is
            // rejected.
            if (diferenca.TotalDays > 365)
            {
                throw new BeltaroException("O período pesquisado não pode ultrapassar 365 dias (1 ano).", null, 412);
            }

            // Parameters are read for the request's company and branch and provide the files
            // directory, the send directory and the FTP settings used below.
            ScaParametroModel Parametro = scaParametroService.ObterRegistroScaParametro(new ScaParametroBaseModel()
            {
                Empresa = filtro.Empresa,
                Revenda = filtro.Revenda
            });

            // The password is fetched separately, decrypted and stored on the parameter object
            // before that object is passed to EnviarArquivoFTP, which therefore receives the plain
            // value.
            Parametro.BiFtpSenha = BeltaroUtilsComponentes.DeCript(scaParametroService.ObterSenhaFtpBi(filtro.Empresa, filtro.Revenda));

            // The stem is today's date as two-digit day, two-digit month and four-digit year
            // without separators, for example day 5 of month 3 gives 0503 followed by the year.
            // Two runs on the same day produce the same name, and the later run replaces the
            // earlier file at every step below.
            string nomeArquivoCSV = "COV_Fluxo_" + DateTime.Now.ToString("ddMMyyyy") + ".csv";

            // This catch also receives the FTP BeltaroException thrown in the inner block, so its
            // message reaches the caller prefixed twice, once by each wrapper.
            try
            {
                // Must run before GeraArquivoCSV, because LinhasCSV writes from this field rather
                // than querying on its own.
                DadosAnexo = new ScaRelBiFluxoOficinaModulo().ObterDadosRelBiFluxoOficina(filtro);

                // An empty result stops here with a message and no files written; a null result
                // would throw on Count and surface through the catch below as a 500 error.
                if (DadosAnexo.Count == 0)
                {
                    Retorno = "Nenhum registro encontrado com este Filtro";
                    return Retorno;
                }

                // Builds the workbook in memory; GerarPlanilhaAsync runs the same query again, so
                // the sheet reflects the data at that moment rather than the list just stored in
                // DadosAnexo.
                var retorno = GeraPlanilhaExcelAsync(filtro);

                // Paths are joined with a backslash, so the configured directories are expected
                // without a trailing separator and in Windows form.
                string arquivoCaminho = Parametro.BiFtpDiretorioArquivos + "\\" + retorno.nomeArquivo;
                string envioCaminho = Parametro.BiFtpDiretorioEnvio + "\\" + retorno.nomeArquivo;

                // The Excel file is written to the files directory in both branches; with FTP on
                // it stays there alongside the CSV path handling below.
                SalvarArquivo(retorno.arquivoExcel, arquivoCaminho);

                // Only the CSV is sent and moved; the Excel file written above is left in the
                // files directory.
                if (filtro.EnviarFtp)
                {
                    try
                    {
                        // Both path variables are pointed at the CSV from here on, so the success
                        // message below names the CSV location in the send directory.
                        arquivoCaminho = Parametro.BiFtpDiretorioArquivos + "\\" + nomeArquivoCSV;
                        envioCaminho = Parametro.BiFtpDiretorioEnvio + "\\" + nomeArquivoCSV;

                        // GeraArquivoCSV looks up the parameters again and writes into the same
                        // files directory, which is why the existence check below finds the file
                        // at arquivoCaminho.
                        GeraArquivoCSV(filtro, nomeArquivoCSV);

                        // The send receives only the file name plus the parameter object, with the
                        // decrypted password set above; the send happens before the local move, so
                        // a send failure leaves the CSV in the files directory.
                        arquivoService.EnviarArquivoFTP(nomeArquivoCSV, Parametro);

                        // After a send, the CSV is moved from the files directory into the send
                        // directory; File.Move throws if the destination already exists, so an
                        // earlier file with the same dated name is deleted first.
                        if (File.Exists(arquivoCaminho))
                        {
                            if (File.Exists(envioCaminho))
                            {
                                File.Delete(envioCaminho);
                            }
                            File.Move(arquivoCaminho, envioCaminho);
                        }
                        // The verbatim interpolated string keeps the line break and the leading
                        // spaces of the second line inside the returned message.
                        Retorno = @$"Arquivo {nomeArquivoCSV} enviado via FTP com sucesso. 
                                    Disponível em {envioCaminho}";
                    }
                    catch (Exception ex)
                    {
                        // Wraps any CSV write, FTP or move failure with code 500; the outer catch
                        // wraps it again.
                        throw new BeltaroException("Erro ao enviar o arquivo via FTP: " + ex.Message, null, 500);
                    }
                }
                else
                {
                    // Without FTP no CSV is produced, and the message points at the Excel file in
                    // the files directory.
                    Retorno = @$"Arquivo {retorno.nomeArquivo} gerado com sucesso. 
                                     Disponível em {arquivoCaminho}";
                }

                return Retorno;

            }
            catch (Exception ex)
            {
                // Every failure after the parameter lookup, from the query to the move, leaves as
                // a 500 error carrying the inner message.
                throw new BeltaroException("Erro ao gerar o arquivo: " + ex.Message, null, 500);
            }
        }

        /// <summary>
        /// Creates the file or overwrites an existing one with the same name; the target directory
        /// must already exist.
        /// </summary>
        public void SalvarArquivo(byte[] arquivoBytes, string caminhoArquivo)
        {
            File.WriteAllBytes(caminhoArquivo, arquivoBytes);
        }

        /// <summary>
        /// Writes the CSV into the branch's files directory from the rows already in DadosAnexo; if
        /// GeraRelBiFluxoOficina has not loaded them on this instance, the row loop meets a null
        /// list and throws NullReferenceException.
        /// </summary>
        public void GeraArquivoCSV(ScaRelBiFluxoOficinaRequest filtros, string nomeArquivoCSV)
        {
            // The same separator goes between header names and between values, so header and rows
            // stay aligned purely by position.
            string separador = ";";
            // A local service instance hides the field of the same name; the lookup below
            // therefore runs on a new object but with the same company and branch.
            ScaParametroService scaParametroService = new ScaParametroService();

            var parametro = scaParametroService.ObterRegistroScaParametro(new ScaParametroBaseModel()
            {
                Empresa = filtros.Empresa,
                Revenda = filtros.Revenda

            });
            // The directory and name are joined with a backslash, matching the path
            // GeraRelBiFluxoOficina checks and moves afterwards.
            string caminhoCriacao = @$"{parametro.BiFtpDiretorioArquivos}\" + nomeArquivoCSV;
            // The false argument truncates any existing file of the same name; this StreamWriter
            // constructor encodes as UTF-8, so the accented header names are written in that
            // encoding.
            StreamWriter criacao = new StreamWriter(caminhoCriacao, false);
            // The header must come first: each row written by LinhasCSV starts with a line break,
            // which ends the header line.
            CabecalhoCSV(criacao, separador);
            LinhasCSV(criacao, separador);
            // Closing releases the file handle so that the existence check and File.Move in
            // GeraRelBiFluxoOficina can operate on the file.
            criacao.Flush();
            criacao.Close();
        }

        /// <summary>
        /// Returns the workbook bytes together with the file name, built from the same dated stem
        /// as the CSV but with the .xlsx extension; the method runs synchronously and returns the
        /// finished result.
        /// </summary>
        public RetornaPlanilhaExcel GeraPlanilhaExcelAsync(ScaRelBiFluxoOficinaRequest filtros)
        {
            // The loader turns the in-memory sheet description into file bytes; the formula flag
            // is passed through to it unchanged.
            CarregaPlanilhaExcel carregaplanilhaExcel = new();

            return new RetornaPlanilhaExcel()
            {
                nomeArquivo = "COV_Fluxo_" + DateTime.Now.ToString("ddMMyyyy") + ".xlsx",
                arquivoExcel = carregaplanilhaExcel.GerarArquivo(GerarPlanilhaAsync(filtros),
                                                                 carregaFormulasManuais: true)
            };
        }

        /// <summary>
        /// Queries the rows afresh for the request and lays them out as header cells on row 1
        /// followed by one row per record, returning a single-sheet xlsx description named with the
        /// dated stem.
        /// </summary>
        private PlanilhaExcel GerarPlanilhaAsync(ScaRelBiFluxoOficinaRequest filtros)
        {
            var retorno = new ScaRelBiFluxoOficinaModulo().ObterDadosRelBiFluxoOficina(filtros);
            List<InformacaoPlanilha> Celulas = new();

            CabecalhoColunas(ref Celulas);

            // A null result yields a sheet with only the header row, whereas GeraRelBiFluxoOficina
            // has already stopped on an empty list before reaching here.
            if (retorno is not null)
            {
                Linhas(ref Celulas, retorno);
            }

            // The sheet name reuses the dated stem without an extension, so it matches the file
            // name apart from .xlsx.
            return new PlanilhaExcel(
                    ExcelFileExtension.Xlsx,
                    new PlanilhaModel("COV_Fluxo_" + DateTime.Now.ToString("ddMMyyyy"),
                                      Celulas)
            );
        }
        #endregion

        #region CSV

        /// <summary>
        /// Writes 78 column names on one line with a separator between each pair and none after the
        /// last; the order is the contract for LinhasCSV, which writes values by position only.
        /// </summary>
        private void CabecalhoCSV(StreamWriter criacao, String separador)
        {
            #region Cabeçalho
            // No line break is written before the first name, so the header occupies the file's
            // first line.
            criacao.Write("Dealer_Id");
            criacao.Write(separador);
            criacao.Write("Data_Base");
            criacao.Write(separador);
            criacao.Write("Chassi");
            criacao.Write(separador);
            criacao.Write("OS");
            criacao.Write(separador);
            criacao.Write("OS_Agendamento");
            criacao.Write(separador);
            criacao.Write("Placa");
            criacao.Write(separador);
            criacao.Write("Cliente");
            criacao.Write(separador);
            criacao.Write("Tipo_OS");
            criacao.Write(separador);
            criacao.Write("Agrupamento");
            criacao.Write(separador);
            criacao.Write("Tipo_Cliente");
            criacao.Write(separador);
            criacao.Write("Linha");
            criacao.Write(separador);
            criacao.Write("Produto");
            criacao.Write(separador);
            criacao.Write("Marca");
            criacao.Write(separador);
            criacao.Write("Status_OS");
            criacao.Write(separador);
            criacao.Write("Tempo_Padrao_SICONnet");
            criacao.Write(separador);
            criacao.Write("Tempo_Gasto_SICONnet");
            criacao.Write(separador);
            criacao.Write("Chegada_Veíulo");
            criacao.Write(separador);
            criacao.Write("Abertura_OS");
            criacao.Write(separador);
            criacao.Write("Solicitacao_Credito");
            criacao.Write(separador);
            criacao.Write("Autorizacao_Credito");
            criacao.Write(separador);
            criacao.Write("Elaboracao_1o_Orcamento");
            criacao.Write(separador);
            criacao.Write("Aprovacao_1o_Orcamento");
            criacao.Write(separador);
            criacao.Write("Inicio_Servico");
            criacao.Write(separador);
            criacao.Write("1a_Requisicao");
            criacao.Write(separador);
            criacao.Write("Termino_Servico");
            criacao.Write(separador);
            criacao.Write("Descricao_Servicos_Proprios");
            criacao.Write(separador);
            criacao.Write("Fechamento_OS");
            criacao.Write(separador);
            criacao.Write("Liberacao_Veiculo");
            criacao.Write(separador);
            criacao.Write("Previsao_Entrega");
            criacao.Write(separador);
            criacao.Write("NF_Emitida_em");
            criacao.Write(separador);
            criacao.Write("Resp_pela_Liberacao");
            criacao.Write(separador);
            criacao.Write("Mes");
            criacao.Write(separador);
            criacao.Write("Ano");
            criacao.Write(separador);
            criacao.Write("Chegada_Veic_ate_Abertura_OS_em_Minutos");
            criacao.Write(separador);
            criacao.Write("Abertura_OS_ate_Solicitacao_Credito_em_Minutos");
            criacao.Write(separador);
            criacao.Write("Solicitacao_Credito_ate_Autorizacao_Credito_em_Minutos");
            criacao.Write(separador);
            criacao.Write("Autorizacao_Credito_ate_Elaboracao_1o_Orcamento_em_Minutos");
            criacao.Write(separador);
            criacao.Write("Elaboracao_1o_Orcamento_ate_Aprovacao_1o_Orcamento_em_Minutos");
            criacao.Write(separador);
            criacao.Write("Aprovacao_1o_Orcamento_ate_Inicio_Servico_em_Minutos");
            criacao.Write(separador);
            criacao.Write("Abertura_OS_ate_Inicio_Servico_em_Minutos");
            criacao.Write(separador);
            criacao.Write("Inicio_Servico_ate_1a_Requisicao_em_Minutos");
            criacao.Write(separador);
            criacao.Write("1a_Requisicao_ate_Termino_Servico_em_Minutos");
            criacao.Write(separador);
            criacao.Write("Inicio_Servico_ate_Termino_Servico_em_Minutos");
            criacao.Write(separador);
            criacao.Write("Termino_Servico_ate_Liberacao_Veiculo_em_Minutos");
            criacao.Write(separador);
            criacao.Write("Liberacao_Veiculo_ate_Fechamento_OS_em_Minutos");
            criacao.Write(separador);
            criacao.Write("Termino_Servico_ate_Fechamento_OS_em_Minutos");
            criacao.Write(separador);
            // This name contains an accented letter and is written as-is, in the writer's UTF-8
            // encoding.
            criacao.Write("Início_Servico_antes_da_aprovacao_orcamento");
            criacao.Write(separador);
            criacao.Write("Servico_ate_Termino_Servico_sem_horario_noturno_e_fds");
            criacao.Write(separador);
            criacao.Write("Termino_Servico_ate_Fechamento_OS_em_ate_4h");
            criacao.Write(separador);
            criacao.Write("Abertura_OS_ate_Inicio_Servico_em_ate_1h");
            criacao.Write(separador);
            criacao.Write("Abertura_OS_ate_Inicio_Servico_de_1h_ate_4h");
            criacao.Write(separador);
            criacao.Write("Abertura_OS_ate_Inicio_Servico_mais_de_4h");
            criacao.Write(separador);
            criacao.Write("Qtde_Solicitacao_Credito_Sobre_Total_de_OSs");
            criacao.Write(separador);
            criacao.Write("Abertura_OS_ate_Inicio_Servico_no_Mesmo_Dia");
            criacao.Write(separador);
            criacao.Write("Requisicao_Pecas_antes_do_Inicio_Servico");
            criacao.Write(separador);
            criacao.Write("Requisicao_de_Pecas_apos_o_Termino_do_Servico");
            criacao.Write(separador);
            criacao.Write("OSs_com_Pecas_Requisitadas_e_sem_Apontamento_de_Tempos");
            criacao.Write(separador);
            criacao.Write("Tempo_Gasto_Apurado");
            criacao.Write(separador);
            criacao.Write("Uso_Rotina_Liberacao_Veiculo");
            criacao.Write(separador);
            criacao.Write("Termino_Servico_x_Previsao_de_Entrega_DOS");
            criacao.Write(separador);
            criacao.Write("Previsao_Entrega_Cumprida_no_Mesmo_Dia");
            criacao.Write(separador);
            criacao.Write("Termino_Servico_x_Previsao_Entrega_Mesmo_Dia");
            criacao.Write(separador);
            criacao.Write("Entregas_com_Atraso");
            criacao.Write(separador);
            criacao.Write("Exclusoes_na_Fase_de_Entrada");
            criacao.Write(separador);
            criacao.Write("Exclusoes_na_Fase_de_Producao");
            criacao.Write(separador);
            criacao.Write("Exclusoes_na_Fase_de_Entrega");
            criacao.Write(separador);
            criacao.Write("DTS_Dia_da_Semana_do_Inicio_do_Servico");
            criacao.Write(separador);
            criacao.Write("D_Dia_Termino_do_Servico_-_Dia_Inicio_Servico");
            criacao.Write(separador);
            criacao.Write("DTS_Dia_da_Semana_do_Termino_do_Servico");
            criacao.Write(separador);
            criacao.Write("nFDS_Qtde_de_Fins_de_Semana");
            criacao.Write(separador);
            criacao.Write("TN_Tempo_Noturno_=_D_x_14hrs");
            criacao.Write(separador);
            criacao.Write("TN+TFDS");
            criacao.Write(separador);
            criacao.Write("Data_Agendamento");
            criacao.Write(separador);
            criacao.Write("Hora_Agendamento");
            criacao.Write(separador);
            criacao.Write("Data_Criacao_Agendamento");
            criacao.Write(separador);
            criacao.Write("Hora_Criacao_Agendamento");
            criacao.Write(separador);
            criacao.Write("Data_Chegada_Motorista");
            criacao.Write(separador);
            // The header line ends here without a line break; the first row supplies it.
            criacao.Write("Hora_Chegada_Motorista");
            #endregion
        }

        /// <summary>
        /// Writes one line per record in DadosAnexo, 78 values each in the header's order; each
        /// value goes through the StreamWriter Write overload for its type, so its text is that
        /// type's default form with no quoting.
        /// </summary>
        private void LinhasCSV(StreamWriter criacao, String separador)
        {
            // An empty list leaves the file with the header line only, although
            // GeraRelBiFluxoOficina never reaches the CSV in that case.
            foreach (var linha in DadosAnexo)
            {
                // The line break comes before each record, which ends the previous line and leaves
                // no trailing line break after the last record; for three records the file has
                // four lines.
                criacao.Write(criacao.NewLine);
                // Column 1 of each row lines up with the first header name; the values below
                // follow the same positions up to column 78.
                criacao.Write(linha.DealerId);
                criacao.Write(separador);
                criacao.Write(linha.DateBase);
                criacao.Write(separador);
                criacao.Write(linha.Chassi);
                criacao.Write(separador);
                criacao.Write(linha.Os);
                criacao.Write(separador);
                criacao.Write(linha.OsAgendamento);
                criacao.Write(separador);
                criacao.Write(linha.Placa);
                criacao.Write(separador);
                criacao.Write(linha.Cliente);
                criacao.Write(separador);
                criacao.Write(linha.TipoOs);
                criacao.Write(separador);
                criacao.Write(linha.Agrupamento);
                criacao.Write(separador);
                criacao.Write(linha.TipoCliente);
                criacao.Write(separador);
                criacao.Write(linha.Linha);
                criacao.Write(separador);
                criacao.Write(linha.Produto);
                criacao.Write(separador);
                criacao.Write(linha.Marca);
                criacao.Write(separador);
                criacao.Write(linha.StatusOs);
                criacao.Write(separador);
                criacao.Write(linha.TempoPadraoSiconNet);
                criacao.Write(separador);
                criacao.Write(linha.TempoGastoSiconNet);
                criacao.Write(separador);
                criacao.Write(linha.ChegadaVeiculo);
                criacao.Write(separador);
                criacao.Write(linha.AberturaOs);
                criacao.Write(separador);
                criacao.Write(linha.SolicitacaoCredito);
                criacao.Write(separador);
                criacao.Write(linha.AutorizacaoCredito);
                criacao.Write(separador);
                criacao.Write(linha.ElaboracaoOrcamento);
                criacao.Write(separador);
                criacao.Write(linha.AprovacaoOrcamento);
                criacao.Write(separador);
                criacao.Write(linha.InicioServico);
                criacao.Write(separador);
                // This value fills the 1a_Requisicao column, position 24, matching the Excel
                // mapping.
                criacao.Write(linha.RequisicaoPorSolicitacao);
                criacao.Write(separador);
                criacao.Write(linha.TerminoServico);
                criacao.Write(separador);
                criacao.Write(linha.DescricaoServicosProprios);
                criacao.Write(separador);
                criacao.Write(linha.FechamentoOs);
                criacao.Write(separador);
                criacao.Write(linha.LiberacaoVeiculo);
                criacao.Write(separador);
                criacao.Write(linha.PrevisaoEntrega);
                criacao.Write(separador);
                criacao.Write(linha.NfEmitida);
                criacao.Write(separador);
                criacao.Write(linha.RespLiberacao);
                criacao.Write(separador);
                criacao.Write(linha.Mes);
                criacao.Write(separador);
                criacao.Write(linha.Ano);
                criacao.Write(separador);
                criacao.Write(linha.ChegadaVeiculoMin);
                criacao.Write(separador);
                criacao.Write(linha.AberturaOsSolCreditoMin);
                criacao.Write(separador);
                criacao.Write(linha.SolicitacaoCreditoMin);
                criacao.Write(separador);
                criacao.Write(linha.AutorizacaoCreditoMin);
                criacao.Write(separador);
                criacao.Write(linha.ElaboracaoOrcamentoMin);
                criacao.Write(separador);
                criacao.Write(linha.AprovacaoOrcamentoMin);
                criacao.Write(separador);
                criacao.Write(linha.AberturaOsServicoMin);
                criacao.Write(separador);
                criacao.Write(linha.InicioServicoRequisicaoMin);
                criacao.Write(separador);
                criacao.Write(linha.RequisicaoServicoMin);
                criacao.Write(separador);
                criacao.Write(linha.InicioServicoTerminoServicoMin);
                criacao.Write(separador);
                criacao.Write(linha.TerminoServicoLiberacaoVeiculoMin);
                criacao.Write(separador);
                criacao.Write(linha.LiberacaoVeiculoFechamentoOsMin);
                criacao.Write(separador);
                criacao.Write(linha.TerminoServicoFechamentoOsMin);
                criacao.Write(separador);
                criacao.Write(linha.InicioServicoAprovacaoOrcamento);
                criacao.Write(separador);
                criacao.Write(linha.ServicoTerminoServicoSemNoturnoFds);
                criacao.Write(separador);
                criacao.Write(linha.TerminoServicoFechamentoOsAte4);
                criacao.Write(separador);
                criacao.Write(linha.AberturaOsInicioServicoAte1);
                criacao.Write(separador);
                criacao.Write(linha.AberturaOsInicioServico1a4);
                criacao.Write(separador);
                criacao.Write(linha.AberturaOsInicioServicoMais4);
                criacao.Write(separador);
                criacao.Write(linha.QtdSolicitacaoCreditoTotalOs);
                criacao.Write(separador);
                criacao.Write(linha.AberturaOsInicioServicoMesmoDia);
                criacao.Write(separador);
                criacao.Write(linha.RequisicaoPecasAntesInicioServico);
                criacao.Write(separador);
                criacao.Write(linha.RequisicaoPecasAposTerminoServico);
                criacao.Write(separador);
                criacao.Write(linha.OsPecasRequisitadasSemApontamentoTempo);
                criacao.Write(separador);
                criacao.Write(linha.TempoGastoApurado);
                criacao.Write(separador);
                criacao.Write(linha.UsoRotinaLiberacaoVeiculo);
                criacao.Write(separador);
                criacao.Write(linha.TerminoServicoPrevisaoEntrega);
                criacao.Write(separador);
                criacao.Write(linha.PrevisaoEntregaCumpridaMesmoDia);
                criacao.Write(separador);
                criacao.Write(linha.TerminoServicoPrevisaoEntregaMesmoDia);
                criacao.Write(separador);
                criacao.Write(linha.EntregasComAtraso);
                criacao.Write(separador);
                criacao.Write(linha.ExclusoesFaseEntrada);
                criacao.Write(separador);
                criacao.Write(linha.ExclusoesFaseProducao);
                criacao.Write(separador);
                criacao.Write(linha.ExclusoesFaseEntrega);
                criacao.Write(separador);
                criacao.Write(linha.DiaSemanaInicioServico);
                criacao.Write(separador);
                criacao.Write(linha.DiaTerminoServicoDiaInicioServico);
                criacao.Write(separador);
                criacao.Write(linha.DiaSemanaTerminoServico);
                criacao.Write(separador);
                criacao.Write(linha.QtdFinaisDeSemana);
                criacao.Write(separador);
                criacao.Write(linha.TempoNoturno);
                criacao.Write(separador);
                criacao.Write(linha.TempoNoturnoTempoFinaisDeSemana);
                criacao.Write(separador);
                criacao.Write(linha.DataAgendamento);
                criacao.Write(separador);
                criacao.Write(linha.HoraAgendamento);
                criacao.Write(separador);
                criacao.Write(linha.DataCriacaoAgendamento);
                criacao.Write(separador);
                criacao.Write(linha.HoraCriacaoAgendamento);
                criacao.Write(separador);
                criacao.Write(linha.DataChegadaMotorista);
                criacao.Write(separador);
                // The last value of a row gets no separator after it, mirroring the header line.
                criacao.Write(linha.HoraChegadaMotorista);
            }
        }
        #endregion

        #region Excel
        /// <summary>
        /// Adds the 78 header cells to row 1, columns 1 to 78, all in the header style; the labels
        /// and their order must match the value columns added by Linhas.
        /// </summary>
        private void CabecalhoColunas(ref List<InformacaoPlanilha> Celulas)
        {
            int Linha = 1;
            // Column numbering starts at 1, and each following label takes the next column number.
            Celulas.Add(new InformacaoPlanilha(Linha, 1, estiloCelula: ExcelStyle.HeaderStyle, labelCabecalho: "Dealer_ID", true));
            Celulas.Add(new InformacaoPlanilha(Linha, 2, estiloCelula: ExcelStyle.HeaderStyle, labelCabecalho: "Data_Base", true));
            Celulas.Add(new InformacaoPlanilha(Linha, 3, estiloCelula: ExcelStyle.HeaderStyle, labelCabecalho: "Chassi", true));
            Celulas.Add(new InformacaoPlanilha(Linha, 4, estiloCelula: ExcelStyle.HeaderStyle, labelCabecalho: "OS", true));
            Celulas.Add(new InformacaoPlanilha(Linha, 5, estiloCelula: ExcelStyle.HeaderStyle, labelCabecalho: "OS_Agendamento", true));
            Celulas.Add(new InformacaoPlanilha(Linha, 6, estiloCelula: ExcelStyle.HeaderStyle, labelCabecalho: "Placa", true));
            Celulas.Add(new InformacaoPlanilha(Linha, 7, estiloCelula: ExcelStyle.HeaderStyle, labelCabecalho: "Cliente", true));
            Celulas.Add(new InformacaoPlanilha(Linha, 8, estiloCelula: ExcelStyle.HeaderStyle, labelCabecalho: "Tipo_OS", true));
            Celulas.Add(new InformacaoPlanilha(Linha, 9, estiloCelula: ExcelStyle.HeaderStyle, labelCabecalho: "Agrupamento", true));
            Celulas.Add(new InformacaoPlanilha(Linha, 10, estiloCelula: ExcelStyle.HeaderStyle, labelCabecalho: "Tipo_Cliente", true));
            Celulas.Add(new InformacaoPlanilha(Linha, 11, estiloCelula: ExcelStyle.HeaderStyle, labelCabecalho: "Linha", true));
            Celulas.Add(new InformacaoPlanilha(Linha, 12, estiloCelula: ExcelStyle.HeaderStyle, labelCabecalho: "Produto", true));
            Celulas.Add(new InformacaoPlanilha(Linha, 13, estiloCelula: ExcelStyle.HeaderStyle, labelCabecalho: "Marca", true));
            Celulas.Add(new InformacaoPlanilha(Linha, 14, estiloCelula: ExcelStyle.HeaderStyle, labelCabecalho: "Status_OS", true));
            Celulas.Add(new InformacaoPlanilha(Linha, 15, estiloCelula: ExcelStyle.HeaderStyle, labelCabecalho: "Tempo_Padrao_SICONnet", true));
            Celulas.Add(new InformacaoPlanilha(Linha, 16, estiloCelula: ExcelStyle.HeaderStyle, labelCabecalho: "Tempo_Gasto_SICONnet", true));
            Celulas.Add(new InformacaoPlanilha(Linha, 17, estiloCelula: ExcelStyle.HeaderStyle, labelCabecalho: "Chegada_Veíulo", true));
            Celulas.Add(new InformacaoPlanilha(Linha, 18, estiloCelula: ExcelStyle.HeaderStyle, labelCabecalho: "Abertura_OS", true));
            Celulas.Add(new InformacaoPlanilha(Linha, 19, estiloCelula: ExcelStyle.HeaderStyle, labelCabecalho: "Solicitacao_Credito", true));
            Celulas.Add(new InformacaoPlanilha(Linha, 20, estiloCelula: ExcelStyle.HeaderStyle, labelCabecalho: "Autorizacao_Credito", true));
            Celulas.Add(new InformacaoPlanilha(Linha, 21, estiloCelula: ExcelStyle.HeaderStyle, labelCabecalho: "Elaboracao_1o_Orcamento", true));
            Celulas.Add(new InformacaoPlanilha(Linha, 22, estiloCelula: ExcelStyle.HeaderStyle, labelCabecalho: "Aprovacao_1o_Orcamento", true));
            Celulas.Add(new InformacaoPlanilha(Linha, 23, estiloCelula: ExcelStyle.HeaderStyle, labelCabecalho: "Inicio_Servico", true));
            Celulas.Add(new InformacaoPlanilha(Linha, 24, estiloCelula: ExcelStyle.HeaderStyle, labelCabecalho: "1a_Requisicao", true));
            Celulas.Add(new InformacaoPlanilha(Linha, 25, estiloCelula: ExcelStyle.HeaderStyle, labelCabecalho: "Termino_Servico", true));
            Celulas.Add(new InformacaoPlanilha(Linha, 26, estiloCelula: ExcelStyle.HeaderStyle, labelCabecalho: "Descricao_Servicos_Proprios", true));
            Celulas.Add(new InformacaoPlanilha(Linha, 27, estiloCelula: ExcelStyle.HeaderStyle, labelCabecalho: "Fechamento_OS", true));
            Celulas.Add(new InformacaoPlanilha(Linha, 28, estiloCelula: ExcelStyle.HeaderStyle, labelCabecalho: "Liberacao_Veiculo", true));
            Celulas.Add(new InformacaoPlanilha(Linha, 29, estiloCelula: ExcelStyle.HeaderStyle, labelCabecalho: "Previsao_Entrega", true));
            Celulas.Add(new InformacaoPlanilha(Linha, 30, estiloCelula: ExcelStyle.HeaderStyle, labelCabecalho: "NF_Emitida_em", true));
            Celulas.Add(new InformacaoPlanilha(Linha, 31, estiloCelula: ExcelStyle.HeaderStyle, labelCabecalho: "Resp_pela_Liberacao", true));
            Celulas.Add(new InformacaoPlanilha(Linha, 32, estiloCelula: ExcelStyle.HeaderStyle, labelCabecalho: "Mes", true));
            Celulas.Add(new InformacaoPlanilha(Linha, 33, estiloCelula: ExcelStyle.HeaderStyle, labelCabecalho: "Ano", true));
            Celulas.Add(new InformacaoPlanilha(Linha, 34, estiloCelula: ExcelStyle.HeaderStyle, labelCabecalho: "Chegada_Veic_ate_Abertura_OS_em_Minutos", true));
            Celulas.Add(new InformacaoPlanilha(Linha, 35, estiloCelula: ExcelStyle.HeaderStyle, labelCabecalho: "Abertura_OS_ate_Solicitacao_Credito_em_Minutos", true));
            Celulas.Add(new InformacaoPlanilha(Linha, 36, estiloCelula: ExcelStyle.HeaderStyle, labelCabecalho: "Solicitacao_Credito_ate_Autorizacao_Credito_em_Minutos", true));
            Celulas.Add(new InformacaoPlanilha(Linha, 37, estiloCelula: ExcelStyle.HeaderStyle, labelCabecalho: "Autorizacao_Credito_ate_Elaboracao_1o_Orcamento_em_Minutos", true));
            Celulas.Add(new InformacaoPlanilha(Linha, 38, estiloCelula: ExcelStyle.HeaderStyle, labelCabecalho: "Elaboracao_1o_Orcamento_ate_Aprovacao_1o_Orcamento_em_Minutos", true));
            Celulas.Add(new InformacaoPlanilha(Linha, 39, estiloCelula: ExcelStyle.HeaderStyle, labelCabecalho: "Aprovacao_1o_Orcamento_ate_Inicio_Servico_em_Minutos", true));
            Celulas.Add(new InformacaoPlanilha(Linha, 40, estiloCelula: ExcelStyle.HeaderStyle, labelCabecalho: "Abertura_OS_ate_Inicio_Servico_em_Minutos", true));
            Celulas.Add(new InformacaoPlanilha(Linha, 41, estiloCelula: ExcelStyle.HeaderStyle, labelCabecalho: "Inicio_Servico_ate_1a_Requisicao_em_Minutos", true));
            Celulas.Add(new InformacaoPlanilha(Linha, 42, estiloCelula: ExcelStyle.HeaderStyle, labelCabecalho: "1a_Requisicao_ate_Termino_Servico_em_Minutos", true));
            Celulas.Add(new InformacaoPlanilha(Linha, 43, estiloCelula: ExcelStyle.HeaderStyle, labelCabecalho: "Inicio_Servico_ate_Termino_Servico_em_Minutos", true));
            Celulas.Add(new InformacaoPlanilha(Linha, 44, estiloCelula: ExcelStyle.HeaderStyle, labelCabecalho: "Termino_Servico_ate_Liberacao_Veiculo_em_Minutos", true));
            Celulas.Add(new InformacaoPlanilha(Linha, 45, estiloCelula: ExcelStyle.HeaderStyle, labelCabecalho: "Liberacao_Veiculo_ate_Fechamento_OS_em_Minutos", true));
            Celulas.Add(new InformacaoPlanilha(Linha, 46, estiloCelula: ExcelStyle.HeaderStyle, labelCabecalho: "Termino_Servico_ate_Fechamento_OS_em_Minutos", true));
            Celulas.Add(new InformacaoPlanilha(Linha, 47, estiloCelula: ExcelStyle.HeaderStyle, labelCabecalho: "Início_Servico_antes_da_aprovacao_orcamento", true));
            Celulas.Add(new InformacaoPlanilha(Linha, 48, estiloCelula: ExcelStyle.HeaderStyle, labelCabecalho: "Servico_ate_Termino_Servico_sem_horario_noturno_e_fds", true));
            Celulas.Add(new InformacaoPlanilha(Linha, 49, estiloCelula: ExcelStyle.HeaderStyle, labelCabecalho: "Termino_Servico_ate_Fechamento_OS_em_ate_4h", true));
            Celulas.Add(new InformacaoPlanilha(Linha, 50, estiloCelula: ExcelStyle.HeaderStyle, labelCabecalho: "Abertura_OS_ate_Inicio_Servico_em_ate_1h", true));
            Celulas.Add(new InformacaoPlanilha(Linha, 51, estiloCelula: ExcelStyle.HeaderStyle, labelCabecalho: "Abertura_OS_ate_Inicio_Servico_de_1h_ate_4h", true));
            Celulas.Add(new InformacaoPlanilha(Linha, 52, estiloCelula: ExcelStyle.HeaderStyle, labelCabecalho: "Abertura_OS_ate_Inicio_Servico_mais_de_4h", true));
            Celulas.Add(new InformacaoPlanilha(Linha, 53, estiloCelula: ExcelStyle.HeaderStyle, labelCabecalho: "Qtde_Solicitacao_Credito_Sobre_Total_de_OSs", true));
            Celulas.Add(new InformacaoPlanilha(Linha, 54, estiloCelula: ExcelStyle.HeaderStyle, labelCabecalho: "Abertura_OS_ate_Inicio_Servico_no_Mesmo_Dia", true));
            Celulas.Add(new InformacaoPlanilha(Linha, 55, estiloCelula: ExcelStyle.HeaderStyle, labelCabecalho: "Requisicao_Pecas_antes_do_Inicio_Servico", true));
            Celulas.Add(new InformacaoPlanilha(Linha, 56, estiloCelula: ExcelStyle.HeaderStyle, labelCabecalho: "Requisicao_de_Pecas_apos_o_Termino_do_Servico", true));
            Celulas.Add(new InformacaoPlanilha(Linha, 57, estiloCelula: ExcelStyle.HeaderStyle, labelCabecalho: "OSs_com_Pecas_Requisitadas_e_sem_Apontamento_de_Tempos", true));
            Celulas.Add(new InformacaoPlanilha(Linha, 58, estiloCelula: ExcelStyle.HeaderStyle, labelCabecalho: "Tempo_Gasto_Apurado", true));
            Celulas.Add(new InformacaoPlanilha(Linha, 59, estiloCelula: ExcelStyle.HeaderStyle, labelCabecalho: "Uso_Rotina_Liberacao_Veiculo", true));
            Celulas.Add(new InformacaoPlanilha(Linha, 60, estiloCelula: ExcelStyle.HeaderStyle, labelCabecalho: "Termino_Servico_x_Previsao_de_Entrega_DOS", true));
            Celulas.Add(new InformacaoPlanilha(Linha, 61, estiloCelula: ExcelStyle.HeaderStyle, labelCabecalho: "Previsao_Entrega_Cumprida_no_Mesmo_Dia", true));
            Celulas.Add(new InformacaoPlanilha(Linha, 62, estiloCelula: ExcelStyle.HeaderStyle, labelCabecalho: "Termino_Servico_x_Previsao_Entrega_Mesmo_Dia", true));
            Celulas.Add(new InformacaoPlanilha(Linha, 63, estiloCelula: ExcelStyle.HeaderStyle, labelCabecalho: "Entregas_com_Atraso", true));
            Celulas.Add(new InformacaoPlanilha(Linha, 64, estiloCelula: ExcelStyle.HeaderStyle, labelCabecalho: "Exclusoes_na_Fase_de_Entrada", true));
            Celulas.Add(new InformacaoPlanilha(Linha, 65, estiloCelula: ExcelStyle.HeaderStyle, labelCabecalho: "Exclusoes_na_Fase_de_Producao", true));
            Celulas.Add(new InformacaoPlanilha(Linha, 66, estiloCelula: ExcelStyle.HeaderStyle, labelCabecalho: "Exclusoes_na_Fase_de_Entrega", true));
            Celulas.Add(new InformacaoPlanilha(Linha, 67, estiloCelula: ExcelStyle.HeaderStyle, labelCabecalho: "DTS_Dia_da_Semana_do_Inicio_do_Servico", true));
            Celulas.Add(new InformacaoPlanilha(Linha, 68, estiloCelula: ExcelStyle.HeaderStyle, labelCabecalho: "D_Dia_Termino_do_Servico_-_Dia_Inicio_Servico", true));
            Celulas.Add(new InformacaoPlanilha(Linha, 69, estiloCelula: ExcelStyle.HeaderStyle, labelCabecalho: "DTS_Dia_da_Semana_do_Termino_do_Servico", true));
            Celulas.Add(new InformacaoPlanilha(Linha, 70, estiloCelula: ExcelStyle.HeaderStyle, labelCabecalho: "nFDS_Qtde_de_Fins_de_Semana", true));
            Celulas.Add(new InformacaoPlanilha(Linha, 71, estiloCelula: ExcelStyle.HeaderStyle, labelCabecalho: "TN_Tempo_Noturno_=_D_x_14hrs", true));
            Celulas.Add(new InformacaoPlanilha(Linha, 72, estiloCelula: ExcelStyle.HeaderStyle, labelCabecalho: "TN+TFDS", true));
            Celulas.Add(new InformacaoPlanilha(Linha, 73, estiloCelula: ExcelStyle.HeaderStyle, labelCabecalho: "Data_Agendamento", true));
            Celulas.Add(new InformacaoPlanilha(Linha, 74, estiloCelula: ExcelStyle.HeaderStyle, labelCabecalho: "Hora_Agendamento", true));
            Celulas.Add(new InformacaoPlanilha(Linha, 75, estiloCelula: ExcelStyle.HeaderStyle, labelCabecalho: "Data_Criacao_Agendamento", true));
            Celulas.Add(new InformacaoPlanilha(Linha, 76, estiloCelula: ExcelStyle.HeaderStyle, labelCabecalho: "Hora_Criacao_Agendamento", true));
            Celulas.Add(new InformacaoPlanilha(Linha, 77, estiloCelula: ExcelStyle.HeaderStyle, labelCabecalho: "Data_Chegada_Motorista", true));
            Celulas.Add(new InformacaoPlanilha(Linha, 78, estiloCelula: ExcelStyle.HeaderStyle, labelCabecalho: "Hora_Chegada_Motorista", true));
        }
        /// <summary>
        /// Appends one spreadsheet row per record, starting at row 2 under the header and using the
        /// text style for every cell; the column numbers 1 to 78 repeat the header's positions
        /// exactly.
        /// </summary>
        private void Linhas(ref List<InformacaoPlanilha> Celulas, List<ScaRelBiFluxoOficinaResult> linhas)
        {
            // Row 1 belongs to the header, so data starts at 2; the third record therefore lands
            // on row 4.
            int Linha = 2;

            foreach (var linha in linhas)
            {
                // Each value is placed at the current row and a fixed column, so the cell order in
                // the list does not decide placement.
                Celulas.Add(new InformacaoPlanilha(Linha, 1, estiloCelula: ExcelStyle.StringStyle, valor: linha.DealerId, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 2, estiloCelula: ExcelStyle.StringStyle, valor: linha.DateBase, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 3, estiloCelula: ExcelStyle.StringStyle, valor: linha.Chassi, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 4, estiloCelula: ExcelStyle.StringStyle, valor: linha.Os, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 5, estiloCelula: ExcelStyle.StringStyle, valor: linha.OsAgendamento, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 6, estiloCelula: ExcelStyle.StringStyle, valor: linha.Placa, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 7, estiloCelula: ExcelStyle.StringStyle, valor: linha.Cliente, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 8, estiloCelula: ExcelStyle.StringStyle, valor: linha.TipoOs, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 9, estiloCelula: ExcelStyle.StringStyle, valor: linha.Agrupamento, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 10, estiloCelula: ExcelStyle.StringStyle, valor: linha.TipoCliente, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 11, estiloCelula: ExcelStyle.StringStyle, valor: linha.Linha, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 12, estiloCelula: ExcelStyle.StringStyle, valor: linha.Produto, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 13, estiloCelula: ExcelStyle.StringStyle, valor: linha.Marca, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 14, estiloCelula: ExcelStyle.StringStyle, valor: linha.StatusOs, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 15, estiloCelula: ExcelStyle.StringStyle, valor: linha.TempoPadraoSiconNet, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 16, estiloCelula: ExcelStyle.StringStyle, valor: linha.TempoGastoSiconNet, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 17, estiloCelula: ExcelStyle.StringStyle, valor: linha.ChegadaVeiculo, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 18, estiloCelula: ExcelStyle.StringStyle, valor: linha.AberturaOs, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 19, estiloCelula: ExcelStyle.StringStyle, valor: linha.SolicitacaoCredito, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 20, estiloCelula: ExcelStyle.StringStyle, valor: linha.AutorizacaoCredito, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 21, estiloCelula: ExcelStyle.StringStyle, valor: linha.ElaboracaoOrcamento, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 22, estiloCelula: ExcelStyle.StringStyle, valor: linha.AprovacaoOrcamento, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 23, estiloCelula: ExcelStyle.StringStyle, valor: linha.InicioServico, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 24, estiloCelula: ExcelStyle.StringStyle, valor: linha.RequisicaoPorSolicitacao, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 25, estiloCelula: ExcelStyle.StringStyle, valor: linha.TerminoServico, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 26, estiloCelula: ExcelStyle.StringStyle, valor: linha.DescricaoServicosProprios, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 27, estiloCelula: ExcelStyle.StringStyle, valor: linha.FechamentoOs, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 28, estiloCelula: ExcelStyle.StringStyle, valor: linha.LiberacaoVeiculo, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 29, estiloCelula: ExcelStyle.StringStyle, valor: linha.PrevisaoEntrega, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 30, estiloCelula: ExcelStyle.StringStyle, valor: linha.NfEmitida, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 31, estiloCelula: ExcelStyle.StringStyle, valor: linha.RespLiberacao, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 32, estiloCelula: ExcelStyle.StringStyle, valor: linha.Mes, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 33, estiloCelula: ExcelStyle.StringStyle, valor: linha.Ano, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 34, estiloCelula: ExcelStyle.StringStyle, valor: linha.ChegadaVeiculoMin, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 35, estiloCelula: ExcelStyle.StringStyle, valor: linha.AberturaOsSolCreditoMin, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 36, estiloCelula: ExcelStyle.StringStyle, valor: linha.SolicitacaoCreditoMin, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 37, estiloCelula: ExcelStyle.StringStyle, valor: linha.AutorizacaoCreditoMin, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 38, estiloCelula: ExcelStyle.StringStyle, valor: linha.ElaboracaoOrcamentoMin, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 39, estiloCelula: ExcelStyle.StringStyle, valor: linha.AprovacaoOrcamentoMin, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 40, estiloCelula: ExcelStyle.StringStyle, valor: linha.AberturaOsServicoMin, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 41, estiloCelula: ExcelStyle.StringStyle, valor: linha.InicioServicoRequisicaoMin, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 42, estiloCelula: ExcelStyle.StringStyle, valor: linha.RequisicaoServicoMin, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 43, estiloCelula: ExcelStyle.StringStyle, valor: linha.InicioServicoTerminoServicoMin, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 44, estiloCelula: ExcelStyle.StringStyle, valor: linha.TerminoServicoLiberacaoVeiculoMin, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 45, estiloCelula: ExcelStyle.StringStyle, valor: linha.LiberacaoVeiculoFechamentoOsMin, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 46, estiloCelula: ExcelStyle.StringStyle, valor: linha.TerminoServicoFechamentoOsMin, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 47, estiloCelula: ExcelStyle.StringStyle, valor: linha.InicioServicoAprovacaoOrcamento, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 48, estiloCelula: ExcelStyle.StringStyle, valor: linha.ServicoTerminoServicoSemNoturnoFds, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 49, estiloCelula: ExcelStyle.StringStyle, valor: linha.TerminoServicoFechamentoOsAte4, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 50, estiloCelula: ExcelStyle.StringStyle, valor: linha.AberturaOsInicioServicoAte1, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 51, estiloCelula: ExcelStyle.StringStyle, valor: linha.AberturaOsInicioServico1a4, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 52, estiloCelula: ExcelStyle.StringStyle, valor: linha.AberturaOsInicioServicoMais4, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 53, estiloCelula: ExcelStyle.StringStyle, valor: linha.QtdSolicitacaoCreditoTotalOs, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 54, estiloCelula: ExcelStyle.StringStyle, valor: linha.AberturaOsInicioServicoMesmoDia, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 55, estiloCelula: ExcelStyle.StringStyle, valor: linha.RequisicaoPecasAntesInicioServico, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 56, estiloCelula: ExcelStyle.StringStyle, valor: linha.RequisicaoPecasAposTerminoServico, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 57, estiloCelula: ExcelStyle.StringStyle, valor: linha.OsPecasRequisitadasSemApontamentoTempo, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 58, estiloCelula: ExcelStyle.StringStyle, valor: linha.TempoGastoApurado, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 59, estiloCelula: ExcelStyle.StringStyle, valor: linha.UsoRotinaLiberacaoVeiculo, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 60, estiloCelula: ExcelStyle.StringStyle, valor: linha.TerminoServicoPrevisaoEntrega, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 61, estiloCelula: ExcelStyle.StringStyle, valor: linha.PrevisaoEntregaCumpridaMesmoDia, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 62, estiloCelula: ExcelStyle.StringStyle, valor: linha.TerminoServicoPrevisaoEntregaMesmoDia, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 63, estiloCelula: ExcelStyle.StringStyle, valor: linha.EntregasComAtraso, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 64, estiloCelula: ExcelStyle.StringStyle, valor: linha.ExclusoesFaseEntrada, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 65, estiloCelula: ExcelStyle.StringStyle, valor: linha.ExclusoesFaseProducao, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 66, estiloCelula: ExcelStyle.StringStyle, valor: linha.ExclusoesFaseEntrega, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 67, estiloCelula: ExcelStyle.StringStyle, valor: linha.DiaSemanaInicioServico, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 68, estiloCelula: ExcelStyle.StringStyle, valor: linha.DiaTerminoServicoDiaInicioServico, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 69, estiloCelula: ExcelStyle.StringStyle, valor: linha.DiaSemanaTerminoServico, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 70, estiloCelula: ExcelStyle.StringStyle, valor: linha.QtdFinaisDeSemana, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 71, estiloCelula: ExcelStyle.StringStyle, valor: linha.TempoNoturno, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 72, estiloCelula: ExcelStyle.StringStyle, valor: linha.TempoNoturnoTempoFinaisDeSemana, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 73, estiloCelula: ExcelStyle.StringStyle, valor: linha.DataAgendamento, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 74, estiloCelula: ExcelStyle.StringStyle, valor: linha.HoraAgendamento, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 75, estiloCelula: ExcelStyle.StringStyle, valor: linha.DataCriacaoAgendamento, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 76, estiloCelula: ExcelStyle.StringStyle, valor: linha.HoraCriacaoAgendamento, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 77, estiloCelula: ExcelStyle.StringStyle, valor: linha.DataChegadaMotorista, true));
                Celulas.Add(new InformacaoPlanilha(Linha, 78, estiloCelula: ExcelStyle.StringStyle, valor: linha.HoraChegadaMotorista, true));
                // Advanced once per record after all 78 cells are added, so no two records share a
                // row.
                Linha += 1;
            }
        }
        #endregion
    }
}
