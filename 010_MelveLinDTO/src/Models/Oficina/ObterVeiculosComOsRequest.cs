/*
 * Query keys Empresa and Revenda, optionally narrowed by order number or plate, all unvalidated.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class ObterVeiculosComOsRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }

        public int? NroOs { get; set; }
        public string Placa { get; set; }
    }
}
