/*
 * Sends UsuarioLogado and Usuario as two separate numbers alongside Empresa and Revenda, with no
 * validation.
 */
namespace MelveLin.DTO.Requests.CRM
{
    public class ObterAgendasJustificadasRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int UsuarioLogado { get; set; }
        public int Usuario { get; set; }
    }
}
