/*
 * Helpers on top of BaseModulo: a password-history check through DbContext, rendering values as
 * SQL literal text and reading them back, splitting empresa.revenda codes, word-wrapping text to a
 * length limit, and choosing a colour for availability labels. VerificaUltimasSenhas,
 * DesmontaEmpRev and DividirTexto are instance methods, and only VerificaUltimasSenhas touches the
 * database. The rest are static and share no state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Utils.Geral
{
    public class GeralUtils : BaseModulo
    {
        #region Contantes
        public const string EnderecoBarramento = "http://barramento-leads.example:8082/api/";
        public const string EnderecoBarramentoDNS = "https://barramento.example/";
        public const string EnderecoConnector = "https://integracao.example/";
        #endregion

        public static string SQLEmpresaRevenda(string PListaEmpresas, string PCampoEmpresa = "EMPRESA",
            string PCampoRevenda = "REVENDA", int Opcao = 2)
        {
            // All arguments are passed unchanged to CNPUtils.SQLEmpresaRevendaCNPUtils.
            return CNPUtils.SQLEmpresaRevendaCNPUtils(PListaEmpresas, PCampoEmpresa, PCampoRevenda, Opcao); ;
        }

        /// <summary>
        /// Reads the user's password history newest first and returns false when novaSenha equals
        /// one of the first senhas entries. Older entries are walked but never compared, so with
        /// senhas 3 a match with the fourth newest still returns true, and senhas 0 always returns
        /// true.
        /// </summary>
        public bool VerificaUltimasSenhas(int usuario, int senhas, string novaSenha)
        {
            var count = 0;
            const string sql = @"select SENHA from GER_USUARIO_HISTORICO 
                                 where USUARIO = :usuario
                                 order by DTA_SENHA desc ";

            var ultimasX = DbContext.ObterListaScalar<string>(sql, new { usuario });

            foreach (var senha in ultimasX)
            {
                if (count < senhas && novaSenha == senha)
                {
                    return false;
                }

                count++;
            }

            return true;
        }

        /// <summary>
        /// Renders null as the bare SQL word null and anything else through ToString, so 5 becomes
        /// 5.
        /// </summary>
        public static string NumberToString(object parametro)
        {
            if (parametro == null)
                return "null";

            return parametro.ToString();
        }

        /// <summary>
        /// Works like NumberToString but wraps non-null values in single quotes, so abc becomes
        /// 'abc'.
        /// </summary>
        public static string CharToString(object parametro)
        {
            if (parametro == null)
                return "null";

            return "'" + parametro.ToString() + "'";
        }

        /// <summary>
        /// The value that NumberToString or CharToString wrote as SQL text (5, 'texto' or null), to be
        /// sent as a parameter.
        /// </summary>
        public static object StringToValue(object campo)
        {
            var texto = campo?.ToString();
            if (texto == null || texto == "null")
                return null;
            // Removes one pair of outer quotes only when the text has at least two characters, so
            // 'abc' becomes abc while a lone ' is returned as it is.
            return texto.Length >= 2 && texto.StartsWith("'") && texto.EndsWith("'") ? texto.Substring(1, texto.Length - 2) : texto;
        }

        /// <summary>
        /// Only DBNull maps to null. A plain null argument reaches ToString and throws.
        /// addQuotes wraps the text in single quotes, as CharToString does.
        /// </summary>
        public static string StringNull(object parametro, bool isUpper = false, bool addQuotes = false)
        {
            if (parametro is DBNull)
                return null;

            // isUpper applies ToUpper with the current culture before any quotes are added.
            var texto = !isUpper
                ? parametro.ToString()
                : parametro.ToString().ToUpper();

            return addQuotes ? "'" + texto + "'" : texto;
        }

        /// <summary>
        /// Splits at the first dot, so 12.3 gives empresa 12 and revenda 3. A code without a dot,
        /// or with a non-numeric side, throws.
        /// </summary>
        public void DesmontaEmpRev(string codigoFilial, out int empresa, out int revenda)
        {
            empresa = int.Parse(codigoFilial.Substring(0, codigoFilial.IndexOf(".")));
            revenda = int.Parse(codigoFilial.Substring(codigoFilial.IndexOf(".") + 1,
                codigoFilial.Length - (codigoFilial.IndexOf(".") + 1)));
        }

        /// <summary>
        /// Text that fits the limit comes back as one entry. Longer text is read a word at a time,
        /// with each word keeping its trailing space, and a new line starts whenever the next word
        /// would push the current line past LimiteCaracteres. For example, "aa bb cc" with limit 6
        /// gives "aa bb " and "cc".
        /// </summary>
        public List<string> DividirTexto(string Texto, int LimiteCaracteres)
        {
            var retorno = new List<string>();

            var divisao = Texto.Length;

            if (divisao <= LimiteCaracteres)
            {
                retorno.Add(Texto);
            }
            else
            {
                var linha = "";
                var completo = false;
                var i = 0;

                while (!completo)
                {
                    var palavra = "";

                    for (int x = i; x <= divisao; x++)
                    {
                        i = x;
                        palavra += Texto.Substring(x, 1);
                        // Reaching the last character ends the whole scan, so the final word goes
                        // through the completion branch below even without a trailing space.
                        if (x + 1 == divisao)
                        {
                            completo = true;
                            break;
                        }

                        if (Texto.Substring(x, 1) == " ")
                        {
                            break;
                        }
                    }
                    // i still points at the space that ended the word, so ++i moves to the first
                    // character of the next word.
                    ++i;
                    if (!completo)
                    {
                        if ((linha.Length + palavra.Length) <= LimiteCaracteres)
                        {
                            linha += palavra;
                        }
                        else
                        {
                            retorno.Add(linha);
                            linha = "";
                            linha += palavra;
                        }

                    }
                    else
                    {
                        if (linha.Length + palavra.Length > LimiteCaracteres)
                        {
                            retorno.Add(linha);
                            linha = "";
                        }
                        linha += palavra;
                        retorno.Add(linha);
                        break;
                    }
                }
            }

            return retorno;
        }

        /// <summary>
        /// Compares the upper-cased label with three known values and returns that value's hex
        /// colour. Unknown labels fall back to the same colour as DISPONÍVEL, and a null label
        /// throws.
        /// </summary>
        public static string RetornaCorDisponibilidade(string Disponibilidade)
        {
            var retorna = "#397f15";

            if (Disponibilidade.ToUpper() == "DISPONÍVEL")
            {
                retorna = "#397f15";
            }

            if (Disponibilidade.ToUpper() == "RESERVADO")
            {
                retorna = "#d0c70f";
            }

            if (Disponibilidade.ToUpper() == "VENDIDO")
            {
                retorna = "#941e18";
            }

            return retorna;

        }

        public static string AjustaCaminhoImagemCaractEsp(string Caminho)
        {
            // Every backslash becomes a pipe, so a\b\c.jpg becomes a|b|c.jpg.
            return Caminho.Replace('\\', '|');
        }
    }
}
