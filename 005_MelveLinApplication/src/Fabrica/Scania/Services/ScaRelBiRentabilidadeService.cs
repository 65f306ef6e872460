/*
 * Builds a profitability report for one company and branch over a date range and writes it as an
 * .xlsx spreadsheet. When FTP delivery is requested, it also writes a semicolon-separated CSV,
 * uploads it and moves it to a send folder. The scheduled entry point reads the filter from a
 * stored JSON configuration and always asks for FTP delivery. GeraRelBiRentabilidade checks the
 * range, loads parameters, stores the rows in the DadosAnexo field and drives the file writers;
 * the CSV writer reads that field, while the spreadsheet builder queries the data again itself.
 * Both outputs share the same 34 columns in one order, and file names carry the current day, so a
 * second run on the same day overwrites the first.
 */
using MelveLin.Fabrica.Ixrano.Modulos;
using MelveLin.ExceptionManager;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Results.Fabrica.Scania;
using MelveLin.DTO.Results.Fabrica.Ixrano;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.Fabrica.Scania.Modulos;
using System.Collections;
using System.Text;
using Newtonsoft.Json;
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Models.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.DTO.Requests.Geral;
using MelveLin.Utils;
using MelveLin.Utils.Excel;
using PlanilhaModel = MelveLin.Utils.Excel.PlanilhaModel;

namespace MelveLin.Application.Fabrica.Scania.Services
{
    /// <summary>
    /// Each instance creates its own parameter, scheduling and file services, so nothing is shared
    /// between instances.
    /// </summary>
    public class ScaRelBiRentabilidadeService : BaseModulo
    {
        private readonly ScaParametroService scaParametroService;

        private readonly GerAgendamentoBaseModulo agendamentoModulo;

        /// <summary>
        /// Rows fetched by GeraRelBiRentabilidade and later read by LinhasCSV. It is null until
        /// that fetch runs, so the CSV writer depends on this order of calls.
        /// </summary>
        private List<ScaRelBiRentabilidadeResult> DadosAnexo;
        private readonly ScaArquivoService arquivoService = new ScaArquivoService();


        public ScaRelBiRentabilidadeService()
        {
            scaParametroService = new ScaParametroService();
            agendamentoModulo = new GerAgendamentoBaseModulo(null);
        }

        /// <summary>
        /// Scheduled entry point. It returns false only when the directory check fails; otherwise
        /// it returns true, including when no rows were found, because the message string from
        /// GeraRelBiRentabilidade is discarded.
        /// </summary>
        public bool ExeGeraRelBiRentabilidade(int menu, int contador)
        {
            // Only the first scheduling entry returned for this menu and counter is used, so the
            // call assumes at least one exists.
            GerAgendamentoModel agendamento = agendamentoModulo.ObterAgendamentos(menu, contador)[0];
            // The directory is checked for the company and branch stored on the scheduling entry,
            // not for the values inside its JSON configuration.
            bool diretorioValido = arquivoService.ValidaDiretorio(agendamento.Empresa, agendamento.Revenda);
            if (!diretorioValido)
            {
                return false;
            }
            // The stored configuration is a UTF-8 JSON object whose keys Empresa, Revenda,
            // DtaInicio and DtaFim feed the filter below.
            IDictionary configuracao = JsonConvert.DeserializeObject<IDictionary>(Encoding.UTF8.GetString(agendamento.Configuracao));
            // This conversion runs outside the try block, so its errors are not wrapped. A missing
            // company or branch key becomes 0 through Convert.ToInt32, and a missing date becomes
            // an empty string that Convert.ToDateTime rejects with a FormatException.
            ScaRelBiRequest filtros = new ScaRelBiRequest { Empresa = Convert.ToInt32(configuracao["Empresa"]), Revenda = Convert.ToInt32(configuracao["Revenda"]), DtaInicio = Convert.ToDateTime(configuracao["DtaInicio"] ?? ""), DtaFim = Convert.ToDateTime(configuracao["DtaFim"] ?? ""), EnviarFtp = true };
            try
            {
                GeraRelBiRentabilidade(filtros);
            }
            catch (Exception ex)
            {
                // Any failure, including the BeltaroException already thrown by
                // GeraRelBiRentabilidade, is rethrown with code 412 and this prefix added to the
                // original message.
                throw new BeltaroException("Ocorreu um erro ao executar a geração do relatório de Rentabilidade: " + ex.Message, httpCode: 412);
            }
            return true;
        }

