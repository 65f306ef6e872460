using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Dynamic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using MelveLin.ExceptionManager;
using MelveLin.Infra;
using MelveLin.Infra.Utils;
using MelveLin.Utils.Model;
using Microsoft.AspNetCore.Http;

namespace MelveLin.Utils.CNPComponentes
{
    /// <summary>
    /// General helpers carried over from the desktop system's CNPUtils unit: SQL text pieces for
    /// the database in use (Oracle or SQL Server), rounding, string and date helpers, document
    /// checks and the request log.
    /// </summary>
    public static partial class CNPUtils
    {
        private static readonly CultureInfo Invariante = CultureInfo.InvariantCulture;

        #region Banco de dados

        /// <summary>
        /// The database named in conexao.dat ("ORACLE" or "SQLSERVER").
        /// </summary>
        private static string BancoAtual()
        {
            return MelveLinDbContextBuilder.ObterConexaoDat().BancoDados;
        }

        private static bool IsSqlServer(string bancoDados)
        {
            return string.Equals((bancoDados ?? "").Trim(), "SQLSERVER", StringComparison.OrdinalIgnoreCase);
        }

        public static string CompatBanco(string texto, bool isSqlServer)
        {
            return texto.CompatBanco(isSqlServer ? "SQLSERVER" : "ORACLE");
        }

        #endregion

        #region Datas em SQL

        /// <summary>
        /// A date (no time) as a SQL literal for the given database: TO_DATE('dd/mm/yyyy') on
        /// Oracle, CONVERT(DATETIME, 'yyyymmdd') on SQL Server. A missing date gives NULL.
        /// </summary>
        public static string DataPSql(DateTime? data, string bancoDados)
        {
            if (!data.HasValue)
                return "NULL";

            return IsSqlServer(bancoDados) ? DataPDtSQL(data.Value) : DataPDtOra(data.Value);
        }

        public static string DataPSql(DateTime? data, bool isOracle)
        {
            return DataPSql(data, isOracle ? "ORACLE" : "SQLSERVER");
        }

        /// <summary>
        /// A date and time (to the second) as a SQL literal for the given database. A missing
        /// date gives NULL.
        /// </summary>
        public static string DataHoraPSql(DateTime? data, string bancoDados)
        {
            if (!data.HasValue)
                return "NULL";

            return IsSqlServer(bancoDados) ? DataHoraPDtHrSQL(data.Value) : DataHoraPDtHrOra(data.Value);
        }

        public static string DataHoraPSql(DateTime? data, bool isOracle)
        {
            return DataHoraPSql(data, isOracle ? "ORACLE" : "SQLSERVER");
        }

        public static string DataPDtOra(DateTime data)
        {
            return "TO_DATE('" + data.ToString("dd/MM/yyyy", Invariante) + "', 'DD/MM/YYYY')";
        }

        public static string DataPDtSQL(DateTime data)
        {
            return "CONVERT(DATETIME, '" + data.ToString("yyyyMMdd", Invariante) + "', 112)";
        }

        public static string DataHoraPDtHrOra(DateTime data)
        {
            return "TO_DATE('" + data.ToString("dd/MM/yyyy HH:mm:ss", Invariante) + "', 'DD/MM/YYYY HH24:MI:SS')";
        }

        public static string DataHoraPDtHrORA(this DateTime data)
        {
            return DataHoraPDtHrOra(data);
        }

        public static string DataHoraPDtHrSQL(this DateTime data)
        {
            return "CONVERT(DATETIME, '" + data.ToString("yyyy-MM-dd HH:mm:ss", Invariante) + "', 120)";
        }

        /// <summary>
        /// The date and time to record (now when null), as a literal for the database named in
        /// conexao.dat.
        /// </summary>
        public static string PreparaSqlGravaData(DateTime? data)
        {
            return DataHoraPSql(data ?? DateTime.Now, BancoAtual());
        }

        /// <summary>
        /// The date part of a date column as text dd/mm/yyyy, for comparing with a date parameter.
        /// </summary>
        public static string MontaSQLConvertData(string campo, bool isOracle)
        {
            return isOracle
                ? "TO_CHAR(" + campo + ", 'DD/MM/YYYY')"
                : "CONVERT(VARCHAR(10), " + campo + ", 103)";
        }

        #endregion

        #region Montagem de SQL

