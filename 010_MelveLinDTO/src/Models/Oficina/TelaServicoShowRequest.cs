/*
 * Request with Empresa, Revenda, NroOs, Usuario and NroLancamento; it has no validation
 * attributes.
 */
namespace MelveLin.DTO.Models.Oficina
{
    public class TelaServicoShowRequest
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
        public int NroOs { get; set; }
        public int Usuario { get; set; }
        public int NroLancamento { get; set; }
    }
}
