using System.Linq;

namespace MelveLin.Utils.Extensions
{
    public static class TelefoneExtensions
    {
        /// <summary>
        /// The phone's digits with the mask: "(dd) nnnnn-nnnn" when the text holds the area code
        /// (10 or 11 digits), else "nnnn-nnnn"/"nnnnn-nnnn". With somenteNumeros only the digits
        /// are given back; a text without digits gives "".
        /// </summary>
        public static string FormataTelefone(this string telefone, bool somenteNumeros)
        {
            var numero = new string((telefone ?? "").Where(char.IsDigit).ToArray());
            if (somenteNumeros || numero.Length == 0)
                return numero;

            string ddd = null;
            if (numero.Length >= 10)
            {
                ddd = numero.Substring(0, 2);
                numero = numero.Substring(2);
            }

            if (numero.Length > 4)
                numero = numero.Insert(numero.Length - 4, "-");

            return ddd != null ? $"({ddd}) {numero}" : numero;
        }
    }
}
