/*
 * Gets an access token for the uCar appraisal portal and builds portal URLs that carry it.
 * ObterToken reuses the token stored on the user while UsuariosModulo reports it active. Otherwise
 * it calls the SVT token SOAP service through ToyWebServiceModulo and saves the returned token on
 * the user. It logs a "TOK" event for each call and, when a response body exists, the request and
 * response XML. Empresa, Revenda and Usuario come from the filter constructor; the parameterless
 * constructor leaves them at zero.
 */
using MelveLin.DTO.Models.Fabrica.Selrozo;
using MelveLin.DTO.Models.Geral.Cadastro.Usuarios;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using System;
using System.Linq;

namespace MelveLin.Fabrica.Selrozo.Modulos
{
    public class uCarTokenModulo
    {
        private int Empresa { get; set; }
        private int Revenda { get; set; }
        private int Usuario { get; set; }

        public uCarTokenModulo()
        {
        }

        public uCarTokenModulo(uCarTokenModelFiltro Filtro)
        {
            Empresa = Filtro.Empresa;
            Revenda = Filtro.Revenda;
            Usuario = Filtro.Usuario;
        }
        public string ObterUrlAvalicaoComToken()
        {
            var toyParametroModulo = new ToyParametroModulo(Empresa, Revenda);
            string retorno = toyParametroModulo.ObterURLPortalAvaliacao();

            // The base is trimmed and the fixed path appended, giving
            // "base/ucar-web/integration/appraisalToolAccess.jsf?token=T". Without a token, the
            // untrimmed base comes back without the path.
            string url = retorno.Trim() + "/ucar-web/integration/appraisalToolAccess.jsf";
            string token = ObterToken();

            if (string.IsNullOrEmpty(token))
            {
                return retorno;
            }

            url = url + "?token=" + token;
            return url;

        }

