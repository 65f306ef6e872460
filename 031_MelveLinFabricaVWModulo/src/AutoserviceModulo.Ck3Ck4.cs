/*
 * Builds the SQL for the CK3 invoice interface, reads and prepares the part items of one invoice,
 * and sends cancellations through the CK4 interface of the VW Autoservice integration. The CK3
 * query builders only return text. ObterCk3003 runs the item query with the Empresa and Revenda
 * codes from the shared _parametrosAutoService field, so that field must be filled before it is
 * called. TransmitirCk4 fills that field itself, then reads cancelled invoices and cancelled
 * service orders. For each record it writes a pending detailed-log row, sends the record alone as
 * JSON through TransmitirNotaFiscal and passes the response to LogsAutoService. The CK4 last-send
 * date moves forward only after a run that found at least one record and threw nothing before that
 * step.
 */
using MelveLin.DTO.Models.Fabrica.VW;

using Newtonsoft.Json;

using RestSharp;

using System.Linq.Expressions;
using System.Security.Cryptography;

using MelveLin.DTO.Models.SisLog;
using MelveLin.Utils.CNPComponentes;
using MelveLin.ExceptionManager;
using MelveLin.DTO.Models.Seguranca;
using MelveLin.DTO.Models.Fabrica.VW.Ck91;
using MelveLin.DTO.Models.Fabrica;
using System;
using MelveLin.DTO.Models.Geral.Fabrica;
using MelveLin.Geral.Modulos.Fabricas;
using System.Linq;
using System.Collections.Generic;
using System.Xml.Serialization;
using Microsoft.IdentityModel.Tokens;
using MelveLin.Infra.Modulos;

namespace MelveLin.Fabrica.VW.Modulo
{
    public partial class AutoserviceModulo : MelveLin.Infra.Modulos.BaseModulo
    {
        /// <summary>
        /// Reads the part items of one invoice, identified by number, series, transaction type and
        /// counter, and prepares each row for sending. Empresa and Revenda come from
        /// _parametrosAutoService, not from the arguments, so that field must already be loaded.
        /// When no row comes back, an error is logged under process code 99 and the empty list is
        /// still returned, so the caller gets an empty list rather than an exception.
        /// </summary>
        private List<Ck3003> ObterCk3003(string nroNotaFiscal, string serie, string tipoTransacao, int? contador)
        {
            var query = ObterQueryCk3003();

            var lista = new List<Ck3003>();

            // The nullable contador is bound as given. The query tests FMI.CONTADOR = :Contador,
            // and a SQL comparison with null matches no row, so a null counter always ends in the
            // error-log branch below.
            lista = DbContext.ObterLista<Ck3003>(query, new
            {
                CodEmpresa = _parametrosAutoService.Empresa,
                CodRevenda = _parametrosAutoService.Revenda,
                NroNotaFiscal = nroNotaFiscal,
                SerieNotaFiscal = serie,
                TipoTransacao = tipoTransacao,
                Contador = contador
            });

            if (lista.Any())
            {
                foreach (var reg in lista)
                {
                    // The query coalesces every amount to 0, so the net value is normally present.
                    // Only a present value is passed through Trunca(2); a null value stays null.
                    if (reg.ValorTotalLiquidoPeca.HasValue)
                    {
                        reg.ValorTotalLiquidoPeca = reg.ValorTotalLiquidoPeca.Value.Trunca(2);
                    }

                    // CodigoPromocional always ends up as a non-null list. It is empty when
                    // CodPromocional is null or empty; otherwise it holds one entry per
                    // comma-separated piece. The query's MAX yields at most one code per item, so
                    // more than one entry appears only if a stored code itself contains commas.
                    // Split keeps any spaces around each piece.
                    var codProm = new List<string>();
                    reg.CodigoPromocional = new List<string>();
                    if (!string.IsNullOrEmpty(reg.CodPromocional))
                    {
                        codProm = reg.CodPromocional.Split(',').ToList();
                    }
                    reg.CodigoPromocional = codProm;

                }
            }
            else
            {
                _gerFabricasModulo.GravarLogErro(_gerFabricasModulo.ParseToSisLogBaseModel(Convert.ToInt32(_parametrosAutoService.Empresa), Convert.ToInt32(_parametrosAutoService.Revenda), EnumListaProcessos.IntegracaoAutoserviceVW, 99, $"Erro ao preencher Ck3003"));
            }

            return lista;
        }

