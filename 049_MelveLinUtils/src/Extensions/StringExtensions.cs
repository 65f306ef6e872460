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

        /// <summary>
        /// The text without its accents: each letter is decomposed (FormD) and its combining marks
        /// dropped, so "São Paulo" gives "Sao Paulo".
        /// </summary>
        public static string RemoveAcento(this string valor)
        {
            var sb = new System.Text.StringBuilder();
            foreach (var letra in valor.Normalize(System.Text.NormalizationForm.FormD))
                if (System.Globalization.CharUnicodeInfo.GetUnicodeCategory(letra) != System.Globalization.UnicodeCategory.NonSpacingMark)
                    sb.Append(letra);
            return sb.ToString().Normalize(System.Text.NormalizationForm.FormC);
        }
    }
}
