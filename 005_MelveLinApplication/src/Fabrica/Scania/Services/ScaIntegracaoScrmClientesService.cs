/*
 * Reads the customers registered, changed or moved today from the database and writes them into
 * numbered SOAP XML batch files of up to 16 accounts each. It then posts each file to a web
 * service URL chosen by the active environment parameter. When a post succeeds, the file is copied
 * to a sent folder and each of its customers gets a send-date stamp. ExecutaIntegracaoScrmClientes
 * is the entry point and must run first, because it fills the instance fields (company, dealer,
 * directories, user, decrypted password, parameter modules) that the other methods read. Failures
 * go to a daily text log in the send directory and to the system log.
 */
using MelveLin.Fabrica.Ixrano.Modulos;
using System.Data;
using System.Net;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using Geral = MelveLin.DTO.Models.Geral;
using Faturamento = MelveLin.DTO.Models.Faturamento;
using Veiculo = MelveLin.DTO.Models.Veiculo;
using MelveLin.Faturamento.Modulo;
using MelveLin.Fabrica.Scania.Modulos;
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.SisLog;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.ExceptionManager;
using System.Xml.Serialization;
using MelveLin.SisLog.Modulo;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.DTO.Results.Fabrica.Scania;
using MelveLin.DTO.Results.Fabrica.Ixrano;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.DTO.Models.Seguranca;
using System.Net.Security;

namespace MelveLin.Application.Fabrica.Scania.Services;
/// <summary>
/// Derives from BaseModulo, whose DbContext serves both the customer query and the per-customer
/// transactions that stamp the send date.
/// </summary>
public class ScaIntegracaoScrmClientesService : BaseModulo
{
    #region Inicializa Variáveis
    /// <summary>
    /// Built with a null argument; ExecutaIntegracaoScrmClientes uses it only to read the schedule
    /// entries for the given menu and counter.
    /// </summary>
    private readonly GerAgendamentoBaseModulo agendamentoModulo = new GerAgendamentoBaseModulo(null);
    private ScaParametroService scaParametroModulo;
    private ScaParametroBaseModel scaParametroBaseModel;
    private ScaParametroModulo scaParametroBDModulo;
    private FatClienteModulo fatClienteModulo;
    private ScaIntegracaoScrmVeiculosRequest scaIntegracaoScrmVeiculosRequest;

    private string crmDirArquivosEnviar;
    private string crmDirArquivosEnviados;
    private string crmUsuario;
    private string crmSenha;
    private int crmEmpresa;
    private int crmRevenda;

    /// <summary>
    /// Links each customer written to a batch to that batch's file name.
    /// ExecutaIntegracaoScrmClientes fills it, and LerListaSCRM filters it by file name so that
    /// only customers of accepted files are stamped.
    /// </summary>
    private readonly List<ScaScrmClientesListResult> listaScrmClientes = new List<ScaScrmClientesListResult>();
    #endregion Inicializa Variáveis

