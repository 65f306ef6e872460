using System.Text.RegularExpressions;

namespace MelveLin.Utils.Extensions
{
    /// <summary>
    /// Regular expressions over texts, with a time limit: a null timeout uses the default limit
    /// below instead of running forever. A null text is searched as an empty one.
    /// </summary>
    public static class RegexExtensions
    {
        /// <summary>
        /// Time limit used when the caller passes none.
        /// </summary>
        public static readonly TimeSpan TempoLimitePadrao = TimeSpan.FromSeconds(5);

        private static TimeSpan Limite(TimeSpan? timeout)
        {
            return timeout ?? TempoLimitePadrao;
        }

        public static bool IsMatch(this string input, string pattern, RegexOptions options = RegexOptions.None, TimeSpan? timeout = null)
        {
            return Regex.IsMatch(input ?? string.Empty, pattern, options, Limite(timeout));
        }

        public static Match Match(this string input, string pattern, RegexOptions options = RegexOptions.None, TimeSpan? timeout = null)
        {
            return Regex.Match(input ?? string.Empty, pattern, options, Limite(timeout));
        }

        public static string Replace(this string input, string pattern, string replacement, RegexOptions options = RegexOptions.None, TimeSpan? timeout = null)
        {
            return Regex.Replace(input ?? string.Empty, pattern, replacement, options, Limite(timeout));
        }
    }
}