        /// <summary>
        /// One value of an INSERT's VALUES list followed by a comma (the caller removes the last
        /// comma with FiltroVirgula). Types: "N" number, "F" decimal number, "A" text, "D" date.
        /// Empty values become NULL.
        /// </summary>
        public static string AddSql(string valor, string tipo)
        {
            if (string.IsNullOrEmpty(valor))
                return "NULL,";

            switch ((tipo ?? "").ToUpper())
            {
                case "N":
                case "F":
                    return valor.Replace(",", ".") + ",";
                case "D":
                    return DataPSql(Convert.ToDateTime(valor, new CultureInfo("pt-BR")), BancoAtual()) + ",";
                default:
                    return "'" + valor.Replace("'", "''") + "',";
            }
        }

        /// <summary>
        /// Removes the trailing comma (and blanks after it) of a list built piece by piece.
        /// </summary>
        public static string FiltroVirgula(this string texto)
        {
            if (string.IsNullOrEmpty(texto))
                return texto;

            var resultado = texto.TrimEnd();
            if (resultado.EndsWith(","))
                resultado = resultado.Substring(0, resultado.Length - 1);

            return resultado;
        }

        /// <summary>
        /// "= :Nome" for a filled value, "is null" for an empty one.
        /// </summary>
        public static string AddSqlConditionVal(object valor, string nomeParametro)
        {
            if (valor == null || string.IsNullOrEmpty(valor.ToString()))
                return " is null ";

            return " = :" + nomeParametro + " ";
        }

        /// <summary>
        /// Builds "campo in (...)" from a comma separated list, split into groups of at most
        /// limiteIn values joined by OR (Oracle refuses more than 1000 items in one list).
        /// vBitEspacoVazio drops blank items. strCondic "not in" gives the negated form joined by AND.
        /// </summary>
        public static string AjustaInSelect(this string campo, string valores, string strCondic = "in", int limiteIn = 995, bool vBitEspacoVazio = false)
        {
            var itens = (valores ?? "").Split(',').Select(s => vBitEspacoVazio ? s.Trim() : s);
            if (vBitEspacoVazio)
                itens = itens.Where(s => s != "");
            var lista = itens.ToList();

            if (limiteIn <= 0)
                limiteIn = 995;

            var negado = strCondic.Trim().ToUpper().StartsWith("NOT");
            var partes = new List<string>();
            for (int i = 0; i < lista.Count; i += limiteIn)
                partes.Add(campo + " " + strCondic + " (" + string.Join(",", lista.Skip(i).Take(limiteIn)) + ")");

            if (partes.Count == 0)
                return campo + " " + strCondic + " (NULL)";

            return "(" + string.Join(negado ? " and " : " or ", partes) + ")";
        }

        /// <summary>
        /// "SELECT TOP 1 comando" on SQL Server, "SELECT comando AND ROWNUM = 1" on Oracle.
        /// </summary>
        public static string MontaSQLTop(string comando, bool oracle, bool adicionarWhere = false)
        {
            return CNPUtilsInfra.MontaSQLTop(comando, oracle, adicionarWhere);
        }

        /// <summary>
        /// Concatenation of the expressions: a || b on Oracle, a + b on SQL Server.
        /// </summary>
        public static string SQLConcatCampos(string bancoDados, params string[] campos)
        {
            return string.Join(IsSqlServer(bancoDados) ? " + " : " || ", campos);
        }

        public static string SQLConcatCampos(bool isOracle, params string[] campos)
        {
            return string.Join(isOracle ? " || " : " + ", campos);
        }

        public static string MontaSubString(string campo, string inicio, string tamanho, bool isOracle)
        {
            return isOracle
                ? "SUBSTR(" + campo + ", " + inicio + ", " + tamanho + ")"
                : "SUBSTRING(" + campo + ", " + inicio + ", " + tamanho + ")";
        }

        /// <summary>
        /// Position of texto in campo: INSTR on Oracle, CHARINDEX on SQL Server.
        /// </summary>
        public static string MontaCharIndex(string campo, string texto, bool isOracle)
        {
            return isOracle
                ? "INSTR(" + campo + ", '" + texto + "')"
                : "CHARINDEX('" + texto + "', " + campo + ")";
        }