    public string ExecutaIntegracaoScrmClientes(int menu, int contador)
    {
        // Only the first schedule entry is read, so the lookup must return at least one entry for
        // the company and dealer to be set.
        var agenda = agendamentoModulo.ObterAgendamentos(menu, contador, null);
        crmEmpresa = agenda[0].Empresa;
        crmRevenda = agenda[0].Revenda;

        fatClienteModulo = new FatClienteModulo(DbContext);
        scaParametroBDModulo = new ScaParametroModulo();
        scaParametroBaseModel = new ScaParametroBaseModel { Empresa = crmEmpresa, Revenda = crmRevenda };
        scaParametroModulo = new ScaParametroService();
        // This request is built only to look up the stored password for this company and dealer.
        // Its date is today at midnight, produced by formatting and parsing back.
        scaIntegracaoScrmVeiculosRequest = new ScaIntegracaoScrmVeiculosRequest
        {
            Empresa = crmEmpresa,
            Revenda = crmRevenda,
            DtaUltimaAtualizacao = DateTime.Parse(DateTime.Now.ToString("dd-MM-yyyy")),
        };
        var ParametroSca = scaParametroModulo.ObterRegistroScaParametro(scaParametroBaseModel);
        crmDirArquivosEnviar = ParametroSca.CrmDirArquivosEnviar;
        crmDirArquivosEnviados = ParametroSca.CrmDirArquivosEnviados;
        crmUsuario = ParametroSca.CrmUsuario;
        // The stored password is decrypted once here and written into the security header of every
        // batch file.
        crmSenha = BeltaroUtilsComponentes.DeCript(scaParametroBDModulo.ObterSenhaScrm(scaIntegracaoScrmVeiculosRequest));
        // The directories are checked before the query runs and before any file is written, so a
        // missing folder stops the run with a BeltaroException.
        ValidaDiretorio();
        CarregarChave(crmEmpresa, crmRevenda);

        // Sets the batch size. For example, 35 customers produce files _1 and _2 with 16 accounts
        // each and file _3 with 3.
        var quantidadePorXml = 16;
        var contadorSequencia = 0;
        var quantidadeRegistros = 0;

        string arquivoLote = null;
        string diretorioPath;
        // 0 means no batch file is open and the next customer starts one; 1 means xmlSoap is an
        // open writer inside UpdateAccountRequest.
        var controleAberto = 0;
        // File names carry this day stamp. BuscaArquivosGeradosSCRM rebuilds the same names from
        // its own DateTime.Now, so both calls must fall on the same day for the files to be found.
        var execucaoData = DateTime.Now.ToString("yyyyMMdd");
        XmlTextWriter xmlSoap = null;

        var lista = new List<ScaScrmClientesDadosResult>();
        lista = ObterClienteScrm(crmEmpresa, crmRevenda);
        foreach (var item in lista)
        {
            if (controleAberto == 0)
            {
                contadorSequencia += 1;
                // The leading backslash is needed because the name is appended directly to the
                // configured directory path. The result has the form \CLIENTE_yyyyMMdd_N.xml, with
                // N counting from 1.
                arquivoLote = @"\CLIENTE" + '_' + execucaoData + "_" + contadorSequencia.ToString() + ".xml";
                diretorioPath = crmDirArquivosEnviar + arquivoLote;
                // The returned writer is left open inside UpdateAccountRequest, so each Account
                // element below is appended inside that request.
                xmlSoap = MontaCabecalhoXml(diretorioPath, crmUsuario, crmSenha);
                quantidadeRegistros = 0;
                controleAberto = 1;
            }
            // Each customer becomes one Account element, which declares its own default namespace
            // and the s01 prefix.
            xmlSoap.WriteStartElement("s01:Account");
            xmlSoap.WriteAttributeString("xmlns", "http://xmlns.scania.com/account/schema/account/v1");
            xmlSoap.WriteAttributeString("xmlns:s01", "http://xmlns.scania.com/account/schema/scrmmsgs/v1");
            xmlSoap.WriteElementString("accountnumber", item.CnpjCpf);
            xmlSoap.WriteElementString("name", item.RazaoSocial);
            xmlSoap.WriteElementString("telephone1", item.TelefoneComercial);
            xmlSoap.WriteElementString("emailaddress1", item.Email);
            xmlSoap.WriteElementString("address1_line1", item.Endereco);
            xmlSoap.WriteElementString("global_address1countryid", item.Pais);
            xmlSoap.WriteElementString("address1_line2", item.Bairro);
            xmlSoap.WriteElementString("global_address1countyid", item.Estado);
            xmlSoap.WriteElementString("address1_postalcode", item.Cep);
            xmlSoap.WriteElementString("global_address1cityid", item.Cidade);
            xmlSoap.WriteElementString("address1_city", item.DescricaoCidade);
            xmlSoap.WriteElementString("address1_county", item.DescricaoEstado);
            xmlSoap.WriteElementString("address1_country", item.DescricaoPais);
            // The second address block repeats the values of the first.
            xmlSoap.WriteElementString("address2_line1", item.Endereco);
            xmlSoap.WriteElementString("address2_line2", item.Bairro);
            xmlSoap.WriteElementString("global_address2countyid", item.Estado);
            xmlSoap.WriteElementString("address2_postalcode", item.Cep);
            xmlSoap.WriteElementString("global_address2cityid", item.Cidade);
            xmlSoap.WriteElementString("address2_city", item.DescricaoCidade);
            xmlSoap.WriteElementString("address2_county", item.DescricaoEstado);
            xmlSoap.WriteElementString("address2_country", item.DescricaoPais);
            xmlSoap.WriteElementString("creditonhold", item.SituacaoCredito);

            // A missing date becomes an empty element; any other date is written as yyyy-MM-dd.
            var UltimaCompraPeca = item.UltimaCompraPeca.HasValue ?
                                            string.Format("{0:yyyy-MM-dd}", item.UltimaCompraPeca) : "";
            xmlSoap.WriteElementString("global_latestpurchasedateparts", UltimaCompraPeca);
            var UltimaCompra = item.UltimaCompraOficina.HasValue ?
                                            string.Format("{0:yyyy-MM-dd}", item.UltimaCompraOficina) : "";
            xmlSoap.WriteElementString("global_latestpurchasedateparts", UltimaCompra);
            xmlSoap.WriteElementString("global_scrmid", item.ScrmId);
            // Country code, account type, relation type, origin system and the cws flag are fixed
            // values, the same for every customer.
            xmlSoap.WriteElementString("global_countrycode", "BR");
            xmlSoap.WriteElementString("global_accounttype", "1");
            xmlSoap.WriteElementString("global_sourcestatus", item.StatusCliente);
            xmlSoap.WriteElementString("dealer", item.Concessionaria);
            xmlSoap.WriteElementString("persontype", item.TipoPessoa);
            xmlSoap.WriteElementString("relationtype", "3");
            xmlSoap.WriteElementString("originsystem", "DMS-BELTARO");
            xmlSoap.WriteElementString("cws", "Não");
            xmlSoap.WriteEndElement();

            // The customer is linked to the current file before the count check, so the last
            // customer of a full batch still maps to the file that contains it.
            var cliente = new ScaScrmClientesListResult() { nomearquivo = arquivoLote, cliente = item.Cliente };
            listaScrmClientes.Add(cliente);

            quantidadeRegistros++;

            // On the 16th account, the three end calls close UpdateAccountRequest, Body and
            // Envelope. Close then writes the file, and the next customer opens a new one.
            if (quantidadeRegistros == quantidadePorXml)
            {
                xmlSoap.WriteEndElement();
                xmlSoap.WriteEndElement();
                xmlSoap.WriteEndElement();
                xmlSoap.Close();
                quantidadeRegistros = 0;
                controleAberto = 0;
            }
        }
        // This closes a last, partial batch. When the total is an exact multiple of 16, the count
        // was already reset to 0 and the file was already closed inside the loop.
        if (quantidadeRegistros > 0)
        {
            xmlSoap.WriteEndElement();
            xmlSoap.WriteEndElement();
            xmlSoap.WriteEndElement();
            xmlSoap.Close();
        }
        // The list is empty here only when no row was read.
        if (lista.Count == 0)
        {
            var logExecucao = new ScaScrmClientesLogResult();
            // With no customers, the text log records a space for both file lists.
            GeraLogScrmClientes(crmDirArquivosEnviar, DateTime.Now, " ", " ", "Nenhum Registro Encontrado");
            SisLogSingleton.GravarLog(new SisLogBaseModel
            {
                Empresa = crmEmpresa,
                Revenda = crmRevenda,
                Descricao = "Nenhum Registro Encontrado",
                Processo = EnumListaProcessos.Fabrica_Scania_Scrm_ClienteEnvio,
                Operacao = 3
            }, EnumListaSeveridades.Informacao);
            return "Nenhum Registro Encontrado";
        }

        // Every batch file is written before any is sent. The value returned is the result of the
        // last file attempted.
        var retorno = BuscaArquivosGeradosSCRM(contadorSequencia, listaScrmClientes);
        SisLogSingleton.GravarLog(new SisLogBaseModel
        {
            Empresa = crmEmpresa,
            Revenda = crmRevenda,
            Descricao = "Arquivo XML gerado com sucesso",
            Processo = EnumListaProcessos.Fabrica_Scania_Scrm_ClienteEnvio,
            Operacao = 3
        }, EnumListaSeveridades.Informacao);

        // The appended text is the last batch's result: the response XML, an HTTP status name, a
        // single space, or nothing when no file was found.
        return "Envio do SOAP Ok " + retorno;
    }

