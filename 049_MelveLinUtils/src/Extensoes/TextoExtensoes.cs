namespace MelveLin.Utils.CNPComponentes
{
    /// <summary>
    /// Extension forms of the CNPUtils text helpers, as the modules call them on a string.
    /// </summary>
    public static class TextoExtensoes
    {
        /// <summary>
        /// CNPUtils.RemoveEspacosExtras on the text.
        /// </summary>
        public static string RemoveEspacosExtras(this string texto)
        {
            return CNPUtils.RemoveEspacosExtras(texto);
        }
    }
}
