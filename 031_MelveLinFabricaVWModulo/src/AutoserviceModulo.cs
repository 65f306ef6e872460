/*
 * Reads invoices and customer data for one company and dealer from the database, turns each record
 * into a JSON payload and posts it to the Autoservice web API, keeping a per-note trail in
 * SIS_LOG_DETALHADO. Both transmit methods first load the VWB_PARAMETRO row into
 * _parametrosAutoService and check that the service and the specific interface are switched on.
 * They then run a query built from that same field and loop over the rows: write a temporary log
 * entry, build the payload, send it (for CK3 only after field checks), and hand the reply to the
 * log handling. Because the query builders and EnviarTeltaRa read the parameter field, it must be
 * loaded first in every entry point, and each call replaces what the previous one left. Failures
 * are caught inside each method and logged through GerFabricasModulo, and the method still returns
 * its status text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text;
using MelveLin.DTO.Models.Fabrica.VW;
using MelveLin.DTO.Models.Geral.Fabrica;
using MelveLin.DTO.Models.SisLog;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos.Fabricas;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using Newtonsoft.Json;
using RestSharp;

namespace MelveLin.Fabrica.VW.Modulo;

public partial class AutoserviceModulo : BaseModulo
{
    #region Propriedades
    /// <summary>
    /// Created once in the constructor and used for the error log (GravarLogErro) and for the
    /// internal mail sent to support users.
    /// </summary>
    private readonly GerFabricasModulo _gerFabricasModulo;
    /// <summary>
    /// Shared by every method of the class and reloaded at the start of each transmit call.
    /// ValidaAutoservice, the query builders and EnviarTeltaRa all read it, so they only work after
    /// ObterParametros has filled it.
    /// </summary>
    private ParametrosAutoServiceModel _parametrosAutoService;
    private readonly string _marca = "VW";
    /// <summary>
    /// Fixed en-US date rules, so the CK3 emission date text is parsed the same way whatever the
    /// culture of the host machine.
    /// </summary>
    private readonly DateTimeFormatInfo _usDtfi = new CultureInfo("en-US", false).DateTimeFormat;
    #endregion

    #region Métodos públicos
    public AutoserviceModulo()
    {
        _gerFabricasModulo = new GerFabricasModulo();
    }
    /// <summary>
    /// Returns a text message in every case, because exceptions, including the one for a disabled
    /// interface, are caught and logged rather than passed to the caller.
    /// </summary>
    public string TransmitirNfe(DadosFabricaModel dados)
    {
        // Stays 0 when the interface is disabled or the query fails, and the returned message then
        // reports 0 notes.
        var linhasTransmitidas = 0;
        try
        {
            // Must run before ValidaAutoservice and ObterQueryDadosNotasFiscaisEletronicas, which
            // both read _parametrosAutoService. When the company and dealer have no parameter row
            // the field becomes null and the check below fails.
            _parametrosAutoService = ObterParametros(dados);

            if (!ValidaAutoservice(AutoserviceOperacoes.IntegracaoNFeEntrada))
            {
                // Thrown only to reach the catch below, which records it in the error log; the
                // caller still receives the status text.
                throw new BeltaroException($"AutoService {AutoserviceOperacoes.IntegracaoNFeEntrada} não habilitada", null, (int)HttpStatusCode.PreconditionFailed);
            }

            const string metodo = "nfe";
            // The query needs _parametrosAutoService for the last-send date and the retransmission
            // flag, so it is built only after the parameters are loaded.
            var queryNfeEletronicas = ObterQueryDadosNotasFiscaisEletronicas();
            // The anonymous object's property names Empresa and Revenda match the :Empresa and
            // :Revenda placeholders used in every branch of the query.
            var notasFiscaisEletronicas = DbContext.ObterLista<NotaFiscalTeltaRa>(queryNfeEletronicas, new { dados.Empresa, dados.Revenda });

            if (notasFiscaisEletronicas.Any())
            {
                // Counts every row read before any is sent. If an exception stops the loop after
                // two of five notes, the message still reports 5.
                linhasTransmitidas = notasFiscaisEletronicas.Count;
                foreach (var notaEletronica in notasFiscaisEletronicas)
                {
                    // A temporary entry with situation "N" is written before sending. If the run
                    // stops before the reply is logged, the entry stays "N", and the query's
                    // pending branches (SITUACAO IN ('N','P')) pick the note up again on the next
                    // run.
                    var logDetalhado = new LogDetalhadoModel
                    {
                        Empresa = dados.Empresa,
                        Revenda = dados.Revenda,
                        Interface = "NFe",
                        Contador = notaEletronica.Contador,
                        NroNf = Convert.ToInt64(notaEletronica.NroNotaFiscal),
                        SerieNf = notaEletronica.SerieNotaFiscal,
                        Situacao = "N",
                        TipoTransacao = notaEletronica.TpTransacao,
                        UsuarioNotificacao = _parametrosAutoService.UsuariosSuporteNfe,
                        MsgRetorno = "Registro Temporário, não transmitido",
                    };
                    RegistrarLogDetalhado(logDetalhado);

                    var notasFiscaisEletronica = new EspelhoNotaFiscalEletronicaTeltaRa();
                    // Every double quote in the stored XML text becomes a space before
                    // serialization, so the JSON string carries no escaped quotes.
                    var serilizada = notaEletronica.NotaFiscalEletronica.Replace('"', ' ');
                    notaEletronica.NotaFiscalEletronica = serilizada;
                    // Each payload wraps exactly one note, so one HTTP call is made per note.
                    notasFiscaisEletronica.NotasFiscaisEletronicas = [];
                    notasFiscaisEletronica.NotasFiscaisEletronicas.Add(notaEletronica);

                    // The payload is the JSON of the wrapper object, with the note's XML carried
                    // as a string property.
                    var xmlNotaEletronica = JsonConvert.SerializeObject(notasFiscaisEletronica);

                    // The "nfe" method name and the NFe operation code go along with the JSON and
                    // the note number. The reply model is then passed to LogsAutoService together
                    // with the temporary log entry.
                    var retornoModel = TransmitirNotaFiscal(dados, metodo, xmlNotaEletronica, notaEletronica.NroNotaFiscal, EnumListaOperacoesIntegracaoAutoserviceVw.NFe);
                    // An exception thrown by this call or by the send above leaves the foreach, so
                    // the remaining notes of this run are not processed.
                    LogsAutoService(logDetalhado, retornoModel, true, false);
                }
                // Reached only when at least one row was read; with no rows the last-send update
                // is skipped.
                AlterarDataUltimoEnvio(AutoserviceOperacoes.IntegracaoNFeEntrada);
            }

        }
        catch (Exception e)
        {
            // Logs under the Autoservice VW process with the error operation code, using the
            // exception message prefixed by the method name. The exception object itself is passed
            // as well.
            _gerFabricasModulo.GravarLogErro(_gerFabricasModulo.ParseToSisLogBaseModel(Convert.ToInt32(dados.Empresa),
                                                                                       Convert.ToInt32(dados.Revenda),
                                                                                       EnumListaProcessos.IntegracaoAutoserviceVW,
                                                                                       (int)EnumListaOperacoesIntegracaoAutoserviceVw.Erro, $"TransmitirNFe - {e.Message}"), e);
        }

        return $"StatusDescription: 200 OK,  Retorno: {linhasTransmitidas} NFe transmitidas com sucesso.";
    }

    /// <summary>
    /// Builds four SELECTs joined by UNION ALL. The first two take product notes (with rows in
    /// FAT_MOVIMENTO_ITEM) and the last two take service notes (with rows in FAT_MOVIMENTO_SERVICO
    /// and OFI_FICHA_MOVIMENTO). In each pair, one SELECT takes notes processed since the last send
    /// and the other takes notes whose NFe log entry is still "N" or "P".
    /// </summary>
    private string ObterQueryDadosNotasFiscaisEletronicas()
    {
        // Picks the dialect passed to CNPUtils.DataHoraPSql, which writes the last-send date
        // directly into the SQL text rather than binding it as a parameter.
        var databaseType = DbContext.IsSqlServer() ? "SQLSERVER" : "ORACLE";
        // Finished ('F') sale notes ('S') whose transaction subtype is 'N' or 'I', processed on or
        // after the last NFe send. When UltEnvioNfe is null, DateTime.Now is used, so this branch
        // only finds notes processed from that moment on.
        var query = $@"SELECT VWB.NUMERO_DN           AS NumeroDn,
                                    FMN.XML_NFE_DPEC        AS NotaFiscalEletronica,
                                    FMN.NUMERO_NOTA_FISCAL  AS NroNotaFiscal, 
                                    FMN.SERIE_NOTA_FISCAL   AS SerieNotaFiscal,
                                    FMN.TIPO_TRANSACAO      AS TpTransacao,
                                    FMN.CONTADOR            AS Contador
                              FROM FAT_MOVIMENTO_CAPA FMC
                                INNER JOIN FAT_MOVIMENTO_NFE FMN ON(FMC.EMPRESA = FMN.EMPRESA
                                             AND FMC.REVENDA = FMN.REVENDA
                                             AND FMC.NUMERO_NOTA_FISCAL = FMN.NUMERO_NOTA_FISCAL
                                             AND FMC.SERIE_NOTA_FISCAL = FMN.SERIE_NOTA_FISCAL
                                             AND FMC.TIPO_TRANSACAO = FMN.TIPO_TRANSACAO
                                             AND FMC.CONTADOR = FMN.CONTADOR)
                                INNER JOIN FAT_TIPO_TRANSACAO FTT ON(FTT.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO)
                                LEFT JOIN VWB_PARAMETRO VWB ON FMC.EMPRESA = VWB.EMPRESA AND FMC.REVENDA = VWB.REVENDA
                              WHERE FMC.Empresa = :Empresa AND FMC.REVENDA = :Revenda 
                                    AND FMC.STATUS = 'F' AND FTT.TIPO = 'S' AND FTT.SUBTIPO_TRANSACAO IN ('N','I') 
                                    AND (FMC.DTA_PROCESSAMENTO >= {CNPUtils.DataHoraPSql(_parametrosAutoService.UltEnvioNfe.GetValueOrDefault(DateTime.Now), databaseType)} ) 
                                    AND EXISTS (SELECT 1 
                                                FROM  FAT_MOVIMENTO_ITEM FMI 
                                                WHERE FMC.EMPRESA = FMI.EMPRESA
                                                    AND FMC.REVENDA = FMI.REVENDA
                                                    AND FMC.NUMERO_NOTA_FISCAL = FMI.NUMERO_NOTA_FISCAL
                                                    AND FMC.SERIE_NOTA_FISCAL = FMI.SERIE_NOTA_FISCAL
                                                    AND FMC.TIPO_TRANSACAO = FMI.TIPO_TRANSACAO
                                                   AND FMC.CONTADOR = FMI.CONTADOR) ";
        // Only the exact value "N" hides notes that already have a successful ('S') NFe log entry.
        // Any other value, including null, leaves successful notes in the result, so they are sent
        // again.
        if (_parametrosAutoService.RetransmissaoNFe == "N")
        {
            // The fragment starts with spaces, so it stays separate from the closing parenthesis
            // of the EXISTS before it.
            query += @"        AND  (NOT EXISTS (SELECT 1
                                                     FROM SIS_LOG_DETALHADO sld
                                                     WHERE FMC.EMPRESA = sld.EMPRESA
                                                        AND FMC.REVENDA = SLD.REVENDA
                                                        AND FMC.NUMERO_NOTA_FISCAL = SLD.NUMERO_NOTA_FISCAL
                                                        AND FMC.SERIE_NOTA_FISCAL = SLD.SERIE_NOTA_FISCAL
                                                        AND FMC.TIPO_TRANSACAO = SLD.TIPO_TRANSACAO
                                                        AND FMC.CONTADOR = SLD.CONTADOR
                                                        AND SLD.INTERFACE = 'NFe'
                                                        AND SLD.SITUACAO = 'S')) ";
        }

        // Every branch must return the same six columns in the same order; the aliases of the
        // first branch name the result columns mapped to NotaFiscalTeltaRa.
        query += @"       UNION ALL ";
        // The same product-note filter without the date limit. It reads notes whose NFe log entry
        // is still 'N' or 'P', which covers notes whose temporary entry was written but never
        // settled.
        query += @"SELECT VWB.NUMERO_DN           AS NumeroDn,
                                    FMN.XML_NFE_DPEC        AS NotaFiscalEletronica,
                                    FMN.NUMERO_NOTA_FISCAL  AS NroNotaFiscal, 
                                    FMN.SERIE_NOTA_FISCAL   AS SerieNotaFiscal,
                                    FMN.TIPO_TRANSACAO      AS TpTransacao,
                                    FMN.CONTADOR            AS Contador
                              FROM FAT_MOVIMENTO_CAPA FMC
                                INNER JOIN FAT_MOVIMENTO_NFE FMN ON(FMC.EMPRESA = FMN.EMPRESA
                                             AND FMC.REVENDA = FMN.REVENDA
                                             AND FMC.NUMERO_NOTA_FISCAL = FMN.NUMERO_NOTA_FISCAL
                                             AND FMC.SERIE_NOTA_FISCAL = FMN.SERIE_NOTA_FISCAL
                                             AND FMC.TIPO_TRANSACAO = FMN.TIPO_TRANSACAO
                                             AND FMC.CONTADOR = FMN.CONTADOR)
                                INNER JOIN FAT_TIPO_TRANSACAO FTT ON(FTT.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO)
                                LEFT JOIN VWB_PARAMETRO VWB ON FMC.EMPRESA = VWB.EMPRESA AND FMC.REVENDA = VWB.REVENDA
                              WHERE FMC.Empresa = :Empresa AND FMC.REVENDA = :Revenda 
                                    AND FMC.STATUS = 'F' AND FTT.TIPO = 'S' AND FTT.SUBTIPO_TRANSACAO IN ('N','I') 
                                    AND EXISTS (SELECT 1
                                                    FROM SIS_LOG_DETALHADO sld
                                                    WHERE FMC.EMPRESA = sld.EMPRESA
                                                        AND FMC.REVENDA = SLD.REVENDA
                                                        AND FMC.NUMERO_NOTA_FISCAL = SLD.NUMERO_NOTA_FISCAL
                                                        AND FMC.SERIE_NOTA_FISCAL = SLD.SERIE_NOTA_FISCAL
                                                        AND FMC.TIPO_TRANSACAO = SLD.TIPO_TRANSACAO
                                                        AND FMC.CONTADOR = SLD.CONTADOR
                                                        AND SLD.INTERFACE  = 'NFe'
                                                        AND SLD.SITUACAO IN ('N','P'))
                                    AND EXISTS (SELECT 1 
                                                FROM  FAT_MOVIMENTO_ITEM FMI 
                                                WHERE FMC.EMPRESA = FMI.EMPRESA
                                                    AND FMC.REVENDA = FMI.REVENDA
                                                    AND FMC.NUMERO_NOTA_FISCAL = FMI.NUMERO_NOTA_FISCAL
                                                    AND FMC.SERIE_NOTA_FISCAL = FMI.SERIE_NOTA_FISCAL
                                                    AND FMC.TIPO_TRANSACAO = FMI.TIPO_TRANSACAO
                                                   AND FMC.CONTADOR = FMI.CONTADOR) ";
        // Applied to this branch as well. When a note has both a pending and a successful entry
        // and the flag is "N", the successful entry excludes it.
        if (_parametrosAutoService.RetransmissaoNFe == "N")
        {
            query += @"        AND  (NOT EXISTS (SELECT 1
                                                     FROM SIS_LOG_DETALHADO sld
                                                     WHERE FMC.EMPRESA = sld.EMPRESA
                                                        AND FMC.REVENDA = SLD.REVENDA
                                                        AND FMC.NUMERO_NOTA_FISCAL = SLD.NUMERO_NOTA_FISCAL
                                                        AND FMC.SERIE_NOTA_FISCAL = SLD.SERIE_NOTA_FISCAL
                                                        AND FMC.TIPO_TRANSACAO = SLD.TIPO_TRANSACAO
                                                        AND FMC.CONTADOR = SLD.CONTADOR
                                                        AND SLD.INTERFACE = 'NFe'
                                                        AND SLD.SITUACAO = 'S')) ";
        }

        // The service branches join OFI_FICHA_MOVIMENTO, so a service note without a matching
        // workshop movement row is not returned.
        query += @"       UNION ALL ";
        // NVL on Oracle and ISNULL on SQL Server both fall back to XML_NFSE when XML_NFE_DPEC is
        // null, so service notes can carry the service invoice XML instead.
        if (DbContext.IsOracle())
        {
            query += @" SELECT  VWB.NUMERO_DN                       AS NumeroDn, 
                                    NVL(FMN.XML_NFE_DPEC, FMN.XML_NFSE) AS NotaFiscalEletronica ";
        }
        else
        {
            query += @" SELECT VWB.NUMERO_DN                            AS NumeroDn, 
                                   ISNULL(FMN.XML_NFE_DPEC, FMN.XML_NFSE)   AS NotaFiscalEletronica ";
        }
        // The remaining columns and the FROM/WHERE are shared text appended after the
        // dialect-specific start of the SELECT. The date filter works as in the first branch, with
        // DateTime.Now when no last-send date is stored.
        query = query + $@",   FMN.NUMERO_NOTA_FISCAL  AS NroNotaFiscal,
                            FMN.SERIE_NOTA_FISCAL   AS SerieNotaFiscal,
	                        FMN.TIPO_TRANSACAO      AS TpTransacao,
	                        FMN.CONTADOR            AS Contador 
                        FROM FAT_MOVIMENTO_CAPA FMC
                            INNER JOIN FAT_MOVIMENTO_NFE FMN ON(FMC.EMPRESA = FMN.EMPRESA
                                         AND FMC.REVENDA = FMN.REVENDA
                                         AND FMC.NUMERO_NOTA_FISCAL = FMN.NUMERO_NOTA_FISCAL
                                         AND FMC.SERIE_NOTA_FISCAL = FMN.SERIE_NOTA_FISCAL
                                         AND FMC.TIPO_TRANSACAO = FMN.TIPO_TRANSACAO
                                         AND FMC.CONTADOR = FMN.CONTADOR)
                            INNER JOIN OFI_FICHA_MOVIMENTO OFM ON(FMC.EMPRESA = OFM.EMPRESA
                                         AND FMC.REVENDA = OFM.REVENDA
                                         AND FMC.NUMERO_NOTA_FISCAL = OFM.NUMERO_NOTA_FISCAL
                                         AND FMC.SERIE_NOTA_FISCAL = OFM.SERIE_NOTA_FISCAL
                                         AND FMC.TIPO_TRANSACAO = OFM.TIPO_TRANSACAO
                                         AND FMC.CONTADOR = OFM.CONTADOR)
                            INNER JOIN FAT_TIPO_TRANSACAO FTT ON(FTT.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO)
	                        LEFT JOIN VWB_PARAMETRO VWB ON FMC.EMPRESA = VWB.EMPRESA AND FMC.REVENDA = VWB.REVENDA
                       WHERE FMC.Empresa = :Empresa AND FMC.REVENDA = :Revenda
                            AND FMC.STATUS = 'F' AND FTT.TIPO = 'S' AND FTT.SUBTIPO_TRANSACAO IN ('N','I')
                            AND  (FMC.DTA_PROCESSAMENTO >= {CNPUtils.DataHoraPSql(_parametrosAutoService.UltEnvioNfe.GetValueOrDefault(DateTime.Now), databaseType)} )
                            AND EXISTS (SELECT 1 
                                        FROM  FAT_MOVIMENTO_SERVICO FMS 
                                        WHERE FMC.EMPRESA = FMS.EMPRESA
                                              AND FMC.REVENDA = FMS.REVENDA
                                              AND FMC.NUMERO_NOTA_FISCAL = FMS.NUMERO_NOTA_FISCAL
                                              AND FMC.SERIE_NOTA_FISCAL = FMS.SERIE_NOTA_FISCAL
                                              AND FMC.TIPO_TRANSACAO = FMS.TIPO_TRANSACAO
                                              AND FMC.CONTADOR = FMS.CONTADOR)";

        // This fragment starts with a line break because the text before it ends with a closing
        // parenthesis and no trailing space.
        if (_parametrosAutoService.RetransmissaoNFe == "N")
        {
            query += @"
                            AND  (NOT EXISTS (SELECT 1
                                              FROM SIS_LOG_DETALHADO sld
                                              WHERE FMC.EMPRESA = sld.EMPRESA
                                                AND FMC.REVENDA = SLD.REVENDA
                                                AND FMC.NUMERO_NOTA_FISCAL = SLD.NUMERO_NOTA_FISCAL
                                                AND FMC.SERIE_NOTA_FISCAL = SLD.SERIE_NOTA_FISCAL
                                                AND FMC.TIPO_TRANSACAO = SLD.TIPO_TRANSACAO
                                                AND FMC.CONTADOR = SLD.CONTADOR
                                                AND SLD.INTERFACE = 'NFe'
                                                AND SLD.SITUACAO = 'S'))";
        }

        // The fourth branch repeats the third with the pending-log condition instead of the date
        // limit.
        query += @"       UNION ALL ";
        // The same dialect switch as the third branch, so both service branches return the same
        // XML column.
        if (DbContext.IsOracle())
        {
            query += @" SELECT  VWB.NUMERO_DN                       AS NumeroDn, 
                                    NVL(FMN.XML_NFE_DPEC, FMN.XML_NFSE) AS NotaFiscalEletronica ";
        }
        else
        {
            query += @" SELECT VWB.NUMERO_DN                            AS NumeroDn, 
                                   ISNULL(FMN.XML_NFE_DPEC, FMN.XML_NFSE)   AS NotaFiscalEletronica ";
        }
        // Service notes with a pending ('N' or 'P') NFe log entry, with no date limit.
        query += $@",   FMN.NUMERO_NOTA_FISCAL  AS NroNotaFiscal,
                            FMN.SERIE_NOTA_FISCAL   AS SerieNotaFiscal,
	                        FMN.TIPO_TRANSACAO      AS TpTransacao,
	                        FMN.CONTADOR            AS Contador 
                        FROM FAT_MOVIMENTO_CAPA FMC
                            INNER JOIN FAT_MOVIMENTO_NFE FMN ON(FMC.EMPRESA = FMN.EMPRESA
                                         AND FMC.REVENDA = FMN.REVENDA
                                         AND FMC.NUMERO_NOTA_FISCAL = FMN.NUMERO_NOTA_FISCAL
                                         AND FMC.SERIE_NOTA_FISCAL = FMN.SERIE_NOTA_FISCAL
                                         AND FMC.TIPO_TRANSACAO = FMN.TIPO_TRANSACAO
                                         AND FMC.CONTADOR = FMN.CONTADOR)
                            INNER JOIN OFI_FICHA_MOVIMENTO OFM ON(FMC.EMPRESA = OFM.EMPRESA
                                         AND FMC.REVENDA = OFM.REVENDA
                                         AND FMC.NUMERO_NOTA_FISCAL = OFM.NUMERO_NOTA_FISCAL
                                         AND FMC.SERIE_NOTA_FISCAL = OFM.SERIE_NOTA_FISCAL
                                         AND FMC.TIPO_TRANSACAO = OFM.TIPO_TRANSACAO
                                         AND FMC.CONTADOR = OFM.CONTADOR)
                            INNER JOIN FAT_TIPO_TRANSACAO FTT ON(FTT.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO)
	                        LEFT JOIN VWB_PARAMETRO VWB ON FMC.EMPRESA = VWB.EMPRESA AND FMC.REVENDA = VWB.REVENDA
                       WHERE FMC.Empresa = :Empresa AND FMC.REVENDA = :Revenda
                            AND FMC.STATUS = 'F' AND FTT.TIPO = 'S' AND FTT.SUBTIPO_TRANSACAO IN ('N','I')
                            AND EXISTS (SELECT 1
                                        FROM SIS_LOG_DETALHADO sld
                                        WHERE FMC.EMPRESA = sld.EMPRESA
                                          AND FMC.REVENDA = SLD.REVENDA
                                          AND FMC.NUMERO_NOTA_FISCAL = SLD.NUMERO_NOTA_FISCAL
                                          AND FMC.SERIE_NOTA_FISCAL = SLD.SERIE_NOTA_FISCAL
                                          AND FMC.TIPO_TRANSACAO = SLD.TIPO_TRANSACAO
                                          AND FMC.CONTADOR = SLD.CONTADOR
                                          AND SLD.INTERFACE = 'NFe'
                                          AND SLD.SITUACAO  IN ('N','P'))
                            AND EXISTS (SELECT 1 
                                        FROM  FAT_MOVIMENTO_SERVICO FMS 
                                        WHERE FMC.EMPRESA = FMS.EMPRESA
                                              AND FMC.REVENDA = FMS.REVENDA
                                              AND FMC.NUMERO_NOTA_FISCAL = FMS.NUMERO_NOTA_FISCAL
                                              AND FMC.SERIE_NOTA_FISCAL = FMS.SERIE_NOTA_FISCAL
                                              AND FMC.TIPO_TRANSACAO = FMS.TIPO_TRANSACAO
                                              AND FMC.CONTADOR = FMS.CONTADOR)";
        // As in the other branches, only the exact value "N" adds the exclusion of notes already
        // sent successfully.
        if (_parametrosAutoService.RetransmissaoNFe == "N")
        {
            query += @"
                            AND  (NOT EXISTS (SELECT 1
                                              FROM SIS_LOG_DETALHADO sld
                                              WHERE FMC.EMPRESA = sld.EMPRESA
                                                AND FMC.REVENDA = SLD.REVENDA
                                                AND FMC.NUMERO_NOTA_FISCAL = SLD.NUMERO_NOTA_FISCAL
                                                AND FMC.SERIE_NOTA_FISCAL = SLD.SERIE_NOTA_FISCAL
                                                AND FMC.TIPO_TRANSACAO = SLD.TIPO_TRANSACAO
                                                AND FMC.CONTADOR = SLD.CONTADOR
                                                AND SLD.INTERFACE = 'NFe'
                                                AND SLD.SITUACAO = 'S'))";
        }

        // The text still contains the :Empresa and :Revenda placeholders, which ObterLista fills
        // from the parameter object.
        return query;
    }
    /// <summary>
    /// Reads the customer note rows for CK3, validates the customer fields of each one, and sends
    /// only the notes that pass every check. Notes that fail are logged with situation "E" and
    /// reported by internal mail.
    /// </summary>
    public string TransmitirCk3(DadosFabricaModel dados)
    {
        // Set to the number of rows read, including rows that are not sent because of validation
        // errors.
        var linhasTransmitidas = 0;
        // Builds the context text "[number - ck3001 - ck3002" for the current note. The catch
        // below puts it in its log message to show how far the failing note had got.
        var erroMsg = new StringBuilder();
        try
        {
            const string metodo = "ck3";
            // Collects the messages returned by the field checks for the current note. An empty
            // builder after all the checks means the note is sent.
            var erros = new StringBuilder();

            // Loaded before ValidaAutoservice and ObterQueryCk3001, which read the parameter
            // field.
            _parametrosAutoService = ObterParametros(dados);

            if (!ValidaAutoservice(AutoserviceOperacoes.IntegracaoNFeSaidaCk3))
            {
                throw new BeltaroException($"AutoService {AutoserviceOperacoes.IntegracaoNFeSaidaCk3} não habilitada", null, (int)HttpStatusCode.PreconditionFailed);
            }

            var queryCk3001 = ObterQueryCk3001();
            // Both placeholders are bound from the anonymous object, in the same way as the NFe
            // query.
            var listaCk3 = DbContext.ObterLista<Ck3001>(queryCk3001, new { dados.Empresa, dados.Revenda });
            if (listaCk3.Any())
            {
                linhasTransmitidas = listaCk3.Count;
                foreach (var ck3 in listaCk3)
                {
                    // A temporary "N" entry is written before validation and sending. On a
                    // validation error the same model is changed to "E" and registered again
                    // below.
                    var logDetalhado = new LogDetalhadoModel
                    {
                        Empresa = dados.Empresa,
                        Revenda = dados.Revenda,
                        Interface = "CK3",
                        Contador = ck3.Contador,
                        Contato = ck3.CodContato,
                        NroNf = Convert.ToInt64(ck3.NroNotaFiscal),
                        SerieNf = ck3.SerieNotaFiscal,
                        Situacao = "N",
                        UsuarioNotificacao = _parametrosAutoService.UsuariosSuporteCk3,
                        TipoTransacao = ck3.TipoTransacao,
                        MsgRetorno = "Registro Temporário, não transmitido",
                    };
                    // The context is appended step by step so that the catch message shows which
                    // stage the current note reached.
                    erroMsg.Append('[');
                    erroMsg.Append(ck3.NroNotaFiscal);
                    erroMsg.Append(" - ck3001");
                    RegistrarLogDetalhado(logDetalhado);

                    var nfPecasCliente = new NfPecasBalcaoModel();
                    // ck3Cliente refers to the same row object as ck3, so the date reformatting
                    // below is also visible through ck3 when it is serialized.
                    var ck3Cliente = ck3;

                    // The stored emission date text is read with US rules (month before day) and
                    // rewritten as day, month, four-digit year, hours and minutes with no
                    // separators. Text that cannot be parsed throws, which ends the loop through
                    // the catch.
                    ck3Cliente.DtEmissaoNotaFiscal = Convert.ToDateTime(ck3.DtEmissaoNotaFiscal, _usDtfi).ToString("ddMMyyyyHHmm");
                    //Validações para nota de cliente
                    erros.Append(ValidaCampo(ck3.Endereco, "Endereço do Cliente", 70));
                    // Replaces the number with the value ValidaNumeroEndereco returns for the
                    // address and the current number.
                    ck3.Numero = ValidaNumeroEndereco(ck3.Endereco, ck3.Numero);
                    // The length arguments (70, 70, 1) are passed to ValidaCampo with the field
                    // label, and the label appears in any message it returns.
                    erros.Append(ValidaCampo(ck3.NomeCliente, "Nome do cliente", 70));
                    erros.Append(ValidaCampo(ck3.Indicador, "Indicador de tipo de pessoa (F/J)", 1));
                    // The CPF/CNPJ check receives the person-type indicator along with the
                    // document number.
                    erros.Append(ValidaCpfCnpj(ck3.CpfCnpj, ck3.Indicador));
                    // Null complement and paying-source fields become empty strings, so the JSON
                    // carries "" for them instead of null.
                    ck3.Complemento ??= "";
                    ck3.FontePagadora ??= "";
                    // A total of 0 is kept as 0; any other value goes through Trunca(2) before
                    // serialization.
                    ck3.TotalPecas = ck3.TotalPecas == 0 ? 0 : ck3.TotalPecas.Trunca(2);
                    // Marks the start of the contact stage in the context text used by the catch
                    // log.
                    erroMsg.Append(" - ck3002");
                    // When no customer contact row is found, ObterCk3002 returns an empty Ck3002,
                    // so the checks that follow report its municipality, district, UF and postal
                    // code as missing.
                    ck3.Ck3002 = ObterCk3002(ck3.CodCliente, ck3.NroNotaFiscal, ck3.SerieNotaFiscal, ck3.TipoTransacao, ck3.Contador);

                    // These checks run on the object ObterCk3002 returned; their lengths are 50,
                    // 50, 2 and 14.
                    erros.Append(ValidaCampo(ck3.Ck3002.Municipio, "Município", 50));
                    erros.Append(ValidaCampo(ck3.Ck3002.Bairro, "Bairro", 50));
                    erros.Append(ValidaCampo(ck3.Ck3002.Uf, "UF", 2));
                    erros.Append(ValidaCampo(ck3.Ck3002.Cep, "CEP", 14));
                    //Transmição do Ck3001
                    nfPecasCliente.ListaCk3001 = new List<Ck3001> { ck3 };
                    // The JSON is built before the error check, so it already includes the
                    // reformatted date, the Ck3002 data and the defaulted fields.
                    var xmlNota = JsonConvert.SerializeObject(nfPecasCliente);
                    // Any message from any check blocks the send. For example, a missing UF alone
                    // is enough to take the else branch.
                    if (string.IsNullOrEmpty(erros.ToString()))
                    {
                        // Sent with the "ck3" method name and the CK3 operation code; the reply
                        // goes to LogsAutoService with the temporary entry.
                        var retornoModel = TransmitirNotaFiscal(dados, metodo, xmlNota, ck3.NroNotaFiscal, EnumListaOperacoesIntegracaoAutoserviceVw.CK3);
                        LogsAutoService(logDetalhado, retornoModel, true, false);
                    }
                    else
                    {
                        //Em caso de Erro não transmite
                        var msg = "A Nota Fiscal " + ck3.NroNotaFiscal + " possui o(s) seguinte(s) erro(s), por isso não foi transmitida: " + erros;
                        // The entry keeps the same note keys. Only the message, the transmission
                        // time and the situation "E" change before it is registered again.
                        logDetalhado.MsgRetorno = msg;
                        logDetalhado.DtaTransmissao = DateTime.Now;
                        logDetalhado.Situacao = "E";
                        RegistrarLogDetalhado(logDetalhado);
                        // The support users configured for CK3 receive the same text that is
                        // stored in the log entry.
                        _gerFabricasModulo.EnviarCorreioInterno(_parametrosAutoService.UsuariosSuporteCk3, "Erro na integração CK3", $"{msg}");
                        _gerFabricasModulo.GravarLogErro(_gerFabricasModulo.ParseToSisLogBaseModel(Convert.ToInt32(dados.Empresa),
                                                                                                   Convert.ToInt32(dados.Revenda),
                                                                                                   EnumListaProcessos.IntegracaoAutoserviceVW,
                                                                                                   (int)EnumListaOperacoesIntegracaoAutoserviceVw.Erro, $"TransmitirCK3 - {erroMsg} - {erros}"));
                    }
                    // Both builders are cleared at the end of each note so messages from one note
                    // do not carry over to the next.
                    erros.Clear();
                    erroMsg.Clear();
                }
                // Skipped when no rows were read, in the same way as the NFe method.
                AlterarDataUltimoEnvio(AutoserviceOperacoes.IntegracaoNFeSaidaCk3);
            }
        }
        catch (Exception e)
        {
            // Logs the context of the note being processed when the exception happened, followed
            // by the exception message and the exception itself.
            _gerFabricasModulo.GravarLogErro(_gerFabricasModulo.ParseToSisLogBaseModel(Convert.ToInt32(dados.Empresa), Convert.ToInt32(dados.Revenda), EnumListaProcessos.IntegracaoAutoserviceVW, (int)EnumListaOperacoesIntegracaoAutoserviceVw.Erro, $"TransmitirCK3 - {erroMsg} - {e.Message}"), e);
        }
        return $"StatusDescription: 200 OK,  Retorno: {linhasTransmitidas} CKs3 transmitidas com sucesso.";
    }
    /// <summary>
    /// Builds the customer contact block for one note: the customer row, phone and e-mail lists
    /// derived from it, and the note's item list from ObterCk3003.
    /// </summary>
    private Ck3002 ObterCk3002(decimal codCliente, string nroNotaFiscal, string serie, string tipoTransacao, int? contador)
    {
        var queryCtc = ObterQueryCk3002();
        // The empty ListaCk3003 ensures that a customer without a row still yields an object with
        // an item list, which is then replaced at the end.
        var ck3002 = new Ck3002
        {
            ListaCk3003 = [],
        };

        // The initialized object above is replaced by the query result. When the customer has no
        // row, the initialized object is kept.
        ck3002 = DbContext.Obter<Ck3002>(queryCtc, new { CodCliente = codCliente }) ?? ck3002;

        // At this point ck3002 cannot be null, because the query result falls back to the object
        // created above.
        if (ck3002 != null)
        {
            // The phone list is only built when at least one of the three numbers is non-empty;
            // otherwise ListaTelefones is not assigned here.
            if (!string.IsNullOrEmpty(ck3002.TelefoneCelular) ||
                !string.IsNullOrEmpty(ck3002.TelefoneResidencial) ||
                !string.IsNullOrEmpty(ck3002.TelefoneComercial))
            {
                // Each authorization flag is true only for the exact text "S"; "N", null or
                // lowercase "s" give false. For example, a mobile phone with search flag "S" and
                // contact flag "N" yields one "Celular" entry with search true and contact false.
                var telefoneModel = new TelefoneTeltaRaModel
                {
                    TelefoneCelular = ck3002.TelefoneCelular,
                    AutorizaPesquisaCelular = ck3002.AutorizaPesquisaCelular == "S",
                    AutorizaContatoCelular = ck3002.AutorizaContatoCelular == "S",

                    TelefoneResidencial = ck3002.TelefoneResidencial,
                    AutorizaPesquisaTelRes = ck3002.AutorizaPesquisaTelRes == "S",
                    AutorizaContatoTelRes = ck3002.AutorizaContatoTelRes == "S",

                    TelefoneComercial = ck3002.TelefoneComercial,
                    AutorizaPesquisaTelCom = ck3002.AutorizaPesquisaTelComer == "S",
                    AutorizaContatoTelCom = ck3002.AutorizaContatoTelComer == "S"
                };

                // Only filled numbers become entries, in the order mobile, home, work.
                ck3002.ListaTelefones = PreencherListaTelefones(telefoneModel);
            }
        }

        if (ck3002 != null)
        {
            // Same rule as the phones: the e-mail list is built only when the personal or work
            // address is non-empty.
            if (!string.IsNullOrEmpty(ck3002.EmailPessoal) ||
                !string.IsNullOrEmpty(ck3002.EmailTrabalho))
            {
                var emailModel = new EmailTeltaRaModel
                {
                    EmailPessoal = ck3002.EmailPessoal,
                    AutorizaPesquisaEmailPes = ck3002.AutorizaPesquisaEmailPes == "S",
                    AutorizaContatoEmailPes = ck3002.AutorizaContatoEmailPes == "S",
                    EmailTrabalho = ck3002.EmailTrabalho,
                    AutorizaPesquisaEmailTrab = ck3002.AutorizaPesquisaEmailTrab == "S",
                    AutorizaContatoEmailTrab = ck3002.AutorizaContatoEmailTrab == "S"
                };
                // Only filled addresses become entries, personal first, then work.
                ck3002.ListaEmail = PreencherListaEmails(emailModel);
            }
        }

        // Runs in every case and replaces any item list set before, using the note keys rather
        // than the customer code.
        ck3002.ListaCk3003 = ObterCk3003(nroNotaFiscal, serie, tipoTransacao, contador);

        return ck3002;
    }
    #endregion

    #region Parâmetros, envio e listas de contato
    /// <summary>
    /// Colunas de VWB_PARAMETRO lidas para o Autoservice. Em homologação (API_AUTOSERVICE_HOMOLOGACAO
    /// = 'S') a URL, a URL do token e as credenciais vêm das colunas _HOMO.
    /// </summary>
    private const string SelectParametrosAutoservice = @"SELECT VWB.EMPRESA                        AS Empresa,
                               VWB.REVENDA                        AS Revenda,
                               VWB.NUMERO_DN                      AS NumeroDn,
                               VWB.API_AUTOSERVICE_ATIVA          AS AutoServiceHabilitado,
                               VWB.API_AUTOSERVICE_HOMOLOGACAO    AS IsHomologacao,
                               CASE WHEN VWB.API_AUTOSERVICE_HOMOLOGACAO = 'S' THEN VWB.API_AUTOSERVICE_URL_HOMO ELSE VWB.API_AUTOSERVICE_URL END          AS AutoServiceUrl,
                               CASE WHEN VWB.API_AUTOSERVICE_HOMOLOGACAO = 'S' THEN VWB.API_AUTOSERVICE_TOKEN_HOMO ELSE VWB.API_AUTOSERVICE_TOKEN END      AS AutoServiceToken,
                               CASE WHEN VWB.API_AUTOSERVICE_HOMOLOGACAO = 'S' THEN VWB.API_AUTOSERVICE_CLIENT_HOMO ELSE VWB.API_AUTOSERVICE_CLIENT_ID END  AS ClientId,
                               CASE WHEN VWB.API_AUTOSERVICE_HOMOLOGACAO = 'S' THEN VWB.API_AUTOSERVICE_SECRET_HOMO ELSE VWB.API_AUTOSERVICE_SECRET_ID END  AS SecretId,
                               VWB.API_AUTOSERVICE_INTERVALO      AS IntervaloExecucaoService,
                               VWB.API_AUTOSERVICE_ENVIA_NFE      AS ApiAutoServiceNfe,
                               VWB.API_AUTOSERVICE_ENVIA_CK3      AS ApiAutoServiceCk3,
                               VWB.API_AUTOSERVICE_ENVIA_CK4      AS ApiAutoServiceCk4,
                               VWB.API_AUTOSERVICE_ENVIA_CK5      AS ApiAutoServiceCk5,
                               VWB.API_AUTOSERVICE_ENVIA_CK6      AS ApiAutoServiceCk6,
                               VWB.API_AUTOSERVICE_ENVIA_CK7      AS ApiAutoServiceCk7,
                               COALESCE(VWB.API_AUTOSERVICE_DIA_CK5, 0) AS DiaCk5,
                               VWB.API_AUTOSERVICE_USUARIOS_NFE   AS UsuariosSuporteNfe,
                               VWB.API_AUTOSERVICE_USUARIOS_CK3   AS UsuariosSuporteCk3,
                               VWB.API_AUTOSERVICE_USUARIOS_CK4   AS UsuariosSuporteCk4,
                               VWB.API_AUTOSERVICE_USUARIOS_CK5   AS UsuariosSuporteCk5,
                               VWB.API_AUTOSERVICE_USUARIOS_CK6   AS UsuariosSuporteCk6,
                               VWB.API_AUTOSERVICE_USUARIOS_CK7   AS UsuariosSuporteCk7,
                               VWB.API_AUTOSERVICE_ULT_ENVIO_XML  AS UltEnvioNfe,
                               VWB.API_AUTOSERVICE_ULT_ENVIO_CK3  AS UltEnvioCk3,
                               VWB.API_AUTOSERVICE_ULT_ENVIO_CK4  AS UltEnvioCk4,
                               VWB.API_AUTOSERVICE_ULT_ENVIO_CK5  AS UltEnvioCk5,
                               VWB.API_AUTOSERVICE_ULT_ENVIO_CK6  AS UltEnvioCk6,
                               VWB.API_AUTOSERVICE_ULT_ENVIO_CK7  AS UltEnvioCk7,
                               VWB.API_AUTOSERVICE_RETRANS_XML    AS RetransmissaoNFe,
                               VWB.API_AUTOSERVICE_RETRANS_CK3    AS RetransmissaoCK3,
                               VWB.API_AUTOSERVICE_RETRANS_CK4    AS RetransmissaoCK4,
                               VWB.API_AUTOSERVICE_RETRANS_CK6    AS RetransmissaoCK6,
                               VWB.API_AUTOSERVICE_RETRANS_CK7    AS RetransmissaoCK7
                          FROM VWB_PARAMETRO VWB ";

    /// <summary>
    /// Empresas e revendas com o Autoservice ativo (API_AUTOSERVICE_ATIVA = 'S'); os serviços de
    /// envio percorrem esta lista.
    /// </summary>
    public List<ParametrosAutoServiceModel> ObterListaParametros()
    {
        // Ordered by company and then dealer, so the callers walk the active configurations in a
        // stable order. The flag is bound as the parameter :Ativa with the value "S".
        return DbContext.ObterLista<ParametrosAutoServiceModel>(
            SelectParametrosAutoservice + " WHERE VWB.API_AUTOSERVICE_ATIVA = :Ativa ORDER BY VWB.EMPRESA, VWB.REVENDA",
            new { Ativa = "S" });
    }

    /// <summary>
    /// Parâmetros do Autoservice da empresa e revenda informadas, ou null quando não há linha.
    /// </summary>
    private ParametrosAutoServiceModel ObterParametros(DadosFabricaModel dados)
    {
        // Returns a single row or null; ValidaAutoservice treats null as disabled.
        return DbContext.Obter<ParametrosAutoServiceModel>(
            SelectParametrosAutoservice + " WHERE VWB.EMPRESA = :Empresa AND VWB.REVENDA = :Revenda",
            new { dados.Empresa, dados.Revenda });
    }

    /// <summary>
    /// A interface só é enviada com o Autoservice ativo e o envio da interface ligado ('S').
    /// </summary>
    private bool ValidaAutoservice(AutoserviceOperacoes operacao)
    {
        // Requires both the global switch and the per-interface flag below to be exactly "S".
        if (_parametrosAutoService == null || _parametrosAutoService.AutoServiceHabilitado != "S")
        {
            return false;
        }

        // Operations not listed map to null, so they are always reported as disabled.
        var habilitada = operacao switch
        {
            AutoserviceOperacoes.IntegracaoNFeEntrada => _parametrosAutoService.ApiAutoServiceNfe,
            AutoserviceOperacoes.IntegracaoNFeSaidaCk3 => _parametrosAutoService.ApiAutoServiceCk3,
            AutoserviceOperacoes.CK4 => _parametrosAutoService.ApiAutoServiceCk4,
            AutoserviceOperacoes.CK5 => _parametrosAutoService.ApiAutoServiceCk5,
            AutoserviceOperacoes.CK6 => _parametrosAutoService.ApiAutoServiceCk6,
            AutoserviceOperacoes.CK7 => _parametrosAutoService.ApiAutoServiceCk7,
            _ => null
        };

        // The comparison is exact and case-sensitive: "S" enables the interface, while "s", "N" or
        // null do not.
        return habilitada == "S";
    }

    /// <summary>
    /// Cabeçalhos fixos das chamadas ao Autoservice (o token vai à parte, em EnviarTeltaRa, e não
    /// entra no log).
    /// </summary>
    private Dictionary<string, string> GetHeaders()
    {
        return new Dictionary<string, string>
        {
            { "Content-Type", "application/json" },
            { "Accept", "application/json" }
        };
    }

    /// <summary>
    /// Envia o JSON da interface por POST à URL configurada (AutoServiceUrl + endpoint + "/"),
    /// autenticado com o token OAuth obtido em GetToken.
    /// </summary>
    private IRestResponse EnviarTeltaRa(DadosTransmissaoVw transmissao)
    {
        // A token is requested from GetToken on every send, using the company and dealer carried
        // by the transmission data.
        var token = GetToken(new DadosFabricaModel { Empresa = transmissao.Empresa, Revenda = transmissao.Revenda });

        // No slash is inserted between the base URL and the endpoint. With a base ending in "/"
        // and the endpoint "nfe", the address is the base followed by "nfe/"; a base without a
        // trailing slash would join the two directly.
        var client = new RestClient(_parametrosAutoService.AutoServiceUrl + transmissao.Endpoint + "/");
        var request = new RestRequest(Method.POST);
        foreach (var header in GetHeaders())
        {
            // Content-Type is left out because the body parameter added below is named
            // "application/json", which RestSharp uses as the body's content type.
            if (!header.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase))
            {
                request.AddHeader(header.Key, header.Value);
            }
        }
        // The bearer token is added here rather than in GetHeaders, so the header dictionary never
        // contains it.
        request.AddHeader("Authorization", "Bearer " + token);
        request.AddParameter("application/json", transmissao.ArquivoJson, ParameterType.RequestBody);

        // RestSharp's Execute returns the response instead of throwing on HTTP error statuses, so
        // the caller must inspect the status and content.
        return client.Execute(request);
    }

    /// <summary>
    /// Itens (peças) da nota do CK7: as mesmas linhas de FAT_MOVIMENTO_ITEM, com os mesmos nomes e
    /// parâmetros, que o CK3 lê.
    /// </summary>
    private string ObterQueryCk7003()
    {
        // Shares its text with the CK3 item query, so any change there also changes what CK7
        // reads, and the caller must supply the same parameters.
        return ObterQueryCk3003();
    }

    /// <summary>
    /// Mão de obra da nota do CK7: os serviços da nota (FAT_MOVIMENTO_SERVICO) com o código e a
    /// descrição da mão de obra, as horas vendidas e o valor líquido (total menos desconto).
    /// </summary>
    private string ObterQueryCk7004()
    {
        // The net labor value is the total minus the discount, with nulls read as 0. For example,
        // a total of 150 with a discount of 20 gives 130, and a total of 150 with no discount
        // gives 150. The inner joins drop services without a matching OFI_SERVICO or OFI_MAODEOBRA
        // row. The parameters here are :CodEmpresa and :CodRevenda, not :Empresa and :Revenda.
        return @"SELECT OMO.MAODEOBRA       AS Cos,
                        OMO.DES_RESUMIDA    AS DescricaoServico,
                        FMS.QUANTIDADE      AS HoraVendida,
                        (COALESCE(FMS.VAL_NOTA_TOTAL,0) - COALESCE(FMS.VAL_DESCONTO,0)) AS VlrTotalLiqMaoDeObra
                   FROM FAT_MOVIMENTO_SERVICO FMS
                        INNER JOIN OFI_SERVICO OSV ON (FMS.EMPRESA = OSV.EMPRESA AND FMS.SERVICO = OSV.SERVICO)
                        INNER JOIN OFI_MAODEOBRA OMO ON (OSV.EMPRESA = OMO.EMPRESA AND OSV.MAODEOBRA = OMO.MAODEOBRA)
                  WHERE FMS.EMPRESA = :CodEmpresa
                    AND FMS.REVENDA = :CodRevenda
                    AND FMS.NUMERO_NOTA_FISCAL = :NroNotaFiscal
                    AND FMS.SERIE_NOTA_FISCAL = :SerieNotaFiscal
                    AND FMS.TIPO_TRANSACAO = :TipoTransacao
                    AND FMS.CONTADOR = :Contador";
    }

    /// <summary>
    /// Lista de telefones do JSON: uma entrada por número preenchido (celular, residencial,
    /// comercial), com as autorizações de pesquisa e contato de cada um.
    /// </summary>
    private List<TeltaRaTelefoneModel> PreencherListaTelefones(TelefoneTeltaRaModel telefones)
    {
        // Null and empty numbers are skipped, so the list can be empty. ObterCk3002 only calls
        // this method when at least one number is filled.
        var lista = new List<TeltaRaTelefoneModel>();

        if (!string.IsNullOrEmpty(telefones.TelefoneCelular))
        {
            lista.Add(new TeltaRaTelefoneModel { Telefone = telefones.TelefoneCelular, Descricao = "Celular", AutorizaPesquisa = telefones.AutorizaPesquisaCelular, AutorizaContato = telefones.AutorizaContatoCelular });
        }

        if (!string.IsNullOrEmpty(telefones.TelefoneResidencial))
        {
            lista.Add(new TeltaRaTelefoneModel { Telefone = telefones.TelefoneResidencial, Descricao = "Residencial", AutorizaPesquisa = telefones.AutorizaPesquisaTelRes, AutorizaContato = telefones.AutorizaContatoTelRes });
        }

        if (!string.IsNullOrEmpty(telefones.TelefoneComercial))
        {
            // The "Comercial" entry is last, after mobile and home, when all three numbers are
            // present.
            lista.Add(new TeltaRaTelefoneModel { Telefone = telefones.TelefoneComercial, Descricao = "Comercial", AutorizaPesquisa = telefones.AutorizaPesquisaTelCom, AutorizaContato = telefones.AutorizaContatoTelCom });
        }

        return lista;
    }

    /// <summary>
    /// Lista de e-mails do JSON: uma entrada por e-mail preenchido (pessoal, trabalho), com as
    /// autorizações de pesquisa e contato de cada um.
    /// </summary>
    private List<TeltaRaEmailModel> PreencherListaEmails(EmailTeltaRaModel emails)
    {
        // Null and empty addresses are skipped, and the personal entry precedes the work entry.
        var lista = new List<TeltaRaEmailModel>();

        if (!string.IsNullOrEmpty(emails.EmailPessoal))
        {
            lista.Add(new TeltaRaEmailModel { Email = emails.EmailPessoal, Descricao = "Pessoal", AutorizaPesquisa = emails.AutorizaPesquisaEmailPes, AutorizaContato = emails.AutorizaContatoEmailPes });
        }

        if (!string.IsNullOrEmpty(emails.EmailTrabalho))
        {
            lista.Add(new TeltaRaEmailModel { Email = emails.EmailTrabalho, Descricao = "Trabalho", AutorizaPesquisa = emails.AutorizaPesquisaEmailTrab, AutorizaContato = emails.AutorizaContatoEmailTrab });
        }

        // Returns an empty list when neither address is filled.
        return lista;
    }
    #endregion
}
