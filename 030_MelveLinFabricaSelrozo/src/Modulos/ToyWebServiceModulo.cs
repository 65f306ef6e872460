/*
 * Posts a SOAP envelope over HTTP and records the outcome in public fields instead of returning it
 * or throwing. After Invoke, callers read Exception and Status ("O" for success, "E" for error),
 * then CodErro, DescErro, ResultXML and ResultString. The header helpers build the dealer header
 * block that callers embed in their own envelope. ObterDadosHeader gathers the values from the
 * parameter, database-version and event modules, and ToyWebServiceMontaHeader renders them as XML.
 */
using MelveLin.DTO.Models.Fabrica.Selrozo;
using MelveLin.Geral.Modulos;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Xml.Linq;

namespace MelveLin.Fabrica.Selrozo.Modulos
{
    public class ToyWebServiceModulo
    {
        public string Url { get; set; }
        public XDocument ResultXML;
        public string ResultString;
        /// <summary>
        /// Only the catch in Invoke sets this, and only the constructors clear it, so once set it
        /// stays set for later calls on the same instance.
        /// </summary>
        public string Exception;
        public string Status;
        public string CodErro;
        public string DescErro;

        public ToyWebServiceModulo()
        {
            Exception = null;
        }

        public ToyWebServiceModulo(string url)
        {
            Url = url;
            Exception = null;
        }

        public void Invoke(string SoapStr, string SOAPAction = "", string KeyId = "")
        {
            try
            {
                // If Url is null, Create throws inside the try, so the caller gets Status "E" with
                // CON01 rather than an exception.
                HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(Url);

                if (String.IsNullOrEmpty(SOAPAction))
                {
                    // With no action given, the header value is a quoted empty string (two quote
                    // characters), not an empty header.
                    webRequest.Headers.Add("SOAPAction", "\"\"");
                }
                else
                {
                    webRequest.Headers.Add("SOAPAction", SOAPAction);
                }
                if (!String.IsNullOrEmpty(KeyId))
                {
                    webRequest.Headers.Add("KeyId", KeyId);
                }

                webRequest.ContentType = "text/xml;charset=UTF-8";
                webRequest.Accept = "text/xml";
                webRequest.Method = "POST";
                webRequest.KeepAlive = true;

                // Disposing the writer flushes and closes the request stream, which must happen
                // before GetResponse sends the request.
                using (Stream stm = webRequest.GetRequestStream())
                {
                    using (StreamWriter stmw = new StreamWriter(stm))
                    {
                        stmw.Write(SoapStr);
                    }
                }

                // GetResponse throws WebException for HTTP error statuses. A SOAP fault returned
                // with such a status therefore ends in the CON01 catch, not in the Fault branch
                // below.
                using (StreamReader sr = new StreamReader(webRequest.GetResponse().GetResponseStream()))
                {
                    var resultString = sr.ReadToEnd();
                    // Parsing comes before ResultString is assigned. A body that is not XML throws
                    // into the catch, and ResultString and ResultXML keep their values from any
                    // earlier call.
                    ResultXML = XDocument.Parse(resultString);
                    ResultString = resultString;
                    // This is a raw text check for the prefix "soapenv". A valid envelope that
                    // uses a different prefix is still classed as a proxy error, CON02.
                    if (!ResultString.Contains("<soapenv:"))
                    {
                        // status de erro para todos os códigos de erro retornados pela proxy
                        Status = "E";
                        CodErro = "CON02";
                        DescErro = "Retorno de erro relacionado a Proxy: " + ResultString;
                    }
                    else if (ResultString.Contains("<soapenv:Fault>"))
                    {
                        // se o retorno com erro é da aplicação Selrozo
                        Status = "E";
                        // Elements are matched by local name only, so their namespace prefix does
                        // not matter. A missing element leaves the field null.
                        CodErro = ResultXML.Descendants().FirstOrDefault(o => o.Name.LocalName == "faultcode")?.Value;
                        DescErro = ResultXML.Descendants().FirstOrDefault(o => o.Name.LocalName == "faultstring")?.Value;
                    }
                    else
                    {
                        Status = "O";
                        CodErro = null;
                        DescErro = null;
                    }

                }
            }
            catch (Exception e)
            {
                Status = "E";
                CodErro = "CON01";
                DescErro = "Erro local de conectividade: " + e.Message;
                Exception = "Falha ao consumir o WebService/URL " + Url + e.Message;
            }
        }

        /// <summary>
        /// Header values are inserted without escaping, so they must already be valid XML text.
        /// </summary>
        public string ToyWebServiceMontaHeader(ToyWebServiceHeader Header)
        {
            return $@"<header>
                        <dealer-number xmlns=""head"">{Header.DealerNumber}</dealer-number>
                        <build xmlns=""head"">{Header.Build}</build>
                        <environment xmlns=""head"">{Header.Environment}</environment>
                        <service-pack xmlns=""head"">{Header.ServicePack}</service-pack>
                        <tsw xmlns=""head"">{Header.TSW}</tsw>
                        <sisdia xmlns=""head"">{Header.Sisdia}</sisdia>
                        <installation-date xmlns=""head"">{Header.InstallationDate}</installation-date>
                        <data-base-version xmlns=""head"">{Header.DataBaseVersion}</data-base-version>
                      </header>";
        }
        /// <summary>
        /// Environment, ServicePack, TSW and Sisdia are fixed values. InstallationDate uses the
        /// round-trip pattern, where K adds the offset or Z depending on the DateTime kind.
        /// </summary>
        public ToyWebServiceHeader ObterDadosHeader(int Empresa, int Revenda)
        {

            var vHeader = new ToyWebServiceHeader
            {
                DealerNumber = new ToyParametroModulo(Empresa, Revenda).ObterNumeroDN().ToString(),
                Build = new GerDBVersaoModulo(null).ObterVersaoBancoDados(),
                Environment = "HOMOLOG",
                ServicePack = "0",
                TSW = "true",
                Sisdia = "false",
                InstallationDate = new ToyMonitorEventosModulo().ObterPrimeiraDtaEvento(Empresa, Revenda).ToString("yyyy'-'MM'-'dd'T'HH':'mm':'ss.fffffffK")
            };
            // DataBaseVersion can only copy Build after the initializer has run, so the two fields
            // always hold the same value.
            vHeader.DataBaseVersion = vHeader.Build;

            return vHeader;

        }
    }
}
