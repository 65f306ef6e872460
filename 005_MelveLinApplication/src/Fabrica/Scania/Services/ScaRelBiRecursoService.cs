/*
 * Builds a per-mechanic resource-hours report for a company and branch over a date range, both as
 * an xlsx spreadsheet and, when FTP delivery is requested, as a semicolon-separated CSV.
 * GeraRelBiRecurso drives everything in order: it validates the period, loads the report rows into
 * DadosAnexo, counts weekday holidays and weekend days into the public counters, saves the
 * spreadsheet, and then writes, uploads and moves the CSV. The spreadsheet builder (Linhas) and
 * the CSV builder (LinhasCSV) apply the same per-row formulas and read those shared counters, so
 * they are only correct after BuscaFeriadosRecurso and BuscaSabadosDomingos have run for the same
 * filter. ExeGeraRelBiRecurso is the scheduled entry point, which rebuilds the filter from a
 * stored JSON configuration.
 */
using MelveLin.Fabrica.Ixrano.Modulos;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Scania.Modulos;
using MelveLin.Geral.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.Excel;
using Newtonsoft.Json;
using System.Collections;
using System.Text;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Results.Fabrica.Scania;
using MelveLin.DTO.Results.Fabrica.Ixrano;
using PlanilhaModel = MelveLin.Utils.Excel.PlanilhaModel;


namespace MelveLin.Application.Fabrica.Scania.Services
{
    /// <summary>
    /// Keeps per-run state in instance fields (the loaded rows and the day counters), so one
    /// instance carries the results of its last GeraRelBiRecurso call until the next one replaces
    /// them.
    /// </summary>
    public class ScaRelBiRecursoService : BaseModulo
    {
        private readonly ScaParametroService scaParametroService;
        private readonly GerAgendamentoBaseModulo agendamentoModulo;
        private readonly ScaArquivoService arquivoService;

        /// <summary>
        /// Rows loaded by GeraRelBiRecurso and read by LinhasCSV; the spreadsheet path queries its
        /// own copy instead of reading this list.
        /// </summary>
        private List<ScaRelBiRecursoResult> DadosAnexo;
        /// <summary>
        /// Calendar dates returned by ObterFeriados for the filter; only their count on weekdays
        /// survives, in totFeriados.
        /// </summary>
        private List<ScaFeriadosRecursoResult> DadosGerData;
        /// <summary>
        /// Number of holidays in the period that fall Monday to Friday; reset to zero at the start
        /// of each BuscaFeriadosRecurso call and applied to every row alike, not per mechanic.
        /// </summary>
        public int totFeriados ;
        public int totSabados;
        public int totDomingos;
        /// <summary>
        /// Cursor date that BuscaSabadosDomingos advances one day at a time; after the loop it
        /// holds the day after the end date.
        /// </summary>
        public DateTime dataAux;

        public ScaRelBiRecursoService()
        {
            scaParametroService = new ScaParametroService();
            arquivoService = new ScaArquivoService();
            agendamentoModulo = new GerAgendamentoBaseModulo(null);
        }