        /// <summary>
        /// Builds the CK3 header query as two SELECTs with the same columns. The first branch picks
        /// finalized sales invoices of subtype N or I, from a department identified as B, that have
        /// at least one item and were processed on or after UltEnvioCk3. The second branch drops
        /// the date test and instead requires a CK3 detailed-log row in situation N or P, so such
        /// invoices are picked up again however old they are.
        /// </summary>
        private string ObterQueryCk3001()
        {
            // Only the dialect name passed to CNPUtils.DataHoraPSql depends on the database. The
            // rest of the text, including the ':' parameter markers, is the same for both.
            var database = DbContext.IsSqlServer() ? "SQLSERVER" : "ORACLE";

            // The cut-off date is written into the SQL text as a literal, not bound as a
            // parameter. When UltEnvioCk3 is null, DateTime.Now is used, so the first branch then
            // finds only invoices processed from this moment on. CpfCnpj adds the company number
            // and the personal number, each taken as 0 when its row is missing. For example, a
            // client with only CPF 123 gives '123', and a client with neither gives '0'. Going
            // through NUMERIC drops any leading zeros. Indicador maps any FISJUR other than F or
            // J, null included, to E.
            var query = @"SELECT    VWB.NUMERO_DN           AS NumeroDn, 
                                    FMC.NUMERO_NOTA_FISCAL  AS NroNotaFiscal, 
                                    FMC.SERIE_NOTA_FISCAL   AS SerieNotaFiscal, 
                                    FMC.DTA_PROCESSAMENTO   AS DtEmissaoNotaFiscal, 
                                    LANRERIA.FONTE_PAGADORA_AUTOSERVICE AS FontePagadora, 
                                    FMC.TOT_MERCADORIA      AS TotalPecas, 
                                    FCC.NOME                AS NomeCliente, 
                                    CASE
                                        WHEN FCC.FISJUR = 'F' THEN 'F'
                                        WHEN FCC.FISJUR = 'J' THEN 'J'
                                        ELSE 'E' 
                                    END AS Indicador, -- F Identifica o tipo de cliente como pessoa física, J Identifica o tipo de cliente como pessoa Jurídica, E Identifica o tipo de cliente como estrangeiro
                                    CAST(COALESCE(CAST(FPJ.CGC AS NUMERIC(14)),0) + COALESCE(FPF.CPF,0) AS VARCHAR(18)) AS CpfCnpj, 
                                    FCC.LOGRADOURO_ENTREGA  AS Endereco, 
                                    FCC.NUMERO_ENTREGA      AS Numero, 
                                    FCC.COMPLEMENTO_ENTREGA AS Complemento,
			                        FCC.CLIENTE             AS CodCliente,
			                        FMC.CONTATO             AS CodContato,
			                        FMC.CONTADOR		    AS Contador,
                                    FMC.TIPO_TRANSACAO      AS  TipoTransacao   
                            FROM FAT_MOVIMENTO_CAPA FMC
                                INNER JOIN VWB_PARAMETRO VWB ON (FMC.EMPRESA = VWB.EMPRESA AND   FMC.REVENDA = VWB.REVENDA)
                                INNER JOIN GER_DEPARTAMENTO GD ON (GD.EMPRESA = FMC.EMPRESA AND GD.DEPARTAMENTO =  FMC.DEPARTAMENTO AND GD.REVENDA  = FMC.REVENDA ) 
                                INNER JOIN FAT_TIPO_TRANSACAO FTT ON (FMC.TIPO_TRANSACAO = FTT.TIPO_TRANSACAO) 
                                INNER JOIN FAT_CLIENTE FCC ON (FCC.CLIENTE = FMC.CLIENTE)
                                LEFT OUTER JOIN FAT_PESSOA_FISICA  FPF ON (FCC.CLIENTE = FPF.CLIENTE)                                                            
                                LEFT OUTER JOIN FAT_PESSOA_JURIDICA FPJ ON (FCC.CLIENTE = FPJ.CLIENTE)          
			                    INNER JOIN FAT_CATEGORIA_CLIENTE LANRERIA ON ( FCC.CATEGORIA  = LANRERIA.CATEGORIA) 
                            WHERE FMC.EMPRESA = :CodEmpresa AND FMC.REVENDA = :CodRevenda
                                AND FMC.STATUS = 'F'
                                AND FTT.TIPO = 'S'
                                AND FTT.SUBTIPO_TRANSACAO IN ('N','I')
                                AND GD.IDENTIFICACAO IN ('B') 
                                AND (EXISTS    (SELECT 1 
                                                FROM FAT_MOVIMENTO_ITEM FMI
                                                WHERE FMC.EMPRESA = FMI.EMPRESA
                                                  AND FMC.REVENDA = FMI.REVENDA
                                                  AND FMC.NUMERO_NOTA_FISCAL = FMI.NUMERO_NOTA_FISCAL
                                                  AND FMC.SERIE_NOTA_FISCAL = FMI.SERIE_NOTA_FISCAL
                                                  AND FMC.TIPO_TRANSACAO = FMI.TIPO_TRANSACAO
                                                  AND FMC.CONTADOR = FMI.CONTADOR))
                                AND (FMC.DTA_PROCESSAMENTO >= " + CNPUtils.DataHoraPSql((_parametrosAutoService.UltEnvioCk3 != null ? _parametrosAutoService.UltEnvioCk3 : DateTime.Now), database) + " )";

            // With RetransmissaoCK3 equal to 'N', invoices already logged as sent (CK3 situation
            // S) are excluded; any other value, null included, lets them be sent again. This text
            // must be appended here, before UNION, because it extends the WHERE of the first
            // branch only. The same text is appended again after the second branch so that both
            // halves apply it.
            if (_parametrosAutoService.RetransmissaoCK3 == "N")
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
                                                AND SLD.INTERFACE = 'CK3'
                                                AND SLD.SITUACAO = 'S')) ";
            }

            // UNION removes duplicates. An invoice that meets both branches, meaning it was
            // processed on or after the last-send date and also has an 'N' or 'P' CK3 log row,
            // comes back once, so it is read and sent once.
            query += " UNION ";

            // The second branch uses the same joins and filters as the first, except that the date
            // test is replaced by the EXISTS on a CK3 log row in situation N or P. Its column list
            // and column order must stay identical to the first branch for the UNION to be valid.
            query += @"SELECT    VWB.NUMERO_DN           AS NumeroDn, 
                                    FMC.NUMERO_NOTA_FISCAL  AS NroNotaFiscal, 
                                    FMC.SERIE_NOTA_FISCAL   AS SerieNotaFiscal, 
                                    FMC.DTA_PROCESSAMENTO   AS DtEmissaoNotaFiscal, 
                                    LANRERIA.FONTE_PAGADORA_AUTOSERVICE AS FontePagadora, 
                                    FMC.TOT_MERCADORIA      AS TotalPecas, 
                                    FCC.NOME                AS NomeCliente, 
                                    CASE
                                        WHEN FCC.FISJUR = 'F' THEN 'F'
                                        WHEN FCC.FISJUR = 'J' THEN 'J'
                                        ELSE 'E' 
                                    END AS Indicador, -- F Identifica o tipo de cliente como pessoa física, J Identifica o tipo de cliente como pessoa Jurídica, E Identifica o tipo de cliente como estrangeiro
                                    CAST(COALESCE(CAST(FPJ.CGC AS NUMERIC(14)),0) + COALESCE(FPF.CPF,0) AS VARCHAR(18)) AS CpfCnpj, 
                                    FCC.LOGRADOURO_ENTREGA  AS Endereco, 
                                    FCC.NUMERO_ENTREGA      AS Numero, 
                                    FCC.COMPLEMENTO_ENTREGA AS Complemento,
			                        FCC.CLIENTE             AS CodCliente,
			                        FMC.CONTATO             AS CodContato,
			                        FMC.CONTADOR		    AS Contador,
                                    FMC.TIPO_TRANSACAO      AS  TipoTransacao   
                            FROM FAT_MOVIMENTO_CAPA FMC
                                INNER JOIN VWB_PARAMETRO VWB ON (FMC.EMPRESA = VWB.EMPRESA AND   FMC.REVENDA = VWB.REVENDA)
                                INNER JOIN GER_DEPARTAMENTO GD ON (GD.EMPRESA = FMC.EMPRESA AND GD.DEPARTAMENTO =  FMC.DEPARTAMENTO AND GD.REVENDA  = FMC.REVENDA ) 
                                INNER JOIN FAT_TIPO_TRANSACAO FTT ON (FMC.TIPO_TRANSACAO = FTT.TIPO_TRANSACAO) 
                                INNER JOIN FAT_CLIENTE FCC ON (FCC.CLIENTE = FMC.CLIENTE)
                                LEFT OUTER JOIN FAT_PESSOA_FISICA  FPF ON (FCC.CLIENTE = FPF.CLIENTE)                                                            
                                LEFT OUTER JOIN FAT_PESSOA_JURIDICA FPJ ON (FCC.CLIENTE = FPJ.CLIENTE)          
			                    INNER JOIN FAT_CATEGORIA_CLIENTE LANRERIA ON ( FCC.CATEGORIA  = LANRERIA.CATEGORIA) 
                            WHERE FMC.EMPRESA = :CodEmpresa AND FMC.REVENDA = :CodRevenda
                                AND FMC.STATUS = 'F'
                                AND FTT.TIPO = 'S'
                                AND FTT.SUBTIPO_TRANSACAO IN ('N','I')
                                AND GD.IDENTIFICACAO IN ('B') 
                                AND (EXISTS    (SELECT 1 
                                                FROM FAT_MOVIMENTO_ITEM FMI
                                                WHERE FMC.EMPRESA = FMI.EMPRESA
                                                  AND FMC.REVENDA = FMI.REVENDA
                                                  AND FMC.NUMERO_NOTA_FISCAL = FMI.NUMERO_NOTA_FISCAL
                                                  AND FMC.SERIE_NOTA_FISCAL = FMI.SERIE_NOTA_FISCAL
                                                  AND FMC.TIPO_TRANSACAO = FMI.TIPO_TRANSACAO
                                                  AND FMC.CONTADOR = FMI.CONTADOR))
                                AND (EXISTS (SELECT 1 
                                                FROM SIS_LOG_DETALHADO SLD 
                                                WHERE FMC.EMPRESA = SLD.EMPRESA 
                                                  AND FMC.REVENDA = SLD.REVENDA 
                                                  AND FMC.NUMERO_NOTA_FISCAL = SLD.NUMERO_NOTA_FISCAL 
                                                  AND FMC.SERIE_NOTA_FISCAL  = SLD.SERIE_NOTA_FISCAL 
                                                  AND FMC.TIPO_TRANSACAO  = SLD.TIPO_TRANSACAO 
                                                  AND FMC.CONTADOR = SLD.CONTADOR 
                                                  AND SLD.INTERFACE = 'CK3'
                                                  AND SLD.SITUACAO  IN ('N','P')))";

            // Applies the same exclusion to the second branch. When RetransmissaoCK3 is 'N', an
            // invoice that has both an N or P row and an S row is therefore dropped.
            if (_parametrosAutoService.RetransmissaoCK3 == "N")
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
                                                AND SLD.INTERFACE = 'CK3'
                                                AND SLD.SITUACAO = 'S')) ";
            }

            return query;
        }

        /// <summary>
        /// Builds the contact query for one client, bound by :CodCliente. Each phone is the area
        /// code and number joined with CONCAT, and each phone and e-mail carries its own contact
        /// and survey consent flags. The comercial phone and its flags come from FAT_PESSOA_FISICA
        /// through a LEFT JOIN, so they are null for a client with no row there, while the rest of
        /// the row is still returned.
        /// </summary>
        private string ObterQueryCk3002()
        {
            var query = @"SELECT FCC.BAIRRO_ENTREGA					            AS Bairro, 
                               FCC.MUNICIPIO_ENTREGA					        AS Municipio, 
                               FCC.UF_ENTREGA							        AS UF, 
                               FCC.CEP_ENTREGA							        AS CEP, 
                               CONCAT(FCC.DDD_TELEFONE, FCC.TELEFONE)		    AS TelefoneResidencial, 
                               FCC.TELEFONE_ACEITA_CONTATO					    AS AutorizaContatoTelRes,
                               FCC.TELEFONE_ACEITA_PESQUISA					    AS AutorizaPesquisaTelRes,
                               CONCAT(FCC.DDD_CELULAR, FCC.CELULAR)			    AS TelefoneCelular, 
                               FCC.CELULAR_ACEITA_CONTATO					    AS AutorizaContatoCelular,
                               FCC.CELULAR_ACEITA_PESQUISA					    AS AutorizaPesquisaCelular,
                               CONCAT(FPF.DDD_COMERCIAL, FPF.TELEFONE_COMERCIAL) AS TelefoneComercial, 
                               FPF.COMERCIAL_ACEITA_CONTATO					    AS AutorizaContatoTelComer,
                               FPF.COMERCIAL_ACEITA_PESQUISA				    AS AutorizaPesquisaTelComer,
                               FCC.E_MAIL_CASA							        AS EmailPessoal,
                               FCC.E_MAIL_CASA_ACEITA_CONTATO				    AS AutorizaContatoEmailPes,
                               FCC.E_MAIL_CASA_ACEITA_PESQUISA				    AS AutorizaPesquisaEmailPes,
                               FCC.E_MAIL_TRABALHO							    AS EmailTrabalho,
                               FCC.E_MAIL_TRAB_ACEITA_CONTATO				    AS AutorizaContatoEmailTrab,
                               FCC.E_MAIL_TRAB_ACEITA_PESQUISA				    AS AutorizaPesquisaEmailTrab  
                        FROM FAT_CLIENTE FCC
                        LEFT OUTER JOIN FAT_PESSOA_FISICA  FPF ON (FCC.CLIENTE = FPF.CLIENTE)
                          WHERE FCC.CLIENTE = :CodCliente";

            return query;
        }

        /// <summary>
        /// Builds the item query for one invoice, keyed by company, Revenda, number, series,
        /// transaction type and counter. The net value is the item total minus discount, PIS and
        /// COFINS substitution, IRRF discount and CSLL, with each null taken as 0. For example, a
        /// total of 100 with a discount of 10, PIS of 1.5 and the rest null gives 100 - 11.5 =
        /// 88.5. CodPromocional is the highest manufacturer code among the promotions for that
        /// stock item whose start and end dates include the invoice's entry/exit date, both ends
        /// inclusive. It is null when no promotion matches.
        /// </summary>
        private string ObterQueryCk3003()
        {
            var query = @"SELECT PIE.ITEM_ESTOQUE_PUB   AS NumeroPeca,
	                        PIE.DES_ITEM_ESTOQUE        AS DescricaoPeca, 
	                        FMI.QUANTIDADE              AS QuantidadePeca, 
	                        (COALESCE(FMI.VAL_TOTAL_NOTA_ITEM,0) - (COALESCE(FMI.VAL_DESCONTO,0) + COALESCE(FMI.VAL_PIS_SUBTRIBUTARIA,0) + COALESCE(FMI.VAL_COFINS_SUBST_TRIBUTARIA,0) + COALESCE(FMI.VAL_DESCONTO_IRRF,0) + COALESCE(FMI.VAL_CSLL,0) )) AS ValorTotalLiquidoPeca, 
                          (SELECT MAX(PPR.CODIGO_FABRICANTE)
		                    FROM PEC_ITEM_PROMOCAO PIP
			                    INNER JOIN PEC_PROMOCAO PPR ON PIP.EMPRESA = PPR.EMPRESA AND PIP.REVENDA = PPR.REVENDA AND PIP.PROMOCAO = PPR.PROMOCAO
		                    WHERE FMI.EMPRESA = PIP.EMPRESA AND FMI.REVENDA = PIP.REVENDA
                              AND FMI.ITEM_ESTOQUE = PIP.ITEM_ESTOQUE
                              AND (FMC.DTA_ENTRADA_SAIDA >= PPR.DTA_INICIO AND FMC.DTA_ENTRADA_SAIDA <= PPR.DTA_FIM)
                              AND EXISTS (SELECT 1
					                      FROM GER_DEPARTAMENTO DEP
					                      WHERE FMC.EMPRESA = DEP.EMPRESA AND FMC.REVENDA = DEP.REVENDA AND FMC.DEPARTAMENTO = DEP.DEPARTAMENTO)
		                    ) AS CodPromocional 
                        FROM FAT_MOVIMENTO_ITEM FMI
	                        INNER JOIN PEC_ITEM_ESTOQUE PIE ON PIE.ITEM_ESTOQUE = FMI.ITEM_ESTOQUE AND PIE.EMPRESA = FMI.EMPRESA
                            INNER JOIN FAT_MOVIMENTO_CAPA FMC ON (FMI.EMPRESA = FMC.EMPRESA AND FMI.EMPRESA = FMC.EMPRESA
                                                                       AND FMI.REVENDA = FMC.REVENDA AND FMI.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL
                                                                       AND FMI.SERIE_NOTA_FISCAL = FMC.SERIE_NOTA_FISCAL
                                                                       AND FMI.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO AND FMI.CONTADOR = FMC.CONTADOR)
                        WHERE FMI.EMPRESA = :CodEmpresa 
                            AND FMI.REVENDA = :CodRevenda 
                            AND FMI.NUMERO_NOTA_FISCAL = :NroNotaFiscal 
                            AND FMI.SERIE_NOTA_FISCAL = :SerieNotaFiscal
                            AND FMI.TIPO_TRANSACAO =  :TipoTransacao
                            AND FMI.CONTADOR = :Contador";

            return query;
        }

        #region CK4
        /// <summary>
        /// Solicita o envio do CK4.
        /// </summary>
        /// <param name="dados">Dados.</param>
        /// <returns>Retorno.</returns>
        public string TransmitirCk4(DadosFabricaModel dados)
        {
            // Sucesso
            int retorno = 0;

            // retorno counts records found, not records accepted. Each list's full size is added
            // before any transmission, so a failure partway through still leaves those counts in
            // the returned text. tipoRequisicao is passed unchanged to every TransmitirNotaFiscal
            // call in both loops.
            string tipoRequisicao = "ck4";

            // Everything runs inside one try. Any exception, including the BeltaroException for a
            // disabled interface, is logged through GravarLogErro under process code 99, and the
            // method still returns normally. An exception in the invoice loop also skips the
            // service-order loop and the last-send update.
            try
            {
                // Loads the parameters into the shared _parametrosAutoService field. Later steps
                // here read that field, for example UsuariosSuporteCk4 for each log row, so this
                // call must come first.
                _parametrosAutoService = ObterParametros(dados);

                // Valida se a Interface está habilitada
                if (!ValidaAutoservice(AutoserviceOperacoes.CK4))
                {
                    // The 412 status carried by this exception does not reach the caller. The
                    // catch below logs it, and the method returns the usual text with a count of
                    // 0.
                    throw new BeltaroException($"AutoService {AutoserviceOperacoes.CK4} não habilitada", null, 412);
                }

                // Cancelled invoices are read with the Empresa and Revenda from dados, not from
                // the loaded parameters.
                var sql = ObterQueryNotasFiscaisCanceladas();

                var listaCk4001NotasFiscais =
                    DbContext.ObterLista<Ck4001TipoNotaFiscal>(
                        sql, new { CodEmpresa = dados.Empresa, CodRevenda = dados.Revenda });

                if (listaCk4001NotasFiscais.Any())
                {
                    retorno += listaCk4001NotasFiscais.Count;

                    foreach (var ck4Atual in listaCk4001NotasFiscais)
                    {
                        // The log row is written with situation N and a temporary message before
                        // sending, so a record of the attempt exists even if the transmission
                        // throws. The same model is later passed to LogsAutoService together with
                        // the response.
                        var logDetalhado = new LogDetalhadoModel()
                        {
                            Empresa = dados.Empresa,
                            Revenda = dados.Revenda,
                            Interface = "CK4",
                            Contador = ck4Atual.Contador,
                            NroNf = Convert.ToInt64(ck4Atual.NroNotaFiscal),
                            SerieNf = ck4Atual.SerieNotaFiscal,
                            Situacao = "N",
                            UsuarioNotificacao = _parametrosAutoService.UsuariosSuporteCk4,
                            TipoTransacao = ck4Atual.TpTransacao,
                            MsgRetorno = "Registro Temporário, não transmitido"
                        };

                        RegistrarLogDetalhado(logDetalhado);

                        // Dates arrive as text and are parsed with the _usDtfi format information.
                        // They are then rewritten as ddMMyyyyHHmm: day, month, four-digit year,
                        // hour and minute, with no separators. A null or empty value is left as it
                        // is.
                        if (!string.IsNullOrEmpty(ck4Atual.DataEmissaoNotaFiscal))
                        {
                            ck4Atual.DataEmissaoNotaFiscal = Convert.ToDateTime(ck4Atual.DataEmissaoNotaFiscal, _usDtfi).ToString("ddMMyyyyHHmm");
                        }

                        if (!string.IsNullOrEmpty(ck4Atual.DtCancelamento))
                        {
                            ck4Atual.DtCancelamento = Convert.ToDateTime(ck4Atual.DtCancelamento, _usDtfi).ToString("ddMMyyyyHHmm");
                        }

                        // Each cancellation is sent on its own, wrapped in a one-element
                        // ListaCk4001, so every record gets its own request and its own response.
                        var objeto = JsonConvert.SerializeObject(new CancelamentoNotaFiscalModel()
                        {
                            ListaCk4001 = new List<Ck4001TipoNotaFiscal>() { ck4Atual }
                        });

                        var response = TransmitirNotaFiscal(dados, tipoRequisicao, objeto, ck4Atual.NroNotaFiscal.ToString(), EnumListaOperacoesIntegracaoAutoserviceVw.CK4);

                        // This call differs from the one in the service-order loop only in its
                        // third argument: true here, false there.
                        LogsAutoService(logDetalhado, response, true, false);

                    }
                }

                // Cancelled service orders are handled after the invoices, with the same steps:
                // count, write the log row, convert the dates and send.
                var sqlOs = ObterQueryOrdemServicoCanceladas();

                var listaCk4001Os =
                    DbContext.ObterLista<Ck4001TipoOrdemServico>(
                        sqlOs, new { CodEmpresa = dados.Empresa, CodRevenda = dados.Revenda });

                if (listaCk4001Os.Any())
                {
                    retorno += listaCk4001Os.Count;

                    foreach (var ck4Atual in listaCk4001Os)
                    {
                        // Service-order log rows carry NroOs and Contato in place of the invoice
                        // number, series, counter and transaction type.
                        var logDetalhado = new LogDetalhadoModel()
                        {
                            Empresa = dados.Empresa,
                            Revenda = dados.Revenda,
                            Interface = "CK4",
                            NroOs = Convert.ToInt64(ck4Atual.NumeroOrdemServico),
                            Contato = ck4Atual.Contato,
                            Situacao = "N",
                            UsuarioNotificacao = _parametrosAutoService.UsuariosSuporteCk4,
                            MsgRetorno = "Registro Temporário, não transmitido"
                        };

                        RegistrarLogDetalhado(logDetalhado);

                        if (!string.IsNullOrEmpty(ck4Atual.DataAberturaOrdemServico))
                        {
                            ck4Atual.DataAberturaOrdemServico = Convert.ToDateTime(ck4Atual.DataAberturaOrdemServico, _usDtfi).ToString("ddMMyyyyHHmm");
                        }

                        // DtFechamento is the only date forced to an empty string when it is
                        // missing, so an open order sends "" for it. The other dates keep their
                        // null or empty value.
                        if (!string.IsNullOrEmpty(ck4Atual.DtFechamento))
                        {
                            ck4Atual.DtFechamento = Convert.ToDateTime(ck4Atual.DtFechamento, _usDtfi).ToString("ddMMyyyyHHmm");
                        }
                        else
                        {
                            ck4Atual.DtFechamento = string.Empty;
                        }

                        if (!string.IsNullOrEmpty(ck4Atual.DtCancelamento))
                        {
                            ck4Atual.DtCancelamento = Convert.ToDateTime(ck4Atual.DtCancelamento, _usDtfi).ToString("ddMMyyyyHHmm");
                        }

                        var objeto = JsonConvert.SerializeObject(new CancelamentoNotaFiscalServicoModel()
                        {
                            ListaCk4001 = new List<Ck4001TipoOrdemServico>() { ck4Atual }
                        });

                        // NumeroOrdemServico is passed as the identifying number, in the position
                        // where the invoice loop passes the invoice number.
                        var response =
                            TransmitirNotaFiscal(
                                dados,
                                tipoRequisicao,
                                objeto,
                                ck4Atual.NumeroOrdemServico,
                                EnumListaOperacoesIntegracaoAutoserviceVw.CK4);

                        LogsAutoService(logDetalhado, response, false, false);
                    }
                }

                // The CK4 last-send date moves only when at least one record was found and no
                // exception was thrown before this point. A run that finds nothing leaves the date
                // unchanged.
                if (listaCk4001NotasFiscais.Any() || listaCk4001Os.Any())
                {
                    AlterarDataUltimoEnvio(AutoserviceOperacoes.CK4);
                }
            }
            catch (Exception ex)
            {
                _gerFabricasModulo.GravarLogErro(_gerFabricasModulo.ParseToSisLogBaseModel(Convert.ToInt32(dados.Empresa), Convert.ToInt32(dados.Revenda), EnumListaProcessos.IntegracaoAutoserviceVW, 99, "TransmitirCK4 - " + ex.Message), ex);
            }

            // The text always reports 200 OK and calls the counted records successful, whether
            // they were accepted, rejected or the run stopped on an exception.
            return
                $"StatusDescription: 200 OK,  Retorno: {retorno} CKs4 transmitidas com sucesso.";
        }
        #endregion
    }
}
