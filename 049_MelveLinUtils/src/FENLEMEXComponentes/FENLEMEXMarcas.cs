using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Utils.FENLEMEXComponentes
{
    /// <summary>
    /// The FENLEMEX name of the brand check: the brand codes and the check are the ones of CNPMarcas
    /// (as FENLEMEXUtils hands over to CNPUtils).
    /// </summary>
    public static class FENLEMEXMarcas
    {
        /// <summary>
        /// Whether the company's brand is one of MarcaValidar (codes separated by '|').
        /// </summary>
        public static bool VerificaMarca(string Marca, string MarcaValidar)
        {
            return CNPMarcas.VerificaMarca(Marca, MarcaValidar);
        }
    }
}
