/*
 * Response shape returned by TokenProvider: the signed JWT, its type, and its lifetime in seconds.
 */
namespace MelveLin.Seguranca
{
    public class Token
    {
        public string access_token { get; set; }
        public string token_type { get; set; }
        public int expires_in { get; set; }
    }
}
