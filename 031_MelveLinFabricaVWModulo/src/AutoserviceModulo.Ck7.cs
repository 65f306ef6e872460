/*
 * Sends finalized workshop service invoices to the autoservice integration as CK7 JSON payloads.
 * TransmitirCk7 loads the shared _parametrosAutoService and reads invoice headers with the SQL
 * built by ObterQueryCk7001. For each header it adds customer data from ObterCk7002 and part and
 * labour lines from ObterListaCk7003 and ObterListaCk7004, whose running totals replace the header
 * totals. Each header is wrapped on its own, serialized and handed to TransmitirNotaFiscal. The
 * query builders read _parametrosAutoService, so it must be loaded before they run, and they emit
 * SQL Server or Oracle syntax depending on DbContext.
 */
using MelveLin.Infra.Modulos;
using MelveLin.DTO.Models.Fabrica.VW;
using MelveLin.DTO.Models.Geral.Fabrica;
using MelveLin.Utils.CNPComponentes;
using MelveLin.DTO.Models.SisLog;
using MelveLin.Geral.Modulos.Fabricas;
using System;
using System.Linq;
using System.Text;
using MelveLin.ExceptionManager;
using System.Collections.Generic;
using Newtonsoft.Json;
using MelveLin.DTO.Models.Veiculos;
using MelveLin.DTO.Models.Fabrica;
using MelveLin.DTO.Models.Veiculo;
using System.Globalization;

