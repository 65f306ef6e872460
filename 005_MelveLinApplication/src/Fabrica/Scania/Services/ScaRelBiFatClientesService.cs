/*
 * Builds a client billing report for one company and branch over a date range of at most 365 days.
 * It always saves the report as an .xlsx spreadsheet, and when FTP sending is requested it also
 * writes a semicolon-separated CSV, uploads it and moves it into a sent folder. A scheduled run
 * enters through ExeGeraRelBiFatClientes, which reads the filters from a stored JSON configuration
 * and always turns FTP sending on, while other callers pass their own request to
 * GeraRelBiFatClientes. That method loads the records into the DadosAnexo field, which the CSV row
 * writer later reads, so the CSV can only be written after that load; the spreadsheet runs its own
 * query instead. The CSV writers and the spreadsheet builders keep the same 49 columns in the same
 * order.
 */
using MelveLin.Fabrica.Ixrano.Modulos;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using MelveLin.Infra.Modulos;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Scania.Modulos;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.DTO.Results.Fabrica.Scania;
using MelveLin.DTO.Results.Fabrica.Ixrano;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Utils;
using MelveLin.Utils.Excel;
using Newtonsoft.Json;
using PlanilhaModel = MelveLin.Utils.Excel.PlanilhaModel;

namespace MelveLin.Application.Fabrica.Scania.Services
{
    /// <summary>
    /// Service that turns billing records into report files, taking directories and FTP settings
    /// from the parameter record of the requested company and branch.
    /// </summary>
    public class ScaRelBiFatClientesService : BaseModulo
    {
        /// <summary>
        /// Checks the company/branch directory before a scheduled run and performs the FTP upload
        /// of the CSV.
        /// </summary>
        private ScaArquivoService arquivoService { get; set; }

        /// <summary>
        /// Supplies the parameter record (working directory, sent directory, FTP settings) and the
        /// stored FTP password.
        /// </summary>
        private readonly ScaParametroService scaParametroService;
        private readonly GerAgendamentoBaseModulo agendamentoModulo;
        /// <summary>
        /// Records from the most recent query in GeraRelBiFatClientes; LinhasCSV reads this field,
        /// so each new query replaces what the next CSV will contain.
        /// </summary>
        private List<ScaRelBiFatClientesResult> DadosAnexo;
        /// <summary>
        /// Each instance creates its own parameter, scheduling and file services; nothing is
        /// injected.
        /// </summary>
        public ScaRelBiFatClientesService()
        {
            scaParametroService = new ScaParametroService();
            agendamentoModulo = new GerAgendamentoBaseModulo();
            arquivoService = new ScaArquivoService();
        }

        /// <summary>
        /// Scheduled entry point: returns false when the directory check fails and true once the
        /// report call completes, even when that call reports that no records were found.
        /// </summary>
        public bool ExeGeraRelBiFatClientes(int menu, int contador)
        {
            // Takes the first schedule returned for this menu and counter; if none is returned,
            // the index access throws before any other work.
            GerAgendamentoModel agendamento = agendamentoModulo.ObterAgendamentos(menu, contador)[0];
            // When the directory for the schedule's company and branch does not validate, the
            // method returns false without reading the configuration.
            if (arquivoService.ValidaDiretorio(agendamento.Empresa, agendamento.Revenda))
            {

                // The schedule stores its configuration as UTF-8 JSON bytes, which are decoded
                // into a key/value map with keys Empresa, Revenda, DtaInicio and DtaFim.
                IDictionary configuracoes = JsonConvert.DeserializeObject<IDictionary>(Encoding.UTF8.GetString(agendamento.Configuracao));
                // A null value becomes an empty string, which int.Parse and Convert.ToDateTime
                // reject with a FormatException. These conversions run before the try, so such
                // errors reach the caller without the report error prefix.
                ScaRelBiFatClientesRequest filtros = new ScaRelBiFatClientesRequest
                {
                    Empresa = int.Parse(Convert.ToString(configuracoes["Empresa"] ?? "")),
                    Revenda = int.Parse(Convert.ToString(configuracoes["Revenda"] ?? "")),
                    DtaInicio = Convert.ToDateTime(configuracoes["DtaInicio"] ?? ""),
                    DtaFim = Convert.ToDateTime(configuracoes["DtaFim"] ?? ""),
                    EnviarFtp = true
                };
                // Any failure, including the 412 and 500 errors from GeraRelBiFatClientes, is
                // rewrapped as 412 with its message appended. A failed upload therefore reads
                // "Ocorreu um erro ... Clientes: Erro ao gerar o arquivo: Erro ao enviar o arquivo
                // via FTP: ...".
                try
                {
                    GeraRelBiFatClientes(filtros);
                }
                catch (Exception ex)
                {
                    throw new BeltaroException("Ocorreu um erro ao executar a geração do relatório Faturamento de Clientes: " + ex.Message, null, 412, "", null);
                }
                // The status text returned by GeraRelBiFatClientes is discarded here; only success
                // or an exception reaches the scheduler.
                return true;
            }
            return false;

        }


