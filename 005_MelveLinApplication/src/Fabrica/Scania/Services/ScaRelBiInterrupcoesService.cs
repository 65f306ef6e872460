/*
 * Builds an interruption statistics report for one Empresa and Revenda over a date range: it
 * writes an .xlsx file into the configured BI file directory and, when EnviarFtp is set, also
 * writes a semicolon-separated CSV, sends it by FTP and moves it into the send directory.
 * ExeGeraRelBiInterrupcoes is the scheduled entry point; it reads the filter from the stored job
 * configuration and calls GeraRelBiInterrupcoes, which validates the range, loads the rows and
 * drives the file steps. The rows that GeraRelBiInterrupcoes loads are kept in DadosAnexo, and the
 * CSV writer reads that field, so the CSV can only be produced after those rows are loaded. The
 * spreadsheet is built from a second, separate query with the same filter.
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
using MelveLin.Fabrica.Scania.Modulos;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.Excel;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using PlanilhaModel = MelveLin.Utils.Excel.PlanilhaModel;

namespace MelveLin.Application.Fabrica.Scania.Services
{
    public class ScaRelBiInterrupcoesService : BaseModulo
    {
        private readonly ScaParametroService scaParametroService;
        private readonly GerAgendamentoBaseModulo agendamentoModulo;
        private readonly ScaArquivoService arquivoService;
        /// <summary>
        /// Rows from the latest GeraRelBiInterrupcoes call; LinhasCSV iterates it, so it must be
        /// loaded before GeraArquivoCSV runs, or the loop has nothing valid to read.
        /// </summary>
        private List<ScaRelBiInterrupcoesResult> DadosAnexo;

        public ScaRelBiInterrupcoesService()
        {
            scaParametroService = new ScaParametroService();
            agendamentoModulo = new GerAgendamentoBaseModulo(null);
            arquivoService = new ScaArquivoService();
        }

        public bool ExeGeraRelBiInterrupcoes(int menu, int contador)
        {
            // Only the first schedule entry returned is used; an empty result makes the index
            // throw before anything is generated.
            var agendamento = agendamentoModulo.ObterAgendamentos(menu, contador)[0];
            // A false return from the directory check skips generation entirely and the method
            // reports false.
            if (arquivoService.ValidaDiretorio(agendamento.Empresa, agendamento.Revenda))
            {
                // The configuration bytes are UTF-8 JSON deserialized into a non-generic
                // dictionary; a missing key reads as null, becomes "" through the ?? fallback, and
                // then int.Parse or Convert.ToDateTime throws a FormatException, which is outside
                // the try below and so propagates unwrapped.
                var configuracao = Newtonsoft.Json.JsonConvert.DeserializeObject<IDictionary>(Encoding.UTF8.GetString(agendamento.Configuracao));

                var filtro = new ScaRelBiRequest
                {
                    Empresa = int.Parse(Convert.ToString(configuracao["Empresa"] ?? "")),
                    Revenda = int.Parse(Convert.ToString(configuracao["Revenda"] ?? "")),
                    DtaInicio = Convert.ToDateTime(configuracao["DtaInicio"] ?? ""),
                    DtaFim = Convert.ToDateTime(configuracao["DtaFim"] ?? ""),
                    EnviarFtp = true
                };
                try
                {
                    GeraRelBiInterrupcoes(filtro);
                }
                catch (Exception ex)
                {
                    // Any failure inside generation, including the already wrapped ones, is
                    // rewrapped with status 412; true is returned even when no rows were found,
                    // since that case returns a message rather than throwing.
                    throw new BeltaroException("Ocorreu um erro ao executar a geração do relatório Faturamento Oficina: " + ex.Message, null, 412);
                }
                return true;
            }
            return false;
        }

        public string GeraRelBiInterrupcoes(ScaRelBiRequest filtro)
        {
            // Only the date parts are compared, so an end date earlier on the same day as the
            // start still passes.
            if (filtro.DtaFim.Date < filtro.DtaInicio.Date)
            {
                throw new BeltaroException("A data final não pode ser menor que a data inicial.", null, 412);
            }

            var totalDiasDif = filtro.DtaFim.Date - filtro.DtaInicio.Date;
            // A span of exactly 365 days passes and 366 fails; counting is on whole dates, so a
            // start and end on the same day give zero.
            if (totalDiasDif.TotalDays > 365)
            {
                throw new BeltaroException("O período pesquisado não pode ultrapassar 365 dias (1 ano).", null, 412);
            }

            ScaParametroModel parametrosModel = scaParametroService.ObterRegistroScaParametro(new ScaParametroBaseModel()
            {
                Empresa = filtro.Empresa,
                Revenda = filtro.Revenda
            });

            // The stored FTP password is fetched separately and decoded with DeCript, then placed
            // on the parameter model that EnviarArquivoFTP receives.
            parametrosModel.BiFtpSenha = Utils.BeltaroUtilsComponentes.DeCript(scaParametroService.ObterSenhaFtpBi(filtro.Empresa, filtro.Revenda, null));

            // CSV name stamped with the current day, month and four-digit year joined by
            // underscores; the .xlsx name is built the same way in GeraPlanilhaExcelAsync.
            string nomeArquivo = $"COV_Estatística_de_Interrupções_{DateTime.Now.ToString("dd_MM_yyyy")}.csv";
            try
            {
                DadosAnexo = new ScaRelBiInterrupcoesModulo().ObterDadosRelBiInterrupcoes(filtro);

                // An empty result returns a message instead of throwing, and no file is written.
                if (DadosAnexo.Count == 0)
                    return "Nenhum registro encontrado com este Filtro";

                var resultado = GeraPlanilhaExcelAsync(filtro);
                var pathDiretorio = parametrosModel.BiFtpDiretorioArquivos + "\\" + resultado.nomeArquivo;
                var pathFtp = parametrosModel.BiFtpDiretorioEnvio + "\\" + resultado.nomeArquivo;

                // The spreadsheet is always saved in the files directory, whether or not the FTP
                // step runs.
                SalvarArquivo(resultado.arquivoExcel, pathDiretorio);

                if (filtro.EnviarFtp)
                {
                    try
                    {
                        // Both paths are reassigned to the CSV name, so the success message below
                        // refers to the CSV rather than the spreadsheet.
                        pathDiretorio = parametrosModel.BiFtpDiretorioArquivos + "\\" + nomeArquivo;
                        pathFtp = parametrosModel.BiFtpDiretorioEnvio + "\\" + nomeArquivo;

                        GeraArquivoCSV(filtro, nomeArquivo);

                        arquivoService.EnviarArquivoFTP(nomeArquivo, parametrosModel);

                        // The move only happens if the CSV is still in the files directory after
                        // the upload; an existing file at the target is deleted first because
                        // File.Move throws when the destination exists.
                        if (File.Exists(pathDiretorio))
                        {
                            if (File.Exists(pathFtp))
                            {
                                File.Delete(pathFtp);
                            }
                            File.Move(pathDiretorio, pathFtp);
                        }

                        // The verbatim string keeps the line break and the leading spaces inside
                        // the returned message.
                        return $@"Arquivo {nomeArquivo} enviado via FTP com sucesso. 
                                    Disponível em {pathFtp}";
                    }
                    catch (Exception ex)
                    {
                        // This exception is caught again by the outer handler, so the caller sees
                        // both the generation and the FTP prefixes, with status 500.
                        throw new BeltaroException($"Erro ao enviar o arquivo via FTP: {ex.Message}", null, 500);
                    }
                }
                return $@"Arquivo {resultado.nomeArquivo} gerado com sucesso. 
                                     Disponível em {pathDiretorio}";
            }
            catch (Exception ex)
            {
                throw new BeltaroException($"Erro ao gerar o arquivo: {ex.Message}", null, 500);
            }
        }

        public void SalvarArquivo(byte[] arquivoBytes, string caminhoArquivo)
        {
            // Escreve os dados do arquivo no local de destino completo
            File.WriteAllBytes(caminhoArquivo, arquivoBytes);
        }

        /// <summary>
        /// Writes the CSV into the BI files directory read from a fresh parameter lookup,
        /// overwriting any file of the same name because append is false; the rows come from
        /// DadosAnexo rather than from a new query.
        /// </summary>
        public void GeraArquivoCSV(ScaRelBiRequest filtros, string nomeArquivoCSV)
        {
            string separador = ";";
            StreamWriter criacao = new StreamWriter(new ScaParametroService().ObterRegistroScaParametro(new ScaParametroBaseModel()
            {
                Empresa = filtros.Empresa,
                Revenda = filtros.Revenda
            }).BiFtpDiretorioArquivos + "\\" + nomeArquivoCSV, false);

            CabecalhoCSV(criacao, separador);
            LinhasCSV(criacao, separador);

            // Flush and Close run only if header and rows were written without an exception.
            criacao.Flush();
            criacao.Close();
        }


        /// <summary>
        /// Pairs the .xlsx file name with the bytes CarregaPlanilhaExcel produces from the sheet
        /// built by GerarPlanilhaAsync; the work is synchronous.
        /// </summary>
        public RetornaPlanilhaExcel GeraPlanilhaExcelAsync(ScaRelBiRequest filtros)
        {
            var resultado = new RetornaPlanilhaExcel()
            {
                nomeArquivo = $"COV_Estatística_de_Interrupções_{DateTime.Now.ToString("dd_MM_yyyy")}.xlsx",
                arquivoExcel = new CarregaPlanilhaExcel().GerarArquivo(GerarPlanilhaAsync(filtros), true)
            };
            return resultado;
        }

        private PlanilhaExcel GerarPlanilhaAsync(ScaRelBiRequest filtros)
        {
            // Queries the rows again instead of reusing DadosAnexo; a null result yields a sheet
            // with the header only.
            var linhas = new ScaRelBiInterrupcoesModulo().ObterDadosRelBiInterrupcoes(filtros);

            var colunas = new List<InformacaoPlanilha>();
            CabecalhoColunas(ref colunas);

            if (linhas != null)
                Linhas(ref colunas, linhas);

            var excelFileExtension = ExcelFileExtension.XLSX;

            return new PlanilhaExcel(excelFileExtension, new PlanilhaModel($"COV_Estatística_de_Interrupções_{DateTime.Now.ToString("dd_MM_yyyy")}", colunas));
        }

        /// <summary>
        /// Writes the 15 header names in the same order as the fields in LinhasCSV and the columns
        /// in CabecalhoColunas, so changing one list means changing all three; no line break
        /// follows the last name.
        /// </summary>
        private void CabecalhoCSV(StreamWriter criacao, string separador)
        {
            criacao.Write("Dealer_ID");
            criacao.Write(separador);
            criacao.Write("Mecanico");
            criacao.Write(separador);
            criacao.Write("Data_Base");
            criacao.Write(separador);
            criacao.Write("OS");
            criacao.Write(separador);
            criacao.Write("OS_Agendamento");
            criacao.Write(separador);
            criacao.Write("Interrupcao_Servico");
            criacao.Write(separador);
            criacao.Write("Retorno_Servico");
            criacao.Write(separador);
            criacao.Write("Tempo_Serv_Paralisado");
            criacao.Write(separador);
            criacao.Write("FI");
            criacao.Write(separador);
            criacao.Write("Linha");
            criacao.Write(separador);
            criacao.Write("Produto");
            criacao.Write(separador);
            criacao.Write("Descricao_Servicos_Proprios");
            criacao.Write(separador);
            criacao.Write("Classificacao");
            criacao.Write(separador);
            criacao.Write("Motivo_Interrupcao");
            criacao.Write(separador);
            criacao.Write("Marca");
        }

        private void LinhasCSV(StreamWriter criacao, string separador)
        {
            foreach (var item in DadosAnexo)
            {
                // A line break is written before each record rather than after, so the header line
                // ends without one and the file has no trailing newline.
                criacao.Write(criacao.NewLine);
                criacao.Write(item.DealerId);
                criacao.Write(separador);
                criacao.Write(item.Mecanico);
                criacao.Write(separador);
                criacao.Write(item.DateBase);
                criacao.Write(separador);
                criacao.Write(item.Os);
                criacao.Write(separador);
                criacao.Write(item.OsAgendamento);
                criacao.Write(separador);
                criacao.Write(item.InterrupcaoServico);
                criacao.Write(separador);
                criacao.Write(item.RetornoServico);
                criacao.Write(separador);
                // The cast selects the Write(object) overload, which writes the value's text form
                // and writes nothing for null.
                criacao.Write((object)item.TempoServParalisado);
                criacao.Write(separador);
                criacao.Write(item.Fi);
                criacao.Write(separador);
                criacao.Write(item.Linha);
                criacao.Write(separador);
                criacao.Write(item.Produto);
                criacao.Write(separador);
                criacao.Write(item.DescricaoServicosProprios);
                criacao.Write(separador);
                criacao.Write(item.Classificacao);
                criacao.Write(separador);
                criacao.Write(item.MotivoInterrupcao);
                criacao.Write(separador);
                criacao.Write(item.Marca);
            }
        }


        /// <summary>
        /// Header cells go in row 1, columns 1 to 15, matching the CSV header order.
        /// </summary>
        private void CabecalhoColunas(ref List<InformacaoPlanilha> Celulas)
        {
            int linha = 1;

            Celulas.Add(new InformacaoPlanilha(linha, 1, ExcelStyle.HEADER_1, "Dealer_ID", merge: true));
            Celulas.Add(new InformacaoPlanilha(linha, 2, ExcelStyle.HEADER_1, "Mecanico", merge: true));
            Celulas.Add(new InformacaoPlanilha(linha, 3, ExcelStyle.HEADER_1, "Data_Base", merge: true));
            Celulas.Add(new InformacaoPlanilha(linha, 4, ExcelStyle.HEADER_1, "OS", merge: true));
            Celulas.Add(new InformacaoPlanilha(linha, 5, ExcelStyle.HEADER_1, "OS_Agendamento", merge: true));
            Celulas.Add(new InformacaoPlanilha(linha, 6, ExcelStyle.HEADER_1, "Interrupcao_Servico", merge: true));
            Celulas.Add(new InformacaoPlanilha(linha, 7, ExcelStyle.HEADER_1, "Retorno_Servico", merge: true));
            Celulas.Add(new InformacaoPlanilha(linha, 8, ExcelStyle.HEADER_1, "Tempo_Serv_Paralisado", merge: true));
            Celulas.Add(new InformacaoPlanilha(linha, 9, ExcelStyle.HEADER_1, "FI", merge: true));
            Celulas.Add(new InformacaoPlanilha(linha, 10, ExcelStyle.HEADER_1, "Linha", merge: true));
            Celulas.Add(new InformacaoPlanilha(linha, 11, ExcelStyle.HEADER_1, "Produto", merge: true));
            Celulas.Add(new InformacaoPlanilha(linha, 12, ExcelStyle.HEADER_1, "Descricao_Servicos_Proprios", merge: true));
            Celulas.Add(new InformacaoPlanilha(linha, 13, ExcelStyle.HEADER_1, "Classificacao", merge: true));
            Celulas.Add(new InformacaoPlanilha(linha, 14, ExcelStyle.HEADER_1, "Motivo_Interrupcao", merge: true));
            Celulas.Add(new InformacaoPlanilha(linha, 15, ExcelStyle.HEADER_1, "Marca", merge: true));

        }

        private void Linhas(ref List<InformacaoPlanilha> celulas, List<ScaRelBiInterrupcoesResult> linhas)
        {
            // Data starts in row 2, below the header, and moves down one row per record, so three
            // records fill rows 2, 3 and 4.
            int xlinha = 2;

            foreach (var dado in linhas)
            {
                celulas.Add(new InformacaoPlanilha(xlinha, 1, ExcelStyle.ROW_TEXTO, dado.DealerId, merge: true));
                celulas.Add(new InformacaoPlanilha(xlinha, 2, ExcelStyle.ROW_TEXTO, dado.Mecanico, merge: true));
                celulas.Add(new InformacaoPlanilha(xlinha, 3, ExcelStyle.ROW_TEXTO, dado.DateBase, merge: true));
                // Columns 4, 9 and 10 pass suppressErrorIgnoredNumberStored instead of merge, and
                // column 8 passes neither, so these four cells are set up differently from the
                // rest of the row.
                celulas.Add(new InformacaoPlanilha(xlinha, 4, ExcelStyle.ROW_TEXTO, dado.Os, suppressErrorIgnoredNumberStored: true));
                celulas.Add(new InformacaoPlanilha(xlinha, 5, ExcelStyle.ROW_TEXTO, dado.OsAgendamento, merge: true));
                celulas.Add(new InformacaoPlanilha(xlinha, 6, ExcelStyle.ROW_TEXTO, dado.InterrupcaoServico, merge: true));
                celulas.Add(new InformacaoPlanilha(xlinha, 7, ExcelStyle.ROW_TEXTO, dado.RetornoServico, merge: true));
                celulas.Add(new InformacaoPlanilha(xlinha, 8, ExcelStyle.ROW_TEXTO, dado.TempoServParalisado));
                celulas.Add(new InformacaoPlanilha(xlinha, 9, ExcelStyle.ROW_TEXTO, dado.Fi, suppressErrorIgnoredNumberStored: true));
                celulas.Add(new InformacaoPlanilha(xlinha, 10, ExcelStyle.ROW_TEXTO, dado.Linha, suppressErrorIgnoredNumberStored: true));
                celulas.Add(new InformacaoPlanilha(xlinha, 11, ExcelStyle.ROW_TEXTO, dado.Produto, merge: true));
                celulas.Add(new InformacaoPlanilha(xlinha, 12, ExcelStyle.ROW_TEXTO, dado.DescricaoServicosProprios, merge: true));
                celulas.Add(new InformacaoPlanilha(xlinha, 13, ExcelStyle.ROW_TEXTO, dado.Classificacao, merge: true));
                celulas.Add(new InformacaoPlanilha(xlinha, 14, ExcelStyle.ROW_TEXTO, dado.MotivoInterrupcao, merge: true));
                celulas.Add(new InformacaoPlanilha(xlinha, 15, ExcelStyle.ROW_TEXTO, dado.Marca, merge: true));
                xlinha += 1;
            }
        }

    }
}