namespace MelveLin.Fabrica.VW.Modulo
{
    /// <summary>
    /// Modulo de Auto Serviço
    /// </summary>
    public partial class AutoserviceModulo : BaseModulo
    {
        /// <summary>
        /// Returns a status text built from retorno; every exception raised inside the try,
        /// including the 412 for a disabled operation, is caught and written through
        /// _gerFabricasModulo.GravarLogErro, so callers receive the text rather than an exception.
        /// </summary>
        public string TransmitirCk7(DadosFabricaModel dados)
        {
            // Set to the number of headers read, before any of them is sent, and that count is
            // what appears in the returned text.
            int retorno = 0;
            // Trail of the invoice and stage being processed, appended as each stage starts and
            // cleared after each send, so on failure it shows only the current invoice: a fault
            // while reading part lines of invoice 123 leaves "[123 - Ck7001 - Ck7002 - Ck7003".
            var sbLogErro = new StringBuilder();
            try
            {
                // Interface code passed to TransmitirNotaFiscal; the log record and the SQL use
                // the uppercase form "CK7".
                string EnumTipoInterface = "ck7";
                // Must run before anything else here: ObterQueryCk7001 reads UltEnvioCk7 and
                // RetransmissaoCK7 from this field, and the log record reads UsuariosSuporteCk7.
                _parametrosAutoService = ObterParametros(dados);

                // The throw sits inside the try, so it lands in the catch below, is logged, and
                // the method still returns its status text with a count of 0.
                if (!ValidaAutoservice(AutoserviceOperacoes.CK7))
                    throw new BeltaroException($"AutoService {AutoserviceOperacoes.CK7} não habilitada", null, 412);

                var query = ObterQueryCk7001();
                // Both query blocks bind the same :CodEmpresa and :CodRevenda parameters.
                var listaCK7 = base.DbContext.ObterLista<Ck7001>(query, new { CodEmpresa = dados.Empresa, CodRevenda = dados.Revenda });

                if (listaCK7.Any())
                {
                    retorno = listaCK7.Count;
                    foreach (var ck7001 in listaCK7)
                    {
                        // A log record with Situacao "N" and a not-transmitted message is passed
                        // to RegistrarLogDetalhado before any detail is read. Convert.ToInt64
                        // throws on a non-numeric invoice or order number, which ends the loop
                        // through the catch and skips the remaining invoices.
                        var logDetalhado = new LogDetalhadoModel
                        {
                            Empresa = dados.Empresa,
                            Revenda = dados.Revenda,
                            Interface = "CK7",
                            Contador = ck7001.Contador,
                            NroNf = Convert.ToInt64(ck7001.NroNotaFiscal),
                            SerieNf = ck7001.SerieNotaFiscal,
                            NroOs = Convert.ToInt64(ck7001.NumeroOrdemServico),
                            Situacao = "N",
                            UsuarioNotificacao = _parametrosAutoService.UsuariosSuporteCk7,
                            TipoTransacao = ck7001.TipoTransacao,
                            Contato = ck7001.CodContato,
                            MsgRetorno = "Registro Temporário, não transmitido"
                        };

                        sbLogErro.Append('[').Append(ck7001.NroNotaFiscal).Append(" - Ck7001");
                        RegistrarLogDetalhado(logDetalhado);

                        // Dates arrive as text; they are parsed with en-US rules (month before
                        // day) and rewritten as ddMMyyyyHHmm, twelve digits with no separators.
                        // Text that cannot be parsed throws FormatException and stops the loop.
                        var info = new CultureInfo("en-US", false).DateTimeFormat;
                        // A new wrapper is made per invoice, so each JSON payload carries exactly
                        // one Ck7001.
                        var notaFiscalPecaServicoOficina = new NotaFiscalPecaServicoOficina();

                        if (ck7001.DataEmissaoNotaFiscal != null)
                            ck7001.DataEmissaoNotaFiscal = Convert.ToDateTime(ck7001.DataEmissaoNotaFiscal, info).ToString("ddMMyyyyHHmm");

                        if (ck7001.DtAberturaOrdemServico != null)
                            ck7001.DtAberturaOrdemServico = Convert.ToDateTime(ck7001.DtAberturaOrdemServico, info).ToString("ddMMyyyyHHmm");

                        if (ck7001.DtFechamentoOrdemServico != null)
                            ck7001.DtFechamentoOrdemServico = Convert.ToDateTime(ck7001.DtFechamentoOrdemServico, info).ToString("ddMMyyyyHHmm");

                        // Replaced by "" so the payload carries an empty string instead of null.
                        if (ck7001.FontePagadora == null)
                            ck7001.FontePagadora = "";

                        sbLogErro.Append(" - Ck7002");

                        // Detail queries use the full invoice key (company, revenda, number,
                        // series, transaction type, counter), so they match this header only.
                        ck7001.Ck7002 = ObterCk7002(dados.Empresa, dados.Revenda, ck7001.NroNotaFiscal, ck7001.SerieNotaFiscal,
                                                    ck7001.TipoTransacao, ck7001.Contador);

                        sbLogErro.Append(" - Ck7003");

                        var lista7003 = ObterListaCk7003(dados.Empresa, dados.Revenda, ck7001.NroNotaFiscal, ck7001.SerieNotaFiscal,
                                                         ck7001.TipoTransacao, ck7001.Contador);

                        // With part lines present, the header value from TOT_MERCADORIA is
                        // replaced by the last line's running total; a null running total becomes
                        // 0. With no lines, the query value is kept.
                        if (lista7003.Any())
                            ck7001.TotalPecasNotaFiscal = lista7003.LastOrDefault()?.VlrAcumuladoPecas ?? 0;

                        ck7001.Ck7003 = lista7003;

                        sbLogErro.Append(" - Ck7004");

                        var lista7004 = ObterListaCk7004(dados.Empresa, dados.Revenda, ck7001.NroNotaFiscal, ck7001.SerieNotaFiscal,
                                                         ck7001.TipoTransacao, ck7001.Contador);

                        // Same rule for labour: the TotalMaoObraNotaFiscal computed in SQL is
                        // replaced by the last running total when labour lines exist.
                        if (lista7004.Any())
                            ck7001.TotalMaoObraNotaFiscal = lista7004.LastOrDefault()?.VlrAcumuladoMaoDeObra ?? 0;

                        ck7001.ListaCk7004 = lista7004;

                        if (notaFiscalPecaServicoOficina.ListaCk7001 == null)
                            notaFiscalPecaServicoOficina.ListaCk7001 = new List<Ck7001>();

                        notaFiscalPecaServicoOficina.ListaCk7001.Add(ck7001);

                        // Default Newtonsoft settings, so null properties are written as JSON
                        // null.
                        var json = JsonConvert.SerializeObject(notaFiscalPecaServicoOficina);

                        // The result of TransmitirNotaFiscal goes to LogsAutoService together with
                        // the log record made for this invoice.
                        var content = TransmitirNotaFiscal(dados, EnumTipoInterface, json, ck7001.NroNotaFiscal, EnumListaOperacoesIntegracaoAutoserviceVw.CK7);
                        // Cleared after the send so a later failure reports only the next
                        // invoice's trail; a fault inside LogsAutoService is reported with an
                        // empty trail.
                        sbLogErro.Clear();
                        LogsAutoService(logDetalhado, content, true, false);
                    }
                    // Reached only when rows were read and every one passed the loop without an
                    // exception; an empty read or any failure leaves the last-send marker
                    // unchanged, so the next run's date filter starts from the same point.
                    AlterarDataUltimoEnvio(AutoserviceOperacoes.CK7);
                }
            }
            catch (Exception ex)
            {
                // Company and revenda are converted to int for the log entry, and the message
                // joins the trail with the exception text.
                _gerFabricasModulo.GravarLogErro(_gerFabricasModulo.ParseToSisLogBaseModel(Convert.ToInt32(dados.Empresa),
                                                 Convert.ToInt32(dados.Revenda), EnumListaProcessos.IntegracaoAutoserviceVW,
                                                 (int)EnumListaOperacoesIntegracaoAutoserviceVw.Erro, $"TransmitirCK7 - {sbLogErro} - {ex.Message}"), ex);
            }
            return $"StatusDescription: 200 OK,  Retorno: {retorno} CKs7 transmitidas com sucesso.";
        }

