/*
 * Stateless static helpers for text, SQL and objects: the substring, counting and replace
 * primitives (Copy, NumStr, ReplaceFirstInfra) feed the long SQL Server rewrite in CompatBanco,
 * which runs as a chain of string passes over one text. The reflection helpers read public
 * properties into a dictionary through getPropertyValues, and both the object copiers and the
 * Dapper parameter builders rely on it. Criptografa and Decriptografa work as a pair and share the
 * same two character tables and position list, so any change to one must be made in the other. The
 * other methods hash text, build fixed SQL fragments, and resize or encode images held in memory.
 */
using Dapper;
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Http;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;

namespace MelveLin.Infra.Utils
{
    /// <summary>
    /// Has no static state; each method works only on its arguments, so calls can run in any order.
    /// </summary>
    public static class CNPUtilsInfra
    {
        /// <summary>
        /// Zero-based substring taking a start index and a count, clamped so it does not throw for
        /// out-of-range numbers. A start at or past the end, a negative start or a negative count
        /// all give an empty string, and the count is cut to what remains. Example: Copy("abcdef",
        /// 2, 10) gives "cdef", and Copy("abc", 0, -1) gives "". CompatBanco relies on this when it
        /// passes an IndexOf result of -1 as a count. A null string throws on the Length read.
        /// </summary>
        public static string Copy(string pString, int pInicio, int pFim)
        {
            // A start at or past the end returns "" before Substring is reached, so Substring
            // cannot throw for it.
            if (pInicio < pString.Length)
            {
                if (pString != "" && pInicio > -1 && pFim > -1)
                    pString = pString.Substring(pInicio, Math.Min(pFim, pString.Length - pInicio));
                else
                    pString = "";

                return pString;
            }
            else
                return "";
        }

        /// <summary>
        /// Replaces only the first occurrence of the text (ordinal match); the text is returned as
        /// is when it does not occur.
        /// </summary>
        public static string ReplaceFirstInfra(this string texto, string procurado, string substituto)
        {
            // A null or empty text or pattern returns the text as it came, so an empty pattern
            // never matches at position 0.
            if (string.IsNullOrEmpty(texto) || string.IsNullOrEmpty(procurado))
                return texto;

            int pos = texto.IndexOf(procurado, StringComparison.Ordinal);
            // No match: the original text comes back unchanged.
            if (pos < 0)
                return texto;

            // Splices around the single match; a null substituto concatenates as empty, so the
            // match is deleted. Example: ("a,b,c", ",", ";") gives "a;b,c".
            return texto.Substring(0, pos) + substituto + texto.Substring(pos + procurado.Length);
        }

        /// <summary>
        /// Derives a hex string from two texts by pairing their UTF-8 bytes position by position.
        /// Example: appPath "/a" (bytes 47, 97) and serverPath "C:" (67, 58) give floors 47 and 58
        /// and auxiliar 73. Then 47+67-73 = 41 and 97+58-73 = 82, so the result is "2952". No
        /// randomness is involved, so the same pair of texts always yields the same string.
        /// </summary>
        public static string CombinarTextosParaGerarAssinatura(string appPath, string serverPath)
        {
            var bytesAppPath = Encoding.UTF8.GetBytes(appPath);
            var bytesServerPath = Encoding.UTF8.GetBytes(serverPath);

            // The loop count comes from the char lengths, not the byte lengths, so with multi-byte
            // UTF-8 characters the bytes past that count are not visited.
            var maximoLoop = appPath.Length > serverPath.Length ? appPath.Length : serverPath.Length;

            // Each floor is the smallest byte in its text, capped at 64; an empty text keeps the
            // cap of 64.
            var aux = AchaMenorValor(bytesAppPath, 64);
            var auxServer = AchaMenorValor(bytesServerPath, 64);

            // auxiliar lies between -32 (both floors 0) and 96 (both floors 64). Each byte is at
            // least its own text's floor, so a + b - auxiliar is at least 32 and no value goes
            // negative.
            var auxiliar = aux + auxServer - 32;

            StringBuilder gerarAssinatura = new StringBuilder();
            for (int i = 0; i < maximoLoop; i++)
            {
                // When one text is shorter, its missing bytes take the value auxiliar. That value
                // cancels in the sum, so the position simply carries the longer text's byte.
                var caracteresAppPath = i < bytesAppPath.Length ? bytesAppPath[i] : auxiliar;
                var caracteresServerPath = i < bytesServerPath.Length ? bytesServerPath[i] : auxiliar;

                var resultado = caracteresAppPath + caracteresServerPath - auxiliar;
                // Values above 255 are halved once. The largest possible sum, 255 + 255 + 32 =
                // 542, halves to 271, which still exceeds 255 and formats as three hex digits, so
                // a position does not always give exactly two digits.
                resultado = resultado > 255 ? (resultado /= 2) : resultado;

                gerarAssinatura.Append(resultado.ToString("x2"));
            }

            return gerarAssinatura.ToString();
        }

        /// <summary>
        /// Returns the smallest element of lista, or maximo itself when no element is below it; an
        /// empty array returns maximo unchanged.
        /// </summary>
        public static byte AchaMenorValor(byte[] lista, byte maximo)
        {
            for (int i = 0; i < lista.Length; i++)
                if (lista[i] < maximo)
                    maximo = lista[i];
            return maximo;
        }

        /// <summary>
        /// Returns the SHA-256 of the UTF-8 bytes as 64 lowercase hex characters; a null string
        /// makes GetBytes throw ArgumentNullException.
        /// </summary>
        public static string CalcularHashSha256(string rawData)
        {
            // The hasher is created and disposed inside each call, so no instance is shared
            // between calls.
            using (System.Security.Cryptography.SHA256 sha256 = System.Security.Cryptography.SHA256.Create())
            {
                // Converter a string em um array de bytes
                byte[] bytes = sha256.ComputeHash(Encoding.UTF8.GetBytes(rawData));

                // Converter bytes para string no formato hexadecimal
                StringBuilder builder = new StringBuilder();
                for (int i = 0; i < bytes.Length; i++)
                    builder.Append(bytes[i].ToString("x2"));

                return builder.ToString();
            }
        }

        /// <summary>
        /// Encodes a text of 1 to letras.Length characters into a 255-character string. The
        /// positions listed in cs carry the input's characters, every other position among the
        /// first 254 holds a random filler, and the last character records the length. Fillers come
        /// from RandomNumberGenerator.GetInt32(95) + 33, so they have codes 33 to 127 and two
        /// encodings of the same text differ.
        /// </summary>
        public static string Criptografa(string senha)
        {
            // letras and qwerty must stay character for character identical to the copies in
            // Decriptografa, or strings already encoded no longer decode.
            var letras = "KlrGvM4ZFhLTOfpSzEjY9caAPoib15geJDwXqNH7";
            var qwerty = "gpjzKS0uJoGedq9fDxMv35EmOIXCHYta8hcrA:?n-/1é;,B.i=><àFW7Çãá2&yçL4|*\\N!@#\"P$_[%+Q}])({wR6TUVZbs";

            // cs lists 40 ascending positions between 1 and 254 that carry input characters;
            // Decriptografa repeats the same list and depends on its count of 40.
            var cs = new List<int>
            {
                7, 11, 21, 23, 31, 32, 45, 48, 55, 66, 67, 68, 71, 77, 82,
                88, 89, 91, 93, 103, 111, 112, 115, 119,
                121, 122, 154, 155, 161, 166, 171, 177,
                179, 184, 186, 188, 191, 193, 198, 215
            };

            // result grows by one character per loop pass, 254 in all, before the length marker is
            // added.
            string result = "";
            int tsenha = senha.Length;

            // Inputs longer than letras are rejected with status 412, because the length marker
            // below indexes letras by the length.
            if (tsenha > letras.Length)
                throw new BeltaroException("Senha inválida", statusCode: 412);

            // Encoding.ASCII turns any character outside ASCII into '?' (63), which then falls
            // into the 58–64 range below.
            byte[] chars = Encoding.ASCII.GetBytes(senha);

            // The length is stored as the letras character at index length-1, so a 3-character
            // text stores letras[2]. An empty text makes the index -1, which throws
            // IndexOutOfRangeException before any output is built.
            char ultimoChar = letras[tsenha - 1];
            // Position i is one-based; the character written in pass i lands at result index i-1,
            // which is where Decriptografa reads it with senha[i - 1].
            for (int i = 1; i <= 254; i++)
            {
                // Once tsenha reaches 0 the remaining listed positions also get filler, so a
                // 3-character input uses only positions 7, 11 and 21.
                if (cs.Contains(i) && tsenha > 0)
                {
                    // Decrementing first takes the characters from the last one backwards: for
                    // "ab", position 7 gets 'b' and position 11 gets 'a'.
                    tsenha--;
                    var c = chars[tsenha];

                    // Maps each ASCII range onto a 1-based slot in qwerty. Uppercase 65–90 goes to
                    // 1–26, digits 48–57 to 27–36, lowercase 97–122 to 37–62, 33–47 to 63–77,
                    // 58–64 to 78–84, 91–96 to 85–90 and 123–126 to 91–94. Example: '0' (48)
                    // becomes 27 and is written as qwerty[26]. A byte outside these ranges, such
                    // as a space (32), keeps its own value as the slot.
                    if (c >= 48 && c <= 57) c -= 21;

                    else if (c >= 65 && c <= 90) c -= 64;

                    else if (c >= 97 && c <= 122) c -= 60;

                    else if (c >= 33 && c <= 47) c += 30;

                    else if (c >= 58 && c <= 64) c += 20;

                    else if (c >= 91 && c <= 96) c -= 6;

                    else if (c >= 123 && c <= 126) c -= 32;

                    // c is one-based, hence the -1; every mapped range lands in 1..94.
                    result += qwerty[c - 1].ToString();
                }
                else
                    result += (Convert.ToChar(System.Security.Cryptography.RandomNumberGenerator.GetInt32(95) + 33)).ToString();
            }

            // The length marker is appended last, which makes the output 255 characters long.
            result += ultimoChar.ToString();

            return result;
        }

