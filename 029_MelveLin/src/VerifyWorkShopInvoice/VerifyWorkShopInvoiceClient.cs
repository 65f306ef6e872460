using System;
using System.ComponentModel;
using System.Diagnostics;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Threading.Tasks;

namespace VerifyWorkShopInvoice
{
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    public class VerifyWorkShopInvoiceClient : System.ServiceModel.ClientBase<VerifyWorkShopInvoice.IVerifyWorkShopInvoice>, VerifyWorkShopInvoice.IVerifyWorkShopInvoice
    {
        
        public VerifyWorkShopInvoiceClient() : 
                base(VerifyWorkShopInvoiceClient.GetDefaultBinding(), VerifyWorkShopInvoiceClient.GetDefaultEndpointAddress())
        {
            this.Endpoint.Name = EndpointConfiguration.BasicHttpBinding_IVerifyWorkShopInvoice.ToString();
        }
        
        public VerifyWorkShopInvoiceClient(EndpointConfiguration endpointConfiguration) : 
                base(VerifyWorkShopInvoiceClient.GetBindingForEndpoint(endpointConfiguration), VerifyWorkShopInvoiceClient.GetEndpointAddress(endpointConfiguration))
        {
            this.Endpoint.Name = endpointConfiguration.ToString();
        }
        
        public VerifyWorkShopInvoiceClient(EndpointConfiguration endpointConfiguration, string remoteAddress) : 
                base(VerifyWorkShopInvoiceClient.GetBindingForEndpoint(endpointConfiguration), new System.ServiceModel.EndpointAddress(remoteAddress))
        {
            this.Endpoint.Name = endpointConfiguration.ToString();
        }
        
        public VerifyWorkShopInvoiceClient(EndpointConfiguration endpointConfiguration, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(VerifyWorkShopInvoiceClient.GetBindingForEndpoint(endpointConfiguration), remoteAddress)
        {
            this.Endpoint.Name = endpointConfiguration.ToString();
        }
        
        public VerifyWorkShopInvoiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress)
        {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<VerifyWorkShopInvoice.ClaimResponse> VerifyWorkShopInvoice.IVerifyWorkShopInvoice.ClaimVerifyAsync(VerifyWorkShopInvoice.ClaimRequest request)
        {
            return base.Channel.ClaimVerifyAsync(request);
        }
        
        public System.Threading.Tasks.Task<VerifyWorkShopInvoice.ClaimResponse> ClaimVerifyAsync(VerifyWorkShopInvoice.ClaimRecReq[] ClaimsRecReq)
        {
            VerifyWorkShopInvoice.ClaimRequest inValue = new VerifyWorkShopInvoice.ClaimRequest();
            inValue.ClaimsRecReq = ClaimsRecReq;
            return ((VerifyWorkShopInvoice.IVerifyWorkShopInvoice)(this)).ClaimVerifyAsync(inValue);
        }
        
        public virtual System.Threading.Tasks.Task OpenAsync()
        {
            return System.Threading.Tasks.Task.Factory.FromAsync(((System.ServiceModel.ICommunicationObject)(this)).BeginOpen(null, null), new System.Action<System.IAsyncResult>(((System.ServiceModel.ICommunicationObject)(this)).EndOpen));
        }
        
        private static System.ServiceModel.Channels.Binding GetBindingForEndpoint(EndpointConfiguration endpointConfiguration)
        {
            if ((endpointConfiguration == EndpointConfiguration.BasicHttpBinding_IVerifyWorkShopInvoice))
            {
                System.ServiceModel.BasicHttpBinding result = new System.ServiceModel.BasicHttpBinding();
                result.MaxBufferSize = int.MaxValue;
                result.ReaderQuotas = System.Xml.XmlDictionaryReaderQuotas.Max;
                result.MaxReceivedMessageSize = 2147483647;
                result.AllowCookies = true;
                return result;
            }
            throw new System.InvalidOperationException(string.Format("Could not find endpoint with name \'{0}\'.", endpointConfiguration));
        }
        
        private static System.ServiceModel.EndpointAddress GetEndpointAddress(EndpointConfiguration endpointConfiguration)
        {
            if ((endpointConfiguration == EndpointConfiguration.BasicHttpBinding_IVerifyWorkShopInvoice))
            {
                return new System.ServiceModel.EndpointAddress("http://acp-arms.br.ixrano.com/ws/VerifyWorkShopInvoice.svc");
            }
            throw new System.InvalidOperationException(string.Format("Could not find endpoint with name \'{0}\'.", endpointConfiguration));
        }
        
        private static System.ServiceModel.Channels.Binding GetDefaultBinding()
        {
            return VerifyWorkShopInvoiceClient.GetBindingForEndpoint(EndpointConfiguration.BasicHttpBinding_IVerifyWorkShopInvoice);
        }
        
        private static System.ServiceModel.EndpointAddress GetDefaultEndpointAddress()
        {
            return VerifyWorkShopInvoiceClient.GetEndpointAddress(EndpointConfiguration.BasicHttpBinding_IVerifyWorkShopInvoice);
        }
        
        public enum EndpointConfiguration
        {
            
            BasicHttpBinding_IVerifyWorkShopInvoice,
        }
    }
}
