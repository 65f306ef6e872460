/*
 * Identifies a company, a dealer and a PedidoSelrozo order, with Revenda carried as text rather
 * than a number.
 */
namespace MelveLin.DTO.Requests.Pecas
{
    public class AtualizaGridRetornoSelrozoRequest
    {
        public int Empresa { get; set; }
        public string Revenda { get; set; }
        public string PedidoSelrozo { get; set; }
    }
}