        /// <summary>
        /// Validates the period, loads the records, saves the spreadsheet and, when EnviarFtp is
        /// set, writes, uploads and moves the CSV. It returns a status text; the transaction
        /// parameter is not used anywhere in the body.
        /// </summary>
        public string GeraRelBiFatClientes(ScaRelBiFatClientesRequest filtro, IDbTransaction transaction = null)
        {

            // Only the calendar dates are compared, so an end time earlier in the day than the
            // start time on the same date is accepted.
            if (filtro.DtaFim.Date < filtro.DtaInicio.Date)
            {
                throw new BeltaroException("A data final não pode ser menor que a data inicial.", null, 412, "", null);
            }

            // The limit counts whole days between the dates. From the first of a month to the same
            // day one non-leap year later is exactly 365 days and passes; one day more gives 366
            // and is rejected.
            if ((filtro.DtaFim.Date - filtro.DtaInicio.Date).TotalDays > 365)
            {
                throw new BeltaroException("O período pesquisado não pode ultrapassar 365 dias (1 ano).", null, 412, "", null);
            }


            // Holds the status text returned on each successful path.
            string resultado4;

            // Obtém os parâmetros necessários para os endereços
            var BiparametroModel = scaParametroService.ObterRegistroScaParametro(new ScaParametroBaseModel()
            {
                Empresa = filtro.Empresa,
                Revenda = filtro.Revenda
            });

            // Replaces the password in the loaded parameter record with the decrypted value of the
            // separately stored one. This happens before the record is handed to the FTP upload.
            BiparametroModel.BiFtpSenha = BeltaroUtilsComponentes.DeCript(scaParametroService.ObterSenhaFtpBi(filtro.Empresa, filtro.Revenda));




            // Nome de arquivo para relatórios CSV
            string nomeArquivoCSV = @"COV_Faturamento_Cliente_" + DateTime.Now.ToString("dd_MM_yyyy") + ".csv";


            // These paths first point at the spreadsheet; the FTP branch repoints them at the CSV
            // of the same day.
            string caminhoCompletoArquivo, pathArquivoEnviado;

            // Everything from the query to the move sits in this try, so any failure here leaves
            // as a 500 error prefixed with "Erro ao gerar o arquivo".
            try
            {
                // Storing the result in the field is what lets LinhasCSV write these same records
                // later in this call.
                DadosAnexo = new ScaRelBiFatClientesModulo().ObterDadosRelBiFatClientes(filtro);
                // With no records the method returns a message before any file is written and
                // before any upload.
                if (DadosAnexo.Count == 0)
                {
                    resultado4 = "Nenhum registro encontrado com este Filtro";
                    return resultado4;
                }
                // GERANDO A PLANILHA
                RetornaPlanilhaExcel retornoExcel = GeraPlanilhaExcel(filtro);

                // The spreadsheet goes into the working directory under a name like
                // COV_Faturamento_Cliente_05_03_ followed by the four-digit year and .xlsx, so a
                // second run on the same day reuses the name.
                caminhoCompletoArquivo = BiparametroModel.BiFtpDiretorioArquivos + "\\" + retornoExcel.nomeArquivo;
                pathArquivoEnviado = BiparametroModel.BiFtpDiretorioEnvio + "\\" + retornoExcel.nomeArquivo;

                // Writes the spreadsheet bytes, replacing any earlier file with the same path.
                SalvarArquivo(retornoExcel.arquivoExcel, caminhoCompletoArquivo);


                // Se verdadeiro, envia o arquivo via FTP
                if (filtro.EnviarFtp)
                {
                    try
                    {
                        // From here the paths refer to the CSV. The spreadsheet is not uploaded or
                        // moved and stays in the working directory.
                        caminhoCompletoArquivo = BiparametroModel.BiFtpDiretorioArquivos +
                                                 "\\" + nomeArquivoCSV;
                        pathArquivoEnviado = BiparametroModel.BiFtpDiretorioEnvio + "\\" + nomeArquivoCSV;
                        // Writes the CSV from the records loaded into DadosAnexo above, with the
                        // same dated base name as the spreadsheet and a .csv extension.
                        GeraArquivoCSV(filtro, nomeArquivoCSV);


                        // Uploads the CSV by name using the parameter record, including the
                        // decrypted password set earlier.
                        arquivoService.EnviarArquivoFTP(nomeArquivoCSV, BiparametroModel);
                        // Move o arquivo para a pasta de enviados
                        if (File.Exists(caminhoCompletoArquivo))
                        {
                            // File.Move does not overwrite an existing target, so an older copy
                            // from an earlier run that day is deleted first.
                            if (File.Exists(pathArquivoEnviado))
                                File.Delete(pathArquivoEnviado);

                            File.Move(caminhoCompletoArquivo, pathArquivoEnviado);
                        }

                        // The reported location is the sent folder, where the CSV now lives.
                        resultado4 = "Arquivo " +
                                            nomeArquivoCSV +
                                            " enviado via FTP com sucesso. \n                                    Disponível em " +
                                            pathArquivoEnviado;
                        return resultado4;
                    }
                    catch (Exception ex)
                    {
                        // Upload and move errors are wrapped as 500 here and then wrapped again by
                        // the outer catch, giving a doubled prefix.
                        throw new BeltaroException("Erro ao enviar o arquivo via FTP: " + ex.Message, null, 500, "", null);
                    }
                }

                // Without FTP, the reported file is the spreadsheet in the working directory.
                resultado4 = "Arquivo " +
                                    retornoExcel.nomeArquivo +
                                    " gerado com sucesso. \n                                     Disponível em " +
                                    caminhoCompletoArquivo;
                return resultado4;
            }
            catch (Exception ex)
            {
                // Wraps every error from the try, including the inner FTP error, as a 500 with the
                // generic prefix.
                throw new BeltaroException("Erro ao gerar o arquivo: " + ex.Message, null, 500, "", null);
            }
        }