    /// <summary>
    /// Posts one envelope and returns the parsed response as XML text. A WebException is caught,
    /// logged to the text log and system log, and turned into a status text. Callers tell success
    /// from failure by whether the result starts with "&lt;".
    /// </summary>
    private string EnviarXmlSoap(string body, DateTime HorarioInicio, string ArquivosEnviados)
    {
        try
        {
            // The URL is read again from the parameters on each call, so the environment setting
            // applies per batch.
            var uri = ObterUrl();
            var request = (HttpWebRequest)WebRequest.Create(uri);
            request.ContentType = "text/xml; charset=utf-8";
            request.Accept = "text/xml";
            request.Method = "POST";
            request.Date = DateTime.Now;
            request.ProtocolVersion = HttpVersion.Version11;

            // HTTP credentials come from DadosSecretosModel and are separate from the username
            // token written inside the envelope.
            request.Credentials = new NetworkCredential(DadosSecretosModel.ServiceDMSSiCom, DadosSecretosModel.ServiceDMSPwdSiCom);

            request.Headers.Add("SOAP:Action");
            request.KeepAlive = true;
            // Disposing the writer closes the request stream, which must happen before GetResponse
            // sends the request.
            using (Stream stm = request.GetRequestStream())
            {
                using (StreamWriter stmw = new StreamWriter(stm))
                {
                    stmw.Write(body);
                }
            }
            XDocument xmlDoc;
            // GetResponse throws WebException on a non-success status, which sends control to the
            // catch block. A response body that is not XML makes Parse throw, and that exception
            // is not caught here.
            using (StreamReader responseReader = new StreamReader(request.GetResponse().GetResponseStream(), Encoding.UTF8))
            {
                xmlDoc = XDocument.Parse(responseReader.ReadToEnd());   // para conseguir a mensagem de retorno
            }
            SisLogSingleton.GravarLog(new SisLogBaseModel
            {
                Empresa = crmEmpresa,
                Revenda = crmRevenda,
                Descricao = "Arquivo XML Enviado com sucesso: " + xmlDoc.ToString(),
                Processo = EnumListaProcessos.Fabrica_Scania_Scrm_ClienteEnvio,
                Operacao = 4
            }, EnumListaSeveridades.Informacao);

            return xmlDoc.ToString();
        }
        catch (WebException ex)
        {
            var MsgFalhaEnvio = "Falha durante envio - Status: " + ex.Status.ToString() + " - Protocolo: " + WebExceptionStatus.ProtocolError.ToString();
            // GeraLogScrmClientes deletes the day's log first, so the text log keeps only this
            // latest failure, with the sent list as it stood when the call was made.
            GeraLogScrmClientes(crmDirArquivosEnviar, HorarioInicio, ArquivosEnviados, " ", MsgFalhaEnvio);
            SisLogSingleton.GravarLogExcecaoAsync(new SisLogBaseModel
            {
                Empresa = crmEmpresa,
                Revenda = crmRevenda,
                Descricao = MsgFalhaEnvio,
                Processo = EnumListaProcessos.Fabrica_Scania_Scrm_ClienteEnvio,
                Operacao = 4
            }, ex);
            // Only protocol errors carry an HTTP response. A 500, for example, returns
            // "InternalServerError", which does not start with "<", so the caller counts the batch
            // as not sent.
            if (ex.Status == WebExceptionStatus.ProtocolError)
            {
                return ((HttpWebResponse)ex.Response).StatusCode.ToString();
            }
            // Failures with no HTTP response, such as timeouts or connection errors, return a
            // single space.
            return " ";
        }
    }

