/*
 * Builds a product-line report for one company and reseller pair. It writes the report as an .xlsx
 * spreadsheet and, when requested, as a semicolon-separated CSV that is sent by FTP and then moved
 * from the BI files directory to the send directory. A scheduled entry point turns the schedule's
 * JSON configuration into a request and passes it to the main generator. The generator loads
 * parameters, fills the DadosAnexo field with report rows, saves the spreadsheet and, when asked,
 * writes and sends the CSV. The CSV writer reads DadosAnexo, so it depends on the generator having
 * filled that field first, while the spreadsheet builder queries the rows again on its own. Both
 * outputs share the same twelve-column layout, and errors are rethrown as BeltaroException with a
 * status code.
 */
namespace MelveLin.Application.Fabrica.Scania.Services
{
    using MelveLin.Geral.Modulos;
    using MelveLin.Fabrica.Scania.Modulos;
    using DTO.Models.Geral;
    using DTO.Requests.Fabrica.Scania;
    using System.IO;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using DTO.Results.Fabrica.Scania;
    using MelveLin.Utils.Excel;
    using System.Text;
    using MelveLin.Infra.Interfaces;
    using MelveLin.Infra.Modulos;
    using MelveLin.Utils;
    using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.Fabrica.Ixrano.Modulos;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using PlanilhaModel = MelveLin.Utils.Excel.PlanilhaModel;
    using Newtonsoft.Json;
    using ExceptionManager;

    public class ScaRelBiLinhaProdutoService : BaseModulo
    {
        private readonly ScaParametroService scaParametroService;
        private readonly GerAgendamentoBaseModulo agendamentoModulo;
        private readonly ScaArquivoService arquivoService;
        /// <summary>
        /// Rows from the latest report query. GeraRelBiLinhaProduto sets this field and LinhasCSV
        /// reads it, so the CSV can only be written after a generation call on the same instance.
        /// </summary>
        private List<ScaRelBiLinhaProdutoResult> DadosAnexo;

        public ScaRelBiLinhaProdutoService()
        {
            scaParametroService = new ScaParametroService();
            // The cast gives the null argument a type, so the compiler picks the constructor
            // overload that takes IMelveLinDbContext.
            agendamentoModulo = new GerAgendamentoBaseModulo((IMelveLinDbContext)null);
            arquivoService = new ScaArquivoService();
        }

