namespace MelveLin.Utils.CNPComponentes
{
    public static class StringFormatWithExtensions
    {
        /// <summary>
        /// The text with its {0}, {1}... placeholders filled by the values, as string.Format does.
        /// </summary>
        public static string FormatWith(this string formato, params object[] valores)
        {
            return string.Format(formato, valores);
        }
    }
}