        /// <summary>
        /// The field left padded with caracter up to tamanho: LPAD on Oracle,
        /// RIGHT(REPLICATE(...) + campo) on SQL Server.
        /// </summary>
        public static string MontaSQLReplicate(string caracter, string campo, int tamanho, bool isOracle)
        {
            if (isOracle)
                return "LPAD(" + campo + ", " + tamanho + ", '" + caracter + "')";

            return "RIGHT(REPLICATE('" + caracter + "', " + tamanho + ") + CAST(" + campo + " AS VARCHAR(" + tamanho + ")), " + tamanho + ")";
        }

        public static string MontaSQLReplicate(string caracter, string campo, int tamanho, string bancoDados, bool isSqlServer)
        {
            return MontaSQLReplicate(caracter, campo, tamanho, !isSqlServer);
        }

        public static string GetTipoVarchar(bool isOracle)
        {
            return isOracle ? "VARCHAR2" : "VARCHAR";
        }

        /// <summary>
        /// TRIM(campo) on Oracle, LTRIM(RTRIM(campo)) on SQL Server.
        /// </summary>
        public static string Trim(string campo, bool isOracle)
        {
            return isOracle ? "TRIM(" + campo + ")" : "LTRIM(RTRIM(" + campo + "))";
        }

        /// <summary>
        /// Quotes each item of a separated list for an IN clause: "a,b" gives 'a','b'.
        /// </summary>
        public static string RetornaFiltroStringParaIn(string valores, char separador)
        {
            if (string.IsNullOrEmpty(valores))
                return "''";

            return string.Join(",", valores.Split(separador)
                .Select(s => "'" + s.Trim().Replace("'", "''") + "'"));
        }