        /// <summary>
        /// Writes the bytes to the path, creating the file or replacing an existing one.
        /// </summary>
        public void SalvarArquivo(byte[] arquivoBytes, string caminhoArquivo)
        {
            File.WriteAllBytes(caminhoArquivo, arquivoBytes);
        }

        /// <summary>
        /// Writes the header and one line per record of DadosAnexo to a CSV in the working
        /// directory. DadosAnexo must already hold the records from GeraRelBiFatClientes; if
        /// nothing was loaded yet, the row loop has no list to iterate.
        /// </summary>
        public void GeraArquivoCSV(ScaRelBiFatClientesRequest filtros, string nomeArquivoCSV)
        {
            // Values are written unquoted, so every line keeps 49 columns only while no value
            // contains a semicolon or a line break.
            var separador = ";";
            StreamWriter criacao;
            // Reads the parameter record again for the same company and branch to find the working
            // directory, rather than taking it from the caller.
            var parametroModel = new ScaParametroService().ObterRegistroScaParametro(new ScaParametroBaseModel()
            {
                Empresa = filtros.Empresa,
                Revenda = filtros.Revenda
            });

            var caminhoCompletoArquivo = parametroModel.BiFtpDiretorioArquivos + "\\" + nomeArquivoCSV;


            // The single-path StreamWriter constructor replaces any existing file and writes UTF-8
            // by default.
            criacao = new StreamWriter(caminhoCompletoArquivo);

            // The header must come first, because each row writes its own line break before its
            // values; the Flush and Close that follow are what put the buffered text on disk.
            CabecalhoCSV(criacao, separador);
            LinhasCSV(criacao, separador);

            criacao.Flush();
            criacao.Close();
        }

