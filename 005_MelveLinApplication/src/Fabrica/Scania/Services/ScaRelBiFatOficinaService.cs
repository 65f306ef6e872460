/*
 * Builds a workshop billing report for one Empresa and Revenda over a date range of at most 365
 * days. It saves the report as an xlsx file and, when EnviarFtp is set, also writes a
 * semicolon-separated CSV, sends it by FTP and moves it into the send directory. The scheduled
 * entry point reads the request from a stored JSON configuration and always asks for the FTP step.
 * GeraRelBiFatOficina stores the queried rows in DadosAnexo, which the CSV writer reads, so the
 * CSV can only be written after that call has filled the field. The spreadsheet builder runs its
 * own query with the same filter, and both outputs must list the same 58 columns in the same
 * order.
 */
using MelveLin.Fabrica.Ixrano.Modulos;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.DTO.Results.Fabrica.Scania;
using MelveLin.DTO.Results.Fabrica.Ixrano;
using MelveLin.Fabrica.Scania.Modulos;
using MelveLin.Geral.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.Excel;
using MelveLin.ExceptionManager;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using PlanilhaModel = MelveLin.Utils.Excel.PlanilhaModel;

namespace MelveLin.Application.Fabrica.Scania.Services
{
    /// <summary>
    /// Holds per-call state in DadosAnexo, so each generation on an instance replaces the rows of
    /// the previous one.
    /// </summary>
    public class ScaRelBiFatOficinaService : Infra.Modulos.BaseModulo
    {
        /// <summary>
        /// Used both to check that the output directory exists for a company and branch and to send
        /// the finished CSV by FTP.
        /// </summary>
        private readonly ScaArquivoService arquivoService = new ScaArquivoService();
        /// <summary>
        /// Supplies the BI FTP settings (file directory, send directory, password) for each Empresa
        /// and Revenda pair.
        /// </summary>
        private readonly ScaParametroService scaParametroService;
        /// <summary>
        /// Reads scheduled jobs and their stored JSON configuration for the scheduled entry point.
        /// </summary>
        private readonly GerAgendamentoBaseModulo agendamentoModulo;
        /// <summary>
        /// Rows from the latest GeraRelBiFatOficina query. It stays null until that method runs,
        /// and LinhasCSV loops over it directly, so calling GeraArquivoCSV first would fail inside
        /// that loop.
        /// </summary>
        private List<ScaRelBiFatOficinaResult> DadosAnexo;
        /// <summary>
        /// Both dependencies are created here rather than injected, so every instance talks to the
        /// real parameter and scheduling modules.
        /// </summary>
        public ScaRelBiFatOficinaService()
        {
            scaParametroService = new ScaParametroService();
            agendamentoModulo = new GerAgendamentoBaseModulo();
        }


