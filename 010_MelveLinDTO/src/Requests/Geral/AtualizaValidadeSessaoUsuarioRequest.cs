/*
 * Carries a long session id, an optional minute count and a token string.
 */
namespace MelveLin.DTO.Requests.Geral
{
    public class AtualizaValidadeSessaoUsuarioRequest
    {
        public long IdSessaoAtiva { get; set; }
        public int? AddMinutos { get; set; }
        public string access_token { get; set; }
    }
}
