/*
 * Pairs a long active-session id with a single string value.
 */
namespace MelveLin.DTO.Requests.Geral
{
    public class EmpresaRevendaUsuarioRequest
    {
        public long IdSessaoAtiva { get; set; }
        public string EmpresaRevenda { get; set; }
    }
}