    // Monta XMl
    public XmlTextWriter MontaCabecalhoXml(string caminho, string xusuario, string xsenha)
    {
        // Creates the batch file at the given path, replacing any existing file with the same
        // name.
        XmlTextWriter xmlSoap;
        // The password is sent as plain text under the WS-Security username token profile.
        var typeP = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-username-token-profile-1.0#PasswordText";
        xmlSoap = new XmlTextWriter(caminho, Encoding.UTF8);
        xmlSoap.WriteStartDocument();
        xmlSoap.Formatting = Formatting.Indented;
        xmlSoap.WriteStartElement("SOAP-ENV:Envelope");
        xmlSoap.WriteAttributeString("xmlns:SOAP-ENV", "http://schemas.xmlsoap.org/soap/envelope/");
        xmlSoap.WriteAttributeString("xmlns:xsi", "http://www.w3.org/2001/XMLSchema-instance");
        xmlSoap.WriteAttributeString("xmlns:s", "http://www.w3.org/2001/XMLSchema");
        xmlSoap.WriteAttributeString("xmlns:wsse", "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd");
        xmlSoap.WriteAttributeString("xmlns:wsu", "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-utility-1.0.xsd");
        xmlSoap.WriteStartElement("SOAP-ENV:Header");
        xmlSoap.WriteStartElement("wsse:Security");
        xmlSoap.WriteAttributeString("xmlns", "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd");
        xmlSoap.WriteStartElement("wsse:UsernameToken");
        xmlSoap.WriteAttributeString("wsu:Id", "UsernameToken-1");
        xmlSoap.WriteElementString("wsse:Username", xusuario);
        xmlSoap.WriteStartElement("wsse:Password");
        xmlSoap.WriteAttributeString("Type", typeP);
        // WriteValue escapes any XML special characters in the password.
        xmlSoap.WriteValue(xsenha);
        // These four calls close Password, UsernameToken, Security and Header in that order, so
        // the Body that follows is a sibling of the Header.
        xmlSoap.WriteEndElement();
        xmlSoap.WriteEndElement();
        xmlSoap.WriteEndElement();
        xmlSoap.WriteEndElement();
        xmlSoap.WriteStartElement("SOAP-ENV:Body");
        // UpdateAccountRequest, Body and Envelope are left open. The caller must write its
        // accounts, close those three elements and then Close the writer to finish the file.
        xmlSoap.WriteStartElement("UpdateAccountRequest");
        xmlSoap.WriteAttributeString("xmlns", "http://xmlns.scania.com/account/schema/scrmmsgs/v1");
        return xmlSoap;
    }


