using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Globalization;
using MelveLin.DTO.Models.CRM;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Model;

namespace MelveLin.Utils.FENLEMEXComponentes
{
    /// <summary>
    /// The FENLEMEX name of the general helpers: the SQL pieces, rounding and text helpers are the
    /// ones of CNPUtils (the same desktop unit under its other name), so each one hands over to it;
    /// the few that only the FENLEMEX callers use (month arithmetic, Delphi colours, month list,
    /// date range check) stand here.
    /// </summary>
    public static class FENLEMEXUtils
    {
        private static readonly CultureInfo Invariante = CultureInfo.InvariantCulture;

        #region Banco de dados e SQL

        public static string CompatBanco(string texto, string bancoDados, int iPfRevenda = 1)
        {
            return texto.CompatBanco(bancoDados, iPfRevenda);
        }

        public static string MontaSQLInsert(Insert insert)
        {
            return CNPUtils.MontaSQLInsert(insert);
        }

        public static string DataPSql(DateTime? data, string bancoDados)
        {
            return CNPUtils.DataPSql(data, bancoDados);
        }

        public static string DataPSql(DateTime? data, bool isOracle)
        {
            return CNPUtils.DataPSql(data, isOracle);
        }

        public static string DataHoraPSql(DateTime? data, string bancoDados)
        {
            return CNPUtils.DataHoraPSql(data, bancoDados);
        }

        public static string DataHoraPSql(DateTime? data, bool isOracle)
        {
            return CNPUtils.DataHoraPSql(data, isOracle);
        }

        /// <summary>
        /// The date-and-time literal for the database this installation uses ([BANCODADOS] of conexao.dat).
        /// </summary>
        public static string DataHoraPSql(DateTime? data)
        {
            return CNPUtils.DataHoraPSql(data, Conexao.BancoDados());
        }

        public static string PreparaSqlGravaData(DateTime? data)
        {
            return CNPUtils.PreparaSqlGravaData(data);
        }

        public static string AjustaInSelect(string campo, string valores, string strCondic = "in", int limiteIn = 995, bool vBitEspacoVazio = false)
        {
            return CNPUtils.AjustaInSelect(campo, valores, strCondic, limiteIn, vBitEspacoVazio);
        }

        public static string FiltroVirgula(string texto)
        {
            return CNPUtils.FiltroVirgula(texto);
        }

        public static string MontaSQLTop(string comando, bool oracle, bool adicionarWhere = false)
        {
            return CNPUtils.MontaSQLTop(comando, oracle, adicionarWhere);
        }

        /// <summary>
        /// MontaSQLTop for the database named as in conexao.dat ("ORACLE" or "SQLSERVER").
        /// </summary>
        public static string MontaSQLTop(string comando, string bancoDados, bool adicionarWhere = false)
        {
            return CNPUtils.MontaSQLTop(comando, string.Equals((bancoDados ?? "").Trim(), "ORACLE", StringComparison.OrdinalIgnoreCase), adicionarWhere);
        }

        public static string MontaSubString(string campo, string inicio, string tamanho, bool isOracle)
        {
            return CNPUtils.MontaSubString(campo, inicio, tamanho, isOracle);
        }

        public static string RetornaFiltroStringParaIn(string valores, char separador)
        {
            return CNPUtils.RetornaFiltroStringParaIn(valores, separador);
        }

        public static string SQLHigenizaInParametroInt(string valores, string nomeParametro, string separadorEntrada = ",", string separadorSaida = ",")
        {
            return CNPUtils.SQLHigenizaInParametroInt(valores, nomeParametro, separadorEntrada, separadorSaida);
        }

        public static string SQLEmpresaRevendaFENLEMEXUtils(string lista, string campoEmpresa = "EMPRESA", string campoRevenda = "REVENDA", int opcao = 2, bool pfParenteses = true, bool pfTexto = false)
        {
            return CNPUtils.SQLEmpresaRevendaCNPUtils(lista, campoEmpresa, campoRevenda, opcao, pfParenteses, pfTexto);
        }

        /// <summary>
        /// The composite key condition over campos (separated by ';') for the records of
        /// selecionados given as "v1.v2.v3,v1.v2.v3", all numeric unless tipos says otherwise.
        /// </summary>
        public static string SQLChaveCompostaFENLEMEXUtils(string selecionados, string campos, string separadorCampo = ".", string separadorRegistro = ",", string tipos = "")
        {
            return CNPUtils.SQLChaveCompostaCNPUtils(selecionados, campos, separadorCampo, separadorRegistro, tipos);
        }

        public static SqlEmpresaRevendaResult GetSqlInClauseEmpresaRevenda(string lista, string campoEmpresa, string campoRevenda, object parametros = null)
        {
            return CNPUtils.GetSqlInClauseEmpresaRevenda(lista, campoEmpresa, campoRevenda, parametros);
        }

