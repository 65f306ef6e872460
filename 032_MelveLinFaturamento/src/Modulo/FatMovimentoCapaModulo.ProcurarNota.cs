/*
 * Reads and writes rows of FAT_MOVIMENTO_CAPA, most of them found by the six-part key of empresa,
 * revenda, numero da nota, serie, tipo de transacao and contador. It copies a header row into
 * another revenda, reads and sets the DRARORO_IVV signature ids and sent flag, looks up contato,
 * hands out the next invoice number kept in GER_NUMERADOR, and searches entry invoices through
 * optional filters. Each method builds SQL text with ":" named parameters and hands it to
 * DbContext with an anonymous object or a model whose property names match those parameters, many
 * of them inside a caller's transaction. Only ClonarNotaCapa also writes a change-log entry
 * through _funcoesGerais.
 */
using MelveLin.Infra.Interfaces;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Geral;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;
using MelveLin.DTO.Interfaces.Faturamento;
using MelveLin.DTO.Interfaces.Oficina;
using System;
using System.Data;
using System.Data.Common;
using MelveLin.ExceptionManager;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Faturamento.Modulo
{
    public partial class FatMovimentoCapaModulo : BaseModulo, IFatMovimentoCapaModulo
    {
        /// <summary>
        /// Copies one header row on the server with INSERT ... SELECT, changing only REVENDA,
        /// OPERACAO and, when asked, FATOPERACAO; the model loaded first is used only for the
        /// FATOPERACAO fallback and the change log, not for the inserted values.
        /// </summary>
        public void ClonarNotaCapa(int novaRevenda, int novaOperacao, int novaFatOperacao, int empresa, int revenda, long numeroNotaFiscal, string serieNotaFiscal, string tipoTransacao, int contador, DbTransaction transaction = null)
        {

            // Any positive novaFatOperacao only asks for a fresh number: the given value is
            // replaced by the one BuscaProximoNumero returns for FAT_OPERACAO, e.g. 1 in, 57
            // stored. Zero or a negative value keeps the source row's FATOPERACAO in the SQL.
            if (novaFatOperacao > 0)
            {
                novaFatOperacao = _funcoesGerais.BuscaProximoNumero(empresa, novaRevenda, "FAT_OPERACAO", "OPERCAO", 1, "", 0);
            }

            // Loads the source row by its original revenda before the insert, so the logged model
            // reflects the values the copy was made from.
            var param = RetornaFatMovimentoCapa(empresa, revenda, numeroNotaFiscal, serieNotaFiscal, tipoTransacao, contador, transaction);
            FatMovimentoCapaDadosModel registroApos = param;
            registroApos.Revenda = novaRevenda;
            registroApos.Operacao = novaOperacao;
            // For novaFatOperacao 0 the logged FATOPERACAO falls back to the source value,
            // matching what the SELECT below copies.
            registroApos.Fatoperacao = novaFatOperacao != 0 ? novaFatOperacao : param.Fatoperacao;

            // Columns missing from this list are not copied, so the new row gets the table's
            // defaults for them; every other key column keeps the source value, so the copy
            // differs from the source only in REVENDA.
            var query = @"INSERT INTO FAT_MOVIMENTO_CAPA (
                        EMPRESA, REVENDA, 
                        NUMERO_NOTA_FISCAL, SERIE_NOTA_FISCAL, 
                        TIPO_TRANSACAO, CONTADOR, 
                        DTA_DOCUMENTO, DTA_ENTRADA_SAIDA, 
                        MODALIDADE, VIA_TRANSPORTE, 
                        CLIENTE, DEPARTAMENTO, 
                        TOT_MERCADORIA, TOT_NOTA_FISCAL, 
                        VAL_ICMS, TOT_IPI, 
                        VAL_BASE_IPI, VAL_SEGURO, 
                        VALDESCONTO, VAL_BASE_ICMS, 
                        VAL_BASE_ICM_RETIDO, VAL_ICMS_RETIDO, 
                        STATUS, OPERACAO, USUARIO, 
                        VAL_HOLDBACK, VAL_CONTRIBUICAO, 
                        REVENDA_COMPROMISSO, FATOPERACAO, 
                        PREVISAO, NFE_CHAVE_ACESSO, TIPO_NF 
                        )
                        SELECT EMPRESA, :novaRevenda AS REVENDA, 
                        NUMERO_NOTA_FISCAL, SERIE_NOTA_FISCAL, 
                        TIPO_TRANSACAO, CONTADOR, 
                        DTA_DOCUMENTO, DTA_ENTRADA_SAIDA, 
                        MODALIDADE, VIA_TRANSPORTE, 
                        CLIENTE, DEPARTAMENTO, 
                        TOT_MERCADORIA, TOT_NOTA_FISCAL, 
                        VAL_ICMS, TOT_IPI, 
                        VAL_BASE_IPI, VAL_SEGURO, 
                        VALDESCONTO, VAL_BASE_ICMS, 
                        VAL_BASE_ICM_RETIDO, VAL_ICMS_RETIDO, 
                        STATUS, :novaOperacao AS OPERACAO, USUARIO, 
                        VAL_HOLDBACK, VAL_CONTRIBUICAO, REVENDA_COMPROMISSO, ";

            // FATOPERACAO must stay in this position of the SELECT so that it lines up with its
            // place in the INSERT column list in both branches.
            if (novaFatOperacao > 0)
            {
                query += ":novaFatOperacao AS FATOPERACAO, ";
            }
            else
            {
                query += "FATOPERACAO, ";
            }

            // The WHERE uses the original revenda; if no source row matches, the statement inserts
            // nothing and raises no error here.
            query += @"PREVISAO, NFE_CHAVE_ACESSO, TIPO_NF 
                            FROM FAT_MOVIMENTO_CAPA 
                            WHERE EMPRESA = :empresa 
                            AND REVENDA = :revenda 
                            AND NUMERO_NOTA_FISCAL = :numeroNotaFiscal 
                            AND SERIE_NOTA_FISCAL = :serieNotaFiscal 
                            AND TIPO_TRANSACAO = :tipoTransacao 
                            AND CONTADOR = :contador";


            // novaFatOperacao is passed even when the SQL has no :novaFatOperacao, so the same
            // parameter object serves both query shapes.
            DbContext.Execute(query, new { novaRevenda, novaOperacao, novaFatOperacao, empresa, revenda, numeroNotaFiscal, serieNotaFiscal, tipoTransacao, contador }, transaction);

            // The log key is built with the new revenda, and the same model is passed as both the
            // before and after image, with "I" as the operation.
            _funcoesGerais.GravaLogAlteracao(empresa, novaRevenda, "I", "FAT_MOVIMENTO_CAPA", $"{empresa}-{novaRevenda}-{numeroNotaFiscal}-{serieNotaFiscal}-{tipoTransacao}-{contador}", registroApos, registroApos, transaction);
        }
        /// <summary>
        /// Returns the two signature photo ids of one header, aliased to the model's property
        /// names; the key values bind from the matching properties of parametros.
        /// </summary>
        public AssinaturaDRAROROIvvModel ObterAssinaturaDRAROROIvv(FatMovimentoCapaBaseModel parametros, IDbTransaction transaction = null)
        {
            string query = @"Select  DRARORO_IVV_ID_FOTO_ASS_CLIENTE IdAssinaturaCliente,
                                    DRARORO_IVV_ID_FOTO_ASS_REVENDA IdAssinaturaRevenda
                            From FAT_MOVIMENTO_CAPA
                            Where EMPRESA = :Empresa
                                and REVENDA = :Revenda
                                and NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
                                and SERIE_NOTA_FISCAL = :SerieNotaFiscal
                                and TIPO_TRANSACAO = :TipoTransacao
                                and CONTADOR = :Contador";
            return DbContext.Obter<AssinaturaDRAROROIvvModel>(query, parametros, transaction);
        }

        /// <summary>
        /// The flag text comes from CNPUtils.GetSimNao(pEnviado, true) and is interpolated into the
        /// SQL instead of bound; only the key values are parameters.
        /// </summary>
        public void AtualizaDRAROROIvvEnviado(FatMovimentoCapaBaseModel parametros, bool pEnviado, IDbTransaction transaction = null)
        {
            string query = @$"Update FAT_MOVIMENTO_CAPA
                            Set DRARORO_IVV_ENVIADO = '{CNPUtils.GetSimNao(pEnviado, true)}'
                            Where EMPRESA = :Empresa
                                and REVENDA = :Revenda
                                and NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
                                and SERIE_NOTA_FISCAL = :SerieNotaFiscal
                                and TIPO_TRANSACAO = :TipoTransacao
                                and CONTADOR = :Contador";
            DbContext.Execute(query, parametros, transaction);
        }

        public void AtualizaAssinaturaDRAROROIvv(FatMovimentoCapaBaseModel parametros, long pIdFoto, bool pCliente, IDbTransaction transaction = null)
        {
            // pCliente picks the customer column, false the revenda column; the interpolated
            // column name is always one of these two literals.
            string colunaAgreg = pCliente ? "DRARORO_IVV_ID_FOTO_ASS_CLIENTE" : "DRARORO_IVV_ID_FOTO_ASS_REVENDA";
            string query = @$"Update FAT_MOVIMENTO_CAPA
                            Set {colunaAgreg} = :IdFoto
                            Where EMPRESA = :Empresa
                                and REVENDA = :Revenda
                                and NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
                                and SERIE_NOTA_FISCAL = :SerieNotaFiscal
                                and TIPO_TRANSACAO = :TipoTransacao
                                and CONTADOR = :Contador";
            // An anonymous object is built because the photo id is not a property of the base
            // model and must bind as :IdFoto.
            DbContext.Execute(query, new
            {
                parametros.Empresa,
                parametros.Revenda,
                parametros.NumeroNotaFiscal,
                parametros.SerieNotaFiscal,
                parametros.TipoTransacao,
                parametros.Contador,
                IdFoto = pIdFoto
            }, transaction);
        }

        /// <summary>
        /// Reads the CONTATO column of one header as a long scalar.
        /// </summary>
        public long ObterContato(FatMovimentoCapaBaseModel parametros, IDbTransaction transaction = null)
        {
            string query = @"Select CONTATO
                            From FAT_MOVIMENTO_CAPA
                            Where EMPRESA = :Empresa
                                and REVENDA = :Revenda
                                and NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
                                and SERIE_NOTA_FISCAL = :SerieNotaFiscal
                                and TIPO_TRANSACAO = :TipoTransacao
                                and CONTADOR = :Contador";
            return DbContext.ObterScalar<long>(query, parametros, transaction);
        }
        /// <summary>
        /// Lists the keys of every header in this empresa and revenda with the given contato; this
        /// method takes no transaction argument.
        /// </summary>
        public List<FatMovimentoCapaModel> ObterFatMovimentoCapaViaContato(int empresa, int revenda, long contato)
        {
            var sql = @"SELECT
                                EMPRESA Empresa,
                                REVENDA Revenda,
                                NUMERO_NOTA_FISCAL NumeroNotaFiscal,
                                SERIE_NOTA_FISCAL SerieNotaFiscal,
                                TIPO_TRANSACAO TipoTransacao,
                                CONTATO Contato,
                                CONTADOR Contador
                            FROM
                                FAT_MOVIMENTO_CAPA
                            WHERE
                                EMPRESA = :Empresa
                            AND REVENDA = :Revenda
                            AND CONTATO = :Contato
                            ";
            return DbContext.ObterLista<FatMovimentoCapaModel>(sql, new { empresa, revenda, contato });
        }

        /// <summary>
        /// Hands out the next invoice number from a GER_NUMERADOR row keyed by empresa, revenda,
        /// NUMERADOR 'FAT_MOVIMENTO_CAPA' and a TABELA name built from a prefix and the form code;
        /// scan 'S' uses the scan prefix, any other char the plain one. E.g. codFormulario 3 with
        /// scan 'N' uses TABELA "NUMERO_NOTA_3".
        /// </summary>
        public long BuscaNumeroNF(int empresa, int revenda, int codFormulario, char scan = 'N')
        {
            string strAuxNomeTabela = "";
            if (scan == 'S')
            {
                strAuxNomeTabela = "NUMERO_NOTA_SCAN_";
            }
            else
            {
                strAuxNomeTabela = "NUMERO_NOTA_";
            }

            string tabela = "FAT_MOVIMENTO_CAPA";
            string whereAuxiliar = @" where EMPRESA = :empresa
                     and   REVENDA   = :revenda
                     and   NUMERADOR = :numeradorAux
                     and   TABELA    = :tabela ";
            string sql = "select PROXIMO_NUMERO from GER_NUMERADOR " + whereAuxiliar;
            // PROXIMO_NUMERO holds the next number to give out; a null result means this form has
            // no counter row yet.
            long? numeroAtual = DbContext.ObterScalar<long?>(sql, new { empresa, revenda, numeradorAux = tabela, tabela = strAuxNomeTabela + codFormulario.ToString() });
            if (numeroAtual == null)
            {
                // The positional VALUES list depends on GER_NUMERADOR having exactly these five
                // columns in this order; storing 2 while returning 1 makes the first call yield 1
                // and the next yield 2.
                sql = "INSERT INTO GER_NUMERADOR VALUES (:empresa, :revenda, :numeradorAux, :tabela, 2)";
                // The insert and update statements are run through ObterScalar and their returned
                // value is ignored; none of these calls gets a transaction.
                DbContext.ObterScalar<long?>(sql, new { empresa, revenda, numeradorAux = tabela, tabela = strAuxNomeTabela + codFormulario.ToString() });
                return 1;
            }
            else
            {
                // Increments first and then rereads, returning the value held before the
                // increment: stored 15 becomes 16, 16 is read back, and 15 is returned.
                sql = "UPDATE GER_NUMERADOR set PROXIMO_NUMERO = PROXIMO_NUMERO + 1 " + whereAuxiliar;
                DbContext.ObterScalar<long?>(sql, new { empresa, revenda, numeradorAux = tabela, tabela = strAuxNomeTabela + codFormulario.ToString() });

                sql = "select PROXIMO_NUMERO from GER_NUMERADOR " + whereAuxiliar;
                numeroAtual = DbContext.ObterScalar<long>(sql, new { empresa, revenda, numeradorAux = tabela, tabela = strAuxNomeTabela + codFormulario.ToString() }) - 1;
                return numeroAtual.Value;
            }
        }

        /// <summary>
        /// Lists the totals and tax values of one client's headers with STATUS 'F' whose
        /// transaction type has TIPO 'S', dated on or after dataInicio, together with the type and
        /// subtype of the transaction.
        /// </summary>
        public List<TransacoesSaidaVeiculos> ObterInformacoesTransacoes(int empresa, int revenda, int codCliente, string dataInicio)
        {
            string sql = @"SELECT FTT.TIPO AS Tipo, 
                           FTT.SUBTIPO_TRANSACAO AS SubtipoTransacao, 
                           FMC.NUMERO_NOTA_FISCAL AS NumeroNotaFiscal, 
                           FMC.VALDESCONTO AS ValDesconto,
                           FMC.TOT_SERVICOS AS TotalServicos, 
                           FMC.TOT_MERCADORIA AS TotMercadoria, 
                           FMC.VAL_BASE_PCC AS ValBasePcc,
                           FMC.VAL_CSLL AS ValCsll, 
                           FMC.VAL_COFINS_SUBST_TRIBUTA AS ValCofinsSubstTributa, 
                           FMC.VAL_PIS_SUBST_TRIBUTARIA AS ValPisSubstTributaria,
                           FMC.VAL_IMPOSTO_RENDA AS ValImpostoRenda, 
                           FMC.VAL_FRETE AS ValFrete, 
                           FMC.VAL_SEGURO AS ValSeguro,
                           FMC.VAL_EMBALAGEM AS ValEmbalagem, 
                           FMC.VAL_ENCARGOS_FINANCEIROS AS ValEncargosFinanceiros                           
                    FROM FAT_MOVIMENTO_CAPA FMC,
                         FAT_TIPO_TRANSACAO FTT
                    WHERE FMC.EMPRESA = :empresa
                    AND   FMC.REVENDA = :revenda
                    AND   FMC.DTA_ENTRADA_SAIDA  >= :dataInicio
                    AND   FMC.STATUS         = 'F'
                    AND   FTT.TIPO           = 'S'
                    AND   FTT.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO
                    AND   FMC.CLIENTE = :codCliente ";

            // dataInicio is bound as a string and compared with DTA_ENTRADA_SAIDA, so its format
            // must be one the database can convert to a date.
            var output = DbContext.ObterLista<TransacoesSaidaVeiculos>(sql, new { empresa, revenda, dataInicio, codCliente });
            return output;

        }
        /// <summary>
        /// Builds the filter part of an entry-invoice search from the request, refuses to run with
        /// no filter, and throws when nothing is found; the parameter module is read only to bind
        /// the series and transaction used by the desagregado filter.
        /// </summary>
        public List<ProcurarNotaFiscalEntradaResult> ProcurarNotaFiscalEntrada(ProcurarNotaFiscalEntradaRequest request, IOfiParametroModulo iOfiParametroModulo)
        {
            string sqlWhere = "";
            ObterParametroNotaEntradaModel param = iOfiParametroModulo.ObterParametroNotaEntrada(request.Empresa, request.Revenda);
            // Every filter fragment starts with " and " so that it can be appended after the fixed
            // conditions of either SELECT.
            if (request.SelecionarIndustrializacao == 'S')
            {
                sqlWhere += " and MVC.TIPO_INDUSTRIALIZACAO = '1' ";
            }

            if (request.SelecionarDesagregado == 'S')
            {
                // Keeps only headers with contador 0 whose number appears as NRO_OS_SERVICO in a
                // VEI_VEICULO_REGISTRO_PECAS row of TIPO 'D' for the same empresa and revenda, in
                // the series and transaction read from the parameters.
                sqlWhere += " and exists(select EMPRESA                         \n                             from VEI_VEICULO_REGISTRO_PECAS VRP \n                            where VRP.NRO_OS_SERVICO = MVC.NUMERO_NOTA_FISCAL  \n                              and VRP.EMPRESA = MVC.EMPRESA             \n                              and VRP.REVENDA_NF_ENTRADA = MVC.REVENDA  \n                              and VRP.TIPO  = 'D'\n                              and MVC.CONTADOR = 0                      \n                              and MVC.SERIE_NOTA_FISCAL = :SerieNfDesagrega\n                              and MVC.TIPO_TRANSACAO = :TransacaoNfDesagrega ) ";
            }

            // TipoNFFrete 0 filters NF_SEMRATEIO 'T' and 1 filters 'R'; any other value adds
            // nothing and so does not count as a filter for the check below.
            if (request.TipoNFFrete != null)
            {
                switch (request.TipoNFFrete)
                {
                    case 0:
                        sqlWhere += " and MVC.NF_SEMRATEIO = 'T' ";
                        break;
                    case 1:
                        sqlWhere += " and MVC.NF_SEMRATEIO = 'R' ";
                        break;
                    default:
                        break;
                }
            }

            if (request.Fornecedor != null)
            {
                sqlWhere += " and MVC.CLIENTE = :Fornecedor ";
            }

            // NroInicial alone matches one number exactly; with NroFinal it becomes an inclusive
            // range; NroFinal without NroInicial is ignored.
            if (request.NroInicial != null)
            {
                if (request.NroFinal != null)
                {
                    sqlWhere += " and MVC.NUMERO_NOTA_FISCAL >= :NroInicial ";
                    sqlWhere += " and MVC.NUMERO_NOTA_FISCAL <= :NroFinal ";
                }
                else
                {
                    sqlWhere += " and MVC.NUMERO_NOTA_FISCAL = :NroInicial ";
                }
            }

            // The request is changed in place so the bound values are the normalized ones: the
            // start drops its time, and the end is set through UltimaHora from DataFinal, or from
            // DataInicial when DataFinal is missing. DataFinal without DataInicial is ignored.
            if (request.DataInicial != null)
            {
                request.DataInicial = (request.DataInicial.Value).Date;
                if (request.DataFinal != null)
                {
                    request.DataFinal = (request.DataFinal.Value).UltimaHora();
                }
                else
                {
                    request.DataFinal = (request.DataInicial.Value).UltimaHora();
                }

                sqlWhere += "  and MVC.DTA_DOCUMENTO BETWEEN :DataInicial AND :DataFinal ";
            }

            // Empresa and revenda alone are not enough; a search without any other filter is
            // rejected with code 412 before the database is queried.
            if (String.IsNullOrEmpty(sqlWhere))
            {
                throw new BeltaroException("Nenhuma opção do filtro foi preenchida. Utilize os campos da tela para filtrar os registros desejados.", null, 412);
            }

            string sqlSelect = "";
            // The two texts differ only in the outer-join syntax for FAT_CLIENTE, Oracle's (+)
            // versus LEFT JOIN; both keep headers with no client row, select no client column, and
            // limit results to types with TIPO 'E' and headers with STATUS 'A'.
            if (DbContext.IsOracle())
            {
                sqlSelect += @"select 
                        MVC.EMPRESA Empresa,
                        MVC.REVENDA Revenda,
                        MVC.NUMERO_NOTA_FISCAL NumeroNotaFiscal,
						MVC.SERIE_NOTA_FISCAL SerieNotaFiscal,
                        MVC.CONTADOR Contador,
                        MVC.TIPO_TRANSACAO TipoTransacao,
						MVC.DTA_DOCUMENTO DtaDocumento,
						MVC.DTA_ENTRADA_SAIDA DtaEntradaSaida,
						MVC.CANCELAR Cancelar,
						MVC.TOT_MERCADORIA TotMercadoria,
						MVC.TOT_NOTA_FISCAL TotNotaFiscal
                      from FAT_MOVIMENTO_CAPA MVC,
                           FAT_CLIENTE FCL, FAT_TIPO_TRANSACAO TTR 
                     where MVC.CLIENTE = FCL.CLIENTE (+)
                       and MVC.TIPO_TRANSACAO = TTR.TIPO_TRANSACAO 
                       and TTR.TIPO = 'E'                       
                       and EMPRESA = :Empresa
                       and REVENDA = :Revenda
                       and MVC.STATUS = 'A'                       
                     " + sqlWhere + @"
                      order by MVC.EMPRESA, MVC.REVENDA, MVC.NUMERO_NOTA_FISCAL";
            }
            else
            {
                sqlSelect += @"select 
                        MVC.EMPRESA Empresa,
                        MVC.REVENDA Revenda,
                        MVC.NUMERO_NOTA_FISCAL NumeroNotaFiscal,
						MVC.SERIE_NOTA_FISCAL SerieNotaFiscal,
                        MVC.CONTADOR Contador,
                        MVC.TIPO_TRANSACAO TipoTransacao,
						MVC.DTA_DOCUMENTO DtaDocumento,
						MVC.DTA_ENTRADA_SAIDA DtaEntradaSaida,
						MVC.CANCELAR Cancelar,
						MVC.TOT_MERCADORIA TotMercadoria,
						MVC.TOT_NOTA_FISCAL TotNotaFiscal
                      from FAT_MOVIMENTO_CAPA MVC                 
                           LEFT JOIN FAT_CLIENTE FCL  
                        on MVC.CLIENTE = FCL.CLIENTE, 
                           FAT_TIPO_TRANSACAO TTR
                     where MVC.TIPO_TRANSACAO = TTR.TIPO_TRANSACAO 
                       and TTR.TIPO = 'E'
                       and EMPRESA = :Empresa
                       and REVENDA = :Revenda
                       and MVC.STATUS = 'A'                      
                    " + sqlWhere + @"
                      order by MVC.EMPRESA, MVC.REVENDA, MVC.NUMERO_NOTA_FISCAL";
            }

            // Every possible parameter is passed on each call, including ones the built SQL may
            // not use, such as the desagregado values when that filter is off.
            List<ProcurarNotaFiscalEntradaResult> output = DbContext.ObterLista<ProcurarNotaFiscalEntradaResult>
            (sqlSelect,
            new
            {
                request.Empresa,
                request.Revenda,
                request.DataInicial,
                request.DataFinal,
                request.NroInicial,
                request.NroFinal,
                request.Fornecedor,
                param.SerieNfDesagrega,
                param.TransacaoNfDesagrega
            });
            // An empty result throws a 412 exception instead of returning an empty list, so
            // callers must handle it as the no-match case.
            if (output.Count == 0)
            {
                throw new BeltaroException("Nenhum registro foi encontrado para as opções informadas.", null, 412);
            }

            return output;
        }
        /// <summary>
        /// Prefixes the SelectFatMovimentoCapa text to the six-part key filter, binding the key
        /// from the properties of identificadorRegistro.
        /// </summary>
        public FatMovimentoCapaDadosModel ObterRegistroFatMovimentoCapa(FatMovimentoCapaBaseModel identificadorRegistro)
        {
            var sql = $@" {SelectFatMovimentoCapa}
					WHERE 
						EMPRESA = :Empresa
					AND REVENDA = :Revenda
					AND NUMERO_NOTA_FISCAL = :NumeroNotaFiscal
					AND SERIE_NOTA_FISCAL = :SerieNotaFiscal
					AND TIPO_TRANSACAO = :TipoTransacao
					AND CONTADOR = :Contador";
            return DbContext.Obter<FatMovimentoCapaDadosModel>(sql, identificadorRegistro);
        }

        /// <summary>
        /// Finds a header with STATUS 'F' and NOTA_REFERENTE_NFCE 'S' by matching numeroNotaFiscal
        /// against NUMERO_CUPOM and serieNotaFiscal against SERIE_NF_REFERENTE_NFCE, not against
        /// the row's own number and series, and returns that row's key.
        /// </summary>
        public FatMovimentoCapaBaseModel ObtarDadosNotaJaImpressa(int empresa, int revenda, long numeroNotaFiscal, string tipoTransacao, string serieNotaFiscal)
        {

            string sql = @"select EMPRESA,
					        REVENDA,
					        NUMERO_NOTA_FISCAL NumeroNotaFiscal,
					        SERIE_NOTA_FISCAL SerieNotaFiscal,
					        TIPO_TRANSACAO TipoTransacao,
					        CONTADOR
                 from FAT_MOVIMENTO_CAPA
                where EMPRESA = :empresa
                  and REVENDA = :revenda
                  and NUMERO_CUPOM = :numeroNotaFiscal
                  and TIPO_TRANSACAO = :tipoTransacao
                  and NOTA_REFERENTE_NFCE = 'S'
                  and STATUS = 'F'
                  and SERIE_NF_REFERENTE_NFCE = :serieNotaFiscal";

            return DbContext.Obter<FatMovimentoCapaBaseModel>(sql, new { empresa, revenda, numeroNotaFiscal, tipoTransacao, serieNotaFiscal });
        }

        /// <summary>
        /// Same lookup as by the six-part key, but the row is returned only when its STATUS also
        /// equals the given status char.
        /// </summary>
        public FatMovimentoCapaDadosModel ObterRegistroFatMovimentoCapaStatus(int empresa, int revenda, long numeroNotaFiscal, string serieNotaFiscal, string tipoTransacao, int contador, char status)
        {
            string sql = $@" {SelectFatMovimentoCapa}
					    WHERE 
						    EMPRESA = :empresa
					    AND REVENDA = :revenda
					    AND NUMERO_NOTA_FISCAL = :numeroNotaFiscal
					    AND SERIE_NOTA_FISCAL = :serieNotaFiscal
					    AND TIPO_TRANSACAO = :tipoTransacao
					    AND CONTADOR = :contador 
                        AND STATUS = :status ";

            return DbContext.Obter<FatMovimentoCapaDadosModel>(sql, new
            {
                empresa,
                revenda,
                numeroNotaFiscal,
                serieNotaFiscal,
                tipoTransacao,
                contador,
                status
            });
        }
    }
}