        /// <summary>
        /// Scheduled entry point. It returns false without generating anything when the directory
        /// check fails, and true once generation returns, including the case where the query found
        /// no rows and only a message string came back.
        /// </summary>
        public bool ExeGeraRelBiFatOficina(int menu, int contador)
        {
            // Only the first schedule returned for the menu and counter pair is used; indexing an
            // empty result throws before any check runs.
            var agendamento = agendamentoModulo.ObterAgendamentos(menu, contador)[0];
            // The directory check uses the schedule record's Empresa and Revenda, while the report
            // itself uses the Empresa and Revenda read from the JSON configuration.
            if (arquivoService.ValidaDiretorio(agendamento.Empresa, agendamento.Revenda))
            {
                // The configuration bytes are decoded as UTF-8 JSON and read by key: Empresa,
                // Revenda, DtaInicio and DtaFim.
                var dados = JsonConvert.DeserializeObject<IDictionary>(Encoding.UTF8.GetString(agendamento.Configuracao));
                // A null value becomes an empty string, which int.Parse and DateTime.Parse reject
                // with a FormatException, so every key must hold a parseable value. Dates are
                // parsed with the current culture. These parse errors occur outside the try below,
                // so they reach the caller unwrapped.
                var filtro = new ScaRelBiRequest() { Empresa = int.Parse(Convert.ToString(dados["Empresa"] ?? "")), Revenda = int.Parse(Convert.ToString(dados["Revenda"] ?? "")), DtaInicio = DateTime.Parse(Convert.ToString(dados["DtaInicio"] ?? "")), DtaFim = DateTime.Parse(Convert.ToString(dados["DtaFim"] ?? "")), EnviarFtp = true };
                // Any failure in generation, including the 500-coded exceptions thrown inside it,
                // is rethrown with status 412 and only the original message kept.
                try
                {
                    GeraRelBiFatOficina(filtro);
                }
                catch (System.Exception ex)
                {
                    throw new BeltaroException($"Ocorreu um erro ao executar a geração do relatório Faturamento Oficina: {ex.Message}", null, 412);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Validates the range, loads the FTP parameters, queries the rows and produces the files.
        /// It returns a status message rather than throwing when nothing matches the filter.
        /// </summary>
        public string GeraRelBiFatOficina(ScaRelBiRequest filtro)
        {
            // Only the date parts are compared, so an end earlier in the day than the start on the
            // same date is accepted.
            if (filtro.DtaFim.Date < filtro.DtaInicio.Date) throw new BeltaroException("A data final não pode ser menor que a data inicial.", null, 412);
            // Worked example: a start at midnight on one day and an end 365 days later gives
            // TotalDays 365 and passes; one more day gives 366 and is rejected. Time of day never
            // counts because of .Date.
            TimeSpan diferencaDias = filtro.DtaFim.Date - filtro.DtaInicio.Date;
            if (diferencaDias.TotalDays > 365) throw new BeltaroException("O período pesquisado não pode ultrapassar 365 dias (1 ano).", null, 412);
            // The parameter record supplies BiFtpDiretorioArquivos and BiFtpDiretorioEnvio, which
            // become the local output folder and the send folder.
            var parametros = scaParametroService.ObterRegistroScaParametro(new ScaParametroBaseModel { Empresa = filtro.Empresa, Revenda = filtro.Revenda }, null);
            // The FTP password is stored encrypted and fetched separately. It is decrypted into
            // the parameter object here because that object is what EnviarArquivoFTP receives
            // later.
            parametros.BiFtpSenha = BeltaroUtilsComponentes.DeCript(scaParametroService.ObterSenhaFtpBi(filtro.Empresa, filtro.Revenda));
            string caminhoFisico;
            string caminhoFtp;
            string retorno;

            ScaRelBiFatOficinaModulo sca = new ScaRelBiFatOficinaModulo();

            // This outer catch also catches the FTP block's exception, so an FTP failure reaches
            // the caller as "Erro ao gerar o arquivo: Erro ao enviar o arquivo via FTP: ..." with
            // status 500.
            try
            {
                // The rows are kept in the field so LinhasCSV can write them without another
                // query.
                this.DadosAnexo = sca.ObterDadosRelBiFatOficina(filtro);
                // An empty result produces no files at all, neither xlsx nor CSV.
                if (this.DadosAnexo.Count == 0)
                {
                    retorno = "Nenhum registro encontrado com este Filtro";
                    return retorno;
                }
                // The spreadsheet is built from a second query with the same filter, not from
                // DadosAnexo.
                var excelFile = GeraPlanilhaExcelAsync(filtro);
                // Paths are joined with a literal backslash, so the configured directories are
                // expected to be Windows paths without a trailing separator.
                var nomeArquivoComCaminho = parametros.BiFtpDiretorioArquivos + "\\" + excelFile.nomeArquivo;
                // The xlsx file is always written to the files directory, whether or not FTP
                // sending follows.
                SalvarArquivo(excelFile.arquivoExcel, nomeArquivoComCaminho);
                // These xlsx paths are used only in the message for the non-FTP branch; the FTP
                // branch replaces both with the CSV paths.
                caminhoFisico = "" + parametros.BiFtpDiretorioArquivos + "\\" + excelFile.nomeArquivo + "";
                caminhoFtp = "" + parametros.BiFtpDiretorioEnvio + "\\" + excelFile.nomeArquivo + "";
                if (filtro.EnviarFtp)
                {
                    try
                    {
                        // The CSV name is COV_Faturamento_Oficina_ plus the current day, month and
                        // four-digit year, so two runs on the same day target the same file name.
                        caminhoFisico = "" + parametros.BiFtpDiretorioArquivos + "\\" + "COV_Faturamento_Oficina_" + DateTime.Now.ToString("ddMMyyyy") + ".csv" + "";
                        caminhoFtp = "" + parametros.BiFtpDiretorioEnvio + "\\" + "COV_Faturamento_Oficina_" + DateTime.Now.ToString("ddMMyyyy") + ".csv" + "";
                        // GeraArquivoCSV reloads the parameters itself and writes into
                        // BiFtpDiretorioArquivos, which is the same folder caminhoFisico points
                        // to.
                        GeraArquivoCSV(filtro, "COV_Faturamento_Oficina_" + DateTime.Now.ToString("ddMMyyyy") + ".csv");
                        // The file is sent by name only, together with the parameter object that
                        // now holds the decrypted password.
                        arquivoService.EnviarArquivoFTP("COV_Faturamento_Oficina_" + DateTime.Now.ToString("ddMMyyyy") + ".csv", parametros);
                        // After sending, the local CSV is moved from the files folder into the
                        // send folder. If the CSV is missing, the move is skipped without an
                        // error.
                        if (File.Exists(caminhoFisico))
                        {
                            // File.Move throws when the destination exists, so a file left by an
                            // earlier run on the same day is deleted first.
                            if (File.Exists(caminhoFtp))
                            {
                                File.Delete(caminhoFtp);
                            }
                            File.Move(caminhoFisico, caminhoFtp);
                        }
                        // The success message names the CSV and its location in the send folder.
                        // The xlsx stays in the files folder and is not mentioned.
                        retorno = "Arquivo " + ("COV_Faturamento_Oficina_" + DateTime.Now.ToString("ddMMyyyy") + ".csv") + " enviado via FTP com sucesso. \n                                    Disponível em " + caminhoFtp + "";
                    }
                    catch (Exception ex)
                    {
                        // Any failure in CSV writing, sending or moving is rethrown with status
                        // 500. The outer catch then wraps it once more.
                        throw new BeltaroException("Erro ao enviar o arquivo via FTP: " + ex.Message, null, 500);
                    }
                }
                else
                {
                    // Without FTP only the xlsx exists, and the message points to its location in
                    // the files folder.
                    retorno = "Arquivo " + excelFile.nomeArquivo + " gerado com sucesso. \n                                     Disponível em " + caminhoFisico + "";
                }

                return retorno;

            }
            catch (Exception ex)
            {
                throw new BeltaroException("Erro ao gerar o arquivo: " + ex.Message, null, 500);
            }

        }
        /// <summary>
        /// WriteAllBytes creates the file or overwrites an existing one, but the target directory
        /// must already exist.
        /// </summary>
        public void SalvarArquivo(byte[] arquivoBytes, string caminhoArquivo)
        {
            File.WriteAllBytes(caminhoArquivo, arquivoBytes);
        }





        /// <summary>
        /// Writes the header and every row of DadosAnexo into a CSV in the files folder. Only
        /// Empresa and Revenda of the filter are used, to find that folder; the rows come from the
        /// field, not from a new query.
        /// </summary>
        public void GeraArquivoCSV(ScaRelBiRequest filtros, string nomeArquivoCSV)
        {

            // Semicolon separator between fields, with no separator after the last field of a
            // line.
            string separador = ";";
            ScaParametroService parametroService = new ScaParametroService();
            var parametros = parametroService.ObterRegistroScaParametro(new ScaParametroBaseModel { Empresa = filtros.Empresa, Revenda = filtros.Revenda }, null);
            var pasta = "" + parametros.BiFtpDiretorioArquivos + "\\";
            // With append set to false, an existing file of the same name is overwritten.
            // StreamWriter's default encoding is UTF-8 without a byte order mark, which matters
            // for the accented header names.
            StreamWriter criacao = new StreamWriter(pasta + nomeArquivoCSV, false);

            // The header is written first and without a line break; each row then starts with its
            // own line break, so the file has no trailing newline.
            CabecalhoCSV(criacao, separador);

            LinhasCSV(criacao, separador);

            // Flush and Close must both run before the caller sends or moves the file, or it could
            // be incomplete or still locked.
            criacao.Flush();
            criacao.Close();

        }

        /// <summary>
        /// Returns the xlsx bytes together with the file name that SalvarArquivo and the status
        /// messages use. The work runs synchronously in the calling thread.
        /// </summary>
        public RetornaPlanilhaExcel GeraPlanilhaExcelAsync(ScaRelBiRequest filtros)
        {
            CarregaPlanilhaExcel carregaExcel = new CarregaPlanilhaExcel();
            var ret = new RetornaPlanilhaExcel();
            // Same base name and date stamp as the CSV, with an .xlsx extension.
            ret.nomeArquivo = "COV_Faturamento_Oficina_" + DateTime.Now.ToString("ddMMyyyy") + ".xlsx";
            ret.arquivoExcel = carregaExcel.GerarArquivo(GerarPlanilhaAsync(filtros), true);
            return ret;
        }

        /// <summary>
        /// Assembles the cell list (header in row 1, data from row 2) and wraps it in a single xlsx
        /// sheet.
        /// </summary>
        private PlanilhaExcel GerarPlanilhaAsync(ScaRelBiRequest filtros)
        {
            ScaRelBiFatOficinaModulo sca = new ScaRelBiFatOficinaModulo();
            // A separate query from the one in GeraRelBiFatOficina, so the spreadsheet reflects
            // the data as of this moment.
            var dadosSca = sca.ObterDadosRelBiFatOficina(filtros);
            var celulas = new List<InformacaoPlanilha>();

            CabecalhoColunas(ref celulas);

            // A null result gives a sheet with only the header row; an empty list gives the same.
            if (dadosSca != null)
            {
                Linhas(ref celulas, dadosSca);
            }

            // The sheet name is the file's base name without the extension.
            return new PlanilhaExcel(ExcelFileExtension.Xlsx, new PlanilhaModel($"COV_Faturamento_Oficina_{DateTime.Now.ToString("ddMMyyyy")}", celulas));
        }

        /// <summary>
        /// Writes the 58 CSV column names in the order LinhasCSV writes the values. Adding,
        /// removing or moving a column means changing this method, LinhasCSV, CabecalhoColunas and
        /// Linhas together.
        /// </summary>
        private void CabecalhoCSV(StreamWriter criacao, string separador)
        {
            criacao.Write("Dealer_Id");
            criacao.Write(separador);
            criacao.Write("Data_Base");
            criacao.Write(separador);
            criacao.Write("Concessionaria");
            criacao.Write(separador);
            criacao.Write("Identificacao_Veiculo");
            criacao.Write(separador);
            criacao.Write("Modelo");
            criacao.Write(separador);
            criacao.Write("Ano_Fabricacao");
            criacao.Write(separador);
            criacao.Write("Cliente");
            criacao.Write(separador);
            criacao.Write("Cliente_Codigo");
            criacao.Write(separador);
            criacao.Write("OS");
            criacao.Write(separador);
            criacao.Write("Tipo_OS");
            criacao.Write(separador);
            criacao.Write("Motorista");
            criacao.Write(separador);
            criacao.Write("Telefone_Motorista");
            criacao.Write(separador);
            criacao.Write("Total_Mercadorias");
            criacao.Write(separador);
            criacao.Write("Combustiveis_e_Lubrificantes");
            criacao.Write(separador);
            criacao.Write("Servicos_de_Terceiros");
            criacao.Write(separador);
            criacao.Write("Servicos_Proprios");
            criacao.Write(separador);
            criacao.Write("Total_Geral");
            criacao.Write(separador);
            criacao.Write("Descricao_Servicos_Proprios");
            criacao.Write(separador);
            criacao.Write("Tempo_Previsto");
            criacao.Write(separador);
            criacao.Write("Tempo_Aplicado");
            criacao.Write(separador);
            criacao.Write("Sigla_Mecanico");
            criacao.Write(separador);
            criacao.Write("Valor_Cobrado");
            criacao.Write(separador);
            criacao.Write("Faturamento_Liquido");
            criacao.Write(separador);
            criacao.Write("Valor_Impostos");
            criacao.Write(separador);
            criacao.Write("Linha");
            criacao.Write(separador);
            criacao.Write("Produto");
            criacao.Write(separador);
            criacao.Write("Quantidade_Item");
            criacao.Write(separador);
            criacao.Write("Data_Abertura");
            criacao.Write(separador);
            criacao.Write("Horario_Abertura");
            criacao.Write(separador);
            criacao.Write("Km");
            criacao.Write(separador);
            criacao.Write("Cidade");
            criacao.Write(separador);
            criacao.Write("Agrupamento");
            criacao.Write(separador);
            criacao.Write("Filial_Deb");
            criacao.Write(separador);
            criacao.Write("Depto_Deb");
            criacao.Write(separador);
            criacao.Write("Depto_Cred");
            criacao.Write(separador);
            criacao.Write("Data_Fechamento_OS");
            criacao.Write(separador);
            criacao.Write("Status_OS");
            criacao.Write(separador);
            criacao.Write("Horario_Fechamento_OS");
            criacao.Write(separador);
            criacao.Write("Skill_Code");
            criacao.Write(separador);
            criacao.Write("Local_Skill_Code");
            criacao.Write(separador);
            criacao.Write("Tipo_do_Cliente");
            criacao.Write(separador);
            criacao.Write("Vendedor");
            criacao.Write(separador);
            criacao.Write("Numero_Serie_NF");
            criacao.Write(separador);
            criacao.Write("Garantia");
            criacao.Write(separador);
            criacao.Write("Entrada_ate_Saida_Oficina_em_Dias");
            criacao.Write(separador);
            criacao.Write("Abertura_ate_Fechamento_OS_em_Dias");
            criacao.Write(separador);
            criacao.Write("Hor_Abert_OS_ate_Hor_Fecham_OS_em_Horas");
            criacao.Write(separador);
            criacao.Write("Marca");
            criacao.Write(separador);
            criacao.Write("Endereço");
            criacao.Write(separador);
            criacao.Write("Número");
            criacao.Write(separador);
            criacao.Write("Bairro");
            criacao.Write(separador);
            criacao.Write("Complemento");
            criacao.Write(separador);
            criacao.Write("UF");
            criacao.Write(separador);
            criacao.Write("CEP");
            criacao.Write(separador);
            criacao.Write("País");
            criacao.Write(separador);
            criacao.Write("Telefone");
            criacao.Write(separador);
            criacao.Write("Faturamento_Mes");
            criacao.Write(separador);
            criacao.Write("Origem_Venda");
        }

        /// <summary>
        /// Writes one line per row of DadosAnexo, with values in the same order as CabecalhoCSV.
        /// Values are written raw without quoting, so text holding a semicolon or a line break
        /// would shift that row's columns.
        /// </summary>
        private void LinhasCSV(StreamWriter criacao, string separador)
        {
            foreach (var linha in DadosAnexo)
            {
                // The line break comes before each row rather than after it, which avoids a blank
                // line after the header and a trailing newline at the end.
                criacao.Write(criacao.NewLine);
                criacao.Write(linha.DealerId);
                criacao.Write(separador);
                // An unset date (DateTime.MinValue) is written as a single space. Any other date
                // uses the current culture's short date pattern, so the output format depends on
                // the server culture.
                var daetaBase = linha.DateBase == DateTime.MinValue ? " " : linha.DateBase.ToString("d");
                criacao.Write(daetaBase);
                criacao.Write(separador);
                criacao.Write(linha.Concessionaria);
                criacao.Write(separador);
                criacao.Write(linha.IdentificacaoVeiculo);
                criacao.Write(separador);
                criacao.Write(linha.Modelo);
                criacao.Write(separador);
                // Non-string values go through the writer's typed Write overloads, which format
                // with the current culture, so decimal and date separators follow the server's
                // culture.
                criacao.Write(linha.AnoFabricacao);
                criacao.Write(separador);
                criacao.Write(linha.Cliente);
                criacao.Write(separador);
                criacao.Write(linha.ClienteCodigo);
                criacao.Write(separador);
                criacao.Write(linha.Os);
                criacao.Write(separador);
                criacao.Write(linha.TipoOS);
                criacao.Write(separador);
                criacao.Write(linha.NomeMotorista);
                criacao.Write(separador);
                criacao.Write(linha.CelularMotorista);
                criacao.Write(separador);
                criacao.Write(linha.TotalMercadorias);
                criacao.Write(separador);
                criacao.Write(linha.TotalCombustiveisLubrificantes);
                criacao.Write(separador);
                criacao.Write(linha.TotalServicosTerceiros);
                criacao.Write(separador);
                criacao.Write(linha.TotalServicosProprios);
                criacao.Write(separador);
                criacao.Write(linha.TotalGeral);
                criacao.Write(separador);
                criacao.Write(linha.DescricaoServicosProprios);
                criacao.Write(separador);
                criacao.Write(linha.TempoPrevisto);
                criacao.Write(separador);
                criacao.Write(linha.TempoAplicado);
                criacao.Write(separador);
                criacao.Write(linha.SiglaMecanico);
                criacao.Write(separador);
                criacao.Write(linha.ValorCobrado);
                criacao.Write(separador);
                criacao.Write(linha.FaturamentoLiquido);
                criacao.Write(separador);
                criacao.Write(linha.ValorImpostos);
                criacao.Write(separador);
                criacao.Write(linha.Linha);
                criacao.Write(separador);
                criacao.Write(linha.Produto);
                criacao.Write(separador);
                criacao.Write(linha.QuantidadeItem);
                criacao.Write(separador);
                criacao.Write(linha.DataAbertura);
                criacao.Write(separador);
                criacao.Write(linha.HorarioAbertura);
                criacao.Write(separador);
                criacao.Write(linha.Km);
                criacao.Write(separador);
                criacao.Write(linha.Cidade);
                criacao.Write(separador);
                criacao.Write(linha.Agrupamento);
                criacao.Write(separador);
                criacao.Write(linha.FilialDeb);
                criacao.Write(separador);
                criacao.Write(linha.DeptoDeb);
                criacao.Write(separador);
                criacao.Write(linha.DeptoCred);
                criacao.Write(separador);
                criacao.Write(linha.DataFechamentoOS);
                criacao.Write(separador);
                criacao.Write(linha.StatusOS);
                criacao.Write(separador);
                criacao.Write(linha.HorarioFechamentoOS);
                criacao.Write(separador);
                criacao.Write(linha.SkillCode);
                criacao.Write(separador);
                criacao.Write(linha.LocalSkillCode);
                criacao.Write(separador);
                criacao.Write(linha.TipoDoCliente);
                criacao.Write(separador);
                criacao.Write(linha.Vendedor);
                criacao.Write(separador);
                criacao.Write(linha.NumeroSerieNF);
                criacao.Write(separador);
                criacao.Write(linha.Garantia);
                criacao.Write(separador);
                criacao.Write(linha.EntradaAteSaidaOficinaEmDias);
                criacao.Write(separador);
                criacao.Write(linha.AberturaAteFechamentoOsEmDias);
                criacao.Write(separador);
                criacao.Write(linha.HorAbertOsAteHorFechamOsEmHoras);
                criacao.Write(separador);
                criacao.Write(linha.Marca);
                criacao.Write(separador);
                criacao.Write(linha.Endereco);
                criacao.Write(separador);
                criacao.Write(linha.Numero);
                criacao.Write(separador);
                criacao.Write(linha.Bairro);
                criacao.Write(separador);
                criacao.Write(linha.Complemento);
                criacao.Write(separador);
                criacao.Write(linha.Uf);
                criacao.Write(separador);
                criacao.Write(linha.Cep);
                criacao.Write(separador);
                criacao.Write(linha.Pais);
                criacao.Write(separador);
                criacao.Write(linha.Telefone);
                criacao.Write(separador);
                criacao.Write(linha.FaturamentoMes);
                criacao.Write(separador);
                // The last field ends without a separator, matching the header's final column.
                criacao.Write(linha.OrigemVenda);
            }
        }

        /// <summary>
        /// Adds header cells to row 1, columns 1 to 58, in the same order as the CSV header. The
        /// first header here is spelled Dealer_ID, while the CSV uses Dealer_Id.
        /// </summary>
        private void CabecalhoColunas(ref List<InformacaoPlanilha> Celulas)
        {
            int linha = 1;

            Celulas.Add(new InformacaoPlanilha(linha, 1, ExcelStyle.Header, "Dealer_ID", true));
            Celulas.Add(new InformacaoPlanilha(linha, 2, ExcelStyle.Header, "Data_Base", true));
            Celulas.Add(new InformacaoPlanilha(linha, 3, ExcelStyle.Header, "Concessionaria", true));
            Celulas.Add(new InformacaoPlanilha(linha, 4, ExcelStyle.Header, "Identificacao_Veiculo", true));
            Celulas.Add(new InformacaoPlanilha(linha, 5, ExcelStyle.Header, "Modelo", true, null));
            Celulas.Add(new InformacaoPlanilha(linha, 6, ExcelStyle.Header, "Ano_Fabricacao", true));
            Celulas.Add(new InformacaoPlanilha(linha, 7, ExcelStyle.Header, "Cliente", true, null));
            Celulas.Add(new InformacaoPlanilha(linha, 8, ExcelStyle.Header, "Cliente_Codigo", true));
            Celulas.Add(new InformacaoPlanilha(linha, 9, ExcelStyle.Header, "OS", true));
            Celulas.Add(new InformacaoPlanilha(linha, 10, ExcelStyle.Header, "Tipo_OS", true, null));
            Celulas.Add(new InformacaoPlanilha(linha, 11, ExcelStyle.Header, "Motorista", true, null));
            Celulas.Add(new InformacaoPlanilha(linha, 12, ExcelStyle.Header, "Telefone_Motorista", true, null));
            Celulas.Add(new InformacaoPlanilha(linha, 13, ExcelStyle.Header, "Total_Mercadorias", true));
            Celulas.Add(new InformacaoPlanilha(linha, 14, ExcelStyle.Header, "Combustiveis_e_Lubrificantes", true));
            Celulas.Add(new InformacaoPlanilha(linha, 15, ExcelStyle.Header, "Servicos_de_Terceiros", true));
            Celulas.Add(new InformacaoPlanilha(linha, 16, ExcelStyle.Header, "Servicos_Proprios", true));
            Celulas.Add(new InformacaoPlanilha(linha, 17, ExcelStyle.Header, "Total_Geral", true));
            Celulas.Add(new InformacaoPlanilha(linha, 18, ExcelStyle.Header, "Descricao_Servicos_Proprios", true, null));
            Celulas.Add(new InformacaoPlanilha(linha, 19, ExcelStyle.Header, "Tempo_Previsto", true));
            Celulas.Add(new InformacaoPlanilha(linha, 20, ExcelStyle.Header, "Tempo_Aplicado", true));
            Celulas.Add(new InformacaoPlanilha(linha, 21, ExcelStyle.Header, "Sigla_Mecanico", true, null));
            Celulas.Add(new InformacaoPlanilha(linha, 22, ExcelStyle.Header, "Valor_Cobrado", true));
            Celulas.Add(new InformacaoPlanilha(linha, 23, ExcelStyle.Header, "Faturamento_Liquido", true));
            Celulas.Add(new InformacaoPlanilha(linha, 24, ExcelStyle.Header, "Valor_Impostos", true));
            Celulas.Add(new InformacaoPlanilha(linha, 25, ExcelStyle.Header, "Linha", true));
            Celulas.Add(new InformacaoPlanilha(linha, 26, ExcelStyle.Header, "Produto", true, null));
            Celulas.Add(new InformacaoPlanilha(linha, 27, ExcelStyle.Header, "Quantidade_Item", true));
            Celulas.Add(new InformacaoPlanilha(linha, 28, ExcelStyle.Header, "Data_Abertura", true, null));
            Celulas.Add(new InformacaoPlanilha(linha, 29, ExcelStyle.Header, "Horario_Abertura", true, null));
            Celulas.Add(new InformacaoPlanilha(linha, 30, ExcelStyle.Header, "Km", true));
            Celulas.Add(new InformacaoPlanilha(linha, 31, ExcelStyle.Header, "Cidade", true, null));
            Celulas.Add(new InformacaoPlanilha(linha, 32, ExcelStyle.Header, "Agrupamento", true, null));
            Celulas.Add(new InformacaoPlanilha(linha, 33, ExcelStyle.Header, "Filial_Deb", true));
            Celulas.Add(new InformacaoPlanilha(linha, 34, ExcelStyle.Header, "Depto_Deb", true));
            Celulas.Add(new InformacaoPlanilha(linha, 35, ExcelStyle.Header, "Depto_Cred", true));
            Celulas.Add(new InformacaoPlanilha(linha, 36, ExcelStyle.Header, "Data_Fechamento_OS", true, null));
            Celulas.Add(new InformacaoPlanilha(linha, 37, ExcelStyle.Header, "Status_OS", true, null));
            Celulas.Add(new InformacaoPlanilha(linha, 38, ExcelStyle.Header, "Horario_Fechamento_OS", true, null));
            Celulas.Add(new InformacaoPlanilha(linha, 39, ExcelStyle.Header, "Skill_Code", true));
            Celulas.Add(new InformacaoPlanilha(linha, 40, ExcelStyle.Header, "Local_Skill_Code", true));
            Celulas.Add(new InformacaoPlanilha(linha, 41, ExcelStyle.Header, "Tipo_do_Cliente", true, null));
            Celulas.Add(new InformacaoPlanilha(linha, 42, ExcelStyle.Header, "Vendedor", true, null));
            Celulas.Add(new InformacaoPlanilha(linha, 43, ExcelStyle.Header, "Numero_Serie_NF", true));
            Celulas.Add(new InformacaoPlanilha(linha, 44, ExcelStyle.Header, "Garantia", true, null));
            Celulas.Add(new InformacaoPlanilha(linha, 45, ExcelStyle.Header, "Entrada_ate_Saida_Oficina_em_Dias", true));
            Celulas.Add(new InformacaoPlanilha(linha, 46, ExcelStyle.Header, "Abertura_ate_Fechamento_OS_em_Dias", true));
            Celulas.Add(new InformacaoPlanilha(linha, 47, ExcelStyle.Header, "Hor_Abert_OS_ate_Hor_Fecham_OS_em_Horas", true));
            Celulas.Add(new InformacaoPlanilha(linha, 48, ExcelStyle.Header, "Marca", true));
            Celulas.Add(new InformacaoPlanilha(linha, 49, ExcelStyle.Header, "Endereço", true, null));
            Celulas.Add(new InformacaoPlanilha(linha, 50, ExcelStyle.Header, "Número", true, null));
            Celulas.Add(new InformacaoPlanilha(linha, 51, ExcelStyle.Header, "Bairro", true, null));
            Celulas.Add(new InformacaoPlanilha(linha, 52, ExcelStyle.Header, "Complemento", true, null));
            Celulas.Add(new InformacaoPlanilha(linha, 53, ExcelStyle.Header, "UF", true, null));
            Celulas.Add(new InformacaoPlanilha(linha, 54, ExcelStyle.Header, "CEP", true));
            Celulas.Add(new InformacaoPlanilha(linha, 55, ExcelStyle.Header, "País", true, null));
            Celulas.Add(new InformacaoPlanilha(linha, 56, ExcelStyle.Header, "Telefone", true, null));
            Celulas.Add(new InformacaoPlanilha(linha, 57, ExcelStyle.Header, "Faturamento_Mes", true));
            Celulas.Add(new InformacaoPlanilha(linha, 58, ExcelStyle.Header, "Origem_Venda", true));
        }
        /// <summary>
        /// Adds one spreadsheet row per record, starting at row 2 under the header. Record i
        /// (counting from 0) lands on row i + 2, so the third record goes to row 4. Column numbers
        /// match CabecalhoColunas one to one.
        /// </summary>
        private void Linhas(ref List<InformacaoPlanilha> celulas, List<ScaRelBiFatOficinaResult> linhas)
        {

            int linha = 2;
            foreach (var reg in linhas)
            {
                celulas.Add(new InformacaoPlanilha(linha, 1, ExcelStyle.Standard, reg.DealerId, true));
                // Same rule as the CSV: an unset date becomes a single space, otherwise the
                // current culture's short date pattern.
                var daetaBase = reg.DateBase == DateTime.MinValue ? " " : reg.DateBase.ToString("d");
                celulas.Add(new InformacaoPlanilha(linha, 2, ExcelStyle.Standard, daetaBase, true, null));
                celulas.Add(new InformacaoPlanilha(linha, 3, ExcelStyle.Standard, reg.Concessionaria, true, null));
                celulas.Add(new InformacaoPlanilha(linha, 4, ExcelStyle.Standard, reg.IdentificacaoVeiculo, true, null));
                celulas.Add(new InformacaoPlanilha(linha, 5, ExcelStyle.Standard, reg.Modelo, true, null));
                celulas.Add(new InformacaoPlanilha(linha, 6, ExcelStyle.Standard, reg.AnoFabricacao, true));
                celulas.Add(new InformacaoPlanilha(linha, 7, ExcelStyle.Standard, reg.Cliente, true, null));
                celulas.Add(new InformacaoPlanilha(linha, 8, ExcelStyle.Standard, reg.ClienteCodigo, true));
                celulas.Add(new InformacaoPlanilha(linha, 9, ExcelStyle.Standard, reg.Os, true));
                celulas.Add(new InformacaoPlanilha(linha, 10, ExcelStyle.Standard, reg.TipoOS, true, null));
                celulas.Add(new InformacaoPlanilha(linha, 11, ExcelStyle.Standard, reg.NomeMotorista, true, null));
                celulas.Add(new InformacaoPlanilha(linha, 12, ExcelStyle.Standard, reg.CelularMotorista, true, null));
                celulas.Add(new InformacaoPlanilha(linha, 13, ExcelStyle.Standard, reg.TotalMercadorias, true));
                celulas.Add(new InformacaoPlanilha(linha, 14, ExcelStyle.Standard, reg.TotalCombustiveisLubrificantes, true));
                celulas.Add(new InformacaoPlanilha(linha, 15, ExcelStyle.Standard, reg.TotalServicosTerceiros, true));
                celulas.Add(new InformacaoPlanilha(linha, 16, ExcelStyle.Standard, reg.TotalServicosProprios, true));
                celulas.Add(new InformacaoPlanilha(linha, 17, ExcelStyle.Standard, reg.TotalGeral, true));
                celulas.Add(new InformacaoPlanilha(linha, 18, ExcelStyle.Standard, reg.DescricaoServicosProprios, true, null));
                celulas.Add(new InformacaoPlanilha(linha, 19, ExcelStyle.Standard, reg.TempoPrevisto, true));
                celulas.Add(new InformacaoPlanilha(linha, 20, ExcelStyle.Standard, reg.TempoAplicado, true));
                celulas.Add(new InformacaoPlanilha(linha, 21, ExcelStyle.Standard, reg.SiglaMecanico, true, null));
                celulas.Add(new InformacaoPlanilha(linha, 22, ExcelStyle.Standard, reg.ValorCobrado, true));
                celulas.Add(new InformacaoPlanilha(linha, 23, ExcelStyle.Standard, reg.FaturamentoLiquido, true));
                celulas.Add(new InformacaoPlanilha(linha, 24, ExcelStyle.Standard, reg.ValorImpostos, true));
                celulas.Add(new InformacaoPlanilha(linha, 25, ExcelStyle.Standard, reg.Linha, true));
                celulas.Add(new InformacaoPlanilha(linha, 26, ExcelStyle.Standard, reg.Produto, true, null));
                celulas.Add(new InformacaoPlanilha(linha, 27, ExcelStyle.Standard, reg.QuantidadeItem, true));
                celulas.Add(new InformacaoPlanilha(linha, 28, ExcelStyle.Standard, reg.DataAbertura, true, null));
                celulas.Add(new InformacaoPlanilha(linha, 29, ExcelStyle.Standard, reg.HorarioAbertura, true, null));
                celulas.Add(new InformacaoPlanilha(linha, 30, ExcelStyle.Standard, reg.Km, true));
                celulas.Add(new InformacaoPlanilha(linha, 31, ExcelStyle.Standard, reg.Cidade, true, null));
                celulas.Add(new InformacaoPlanilha(linha, 32, ExcelStyle.Standard, reg.Agrupamento, true, null));
                celulas.Add(new InformacaoPlanilha(linha, 33, ExcelStyle.Standard, reg.FilialDeb, true));
                celulas.Add(new InformacaoPlanilha(linha, 34, ExcelStyle.Standard, reg.DeptoDeb, true));
                celulas.Add(new InformacaoPlanilha(linha, 35, ExcelStyle.Standard, reg.DeptoCred, true));
                celulas.Add(new InformacaoPlanilha(linha, 36, ExcelStyle.Standard, reg.DataFechamentoOS, true, null));
                celulas.Add(new InformacaoPlanilha(linha, 37, ExcelStyle.Standard, reg.StatusOS, true, null));
                celulas.Add(new InformacaoPlanilha(linha, 38, ExcelStyle.Standard, reg.HorarioFechamentoOS, true, null));
                celulas.Add(new InformacaoPlanilha(linha, 39, ExcelStyle.Standard, reg.SkillCode, true));
                celulas.Add(new InformacaoPlanilha(linha, 40, ExcelStyle.Standard, reg.LocalSkillCode, true));
                celulas.Add(new InformacaoPlanilha(linha, 41, ExcelStyle.Standard, reg.TipoDoCliente, true, null));
                celulas.Add(new InformacaoPlanilha(linha, 42, ExcelStyle.Standard, reg.Vendedor, true, null));
                celulas.Add(new InformacaoPlanilha(linha, 43, ExcelStyle.Standard, reg.NumeroSerieNF, true));
                celulas.Add(new InformacaoPlanilha(linha, 44, ExcelStyle.Standard, reg.Garantia, true, null));
                celulas.Add(new InformacaoPlanilha(linha, 45, ExcelStyle.Standard, reg.EntradaAteSaidaOficinaEmDias, true));
                celulas.Add(new InformacaoPlanilha(linha, 46, ExcelStyle.Standard, reg.AberturaAteFechamentoOsEmDias, true));
                celulas.Add(new InformacaoPlanilha(linha, 47, ExcelStyle.Standard, reg.HorAbertOsAteHorFechamOsEmHoras, true));
                celulas.Add(new InformacaoPlanilha(linha, 48, ExcelStyle.Standard, reg.Marca, true, null));
                celulas.Add(new InformacaoPlanilha(linha, 49, ExcelStyle.Standard, reg.Endereco, true, null));
                celulas.Add(new InformacaoPlanilha(linha, 50, ExcelStyle.Standard, reg.Numero, true, null));
                celulas.Add(new InformacaoPlanilha(linha, 51, ExcelStyle.Standard, reg.Bairro, true, null));
                celulas.Add(new InformacaoPlanilha(linha, 52, ExcelStyle.Standard, reg.Complemento, true, null));
                celulas.Add(new InformacaoPlanilha(linha, 53, ExcelStyle.Standard, reg.Uf, true, null));
                celulas.Add(new InformacaoPlanilha(linha, 54, ExcelStyle.Standard, reg.Cep, true, null));
                celulas.Add(new InformacaoPlanilha(linha, 55, ExcelStyle.Standard, reg.Pais, true, null));
                celulas.Add(new InformacaoPlanilha(linha, 56, ExcelStyle.Standard, reg.Telefone, true, null));
                celulas.Add(new InformacaoPlanilha(linha, 57, ExcelStyle.Standard, reg.FaturamentoMes, true, null));
                celulas.Add(new InformacaoPlanilha(linha, 58, ExcelStyle.Standard, reg.OrigemVenda, true, null));
                // Advancing the row only after all 58 cells keeps each record's cells on one
                // spreadsheet row.
                linha++;
            }
        }
    }
}
