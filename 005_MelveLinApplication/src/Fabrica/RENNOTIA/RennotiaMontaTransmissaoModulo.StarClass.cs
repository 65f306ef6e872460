/*
 * Validates screen filters and returns the records for the repurchase and service-order sheet
 * options, supplies default connection parameters for the transmission screens, and builds and
 * sends the StarClass parts-sales file. TransmitirStarClassVendaPecas loads the invoices for the
 * requested period and has ExportaStarClassVendaPecas turn them into a layout file whose base64
 * content lands on logExecucao.Arquivo. Only when that export reports success does it wrap the
 * content in a SOAP envelope and post it. Both steps append their messages to the same
 * logExecucao, which is also what the transmission method returns.
 */
using Confluent.Kafka;
using MelveLin.DTO.Enums;
using MelveLin.DTO.Interfaces.Fabrica;
using MelveLin.DTO.Interfaces.Fabrica.RENNOTIA;
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.RENNOTIA.Modulo;
using MelveLin.Faturamento.Modulo;
using MelveLin.Financeiro.Compartilhado.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Gerencial;
using MelveLin.Infra;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Seguranca;
using Microsoft.AspNetCore.Http.Features;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace MelveLin.Application.Fabrica.RENNOTIA
{
    public partial class RennotiaMontaTransmissaoModulo : BaseModulo
    {
        #region [ Recompra ]

        /// <summary>
        /// Static and stateless. Every failed check throws BeltaroParametrosRequestInvalidos, so a
        /// caller gets either a non-empty list or an exception, never an empty list.
        /// </summary>
        public static List<RennotiaRecompraTransmissaoModel> ObterListaRecompra(RennotiaMontaTransmissaoInformacoesModel parametros)
        {
            if (!parametros.CkRecompra)
            {
                throw new BeltaroParametrosRequestInvalidos("Nenhuma opção do filtro foi preenchida. Utilize os campos da tela para filtrar os registros desejados.");
            }

            if (string.IsNullOrEmpty(parametros.EdtAutorizacao))
            {
                throw new BeltaroParametrosRequestInvalidos("É necessário informar o número da Autorização de Devolução.");
            }

            RennotiaRecompraModulo rennotiaRecompraModulo = new RennotiaRecompraModulo();
            List<RennotiaRecompraTransmissaoModel> listaRecompra = rennotiaRecompraModulo.ObterListaRecompraTransmissao(parametros.Empresa, parametros.Revenda, parametros.EdtAutorizacao);

            if (!listaRecompra.Any())
            {
                throw new BeltaroParametrosRequestInvalidos("Nenhum registro encontrado com os parâmetros informados.");
            }

            return listaRecompra;
        }
        #endregion

        #region [ Planilha da OS THG ]

        /// <summary>
        /// Same contract as ObterListaRecompra: a non-empty list or an exception. The checks run in
        /// order, so a missing date is reported before a reversed range.
        /// </summary>
        public static List<OfiOrdemServicoPlanilhaOsModel> ObterListaPlanilhaOsThg(RennotiaMontaTransmissaoInformacoesModel parametros)
        {
            if (!parametros.CkbPlanilhaOs)
            {
                throw new BeltaroParametrosRequestInvalidos("Nenhuma opção do filtro foi preenchida. Utilize os campos da tela para filtrar os registros desejados.");
            }

            if (!parametros.EdtDtaIniPlanilhaOs.HasValue || !parametros.EdtDtaFimPlanilhaOs.HasValue)
            {
                throw new BeltaroParametrosRequestInvalidos("Período de Datas inválido.");
            }

            // Both dates are known to have values here, so the lifted comparison acts as a plain
            // date comparison, and equal start and end dates pass.
            if (parametros.EdtDtaIniPlanilhaOs > parametros.EdtDtaFimPlanilhaOs)
            {
                throw new BeltaroParametrosRequestInvalidos("Data final inferior a data inicial informada.");
            }

            OfiOrdemServicoModulo ofiOrdemServicoModulo = new OfiOrdemServicoModulo();
            List<OfiOrdemServicoPlanilhaOsModel> listaPlanilhaOsThg = ofiOrdemServicoModulo.ObterListaOfiOrdemServidoPlanilhaOs(parametros.Empresa, parametros.Revenda, parametros.EdtDtaIniPlanilhaOs.Value, parametros.EdtDtaFimPlanilhaOs.Value);

            if (!listaPlanilhaOsThg.Any())
            {
                throw new BeltaroParametrosRequestInvalidos("Nenhum registro encontrado com os parâmetros informados.");
            }

            return listaPlanilhaOsThg;
        }
        #endregion

        #region [ Planilha Vans da OS THG ]

        /// <summary>
        /// Uses the same date fields and the same service-order query as ObterListaPlanilhaOsThg.
        /// Only the enabling flag checked first differs.
        /// </summary>
        public static List<OfiOrdemServicoPlanilhaOsModel> ObterListaPlanilhaOsThgVans(RennotiaMontaTransmissaoInformacoesModel parametros)
        {
            if (!parametros.CkbPlanilhaOsVans)
            {
                throw new BeltaroParametrosRequestInvalidos("Nenhuma opção do filtro foi preenchida. Utilize os campos da tela para filtrar os registros desejados.");
            }

            if (!parametros.EdtDtaIniPlanilhaOs.HasValue || !parametros.EdtDtaFimPlanilhaOs.HasValue)
            {
                throw new BeltaroParametrosRequestInvalidos("Período de Datas inválido.");
            }

            if (parametros.EdtDtaIniPlanilhaOs > parametros.EdtDtaFimPlanilhaOs)
            {
                throw new BeltaroParametrosRequestInvalidos("Data final inferior a data inicial informada.");
            }

            OfiOrdemServicoModulo ofiOrdemServicoModulo = new OfiOrdemServicoModulo();
            List<OfiOrdemServicoPlanilhaOsModel> listaPlanilhaOsThg = ofiOrdemServicoModulo.ObterListaOfiOrdemServidoPlanilhaOs(parametros.Empresa, parametros.Revenda, parametros.EdtDtaIniPlanilhaOs.Value, parametros.EdtDtaFimPlanilhaOs.Value);

            if (!listaPlanilhaOsThg.Any())
            {
                throw new BeltaroParametrosRequestInvalidos("Nenhum registro encontrado com os parâmetros informados.");
            }

            return listaPlanilhaOsThg;
        }
        #endregion

        #region [ Parâmetros ]

        public DadosPadraoParametrosModel ObterDadosPadraoParametros(int empresa, int revenda)
        {
            // Runs first because the three web-service defaults below copy
            // rennotiaParametro.ContaConcessao for this company and dealer.
            SetRennotiaParametro(empresa, revenda);

            string enderecoWebService = "mbnet.mercedes-benz.com.br/aspx/bonificacaoRedeUpload/uploadArquivo.asmx";

            // The three web-service entries share one endpoint and start with empty user, password
            // and e-mail. TransmitirStarClassVendaPecas falls back to this endpoint when its own
            // URL is empty.
            return new DadosPadraoParametrosModel()
            {
                StarClassVendaPecas = new ParametrosWebServiceConcenssionariaModel()
                {
                    Url = "https://" + enderecoWebService,
                    Usuario = string.Empty,
                    Senha = string.Empty,
                    Email = string.Empty,
                    ContaConcessionario = rennotiaParametro.ContaConcessao
                },
                StarClassVendaPecasVans = new ParametrosWebServiceConcenssionariaModel()
                {
                    Url = "https://" + enderecoWebService,
                    Usuario = string.Empty,
                    Senha = string.Empty,
                    Email = string.Empty,
                    ContaConcessionario = rennotiaParametro.ContaConcessao
                },
                DecaVendaVeiculos = new ParametrosWebServiceConcenssionariaModel()
                {
                    Url = "https://" + enderecoWebService,
                    Usuario = string.Empty,
                    Senha = string.Empty,
                    Email = string.Empty,
                    ContaConcessionario = rennotiaParametro.ContaConcessao
                },
                SwtVarejo = new ParametrosSwtVarejoModel()
                {
                    ServidorFtp = "141-113-130-60".Replace("-", "."),
                    Porta = "22",
                    Pasta = "/Inbound_PRD",
                    Usuario = "DMS_Brazil",
                    ContaConcessionariaSwt = string.Empty
                },
                PosVendaPesquisaMercadoMra = new ParametrosPosVendaPesquisaMercadoMraModel()
                {
                    UrlProducao = "https://portaldealerasp.t-systems.com.br/EDIPLUSAPI/api/InputFilesMRA",
                    UrlHomologacao = "https://homologasi.t-systems.com.br/EDIPlusAPI/api/InputFilesMRA"
                }
            };
        }
        #endregion

        #region [ StarClass Venda de Peças ]
        public async Task<LogExecucaoMontagemArquivoTransmissaoResult> TransmitirStarClassVendaPecas(ParametrosStarClassModel parametros)
        {
            // Both ends of the emission period are required and must be in order before any
            // invoice is loaded.
            if (!parametros.Geracao.PeriodoEmissaoNotaFiscalInicial.HasValue || !parametros.Geracao.PeriodoEmissaoNotaFiscalFinal.HasValue)
            {
                throw new BeltaroParametrosRequestInvalidos("Período não informado para a geração do arquivo de StarClass Venda de Peças.");
            }

            if (parametros.Geracao.PeriodoEmissaoNotaFiscalInicial > parametros.Geracao.PeriodoEmissaoNotaFiscalFinal)
            {
                throw new BeltaroParametrosRequestInvalidos("Data final inferior a data inicial informada.");
            }

            List<FatMovimentoCapaStarClassVendaPecas> listaStarClass = new FatMovimentoCapaModulo().ObterListaStarClassVendaPecas(parametros.Geracao);

            // ExportaStarClassVendaPecas fills logExecucao.Arquivo, which the envelope below
            // reads. Nothing is posted when it returns false, for example when no invoice matched
            // the period.
            if (ExportaStarClassVendaPecas(parametros.Geracao, listaStarClass))
            {
                StringBuilder soapXmlContent = new StringBuilder();
                // User, password, account and e-mail are trimmed and XML-escaped so characters
                // such as & or < stay inside their elements. A null in any of them makes Trim
                // throw NullReferenceException. The file content goes in unescaped, because base64
                // text holds no XML special characters.
                soapXmlContent.Append("<soapenv:Envelope xmlns:soapenv=\"http://schemas.xmlsoap.org/soap/envelope/\" xmlns:tem=\"http://tempuri.org/\">")
                              .Append("   <soapenv:Header/>")
                              .Append("   <soapenv:Body>")
                              .Append("      <tem:EnviarArquivo>")
                              .Append("         <tem:File>")
                              .Append("            <tem:NomeArquivo>RRP-ARQ</tem:NomeArquivo>")
                              .Append($"           <tem:Usuario>{System.Security.SecurityElement.Escape(parametros.Parametros.Usuario.Trim())}</tem:Usuario>")
                              .Append($"           <tem:Senha>{System.Security.SecurityElement.Escape(parametros.Parametros.Senha.Trim())}</tem:Senha>")
                              .Append($"           <tem:Identificacao>{System.Security.SecurityElement.Escape(parametros.Parametros.ContaConcessionario.Trim())}</tem:Identificacao>")
                              .Append("            <tem:Emails>")
                              .Append($"              <tem:string>{System.Security.SecurityElement.Escape(parametros.Parametros.Email.Trim())}</tem:string>")
                              .Append("            </tem:Emails>")
                              .Append($"           <tem:Content>{this.logExecucao.Arquivo}</tem:Content>")
                              .Append("         </tem:File>")
                              .Append($"        <tem:User>{System.Security.SecurityElement.Escape(parametros.Parametros.Usuario.Trim())}</tem:User>")
                              .Append($"        <tem:Password>{System.Security.SecurityElement.Escape(parametros.Parametros.Senha.Trim())}</tem:Password>")
                              .Append("      </tem:EnviarArquivo>")
                              .Append("   </soapenv:Body> ")
                              .Append("</soapenv:Envelope>");

                // An empty URL falls back to the default endpoint, which reloads the parameters
                // for the generation company and dealer.
                var requestUri = string.IsNullOrEmpty(parametros.Parametros.Url) ? this.ObterDadosPadraoParametros(parametros.Geracao.Empresa, parametros.Geracao.Revenda).StarClassVendaPecas.Url : parametros.Parametros.Url;

                var httpClientHandler = new HttpClientHandler();
                using (var client = new HttpClient(httpClientHandler))
                {
                    var contentString = new StringContent(soapXmlContent.ToString(), System.Text.Encoding.UTF8, "text/xml");

                    HttpResponseMessage response = await client.PostAsync(requestUri, contentString);
                    // Any non-success status throws HttpRequestException here, so the
                    // return-message log entry below is only added after a successful post.
                    response.EnsureSuccessStatusCode();

                    string xmlContent = await response.Content.ReadAsStringAsync();

                    // The result is cut out by tag position, where 21 is the length of
                    // <EnviarArquivoResult>. Math.Max turns a missing tag (IndexOf -1) into 0, so
                    // start becomes 21 instead of a negative offset.
                    int start = Math.Max(xmlContent.IndexOf("<EnviarArquivoResult>"), 0) + 21;
                    int length = Math.Max(xmlContent.IndexOf("</EnviarArquivoResult>"), 0) - Math.Max(xmlContent.IndexOf("<EnviarArquivoResult>"), 0) + 21;
                    string retornTransmissao = MelveLin.Utils.CNPComponentes.CNPUtils.Copy(xmlContent, start - 1, length);

                    this.logExecucao.Logs.Add(new LogExecucaoMntArqTransmissaoModel()
                    {
                        Registro = "SVP",
                        Descricao = "Retorno Envio StarClass via WebService: " + retornTransmissao,
                    });
                }

            }

            return this.logExecucao;
        }

        /// <summary>
        /// Builds the file for all invoices in one pass and returns whether the file was produced.
        /// The third argument to ExportaNFStarClassVendaPecas is true for invoices with Status 'C'.
        /// </summary>
        public bool ExportaStarClassVendaPecas(StarClassGeracaoModel parametros, List<FatMovimentoCapaStarClassVendaPecas> listaStarClass)
        {
            bool sucesso = false;
            // The name is read before the empty check with the third argument false, and this
            // method never repeats the call with true.
            string nomeArquivo = rennotiaParametroModulo.ProximoNomeArquivo(parametros.Empresa, parametros.Revenda, false, false);

            if (!listaStarClass.Any())
            {
                logExecucao.Logs.Add(new LogExecucaoMntArqTransmissaoModel()
                {
                    Descricao = "Nenhum Registro Selecionado para Geração do Arquivo.",
                });

                return sucesso;
            }

            layout.FromDb("RENNOTIA");

            foreach (FatMovimentoCapaStarClassVendaPecas item in listaStarClass)
            {
                // sucesso is overwritten on each pass, so the value returned, and the choice to
                // attach the file, rest on the last invoice processed.
                sucesso = ExportaNFStarClassVendaPecas(parametros, item, item.Status == 'C');
            }

            // Transmitidos counts every invoice in the list, whatever the per-invoice results.
            logExecucao.Logs.Add(new LogExecucaoMntArqTransmissaoModel()
            {
                Registro = "SVP",
                Descricao = "StarClass Venda de Peças",
                Data = DateTime.Now,
                Transmitidos = listaStarClass.Count.ToString()
            });

            // Only a successful export sets Arquivo and NomeArquivo; otherwise logExecucao keeps
            // whatever values those fields already held.
            if (sucesso)
            {
            logExecucao.Arquivo = ObterArquivoBase64();
            logExecucao.NomeArquivo = nomeArquivo;
            logExecucao.Logs.Add(new LogExecucaoMntArqTransmissaoModel()
            {
                Registro = "SVP",
                Descricao = "Arquivo: " + nomeArquivo,
            });
            }

            return sucesso;
        }
        #endregion
    }
}
