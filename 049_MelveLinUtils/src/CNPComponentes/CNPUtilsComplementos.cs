using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using MelveLin.ExceptionManager;

namespace MelveLin.Utils.CNPComponentes
{
    public static partial class CNPUtils
    {
        #region Datas

        /// <summary>
        /// Months counted from year zero (year * 12 + month), so the difference of two values is
        /// the number of months between the dates.
        /// </summary>
        public static int AjustaMesAno(DateTime data)
        {
            return data.Year * 12 + data.Month;
        }

        private static readonly string[] MesesAbreviados =
            { "JAN", "FEV", "MAR", "ABR", "MAI", "JUN", "JUL", "AGO", "SET", "OUT", "NOV", "DEZ" };

        /// <summary>
        /// The three-letter Portuguese name of the month (1 to 12); empty for any other value.
        /// </summary>
        public static string MesAbreviado(string mes)
        {
            return int.TryParse(mes, out var numero) && numero >= 1 && numero <= 12 ? MesesAbreviados[numero - 1] : "";
        }

        /// <summary>
        /// Refuses (412) a range whose end comes before its start.
        /// </summary>
        public static void ValidarIntervaloDatas(DateTime? dataInicial, DateTime? dataFinal)
        {
            ValidarDatas(dataInicial, dataFinal);

            if (dataInicial.HasValue && dataFinal.HasValue && dataFinal.Value < dataInicial.Value)
                throw new BeltaroException("A data final não pode ser menor que a data inicial.", statusCode: 412);
        }

        /// <summary>
        /// Refuses (412) a filled date outside the years the database columns take (1900 to 2999).
        /// </summary>
        public static void ValidarDatas(params DateTime?[] datas)
        {
            foreach (var data in datas ?? new DateTime?[0])
            {
                if (data.HasValue && (data.Value.Year < 1900 || data.Value.Year > 2999))
                    throw new BeltaroException($"Data inválida: {data.Value:dd/MM/yyyy}.", statusCode: 412);
            }
        }

        /// <summary>
        /// The vehicle's average kilometres a day since its first sale (at least one day).
        /// </summary>
        public static int CalculaKmMediaCNPUtils(DateTime dataPrimeiraVenda, int kmAtual, DateTime dataProcessamento)
        {
            var dias = (dataProcessamento.Date - dataPrimeiraVenda.Date).TotalDays;
            if (dias < 1)
                dias = 1;

            return (int)Math.Round(kmAtual / dias, MidpointRounding.AwayFromZero);
        }

        #endregion

        #region Números

        /// <summary>
        /// ABNT NBR 5891 rounding to casas decimal places: a discarded part of exactly half rounds
        /// to the even digit; epsilon absorbs the binary representation error.
        /// </summary>
        public static double RoundABNT(double valor, int casas, double epsilon = 0.00001)
        {
            var fator = Math.Pow(10, casas);
            var escalado = valor * fator;
            var inteiro = Math.Truncate(escalado);
            var resto = Math.Abs(escalado - inteiro);

            if (Math.Abs(resto - 0.5) < epsilon)
            {
                if (Math.Abs(inteiro) % 2 != 0)
                    inteiro += Math.Sign(escalado);
            }
            else if (resto > 0.5)
            {
                inteiro += Math.Sign(escalado);
            }

            return inteiro / fator;
        }

        /// <summary>
        /// Each value's share of the total in percent, rounded to casas places; the rounding
        /// difference goes to the last share so the shares add up to 100. A zero total gives equal
        /// shares.
        /// </summary>
        public static List<double> CalculaPercentuais(List<double> valores, int casas)
        {
            var resultado = new List<double>();
            if (valores == null || valores.Count == 0)
                return resultado;

            var total = valores.Sum();
            for (int i = 0; i < valores.Count; i++)
            {
                var percentual = total == 0 ? 100.0 / valores.Count : valores[i] * 100 / total;
                resultado.Add(Math.Round(percentual, casas, MidpointRounding.AwayFromZero));
            }

            var diferenca = Math.Round(100 - resultado.Sum(), casas, MidpointRounding.AwayFromZero);
            resultado[resultado.Count - 1] = Math.Round(resultado[resultado.Count - 1] + diferenca, casas, MidpointRounding.AwayFromZero);

            return resultado;
        }

