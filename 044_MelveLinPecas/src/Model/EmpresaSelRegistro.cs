/*
 * Search-selection record that adds the current Empresa to BuscaSelRegistro's own fields.
 */
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Pecas.Model
{
    public class EmpresaSelRegistro : BuscaSelRegistro
    {
        public int EmpresaAtual { get; set; }
    }
}
