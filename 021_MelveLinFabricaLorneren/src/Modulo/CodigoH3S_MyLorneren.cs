/*
 * Checks whether a marca string matches HOND, regardless of letter case.
 */
namespace MelveLin.Fabrica.Lorneren.Modulo
{
    public class CodigoH3S_MyLorneren
    {
        public bool EnableH3S(string marca)
        {
            // A null marca throws here, and ToUpper follows the current culture's casing rules.
            return (marca.ToUpper() == "HOND" ? true : false);
        }
    }
}