        /// <summary>
        /// Validates the filter and loads the FTP parameters. It fetches the rows, saves the
        /// spreadsheet and, if EnviarFtp is set, also writes, uploads and moves the CSV. It returns
        /// a user-facing message naming the file and the folder where it ended up.
        /// </summary>
        public string GeraRelBiRentabilidade(ScaRelBiRequest filtro)
        {
            // Only the date parts are compared, so times of day never make a same-day range
            // invalid.
            if (filtro.DtaFim.Date < filtro.DtaInicio.Date)
            {
                throw new BeltaroException("A data final não pode ser menor que a data inicial.", httpCode: 412);
            }
            // The span is counted in whole days. A start and end 365 days apart passes; 366 days
            // apart fails.
            var periodoPesquisado = filtro.DtaFim.Date - filtro.DtaInicio.Date;
            if ((periodoPesquisado).TotalDays > 365)
            {
                throw new BeltaroException("O período pesquisado não pode ultrapassar 365 dias (1 ano).", httpCode: 412);
            }
            string retorno;
            // The parameter lookup and password decryption run before the try block, so failures
            // here reach the caller unwrapped.
            ScaParametroModel parametro = scaParametroService.ObterRegistroScaParametro(new ScaParametroBaseModel { Empresa = filtro.Empresa, Revenda = filtro.Revenda });
            // The decrypted FTP password is placed on the parameter object, which is the object
            // later handed to EnviarArquivoFTP.
            parametro.BiFtpSenha = BeltaroUtilsComponentes.DeCript(scaParametroService.ObterSenhaFtpBi(filtro.Empresa, filtro.Revenda));
            // The name uses the current local date in day_month_year form. Two runs on the same
            // day therefore target the same CSV file.
            string nomeArquivoCSV = "COV_Rentabilidade_" + DateTime.Now.ToString("dd_MM_yyyy") + ".csv";

            string dirAtualArquivo, dirFinalArquivo;
            // Everything inside this block, including the 500 raised for FTP errors, is rethrown
            // below as a new BeltaroException with code 500 and the original message.
            try
            {
                // The result is kept in the field because GeraArquivoCSV reads it from there
                // rather than taking it as a parameter.
                DadosAnexo = new ScaRelBiRentabilidadeModulo().ObterDadosRelBiRentabilidade(filtro);
                // With no rows, no file is written and the method returns a message instead of
                // throwing.
                if (DadosAnexo.Count == 0)
                {
                    retorno = "Nenhum registro encontrado com este Filtro";
                    return retorno;
                }
                // The spreadsheet builder runs its own query with the same filter, so it does not
                // reuse DadosAnexo.
                RetornaPlanilhaExcel planilhaExcel = GeraPlanilhaExcelAsync(filtro);
                // Both paths are joined with a backslash. The spreadsheet is saved in the files
                // folder; the send-folder path computed here for it is replaced in the FTP branch
                // and not used otherwise.
                dirAtualArquivo = parametro.BiFtpDiretorioArquivos + "\\" + planilhaExcel.nomeArquivo;
                dirFinalArquivo = parametro.BiFtpDiretorioEnvio + "\\" + planilhaExcel.nomeArquivo;
                // WriteAllBytes creates the file or overwrites an existing one, so an earlier
                // spreadsheet from the same day is replaced.
                SalvarArquivo(planilhaExcel.arquivoExcel, dirAtualArquivo);

                // In the FTP branch only the CSV is uploaded and moved. The spreadsheet stays in
                // the files folder.
                if (filtro.EnviarFtp)
                {
                    try
                    {
                        // The paths are recomputed for the CSV. From here on the returned message
                        // refers to the CSV, not to the spreadsheet.
                        dirAtualArquivo = parametro.BiFtpDiretorioArquivos + "\\" + nomeArquivoCSV;
                        dirFinalArquivo = parametro.BiFtpDiretorioEnvio + "\\" + nomeArquivoCSV;
                        // The CSV must exist in the files folder before the upload, because the
                        // upload is given only the file name and the parameter object.
                        GeraArquivoCSV(filtro, nomeArquivoCSV);
                        arquivoService.EnviarArquivoFTP(nomeArquivoCSV, parametro);

                        // If the CSV is missing after the upload, the move is skipped and the
                        // success message is still returned.
                        if (File.Exists(dirAtualArquivo))
                        {
                            // An existing file in the send folder is deleted first, because the
                            // two-argument File.Move throws when the destination already exists.
                            if (File.Exists(dirFinalArquivo))
                            {
                                File.Delete(dirFinalArquivo);
                            }
                            File.Move(dirAtualArquivo, dirFinalArquivo);
                        }

                        // The interpolated literal spans a source line, so the message contains a
                        // newline followed by the indentation spaces.
                        retorno = $"Arquivo {nomeArquivoCSV} enviado via FTP com sucesso. \n                                    Disponível em {dirFinalArquivo}";
                        return retorno;
                    }
                    catch (Exception ex)
                    {
                        throw new BeltaroException("Erro ao enviar o arquivo via FTP: " + ex.Message, httpCode: 500);
                    }
                }

                // Reached only when EnviarFtp is false; dirAtualArquivo still holds the
                // spreadsheet path set above.
                retorno = $"Arquivo {planilhaExcel.nomeArquivo} gerado com sucesso. \n                                     Disponível em {dirAtualArquivo}";

                return retorno;
            }
            catch (Exception ex)
            {
                throw new BeltaroException(ex.Message, httpCode: 500);
            }
        }

