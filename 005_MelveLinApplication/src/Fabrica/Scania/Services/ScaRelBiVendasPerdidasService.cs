/*
 * Builds a lost-sales report for one Empresa and Revenda and writes it to folders named in the
 * settings, either as a scheduled job or on direct request. The scheduled entry point reads its
 * filter from JSON stored on the job record and then calls GeraRelBiVendasPerdidas with upload
 * switched on. That method loads the folder settings and the decrypted FTP password, and queries
 * the rows into the DadosAnexo field. It then saves an .xlsx built by GerarPlanilha through
 * GeraPlanilhaExcel. When uploading, it also writes a semicolon-separated CSV through
 * GeraArquivoCSV, sends it by FTP and moves it from the files folder to the send folder. The CSV
 * writer reads DadosAnexo, so it depends on that field being filled first, while the spreadsheet
 * builder runs its own query, and both outputs share one 106-column layout kept in step across
 * four hand-written lists.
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
using MelveLin.Utils;
using MelveLin.Utils.Excel;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections;
using System.Net;
using System.Text;
using PlanilhaModel = MelveLin.Utils.Excel.PlanilhaModel;

namespace MelveLin.Application.Fabrica.Scania.Services
{
    /// <summary>
    /// Holds per-instance state in DadosAnexo, which one report run fills and the CSV writers later
    /// read, so two reports running at once on one instance would share that field.
    /// </summary>
    public class ScaRelBiVendasPerdidasService : BaseModulo
    {
        /// <summary>
        /// Reads the settings for an Empresa and Revenda: the files folder, the send folder and the
        /// stored FTP password used below.
        /// </summary>
        private readonly ScaParametroService scaParametroService;

        /// <summary>
        /// Supplies scheduled-job records; ExeGeraRelBiVendasPerdidas uses only the first record
        /// returned for a menu and counter pair.
        /// </summary>
        private readonly GerAgendamentoBaseModulo agendamentoModulo;

        /// <summary>
        /// Checks the output folder before a scheduled run and performs the FTP upload of the CSV.
        /// </summary>
        private readonly ScaArquivoService arquivoService;

        /// <summary>
        /// Rows from the most recent query made in GeraRelBiVendasPerdidas; null until that method
        /// has run on this instance, and LinhasCSV iterates it without a null check.
        /// </summary>
        private List<ScaRelBiVendasPerdidasResult> DadosAnexo;

        /// <summary>
        /// Creates every collaborator up front, so the service needs no constructor arguments; the
        /// schedule module is built with a null argument.
        /// </summary>
        public ScaRelBiVendasPerdidasService()
        {
            scaParametroService = new ScaParametroService();
            agendamentoModulo = new GerAgendamentoBaseModulo(null);
            arquivoService = new ScaArquivoService();
        }

        /// <summary>
        /// Scheduled-job entry point. It returns true as soon as the target folder passes
        /// validation, before the report is built. A failure while building surfaces as a
        /// BeltaroException rather than as false. It returns false only when ValidaDiretorio
        /// rejects the folder.
        /// </summary>
        public bool ExeGeraRelBiVendasPerdidas(int menu, int contador)
        {
            // Stays false only when the folder check fails; once the folder passes it is set to
            // true before any parsing or generation takes place.
            var retorno = false;
            // Takes the first schedule entry for this menu and counter; an empty result throws on
            // the index before the folder is checked.
            var agendamento = agendamentoModulo.ObterAgendamentos(menu, contador)[0];
            // The folder is validated with the Empresa and Revenda stored on the schedule record,
            // not with the values inside its JSON configuration, so the two are expected to agree.
            var validaDiretorio = arquivoService.ValidaDiretorio(agendamento.Empresa, agendamento.Revenda);

            if (validaDiretorio)
            {
                retorno = true;
                // Configuracao holds UTF-8 JSON text as bytes, which Newtonsoft turns into a
                // non-generic dictionary whose missing keys read as null. This parse and the
                // request built below sit outside the try, so malformed JSON or a bad value raises
                // its own exception type rather than the wrapped BeltaroException.
                var configuracao = JsonConvert.DeserializeObject<IDictionary>(Encoding.UTF8.GetString(agendamento.Configuracao));

                // Each key falls back to an empty string, which int.Parse and Convert.ToDateTime
                // both reject with a FormatException, so all four keys must be present. A JSON
                // number and a numeric string both work: an Empresa of 3 or "3" becomes the text
                // "3" and then the int 3. EnviarFtp is fixed to true, so scheduled runs always
                // take the upload branch.
                var request = new ScaRelBiRequest
                {
                    Empresa = int.Parse(Convert.ToString(configuracao["Empresa"] ?? "")),
                    Revenda = int.Parse(Convert.ToString(configuracao["Revenda"] ?? "")),
                    DtaInicio = Convert.ToDateTime(configuracao["DtaInicio"] ?? ""),
                    DtaFim = Convert.ToDateTime(configuracao["DtaFim"] ?? ""),
                    EnviarFtp = true
                };

                // Only report generation is wrapped; any failure from it, including the
                // BeltaroException that GeraRelBiVendasPerdidas itself throws, is rethrown with
                // status 412 PreconditionFailed and its message nested inside the new one.
                try
                {
                    GeraRelBiVendasPerdidas(request);
                }
                catch (Exception ex)
                {
                    // Only the message text of the caught exception is carried over; the exception
                    // object itself is not passed on, so its stack trace does not reach the
                    // caller.
                    throw new BeltaroException($"Ocorreu um erro ao executar a geração do relatório Faturamento Oficina: {ex.Message}", null, (int)HttpStatusCode.PreconditionFailed);
                }
            }

            // The status text returned by GeraRelBiVendasPerdidas is not used here; the caller
            // learns only whether the folder passed validation.
            return retorno;
        }

        /// <summary>
        /// Produces the report for the filter and returns a status message. The steps run in a
        /// fixed order: settings and password, data query, spreadsheet saved to the files folder,
        /// and then, only when EnviarFtp is set, CSV written, uploaded and moved to the send
        /// folder. A filter with no rows returns a message and writes nothing. Every exception
        /// inside the main try leaves through the outer catch as a BeltaroException with status
        /// 500, so an FTP failure arrives with two prefixes nested.
        /// </summary>
        public string GeraRelBiVendasPerdidas(ScaRelBiRequest filtro)
        {
            // Set on each path that reaches the final return; the no-data case returns from inside
            // the try instead.
            string retorno;

            // Fetched on every call for the filter's Empresa and Revenda; BiFtpDiretorioArquivos
            // and BiFtpDiretorioEnvio from this record decide every file path below.
            var parametros = scaParametroService.ObterRegistroScaParametro(new ScaParametroBaseModel
            {
                Empresa = filtro.Empresa,
                Revenda = filtro.Revenda
            });
            // The stored password is decrypted and placed on the same settings object that
            // EnviarArquivoFTP later receives, so this step must come before the upload. It runs
            // outside the try, so a failure here is not wrapped in BeltaroException.
            parametros.BiFtpSenha = BeltaroUtilsComponentes.DeCript(scaParametroService.ObterSenhaFtpBi(filtro.Empresa, filtro.Revenda));

            // The CSV name carries the current day as two-digit day, two-digit month and
            // four-digit year, so a second run on the same day reuses the name and replaces the
            // earlier file. The xlsx name and the sheet name follow the same pattern but each
            // reads the clock on its own.
            var nomeArquivo = $"COV_Venda_Perdida_{DateTime.Now.ToString("ddMMyyyy")}.csv";

            try
            {
                // Stored in the field so that LinhasCSV can read the same rows later in this call.
                // A null result would throw at the Count check below and come out wrapped by the
                // outer catch.
                DadosAnexo = new ScaRelBiVendasPerdidasModulo().ObterListaObterDadosRelatorioVendasPerdidas(filtro);

                // With zero rows, neither file is written and nothing is uploaded; the caller
                // receives the message below as a normal return value, not as an exception.
                if (DadosAnexo.Count == 0)
                {
                    retorno = "Nenhum registro encontrado com este Filtro";
                    return retorno;
                }

                // GeraPlanilhaExcel reaches GerarPlanilha, which runs the query again with the
                // same filter, so the spreadsheet comes from a second read of the data rather than
                // from DadosAnexo.
                var excel = GeraPlanilhaExcel(filtro);

                // Folder setting and file name are joined with a literal backslash. The
                // spreadsheet is always saved in the files folder, whether or not the upload runs.
                string arquivoPath = $"{parametros.BiFtpDiretorioArquivos}\\" + excel.nomeArquivo;
                string envioPath = $"{parametros.BiFtpDiretorioEnvio}\\" + excel.nomeArquivo;

                // WriteAllBytes replaces any file of the same name, so a rerun on the same day
                // overwrites the earlier spreadsheet.
                SalvarArquivo(excel.arquivoExcel, arquivoPath);

                // Only the CSV takes part in upload and move; the xlsx stays in the files folder
                // in both branches.
                if (filtro.EnviarFtp)
                {
                    // Failures in this block become a BeltaroException with status 500, which the
                    // outer catch then wraps once more.
                    try
                    {
                        // Both paths switch from the spreadsheet name to the CSV name.
                        // GeraArquivoCSV builds the same files-folder path on its own, which is
                        // what lets the existence check below find the file it wrote.
                        arquivoPath = $"{parametros.BiFtpDiretorioArquivos}\\" + nomeArquivo;
                        envioPath = $"{parametros.BiFtpDiretorioEnvio}\\" + nomeArquivo;

                        // Writes the CSV from DadosAnexo into the files folder; this has to
                        // precede the upload, which sends nomeArquivo using the settings object
                        // that now carries the decrypted password.
                        GeraArquivoCSV(filtro, nomeArquivo);
                        arquivoService.EnviarArquivoFTP(nomeArquivo, parametros);

                        // The local CSV is moved to the send folder only after EnviarArquivoFTP
                        // returns without throwing; if the file is not found, the move is skipped
                        // and success is still reported.
                        if (System.IO.File.Exists(arquivoPath))
                        {
                            // The two-argument File.Move throws when the destination already
                            // exists, so a file of the same name left in the send folder, such as
                            // one from an earlier run that day, is deleted first.
                            if (System.IO.File.Exists(envioPath))
                            {
                                System.IO.File.Delete(envioPath);
                            }

                            // Moving empties the files folder of this CSV, so only the send folder
                            // keeps a copy after a successful run.
                            System.IO.File.Move(arquivoPath, envioPath);
                        }

                        // The message names the send-folder path that was computed above, whether
                        // or not the move actually ran.
                        retorno = $"Arquivo {nomeArquivo} enviado via FTP com sucesso. \n" +
                                    $"                                    Disponível em {envioPath}";
                    }
                    catch (Exception ex)
                    {
                        // The FTP-specific prefix is added here; the outer catch adds its own
                        // prefix around this message.
                        throw new BeltaroException($"Erro ao enviar o arquivo via FTP: {ex.Message}", null, (int)HttpStatusCode.InternalServerError);
                    }
                }
                else
                {
                    // Without upload, the message points at the spreadsheet path in the files
                    // folder, since arquivoPath was never switched to the CSV name on this path.
                    retorno = $"Arquivo {excel.nomeArquivo} gerado com sucesso. \n" +
                            $"                                     Disponível em {arquivoPath}";
                }
            }
            catch (Exception ex)
            {
                // Catches everything raised in the try, including the BeltaroException from the
                // FTP block and any failure from the query, the spreadsheet build or the file
                // save.
                throw new BeltaroException($"Erro ao gerar o arquivo: {ex.Message}", null, (int)HttpStatusCode.InternalServerError);
            }

            return retorno;
        }

        /// <summary>
        /// Writes the whole byte array in one call, creating the file or replacing an existing one;
        /// the target folder has to exist already, since nothing here creates it.
        /// </summary>
        public void SalvarArquivo(byte[] arquivoBytes, string caminhoArquivo)
        {
            System.IO.File.WriteAllBytes(caminhoArquivo, arquivoBytes);
        }

        /// <summary>
        /// Writes a header line and then one line per row of DadosAnexo to the files folder under
        /// the given name. DadosAnexo must have been filled by GeraRelBiVendasPerdidas on this
        /// instance first; if it is still null, the row loop throws. The file is opened with append
        /// set to false, so an existing file is replaced, and the StreamWriter's default UTF-8
        /// encoding applies, which matters for the accented header Negociação_Recuperada.
        /// </summary>
        public void GeraArquivoCSV(ScaRelBiRequest filtros, string nomeArquivoCSV)
        {
            // Semicolon between fields; neither the header nor any row ends with a trailing
            // separator.
            var separador = ";";

            string caminhoArquivoRetorno;
            // A fresh settings lookup, separate from the one in GeraRelBiVendasPerdidas, supplies
            // the files folder for this Empresa and Revenda.
            var scaParametros = new ScaParametroService().ObterRegistroScaParametro(new ScaParametroBaseModel()
            {
                Empresa = filtros.Empresa,
                Revenda = filtros.Revenda
            });

            // Built the same way as the caller's arquivoPath, so the caller can find this file
            // afterwards, move it and report it.
            caminhoArquivoRetorno = $"{scaParametros.BiFtpDiretorioArquivos}\\{nomeArquivoCSV}";

            // Append set to false truncates any file already at this path before writing begins.
            System.IO.StreamWriter criacao = new System.IO.StreamWriter(caminhoArquivoRetorno, false);

            // The header is written without a line ending; LinhasCSV writes NewLine before each
            // row, so the file has no trailing newline, and an empty list leaves only the header
            // line.
            CabecalhoCSV(criacao, separador);
            LinhasCSV(criacao, separador);

            // Flush pushes the buffered text to disk before Close releases the file handle, which
            // has to happen before the caller uploads and moves the file.
            criacao.Flush();
            criacao.Close();
        }

        /// <summary>
        /// Pairs the xlsx file name with the workbook bytes that CarregaPlanilhaExcel renders from
        /// GerarPlanilha's cell layout. The name uses the same day-based pattern as the CSV, with
        /// an .xlsx extension instead.
        /// </summary>
        public RetornaPlanilhaExcel GeraPlanilhaExcel(ScaRelBiRequest filtros)
        {
            return new RetornaPlanilhaExcel
            {
                nomeArquivo = $"COV_Venda_Perdida_{DateTime.Now.ToString("ddMMyyyy")}.xlsx",
                arquivoExcel = new CarregaPlanilhaExcel().GerarArquivo(GerarPlanilha(filtros), true),
            };
        }

        /// <summary>
        /// Queries the data again with the same filter instead of reading DadosAnexo, adds the
        /// header row and then the data rows. A null result skips the rows, and an empty one adds
        /// none, so in both cases the sheet still holds the header row. The sheet takes the dated
        /// report name without an extension as its name.
        /// </summary>
        private PlanilhaExcel GerarPlanilha(ScaRelBiRequest filtros)
        {
            var dadosAnexo = new ScaRelBiVendasPerdidasModulo().ObterListaObterDadosRelatorioVendasPerdidas(filtros);
            var informacoes = new List<InformacaoPlanilha>();

            CabecalhoColunas(ref informacoes);
            // Null is checked only here; an empty list simply leaves Linhas with nothing to add.
            if (dadosAnexo != null)
            {
                Linhas(ref informacoes, dadosAnexo);
            }

            // XLSX format, with one sheet model holding the dated base name and every collected
            // cell.
            return new PlanilhaExcel(ExcelFileExtension.XLSX,
            new PlanilhaModel($"COV_Venda_Perdida_{DateTime.Now.ToString("ddMMyyyy")}", informacoes));
        }

        /// <summary>
        /// Writes the 106 column names on one line, separated by separador, in exactly the order
        /// LinhasCSV writes the values. Adding, removing or moving a column means changing this
        /// method, LinhasCSV, CabecalhoColunas and Linhas together, since nothing checks that they
        /// agree.
        /// </summary>
        private void CabecalhoCSV(System.IO.StreamWriter criacao, string separador)
        {
            // Spelled Dealer_Id here but Dealer_ID in the spreadsheet header, so a consumer that
            // matches names case-sensitively sees two different headers.
            criacao.Write("Dealer_Id");
            criacao.Write(separador);
            criacao.Write("Data_Base");
            criacao.Write(separador);
            criacao.Write("OS_Origem");
            criacao.Write(separador);
            criacao.Write("OS_Recuperacao");
            criacao.Write(separador);
            criacao.Write("Tipo_OS_Origem");
            criacao.Write(separador);
            criacao.Write("Tipo_OS_Recup");
            criacao.Write(separador);
            criacao.Write("Agrupamento_OS_Origem");
            criacao.Write(separador);
            criacao.Write("Agrupamento_OS_Recup");
            criacao.Write(separador);
            criacao.Write("Cliente");
            criacao.Write(separador);
            criacao.Write("CNPJ_CPF");
            criacao.Write(separador);
            criacao.Write("Identificacao_Veiculo");
            criacao.Write(separador);
            criacao.Write("Status_OS");
            criacao.Write(separador);
            // The dates under these names come out as dd/MM/yyyy text, or as an empty field when
            // absent.
            criacao.Write("Data_Abertura_OS");
            criacao.Write(separador);
            criacao.Write("Data_Fechamento_OS");
            criacao.Write(separador);
            criacao.Write("Linha");
            criacao.Write(separador);
            criacao.Write("Produto");
            criacao.Write(separador);
            criacao.Write("Descricao_Servicos_Proprios");
            criacao.Write(separador);
            criacao.Write("Qtde_Disp_Estoque");
            criacao.Write(separador);
            criacao.Write("Qtde");
            criacao.Write(separador);
            criacao.Write("Marca");
            criacao.Write(separador);
            criacao.Write("Tipo_do_Cliente");
            criacao.Write(separador);
            criacao.Write("User_Resp_Origem");
            criacao.Write(separador);
            criacao.Write("User_Resp_Recup");
            criacao.Write(separador);
            criacao.Write("Situacao");
            criacao.Write(separador);
            criacao.Write("Apresent_User");
            criacao.Write(separador);
            criacao.Write("Data_1_Apresentacao");
            criacao.Write(separador);
            criacao.Write("Data_2_Apresentacao");
            criacao.Write(separador);
            criacao.Write("Data_3_Apresentacao");
            criacao.Write(separador);
            criacao.Write("Data_4_Apresentacao");
            criacao.Write(separador);
            // Origem and Recuperacao open the recovery group; Recuperacao_Agendamento through
            // Recuperacao_Orcamento_Avulso name four sources that come back as the first four
            // entries of the Nao_Recuperacao and Nao_Recuperavel blocks.
            criacao.Write("Origem");
            criacao.Write(separador);
            criacao.Write("Recuperacao");
            criacao.Write(separador);
            criacao.Write("Recuperacao_Agendamento");
            criacao.Write(separador);
            criacao.Write("Recuperacao_Checklist");
            criacao.Write(separador);
            criacao.Write("Recuperacao_Oficina");
            criacao.Write(separador);
            criacao.Write("Recuperacao_Orcamento_Avulso");
            criacao.Write(separador);
            // The one header with an accented character; the writer's UTF-8 encoding determines
            // how it reads in the file.
            criacao.Write("Negociação_Recuperada");
            criacao.Write(separador);
            criacao.Write("Filial_Recuperadora");
            criacao.Write(separador);
            criacao.Write("Filial_Venda_Perdida");
            criacao.Write(separador);
            criacao.Write("Data_Recuperacao");
            criacao.Write(separador);
            criacao.Write("Data_Venda_Perdida");
            criacao.Write(separador);
            criacao.Write("Tempo_Recuperacao_Dias");
            criacao.Write(separador);
            criacao.Write("Recuperacao_Parcial_Total");
            criacao.Write(separador);
            criacao.Write("Recuperacao_Agendamento_Sim_Nao");
            criacao.Write(separador);
            // Eighteen reason columns run from here to Indisponibilidade_de_Recursos; the same
            // eighteen, in the same order, follow the four source columns in both later blocks.
            criacao.Write("Indisponibilidade_de_peca");
            criacao.Write(separador);
            criacao.Write("Preco");
            criacao.Write(separador);
            criacao.Write("Condicao_de_pagamento");
            criacao.Write(separador);
            criacao.Write("Indisponibilidade_do_cliente");
            criacao.Write(separador);
            criacao.Write("Credito_Cadastro");
            criacao.Write(separador);
            criacao.Write("Especulacao");
            criacao.Write(separador);
            criacao.Write("Indisponibilidade_de_M_O");
            criacao.Write(separador);
            criacao.Write("Indisponibilidade_de_Servico_de_terceiros");
            criacao.Write(separador);
            criacao.Write("Indisponibilidade_da_peca_na_Fabrica_BO");
            criacao.Write(separador);
            criacao.Write("Prazo_de_entrega_pela_Fabrica");
            criacao.Write(separador);
            criacao.Write("Erro_de_especificacao");
            criacao.Write(separador);
            criacao.Write("Financiamento");
            criacao.Write(separador);
            criacao.Write("Diferenca_de_estoque_fisico_contabil");
            criacao.Write(separador);
            criacao.Write("Reforma");
            criacao.Write(separador);
            criacao.Write("Recusa_de_produto_servico_ofertado");
            criacao.Write(separador);
            criacao.Write("Expiracao_de_orcamento");
            criacao.Write(separador);
            criacao.Write("Atendido_por_linha_produto_alternativo");
            criacao.Write(separador);
            criacao.Write("Indisponibilidade_de_Recursos");
            criacao.Write(separador);
            // The Nao_Recuperacao block: four source columns, then the eighteen reasons, 22 names
            // in all, matching spreadsheet columns 62 to 83.
            criacao.Write("Nao_Recuperacao_Agendamento");
            criacao.Write(separador);
            criacao.Write("Nao_Recuperacao_Checklist");
            criacao.Write(separador);
            criacao.Write("Nao_Recuperacao_Oficina");
            criacao.Write(separador);
            criacao.Write("Nao_Recuperacao_Orcamento_Avulso");
            criacao.Write(separador);
            criacao.Write("Nao_Recuperacao_Indisponibilidade_de_peca");
            criacao.Write(separador);
            criacao.Write("Nao_Recuperacao_Preco");
            criacao.Write(separador);
            criacao.Write("Nao_Recuperacao_Condicao_de_pagamento");
            criacao.Write(separador);
            criacao.Write("Nao_Recuperacao_Indisponibilidade_do_cliente");
            criacao.Write(separador);
            criacao.Write("Nao_Recuperacao_Credito_Cadastro");
            criacao.Write(separador);
            criacao.Write("Nao_Recuperacao_Especulacao");
            criacao.Write(separador);
            criacao.Write("Nao_Recuperacao_Indisponibilidade_de_M_O");
            criacao.Write(separador);
            criacao.Write("Nao_Recuperacao_Indisponibilidade_de_Servico_de_terceiros");
            criacao.Write(separador);
            criacao.Write("Nao_Recuperacao_Indisponibilidade_da_peca_na_Fabrica_BO");
            criacao.Write(separador);
            criacao.Write("Nao_Recuperacao_Prazo_de_entrega_pela_Fabrica");
            criacao.Write(separador);
            criacao.Write("Nao_Recuperacao_Erro_de_especificacao");
            criacao.Write(separador);
            criacao.Write("Nao_Recuperacao_Financiamento");
            criacao.Write(separador);
            criacao.Write("Nao_Recuperacao_Diferenca_de_estoque_fisico_contabil");
            criacao.Write(separador);
            criacao.Write("Nao_Recuperacao_Reforma");
            criacao.Write(separador);
            criacao.Write("Nao_Recuperacao_Recusa_de_produto_servico_ofertado");
            criacao.Write(separador);
            criacao.Write("Nao_Recuperacao_Expiracao_de_orcamento");
            criacao.Write(separador);
            criacao.Write("Nao_Recuperacao_Atendido_por_linha_produto_alternativo");
            criacao.Write(separador);
            criacao.Write("Nao_Recuperacao_Indisponibilidade_de_Recursos");
            criacao.Write(separador);
            // Total_VP_Nao_Recuperaveis sits alone between the two 22-column blocks, matching
            // column 84 of the spreadsheet.
            criacao.Write("Total_VP_Nao_Recuperaveis");
            criacao.Write(separador);
            // The Nao_Recuperavel block repeats the same 22-column pattern and ends the header
            // line with no separator after its last name.
            criacao.Write("Nao_Recuperavel_Agendamento");
            criacao.Write(separador);
            criacao.Write("Nao_Recuperavel_Checklist");
            criacao.Write(separador);
            criacao.Write("Nao_Recuperavel_Oficina");
            criacao.Write(separador);
            criacao.Write("Nao_Recuperavel_Orcamento_Avulso");
            criacao.Write(separador);
            criacao.Write("Nao_Recuperavel_Indisponibilidade_de_peca");
            criacao.Write(separador);
            criacao.Write("Nao_Recuperavel_Preco");
            criacao.Write(separador);
            criacao.Write("Nao_Recuperavel_Condicao_de_pagamento");
            criacao.Write(separador);
            criacao.Write("Nao_Recuperavel_Indisponibilidade_do_cliente");
            criacao.Write(separador);
            criacao.Write("Nao_Recuperavel_Credito_Cadastro");
            criacao.Write(separador);
            criacao.Write("Nao_Recuperavel_Especulacao");
            criacao.Write(separador);
            criacao.Write("Nao_Recuperavel_Indisponibilidade_de_M_O");
            criacao.Write(separador);
            criacao.Write("Nao_Recuperavel_Indisponibilidade_de_Servico_de_terceiros");
            criacao.Write(separador);
            criacao.Write("Nao_Recuperavel_Indisponibilidade_da_peca_na_Fabrica_BO");
            criacao.Write(separador);
            criacao.Write("Nao_Recuperavel_Prazo_de_entrega_pela_Fabrica");
            criacao.Write(separador);
            criacao.Write("Nao_Recuperavel_Erro_de_especificacao");
            criacao.Write(separador);
            criacao.Write("Nao_Recuperavel_Financiamento");
            criacao.Write(separador);
            criacao.Write("Nao_Recuperavel_Diferenca_de_estoque_fisico_contabil");
            criacao.Write(separador);
            criacao.Write("Nao_Recuperavel_Reforma");
            criacao.Write(separador);
            criacao.Write("Nao_Recuperavel_Recusa_de_produto_servico_ofertado");
            criacao.Write(separador);
            criacao.Write("Nao_Recuperavel_Expiracao_de_orcamento");
            criacao.Write(separador);
            criacao.Write("Nao_Recuperavel_Atendido_por_linha_produto_alternativo");
            criacao.Write(separador);
            criacao.Write("Nao_Recuperavel_Indisponibilidade_de_Recursos");
        }

        /// <summary>
        /// Emits one line per element of DadosAnexo, each field followed by separador except the
        /// last. Values go through StreamWriter.Write, so a null string writes nothing and leaves
        /// an empty field between two separators. Nullable dates become text with the format
        /// dd/MM/yyyy first; in a .NET custom format the slash is replaced by the current culture's
        /// date separator, so the output depends on the thread culture.
        /// </summary>
        private void LinhasCSV(System.IO.StreamWriter criacao, string separador)
        {
            foreach (var item in DadosAnexo)
            {
                // The line break comes before each row rather than after it, which closes the
                // header line only once there is a row and avoids an empty last line.
                criacao.Write(criacao.NewLine);
                criacao.Write(item.DealerId);
                criacao.Write(separador);
                // A missing DtaBase becomes null and writes an empty field; a present one prints
                // day and month zero-padded to two digits and the year as four digits.
                var DtaBase = item.DtaBase.HasValue ? item.DtaBase.Value.ToString("dd/MM/yyyy") : null;
                criacao.Write(DtaBase);
                criacao.Write(separador);
                // Reference and text fields are written as they are, with no quoting, in the order
                // of the header line.
                criacao.Write(item.OsOrigem);
                criacao.Write(separador);
                criacao.Write(item.OsRecuperacao);
                criacao.Write(separador);
                criacao.Write(item.TipoOsOrigem);
                criacao.Write(separador);
                criacao.Write(item.TipoOsRecup);
                criacao.Write(separador);
                criacao.Write(item.AgrupamentoOsOrigem);
                criacao.Write(separador);
                criacao.Write(item.AgrupamentoOsRecup);
                criacao.Write(separador);
                criacao.Write(item.Cliente);
                criacao.Write(separador);
                criacao.Write(item.CnpjCpf);
                criacao.Write(separador);
                criacao.Write(item.IdentificacaoVeiculo);
                criacao.Write(separador);
                criacao.Write(item.StatusOs);
                criacao.Write(separador);
                // Opening and closing dates follow the same rule as DtaBase: text when present, an
                // empty field when absent.
                var DataAberturaOs = item.DataAberturaOs.HasValue ? item.DataAberturaOs.Value.ToString("dd/MM/yyyy") : null;
                criacao.Write(DataAberturaOs);
                criacao.Write(separador);
                var DataFechamentoOs = item.DataFechamentoOs.HasValue ? item.DataFechamentoOs.Value.ToString("dd/MM/yyyy") : null;
                criacao.Write(DataFechamentoOs);
                criacao.Write(separador);
                criacao.Write(item.Linha);
                criacao.Write(separador);
                criacao.Write(item.Produto);
                criacao.Write(separador);
                criacao.Write(item.DescricaoServicosProprios);
                criacao.Write(separador);
                criacao.Write(item.QtdeDispEstoque);
                criacao.Write(separador);
                criacao.Write(item.Qtde);
                criacao.Write(separador);
                criacao.Write(item.Marca);
                criacao.Write(separador);
                criacao.Write(item.TipoCliente);
                criacao.Write(separador);
                criacao.Write(item.UserRespOrigem);
                criacao.Write(separador);
                criacao.Write(item.UserRespRecup);
                criacao.Write(separador);
                criacao.Write(item.Situacao);
                criacao.Write(separador);
                criacao.Write(item.ApresentUser);
                criacao.Write(separador);
                // The four presentation dates are each converted on their own, so any of them may
                // be empty while the others are filled.
                var Data1Apresentacao = item.Data1Apresentacao.HasValue ? item.Data1Apresentacao.Value.ToString("dd/MM/yyyy") : null;
                criacao.Write(Data1Apresentacao);
                criacao.Write(separador);
                var Data2Apresentacao = item.Data2Apresentacao.HasValue ? item.Data2Apresentacao.Value.ToString("dd/MM/yyyy") : null;
                criacao.Write(Data2Apresentacao);
                criacao.Write(separador);
                var Data3Apresentacao = item.Data3Apresentacao.HasValue ? item.Data3Apresentacao.Value.ToString("dd/MM/yyyy") : null;
                criacao.Write(Data3Apresentacao);
                criacao.Write(separador);
                var Data4Apresentacao = item.Data4Apresentacao.HasValue ? item.Data4Apresentacao.Value.ToString("dd/MM/yyyy") : null;
                criacao.Write(Data4Apresentacao);
                criacao.Write(separador);
                // From here to NegociacaoRecuperada the values fill the recovery group of the
                // header, in the same order.
                criacao.Write(item.Origem);
                criacao.Write(separador);
                criacao.Write(item.Recuperacao);
                criacao.Write(separador);
                criacao.Write(item.RecuperacaoAgendamento);
                criacao.Write(separador);
                criacao.Write(item.RecuperacaoChecklist);
                criacao.Write(separador);
                criacao.Write(item.RecuperacaoOficina);
                criacao.Write(separador);
                criacao.Write(item.RecuperacaoOrcamentoAvulso);
                criacao.Write(separador);
                criacao.Write(item.NegociacaoRecuperada);
                criacao.Write(separador);
                criacao.Write(item.FilialRecuperadora);
                criacao.Write(separador);
                criacao.Write(item.FilialVendaPerdida);
                criacao.Write(separador);
                // Recovery and lost-sale dates use the same null-to-empty conversion as the other
                // dates.
                var DataRecuperacao = item.DataRecuperacao.HasValue ? item.DataRecuperacao.Value.ToString("dd/MM/yyyy") : null;
                criacao.Write(DataRecuperacao);
                criacao.Write(separador);
                var DataVendaPerdida = item.DataVendaPerdida.HasValue ? item.DataVendaPerdida.Value.ToString("dd/MM/yyyy") : null;
                criacao.Write(DataVendaPerdida);
                criacao.Write(separador);
                // TempoRecuperacaoDias is written as the row holds it; nothing in this method
                // derives it from the two dates above.
                criacao.Write(item.TempoRecuperacaoDias);
                criacao.Write(separador);
                criacao.Write(item.RecuperacaoParcialTotal);
                criacao.Write(separador);
                criacao.Write(item.RecuperacaoAgendamentoSimNao);
                criacao.Write(separador);
                // The eighteen reason values start here, in the header's order from
                // Indisponibilidade_de_peca to Indisponibilidade_de_Recursos.
                criacao.Write(item.IndisponibilidadePeca);
                criacao.Write(separador);
                criacao.Write(item.Preco);
                criacao.Write(separador);
                criacao.Write(item.CondicaoPagamento);
                criacao.Write(separador);
                criacao.Write(item.IndisponibilidadeCliente);
                criacao.Write(separador);
                criacao.Write(item.CreditoCadastro);
                criacao.Write(separador);
                criacao.Write(item.Especulacao);
                criacao.Write(separador);
                criacao.Write(item.IndisponibilidadeMO);
                criacao.Write(separador);
                criacao.Write(item.IndisponibilidadeServicoTerceiros);
                criacao.Write(separador);
                criacao.Write(item.IndisponibilidadePecaFabricaBo);
                criacao.Write(separador);
                criacao.Write(item.PrazoEntregaPelaFabrica);
                criacao.Write(separador);
                criacao.Write(item.ErroEspecificacao);
                criacao.Write(separador);
                criacao.Write(item.Financiamento);
                criacao.Write(separador);
                criacao.Write(item.DiferencaEstoqueFisicoContabil);
                criacao.Write(separador);
                criacao.Write(item.Reforma);
                criacao.Write(separador);
                criacao.Write(item.RecusaProdutoServicoOfertado);
                criacao.Write(separador);
                criacao.Write(item.ExpiracaoOrcamento);
                criacao.Write(separador);
                criacao.Write(item.AtendidoLinhaProdutoAlternativo);
                criacao.Write(separador);
                criacao.Write(item.IndisponibilidadeRecursos);
                criacao.Write(separador);
                // The Nao_Recuperacao values start here; keeping this order aligned with
                // CabecalhoCSV is the only thing that keeps each value under its own name.
                criacao.Write(item.NaoRecuperacaoAgendamento);
                criacao.Write(separador);
                criacao.Write(item.NaoRecuperacaoChecklist);
                criacao.Write(separador);
                criacao.Write(item.NaoRecuperacaoOficina);
                criacao.Write(separador);
                criacao.Write(item.NaoRecuperacaoOrcamentoAvulso);
                criacao.Write(separador);
                criacao.Write(item.NaoRecuperacaoIndisponibilidadePeca);
                criacao.Write(separador);
                criacao.Write(item.NaoRecuperacaoPreco);
                criacao.Write(separador);
                criacao.Write(item.NaoRecuperacaoCondicaoPagamento);
                criacao.Write(separador);
                criacao.Write(item.NaoRecuperacaoIndisponibilidadeCliente);
                criacao.Write(separador);
                criacao.Write(item.NaoRecuperacaoCreditoCadastro);
                criacao.Write(separador);
                criacao.Write(item.NaoRecuperacaoEspeculacao);
                criacao.Write(separador);
                criacao.Write(item.NaoRecuperacaoIndisponibilidadeMO);
                criacao.Write(separador);
                criacao.Write(item.NaoRecuperacaoIndisponibilidadeServicoTerceiros);
                criacao.Write(separador);
                criacao.Write(item.NaoRecuperacaoIndisponibilidadePecaFabricaBo);
                criacao.Write(separador);
                criacao.Write(item.NaoRecuperacaoPrazoEntregaPelaFabrica);
                criacao.Write(separador);
                criacao.Write(item.NaoRecuperacaoErroEspecificacao);
                criacao.Write(separador);
                criacao.Write(item.NaoRecuperacaoFinanciamento);
                criacao.Write(separador);
                criacao.Write(item.NaoRecuperacaoDiferencaEstoqueFisicoContabil);
                criacao.Write(separador);
                criacao.Write(item.NaoRecuperacaoReforma);
                criacao.Write(separador);
                criacao.Write(item.NaoRecuperacaoRecusaProdutoServicoOfertado);
                criacao.Write(separador);
                criacao.Write(item.NaoRecuperacaoExpiracaoOrcamento);
                criacao.Write(separador);
                criacao.Write(item.NaoRecuperacaoAtendidoLinhaProdutoAlternativo);
                criacao.Write(separador);
                criacao.Write(item.NaoRecuperacaoIndisponibilidadeRecursos);
                criacao.Write(separador);
                // The total sits between the two 22-field blocks, just as its name does in the
                // header.
                criacao.Write(item.TotalVpNaoRecuperaveis);
                criacao.Write(separador);
                // The Nao_Recuperavel values start here, again four sources followed by the
                // eighteen reasons.
                criacao.Write(item.NaoRecuperavelAgendamento);
                criacao.Write(separador);
                criacao.Write(item.NaoRecuperavelChecklist);
                criacao.Write(separador);
                criacao.Write(item.NaoRecuperavelOficina);
                criacao.Write(separador);
                criacao.Write(item.NaoRecuperavelOrcamentoAvulso);
                criacao.Write(separador);
                criacao.Write(item.NaoRecuperavelIndisponibilidadePeca);
                criacao.Write(separador);
                criacao.Write(item.NaoRecuperavelPreco);
                criacao.Write(separador);
                criacao.Write(item.NaoRecuperavelCondicaoPagamento);
                criacao.Write(separador);
                criacao.Write(item.NaoRecuperavelIndisponibilidadeCliente);
                criacao.Write(separador);
                criacao.Write(item.NaoRecuperavelCreditoCadastro);
                criacao.Write(separador);
                criacao.Write(item.NaoRecuperavelEspeculacao);
                criacao.Write(separador);
                criacao.Write(item.NaoRecuperavelIndisponibilidadeMO);
                criacao.Write(separador);
                criacao.Write(item.NaoRecuperavelIndisponibilidadeServicoTerceiros);
                criacao.Write(separador);
                criacao.Write(item.NaoRecuperavelIndisponibilidadePecaFabricaBo);
                criacao.Write(separador);
                criacao.Write(item.NaoRecuperavelPrazoEntregaPelaFabrica);
                criacao.Write(separador);
                criacao.Write(item.NaoRecuperavelErroEspecificacao);
                criacao.Write(separador);
                criacao.Write(item.NaoRecuperavelFinanciamento);
                criacao.Write(separador);
                criacao.Write(item.NaoRecuperavelDiferencaEstoqueFisicoContabil);
                criacao.Write(separador);
                criacao.Write(item.NaoRecuperavelReforma);
                criacao.Write(separador);
                criacao.Write(item.NaoRecuperavelRecusaProdutoServicoOfertado);
                criacao.Write(separador);
                criacao.Write(item.NaoRecuperavelExpiracaoOrcamento);
                criacao.Write(separador);
                criacao.Write(item.NaoRecuperavelAtendidoLinhaProdutoAlternativo);
                criacao.Write(separador);
                // The last field has no separator after it, matching the header line, so every
                // line holds the same number of fields.
                criacao.Write(item.NaoRecuperavelIndisponibilidadeRecursos);
            }
        }

        /// <summary>
        /// Adds row 1 of the spreadsheet: 106 header cells with 1-based column numbers, all styled
        /// ExcelStyle.Header. The list is extended in place and the ref parameter is never
        /// reassigned. Column numbers are literal, so inserting a column means renumbering every
        /// later entry here and in Linhas, and editing the two CSV writers to match.
        /// </summary>
        private void CabecalhoColunas(ref List<InformacaoPlanilha> celulas)
        {
            // Headers take row 1, which is why Linhas starts its data at row 2.
            int linha = 1;

            // Cabeçalhos das colunas
            celulas.Add(new InformacaoPlanilha(linha, 1, ExcelStyle.Header, $"Dealer_ID", true));
            celulas.Add(new InformacaoPlanilha(linha, 2, ExcelStyle.Header, $"Data_Base", true));
            celulas.Add(new InformacaoPlanilha(linha, 3, ExcelStyle.Header, $"OS_Origem", true));
            celulas.Add(new InformacaoPlanilha(linha, 4, ExcelStyle.Header, $"OS_Recuperacao", true));
            celulas.Add(new InformacaoPlanilha(linha, 5, ExcelStyle.Header, $"Tipo_OS_Origem", true));
            celulas.Add(new InformacaoPlanilha(linha, 6, ExcelStyle.Header, $"Tipo_OS_Recup", true));
            celulas.Add(new InformacaoPlanilha(linha, 7, ExcelStyle.Header, $"Agrupamento_OS_Origem", true));
            celulas.Add(new InformacaoPlanilha(linha, 8, ExcelStyle.Header, $"Agrupamento_OS_Recup", true));
            celulas.Add(new InformacaoPlanilha(linha, 9, ExcelStyle.Header, $"Cliente", true));
            celulas.Add(new InformacaoPlanilha(linha, 10, ExcelStyle.Header, $"CNPJ_CPF", true));
            celulas.Add(new InformacaoPlanilha(linha, 11, ExcelStyle.Header, $"Identificacao_Veiculo", true));
            celulas.Add(new InformacaoPlanilha(linha, 12, ExcelStyle.Header, $"Status_OS", true));
            celulas.Add(new InformacaoPlanilha(linha, 13, ExcelStyle.Header, $"Data_Abertura_OS", true));
            celulas.Add(new InformacaoPlanilha(linha, 14, ExcelStyle.Header, $"Data_Fechamento_OS", true));
            celulas.Add(new InformacaoPlanilha(linha, 15, ExcelStyle.Header, $"Linha", true));
            celulas.Add(new InformacaoPlanilha(linha, 16, ExcelStyle.Header, $"Produto", true));
            celulas.Add(new InformacaoPlanilha(linha, 17, ExcelStyle.Header, $"Descricao_Servicos_Proprios", true));
            celulas.Add(new InformacaoPlanilha(linha, 18, ExcelStyle.Header, $"Qtde_Disp_Estoque", true));
            celulas.Add(new InformacaoPlanilha(linha, 19, ExcelStyle.Header, $"Qtde", true));
            celulas.Add(new InformacaoPlanilha(linha, 20, ExcelStyle.Header, $"Marca", true));
            celulas.Add(new InformacaoPlanilha(linha, 21, ExcelStyle.Header, $"Tipo_do_Cliente", true));
            celulas.Add(new InformacaoPlanilha(linha, 22, ExcelStyle.Header, $"User_Resp_Origem", true));
            celulas.Add(new InformacaoPlanilha(linha, 23, ExcelStyle.Header, $"User_Resp_Recup", true));
            celulas.Add(new InformacaoPlanilha(linha, 24, ExcelStyle.Header, $"Situacao", true));
            celulas.Add(new InformacaoPlanilha(linha, 25, ExcelStyle.Header, $"Apresent_User", true));
            celulas.Add(new InformacaoPlanilha(linha, 26, ExcelStyle.Header, $"Data_1_Apresentacao", true));
            celulas.Add(new InformacaoPlanilha(linha, 27, ExcelStyle.Header, $"Data_2_Apresentacao", true));
            celulas.Add(new InformacaoPlanilha(linha, 28, ExcelStyle.Header, $"Data_3_Apresentacao", true));
            celulas.Add(new InformacaoPlanilha(linha, 29, ExcelStyle.Header, $"Data_4_Apresentacao", true));
            celulas.Add(new InformacaoPlanilha(linha, 30, ExcelStyle.Header, $"Origem", true));
            celulas.Add(new InformacaoPlanilha(linha, 31, ExcelStyle.Header, $"Recuperacao", true));
            celulas.Add(new InformacaoPlanilha(linha, 32, ExcelStyle.Header, $"Recuperacao_Agendamento", true));
            celulas.Add(new InformacaoPlanilha(linha, 33, ExcelStyle.Header, $"Recuperacao_Checklist", true));
            celulas.Add(new InformacaoPlanilha(linha, 34, ExcelStyle.Header, $"Recuperacao_Oficina", true));
            celulas.Add(new InformacaoPlanilha(linha, 35, ExcelStyle.Header, $"Recuperacao_Orcamento_Avulso", true));
            // The accented header also appears in the CSV header under the same spelling.
            celulas.Add(new InformacaoPlanilha(linha, 36, ExcelStyle.Header, $"Negociação_Recuperada", true));
            celulas.Add(new InformacaoPlanilha(linha, 37, ExcelStyle.Header, $"Filial_Recuperadora", true));
            celulas.Add(new InformacaoPlanilha(linha, 38, ExcelStyle.Header, $"Filial_Venda_Perdida", true));
            celulas.Add(new InformacaoPlanilha(linha, 39, ExcelStyle.Header, $"Data_Recuperacao", true));
            celulas.Add(new InformacaoPlanilha(linha, 40, ExcelStyle.Header, $"Data_Venda_Perdida", true));
            celulas.Add(new InformacaoPlanilha(linha, 41, ExcelStyle.Header, $"Tempo_Recuperacao_Dias", true));
            celulas.Add(new InformacaoPlanilha(linha, 42, ExcelStyle.Header, $"Recuperacao_Parcial_Total", true));
            celulas.Add(new InformacaoPlanilha(linha, 43, ExcelStyle.Header, $"Recuperacao_Agendamento_Sim_Nao", true));
            celulas.Add(new InformacaoPlanilha(linha, 44, ExcelStyle.Header, $"Indisponibilidade_de_peca", true));
            celulas.Add(new InformacaoPlanilha(linha, 45, ExcelStyle.Header, $"Preco", true));
            celulas.Add(new InformacaoPlanilha(linha, 46, ExcelStyle.Header, $"Condicao_de_pagamento", true));
            celulas.Add(new InformacaoPlanilha(linha, 47, ExcelStyle.Header, $"Indisponibilidade_do_cliente", true));
            celulas.Add(new InformacaoPlanilha(linha, 48, ExcelStyle.Header, $"Credito_Cadastro", true));
            celulas.Add(new InformacaoPlanilha(linha, 49, ExcelStyle.Header, $"Especulacao", true));
            celulas.Add(new InformacaoPlanilha(linha, 50, ExcelStyle.Header, $"Indisponibilidade_de_M_O", true));
            celulas.Add(new InformacaoPlanilha(linha, 51, ExcelStyle.Header, $"Indisponibilidade_de_Servico_de_terceiros", true));
            celulas.Add(new InformacaoPlanilha(linha, 52, ExcelStyle.Header, $"Indisponibilidade_da_peca_na_Fabrica_BO", true));
            celulas.Add(new InformacaoPlanilha(linha, 53, ExcelStyle.Header, $"Prazo_de_entrega_pela_Fabrica", true));
            celulas.Add(new InformacaoPlanilha(linha, 54, ExcelStyle.Header, $"Erro_de_especificacao", true));
            celulas.Add(new InformacaoPlanilha(linha, 55, ExcelStyle.Header, $"Financiamento", true));
            celulas.Add(new InformacaoPlanilha(linha, 56, ExcelStyle.Header, $"Diferenca_de_estoque_fisico_contabil", true));
            celulas.Add(new InformacaoPlanilha(linha, 57, ExcelStyle.Header, $"Reforma", true));
            celulas.Add(new InformacaoPlanilha(linha, 58, ExcelStyle.Header, $"Recusa_de_produto_servico_ofertado", true));
            celulas.Add(new InformacaoPlanilha(linha, 59, ExcelStyle.Header, $"Expiracao_de_orcamento", true));
            celulas.Add(new InformacaoPlanilha(linha, 60, ExcelStyle.Header, $"Atendido_por_linha_produto_alternativo", true));
            celulas.Add(new InformacaoPlanilha(linha, 61, ExcelStyle.Header, $"Indisponibilidade_de_Recursos", true));
            // Columns 62 to 83 hold the Nao_Recuperacao block and 85 to 106 the Nao_Recuperavel
            // block; each is the four sources from columns 32 to 35 followed by the eighteen
            // reasons from columns 44 to 61.
            celulas.Add(new InformacaoPlanilha(linha, 62, ExcelStyle.Header, $"Nao_Recuperacao_Agendamento", true));
            celulas.Add(new InformacaoPlanilha(linha, 63, ExcelStyle.Header, $"Nao_Recuperacao_Checklist", true));
            celulas.Add(new InformacaoPlanilha(linha, 64, ExcelStyle.Header, $"Nao_Recuperacao_Oficina", true));
            celulas.Add(new InformacaoPlanilha(linha, 65, ExcelStyle.Header, $"Nao_Recuperacao_Orcamento_Avulso", true));
            celulas.Add(new InformacaoPlanilha(linha, 66, ExcelStyle.Header, $"Nao_Recuperacao_Indisponibilidade_de_peca", true));
            celulas.Add(new InformacaoPlanilha(linha, 67, ExcelStyle.Header, $"Nao_Recuperacao_Preco", true));
            celulas.Add(new InformacaoPlanilha(linha, 68, ExcelStyle.Header, $"Nao_Recuperacao_Condicao_de_pagamento", true));
            celulas.Add(new InformacaoPlanilha(linha, 69, ExcelStyle.Header, $"Nao_Recuperacao_Indisponibilidade_do_cliente", true));
            celulas.Add(new InformacaoPlanilha(linha, 70, ExcelStyle.Header, $"Nao_Recuperacao_Credito_Cadastro", true));
            celulas.Add(new InformacaoPlanilha(linha, 71, ExcelStyle.Header, $"Nao_Recuperacao_Especulacao", true));
            celulas.Add(new InformacaoPlanilha(linha, 72, ExcelStyle.Header, $"Nao_Recuperacao_Indisponibilidade_de_M_O", true));
            celulas.Add(new InformacaoPlanilha(linha, 73, ExcelStyle.Header, $"Nao_Recuperacao_Indisponibilidade_de_Servico_de_terceiros", true));
            celulas.Add(new InformacaoPlanilha(linha, 74, ExcelStyle.Header, $"Nao_Recuperacao_Indisponibilidade_da_peca_na_Fabrica_BO", true));
            celulas.Add(new InformacaoPlanilha(linha, 75, ExcelStyle.Header, $"Nao_Recuperacao_Prazo_de_entrega_pela_Fabrica", true));
            celulas.Add(new InformacaoPlanilha(linha, 76, ExcelStyle.Header, $"Nao_Recuperacao_Erro_de_especificacao", true));
            celulas.Add(new InformacaoPlanilha(linha, 77, ExcelStyle.Header, $"Nao_Recuperacao_Financiamento", true));
            celulas.Add(new InformacaoPlanilha(linha, 78, ExcelStyle.Header, $"Nao_Recuperacao_Diferenca_de_estoque_fisico_contabil", true));
            celulas.Add(new InformacaoPlanilha(linha, 79, ExcelStyle.Header, $"Nao_Recuperacao_Reforma", true));
            celulas.Add(new InformacaoPlanilha(linha, 80, ExcelStyle.Header, $"Nao_Recuperacao_Recusa_de_produto_servico_ofertado", true));
            celulas.Add(new InformacaoPlanilha(linha, 81, ExcelStyle.Header, $"Nao_Recuperacao_Expiracao_de_orcamento", true));
            celulas.Add(new InformacaoPlanilha(linha, 82, ExcelStyle.Header, $"Nao_Recuperacao_Atendido_por_linha_produto_alternativo", true));
            celulas.Add(new InformacaoPlanilha(linha, 83, ExcelStyle.Header, $"Nao_Recuperacao_Indisponibilidade_de_Recursos", true));
            // Column 84 sits between the two 22-column blocks, so each of them keeps the same
            // internal order.
            celulas.Add(new InformacaoPlanilha(linha, 84, ExcelStyle.Header, $"Total_VP_Nao_Recuperaveis", true));
            celulas.Add(new InformacaoPlanilha(linha, 85, ExcelStyle.Header, $"Nao_Recuperavel_Agendamento", true));
            celulas.Add(new InformacaoPlanilha(linha, 86, ExcelStyle.Header, $"Nao_Recuperavel_Checklist", true));
            celulas.Add(new InformacaoPlanilha(linha, 87, ExcelStyle.Header, $"Nao_Recuperavel_Oficina", true));
            celulas.Add(new InformacaoPlanilha(linha, 88, ExcelStyle.Header, $"Nao_Recuperavel_Orcamento_Avulso", true));
            celulas.Add(new InformacaoPlanilha(linha, 89, ExcelStyle.Header, $"Nao_Recuperavel_Indisponibilidade_de_peca", true));
            celulas.Add(new InformacaoPlanilha(linha, 90, ExcelStyle.Header, $"Nao_Recuperavel_Preco", true));
            celulas.Add(new InformacaoPlanilha(linha, 91, ExcelStyle.Header, $"Nao_Recuperavel_Condicao_de_pagamento", true));
            celulas.Add(new InformacaoPlanilha(linha, 92, ExcelStyle.Header, $"Nao_Recuperavel_Indisponibilidade_do_cliente", true));
            celulas.Add(new InformacaoPlanilha(linha, 93, ExcelStyle.Header, $"Nao_Recuperavel_Credito_Cadastro", true));
            celulas.Add(new InformacaoPlanilha(linha, 94, ExcelStyle.Header, $"Nao_Recuperavel_Especulacao", true));
            celulas.Add(new InformacaoPlanilha(linha, 95, ExcelStyle.Header, $"Nao_Recuperavel_Indisponibilidade_de_M_O", true));
            celulas.Add(new InformacaoPlanilha(linha, 96, ExcelStyle.Header, $"Nao_Recuperavel_Indisponibilidade_de_Servico_de_terceiros", true));
            celulas.Add(new InformacaoPlanilha(linha, 97, ExcelStyle.Header, $"Nao_Recuperavel_Indisponibilidade_da_peca_na_Fabrica_BO", true));
            celulas.Add(new InformacaoPlanilha(linha, 98, ExcelStyle.Header, $"Nao_Recuperavel_Prazo_de_entrega_pela_Fabrica", true));
            celulas.Add(new InformacaoPlanilha(linha, 99, ExcelStyle.Header, $"Nao_Recuperavel_Erro_de_especificacao", true));
            celulas.Add(new InformacaoPlanilha(linha, 100, ExcelStyle.Header, $"Nao_Recuperavel_Financiamento", true));
            celulas.Add(new InformacaoPlanilha(linha, 101, ExcelStyle.Header, $"Nao_Recuperavel_Diferenca_de_estoque_fisico_contabil", true));
            celulas.Add(new InformacaoPlanilha(linha, 102, ExcelStyle.Header, $"Nao_Recuperavel_Reforma", true));
            celulas.Add(new InformacaoPlanilha(linha, 103, ExcelStyle.Header, $"Nao_Recuperavel_Recusa_de_produto_servico_ofertado", true));
            celulas.Add(new InformacaoPlanilha(linha, 104, ExcelStyle.Header, $"Nao_Recuperavel_Expiracao_de_orcamento", true));
            celulas.Add(new InformacaoPlanilha(linha, 105, ExcelStyle.Header, $"Nao_Recuperavel_Atendido_por_linha_produto_alternativo", true));
            celulas.Add(new InformacaoPlanilha(linha, 106, ExcelStyle.Header, $"Nao_Recuperavel_Indisponibilidade_de_Recursos", true));
        }

        /// <summary>
        /// Adds one spreadsheet row per result, starting at row 2 directly under the headers, so
        /// the third result lands on row 4. Every cell uses ExcelStyle.Nullable, and the column
        /// numbers must match CabecalhoColunas one for one. Most cells pass the raw property
        /// followed by a true argument; the two exceptions are noted on their own lines.
        /// </summary>
        private void Linhas(ref List<InformacaoPlanilha> celulas, List<ScaRelBiVendasPerdidasResult> linhas)
        {
            // Incremented once at the end of each iteration; an empty list adds no cells, and the
            // sheet keeps only its header row.
            int linha = 2;

            foreach (var lin in linhas)
            {
                celulas.Add(new InformacaoPlanilha(linha, 1, ExcelStyle.Nullable, lin.DealerId, true));
                // DtaBase goes in as its nullable date value together with a format string,
                // leaving the formatting to InformacaoPlanilha, unlike the other date columns,
                // which are turned into text here first.
                celulas.Add(new InformacaoPlanilha(linha, 2, ExcelStyle.Nullable, lin.DtaBase, "dd/MM/yyyy"));
                celulas.Add(new InformacaoPlanilha(linha, 3, ExcelStyle.Nullable, lin.OsOrigem, true));
                celulas.Add(new InformacaoPlanilha(linha, 4, ExcelStyle.Nullable, lin.OsRecuperacao, true));
                celulas.Add(new InformacaoPlanilha(linha, 5, ExcelStyle.Nullable, lin.TipoOsOrigem, true));
                celulas.Add(new InformacaoPlanilha(linha, 6, ExcelStyle.Nullable, lin.TipoOsRecup, true));
                celulas.Add(new InformacaoPlanilha(linha, 7, ExcelStyle.Nullable, lin.AgrupamentoOsOrigem, true));
                celulas.Add(new InformacaoPlanilha(linha, 8, ExcelStyle.Nullable, lin.AgrupamentoOsRecup, true));
                celulas.Add(new InformacaoPlanilha(linha, 9, ExcelStyle.Nullable, lin.Cliente, true));
                // CnpjCpf is the one cell built without the trailing true argument, so it goes
                // through a different InformacaoPlanilha overload from its neighbours.
                celulas.Add(new InformacaoPlanilha(linha, 10, ExcelStyle.Nullable, lin.CnpjCpf));
                celulas.Add(new InformacaoPlanilha(linha, 11, ExcelStyle.Nullable, lin.IdentificacaoVeiculo, true));
                celulas.Add(new InformacaoPlanilha(linha, 12, ExcelStyle.Nullable, lin.StatusOs, true));
                // The other dates become dd/MM/yyyy text, or null when absent, before they reach
                // the cell, so they are passed as strings rather than as date values; the slash
                // again follows the current culture's date separator.
                var dataAberturaOs = lin.DataAberturaOs.HasValue ? lin.DataAberturaOs.Value.ToString("dd/MM/yyyy") : null;
                celulas.Add(new InformacaoPlanilha(linha, 13, ExcelStyle.Nullable, dataAberturaOs, true));
                var dataFechamentoOs = lin.DataFechamentoOs.HasValue ? lin.DataFechamentoOs.Value.ToString("dd/MM/yyyy") : null;
                celulas.Add(new InformacaoPlanilha(linha, 14, ExcelStyle.Nullable, dataFechamentoOs, true));
                celulas.Add(new InformacaoPlanilha(linha, 15, ExcelStyle.Nullable, lin.Linha, true));
                celulas.Add(new InformacaoPlanilha(linha, 16, ExcelStyle.Nullable, lin.Produto, true));
                celulas.Add(new InformacaoPlanilha(linha, 17, ExcelStyle.Nullable, lin.DescricaoServicosProprios, true));
                celulas.Add(new InformacaoPlanilha(linha, 18, ExcelStyle.Nullable, lin.QtdeDispEstoque, true));
                celulas.Add(new InformacaoPlanilha(linha, 19, ExcelStyle.Nullable, lin.Qtde, true));
                celulas.Add(new InformacaoPlanilha(linha, 20, ExcelStyle.Nullable, lin.Marca, true));
                celulas.Add(new InformacaoPlanilha(linha, 21, ExcelStyle.Nullable, lin.TipoCliente, true));
                celulas.Add(new InformacaoPlanilha(linha, 22, ExcelStyle.Nullable, lin.UserRespOrigem, true));
                celulas.Add(new InformacaoPlanilha(linha, 23, ExcelStyle.Nullable, lin.UserRespRecup, true));
                celulas.Add(new InformacaoPlanilha(linha, 24, ExcelStyle.Nullable, lin.Situacao, true));
                celulas.Add(new InformacaoPlanilha(linha, 25, ExcelStyle.Nullable, lin.ApresentUser, true));
                // Each presentation date is converted on its own with the same rule, so any of the
                // four columns may be empty in a given row.
                var data1Apresentacao = lin.Data1Apresentacao.HasValue ? lin.Data1Apresentacao.Value.ToString("dd/MM/yyyy") : null;
                celulas.Add(new InformacaoPlanilha(linha, 26, ExcelStyle.Nullable, data1Apresentacao, true));
                var data2Apresentacao = lin.Data2Apresentacao.HasValue ? lin.Data2Apresentacao.Value.ToString("dd/MM/yyyy") : null;
                celulas.Add(new InformacaoPlanilha(linha, 27, ExcelStyle.Nullable, data2Apresentacao, true));
                var data3Apresentacao = lin.Data3Apresentacao.HasValue ? lin.Data3Apresentacao.Value.ToString("dd/MM/yyyy") : null;
                celulas.Add(new InformacaoPlanilha(linha, 28, ExcelStyle.Nullable, data3Apresentacao, true));
                var data4Apresentacao = lin.Data4Apresentacao.HasValue ? lin.Data4Apresentacao.Value.ToString("dd/MM/yyyy") : null;
                celulas.Add(new InformacaoPlanilha(linha, 29, ExcelStyle.Nullable, data4Apresentacao, true));
                celulas.Add(new InformacaoPlanilha(linha, 30, ExcelStyle.Nullable, lin.Origem, true));
                celulas.Add(new InformacaoPlanilha(linha, 31, ExcelStyle.Nullable, lin.Recuperacao, true));
                celulas.Add(new InformacaoPlanilha(linha, 32, ExcelStyle.Nullable, lin.RecuperacaoAgendamento, true));
                celulas.Add(new InformacaoPlanilha(linha, 33, ExcelStyle.Nullable, lin.RecuperacaoChecklist, true));
                celulas.Add(new InformacaoPlanilha(linha, 34, ExcelStyle.Nullable, lin.RecuperacaoOficina, true));
                celulas.Add(new InformacaoPlanilha(linha, 35, ExcelStyle.Nullable, lin.RecuperacaoOrcamentoAvulso, true));
                celulas.Add(new InformacaoPlanilha(linha, 36, ExcelStyle.Nullable, lin.NegociacaoRecuperada, true));
                celulas.Add(new InformacaoPlanilha(linha, 37, ExcelStyle.Nullable, lin.FilialRecuperadora, true));
                celulas.Add(new InformacaoPlanilha(linha, 38, ExcelStyle.Nullable, lin.FilialVendaPerdida, true));
                // Recovery and lost-sale dates follow the same text-or-null rule as the other
                // converted dates.
                var dataRecuperacao = lin.DataRecuperacao.HasValue ? lin.DataRecuperacao.Value.ToString("dd/MM/yyyy") : null;
                celulas.Add(new InformacaoPlanilha(linha, 39, ExcelStyle.Nullable, dataRecuperacao, true));
                var dataVendaPerdida = lin.DataVendaPerdida.HasValue ? lin.DataVendaPerdida.Value.ToString("dd/MM/yyyy") : null;
                celulas.Add(new InformacaoPlanilha(linha, 40, ExcelStyle.Nullable, dataVendaPerdida, true));
                celulas.Add(new InformacaoPlanilha(linha, 41, ExcelStyle.Nullable, lin.TempoRecuperacaoDias, true));
                celulas.Add(new InformacaoPlanilha(linha, 42, ExcelStyle.Nullable, lin.RecuperacaoParcialTotal, true));
                celulas.Add(new InformacaoPlanilha(linha, 43, ExcelStyle.Nullable, lin.RecuperacaoAgendamentoSimNao, true));
                celulas.Add(new InformacaoPlanilha(linha, 44, ExcelStyle.Nullable, lin.IndisponibilidadePeca, true));
                celulas.Add(new InformacaoPlanilha(linha, 45, ExcelStyle.Nullable, lin.Preco, true));
                celulas.Add(new InformacaoPlanilha(linha, 46, ExcelStyle.Nullable, lin.CondicaoPagamento, true));
                celulas.Add(new InformacaoPlanilha(linha, 47, ExcelStyle.Nullable, lin.IndisponibilidadeCliente, true));
                celulas.Add(new InformacaoPlanilha(linha, 48, ExcelStyle.Nullable, lin.CreditoCadastro, true));
                celulas.Add(new InformacaoPlanilha(linha, 49, ExcelStyle.Nullable, lin.Especulacao, true));
                celulas.Add(new InformacaoPlanilha(linha, 50, ExcelStyle.Nullable, lin.IndisponibilidadeMO, true));
                celulas.Add(new InformacaoPlanilha(linha, 51, ExcelStyle.Nullable, lin.IndisponibilidadeServicoTerceiros, true));
                celulas.Add(new InformacaoPlanilha(linha, 52, ExcelStyle.Nullable, lin.IndisponibilidadePecaFabricaBo, true));
                celulas.Add(new InformacaoPlanilha(linha, 53, ExcelStyle.Nullable, lin.PrazoEntregaPelaFabrica, true));
                celulas.Add(new InformacaoPlanilha(linha, 54, ExcelStyle.Nullable, lin.ErroEspecificacao, true));
                celulas.Add(new InformacaoPlanilha(linha, 55, ExcelStyle.Nullable, lin.Financiamento, true));
                celulas.Add(new InformacaoPlanilha(linha, 56, ExcelStyle.Nullable, lin.DiferencaEstoqueFisicoContabil, true));
                celulas.Add(new InformacaoPlanilha(linha, 57, ExcelStyle.Nullable, lin.Reforma, true));
                celulas.Add(new InformacaoPlanilha(linha, 58, ExcelStyle.Nullable, lin.RecusaProdutoServicoOfertado, true));
                celulas.Add(new InformacaoPlanilha(linha, 59, ExcelStyle.Nullable, lin.ExpiracaoOrcamento, true));
                celulas.Add(new InformacaoPlanilha(linha, 60, ExcelStyle.Nullable, lin.AtendidoLinhaProdutoAlternativo, true));
                celulas.Add(new InformacaoPlanilha(linha, 61, ExcelStyle.Nullable, lin.IndisponibilidadeRecursos, true));
                celulas.Add(new InformacaoPlanilha(linha, 62, ExcelStyle.Nullable, lin.NaoRecuperacaoAgendamento, true));
                celulas.Add(new InformacaoPlanilha(linha, 63, ExcelStyle.Nullable, lin.NaoRecuperacaoChecklist, true));
                celulas.Add(new InformacaoPlanilha(linha, 64, ExcelStyle.Nullable, lin.NaoRecuperacaoOficina, true));
                celulas.Add(new InformacaoPlanilha(linha, 65, ExcelStyle.Nullable, lin.NaoRecuperacaoOrcamentoAvulso, true));
                celulas.Add(new InformacaoPlanilha(linha, 66, ExcelStyle.Nullable, lin.NaoRecuperacaoIndisponibilidadePeca, true));
                celulas.Add(new InformacaoPlanilha(linha, 67, ExcelStyle.Nullable, lin.NaoRecuperacaoPreco, true));
                celulas.Add(new InformacaoPlanilha(linha, 68, ExcelStyle.Nullable, lin.NaoRecuperacaoCondicaoPagamento, true));
                celulas.Add(new InformacaoPlanilha(linha, 69, ExcelStyle.Nullable, lin.NaoRecuperacaoIndisponibilidadeCliente, true));
                celulas.Add(new InformacaoPlanilha(linha, 70, ExcelStyle.Nullable, lin.NaoRecuperacaoCreditoCadastro, true));
                celulas.Add(new InformacaoPlanilha(linha, 71, ExcelStyle.Nullable, lin.NaoRecuperacaoEspeculacao, true));
                celulas.Add(new InformacaoPlanilha(linha, 72, ExcelStyle.Nullable, lin.NaoRecuperacaoIndisponibilidadeMO, true));
                celulas.Add(new InformacaoPlanilha(linha, 73, ExcelStyle.Nullable, lin.NaoRecuperacaoIndisponibilidadeServicoTerceiros, true));
                celulas.Add(new InformacaoPlanilha(linha, 74, ExcelStyle.Nullable, lin.NaoRecuperacaoIndisponibilidadePecaFabricaBo, true));
                celulas.Add(new InformacaoPlanilha(linha, 75, ExcelStyle.Nullable, lin.NaoRecuperacaoPrazoEntregaPelaFabrica, true));
                celulas.Add(new InformacaoPlanilha(linha, 76, ExcelStyle.Nullable, lin.NaoRecuperacaoErroEspecificacao, true));
                celulas.Add(new InformacaoPlanilha(linha, 77, ExcelStyle.Nullable, lin.NaoRecuperacaoFinanciamento, true));
                celulas.Add(new InformacaoPlanilha(linha, 78, ExcelStyle.Nullable, lin.NaoRecuperacaoDiferencaEstoqueFisicoContabil, true));
                celulas.Add(new InformacaoPlanilha(linha, 79, ExcelStyle.Nullable, lin.NaoRecuperacaoReforma, true));
                celulas.Add(new InformacaoPlanilha(linha, 80, ExcelStyle.Nullable, lin.NaoRecuperacaoRecusaProdutoServicoOfertado, true));
                celulas.Add(new InformacaoPlanilha(linha, 81, ExcelStyle.Nullable, lin.NaoRecuperacaoExpiracaoOrcamento, true));
                celulas.Add(new InformacaoPlanilha(linha, 82, ExcelStyle.Nullable, lin.NaoRecuperacaoAtendidoLinhaProdutoAlternativo, true));
                celulas.Add(new InformacaoPlanilha(linha, 83, ExcelStyle.Nullable, lin.NaoRecuperacaoIndisponibilidadeRecursos, true));
                // Column 84, between the two 22-column blocks, in the same place as the CSV total.
                celulas.Add(new InformacaoPlanilha(linha, 84, ExcelStyle.Nullable, lin.TotalVpNaoRecuperaveis, true));
                celulas.Add(new InformacaoPlanilha(linha, 85, ExcelStyle.Nullable, lin.NaoRecuperavelAgendamento, true));
                celulas.Add(new InformacaoPlanilha(linha, 86, ExcelStyle.Nullable, lin.NaoRecuperavelChecklist, true));
                celulas.Add(new InformacaoPlanilha(linha, 87, ExcelStyle.Nullable, lin.NaoRecuperavelOficina, true));
                celulas.Add(new InformacaoPlanilha(linha, 88, ExcelStyle.Nullable, lin.NaoRecuperavelOrcamentoAvulso, true));
                celulas.Add(new InformacaoPlanilha(linha, 89, ExcelStyle.Nullable, lin.NaoRecuperavelIndisponibilidadePeca, true));
                celulas.Add(new InformacaoPlanilha(linha, 90, ExcelStyle.Nullable, lin.NaoRecuperavelPreco, true));
                celulas.Add(new InformacaoPlanilha(linha, 91, ExcelStyle.Nullable, lin.NaoRecuperavelCondicaoPagamento, true));
                celulas.Add(new InformacaoPlanilha(linha, 92, ExcelStyle.Nullable, lin.NaoRecuperavelIndisponibilidadeCliente, true));
                celulas.Add(new InformacaoPlanilha(linha, 93, ExcelStyle.Nullable, lin.NaoRecuperavelCreditoCadastro, true));
                celulas.Add(new InformacaoPlanilha(linha, 94, ExcelStyle.Nullable, lin.NaoRecuperavelEspeculacao, true));
                celulas.Add(new InformacaoPlanilha(linha, 95, ExcelStyle.Nullable, lin.NaoRecuperavelIndisponibilidadeMO, true));
                celulas.Add(new InformacaoPlanilha(linha, 96, ExcelStyle.Nullable, lin.NaoRecuperavelIndisponibilidadeServicoTerceiros, true));
                celulas.Add(new InformacaoPlanilha(linha, 97, ExcelStyle.Nullable, lin.NaoRecuperavelIndisponibilidadePecaFabricaBo, true));
                celulas.Add(new InformacaoPlanilha(linha, 98, ExcelStyle.Nullable, lin.NaoRecuperavelPrazoEntregaPelaFabrica, true));
                celulas.Add(new InformacaoPlanilha(linha, 99, ExcelStyle.Nullable, lin.NaoRecuperavelErroEspecificacao, true));
                celulas.Add(new InformacaoPlanilha(linha, 100, ExcelStyle.Nullable, lin.NaoRecuperavelFinanciamento, true));
                celulas.Add(new InformacaoPlanilha(linha, 101, ExcelStyle.Nullable, lin.NaoRecuperavelDiferencaEstoqueFisicoContabil, true));
                celulas.Add(new InformacaoPlanilha(linha, 102, ExcelStyle.Nullable, lin.NaoRecuperavelReforma, true));
                celulas.Add(new InformacaoPlanilha(linha, 103, ExcelStyle.Nullable, lin.NaoRecuperavelRecusaProdutoServicoOfertado, true));
                celulas.Add(new InformacaoPlanilha(linha, 104, ExcelStyle.Nullable, lin.NaoRecuperavelExpiracaoOrcamento, true));
                celulas.Add(new InformacaoPlanilha(linha, 105, ExcelStyle.Nullable, lin.NaoRecuperavelAtendidoLinhaProdutoAlternativo, true));
                celulas.Add(new InformacaoPlanilha(linha, 106, ExcelStyle.Nullable, lin.NaoRecuperavelIndisponibilidadeRecursos, true));

                // Moves to the next sheet row only after all 106 cells of this result have been
                // added, so each result occupies exactly one row.
                linha++;
            }
        }
    }
}