        /// <summary>
        /// Reads and normalizes the customer data of one invoice; returns null when no row matches,
        /// which includes a client whose category has no FAT_CATEGORIA_CLIENTE row, because that
        /// join is inner.
        /// </summary>
        private Ck7002 ObterCk7002(int empresa, int revenda, string nroNota, string serie, string transacao, int contador)
        {
            var query = ObterQueryCk7002();
            var item = base.DbContext.Obter<Ck7002>(query,
                                                    new
                                                    {
                                                        CodEmpresa = empresa,
                                                        CodRevenda = revenda,
                                                        NroNotaFiscal = nroNota,
                                                        SerieNotaFiscal = serie,
                                                        TipoTransacao = transacao,
                                                        Contador = contador
                                                    });

            if (item != null)
            {
                item.Numero = ValidaNumeroEndereco(item.Endereco, item.Numero);

                // Complemento can still arrive null (see the Oracle branch of ObterQueryCk7002),
                // so it is forced to "".
                if (item.Complemento == null)
                    item.Complemento = "";

                // Phone and e-mail lists are built only when at least one value is non-empty;
                // otherwise ListaTelefones and ListaEmail keep whatever the mapping left. SQL
                // Server CONCAT of two nulls gives an empty string while Oracle || gives null, and
                // IsNullOrEmpty treats both as absent.
                if (!string.IsNullOrEmpty(item.TelefoneCelular) || !string.IsNullOrEmpty(item.TelefoneResidencial) || !string.IsNullOrEmpty(item.TelefoneComercial))
                {
                    // Consent flags are stored as text; only exactly "S" becomes true, so "s", "N"
                    // or null all give false.
                    var telefoneVW = new TelefoneTeltaRaModel
                    {
                        TelefoneCelular = item.TelefoneCelular,
                        AutorizaPesquisaCelular = item.AutorizaPesquisaCelular == "S",
                        AutorizaContatoCelular = item.AutorizaContatoCelular == "S",
                        TelefoneResidencial = item.TelefoneResidencial,
                        AutorizaPesquisaTelRes = item.AutorizaPesquisaTelRes == "S",
                        AutorizaContatoTelRes = item.AutorizaContatoTelRes == "S",
                        TelefoneComercial = item.TelefoneComercial,
                        AutorizaPesquisaTelCom = item.AutorizaPesquisaTelCom == "S",
                        AutorizaContatoTelCom = item.AutorizaContatoTelCom == "S",
                    };

                    item.ListaTelefones = PreencherListaTelefones(telefoneVW);
                }

                if (!string.IsNullOrEmpty(item.EmailPessoal) || !string.IsNullOrEmpty(item.EmailTrabalho))
                {
                    var emailVW = new EmailTeltaRaModel
                    {
                        EmailPessoal = item.EmailPessoal,
                        AutorizaPesquisaEmailPes = item.AutorizaPesquisaEmailPes == "S",
                        AutorizaContatoEmailPes = item.AutorizaContatoEmailPes == "S",
                        EmailTrabalho = item.EmailTrabalho,
                        AutorizaPesquisaEmailTrab = item.AutorizaPesquisaEmailTrab == "S",
                        AutorizaContatoEmailTrab = item.AutorizaContatoEmailTrab == "S",
                    };

                    item.ListaEmail = PreencherListaEmails(emailVW);
                }
            }
            return item;
        }
        /// <summary>
        /// Reads the part lines of one invoice in the order the query returns them and stamps each
        /// with a running total, which TransmitirCk7 takes from the last line as the invoice part
        /// total.
        /// </summary>
        private List<Ck7003> ObterListaCk7003(int empresa, int revenda, string nroNota, string serie, string transacao, int contador)
        {
            var query = ObterQueryCk7003();
            // Nullable, so a line whose value is null makes this total null for that line and
            // every later one: values 10.00, null, 5.00 give 10.00, null, null, and TransmitirCk7
            // then reads the last as 0.
            decimal? vlrAcumulado = 0;

            var lista = base.DbContext.ObterLista<Ck7003>(query,
                                                          new { CodEmpresa = empresa, CodRevenda = revenda, NroNotaFiscal = nroNota, SerieNotaFiscal = serie, TipoTransacao = transacao, Contador = contador });
            if (lista.Any())
            {                
                foreach (var item in lista)
                {
                    if (item.ValorTotalLiquidoPeca != null)
                        item.ValorTotalLiquidoPeca = item.ValorTotalLiquidoPeca.Value.Trunca(2);

                    // Values 10.00 and 5.50 (after Trunca(2)) give running totals 10.00 and 15.50,
                    // and 15.50 becomes the header's part total.
                    vlrAcumulado = vlrAcumulado + item.ValorTotalLiquidoPeca;
                    item.VlrAcumuladoPecas = vlrAcumulado;

                    // CodPromocional is split on commas with no trimming: "A,B" gives ["A","B"],
                    // "A, B" gives ["A"," B"]; null or empty gives an empty list, never null.
                    var codigoPromocionalHelper = new List<string>();
                    item.CodigoPromocional = new List<string>();
                    if (!string.IsNullOrEmpty(item.CodPromocional))
                    {
                        codigoPromocionalHelper = item.CodPromocional.Split(',').ToList();
                    }

                    item.CodigoPromocional = codigoPromocionalHelper;
                }
            }
            return lista;
        }