        /// <summary>
        /// Creates the file or overwrites it at the given full path; the folder must already exist.
        /// </summary>
        public void SalvarArquivo(byte[] arquivoBytes, string caminhoArquivo)
        {
            File.WriteAllBytes(caminhoArquivo, arquivoBytes);
        }

        /// <summary>
        /// Writes the CSV into the BiFtpDiretorioArquivos folder, read again here through a fresh
        /// parameter service. The header is written first and then one line per row from
        /// DadosAnexo, so DadosAnexo must already be filled.
        /// </summary>
        public void GeraArquivoCSV(ScaRelBiRequest filtros, string nomeArquivoCSV)
        {
            string separador = ";";
            // With append set to false, an existing file with this name is overwritten rather than
            // extended.
            StreamWriter criacao = new(new ScaParametroService().ObterRegistroScaParametro(new ScaParametroBaseModel { Empresa = filtros.Empresa, Revenda = filtros.Revenda }).BiFtpDiretorioArquivos + $"\\{nomeArquivoCSV}", false);

            CabecalhoCSV(criacao, separador);
            LinhasCSV(criacao, separador);

            // Flush and Close push the buffered text to disk. Without them, the upload that
            // follows could read an incomplete file.
            criacao.Flush();
            criacao.Close();
        }
        /// <summary>
        /// Packs the generated bytes with an .xlsx name built from the current date, the same base
        /// name as the CSV. It runs synchronously.
        /// </summary>
        public RetornaPlanilhaExcel GeraPlanilhaExcelAsync(ScaRelBiRequest Filtros)
        {
            RetornaPlanilhaExcel retorno = new RetornaPlanilhaExcel();
            CarregaPlanilhaExcel planilha = new CarregaPlanilhaExcel();

            retorno.nomeArquivo = $"COV_Rentabilidade_{DateTime.Now.ToString("dd_MM_yyyy")}.xlsx";
            retorno.arquivoExcel = planilha.GerarArquivo(GerarPlanilhaAsync(Filtros), true);
            return retorno;
        }
        /// <summary>
        /// Fetches the rows again and lays them out as cells. The header goes in row 1 and data
        /// starts in row 2; the sheet name is the file name without its extension.
        /// </summary>
        private PlanilhaExcel GerarPlanilhaAsync(ScaRelBiRequest filtros)
        {
            ScaRelBiRentabilidadeModulo modulo = new ScaRelBiRentabilidadeModulo();
            List<ScaRelBiRentabilidadeResult> itens = modulo.ObterDadosRelBiRentabilidade(filtros);

            List<InformacaoPlanilha> celulas = new List<InformacaoPlanilha>();
            CabecalhoColunas(ref celulas);
            // A null result still yields a sheet with only the header row.
            if (itens != null)
                Linhas(ref celulas, itens);

            return new PlanilhaExcel(ExcelFileExtension.Xlsx, new PlanilhaModel($"COV_Rentabilidade_{DateTime.Now.ToString("dd_MM_yyyy")}", celulas));
        }
        #region Funções para gerar Grid dos Campos