        /// <summary>
        /// Reverses Criptografa. It reads the length from the last character, visits the cs
        /// positions from highest to lowest, and decodes only the lowest n of them, which puts the
        /// characters back in their original order. An empty string throws on the last-character
        /// read, and a string shorter than the listed positions can throw on senha[i - 1].
        /// </summary>
        public static string Decriptografa(string senha)
        {
            var letras = "KlrGvM4ZFhLTOfpSzEjY9caAPoib15geJDwXqNH7";
            var qwerty = "gpjzKS0uJoGedq9fDxMv35EmOIXCHYta8hcrA:?n-/1é;,B.i=><àFW7Çãá2&yçL4|*\\N!@#\"P$_[%+Q}])({wR6TUVZbs";
            var cs = new List<int>
            {
                7, 11, 21, 23, 31, 32, 45, 48, 55, 66, 67, 68, 71, 77, 82,
                88, 89, 91, 93, 103, 111, 112, 115, 119,
                121, 122, 154, 155, 161, 166, 171, 177,
                179, 184, 186, 188, 191, 193, 198, 215
            };
            int i,
                n,
                n1,
                w;
            string result = "";

            // The final character is the length marker that Criptografa writes last.
            char ultimoChar = senha[senha.Length - 1];

            // n is the original length: the marker is letras[length-1], so its index plus one
            // gives the length back. A marker that is not in letras gives 0, and nothing is
            // decoded.
            n = letras.IndexOf(ultimoChar) + 1;

            // w counts the cs positions still ahead in the downward walk, starting at 40 because
            // cs holds 40 positions. A position is decoded only when w <= n, meaning it is one of
            // the n lowest listed positions.
            w = 40;
            // Walking downward makes the highest used position, which holds the first input
            // character, come out first. Example for length 2: position 11 (w = 2) yields the
            // first character and position 7 (w = 1) yields the second.
            for (i = 254; i >= 1; i--)
            {
                if (cs.Contains(i))
                {
                    if (n >= w)
                    {
                        // n1 is the 1-based slot of the stored character in qwerty, or 0 when the
                        // character is absent; IndexOf takes the first occurrence.
                        n1 = qwerty.IndexOf(senha[i - 1]) + 1;

                        // Each branch undoes one mapping from Criptografa. Slots 27–36 plus 21
                        // give digits 48–57, slots 1–26 plus 64 give uppercase, and 37–62 plus 60
                        // give lowercase; the other branches reverse the +30, +20, -6 and -32
                        // shifts. A slot of 0 falls into the n1 <= 26 branch and yields code 64.
                        if (n1 >= 27 && n1 <= 36) result += (Convert.ToChar(n1 + 21)).ToString();
                        // números
                        else if (n1 <= 26) result += (Convert.ToChar(n1 + 64)).ToString();
                        //Letras maiusculas
                        else if (n1 >= 37 && n1 <= 62) result += (Convert.ToChar(n1 + 60)).ToString();
                        //Letras minusculas
                        else if (n1 >= 63 && n1 <= 77) result += (Convert.ToChar(n1 - 30)).ToString();
                        else if (n1 >= 78 && n1 <= 84) result += (Convert.ToChar(n1 - 20)).ToString();
                        else if (n1 >= 85 && n1 <= 90) result += (Convert.ToChar(n1 + 6)).ToString();
                        else if (n1 >= 91 && n1 <= 94) result += (Convert.ToChar(n1 + 32)).ToString();

                    }
                    // w drops on every listed position, decoded or not, so it stays aligned with
                    // cs.
                    w--;
                }
            }

            return result;
        }

