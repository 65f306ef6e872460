/*
 * Sends accounting and financial integration requests for a company branch (empresa and revenda)
 * to external web services over HTTP POST with RestSharp, and keeps FIN_TITULO rows in step with
 * them. Every method that sends a request first calls MontaConexaContabilidade. That call stores
 * in the shared ROTA field the base URL read from GER_REVENDA, and the method then appends a fixed
 * service path such as /wsIntegracaoContabil.exe/LancaContabilidade. Each method fills a parameter
 * model with the same header fields (Espelhado "N", today's date, LoginUsuario "ADMIN",
 * HabilitaMonitor "N") plus call-specific p-prefixed fields, serializes it with dates as
 * yyyy-MM-dd, and deserializes the JSON reply. Most methods treat a reply status of 9 as a service
 * error and raise an exception carrying the service message.
 */
using MelveLin.DTO.Models.Contabilidade;
using MelveLin.DTO.Models.Financeiro;
using MelveLin.ExceptionManager;
using MelveLin.Financeiro.Responses;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using Newtonsoft.Json;
using RestSharp;
using System;
using System.Linq;

namespace MelveLin.Financeiro.Modulos
{
    /// <summary>
    /// Derives from BaseModulo, which supplies the DbContext used here both to read the branch
    /// route and to update titles.
    /// </summary>
    public class ContabilidadeModulo : BaseModulo
    {
        /// <summary>
        /// Base services URL for the branch of the current call. Each public method overwrites it
        /// through MontaConexaContabilidade before building its client, and the error messages
        /// later turn it back into the stored form.
        /// </summary>
        private string ROTA;

        /// <summary>
        /// Asks the accounting service for a cross reference that matches the given cash box, bank,
        /// origin and operation filters. Returns null when the HTTP exchange does not complete, and
        /// throws with vMensagemErro when the service answers refCruzada -1.
        /// </summary>
        public BuscaRefCruzadaResponse BuscaCruzada(int empresa, int revenda, int? caixa, int? banco, int? origem, string pTipo,
                                string pOperacao, string pTipoCobranca, string pPagarReceber, int usuario)
        {
            BuscaRefCruzadaResponse vResposta = null;
            MontaConexaContabilidade(empresa, revenda);
            var client = new RestClient(ROTA + "/wsIntegracaoContabil.exe/BuscaRefCruzada");

            client.Timeout = -1;
            var request = new RestRequest(Method.POST);
            RefCruzadaModel vParametros = new RefCruzadaModel();

            vParametros.Empresa = empresa;
            vParametros.Revenda = revenda;
            vParametros.Usuario = usuario;
            vParametros.Espelhado = "N";
            vParametros.DataProcessamento = DateTime.Now.Date;
            vParametros.LoginUsuario = "ADMIN";
            vParametros.HabilitaMonitor = "N";

            vParametros.pEmpresa = empresa;
            vParametros.pRevenda = revenda;
            // A missing cash box or bank is sent as -1 rather than null. For example, caixa null
            // and banco 3 give pCaixa -1 and pBanco 3.
            if (caixa.HasValue)
            {
                vParametros.pCaixa = caixa;

            }
            else
            {
                vParametros.pCaixa = -1;

            }

            if (banco.HasValue)
            {
                vParametros.pBanco = banco;
            }
            else
            {
                vParametros.pBanco = -1;

            }

            // A null origem becomes an empty string rather than null, because ToString on an empty
            // nullable returns an empty string.
            vParametros.pOrigem = origem.ToString();
            vParametros.pTipo = pTipo;
            vParametros.pOperacao = pOperacao;
            vParametros.pTipoCobranca = pTipoCobranca;
            vParametros.pPagarReceber = pPagarReceber;

            // DateFormatString sends DataProcessamento as a date only, in yyyy-MM-dd form. Every
            // other method in this class serializes with the same setting.
            string jsonString = Newtonsoft.Json.JsonConvert.SerializeObject(vParametros, Formatting.None,
                new JsonSerializerSettings
                {
                    DateFormatString = "yyyy-MM-dd",
                });
            request.AddJsonBody(jsonString);
            // Execute reports transport failures through ResponseStatus instead of throwing, so
            // the check below decides whether any reply arrived.
            IRestResponse response = client.Execute(request);

            if (response.ResponseStatus == ResponseStatus.Completed)
            {
                vResposta = Newtonsoft.Json.JsonConvert.DeserializeObject<BuscaRefCruzadaResponse>(response.Content);

                // refCruzada -1 is this service's failure marker. The message is raised as an
                // exception instead of being returned to the caller.
                if (vResposta.refCruzada == -1)
                {
                    throw new Exception(vResposta.vMensagemErro);
                }
            }

            return vResposta;

        }