        /// <summary>
        /// Writes the 49 column names on the first line, with no line break before or after. Each
        /// name, including the last, is followed by the separator, so the header ends with a
        /// semicolon, and the rows repeat that pattern.
        /// </summary>
        private void CabecalhoCSV(StreamWriter criacao, string separador)
        {
            //Cabecalho
            criacao.Write("Dealer_Id"); criacao.Write(separador);
            criacao.Write("Data_Base"); criacao.Write(separador);
            criacao.Write("Identificacao_Veiculo"); criacao.Write(separador);
            criacao.Write("Modelo"); criacao.Write(separador);
            criacao.Write("Ano_Fabricacao"); criacao.Write(separador);
            criacao.Write("Cliente"); criacao.Write(separador);
            criacao.Write("CNPJ_CPF"); criacao.Write(separador);
            criacao.Write("Cliente_Codigo"); criacao.Write(separador);
            criacao.Write("Tipo_do_Cliente"); criacao.Write(separador);
            criacao.Write("Valor_Cobrado"); criacao.Write(separador);
            criacao.Write("Faturamento_Liquido"); criacao.Write(separador);
            criacao.Write("Valor_Impostos"); criacao.Write(separador);
            criacao.Write("Linha"); criacao.Write(separador);
            criacao.Write("Cod_Peca_Balcao"); criacao.Write(separador);
            criacao.Write("Cod_Peca_Oficina"); criacao.Write(separador);
            criacao.Write("Quantidade_Item"); criacao.Write(separador);
            criacao.Write("Tempo_Previsto"); criacao.Write(separador);
            criacao.Write("Tempo_Aplicado"); criacao.Write(separador);
            criacao.Write("Cod_M_O_Oficina"); criacao.Write(separador);
            criacao.Write("Km"); criacao.Write(separador);
            criacao.Write("Peca_Balcao"); criacao.Write(separador);
            criacao.Write("Peca_Oficina"); criacao.Write(separador);
            criacao.Write("M_O_Oficina"); criacao.Write(separador);
            criacao.Write("OS"); criacao.Write(separador);
            criacao.Write("Data_Abertura"); criacao.Write(separador);
            criacao.Write("Horario_Abertura"); criacao.Write(separador);
            criacao.Write("Data_Fechamento_OS"); criacao.Write(separador);
            criacao.Write("Horario_Fechamento_OS"); criacao.Write(separador);
            criacao.Write("Status_OS"); criacao.Write(separador);
            criacao.Write("Tipo_OS"); criacao.Write(separador);
            criacao.Write("Agrupamento"); criacao.Write(separador);
            criacao.Write("Vendedor"); criacao.Write(separador);
            criacao.Write("Numero_Serie_NF"); criacao.Write(separador);
            criacao.Write("Marca"); criacao.Write(separador);
            criacao.Write("Endereco"); criacao.Write(separador);
            criacao.Write("Numero"); criacao.Write(separador);
            criacao.Write("Bairro"); criacao.Write(separador);
            criacao.Write("Complemento"); criacao.Write(separador);
            criacao.Write("Cidade"); criacao.Write(separador);
            criacao.Write("UF"); criacao.Write(separador);
            criacao.Write("CEP"); criacao.Write(separador);
            criacao.Write("Pais"); criacao.Write(separador);
            criacao.Write("Telefone"); criacao.Write(separador);
            criacao.Write("NF_Cancelada"); criacao.Write(separador);
            criacao.Write("Origem_Venda"); criacao.Write(separador);
            criacao.Write("Dif_criacao_agend_inicio_servico"); criacao.Write(separador);
            criacao.Write("Usuario_Criacao_Agendamento"); criacao.Write(separador);
            criacao.Write("Responsavel_Aprovacao_CKL"); criacao.Write(separador);
            criacao.Write("Responsavel_Recuperacao_VP"); criacao.Write(separador);


        }


