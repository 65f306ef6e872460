/*
 * Locates a service on a work order by Empresa, Revenda, NroOs and Servico, optionally narrowed by
 * entry number or kit.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class ObterServicoOSPorItemModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int NroOs { get; set; }
        public int Servico { get; set; }
        public int? NroLancamento { get; set; }
        public int? Kit { get; set; }
    }
}