        /// <summary>
        /// Runs the report for the first schedule returned for the given menu and counter. Returns
        /// false without generating anything when ValidaDiretorio rejects the schedule's company
        /// and branch, and true once GeraRelBiRecurso returns, including when it reports that no
        /// records matched.
        /// </summary>
        public bool ExeGeraRelBiRecurso(int menu, int contador)
        {
            var agendamentos = agendamentoModulo.ObterAgendamentos(menu, contador, null);
            // Only the first schedule is used; an empty result list makes this indexing throw
            // before any validation.
            var agendamento = agendamentos[0];

            var valida = arquivoService.ValidaDiretorio(agendamento.Empresa, agendamento.Revenda);
            if (valida == true)
            {
                // The stored configuration is UTF-8 JSON whose Empresa, Revenda, DtaInicio and
                // DtaFim entries form the filter. A null entry becomes an empty string, which
                // int.Parse and Convert.ToDateTime reject with a FormatException. Because this
                // parsing happens before the try block, such errors propagate without the
                // report-error wrapping. Scheduled runs always request FTP delivery and never
                // filter by mechanic.
                var config = JsonConvert.DeserializeObject<IDictionary>(Encoding.UTF8.GetString(agendamento.Configuracao));
                var ScaRelBiRecursoRequest = new ScaRelBiRecursoRequest()
                {
                    Empresa = int.Parse(Convert.ToString(config["Empresa"] ?? String.Empty)),
                    Revenda = int.Parse(Convert.ToString(config["Revenda"] ?? String.Empty)),
                    DtaInicio = Convert.ToDateTime(config["DtaInicio"] ?? String.Empty),
                    DtaFim = Convert.ToDateTime(config["DtaFim"] ?? String.Empty),
                    Mecanico = null,
                    EnviarFtp= true
                };
                // Any failure from generation, including exceptions already wrapped by
                // GeraRelBiRecurso, is wrapped again with status 412, so the message ends up with
                // nested prefixes.
                try
                {
                    GeraRelBiRecurso(ScaRelBiRecursoRequest);
                }
                catch (Exception e)
                {

                    throw new BeltaroException("Ocorreu um erro ao executar a geração do relatório Agendamento Servicos: " + e.Message, null, 412);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Produces the report for the filter and returns a user-facing status message. The
        /// spreadsheet is always saved to the parameter record's files directory. When EnviarFtp is
        /// set, the CSV is also written there, handed to EnviarArquivoFTP, and then moved to the
        /// sending directory. If there are no rows, a message is returned and no files are written.
        /// </summary>
        public string GeraRelBiRecurso(ScaRelBiRecursoRequest filtro)
        {
            #region Validacoes

            // Only the date parts are compared, so a start and end on the same day with any times
            // is accepted.
            if (filtro.DtaFim.Date < filtro.DtaInicio.Date)
            {
                throw new BeltaroException("A data final não pode ser menor que a data inicial.", null, 412);
            }

            var diferencaDatas = filtro.DtaFim.Date - filtro.DtaInicio.Date;
            // Exactly 365 days is allowed. For example, a start on 1 January and an end on 1
            // January of the next, non-leap year gives TotalDays = 365 and passes, while 366
            // throws.
            if (diferencaDatas.TotalDays > 365)
            {
                throw new BeltaroException("O período pesquisado não pode ultrapassar 365 dias (1 ano).", null, 412);
            }
            #endregion

            // The stored FTP password is passed through DeCript and placed on the parameter
            // record, so it travels with the directories and other settings handed to
            // EnviarArquivoFTP.
            var parametroSca = new ScaParametroService().ObterRegistroScaParametro(new ScaParametroBaseModel() { Empresa = filtro.Empresa, Revenda = filtro.Revenda });
            parametroSca.BiFtpSenha =
               BeltaroUtilsComponentes.DeCript(scaParametroService.ObterSenhaFtpBi(filtro.Empresa, filtro.Revenda));


            // The CSV name carries only today's date, taken at run time rather than from the
            // filter, so a second run on the same day reuses the same file name.
            string nomeArquivoCSV = "COV_Recurso_" + DateTime.Now.ToString("dd-MM-yyyy") + ".csv";
            string caminhoBasePrincipal = "";
            string caminhoBaseSecundaria = "";

            try
            {
                // Loads the report rows; an empty list ends the run here with a message and no
                // file or FTP activity.
                DadosAnexo = new ScaRelBiRecursoModulo().ObterDadosRelBiRecurso(filtro);
                if (this.DadosAnexo.Count == 0)
                    return "Nenhum registro encontrado com este Filtro";
                else
                {
                    // The counters must be filled before GeraPlanilhaExcel and GeraArquivoCSV,
                    // because both multiply them into every row's holiday and weekend columns.
                    BuscaFeriadosRecurso(filtro);
                    BuscaSabadosDomingos(filtro);

                    RetornaPlanilhaExcel planilha = GeraPlanilhaExcel(filtro);

                    // Both paths are built by plain concatenation with a backslash, so the
                    // configured directories are expected without a trailing separator.
                    caminhoBasePrincipal = parametroSca.BiFtpDiretorioArquivos + "\\" + planilha.nomeArquivo;
                    caminhoBaseSecundaria = parametroSca.BiFtpDiretorioEnvio + "\\" + planilha.nomeArquivo;
                    // The spreadsheet is saved before the CSV step, so it stays in the files
                    // directory even when the FTP step later fails.
                    SalvarArquivo(planilha.arquivoExcel, caminhoBasePrincipal);

                    if (filtro.EnviarFtp)
                    {
                        try
                        {
                            // The path variables are reassigned from the spreadsheet to the CSV,
                            // so the move below and the returned message refer to the CSV.
                            caminhoBasePrincipal = parametroSca.BiFtpDiretorioArquivos + "\\" + nomeArquivoCSV;
                            caminhoBaseSecundaria = parametroSca.BiFtpDiretorioEnvio + "\\" + nomeArquivoCSV;

                            GeraArquivoCSV(filtro, nomeArquivoCSV);
                            arquivoService.EnviarArquivoFTP(nomeArquivoCSV, parametroSca);

                            // After the upload, the CSV is moved from the files directory to the
                            // sending directory. An existing file of the same name there is
                            // deleted first, because File.Move throws when the destination already
                            // exists. If the CSV is missing from the files directory, nothing is
                            // moved, but the message still names the sending path.
                            if (File.Exists(caminhoBasePrincipal))
                            {
                                if (File.Exists(caminhoBaseSecundaria))
                                {
                                    File.Delete(caminhoBaseSecundaria);
                                }
                                File.Move(caminhoBasePrincipal, caminhoBaseSecundaria);
                            }

                            return "Arquivo " + nomeArquivoCSV + " enviado via FTP com sucesso. \n                                    Disponível em " + caminhoBaseSecundaria;
                        }
                        catch (Exception e)
                        {
                            // This exception is caught by the outer catch below and wrapped again,
                            // so an FTP error reaches the caller prefixed by both messages.
                            throw new BeltaroException("Erro ao enviar o arquivo via FTP: " + e.Message, null, 500);
                        }
                    }

                    // Reached only when FTP delivery was not requested; here caminhoBasePrincipal
                    // still points at the saved spreadsheet.
                    return "Arquivo " + planilha.nomeArquivo + " gerado com sucesso. \n                                     Disponível em " + caminhoBasePrincipal;
                }
            }
            catch (Exception e)
            {
                // Every failure after the validations, including the inner FTP wrapper, is
                // reported with status 500 and this prefix.
                throw new BeltaroException("Não foi Possivel gerar o arquivo: " + e.Message, null, 500);
            }
        }

        /// <summary>
        /// File.WriteAllBytes creates or overwrites the target, so a same-day rerun replaces the
        /// earlier spreadsheet.
        /// </summary>
        public void SalvarArquivo(byte[] arquivoBytes, string caminhoArquivo)
        {
            File.WriteAllBytes(caminhoArquivo, arquivoBytes);
        }
        /// <summary>
        /// Writes the CSV into the parameter record's files directory, which is the same location
        /// GeraRelBiRecurso later checks and moves. It reads rows from DadosAnexo, so that list
        /// must already be loaded, as GeraRelBiRecurso does.
        /// </summary>
        public void GeraArquivoCSV(ScaRelBiRecursoRequest filtros, string nomeArquivoCSV)
        {
            var scaParametroService = new ScaParametroService();
            var registroScaParametroModel = scaParametroService.ObterRegistroScaParametro(new ScaParametroBaseModel() { Empresa = filtros.Empresa, Revenda = filtros.Revenda });

            string separador = ";";
            // The append flag is false, so an existing file with the same name is truncated and
            // rewritten.
            StreamWriter criacao = new StreamWriter(registroScaParametroModel.BiFtpDiretorioArquivos + "\\" + nomeArquivoCSV, false);

            // The header is written without a line break; LinhasCSV starts each row with one, so
            // the file has no trailing newline after the last row.
            CabecalhoCSV(criacao, separador);  
            LinhasCSV(criacao, separador);
            criacao.Flush();
            criacao.Close(); 
        }

        /// <summary>
        /// Returns the xlsx bytes with a file name that follows the same date pattern as the CSV
        /// name.
        /// </summary>
        public RetornaPlanilhaExcel GeraPlanilhaExcel(ScaRelBiRecursoRequest filtros)
        {
            var nomeArquivo = "COV_Recurso_" + DateTime.Now.ToString("dd-MM-yyyy") + ".xlsx";
            var arquivoExcel = new CarregaPlanilhaExcel().GerarArquivo(this.GerarPlanilha(filtros), true);
            return new RetornaPlanilhaExcel { nomeArquivo = nomeArquivo, arquivoExcel = arquivoExcel };
        }
        /// <summary>
        /// Builds header cells in row 1 and data cells from row 2. The rows come from a fresh
        /// ObterDadosRelBiRecurso call with the same filter rather than from DadosAnexo.
        /// </summary>
        private PlanilhaExcel GerarPlanilha(ScaRelBiRecursoRequest filtros)
        {
            var DadosPlanilha = new ScaRelBiRecursoModulo().ObterDadosRelBiRecurso(filtros);

            List<InformacaoPlanilha> celulas = new List<InformacaoPlanilha>();

            CabecalhoColunas(ref celulas);
            
          // A null result leaves the sheet with only its header row.
          if (DadosPlanilha is not null)
                Linhas(ref celulas, DadosPlanilha);

            // The sheet name uses the date without dashes, unlike the file names.
            var planilha = new PlanilhaModel("COV_Recurso_"+DateTime.Now.ToString("ddMMyyyy"), celulas);
            return new PlanilhaExcel(ExcelFileExtension.SVC, planilha);
        }
        /// <summary>
        /// Counts holidays returned for the filter that fall on a weekday. Weekend holidays are
        /// skipped, so a Saturday or Sunday holiday is counted only by BuscaSabadosDomingos.
        /// </summary>
        public void BuscaFeriadosRecurso(ScaRelBiRecursoRequest filtro)
        {
            totFeriados = 0;

            DadosGerData = new ScaRelBiRecursoModulo().ObterFeriados(filtro);
            if (this.DadosGerData.Count != 0)
            {
                foreach (var linha in this.DadosGerData)
                {
                    // Example: holidays on a Wednesday and a Saturday give totFeriados = 1.
                    if (linha.DtaCalendario.DayOfWeek != DayOfWeek.Sunday && linha.DtaCalendario.DayOfWeek != DayOfWeek.Saturday)
                    {
                        totFeriados++;
                    }
                }
            }
        }

        /// <summary>
        /// Counts the Saturdays and Sundays from the start date to the end date, walking one day at
        /// a time with dataAux. Times of day are dropped first, so only the calendar days matter.
        /// </summary>
        public void BuscaSabadosDomingos(ScaRelBiRecursoRequest filtro)
        {
            totSabados = 0;
            totDomingos = 0;
            double diferenca;

            DateTime dtaInicio = filtro.DtaInicio.Date;
            dataAux = dtaInicio;

            DateTime dtaFim = filtro.DtaFim.Date;

            // The loop runs for i = 0 through diferenca inclusive, one iteration per day starting
            // at the start date. For example, with diferenca = 6 and a start on a Monday, it
            // visits Monday through Sunday and yields one Saturday and one Sunday.
            diferenca = dtaInicio.DaysBetween(dtaFim);
            for (int i = 0; i <= diferenca; i++)
            {
                if (dataAux.DayOfWeek == DayOfWeek.Sunday)
                {
                    totDomingos++;
                }
                else if (dataAux.DayOfWeek == DayOfWeek.Saturday)
                {
                    totSabados++;
                }

                dataAux = dataAux.AddDays(1);
            }
        }
        /// <summary>
        /// Writes the 29 column names separated by the separator, with none after the last name.
        /// The order must match the values written by LinhasCSV and the columns in
        /// CabecalhoColunas.
        /// </summary>
        private void CabecalhoCSV(StreamWriter criacao, string separador)
        {
            criacao.Write("Dealer_Id");
            criacao.Write(separador);
            criacao.Write("Data_Base");
            criacao.Write(separador);
            criacao.Write("Mecanico");
            criacao.Write(separador);
            criacao.Write("Horas_Disponiveis");
            criacao.Write(separador);
            criacao.Write("Horas_Vendidas");
            criacao.Write(separador);
            criacao.Write("Horas_Aplicadas");
            criacao.Write(separador);
            criacao.Write("Horas_Internas");
            criacao.Write(separador);
            criacao.Write("Horas_Externas");
            criacao.Write(separador);
            criacao.Write("Horas_Extra");
            criacao.Write(separador);
            criacao.Write("Horas_Ociosas");
            criacao.Write(separador);
            criacao.Write("Horas_Indisponiveis");
            criacao.Write(separador);
            criacao.Write("Indisp_Treinamento");
            criacao.Write(separador);
            criacao.Write("Indisp_Scania_Assistance");
            criacao.Write(separador);
            criacao.Write("Indisp_Compensacao_de_Horas");
            criacao.Write(separador);
            criacao.Write("Indisp_Servicos_Externos");
            criacao.Write(separador);
            criacao.Write("Indisp_Ferias");
            criacao.Write(separador);
            criacao.Write("Indisp_Afastamento");
            criacao.Write(separador);
            criacao.Write("Indisp_Demissao");
            criacao.Write(separador);
            criacao.Write("Indisp_Deslocamento");
            criacao.Write(separador);
            criacao.Write("Indisp_Outros");
            criacao.Write(separador);
            criacao.Write("Horas_Nao_Trabalhadas_Feriado");
            criacao.Write(separador);
            criacao.Write("Horas_Nao_Trabalhadas_FDS");
            criacao.Write(separador);
            criacao.Write("Produtividade");
            criacao.Write(separador);
            criacao.Write("Eficiencia");
            criacao.Write(separador);
            criacao.Write("Marca");
            criacao.Write(separador);
            criacao.Write("Codigo_Equipe");
            criacao.Write(separador);
            criacao.Write("Descricao_Equipe");
            criacao.Write(separador);
            criacao.Write("Codigo_Equipe_Padrao");
            criacao.Write(separador);
            criacao.Write("Descricao_Equipe_Padrao");
        }

        /// <summary>
        /// Writes one line per row in DadosAnexo, in the same 29-column order as the header. Each
        /// value is followed by the separator except the last one.
        /// </summary>
        private void LinhasCSV(StreamWriter criacao, string separador)
        {
            foreach (var item in this.DadosAnexo)
            {
                // The line break comes before each row, which ends the header line; an empty
                // DadosAnexo leaves the file with the header only.
                criacao.Write(criacao.NewLine);

                //Dealer_Id
                criacao.Write(item.DealerId.TrimStart('0'));
                criacao.Write(separador);

                //Data_Base
                var dataBase = item.DateBase.ToString("d");
                // The "d" format is the current culture's short date, unlike the fixed dd/MM/yyyy
                // format used for the spreadsheet cell.
                criacao.Write(dataBase);
                criacao.Write(separador);

                //Mecanico
                criacao.Write(item.Mecanico);
                criacao.Write(separador);

                //Horas_Disponiveis
                var jornada01 = item.FinalTurno01 - item.InicioTurno01 - (item.FinalIntervalo01 - item.InicioIntervalo01);
                // Available hours are the length of each of the two shifts minus its break,
                // summed. For example, a shift from 08:00 to 17:00 with a break from 12:00 to
                // 13:00 gives 9h − 1h = 480 minutes, which is 8 hours; a second shift with all
                // times equal adds nothing. The result is then rounded through RoundToCNP.
                var jornada02 = item.FinalTurno02 - item.InicioTurno02 - (item.FinalIntervalo02 - item.InicioIntervalo02);
                var jornada = jornada01 + jornada02;
                var horasDisponiveis = jornada.TotalMinutes/60d;
                horasDisponiveis = horasDisponiveis.RoundToCNP(-2);
                // StreamWriter.Write(double) formats with the writer's culture, so the decimal
                // separator depends on the machine's locale; it must not be the semicolon used as
                // the column separator.
                criacao.Write(horasDisponiveis);
                criacao.Write(separador);

                //Horas_Vendidas
                criacao.Write((double)item.HorasVendidas);
                criacao.Write(separador);

                //Horas_Aplicadas
                criacao.Write((double)item.HorasAplicadas);
                criacao.Write(separador);

                //Horas_Internas
                criacao.Write((double)item.HorasInternas);
                criacao.Write(separador);

                //Horas_Externas
                criacao.Write("0");
                criacao.Write(separador);

                //Horas_Extra
                criacao.Write((double)item.HorasExtras);
                criacao.Write(separador);

                //Horas_Ociosas
                criacao.Write((double)item.HorasOciosas);
                criacao.Write(separador);

                //Horas_Indisponiveis
                var IndFuncDemitido = 0d;
                // When the mechanic has an inactivation date and this row's date is on or after
                // it, the whole day's available hours count as unavailable under the dismissal
                // column. For example, with inactivation on the 10th, the row for the 12th with 8
                // available hours adds 8.
                if (item.DtaInativacao.HasValue)
                {
                    if(item.DateBase >= item.DtaInativacao.GetValueOrDefault())
                    {
                        IndFuncDemitido = (double)horasDisponiveis;
                    }
                }

                var horasIndisponiveis = 0d;
                // The unavailable total is the sum of the nine unavailability columns that follow,
                // including the computed dismissal value, so each of those columns must stay in
                // this sum if the layout changes.
                horasIndisponiveis = (double)(item.IndispTreinamento +
                                        item.IndispScaniaAssistance +
                                        item.IndispCompensacaoDeHoras +
                                        item.IndispServicosExternos +
                                        item.IndispFerias +
                                        item.IndispAfastamento +
                                        IndFuncDemitido +
                                        item.IndispDeslocamento +
                                        item.IndispOutros);
                criacao.Write(horasIndisponiveis);
                criacao.Write(separador);

                //Indisp_Treinamento
                criacao.Write((double)item.IndispTreinamento);
                criacao.Write(separador);

                //Indisp_Scania_Assistance
                criacao.Write((double)item.IndispScaniaAssistance);
                criacao.Write(separador);

                //Indisp_Compensacao_de_Horas
                criacao.Write((double)item.IndispCompensacaoDeHoras);
                criacao.Write(separador);

                //Indisp_Servicos_Externos
                criacao.Write((double)item.IndispServicosExternos);
                criacao.Write(separador);

                //Indisp_Ferias
                criacao.Write((double)item.IndispFerias);
                criacao.Write(separador);

                //Indisp_Afastamento
                criacao.Write((double)item.IndispAfastamento);
                criacao.Write(separador);

                //Indisp_Demissao
                criacao.Write((double)IndFuncDemitido);
                criacao.Write(separador);

                //Indisp_Deslocamento
                criacao.Write((double)item.IndispDeslocamento);
                criacao.Write(separador);

                //Indisp_Outros
                criacao.Write((double)item.IndispOutros);
                criacao.Write(separador);

                //Horas_Nao_Trabalhadas_Feriado
                var ferFilial = 0d;
                // Holiday hours are the row's available hours times the period-wide weekday
                // holiday count; for example, 8 hours × 2 holidays = 16.
                if (totFeriados != 0)
                {
                    ferFilial = (double)(horasDisponiveis * totFeriados);
                }
                else
                    ferFilial = 0;

                criacao.Write(ferFilial);
                criacao.Write(separador);

                //Horas_Nao_Trabalhadas_FDS
                var jornadaSab = item.FinalTurno01Sabado - item.InicioTurno01Sabado - (item.FinalIntervalo01Sabado - item.InicioIntervalo01Sabado);
                // Saturday hours come from the single Saturday shift minus its break. Sundays
                // count the full weekday hours as not worked, and Saturdays count only the part of
                // the weekday hours not covered by the Saturday shift. Example: 8 weekday hours, a
                // 4-hour Saturday, 4 Sundays and 4 Saturdays give 4×8 + 4×(8−4) = 48.
                var horasSabado = jornadaSab.TotalMinutes / 60d;
                horasSabado = horasSabado.RoundToCNP(-2);
                var diffHoras = horasDisponiveis - horasSabado;
                var horasNaoTrabalhadasFDS = (double)(totDomingos * horasDisponiveis + totSabados * diffHoras);
                criacao.Write(horasNaoTrabalhadasFDS);
                criacao.Write(separador);

                //Produtividade
                var produtividade = (item.HorasAplicadas / horasDisponiveis) * 100;
                // Productivity is applied hours as a percentage of available hours; 6 applied over
                // 8 available gives 75. Efficiency, next, is taken from the row as is, only
                // rounded.
                produtividade = produtividade.RoundToCNP(-2);
                criacao.Write((double)produtividade);
                criacao.Write(separador);

                //Eficiencia
                var eficiencia = item.Eficiencia.RoundToCNP(-2);
                criacao.Write((double)eficiencia);
                criacao.Write(separador);

                //Marca
                criacao.Write(item.Marca);
                criacao.Write(separador);

                //Codigo_Equipe
                criacao.Write(item.CodigoEquipe);
                criacao.Write(separador);

                //Descricao_Equipe
                criacao.Write(item.DescricaoEquipe);
                criacao.Write(separador);

                //Codigo_Equipe_Padrao
                criacao.Write("");
                // The two default-team columns are always written blank, and Horas_Externas above
                // is always the text 0.
                criacao.Write(separador);

                //Descricao_Equipe_Padrao
                criacao.Write("");
            }
        }

        /// <summary>
        /// Fills row 1 with 29 header cells in the same order and with the same names as
        /// CabecalhoCSV, except that the first name is cased Dealer_ID here.
        /// </summary>
        private void CabecalhoColunas(ref List<InformacaoPlanilha> celulas)
        {
            int linha = 1;

            celulas.Add(new InformacaoPlanilha(linha, 1, ExcelStyle.BELTARO_HEAD_BLUE_SQUARE, "Dealer_ID", true));
            celulas.Add(new InformacaoPlanilha(linha, 2, ExcelStyle.BELTARO_HEAD_BLUE_SQUARE, "Data_Base", true));
            celulas.Add(new InformacaoPlanilha(linha, 3, ExcelStyle.BELTARO_HEAD_BLUE_SQUARE, "Mecanico", true));
            celulas.Add(new InformacaoPlanilha(linha, 4, ExcelStyle.BELTARO_HEAD_BLUE_SQUARE, "Horas_Disponiveis", true));
            celulas.Add(new InformacaoPlanilha(linha, 5, ExcelStyle.BELTARO_HEAD_BLUE_SQUARE, "Horas_Vendidas", true));
            celulas.Add(new InformacaoPlanilha(linha, 6, ExcelStyle.BELTARO_HEAD_BLUE_SQUARE, "Horas_Aplicadas", true));
            celulas.Add(new InformacaoPlanilha(linha, 7, ExcelStyle.BELTARO_HEAD_BLUE_SQUARE, "Horas_Internas", true));
            celulas.Add(new InformacaoPlanilha(linha, 8, ExcelStyle.BELTARO_HEAD_BLUE_SQUARE, "Horas_Externas", true));
            celulas.Add(new InformacaoPlanilha(linha, 9, ExcelStyle.BELTARO_HEAD_BLUE_SQUARE, "Horas_Extra", true));
            celulas.Add(new InformacaoPlanilha(linha, 10, ExcelStyle.BELTARO_HEAD_BLUE_SQUARE, "Horas_Ociosas", true));
            celulas.Add(new InformacaoPlanilha(linha, 11, ExcelStyle.BELTARO_HEAD_BLUE_SQUARE, "Horas_Indisponiveis", true));
            celulas.Add(new InformacaoPlanilha(linha, 12, ExcelStyle.BELTARO_HEAD_BLUE_SQUARE, "Indisp_Treinamento", true));
            celulas.Add(new InformacaoPlanilha(linha, 13, ExcelStyle.BELTARO_HEAD_BLUE_SQUARE, "Indisp_Scania_Assistance", true));
            celulas.Add(new InformacaoPlanilha(linha, 14, ExcelStyle.BELTARO_HEAD_BLUE_SQUARE, "Indisp_Compensacao_de_Horas", true));
            celulas.Add(new InformacaoPlanilha(linha, 15, ExcelStyle.BELTARO_HEAD_BLUE_SQUARE, "Indisp_Servicos_Externos", true));
            celulas.Add(new InformacaoPlanilha(linha, 16, ExcelStyle.BELTARO_HEAD_BLUE_SQUARE, "Indisp_Ferias", true));
            celulas.Add(new InformacaoPlanilha(linha, 17, ExcelStyle.BELTARO_HEAD_BLUE_SQUARE, "Indisp_Afastamento", true));
            celulas.Add(new InformacaoPlanilha(linha, 18, ExcelStyle.BELTARO_HEAD_BLUE_SQUARE, "Indisp_Demissao", true));
            celulas.Add(new InformacaoPlanilha(linha, 19, ExcelStyle.BELTARO_HEAD_BLUE_SQUARE, "Indisp_Deslocamento", true));
            celulas.Add(new InformacaoPlanilha(linha, 20, ExcelStyle.BELTARO_HEAD_BLUE_SQUARE, "Indisp_Outros", true));
            celulas.Add(new InformacaoPlanilha(linha, 21, ExcelStyle.BELTARO_HEAD_BLUE_SQUARE, "Horas_Nao_Trabalhadas_Feriado", true));
            celulas.Add(new InformacaoPlanilha(linha, 22, ExcelStyle.BELTARO_HEAD_BLUE_SQUARE, "Horas_Nao_Trabalhadas_FDS", true));
            celulas.Add(new InformacaoPlanilha(linha, 23, ExcelStyle.BELTARO_HEAD_BLUE_SQUARE, "Produtividade", true));
            celulas.Add(new InformacaoPlanilha(linha, 24, ExcelStyle.BELTARO_HEAD_BLUE_SQUARE, "Eficiencia", true));
            celulas.Add(new InformacaoPlanilha(linha, 25, ExcelStyle.BELTARO_HEAD_BLUE_SQUARE, "Marca", true));
            celulas.Add(new InformacaoPlanilha(linha, 26, ExcelStyle.BELTARO_HEAD_BLUE_SQUARE, "Codigo_Equipe", true));
            celulas.Add(new InformacaoPlanilha(linha, 27, ExcelStyle.BELTARO_HEAD_BLUE_SQUARE, "Descricao_Equipe", true));
            celulas.Add(new InformacaoPlanilha(linha, 28, ExcelStyle.BELTARO_HEAD_BLUE_SQUARE, "Codigo_Equipe_Padrao", true));
            celulas.Add(new InformacaoPlanilha(linha, 29, ExcelStyle.BELTARO_HEAD_BLUE_SQUARE, "Descricao_Equipe_Padrao", true));
        }

        /// <summary>
        /// Appends one row of 29 cells per result, starting at sheet row 2, using the same formulas
        /// as LinhasCSV. A formula changed in one place must also be changed in the other, or the
        /// spreadsheet and the CSV will disagree.
        /// </summary>
        private void Linhas(ref List<InformacaoPlanilha> celulas, List<ScaRelBiRecursoResult> linhas)
        {
            // Row 1 holds the headers written by CabecalhoColunas, so data starts at row 2.
            var linha = 2;
            foreach (var row in linhas)
            {
                //Dealer_ID
                celulas.Add(new InformacaoPlanilha(linha, 1, ExcelStyle.BELTARO_CELL_WHITE_BORDER_LEFT, row.DealerId.TrimStart('0'),  true));

                //Data_Base
                celulas.Add(new InformacaoPlanilha(linha, 2, ExcelStyle.BELTARO_CELL_WHITE_BORDER_LEFT, row.DateBase, "dd/MM/yyyy"));

                //Mecanico
                celulas.Add(new InformacaoPlanilha(linha, 3, ExcelStyle.BELTARO_CELL_WHITE_BORDER_LEFT, row.Mecanico,true));

                //Horas_Disponiveis
                var jornada01 = row.FinalTurno01 - row.InicioTurno01 - (row.FinalIntervalo01 - row.InicioIntervalo01);
                // Same shift-minus-break calculation as in the CSV: 08:00 to 17:00 with a one-hour
                // break gives 8.
                var jornada02 = row.FinalTurno02 - row.InicioTurno02 - (row.FinalIntervalo02 - row.InicioIntervalo02);
                var jornada = jornada01 + jornada02;
                var horasDisponiveis = jornada.TotalMinutes / 60d;
                horasDisponiveis = horasDisponiveis.RoundToCNP(-2);
                celulas.Add(
                    new InformacaoPlanilha(linha, 4, ExcelStyle.BELTARO_CELL_WHITE_BORDER_LEFT, horasDisponiveis,
                        true));

                //Horas_Vendidas
                celulas.Add(
                    new InformacaoPlanilha(linha, 5, ExcelStyle.BELTARO_CELL_WHITE_BORDER_LEFT,
                        (double)row.HorasVendidas, true));

                //Horas_Aplicadas
                celulas.Add(
                    new InformacaoPlanilha(linha, 6, ExcelStyle.BELTARO_CELL_WHITE_BORDER_LEFT,
                        (double)row.HorasAplicadas, true));

                //Horas_Internas
                celulas.Add(
                    new InformacaoPlanilha(linha, 7, ExcelStyle.BELTARO_CELL_WHITE_BORDER_LEFT,
                        (double)row.HorasInternas, true));

                //Horas_Externas
                celulas.Add(new InformacaoPlanilha(linha, 8, ExcelStyle.BELTARO_CELL_WHITE_BORDER_LEFT, "0",
                    true));

                //Horas_Extra
                celulas.Add(
                    new InformacaoPlanilha(linha, 9, ExcelStyle.BELTARO_CELL_WHITE_BORDER_LEFT,
                        (double)row.HorasExtras, true));

                //Horas_Ociosas
                celulas.Add(
                    new InformacaoPlanilha(linha, 10, ExcelStyle.BELTARO_CELL_WHITE_BORDER_LEFT,
                        (double)row.HorasOciosas, true));

                //Horas_Indisponiveis
                var IndFuncDemitido = 0d;
                // A row dated on or after the inactivation date puts all its available hours into
                // Indisp_Demissao, and therefore into the total below.
                if (row.DtaInativacao.HasValue)
                {
                    if (row.DateBase >= row.DtaInativacao.GetValueOrDefault())
                    {
                        IndFuncDemitido = (double)horasDisponiveis;
                    }
                }

                var horasIndisponiveis = 0d;
                // The sum uses the same nine parts as the CSV's Horas_Indisponiveis, with the
                // computed dismissal value in place of a stored one.
                horasIndisponiveis = (double)(row.IndispTreinamento +
                                        row.IndispScaniaAssistance +
                                        row.IndispCompensacaoDeHoras +
                                        row.IndispServicosExternos +
                                        row.IndispFerias +
                                        row.IndispAfastamento +
                                        IndFuncDemitido +
                                        row.IndispDeslocamento +
                                        row.IndispOutros);

                celulas.Add(
                    new InformacaoPlanilha(linha, 11, ExcelStyle.BELTARO_CELL_WHITE_BORDER_LEFT, horasIndisponiveis,
                        true));



                //Indisp_Treinamento
                celulas.Add(
                    new InformacaoPlanilha(linha, 12, ExcelStyle.BELTARO_CELL_WHITE_BORDER_LEFT,
                        (double)row.IndispTreinamento, true));

                //Indisp_Scania_Assistance
                celulas.Add(
                    new InformacaoPlanilha(linha, 13, ExcelStyle.BELTARO_CELL_WHITE_BORDER_LEFT,
                        (double)row.IndispScaniaAssistance, true));

                //Indisp_Compensacao_de_Horas
                celulas.Add(
                    new InformacaoPlanilha(linha, 14, ExcelStyle.BELTARO_CELL_WHITE_BORDER_LEFT,
                        (double)row.IndispCompensacaoDeHoras, true));

                //Indisp_Servicos_Externos
                celulas.Add(
                    new InformacaoPlanilha(linha, 15, ExcelStyle.BELTARO_CELL_WHITE_BORDER_LEFT,
                        (double)row.IndispServicosExternos, true));

                //Indisp_Ferias
                celulas.Add(
                    new InformacaoPlanilha(linha, 16, ExcelStyle.BELTARO_CELL_WHITE_BORDER_LEFT,
                        (double)row.IndispFerias, true));

                //Indisp_Afastamento
                celulas.Add(
                    new InformacaoPlanilha(linha, 17, ExcelStyle.BELTARO_CELL_WHITE_BORDER_LEFT,
                        (double)row.IndispAfastamento, true));

                //Indisp_Demissao
                celulas.Add(
                    new InformacaoPlanilha(linha, 18, ExcelStyle.BELTARO_CELL_WHITE_BORDER_LEFT,
                        (double)IndFuncDemitido, true));

                //Indisp_Deslocamento
                celulas.Add(
                    new InformacaoPlanilha(linha, 19, ExcelStyle.BELTARO_CELL_WHITE_BORDER_LEFT,
                        (double)row.IndispDeslocamento, true));

                //Indisp_Outros
                celulas.Add(
                    new InformacaoPlanilha(linha, 20, ExcelStyle.BELTARO_CELL_WHITE_BORDER_LEFT,
                        (double)row.IndispOutros, true));

                //Horas_Nao_Trabalhadas_Feriado
                var ferFilial = 0d;
                // The holiday and weekend columns depend on the instance counters, so they are
                // only meaningful after BuscaFeriadosRecurso and BuscaSabadosDomingos have run for
                // the same filter.
                if (totFeriados != 0)
                {
                    ferFilial = (double)(horasDisponiveis * totFeriados);
                }
                else
                    ferFilial = 0;

                celulas.Add(
                    new InformacaoPlanilha(linha, 21, ExcelStyle.BELTARO_CELL_WHITE_BORDER_LEFT,
                        ferFilial, true));

                //Horas_Nao_Trabalhadas_FDS
                var jornadaSab = row.FinalTurno01Sabado - row.InicioTurno01Sabado - (row.FinalIntervalo01Sabado - row.InicioIntervalo01Sabado);
                // Sundays count the full available hours and Saturdays count the weekday hours
                // minus the Saturday shift; with 8 and 4 hours, each Saturday adds 4.
                var horasSabado = jornadaSab.TotalMinutes / 60d;
                horasSabado = horasSabado.RoundToCNP(-2);
                var diffHoras = horasDisponiveis - horasSabado;
                var horasNaoTrabalhadasFDS = (double)(totDomingos * horasDisponiveis + totSabados * diffHoras);
                celulas.Add(
                    new InformacaoPlanilha(linha, 22, ExcelStyle.BELTARO_CELL_WHITE_BORDER_LEFT,
                        horasNaoTrabalhadasFDS, true));

                //Produtividade
                var produtividade = (row.HorasAplicadas / horasDisponiveis) * 100;
                // Applied hours divided by available hours, times 100, then rounded; for example,
                // 6 over 8 gives 75.
                produtividade = produtividade.RoundToCNP(-2);
                celulas.Add(
                   new InformacaoPlanilha(linha, 23, ExcelStyle.BELTARO_CELL_WHITE_BORDER_LEFT,
                       (double)produtividade, true));

                //Eficiencia
                var eficiencia = row.Eficiencia.RoundToCNP(-2);
                celulas.Add(
                   new InformacaoPlanilha(linha, 24, ExcelStyle.BELTARO_CELL_WHITE_BORDER_LEFT,
                       (double)eficiencia, true));

                //Marca
                celulas.Add(
                    new InformacaoPlanilha(linha, 25, ExcelStyle.BELTARO_CELL_WHITE_BORDER_LEFT, row.Marca, true));

                //Codigo_Equipe
                celulas.Add(
                    new InformacaoPlanilha(linha, 26, ExcelStyle.BELTARO_CELL_WHITE_BORDER_LEFT, row.CodigoEquipe,true));

                //Descricao_Equipe
                celulas.Add(
                    new InformacaoPlanilha(linha, 27, ExcelStyle.BELTARO_CELL_WHITE_BORDER_LEFT, row.DescricaoEquipe, true));

                //Codigo_Equipe_Padrao
                celulas.Add(new InformacaoPlanilha(linha, 28, ExcelStyle.BELTARO_CELL_WHITE_BORDER_LEFT, "", true));

                //Descricao_Equipe_Padrao
                celulas.Add(new InformacaoPlanilha(linha, 29, ExcelStyle.BELTARO_CELL_WHITE_BORDER_LEFT, "", true));

                // Advances to the next sheet row so each result occupies its own row below the
                // header.
                linha++;
            }
        }
    }
}
