/*
 * Search filter that extends BuscaSelRegistro with a company and a Revenda.
 */
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.DTO.Models.Oficina
{
    public class SelRegistroOfiCategoriaOS : BuscaSelRegistro
    {
        public int Empresa { get; set; }
        public int Revenda { get; set; }
    }
}
