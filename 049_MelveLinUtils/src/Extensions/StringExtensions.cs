namespace MelveLin.Utils.Extensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// The text between single quotes, as an SQL literal: "A" gives 'A'. Quotes inside the text
        /// are not doubled here; callers that take user text double them first.
        /// </summary>
        public static string Quoted(this string valor)
        {
            return "'" + valor + "'";
        }
    }
}
