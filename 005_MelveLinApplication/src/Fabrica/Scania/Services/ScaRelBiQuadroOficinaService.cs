/*
 * Builds a report of calendar and shift-time rows for one company and branch (Empresa, Revenda)
 * over a date range. It saves the rows as an .xlsx file and, when asked, also as a
 * semicolon-separated CSV that ArquivoService uploads by FTP. The scheduled entry point reads the
 * period and company from a stored JSON configuration and calls the report method with FTP turned
 * on. The report method checks the period, loads the rows into the DadosAnexo field, writes the
 * spreadsheet to the configured BI directory, and then writes the CSV from that field. Both files
 * have fixed names, so each run overwrites the last output, and errors are wrapped in
 * BeltaroException at each level, so messages gather prefixes on the way up.
 */
using MelveLin.Fabrica.Ixrano.Modulos;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.DTO.Results.Fabrica.Scania;
using MelveLin.DTO.Results.Fabrica.Ixrano;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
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
    /// State is kept per instance in DadosAnexo, so one instance should not serve overlapping runs:
    /// a second run replaces the rows that the first may still be writing to CSV.
    /// </summary>
    public class ScaRelBiQuadroOficinaService : BaseModulo
    {
        /// <summary>
        /// Used only to fetch the encrypted BI FTP password; the parameter record itself is read
        /// through new ScaParametroService instances.
        /// </summary>
        ScaParametroService scaParametroService = new ScaParametroService();
        GerAgendamentoBaseModulo agendamentoModulo = new GerAgendamentoBaseModulo(null);
        /// <summary>
        /// Checks the target directory for a scheduled run and later uploads the CSV.
        /// </summary>
        ScaArquivoService ArquivoService = new ScaArquivoService();
        /// <summary>
        /// Rows of the current run, filled by GeraRelBiQuadroOficina and read by LinhasCSV; it
        /// stays null until the first query, so the CSV methods depend on that call coming first.
        /// </summary>
        private List<ScaRelBiQuadroOficinaResult> DadosAnexo;
        /// <summary>
        /// Returns false when ValidaDiretorio rejects the job's company and branch, and true once
        /// generation ends, even when no rows matched, because the message from
        /// GeraRelBiQuadroOficina is discarded.
        /// </summary>
        public bool ExeGeraRelBiQuadroOficina(int menu, int contador)
        {
            // Only the first job returned is used, and indexing element 0 assumes the lookup
            // yields at least one entry.
            GerAgendamentoModel agendamento = agendamentoModulo.ObterAgendamentos(menu, contador, null)[0];

            if (ArquivoService.ValidaDiretorio(agendamento.Empresa, agendamento.Revenda))
            {
                // Configuracao holds UTF-8 JSON bytes; Empresa and Revenda go through int.Parse on
                // their text, so a non-numeric value throws FormatException here, outside the try
                // below.
                IDictionary parametros = JsonConvert.DeserializeObject<IDictionary>(Encoding.UTF8.GetString(agendamento.Configuracao));
                // EnviarFtp is forced to true, so a scheduled run that finds rows always writes
                // and uploads the CSV after the spreadsheet.
                ScaRelBiRequest filtroRelatorio = new ScaRelBiRequest
                {
                    Empresa = int.Parse(parametros["Empresa"].ToString()),
                    Revenda = int.Parse(parametros["Revenda"].ToString()),
                    DtaInicio = Convert.ToDateTime(parametros["DtaInicio"] ?? ""),
                    DtaFim = Convert.ToDateTime(parametros["DtaFim"] ?? ""),
                    EnviarFtp = true
                };

                try
                {
                    GeraRelBiQuadroOficina(filtroRelatorio);
                }
                catch (Exception Error)
                {
                    // Every failure of the report is wrapped again here with status 412, including
                    // the period checks and the FTP error that is already wrapped twice, so an FTP
                    // failure reaches the caller with three message prefixes.
                    throw new BeltaroException("Ocorreu um erro ao executar a geração do relatório Agendamento Servicos: " + Error.Message, null, 412);
                }
                return true;
            }

            return false;
        }
        /// <summary>
        /// This checks the period, loads the rows, saves the spreadsheet, and optionally writes and
        /// sends the CSV. It returns a message for the user. Any failure comes back as a
        /// BeltaroException.
        /// </summary>
        public string GeraRelBiQuadroOficina(ScaRelBiRequest filtro)
        {
            // Only the date parts are compared, so times of day in the filter never cause a
            // rejection or change the day count.
            if (filtro.DtaFim.Date < filtro.DtaInicio.Date)
                throw new BeltaroException("A data final não pode ser menor que a data inicial.", null, 412);

            // The span counts whole days: a start and end 365 days apart pass and 366 apart fail,
            // so with both ends included the longest accepted range covers 366 calendar days.
            if ((filtro.DtaFim.Date - filtro.DtaInicio.Date).TotalDays > 365)
                throw new BeltaroException("O período pesquisado não pode ultrapassar 365 dias (1 ano).", null, 412);

            // This record supplies BiFtpDiretorioArquivos, where both files are written, and is
            // later passed to the FTP upload with the decrypted password set on it.
            ScaParametroModel scaParametroModel = new ScaParametroService().ObterRegistroScaParametro(new ScaParametroBaseModel
            {
                Empresa = filtro.Empresa,
                Revenda = filtro.Revenda
            }, transaction: null);

            // The password is fetched apart from the parameter record and decrypted onto this
            // in-memory model, which is the object EnviarArquivoFTP receives.
            scaParametroModel.BiFtpSenha = MelveLin.Utils.BeltaroUtilsComponentes.DeCript(scaParametroService.ObterSenhaFtpBi(filtro.Empresa, filtro.Revenda, null));

            // The name is fixed, so each run overwrites the previous CSV in the BI directory.
            string nomeArquivoCSV = "Quadro_Horario_Oficina.csv";
            try
            {
                // The rows go into the field rather than a local because LinhasCSV reads them from
                // DadosAnexo.
                DadosAnexo = new MelveLin.Fabrica.Ixrano.Modulos.ScaRelBiQuadroOficinaModulo().ObterDadosRelBiQuadroOficina(filtro, transaction: null);

                // With no rows neither file is written, so any files already in the directory are
                // left as they were.
                if (DadosAnexo.Count == 0)
                    return "Nenhum registro encontrado com este Filtro";

                // GeraPlanilhaExcel queries the rows again instead of reusing DadosAnexo, so the
                // spreadsheet and the CSV come from two separate reads with the same filter.
                RetornaPlanilhaExcel planilha = GeraPlanilhaExcel(filtro);

                // The directory and file name are joined with a literal backslash, which assumes a
                // Windows-style path.
                string filePath = scaParametroModel.BiFtpDiretorioArquivos + @"\" + planilha.nomeArquivo;
                SalvarArquivo(planilha.arquivoExcel, filePath);

                if (filtro.EnviarFtp == true)
                {
                    try
                    {
                        // This must run after DadosAnexo is filled above; the CSV lands in the
                        // same BI directory as the spreadsheet before the upload is asked for it
                        // by name.
                        GeraArquivoCSV(filtro, nomeArquivoCSV);
                        ArquivoService.EnviarArquivoFTP(nomeArquivoCSV, scaParametroModel);
                        // The verbatim interpolated string spans two source lines, so the returned
                        // message holds a line break followed by the indentation spaces before
                        // Disponível.
                        return "Arquivo " + nomeArquivoCSV + $@" enviado via FTP com sucesso. 
                                    Disponível em {scaParametroModel.BiFtpDiretorioArquivos}\{nomeArquivoCSV}";
                    }
                    catch (Exception error)
                    {
                        // This BeltaroException, with status 500, is thrown inside the outer try.
                        // The outer catch then wraps it a second time, so the final message
                        // carries both prefixes.
                        throw new BeltaroException("Erro ao enviar o arquivo via FTP: " + error.Message, null, 500);
                    }
                }
                // Same verbatim layout as the FTP message: the line break and leading spaces are
                // part of the text shown to the user.
                return $@"Arquivo " + planilha.nomeArquivo + $@" gerado com sucesso. 
                                     Disponível em {filePath}";

            }
            catch (Exception error)
            {
                // Wraps everything from the data query through the upload with status 500; the
                // period checks and parameter lookups above sit outside this try.
                throw new BeltaroException("Não foi Possivel gerar o arquivo: " + error.Message, null, 500);
            }
        }
        /// <summary>
        /// File.WriteAllBytes creates the file or replaces all of its contents, and the directory
        /// must already exist.
        /// </summary>
        public void SalvarArquivo(byte[] arquivoBytes, string caminhoArquivo)
        {
            File.WriteAllBytes(caminhoArquivo, arquivoBytes);
        }
        /// <summary>
        /// Reads the parameter record again only for the output directory and relies on DadosAnexo
        /// being filled by GeraRelBiQuadroOficina; called on its own while the field is still null,
        /// the row loop throws NullReferenceException.
        /// </summary>
        public void GeraArquivoCSV(ScaRelBiRequest filtros, string nomeArquivoCSV)
        {
            string separador = ";";
            ScaParametroModel scaParametroModel = new ScaParametroService().ObterRegistroScaParametro(new ScaParametroBaseModel
            {
                Empresa = filtros.Empresa,
                Revenda = filtros.Revenda
            }, transaction: null);

            // Passing false for append truncates an existing file, and this constructor encodes
            // text as UTF-8 without a byte order mark, which matters for the accented header
            // labels.
            StreamWriter criacao = new StreamWriter(scaParametroModel.BiFtpDiretorioArquivos + @"\" + nomeArquivoCSV, false);

            // The header goes first with no line break after it, because each row writes its own
            // leading line break.
            CabecalhoCSV(criacao, separador);

            LinhasCSV(criacao, separador);

            // Flush writes any buffered text before Close releases the file, and the upload runs
            // right after this method returns.
            criacao.Flush();

            criacao.Close();
        }
        /// <summary>
        /// Pairs the fixed .xlsx name with the bytes that CarregaPlanilhaExcel produces from the
        /// cell list built in GerarPlanilha.
        /// </summary>
        public RetornaPlanilhaExcel GeraPlanilhaExcel(ScaRelBiRequest filtros)
        {
            RetornaPlanilhaExcel retorno = new RetornaPlanilhaExcel();
            retorno.nomeArquivo = "Quadro_Horario_Oficina.xlsx";
            retorno.arquivoExcel = new CarregaPlanilhaExcel().GerarArquivo(GerarPlanilha(filtros), true);
            return retorno;
        }
        /// <summary>
        /// Builds one sheet named Quadro_Horario_Oficina with header cells in row 1 and one row per
        /// record from row 2; a null query result gives a sheet with only the header.
        /// </summary>
        private PlanilhaExcel GerarPlanilha(ScaRelBiRequest filtros)
        {
            List<ScaRelBiQuadroOficinaResult> registros = new MelveLin.Fabrica.Ixrano.Modulos.ScaRelBiQuadroOficinaModulo().ObterDadosRelBiQuadroOficina(filtros, transaction: null);
            List<InformacaoPlanilha> celulas = new List<InformacaoPlanilha>();

            CabecalhoColunas(ref celulas);

            if (registros != null)
                Linhas(ref celulas, registros);

            return new PlanilhaExcel(ExcelFileExtension.xlsx,
                new PlanilhaModel("Quadro_Horario_Oficina", celulas));
        }
        /// <summary>
        /// Writes 31 labels on the first line with no separator after the last one; their order
        /// must match the value order in LinhasCSV, since readers match columns by position.
        /// </summary>
        private void CabecalhoCSV(StreamWriter criacao, string separador)
        {
            criacao.Write("Data_Base"); criacao.Write(separador);
            criacao.Write("Dealer_ID"); criacao.Write(separador);
            criacao.Write("Ano"); criacao.Write(separador);
            criacao.Write("Mês"); criacao.Write(separador);
            criacao.Write("Quarter"); criacao.Write(separador);
            criacao.Write("SemanaAno"); criacao.Write(separador);
            criacao.Write("SemanaMês"); criacao.Write(separador);
            criacao.Write("MêsNome"); criacao.Write(separador);
            criacao.Write("Mês-Ano"); criacao.Write(separador);
            criacao.Write("DiaNome"); criacao.Write(separador);
            criacao.Write("QuarterNum"); criacao.Write(separador);
            criacao.Write("Feriados_Nacionais"); criacao.Write(separador);
            criacao.Write("Feriados_Locais"); criacao.Write(separador);
            criacao.Write("FDS/Feriados"); criacao.Write(separador);
            criacao.Write("Total Sábados"); criacao.Write(separador);
            criacao.Write("Total Feriados"); criacao.Write(separador);
            criacao.Write("Total dias úteis"); criacao.Write(separador);
            criacao.Write("WEEK-YEAR"); criacao.Write(separador);
            criacao.Write("Início_Expediente"); criacao.Write(separador);
            criacao.Write("Almoço_IN"); criacao.Write(separador);
            criacao.Write("Almoço_OUT"); criacao.Write(separador);
            criacao.Write("Término_Expediente"); criacao.Write(separador);
            criacao.Write("Segundo_Turno_IN"); criacao.Write(separador);
            criacao.Write("Segundo_Turno_OUT"); criacao.Write(separador);
            criacao.Write("Jantar_IN"); criacao.Write(separador);
            criacao.Write("Jantar_OUT"); criacao.Write(separador);
            criacao.Write("Terceiro_Turno_IN2"); criacao.Write(separador);
            criacao.Write("Terceiro_Turno_OUT3"); criacao.Write(separador);
            criacao.Write("Jantar_3oTurn_IN"); criacao.Write(separador);
            criacao.Write("Jantar_3oTurn_OUT"); criacao.Write(separador);
            criacao.Write("Data_Hora_Ultima_Atualizacao");
        }
        /// <summary>
        /// Each row starts with the writer's NewLine, so the file ends right after the last row
        /// with no trailing line break.
        /// </summary>
        private void LinhasCSV(StreamWriter criacao, string separador)
        {
            foreach (ScaRelBiQuadroOficinaResult row in DadosAnexo)
            {
                criacao.Write(criacao.NewLine);
                // The "d" format uses the current culture's short date pattern, so this text
                // depends on the culture the process runs under, unlike the fixed dd/MM/yyyy in
                // the spreadsheet.
                string datebase = row.DateBase.ToString("d");
                criacao.Write(datebase); criacao.Write(separador);
                // Leading zeros are stripped, so 00452 becomes 452; the spreadsheet applies the
                // same trim.
                criacao.Write(row.DealerId.TrimStart('0')); criacao.Write(separador);
                criacao.Write(row.Ano); criacao.Write(separador);
                criacao.Write(row.Mes); criacao.Write(separador);
                criacao.Write(row.Quarter); criacao.Write(separador);
                criacao.Write(row.SemanaAno); criacao.Write(separador);
                criacao.Write(row.SemanaMes); criacao.Write(separador);
                criacao.Write(row.MesNome); criacao.Write(separador);
                criacao.Write(row.MesAno); criacao.Write(separador);
                criacao.Write(row.DiaNome); criacao.Write(separador);
                criacao.Write(row.QuarterNum); criacao.Write(separador);
                criacao.Write(row.FeriadosNacionais); criacao.Write(separador);
                criacao.Write(row.FeriadosLocais); criacao.Write(separador);
                criacao.Write(row.FdsFeriados); criacao.Write(separador);
                criacao.Write(row.TotalSabados); criacao.Write(separador);
                criacao.Write(row.TotalFeriados); criacao.Write(separador);
                criacao.Write(row.TotalDiasUteis); criacao.Write(separador);
                criacao.Write(row.WeekYear); criacao.Write(separador);
                // The spreadsheet formats this and the next three times as HH:mm, but the CSV
                // writes them in their default text form.
                criacao.Write(row.InicioExpediente); criacao.Write(separador);
                criacao.Write(row.AlmocoIn); criacao.Write(separador);
                criacao.Write(row.AlmocoOut); criacao.Write(separador);
                criacao.Write(row.TerminoExpediente); criacao.Write(separador);
                criacao.Write(row.SegundoTurnoIn); criacao.Write(separador);
                criacao.Write(row.SegundoTurnoOut); criacao.Write(separador);
                criacao.Write(row.JantarIn); criacao.Write(separador);
                criacao.Write(row.JantarOut); criacao.Write(separador);
                criacao.Write(row.TerceiroTurnoIn2); criacao.Write(separador);
                criacao.Write(row.TerceiroTurnoOut3); criacao.Write(separador);
                criacao.Write(row.Jantar3oTurnIn); criacao.Write(separador);
                criacao.Write(row.Jantar3oTurnOut); criacao.Write(separador);
                criacao.Write(row.DataHoraUltimaAtualizacao); criacao.Write(separador);
            }
        }
        /// <summary>
        /// The first constructor argument is the row, as Linhas passes its row counter there, so
        /// coluna = 1 puts every header cell in row 1 across columns 1 to 31. These labels use
        /// property-style names and differ from the CSV labels, so renaming one leaves the other
        /// unchanged.
        /// </summary>
        private void CabecalhoColunas(ref List<InformacaoPlanilha> celulas)
        {
            int coluna = 1;
            celulas.Add(new InformacaoPlanilha(coluna, 1, ExcelStyle.Header, "DateBase"));
            celulas.Add(new InformacaoPlanilha(coluna, 2, ExcelStyle.Header, "DealerId"));
            celulas.Add(new InformacaoPlanilha(coluna, 3, ExcelStyle.Header, "Ano"));
            celulas.Add(new InformacaoPlanilha(coluna, 4, ExcelStyle.Header, "Mes"));
            celulas.Add(new InformacaoPlanilha(coluna, 5, ExcelStyle.Header, "Quarter"));
            celulas.Add(new InformacaoPlanilha(coluna, 6, ExcelStyle.Header, "SemanaAno"));
            celulas.Add(new InformacaoPlanilha(coluna, 7, ExcelStyle.Header, "SemanaMes"));
            celulas.Add(new InformacaoPlanilha(coluna, 8, ExcelStyle.Header, "MesNome"));
            celulas.Add(new InformacaoPlanilha(coluna, 9, ExcelStyle.Header, "MesAno"));
            celulas.Add(new InformacaoPlanilha(coluna, 10, ExcelStyle.Header, "DiaNome"));
            celulas.Add(new InformacaoPlanilha(coluna, 11, ExcelStyle.Header, "QuarterNum"));
            celulas.Add(new InformacaoPlanilha(coluna, 12, ExcelStyle.Header, "FeriadosNacionais"));
            celulas.Add(new InformacaoPlanilha(coluna, 13, ExcelStyle.Header, "FeriadosLocais"));
            celulas.Add(new InformacaoPlanilha(coluna, 14, ExcelStyle.Header, "FdsFeriados"));
            celulas.Add(new InformacaoPlanilha(coluna, 15, ExcelStyle.Header, "TotalSabados"));
            celulas.Add(new InformacaoPlanilha(coluna, 16, ExcelStyle.Header, "TotalFeriados"));
            celulas.Add(new InformacaoPlanilha(coluna, 17, ExcelStyle.Header, "TotalDiasUteis"));
            celulas.Add(new InformacaoPlanilha(coluna, 18, ExcelStyle.Header, "WeekYear"));
            celulas.Add(new InformacaoPlanilha(coluna, 19, ExcelStyle.Header, "InicioExpediente"));
            celulas.Add(new InformacaoPlanilha(coluna, 20, ExcelStyle.Header, "AlmocoIn"));
            celulas.Add(new InformacaoPlanilha(coluna, 21, ExcelStyle.Header, "AlmocoOut"));
            celulas.Add(new InformacaoPlanilha(coluna, 22, ExcelStyle.Header, "TerminoExpediente"));
            celulas.Add(new InformacaoPlanilha(coluna, 23, ExcelStyle.Header, "SegundoTurnoIn"));
            celulas.Add(new InformacaoPlanilha(coluna, 24, ExcelStyle.Header, "SegundoTurnoOut"));
            celulas.Add(new InformacaoPlanilha(coluna, 25, ExcelStyle.Header, "JantarIn"));
            celulas.Add(new InformacaoPlanilha(coluna, 26, ExcelStyle.Header, "JantarOut"));
            celulas.Add(new InformacaoPlanilha(coluna, 27, ExcelStyle.Header, "TerceiroTurnoIn2"));
            celulas.Add(new InformacaoPlanilha(coluna, 28, ExcelStyle.Header, "TerceiroTurnoOut3"));
            celulas.Add(new InformacaoPlanilha(coluna, 29, ExcelStyle.Header, "Jantar3oTurnIn"));
            celulas.Add(new InformacaoPlanilha(coluna, 30, ExcelStyle.Header, "Jantar3oTurnOut"));
            celulas.Add(new InformacaoPlanilha(coluna, 31, ExcelStyle.Header, "DataHoraUltimaAtualizacao"));
        }
        /// <summary>
        /// Starts at row 2 below the header and goes up by one per record, so record n lands in row
        /// n + 1; each cell's column number must match its header column in CabecalhoColunas.
        /// </summary>
        private void Linhas(ref List<InformacaoPlanilha> celulas, List<ScaRelBiQuadroOficinaResult> linhas)
        {
            int linha = 2;
            foreach (ScaRelBiQuadroOficinaResult item in linhas)
            {
                // The date is passed as a value with an explicit dd/MM/yyyy format, so its display
                // does not depend on culture.
                celulas.Add(new InformacaoPlanilha(linha, 1, ExcelStyle.Docto, item.DateBase, "dd/MM/yyyy"));
                celulas.Add(new InformacaoPlanilha(linha, 2, ExcelStyle.Docto, item.DealerId.TrimStart('0')));
                celulas.Add(new InformacaoPlanilha(linha, 3, ExcelStyle.Docto, item.Ano));
                celulas.Add(new InformacaoPlanilha(linha, 4, ExcelStyle.Docto, item.Mes));
                celulas.Add(new InformacaoPlanilha(linha, 5, ExcelStyle.Docto, item.Quarter));
                celulas.Add(new InformacaoPlanilha(linha, 6, ExcelStyle.Docto, item.SemanaAno));
                celulas.Add(new InformacaoPlanilha(linha, 7, ExcelStyle.Docto, item.SemanaMes));
                celulas.Add(new InformacaoPlanilha(linha, 8, ExcelStyle.Docto, item.MesNome));
                celulas.Add(new InformacaoPlanilha(linha, 9, ExcelStyle.Docto, item.MesAno));
                celulas.Add(new InformacaoPlanilha(linha, 10, ExcelStyle.Docto, item.DiaNome));
                celulas.Add(new InformacaoPlanilha(linha, 11, ExcelStyle.Docto, item.QuarterNum));
                celulas.Add(new InformacaoPlanilha(linha, 12, ExcelStyle.Docto, item.FeriadosNacionais));
                celulas.Add(new InformacaoPlanilha(linha, 13, ExcelStyle.Docto, item.FeriadosLocais));
                celulas.Add(new InformacaoPlanilha(linha, 14, ExcelStyle.Docto, item.FdsFeriados));
                celulas.Add(new InformacaoPlanilha(linha, 15, ExcelStyle.Docto, item.TotalSabados));
                celulas.Add(new InformacaoPlanilha(linha, 16, ExcelStyle.Docto, item.TotalFeriados));
                celulas.Add(new InformacaoPlanilha(linha, 17, ExcelStyle.Docto, item.TotalDiasUteis));
                celulas.Add(new InformacaoPlanilha(linha, 18, ExcelStyle.Docto, item.WeekYear));
                // Only these four times get an HH:mm format (24-hour, as in 13:05); the
                // second-shift, dinner and third-shift values below are passed as they come.
                celulas.Add(new InformacaoPlanilha(linha, 19, ExcelStyle.Docto, item.InicioExpediente.ToString("HH:mm")));
                celulas.Add(new InformacaoPlanilha(linha, 20, ExcelStyle.Docto, item.AlmocoIn.ToString("HH:mm")));
                celulas.Add(new InformacaoPlanilha(linha, 21, ExcelStyle.Docto, item.AlmocoOut.ToString("HH:mm")));
                celulas.Add(new InformacaoPlanilha(linha, 22, ExcelStyle.Docto, item.TerminoExpediente.ToString("HH:mm")));
                celulas.Add(new InformacaoPlanilha(linha, 23, ExcelStyle.Docto, item.SegundoTurnoIn));
                celulas.Add(new InformacaoPlanilha(linha, 24, ExcelStyle.Docto, item.SegundoTurnoOut));
                celulas.Add(new InformacaoPlanilha(linha, 25, ExcelStyle.Docto, item.JantarIn));
                celulas.Add(new InformacaoPlanilha(linha, 26, ExcelStyle.Docto, item.JantarOut));
                celulas.Add(new InformacaoPlanilha(linha, 27, ExcelStyle.Docto, item.TerceiroTurnoIn2));
                celulas.Add(new InformacaoPlanilha(linha, 28, ExcelStyle.Docto, item.TerceiroTurnoOut3));
                celulas.Add(new InformacaoPlanilha(linha, 29, ExcelStyle.Docto, item.Jantar3oTurnIn));
                celulas.Add(new InformacaoPlanilha(linha, 30, ExcelStyle.Docto, item.Jantar3oTurnOut));
                celulas.Add(new InformacaoPlanilha(linha, 31, ExcelStyle.Docto, item.DataHoraUltimaAtualizacao));
                linha++;
            }
        }
    }
}
