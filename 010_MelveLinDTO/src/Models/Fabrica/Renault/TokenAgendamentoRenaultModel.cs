/*
 * Token reply read by property name. It holds fields for both a granted token and an error.
 * issued_at stays a string, and success is false unless the payload sets it.
 */
namespace MelveLin.DTO.Models.Fabrica.Renault
{
    public class TokenAgendamentoRenaultModel
    {
        public string access_token { get; set; }
        public string instance_url { get; set; }
        public string id { get; set; }
        public string token_type { get; set; }
        public string issued_at { get; set; }
        public string signature { get; set; }
        public string error { get; set; }
        public string error_description { get; set; }
        public bool success { get; set; }
    }
}
