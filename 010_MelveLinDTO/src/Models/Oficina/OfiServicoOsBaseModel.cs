/*
 * Four-part key of one work-order service entry: Empresa, Revenda, NroOs and NroLancamento.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class OfiServicoOsBaseModel
    {
        public int Empresa  { get; set; }
        public int Revenda { get; set; }
        public int NroOs { get; set; }
        public int NroLancamento { get; set; }
    }
}
