/*
 * Sends F&I System sales calls (status check, start sale, reopen sale, cancel order) as hand-built
 * SOAP envelopes. Each public method loads the dealer's UrlFib, ChaveFib and LojaFib for the
 * empresa/revenda pair through VeiParametroModulo. It then posts to the Venda SOAP 1.1 endpoint
 * through ToyWebServiceModulo, which is given the key from ToyParametroModulo. Public methods
 * catch any exception and return its message, so callers always receive a string. StatusServico
 * and IniciarVenda go through Invocar, which maps success to "OK", while ReabrirVenda and
 * CancelarPedido return the module's DescErro text directly.
 */
using MelveLin.Fabrica.Selrozo;
using MelveLin.Fabrica.Selrozo.Modulos;
using MelveLin.Veiculo.Modulo;
using System;

namespace MelveLin.VeiculoCompartilhado.Service
{
    public class FibBrasilService
    {
        /// <summary>
        /// Sent as dmsKey in every envelope header and shared by all dealers, while idLoja and key
        /// vary per empresa/revenda.
        /// </summary>
        private readonly string _dmsKey = "YOUR_DMS_KEY";

        /// <summary>
        /// Reopens a proposal: the proposta number becomes propostaID in the envelope. A failure in
        /// parameter lookup or in the call comes back as the exception message.
        /// </summary>
        public string ReabrirVenda(int empresa, int revenda, int proposta)
        {
            try
            {
                var Modulo = new VeiParametroModulo();
                var parametros = Modulo.ObterVeiParametro(empresa, revenda);

                // No separator is inserted, so UrlFib must already end where the endpoint name can
                // be appended directly. Example: a base ending in "/services/" yields
                // ".../services/Venda.VendaHttpSoap11Endpoint/".
                return ExecutarReabrirVenda(empresa, revenda, parametros.UrlFib + "Venda.VendaHttpSoap11Endpoint/", parametros.ChaveFib, parametros.LojaFib, proposta);
            }
            catch (Exception ex)
            {
                // Errors are reported as text rather than thrown, so callers cannot tell an
                // exception from a service error by type.
                return ex.Message;
            }
        }