        /// <summary>
        /// Labour counterpart of ObterListaCk7003, with the same null rule for the running total:
        /// values 40.00 and 60.00 give 40.00 and 100.00.
        /// </summary>
        private List<Ck7004> ObterListaCk7004(int empresa, int revenda, string nroNota, string serie, string transacao, int contador)
        {
            var query = ObterQueryCk7004();
            decimal? vlrAcumulado = 0;

            var lista = base.DbContext.ObterLista<Ck7004>(query,
                                                          new { CodEmpresa = empresa, CodRevenda = revenda, NroNotaFiscal = nroNota, SerieNotaFiscal = serie, TipoTransacao = transacao, Contador = contador });

            if (lista.Any())
            {
                foreach (var item in lista)
                {
                    if (item.VlrTotalLiqMaoDeObra != null)
                        item.VlrTotalLiqMaoDeObra = item.VlrTotalLiqMaoDeObra.Value.Trunca(2);

                    vlrAcumulado = vlrAcumulado + item.VlrTotalLiqMaoDeObra;
                    item.VlrAcumuladoMaoDeObra = vlrAcumulado;
                }
            }
            return lista;
        }

        /// <summary>
        /// The query has two SELECT blocks joined with UNION. The first takes finalized service
        /// invoices processed since the last send. The second takes invoices of any date whose CK7
        /// log row is still "N" or "P", so earlier failures are retried. An invoice that matches
        /// both blocks is returned once.
        /// </summary>
        private string ObterQueryCk7001()
        {
            // The dialect name is passed to CNPUtils.DataHoraPSql along with the last-send date,
            // whose literal is concatenated into the SQL text.
            var dataBase = DbContext.IsSqlServer() ? "SQLSERVER" : "ORACLE";

            // DtFechamentoOrdemServico is the order's last-change date, given only when at least
            // one of its four end dates is set. FontePagadora takes the payer column matching
            // TIPO_OS E, G, R or I, else the constant 10. TotalMaoObraNotaFiscal is services plus
            // PIS, COFINS and CSLL minus the labour discount, e.g. 100 + (2 + 3 + 1) - 6 = 100; it
            // is 0 when services are null or not positive. With no last send recorded,
            // DateTime.Now is used, so only invoices processed from now on qualify.
            var query = @"SELECT  FMC.NUMERO_NOTA_FISCAL	AS NroNotaFiscal,
                            VWB.NUMERO_DN                   AS NumeroDn,
		                    FMC.SERIE_NOTA_FISCAL	        AS SerieNotaFiscal,
		                    FMC.DTA_ENTRADA_SAIDA	        AS DataEmissaoNotaFiscal,
		                    FMC.TIPO_TRANSACAO		        AS TipoTransacao,
		                    FMC.CONTADOR			        AS Contador,
		                    OOS.NRO_OS				        AS NumeroOrdemServico,
		                    OOS.DTA_EMISSAO 		        AS DTAberturaOrdemServico,
                            CASE WHEN COALESCE(OOS.DTA_FIM_EXTERNO,OOS.DTA_FIM_INTERNO, OOS.DTA_FIM_GARANTIA, OOS.DTA_FIM_REVISAO) IS NOT NULL THEN OOS.DTA_ULTIMA_ALTERACAO END AS  DtFechamentoOrdemServico,
                            CASE FMC.TIPO_OS 
                                WHEN 'E' THEN OOS.FONTE_PAGADORA_EXT
                                WHEN 'G' THEN OOS.FONTE_PAGADORA_GAR
                                WHEN 'R' THEN OOS.FONTE_PAGADORA_REV
                                WHEN 'I' THEN OOS.FONTE_PAGADORA_INT
                                ELSE 10
                            END FontePagadora,
                            FMC.TOT_MERCADORIA		        AS TotalPecasNotaFiscal,
                            CASE WHEN COALESCE(FMC.TOT_SERVICOS,0) > 0
     		                   THEN (FMC.TOT_SERVICOS + (COALESCE(FMC.VAL_PIS_SUBST_TRIBUTARIA,0) + COALESCE(FMC.VAL_COFINS_SUBST_TRIBUTA,0) + COALESCE(FMC.VAL_CSLL,0)) - FMC.VALDESCONTO_MO) 
                               ELSE 0 
                            END AS TotalMaoObraNotaFiscal,
		                    FCL.NOME				        AS NomeCliente, 
                            FCL.LOGRADOURO_ENTREGA          AS Endereco,
                            FCL.NUMERO_ENTREGA              AS Numero, 
							FMC.CONTATO						AS CodContato 
                        FROM FAT_MOVIMENTO_CAPA  FMC
                            INNER JOIN OFI_FICHA_MOVIMENTO OFM ON(FMC.EMPRESA = OFM.EMPRESA AND FMC.REVENDA = OFM.REVENDA AND FMC.NUMERO_NOTA_FISCAL = OFM.NUMERO_NOTA_FISCAL AND FMC.SERIE_NOTA_FISCAL = OFM.SERIE_NOTA_FISCAL AND FMC.TIPO_TRANSACAO = OFM.TIPO_TRANSACAO AND FMC.CONTADOR = OFM.CONTADOR)                        
                            INNER JOIN OFI_ORDEM_SERVICO OOS ON OFM.EMPRESA = OOS.EMPRESA AND OFM.REVENDA = OOS.REVENDA AND OFM.NRO_OS = OOS.NRO_OS
                            INNER JOIN FAT_CLIENTE FCL ON FMC.CLIENTE = FCL.CLIENTE
                            INNER JOIN VWB_PARAMETRO VWB ON (OOS.EMPRESA = VWB.EMPRESA AND OOS.REVENDA = VWB.REVENDA)
                            INNER JOIN FAT_TIPO_TRANSACAO FTT ON (FTT.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO)
                        WHERE FMC.EMPRESA = :CodEmpresa AND FMC.REVENDA = :CodRevenda
                            AND FMC.STATUS = 'F'
                            AND FMC.TIPO_OS IS NOT NULL
                            AND FTT.TIPO = 'S'
                            AND FTT.SUBTIPO_TRANSACAO  IN ('N','I') 
                            AND (FMC.DTA_PROCESSAMENTO >= " + CNPUtils.DataHoraPSql(_parametrosAutoService.UltEnvioCk7 ?? DateTime.Now, dataBase) + " )";

            // Only the exact value "N" adds this filter; any other value, null included, lets
            // invoices already logged with SITUACAO 'S' be sent again. It is appended before UNION
            // so it binds to the first block.
            if (_parametrosAutoService.RetransmissaoCK7 == "N")
            {
                query += @" 
                            AND (NOT EXISTS (SELECT 1
                                                  FROM SIS_LOG_DETALHADO sld
                                                  WHERE FMC.EMPRESA = sld.EMPRESA
                                                    AND FMC.REVENDA = SLD.REVENDA
                                                    AND FMC.NUMERO_NOTA_FISCAL = SLD.NUMERO_NOTA_FISCAL
                                                    AND FMC.SERIE_NOTA_FISCAL = SLD.SERIE_NOTA_FISCAL
                                                    AND FMC.TIPO_TRANSACAO = SLD.TIPO_TRANSACAO
                                                    AND FMC.CONTADOR = SLD.CONTADOR
                                                    AND SLD.INTERFACE = 'CK7'
                                                    AND SLD.SITUACAO = 'S'))";
            }

            // UNION needs both blocks to return the same columns in the same order, so a change to
            // one SELECT list must be repeated in the other.
            query += " UNION ";

            // EXISTS matches any CK7 log row, so a single row in N or P is enough to select the
            // invoice even if another of its rows is S, unless the retransmission filter below
            // removes it.
            query += @"SELECT  FMC.NUMERO_NOTA_FISCAL	AS NroNotaFiscal,
                            VWB.NUMERO_DN                   AS NumeroDn,
		                    FMC.SERIE_NOTA_FISCAL	        AS SerieNotaFiscal,
		                    FMC.DTA_ENTRADA_SAIDA	        AS DataEmissaoNotaFiscal,
		                    FMC.TIPO_TRANSACAO		        AS TipoTransacao,
		                    FMC.CONTADOR			        AS Contador,
		                    OOS.NRO_OS				        AS NumeroOrdemServico,
		                    OOS.DTA_EMISSAO 		        AS DTAberturaOrdemServico,
                            CASE WHEN COALESCE(OOS.DTA_FIM_EXTERNO,OOS.DTA_FIM_INTERNO, OOS.DTA_FIM_GARANTIA, OOS.DTA_FIM_REVISAO) IS NOT NULL THEN OOS.DTA_ULTIMA_ALTERACAO END AS  DtFechamentoOrdemServico,
                            CASE FMC.TIPO_OS 
                                WHEN 'E' THEN OOS.FONTE_PAGADORA_EXT
                                WHEN 'G' THEN OOS.FONTE_PAGADORA_GAR
                                WHEN 'R' THEN OOS.FONTE_PAGADORA_REV
                                WHEN 'I' THEN OOS.FONTE_PAGADORA_INT
                                ELSE 10
                            END FontePagadora,
                            FMC.TOT_MERCADORIA		        AS TotalPecasNotaFiscal,
                            CASE WHEN COALESCE(FMC.TOT_SERVICOS,0) > 0
     		                   THEN (FMC.TOT_SERVICOS + (COALESCE(FMC.VAL_PIS_SUBST_TRIBUTARIA,0) + COALESCE(FMC.VAL_COFINS_SUBST_TRIBUTA,0) + COALESCE(FMC.VAL_CSLL,0)) - FMC.VALDESCONTO_MO) 
                               ELSE 0 
                            END AS TotalMaoObraNotaFiscal,		                    FCL.NOME				        AS NomeCliente, 
                            FCL.LOGRADOURO_ENTREGA          AS Endereco,
                            FCL.NUMERO_ENTREGA              AS Numero, 
							FMC.CONTATO						AS CodContato 
                        FROM FAT_MOVIMENTO_CAPA  FMC
                            INNER JOIN OFI_FICHA_MOVIMENTO OFM ON(FMC.EMPRESA = OFM.EMPRESA AND FMC.REVENDA = OFM.REVENDA AND FMC.NUMERO_NOTA_FISCAL = OFM.NUMERO_NOTA_FISCAL AND FMC.SERIE_NOTA_FISCAL = OFM.SERIE_NOTA_FISCAL AND FMC.TIPO_TRANSACAO = OFM.TIPO_TRANSACAO AND FMC.CONTADOR = OFM.CONTADOR)                        
                            INNER JOIN OFI_ORDEM_SERVICO OOS ON OFM.EMPRESA = OOS.EMPRESA AND OFM.REVENDA = OOS.REVENDA AND OFM.NRO_OS = OOS.NRO_OS
                            INNER JOIN FAT_CLIENTE FCL ON FMC.CLIENTE = FCL.CLIENTE
                            INNER JOIN VWB_PARAMETRO VWB ON (OOS.EMPRESA = VWB.EMPRESA AND OOS.REVENDA = VWB.REVENDA)
                            INNER JOIN FAT_TIPO_TRANSACAO FTT ON (FTT.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO)
                        WHERE FMC.EMPRESA = :CodEmpresa AND FMC.REVENDA = :CodRevenda
                            AND FMC.STATUS = 'F'
                            AND FMC.TIPO_OS IS NOT NULL
                            AND FTT.TIPO = 'S'
                            AND FTT.SUBTIPO_TRANSACAO  IN ('N','I') 
                            AND  (EXISTS (SELECT 1 
                                              FROM SIS_LOG_DETALHADO SLD 
                                              WHERE FMC.EMPRESA = SLD.EMPRESA 
                                                AND FMC.REVENDA = SLD.REVENDA 
                                                AND FMC.NUMERO_NOTA_FISCAL = SLD.NUMERO_NOTA_FISCAL 
                                                AND FMC.SERIE_NOTA_FISCAL  = SLD.SERIE_NOTA_FISCAL 
                                                AND FMC.TIPO_TRANSACAO  = SLD.TIPO_TRANSACAO 
                                                AND FMC.CONTADOR = SLD.CONTADOR 
                                                AND SLD.INTERFACE = 'CK7'
                                                AND SLD.SITUACAO IN ('N','P')))";

            // Same rule as in the first block: with "N", an invoice holding both an N or P row and
            // an S row is also dropped from this block.
            if (_parametrosAutoService.RetransmissaoCK7 == "N")
            {
                query += @" 
                            AND (NOT EXISTS (SELECT 1
                                                  FROM SIS_LOG_DETALHADO sld
                                                  WHERE FMC.EMPRESA = sld.EMPRESA
                                                    AND FMC.REVENDA = SLD.REVENDA
                                                    AND FMC.NUMERO_NOTA_FISCAL = SLD.NUMERO_NOTA_FISCAL
                                                    AND FMC.SERIE_NOTA_FISCAL = SLD.SERIE_NOTA_FISCAL
                                                    AND FMC.TIPO_TRANSACAO = SLD.TIPO_TRANSACAO
                                                    AND FMC.CONTADOR = SLD.CONTADOR
                                                    AND SLD.INTERFACE = 'CK7'
                                                    AND SLD.SITUACAO = 'S'))";
            }

            return query;
        }

