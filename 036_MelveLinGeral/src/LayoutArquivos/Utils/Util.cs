/*
 * Converts raw text slices into typed field values for the file layouts (strings, integers, dates
 * and scaled decimals) and provides helpers that split delimited lines and strip characters.
 * ValorCampo dispatches on TipoCampo and reports empty or unparsable input through the valueIsNull
 * flag, returning an empty string, 0 or a sentinel date rather than throwing in most cases.
 * ParseDate and ParseDatePart map a lowercase picture such as ddmmyyyy onto the same character
 * positions of the value. The regex helpers run with a 100 ms timeout.
 */
using MelveLin.Geral.LayoutArquivos.Enums;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace MelveLin.Geral.LayoutArquivos.Utils
{
    public static class Util
    {
        /// <summary>
        /// Keeps only the ASCII digits 0-9, so signs, decimal separators and spaces are dropped:
        /// "-1.234,5" becomes "12345".
        /// </summary>
        public static string LimpaNumeros(string texto)
        {
            return Regex.Replace(texto, "[^0-9]", "", RegexOptions.IgnoreCase, TimeSpan.FromMilliseconds(100));
        }

        /// <summary>
        /// Returns the Indice-th column of a delimited line, counting from 1. Separadores starts at
        /// 1 and grows at each separator, and characters read while it equals Indice are collected.
        /// With ';', "A;BC;D" and Indice 2 give "BC". An index past the last column returns an
        /// empty string.
        /// </summary>
        public static string SeparaCampos(string Linha, int Indice, char Separador)
        {
            int i = 0;
            int Separadores = 1;
            int Fim = Linha.Length - 1;
            StringBuilder sb = new StringBuilder();

            while (Fim > i)
            {
                i++;

                if (Linha[i] == Separador)
                {
                    Separadores++;
                }
                else if (Indice == Separadores)
                {
                    sb.Append(Linha[i]);
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Uses the current culture; callers pass digit-only strings from LimpaNumeros, and an
        /// empty string returns false.
        /// </summary>
        public static bool IsNumber(string numero) => double.TryParse(numero, out _);

        public static string TiraEspeciais(string valor)
        {
            // Removes everything that is neither a word character nor whitespace; \w already
            // covers letters, digits and underscore.
            return Regex.Replace(valor, @"[^\w\d\s]", "", RegexOptions.IgnoreCase, TimeSpan.FromMilliseconds(100));
        }

        public static object ValorCampo(
            ref bool valueIsNull,
            bool tiraBrancos,
            bool tiraCaracteresEspeciais,
            object valor,
            TipoCampo tipo,
            int numeroDecimais,
            string formatoData)
        {
            // Reset first so the flag reflects only this call; each Process method sets it to true
            // for empty or unparsable input.
            valueIsNull = false;

            switch (tipo)
            {
                case TipoCampo.String:
                    return ProcessStringType(ref valueIsNull, tiraBrancos, tiraCaracteresEspeciais, valor);
                case TipoCampo.Integer:
                    return ProcessIntegerType(ref valueIsNull, valor);
                case TipoCampo.Date:
                    return ProcessDateType(ref valueIsNull, valor, formatoData);
                case TipoCampo.Float:
                    return ProcessFloatType(ref valueIsNull, valor, numeroDecimais);
            }

            // Reached only for a TipoCampo value outside the four handled cases.
            return null;
        }

        private static object ProcessStringType(
            ref bool valueIsNull,
            bool tiraBrancos,
            bool tiraCaracteresEspeciais,
            object valor)
        {
            // Whitespace-only text counts as empty even when tiraBrancos is false.
            if (valor == null || valor.ToString().Trim() == "")
            {
                valueIsNull = true;
                return string.Empty;
            }

            if (tiraBrancos)
                valor = valor.ToString().Trim();

            if (tiraCaracteresEspeciais)
                valor = TiraEspeciais(valor.ToString());

            return valor;
        }

        /// <summary>
        /// Digits are extracted before parsing, so "1.200 " gives 1200 and a minus sign is lost;
        /// text with no digits yields 0 with valueIsNull set.
        /// </summary>
        private static object ProcessIntegerType(ref bool valueIsNull, object valor)
        {
            string resultado = LimpaNumeros(valor.ToString());
            resultado = resultado.Replace(" ", "");

            if (IsNumber(resultado))
                return int.Parse(resultado);

            valueIsNull = true;
            return 0;
        }

        private static object ProcessDateType(ref bool valueIsNull, object valor, string formatoData)
        {
            string strValor = valor.ToString();
            strValor = strValor.Replace(" ", "");
            // Lowercased so that the picture letters match the part codes d, m, y, h, n and s used
            // by ParseDate.
            string lowerFormatoData = formatoData.ToLower();

            // Spaces are removed before this check, so a blank slice is treated as empty and never
            // requires a format.
            if (strValor != "")
            {
                if (string.IsNullOrWhiteSpace(lowerFormatoData))
                {
                    throw new InvalidOperationException($"Formato da data [{formatoData}] definido no layout é inválido.");
                }
                return ParseDate(ref valueIsNull, strValor, lowerFormatoData);
            }

            valueIsNull = true;
            return 0;
        }

        /// <summary>
        /// Builds an invariant month/day/year string from the parts. A missing day, month or year
        /// defaults to 31, 12 and 1899. That exact combination is still returned as a DateTime but
        /// is flagged null, and an impossible value such as month 13 returns 0 with the flag set.
        /// </summary>
        private static object ParseDate(ref bool valueIsNull, string valor, string formatoData)
        {
            short dia = ParseDatePart(valor, formatoData, 'd');
            short mes = ParseDatePart(valor, formatoData, 'm');
            short ano = ParseDatePart(valor, formatoData, 'y');
            short horas = ParseDatePart(valor, formatoData, 'h');
            short minutos = ParseDatePart(valor, formatoData, 'n');
            short segundos = ParseDatePart(valor, formatoData, 's');

            if (dia == 0)
                dia = 31;
            if (mes == 0)
                mes = 12;
            if (ano == 0)
                ano = 1899;

            if (dia == 31 && mes == 12 && ano == 1899)
                valueIsNull = true;

            DateTime result;
            if (DateTime.TryParse($"{mes}/{dia}/{ano} {horas}:{minutos}:{segundos}", CultureInfo.InvariantCulture, DateTimeStyles.None, out result))
            {
                return result;
            }

            valueIsNull = true;
            return 0;
        }

        /// <summary>
        /// Finds the first run of the part letter in the picture and reads the value's characters
        /// at the same positions. With "ddmmyyyy", 'd' covers positions 0-1. The 'y' run reaches
        /// the end without a break, so fim stays 0 and is then set to the last index, covering 4-7.
        /// Non-digit text makes short.Parse throw.
        /// </summary>
        private static short ParseDatePart(string valor, string formatoData, char part)
        {
            if (formatoData.Contains(part))
            {
                int indice = formatoData.IndexOf(part);
                int fim = 0;
                int i = indice;

                for (; i < formatoData.Length; i++)
                {
                    if (formatoData[i] != part)
                    {
                        fim = i - 1;
                        break;
                    }
                }

                if (fim == 0)
                    fim = i - 1;

                return short.Parse(valor.Substring(indice, fim - indice + 1));
            }
            return 0;
        }

        /// <summary>
        /// The digits are treated as an integer with implied decimals: with numeroDecimais 2 the
        /// divisor is 100, so "1234" becomes 12.34, and "12,34" also becomes 12.34 because the
        /// comma is stripped first.
        /// </summary>
        private static object ProcessFloatType(ref bool valueIsNull, object valor, int numeroDecimais)
        {
            string resultado = LimpaNumeros(valor.ToString());

            if (IsNumber(resultado))
            {
                int divisor = numeroDecimais > 0 ? int.Parse($"1{new string('0', numeroDecimais)}") : 1;
                return decimal.Parse(resultado, CultureInfo.InvariantCulture) / divisor;
            }

            valueIsNull = true;
            return 0;
        }
    }
}
