/*
 * CumpasAcesso holds an access URL and credentials. CumpasAcessoResposta receives the token reply.
 * Its snake_case property names match the JSON keys directly, and every expiry value is kept as a
 * string.
 */
namespace MelveLin.DTO.Models.Parcerias
{
    public class CumpasAcesso
    {
        public string UrlAcesso { get; set; }
        public string Usuario { get; set; }
        public string Senha { get; set; }
    }

    public class CumpasAcessoResposta
    {
        public string token_type { get; set; }
        public string expires_in { get; set; }
        public string ext_expires_in { get; set; }
        public string expires_on { get; set; }
        public string not_before { get; set; }
        public string resource { get; set; }
        public string access_token { get; set; }
    }
}
