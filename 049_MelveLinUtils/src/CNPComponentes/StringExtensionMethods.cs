using System;
using System.Globalization;

namespace MelveLin.Utils.CNPComponentes
{
    /// <summary>
    /// Conversions of texts read from the database, a DataRow or a request into numbers, dates and
    /// characters (the Delphi StrToInt/StrToFloat/StrToDate family). An empty text gives zero (or
    /// DateTime.MinValue); numbers are read in the current culture first, then in the invariant one.
    /// </summary>
    public static class StringExtensionMethods
    {
        private static readonly CultureInfo PtBr = new CultureInfo("pt-BR");

        // The calling thread's culture when the text is read (Startup sets pt-BR), then pt-BR, then the invariant one.
        private static CultureInfo[] Culturas => new[] { CultureInfo.CurrentCulture, PtBr, CultureInfo.InvariantCulture };

        private static bool Vazio(string valor)
        {
            return string.IsNullOrWhiteSpace(valor);
        }

        private static decimal LeDecimal(string valor)
        {
            if (Vazio(valor))
                return 0M;

            foreach (var cultura in Culturas)
            {
                if (decimal.TryParse(valor.Trim(), NumberStyles.Number | NumberStyles.AllowExponent, cultura, out var numero))
                    return numero;
            }

            throw new FormatException("'" + valor + "' não é um número válido.");
        }

        public static int ToInt(this string valor)
        {
            if (Vazio(valor))
                return 0;

            if (int.TryParse(valor.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out var inteiro))
                return inteiro;

            return (int)decimal.Truncate(LeDecimal(valor));
        }

        public static long ToLong(this string valor)
        {
            if (Vazio(valor))
                return 0L;

            if (long.TryParse(valor.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out var inteiro))
                return inteiro;

            return (long)decimal.Truncate(LeDecimal(valor));
        }

        public static double ToFloat(this string valor)
        {
            if (Vazio(valor))
                return 0D;

            foreach (var cultura in Culturas)
            {
                if (double.TryParse(valor.Trim(), NumberStyles.Float | NumberStyles.AllowThousands, cultura, out var numero))
                    return numero;
            }

            throw new FormatException("'" + valor + "' não é um número válido.");
        }

        public static decimal ToDecimal(this string valor)
        {
            return LeDecimal(valor);
        }

        /// <summary>
        /// The first character of the text, or '\0' when it is empty.
        /// </summary>
        public static char ToChar(this string valor)
        {
            return string.IsNullOrEmpty(valor) ? '\0' : valor[0];
        }

        public static DateTime ToDateTime(this string valor)
        {
            if (Vazio(valor))
                return DateTime.MinValue;

            foreach (var cultura in Culturas)
            {
                if (DateTime.TryParse(valor.Trim(), cultura, DateTimeStyles.None, out var data))
                    return data;
            }

            throw new FormatException("'" + valor + "' não é uma data válida.");
        }

        /// <summary>
        /// The date (time dropped) of the text.
        /// </summary>
        public static DateTime ToDate(this string valor)
        {
            return ToDateTime(valor).Date;
        }

        /// <summary>
        /// The text cut to at most tamanho characters (null stays null).
        /// </summary>
        public static string Truncate(this string valor, int tamanho)
        {
            if (string.IsNullOrEmpty(valor) || valor.Length <= tamanho)
                return valor;

            return valor.Substring(0, tamanho);
        }

        public static double ToDouble(this string valor)
        {
            return ToFloat(valor);
        }

        /// <summary>
        /// The text read as a hexadecimal number (Delphi StrToInt('$' + valor)): "A1" gives 161 and
        /// eight digits keep the sign bit, so "FFFFFFFF" gives -1. A text that is not hexadecimal
        /// throws FormatException.
        /// </summary>
        public static int HexToInt(this string valor)
        {
            return int.Parse(valor.Trim(), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The value as an int, or padrao when it is null, empty or not a number: "12" gives 12,
        /// "a" gives padrao, the character '7' gives 7 (its digit, not its code) and 12.7M gives 13.
        /// </summary>
        public static int ToInt32OrDefault(this object valor, int padrao = 0)
        {
            if (valor == null || valor is DBNull)
                return padrao;

            if (valor is string || valor is char)
                return int.TryParse(valor.ToString().Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out var inteiro) ? inteiro : padrao;

            try
            {
                return Convert.ToInt32(valor, CultureInfo.InvariantCulture);
            }
            catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is OverflowException)
            {
                return padrao;
            }
        }
    }
}
