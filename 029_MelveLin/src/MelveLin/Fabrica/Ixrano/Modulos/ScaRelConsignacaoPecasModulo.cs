/*
 * Builds the consignment parts report and the SQL text for two lookup lists.
 * ObterDadosRelConsignacaoPecas joins each finalized invoice header to its items, contact,
 * operation site, client, stock item and the client's registered CWS items. It runs that query
 * through DbContext.ObterListaScalar, with the request object supplying the bound parameters.
 * SelRegistroClienteCws and SelRegistroLocalOperacaoCws execute nothing: they return SELECT text
 * with the filter values already written in, and the caller runs it.
 */
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.ScaClienteCws;
using MelveLin.DTO.Models.ScaReservaCredito;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Results.Fabrica.Ixrano;
using MelveLin.DTO.Results.Fabrica.Scania;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.Fabrica.Ixrano.Modulos
{
    public class ScaRelConsignacaoPecasModulo : BaseModulo
    {
        #region Consultas
        public List<ScaRelConsignacaoPecasResult> ObterDadosRelConsignacaoPecas(ScaRelConsignacaoPecasRequest filtro, IDbTransaction transaction = default)
        {
            // The server type decides how CNPUtils.DataHoraPSql writes the date literals, because
            // the date bounds go into the SQL text rather than being bound as parameters.
            var dbServer = DbContext.IsSqlServer() ? "SQLSERVER" : "ORACLE";

            // Only the date bounds are read from the filter here; Empresa, Revenda,
            // IdLocalOperacaoCws and IdClienteCws are bound from the same filter object by name
            // when the query runs.
            var dataInicio = filtro.DtaInicio;
            var dataFim = filtro.DtaFim;

            // Quantidade nets the current item against the same item on the invoice referenced by
            // NF_REFERENCIAL_*. For example, 10 units here with 3 on the referenced invoice gives
            // 7. When no referenced row exists, COALESCE turns the missing value into 0 and the
            // result stays 10. Only STATUS 'F' headers are kept. The range runs from dataInicio
            // passed through PrimeiraHora to dataFim passed through UltimaHora. DISTINCT collapses
            // identical rows that the joins repeat.
            var query = $@"SELECT DISTINCT
							SLOC.DES_LOCAL_OPERACAO as DescLocalOperacao,
							FMC.DTA_ENTRADA_SAIDA as DataEntradaSaida,
							FMC.NUMERO_NOTA_FISCAL as NumeroNotaFiscal,
							FC.NOME AS NomeCliente,
							FMC.VAL_ICMS as ValorIcms,
							FMI.VAL_ICMS as ValorIcmsItem,
							FMC.TOT_NOTA_FISCAL as ValorTotalNF,
							FTT.DES_TIPO_TRANSACAO as DesTipoTransacao,
							FMI.QUANTIDADE - COALESCE(FMI2.QUANTIDADE, 0) Quantidade,
							PIE.ITEM_ESTOQUE_PUB as ItemEstoquePub,
							PIE.DES_ITEM_ESTOQUE as DescItemEstoque,
							PIE.PRECO_A_VISTA as PrecoAVistaItem,
							FMC.TOT_NOTA_FISCAL as ValorSaldo
						FROM FAT_MOVIMENTO_CAPA FMC
							INNER JOIN FAT_TIPO_TRANSACAO ftt ON (ftt.TIPO_TRANSACAO = fmc.TIPO_TRANSACAO)
							INNER JOIN CAC_CONTATO  CC ON (CC.EMPRESA = FMC.EMPRESA
														AND CC.REVENDA = FMC.REVENDA
														AND CC.CONTATO = FMC.CONTATO)
							INNER JOIN SCA_LOCAL_OPERACAO_CWS SLOC ON (SLOC.EMPRESA = FMC.EMPRESA
																	AND SLOC.REVENDA = FMC.REVENDA
																	AND SLOC.ID_LOCAL_OPERACAO = CC.ID_LOCAL_OPERACAO_CWS)
							INNER JOIN FAT_CLIENTE FC ON (FC.CLIENTE = CC.CLIENTE)
							INNER JOIN FAT_MOVIMENTO_ITEM FMI ON (FMI.EMPRESA = FMC.EMPRESA
															AND FMI.REVENDA = FMC.REVENDA
															AND FMI.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL
															AND FMI.SERIE_NOTA_FISCAL= FMC.SERIE_NOTA_FISCAL
															AND FMI.CONTADOR = FMC.CONTADOR
															AND FMI.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO)
							INNER JOIN PEC_ITEM_ESTOQUE PIE ON (PIE.EMPRESA = FMC.EMPRESA 
															AND PIE.ITEM_ESTOQUE = FMI.ITEM_ESTOQUE)
							INNER JOIN SCA_CLIENTE_ITENS_CWS scic ON(SCIC.ID_CLIENTE_CWS = CC.ID_CLIENTE_CWS
																	AND SCIC.item_estoque = PIE.ITEM_ESTOQUE
																	AND scic.EMPRESA = cc.EMPRESA 
																	and scic.REVENDA = cc.REVENDA)
							LEFT JOIN FAT_MOVIMENTO_item FMI2 ON (FMI2.EMPRESA = FMC.EMPRESA
															AND FMI2.REVENDA = FMC.REVENDA
															AND FMI2.NUMERO_NOTA_FISCAL = FMC.NF_REFERENCIAL_NOTA 
															AND FMI2.SERIE_NOTA_FISCAL= FMC.NF_REFERENCIAL_SERIE
															AND FMI2.CONTADOR = FMC.NF_REFERENCIAL_CONTADOR
															AND FMI2.TIPO_TRANSACAO = FMC.NF_REFERENCIAL_TRANSACAO
															AND FMI2.ITEM_ESTOQUE = FMI.ITEM_ESTOQUE)		
						where
								FMC.EMPRESA = @Empresa
								and FMC.REVENDA = @Revenda
								and CC.ID_LOCAL_OPERACAO_CWS = @IdLocalOperacaoCws
								AND FMC.STATUS = 'F'
                                 and FMC.DTA_ENTRADA_SAIDA BETWEEN {CNPUtils.DataHoraPSql(dataInicio.PrimeiraHora(), dbServer)}  
                                  and {CNPUtils.DataHoraPSql(dataFim.UltimaHora(), dbServer)}";


            // A zero or negative IdClienteCws leaves every client of the operation site in the
            // report. A positive value narrows the report to that client. Appending works because
            // the text so far ends inside the WHERE clause.
            if (filtro.IdClienteCws > 0)
            {
                query += " and CC.ID_CLIENTE_CWS = @IdClienteCws";
            }

            // The optional transaction lets the report read inside a caller's open transaction.
            return DbContext.ObterListaScalar<ScaRelConsignacaoPecasResult>(query, filtro, transaction);
        }
        #endregion

        #region SQLs
        
        /// <summary>
        /// Lists the CWS clients registered at one operation site, sorted by client code. Empresa,
        /// Revenda and IdLocalOperacaoCws are written straight into the returned text.
        /// </summary>
        public string SelRegistroClienteCws(SelRegistroClienteCwsRequest pFiltro)
        {
            return $@"SELECT 
											SCC.ID_CLIENTE_CWS, 
											FC.NOME 
										FROM FAT_CLIENTE FC
											INNER JOIN SCA_CLIENTE_CWS SCC ON (SCC.CLIENTE = FC.CLIENTE)
										WHERE SCC.EMPRESA = {pFiltro.Empresa}
                                            AND SCC.REVENDA = {pFiltro.Revenda}
											AND SCC.ID_LOCAL_OPERACAO = {pFiltro.IdLocalOperacaoCws}
                                        order by FC.CLIENTE";
        }
        
        /// <summary>
        /// Lists every operation site of the company and dealer, sorted by site id. Empresa and
        /// Revenda are written into the returned text, so the caller only executes it.
        /// </summary>
        public string SelRegistroLocalOperacaoCws(SelRegistroLocalOperacaoCwsRequest pFiltro)
        {
            return $@"SELECT 
											sloc.ID_LOCAL_OPERACAO, 
											sloc.DES_LOCAL_OPERACAO 
										FROM SCA_LOCAL_OPERACAO_CWS sloc
										WHERE sloc.EMPRESA = {pFiltro.Empresa}
                                            AND sloc.REVENDA = {pFiltro.Revenda}
                                        order by sloc.ID_LOCAL_OPERACAO";
        }
        #endregion
    }

}