        /// <summary>
        /// Writes the 34 header names separated by the separator, in the same order as LinhasCSV
        /// and CabecalhoColunas. No newline follows the last name; LinhasCSV adds one before each
        /// record.
        /// </summary>
        private void CabecalhoCSV(StreamWriter criacao, string separador)
        {
            criacao.Write("Dealer_ID");//1
            criacao.Write(separador);
            criacao.Write("Matriz");//2
            criacao.Write(separador);
            criacao.Write("Data_Emissao_Fatura");//3
            criacao.Write(separador);
            criacao.Write($"Numero_NF");//4
            criacao.Write(separador);
            criacao.Write("Numero_OS");//5
            criacao.Write(separador);
            criacao.Write($"Tipo_OS");//6
            criacao.Write(separador);
            criacao.Write("Numero_Pedido");//7
            criacao.Write(separador);
            criacao.Write("Codigo_Cliente");//8
            criacao.Write(separador);
            criacao.Write("Cliente_LP");//9
            criacao.Write(separador);
            criacao.Write("Tipo_Fatura");//10
            criacao.Write(separador);
            criacao.Write($"Status_NF");//11
            criacao.Write(separador);
            criacao.Write("ICMS");//12
            criacao.Write(separador);
            criacao.Write("Tipo_Modulo_Venda");//13
            criacao.Write(separador);
            criacao.Write("Vendedor");//14
            criacao.Write(separador);
            criacao.Write("Sigla_Vendedor");//15
            criacao.Write(separador);
            criacao.Write("Codigo_Item");//16
            criacao.Write(separador);
            criacao.Write("Linha");//17
            criacao.Write(separador);
            criacao.Write("Descricao_Item");//18
            criacao.Write(separador);
            criacao.Write("Tipo_Item");//19
            criacao.Write(separador);
            criacao.Write("Chassis");//20
            criacao.Write(separador);
            criacao.Write("Quantidade");//21
            criacao.Write(separador);
            criacao.Write("Valor_Liquido");//22
            criacao.Write(separador);
            criacao.Write("Custo_Liquido");//23
            criacao.Write(separador);
            criacao.Write("Modelo");//24
            criacao.Write(separador);
            criacao.Write("Categoria");//25
            criacao.Write(separador);
            criacao.Write("Motor");//26
            criacao.Write(separador);
            criacao.Write("Ano_Fabricacao");//27
            criacao.Write(separador);
            criacao.Write("Tipo_Veiculo");//28
            criacao.Write(separador);
            criacao.Write("PIS_COFINS");//29
            criacao.Write(separador);
            criacao.Write("ISS");//30
            criacao.Write(separador);
            criacao.Write("IPI");//31
            criacao.Write(separador);
            criacao.Write("IRRF");//32
            criacao.Write(separador);
            criacao.Write("Cortesia");//33
            criacao.Write(separador);
            criacao.Write("Fatura");//34
        }