        /// <summary>
        /// Posts an accounting entry request. The optional parameters default to the text "null"
        /// for pIdentificador and to 0 or an empty string for the others. dataContabil is set on
        /// the model only when supplied; otherwise pDataContabil is left unset.
        /// </summary>
        public ContabilidadeResponse LancaContabilidade(int empresa,
                                                        int revenda,
                                                        int usuario,
                                                        int operacao,
                                                        int operacaoTitulo,
                                                        string tipo,
                                                        string pIdentificador = "null",
                                                        int pLctoInicial = 0,
                                                        string pDuplicata = "",
                                                        Int64 pRefCruzada = 0,
                                                        string pTitulo = "",
                                                        int pLctoOrigem = 0,
                                                        DateTime? dataContabil = null)
        {

            MontaConexaContabilidade(empresa, revenda);
            var client = new RestClient(ROTA + "/wsIntegracaoContabil.exe/LancaContabilidade");
            client.Timeout = -1;
            var request = new RestRequest(Method.POST);

            LancaContabilidadeModel jsonParam = new LancaContabilidadeModel();
            jsonParam.Empresa = empresa;
            jsonParam.Revenda = revenda;
            jsonParam.Usuario = usuario;
            jsonParam.Espelhado = "N";
            jsonParam.DataProcessamento = DateTime.Now.Date;
            jsonParam.LoginUsuario = "ADMIN";
            jsonParam.HabilitaMonitor = "N";

            jsonParam.pTipo = tipo;
            jsonParam.pEmpresa = empresa;
            jsonParam.pRevenda = revenda;
            jsonParam.pOperacao = operacao;
            jsonParam.pOperacaoTitulo = operacaoTitulo;
            jsonParam.pUsuario = usuario;
            jsonParam.pIdentificador = pIdentificador;
            jsonParam.pLctoInicial = pLctoInicial;
            jsonParam.pDuplicata = pDuplicata;
            jsonParam.pRefCruzada = pRefCruzada;
            jsonParam.pTitulo = pTitulo;
            jsonParam.pLctoOrigem = pLctoOrigem;
            if (dataContabil.HasValue)
            {
                jsonParam.pDataContabil = dataContabil;
            }

            string jsonString = Newtonsoft.Json.JsonConvert.SerializeObject(jsonParam, Formatting.None, new JsonSerializerSettings { DateFormatString = "yyyy-MM-dd" });

            request.AddJsonBody(jsonString);

            // Starts as an empty response, so the method still returns an object when the exchange
            // does not complete or an exception reaches the catch.
            ContabilidadeResponse vResposta = new ContabilidadeResponse();

            try
            {
                IRestResponse response = client.Execute(request);

                if (response.ResponseStatus == ResponseStatus.Completed)
                {
                    vResposta = Newtonsoft.Json.JsonConvert.DeserializeObject<ContabilidadeResponse>(response.Content);

                    // A status 0 reply with an empty message causes the same request to be sent
                    // once more. That second reply replaces the first, whatever it holds.
                    if (vResposta.status == 0 && vResposta.mensagem == "")
                    {
                        response = client.Execute(request);
                        vResposta = Newtonsoft.Json.JsonConvert.DeserializeObject<ContabilidadeResponse>(response.Content);
                    }

                    // Status 9 signals a service-side error and is raised as a BeltaroException
                    // with the service message.
                    if (vResposta.status == 9)
                    {
                        throw new BeltaroException(vResposta.mensagem);
                    }

                }
                return vResposta;
            }
            catch (Exception ex)
            {
                // Errors from execution or deserialization are written to the console. The method
                // then returns the response it holds at that point.
                Console.WriteLine("Erro durante a execução da requisição Lança Contabilidade: " + ex.Message);
            }

            return vResposta;
        }

