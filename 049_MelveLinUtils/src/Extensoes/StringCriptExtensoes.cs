using System.Text;

namespace MelveLin.Utils
{
    /// <summary>
    /// String forms of the text codings the modules use on passwords and request fields.
    /// </summary>
    public static class StringCriptExtensoes
    {
        /// <summary>
        /// BeltaroUtilsComponentes.Cript on the text (the form passwords are stored in GER_USUARIO).
        /// </summary>
        public static string Cript(this string valor)
        {
            return BeltaroUtilsComponentes.Cript(valor);
        }

        /// <summary>
        /// BeltaroUtilsComponentes.DeCript on the text: undoes Cript.
        /// </summary>
        public static string DeCript(this string valor)
        {
            return BeltaroUtilsComponentes.DeCript(valor);
        }

        /// <summary>
        /// Decodes Base64 text into the UTF-8 string it holds. Text that is not Base64 throws
        /// FormatException.
        /// </summary>
        public static string Base64Decode(this string valor)
        {
            return Encoding.UTF8.GetString(Convert.FromBase64String(valor));
        }

        /// <summary>
        /// Encodes the string's UTF-8 bytes as Base64 text: the inverse of Base64Decode.
        /// </summary>
        public static string Base64Encode(this string valor)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(valor));
        }
    }
}
