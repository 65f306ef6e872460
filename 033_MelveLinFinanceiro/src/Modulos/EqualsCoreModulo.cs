/*
 * Builds a semicolon-delimited CSV of receivable titles from FIN_TITULO, sends it to an SFTP
 * server, and fetches return CSVs from that server into local folders. RequisicaoFTPUpload gets
 * the company and dealership lists and, in service mode, checks the history folder for a file made
 * today. It then calls Requisicao, which creates the local folders, writes the CSV through
 * GerarCsvEquals and returns an SFTP client that is not yet connected. After the upload, the file
 * moves to the history folder and AtualizaTitulos marks the sent titles. RequisicaoFTPDownload
 * lists the remote return folder and downloads each CSV not already held locally. Both methods put
 * any exception message into erroServico, which VerificaErro turns into a BeltaroException.
 */
using CsvHelper;
using CsvHelper.Configuration;
using MelveLin.DTO.Models.Financeiro;
using MelveLin.Financeiro.Compartilhado.Modulos;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using Renci.SshNet;
using Renci.SshNet.Sftp;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using MelveLin.DTO.Models.Geral;
using System.Net.Http;
using System.Web;
using Newtonsoft.Json;
using System.Text.Json;
using System.IO;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace MelveLin.Financeiro.Modulos
{
    /// <summary>
    /// Keeps the state of a run in fields: GerarCsvEquals fills titulos and nomeDoArquivoCSV, and
    /// later steps of the same upload read them back. Calls that overlap on one instance would
    /// overwrite each other's file name and title list.
    /// </summary>
    public class EqualsCoreModulo : BaseModulo
    {
        public EqualsCoreModulo() : base()
        {
        }

        #region Variaveis
        /// <summary>
        /// Product code used both in the remote upload folder name and in the generated CSV file
        /// name.
        /// </summary>
        private readonly string produto = "231";
        /// <summary>
        /// Product code used only in the remote download folder path read by RequisicaoFTPDownload.
        /// </summary>
        private readonly string produtoRetorno = "234";
        /// <summary>
        /// Set by MontaNomeArquivoCSV during an upload and by each listed entry in the download
        /// loop, so it holds whichever name was written last on this instance.
        /// </summary>
        private string nomeDoArquivoCSV;
        /// <summary>
        /// Written only in the two catch blocks; VerificaErro reads it so a caller that got a plain
        /// message string can still raise an error afterwards.
        /// </summary>
        private string erroServico;
        /// <summary>
        /// Null until GerarCsvEquals runs; AtualizaTitulos walks this same list after a successful
        /// upload, so the rows marked are the rows written.
        /// </summary>
        private List<ConsultaEqualsCoreModel> titulos;
        #endregion


        #region Métodos Públicos

        /// <summary>
        /// Lets callers of the string-returning upload and download methods check afterwards for a
        /// caught failure; an empty or null message passes without throwing, and otherwise status
        /// 412 is attached.
        /// </summary>
        public void VerificaErro()
        {
            if(erroServico != null && erroServico != "")
            {
                throw new BeltaroException(erroServico, "", null, 412);
            }                
        }

        #endregion

        #region Métodos Privados

        /// <summary>
        /// Joins the dealership codes with commas in the list's order, e.g. pairs (1,2) and (1,5)
        /// give "2,5". FiltroEmpresaRevenda pairs this string with the one from ObterGrupoEmpresa
        /// by position, so both must come from the same list in the same order.
        /// </summary>
        private string ObterGrupoRevenda()
        {
            List<CodEmpresaRevendaModel> lstEmpresaRevenda = new GerRevendaModulo().ObterListaEmpresaComIntegracaoEquals();
            List<string> revendasGrupo = new List<string>();
           

            foreach (var item in lstEmpresaRevenda)
            {
                revendasGrupo.Add(item.Revenda.ToString());

            }
            return String.Join(',', revendasGrupo);
        }

        /// <summary>
        /// Same list as ObterGrupoRevenda, taking the company codes instead: pairs (1,2) and (1,5)
        /// give "1,1". An empty list gives an empty string.
        /// </summary>
        private string ObterGrupoEmpresa()
        {
            List<CodEmpresaRevendaModel> lstEmpresaRevenda = new GerRevendaModulo().ObterListaEmpresaComIntegracaoEquals();
            List<string> empresasGrupo = new List<string>();


            foreach (var item in lstEmpresaRevenda)
            {
                empresasGrupo.Add(item.Empresa.ToString());
            }
            return String.Join(',', empresasGrupo);
        }

        /// <summary>
        /// Pairs the i-th company with the i-th dealership so only exact pairs match. For "1,1" and
        /// "2,5" the result is ((ft.EMPRESA = 1 AND ft.REVENDA = 2) OR (ft.EMPRESA = 1 AND
        /// ft.REVENDA = 5)). Zip stops at the shorter list, so any extra entries are dropped.
        /// </summary>
        private string FiltroEmpresaRevenda(string empresaGrupo, string revendaGrupo)
        {
            var empresas = empresaGrupo.Split(',');
            var revendas = revendaGrupo.Split(',');
            return "(" + String.Join(" OR ", empresas.Zip(revendas, (e, r) => $"(ft.EMPRESA = {e} AND ft.REVENDA = {r})")) + ")";
        }

        /// <summary>
        /// Marks each sent title by rebuilding its keys from the strings made in ObterTitulos. For
        /// IdEstabelecimentoErp "1.2" and NumeroUnicoERP "1-2-345-678", it sets ENVIADO_EQUALSCORE
        /// = 'S' where EMPRESA=1, REVENDA=2, TITULO=345 and CLIENTE=678. Every duplicata with those
        /// keys is updated, and ObterTitulos then skips them through its ENVIADO_EQUALSCORE
        /// &lt;&gt; 'S' filter.
        /// </summary>
        private void AtualizaTitulos()
        {
            foreach(var item in titulos)
            {

                // Positions 0 and 1 are company and dealership; positions 2 and 3 of the dash
                // split are title and client. Convert throws FormatException if a part is not
                // numeric.
                var idEstabelecimentoErp = item.IdEstabelecimentoErp.Split(".");
                var numeroUnicoERP = item.NumeroUnicoERP.Split("-");

                string query = $"UPDATE \n" +
                                    $"FIN_TITULO\n" +
                                $"SET\n" +
                                    $"ENVIADO_EQUALSCORE = 'S'\n" +
                                $"WHERE\n" +
                                    $"EMPRESA = {Convert.ToInt32(idEstabelecimentoErp[0])}\n" +
                                $"AND\n" +
                                    $"REVENDA = {Convert.ToInt32(idEstabelecimentoErp[1])}\n" +
                                $"AND\n" +
                                    $"TITULO = {Convert.ToInt64(numeroUnicoERP[2])}\n" +
                                $" AND\n" + 
                                    $"CLIENTE = {Convert.ToInt32(numeroUnicoERP[3])}";

                base.DbContext.Execute(query);
            }
        }

        /// <summary>
        /// Ensures the Download, Upload and Historico-Envio-CSV subfolders exist under the
        /// configured directory before any file is written or moved there.
        /// Directory.CreateDirectory also creates missing parent folders.
        /// </summary>
        private void CriarPastas(int empresa, int revenda)
        {
            string diretorioEquals = new GerRevendaModulo().ObterDiretorioEquals(empresa, revenda);
            var downloadsPath = diretorioEquals + "\\Download\\";
            var uploadsPath = diretorioEquals + "\\Upload\\";
            var historicoPath = diretorioEquals + "\\Historico-Envio-CSV\\";

            if (!Directory.Exists(downloadsPath))
            {
                Directory.CreateDirectory(downloadsPath);
            }

            if (!Directory.Exists(uploadsPath))
            {
                Directory.CreateDirectory(uploadsPath);
            }

            if (!Directory.Exists(historicoPath))
            {
                Directory.CreateDirectory(historicoPath);
            }
        }

        /// <summary>
        /// Treats a remote file as already downloaded when some local file name contains the text
        /// after the last "SEQ". For "x_SEQ000042.csv" the key is "000042.csv", so a local file
        /// with that suffix blocks the download. A name without "SEQ" is compared whole.
        /// </summary>
        private bool BuscaCSVCriado(string diretorio, string csvGerado)
        {
            DirectoryInfo dir = new DirectoryInfo(diretorio);
            FileInfo[] files = dir.GetFiles();
            bool arquivoJaEnviado = false;

            foreach (FileInfo item in files)
            {
                if (item.Name.Contains(csvGerado.Split("SEQ").Last()))
                {
                    arquivoJaEnviado = true;
                    break;
                }
            }
            return arquivoJaEnviado;
        }

        /// <summary>
        /// Returns true, meaning a new file may be sent, when the folder is empty or its newest
        /// file was created on a day other than today by the local clock. If the newest file was
        /// created today, it returns false.
        /// </summary>
        private bool BuscaCSVCriadoHoje(string diretorio)
        {
            DirectoryInfo dir = new DirectoryInfo(diretorio);
            FileInfo[] files = dir.GetFiles();
            // Sorted by creation time ascending, so Last() is the newest file; sorting runs only
            // when the files are not empty.
            var fileInfo = files.OrderBy(x => x.CreationTime);
            bool criarCSV = false;
            DateTime? dataDoUltimoArquivoCriado = null;

            if (files.Length != 0)
            {
                dataDoUltimoArquivoCriado = fileInfo.Last().CreationTime.Date;
            }


            if (files.Length != 0 && dataDoUltimoArquivoCriado == DateTime.Now.Date)
            {
                criarCSV = false;
            }
            else
            {
                criarCSV = true;
            }

            return criarCSV;
        }

        /// <summary>
        /// Gets the first and last emission dates in the range for the company and dealership
        /// groups. The two IN lists are independent, so any company-dealership combination counts,
        /// unlike the exact pairs in FiltroEmpresaRevenda. No status or sent filter is applied, so
        /// the dates can span more than the rows written to the CSV.
        /// </summary>
        private LimiteDatasCSV DatasParaArquivoCSV(string empresaGrupo, string revendaGrupo, DateTime dataInicial,DateTime dataFinal)
        {
            // The bounds go through PrimeiraHora/UltimaHora and are turned by
            // CNPUtils.DataHoraPSql into literal text for the connected database, then inlined
            // into the query.
            string query = $"SELECT MIN(ft.DTA_EMISSAO) AS DataInicial, MAX(ft.DTA_EMISSAO) AS DataFinal\n" +
                                $"FROM FIN_TITULO ft\n" +
                                $"WHERE \n" +
                                    $"ft.DTA_EMISSAO \n" +

                                $"BETWEEN\n" +
                                    $"{CNPUtils.DataHoraPSql(dataInicial.PrimeiraHora(), Conexao.BancoDados())}\n" +
                                $"AND\n" +
                                    $"{CNPUtils.DataHoraPSql(dataFinal.UltimaHora(), Conexao.BancoDados())}\n" +
                                $"AND \n" +
                                    $"ft.EMPRESA in ({empresaGrupo})\n" +
                                $"AND \n" +
                                    $"ft.REVENDA in ({revendaGrupo})";  

            return base.DbContext.Obter<LimiteDatasCSV>(query);
        }       

        /// <summary>
        /// Stores the name in nomeDoArquivoCSV instead of returning it; GerarCsvEquals and
        /// RequisicaoFTPUpload both read it from there.
        /// </summary>
        private void MontaNomeArquivoCSV(int empresa, int revenda, DateTime dataInicial, DateTime dataFinal, string empresaGrupo, string revendaGrupo)
        {
            var limiteDatasCSV = DatasParaArquivoCSV(empresaGrupo, revendaGrupo, dataInicial, dataFinal);
            string proximoNumeroSequencialEqualsCore;
            int idEquals;

            // Takes the next number of the shared EQUALSCORE sequence; the arguments are fixed, so
            // every company and dealership draws from one counter.
            int proximoNumeroSequencialFeito = new FuncoesGerais().BuscaProximoNumero(1, 1, "EQUALSCORE", "EQUALSCORE", 1, "", 0);
            // D6 pads to six digits, so 42 becomes "000042"; values over 999999 simply get longer.
            proximoNumeroSequencialEqualsCore = proximoNumeroSequencialFeito.ToString("D6");
            idEquals = new GerRevendaModulo().ObterIdEquals(empresa, revenda);

            // The final date comes before the initial date. Example: id 15 with titles from
            // 2023-01-02 to 2023-01-05 and sequence 42 gives
            // beltaro_2122_15_231_2023-01-05_2023-01-02_SEQ000042.csv.
            nomeDoArquivoCSV = $"beltaro_2122_{idEquals}_{produto}_{limiteDatasCSV.DataFinal.ToString("yyyy-MM-dd")}_{limiteDatasCSV.DataInicial.ToString("yyyy-MM-dd")}_{"SEQ" + proximoNumeroSequencialEqualsCore}.csv";

        }

        /// <summary>
        /// The group parameters come revenda first, then empresa, which is the reverse of
        /// ObterTitulos. It throws 412 before naming the file when no titles qualify, so no
        /// sequence number is taken and no file is created.
        /// </summary>
        private void GerarCsvEquals(int empresa, int revenda, DateTime dtaInicial, DateTime dtaFinal, string revendaGrupo = null, string empresaGrupo = null)
        {
            titulos = ObterTitulos(empresaGrupo, revendaGrupo, dtaInicial, dtaFinal);

            if (titulos.Count == 0)
            {
                throw new BeltaroException("Não há títulos para serem informados.", "", null, 412);
            }

            MontaNomeArquivoCSV(empresa, revenda, dtaInicial, dtaFinal, empresaGrupo, revendaGrupo);

            // Opens with append false, so an existing file of the same name in Upload is
            // overwritten.
            using var streamWriter = new StreamWriter(new GerRevendaModulo().ObterDiretorioEquals(empresa,revenda) + "\\Upload\\" + nomeDoArquivoCSV, false);
            // pt-BR culture writes decimals with a comma, e.g. 12.5 becomes "12,5". There is no
            // header row, so the column order comes from ConsultaEqualsCoreModel.
            var configuration = new CsvConfiguration(CultureInfo.GetCultureInfo("pt-BR"))
            {
                Delimiter = ";",
                Encoding = Encoding.UTF8,
                HasHeaderRecord = false,
            };
            var csv = new CsvWriter(streamWriter, configuration);
            csv.WriteRecords(titulos);
            streamWriter.Flush();
            streamWriter.Close();

        }

        /// <summary>
        /// Adds the title's administrative fee to its grouped value, e.g. Valor 100.00 plus fee
        /// 2.50 gives 102.50. The named parameters are bound from the model's Empresa, Revenda,
        /// Titulo, Duplicata, CodCliente, Tipo and TipoCobranca properties.
        /// </summary>
        private double SomaTaxaAdm(InformacoesTitulosModel informacoesTitulos)
        {
            string queryTaxaAdministrativa = $"SELECT\n" +
                                                    $"VAL_TAXA_ADMINISTRATIVA\n" +
                                                $"FROM\n" +
                                                    $"FIN_TITULO\n" +
                                                $"WHERE\n" +
                                                    $"EMPRESA = :Empresa\n" +
                                                $"AND\n" +
                                                    $"REVENDA = :Revenda\n" +
                                                $"AND\n" +
                                                    $"TITULO = :Titulo\n" +
                                                $"AND\n" +
                                                    $"DUPLICATA = :Duplicata\n" +
                                                $"AND\n" +
                                                    $"CLIENTE = :CodCliente\n" +
                                                $"AND \n" +
                                                    $"TIPO = :Tipo\n" +
                                                $"AND \n" +
                                                    $"TIPO_COBRANCA = :TipoCobranca";

            var valorTaxaAdm = base.DbContext.ObterScalar<double>(queryTaxaAdministrativa, informacoesTitulos);

            return informacoesTitulos.Valor + valorTaxaAdm;
        }

        /// <summary>
        /// Selects unsent titles of type CT in the day range whose bank has LAYOUT 'E' and that
        /// carry an NSU, an NSU_REDE or a PIX transaction id. It groups them so that Parcelas
        /// counts and Valor sums the rows sharing the grouped columns. NSR numbers the groups from
        /// 1, newest emission first. CA becomes 'C' in Cancelamento and the other selected statuses
        /// become empty. NSU falls back to NSU_REDE when NSU is null or a single space.
        /// </summary>
        public List<ConsultaEqualsCoreModel> ObterTitulos(string empresaGrupo, string revendaGrupo, DateTime dataInicial, DateTime dataFinal)
        {
            string querySelectTitulo = $"SELECT\n" +
                                            $"ROW_NUMBER() OVER(ORDER BY ft.DTA_EMISSAO desc) AS NSR,\n" +
                                            $"ft.EMPRESA AS Empresa,\n" +
                                            $"ft.REVENDA AS Revenda,\n" +
                                            $"ft.DTA_EMISSAO AS DataEmissao,\n" +
                                            $"ft.TITULO AS Titulo,\n" +
                                            $"ft.CLIENTE AS CodCliente,\n" +
                                            $"ft.DUPLICATA AS Duplicata,\n" +
	                                        $"ft.TIPO AS Tipo,\n" +
	                                        $"ft.TIPO_COBRANCA AS TipoCobranca,\n" +
                                            $"ft.OPERACAO AS NumeroUnicoNegocio,\n" +
                                            $"ft.TRANSACTION_ID AS TID,\n" +
                                            $"fc.NOME AS NomeCliente,\n" +
                                            $"COALESCE(CAST(fpf.CPF AS VARCHAR(11)),fpj.CGC) AS DocCliente,\n" +
                                                $"CASE WHEN ft.STATUS = 'CA' THEN 'C' \n" +
                                                $"WHEN ft.STATUS IN ('EM', 'PP', 'PT', 'CA') THEN ''\n" +
                                                $"ELSE ft.STATUS END AS Cancelamento,\n" +
                                                $"ft.NUMERO_AUTORIZACAO_CARTAO AS Autorizacao,\n" +
                                                $"(case when (COALESCE(ft.NSU, ' ') = ' ') " +
                                                    $"then ft.NSU_REDE\n" +
                                                    $"else ft.NSU end )  AS NSU,\n" +
                                                $"COUNT(ft.TITULO) AS Parcelas,\n" +
                                            $"fb.EQUALS_ADQUIRENTE AS EqualsIdAdquirente,\n" +
                                                $"CASE WHEN fb.EQUALS_ADQUIRENTE = NULL THEN NULL \n" +
                                                $"ELSE fb.EQUALS_BANDEIRA_CARTAO END AS IdBandeira,\n" +
                                                $"SUM(ft.VAL_TITULO) AS Valor\n" +
                                            $"FROM\n" +
                                                $"FIN_TITULO ft\n" +
                                            $"INNER JOIN\n" +
                                                $"FIN_BANCO fb on fb.BANCO = ft.BANCO \n" +
                                            $"AND \n" +
                                                $"fb.EMPRESA = ft.EMPRESA \n" +
                                            $"AND \n" +
                                                $"fb.REVENDA = ft.REVENDA\n" +
                                            $"LEFT JOIN\n" +
                                                $"FAT_CLIENTE fc on fc.CLIENTE = ft.CLIENTE\n" +
                                            $"LEFT JOIN\n" +
                                                $"FAT_PESSOA_FISICA fpf on ft.CLIENTE = fpf.CLIENTE\n" +
                                            $"LEFT JOIN\n" +
                                                $"FAT_PESSOA_JURIDICA fpj on fc.CLIENTE = fpj.CLIENTE\n" +
                                            $"LEFT JOIN\n" +
                                                $"GER_REVENDA gr ON ft.REVENDA = gr.REVENDA " +
                                            $"AND " +
                                                $"ft.EMPRESA = gr.EMPRESA\n" +
                                            $"WHERE\n" +
                                                $"{FiltroEmpresaRevenda(empresaGrupo, revendaGrupo)}\n" +
                                            $"AND\n" +
                                               $"ft.STATUS IN ('EM', 'PP', 'PT', 'CA')\n" +
                                            $"AND\n" +
                                                $"ft.TIPO = 'CT'\n" +
                                             $"AND\n" +
                                                $"ft.ENVIADO_EQUALSCORE <> 'S'\n" +
                                            $"AND\n" +
                                                $"fb.LAYOUT = 'E'\n" +
                                            $"AND\n" +
                                                $"ft.DTA_EMISSAO\n" +
                                            $"BETWEEN\n" +
                                                $"{CNPUtils.DataHoraPSql(dataInicial.PrimeiraHora(), Conexao.BancoDados())}\n" +
                                            $"AND\n" +
                                                $"{CNPUtils.DataHoraPSql(dataFinal.UltimaHora(), Conexao.BancoDados())}\n" +
                                            $"AND\n" +
                                            $"\t((COALESCE(ft.NSU, ' ') != ' ' OR COALESCE(ft.NSU_REDE, ' ') != ' ') OR " +
                                                    $"(ft.TRANSACTION_ID IS NOT NULL AND ft.PAYMENT_METHOD = 'PIX'))\n" +
                                            $"GROUP BY\n" +
                                                $"ft.DTA_EMISSAO,\n" +
                                                $"ft.CLIENTE,\n" +
                                                $"ft.TITULO,\n" +
                                                $"ft.OPERACAO,\n" +
                                                $"ft.TRANSACTION_ID,\n" +
                                                $"fc.NOME,\n" +
                                                $"ft.DUPLICATA,\n" +
	                                        $"\tft.TIPO,\n" +
	                                        $"\tft.TIPO_COBRANCA,\n" +
                                                $"fpj.CGC,\n" +
                                                $"fpf.CPF,\n" +
                                                $"ft.STATUS,\n" +
                                                $"ft.TRANSACAO,\n" +
                                                $"ft.NUMERO_AUTORIZACAO_CARTAO,\n" +
                                                $"fb.BANDEIRA_CARTAO,\n" +
                                                $"ft.EMPRESA,\n" +
                                                $"ft.REVENDA,\n" +
                                                $"gr.REVENDA,\n" +
                                                $"ft.NSU,\n" +
                                                $"ft.NSU_REDE,\n" +
                                                $"fb.EQUALS_ADQUIRENTE,\n" +
                                                $"fb.EQUALS_BANDEIRA_CARTAO";

            // Each row is turned into the CSV model below, so keys and formats are set here.
            var listaInformacaoTitulos = base.DbContext.ObterLista<InformacoesTitulosModel>(querySelectTitulo, new { dataInicial, dataFinal });

            var listaPreenchida = new List<ConsultaEqualsCoreModel>();
            foreach (var informacaoTitulo in listaInformacaoTitulos)
            {
                // The keys are joined as "empresa.revenda" and "empresa-revenda-titulo-cliente",
                // the formats AtualizaTitulos splits back apart. The date becomes yyyyMMdd, e.g.
                // 2023-01-05 gives "20230105". A null TID picks "CC" and "6", otherwise "PI" and
                // "17". A null IdBandeira falls back to "135". The fee is added unless
                // RetornaUtilizaTaxaAdm returns 83, checked per title. Math.Round rounds midpoints
                // to even, so 10.125 gives 10.12.
                listaPreenchida.Add(new ConsultaEqualsCoreModel()
                {
                    NSR = informacaoTitulo.NSR,
                    IdEstabelecimentoErp = informacaoTitulo.Empresa + "." + informacaoTitulo.Revenda,
                    DataEmissao = informacaoTitulo.DataEmissao.ToString("yyyyMMdd"),
                    NumeroUnicoERP = informacaoTitulo.Empresa + "-" + informacaoTitulo.Revenda + "-" + informacaoTitulo.Titulo + "-" + informacaoTitulo.CodCliente,
                    NumeroUnicoNegocio = informacaoTitulo.NumeroUnicoNegocio,
                    NomeCliente = informacaoTitulo.NomeCliente.Replace("\n", "").TrimEnd(),
                    DocCliente = informacaoTitulo.DocCliente,
                    Cancelamento = informacaoTitulo.Cancelamento,
                    Autorizacao = informacaoTitulo.Autorizacao,
                    NSU = informacaoTitulo.NSU,
                    TID = informacaoTitulo.TID,
                    Parcelas = informacaoTitulo.Parcelas,
                    IdAdquirente = informacaoTitulo.EqualsIdAdquirente,
                    IdFormaPagamento = (informacaoTitulo.TID == null) ? "CC" : "PI",
                    IdBandeira = (informacaoTitulo.IdBandeira == null) ? "135" : informacaoTitulo.IdBandeira, 
                    IdMeioCaptura = (informacaoTitulo.TID == null) ? "6" : "17",
                    Valor = Math.Round((new FinParametroModulo().RetornaUtilizaTaxaAdm(informacaoTitulo.Empresa.Value, informacaoTitulo.Revenda.Value) == 83 ? informacaoTitulo.Valor : SomaTaxaAdm(informacaoTitulo)), 2)
                });
            }

            return listaPreenchida;
        }

        /// <summary>
        /// Reads the key text from KeyVaultModulo and feeds it to PrivateKeyFile through a memory
        /// stream. The byte count equals the string length because ASCII encoding gives one byte
        /// per character. Position is reset to 0 so the key reader starts at the beginning rather
        /// than at the end left by Write.
        /// </summary>
        public async Task<PrivateKeyFile[]> GerandoChavePrivadaEqualsAsync()
        {
            string credentialLine = await new KeyVaultModulo().ObterChavePrivadaAsync("sec-equalscore");
            var stream = new MemoryStream();
            stream.Write(Encoding.ASCII.GetBytes(credentialLine), 0, credentialLine.Length);
            stream.Position = 0;
            PrivateKeyFile privateKeyFile = new PrivateKeyFile(stream);
            PrivateKeyFile[] keyFiles = new[] { privateKeyFile };
            return keyFiles;
        }

        /// <summary>
        /// Always creates the local folders. Only for tipo 'U' does it generate the CSV, which
        /// needs both dates, since casting a null date throws. It blocks on the key task with
        /// .Result and returns a client with key authentication that is not yet connected; the
        /// caller connects and disposes it. Host, port and user come from the DadosFTPEquals
        /// instance.
        /// </summary>
        public Renci.SshNet.SftpClient Requisicao(int empresa, int revenda, DateTime? dtaInicial, DateTime? dtaFinal, char tipo, string revendaGrupo = null, string empresaGrupo = null )
        {
            DadosFTPEquals dadosFTPEquals = new DadosFTPEquals();
            List<Renci.SshNet.AuthenticationMethod> autenticarDados = new List<Renci.SshNet.AuthenticationMethod>();
            
            CriarPastas(empresa, revenda);
            if (tipo == 'U')
            {
                GerarCsvEquals(empresa, revenda, (DateTime)dtaInicial, (DateTime)dtaFinal, revendaGrupo, empresaGrupo);
            }
            
            PrivateKeyFile[] keyFiles = GerandoChavePrivadaEqualsAsync().Result;
            autenticarDados.Add(new PrivateKeyAuthenticationMethod(dadosFTPEquals.UsuarioEquals, keyFiles));
            
            return new SftpClient(new Renci.SshNet.ConnectionInfo(dadosFTPEquals.HostEquals, dadosFTPEquals.PortaEquals, dadosFTPEquals.UsuarioEquals, autenticarDados.ToArray()));
        }

        /// <summary>
        /// Returns a status message rather than throwing; any failure returns the exception message
        /// and also stores it for VerificaErro. Outside service mode the send always goes ahead.
        /// </summary>
        public string RequisicaoFTPUpload(EnviaFtpEqualsModel model, bool utilizaService = false)
        {
            // Define se o envio foi um sucesso
            string mensagemEnvio = "Arquivo não Enviado.";
            //Define se arquivo já foi ou não enviado 
            var arquivoFoiEnviado = true;
            //Retorna Grupo de empresas e Revendas 
            string empresaGrupo = ObterGrupoEmpresa();
            string revendaGrupo = ObterGrupoRevenda();

            string diretorioPasta = new GerRevendaModulo().ObterDiretorioEquals(model.Empresa, model.Revenda);
            string diretorioUpload = diretorioPasta;
            int idEquals = new GerRevendaModulo().ObterIdEquals(model.Empresa, model.Revenda);

            //Utilizado no serviço, o envio é feito a partir da revenda 1, setando assim os valores manualmente, e a empresa e revenda escolhidas vão ficar apenas nas outras consultas
            if (utilizaService)
            {
                // In service mode the history folder is that of dealership 1, while the CSV is
                // generated and read in the upload folder of model.Revenda.
                diretorioPasta = new GerRevendaModulo().ObterDiretorioEquals(model.Empresa, 1);
                CriarPastas(model.Empresa, 1);
                arquivoFoiEnviado = BuscaCSVCriadoHoje(diretorioPasta + "\\Historico-Envio-CSV\\");
            }

            if (arquivoFoiEnviado)
            {
                //Conexão com Servidor
                try
                {
                    // The CSV is generated inside Requisicao before connecting, so a generation
                    // failure such as having no titles lands in the catch below with its message.
                    using (var client = Requisicao(model.Empresa, model.Revenda, model.DtaInicial, model.DtaFinal, 'U', revendaGrupo, empresaGrupo))
                    {
                        client.Connect();

                        string idEquals32 = idEquals.ToString();
                        // Relative to the auxiliar/ folder entered below; it is built from the
                        // same parts as the folders created one level at a time.
                        string caminhoFTP = idEquals32 + "/upload/beltaro-2122-" + idEquals32 + "-" + produto + "/";
                        string caminhoArquivoCSVLocal = diretorioUpload + "\\Upload\\" + nomeDoArquivoCSV;
                        FileInfo fileInfo = new FileInfo(caminhoArquivoCSVLocal);

                        //ENVIO DO CSV
                        client.ChangeDirectory("auxiliar/");

                        // Each level is checked and created in turn, parent before child, before
                        // changing into the deepest folder.
                        if (!client.Exists(idEquals32))
                        {
                            client.CreateDirectory(idEquals32);
                        }

                        if (!client.Exists(idEquals32 + "/upload"))
                        {
                            client.CreateDirectory(idEquals32 + "/upload");
                        }

                        if (!client.Exists(idEquals32 + "/upload/beltaro-2122-" + idEquals32 + "-" + produto))
                        {
                            client.CreateDirectory(idEquals32 + "/upload/beltaro-2122-" + idEquals32 + "-" + produto);
                        }
                        client.ChangeDirectory(caminhoFTP);

                        // The using block closes the local file handle before File.Move below
                        // touches the same file.
                        using (var newFile = new FileStream(caminhoArquivoCSVLocal, FileMode.Open))
                        {
                            client.UploadFile(newFile, nomeDoArquivoCSV);
                        }



                        // In service mode the destination is the history folder of dealership 1,
                        // the same folder BuscaCSVCriadoHoje checks on the next run.
                        System.IO.File.Move(diretorioUpload + "\\Upload\\" + nomeDoArquivoCSV, diretorioPasta + "\\Historico-Envio-CSV\\" + nomeDoArquivoCSV);
                        System.IO.File.Delete(diretorioUpload + "\\Upload\\" + nomeDoArquivoCSV);
                        mensagemEnvio = "Arquivo Enviado.";

                        //Atualiza Titulos quando o Arquivo é enviado
                        if(titulos != null)
                        {
                            // Titles are marked only after the upload and the move have succeeded;
                            // an exception earlier leaves them unmarked so the next query picks
                            // them up again.
                            AtualizaTitulos();
                        }                                        
                    }
                }
                catch (Exception ex)
                {
                    erroServico = ex.Message;
                    return ex.Message;
                }
            }
            else
            {
                // Reached only in service mode, because arquivoFoiEnviado starts true and only
                // BuscaCSVCriadoHoje can set it to false.
                mensagemEnvio = "Arquivo ja foi enviado no dia de hoje.";
            }
            

            return mensagemEnvio;
        }

        /// <summary>
        /// Passes tipo ' ' so Requisicao creates folders and the client without generating a CSV.
        /// It downloads each .csv in the remote return folder whose sequence suffix is not already
        /// in the local Download folder.
        /// </summary>
        public string RequisicaoFTPDownload(int empresa, int revenda)
        {
            // Define se o envio foi um sucesso
            string mensagemDownload = "Arquivo ainda não processado.";
            int idEquals = new GerRevendaModulo().ObterIdEquals(empresa, revenda);
            string diretorioPasta = new GerRevendaModulo().ObterDiretorioEquals(empresa, revenda);
            //Conexão com Servidor
            try
            {
                using (var client = Requisicao(empresa, revenda, null, null, ' '))
                {
                    client.Connect();
                    client.ChangeDirectory("auxiliar/");
                    // Listed names may include entries that are not CSV files; the ".csv" check
                    // below skips them.
                    var FtpFiles = client.ListDirectory(idEquals + "/download/beltaro-2122-" + idEquals + "-" + produtoRetorno + "/");
                    if (FtpFiles == null)
                    {
                        mensagemDownload = "Arquivo ja foi recebido ou ainda não foi gerado.";
                    }
                    else
                    {
                        //BAIXA CSV DE RETORNO FTP;
                        foreach (SftpFile file in FtpFiles)
                        {
                            nomeDoArquivoCSV = file.Name;

                            if (nomeDoArquivoCSV.Contains(".csv"))
                            {
                                if (!BuscaCSVCriado(diretorioPasta + "\\Download\\", file.Name))
                                {
                                    using (var newFile = new FileStream(diretorioPasta + "\\Download\\" + nomeDoArquivoCSV, FileMode.OpenOrCreate))
                                    {
                                        client.DownloadFile("" + idEquals + "/download/beltaro-2122-" + idEquals + "-" + produtoRetorno + "/" + nomeDoArquivoCSV + "", newFile);
                                    }
                                }
                            }


                            // Set for every listed entry, so the message reads as received even
                            // when every file was skipped.
                            mensagemDownload = "Arquivo Recebido.";
                        }
                    }
                }

                return mensagemDownload;
            }
            catch (Exception ex)
            {
                //remove o arquivo que é gerado caso ocorra o erro
                if (!string.IsNullOrEmpty(nomeDoArquivoCSV))
                {
                    // Deletes the local file named by the last value of nomeDoArquivoCSV, which
                    // may be a partly written download; File.Delete does nothing when the file
                    // does not exist.
                    System.IO.File.Delete(diretorioPasta + "\\Download\\" + nomeDoArquivoCSV);
                }
                erroServico = ex.Message;
                return ex.Message;
            }
        }

        #endregion
    }
}
