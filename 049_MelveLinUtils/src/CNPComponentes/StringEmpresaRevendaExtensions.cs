using System.Linq;

namespace MelveLin.Utils.CNPComponentes
{
    /// <summary>
    /// Readings of the "empresa.revenda" texts of the economic group settings (GRP_ECO_MATRIZ is one
    /// entry, e.g. "1.3"; GRP_ECO_FILIAIS a comma list, e.g. "1.4,1.5").
    /// </summary>
    public static class StringEmpresaRevendaExtensions
    {
        /// <summary>
        /// The text after the first dot, trimmed: "1.3" gives "3". A text without a dot is
        /// returned trimmed; null gives "".
        /// </summary>
        public static string ExtrairDepoisDoPonto(this string valor)
        {
            if (string.IsNullOrWhiteSpace(valor))
                return string.Empty;

            int ponto = valor.IndexOf('.');
            return (ponto < 0 ? valor : valor.Substring(ponto + 1)).Trim();
        }

        /// <summary>
        /// The revenda of each "empresa.revenda" entry of a comma list, joined by commas:
        /// "1.4,1.5" gives "4,5". Empty entries are left out; null gives "".
        /// </summary>
        public static string AjustaRevendas(this string valor)
        {
            if (string.IsNullOrWhiteSpace(valor))
                return string.Empty;

            return string.Join(",", valor.Split(',')
                .Select(entrada => entrada.ExtrairDepoisDoPonto())
                .Where(revenda => revenda.Length > 0));
        }
    }
}