        /// <summary>
        /// Writes one line per record in the column order of CabecalhoCSV. The line break comes
        /// before each record, so the file has no trailing line break, and with no records it holds
        /// only the header.
        /// </summary>
        private void LinhasCSV(StreamWriter criacao, string separador)
        {
            //Linhas
            foreach (ScaRelBiFatClientesResult dados in DadosAnexo)
            {
                criacao.Write(criacao.NewLine);

                criacao.Write(dados.DealerId);
                criacao.Write(separador);

                // An unset date (DateTime.MinValue) becomes a single space; any other date uses
                // the current culture's short date pattern.
                var dateBase = dados.DateBase == DateTime.MinValue ? " " : dados.DateBase.ToString("d");
                criacao.Write(dateBase);

                criacao.Write(separador);
                criacao.Write(dados.IdentificacaoVeiculo);
                criacao.Write(separador);
                criacao.Write(dados.Modelo);
                criacao.Write(separador);
                criacao.Write(dados.AnoFabricacao);
                criacao.Write(separador);
                criacao.Write(dados.Cliente);
                criacao.Write(separador);
                criacao.Write(dados.CnpjCpf);
                criacao.Write(separador);
                criacao.Write(dados.ClienteCodigo);
                criacao.Write(separador);
                criacao.Write(dados.TipoDoCliente);
                criacao.Write(separador);
                criacao.Write(dados.ValorCobrado);
                criacao.Write(separador);
                criacao.Write(dados.FaturamentoLiquido);
                criacao.Write(separador);
                criacao.Write(dados.ValorImpostos);
                criacao.Write(separador);
                criacao.Write(dados.Linha);
                criacao.Write(separador);
                criacao.Write(dados.CodPecaBalcao);
                criacao.Write(separador);
                criacao.Write(dados.CodPecaOficina);
                criacao.Write(separador);
                criacao.Write(dados.QuantidadeItem);
                criacao.Write(separador);
                criacao.Write(dados.TempoPrevisto);
                criacao.Write(separador);
                criacao.Write(dados.TempoAplicado);
                criacao.Write(separador);
                criacao.Write(dados.CodMOOficina);
                criacao.Write(separador);
                criacao.Write(dados.Km);
                criacao.Write(separador);
                criacao.Write(dados.PecaBalcao);
                criacao.Write(separador);
                criacao.Write(dados.PecaOficina);
                criacao.Write(separador);
                criacao.Write(dados.MOOficina);
                criacao.Write(separador);
                criacao.Write(dados.Os);
                criacao.Write(separador);


                var dataAbertura = dados.DataAbertura == DateTime.MinValue ? " " : dados.DataAbertura.ToString("d");
                criacao.Write(dataAbertura);
                criacao.Write(separador);

                // The escaped colon is written literally rather than as the culture's time
                // separator, giving a 24-hour time such as 14:05.
                var horarioAbertura = dados.HorarioAbertura == DateTime.MinValue ? " " : dados.HorarioAbertura.ToString("HH\\:mm");
                criacao.Write(horarioAbertura);
                criacao.Write(separador);

                var dataFechamentoOS = dados.DataFechamentoOS == DateTime.MinValue ? " " : dados.DataFechamentoOS.ToString("d");
                criacao.Write(dataFechamentoOS);
                criacao.Write(separador);

                // Unlike the other empty dates and times, an unset closing time is written as two
                // spaces.
                var horarioFechamentoOS = dados.HorarioFechamentoOS == DateTime.MinValue ? "  " : dados.HorarioFechamentoOS.ToString("HH\\:mm");
                criacao.Write(horarioFechamentoOS);
                criacao.Write(separador);
                criacao.Write(dados.StatusOS);
                criacao.Write(separador);
                criacao.Write(dados.TipoOS);
                criacao.Write(separador);
                criacao.Write(dados.Agrupamento);
                criacao.Write(separador);
                criacao.Write(dados.Vendedor);
                criacao.Write(separador);
                criacao.Write(dados.NumeroSerieNF);
                criacao.Write(separador);
                criacao.Write(dados.Marca);
                criacao.Write(separador);
                criacao.Write(dados.Endereco);
                criacao.Write(separador);
                criacao.Write(dados.Numero);
                criacao.Write(separador);
                criacao.Write(dados.Bairro);
                criacao.Write(separador);
                criacao.Write(dados.Complemento);
                criacao.Write(separador);
                criacao.Write(dados.Cidade);
                criacao.Write(separador);
                criacao.Write(dados.Uf);
                criacao.Write(separador);
                criacao.Write(dados.Cep);
                criacao.Write(separador);
                criacao.Write(dados.Pais);
                criacao.Write(separador);
                criacao.Write(dados.Telefone);
                criacao.Write(separador);
                criacao.Write(dados.NfCancelada);
                criacao.Write(separador);
                criacao.Write(dados.OrigemVenda);
                criacao.Write(separador);
                criacao.Write(dados.DifCriacaoAgendInicioServico);
                criacao.Write(separador);
                criacao.Write(dados.UsuarioCriacaoAgendamento);
                criacao.Write(separador);

                criacao.Write(dados.ResponsavelAprovacaoCkl);
                criacao.Write(separador);
                // The last value also gets a trailing separator, matching the header line.
                criacao.Write(dados.ResponsavelRecuperacaoVP);
                criacao.Write(separador);

            }
        }

        /// <summary>
        /// Returns the .xlsx bytes and a file name of the form
        /// COV_Faturamento_Cliente_dd_MM_yyyy.xlsx, with the date taken from the current clock.
        /// </summary>
        public RetornaPlanilhaExcel GeraPlanilhaExcel(ScaRelBiFatClientesRequest Filtros)
        {

            return new RetornaPlanilhaExcel()
            {
                nomeArquivo = string.Format("{0}.{1}", "COV_Faturamento_Cliente_" + DateTime.Now.ToString("dd_MM_yyyy"), "xlsx"),
                arquivoExcel = new CarregaPlanilhaExcel().GerarArquivo(GerarPlanilha(Filtros), true)
            };
        }


        /// <summary>
        /// Queries the records again instead of using DadosAnexo, so the spreadsheet reflects its
        /// own read of the data. A null result yields a sheet with only the header row.
        /// </summary>
        private PlanilhaExcel GerarPlanilha(ScaRelBiFatClientesRequest filtros)
        {
            List<ScaRelBiFatClientesResult> linhas = new ScaRelBiFatClientesModulo().ObterDadosRelBiFatClientes(filtros);
            var Celulas = new List<InformacaoPlanilha>();

            CabecalhoColunas(ref Celulas);
            if (linhas != null)
            {
                Linhas(ref Celulas, linhas);
            }

            // The spreadsheet model gets the same dated base name as the file, without the
            // extension.
            return new PlanilhaExcel(ExcelFileExtension.XLSX, new PlanilhaModel("COV_Faturamento_Cliente_" + DateTime.Now.ToString("dd_MM_yyyy"), Celulas));

        }


