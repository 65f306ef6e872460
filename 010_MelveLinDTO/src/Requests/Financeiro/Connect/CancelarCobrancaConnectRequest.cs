/*
 * Carries only an integer Valor as the body of a charge cancellation.
 */
namespace MelveLin.DTO.Requests.Financeiro.Connect
{
    public class CancelarCobrancaConnectRequest
    {
        public int Valor { get; set; }
    }
}
