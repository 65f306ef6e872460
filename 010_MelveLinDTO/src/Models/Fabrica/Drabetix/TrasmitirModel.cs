/*
 * Describes one HTTP request: the URL, the RestSharp Method verb, headers, a parameter string and
 * a JSON body; Headers starts null.
 */
using RestSharp;

namespace MelveLin.DTO.Models.Fabrica.Drabetix
{
    public class TrasmitirModel
    {
        public string URL { get; set; }
        public Method VerboHTTP { get; set; }
        public Dictionary<string, string> Headers { get; set; }
        public string Parametros { get; set; }
        public string JsonBody { get; set; }
    }
}