        /// <summary>
        /// Runs the report for one scheduled job. It returns false without generating anything when
        /// the directory check for the schedule's company and reseller fails, and true after a
        /// generation that throws nothing.
        /// </summary>
        public bool ExeGeraRelBiLinhaProduto(int menu, int contador)
        {
            // Only the first schedule returned is used. An empty list makes this index throw
            // before the directory check runs.
            GerAgendamentoModel model = agendamentoModulo.ObterAgendamentos(menu, contador)[0];

            if (arquivoService.ValidaDiretorio(model.Empresa, model.Revenda))
            {
                // Configuracao holds UTF-8 bytes of a JSON object, which is read into a loose
                // dictionary so its keys can be looked up by name.
                System.Collections.IDictionary config = JsonConvert.DeserializeObject<IDictionary>(Encoding.UTF8.GetString(model.Configuracao));

                // RevendaFiltro must be a JSON array. Each element is turned into its string form
                // before going into the request.
                string[] RevendaFiltro = ((IEnumerable)config["RevendaFiltro"]).Cast<object>().Select(x => x.ToString()).ToArray();

                var request = new ScaRelBiLinhaProdutoRequest
                {
                    Empresa = Int32.Parse(Convert.ToString(config["Empresa"] ?? "")),
                    Revenda = Int32.Parse(Convert.ToString(config["Revenda"] ?? "")),
                    RevendaFiltro = RevendaFiltro,
                    EnviarFtp = true
                };

                // Any failure here, including the status-500 exceptions thrown inside the
                // generator, is wrapped again with status 412 and a message prefix.
                try
                {
                    GeraRelBiLinhaProduto(request);
                }
                catch (Exception ex)
                {
                    throw new BeltaroException($"Ocorreu um erro ao executar a geração do relatório Linha de Produto: {ex.Message}", null, 412);
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns a message for the user: a no-data notice, the saved spreadsheet's path, or the
        /// sent CSV's final path. Every failure after the parameter load leaves as a status-500
        /// BeltaroException.
        /// </summary>
        public string GeraRelBiLinhaProduto(ScaRelBiLinhaProdutoRequest filtro, System.Data.IDbTransaction transaction = null)
        {
            ScaParametroModel parametros = scaParametroService.ObterRegistroScaParametro(new ScaParametroBaseModel { Empresa = filtro.Empresa, Revenda = filtro.Revenda });
            // The stored FTP password is decrypted into the parameter model so the upload below
            // can use it.
            parametros.BiFtpSenha = BeltaroUtilsComponentes.DeCript(scaParametroService.ObterSenhaFtpBi(filtro.Empresa, filtro.Revenda, null));

            // The ddMMyyyy format puts eight digits in the name, day first, so files made on the
            // same day share one name.
            string nomeArquivoCSV = $"COV_Linhas_de_Produtos_Agrupamento_{DateTime.Now.ToString("ddMMyyyy")}.csv";

            try
            {
                DadosAnexo = new ScaRelBiLinhaProdutoModulo().ObterDadosRelBiLinhaProduto(filtro);

                // An empty result ends the run here with a message and writes no file.
                if (DadosAnexo.Count == 0)
                {
                    return $"Nenhum registro encontrado com este Filtro";
                }

                // The spreadsheet is filled by a second query inside GerarPlanilhaAsync, not from
                // DadosAnexo.
                RetornaPlanilhaExcel retorno = GeraPlanilhaExcelAsync(filtro);

                // Directories from the parameters are joined to the file name with a backslash
                // separator.
                var pathOrigem = parametros.BiFtpDiretorioArquivos + "\\" + retorno.nomeArquivo;
                var pathDestino = parametros.BiFtpDiretorioEnvio + "\\" + retorno.nomeArquivo;

                // The spreadsheet is saved to the files directory whether or not FTP sending is
                // requested.
                SalvarArquivo(retorno.arquivoExcel, pathOrigem);

                if (filtro.EnviarFtp)
                {
                    try
                    {
                        // When sending, both paths are reassigned to the CSV, so the move and the
                        // returned message below refer to the CSV and not to the spreadsheet.
                        pathOrigem = parametros.BiFtpDiretorioArquivos + "\\" + nomeArquivoCSV;
                        pathDestino = parametros.BiFtpDiretorioEnvio + "\\" + nomeArquivoCSV;


                        // The CSV must be written to the files directory before the upload,
                        // because EnviarArquivoFTP receives only the file name and the parameters.
                        GeraArquivoCSV(filtro, nomeArquivoCSV);
                        arquivoService.EnviarArquivoFTP(nomeArquivoCSV, parametros);

                        // After the upload, the CSV is moved to the send directory. Any file
                        // already there with the same name is deleted first, because File.Move
                        // throws when the destination exists.
                        if (File.Exists(pathOrigem))
                        {
                            if (File.Exists(pathDestino))
                            {
                                File.Delete(pathDestino);
                            }

                            File.Move(pathOrigem, pathDestino);
                        }

                        return $"Arquivo {nomeArquivoCSV} enviado via FTP com sucesso. \n" +
                                $"                                    Disponível em {pathDestino}";
                    }

                    catch (Exception ex)
                    {
                        // This exception is raised inside the outer try, so the outer catch wraps
                        // it again, and the final message carries both prefixes.
                        throw new BeltaroException("Erro ao enviar o arquivo via FTP: " + ex.Message, null, 500);
                    }
                }
                // Without FTP, only the spreadsheet exists and the message points to its path in
                // the files directory.
                return $"Arquivo {retorno.nomeArquivo} gerado com sucesso. \n" +
                                    $"                                     Disponível em {pathOrigem}";
            }
            catch (Exception ex)
            {
                throw new BeltaroException("Erro ao gerar o arquivo: " + ex.Message, null, 500);
            }
        }

        public void SalvarArquivo(byte[] arquivoBytes, string caminhoArquivo)
        {
            // WriteAllBytes creates the file or replaces an existing one completely.
            System.IO.File.WriteAllBytes(caminhoArquivo, arquivoBytes);
        }

        /// <summary>
        /// Writes the header and then one line per row of DadosAnexo into the BI files directory,
        /// which is read again from the parameters for this company and reseller.
        /// </summary>
        public void GeraArquivoCSV(ScaRelBiLinhaProdutoRequest filtros, string nomeArquivoCSV)
        {
            string Separador = ";";

            var caminhoPasta = new ScaParametroService().ObterRegistroScaParametro(new ScaParametroBaseModel { Empresa = filtros.Empresa, Revenda = filtros.Revenda }).BiFtpDiretorioArquivos;
            // Passing false for append makes the writer replace any existing file with the same
            // name instead of adding to it.
            StreamWriter PathCriaTXTCSV = new StreamWriter($"{caminhoPasta}\\{nomeArquivoCSV}", false);

            CabecalhoCSV(PathCriaTXTCSV, Separador);
            LinhasCSV(PathCriaTXTCSV, Separador);

            PathCriaTXTCSV.Flush();
            PathCriaTXTCSV.Close();
        }

        /// <summary>
        /// Runs synchronously and returns the .xlsx file name together with the generated bytes.
        /// </summary>
        public RetornaPlanilhaExcel GeraPlanilhaExcelAsync(ScaRelBiLinhaProdutoRequest Filtros)
        {
            var ArquivoExcel = new RetornaPlanilhaExcel() { nomeArquivo = $"COV_Linhas_de_Produtos_Agrupamento_{DateTime.Now.ToString("ddMMyyyy")}.xlsx", arquivoExcel = new CarregaPlanilhaExcel().GerarArquivo(GerarPlanilhaAsync(Filtros), true) };

            return ArquivoExcel;
        }

        /// <summary>
        /// Queries the rows again and builds the cell list. The header goes in row 1, and data
        /// starts at row 2.
        /// </summary>
        private PlanilhaExcel GerarPlanilhaAsync(ScaRelBiLinhaProdutoRequest filtros)
        {
            List<ScaRelBiLinhaProdutoResult> Linhaproduto = new ScaRelBiLinhaProdutoModulo().ObterDadosRelBiLinhaProduto(filtros);

            var Celulas = new List<InformacaoPlanilha>();

            CabecalhoColunas(ref Celulas);
            // A null result leaves a sheet that holds only the header row.
            if (Linhaproduto != null)
            {
                Linhas(ref Celulas, Linhaproduto);
            }

            // The sheet name is the file name without its extension.
            return new PlanilhaExcel(ExcelFileExtension.Xlsx, new PlanilhaModel($"COV_Linhas_de_Produtos_Agrupamento_{DateTime.Now.ToString("ddMMyyyy")}", Celulas));

        }

        /// <summary>
        /// Writes twelve column names separated by semicolons, with no trailing separator and no
        /// line break. Each data row in LinhasCSV starts with its own newline, so the file does not
        /// end with one.
        /// </summary>
        private void CabecalhoCSV(StreamWriter criacao, string separador)
        {
            criacao.Write("Dealer_Id"); criacao.Write(separador);
            criacao.Write("Linha_Nº"); criacao.Write(separador);
            criacao.Write("Descrição_Linha"); criacao.Write(separador);
            criacao.Write("Alteração_Descrição_Linha"); criacao.Write(separador);
            criacao.Write("Linha_Cod. Dimensão Produto(Product) CFM"); criacao.Write(separador);
            criacao.Write("Alteração_Linha_Cod. Dimensão_Produto_CFM"); criacao.Write(separador);
            criacao.Write("Sigla_Agrupamento_OS"); criacao.Write(separador);
            criacao.Write("Descrição_Sigla_Agrupamento_OS"); criacao.Write(separador);
            criacao.Write("Alteração_Descrição_Sigla_Agrupamento_OS"); criacao.Write(separador);
            criacao.Write("Sigla_Tipo_OS"); criacao.Write(separador);
            criacao.Write("Descrição_Sigla_Tipo_OS"); criacao.Write(separador);
            criacao.Write("Alteração_Descrição_Sigla_Tipo_OS");
        }

        /// <summary>
        /// Values go out as they are, in the same column order as the header. An empty DadosAnexo
        /// leaves a file that holds only the header.
        /// </summary>
        private void LinhasCSV(StreamWriter criacao, string separador)
        {
            foreach (ScaRelBiLinhaProdutoResult item in DadosAnexo)
            {
                criacao.Write(criacao.NewLine);
                criacao.Write(item.DealerId); criacao.Write(separador);
                criacao.Write(item.Linha); criacao.Write(separador);
                criacao.Write(item.DescricaoLinha); criacao.Write(separador);
                criacao.Write(item.AlteracaoLinha); criacao.Write(separador);
                criacao.Write(item.LinhaCodProduto); criacao.Write(separador);
                criacao.Write(item.AlteracaoLinhaCodProduto); criacao.Write(separador);
                criacao.Write(item.AgrupamentoOs); criacao.Write(separador);
                criacao.Write(item.DescricaoAgrupamentoOs); criacao.Write(separador);
                criacao.Write(item.AlteracaoAgrupamentoOs); criacao.Write(separador);
                criacao.Write(item.TipoOs); criacao.Write(separador);
                criacao.Write(item.DescricaoTipoOs); criacao.Write(separador);
                criacao.Write(item.AlteracaoTipoOs);
            }
        }
        /// <summary>
        /// Fills row 1, columns 1 to 12, in the same order as the CSV header, with the Details
        /// style.
        /// </summary>
        private void CabecalhoColunas(ref List<InformacaoPlanilha> Celulas)
        {
            var linha = 1;
            Celulas.Add(new InformacaoPlanilha(linha, 1, ExcelStyle.Details, "Dealer_ID", true));
            Celulas.Add(new InformacaoPlanilha(linha, 2, ExcelStyle.Details, "Linha_Nº", true));
            Celulas.Add(new InformacaoPlanilha(linha, 3, ExcelStyle.Details, "Descrição_Linha", true));
            Celulas.Add(new InformacaoPlanilha(linha, 4, ExcelStyle.Details, "Alteração_Descrição_Linha", true));
            Celulas.Add(new InformacaoPlanilha(linha, 5, ExcelStyle.Details, "Linha_Cod. Dimensão Produto(Product) CFM", true));
            Celulas.Add(new InformacaoPlanilha(linha, 6, ExcelStyle.Details, "Alteração_Linha_Cod. Dimensão_Produto_CFM", true));
            Celulas.Add(new InformacaoPlanilha(linha, 7, ExcelStyle.Details, "Sigla_Agrupamento_OS", true));
            Celulas.Add(new InformacaoPlanilha(linha, 8, ExcelStyle.Details, "Descrição_Sigla_Agrupamento_OS", true));
            Celulas.Add(new InformacaoPlanilha(linha, 9, ExcelStyle.Details, "Alteração_Descrição_Sigla_Agrupamento_OS", true));
            Celulas.Add(new InformacaoPlanilha(linha, 10, ExcelStyle.Details, "Sigla_Tipo_OS", true));
            Celulas.Add(new InformacaoPlanilha(linha, 11, ExcelStyle.Details, "Descrição_Sigla_Tipo_OS", true));
            Celulas.Add(new InformacaoPlanilha(linha, 12, ExcelStyle.Details, "Alteração_Descrição_Sigla_Tipo_OS", true));

        }

        /// <summary>
        /// Data rows start at 2, just below the header, and each item moves one row down. For
        /// example, the third item goes to row 4, with its fields in columns 1 to 12 matching the
        /// header.
        /// </summary>
        private void Linhas(ref List<InformacaoPlanilha> Celulas, List<ScaRelBiLinhaProdutoResult> linhas)
        {
            var linha = 2;


            foreach (var dados in linhas)
            {
                Celulas.Add(new InformacaoPlanilha(linha, 1, ExcelStyle.Text, dados.DealerId, true));
                Celulas.Add(new InformacaoPlanilha(linha, 2, ExcelStyle.Text, dados.Linha, true));
                Celulas.Add(new InformacaoPlanilha(linha, 3, ExcelStyle.Text, dados.DescricaoLinha, true));
                Celulas.Add(new InformacaoPlanilha(linha, 4, ExcelStyle.Text, dados.AlteracaoLinha, true));
                Celulas.Add(new InformacaoPlanilha(linha, 5, ExcelStyle.Text, dados.LinhaCodProduto, true));
                Celulas.Add(new InformacaoPlanilha(linha, 6, ExcelStyle.Text, dados.AlteracaoLinhaCodProduto, true));
                Celulas.Add(new InformacaoPlanilha(linha, 7, ExcelStyle.Text, dados.AgrupamentoOs, true));
                Celulas.Add(new InformacaoPlanilha(linha, 8, ExcelStyle.Text, dados.DescricaoAgrupamentoOs, true));
                Celulas.Add(new InformacaoPlanilha(linha, 9, ExcelStyle.Text, dados.AlteracaoAgrupamentoOs, true));
                Celulas.Add(new InformacaoPlanilha(linha, 10, ExcelStyle.Text, dados.TipoOs, true));
                Celulas.Add(new InformacaoPlanilha(linha, 11, ExcelStyle.Text, dados.DescricaoTipoOs, true));
                Celulas.Add(new InformacaoPlanilha(linha, 12, ExcelStyle.Text, dados.AlteracaoTipoOs, true));
                linha++;
            }
        }
    }
}
