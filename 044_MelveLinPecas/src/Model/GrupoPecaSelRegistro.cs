/*
 * Search-selection record that narrows BuscaSelRegistro by an Empresa code.
 */
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Pecas.Model
{
    public class GrupoPecaSelRegistro : BuscaSelRegistro
    {
        public int Empresa { get; set; }
    }
}
