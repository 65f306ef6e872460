namespace MelveLin.Utils.Extensions
{
    /// <summary>
    /// Fixed-width text for the printer slips: the text cut or filled with spaces on the right
    /// to exactly the width asked for (a null text gives only spaces).
    /// </summary>
    public static class StringAjusteExtensions
    {
        public static string AjustaTamanho(this string texto, int tamanho)
        {
            return (texto ?? string.Empty).PadRight(tamanho).Substring(0, tamanho);
        }
    }
}
