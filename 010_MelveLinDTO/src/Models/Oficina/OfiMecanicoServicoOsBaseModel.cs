/*
 * The key that links a mechanic to a work-order entry in a company and dealership.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class OfiMecanicoServicoOsBaseModel
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int NroOs { get; set; }
        public int NroLancamento { get; set; }
        public int Mecanico { get; set; }
    }
}