    /// <summary>
    /// Rebuilds file names 1 through sequencia from today's date and sends each file that exists.
    /// It keeps semicolon-joined lists of sent and unsent files and returns the last send result.
    /// </summary>
    public string BuscaArquivosGeradosSCRM(int sequencia, List<ScaScrmClientesListResult> listas)
    {
        string retorno = null;
        var execucaoData = DateTime.Now.ToString("yyyyMMdd");
        var logScrm = new ScaScrmClientesLogResult();

        logScrm.Processo = "SCRM-Clientes";
        logScrm.HorarioInicio = DateTime.Now;

        // The loop runs from 1 to sequencia inclusive; for example, sequencia 3 gives i = 1, 2, 3,
        // matching the counter used when the files were written.
        for (int i = 1; i < sequencia + 1; i++)
        {
            var arquivoLote = @"\CLIENTE" + '_' + execucaoData + "_" + i.ToString() + ".xml";
            var diretorioPath = crmDirArquivosEnviar + arquivoLote;
            var diretorioPathEnviados = crmDirArquivosEnviados + arquivoLote;
            // A file that does not exist is skipped without changing retorno or either list.
            if (File.Exists(diretorioPath))
            {
                XmlDocument xmlDoc = new XmlDocument(); //* Create a new XmlDocument
                xmlDoc.Load(diretorioPath); //* Load the XML document from the specified file
                string body = xmlDoc.InnerXml;
                // The start time and the sent list are passed only so a failed send can write them
                // to the text log.
                retorno = EnviarXmlSoap(body, logScrm.HorarioInicio, logScrm.ArquivosEnviados);
                // A batch counts as accepted only when EnviarXmlSoap returns the response XML
                // text. Any other result adds the file to ArquivosNaoEnviados and keeps that
                // result as the error.
                if (retorno != null && retorno.StartsWith("<"))
                {
                    // The file is copied with overwrite into the sent directory, and the original
                    // stays in the send directory.
                    File.Copy(diretorioPath, diretorioPathEnviados, true);
                    // Only customers linked to this file name get their send date stamped.
                    LerListaSCRM(listas, arquivoLote);
                    // The list starts out null, which concatenates as empty, so the text begins
                    // with ";". After two files it reads
                    // ";\CLIENTE_yyyyMMdd_1.xml;\CLIENTE_yyyyMMdd_2.xml".
                    logScrm.ArquivosEnviados = logScrm.ArquivosEnviados + ';' + arquivoLote;
                }
                else
                {
                    logScrm.ArquivosNaoEnviados = logScrm.ArquivosNaoEnviados + ';' + arquivoLote;
                    // Each failed file replaces the error kept from any earlier failure.
                    logScrm.Error = retorno;
                }
            }
        }
        // The result is null when none of the expected files existed.
        return retorno;
    }

    // Le Lista e Atualiza
    public string LerListaSCRM(List<ScaScrmClientesListResult> listas, string nomearquivos)
    {
        // Selects the customers whose batch file matches, using the same name form with a leading
        // backslash that was stored when the file was written.
        var listagem = listas.Where(x => x.nomearquivo == nomearquivos).ToList();
        foreach (var linha in listagem)
        {
            // Each customer gets its own transaction, so customers stamped earlier stay committed
            // if a later one fails.
            var trans = DbContext.BeginTrasaction();
            try
            {
                fatClienteModulo.AtualizaDataEnvioCrmScania(linha.cliente, trans);

                DbContext.CommitTransaction(trans);
            }
            catch (Exception)
            {
                DbContext.RollbackTransaction(trans);
                // Rethrowing stops the loop, leaving the rest of this file's customers unstamped,
                // and passes the error up through BuscaArquivosGeradosSCRM.
                throw;
            }
        }
        return " ";
    }

