/*
 * Assembles the SQL for cancelled invoices and service orders filtered by their CK4 logs, sends
 * one monthly CK5 record, and sends one CK6 payload per service order. Both public methods first
 * load _parametrosAutoService through ObterParametros, and the private helpers read that field
 * (last CK4 send, retransmission flag, company and dealer), so they must run after it is set. Each
 * send first registers a log record in situation N, transmits JSON through TransmitirNotaFiscal,
 * passes the response to LogsAutoService and then calls AlterarDataUltimoEnvio. Exceptions are
 * caught and written with GravarLogErro, and the returned text reports 200 OK with a count either
 * way.
 */
using MelveLin.DTO.Models.Fabrica.VW;
using MelveLin.DTO.Models.Geral.Fabrica;
using MelveLin.DTO.Models.SisLog;
using MelveLin.Geral.Modulos.Fabricas;
using MelveLin.Infra.Extensions;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.FENLEMEXComponentes;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace MelveLin.Fabrica.VW.Modulo
{
    public partial class AutoserviceModulo : BaseModulo
    {
        /// <summary>
        /// Returns, without running it, a query of cancelled invoices (STATUS C with a cancellation
        /// date) for the company and dealer bound to :CodEmpresa and :CodRevenda. TipoCancelamento
        /// is NB when the department has IDENTIFICACAO B or T together with SETOR B, and NS
        /// otherwise; for example IDENTIFICACAO T with SETOR O gives NS.
        /// </summary>
        private string ObterQueryNotasFiscaisCanceladas()
        {
            // The dialect name lets DataHoraPSql write the cutoff as a literal the current
            // database accepts. With no last CK4 send recorded, DateTime.Now is the cutoff, so the
            // first branch finds only cancellations stamped from this moment on and older ones
            // come back only through the pending-log branch.
            string database = DbContext.IsSqlServer() ? "SQLSERVER" : "ORACLE";

            // Two branches joined by UNION: the first takes cancellations since the last CK4
            // send, the second any cancellation whose CK4 log is still N or P regardless of date.
            // A note matching both appears once.
            string sql = @"SELECT CASE WHEN(GER.IDENTIFICACAO = 'B' OR GER.IDENTIFICACAO = 'T') AND (GER.SETOR = 'B') THEN 'NB'
			               ELSE 'NS' END             AS TipoCancelamento, 
                           VWB.NUMERO_DN             AS NumeroDn, 
	                       FMC.NUMERO_NOTA_FISCAL    AS NroNotaFiscal,
	                       FMC.SERIE_NOTA_FISCAL     AS SerieNotaFiscal,
	                       FMC.DTA_ENTRADA_SAIDA     AS DataEmissaoNotaFiscal,
                           FMC.DTA_CANCELAMENTO_NOTA AS DtCancelamento, 
                           FMC.TIPO_TRANSACAO        AS TpTransacao,
	                       FMC.CONTADOR              AS Contador
                    FROM FAT_MOVIMENTO_CAPA FMC
                         INNER JOIN VWB_PARAMETRO VWB ON(FMC.EMPRESA = VWB.EMPRESA AND FMC.REVENDA = VWB.REVENDA)
                         INNER JOIN GER_DEPARTAMENTO GER ON(FMC.EMPRESA = GER.EMPRESA AND FMC.REVENDA = GER.REVENDA AND FMC.DEPARTAMENTO = GER.DEPARTAMENTO)
                    WHERE FMC.EMPRESA = :CodEmpresa AND FMC.REVENDA = :CodRevenda
                          AND FMC.DTA_CANCELAMENTO_NOTA IS NOT NULL		
                          AND FMC.STATUS = 'C' 
                          AND (FMC.DTA_CANCELAMENTO_NOTA_NISSANDI >= " +
                       FENLEMEXUtils.DataHoraPSql((_parametrosAutoService.UltEnvioCk4.HasValue ? _parametrosAutoService.UltEnvioCk4.Value : DateTime.Now), database) + ")";

            // With retransmission set to N, notes that already have a CK4 log in situation S are
            // dropped; any other value leaves them in, so they can be returned again.
            if (_parametrosAutoService.RetransmissaoCK4 == "N")
            {
                sql += @"
                        AND  (NOT EXISTS (SELECT 1
                                            FROM SIS_LOG_DETALHADO sld
                                            WHERE FMC.EMPRESA = sld.EMPRESA
                                                AND FMC.REVENDA = SLD.REVENDA
                                                AND FMC.NUMERO_NOTA_FISCAL = SLD.NUMERO_NOTA_FISCAL
                                                AND FMC.SERIE_NOTA_FISCAL = SLD.SERIE_NOTA_FISCAL
                                                AND FMC.TIPO_TRANSACAO = SLD.TIPO_TRANSACAO
                                                AND FMC.CONTADOR = SLD.CONTADOR
                                                AND SLD.INTERFACE = 'CK4'
                                                AND SLD.SITUACAO = 'S'))";
            }

            // Both branches list the same columns in the same order, which UNION requires, so a
            // change to one SELECT list must be made to the other.
            sql += " UNION ";
            sql += @"SELECT CASE WHEN(GER.IDENTIFICACAO = 'B' OR GER.IDENTIFICACAO = 'T') AND (GER.SETOR = 'B') THEN 'NB'
			               ELSE 'NS' END             AS TipoCancelamento, 
                           VWB.NUMERO_DN             AS NumeroDn, 
	                       FMC.NUMERO_NOTA_FISCAL    AS NroNotaFiscal,
	                       FMC.SERIE_NOTA_FISCAL     AS SerieNotaFiscal,
	                       FMC.DTA_ENTRADA_SAIDA     AS DataEmissaoNotaFiscal,
                           FMC.DTA_CANCELAMENTO_NOTA AS DtCancelamento, 
                           FMC.TIPO_TRANSACAO        AS TpTransacao,
	                       FMC.CONTADOR              AS Contador
                    FROM FAT_MOVIMENTO_CAPA FMC
                         INNER JOIN VWB_PARAMETRO VWB ON(FMC.EMPRESA = VWB.EMPRESA AND FMC.REVENDA = VWB.REVENDA)
                         INNER JOIN GER_DEPARTAMENTO GER ON(FMC.EMPRESA = GER.EMPRESA AND FMC.REVENDA = GER.REVENDA AND FMC.DEPARTAMENTO = GER.DEPARTAMENTO)
                    WHERE FMC.EMPRESA = :CodEmpresa AND FMC.REVENDA = :CodRevenda
                          AND FMC.DTA_CANCELAMENTO_NOTA IS NOT NULL		
                          AND FMC.STATUS = 'C' 
                          AND   (EXISTS (SELECT 1 FROM SIS_LOG_DETALHADO SLD 
                                         WHERE FMC.EMPRESA = SLD.EMPRESA 
                                             AND FMC.REVENDA = SLD.REVENDA 
                                             AND FMC.NUMERO_NOTA_FISCAL = SLD.NUMERO_NOTA_FISCAL 
                                             AND FMC.SERIE_NOTA_FISCAL  = SLD.SERIE_NOTA_FISCAL 
                                             AND FMC.TIPO_TRANSACAO  = SLD.TIPO_TRANSACAO 
                                             AND FMC.CONTADOR = SLD.CONTADOR 
                                             AND SLD.INTERFACE = 'CK4'
                                             AND SLD.SITUACAO  IN ('N','P')))";
            // The same exclusion is repeated for the second branch because UNION does not
            // carry the first branch's WHERE clause.
            if (_parametrosAutoService.RetransmissaoCK4 == "N")
            {
                sql += @"
                        AND  (NOT EXISTS (SELECT 1
                                            FROM SIS_LOG_DETALHADO sld
                                            WHERE FMC.EMPRESA = sld.EMPRESA
                                                AND FMC.REVENDA = SLD.REVENDA
                                                AND FMC.NUMERO_NOTA_FISCAL = SLD.NUMERO_NOTA_FISCAL
                                                AND FMC.SERIE_NOTA_FISCAL = SLD.SERIE_NOTA_FISCAL
                                                AND FMC.TIPO_TRANSACAO = SLD.TIPO_TRANSACAO
                                                AND FMC.CONTADOR = SLD.CONTADOR
                                                AND SLD.INTERFACE = 'CK4'
                                                AND SLD.SITUACAO = 'S'))";
            }
            // The named placeholders stay in the text, so whoever executes it must supply
            // CodEmpresa and CodRevenda.
            return sql;
        }

        /// <summary>
        /// Builds the matching query for cancelled service orders (SITUACAO_OS 7 with a
        /// cancellation date), using the same two-branch UNION as the invoice query. Here the
        /// cutoff is compared with DTA_ULTIMA_ALTERACAO, the CK4 log is matched by company, dealer
        /// and NRO_OS alone, and TipoCancelamento is always OS.
        /// </summary>
        private string ObterQueryOrdemServicoCanceladas()
        {
            string database = DbContext.IsSqlServer() ? "SQLSERVER" : "ORACLE";

            // DtFechamento is the first non-null of the external, internal, warranty, revision and
            // closing dates, in that order; an order with only internal and closing dates set
            // reports the internal one. DtCancelamento carries the last-alteration date, not
            // DTA_CANCELAMENTO_OS.
            string sql = @"SELECT 'OS'               AS TipoCancelamento, 
                           VWB.NUMERO_DN            AS NumeroDn, 
	                       OOS.NRO_OS               AS NumeroOrdemServico,
	                       OOS.DTA_EMISSAO          AS DataAberturaOrdemServico,
                           coalesce (OOS.DTA_FIM_EXTERNO, OOS.DTA_FIM_INTERNO, OOS.DTA_FIM_GARANTIA, OOS.DTA_FIM_REVISAO, OOS.DTA_ENCERRAMENTO) AS DtFechamento, 
                           OOS.DTA_ULTIMA_ALTERACAO AS DtCancelamento,
	                       OOS.CONTATO              AS Contato	    
                    FROM OFI_ORDEM_SERVICO OOS
                           INNER JOIN VWB_PARAMETRO VWB ON (OOS.EMPRESA = VWB.EMPRESA AND OOS.REVENDA = VWB.REVENDA)
                    WHERE OOS.EMPRESA = :CodEmpresa AND OOS.REVENDA = :CodRevenda
                          AND OOS.DTA_CANCELAMENTO_OS IS NOT NULL 		
                          AND OOS.SITUACAO_OS = 7 
                          AND (OOS.DTA_ULTIMA_ALTERACAO >= " +
                       FENLEMEXUtils.DataHoraPSql((_parametrosAutoService.UltEnvioCk4.HasValue ? _parametrosAutoService.UltEnvioCk4.Value : DateTime.Now), database) + ")";
                       
            // When retransmission is N, only orders without a successful CK4 log pass, as in the
            // invoice query.
            if (_parametrosAutoService.RetransmissaoCK4 == "N")
            {
                sql += @"
                            AND  (NOT EXISTS (SELECT 1
                                               FROM SIS_LOG_DETALHADO sld 
                                               WHERE OOS.EMPRESA = SLD.EMPRESA 
                                                 AND OOS.REVENDA = SLD.REVENDA 
                                                 AND OOS.NRO_OS  = SLD.NRO_OS
                                                 AND SLD.INTERFACE = 'CK4'
                                                 AND SLD.SITUACAO = 'S'))";
            }

            sql += " UNION ";
            sql += @"SELECT 'OS'               AS TipoCancelamento, 
                           VWB.NUMERO_DN            AS NumeroDn, 
	                       OOS.NRO_OS               AS NumeroOrdemServico,
	                       OOS.DTA_EMISSAO          AS DataAberturaOrdemServico,
                           coalesce (OOS.DTA_FIM_EXTERNO, OOS.DTA_FIM_INTERNO, OOS.DTA_FIM_GARANTIA, OOS.DTA_FIM_REVISAO, OOS.DTA_ENCERRAMENTO) AS DtFechamento, 
                           OOS.DTA_ULTIMA_ALTERACAO AS DtCancelamento,
	                       OOS.CONTATO              AS Contato	    
                    FROM OFI_ORDEM_SERVICO OOS
                           INNER JOIN VWB_PARAMETRO VWB ON (OOS.EMPRESA = VWB.EMPRESA AND OOS.REVENDA = VWB.REVENDA)
                    WHERE OOS.EMPRESA = :CodEmpresa AND OOS.REVENDA = :CodRevenda
                          AND OOS.DTA_CANCELAMENTO_OS IS NOT NULL 		
                          AND OOS.SITUACAO_OS = 7 
                          AND (EXISTS (SELECT 1
                                       FROM SIS_LOG_DETALHADO sld 
                                       WHERE OOS.EMPRESA = SLD.EMPRESA 
                                         AND OOS.REVENDA = SLD.REVENDA 
                                         AND OOS.NRO_OS  = SLD.NRO_OS
                                         AND SLD.INTERFACE = 'CK4'
                                         AND SLD.SITUACAO  IN ('N','P')))";
            // Without this copy, an order with both a pending and a successful CK4 log would still
            // come back through the pending branch.
            if (_parametrosAutoService.RetransmissaoCK4 == "N")
            {
                sql += @"
                            AND  (NOT EXISTS (SELECT 1
                                               FROM SIS_LOG_DETALHADO sld 
                                               WHERE OOS.EMPRESA = SLD.EMPRESA 
                                                 AND OOS.REVENDA = SLD.REVENDA 
                                                 AND OOS.NRO_OS  = SLD.NRO_OS
                                                 AND SLD.INTERFACE = 'CK4'
                                                 AND SLD.SITUACAO = 'S'))";
            }

            return sql;
        }

        /// <summary>
        /// Sends at most one CK5 record per call. It runs when a CK5 log is still pending or
        /// today's day of month equals DiaCk5, and the record query itself returns nothing once a
        /// successful CK5 send exists on the configured day of the current month.
        /// </summary>
        public string TransmitirCk5(DadosFabricaModel dados)
        {
            // Stays 0 unless a CK5 row is found; it is the count reported in the returned text.
            int rowsAffected = 0;
            string acao = "ck5";
            try
            {
                // Must come first: ExistePendenciaEnvioCk5 reads company and dealer from this
                // field, and DiaCk5 and the support users are read from it below.
                _parametrosAutoService = ObterParametros(dados);
                // The exception is thrown inside the try, so a disabled CK5 ends in the catch
                // below: it is logged and the method still returns the 200 OK text with 0.
                if (!ValidaAutoservice(AutoserviceOperacoes.CK5))
                    throw new ExceptionManager.BeltaroException($"AutoService {AutoserviceOperacoes.CK5} não habilitada", null, 412);

              
                string queryCk5001 = ObterDadosCk5001();

                // The pending check lets an unfinished send be retried on later days; without it
                // the record would go out only on DiaCk5. With DiaCk5 = 10, the query runs on day
                // 10, and on day 11 only if a CK5 log in N or P remains.
                if (ExistePendenciaEnvioCk5() || DateTime.Now.Day == _parametrosAutoService.DiaCk5)
                {

                    // Obter maps a single row; null means there is no CK5 data or this month's
                    // send already succeeded, and then nothing is logged or sent.
                    Ck5001 ord = DbContext.Obter<Ck5001>(queryCk5001, new { CodEmpresa = dados.Empresa, CodRevenda = dados.Revenda });

                    if (ord is not null)
                    {
                        // Written before transmission, so while this record stays in N or P,
                        // ExistePendenciaEnvioCk5 finds it on later runs.
                        LogDetalhadoModel registroTemporario = new LogDetalhadoModel
                        {
                            Empresa = dados.Empresa,
                            Revenda = dados.Revenda,
                            Interface = "CK5",
                            Situacao = "N",
                            UsuarioNotificacao = _parametrosAutoService.UsuariosSuporteCk5,
                            MsgRetorno = "Registro Temporário, não transmitido"                        
                        };
                        RegistrarLogDetalhado(registroTemporario);

                        // The count is set once the record is found, before the result of the send
                        // is known.
                        rowsAffected = 1;

                        EstruturaFisicaDnModel estruturaFisicaDn = new EstruturaFisicaDnModel();

                        DateTime dataCk5 = DateTime.Now;

                        // The reference month is the previous one unless DiaCk5 equals the number
                        // of days in the current month. DiaCk5 = 5 in March gives February, and
                        // DiaCk5 = 30 in April gives April. In January AddMonths also moves the
                        // year back, giving December of the previous year.
                        if (_parametrosAutoService.DiaCk5 != DateTime.DaysInMonth(DateTime.Now.Year, DateTime.Now.Month))
                            dataCk5 = DateTime.Now.AddMonths(-1);

                        // Year and month are formatted as four and two digits and joined below as
                        // MM/yyyy, which identifies this send.
                        ord.AnoReferencia = dataCk5.ToString("yyyy");
                        ord.MesReferencia = dataCk5.ToString("MM");

                        // The payload carries the single record in ListaCk5001 and is serialized
                        // with Json.NET.
                        estruturaFisicaDn.ListaCk5001 = new List<Ck5001> { ord };

                        string content = Newtonsoft.Json.JsonConvert.SerializeObject(estruturaFisicaDn);

                        ContentCkResponse response = TransmitirNotaFiscal(dados, acao, content, (ord.MesReferencia + "/" + ord.AnoReferencia), EnumListaOperacoesIntegracaoAutoserviceVw.CK5);
                        LogsAutoService(registroTemporario, response, false, true);

                        // The last-send date advances only when a record was found and the send
                        // returned without throwing.
                        AlterarDataUltimoEnvio(AutoserviceOperacoes.CK5);
                    }
                }
            }
            catch (Exception ex)
            {
                // Every caught error, including the disabled-operation one, is logged under
                // IntegracaoAutoserviceVW with code 99 and the exception attached.
                _gerFabricasModulo.GravarLogErro(_gerFabricasModulo.ParseToSisLogBaseModel(Convert.ToInt32(dados.Empresa), Convert.ToInt32(dados.Revenda),
                                    EnumListaProcessos.IntegracaoAutoserviceVW, 99, $"TransmitirCK5 - {ex.Message}"), ex);
            }

            // The text is the same after success and after a logged error; only the count differs.
            return $"StatusDescription: 200 OK,  Retorno: {rowsAffected} CKs5 transmitidas com sucesso.";
        }
        /// <summary>
        /// Reports whether any CK5 log for the loaded company and dealer is in situation N or P.
        /// The join with VWB_PARAMETRO makes it false whenever API_AUTOSERVICE_ENVIA_CK5 is not S,
        /// with null counted as N.
        /// </summary>
        private bool ExistePendenciaEnvioCk5()
        {
 
            string sql = @"SELECT SLD.SEQUENCIA				AS Sequencia, 
                               SLD.INTERFACE				AS Interface, 
                               SLD.EMPRESA					AS Empresa, 
                               SLD.REVENDA					AS Revenda, 
                               SLD.CONTATO					AS Contato, 
                               SLD.NRO_OS					AS NroOS, 
                               SLD.NUMERO_NOTA_FISCAL		AS NroNF, 
                               SLD.SERIE_NOTA_FISCAL		AS SerieNF, 
                               SLD.TIPO_TRANSACAO			AS TipoTransacao, 
                               SLD.CONTADOR					AS Contador, 
                               SLD.DTA_TRANSMISSAO			AS DtaTransmissao, 
                               SLD.USUARIO_NOTIFICACAO		AS UsuarioNotificacao, 
                               SLD.SITUACAO					AS Situacao, 
                               SLD.CODIGO_RETORNO			AS CodRetorno, 
                               SLD.MENSAGEM_RETORNO			AS MsgRetorno 
                        FROM SIS_LOG_DETALHADO SLD 
                          INNER JOIN VWB_PARAMETRO VP ON SLD.EMPRESA = VP.EMPRESA AND SLD.REVENDA = VP.REVENDA
                        WHERE SLD.EMPRESA = :Empresa AND  SLD.REVENDA = :Revenda
                         AND  COALESCE(VP.API_AUTOSERVICE_ENVIA_CK5,'N') = 'S'
                         AND  SLD.SITUACAO IN ('N','P') AND  SLD.INTERFACE = 'CK5'";

            // All columns are mapped, but only the row count is used; one row is enough to return
            // true.
            return (DbContext.ObterLista<SisLogDetalhadoModel>(sql, new { Empresa = _parametrosAutoService.Empresa, Revenda = _parametrosAutoService.Revenda }, null, true)).Count > 0;
        }

        /// <summary>
        /// Returns the CK5 record query for :CodEmpresa and :CodRevenda. A row is kept only while
        /// no CK5 log in situation S has a transmission day equal to API_AUTOSERVICE_DIA_CK5 in the
        /// current month and year. A success on any other day, such as a retry, does not block it.
        /// </summary>
        private string ObterDadosCk5001()
        {
            // This fragment is not a complete statement: it refers to the outer query's VWB alias,
            // and the suffix added below closes the coalesce that the main query opens.
            string LogDiarioCk5 = @"SELECT SLD.SITUACAO 
                                         FROM SIS_LOG_DETALHADO SLD
                                         WHERE VWB.EMPRESA = SLD.EMPRESA 
                                          AND  VWB.REVENDA = SLD.REVENDA 
                                          AND  SLD.INTERFACE = 'CK5' 
                                          AND  SLD.SITUACAO = 'S' ";

            // Date parts are read with DAY/MONTH/YEAR and CURRENT_TIMESTAMP on SQL Server and with
            // EXTRACT and SYSDATE otherwise. Both suffixes end in ),'N') <> 'S', so when no
            // successful log exists the coalesce yields N and the row passes.
            LogDiarioCk5 += DbContext.IsSqlServer()
                ? @"  AND DAY(SLD.DTA_TRANSMISSAO)   = VWB.API_AUTOSERVICE_DIA_CK5
                             AND MONTH(SLD.DTA_TRANSMISSAO) = MONTH(CURRENT_TIMESTAMP)
                             AND YEAR(SLD.DTA_TRANSMISSAO)  = YEAR(CURRENT_TIMESTAMP)),'N') <> 'S' "
                : @"  AND EXTRACT(DAY FROM SLD.DTA_TRANSMISSAO)   = VWB.API_AUTOSERVICE_DIA_CK5
                             AND EXTRACT(MONTH FROM SLD.DTA_TRANSMISSAO) = EXTRACT(MONTH FROM SYSDATE)
                             AND EXTRACT(YEAR FROM SLD.DTA_TRANSMISSAO)  = EXTRACT(YEAR FROM SYSDATE)),'N') <> 'S' ";

            // The fragment is appended right after coalesce((, completing the last condition of
            // this WHERE clause.
            string sql = @"SELECT 	VWB.NUMERO_DN    					AS NumeroDn,
		                        CK5.TEMPO_REMUNERADO 				AS TempoRemunerado,
		                        CK5.TEMPO_DISP_SERV_GERAIS_PROD 	AS TempoDispServGeraisProdutivos,
		                        CK5.TEMPO_DISP_SERV_RAP_PROD  		AS TempoDispServRapidoProdutivos,
		                        CK5.TEMPO_DISP_SERV_CAR_PROD_FUN 	AS TempoDispServCarProdFunileiros,
		                        CK5.TEMPO_DISP_SERV_CAR_PROD_PIN 	AS TempoDispServCarProdPintores,
		                        CK5.TAXA_DE_MAO_DE_OBRA_PUBLICO  	AS TaxaMaoDeObraPublico,
		                        CK5.SERVICOS_GERENTE 				AS ServicosGerente,
		                        CK5.SERVICOS_CHEFE_DE_OFICINA 		AS ServicosChefeOficina,
		                        CK5.SERVICOS_CONSULTOR_TECNICO 		AS ServicosConsultorTecnico,
		                        CK5.SERVICOS_APRENDIZ 				AS ServicosAprendiz,
		                        CK5.SERVICOS_SUPORTE 				AS ServicosSuporte,
		                        CK5.SERVICOS_GERAIS_PRODUTIVOS 		AS ServicosGeraisProdutivos,
                                CK5.SERVICOS_RAPIDO_PRODUTIVOS		AS ServicosRapidoProdutivos,
		                        CK5.SERVICOS_CAR_PROD_FUNILEIROS 	AS ServicosCarProdFunileiros,
		                        CK5.SERVICOS_CAR_PROD_PINTORES 		AS ServicosCarProdPintores,
		                        CK5.SERVICOS_LAVADORES_LUBRIF 		AS ServicosLavLubrificadores,
		                        CK5.SERVICOS_TERCEIROS 				AS ServicosTerceiros,
		                        CK5.PECAS_GERENTE 					AS PecasGerente,
		                        CK5.PECAS_SUPORTE 					AS PecasSuporte,
		                        CK5.PECAS_BALCONISTA_VAREJO 		AS PecasBalconistaVarejo,
		                        CK5.PECAS_BALCONISTA_OFICINA 		AS PecasBalconistaOficina,
                                CK5.PECAS_VENDEDOR_ATACADO			AS PecasVendedorAtacado,
		                        CK5.PECAS_VENDEDOR_ACESSORIOS 		AS PecasVendedorAcessorios,
		                        CK5.LOCAIS_SERVICOS_GERAIS 			AS LocaisTrabalhoServicosGerais,
		                        CK5.LOCAIS_SERVICOS_RAPIDO 			AS LocaisTrabalhoServicoRapido,
		                        CK5.LOCAIS_SERVICOS_FUNILARIA 		AS LocaisTrabalhoServFunilaria,
		                        CK5.LOCAIS_SERVICOS_PINTURA 		AS LocaisTrabalhoServicosPintura,
		                        CK5.LOCAIS_LAVAGEM_LUBRIFICACAO 	AS LocaisTrabalhoLavLubrificacao,
		                        CK5.LOCAIS_TERCEIROS 				AS LocaisTrabalhoUtilTerceiros
                        FROM VWB_CK5_AUTOSERVICE CK5
	                        INNER JOIN VWB_PARAMETRO VWB ON(CK5.EMPRESA = VWB.EMPRESA AND CK5.REVENDA = VWB.REVENDA)
                        WHERE CK5.EMPRESA = :CodEmpresa 
                          AND CK5.REVENDA = :CodRevenda 
                          AND coalesce((" + LogDiarioCk5 +"";

            return sql;
        }

        /// <summary>
        /// Sends one CK6 payload per service order returned by the CK6011 query, each built from
        /// its parts, labour and vehicle data. An order that fails validation is not sent: it gets
        /// an E log, an internal mail to the CK6 support users and an error log, and the loop moves
        /// on to the next order.
        /// </summary>
        public string TransmitirCk6(DadosFabricaModel dados)
        {
            int rowsAffected = 0;
            // Declared outside the try so the catch can report the current order and the last
            // stage reached; a failure inside ObterListaCk6031 shows [1234 - Ck6011 - Ck6021 -
            // Ck6031.
            var numeroOs = new StringBuilder();
            try
            {
                string acao = "ck6";
                // Collects the validation messages for the current order; any text in it blocks
                // that order's send.
                var validacoes = new StringBuilder();

                // Loads the field that the operation check and the support-user lists below read.
                _parametrosAutoService = ObterParametros(dados);


                if (!ValidaAutoservice(AutoserviceOperacoes.CK6))
                    throw new ExceptionManager.BeltaroException($"AutoService {AutoserviceOperacoes.CK6} não habilitada", null, 412);


                string queryCk6011 = ObterQueryCk6011();

                List<Ck6011> ord = DbContext.ObterLista<Ck6011>(queryCk6011, new { CodEmpresa = dados.Empresa, CodRevenda = dados.Revenda }, null, true);

                if (ord.Any())
                {
                    // Counts every returned order, including those later held back by validation.
                    // An exception partway through the loop still leaves the full count in the
                    // returned text.
                    rowsAffected = ord.Count();
                    foreach (Ck6011 ck6011 in ord)
                    {
                        // Convert.ToInt64 throws on a non-numeric order number, which ends the
                        // whole loop in the catch and skips AlterarDataUltimoEnvio.
                        LogDetalhadoModel registroTemporario = new LogDetalhadoModel
                        {
                            Empresa = dados.Empresa,
                            Revenda = dados.Revenda,
                            Interface = "CK6",
                            Contato = ck6011.CodContato,
                            NroOs = Convert.ToInt64(ck6011.NumeroOrdemServico),
                            Situacao = "N",
                            UsuarioNotificacao = _parametrosAutoService.UsuariosSuporteCk6,
                            DtaUltimaAlteracaoOs = ck6011.DtUltimaAlteracao,
                            SituacaoOs = ck6011.SituacaoOs,
                            MsgRetorno = "Registro Temporário, não transmitido"
                        };
                        // The trail starts with [ and the order number, and a stage name is added
                        // before each lookup.
                        numeroOs.Append("[");
                        numeroOs.Append(ck6011.NumeroOrdemServico);
                        numeroOs.Append(" - Ck6011");
                        RegistrarLogDetalhado(registroTemporario);

                        // Dates are parsed with the en-US format and rewritten as ddMMyyyyHHmm
                        // with no separators: a value for month 1, day 2 at 08:05 becomes 0201,
                        // then the four-digit year, then 0805.
                        DateTimeFormatInfo dateInfo = new System.Globalization.CultureInfo("en-US", false).DateTimeFormat;

                        OrdemServicoPecasOficinaModel ck6012_6022_6032_6042 = new();

                        // A missing opening date is a validation error.
                        if (ck6011.DtAberturaOrdemServico != null)
                            ck6011.DtAberturaOrdemServico = Convert.ToDateTime(ck6011.DtAberturaOrdemServico, dateInfo).ToString("ddMMyyyyHHmm");
                        else
                            validacoes.Append("Data de abertura da OS não informada, ");

                        // A missing closing date is sent as an empty string and does not block the
                        // send.
                        if (ck6011.DtFechamentoOrdemServico != null)
                            ck6011.DtFechamentoOrdemServico = Convert.ToDateTime(ck6011.DtFechamentoOrdemServico, dateInfo).ToString("ddMMyyyyHHmm");
                        else
                            ck6011.DtFechamentoOrdemServico = "";

                        // The paying source is looked up only when the query left it null. An
                        // empty lookup result is an error, but an empty string from the query is
                        // not checked.
                        if (ck6011.FontePagadora == null)
                        {
                            var fontePagadora = GetFontePagadoraOs(dados.Empresa, dados.Revenda, ck6011.NumeroOrdemServico);
                            ck6011.FontePagadora = fontePagadora;
                            if (string.IsNullOrEmpty(fontePagadora))
                                validacoes.Append("Fonte pagadora não informada, ");
                        }

                        numeroOs.Append(" - Ck6021");
                        // The tuple holds the parts list and any validation text, which is added
                        // to this order's messages.
                        var ck6021 = this.ObterListaCk6021(ck6011.NumeroOrdemServico);

                        if (!string.IsNullOrEmpty(ck6021.Item2))
                            validacoes.Append(ck6021.Item2);

                        // VlrAcumuladoPecas is cumulative, so the last item holds the total:
                        // running values 10, 25 and 40 give 40. With no parts, the total keeps the
                        // value from the CK6011 query.
                        if (ck6021.Item1.Any())
                            ck6011.TotalPecaOrdemServico = ck6021.Item1.LastOrDefault()?.VlrAcumuladoPecas ?? 0;
                        ck6011.DadosPecasCk6021 = ck6021.Item1;

                        numeroOs.Append(" - Ck6031");
                        var ck6031 = this.ObterListaCk6031(ck6011.NumeroOrdemServico);
                        // The labour total is taken the same way, from the last cumulative
                        // VlrAcumuladoMaoDeObra.
                        if (ck6031.Any())
                            ck6011.TotalMaoDeObraOrdemServico = ck6031.LastOrDefault()?.VlrAcumuladoMaoDeObra ?? 0;
                        ck6011.DadosServicoCk6031 = ck6031;

                        numeroOs.Append(" - Ck6041");
                        // Vehicle data comes with its own validation text, handled like the parts
                        // text.
                        var ck6041 = this.ObterCk6041(ck6011.NumeroOrdemServico);
                        if (!string.IsNullOrEmpty(ck6041.Item2))
                            validacoes.Append(ck6041.Item2);
                        ck6011.DadosVeiculoCk6041 = ck6041.Item1;

                        ck6012_6022_6032_6042.ListaCk6011 = new List<Ck6011> { ck6011 };
                        // The payload is serialized even when validation fails, but it is sent
                        // only in the branch below.
                        var content = Newtonsoft.Json.JsonConvert.SerializeObject(ck6012_6022_6032_6042);

                        if (string.IsNullOrEmpty(validacoes.ToString()))
                        {
                            // The order number identifies this send, as the MM/yyyy reference does
                            // for CK5.
                            var response = TransmitirNotaFiscal(dados, acao, content, ck6011.NumeroOrdemServico,
                                EnumListaOperacoesIntegracaoAutoserviceVw.CK6);
                            LogsAutoService(registroTemporario, response, false, false);
                        }
                        else
                        {
                            // On failure, the same temporary record is set to situation E with the
                            // message and time and registered again. The support users then get an
                            // internal mail, and an error log is written without an exception.
                            string mensagemEnvio = "A O.S. " + ck6011.NumeroOrdemServico + " possui o(s) seguinte(s) erro(s), por isso não foi transmitida: " + validacoes.ToString();
                            registroTemporario.MsgRetorno = mensagemEnvio;
                            registroTemporario.DtaTransmissao = DateTime.Now;
                            registroTemporario.Situacao = "E";
                            RegistrarLogDetalhado(registroTemporario);
                            _gerFabricasModulo.EnviarCorreioInterno(_parametrosAutoService.UsuariosSuporteCk6, "Erro na integração CK6", mensagemEnvio);
                            _gerFabricasModulo.GravarLogErro(_gerFabricasModulo.ParseToSisLogBaseModel(Convert.ToInt32(dados.Empresa), Convert.ToInt32(dados.Revenda),
                                EnumListaProcessos.IntegracaoAutoserviceVW, 99, $"TransmitirCK6 - {numeroOs} - {validacoes.ToString()}"));
                        }

                        // Both builders are cleared for each order; without this, one order's
                        // errors would block every later order and the trail would keep growing.
                        validacoes.Clear();
                        numeroOs.Clear();
                    }

                    // Reached only after every order has been handled, and only when the query
                    // returned rows.
                    AlterarDataUltimoEnvio(AutoserviceOperacoes.CK6);
                }
            }
            catch (Exception ex)
            {
                // The trail shows which order and stage failed; the remaining orders in the list
                // are not processed.
                _gerFabricasModulo.GravarLogErro(_gerFabricasModulo.ParseToSisLogBaseModel(Convert.ToInt32(dados.Empresa), Convert.ToInt32(dados.Revenda),
                    EnumListaProcessos.IntegracaoAutoserviceVW, 99, $"TransmitirCK6 - {numeroOs} - {ex.Message}"), ex);
            }
            // Reports the number of orders read, whether they were sent, held back or cut off by
            // an exception.
            return "StatusDescription: 200 OK,  Retorno: " + rowsAffected + " CKs6 transmitidas com sucesso.";
        }
    }
}