        /// <summary>
        /// Checks that every item of the separated list is an integer and returns the list joined
        /// by separadorSaida; any other item is refused (the text goes into the SQL).
        /// </summary>
        public static string SQLHigenizaInParametroInt(string valores, string nomeParametro, string separadorEntrada = ",", string separadorSaida = ",")
        {
            if (string.IsNullOrWhiteSpace(valores))
                return "";

            var itens = new List<string>();
            foreach (var item in valores.Split(new[] { separadorEntrada }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (!long.TryParse(item.Trim(), NumberStyles.Integer, Invariante, out var numero))
                    throw new BeltaroException($"Valor inválido no filtro {nomeParametro}: {item.Trim()}", statusCode: 400);
                itens.Add(numero.ToString(Invariante));
            }

            return string.Join(separadorSaida, itens);
        }

        /// <summary>
        /// The empresa/revenda filter from a list "emp.rev,emp.rev,...". Opcao 1 filters the
        /// companies only (campoEmpresa in (...)); opcao 2 pairs each company with its dealers
        /// ((campoEmpresa = e and campoRevenda in (...)) or ...). pfParenteses wraps the whole
        /// condition in parentheses; pfTexto quotes the values.
        /// </summary>
        public static string SQLEmpresaRevendaCNPUtils(string lista, string campoEmpresa = "EMPRESA", string campoRevenda = "REVENDA", int opcao = 2, bool pfParenteses = true, bool pfTexto = false)
        {
            var pares = SeparaEmpresaRevenda(lista);
            string Valor(string v) => pfTexto ? "'" + v.Replace("'", "''") + "'" : v;

            string resultado;
            if (pares.Count == 0)
            {
                resultado = "1 = 1";
            }
            else if (opcao == 1 || string.IsNullOrEmpty(campoRevenda))
            {
                resultado = campoEmpresa + " in (" + string.Join(",", pares.Select(p => p.Key).Distinct().Select(Valor)) + ")";
            }
            else
            {
                resultado = string.Join(" or ", pares.GroupBy(p => p.Key).Select(g =>
                {
                    var revendas = g.Where(p => p.Value != "").Select(p => Valor(p.Value)).Distinct().ToList();
                    return revendas.Count == 0
                        ? "(" + campoEmpresa + " = " + Valor(g.Key) + ")"
                        : "(" + campoEmpresa + " = " + Valor(g.Key) + " and " + campoRevenda + " in (" + string.Join(",", revendas) + "))";
                }));
            }

            return pfParenteses ? "(" + resultado + ")" : resultado;
        }

        /// <summary>
        /// The distinct companies of a list "emp.rev,emp.rev", joined by commas.
        /// </summary>
        public static string SQLEmpresaDeEmpresaRevenda(string lista)
        {
            return string.Join(",", SeparaEmpresaRevenda(lista).Select(p => p.Key).Distinct());
        }

        /// <summary>
        /// Like SQLEmpresaRevendaCNPUtils (opcao 2), but with named parameters: the values go into
        /// a copy of parametros, which the result carries.
        /// </summary>
        public static SqlEmpresaRevendaResult GetSqlInClauseEmpresaRevenda(string lista, string campoEmpresa, string campoRevenda, object parametros = null)
        {
            var parameter = GetExpandibleObject(parametros);
            var dic = (IDictionary<string, object>)parameter;
            var prefixo = "pEmpRev" + dic.Keys.Count(k => k.StartsWith("pEmpRev")) + "_";
            var condicoes = new List<string>();
            int e = 0;

            foreach (var grupo in SeparaEmpresaRevenda(lista).GroupBy(p => p.Key))
            {
                var nomeEmpresa = prefixo + "E" + e;
                dic[nomeEmpresa] = int.Parse(grupo.Key.Trim(), Invariante);

                var revendas = new List<string>();
                int r = 0;
                foreach (var revenda in grupo.Where(p => p.Value != "").Select(p => p.Value).Distinct())
                {
                    var nomeRevenda = prefixo + "E" + e + "R" + r++;
                    dic[nomeRevenda] = int.Parse(revenda.Trim(), Invariante);
                    revendas.Add(":" + nomeRevenda);
                }

                condicoes.Add(revendas.Count == 0
                    ? "(" + campoEmpresa + " = :" + nomeEmpresa + ")"
                    : "(" + campoEmpresa + " = :" + nomeEmpresa + " and " + campoRevenda.Trim() + " in (" + string.Join(",", revendas) + "))");
                e++;
            }

            return new SqlEmpresaRevendaResult
            {
                Command = condicoes.Count == 0 ? "1 = 1" : "(" + string.Join(" or ", condicoes) + ")",
                Parameter = parameter
            };
        }

        private static List<KeyValuePair<string, string>> SeparaEmpresaRevenda(string lista)
        {
            var pares = new List<KeyValuePair<string, string>>();
            foreach (var item in (lista ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var partes = item.Trim().Split('.');
                if (partes[0].Trim() == "")
                    continue;
                pares.Add(new KeyValuePair<string, string>(partes[0].Trim(), partes.Length > 1 ? partes[1].Trim() : ""));
            }
            return pares;
        }

        /// <summary>
        /// A condition over a composite key: selecionados holds records separated by
        /// separadorRegistro, each with fields separated by separadorCampo, matching the fields of
        /// campos (separated by ';'). tipos ("S;N", by ';') says which fields are text (S, quoted).
        /// Gives ((f1 = v1 and f2 = v2) or (...)). By default "." parts the fields, "," the records,
        /// and every field is numeric.
        /// </summary>
        public static string SQLChaveCompostaCNPUtils(string selecionados, string campos, string separadorCampo = ".", string separadorRegistro = ",", string tipos = null)
        {
            var listaCampos = campos.Split(';');
            var listaTipos = (tipos ?? "").Split(';');
            var registros = (selecionados ?? "").Split(new[] { separadorRegistro }, StringSplitOptions.RemoveEmptyEntries);

            var condicoes = new List<string>();
            foreach (var registro in registros)
            {
                var valores = registro.Split(new[] { separadorCampo }, StringSplitOptions.None);
                var partes = new List<string>();
                for (int i = 0; i < listaCampos.Length && i < valores.Length; i++)
                {
                    var texto = i < listaTipos.Length && listaTipos[i].Trim().ToUpper() == "S";
                    var valor = valores[i].Trim();
                    partes.Add(listaCampos[i] + " = " + (texto ? "'" + valor.Replace("'", "''") + "'" : valor));
                }
                if (partes.Count > 0)
                    condicoes.Add("(" + string.Join(" and ", partes) + ")");
            }

            if (condicoes.Count == 0)
                return "(1 = 0)";

            return "(" + string.Join(" or ", condicoes) + ")";
        }

        /// <summary>
        /// A condition over a composite key given as "v1.v2,v1.v2": (c1 = v1 and c2 = v2) or ...
        /// </summary>
        public static string MontaSqlComposta(string[] campos, string valores)
        {
            return SQLChaveCompostaCNPUtils(valores, string.Join(";", campos), ".", ",", "");
        }

        #endregion

        #region Números

        /// <summary>
        /// Rounds to 10^digito (Delphi RoundTo: digito -2 is two decimal places), halves away from
        /// zero.
        /// </summary>
        public static double RoundToCNP(this double valor, int digito = -2)
        {
            return (double)RoundToCNPDecimal((decimal)valor, digito);
        }

        public static decimal RoundToCNPDecimal(decimal valor, int digito)
        {
            if (digito <= 0)
                return Math.Round(valor, -digito, MidpointRounding.AwayFromZero);

            var fator = (decimal)Math.Pow(10, digito);
            return Math.Round(valor / fator, 0, MidpointRounding.AwayFromZero) * fator;
        }

        /// <summary>
        /// Delphi SimpleRoundTo: rounds to 10^digito with halves rounded up (toward +infinity).
        /// </summary>
        public static double SimpleRoundTo(double valor, int digito = -2)
        {
            var fator = Math.Pow(10, digito);
            return Math.Floor(valor / fator + 0.5) * fator;
        }

        /// <summary>
        /// Cuts (without rounding) to 10^digito: digito -2 keeps two decimal places.
        /// </summary>
        public static decimal TruncaValor(decimal valor, int digito)
        {
            var casas = Math.Abs(digito);
            var fator = (decimal)Math.Pow(10, casas);
            return Math.Truncate(valor * fator) / fator;
        }

        public static double TruncaValor(double valor, int digito)
        {
            return (double)TruncaValor((decimal)valor, digito);
        }

        /// <summary>
        /// Delphi CompareValue: -1, 0 or 1, values within epsilon being equal.
        /// </summary>
        public static int CompareValue(double a, double b, double epsilon = 0)
        {
            if (Math.Abs(a - b) <= epsilon)
                return 0;
            return a < b ? -1 : 1;
        }

        public static int CompareValue(decimal a, decimal b, double epsilon = 0)
        {
            return CompareValue((double)a, (double)b, epsilon);
        }

        /// <summary>
        /// Delphi CompareDateTime: -1, 0 or 1.
        /// </summary>
        public static double CompareDateTime(DateTime a, DateTime b)
        {
            return a.CompareTo(b) < 0 ? -1 : a.CompareTo(b) > 0 ? 1 : 0;
        }

        /// <summary>
        /// Minutes between the two moments, in either order (as Delphi MinuteSpan, never negative).
        /// </summary>
        public static double MinuteSpan(DateTime a, DateTime b)
        {
            return Math.Abs((a - b).TotalMinutes);
        }

        public static bool PreenchidoCampoInt(int? valor)
        {
            return valor.HasValue && valor.Value != 0;
        }

        public static bool PreenchidoCampoLong(long? valor)
        {
            return valor.HasValue && valor.Value != 0;
        }

        public static bool IsNumber(this string valor)
        {
            return !string.IsNullOrWhiteSpace(valor) && valor.Trim().All(char.IsDigit);
        }

        public static int StrToIntDef(string valor, int padrao)
        {
            return int.TryParse(valor, NumberStyles.Integer, Invariante, out var numero) ? numero : padrao;
        }

        #endregion

        #region Textos

        /// <summary>
        /// Delphi Copy: tamanho characters from the 1-based position inicio; past the end gives
        /// what is left (or empty).
        /// </summary>
        public static string Copy(this string texto, int inicio, int tamanho)
        {
            if (string.IsNullOrEmpty(texto) || tamanho <= 0)
                return "";

            if (inicio < 1)
                inicio = 1;

            if (inicio > texto.Length)
                return "";

            return texto.Substring(inicio - 1, Math.Min(tamanho, texto.Length - inicio + 1));
        }

        /// <summary>
        /// The field of index indice (0-based) of a separated text; empty when there is none.
        /// </summary>
        public static string SeparaCampos(string texto, int indice, char separador)
        {
            var campos = (texto ?? "").Split(separador);
            return indice >= 0 && indice < campos.Length ? campos[indice] : "";
        }

        /// <summary>
        /// The integers of a separated text.
        /// </summary>
        public static List<int> SeparaCampos(string texto, string separador)
        {
            return RetornaListaInteiros(texto, separador);
        }

        public static List<int> RetornaListaInteiros(string texto, string separador)
        {
            return (texto ?? "").Split(new[] { separador }, StringSplitOptions.RemoveEmptyEntries)
                .Where(s => s.Trim() != "")
                .Select(s => int.Parse(s.Trim(), Invariante))
                .ToList();
        }

        /// <summary>
        /// How many times the character occurs in the text.
        /// </summary>
        public static int NumStr(string texto, char caracter)
        {
            return CNPUtilsInfra.NumStr(texto ?? "", caracter);
        }

        public static string GetSimNao(bool? valor)
        {
            return valor == true ? "S" : "N";
        }

        /// <summary>
        /// Removes accents and every character other than letters, digits and blanks.
        /// </summary>
        public static string RemoverCarateresEspeciais(string texto)
        {
            if (string.IsNullOrEmpty(texto))
                return texto;

            var semAcento = RemoveAcentos(texto);
            return Regex.Replace(semAcento, @"[^A-Za-z0-9\s]", "", RegexOptions.None, TimeSpan.FromMilliseconds(100));
        }

        private static string RemoveAcentos(string texto) => MelveLin.Utils.Extensions.StringExtensions.RemoveAcento(texto);

        /// <summary>
        /// Removes accents and the characters that break a ';' separated file line (';', quotes,
        /// line breaks, tabs).
        /// </summary>
        public static string LimpaString(string texto)
        {
            if (string.IsNullOrEmpty(texto))
                return texto ?? "";

            var semAcento = RemoveAcentos(texto);
            return Regex.Replace(semAcento, "[;\"'\\r\\n\\t]", "", RegexOptions.None, TimeSpan.FromMilliseconds(100)).Trim();
        }

        /// <summary>
        /// Fits the text to tamanho: numbers ('N') are left padded with zeros, texts ('A') right
        /// padded with blanks; longer texts are cut.
        /// </summary>
        public static string VerificaTamanho(string texto, char tipo, int tamanho)
        {
            texto = texto ?? "";
            if (texto.Length > tamanho)
                return texto.Substring(0, tamanho);

            return char.ToUpper(tipo) == 'N' ? texto.PadLeft(tamanho, '0') : texto.PadRight(tamanho, ' ');
        }

        public static string RemoveEspacosExtras(this string texto)
        {
            if (string.IsNullOrEmpty(texto))
                return texto;

            return Regex.Replace(texto, @"\s+", " ", RegexOptions.None, TimeSpan.FromMilliseconds(100)).Trim();
        }

        public static string FormataCPF(string cpf)
        {
            var digitos = SoNumeros(cpf).PadLeft(11, '0');
            if (digitos.Length != 11)
                return cpf;
            return Convert.ToUInt64(digitos).ToString(@"000\.000\.000\-00");
        }

        public static string FormataCNPJ(string cnpj)
        {
            var digitos = SoNumeros(cnpj).PadLeft(14, '0');
            if (digitos.Length != 14)
                return cnpj;
            return Convert.ToUInt64(digitos).ToString(@"00\.000\.000\/0000\-00");
        }

        private static string SoNumeros(string texto)
        {
            return new string((texto ?? "").Where(char.IsDigit).ToArray());
        }

        /// <summary>
        /// CPF check digits (modulus 11); repeated digits are refused.
        /// </summary>
        public static bool CPFValido(string cpf)
        {
            var digitos = SoNumeros(cpf);
            if (digitos.Length != 11 || digitos.Distinct().Count() == 1)
                return false;

            return DigitoModulo11(digitos.Substring(0, 9), new[] { 10, 9, 8, 7, 6, 5, 4, 3, 2 }) == digitos[9] - '0'
                && DigitoModulo11(digitos.Substring(0, 10), new[] { 11, 10, 9, 8, 7, 6, 5, 4, 3, 2 }) == digitos[10] - '0';
        }

        /// <summary>
        /// CNPJ (CGC) check digits (modulus 11); repeated digits are refused.
        /// </summary>
        public static bool CGCValido(string cnpj)
        {
            var digitos = SoNumeros(cnpj);
            if (digitos.Length != 14 || digitos.Distinct().Count() == 1)
                return false;

            return DigitoModulo11(digitos.Substring(0, 12), new[] { 5, 4, 3, 2, 9, 8, 7, 6, 5, 4, 3, 2 }) == digitos[12] - '0'
                && DigitoModulo11(digitos.Substring(0, 13), new[] { 6, 5, 4, 3, 2, 9, 8, 7, 6, 5, 4, 3, 2 }) == digitos[13] - '0';
        }

        private static int DigitoModulo11(string numeros, int[] pesos)
        {
            int soma = 0;
            for (int i = 0; i < pesos.Length; i++)
                soma += (numeros[i] - '0') * pesos[i];
            var resto = soma % 11;
            return resto < 2 ? 0 : 11 - resto;
        }

        public static bool ValidaEnderecoEmail(string email)
        {
            if (string.IsNullOrWhiteSpace(email))
                return false;

            return Regex.IsMatch(email.Trim(), @"^[^@\s;,]+@[^@\s;,]+\.[^@\s;,]+$", RegexOptions.None, TimeSpan.FromMilliseconds(100));
        }

        public static bool Email_Valido(string email)
        {
            return ValidaEnderecoEmail(email);
        }

        #endregion

        #region Objetos

        /// <summary>
        /// The public readable properties of the object (or the entries of a dictionary/expando) as
        /// a new ExpandoObject, e.g. for Dapper parameters that will get more values. A property
        /// marked with MergeObjectAttribute gives its own members instead of itself.
        /// </summary>
        public static ExpandoObject GetExpandibleObject(this object objeto)
        {
            var expando = new ExpandoObject();
            var dic = (IDictionary<string, object>)expando;

            if (objeto == null)
                return expando;

            if (objeto is IDictionary<string, object> origem)
            {
                foreach (var par in origem)
                    dic[par.Key] = par.Value;
                return expando;
            }

            foreach (var propriedade in objeto.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (!propriedade.CanRead || propriedade.GetIndexParameters().Length > 0)
                    continue;
                if (propriedade.IsDefined(typeof(MergeObjectAttribute), true))
                {
                    foreach (var par in (IDictionary<string, object>)GetExpandibleObject(propriedade.GetValue(objeto)))
                        dic[par.Key] = par.Value;
                    continue;
                }
                dic[propriedade.Name] = propriedade.GetValue(objeto);
            }

            return expando;
        }

        /// <summary>
        /// The members of both objects in one ExpandoObject; on equal names the second wins.
        /// </summary>
        public static ExpandoObject MergeObjects(object primeiro, object segundo)
        {
            var resultado = GetExpandibleObject(primeiro);
            var dic = (IDictionary<string, object>)resultado;
            foreach (var par in (IDictionary<string, object>)GetExpandibleObject(segundo))
                dic[par.Key] = par.Value;
            return resultado;
        }

        /// <summary>
        /// The form fields as a dictionary (a field sent more than once keeps its values joined by
        /// commas).
        /// </summary>
        public static Dictionary<string, string> getDictionary(IFormCollection form)
        {
            var dicionario = new Dictionary<string, string>();
            if (form == null)
                return dicionario;

            foreach (var chave in form.Keys)
                dicionario[chave] = form[chave].ToString();

            return dicionario;
        }

        #endregion

        #region Log

        /// <summary>
        /// Appends the request, its answer and the date to a text file in the folder pasta under
        /// the application folder: one file a day (yyyyMMdd.log), or pasta.log when logDiario is
        /// false.
        /// </summary>
        public static void GravaLogRequest(string url, string request, string response, string usuario = "", string pasta = "log", bool logDiario = true)
        {
            var diretorio = Path.Combine(System.AppContext.BaseDirectory, string.IsNullOrEmpty(pasta) ? "log" : pasta);
            Directory.CreateDirectory(diretorio);

            var arquivo = Path.Combine(diretorio, logDiario ? DateTime.Now.ToString("yyyyMMdd", Invariante) + ".log" : (string.IsNullOrEmpty(pasta) ? "log" : pasta) + ".log");

            var texto = new StringBuilder();
            texto.AppendLine("[" + DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss.fff", Invariante) + "] " + url);
            if (!string.IsNullOrEmpty(usuario))
                texto.AppendLine("Usuario: " + usuario);
            texto.AppendLine("Request: " + request);
            texto.AppendLine("Response: " + response);
            texto.AppendLine();

            lock (TravaLog)
                File.AppendAllText(arquivo, texto.ToString(), Encoding.UTF8);
        }

        private static readonly object TravaLog = new object();

        #endregion
    }
}