        /// <summary>
        /// Cancels a sale by the DMS order number, with the same parameter lookup, endpoint and
        /// error-as-text handling as ReabrirVenda.
        /// </summary>
        public string CancelarPedido(int empresa, int revenda, int numeroPedidoDms)
        {
            try
            {
                var Modulo = new VeiParametroModulo();
                var parametros = Modulo.ObterVeiParametro(empresa, revenda);

                return ExecutarCancelarPedido(empresa, revenda, parametros.UrlFib + "Venda.VendaHttpSoap11Endpoint/", parametros.ChaveFib, parametros.LojaFib, numeroPedidoDms);
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// Asks the F&amp;I System whether the dealer's access answers: "OK" when the call succeeds,
        /// otherwise the error text, under the same error-as-text rule as ReabrirVenda.
        /// </summary>
        public string StatusServico(int empresa, int revenda)
        {
            try
            {
                var Modulo = new VeiParametroModulo();
                var parametros = Modulo.ObterVeiParametro(empresa, revenda);

                // The status call carries only the header (dmsKey, store id, dealer key) and no
                // business fields.
                string envelope = $@"<soapenv:Envelope xmlns:soapenv=""http://schemas.xmlsoap.org/soap/envelope/""
                                        xmlns:q0=""http://webservices.fi.fandibrasil.com.br""
                                        xmlns:q1=""http://params.remoting.fi.fandibrasil.com.br/xsd"">
                                        <soapenv:Body>
                                           <q0:statusServico>
                                              <q0:header>
                                                 <q1:dmsKey>{_dmsKey}</q1:dmsKey>
                                                 <q1:idLoja>{parametros.LojaFib}</q1:idLoja>
                                                 <q1:key>{parametros.ChaveFib}</q1:key>
                                              </q0:header>
                                           </q0:statusServico>
                                        </soapenv:Body>
                                     </soapenv:Envelope>";

                return Invocar(empresa, revenda, parametros.UrlFib + "Venda.VendaHttpSoap11Endpoint/", envelope);
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// Opens the sale of a proposal in the F&amp;I System with its vehicle and value: "OK" when
        /// the call succeeds, otherwise the error text.
        /// </summary>
        public string IniciarVenda(int empresa, int revenda, int proposta, string veiculo, double valor)
        {
            try
            {
                var Modulo = new VeiParametroModulo();
                var parametros = Modulo.ObterVeiParametro(empresa, revenda);

                // The proposta is sent as numeroPedidoDMS. The vehicle text is interpolated into
                // the XML exactly as given.
                string envelope = $@"<soapenv:Envelope xmlns:soapenv=""http://schemas.xmlsoap.org/soap/envelope/""
                                        xmlns:q0=""http://webservices.fi.fandibrasil.com.br""
                                        xmlns:q1=""http://params.remoting.fi.fandibrasil.com.br/xsd"">
                                        <soapenv:Body>
                                           <q0:iniciaVenda>
                                              <q0:header>
                                                 <q1:dmsKey>{_dmsKey}</q1:dmsKey>
                                                 <q1:idLoja>{parametros.LojaFib}</q1:idLoja>
                                                 <q1:key>{parametros.ChaveFib}</q1:key>
                                              </q0:header>
                                              <q0:numeroPedidoDMS>{proposta}</q0:numeroPedidoDMS>
                                              <q0:veiculo>{veiculo}</q0:veiculo>
                                              <q0:valor>{valor.ToString(System.Globalization.CultureInfo.InvariantCulture)}</q0:valor>
                                           </q0:iniciaVenda>
                                        </soapenv:Body>
                                     </soapenv:Envelope>";

                return Invocar(empresa, revenda, parametros.UrlFib + "Venda.VendaHttpSoap11Endpoint/", envelope);
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// Shared by StatusServico and IniciarVenda. Example: Status "O" gives "OK", and any other
        /// status gives DescErro, such as the service's error description.
        /// </summary>
        private string Invocar(int empresa, int revenda, string url, string envelope)
        {
            var objToyW = new ToyWebServiceModulo(url);

            // The second argument is empty, and the third is the key that ToyParametroModulo
            // returns for the same empresa/revenda.
            objToyW.Invoke(envelope, "", new ToyParametroModulo(empresa, revenda).ObterKeySVT());

            return objToyW.Status == "O" ? "OK" : objToyW.DescErro;
        }

        /// <summary>
        /// Builds and sends the reabrirVenda envelope using the url, key and idLoja already
        /// resolved by ReabrirVenda.
        /// </summary>
        private string ExecutarReabrirVenda(int empresa, int revenda, string url, string key, string idLoja, int numeroProposta)
        {
            var objToyW = new ToyWebServiceModulo(url);

            // This envelope also declares the xsd and xsi namespaces, which the status and
            // start-sale envelopes do not.
            string envelope = $@"<soapenv:Envelope xmlns:soapenv=""http://schemas.xmlsoap.org/soap/envelope/""
                                        xmlns:q0=""http://webservices.fi.fandibrasil.com.br""
                                        xmlns:q1=""http://params.remoting.fi.fandibrasil.com.br/xsd""
                                        xmlns:xsd=""http://www.w3.org/2001/XMLSchema""
                                        xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance"">
                                        <soapenv:Body>
                                           <q0:reabrirVenda>
                                              <q0:header>
                                                 <q1:dmsKey>{_dmsKey}</q1:dmsKey>
                                                 <q1:idLoja>{idLoja}</q1:idLoja>
                                                 <q1:key>{key}</q1:key>
                                              </q0:header>
                                              <q0:propostaID>{numeroProposta}</q0:propostaID>
                                           </q0:reabrirVenda>
                                        </soapenv:Body>
                                     </soapenv:Envelope>";

            objToyW.Invoke(envelope, "", new ToyParametroModulo(empresa, revenda).ObterKeySVT());
           
            // Status is not consulted here. The caller receives whatever DescErro holds after
            // Invoke, so it must interpret that text itself.
            return objToyW.DescErro;
        }

        /// <summary>
        /// Builds and sends the cancelaVenda envelope, with the DMS order number as
        /// numeroPedidoDMS.
        /// </summary>
        private string ExecutarCancelarPedido(int empresa, int revenda, string url, string key, string idLoja, int numeroPedidoDms)
        {
            var objToyW = new ToyWebServiceModulo(url);

            string envelope = $@"<soapenv:Envelope xmlns:soapenv=""http://schemas.xmlsoap.org/soap/envelope/""
                                        xmlns:q0=""http://webservices.fi.fandibrasil.com.br""
                                        xmlns:q1=""http://params.remoting.fi.fandibrasil.com.br/xsd""
                                        xmlns:xsd=""http://www.w3.org/2001/XMLSchema""
                                        xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance"">
                                        <soapenv:Body>
                                         <q0:cancelaVenda>
                                           <q0:header>
                                             <q1:dmsKey>{_dmsKey}</q1:dmsKey>
                                             <q1:idLoja>{idLoja}</q1:idLoja>
                                             <q1:key>{key}</q1:key>
                                           </q0:header>
                                           <q0:numeroPedidoDMS>{numeroPedidoDms}</q0:numeroPedidoDMS>
                                         </q0:cancelaVenda>
                                       </soapenv:Body>
                                     </soapenv:Envelope>";

            objToyW.Invoke(envelope, "", new ToyParametroModulo(empresa, revenda).ObterKeySVT());

            // As in ExecutarReabrirVenda, the result is DescErro as is, with no mapping to "OK".
            return objToyW.DescErro;
        }
    }
}
