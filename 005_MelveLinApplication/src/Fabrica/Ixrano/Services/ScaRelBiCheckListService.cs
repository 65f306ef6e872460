/*
 * Builds a checklist report for one Empresa/Revenda pair over a date range, as an XLSX workbook
 * and, when requested, a semicolon-separated CSV that is sent over FTP. ExeGeraRelBiCheckList
 * turns a scheduled job's JSON configuration into a filter and calls GeraRelBiCheckList. That
 * method validates the period, loads the FTP parameters and stores the query rows in DadosAnexo.
 * It then writes the workbook to the files directory and, if EnviarFtp is set, writes the CSV,
 * sends it and moves it to the send directory. The CSV writer reads DadosAnexo, so it only works
 * after GeraRelBiCheckList has filled that field, while the workbook builder runs the query again
 * itself. Both outputs use the same 29 columns in the same order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using MelveLin.Application.Fabrica.Scania.Services;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Results.Fabrica.Ixrano;
using MelveLin.DTO.Results.Fabrica.Scania;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Ixrano.Modulos;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.Excel;
using Newtonsoft.Json;
using PlanilhaModel = MelveLin.Utils.Excel.PlanilhaModel;

namespace MelveLin.Application.Fabrica.Ixrano.Services
{
    public class ScaRelBiCheckListService : BaseModulo
    {
        /// <summary>
        /// Supplies the parameter record (FTP settings and the files and send directories) and the
        /// stored FTP password for an Empresa/Revenda pair.
        /// </summary>
        private readonly ScaParametroService scaParametroService;
        /// <summary>
        /// Built with a null argument and used only by ExeGeraRelBiCheckList to look up the
        /// scheduled job.
        /// </summary>
        private readonly GerAgendamentoBaseModulo agendamentoModulo;
        private readonly ScaArquivoService arquivoService = new ScaArquivoService();
        /// <summary>
        /// Holds the rows from the latest GeraRelBiCheckList call on this instance. It stays null
        /// until that call, and LinhasCSV iterates it, so two runs on one instance share and
        /// overwrite it.
        /// </summary>
        private List<ScaRelBiCheckListResult> DadosAnexo;

        public ScaRelBiCheckListService()
        {
            scaParametroService = new ScaParametroService();
            agendamentoModulo = new GerAgendamentoBaseModulo(null);
        }

        /// <summary>
        /// Runs one scheduled job. Only the first schedule returned for menu and contador is used,
        /// so an empty list throws on the index. It returns false when ValidaDiretorio rejects the
        /// schedule's Empresa/Revenda. It returns true after a run that did not throw, including
        /// the case where no rows were found and the report method only returned a message.
        /// </summary>
        public bool ExeGeraRelBiCheckList(int menu, int contador)
        {
            var agendamento = agendamentoModulo.ObterAgendamentos(menu, contador)[0];
            if(arquivoService.ValidaDiretorio(agendamento.Empresa, agendamento.Revenda))
            {
                // Configuracao holds UTF-8 JSON bytes. A null Empresa, Revenda, DtaInicio or
                // DtaFim becomes an empty string, which int.Parse or DateTime.Parse rejects with a
                // FormatException. These parses happen before the try, so such errors are not
                // wrapped in a BeltaroException.
                var conf = JsonConvert.DeserializeObject<System.Collections.IDictionary>(Encoding.UTF8.GetString(agendamento.Configuracao));
                var filtro = new ScaRelBiRequest
                {
                    Empresa = int.Parse(Convert.ToString(conf["Empresa"] ?? "")),
                    Revenda = int.Parse(Convert.ToString(conf["Revenda"] ?? "")),
                    DtaInicio = DateTime.Parse(Convert.ToString(conf["DtaInicio"] ?? "")),
                    DtaFim = DateTime.Parse(Convert.ToString(conf["DtaFim"] ?? "")),
                    EnviarFtp = true
                };

                try
                {
                    GeraRelBiCheckList(filtro);
                }
                catch(Exception ex)
                {
                    // Every failure, including the period validation errors and the
                    // already-wrapped 500 errors, is thrown again with status 412 and its message
                    // appended after this prefix.
                    throw new BeltaroException($"Ocorreu um erro ao executar a geração do relatório Check List: {ex.Message}", null, 412);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Generates the report for the filter. It returns a user message and throws a
        /// BeltaroException on invalid periods or on any failure.
        /// </summary>
        public string GeraRelBiCheckList(ScaRelBiRequest filtro)
        {
            // Both sides use .Date, so the time of day never affects the check; equal days are
            // allowed.
            if(filtro.DtaFim.Date < filtro.DtaInicio.Date)
            {
                throw new BeltaroException("A data final não pode ser menor que a data inicial.", null, 412);
            }
            // Whole days between the two dates. For example, a start and an end on the same
            // calendar day of the next year give 365 and pass. One day more gives 366 and is
            // rejected, and so does the same span when it includes a leap day.
            var diferenca = filtro.DtaFim.Date - filtro.DtaInicio.Date;
            if(diferenca.TotalDays > 365)
            {
                throw new BeltaroException("O período pesquisado não pode ultrapassar 365 dias (1 ano).", null, 412);
            }

            string mensagem;
            // The parameters are read outside the try, so a failure here reaches the caller
            // without the "Erro ao gerar" wrapper.
            var parametros = scaParametroService.ObterRegistroScaParametro(new ScaParametroBaseModel { Empresa = filtro.Empresa, Revenda = filtro.Revenda });
            // The stored FTP password is decrypted onto the same parameters object that EnviarFtp
            // later receives.
            parametros.BiFtpSenha = scaParametroService.ObterSenhaFtpBi(filtro.Empresa, filtro.Revenda).DeCript();

            // The name depends only on today's date, so a second run on the same day reuses it.
            // The delete before the move below keeps that from failing.
            var nomeArquivoCSV = "COV_Checklist_" + DateTime.Now.ToString("dd-MM-yyyy") + ".csv";

            string caminhoArquivo_Origem;
            string caminhoArquivo_Destino;
            try
            {
                // Stored in the field, not a local, because LinhasCSV reads the rows from there.
                DadosAnexo = new ScaRelBiCheckListModulo().ObterDadosRelBiCheckList(filtro);
                // With no rows, no file is written and the message is returned instead of an
                // exception.
                if(DadosAnexo.Count == 0)
                {
                    mensagem = "Nenhum registro encontrado com este Filtro";
                    return mensagem;
                }

                // GeraPlanilhaExcel queries the data again, so each run queries it twice and the
                // workbook may differ from DadosAnexo if the data changes in between.
                var documento = GeraPlanilhaExcel(filtro);
                // Paths are joined with a backslash, so each directory parameter is expected
                // without a trailing separator.
                caminhoArquivo_Origem = parametros.BiFtpDiretorioArquivos + "\\" + documento.nomeArquivo;
                caminhoArquivo_Destino = parametros.BiFtpDiretorioEnvio + "\\" + documento.nomeArquivo;
                // The workbook always stays in the files directory; only the CSV is moved to the
                // send directory.
                SalvarArquivo(documento.arquivoExcel, caminhoArquivo_Origem);

                if(filtro.EnviarFtp)
                {
                    try
                    {
                        // From here the two paths point to the CSV, and the message below reports
                        // its destination path.
                        caminhoArquivo_Origem = parametros.BiFtpDiretorioArquivos + "\\" + nomeArquivoCSV;
                        caminhoArquivo_Destino = parametros.BiFtpDiretorioEnvio + "\\" + nomeArquivoCSV;
                        // GeraArquivoCSV reads the files directory again from a fresh parameter
                        // lookup, which is expected to match caminhoArquivo_Origem.
                        GeraArquivoCSV(filtro, nomeArquivoCSV);

                        // The file is sent by name before it is moved, so the send reads it while
                        // it is still in the files directory.
                        arquivoService.EnviarArquivoFTP(nomeArquivoCSV, parametros);

                        if(File.Exists(caminhoArquivo_Origem))
                        {
                            // File.Move, used without an overwrite flag, throws when the target
                            // exists, so a CSV from an earlier same-day run is deleted first.
                            if(File.Exists(caminhoArquivo_Destino))
                            {
                                File.Delete(caminhoArquivo_Destino);
                            }
                            File.Move(caminhoArquivo_Origem, caminhoArquivo_Destino);
                        }

                        // The verbatim string keeps the line break and the leading spaces inside
                        // the returned message.
                        mensagem = $@"Arquivo {nomeArquivoCSV} enviado via FTP com sucesso. 
                                    Disponível em {caminhoArquivo_Destino}";
                    }
                    catch(Exception ex)
                    {
                        // This exception is caught again by the outer catch, so the final message
                        // reads "Erro ao gerar o arquivo: Erro ao enviar o arquivo via FTP: ..."
                        // with status 500.
                        throw new BeltaroException("Erro ao enviar o arquivo via FTP: " + ex.Message, null, 500);
                    }
                }
                else
                {
                    // Without FTP, only the workbook exists, and caminhoArquivo_Origem still holds
                    // its path.
                    mensagem = $@"Arquivo {documento.nomeArquivo} gerado com sucesso. 
                                     Disponível em {caminhoArquivo_Origem}";
                }

                return mensagem;
            }
            catch(Exception ex)
            {
                // Wraps every failure in the try, including the no-FTP workbook path, with status
                // 500.
                throw new BeltaroException("Erro ao gerar o arquivo: " + ex.Message, null, 500);
            }
        }

        public void SalvarArquivo(byte[] arquivoBytes, string caminhoArquivo)
        {
            // Creates the file or replaces an existing one completely.
            File.WriteAllBytes(caminhoArquivo, arquivoBytes);
        }

        /// <summary>
        /// Writes the CSV from DadosAnexo. It must run after GeraRelBiCheckList has filled that
        /// field, otherwise the loop gets a null list. The false argument truncates any existing
        /// file of the same name. StreamWriter writes UTF-8 without a byte-order mark by default,
        /// which matters for the non-ASCII header "Mecânico".
        /// </summary>
        public void GeraArquivoCSV(ScaRelBiRequest filtros, string nomeArquivoCSV)
        {
            var separador = ";";
            var caminhoDestino = new ScaParametroService().ObterRegistroScaParametro(new ScaParametroBaseModel { Empresa = filtros.Empresa, Revenda = filtros.Revenda }).BiFtpDiretorioArquivos;
            var arquivo = caminhoDestino + "\\" + nomeArquivoCSV;
            var criacao = new StreamWriter(arquivo, false);
            CabecalhoCSV(criacao, separador);
            LinhasCSV(criacao, separador);
            // Flushes the buffered text before closing; a throw before this point leaves the
            // writer unclosed.
            criacao.Flush();
            criacao.Close();
        }

        /// <summary>
        /// Returns the file name and the workbook bytes together; the caller joins the name to each
        /// directory.
        /// </summary>
        public RetornaPlanilhaExcel GeraPlanilhaExcel(ScaRelBiRequest filtros)
        {
            var retorno = new RetornaPlanilhaExcel
            {
                nomeArquivo = $@"COV_Checklist_{DateTime.Now.ToString("dd-MM-yyyy")}.xlsx",
                arquivoExcel = new CarregaPlanilhaExcel().GerarArquivo(GerarPlanilha(filtros), true)
            };

            return retorno;
        }

        /// <summary>
        /// Builds the sheet: the header goes on row 1 and the data from row 2. A null query result
        /// gives a sheet with only the header. The sheet name uses the same date stamp as the file.
        /// </summary>
        private PlanilhaExcel GerarPlanilha(ScaRelBiRequest filtros)
        {
            var linhas = new ScaRelBiCheckListModulo().ObterDadosRelBiCheckList(filtros);
            var celulas = new List<InformacaoPlanilha>();

            CabecalhoColunas(ref celulas);

            if(linhas != null)
            {
                Linhas(ref celulas, linhas);
            }

            return new PlanilhaExcel(ExcelFileExtension.XLSX, new PlanilhaModel("COV_CheckList_" + DateTime.Now.ToString("dd-MM-yyyy"), celulas));
        }

        /// <summary>
        /// Writes the 29 column names without a trailing newline. Each data row starts with a
        /// newline instead, so the file never ends with a line break and holds only this line when
        /// there are no rows.
        /// </summary>
        private void CabecalhoCSV(StreamWriter criacao, string separador)
        {
            criacao.Write("Dealer_Id");
            criacao.Write(separador);
            criacao.Write("Data_Base");
            criacao.Write(separador);
            criacao.Write("OS");
            criacao.Write(separador);
            criacao.Write("OS_Agendamento");
            criacao.Write(separador);
            criacao.Write("Orcamento");
            criacao.Write(separador);
            criacao.Write("Cliente");
            criacao.Write(separador);
            criacao.Write("Responsavel_Abertura");
            criacao.Write(separador);
            criacao.Write("Responsavel_Aprovacao");
            criacao.Write(separador);
            criacao.Write("Produto");
            criacao.Write(separador);
            criacao.Write("Linha");
            criacao.Write(separador);
            criacao.Write("Agrupamento");
            criacao.Write(separador);
            criacao.Write("Descricao");
            criacao.Write(separador);
            criacao.Write("Quantidade");
            criacao.Write(separador);
            criacao.Write("Faturamento");
            criacao.Write(separador);
            criacao.Write("Mecânico");
            criacao.Write(separador);
            criacao.Write("Origem");
            criacao.Write(separador);
            criacao.Write("Tipo_OS");
            criacao.Write(separador);
            criacao.Write("Situacao");
            criacao.Write(separador);
            criacao.Write("Status_OS");
            criacao.Write(separador);
            criacao.Write("Data_Abertura_OS");
            criacao.Write(separador);
            criacao.Write("Data_Fechamento_OS");
            criacao.Write(separador);
            criacao.Write("Aplicacao_Checklist");
            criacao.Write(separador);
            criacao.Write("Execucao_Checklist_Eletronico");
            criacao.Write(separador);
            criacao.Write("Execucao_CLE_Orc");
            criacao.Write(separador);
            criacao.Write("Responsavel_Checklist");
            criacao.Write(separador);
            criacao.Write("Mecanico_Checklist");
            criacao.Write(separador);
            criacao.Write("Identificacao_Veiculo");
            criacao.Write(separador);
            criacao.Write("Marca");
            criacao.Write(separador);
            criacao.Write("Tipo_do_Cliente");
        }

        /// <summary>
        /// Writes one line per row in the header's column order. DealerId and Produto are
        /// dereferenced for TrimStart, so both must be non-null. TrimStart('0') removes only
        /// leading zeros: "00123" becomes "123", and "000" becomes empty.
        /// </summary>
        private void LinhasCSV(StreamWriter criacao, string separador)
        {
            foreach(var linha in DadosAnexo)
            {
                criacao.Write(criacao.NewLine);
                criacao.Write((linha.DealerId).TrimStart('0'));
                criacao.Write(separador);
                criacao.Write((linha.DateBase));
                criacao.Write(separador);
                criacao.Write((linha.Os));
                criacao.Write(separador);
                criacao.Write((linha.OsAgendamento));
                criacao.Write(separador);
                criacao.Write((linha.Orcamento));
                criacao.Write(separador);
                criacao.Write((linha.Cliente));
                criacao.Write(separador);
                criacao.Write((linha.ResponsavelAbertura));
                criacao.Write(separador);
                criacao.Write((linha.ResponsavelAprovacao));
                criacao.Write(separador);
                criacao.Write((linha.Produto).TrimStart('0'));
                criacao.Write(separador);
                criacao.Write((linha.Linha));
                criacao.Write(separador);
                criacao.Write((linha.Agrupamento));
                criacao.Write(separador);
                criacao.Write((linha.Descricao));
                criacao.Write(separador);
                criacao.Write((linha.Quantidade));
                criacao.Write(separador);
                criacao.Write((linha.Faturamento));
                criacao.Write(separador);
                criacao.Write((linha.Mecanico));
                criacao.Write(separador);
                criacao.Write((linha.Origem));
                criacao.Write(separador);
                criacao.Write((linha.TipoOs));
                criacao.Write(separador);
                criacao.Write((linha.Situacao));
                criacao.Write(separador);
                criacao.Write((linha.StatusOs));
                criacao.Write(separador);
                criacao.Write((linha.DataAberturaOs));
                criacao.Write(separador);
                criacao.Write((linha.DataFechamentoOs));
                criacao.Write(separador);
                criacao.Write((linha.AplicacaoChecklist));
                criacao.Write(separador);
                criacao.Write((linha.ExecucaoChecklistEletronico));
                criacao.Write(separador);
                criacao.Write((linha.ExecucaoCleOrc));
                criacao.Write(separador);
                criacao.Write((linha.ResponsavelChecklist));
                criacao.Write(separador);
                criacao.Write((linha.MecanicoChecklist));
                criacao.Write(separador);
                // Only the last 7 characters are kept. A 17-character value keeps characters 11 to
                // 17. A value shorter than 7 characters is written whole, and a missing value is
                // written empty.
                criacao.Write(((linha.IdentificacaoVeiculo ?? "").AsSpan(Math.Max(0, (linha.IdentificacaoVeiculo?.Length ?? 0) - 7))));
                criacao.Write(separador);
                criacao.Write((linha.Marca));
                criacao.Write(separador);
                criacao.Write((linha.TipoDoCliente));
            }
        }

        /// <summary>
        /// Row 1 header cells for columns 1 to 29, matching the CSV header order. Changing a column
        /// here needs the same change in Linhas, CabecalhoCSV and LinhasCSV.
        /// </summary>
        private void CabecalhoColunas(ref List<InformacaoPlanilha> celulas)
        {
            var linha = 1;
            celulas.Add(new InformacaoPlanilha(linha, 1, ExcelStyle.HEADER, "Dealer_ID", true));
            celulas.Add(new InformacaoPlanilha(linha, 2, ExcelStyle.HEADER, "Data_Base", true));
            celulas.Add(new InformacaoPlanilha(linha, 3, ExcelStyle.HEADER, "OS", true));
            celulas.Add(new InformacaoPlanilha(linha, 4, ExcelStyle.HEADER, "OS_Agendamento", true));
            celulas.Add(new InformacaoPlanilha(linha, 5, ExcelStyle.HEADER, "Orcamento", true));
            celulas.Add(new InformacaoPlanilha(linha, 6, ExcelStyle.HEADER, "Cliente", true));
            celulas.Add(new InformacaoPlanilha(linha, 7, ExcelStyle.HEADER, "Responsavel_Abertura", true));
            celulas.Add(new InformacaoPlanilha(linha, 8, ExcelStyle.HEADER, "Responsavel_Aprovacao", true));
            celulas.Add(new InformacaoPlanilha(linha, 9, ExcelStyle.HEADER, "Produto", true));
            celulas.Add(new InformacaoPlanilha(linha, 10, ExcelStyle.HEADER, "Linha", true));
            celulas.Add(new InformacaoPlanilha(linha, 11, ExcelStyle.HEADER, "Agrupamento", true));
            celulas.Add(new InformacaoPlanilha(linha, 12, ExcelStyle.HEADER, "Descricao", true));
            celulas.Add(new InformacaoPlanilha(linha, 13, ExcelStyle.HEADER, "Quantidade", true));
            celulas.Add(new InformacaoPlanilha(linha, 14, ExcelStyle.HEADER, "Faturamento", true));
            celulas.Add(new InformacaoPlanilha(linha, 15, ExcelStyle.HEADER, "Mecânico", true));
            celulas.Add(new InformacaoPlanilha(linha, 16, ExcelStyle.HEADER, "Origem", true));
            celulas.Add(new InformacaoPlanilha(linha, 17, ExcelStyle.HEADER, "Tipo_OS", true));
            celulas.Add(new InformacaoPlanilha(linha, 18, ExcelStyle.HEADER, "Situacao", true));
            celulas.Add(new InformacaoPlanilha(linha, 19, ExcelStyle.HEADER, "Status_OS", true));
            celulas.Add(new InformacaoPlanilha(linha, 20, ExcelStyle.HEADER, "Data_Abertura_OS", true));
            celulas.Add(new InformacaoPlanilha(linha, 21, ExcelStyle.HEADER, "Data_Fechamento_OS ", true));
            celulas.Add(new InformacaoPlanilha(linha, 22, ExcelStyle.HEADER, "Aplicacao_Checklist", true));
            celulas.Add(new InformacaoPlanilha(linha, 23, ExcelStyle.HEADER, "Execucao_Checklist_Eletronico", true));
            celulas.Add(new InformacaoPlanilha(linha, 24, ExcelStyle.HEADER, "Execucao_CLE_Orc", true));
            celulas.Add(new InformacaoPlanilha(linha, 25, ExcelStyle.HEADER, "Responsavel_Checklist", true));
            celulas.Add(new InformacaoPlanilha(linha, 26, ExcelStyle.HEADER, "Mecanico_Checklist", true));
            celulas.Add(new InformacaoPlanilha(linha, 27, ExcelStyle.HEADER, "Identificacao_Veiculo", true));
            celulas.Add(new InformacaoPlanilha(linha, 28, ExcelStyle.HEADER, "Marca", true));
            celulas.Add(new InformacaoPlanilha(linha, 29, ExcelStyle.HEADER, "Tipo_do_Cliente", true));
        }

        /// <summary>
        /// Fills one sheet row per item, starting at row 2 under the header. Column numbers match
        /// CabecalhoColunas. The same leading-zero trim applies to dealer and product.
        /// </summary>
        private void Linhas(ref List<InformacaoPlanilha> celulas, List<ScaRelBiCheckListResult> linhas)
        {
            var linha = 2;
            foreach(var item in linhas)
            {
                celulas.Add(new InformacaoPlanilha(linha, 1, ExcelStyle.ROW_CENTER, (item.DealerId).TrimStart('0'), true));
                celulas.Add(new InformacaoPlanilha(linha, 2, ExcelStyle.ROW_CENTER, (item.DateBase), true));
                celulas.Add(new InformacaoPlanilha(linha, 3, ExcelStyle.ROW_CENTER, (item.Os), true));
                celulas.Add(new InformacaoPlanilha(linha, 4, ExcelStyle.ROW_CENTER, (item.OsAgendamento), true));
                celulas.Add(new InformacaoPlanilha(linha, 5, ExcelStyle.ROW_CENTER, (item.Orcamento), true));
                celulas.Add(new InformacaoPlanilha(linha, 6, ExcelStyle.ROW_CENTER, (item.Cliente), true));
                celulas.Add(new InformacaoPlanilha(linha, 7, ExcelStyle.ROW_CENTER, (item.ResponsavelAbertura), true));
                celulas.Add(new InformacaoPlanilha(linha, 8, ExcelStyle.ROW_CENTER, (item.ResponsavelAprovacao), true));
                celulas.Add(new InformacaoPlanilha(linha, 9, ExcelStyle.ROW_CENTER, (item.Produto).TrimStart('0'), true));
                celulas.Add(new InformacaoPlanilha(linha, 10, ExcelStyle.ROW_CENTER, (item.Linha), true));
                celulas.Add(new InformacaoPlanilha(linha, 11, ExcelStyle.ROW_CENTER, (item.Agrupamento), true));
                celulas.Add(new InformacaoPlanilha(linha, 12, ExcelStyle.ROW_CENTER, (item.Descricao), true));
                celulas.Add(new InformacaoPlanilha(linha, 13, ExcelStyle.ROW_CENTER, (item.Quantidade), true));
                celulas.Add(new InformacaoPlanilha(linha, 14, ExcelStyle.ROW_CENTER, (item.Faturamento), true));
                celulas.Add(new InformacaoPlanilha(linha, 15, ExcelStyle.ROW_CENTER, (item.Mecanico), true));
                celulas.Add(new InformacaoPlanilha(linha, 16, ExcelStyle.ROW_CENTER, (item.Origem), true));
                celulas.Add(new InformacaoPlanilha(linha, 17, ExcelStyle.ROW_CENTER, (item.TipoOs), true));
                celulas.Add(new InformacaoPlanilha(linha, 18, ExcelStyle.ROW_CENTER, (item.Situacao), true));
                celulas.Add(new InformacaoPlanilha(linha, 19, ExcelStyle.ROW_CENTER, (item.StatusOs), true));
                celulas.Add(new InformacaoPlanilha(linha, 20, ExcelStyle.ROW_CENTER, (item.DataAberturaOs), true));
                celulas.Add(new InformacaoPlanilha(linha, 21, ExcelStyle.ROW_CENTER, (item.DataFechamentoOs), true));
                celulas.Add(new InformacaoPlanilha(linha, 22, ExcelStyle.ROW_CENTER, (item.AplicacaoChecklist), true));
                celulas.Add(new InformacaoPlanilha(linha, 23, ExcelStyle.ROW_CENTER, (item.ExecucaoChecklistEletronico), true));
                celulas.Add(new InformacaoPlanilha(linha, 24, ExcelStyle.ROW_CENTER, (item.ExecucaoCleOrc), true));
                celulas.Add(new InformacaoPlanilha(linha, 25, ExcelStyle.ROW_CENTER, (item.ResponsavelChecklist), true));
                celulas.Add(new InformacaoPlanilha(linha, 26, ExcelStyle.ROW_CENTER, (item.MecanicoChecklist), true));
                // Uses the same last-7-characters rule as the CSV, turned back into a string for
                // the cell.
                celulas.Add(new InformacaoPlanilha(linha, 27, ExcelStyle.ROW_CENTER, ((item.IdentificacaoVeiculo ?? "").AsSpan(Math.Max(0, (item.IdentificacaoVeiculo?.Length ?? 0) - 7))).ToString(), true));
                celulas.Add(new InformacaoPlanilha(linha, 28, ExcelStyle.ROW_CENTER, (item.Marca), true));
                celulas.Add(new InformacaoPlanilha(linha, 29, ExcelStyle.ROW_CENTER, (item.TipoDoCliente), true));
                // Moves to the next sheet row, so item n lands on row n + 1.
                linha++;
            }
        }
    }
}