        /// <summary>
        /// Places the 49 header titles in row 1, columns 1 to 49, in the same order as the CSV
        /// header and the data columns in Linhas.
        /// </summary>
        private void CabecalhoColunas(ref List<InformacaoPlanilha> Celulas)
        {
            int rows = 1;
            Celulas.Add(new InformacaoPlanilha(rows, 1, ExcelStyle.Header1, "Dealer_ID", true));
            Celulas.Add(new InformacaoPlanilha(rows, 2, ExcelStyle.Header1, "Data_Base", true));
            Celulas.Add(new InformacaoPlanilha(rows, 3, ExcelStyle.Header1, "Identificacao_Veiculo", true));
            Celulas.Add(new InformacaoPlanilha(rows, 4, ExcelStyle.Header1, "Modelo", true));
            Celulas.Add(new InformacaoPlanilha(rows, 5, ExcelStyle.Header1, "Ano_Fabricacao", true));
            Celulas.Add(new InformacaoPlanilha(rows, 6, ExcelStyle.Header1, "Cliente", true));
            Celulas.Add(new InformacaoPlanilha(rows, 7, ExcelStyle.Header1, "CNPJ_CPF", true));
            Celulas.Add(new InformacaoPlanilha(rows, 8, ExcelStyle.Header1, "Cliente_Codigo", true));
            Celulas.Add(new InformacaoPlanilha(rows, 9, ExcelStyle.Header1, "Tipo_do_Cliente", true));
            Celulas.Add(new InformacaoPlanilha(rows, 10, ExcelStyle.Header1, "Valor_Cobrado", true));

            Celulas.Add(new InformacaoPlanilha(rows, 11, ExcelStyle.Header1, "Faturamento_Liquido", true));
            Celulas.Add(new InformacaoPlanilha(rows, 12, ExcelStyle.Header1, "Valor_Impostos", true));
            Celulas.Add(new InformacaoPlanilha(rows, 13, ExcelStyle.Header1, "Linha", true));
            Celulas.Add(new InformacaoPlanilha(rows, 14, ExcelStyle.Header1, "Cod_Peca_Balcao", true));
            Celulas.Add(new InformacaoPlanilha(rows, 15, ExcelStyle.Header1, "Cod_Peca_Oficina", true));
            Celulas.Add(new InformacaoPlanilha(rows, 16, ExcelStyle.Header1, "Quantidade_Item", true));
            Celulas.Add(new InformacaoPlanilha(rows, 17, ExcelStyle.Header1, "Tempo_Previsto", true));
            Celulas.Add(new InformacaoPlanilha(rows, 18, ExcelStyle.Header1, "Tempo_Aplicado", true));
            Celulas.Add(new InformacaoPlanilha(rows, 19, ExcelStyle.Header1, "Cod_M_O_Oficina", true));
            Celulas.Add(new InformacaoPlanilha(rows, 20, ExcelStyle.Header1, "Km", true));

            Celulas.Add(new InformacaoPlanilha(rows, 21, ExcelStyle.Header1, "Peca_Balcao", true));
            Celulas.Add(new InformacaoPlanilha(rows, 22, ExcelStyle.Header1, "Peca_Oficina", true));
            Celulas.Add(new InformacaoPlanilha(rows, 23, ExcelStyle.Header1, "M_O_Oficina", true));
            Celulas.Add(new InformacaoPlanilha(rows, 24, ExcelStyle.Header1, "OS", true));
            Celulas.Add(new InformacaoPlanilha(rows, 25, ExcelStyle.Header1, "Data_Abertura", true));
            Celulas.Add(new InformacaoPlanilha(rows, 26, ExcelStyle.Header1, "Horario_Abertura", true));
            Celulas.Add(new InformacaoPlanilha(rows, 27, ExcelStyle.Header1, "Data_Fechamento_OS", true));
            Celulas.Add(new InformacaoPlanilha(rows, 28, ExcelStyle.Header1, "Horario_Fechamento_OS", true));
            Celulas.Add(new InformacaoPlanilha(rows, 29, ExcelStyle.Header1, "Status_OS", true));
            Celulas.Add(new InformacaoPlanilha(rows, 30, ExcelStyle.Header1, "Tipo_OS", true));

            Celulas.Add(new InformacaoPlanilha(rows, 31, ExcelStyle.Header1, "Agrupamento", true));
            Celulas.Add(new InformacaoPlanilha(rows, 32, ExcelStyle.Header1, "Vendedor", true));
            Celulas.Add(new InformacaoPlanilha(rows, 33, ExcelStyle.Header1, "Numero_Serie_NF", true));
            Celulas.Add(new InformacaoPlanilha(rows, 34, ExcelStyle.Header1, "Marca", true));
            Celulas.Add(new InformacaoPlanilha(rows, 35, ExcelStyle.Header1, "Endereco", true));
            Celulas.Add(new InformacaoPlanilha(rows, 36, ExcelStyle.Header1, "Numero", true));
            Celulas.Add(new InformacaoPlanilha(rows, 37, ExcelStyle.Header1, "Bairro", true));
            Celulas.Add(new InformacaoPlanilha(rows, 38, ExcelStyle.Header1, "Complemento", true));
            Celulas.Add(new InformacaoPlanilha(rows, 39, ExcelStyle.Header1, "Cidade", true));
            Celulas.Add(new InformacaoPlanilha(rows, 40, ExcelStyle.Header1, "UF", true));

            Celulas.Add(new InformacaoPlanilha(rows, 41, ExcelStyle.Header1, "Cep", true));
            Celulas.Add(new InformacaoPlanilha(rows, 42, ExcelStyle.Header1, "Pais", true));
            Celulas.Add(new InformacaoPlanilha(rows, 43, ExcelStyle.Header1, "Telefone", true));
            Celulas.Add(new InformacaoPlanilha(rows, 44, ExcelStyle.Header1, "NF_Cancelada", true));
            Celulas.Add(new InformacaoPlanilha(rows, 45, ExcelStyle.Header1, "Origem_Venda", true));
            Celulas.Add(new InformacaoPlanilha(rows, 46, ExcelStyle.Header1, "Dif_criacao_agend_inicio_servico", true));
            Celulas.Add(new InformacaoPlanilha(rows, 47, ExcelStyle.Header1, "Usuario_Criacao_Agendamento", true));
            Celulas.Add(new InformacaoPlanilha(rows, 48, ExcelStyle.Header1, "Responsavel_Aprovacao_CKL", true));
            Celulas.Add(new InformacaoPlanilha(rows, 49, ExcelStyle.Header1, "Responsavel_Recuperacao_VP", true));
        }