        #endregion

        #region Números

        public static double RoundToFENLEMEX(double valor, int digito)
        {
            return CNPUtils.RoundToCNP(valor, digito);
        }

        public static decimal RoundToFENLEMEXDecimal(decimal valor, int digito)
        {
            return CNPUtils.RoundToCNPDecimal(valor, digito);
        }

        public static double SimpleRoundTo(double valor, int digito = -2)
        {
            return CNPUtils.SimpleRoundTo(valor, digito);
        }

        public static int CompareValue(double a, double b, double epsilon = 0)
        {
            return CNPUtils.CompareValue(a, b, epsilon);
        }

        public static int CompareValue(decimal a, decimal b, double epsilon = 0)
        {
            return CNPUtils.CompareValue(a, b, epsilon);
        }

        public static bool IsNumber(string valor)
        {
            return CNPUtils.IsNumber(valor);
        }

        #endregion

        #region Textos e objetos

        public static string Copy(string texto, int inicio, int tamanho)
        {
            return CNPUtils.Copy(texto, inicio, tamanho);
        }

        public static string VerificaTamanho(string texto, char tipo, int tamanho)
        {
            return CNPUtils.VerificaTamanho(texto, tipo, tamanho);
        }

        public static ExpandoObject GetExpandibleObject(object objeto)
        {
            return CNPUtils.GetExpandibleObject(objeto);
        }

        public static ExpandoObject MergeObjects(object primeiro, object segundo)
        {
            return CNPUtils.MergeObjects(primeiro, segundo);
        }

        public static void GravaLogRequest(string url, string request, string response, string usuario = "", string pasta = "log", bool logDiario = true)
        {
            CNPUtils.GravaLogRequest(url, request, response, usuario, pasta, logDiario);
        }

        #endregion

        #region Datas

        /// <summary>
        /// Adds meses months to a year-month "yyyyMM" (e.g. "202412" + 1 = "202501").
        /// </summary>
        public static string SomaMesAnoMes(string anoMes, int meses)
        {
            var data = DateTime.ParseExact(anoMes.Trim(), "yyyyMM", Invariante).AddMonths(meses);
            return data.ToString("yyyyMM", Invariante);
        }

        /// <summary>
        /// Checks a date range of a filter: both dates are needed and the start may not come after
        /// the end.
        /// </summary>
        public static void ValidarIntervaloDatas(DateTime? dataInicial, DateTime? dataFinal)
        {
            if (!dataInicial.HasValue || !dataFinal.HasValue)
                throw new BeltaroException("Informe a data inicial e a data final.");

            if (dataInicial.Value.Date > dataFinal.Value.Date)
                throw new BeltaroException("A data inicial não pode ser maior que a data final.");
        }

        /// <summary>
        /// The twelve months, numbered 1 to 12, with their names in Portuguese.
        /// </summary>
        public static List<SelRegistroListaFixaModel> ListaMes()
        {
            var nomes = new CultureInfo("pt-BR").DateTimeFormat.MonthNames;
            var lista = new List<SelRegistroListaFixaModel>();
            for (int mes = 1; mes <= 12; mes++)
                lista.Add(new SelRegistroListaFixaModel(mes, char.ToUpper(nomes[mes - 1][0]) + nomes[mes - 1].Substring(1)));
            return lista;
        }

        #endregion

        #region Cores

        /// <summary>
        /// A colour of the Delphi colour table: its name (clRed...) and its "#RRGGBB" value.
        /// </summary>
        public static ListColorModel ReturnObj(string nomeCor, int indice, string corRgb)
        {
            return new ListColorModel { NomeCor = nomeCor, CorRgb = corRgb };
        }

        /// <summary>
        /// A Delphi TColor in hex ("$00BBGGRR", blue first) to the HTML form "#RRGGBB".
        /// </summary>
        public static string ConverterDelphiHexadecimal(string corDelphi)
        {
            var hex = corDelphi.Trim().TrimStart('$').PadLeft(6, '0');
            hex = hex.Substring(hex.Length - 6);
            return "#" + (hex.Substring(4, 2) + hex.Substring(2, 2) + hex.Substring(0, 2)).ToUpperInvariant();
        }

        /// <summary>
        /// An HTML colour "#RRGGBB" to a Delphi TColor in hex ("$00BBGGRR").
        /// </summary>
        public static string ConverterHexadecimalDelphi(string corRgb)
        {
            var hex = corRgb.Trim().TrimStart('#').PadLeft(6, '0');
            hex = hex.Substring(hex.Length - 6);
            return "$00" + (hex.Substring(4, 2) + hex.Substring(2, 2) + hex.Substring(0, 2)).ToUpperInvariant();
        }

        #endregion
    }
}