        /// <summary>
        /// Posts a cash and bank posting request to the financial service. It returns only the
        /// status code from the reply, not the whole reply object.
        /// </summary>
        public int LancaCaixaBancos(int empresa, int revenda, int pRevendaTitulo, int usuario,
            int operacao, int operacaoPagamento, int pNrPagamento,
            DateTime dataLancamento, string tipoIntegracao,
            int ppUsuario = 0, Int64 ppTitulo = 0, string ppDuplicata = "", string ppTipo = "")
        {

            MontaConexaContabilidade(empresa, revenda);
            var client = new RestClient(ROTA + "/wsIntegracaoFinanceira.exe/LancaCaixaBancos");
            client.Timeout = -1;
            var request = new RestRequest(Method.POST);

            LancaCaixaBancoModel jsonParam = new LancaCaixaBancoModel();
            jsonParam.Empresa = empresa;
            jsonParam.Revenda = revenda;
            jsonParam.Usuario = usuario;

            jsonParam.Espelhado = "N";
            jsonParam.DataProcessamento = DateTime.Now.Date;
            jsonParam.LoginUsuario = "ADMIN";
            jsonParam.HabilitaMonitor = "N";

            jsonParam.pEmpresa = empresa;
            jsonParam.pRevenda = revenda;
            // The route and the header use revenda, while pRevendaTitulo is passed separately. The
            // title's branch value can therefore differ from the branch whose route is called.
            jsonParam.pRevendaTitulo = pRevendaTitulo;
            jsonParam.pOperacao = operacao;
            jsonParam.pOperacaoPagamento = operacaoPagamento;
            jsonParam.pNrPagamento = pNrPagamento;
            jsonParam.pTipoIntegracao = tipoIntegracao;
            // The yyyy-MM-dd format below also applies to this field, so any time of day in
            // dataLancamento is dropped and only the date reaches the service.
            jsonParam.pDataLancamento = dataLancamento;
            jsonParam.ppUsuario = ppUsuario;
            jsonParam.ppTitulo = ppTitulo;
            jsonParam.ppDuplicata = ppDuplicata;
            jsonParam.ppTipo = ppTipo;


            string jsonString = Newtonsoft.Json.JsonConvert.SerializeObject(jsonParam, Formatting.None, new JsonSerializerSettings { DateFormatString = "yyyy-MM-dd" });

            request.AddJsonBody(jsonString);

            ContabilidadeResponse vResposta = new ContabilidadeResponse();

            try
            {
                IRestResponse response = client.Execute(request);

                if (response.ResponseStatus == ResponseStatus.Completed)
                {
                    vResposta = Newtonsoft.Json.JsonConvert.DeserializeObject<ContabilidadeResponse>(response.Content);

                    // Same single resend as in LancaContabilidade when the first reply carries
                    // status 0 and an empty message.
                    if (vResposta.status == 0 && vResposta.mensagem == "")
                    {
                        response = client.Execute(request);
                        vResposta = Newtonsoft.Json.JsonConvert.DeserializeObject<ContabilidadeResponse>(response.Content);
                    }

                    if (vResposta.status == 9)
                    {
                        throw new BeltaroException(vResposta.mensagem);
                    }

                }
                // The caller receives only the numeric status; any message from the service is not
                // returned.
                return vResposta.status;
            }
            catch (Exception ex)
            {
                Console.WriteLine("Erro durante a execução da requisição Lança Caixa e Bancos: " + ex.Message);
            }

            // Reached only after an exception. The ?? covers a deserialization that produced null
            // and falls back to the status of a fresh response.
            return (vResposta ?? new ContabilidadeResponse()).status;
        }