    // Gera Log de Execução
    public string GeraLogScrmClientes(string diretorioEnviados, DateTime HorarioInicio, string ArquivosEnviados, string ArquivosNaoEnviados, string erros)
    {
        // Uses one log file per day in the given directory; any existing file is deleted first, so
        // the file holds only the last call's content.
        var execucaoData = DateTime.Now.ToString("yyyyMMdd");
        var arquivoLogExecucao = @"\CLIENTE" + '_' + execucaoData + "_LOG.txt";
        var arquivoLogExecucaoPath = diretorioEnviados + arquivoLogExecucao;
        if (File.Exists(arquivoLogExecucaoPath))
        {
            File.Delete(arquivoLogExecucaoPath);
        }
        // ASCII encoding writes characters outside ASCII, such as accented letters in messages, as
        // "?".
        StreamWriter log = new StreamWriter(arquivoLogExecucaoPath, true, Encoding.ASCII);
        log.WriteLine("Processo: SCRM-Clientes");
        log.WriteLine("Data Inicio Processo: " + HorarioInicio.ToString());
        log.WriteLine("Arquivos Enviados: " + ArquivosEnviados);
        log.WriteLine("Arquivos Nao Enviados: " + ArquivosNaoEnviados);
        log.WriteLine("Data Final Processo: " + DateTime.Now.ToString());
        log.WriteLine("Erros: " + erros);
        log.Close();

        return "";
    }

    // Obtem URL conforme o ambiente ativo (homologação ou produção)
    public string ObterUrl()
    {
        var Parametro = scaParametroModulo.ObterRegistroScaParametro(scaParametroBaseModel);
        var homologa = Parametro.CrmAmbienteAtivo;
        var linkWsProd = Parametro.CrmLinkWsClienteProd;
        var linkWsHomolog = Parametro.CrmLinkWsClienteHomo;
        // The match is case-sensitive: 'H' selects the test link and 'P' the production link. Any
        // other value, including lowercase, ends in the exception below.
        switch (homologa)
        {
            case 'H':
                return linkWsHomolog;
            case 'P':
                return linkWsProd;
        }
        throw new BeltaroException("Ambiente SCRM não especificado.");
    }

    // Valida diretorio de envio e de arquivos enviados
    public void ValidaDiretorio()
    {
        // An empty send directory returns at once, so in that case the sent directory is not
        // checked either.
        if (String.IsNullOrEmpty(crmDirArquivosEnviar))
            return;
        else
        {
            if (!Directory.Exists(crmDirArquivosEnviar))
            {
                throw new BeltaroException("Diretório inexistente: '" + crmDirArquivosEnviar + "'");
            }
        }
        // The sent directory is checked only when the send directory was set and exists.
        if (String.IsNullOrEmpty(crmDirArquivosEnviados))
            return;
        else
        {
            if (!Directory.Exists(crmDirArquivosEnviados))
            {
                throw new BeltaroException("Diretório inexistente: '" + crmDirArquivosEnviados + "'");
            }
        }
    }