        /// <summary>
        /// Adds one spreadsheet row per record, using the column numbers of CabecalhoColunas; a
        /// record moved to another column needs its header moved too.
        /// </summary>
        private void Linhas(ref List<InformacaoPlanilha> Celulas, List<ScaRelBiFatClientesResult> linhas)
        {
            // Row 1 holds the header, so the first record goes to row 2 and the n-th record to row
            // n + 1; the third record, for example, lands in row 4.
            int rows = 2;

            foreach (ScaRelBiFatClientesResult dados in linhas)
            {
                Celulas.Add(new InformacaoPlanilha(rows, 1, ExcelStyle.Detail1, dados.DealerId, true));

                // Dates and times use the same blanks and formats as the CSV, so both files show
                // identical text for these columns.
                var dateBase = dados.DateBase == DateTime.MinValue ? " " : dados.DateBase.ToString("d");
                Celulas.Add(new InformacaoPlanilha(rows, 2, ExcelStyle.Detail1, dateBase, true));

                Celulas.Add(new InformacaoPlanilha(rows, 3, ExcelStyle.Detail1, dados.IdentificacaoVeiculo, true));
                Celulas.Add(new InformacaoPlanilha(rows, 4, ExcelStyle.Detail1, dados.Modelo, true));
                Celulas.Add(new InformacaoPlanilha(rows, 5, ExcelStyle.Detail1, dados.AnoFabricacao, true));
                Celulas.Add(new InformacaoPlanilha(rows, 6, ExcelStyle.Detail1, dados.Cliente, true));
                Celulas.Add(new InformacaoPlanilha(rows, 7, ExcelStyle.Detail1, dados.CnpjCpf, true));
                Celulas.Add(new InformacaoPlanilha(rows, 8, ExcelStyle.Detail1, dados.ClienteCodigo, true));
                Celulas.Add(new InformacaoPlanilha(rows, 9, ExcelStyle.Detail1, dados.TipoDoCliente, true));
                Celulas.Add(new InformacaoPlanilha(rows, 10, ExcelStyle.Detail1, dados.ValorCobrado, true));

                Celulas.Add(new InformacaoPlanilha(rows, 11, ExcelStyle.Detail1, dados.FaturamentoLiquido, true));
                Celulas.Add(new InformacaoPlanilha(rows, 12, ExcelStyle.Detail1, dados.ValorImpostos, true));
                Celulas.Add(new InformacaoPlanilha(rows, 13, ExcelStyle.Detail1, dados.Linha, true));
                Celulas.Add(new InformacaoPlanilha(rows, 14, ExcelStyle.Detail1, dados.CodPecaBalcao, true));
                Celulas.Add(new InformacaoPlanilha(rows, 15, ExcelStyle.Detail1, dados.CodPecaOficina, true));
                Celulas.Add(new InformacaoPlanilha(rows, 16, ExcelStyle.Detail1, dados.QuantidadeItem, true));
                Celulas.Add(new InformacaoPlanilha(rows, 17, ExcelStyle.Detail1, dados.TempoPrevisto, true));
                Celulas.Add(new InformacaoPlanilha(rows, 18, ExcelStyle.Detail1, dados.TempoAplicado, true));
                Celulas.Add(new InformacaoPlanilha(rows, 19, ExcelStyle.Detail1, dados.CodMOOficina, true));
                Celulas.Add(new InformacaoPlanilha(rows, 20, ExcelStyle.Detail1, dados.Km, true));

                Celulas.Add(new InformacaoPlanilha(rows, 21, ExcelStyle.Detail1, dados.PecaBalcao, true));
                Celulas.Add(new InformacaoPlanilha(rows, 22, ExcelStyle.Detail1, dados.PecaOficina, true));
                Celulas.Add(new InformacaoPlanilha(rows, 23, ExcelStyle.Detail1, dados.MOOficina, true));
                Celulas.Add(new InformacaoPlanilha(rows, 24, ExcelStyle.Detail1, dados.Os, true));

                var dataAbertura = dados.DataAbertura == DateTime.MinValue ? " " : dados.DataAbertura.ToString("d");
                Celulas.Add(new InformacaoPlanilha(rows, 25, ExcelStyle.Detail1, dataAbertura, true));

                var horarioAbertura = dados.HorarioAbertura == DateTime.MinValue ? " " : dados.HorarioAbertura.ToString("HH\\:mm");
                Celulas.Add(new InformacaoPlanilha(rows, 26, ExcelStyle.Detail1, horarioAbertura, true));

                var dataFechamentoOS = dados.DataFechamentoOS == DateTime.MinValue ? " " : dados.DataFechamentoOS.ToString("d");
                Celulas.Add(new InformacaoPlanilha(rows, 27, ExcelStyle.Detail1, dataFechamentoOS, true));

                // An unset closing time becomes two spaces here as well, matching the CSV.
                var horarioFechamentoOS = dados.HorarioFechamentoOS == DateTime.MinValue ? "  " : dados.HorarioFechamentoOS.ToString("HH\\:mm");
                Celulas.Add(new InformacaoPlanilha(rows, 28, ExcelStyle.Detail1, horarioFechamentoOS, true));

                Celulas.Add(new InformacaoPlanilha(rows, 29, ExcelStyle.Detail1, dados.StatusOS, true));
                Celulas.Add(new InformacaoPlanilha(rows, 30, ExcelStyle.Detail1, dados.TipoOS, true));

                Celulas.Add(new InformacaoPlanilha(rows, 31, ExcelStyle.Detail1, dados.Agrupamento, true));
                Celulas.Add(new InformacaoPlanilha(rows, 32, ExcelStyle.Detail1, dados.Vendedor, true));
                Celulas.Add(new InformacaoPlanilha(rows, 33, ExcelStyle.Detail1, dados.NumeroSerieNF, true));
                Celulas.Add(new InformacaoPlanilha(rows, 34, ExcelStyle.Detail1, dados.Marca, true));
                Celulas.Add(new InformacaoPlanilha(rows, 35, ExcelStyle.Detail1, dados.Endereco, true));
                Celulas.Add(new InformacaoPlanilha(rows, 36, ExcelStyle.Detail1, dados.Numero, true));
                Celulas.Add(new InformacaoPlanilha(rows, 37, ExcelStyle.Detail1, dados.Bairro, true));
                Celulas.Add(new InformacaoPlanilha(rows, 38, ExcelStyle.Detail1, dados.Complemento, true));
                Celulas.Add(new InformacaoPlanilha(rows, 39, ExcelStyle.Detail1, dados.Cidade, true));
                Celulas.Add(new InformacaoPlanilha(rows, 40, ExcelStyle.Detail1, dados.Uf, true));

                Celulas.Add(new InformacaoPlanilha(rows, 41, ExcelStyle.Detail1, dados.Cep, true));
                Celulas.Add(new InformacaoPlanilha(rows, 42, ExcelStyle.Detail1, dados.Pais, true));
                Celulas.Add(new InformacaoPlanilha(rows, 43, ExcelStyle.Detail1, dados.Telefone, true));
                Celulas.Add(new InformacaoPlanilha(rows, 44, ExcelStyle.Detail1, dados.NfCancelada, true));
                Celulas.Add(new InformacaoPlanilha(rows, 45, ExcelStyle.Detail1, dados.OrigemVenda, true));
                Celulas.Add(new InformacaoPlanilha(rows, 46, ExcelStyle.Detail1, dados.DifCriacaoAgendInicioServico, true));
                Celulas.Add(new InformacaoPlanilha(rows, 47, ExcelStyle.Detail1, dados.UsuarioCriacaoAgendamento, true));
                Celulas.Add(new InformacaoPlanilha(rows, 48, ExcelStyle.Detail1, dados.ResponsavelAprovacaoCkl, true));
                Celulas.Add(new InformacaoPlanilha(rows, 49, ExcelStyle.Detail1, dados.ResponsavelRecuperacaoVP, true));

                // Moves to the next row only after all 49 cells of this record have been added.
                ++rows;
            }
        }
    }
}