        /// <summary>
        /// Each record starts with a newline, so the file does not end with one. Each record also
        /// ends with a separator after Fatura, which the header line does not have.
        /// </summary>
        private void LinhasCSV(StreamWriter criacao, string separador)
        {
            foreach (ScaRelBiRentabilidadeResult item in DadosAnexo)
            {
                criacao.Write(criacao.NewLine);
                // Most fields are written through string interpolation with the current culture's
                // default formatting, without quoting. Null values become empty fields.
                criacao.Write($"{item.DealerId}");//1
                criacao.Write(separador);
                criacao.Write($"{item.Matriz}");//2
                criacao.Write(separador);
                criacao.Write($"{item.DataEmissaoFatura}");//3
                criacao.Write(separador);
                criacao.Write($"{item.NumeroNf}");//4
                criacao.Write(separador);
                criacao.Write($"{item.NumeroOs}");//5
                criacao.Write(separador);
                criacao.Write($"{item.TipoOS}");//6
                criacao.Write(separador);
                criacao.Write($"{item.NumeroPedido}");//7
                criacao.Write(separador);
                criacao.Write($"{item.CodigoCliente}");//8
                criacao.Write(separador);
                criacao.Write($"{item.ClienteLp}");//9
                criacao.Write(separador);
                criacao.Write($"{item.TipoFatura}");//10
                criacao.Write(separador);
                criacao.Write($"{item.StatusNf}");//11
                criacao.Write(separador);
                criacao.Write($"{item.Icms}");//12
                criacao.Write(separador);
                criacao.Write($"{item.TipoModuloVenda}");//13
                criacao.Write(separador);
                criacao.Write($"{item.Vendedor}");//14
                criacao.Write(separador);
                criacao.Write($"{item.SiglaVendedor}");//15
                criacao.Write(separador);
                criacao.Write($"{item.CodigoItem}");//16
                criacao.Write(separador);
                criacao.Write($"{item.Linha}");//17
                criacao.Write(separador);
                criacao.Write($"{item.DescricaoItem}");//18
                criacao.Write(separador);
                criacao.Write($"{item.TipoItem}");//19
                criacao.Write(separador);
                criacao.Write($"{item.Chassis}");//20
                criacao.Write(separador);
                criacao.Write($"{item.Quantidade}");//21
                criacao.Write(separador);
                // Null amounts become empty fields. Others use N2 in the current culture; for
                // example, 1234.5 gives 1,234.50 under en-US and 1.234,50 under pt-BR.
                string valorLiquido = item.ValorLiquido != null ? item.ValorLiquido.Value.ToString("N2") : string.Empty;
                criacao.Write(valorLiquido);
                criacao.Write(separador);
                string custoLiquido = item.CustoLiquido != null ? item.CustoLiquido.Value.ToString("N2") : string.Empty;
                criacao.Write(custoLiquido);
                criacao.Write(separador);
                criacao.Write($"{item.Modelo}");//24
                criacao.Write(separador);
                criacao.Write($"{item.Categoria}");//25
                criacao.Write(separador);
                criacao.Write($"{item.Motor}");//26
                criacao.Write(separador);
                criacao.Write($"{item.AnoFabricacao}");//27
                criacao.Write(separador);
                criacao.Write($"{item.TipoVeiculo}");//28
                criacao.Write(separador);
                // One column holds the sum of the two taxes; for example, Pis 10.5 and Cofins 48.3
                // give 58.8.
                criacao.Write($"{item.Pis + item.Cofins}");//29
                criacao.Write(separador);
                criacao.Write($"{item.Iss}");//30
                criacao.Write(separador);
                criacao.Write($"{item.Ipi}");//31
                criacao.Write(separador);
                criacao.Write($"{item.Irrf}");//32
                criacao.Write(separador);
                criacao.Write($"{item.Cortesia}");//33
                criacao.Write(separador);
                criacao.Write($"{item.Fatura}");//34
                criacao.Write(separador);
            }
        }

