/*
 * Static helpers shared by the REINF modules: text-to-number conversion, mapping of stored status
 * codes to the letters P, C, E and G, SQL fragments that differ between SQL Server and Oracle, and
 * building an exception while logging it. The SQL helpers that take a bank name pick SQL Server
 * syntax only when the name equals 'SQLSERVER' ignoring case, use Oracle syntax for anything else,
 * and throw on a null name. The fragments are pasted into larger queries, so the field names
 * passed in become part of the SQL text. Exception logging goes through one static FatEFDReinfLogs
 * instance.
 */
using System;
using System.Globalization;
using MelveLin.ExceptionManager;

namespace MelveLin.Faturamento.Modulo.EFDReinf;

public static class FatEfdReinfUtils
{
    /// <summary>
    /// Created once for the type, so the logging switch it reads at construction stays fixed for
    /// the rest of the process.
    /// </summary>
    private static readonly FatEFDReinfLogs GravarLog = new();

    /// <summary>
    /// Parses Brazilian number format, so '1.234,56' gives 1234.56. Text that fails to parse gives
    /// zero.
    /// </summary>
    private static decimal ToDecimalConverter(this string VariavelString)
    {
        try
        {
            return Convert.ToDecimal(VariavelString, new CultureInfo("pt-BR"));
        }
        catch
        {
            return decimal.Zero;
        }
    }

    /// <summary>
    ///     Converte valor de texto para decimal
    /// </summary>
    /// <param name="VariavelString"></param>
    /// <returns></returns>
    public static decimal? ToDecimal(this string VariavelString)
    {
        // Blank text yields null, but non-numeric text yields 0, because the converter swallows
        // its own parse errors.
        try
        {
            return string.IsNullOrWhiteSpace(VariavelString) ? null : VariavelString.ToDecimalConverter();
        }
        catch
        {
            return null;
        }
    }
    
    /// <summary>
    /// Returns null for blank input; otherwise the result uses invariant culture and the given
    /// format, with grouping commas removed. For example, '1.234,56' with n2 is formatted as
    /// '1,234.56' and ends as '1234.56'. Text without a comma is parsed as it is: '1234.5' gives
    /// '1234.50', and '1.234' is read with '.' as the decimal point, giving '1.23'. Unparseable
    /// text throws.
    /// </summary>
    public static string? ValorPadrao(string valorPadrao = null, string quantCasasDecimais = "n2")
    {
        if (string.IsNullOrWhiteSpace(valorPadrao))
            return null;

        if (!string.IsNullOrWhiteSpace(valorPadrao) &&
            valorPadrao.Contains(','))
            valorPadrao = valorPadrao.Replace(".", "").Replace(",", ".");

        if (string.IsNullOrWhiteSpace(valorPadrao))
            return "0.00";

        // Text with both separators, such as "1.234,56", becomes "1234.56" before parsing here.
        var valor = double.Parse(valorPadrao, CultureInfo.InvariantCulture);

        return valor.ToString(quantCasasDecimais ?? "", CultureInfo.InvariantCulture)
            .Replace(",", "");
    }
    
    /// <summary>
    /// True only for text that int.TryParse accepts, so a letter code such as 'C' returns false.
    /// </summary>
    private static bool ValidarSeStatusEhNumeroOuLetra(string valor)
    {
        return int.TryParse(valor, out _);
    }

    /// <summary>
    /// Letter codes pass through unchanged. Numeric '0' maps to 'C', '1' to 'P', and any other
    /// integer, such as '5', to 'E'.
    /// </summary>
    private static string? RetornarStatusEvtRet(string statusEvento)
    {
        if (!ValidarSeStatusEhNumeroOuLetra(statusEvento))
        {
            return statusEvento;
        }

        if (statusEvento.Equals("0"))
        {
            return "C";
        }

        return statusEvento.Equals("1") ? "P" : "E";
    }

