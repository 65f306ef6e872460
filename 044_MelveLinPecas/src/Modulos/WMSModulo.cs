/*
 * Talks to a WMS HTTP API on behalf of one Empresa and Revenda. Each operation method looks up
 * that revenda's WMS IP, port and CNPJ in GER_REVENDA, copies the IP and port into the request
 * model and posts it through Requisicao. Requisicao first fetches a fresh token and then sends the
 * Authorization and CNPJ headers. Responses are read as a JSON string and returned unchanged,
 * except in ConsultaSituacaoPedido, which maps status codes to labels. UtilizaIntegracaoWMS
 * reports whether the revenda has the integration switched on.
 */
using MelveLin.DTO.Models.Pecas.IntegracaoWMSModel;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using Newtonsoft.Json;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelveLin.Pecas.Modulos
{
    public class WMSModulo : BaseModulo
    {
        /// <summary>
        /// Every endpoint path is appended to this base address, for both the client and the
        /// request.
        /// </summary>
        const string urlWMS = "https://wms-api.example";

        /// <summary>
        /// Any non-success response becomes a BeltaroException carrying the body and the HTTP
        /// status code; a null wms sends no body.
        /// </summary>
        private IRestResponse Requisicao(string url, Method metodo, object wms, string cnpj)
        {
            var client = new RestClient(urlWMS + url);
            var request = new RestRequest(urlWMS + url, metodo);
            // GetToken runs on every call, so each operation makes an extra token request, and a
            // token failure throws before the main request is sent; a null access_token goes out
            // as an empty header.
            request.AddHeader("Authorization", GetToken().access_token ?? "");
            request.AddHeader("CNPJ", cnpj);

            if (wms != null)
                request.AddJsonBody(wms);

            var retorno = client.Execute(request);
            // IsSuccessful is false both for non-2xx statuses and for transport errors, and in the
            // latter case StatusCode is 0.
            if (!retorno.IsSuccessful)
                throw new BeltaroException(retorno.Content, (int)retorno.StatusCode);

            return retorno;
        }
        /// <summary>
        /// Posts the conexao.dat credentials to the token endpoint; a failed request surfaces as an
        /// invalid-parameters exception rather than carrying the HTTP status.
        /// </summary>
        public Token GetToken()
        {
            const string url = "/Api/Token";
            var client = new RestClient(urlWMS + url);
            var request = new RestRequest(urlWMS + url, Method.POST);
            request.AddJsonBody(new { userWMS = MelveLin.Infra.ConexaoDatModelFactory.TagConexaoDatParam("USUARIO_WMS"), passWMS = MelveLin.Infra.ConexaoDatModelFactory.TagConexaoDatParam("SENHA_WMS") });
            var retorno = client.Execute(request);
            if (!retorno.IsSuccessful)
                throw new BeltaroParametrosRequestInvalidos("Falha ao solicitar o token.");

            // access_token from this Token is what Requisicao puts in the Authorization header.
            return JsonConvert.DeserializeObject<Token>(retorno.Content);
        }

        /// <summary>
        /// Sets IpWms and Porta on the caller's own model before posting, so the model is changed
        /// in place.
        /// </summary>
        public string CadastroNovoItem(CadastroNovoItemWMSModel model, int empresa, int revenda)
        {
            const string url = "/Api/Entrada/CadastrarItemWMS";
            var acesso = BuscaIpPortaWms(empresa, revenda);
            model.IpWms = acesso.IpWms;
            model.Porta = acesso.Porta;
            var metodo = Method.POST;
            var cnpj = BuscaCNPJ(empresa, revenda);
            var content = Requisicao(url, metodo, model, cnpj).Content;
            // The body is parsed as a JSON string, so a quoted body such as "OK" yields OK without
            // the quotes.
            var retorno = JsonConvert.DeserializeObject<String>(content);
            return retorno;

        }
        public string NotaFiscalWMS(NotaFiscalWMSModel model, int empresa, int revenda)
        {
            const string url = "/Api/Entrada/NotaFiscalEntradaWMS";
            var acesso = BuscaIpPortaWms(empresa, revenda);
            model.IpWms = acesso.IpWms;
            model.Porta = acesso.Porta;
            var metodo = Method.POST;
            var cnpj = BuscaCNPJ(empresa, revenda);
            var content = Requisicao(url, metodo, model, cnpj).Content;
            var retorno = JsonConvert.DeserializeObject<String>(content);
            return retorno;
        }
        public string ConfirmaRecebimento(ConfirmaRecebimentoWMSModel model, int empresa, int revenda)
        {
            const string url = "/Api/Entrada/ConfirmaRecebimentoWMS";
            var acesso = BuscaIpPortaWms(empresa, revenda);
            model.IpWms = acesso.IpWms;
            model.Porta = acesso.Porta;
            var metodo = Method.POST;
            var cnpj = BuscaCNPJ(empresa, revenda);
            var content = Requisicao(url, metodo, model, cnpj).Content;
            var retorno = JsonConvert.DeserializeObject<String>(content);
            return retorno;

        }
        public string CriaPedidoWMS(CriaPedidoWMSModel model, int empresa, int revenda)
        {
            const string url = "/Api/Saida/SaidaWMS";
            var acesso = BuscaIpPortaWms(empresa, revenda);
            model.IpWms = acesso.IpWms;
            model.Porta = acesso.Porta;
            var metodo = Method.POST;
            var cnpj = BuscaCNPJ(empresa, revenda);
            var content = Requisicao(url, metodo, model, cnpj).Content;
            var retorno = JsonConvert.DeserializeObject<String>(content);
            return retorno;
        }
        /// <summary>
        /// Returns an empty string when BuscaIpPortaWms returns null, when the contato has no
        /// romaneios, or when no response is a known code.
        /// </summary>
        public string ConsultaSituacaoPedido(int empresa, int revenda, long contato)
        {
            const string url = "/Api/Saida/ConsultaPedidoWMS";
            string retornoStatus = "";

            var acesso = BuscaIpPortaWms(empresa, revenda);
            if (acesso != null)
            {
                var pedidosGeradosPeloWMS = buscaListaDePedidos(empresa, revenda, contato);
                var model = new ConsultaSituacaoPedidoWMSModel();
                // Queries each distinct romaneio of the contato in turn and stops at the first
                // reply that maps to a status; with romaneios 10 and 11, a reply of "100" for 10
                // is passed over and "600" for 11 gives COLETADO.
                foreach (var item in pedidosGeradosPeloWMS)
                {
                    // One model instance is reused, and NumeroExterno is overwritten on each pass;
                    // ReferenciaCliente joins the codes with a dot, so Empresa 1 and Revenda 2
                    // give "1.2".
                    model.ReferenciaCliente = empresa.ToString() + "." + revenda.ToString();
                    model.NumeroExterno = item.Romaneio.ToString();
                    model.IpWms = acesso.IpWms;
                    model.Porta = acesso.Porta;
                    var metodo = Method.POST;
                    var cnpj = BuscaCNPJ(empresa, revenda);
                    var content = Requisicao(url, metodo, model, cnpj).Content;
                    var retorno = JsonConvert.DeserializeObject<String>(content);

                    // "300" and "0" both map to PARADO; any other unlisted code leaves
                    // retornoStatus empty, so the loop goes on.
                    if (retorno == "300" || retorno == "0")
                        retornoStatus = "PARADO";

                    if (retorno == "500")
                        retornoStatus = "EM ANDAMENTO";

                    if (retorno == "600")
                        retornoStatus = "COLETADO";

                    if (retorno == "700")
                        retornoStatus = "FINALIZADO";

                    if (retorno == "800")
                        retornoStatus = "CANCELADO";

                    if (!string.IsNullOrEmpty(retornoStatus))
                        break;
                }
            }
            return retornoStatus;
        }
        public string CancelaPedido(CancelaPedidoWMSModel model, int empresa, int revenda)
        {
            const string url = "/Api/Saida/CancelamentoWMS";
            var acesso = BuscaIpPortaWms(empresa, revenda);
            model.IpWms = acesso.IpWms;
            model.Porta = acesso.Porta;
            var metodo = Method.POST;
            var cnpj = BuscaCNPJ(empresa, revenda);
            var content = Requisicao(url, metodo, model, cnpj).Content;
            var retorno = JsonConvert.DeserializeObject<String>(content);
            return retorno;
        }
        public string ConsultarQuantidadeDoPedido(PedidoQuantidade model, int empresa, int revenda)
        {
            const string url = "/Api/Saida/ConsultaQuantidadePedidoWMS";
            var acesso = BuscaIpPortaWms(empresa, revenda);
            model.IpWms = acesso.IpWms;
            model.Porta = acesso.Porta;
            var metodo = Method.POST;
            var cnpj = BuscaCNPJ(empresa, revenda);
            var content = Requisicao(url, metodo, model, cnpj).Content;
            var retorno = JsonConvert.DeserializeObject<String>(content);
            return retorno;
        }
        public string InsereChaveNfe(InsereChaveNfeWMSModel model, int empresa, int revenda)
        {
            const string url = "/Api/Saida/EscaneandoNotaFiscalWMS";
            var acesso = BuscaIpPortaWms(empresa, revenda);
            model.IpWms = acesso.IpWms;
            model.Porta = acesso.Porta;
            var metodo = Method.POST;
            var cnpj = BuscaCNPJ(empresa, revenda);
            var content = Requisicao(url, metodo, model, cnpj).Content;
            var retorno = JsonConvert.DeserializeObject<String>(content);
            return retorno;
        }
        /// <summary>
        /// True when at least one GER_REVENDA row for the pair has USAR_INTEGRACAO_WMS = 'S'; no
        /// row, or any other flag value, gives false.
        /// </summary>
        public bool UtilizaIntegracaoWMS(int empresa, int revenda)
        {
            string sql = $@"SELECT count(0) 
                         FROM GER_REVENDA 
                         WHERE EMPRESA = :empresa 
                         AND Revenda = :revenda 
                         AND USAR_INTEGRACAO_WMS = 'S' ";

            if (DbContext.ExecuteScalar<int>(sql, new { empresa, revenda }) > 0)
                return true;
            else
                return false;
        }
        /// <summary>
        /// DISTINCT collapses repeated romaneio numbers, so ConsultaSituacaoPedido queries each one
        /// only once.
        /// </summary>
        private IList<DadosPedidos> buscaListaDePedidos(int empresa, int revenda, long contato)
        {
            var sql = @"select
                            distinct romaneio AS Romaneio
                           from 
                            pec_romaneio
                           where
                            empresa = :empresa
                           and
                            revenda = :revenda
                           and 
                            contato = :contato";
            return DbContext.ObterLista<DadosPedidos>(sql, new { empresa, revenda, contato });
        }
        /// <summary>
        /// The Porta and IpWms aliases match AcessoWms's properties, which the operation methods
        /// copy into each request model.
        /// </summary>
        private AcessoWms BuscaIpPortaWms(int empresa, int revenda)
        {
            string sql = $@"SELECT 
	                        PORTA_WMS AS Porta,
	                        IP_WMS AS IpWms
                        FROM 
	                        ger_revenda
                        WHERE 
	                        empresa = :empresa
                        AND 
	                        revenda = :revenda";
            return DbContext.Obter<AcessoWms>(sql, new { empresa, revenda });
        }
        /// <summary>
        /// The CNPJ read here goes out as the CNPJ header of every operation request.
        /// </summary>
        private string BuscaCNPJ(int empresa, int revenda)
        {
            string sql = $@"SELECT 
	                        CNPJ
                        FROM 
	                        ger_revenda
                        WHERE 
	                        empresa = :empresa
                        AND 
	                        revenda = :revenda";
            return DbContext.ObterScalar<string>(sql, new { empresa, revenda });

        }
    }

}
