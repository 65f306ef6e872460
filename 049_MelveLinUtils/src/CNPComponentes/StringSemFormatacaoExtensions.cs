using System.Linq;

namespace MelveLin.Utils.CNPComponentes
{
    public static class StringSemFormatacaoExtensions
    {
        /// <summary>
        /// The text without its formatting marks (dots, dashes, slashes, spaces...): only letters
        /// and digits stay, so "12.345.678/0001-90" gives "12345678000190". Null stays null.
        /// </summary>
        public static string SemFormatacao(this string texto)
        {
            if (texto == null)
                return null;

            return new string(texto.Where(char.IsLetterOrDigit).ToArray());
        }
    }
}