    /// <summary>
    /// Validar Status do Evento
    /// </summary>
    /// <param name="statusEvento"></param>
    /// <param name="statusLote"></param>
    /// <param name="protocoloEnvio"></param>
    /// <returns></returns>
    public static string? ValidarStatusEvtRet(string statusEvento, string? statusLote = null, string? protocoloEnvio = null, string? id = null)
    {
        // The first non-blank input decides, in this order: event status, batch status, protocol,
        // id. With no event status, batch '2' and a protocol, the protocol is tested first and the
        // result is 'P'. With only a protocol the result is 'E', with only an id it is 'G', and
        // with nothing it is null.
        if (!string.IsNullOrWhiteSpace(statusEvento))
        {
            return RetornarStatusEvtRet(statusEvento);
        }

        if (!string.IsNullOrWhiteSpace(statusLote))
        {
            if(!ValidarSeStatusEhNumeroOuLetra(statusLote))
                return statusLote;

            if(!string.IsNullOrWhiteSpace(protocoloEnvio) || statusLote.Equals("1"))
                return "P";

            if(statusLote.Equals("2"))
                return "C";

            return "E";
        }

        if(!string.IsNullOrWhiteSpace(protocoloEnvio))
            return "E";

        return string.IsNullOrWhiteSpace(id) ? null : "G";
    }

    /// <summary>
    /// Validar Status Original do EFD_LOTE
    /// </summary>
    /// <param name="cdRespostaLote">cdRespostaEvento do EFD_LOTE</param>
    /// <returns></returns>
    public static string ValidarStatusEfdLote(string cdRespostaLote)
    {
        // For batch codes, '1' is 'P' and '2' is 'C'; anything else, null included, falls to the
        // discard and gives 'E'.
        var statusEvento = cdRespostaLote switch
        {
            "1" => "P",
            "2" => "C",
            _ => "E",
        };

        return statusEvento;
    }

    /// <summary>
    /// Validar Status Original do EFD_EVENTOS
    /// </summary>
    /// <param name="cdRetornoEvento">cdRetornoEvento do EFD_EVENTOS</param>
    /// <returns></returns>
    public static string ValidarStatusEfdEventos(string cdRetornoEvento)
    {
        // For event codes, '0' is 'C' and '2' is 'P'; anything else, null included, gives 'E'.
        // This differs from RetornarStatusEvtRet, where '1' is 'P' and '2' would be 'E'.
        var statusEvento = cdRetornoEvento switch
        {
            "0" => "C",
            "2" => "P",
            _ => "E",
        };

        return statusEvento;
    }

    public static string RetonarTipoDeDadoNumerico(string banco)
    {
        if (!banco.ToUpper().Equals("SQLSERVER"))
        {
            return "NUMBER";
        }

        return "NUMERIC";
    }

    public static string RetornarFormatoTextoDataCorreto(string banco, string campo)
    {
        if (!banco.ToUpper().Equals("SQLSERVER"))
        {
            return "TO_CHAR(" + campo + ", 'yyyy/mm/dd')";
        }

        return $"FORMAT(YEAR({campo}), '0000') + '/' + FORMAT(MONTH({campo}), '00') + '/' + FORMAT(DAY({campo}), '00')";
    }
    
    public static string RetornarFormatoTextoDataDDMMAAAA(string banco, string campo)
    {
        if (!banco.ToUpper().Equals("SQLSERVER"))
        {
            return "TO_CHAR(" + campo + ", 'dd-mm-yyyy')";
        }

        return $"FORMAT(DAY({campo}), '00') + '-' + FORMAT(MONTH({campo}), '00') + '-' + FORMAT(YEAR({campo}), '0000')";
    }

    /// <summary>
    /// Left-pads the value with zeros to 11 characters on both dialects, so 123 renders as
    /// 00000000123.
    /// </summary>
    public static string RetornarFormatoTextoCpf(string banco, string campo)
    {
        if (!banco.ToUpper().Equals("SQLSERVER"))
        {
            return "lpad(" + campo + ", 11,'0')";
        }

        return $"right('00000000000' + cast({campo} as varchar(11)),11)";
    }

    public static string RetonarTipoDeDadoData(string banco, string campo)
    {
        if (!banco.ToUpper().Equals("SQLSERVER"))
        {
            return "TO_DATE(" + campo + ", 'yyyy/MM/dd')";
        }

        return "CONVERT(DATETIME, " + campo + ", 102)";
    }

    /// <summary>
    /// A non-blank id gives LEFT and a missing id gives INNER, for the caller to place before JOIN.
    /// </summary>
    public static string RetonarLeftOuInnerJoin(string id)
    {
        if(!string.IsNullOrWhiteSpace(id))
            return "LEFT";

        return "INNER";
    }
    
