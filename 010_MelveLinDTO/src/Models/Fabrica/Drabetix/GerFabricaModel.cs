/*
 * Carries one endpoint call: the inputs Empresa, Revenda, EndPoint, JsonBody and Token, a slot for
 * the RestSharp IRestResponse, and a SisLogBaseModel record.
 */
using MelveLin.DTO.Models.SisLog;
using RestSharp;

namespace MelveLin.DTO.Models.Fabrica.Drabetix
{
    public class GerFabricaModel
    {
        public int Empresa { get; set; }
        public string EndPoint { get; set; }
        public string JsonBody { get; set; }
        public string Token { get; set; }
        public IRestResponse Response { get; set; }
        public int Revenda { get; set; }
        public SisLogBaseModel SisLogModel { get; set; }
    }
}