        /// <summary>
        /// Creates an advance title through the financial service from adiantamentoTEF, then writes
        /// the request's historico onto the created title in FIN_TITULO. It throws when no HTTP
        /// status was received at all. It returns null when the exchange fails with some other
        /// status code.
        /// </summary>
        public CriaAdiantamentoTEFResponse CriaAdiantamentoTEF(AdiantamentoTefModel adiantamentoTEF)
        {

            // The route is chosen by the PEmpresa and PRevenda of the model, which also fill the
            // header and p fields below.
            MontaConexaContabilidade(adiantamentoTEF.PEmpresa, adiantamentoTEF.PRevenda);
            var vClient = new RestClient(ROTA + "/wsIntegracaoFinanceira.exe/CriaAdiantamentoTEF");
            vClient.Timeout = -1;
            var vRequest = new RestRequest(Method.POST);

            CriaAdiantamentoTEFModel vParametro = new CriaAdiantamentoTEFModel();
            vParametro.Empresa = adiantamentoTEF.PEmpresa;
            vParametro.Revenda = adiantamentoTEF.PRevenda;
            vParametro.Usuario = adiantamentoTEF.PUsuario;

            vParametro.Espelhado = "N";
            vParametro.DataProcessamento = System.DateTime.Now.Date;
            vParametro.LoginUsuario = "ADMIN";
            vParametro.HabilitaMonitor = "N";

            vParametro.pEmpresa = adiantamentoTEF.PEmpresa;
            vParametro.pRevenda = adiantamentoTEF.PRevenda;
            vParametro.pOperacao = adiantamentoTEF.POperacao;
            vParametro.pCliente = adiantamentoTEF.PCliente;
            vParametro.pBanco = adiantamentoTEF.PBanco;
            vParametro.pUsuario = adiantamentoTEF.PUsuario;
            vParametro.pNroLote = adiantamentoTEF.PNroLote;
            vParametro.pParcelas = adiantamentoTEF.PParcelas;
            vParametro.pOrigem = adiantamentoTEF.POrigem;
            vParametro.pDepartamento = adiantamentoTEF.PDepartamento;
            vParametro.pValor = adiantamentoTEF.PValor;
            vParametro.pHistorico = adiantamentoTEF.PHistorico;
            vParametro.pDataOperacao = adiantamentoTEF.PDataOperacao;
            vParametro.pOrigemCartao = adiantamentoTEF.POrigemCartao;
            vParametro.pPixStoneBanking = adiantamentoTEF.PixStoneBanking;
            vParametro.pGrupo = adiantamentoTEF.PGrupo;
            vParametro.pTransacao = adiantamentoTEF.PTransacao;
            // A null payment condition or admin fee is sent as -1. A fee of 2.5, for example, is
            // sent as the decimal 2.5.
            vParametro.pCondPag = adiantamentoTEF.PCondPag == null ? -1 : adiantamentoTEF.PCondPag;
            vParametro.pTaxaAdmin = adiantamentoTEF.PTaxaAdmin == null ? -1 : (decimal)adiantamentoTEF.PTaxaAdmin;

            string jsonString = Newtonsoft.Json.JsonConvert.SerializeObject(vParametro, Formatting.None, new JsonSerializerSettings { DateFormatString = "yyyy-MM-dd" });

            vRequest.AddJsonBody(jsonString);

            IRestResponse vResponse = vClient.Execute(vRequest);
            CriaAdiantamentoTEFResponse vResposta = null;

            if (vResponse.ResponseStatus == ResponseStatus.Completed)
            {
                vResposta = Newtonsoft.Json.JsonConvert.DeserializeObject<CriaAdiantamentoTEFResponse>(vResponse.Content);

                // Status 9 raises a plain Exception before the history update, so no FIN_TITULO
                // row is changed in that case.
                if (vResposta.Status == 9)
                {
                    throw new Exception(vResposta.Mensagem);
                }

                // Finds the new title by the pTitulo from the reply, together with the request's
                // empresa, revenda, operation, client and type AD. It then overwrites HISTORICO
                // with pHistorico from the request.
                var updateHistorico =
                            @"UPDATE FIN_TITULO 
                                SET 
                                HISTORICO = :Historico
                                WHERE EMPRESA = :Empresa AND REVENDA = :Revenda AND TITULO = :Titulo AND OPERACAO = :Operacao AND CLIENTE = :Cliente AND TIPO = :Tipo";

                this.DbContext.Execute(updateHistorico, new { Empresa = vParametro.pEmpresa, Revenda = vParametro.pRevenda, Titulo = vResposta.pTitulo, Operacao = vParametro.pOperacao, Cliente = vParametro.pCliente, Tipo = "AD", Historico = vParametro.pHistorico });
            }
            else if (((int)vResponse.StatusCode) == 0)
            {
                // Reverses the "MelveLinPrincipal" to "Services" swap done in GerarRotaDms, so the
                // message shows the URL exactly as stored in GER_REVENDA.
                throw new BeltaroException("Rota cadastrada do MelveLin inacessível. Rota cadastrada " + ROTA.Replace("Services", "MelveLinPrincipal") + ".  Acesse a tela Manutenção de Empresas e Revendas, e confirme o campo 'URL MelveLin (Web)' "
                                            , null, 412);
            }
            // Holds the deserialized reply on success. It is null when the exchange did not
            // complete but an HTTP status code was received.
            return vResposta;

        }