    public static string RetonarTipoDeLengthCorreto(string banco, string campo)
    {
        if (!banco.ToUpper().Equals("SQLSERVER"))
        {
            return "LENGTH(" + campo + ")";
        }

        return "DATALENGTH(" + campo + ")";
    }

    /// <summary>
    /// The date is inlined as a literal: year/month/day text for Oracle's TO_DATE, and
    /// day/month/year text cast to DATE on SQL Server.
    /// </summary>
    public static string RetornarPadraoDataPorBancoDeDados(string banco, DateTime dtFg)
    {
        if (!banco.ToUpper().Equals("SQLSERVER"))
        {
            return $"TO_DATE('{dtFg:yyyy/MM/dd}', 'yyyy/MM/dd')";
        }

        return $"CAST('{dtFg:dd/MM/yyyy}' AS DATE)";
    }
    
    /// <summary>
    /// The period filter of the invoices: year and month of the generating-fact date
    /// (FMC.DTA_ENTRADA_SAIDA, read as DTFG) against the :Ano and :Mes parameters.
    /// </summary>
    public static string RetornarTipoAnoMes(string banco)
        => RetornarTipoAnoMes(banco, "FMC.DTA_ENTRADA_SAIDA", "Ano", "Mes");

    /// <summary>
    /// On Oracle the year and month are compared as text, the month with two digits, so March
    /// matches only the value '03'. On SQL Server, YEAR and MONTH return numbers. The attribute
    /// names become bind parameter names after the colon.
    /// </summary>
    public static string RetornarTipoAnoMes(string banco, string campo, string atributoAno, string atributoMes)
    {
        if (banco.ToUpper().Equals("SQLSERVER"))
        {
            return $" YEAR({campo}) = :{atributoAno} AND MONTH({campo}) = :{atributoMes} ";
        }

        return $" TO_CHAR({campo}, 'YYYY') = :{atributoAno} AND TO_CHAR({campo}, 'MM') = :{atributoMes} ";
    }

    /// <summary>
    /// Retorna exception e Grava Log
    /// </summary>
    /// <param name="excecao"></param>
    /// <param name="empresa"></param>
    /// <param name="revenda"></param>
    /// <param name="codigoErro"></param>
    /// <param name="processo"></param>
    /// <param name="tipoAcao"></param>
    /// <returns></returns>
    /// <summary>
    /// The METODO: form of the queries: the failing method is the process, logged as a query ("C").
    /// </summary>
    public static BeltaroException RetornarEGravarMensagemExcecao(Exception excecao, string empresa, string revenda, string codigoErro, string METODO)
        => RetornarEGravarMensagemExcecao(excecao, empresa, revenda, codigoErro, METODO, "C");

    /// <summary>
    /// tipoAcao 'I' picks the write-failure text; any other value picks the read-failure text,
    /// which is logged as the routine. Only an exception whose exact type is BeltaroException logs
    /// its error object, so a subclass takes the other branch, where codigoErro is a format string
    /// with the message as {0}. The returned exception uses the same format, so '[Erro X] {0}'
    /// becomes '[Erro X] ' followed by the message.
    /// </summary>
    public static BeltaroException RetornarEGravarMensagemExcecao(Exception excecao, string empresa, string revenda, string codigoErro, string processo, string tipoAcao)
    {
      
        string mensagemLog;

        if (tipoAcao.Equals("I"))
        {
            mensagemLog = "Erro ao gravar dados em tabela.";
        }
        else
        {
            mensagemLog = "Erro ao consultar dados de tabela.";
        }

        if (excecao.GetType() == typeof(BeltaroException))
        {
            var beltaroException = (BeltaroException)excecao;
            GravarLog.GravarLogErro(beltaroException.GetErrorObject().ToString(), mensagemLog, excecao.Message, empresa, revenda, processo);
        }
        else
        {
            GravarLog.GravarLogErro(string.Format(codigoErro, excecao.Message), mensagemLog, excecao.Message, empresa, revenda, processo);
        }

        return new BeltaroException(string.Format(codigoErro, excecao.Message, ""));
    }
}
