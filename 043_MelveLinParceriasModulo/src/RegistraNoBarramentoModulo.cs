using MelveLin.DTO.Models.Geral;
using MelveLin.ExceptionManager;
using MelveLin.Infra;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.Geral;
using Newtonsoft.Json;
using RestSharp;
using System.Diagnostics;
using System.Globalization;

namespace MelveLin.Parcerias.Modulo
{
    /// <summary>
    /// Binds and unbinds this installation on the message bus for a partner process (e.g. "uber"),
    /// so the bus forwards the partner's events to it, and reports event values. The bus address is
    /// URL_BARRAMENTO in conexao.dat, or the bus DNS address; the sandbox bus answers under "sandbox/".
    /// The bus is reached with the installation's default login (conexao.dat).
    /// </summary>
    public class RegistraNoBarramentoModulo : BaseModulo
    {
        public const string TagUrlBarramento = "URL_BARRAMENTO";

        private readonly bool _sandBox;

        public RegistraNoBarramentoModulo(bool sandBox) : base()
        {
            _sandBox = sandBox;
        }

        private string EnderecoBarramento
        {
            get
            {
                string url = ConexaoDatModelFactory.TagConexaoDatParam(TagUrlBarramento);
                url = (string.IsNullOrWhiteSpace(url) ? GeralUtils.EnderecoBarramentoDNS : url).TrimEnd('/') + "/";
                return _sandBox ? url + "sandbox/" : url;
            }
        }

        private UserModel Credenciais => new UserModel { Username = ConexaoDat?.LoginPadrao, Password = ConexaoDat?.SenhaPadrao };

        /// <summary>
        /// Sends one request to the bus; a status other than success throws with the bus's
        /// message (412), otherwise the body is returned.
        /// </summary>
        private string Envia(string recurso, Method metodo, object corpo)
        {
            var client = new RestClient(EnderecoBarramento + recurso);
            var request = new RestRequest(metodo);
            request.AddHeader("Content-Type", "application/json");
            if (corpo != null)
            {
                request.AddParameter("application/json", JsonConvert.SerializeObject(corpo), ParameterType.RequestBody);
            }

            IRestResponse response = client.Execute(request);
            if (!response.IsSuccessful)
            {
                string mensagem = response.ErrorMessage ?? response.Content;
                try
                {
                    BusBaseResponse erro = string.IsNullOrEmpty(response.Content) ? null : JsonConvert.DeserializeObject<BusBaseResponse>(response.Content);
                    mensagem = erro?.ErrorMessage ?? mensagem;
                }
                catch (JsonException)
                {
                }
                throw new BeltaroException($"Barramento: falha em {recurso} ({(int)response.StatusCode}) {mensagem}", new StackTrace(true), 412);
            }

            return response.Content;
        }

        private BusBindModel MontaRegistro(BusConnectorModel model)
        {
            string urlMelveLin = ContextRequest.GetServerPath();
            return new BusBindModel
            {
                CredenciaisDoCliente = Credenciais,
                Company = $"{model.Empresa}.{model.Revenda}",
                Empresa = model.Empresa,
                NomeProcesso = model.NomeProcesso,
                UrlMelveLin = urlMelveLin,
                UrlMelveLinWebApp = urlMelveLin,
                UuidDoEvento = model.EventoUuid,
                InfoAdicional = model.InfoAdicional
            };
        }

        /// <summary>
        /// The bus's own description of its routes and processes.
        /// </summary>
        public object GetIInfo()
        {
            string conteudo = Envia("Info", Method.GET, null);
            return string.IsNullOrEmpty(conteudo) ? null : JsonConvert.DeserializeObject(conteudo);
        }

        /// <summary>
        /// Binds the process (and the event, when EventoUuid is given) of the dealership to this
        /// installation; returns the bus's answer.
        /// </summary>
        public string SolicitaRegistro(BusConnectorModel model)
        {
            return Envia("Bind", Method.POST, MontaRegistro(model));
        }

        /// <summary>
        /// Removes the binding made by SolicitaRegistro; returns the bus's answer.
        /// </summary>
        public string RevogaRegistro(BusConnectorModel model)
        {
            return Envia("Revoke", Method.POST, MontaRegistro(model));
        }

        /// <summary>
        /// Reports the final value of an event (the fare of a completed trip) to the bus.
        /// </summary>
        public string AtualizaValorFinalDaCorrida(string eventoUuid, decimal valor)
        {
            var corpo = new BusBindModel
            {
                CredenciaisDoCliente = Credenciais,
                UuidDoEvento = eventoUuid,
                InfoAdicional = valor.ToString(CultureInfo.InvariantCulture)
            };
            return Envia("UpdateValue", Method.POST, corpo);
        }
    }
}