        public string ObterURLAlteracaoAvaliacaouCar(string AvaliacaoFabrica)
        {

            var toyParametroModulo = new ToyParametroModulo(Empresa, Revenda);
            string retorno = toyParametroModulo.ObterURLPortalAvaliacao();

            string url = retorno.Trim() + "/ucar-web/integration/appraisalToolAccess.jsf";
            string token = ObterToken();

            if (string.IsNullOrEmpty(token))
            {
                return retorno;
            }

            // Neither the token nor the code is URL-encoded. A null AvaliacaoFabrica throws here,
            // but only after a token has been obtained.
            return $"{url}?token={token}&code={AvaliacaoFabrica.Trim()}";
        }
        /// <summary>
        /// The result is the trimmed token, or an empty or null value when the service did not
        /// succeed. ExecutaException makes local connection failures throw.
        /// </summary>
        public string ObterToken(bool ExecutaException = false)
        {
            var toyWebServiceModulo = new ToyWebServiceModulo();

            string token = "";

            UsuariosModulo usuarioModulo = new UsuariosModulo();

            // obtém o token gravado no usuário (para ganho de performance)
            if (usuarioModulo.TokenUsuarioAtivo(Usuario)) token = usuarioModulo.ObterUsuarioToken(Usuario);

            if (string.IsNullOrEmpty(token))
            {
                // inicia consumo do serviço
                var toyParametroModulo = new ToyParametroModulo(Empresa,Revenda);
                // The SVT base is joined directly to the service path, so the configured value
                // must end with a slash.
                string baseurl = toyParametroModulo.ObterURLSVT().Trim() + "svt-services/UCarAppraisalService";
                toyWebServiceModulo = new ToyWebServiceModulo(baseurl);

                var vObj = new uCarTokenModelRequest();
                vObj.Header = toyWebServiceModulo.ObterDadosHeader(Empresa,Revenda);
                vObj.User = usuarioModulo.ObterDadosUsuarioToken(Usuario);

                // monta envelope
                string SoapStr = $@"<s:Envelope xmlns:s=""http://schemas.xmlsoap.org/soap/envelope/"">
                             <s:Body xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance"" xmlns:xsd=""http://www.w3.org/2001/XMLSchema"">
                             <requestTokenService xmlns=""http://svt.selrozo.example/"">
                                 <input xmlns="""">
                                 {toyWebServiceModulo.ToyWebServiceMontaHeader(vObj.Header)}
                                 <user-name xmlns=""head"">{vObj.User.UserName}</user-name>
                                 <user-email xmlns=""head"">{vObj.User.UserEmail}</user-email>
                                 <user-document xmlns=""head"">{vObj.User.UserDocument}</user-document>
                                 </input>
                             </requestTokenService>
                             </s:Body>
                             </s:Envelope> ";

                // The SVT key travels as the KeyId header. An empty key leaves that header out.
                toyWebServiceModulo.Invoke(SoapStr, "", new ToyParametroModulo(Empresa,Revenda).ObterKeySVT());

                // Success needs both no local Exception and Status "O". A SOAP fault or proxy
                // error leaves token empty and the stored user token unchanged.
                if (string.IsNullOrEmpty(toyWebServiceModulo.Exception) && toyWebServiceModulo.Status == "O")
                {
                    var dadosTokenUsuario = new DadosTokenUsuario
                    {
                        Token = toyWebServiceModulo.ResultXML.Descendants().FirstOrDefault(o => o.Name.LocalName == "token")?.Value,
                        CreationDate = DateTime.Parse(toyWebServiceModulo.ResultXML.Descendants().FirstOrDefault(o => o.Name.LocalName == "creation-date")?.Value),
                        ExpirationDate = DateTime.Parse(toyWebServiceModulo.ResultXML.Descendants().FirstOrDefault(o => o.Name.LocalName == "expiration-date")?.Value)
                    };

                    if (dadosTokenUsuario != null)
                    {
                        //atualiza o token no usuário
                        usuarioModulo.AtualizarDadosUsuarioToken(Usuario, dadosTokenUsuario);

                        // usa o token acabado de obter
                        token = dadosTokenUsuario.Token;
                    }
                }

                // An event row is written for every service call, success or failure, using the
                // Status and error fields left by Invoke.
                var listaEventosModel = new ToyListaEventosModel
                {
                    Empresa = Empresa,
                    Revenda = Revenda,
                    Evento = "TOK", // Solicitacao de token
                    DtaEvento = DateTime.Now,
                    DtaPrimeiroEnvio = DateTime.Now,
                    DtaUltimoEnvio = DateTime.Now,
                    Status = toyWebServiceModulo.Status,
                    Tentativas = 1, // conta 1 tentativa
                    CodErro = toyWebServiceModulo.CodErro,
                    DescErro = toyWebServiceModulo.DescErro,
                    IdUsuario = Usuario
                };

                var toyListaEventosModulo = new ToyListaEventosModulo(null);
                int idEvento = toyListaEventosModulo.GravarToyListaEventos(listaEventosModel);

                // When the connection fails before any response arrives, ResultString is still
                // null, so only the event row is written.
                if (!String.IsNullOrEmpty(toyWebServiceModulo.ResultString))
                {
                    // gera XML
                    var eventosXMLModel = new ToyListaEventosXMLModel
                    {
                        IdEvento = idEvento,
                        Request = SoapStr,
                        Response = toyWebServiceModulo.ResultString
                    };
                    new ToyListaEventosXMLModulo().GravarToyListaEventosXML(eventosXMLModel);
                }
                // This runs after logging and only for local failures. Faults and proxy errors
                // never throw; they just return an empty token.
                if (ExecutaException == true && !String.IsNullOrEmpty(toyWebServiceModulo.Exception))
                {
                    throw new Exception(toyWebServiceModulo.Exception);
                }
            }
            // A null token stays null, and the URL methods treat it like an empty one.
            return token?.Trim();
        }
    }
}
