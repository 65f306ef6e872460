using Newtonsoft.Json;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Xml;

namespace MelveLin.Utils
{
    public class IntegracaoRestApisExternas
    {
        private readonly HttpClient httpClient;
        /// <summary>
        /// Stored only for Post; PostXml takes its own content type per call.
        /// </summary>
        private string contentType;
        public IntegracaoRestApisExternas(System.Uri baseAddress, string _contentType = "application/json", string authorization = "",string soapAction = "")
        {
            httpClient = new HttpClient()
            {
                BaseAddress = baseAddress
            };            
            httpClient.DefaultRequestHeaders.Accept.Clear();
            if (!string.IsNullOrEmpty(soapAction))
            {                
                httpClient.DefaultRequestHeaders.Add("SOAPAction", soapAction);
            }
            else
            {
                httpClient.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("*/*"));
            }
            contentType = _contentType;
            if (authorization.Length > 0)
            {                                
                // Splits on spaces: "Bearer abc" gives scheme "Bearer" and parameter "abc". A
                // value with no space leaves auth[1] out of range.
                string[] auth = authorization.Split(" ");
                httpClient.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue(auth[0], auth[1]);
            }
        }

        public async Task<dynamic> Get(string apiPath)
        {
            var response = await httpClient.GetAsync(apiPath);
            if (response.IsSuccessStatusCode)
            {
                return JsonConvert.DeserializeObject<dynamic>(await response.Content.ReadAsStringAsync());
            }
            else
                throw new System.SystemException($"{response.StatusCode} - {response.ReasonPhrase}");

        }

        public async Task<dynamic> Post(string apiPath, object body)
        {
            // The body is always serialized as JSON, whatever contentType was given to the
            // constructor.
            var serializedProduct = JsonConvert.SerializeObject(body);
            var content = new ByteArrayContent(Encoding.UTF8.GetBytes(serializedProduct));
            // The content type goes on the request content, because HttpClient does not accept
            // Content-Type among its default request headers.
            content.Headers.Add("Content-Type", contentType);
            var response = await httpClient.PostAsync(apiPath, content);
            if (response.IsSuccessStatusCode)
            {
                return JsonConvert.DeserializeObject<dynamic>(await response.Content.ReadAsStringAsync());
            }
            else
                throw new System.SystemException($"{response.StatusCode} - {response.ReasonPhrase}");
        }

        public async Task<XmlDocument> PostXml(string apiPath, XmlDocument body, string content = "application/xml")
        {
            var contentXml = new ByteArrayContent(Encoding.UTF8.GetBytes(body.OuterXml));
            XmlDocument responseDocument = new XmlDocument();
            contentXml.Headers.Add("Content-Type", content);
            var response = await httpClient.PostAsync(apiPath, contentXml);
            if (response.IsSuccessStatusCode)
            {
                string responseContentStr = await response.Content.ReadAsStringAsync();
                // Throws XmlException if the successful reply is not well-formed XML.
                responseDocument.LoadXml(responseContentStr);
                return responseDocument;
            }
            else
                throw new System.SystemException($"{response.StatusCode} - {response.ReasonPhrase}");

        }
    }
}
