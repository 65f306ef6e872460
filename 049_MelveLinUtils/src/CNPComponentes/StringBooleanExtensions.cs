using System;

namespace MelveLin.Utils.CNPComponentes
{
    /// <summary>
    /// A text read as a yes/no value: "true"/"false", "S"/"N" (Sim/Não) and "1"/"0", in any case and
    /// with blanks around; any other text (or none) gives padrao.
    /// </summary>
    public static class StringBooleanExtensions
    {
        public static bool ToBoolean(this string valor, bool padrao)
        {
            var texto = (valor ?? string.Empty).Trim();
            if (bool.TryParse(texto, out var logico))
                return logico;
            if (string.Equals(texto, "S", StringComparison.OrdinalIgnoreCase) || texto == "1")
                return true;
            if (string.Equals(texto, "N", StringComparison.OrdinalIgnoreCase) || texto == "0")
                return false;
            return padrao;
        }
    }
}