        /// <summary>
        /// Deletes AD-type titles that match the four keys. It runs through Conexao.GetInstance()
        /// instead of this module's DbContext and does not touch ROTA.
        /// </summary>
        public void RemoverRegistro(int empresa, int revenda, int titulo, int operacao)
        {
            // Only rows with TIPO 'AD' are removed. CriaAdiantamentoTEF writes its history to rows
            // of this same type.
            var query = @"DELETE FROM FIN_TITULO 
                                   WHERE TIPO = 'AD' AND
                                         EMPRESA = :empresa AND
                                         REVENDA = :revenda AND 
                                         TITULO = :titulo AND 
                                         OPERACAO = :operacao";
            Conexao.GetInstance().Execute(query, new { empresa = empresa, revenda = revenda, titulo = titulo, operacao = operacao });
        }

        /// <summary>
        /// Must run before any client is built, because every service URL is ROTA plus a path. An
        /// unknown branch makes GerarRotaDms throw before any request is sent.
        /// </summary>
        private void MontaConexaContabilidade(int Empresa, int Revenda)
        {
            this.ROTA = GerarRotaDms(Empresa, Revenda);
        }

        /// <summary>
        /// Reads the branch web URL from GER_REVENDA and turns it into the services URL by
        /// replacing "MelveLinPrincipal" with "Services"; for example, ".../MelveLinPrincipal"
        /// becomes ".../Services". It throws when no row exists or the stored URL is empty.
        /// </summary>
        private string GerarRotaDms(int Empresa, int Revenda)
        {
            string queryRota = "SELECT gr.URL_MELVELIN from GER_REVENDA gr where empresa = :Empresa and revenda = :Revenda";
            // The null-conditional Replace lets a missing row yield null instead of throwing, so
            // the empty check below handles both a missing row and an empty URL.
            var url = this.DbContext
                .ExecuteScalar<string>(queryRota, new { Empresa = Empresa, Revenda = Revenda })
                ?.Replace("MelveLinPrincipal", "Services");


            if (string.IsNullOrEmpty(url))
            {
                throw new Exception("Rota não encontrada");
            }

            return url;
        }

