/*
 * Collects one HTTP exchange for logging: the RestSharp Method, endpoint, request headers, JSON
 * body, returned status code and content, plus a SisLogBaseModel. Severidade is nullable, so it
 * can be left unset.
 */
using MelveLin.DTO.Models.SisLog;
using RestSharp;

namespace MelveLin.DTO.Requests.Fabrica.RENNOTIA.Clara
{
    public class RennotiaClaraLogJsonModel
    {
        public SisLogBaseModel SisLogModel { get; set; }
        public Method Metodo { get; set; }
        public string RequestHeaders { get; set; }
        public int StatusCode { get; set; }
        public string EndPoint { get; set; }
        public string JsonBody { get; set; }
        public string Conteudo { get; set; }
        public EnumListaSeveridades? Severidade { get; set; }
    }
}