    public List<ScaScrmClientesDadosResult> ObterClienteScrm(int empresa, int revenda)
    {
        // The dialect decides how strings are joined ("+" or "||") and how date limits are
        // formatted in the WHERE clause.
        var bancoFBSql = DbContext.IsSqlServer() ? "SQLSERVER" : "ORACLE";
        var diaHoje = DateTime.Now;
        // A customer normally has either a CPF or a company registration number, and the missing
        // one counts as 0. A customer with only a CPF therefore gets that CPF as a number.
        var query = $@"SELECT FC.CLIENTE AS Cliente, 
                       (COALESCE(FIS.CPF, 0) + COALESCE(CAST(JUR.CGC AS NUMERIC(14)), 0)) CnpjCpf, 
                        FC.NOME AS RazaoSocial,
                        COALESCE (JUR.INSCRICAO_ESTADUAL,' ') InscrEstadual,";
        if (bancoFBSql.Equals("SQLSERVER"))
        {
            // The SQL Server branch joins area code and number directly. The Oracle branch wraps
            // the area code in parentheses and casts the result to at most 15 characters.
            query = query + " (COALESCE(CAST(FC.DDD_TELEFONE AS CHAR(3) ),' ') + COALESCE(CAST(FC.TELEFONE AS CHAR(10) ) ,' ')) TelefoneComercial, ";
        }
        else
        {
            query = query + "CAST('(' || cast(FC.DDD_TELEFONE as char(3)) || ')' || cast(FC.TELEFONE as char(10)) AS VARCHAR(15)) TelefoneComercial, ";
        }
        // The work e-mail is used first, then the home e-mail, and otherwise a single space.
        query = query + @"CASE when FC.E_MAIL_TRABALHO is not null then COALESCE(FC.E_MAIL_TRABALHO,' ')
                              when FC.E_MAIL_CASA is not null then COALESCE(FC.E_MAIL_CASA, ' ')
                              else ' '
                              end  Email, ";
        if (bancoFBSql.Equals("SQLSERVER"))
        {
            // ENDERECO_MALA null or 1 selects the delivery address and any other value selects the
            // billing address. The same rule picks the district, state, postal code, city code,
            // city name and state name below.
            query = query + @"  (COALESCE(CAST(FC.DDD_FAX AS CHAR(3) ),' ') + COALESCE(CAST(FC.FAX AS CHAR(10) ) ,' ')) Fax, 

                       case when COALESCE(FC.ENDERECO_MALA,1) = 1 then
                            (COALESCE(FC.TIPOVIA_ENTREGA,'') + ' ' + COALESCE(FC.LOGRADOURO_ENTREGA,'') + ' ' + COALESCE(FC.COMPLEMENTO_ENTREGA,''))
                       else
                            (COALESCE(FC.TIPOVIA_COBRANCA,'') + ' ' + COALESCE(FC.LOGRADOURO_COBRANCA,'') + ' ' + COALESCE(FC.COMPLEMENTO_COBRANCA,''))
                       end Endereco, ";
        }
        else
        {
            query = query + @"(COALESCE(CAST(FC.DDD_FAX AS CHAR(3)), ' ') || COALESCE(CAST(FC.FAX AS CHAR(10)), ' ')) Fax, 

                       case when COALESCE(FC.ENDERECO_MALA,1) = 1 then
                            (COALESCE (FC.TIPOVIA_ENTREGA,' ') || ' ' || COALESCE (FC.LOGRADOURO_ENTREGA,' ') || ' ' || COALESCE(FC.COMPLEMENTO_ENTREGA,' '))
                       else
                            (COALESCE(FC.TIPOVIA_COBRANCA,' ') || ' ' || COALESCE(FC.LOGRADOURO_COBRANCA,' ') || ' ' || COALESCE(FC.COMPLEMENTO_COBRANCA,' '))
                       end Endereco, ";
        }
        // The city code and state name come from subqueries on the chosen postal code and state.
        // The credit block code maps to a text, and code '5' also sets StatusCliente to 'I'. The
        // two last-purchase subqueries differ only in origin 'P' or 'O' and filter by company, not
        // by dealer. Concessionaria comes from the one SCA_PARAMETRO row joined on the parameters,
        // so every customer row carries the same dealer number.
        query = query + @" FC.CODIGO_PAIS PAIS,
                       case when (coalesce(FC.ENDERECO_MALA, 1) = 1) then
                            FC.BAIRRO_ENTREGA
                       else
                            FC.BAIRRO_COBRANCA
                       end  Bairro,
                       case when (coalesce(FC.ENDERECO_MALA, 1) = 1) then
                            FC.UF_ENTREGA
                       else
                            FC.UF_COBRANCA
                       end Estado,
                       case when (coalesce(FC.ENDERECO_MALA, 1) = 1) then
                            FC.CEP_ENTREGA
                       else
                            FC.CEP_COBRANCA
                       end  Cep,

                      case when (coalesce(FC.ENDERECO_MALA, 1) = 1) then
                           ( SELECT COD_MUNICIPIO
                            FROM FAT_CEP
                            WHERE CEP = FC.CEP_ENTREGA)
                      else
                            ( SELECT COD_MUNICIPIO
                            FROM FAT_CEP
                            WHERE CEP = FC.CEP_COBRANCA)
                      end  Cidade,

                      case when (coalesce(FC.ENDERECO_MALA, 1) = 1) then
                           FC.MUNICIPIO_ENTREGA
                      else
                           FC.MUNICIPIO_COBRANCA
                      end  DescricaoCidade,

                      case when (coalesce(FC.ENDERECO_MALA, 1) = 1) then
                            ( SELECT NOME
                              FROM GER_ESTADO
                              WHERE UF = FC.UF_ENTREGA)
                      else
                            ( SELECT NOME
                              FROM GER_ESTADO
                              WHERE UF = FC.UF_COBRANCA)
                      end  DescricaoEstado,

                      FC.NOME_PAIS DescricaoPais,

                      case
                         when (FC.BLOQUEIO_CREDITO = '0') then
                            'Sem bloqueio'
                         when (FC.BLOQUEIO_CREDITO = '1') then
                            'Crédito normal'
                         when (FC.BLOQUEIO_CREDITO = '2') then
                            'Antes consultar'
                         when (FC.BLOQUEIO_CREDITO = '3') then
                            'Crédito suspenso'
                         when (FC.BLOQUEIO_CREDITO = '4') then
                            'Advogado'
                         when (FC.BLOQUEIO_CREDITO = '5') then
                            'Venda suspensa'
                     else
                         ''
                    end  SituacaoCredito,

                    (select  max(fmc.DTA_DOCUMENTO) DOCUMENTO
                             from FAT_MOVIMENTO_CAPA fmc
                             right join OFI_ATENDIMENTO oa
                                   on (oa.EMPRESA = fmc.EMPRESA)
                                       and (oa.REVENDA = fmc.REVENDA)
                                       and (oa.contato = fmc.contato)
                             right join FAT_TIPO_TRANSACAO ftt
                                   on (ftt.TIPO_TRANSACAO = fmc.TIPO_TRANSACAO)
                             WHERE fmc.empresa = :empresa  and fmc.CLIENTE = FC.CLIENTE and fmc.STATUS = 'F'
                                   and ftt.TIPO  = 'S' and  oa.origem = 'P') UltimaCompraPeca,

                    (select  max(fmc.DTA_DOCUMENTO) DOCUMENTO
                             from FAT_MOVIMENTO_CAPA fmc
                             right join OFI_ATENDIMENTO oa
                                   on (oa.EMPRESA = fmc.EMPRESA)
                                       and (oa.REVENDA = fmc.REVENDA)
                                       and (oa.contato = fmc.contato)
                             right join FAT_TIPO_TRANSACAO ftt
                                   on (ftt.TIPO_TRANSACAO = fmc.TIPO_TRANSACAO)
                             WHERE fmc.empresa = :empresa and fmc.CLIENTE = FC.CLIENTE and fmc.STATUS = 'F'
                                   and ftt.TIPO  = 'S' and  oa.origem = 'O') UltimaCompraOficina,

                    case
                      when (FC.BLOQUEIO_CREDITO = '5') then
                           'I'
                      else
                           'A'
                      end  StatusCliente,

                    SP.NUMERO_DN Concessionaria,

                    case
                       when (FC.FISJUR = 'F') then
                            '1'
                       else
                            '2'
                    end  TipoPessoa,

                    FC.ENDERECO_MALA, 

                    FC.DTA_CADASTRO DtaCadastro,

                    FC.DTA_ULTIMO_MOVIMENTO DtaUltimoMovimento,

                    FC.SCRM_ID

                    FROM FAT_CLIENTE FC
                            left join FAT_PESSOA_FISICA FIS
                                on (FIS.CLIENTE = FC.CLIENTE)
                            left join FAT_PESSOA_JURIDICA JUR
                                on (JUR.CLIENTE = FC.CLIENTE)
                            left join SCA_PARAMETRO SP
                                on (SP.EMPRESA = :empresa and SP.REVENDA = :revenda) ";
        // A customer is selected when its last change, last movement or registration falls between
        // the first and last hour of today. No company or dealer condition is applied to
        // FAT_CLIENTE itself.
        query = query + $@" WHERE  FC.DTA_ULTIMA_ALTERACAO BETWEEN  {CNPUtils.DataHoraPSql(diaHoje.PrimeiraHora(), bancoFBSql)}  
                              and {CNPUtils.DataHoraPSql(diaHoje.UltimaHora(), bancoFBSql)} ";
        query = query + $@"        or FC.DTA_ULTIMO_MOVIMENTO BETWEEN  {CNPUtils.DataHoraPSql(diaHoje.PrimeiraHora(), bancoFBSql)} 
                              and {CNPUtils.DataHoraPSql(diaHoje.UltimaHora(), bancoFBSql)} ";
        query = query + $@"        or FC.DTA_CADASTRO BETWEEN  {CNPUtils.DataHoraPSql(diaHoje.PrimeiraHora(), bancoFBSql)}
                              and {CNPUtils.DataHoraPSql(diaHoje.UltimaHora(), bancoFBSql)} ";

        // The :empresa and :revenda placeholders are bound from the anonymous object's properties
        // with the same names.
        return DbContext.ObterLista<ScaScrmClientesDadosResult>(query, new { empresa, revenda });
    }

    public string CarregarChave(int empresa, int revenda)
    {
        // Builds the dealer module for this company and dealer and returns its CNPJ.
        var gerRevendaModulo = new GerRevendaModulo(empresa, revenda);
        return gerRevendaModulo.CNPJ;
    }
}