        /// <summary>
        /// Asks the accounting service to integrate an operation. Unlike the other calls, it also
        /// checks the HTTP status text and treats anything other than "OK" as an unreachable route.
        /// </summary>
        public ContabilidadeResponse IntegraContabilidade(int empresa,
                                                    int revenda,
                                                    int usuario,
                                                    long operacao,
                                                    string tipo,
                                                    long pLctoInicial = 0,
                                                    long documento = 0,
                                                    bool vlrLiquido = false,
                                                    bool abaterIss = false,
                                                    bool abaterPcc = false)
        {

            MontaConexaContabilidade(empresa, revenda);
            var client = new RestClient(ROTA + "/wsIntegracaoContabil.exe/IntegraContabilidade");
            client.Timeout = -1;
            var request = new RestRequest(Method.POST);

            CTBIntegraContabilidadeModel jsonParam = new CTBIntegraContabilidadeModel();
            jsonParam.Empresa = empresa;
            jsonParam.Revenda = revenda;
            jsonParam.Usuario = usuario;
            jsonParam.Espelhado = "N";
            jsonParam.DataProcessamento = DateTime.Now.Date;
            jsonParam.LoginUsuario = "ADMIN";
            jsonParam.HabilitaMonitor = "N";

            jsonParam.pTipo = tipo;
            jsonParam.pUsuario = usuario;
            jsonParam.pEmpresa = empresa;
            jsonParam.pRevenda = revenda;
            jsonParam.pOperacao = operacao;
            jsonParam.pLctoInicial = pLctoInicial;
            jsonParam.pDocumento = documento;
            jsonParam.pVlrLiquido = vlrLiquido;
            jsonParam.pAbaterIss = abaterIss;
            jsonParam.pAbaterPCC = abaterPcc;

            string jsonString = Newtonsoft.Json.JsonConvert.SerializeObject(jsonParam, Formatting.None, new JsonSerializerSettings { DateFormatString = "yyyy-MM-dd" });

            request.AddJsonBody(jsonString);

            IRestResponse response = client.Execute(request);

            ContabilidadeResponse vResposta = null;

            if (response.ResponseStatus == ResponseStatus.Completed)
            {
                // A completed exchange whose status text is not "OK" raises a BeltaroException
                // with code 412 and the route in its stored form. For example, a 404 reply has the
                // text "Not Found" and takes this path.
                if (response.StatusDescription.Equals("OK"))
                {
                    vResposta = Newtonsoft.Json.JsonConvert.DeserializeObject<ContabilidadeResponse>(response.Content);
                    if (vResposta.status == 9)
                    {
                        // Here status 9 takes its message from vMensagemRetorno, whereas
                        // LancaContabilidade uses mensagem.
                        throw new Exception(vResposta.vMensagemRetorno);
                    }
                }
                else
                {
                    throw new BeltaroException("Nota cadastrada mas problemas na integracao Contabil devido a Rota cadastrada do MelveLin inacessível. " + ROTA.Replace("Services", "MelveLinPrincipal") + ". "
                                            , null, 412);
                }
            }
            // Null when the exchange did not complete; otherwise the deserialized reply.
            return vResposta;
        }

        /// <summary>
        /// Asks the financial service to integrate an invoice (NotaFatura) for fatOperacao. The
        /// flow matches IntegraContabilidade but without the status-text check, so any completed
        /// reply is deserialized.
        /// </summary>
        public ContabilidadeResponse IntegraFinanceiro(int empresa,
                                                     int revenda,
                                                     int fatOperacao,
                                                     string NotaFatura,
                                                     string tipoIntegracao,
                                                     int usuario
                                                     )
        {

            MontaConexaContabilidade(empresa, revenda);
            var client = new RestClient(this.ROTA + "/wsIntegracaoFinanceira.exe/IntegraFinanceiro");
            client.Timeout = -1;
            var request = new RestRequest(Method.POST);

            FINIntegraFinanceiroModel jsonParam = new FINIntegraFinanceiroModel();
            jsonParam.Empresa = empresa;
            jsonParam.Revenda = revenda;
            jsonParam.Usuario = usuario;
            jsonParam.Espelhado = "N";
            jsonParam.DataProcessamento = DateTime.Now.Date;
            jsonParam.LoginUsuario = "ADMIN";
            jsonParam.HabilitaMonitor = "N";

            jsonParam.pUsuario = usuario;
            jsonParam.pEmpresa = empresa;
            jsonParam.pRevenda = revenda;
            jsonParam.pFatOperacao = fatOperacao;
            jsonParam.pNotaFatura = NotaFatura;
            jsonParam.pTipoIntegracao = tipoIntegracao;

            string jsonString = Newtonsoft.Json.JsonConvert.SerializeObject(jsonParam, Formatting.None, new JsonSerializerSettings { DateFormatString = "yyyy-MM-dd" });

            request.AddJsonBody(jsonString);

            IRestResponse response = client.Execute(request);
            ContabilidadeResponse vResposta = null;

            if (response.ResponseStatus == ResponseStatus.Completed)
            {
                vResposta = Newtonsoft.Json.JsonConvert.DeserializeObject<ContabilidadeResponse>(response.Content);
                if (vResposta.status == 9)
                {
                    // Status 9 is raised with vMensagemRetorno as the message, as in
                    // IntegraContabilidade.
                    throw new Exception(vResposta.vMensagemRetorno);
                }
            }
            // Null when the exchange did not complete, so callers must check before reading the
            // reply's fields.
            return vResposta;
        }

    }
}