        /// <summary>
        /// Builds the customer query for one invoice in three pieces so that only the middle part
        /// (casts, null replacement, phone concatenation) differs between SQL Server and Oracle.
        /// Indicador is F or J from FISJUR and E for any other value. CpfCnpj takes the CGC from
        /// FAT_PESSOA_JURIDICA for J and the CPF from FAT_PESSOA_FISICA otherwise; both joins are
        /// left outer, so a missing row gives null.
        /// </summary>
        private string ObterQueryCk7002()
        {
            var query = @"SELECT CASE WHEN FCC.FISJUR = 'F' THEN 'F' WHEN FCC.FISJUR = 'J' THEN 'J' ELSE 'E' END AS Indicador,                                
                                FCC.NUMERO_ENTREGA AS Numero, 
                                FCC.LOGRADOURO_ENTREGA AS Endereco, ";

            if (base.DbContext.IsSqlServer())
            {                                
                // Phones are area code followed by number with no separator, e.g. DDD 11 and
                // 23456789 give 1123456789.
                query += @"     CASE WHEN FCC.FISJUR = 'J' THEN CAST(FPJ.CGC AS varchar(20)) ELSE CAST(FPF.CPF AS varchar(20)) END AS CpfCnpj, 
                                ISNULL(FCC.COMPLEMENTO_ENTREGA,'') AS Complemento, 
                                ISNULL(FCC.BAIRRO_ENTREGA,'') AS Bairro, 
                                ISNULL(FCC.MUNICIPIO_ENTREGA,'') AS Municipio, 
                                ISNULL(FCC.UF_ENTREGA,'') AS UF, 
                                CONCAT(FCC.DDD_TELEFONE, FCC.TELEFONE) AS TelefoneResidencial, 
                                CONCAT(FCC.DDD_CELULAR, FCC.CELULAR) AS TelefoneCelular, 
                                CONCAT(FPF.DDD_COMERCIAL, FPF.TELEFONE_COMERCIAL) AS TelefoneComercial, ";
            }
            else
            {                
                // In Oracle an empty string is NULL, so NVL with '' leaves nulls in place;
                // ObterCk7002 replaces a null Complemento afterwards.
                query += @"     CASE WHEN FCC.FISJUR = 'J' THEN CAST(FPJ.CGC AS varchar2(20)) ELSE CAST(FPF.CPF AS varchar2(20)) END AS CpfCnpj, 
                                NVL(FCC.COMPLEMENTO_ENTREGA,'') AS Complemento, 
                                NVL(FCC.BAIRRO_ENTREGA,'') AS Bairro, 
                                NVL(FCC.MUNICIPIO_ENTREGA,'') AS Municipio, 
                                NVL(FCC.UF_ENTREGA,'') AS UF, 
                                FCC.DDD_TELEFONE || FCC.TELEFONE AS TelefoneResidencial ,
                                FCC.DDD_CELULAR || FCC.CELULAR AS TelefoneCelular, 
                                FPF.DDD_COMERCIAL || FPF.TELEFONE_COMERCIAL AS TelefoneComercial, ";
            }

            // The consent columns come back as text flags that ObterCk7002 compares with "S"; the
            // inner join with FAT_CATEGORIA_CLIENTE drops clients with no matching category.
            query += @"         FCC.CEP_ENTREGA                             AS CEP, 
                                FCC.E_MAIL_CASA                             AS EmailPessoal, 
                                FCC.E_MAIL_CASA_ACEITA_CONTATO				AS AutorizaContatoEmailPes,
                                FCC.E_MAIL_CASA_ACEITA_PESQUISA				AS AutorizaPesquisaEmailPes,
	                            FCC.E_MAIL_TRABALHO                         AS EMailTrabalho,
                                FCC.E_MAIL_TRAB_ACEITA_CONTATO				AS AutorizaContatoEmailTrab,
                                FCC.E_MAIL_TRAB_ACEITA_PESQUISA				AS AutorizaPesquisaEmailTrab,
                                FCC.TELEFONE_ACEITA_CONTATO					AS AutorizaContatoTelRes,
                                FCC.TELEFONE_ACEITA_PESQUISA				AS AutorizaPesquisaTelRes,
                                FCC.CELULAR_ACEITA_CONTATO					AS AutorizaContatoCelular,
                                FCC.CELULAR_ACEITA_PESQUISA					AS AutorizaPesquisaCelular,
                                FPF.COMERCIAL_ACEITA_CONTATO				AS AutorizaContatoTelComer,
                                FPF.COMERCIAL_ACEITA_PESQUISA				AS AutorizaPesquisaTelComer
                        FROM FAT_MOVIMENTO_CAPA FMC
                             INNER JOIN FAT_CLIENTE FCC ON FMC.CLIENTE = FCC.CLIENTE
                             LEFT OUTER JOIN FAT_PESSOA_FISICA FPF ON (FCC.CLIENTE = FPF.CLIENTE)
                             LEFT OUTER JOIN FAT_PESSOA_JURIDICA FPJ ON (FCC.CLIENTE = FPJ.CLIENTE)
                             INNER JOIN FAT_CATEGORIA_CLIENTE LANRERIA ON (FCC.CATEGORIA = LANRERIA.CATEGORIA)
                        WHERE FMC.EMPRESA = :CodEmpresa AND FMC.REVENDA = :CodRevenda
                              AND FMC.NUMERO_NOTA_FISCAL = :NroNotaFiscal
                              AND FMC.SERIE_NOTA_FISCAL = :SerieNotaFiscal
                              AND FMC.TIPO_TRANSACAO = :TipoTransacao
                              AND FMC.CONTADOR = :Contador";
            return query;
        }
    }
}
