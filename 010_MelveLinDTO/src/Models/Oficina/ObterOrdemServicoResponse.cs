/*
 * Holds only the company and dealership of a work order.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class ObterOrdemServicoResponse
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
    }
}
