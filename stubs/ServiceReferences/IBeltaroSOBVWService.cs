// Stand-in for the generated WCF client "IBeltaroSOBVWService" (the maker's SOB VW scheduling SOAP service,
// BeltaroISAPISOBVW.dll/soap/IBeltaroSOBVW, an rpc-style SOAP service), whose generated client class is not in the
// repository. The message contracts of the generated Reference.cs stand in 032_MelveLinFaturamento/src/
// IBeltaroSOBVWService/WSOCS.cs, in the main assembly, which this project cannot reference; so the client here
// carries the called operation in rpc form with the same parameters (Parametros, DadosAcesso -> return), wrapper
// names and namespace as those message contracts. Only the members the callers use (FatVendedorModulo:
// BloquearAgendamentoAsync(...).Result.@return) are here. The service itself is a host that isn't here.
// The endpoint address comes from the constructor, or for the parameterless constructor from the environment
// variable BELTAROSOBVW_ENDPOINT (or BeltaroSOBVWClient.DefaultEndpointAddress when set).
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Threading.Tasks;

namespace IBeltaroSOBVWService
{
    [ServiceContract(Namespace = BeltaroSOBVWClient.ServiceNamespace, ConfigurationName = "IBeltaroSOBVWService.IBeltaroSOBVW")]
    [XmlSerializerFormat(Style = OperationFormatStyle.Rpc, SupportFaults = true)]
    public interface IBeltaroSOBVW
    {
        [OperationContract(Action = BeltaroSOBVWClient.ServiceNamespace + "#BloquearAgendamento", ReplyAction = "*")]
        [return: MessageParameter(Name = "return")]
        Task<string> BloquearAgendamentoAsync(string Parametros, string DadosAcesso);
    }

    /// <summary>The reply of BloquearAgendamento: the service's answer text in <c>@return</c>.</summary>
    public class BloquearAgendamentoRetorno
    {
        public string @return;

        public BloquearAgendamentoRetorno(string @return)
        {
            this.@return = @return;
        }
    }

    public class BeltaroSOBVWClient : ClientBase<IBeltaroSOBVW>
    {
        public const string ServiceNamespace = "urn:BeltaroSOBVWIntf-IBeltaroSOBVW";

        /// <summary>Address used by the parameterless constructor when set.</summary>
        public static string DefaultEndpointAddress { get; set; }

        public BeltaroSOBVWClient()
            : base(GetDefaultBinding(), GetDefaultEndpointAddress())
        {
        }

        public BeltaroSOBVWClient(Binding binding, EndpointAddress remoteAddress)
            : base(binding, remoteAddress)
        {
        }

        public async Task<BloquearAgendamentoRetorno> BloquearAgendamentoAsync(string Parametros, string DadosAcesso)
        {
            return new BloquearAgendamentoRetorno(await Channel.BloquearAgendamentoAsync(Parametros, DadosAcesso).ConfigureAwait(false));
        }

        private static Binding GetDefaultBinding()
        {
            var address = GetDefaultEndpointAddress().Uri;
            var binding = new BasicHttpBinding(address.Scheme == Uri.UriSchemeHttps ? BasicHttpSecurityMode.Transport : BasicHttpSecurityMode.None)
            {
                MaxReceivedMessageSize = int.MaxValue,
                MaxBufferSize = int.MaxValue,
                AllowCookies = true
            };
            return binding;
        }

        private static EndpointAddress GetDefaultEndpointAddress()
        {
            var address = DefaultEndpointAddress ?? Environment.GetEnvironmentVariable("BELTAROSOBVW_ENDPOINT");
            if (string.IsNullOrWhiteSpace(address))
                throw new InvalidOperationException("Endereço do serviço SOB VW não configurado (BELTAROSOBVW_ENDPOINT).");
            return new EndpointAddress(address);
        }
    }
}