        /// <summary>
        /// Rewrites a query text for SQL Server when BancoDados is "SQLSERVER" in any case; for any
        /// other value the text comes back unchanged. The text passes through fixed stages in
        /// order: aggregate spacing, wrapping of unparenthesized ON conditions, turning subqueries
        /// inside aggregates into left outer joins, casting '||' operands to varchar(1000),
        /// renaming types and functions, and turning '||' into '+'. Later stages depend on the
        /// shapes that earlier ones produce, so the order must be kept.
        /// </summary>
        public static string CompatBanco(this string Texto, string BancoDados, int iPfRevenda = 1, bool bPfInicializa = false)
        {

            string Resultado = "";
            string StrAux = "";
            int pos_local = 0;
            int X = 0;

            // ToUpper here and throughout makes keyword detection case-insensitive. It maps char
            // by char, so positions found in the uppercased copy are valid in the original text.
            if (BancoDados.ToUpper() == "SQLSERVER")
            {
                // Removes the space after an aggregate name that follows a space or comma, so "SUM
                // (" becomes "SUM(" and the later search for an aggregate followed by "(" can
                // match. Each pass removes the first occurrence of each of the ten patterns.
                while (Texto.ToUpper().IndexOf(" SUM ") > -1 || Texto.ToUpper().IndexOf(",SUM ") > -1 || Texto.ToUpper().IndexOf(" COUNT ") > -1 || Texto.ToUpper().IndexOf(",COUNT ") > -1 || Texto.ToUpper().IndexOf(" MIN ") > -1 || Texto.ToUpper().IndexOf(",MIN ") > -1 || Texto.ToUpper().IndexOf(" MAX ") > -1 || Texto.ToUpper().IndexOf(",MAX ") > -1 || Texto.ToUpper().IndexOf(" AVG ") > -1 || Texto.ToUpper().IndexOf(",AVG ") > -1)
                {
                    Texto = Texto.ReplaceFirstInfra(" SUM ", " SUM");
                    Texto = Texto.ReplaceFirstInfra(",SUM ", ",SUM");
                    Texto = Texto.ReplaceFirstInfra(" COUNT ", " COUNT");
                    Texto = Texto.ReplaceFirstInfra(",COUNT ", ",COUNT");
                    Texto = Texto.ReplaceFirstInfra(" MIN ", " MIN");
                    Texto = Texto.ReplaceFirstInfra(",MIN ", ",MIN");
                    Texto = Texto.ReplaceFirstInfra(" MAX ", " MAX");
                    Texto = Texto.ReplaceFirstInfra(",MAX ", ",MAX");
                    Texto = Texto.ReplaceFirstInfra(" AVG ", " AVG");
                    Texto = Texto.ReplaceFirstInfra(",AVG ", ",AVG");
                }

                StrAux = "";
                string tabela = "";
                string txt = "";



                // Cuts the text at each " ON ". The part up to and including "ON" moves to tabela,
                // and the condition after it is wrapped in parentheses when it does not already
                // start with one and a LEFT, RIGTH, INNER, FULL or WHERE keyword follows later.
                // Example: "a ON x.id = y.id LEFT JOIN b ON (...)" becomes "a ON (x.id = y.id)
                // LEFT JOIN b ON (...)".
                while (Texto.ToUpper().IndexOf(" ON ") > -1)
                {
                    // tabela collects the processed prefix; a count of index+3 takes the leading
                    // space plus "ON".
                    tabela = tabela + (Copy(Texto, 0, Texto.ToUpper().IndexOf(" ON ") + 3)).Trim();
                    Texto = Copy(Texto, (Texto.ToUpper().IndexOf(" ON ") + 3), (Texto.Length));

                    // A condition that already opens with "(" is left as it is and carried into
                    // the next cut.
                    if (Texto.Trim().IndexOf("(") != 0)
                    {
                        if (Texto.ToUpper().IndexOf("LEFT ") > -1 || Texto.ToUpper().IndexOf("RIGTH ") > -1 || Texto.ToUpper().IndexOf("INNER ") > -1 || Texto.ToUpper().IndexOf("FULL ") > -1 || Texto.ToUpper().IndexOf("WHERE ") > -1)
                        {
                            Texto = " (" + Texto.Trim();
                            pos_local = Texto.ToUpper().IndexOf("LEFT");
                            // pos_local ends at the earliest of the keywords or a comma; each line
                            // replaces it when it is still -1 or the new match occurs earlier.
                            if (pos_local == -1 || Texto.ToUpper().IndexOf("RIGTH") < pos_local && Texto.ToUpper().IndexOf("RIGTH") > -1) pos_local = Texto.ToUpper().IndexOf("RIGTH");
                            if (pos_local == -1 || Texto.ToUpper().IndexOf("INNER") < pos_local && Texto.ToUpper().IndexOf("INNER") > -1) pos_local = Texto.ToUpper().IndexOf("INNER");
                            if (pos_local == -1 || Texto.ToUpper().IndexOf("FULL") < pos_local && Texto.ToUpper().IndexOf("FULL") > -1) pos_local = Texto.ToUpper().IndexOf("FULL");
                            if (pos_local == -1 || Texto.ToUpper().IndexOf("WHERE") < pos_local && Texto.ToUpper().IndexOf("WHERE") > -1) pos_local = Texto.ToUpper().IndexOf("WHERE");
                            if (pos_local == -1 || Texto.IndexOf(",") < pos_local && Texto.IndexOf(",") > -1) pos_local = Texto.IndexOf(",");
                            if (pos_local > -1)
                            {
                                // The condition up to the keyword goes into tabela with its
                                // closing parenthesis, and the text resumes at the keyword.
                                tabela = tabela + " " + Copy(Texto, 0, pos_local).Trim() + ") ";
                                Texto = Copy(Texto, pos_local, Texto.Trim().Length);
                            }
                            else
                            {
                                // With no keyword or comma found, the rest of the text is the
                                // condition, so the parenthesis is closed at the end.
                                Texto = Texto + ") ";
                            }

                        }
                    }
                }

                bool bRetorno = true;

                // Reassembles the processed prefix with the tail left after the last " ON ".
                Texto = tabela + Texto;
                tabela = "";
                int iVezOn = 0;

                // Each pass walks every aggregate in the text and rewrites those whose argument is
                // a subquery. bRetorno marks that a rewrite happened, and the loop repeats until a
                // pass makes none.
                while (bRetorno)
                {
                    bRetorno = false;
                    txt = Texto;
                    string strAgregado = "";
                    string strAgregadoEncontrado = "";

                    // Holds the table names or aliases from the subquery's FROM clause, at most
                    // 15. They tell the subquery's own qualifiers apart from the outer alias in
                    // its WHERE clause.
                    string[] tabelaLeft = new string[15];
                    for (X = 0; X < 15; X++)
                        tabelaLeft[X] = "";

                    // Repeats while any MAX, SUM, AVG, MIN or COUNT in txt is followed by "("
                    // after trimming. Every aggregate examined is renamed to a SUBSTITUI
                    // placeholder, so IndexOf moves on to the next occurrence and the loop ends
                    // once all have been renamed.
                    while ((txt.ToUpper().IndexOf("MAX") > -1 && Copy(txt, txt.ToUpper().IndexOf("MAX") + 3, txt.Length).Trim().IndexOf("(") == 0) || (txt.ToUpper().IndexOf("SUM") > -1 && Copy(txt, txt.ToUpper().IndexOf("SUM") + 3, txt.Length).Trim().IndexOf("(") == 0) || (txt.ToUpper().IndexOf("AVG") > -1 && Copy(txt, txt.ToUpper().IndexOf("AVG") + 3, txt.Length).Trim().IndexOf("(") == 0) || (txt.ToUpper().IndexOf("MIN") > -1 && Copy(txt, txt.ToUpper().IndexOf("MIN") + 3, txt.Length).Trim().IndexOf("(") == 0) || (txt.ToUpper().IndexOf("COUNT") > -1 && Copy(txt, txt.ToUpper().IndexOf("COUNT") + 5, txt.Length).Trim().IndexOf("(") == 0))
                    {
                        // An aggregate qualifies when the text after it contains SELECT and one of
                        // two things holds: SELECT comes before the first ")", or, before SELECT,
                        // opening parentheses outnumber closing ones by more than two and no FROM
                        // appears. The same test is repeated for each aggregate below.
                        if ((txt.ToUpper().IndexOf("MAX") > -1 && Copy(txt, txt.ToUpper().IndexOf("MAX") + 3, txt.Length).Trim().IndexOf("(") == 0) && Copy(txt, txt.ToUpper().IndexOf("MAX") + 3, txt.Length).Trim().ToUpper().IndexOf("SELECT") > -1)
                        {
                            if ((Copy(txt, txt.ToUpper().IndexOf("MAX") + 3, txt.Length).Trim().ToUpper().IndexOf("SELECT") < Copy(txt, txt.ToUpper().IndexOf("MAX") + 3, txt.Length).Trim().ToUpper().IndexOf(")")) || ((NumStr(Copy(Copy(txt, txt.ToUpper().IndexOf("MAX") + 3, txt.Length).Trim(), 0, Copy(txt, txt.ToUpper().IndexOf("MAX") + 3, txt.Length).Trim().ToUpper().IndexOf("SELECT") + 1), '(') > NumStr(Copy(Copy(txt, txt.ToUpper().IndexOf("MAX") + 3, txt.Length).Trim(), 0, Copy(txt, txt.ToUpper().IndexOf("MAX") + 3, txt.Length).Trim().ToUpper().IndexOf("SELECT") + 1), ')') + 2)) && (Copy(Copy(txt, txt.ToUpper().IndexOf("MAX") + 3, txt.Length).Trim(), 0, Copy(txt, txt.ToUpper().IndexOf("MAX") + 3, txt.Length).Trim().ToUpper().IndexOf("SELECT") + 1).Trim().ToUpper().IndexOf("FROM") == -1))
                            {
                                strAgregado = "MAX";
                            }
                        }

                        // An aggregate that did not qualify is renamed to its placeholder so the
                        // next search skips it; a qualifying one keeps its name for the rewrite
                        // below.
                        if (strAgregado != "MAX" && (txt.ToUpper().IndexOf("MAX") > -1 && Copy(txt, txt.ToUpper().IndexOf("MAX") + 3, txt.Length).Trim().IndexOf("(") == 0))
                            txt = txt.ReplaceFirstInfra("MAX", "SUBSTITUIMA");

                        if ((txt.ToUpper().IndexOf("SUM") > -1 && Copy(txt, txt.ToUpper().IndexOf("SUM") + 3, txt.Length).Trim().ToUpper().IndexOf("(") == 0) && Copy(txt, txt.ToUpper().IndexOf("SUM") + 3, txt.Length).Trim().ToUpper().IndexOf("SELECT") > -1)
                        {
                            if ((Copy(txt, txt.ToUpper().IndexOf("SUM") + 3, txt.Length).Trim().ToUpper().IndexOf("SELECT") < Copy(txt, txt.ToUpper().IndexOf("SUM") + 3, txt.Length).Trim().ToUpper().IndexOf(")")) || ((NumStr(Copy(Copy(txt, txt.ToUpper().IndexOf("SUM") + 3, txt.Length).Trim(), 0, Copy(txt, txt.ToUpper().IndexOf("SUM") + 3, txt.Length).Trim().ToUpper().IndexOf("SELECT") + 1), '(') > NumStr(Copy(Copy(txt, txt.ToUpper().IndexOf("SUM") + 3, txt.Length).Trim(), 0, Copy(txt, txt.ToUpper().IndexOf("SUM") + 3, txt.Length).Trim().ToUpper().IndexOf("SELECT") + 1), ')') + 2)) && (Copy(Copy(txt, txt.ToUpper().IndexOf("SUM") + 3, txt.Length).Trim(), 0, Copy(txt, txt.ToUpper().IndexOf("SUM") + 3, txt.Length).Trim().ToUpper().IndexOf("SELECT") + 1).Trim().ToUpper().IndexOf("FROM") == -1))
                            {
                                strAgregado = "SUM";
                            }
                        }
                        if (strAgregado != "SUM" && (txt.ToUpper().IndexOf("SUM") > -1 && Copy(txt, txt.ToUpper().IndexOf("SUM") + 3, txt.Length).Trim().IndexOf("(") == 0))
                            txt = txt.ReplaceFirstInfra("SUM", "SUBSTITUISU");

                        if ((txt.ToUpper().IndexOf("AVG") > -1 && Copy(txt, txt.ToUpper().IndexOf("AVG") + 3, txt.Length).Trim().ToUpper().IndexOf("(") == 0) && Copy(txt, txt.ToUpper().IndexOf("AVG") + 3, txt.Length).Trim().ToUpper().IndexOf("SELECT") > -1)
                        {
                            if ((Copy(txt, txt.ToUpper().IndexOf("AVG") + 3, txt.Length).Trim().ToUpper().IndexOf("SELECT") < Copy(txt, txt.ToUpper().IndexOf("AVG") + 3, txt.Length).Trim().ToUpper().IndexOf(")")) || ((NumStr(Copy(Copy(txt, txt.ToUpper().IndexOf("AVG") + 3, txt.Length).Trim(), 0, Copy(txt, txt.ToUpper().IndexOf("AVG") + 3, txt.Length).Trim().ToUpper().IndexOf("SELECT") + 1), '(') > NumStr(Copy(Copy(txt, txt.ToUpper().IndexOf("AVG") + 3, txt.Length).Trim(), 0, Copy(txt, txt.ToUpper().IndexOf("AVG") + 3, txt.Length).Trim().ToUpper().IndexOf("SELECT") + 1), ')') + 2)) && (Copy(Copy(txt, txt.ToUpper().IndexOf("AVG") + 3, txt.Length).Trim(), 0, Copy(txt, txt.ToUpper().IndexOf("AVG") + 3, txt.Length).Trim().ToUpper().IndexOf("SELECT") + 1).Trim().ToUpper().IndexOf("FROM") == -1))
                            {
                                strAgregado = "AVG";
                            }
                        }
                        if (strAgregado != "AVG" && (txt.ToUpper().IndexOf("AVG") > -1 && Copy(txt, txt.ToUpper().IndexOf("AVG") + 3, txt.Length).Trim().IndexOf("(") == 0))
                            txt = txt.ReplaceFirstInfra("AVG", "SUBSTITUIAV");

                        if ((txt.ToUpper().IndexOf("MIN") > -1 && Copy(txt, txt.ToUpper().IndexOf("MIN") + 3, txt.Length).Trim().IndexOf("(") == 0) && Copy(txt, txt.ToUpper().IndexOf("MIN") + 3, txt.Length).Trim().ToUpper().IndexOf("SELECT") > -1)
                        {
                            if ((Copy(txt, txt.ToUpper().IndexOf("MIN") + 3, txt.Length).Trim().ToUpper().IndexOf("SELECT") < Copy(txt, txt.ToUpper().IndexOf("MIN") + 3, txt.Length).Trim().ToUpper().IndexOf(")")) || ((NumStr(Copy(Copy(txt, txt.ToUpper().IndexOf("MIN") + 3, txt.Length).Trim(), 0, Copy(txt, txt.ToUpper().IndexOf("MIN") + 3, txt.Length).Trim().ToUpper().IndexOf("SELECT") + 1), '(') > NumStr(Copy(Copy(txt, txt.ToUpper().IndexOf("MIN") + 3, txt.Length).Trim(), 0, Copy(txt, txt.ToUpper().IndexOf("MIN") + 3, txt.Length).Trim().ToUpper().IndexOf("SELECT") + 1), ')') + 2)) && (Copy(Copy(txt, txt.ToUpper().IndexOf("MIN") + 3, txt.Length).Trim(), 0, Copy(txt, txt.ToUpper().IndexOf("MIN") + 3, txt.Length).Trim().ToUpper().IndexOf("SELECT") + 1).Trim().ToUpper().IndexOf("FROM") == -1))
                            {
                                strAgregado = "MIN";
                            }
                        }
                        if (strAgregado != "MIN" && (txt.ToUpper().IndexOf("MIN") > -1 && Copy(txt, txt.ToUpper().IndexOf("MIN") + 3, txt.Length).Trim().IndexOf("(") == 0))
                            txt = txt.ReplaceFirstInfra("MIN", "SUBSTITUIMI");

                        if ((txt.ToUpper().IndexOf("COUNT") > -1 && Copy(txt, txt.ToUpper().IndexOf("COUNT") + 5, txt.Length).Trim().ToUpper().IndexOf("(") == 0) && Copy(txt, txt.ToUpper().IndexOf("COUNT") + 5, txt.Length).Trim().ToUpper().IndexOf("SELECT") > -1)
                        {
                            if ((Copy(txt, txt.ToUpper().IndexOf("COUNT") + 5, txt.Length).Trim().ToUpper().IndexOf("SELECT") < Copy(txt, txt.ToUpper().IndexOf("COUNT") + 5, txt.Length).Trim().ToUpper().IndexOf(")")) || ((NumStr(Copy(Copy(txt, txt.ToUpper().IndexOf("COUNT") + 5, txt.Length).Trim(), 0, Copy(txt, txt.ToUpper().IndexOf("COUNT") + 5, txt.Length).Trim().ToUpper().IndexOf("SELECT") + 1), '(') > NumStr(Copy(Copy(txt, txt.ToUpper().IndexOf("COUNT") + 5, txt.Length).Trim(), 0, Copy(txt, txt.ToUpper().IndexOf("COUNT") + 5, txt.Length).Trim().ToUpper().IndexOf("SELECT") + 1), ')') + 2)) && (Copy(Copy(txt, txt.ToUpper().IndexOf("COUNT") + 5, txt.Length).Trim(), 0, Copy(txt, txt.ToUpper().IndexOf("COUNT") + 5, txt.Length).Trim().ToUpper().IndexOf("SELECT") + 1).Trim().ToUpper().IndexOf("FROM") == -1))
                            {
                                strAgregado = "COUNT";
                            }
                        }
                        if (strAgregado != "COUNT" && (txt.ToUpper().IndexOf("COUNT") > -1 && Copy(txt, txt.ToUpper().IndexOf("COUNT") + 5, txt.Length).Trim().IndexOf("(") == 0))
                            txt = txt.ReplaceFirstInfra("COUNT", "SUBSTITUICO");

                        // A qualifying aggregate is rewritten: its subquery becomes a derived
                        // table T<n> joined to the outer query, and the aggregate's argument
                        // becomes T<n>.VALOR.
                        if (strAgregado != "")
                        {
                            bRetorno = true;
                            // iVezOn numbers the derived tables T1, T2 and so on across all
                            // passes, so aliases do not repeat within one call.
                            iVezOn = iVezOn + 1;

                            // tabela takes the text from the SELECT found after the aggregate name
                            // through to the end of txt.
                            tabela = Copy(Copy(txt, txt.ToUpper().IndexOf(strAgregado) + strAgregado.Length, txt.Length), (Copy(txt, txt.ToUpper().IndexOf(strAgregado) + strAgregado.Length, txt.Length).Trim().ToUpper().IndexOf("SELECT")), txt.Length);

                            // From here Texto holds the subquery being rewritten, until it is
                            // replaced by the join text.
                            Texto = "";
                            X = 0;

                            // Strips leading "(" so the subquery starts at its SELECT keyword.
                            while (tabela[X] == '(')
                                tabela = Copy(tabela.Trim(), 1, tabela.Length);


                            int parenteses = 0;
                            int parentesesAbertos = 0;
                            X = 0;
                            // Copies the subquery until a ")" closes more than has been opened,
                            // which is the parenthesis that ends the aggregate's argument.
                            while (X < tabela.Length)
                            {
                                if (tabela[X] == '(') parenteses++;
                                if (tabela[X] == ')') parentesesAbertos++;
                                if (parentesesAbertos > parenteses)
                                    break;
                                Texto = Texto + tabela[X].ToString();
                                X++;
                            }


                            // Marks where the subquery stood in txt, so the column reference can
                            // be put back there once the join is built.
                            txt = txt.ReplaceFirstInfra(Texto, " PONTO_DE_SUBSTITUICAO ");

                            // selecionado is the select list: the text after the 7 characters of
                            // "SELECT " up to " FROM".
                            string selecionado = Copy(Copy(Texto, 7, Texto.Length).Trim(), 0, Copy(Texto.ToUpper(), 7, Texto.Length).Trim().IndexOf(" FROM") + 1);

                            // A select list with parentheses, such as sum(x), is instead taken up
                            // to the first point where the parenthesis counts balance.
                            if (selecionado.IndexOf("(") > -1)
                            {
                                StrAux = Copy(Texto, 7, Texto.Length).Trim();

                                parenteses = 0;
                                parentesesAbertos = 0;
                                selecionado = "";
                                X = 0;
                                // Copies up to and including the parenthesis that balances the
                                // first one opened.
                                while (X < StrAux.Length)
                                {
                                    if (StrAux[X] == '(') parenteses++;
                                    if (StrAux[X] == ')') parentesesAbertos++;
                                    selecionado = selecionado + StrAux[X].ToString();
                                    if ((parentesesAbertos == parenteses) && (parentesesAbertos > 0)) break;
                                    X++;
                                }
                            }

                            // Aliases the selected expression as VALOR, the column that the outer
                            // query reads through T<n>.VALOR.
                            Texto = Texto.ReplaceFirstInfra(selecionado, selecionado + " VALOR ");
                            X = 0;

                            // tabela becomes the FROM list between " FROM " and " WHERE ", with a
                            // trailing space so each name ends at a space.
                            tabela = Copy(Texto, (Texto.ToUpper().IndexOf(" FROM ") + 6), (Copy(Texto.ToUpper(), Texto.ToUpper().IndexOf(" FROM") + 6, Texto.Length).IndexOf(" WHERE") + 1)).Trim() + " ";

                            // Collects each table name or alias into one tabelaLeft slot. For a
                            // LEFT, RIGTH, INNER or FULL join, the text up to the table is dropped
                            // and the ON condition removed first.
                            while (tabela.Trim() != "")
                            {

                                // Copy with an IndexOf of -1 yields "", so a last word with no
                                // space after it matches none of the join keywords.
                                if (Copy(tabela, 0, tabela.IndexOf(" ")).ToUpper() == "LEFT" || Copy(tabela, 0, tabela.IndexOf(" ")).ToUpper() == "RIGTH" || Copy(tabela, 0, tabela.IndexOf(" ")).ToUpper() == "INNER" || Copy(tabela, 0, tabela.IndexOf(" ")).ToUpper() == "FULL")
                                {
                                    // Keeps only the text after "JOIN ", drops the first ON
                                    // keyword, and replaces the text of the first balanced
                                    // parenthesized group, the join condition, with a space.
                                    tabela = Copy(tabela, tabela.ToUpper().IndexOf("JOIN ") + 5, tabela.Length).Trim();
                                    tabela = tabela.ReplaceFirstInfra(" ON ", " ");
                                    tabela = tabela.ReplaceFirstInfra(" ON(", "(");
                                    pos_local = 0;
                                    parenteses = 0;
                                    parentesesAbertos = 0;

                                    for (int i = 0; i < tabela.Length; i++)
                                    {
                                        if (tabela[i] == '(')
                                        {
                                            if (parenteses == 0)
                                                pos_local = i;
                                            parenteses = parenteses + 1;
                                        }
                                        if (tabela[i] == ')') parentesesAbertos = parentesesAbertos + 1;
                                        if ((parentesesAbertos == parenteses) && (parentesesAbertos > 0))
                                        {
                                            tabela = tabela.ReplaceFirstInfra(Copy(tabela, pos_local + 1, (i + 1) - pos_local), " ");
                                            break;
                                        }
                                    }

                                }

                                // The first word goes into the slot and is replaced below by the
                                // alias when one follows, since the alias is what qualifies
                                // columns. Example: the FROM list "itens b" leaves "b" in the
                                // slot.
                                tabelaLeft[X] = Copy(tabela, 0, tabela.IndexOf(" ") + 1);
                                tabela = Copy(tabela, tabela.IndexOf(" "), tabela.Length).Trim() + " ";

                                if (tabela != "")
                                {
                                    // A comma ends the current table entry, so the name or alias
                                    // before it is kept and scanning resumes after it.
                                    if (tabela.IndexOf(",") > -1)
                                    {
                                        tabelaLeft[X] = Copy(tabela, 0, tabela.IndexOf(",")).Trim();
                                        tabela = Copy(tabela, tabela.IndexOf(",") + 1, tabela.Length).Trim() + " ";
                                    }
                                    else if (tabela.IndexOf(" ") > -1)
                                    {
                                        // Without a comma, the next word is kept as the alias, and
                                        // the scan moves past a closing parenthesis or the next
                                        // comma.
                                        tabelaLeft[X] = Copy(tabela, 0, tabela.IndexOf(" ")).Trim();
                                        tabela = Copy(tabela, tabela.IndexOf(" ") + 1, tabela.Length).Trim();

                                        if (tabela.IndexOf(")") > -1 && tabela.IndexOf(")") < tabela.IndexOf(","))
                                        {
                                            tabela = Copy(tabela, tabela.IndexOf(")") + 1, tabela.Length);
                                        }
                                        else if (tabela.IndexOf(",") > 0 && tabela.IndexOf(",") < tabela.IndexOf(")"))
                                            tabela = Copy(tabela + " ", tabela.IndexOf(",") + 1, tabela.Length);
                                    }
                                }


                                X = X + 1;
                            }

                            string condicaoJuncao = "",
                                colunaJuncao = "";

                            // tabela now holds the WHERE clause with every " AND " turned into a
                            // space, so the equality terms can be read one by one.
                            tabela = Copy(Texto, (Texto.ToUpper().IndexOf(" WHERE ") + 6), Texto.Length) + " ";
                            tabela = Regex.Replace(tabela, " AND ", " ", RegexOptions.IgnoreCase);


                            strAgregadoEncontrado = "";

                            // Finds the outer alias: in each term "x.col = y.col", a qualifier
                            // before "." that matches no tabelaLeft slot belongs to the outer
                            // query and is kept in strAgregadoEncontrado. Example: with tabelaLeft
                            // holding "b", the term "b.cod = a.cod" yields "a".
                            while (tabela.Trim() != "")
                            {
                                // StrAux takes one term: the text up to and including "=", then
                                // the next word after it.
                                StrAux = Copy(tabela, 0, tabela.IndexOf("=") + 1);
                                tabela = Copy(tabela, tabela.IndexOf("=") + 1, tabela.Length).Trim() + " ";
                                StrAux = StrAux + Copy(tabela, 0, tabela.IndexOf(" ") + 1);
                                tabela = Copy(tabela, tabela.IndexOf(" "), tabela.Length).Trim() + " ";

                                strAgregadoEncontrado = "";

                                X = 0;
                                while (X < StrAux.Length)
                                {
                                    strAgregadoEncontrado = strAgregadoEncontrado + StrAux[X].ToString();

                                    // At each ".", the characters gathered since the last space or
                                    // "=" form a qualifier, which is compared without the dot
                                    // against every slot.
                                    if (StrAux[X] == '.')
                                    {
                                        for (int B = 0; B < 15; B++)
                                        {
                                            strAgregadoEncontrado = strAgregadoEncontrado.ReplaceFirstInfra(".", "").Trim();
                                            if (tabelaLeft[B] == strAgregadoEncontrado)
                                            {
                                                strAgregadoEncontrado = "";
                                                break;
                                            }
                                        }

                                        if (strAgregadoEncontrado != "") break;
                                    }
                                    else
                                    {
                                        if (StrAux[X] == ' ' || StrAux[X] == '=')
                                        {
                                            strAgregadoEncontrado = "";
                                        }
                                    }

                                    X++;

                                }

                                // Stops at the first term that names a qualifier outside the FROM
                                // list.
                                if (strAgregadoEncontrado != "")
                                {
                                    break;
                                }
                            }

                            // Second walk over the WHERE clause, now split on "AND ". Conditions
                            // that reference the outer alias are removed from the subquery and,
                            // once rewritten, collected into the join condition.
                            tabela = Copy(Texto, (Texto.ToUpper().IndexOf(" WHERE ") + 6), Texto.Length).Trim() + " ";

                            condicaoJuncao = "";
                            colunaJuncao = "";

                            while (tabela.Trim() != "")
                            {
                                if (tabela.ToUpper().IndexOf("AND ") > -1)
                                {
                                    // StrAux is the current condition padded with spaces, so "
                                    // alias." can match at its start.
                                    StrAux = " " + (Copy(tabela, 0, tabela.ToUpper().IndexOf("AND ")).Trim()) + " ";
                                    // A condition holding a nested SELECT is skipped whole, up to
                                    // the point where its parentheses balance.
                                    if (StrAux.ToUpper().IndexOf("SELECT") > -1)
                                    {
                                        parenteses = 0;
                                        parentesesAbertos = 0;
                                        StrAux = "";
                                        for (X = 0; X < tabela.Length; X++)
                                        {
                                            if (tabela[X] == '(') parenteses++;
                                            if (tabela[X] == ')') parentesesAbertos++;
                                            StrAux = StrAux + tabela[X].ToString();
                                            if ((parentesesAbertos == parenteses) && (parentesesAbertos > 0)) break;
                                        }

                                        tabela = Copy(tabela, StrAux.Length, tabela.Length).Trim() + " ";
                                    }
                                    else
                                    {
                                        // colunaJuncao is the inner side of the equality, the side
                                        // without the outer alias; it is added to the select list
                                        // so the join can match on it. Example: "b.cod = a.cod"
                                        // gives colunaJuncao "b.cod" and the join term "T1.cod =
                                        // a.cod".
                                        if (StrAux.IndexOf(" " + strAgregadoEncontrado + ".") > -1 || StrAux.IndexOf("=" + strAgregadoEncontrado + ".") > -1)
                                        {
                                            // Removes the condition together with its AND from the
                                            // subquery text.
                                            Texto = Texto.ReplaceFirstInfra(Copy(tabela, 0, tabela.ToUpper().IndexOf("AND ") + 3), " ");
                                            if (StrAux.IndexOf(strAgregadoEncontrado + ".") > StrAux.IndexOf("="))
                                                colunaJuncao = (Copy(StrAux, 0, StrAux.ToUpper().IndexOf("="))).Trim();
                                            else
                                                colunaJuncao = (Copy(StrAux, StrAux.ToUpper().IndexOf("=") + 1, StrAux.Length)).Trim();

                                            // A qualified column keeps its column name under the
                                            // new alias, so "b.cod" becomes "T1.cod"; an
                                            // unqualified one gets "T1." prefixed where it stands.
                                            if (colunaJuncao.IndexOf(".") > -1)
                                                StrAux = StrAux.ReplaceFirstInfra(colunaJuncao, "T" + iVezOn.ToString() + Copy(colunaJuncao, colunaJuncao.IndexOf("."), colunaJuncao.Length));
                                            else
                                            {
                                                if (StrAux.IndexOf("=" + colunaJuncao) > -1)
                                                    StrAux = StrAux.ReplaceFirstInfra("=" + colunaJuncao, "=T" + iVezOn.ToString() + "." + colunaJuncao);
                                                else
                                                    StrAux = StrAux.ReplaceFirstInfra(" " + colunaJuncao, " T" + iVezOn.ToString() + "." + colunaJuncao);
                                            }
                                            if (condicaoJuncao == "")
                                                condicaoJuncao = StrAux;
                                            else
                                                condicaoJuncao = condicaoJuncao + " and " + StrAux;

                                            // Puts colunaJuncao first in the select list and keeps
                                            // a DISTINCT that opens the query.
                                            if (Texto.ToUpper().IndexOf("DISTINCT") < 13 && Texto.ToUpper().IndexOf("DISTINCT") != -1)
                                                Texto = "select distinct " + colunaJuncao + "," + Copy(Texto, Texto.ToUpper().IndexOf("DISTINCT") + 8, Texto.Length);
                                            else
                                                Texto = "select " + colunaJuncao + "," + Copy(Texto, 7, Texto.Length);

                                            // When the select list aggregates, colunaJuncao is
                                            // also grouped, either appended to an existing GROUP
                                            // BY or added as a new one, so each join key yields
                                            // one row.
                                            if ((" " + selecionado.ToUpper()).IndexOf(" MAX") > -1 || (" " + selecionado.ToUpper()).IndexOf(" MIN") > -1 || (" " + selecionado.ToUpper()).IndexOf(" SUM") > -1 || (" " + selecionado.ToUpper()).IndexOf(" AVG") > -1 || (" " + selecionado.ToUpper()).IndexOf(" COUNT") > -1 || (" " + selecionado.ToUpper()).IndexOf("(MAX") > -1 || (" " + selecionado.ToUpper()).IndexOf("(MIN") > -1 || (" " + selecionado.ToUpper()).IndexOf("(SUM") > -1 || (" " + selecionado.ToUpper()).IndexOf("(AVG") > -1 || (" " + selecionado.ToUpper()).IndexOf("(COUNT") > -1 ||
                                                (" " + selecionado.ToUpper()).IndexOf(" SUBSTITUIMA") > -1 || (" " + selecionado.ToUpper()).IndexOf(" SUBSTITUIMI") > -1 || (" " + selecionado.ToUpper()).IndexOf(" SUBSTITUISU") > -1 || (" " + selecionado.ToUpper()).IndexOf(" SUBSTITUIAV") > -1 || (" " + selecionado.ToUpper()).IndexOf(" SUBSTITUICO") > -1 || (" " + selecionado.ToUpper()).IndexOf("(SUBSTITUIMA") > -1 || (" " + selecionado.ToUpper()).IndexOf("(SUBSTITUIMI") > -1 || (" " + selecionado.ToUpper()).IndexOf("(SUBSTITUISU") > -1 || (" " + selecionado.ToUpper()).IndexOf("(SUBSTITUIAV") > -1 || (" " + selecionado.ToUpper()).IndexOf("(SUBSTITUICO") > -1)
                                            {
                                                if (Texto.ToUpper().IndexOf("GROUP") > -1 && Texto.ToUpper().IndexOf("BY") > -1)
                                                    Texto = Texto + ", " + colunaJuncao;
                                                else
                                                    Texto = Texto.Trim() + " Group by " + colunaJuncao;
                                            }
                                        }
                                        // Moves past this condition's AND to the next condition.
                                        tabela = Copy(tabela, tabela.ToUpper().IndexOf("AND ") + 3, tabela.Length).Trim() + " ";
                                    }
                                }
                                else
                                {
                                    // The last condition, with no AND after it, is handled the
                                    // same way and ends the walk.
                                    StrAux = " " + tabela.Trim();
                                    if (StrAux.ToUpper().IndexOf("SELECT") > -1)
                                        tabela = "";
                                    else
                                    {
                                        if (StrAux.IndexOf(" " + strAgregadoEncontrado + ".") > -1 || StrAux.IndexOf("=" + strAgregadoEncontrado + ".") > -1)
                                        {
                                            Texto = Texto.ReplaceFirstInfra(StrAux, " ");
                                            if (StrAux.IndexOf(strAgregadoEncontrado + ".") > StrAux.IndexOf("="))
                                                colunaJuncao = (Copy(StrAux, 0, StrAux.ToUpper().IndexOf("="))).Trim();
                                            else
                                                colunaJuncao = (Copy(StrAux, StrAux.ToUpper().IndexOf("=") + 1, StrAux.Length)).Trim();

                                            if (colunaJuncao.IndexOf(".") > -1)
                                                StrAux = StrAux.ReplaceFirstInfra(colunaJuncao, "T" + iVezOn.ToString() + Copy(colunaJuncao, colunaJuncao.IndexOf("."), colunaJuncao.Length));
                                            else
                                            {
                                                if (StrAux.IndexOf("=" + colunaJuncao) > 0)
                                                    StrAux = StrAux.ReplaceFirstInfra("=" + colunaJuncao, "=T" + iVezOn.ToString() + "." + colunaJuncao);
                                                else
                                                    StrAux = StrAux.ReplaceFirstInfra(" " + colunaJuncao, " T" + iVezOn.ToString() + "." + colunaJuncao);
                                            }
                                            if (condicaoJuncao == "")
                                                condicaoJuncao = StrAux;
                                            else
                                                condicaoJuncao = condicaoJuncao + " and " + StrAux;

                                            if (Texto.ToUpper().IndexOf("DISTINCT") < 13 && Texto.ToUpper().IndexOf("DISTINCT") != -1)
                                                Texto = "select distinct " + colunaJuncao + "," + Copy(Texto, Texto.ToUpper().IndexOf("DISTINCT") + 8, Texto.Length);
                                            else
                                                Texto = "select " + colunaJuncao + ", " + Copy(Texto, 7, Texto.Length);

                                            if ((" " + selecionado.ToUpper()).IndexOf(" MAX") > -1 || (" " + selecionado.ToUpper()).IndexOf(" MIN") > -1 || (" " + selecionado.ToUpper()).IndexOf(" SUM") > -1 || (" " + selecionado.ToUpper()).IndexOf(" AVG") > -1 || (" " + selecionado.ToUpper()).IndexOf(" COUNT") > -1 || (" " + selecionado.ToUpper()).IndexOf("(MAX") > -1 || (" " + selecionado.ToUpper()).IndexOf("(MIN") > -1 || (" " + selecionado.ToUpper()).IndexOf("(SUM") > -1 || (" " + selecionado.ToUpper()).IndexOf("(AVG") > -1 || (" " + selecionado.ToUpper()).IndexOf("(COUNT") > -1 ||
                                                (" " + selecionado.ToUpper()).IndexOf(" SUBSTITUIMA") > -1 || (" " + selecionado.ToUpper()).IndexOf(" SUBSTITUIMI") > -1 || (" " + selecionado.ToUpper()).IndexOf(" SUBSTITUISU") > -1 || (" " + selecionado.ToUpper()).IndexOf(" SUBSTITUIAV") > -1 || (" " + selecionado.ToUpper()).IndexOf(" SUBSTITUICO") > -1 || (" " + selecionado.ToUpper()).IndexOf("(SUBSTITUIMA") > -1 || (" " + selecionado.ToUpper()).IndexOf("(SUBSTITUIMI") > -1 || (" " + selecionado.ToUpper()).IndexOf("(SUBSTITUISU") > -1 || (" " + selecionado.ToUpper()).IndexOf("(SUBSTITUIAV") > -1 || (" " + selecionado.ToUpper()).IndexOf("(SUBSTITUICO") > -1)
                                            {
                                                if (Texto.ToUpper().IndexOf("GROUP") > -1 && Texto.ToUpper().IndexOf("BY") > -1)
                                                    Texto = Texto + ", " + colunaJuncao;
                                                else
                                                    Texto = Texto.Trim() + " Group by " + colunaJuncao;
                                            }
                                        }
                                        tabela = "";
                                    }
                                }
                            }

                            // Removes a dangling WHERE or AND left at the end once its conditions
                            // moved into the join, so "... from itens b where" loses "where".
                            Texto = Texto.Trim();
                            StrAux = "";

                            // Collects the last word of the subquery by walking back to the
                            // previous space.
                            for (X = Texto.Length - 1; X >= 0; X--)
                            {
                                if (Texto[X] == ' ')
                                    break;
                                StrAux = Texto[X].ToString() + StrAux;
                            }

                            if (StrAux.ToUpper() == "WHERE")
                                Texto = Copy(Texto, 0, Texto.Trim().Length - 5);
                            else if (StrAux.ToUpper() == "AND")
                                Texto = Copy(Texto, 0, Texto.Trim().Length - 3);

                            // Rebuilds the text from the end, dropping a WHERE or AND word that
                            // now stands directly before GROUP.
                            if (Texto.ToUpper().IndexOf("GROUP") > -1)
                            {
                                StrAux = "";

                                for (X = Texto.Length - 1; X >= 0; X--)
                                {
                                    if (Texto[X] == ' ')
                                    {
                                        if ((Copy(StrAux, 0, StrAux.IndexOf(" ")).ToUpper() == "AND" || Copy(StrAux, 0, StrAux.IndexOf(" ")).ToUpper() == "WHERE") && (Copy(StrAux, StrAux.IndexOf(" ") + 1, Copy(StrAux, StrAux.IndexOf(" ") + 2, StrAux.Length).IndexOf(" ") + 1).ToUpper()) == "GROUP")
                                        {
                                            StrAux = Copy(StrAux, StrAux.IndexOf(" "), StrAux.Length);
                                        }
                                        else if ((Copy(StrAux, StrAux.IndexOf(" ") + 1, Copy(StrAux, StrAux.IndexOf(" ") + 2, StrAux.Length).IndexOf(" ") + 1).ToUpper()) == "GROUP")
                                            StrAux = StrAux.Trim();
                                    }

                                    StrAux = Texto[X].ToString() + StrAux;
                                }

                                Texto = StrAux;
                            }

                            // Wraps the reduced subquery as " left outer join (...) T<n> on
                            // (condition)". The left join keeps outer rows that have no match, and
                            // for those rows VALOR is null.
                            Texto = " left outer join (" + Texto + ") T" + iVezOn.ToString() + " on (" + condicaoJuncao + ")";

                            // The marker's position is kept before the replacement, so the text
                            // after it can be searched for the outer alias.
                            pos_local = txt.ToUpper().IndexOf(" PONTO_DE_SUBSTITUICAO ");
                            txt = txt.ReplaceFirstInfra(" PONTO_DE_SUBSTITUICAO ", "T" + iVezOn.ToString() + ".VALOR");
                            // colunaJuncao now holds the rest of txt from that position; the join
                            // is inserted there after the outer table's alias.
                            colunaJuncao = Copy(txt, pos_local, txt.Length);


                            // If the outer alias is followed by ON, the join goes after that ON's
                            // balanced parenthesized condition. Otherwise it goes right after the
                            // alias when a space, the #13 marker or a comma follows it.
                            if ((Copy(Copy(colunaJuncao, colunaJuncao.ToUpper().IndexOf(" " + strAgregadoEncontrado + " ") + 2 + strAgregadoEncontrado.Length, colunaJuncao.Length).Trim().ToUpper(), 0, 2)) == "ON")
                            {
                                // tabela takes the text after the alias, and StrAux takes its ON
                                // condition up to the balanced close; the join text is inserted
                                // right after that condition.
                                tabela = Copy(colunaJuncao, colunaJuncao.ToUpper().IndexOf(" " + strAgregadoEncontrado + " ") + 2 + strAgregadoEncontrado.Length, colunaJuncao.Length);
                                StrAux = "";
                                parenteses = 0;
                                parentesesAbertos = 0;
                                X = 0;
                                while (X < tabela.Length)
                                {
                                    if (tabela[X] == '(') parenteses++;
                                    if (tabela[X] == ')') parentesesAbertos++;
                                    StrAux = StrAux + tabela[X].ToString();
                                    if ((parentesesAbertos == parenteses) && (parentesesAbertos > 0)) break;
                                    X++;
                                }
                                tabela = StrAux + Texto;

                                colunaJuncao = colunaJuncao.ReplaceFirstInfra(StrAux, tabela);
                            }
                            else
                            {
                                // The three forms are tried in turn; ReplaceFirstInfra leaves the
                                // text unchanged when a form is absent.
                                colunaJuncao = colunaJuncao.ReplaceFirstInfra(" " + strAgregadoEncontrado + " ", " " + strAgregadoEncontrado + " " + Texto);
                                colunaJuncao = colunaJuncao.ReplaceFirstInfra(" " + strAgregadoEncontrado + "#13", " " + strAgregadoEncontrado + "#13" + Texto);
                                colunaJuncao = colunaJuncao.ReplaceFirstInfra(" " + strAgregadoEncontrado + ",", " " + strAgregadoEncontrado + Texto + ",");
                            }
                            // Puts the unchanged head of txt back in front of the rewritten tail.
                            txt = Copy(txt, 0, pos_local) + colunaJuncao;
                            // The processed aggregate is renamed too, so the inner loop does not
                            // pick it up again in this pass.
                            txt = txt.ReplaceFirstInfra(strAgregado, "SUBSTITUI" + Copy(strAgregado, 0, 2));
                            strAgregado = "";
                        }
                    }
                    // Restores the real names for every placeholder before the next pass or the
                    // next stage.
                    txt = txt.Replace("SUBSTITUIMA", "MAX");
                    txt = txt.Replace("SUBSTITUIMI", "MIN");
                    txt = txt.Replace("SUBSTITUISU", "SUM");
                    txt = txt.Replace("SUBSTITUIAV", "AVG");
                    txt = txt.Replace("SUBSTITUICO", "COUNT");

                    // Texto takes the rewritten text for the next pass; if no aggregate was
                    // rewritten in this pass, bRetorno stays false and the loop ends.
                    Texto = txt;
                    tabela = "";
                }

                // Each #10 marker becomes a space before the '||' stage.
                Texto = Texto.Replace("#10", " ");

                string resultadoAux = "";

                // Rewrites string concatenation: operands around '||' are wrapped in cast(... as
                // varchar(1000)) unless an exclusion below applies, and at the end each '||'
                // becomes '+'. Example: the left operand in "a.cod || ..." is written as
                // "cast(a.cod as varchar(1000))||" before that swap.
                if (Texto.IndexOf("||") > -1)
                {
                    string expressaoParenteses = "";

                    while (Texto.IndexOf("||") > -1)
                    {
                        // StrAux is the text left of the next '||'. It can hold several
                        // space-separated tokens, of which only the last is the operand; Texto
                        // keeps the rest.
                        StrAux = (Copy(Texto, 0, Texto.IndexOf("||"))).Trim();

                        // Closes gaps after "(" so a function call stays one token when the text
                        // is split on spaces.
                        while (StrAux.IndexOf("( ") > -1)
                            StrAux = StrAux.Replace("( ", "(");

                        // Texto keeps everything after this '||', which becomes the next left
                        // operand or the final one.
                        Texto = (Copy(Texto, Texto.IndexOf("||") + 2, Texto.Length)).Trim();

                        bRetorno = false;

                        // Copies the leading tokens one by one into resultadoAux until only the
                        // last token, the operand itself, remains.
                        while (StrAux.IndexOf(" ") > -1)
                        {
                            if (NumStr(Copy(StrAux, StrAux.IndexOf(" "), StrAux.Length).Trim(), ')') > NumStr(Copy(StrAux, StrAux.IndexOf(" "), StrAux.Length).Trim(), '(') && (StrAux[StrAux.Length - 1] == ')') && (StrAux.IndexOf("") == -1) && StrAux.ToUpper().IndexOf("UNION") == 0 && (NumStr(Copy(StrAux, StrAux.IndexOf(" ") + 1, StrAux.Length).Trim(), ')') > 1) && (bRetorno == false))
                            {
                                bRetorno = true;
                                expressaoParenteses = "";
                                int parenteses = 0;
                                int parentesesAbertos = 0;
                                X = StrAux.Length;
                                while (X == 1)
                                {
                                    if (StrAux[X] == '(') parentesesAbertos = parentesesAbertos + 1;
                                    if (StrAux[X] == ')') parenteses = parenteses + 1;
                                    if ((parenteses == parentesesAbertos) && (parenteses > 0) && (StrAux[X] == ' '))
                                        break;
                                    expressaoParenteses = StrAux[X] + expressaoParenteses;
                                    X--;
                                }

                                if (X > 2)
                                    continue;

                                break;
                            }

                            bRetorno = false;
                            // A COALESCE(...) at the front is copied whole once its parentheses
                            // balance; if they do not balance within StrAux, the first token is
                            // handled as a plain token.
                            if (StrAux.Trim().ToUpper().IndexOf("COALESCE") == 0)
                            {
                                expressaoParenteses = "";
                                int parenteses = 0;
                                int parentesesAbertos = 0;
                                X = 0;
                                while (X < StrAux.Length)
                                {
                                    if (StrAux[X] == '(') parentesesAbertos = parentesesAbertos + 1;
                                    if (StrAux[X] == ')') parenteses = parenteses + 1;
                                    expressaoParenteses = expressaoParenteses + StrAux[X].ToString();
                                    if ((parenteses == parentesesAbertos) && (parenteses > 0))
                                        break;

                                    X++;
                                }

                                if (parenteses == parentesesAbertos && parenteses > 0)
                                {
                                    resultadoAux = resultadoAux + expressaoParenteses;
                                    StrAux = StrAux.Replace(expressaoParenteses, "").Trim();
                                }
                                else
                                {
                                    // A token that directly follows a '||' already written is cast
                                    // unless it starts with CAST or CASE or the text holds exactly
                                    // one quote. With an empty resultadoAux the ending check reads
                                    // Copy at a negative start, which gives "", so nothing is
                                    // cast.
                                    if ((StrAux.Trim().IndexOf(" ") > -1) && (Copy(StrAux.Trim(), 0, StrAux.Trim().IndexOf(" ")).IndexOf("CAST") == -1) && (Copy(resultadoAux, resultadoAux.Length - 2, 2) == "||") && (Copy(StrAux.Trim(), 0, StrAux.Trim().IndexOf(" ")).IndexOf("CASE") == -1) && NumStr(Copy(StrAux, 0, StrAux.Length).Trim(), '\'') != 1)
                                    {
                                        if (StrAux[StrAux.IndexOf(" ")] == ')')
                                            resultadoAux = resultadoAux + " cast(" + Copy(StrAux, 0, StrAux.IndexOf(" ") - 1) + " as varchar(1000))) ";
                                        else
                                            resultadoAux = resultadoAux + " cast(" + Copy(StrAux, 0, StrAux.IndexOf(" ") + 1) + " as varchar(1000)) ";
                                    }
                                    else
                                        resultadoAux = resultadoAux + Copy(StrAux, 0, StrAux.IndexOf(" ") + 1);

                                    StrAux = Copy(StrAux, StrAux.IndexOf(" ") + 1, StrAux.Length);
                                }
                            }
                            else
                            {

                                // Same rule for a plain token, except that it is cast only when
                                // the text before its space holds no quote at all.
                                if ((StrAux.Trim().IndexOf(" ") > -1) && (Copy(StrAux.Trim(), 0, StrAux.Trim().IndexOf(" ")).IndexOf("CAST") == -1) && (Copy(resultadoAux, resultadoAux.Length - 2, 2) == "||") && (Copy(StrAux.Trim(), 0, StrAux.Trim().IndexOf(" ")).IndexOf("CASE") == -1) && NumStr(Copy(StrAux, 0, StrAux.Trim().IndexOf(" ") - 1).Trim(), '\'') == 0)
                                {
                                    if (StrAux[StrAux.IndexOf(" ")] == ')')
                                        resultadoAux = resultadoAux + " cast(" + Copy(StrAux, 0, StrAux.IndexOf(" ") - 1) + " as varchar(1000))) ";
                                    else
                                        resultadoAux = resultadoAux + " cast(" + Copy(StrAux, 0, StrAux.IndexOf(" ") + 1) + " as varchar(1000)) ";
                                }
                                else
                                    resultadoAux = resultadoAux + Copy(StrAux, 0, StrAux.IndexOf(" ") + 1);

                                StrAux = Copy(StrAux, StrAux.IndexOf(" ") + 1, StrAux.Length);
                            }
                        }

                        // The last token is the operand proper. It is kept as it is when empty,
                        // already a cast, a CHAR or VARCHAR type, or holding exactly one quote. A
                        // token containing "(" gets the cast opened after its first "("; any other
                        // token is cast whole.
                        if ((StrAux.Trim() == "") || (StrAux.Trim().ToUpper().IndexOf("CAST") > -1) || ((" " + StrAux.ToUpper().Trim()).IndexOf(" CHAR") > -1) || ((" " + StrAux.ToUpper().Trim()).IndexOf(" VARCHAR") > -1))
                            resultadoAux = resultadoAux + StrAux + "||";
                        else if (StrAux.IndexOf("(") > -1)
                            resultadoAux = resultadoAux + Copy(StrAux, 0, StrAux.IndexOf("(") + 1) + "cast(" + Copy(StrAux, StrAux.IndexOf("(") + 1, StrAux.Length) + " as varchar(1000))||";
                        else
                        if (NumStr(Copy(StrAux, 0, StrAux.Trim().Length), '\'') != 1)
                            resultadoAux = resultadoAux + "cast(" + StrAux + " as varchar(1000))||";
                        else
                            resultadoAux = resultadoAux + StrAux + "||";
                    }

                    // The operand after the last '||' is cast up to where it ends. That is the
                    // balanced close for a COALESCE or parenthesized expression, the first ")"
                    // when it precedes a comma, a '' pair at index 1, or otherwise the first
                    // space.
                    if (Texto.ToUpper().IndexOf("COALESCE") == 0 || Texto.IndexOf("(") == 0)
                    {
                        StrAux = "";
                        int parenteses = 0;
                        int parentesesAbertos = 0;
                        X = 0;
                        while (X < Texto.Length)
                        {
                            if (Texto[X] == '(') parentesesAbertos = parentesesAbertos + 1;
                            if (Texto[X] == ')') parenteses = parenteses + 1;
                            StrAux = StrAux + Texto[X].ToString();
                            if ((parenteses == parentesesAbertos) && (parenteses > 0))
                                break;

                            X++;
                        }

                        resultadoAux = resultadoAux + "cast (" + StrAux + " as varchar(1000)) ";
                        Texto = Texto.Replace(StrAux, "").Trim();
                    }
                    else if (Copy(Texto, 0, Texto.IndexOf(",")).ToUpper().IndexOf("CAST") > -1)
                    {
                        // An operand ending at a comma that already holds CAST is copied through
                        // the comma unchanged.
                        resultadoAux = resultadoAux + Copy(Texto, 0, Texto.IndexOf(",") + 1);
                        Texto = Copy(Texto, Texto.IndexOf(",") + 1, Texto.Length).Trim();
                    }
                    else if (Texto.IndexOf(")") < Texto.IndexOf(",") && Texto.IndexOf(")") > -1)
                    {
                        resultadoAux = resultadoAux + "cast(" + (Copy(Texto, 0, (Copy(Texto, 0, Texto.Length).IndexOf(')') + 2))) + " as varchar(1000))";
                        Texto = Copy(Texto, (Texto.IndexOf(')') + 1), Texto.Length).Trim();
                    }
                    else if (Texto.IndexOf("''") == 1)
                    {
                        resultadoAux = resultadoAux + "cast(" + (Copy(Texto, 0, (Copy(Texto, 0, Texto.Length).IndexOf("''") + 2))) + " as varchar(1000))";
                        Texto = Copy(Texto, (Copy(Texto, 1, Texto.Length).IndexOf("''") + 3), Texto.Length);
                    }
                    else
                    {
                        // The final operand ends at the first space; what follows it stays in
                        // Texto and is appended at the end.
                        resultadoAux = resultadoAux + "cast(" + (Copy(Texto, 0, Texto.IndexOf(" "))) + " as varchar(1000))";
                        Texto = Copy(Texto, Texto.IndexOf(" "), Texto.Length).Trim();
                    }
                }

                // Appends the unprocessed rest of the text, which is the whole text when it held
                // no '||'.
                resultadoAux += Texto;

                // Renames types and functions while ignoring case: DATE becomes DATETIME,
                // CURRENT_DATE becomes CURRENT_TIMESTAMP, NUMBER becomes NUMERIC and SUBSTR
                // becomes SUBSTRING. The spaces or parentheses around each pattern keep names that
                // merely contain it from matching.
                resultadoAux = resultadoAux.Replace(" DATE ", " DATETIME ", true, System.Globalization.CultureInfo.CurrentCulture);
                resultadoAux = resultadoAux.Replace(" DATE)", " DATETIME)", true, System.Globalization.CultureInfo.CurrentCulture);
                resultadoAux = resultadoAux.Replace("CURRENT_DATE", "CURRENT_TIMESTAMP", true, System.Globalization.CultureInfo.CurrentCulture);
                resultadoAux = resultadoAux.Replace(" NUMBER ", " NUMERIC ", true, System.Globalization.CultureInfo.CurrentCulture);
                resultadoAux = resultadoAux.Replace(" NUMBER)", " NUMERIC)", true, System.Globalization.CultureInfo.CurrentCulture);
                resultadoAux = resultadoAux.Replace(" NUMBER(", " NUMERIC(", true, System.Globalization.CultureInfo.CurrentCulture);
                // Several SUBSTR patterns cover the different characters that can precede or
                // follow it in the text.
                resultadoAux = resultadoAux.Replace(" SUBSTR(", " SUBSTRING( ", true, System.Globalization.CultureInfo.CurrentCulture);
                resultadoAux = resultadoAux.Replace(" SUBSTR ", " SUBSTRING  ", true, System.Globalization.CultureInfo.CurrentCulture);
                resultadoAux = resultadoAux.Replace("(SUBSTR(", "(SUBSTRING( ", true, System.Globalization.CultureInfo.CurrentCulture);
                resultadoAux = resultadoAux.Replace("(SUBSTR ", " SUBSTRING( ", true, System.Globalization.CultureInfo.CurrentCulture);
                resultadoAux = resultadoAux.Replace("||SUBSTR ", "||SUBSTRING ", true, System.Globalization.CultureInfo.CurrentCulture);
                resultadoAux = resultadoAux.Replace("||SUBSTR(", "||SUBSTRING(", true, System.Globalization.CultureInfo.CurrentCulture);
                resultadoAux = resultadoAux.Replace("+SUBSTR ", "+SUBSTRING ", true, System.Globalization.CultureInfo.CurrentCulture);
                resultadoAux = resultadoAux.Replace("+SUBSTR(", "+SUBSTRING(", true, System.Globalization.CultureInfo.CurrentCulture);

                // Every remaining '||' becomes '+', the SQL Server concatenation operator, and the
                // result is trimmed.
                Resultado = resultadoAux.Replace("||", "+").Trim();





            }
            else
                Resultado = Texto;


            return Resultado;
        }