        /// <summary>
        /// Fills row 1, columns 1 to 34, with centered header cells whose names and order match the
        /// CSV header, so both files share one layout.
        /// </summary>
        private void CabecalhoColunas(ref List<InformacaoPlanilha> Celulas)
        {
            int linha = 1;
            Celulas.Add(new InformacaoPlanilha(linha, 1, ExcelStyle.CabecalhoCentralizado, "Dealer_ID"));//1
            Celulas.Add(new InformacaoPlanilha(linha, 2, ExcelStyle.CabecalhoCentralizado, "Matriz"));//2
            Celulas.Add(new InformacaoPlanilha(linha, 3, ExcelStyle.CabecalhoCentralizado, "Data_Emissao_Fatura"));//3
            Celulas.Add(new InformacaoPlanilha(linha, 4, ExcelStyle.CabecalhoCentralizado, $"Numero_NF"));//4
            Celulas.Add(new InformacaoPlanilha(linha, 5, ExcelStyle.CabecalhoCentralizado, "Numero_OS"));//5
            Celulas.Add(new InformacaoPlanilha(linha, 6, ExcelStyle.CabecalhoCentralizado, $"Tipo_OS"));//6
            Celulas.Add(new InformacaoPlanilha(linha, 7, ExcelStyle.CabecalhoCentralizado, "Numero_Pedido"));//7
            Celulas.Add(new InformacaoPlanilha(linha, 8, ExcelStyle.CabecalhoCentralizado, "Codigo_Cliente"));//8
            Celulas.Add(new InformacaoPlanilha(linha, 9, ExcelStyle.CabecalhoCentralizado, "Cliente_LP"));//9
            Celulas.Add(new InformacaoPlanilha(linha, 10, ExcelStyle.CabecalhoCentralizado, "Tipo_Fatura"));//10
            Celulas.Add(new InformacaoPlanilha(linha, 11, ExcelStyle.CabecalhoCentralizado, $"Status_NF"));//11
            Celulas.Add(new InformacaoPlanilha(linha, 12, ExcelStyle.CabecalhoCentralizado, "ICMS"));//12
            Celulas.Add(new InformacaoPlanilha(linha, 13, ExcelStyle.CabecalhoCentralizado, "Tipo_Modulo_Venda"));//13
            Celulas.Add(new InformacaoPlanilha(linha, 14, ExcelStyle.CabecalhoCentralizado, "Vendedor"));//14
            Celulas.Add(new InformacaoPlanilha(linha, 15, ExcelStyle.CabecalhoCentralizado, "Sigla_Vendedor"));//15
            Celulas.Add(new InformacaoPlanilha(linha, 16, ExcelStyle.CabecalhoCentralizado, "Codigo_Item"));//16
            Celulas.Add(new InformacaoPlanilha(linha, 17, ExcelStyle.CabecalhoCentralizado, "Linha"));//17
            Celulas.Add(new InformacaoPlanilha(linha, 18, ExcelStyle.CabecalhoCentralizado, "Descricao_Item"));//18
            Celulas.Add(new InformacaoPlanilha(linha, 19, ExcelStyle.CabecalhoCentralizado, "Tipo_Item"));//19
            Celulas.Add(new InformacaoPlanilha(linha, 20, ExcelStyle.CabecalhoCentralizado, "Chassis"));//20
            Celulas.Add(new InformacaoPlanilha(linha, 21, ExcelStyle.CabecalhoCentralizado, "Quantidade"));//21
            Celulas.Add(new InformacaoPlanilha(linha, 22, ExcelStyle.CabecalhoCentralizado, "Valor_Liquido"));//22
            Celulas.Add(new InformacaoPlanilha(linha, 23, ExcelStyle.CabecalhoCentralizado, "Custo_Liquido"));//23
            Celulas.Add(new InformacaoPlanilha(linha, 24, ExcelStyle.CabecalhoCentralizado, "Modelo"));//24
            Celulas.Add(new InformacaoPlanilha(linha, 25, ExcelStyle.CabecalhoCentralizado, "Categoria"));//25
            Celulas.Add(new InformacaoPlanilha(linha, 26, ExcelStyle.CabecalhoCentralizado, "Motor"));//26
            Celulas.Add(new InformacaoPlanilha(linha, 27, ExcelStyle.CabecalhoCentralizado, "Ano_Fabricacao"));//27
            Celulas.Add(new InformacaoPlanilha(linha, 28, ExcelStyle.CabecalhoCentralizado, "Tipo_Veiculo"));//28
            Celulas.Add(new InformacaoPlanilha(linha, 29, ExcelStyle.CabecalhoCentralizado, "PIS_COFINS"));//29
            Celulas.Add(new InformacaoPlanilha(linha, 30, ExcelStyle.CabecalhoCentralizado, "ISS"));//30
            Celulas.Add(new InformacaoPlanilha(linha, 31, ExcelStyle.CabecalhoCentralizado, "IPI"));//31
            Celulas.Add(new InformacaoPlanilha(linha, 32, ExcelStyle.CabecalhoCentralizado, "IRRF"));//32
            Celulas.Add(new InformacaoPlanilha(linha, 33, ExcelStyle.CabecalhoCentralizado, "Cortesia"));//33
            Celulas.Add(new InformacaoPlanilha(linha, 34, ExcelStyle.CabecalhoCentralizado, "Fatura"));//34
        }

