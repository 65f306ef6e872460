/*
 * Four string lists filtering the títulos report by revenda, origin revenda, client category and
 * client.
 */
namespace MelveLin.DTO.Requests.Financeiro.Titulo
{
    public class FiltrosRevendasClientesRelTitulosModel
    {
        public List<string> Revenda { get; set; }
        public List<string> RevendaOrigem { get; set; }
        public List<string> CategoriaCliente { get; set; }
        public List<string> Clientes { get; set; }
    }
}
