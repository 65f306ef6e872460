using System.Linq;

namespace MelveLin.Utils.CNPComponentes
{
    /// <summary>
    /// CPF/CNPJ (CGC) helpers in the extension form the callers write (documento.CPFValido(),
    /// cgcCpf.RemoveMascara(), cgcCpf.FormataCgcCpf()); the checks and masks are those of CNPUtils.
    /// </summary>
    public static class CpfCgcExtensions
    {
        public static bool CPFValido(this string cpf)
        {
            return CNPUtils.CPFValido(cpf);
        }

        /// <summary>
        /// The document without its mask: digits only (null stays null).
        /// </summary>
        public static string RemoveMascara(this string documento)
        {
            if (documento == null)
                return null;

            return new string(documento.Where(char.IsDigit).ToArray());
        }

        /// <summary>
        /// Masks a CPF (up to 11 digits) as 000.000.000-00 and a CNPJ as 00.000.000/0000-00; an empty text
        /// is returned as it is.
        /// </summary>
        public static string FormataCgcCpf(this string documento)
        {
            if (string.IsNullOrWhiteSpace(documento))
                return documento;

            return documento.RemoveMascara().Length <= 11 ? CNPUtils.FormataCPF(documento) : CNPUtils.FormataCNPJ(documento);
        }
    }
}