        /// <summary>
        /// Builds a coalesce expression for an item's price. A subquery reads PRECO from
        /// PEC_TABELA_PRECO_ITEM for the table that PEC_PARAMETRO names in its column tabela, for
        /// the item's company and the revenda; when no row is found, it falls back to the item's
        /// own column named by tabela. Example: alias "E" makes the references E.EMPRESA,
        /// E.ITEM_ESTOQUE and E.&lt;tabela&gt;, while an empty alias uses PEC_ITEM_ESTOQUE.
        /// </summary>
        public static string GeraSQLTabelaPreco(string tabela, string alias, int revenda, bool dbContext = true)
        {
            if (!string.IsNullOrEmpty(alias))
                alias = alias + ".";
            else
                alias = "PEC_ITEM_ESTOQUE.";

            // With dbContext true, the revenda becomes the bind parameter :Revenda, which the
            // caller must supply; otherwise its number is written into the text. tabela and alias
            // are placed into the SQL verbatim.
            return @" coalesce((select PRECO 
                       from PEC_TABELA_PRECO_ITEM ZZY 
                            inner join PEC_PARAMETRO PPZ on 
                                      (PPZ.EMPRESA = ZZY.EMPRESA 
                                   and PPZ.REVENDA = " + (dbContext ? ":Revenda" : revenda.ToString()) + $@"
                                   and PPZ.{tabela} = ZZY.TABELA)
                       where ZZY.EMPRESA      = {alias}EMPRESA
                         and ZZY.ITEM_ESTOQUE = {alias}ITEM_ESTOQUE), {alias}{tabela}) ";
        }

        /// <summary>
        /// Completes a command given without its SELECT keyword so that it returns one row.
        /// Example: "NOME FROM CLIENTE" becomes "SELECT  TOP 1 NOME FROM CLIENTE" when oracle is
        /// false. When oracle is true, "NOME FROM CLIENTE WHERE ATIVO = 1" becomes "SELECT NOME
        /// FROM CLIENTE WHERE ATIVO = 1 AND  ROWNUM = 1 ", so a command without its own WHERE needs
        /// adicionarWhere set to true.
        /// </summary>
        public static string MontaSQLTop(string comando, bool oracle, bool adicionarWhere = false)
        {
            var operadorSelect = "SELECT ";
            var selecionarUm = " ROWNUM = 1 ";
            var selecionarDez = " TOP 1 ";
            if (!oracle) comando = operadorSelect + selecionarDez + comando;
            else
            {
                comando = operadorSelect + comando;
                if (adicionarWhere)
                    comando += " WHERE ";
                else comando += " AND ";
                comando += selecionarUm;
            }

            return comando;
        }

        /// <summary>
        /// Counts occurrences of one character; CompatBanco uses it to check parenthesis and quote
        /// balance. A null text throws.
        /// </summary>
        public static int NumStr(string texto, char caracter)
        {
            int quantidade = 0;
            for (int i = 0; i < texto.Length; i++)
            {
                if (texto[i] == caracter)
                    quantidade = quantidade + 1;
            }

            return quantidade;
        }

        /// <summary>
        /// Form with the ignored properties given one by one.
        /// </summary>
        public static T ConverteObjeto<T>(object registro, string propriedadeIgnorada, string outraPropriedadeIgnorada, params string[] demaisPropriedadesIgnoradas) where T : new()
        {
            // Joins the two named properties and any extras into one array; a null params array
            // counts as none.
            return ConverteObjeto<T>(registro, new[] { propriedadeIgnorada, outraPropriedadeIgnorada }.Concat(demaisPropriedadesIgnoradas ?? new string[0]).ToArray());
        }

        /// <summary>
        /// Creates a T and copies into it every public property of registro whose name, matched
        /// case-sensitively, exists on T and is not ignored; the others are skipped. Values are set
        /// as they are, so a property of an unassignable type, or one without a setter, makes
        /// SetValue throw.
        /// </summary>
        public static T ConverteObjeto<T>(object registro, string[] propriedadesIgnoradas = null) where T : new()
        {
            var values = CNPUtilsInfra.getPropertyValues(registro);
            // T must have a parameterless constructor, which the new() constraint requires.
            T novoRegistro = new T();

            foreach (string key in values.Keys)
            {
                // A null ignore list ignores nothing: the null-conditional makes the test null,
                // which is not true.
                if (propriedadesIgnoradas?.Contains(key) != true)
                {
                    var prop = novoRegistro.GetType().GetProperty(key);
                    if (prop != null)
                        prop.SetValue(novoRegistro, values[key]);
                }
            }

            return novoRegistro;
        }

        /// <summary>
        /// Performs the same copy into an object the caller already holds. Properties are looked up
        /// on its runtime type, so a derived instance can receive properties that its declared type
        /// lacks.
        /// </summary>
        public static void ConverteObjeto(object registro, ref object registroConvertido, string[] propriedadesIgnoradas = null)
        {
            var values = CNPUtilsInfra.getPropertyValues(registro);


            foreach (string key in values.Keys)
            {
                if (propriedadesIgnoradas?.Contains(key) != true)
                {
                    var prop = registroConvertido.GetType().GetProperty(key);
                    if (prop != null)
                        prop.SetValue(registroConvertido, values[key]);
                }
            }
        }

        /// <summary>
        /// Parses a string into T through its TypeDescriptor converter, for example "42" into an
        /// int; text the converter cannot parse makes it throw.
        /// </summary>
        public static T ConverteObjeto<T>(string valor)
        {
            var conversor = TypeDescriptor.GetConverter(typeof(T));

            if (conversor != null)
                return (T)conversor.ConvertFromString(valor);

            throw new InvalidOperationException("O tipo " + typeof(T).FullName + " não suportado para conversão.");
        }

        /// <summary>
        /// Reads the public properties of o into a dictionary keyed by name; with a non-empty
        /// filter, only exact, case-sensitive name matches are read. A filter that lists a name
        /// twice makes Dictionary.Add throw on the second add, and a null o throws.
        /// </summary>
        public static Dictionary<string, object> getPropertyValues(this object o, string[] filter = null)
        {
            Dictionary<string, object> values = new Dictionary<string, object>();
            foreach (System.Reflection.PropertyInfo prop in o.GetType().GetProperties())
            {
                // A null or empty filter means no filter, because the null-conditional length
                // comparison is false in both cases.
                if (filter?.Length > 0)
                {
                    foreach (string nome in filter)
                    {
                        if (prop.Name == nome)
                            values.Add(prop.Name, prop.GetValue(o, null));
                    }
                }
                else
                    values.Add(prop.Name, prop.GetValue(o, null));
            }

            return values;
        }

        /// <summary>
        /// Builds an OR of parenthesized AND groups, one group per element of valores and one term
        /// per column. Dapper parameters are named after the element's property plus its 1-based
        /// row. Example: two elements with Cod and Nome and columns C.COD and C.NOME give "(C.COD =
        /// :Cod1 and C.NOME = :Nome1) or (C.COD = :Cod2 and C.NOME = :Nome2)".
        /// </summary>
        public static DynamicParametersSQLModel MontaSQLParametrosDinamicos<T>(List<T> valores, List<string> colunas)
        {
            var dynamicParameters = new DynamicParametersSQLModel();

            // With nothing to match, the model is returned before Valores is assigned; the second
            // overload checks Valores against null to detect this.
            if (valores == null || valores.Count == 0 || colunas == null || colunas.Count == 0)
                return dynamicParameters;

            dynamicParameters.Valores = new DynamicParameters();
            // Properties come from the first element's runtime type and pair with columns by
            // position, in the order reflection returns them. All elements must share that shape,
            // and the column order must follow the property order.
            PropertyInfo[] properties = valores[0].GetType().GetProperties();
            // A single column uses like, so its value can carry SQL wildcards; two or more columns
            // use =.
            string operador = colunas.Count == 1 ? "like" : "=";

            // The property count must equal the column count; otherwise a BeltaroException with
            // status 500 is thrown.
            if (properties.Length != colunas.Count)
                throw new BeltaroException("Quantidade de propriedades dos parâmetros difere da quantidade de colunas.", statusCode: 500);

            for (int i = 0; i < valores.Count; i++)
            {
                // Groups are joined with or, so a row matches when it equals any one element.
                if (i > 0) dynamicParameters.Sql += " or ";

                dynamicParameters.Sql += "(";

                for (int j = 0; j < colunas.Count; j++)
                {
                    // The i + 1 suffix keeps names unique per element, such as Cod1 and Cod2.
                    var atributo = properties[j].Name + (i + 1);

                    if (j > 0) dynamicParameters.Sql += " and ";

                    dynamicParameters.Sql += $"{colunas[j]} {operador} :{atributo}";
                    // Each value is stored as its string form through interpolation; a null
                    // property value becomes an empty string.
                    dynamicParameters.Valores.Add(atributo, ($"{properties[j].GetValue(valores[i])}"));
                }

                dynamicParameters.Sql += ")";
            }

            return dynamicParameters;
        }

        /// <summary>
        /// Combines a base SQL condition with the OR groups from the overload above, as sql + " and
        /// (" + groups + ")". It then adds every property of model as a parameter except the
        /// ignored names. Sql is assigned only when the group builder produced parameters.
        /// </summary>
        public static DynamicParametersSQLModel MontaSQLParametrosDinamicos<T>(string sql, object model, List<string> propriedadesIgnoradas, List<T> valores, List<string> colunas)
        {
            var dynamicParameters = new DynamicParametersSQLModel();
            dynamicParameters.Valores = new DynamicParameters();
            var dynamicBuscaCondicoes = MontaSQLParametrosDinamicos(valores, colunas);

            if (dynamicBuscaCondicoes.Valores != null)
            {
                // Copies the group parameters into this call's own parameter set.
                dynamicParameters.Valores.AddDynamicParams(dynamicBuscaCondicoes.Valores);

                if (!string.IsNullOrEmpty(sql))
                    dynamicParameters.Sql = sql + " and (" + dynamicBuscaCondicoes.Sql + ")";
                else
                    dynamicParameters.Sql = dynamicBuscaCondicoes.Sql;
            }

            // Model properties are added after the group parameters; a null ignore list adds all
            // of them.
            Dictionary<string, object> pesquisaParametros = CNPUtilsInfra.getPropertyValues(model);

            foreach (string key in pesquisaParametros.Keys)
            {
                if (propriedadesIgnoradas?.Contains(key) != true)
                    dynamicParameters.Valores.Add(key, pesquisaParametros[key]);
            }

            return dynamicParameters;
        }

        /// <summary>
        /// Returns true for CLR primitive types and for string. decimal, DateTime, Guid, enums and
        /// nullable types are not primitive, so they give false.
        /// </summary>
        public static bool VerificaTipoScalar<T>()
        {
            Type t = typeof(T);

            return t.IsPrimitive
                || t.FullName == typeof(string).FullName;
        }

        /// <summary>
        /// Decodes a Base64 image and redraws it at a new size, returning bytes in the source
        /// image's format; a width or height of 0 keeps that original dimension. Invalid Base64
        /// throws FormatException, and bytes that are not an image make Image.FromStream throw.
        /// </summary>
        public static byte[] RedimensionarImagem(
            string pImagemBase64,
            int pLargura,
            int pAltura,
            bool pRedimensiosaProporcionalmente = true)
        {
            var imageBytes = Convert.FromBase64String(pImagemBase64);
            // Image.FromStream needs its stream open while the image is in use, which is why all
            // drawing happens inside this using block.
            using (var ms = new MemoryStream(imageBytes, 0, imageBytes.Length))
            {
                var image = Image.FromStream(ms, true);
                if (pLargura == 0)
                    pLargura = image.Width;

                if (pAltura == 0)
                    pAltura = image.Height;

                // Proportional mode scales both sides by the smaller of the two ratios so the
                // image fits in the box. Example: 800x600 into 400x400 gives ratios 0.5 and 0.667,
                // so the scale is 0.5 and the output is 400x300.
                if (pRedimensiosaProporcionalmente == true)
                {
                    float scale = 0;
                    float scaleH = 0;
                    float scaleW = 0;

                    // scaleH holds the width ratio and scaleW the height ratio; taking the smaller
                    // keeps both sides within the requested box.
                    scaleH = (float)pLargura / (float)image.Width;
                    scaleW = (float)pAltura / (float)image.Height;
                    scale = scaleW < scaleH ? scaleW : scaleH;

                    // The int cast truncates; a side that truncates to 0 makes the Bitmap
                    // constructor throw ArgumentException.
                    pLargura = (int)(image.Width * scale);
                    pAltura = (int)(image.Height * scale);
                    Bitmap newImage = new Bitmap(pLargura, pAltura);

                    using (Graphics graphics = Graphics.FromImage(newImage))
                    {
                        graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                        graphics.DrawImage(image, 0, 0, pLargura, pAltura);
                    }

                    // Encodes with RawFormat, the format in which the source was read.
                    return MelveLin.Infra.Extensions.ImageExtensions.ToByte(newImage, image.RawFormat);
                }

                {
                    // Non-proportional mode stretches the image to exactly pLargura by pAltura.
                    var destRect = new Rectangle(0, 0, pLargura, pAltura);
                    var newImage = new Bitmap(pLargura, pAltura);

                    // Copies the source DPI so the printed size stays in proportion to the pixel
                    // size.
                    newImage.SetResolution(image.HorizontalResolution, image.VerticalResolution);

                    using (var graphics = Graphics.FromImage(newImage))
                    {
                        // SourceCopy writes pixels without blending them with the blank bitmap;
                        // the other settings favor quality over speed.
                        graphics.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceCopy;
                        graphics.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
                        graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                        graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                        graphics.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;

                        using (var wrapMode = new ImageAttributes())
                        {
                            // TileFlipXY mirrors the edge pixels for the interpolation to sample,
                            // which keeps a faint border from appearing around the resized image.
                            wrapMode.SetWrapMode(System.Drawing.Drawing2D.WrapMode.TileFlipXY);
                            graphics.DrawImage(image, destRect, 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, wrapMode);
                        }
                    }

                    return MelveLin.Infra.Extensions.ImageExtensions.ToByte(newImage, image.RawFormat);
                }
            }
        }

        /// <summary>
        /// Saves the image into memory in the given format and returns those bytes as Base64.
        /// </summary>
        public static string ImageToBase64(Image image, System.Drawing.Imaging.ImageFormat format)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                // Convert Image to byte[]
                image.Save(ms, format);
                byte[] imageBytes = ms.ToArray();

                // Convert byte[] to Base64 String
                string base64String = Convert.ToBase64String(imageBytes);
                return base64String;
            }
        }

    }
}
