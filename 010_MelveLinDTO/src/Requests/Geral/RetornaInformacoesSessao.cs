/*
 * Holds two strings and no logic; both start null.
 */
namespace MelveLin.DTO.Requests.Geral
{
    public class RetornaInformacoesSessao
    {
        public string EmpresaRevenda { get; set; }
        public string MensagemAviso { get; set; }
    }
}