        #endregion

        #region Textos

        /// <summary>
        /// Keeps only letters and digits of a state registration / document number.
        /// </summary>
        public static string LimpaInscEst(string texto)
        {
            if (string.IsNullOrEmpty(texto))
                return texto;

            return new string(texto.Where(char.IsLetterOrDigit).ToArray());
        }

        /// <summary>
        /// Removes accents and control characters, and every character that is not a letter,
        /// digit, blank or common punctuation.
        /// </summary>
        public static string LimpaCaracterInvalido(string texto)
        {
            if (string.IsNullOrEmpty(texto))
                return texto ?? "";

            var semAcento = RemoveAcentos(texto);
            return Regex.Replace(semAcento, @"[^A-Za-z0-9 .,;:\-/()%+*=_@#$&!?]", "", RegexOptions.None, TimeSpan.FromMilliseconds(100));
        }

        /// <summary>
        /// Splits a phone number (digits) into area code and number: with 10 or more digits the
        /// first two (after a leading 0) are the area code; otherwise all is the number.
        /// </summary>
        public static void SeparaTelefone(string telefone, ref int? ddd, ref int? numero)
        {
            var digitos = SoNumeros(telefone).TrimStart('0');
            if (digitos == "")
                return;

            if (digitos.Length >= 10)
            {
                ddd = int.Parse(digitos.Substring(0, 2), CultureInfo.InvariantCulture);
                digitos = digitos.Substring(2);
            }

            if (int.TryParse(digitos, NumberStyles.None, CultureInfo.InvariantCulture, out var valor))
                numero = valor;
        }

        /// <summary>
        /// "(dd) nnnn-nnnn" (or "(dd) nnnnn-nnnn" for nine digits); without area code only the
        /// number; empty without number.
        /// </summary>
        public static string FormataTelefone(int? ddd, long? telefone)
        {
            if (!telefone.HasValue || telefone.Value == 0)
                return "";

            var numero = telefone.Value.ToString(CultureInfo.InvariantCulture);
            if (numero.Length > 4)
                numero = numero.Insert(numero.Length - 4, "-");

            return ddd.HasValue && ddd.Value != 0 ? $"({ddd.Value:00}) {numero}" : numero;
        }

        /// <summary>
        /// Masks personal data (LGPD): keeps the first and last characters of CPF/CNPJ/CEP/
        /// phones and the first three letters of other texts, the rest as '*'.
        /// </summary>
        public static string Anonimizar(string texto, string tipo)
        {
            if (string.IsNullOrEmpty(texto))
                return texto;

            var caracteres = texto.ToCharArray();
            switch ((tipo ?? "").ToUpper())
            {
                case "CPF":
                case "CNPJ":
                case "CEP":
                case "TELEFONE":
                case "CELULAR":
                    {
                        var digitos = caracteres.Select((c, i) => new { c, i }).Where(x => char.IsDigit(x.c)).ToList();
                        var manter = Math.Min(3, digitos.Count / 4);
                        for (int i = manter; i < digitos.Count - manter; i++)
                            caracteres[digitos[i].i] = '*';
                        break;
                    }
                default:
                    for (int i = Math.Min(3, caracteres.Length); i < caracteres.Length; i++)
                        if (!char.IsWhiteSpace(caracteres[i]))
                            caracteres[i] = '*';
                    break;
            }

            return new string(caracteres);
        }

        #endregion

        #region Objetos

