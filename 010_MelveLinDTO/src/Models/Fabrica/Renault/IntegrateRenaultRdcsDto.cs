/*
 * Bundles one HTTP call for RestSharp: description, URL, token, JSON body, operation code, method
 * and Base64 file, plus a slot for the IRestResponse.
 */
using RestSharp;

namespace MelveLin.DTO.Models.Fabrica.Renault
{
    public class IntegrateRenaultRdcsDto
    {
        public string Descricao { get; set; }
        public string Url { get; set; }
        public string Token { get; set; }
        public string JsonBody { get; set; }
        public int Operacao { get; set; }
        public IRestResponse Response { get; set; }
        public Method Metodo { get; set; }
        public string ArquivoBase64 { get; set; }
    }
}
