using MelveLin.Infra.Utils;

namespace MelveLin.Utils.Extensions
{
    public static class ReplaceFirstExtensions
    {
        /// <summary>
        /// Replaces only the first occurrence, as CNPUtilsInfra.ReplaceFirstInfra does.
        /// </summary>
        public static string ReplaceFirst(this string texto, string procurado, string substituto)
        {
            return texto.ReplaceFirstInfra(procurado, substituto);
        }
    }
}