        /// <summary>
        /// Whether some row of the list has valor in the column campo (rows read by name: a
        /// dictionary, a DataRow or an object with that property).
        /// </summary>
        public static bool Locate(string campo, IEnumerable lista, string valor)
        {
            if (lista == null)
                return false;

            foreach (var linha in lista)
            {
                object conteudo;
                switch (linha)
                {
                    case null:
                        continue;
                    case IDictionary<string, object> dicionario:
                        conteudo = dicionario.TryGetValue(campo, out var v) ? v : null;
                        break;
                    case System.Data.DataRow row:
                        conteudo = row.Table.Columns.Contains(campo) ? row[campo] : null;
                        break;
                    default:
                        conteudo = linha.GetType().GetProperty(campo, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase)?.GetValue(linha);
                        break;
                }

                if (conteudo != null && conteudo != DBNull.Value && conteudo.ToString() == valor)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// The codes (Description attribute) of the flag properties that are on (filled, and not
        /// "N"), joined by commas; quoted when texto.
        /// </summary>
        public static string ObterValoresSelecionados(object filtro, bool texto)
        {
            if (filtro == null)
                return "";

            var codigos = new List<string>();
            foreach (var propriedade in filtro.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                var valor = propriedade.GetValue(filtro);
                var marcado = valor switch
                {
                    null => false,
                    bool b => b,
                    char c => c != '\0' && c != ' ' && char.ToUpper(c) != 'N',
                    string s => s.Trim() != "" && s.Trim().ToUpper() != "N" && s.Trim().ToUpper() != "FALSE",
                    _ => true
                };
                if (!marcado)
                    continue;

                var codigo = propriedade.GetCustomAttribute<DescriptionAttribute>()?.Description ?? propriedade.Name;
                codigos.Add(texto ? "'" + codigo.Replace("'", "''") + "'" : codigo);
            }

            return string.Join(",", codigos);
        }

        #endregion
            #region Html e arquivos

        /// <summary>
        /// The start of an HTML e-mail body (html, head with the rvts4 text style, body); the
        /// callers append the paragraphs.
        /// </summary>
        public static StringBuilder MontaCabecalhoHtml()
        {
            var html = new StringBuilder();
            html.Append("<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\">");
            html.Append("<style type=\"text/css\">");
            html.Append("body { margin: 5px; font-family: Arial, Helvetica, sans-serif; font-size: 10pt; }");
            html.Append("p { margin: 0px; }");
            html.Append(".rvts4 { font-family: Arial, Helvetica, sans-serif; font-size: 10pt; color: #000000; }");
            html.Append("</style></head><body>");
            return html;
        }

        /// <summary>
        /// Fits a value to a fixed-width field: cut to tamanho, then padded with preenchimento on
        /// the left (Direita, right aligned) or on the right (Esquerda).
        /// </summary>
        public static string FormataCampo(string valor, int tamanho, MelveLin.Utils.Enums.AlinhamentoEnum alinhamento, string preenchimento = " ")
        {
            valor = valor ?? "";
            if (valor.Length > tamanho)
                valor = valor.Substring(0, tamanho);

            var caracter = string.IsNullOrEmpty(preenchimento) ? ' ' : preenchimento[0];
            return alinhamento == MelveLin.Utils.Enums.AlinhamentoEnum.Direita
                ? valor.PadLeft(tamanho, caracter)
                : valor.PadRight(tamanho, caracter);
        }

        /// <summary>
        /// Whether the bytes start like a JPEG, PNG, GIF or BMP image; extensao gets the file
        /// extension (with the dot), or empty.
        /// </summary>
        public static bool ImagemValida(byte[] imagem, out string extensao)
        {
            extensao = "";
            if (imagem == null || imagem.Length < 4)
                return false;

            if (imagem[0] == 0xFF && imagem[1] == 0xD8 && imagem[2] == 0xFF)
                extensao = ".jpg";
            else if (imagem[0] == 0x89 && imagem[1] == 0x50 && imagem[2] == 0x4E && imagem[3] == 0x47)
                extensao = ".png";
            else if (imagem[0] == 0x47 && imagem[1] == 0x49 && imagem[2] == 0x46)
                extensao = ".gif";
            else if (imagem[0] == 0x42 && imagem[1] == 0x4D)
                extensao = ".bmp";

            return extensao != "";
        }

        #endregion
    }
}
