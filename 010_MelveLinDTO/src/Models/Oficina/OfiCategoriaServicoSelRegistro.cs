/*
 * Search-filter shapes that extend BuscaSelRegistro with a company, plus a subclass that adds
 * Revendas as a single string.
 */
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.DTO.Models.Oficina
{
    public class OfiCategoriaServicoSelRegistro : BuscaSelRegistro
    {
        public int Empresa { get; set; }
    }

    public class OfiCategoriaServicoMdoSelRegistro : OfiCategoriaServicoSelRegistro
    {
        public string Revendas { get; set; }
    }
}
