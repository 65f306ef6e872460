using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Pecas.Model
{
    /// <summary>
    /// Filter of the part sub-category selection of one company.
    /// </summary>
    public class PecSubCategoriaSelRegistro : BuscaSelRegistro
    {
        public int Empresa { get; set; }
    }
}
