/*
 * Holds an internal-service marker, a service-order number and a one-character block flag.
 */
namespace MelveLin.DTO.Models.Veiculo
{
    public class DadosOrdemServico
    {
        public int? ServicoInterno { get; set; }
        public int? NroOs { get; set; }
        public char? BloqVendaVeicOsInt { get; set; }
    }
}