        /// <summary>
        /// Adds one row of 34 cells per item, starting right under the header and moving down one
        /// row each time.
        /// </summary>
        private void Linhas(ref List<InformacaoPlanilha> celulas, List<ScaRelBiRentabilidadeResult> linhas)
        {
            // Row 1 holds the header, so the first item goes in row 2, then 3, and so on.
            int linha = 1 + 1;
            foreach (ScaRelBiRentabilidadeResult item in linhas)
            {
                celulas.Add(new InformacaoPlanilha(linha, 1, ExcelStyle.CelulaCentralizada, item.DealerId));//1
                celulas.Add(new InformacaoPlanilha(linha, 2, ExcelStyle.CelulaCentralizada, item.Matriz));//2
                celulas.Add(new InformacaoPlanilha(linha, 3, ExcelStyle.CelulaCentralizada, item.DataEmissaoFatura));//3
                celulas.Add(new InformacaoPlanilha(linha, 4, ExcelStyle.CelulaCentralizada, item.NumeroNf));//4
                celulas.Add(new InformacaoPlanilha(linha, 5, ExcelStyle.CelulaCentralizada, item.NumeroOs));//5
                // TipoOS and TipoFatura are cast to int here and written as empty when they have
                // no value, whereas the CSV interpolates them directly. If they are enums, the
                // spreadsheet shows the number and the CSV shows the member name.
                celulas.Add(new InformacaoPlanilha(linha, 6, ExcelStyle.CelulaCentralizada, item.TipoOS.HasValue ? (int)item.TipoOS.Value : null));//6
                celulas.Add(new InformacaoPlanilha(linha, 7, ExcelStyle.CelulaCentralizada, item.NumeroPedido));//7
                celulas.Add(new InformacaoPlanilha(linha, 8, ExcelStyle.CelulaCentralizada, item.CodigoCliente));//8
                celulas.Add(new InformacaoPlanilha(linha, 9, ExcelStyle.CelulaCentralizada, item.ClienteLp)); //9
                celulas.Add(new InformacaoPlanilha(linha, 10, ExcelStyle.CelulaCentralizada, item.TipoFatura.HasValue ? (int)item.TipoFatura.Value : null));//10
                celulas.Add(new InformacaoPlanilha(linha, 11, ExcelStyle.CelulaCentralizada, item.StatusNf));//11
                celulas.Add(new InformacaoPlanilha(linha, 12, ExcelStyle.CelulaCentralizada, item.Icms));//12
                celulas.Add(new InformacaoPlanilha(linha, 13, ExcelStyle.CelulaCentralizada, item.TipoModuloVenda));//13
                celulas.Add(new InformacaoPlanilha(linha, 14, ExcelStyle.CelulaCentralizada, item.Vendedor));//14
                celulas.Add(new InformacaoPlanilha(linha, 15, ExcelStyle.CelulaCentralizada, item.SiglaVendedor));//15
                celulas.Add(new InformacaoPlanilha(linha, 16, ExcelStyle.CelulaCentralizada, item.CodigoItem));//16
                celulas.Add(new InformacaoPlanilha(linha, 17, ExcelStyle.CelulaCentralizada, item.Linha));//17
                celulas.Add(new InformacaoPlanilha(linha, 18, ExcelStyle.CelulaCentralizada, item.DescricaoItem));//18
                celulas.Add(new InformacaoPlanilha(linha, 19, ExcelStyle.CelulaCentralizada, item.TipoItem));//19
                celulas.Add(new InformacaoPlanilha(linha, 20, ExcelStyle.CelulaCentralizada, item.Chassis));//20
                celulas.Add(new InformacaoPlanilha(linha, 21, ExcelStyle.CelulaCentralizada, item.Quantidade));//21
                // Amounts go into the sheet as N2-formatted text, not as numbers, matching the CSV
                // text. A missing value becomes an empty string.
                string valorLiquido = item.ValorLiquido != null ? item.ValorLiquido.Value.ToString("N2") : string.Empty;
                celulas.Add(new InformacaoPlanilha(linha, 22, ExcelStyle.CelulaCentralizada, valorLiquido));//22
                string custoLiquido = item.CustoLiquido != null ? item.CustoLiquido.Value.ToString("N2") : string.Empty;
                celulas.Add(new InformacaoPlanilha(linha, 23, ExcelStyle.CelulaCentralizada, custoLiquido));//23
                celulas.Add(new InformacaoPlanilha(linha, 24, ExcelStyle.CelulaCentralizada, item.Modelo));//24
                celulas.Add(new InformacaoPlanilha(linha, 25, ExcelStyle.CelulaCentralizada, item.Categoria));//25
                celulas.Add(new InformacaoPlanilha(linha, 26, ExcelStyle.CelulaCentralizada, item.Motor));//26
                celulas.Add(new InformacaoPlanilha(linha, 27, ExcelStyle.CelulaCentralizada, item.AnoFabricacao));//27
                celulas.Add(new InformacaoPlanilha(linha, 28, ExcelStyle.CelulaCentralizada, item.TipoVeiculo));//28
                // Column 29 stores the same Pis plus Cofins sum as the CSV.
                celulas.Add(new InformacaoPlanilha(linha, 29, ExcelStyle.CelulaCentralizada, item.Pis + item.Cofins));//29
                celulas.Add(new InformacaoPlanilha(linha, 30, ExcelStyle.CelulaCentralizada, item.Iss));//30
                celulas.Add(new InformacaoPlanilha(linha, 31, ExcelStyle.CelulaCentralizada, item.Ipi));//31
                celulas.Add(new InformacaoPlanilha(linha, 32, ExcelStyle.CelulaCentralizada, item.Irrf));//32
                celulas.Add(new InformacaoPlanilha(linha, 33, ExcelStyle.CelulaCentralizada, item.Cortesia));//33
                celulas.Add(new InformacaoPlanilha(linha, 34, ExcelStyle.CelulaCentralizada, item.Fatura));//34
                // Moving to the next row after all 34 cells keeps each item on its own sheet row.
                linha++;
            }
        }
        #endregion
    }
}
