/*
 * Lists the invoice items of a company and branch whose entry or exit date falls between
 * DtaInicial and DtaFinal, both included, as ScaSegmentoRnaModel rows. A single query joins the
 * invoice header and items with the stock item, the dealer parameters and the transaction type. It
 * also reaches the service order parts and service request of the same contact to find the billing
 * type. The caller supplies the department lists that set the sales channel and, optionally, the
 * transaction types to keep.
 */
using MelveLin.DTO.Models.Fabrica.Scania.Cores;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.Infra.Modulos;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.Fabrica.Ixrano.Modulos
{
    /// <summary>
    /// Holds no fields; each call runs one query through DbContext with the given transaction, or
    /// with none when it is null.
    /// </summary>
    public class ScaArquivoUrgscnModulo : BaseModulo
    {
        /// <summary>
        ///  Metodo que obtém uma lista de segmentoRna de acordo com os parametros informados.
        /// </summary>
        /// <param name="filtro"> Filtros de pesquisa. </param>
        public List<ScaSegmentoRnaModel> ObterListaSegmentoRna(ScaArquivoUrgscnRequest filtro, IDbTransaction transaction = null)
        {
            // Situacao is 2 for an entry transaction of subtype 'D'; otherwise 0 for status 'F', 1
            // for 'C' and NULL for any other status. Amounts are cast to DECIMAL(8,2) and a null
            // becomes 0; a null discount counts as 0 in the goods value.
            string sql = @" SELECT SP.NUMERO_DN Concessionaria,
								 FMC.DTA_ENTRADA_SAIDA DataNota,
							     PIE.ITEM_ESTOQUE NrPeca,
								 CASE WHEN FTT.TIPO = 'E' AND FTT.SUBTIPO_TRANSACAO ='D' THEN 2
								 ELSE	
										CASE FMC.STATUS 
										  WHEN 'F' THEN 0
										  WHEN 'C' THEN 1
										END
								 END Situacao,		
								 CAST (COALESCE(FMI.QUANTIDADE,0) AS DECIMAL(8,2)) QtdePeca,
								 CAST (COALESCE(FMI.VAL_TOTAL_REAL_ITEM,0) - COALESCE(FMI.VAL_DESCONTO,0) AS DECIMAL(8,2)) ValorMercadoriaPeca,
								 CAST (COALESCE(FMI.VAL_ICMS,0)  AS DECIMAL(8,2)) ValorICMSPeca,								 
								 CASE WHEN (SELECT OTS.SCA_TIPO_FATURAMENTO
											FROM OFI_SOLICITACAO OS
											LEFT JOIN OFI_TIPO_SERVICO OTS ON OTS.EMPRESA = OS.EMPRESA
																		   AND OTS.REVENDA = OS.REVENDA
																	       AND OTS.TIPO_SERVICO = OS.TIPO_SERVICO
								        WHERE OS.EMPRESA = OPO.EMPRESA
										  AND OS.REVENDA = OPO.REVENDA
										  AND OS.CONTATO = OPO.CONTATO
										  AND OS.NRO_SOLICITACAO = OPO.NRO_SOLICITACAO) IS NULL THEN '06' ELSE
										   (SELECT OTS.SCA_TIPO_FATURAMENTO
											FROM OFI_SOLICITACAO OS
											LEFT JOIN OFI_TIPO_SERVICO OTS ON OTS.EMPRESA = OS.EMPRESA
																		   AND OTS.REVENDA = OS.REVENDA
																	       AND OTS.TIPO_SERVICO = OS.TIPO_SERVICO
								        WHERE OS.EMPRESA = OPO.EMPRESA
										  AND OS.REVENDA = OPO.REVENDA
										  AND OS.CONTATO = OPO.CONTATO
										  AND OS.NRO_SOLICITACAO = OPO.NRO_SOLICITACAO) END TipoFaturamento,
								 CASE WHEN FMC.DEPARTAMENTO IN :VendaBalcao THEN 1 
								      WHEN FMC.DEPARTAMENTO IN :VendaOficina THEN 2
									  WHEN FMC.DEPARTAMENTO IN :Televenda THEN 3
								 END LOCALVENDAS 
								 FROM FAT_MOVIMENTO_CAPA FMC
							     INNER JOIN FAT_MOVIMENTO_ITEM FMI ON (FMI.EMPRESA = FMC.EMPRESA	
																		   AND FMI.REVENDA = FMC.REVENDA
																		   AND FMI.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL
																		   AND FMI.SERIE_NOTA_FISCAL = FMC.SERIE_NOTA_FISCAL
																		   AND FMI.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO
																		   AND FMI.CONTADOR = FMC.CONTADOR)
								 INNER JOIN PEC_ITEM_ESTOQUE PIE ON (PIE.EMPRESA = FMI.EMPRESA
																		AND PIE.ITEM_ESTOQUE = FMI.ITEM_ESTOQUE)	
								 INNER JOIN SCA_PARAMETRO SP ON (SP.EMPRESA = FMC.EMPRESA
																     AND SP.REVENDA = FMC.REVENDA)						
								 INNER JOIN FAT_TIPO_TRANSACAO FTT ON FTT.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO
							 	 LEFT JOIN OFI_ORDEM_SERVICO OOS ON OOS.EMPRESA = FMC.EMPRESA
								   						    		AND OOS.REVENDA = FMC.REVENDA
																	AND OOS.CONTATO = FMC.CONTATO
								 LEFT JOIN OFI_PECA_OS OPO ON (OPO.EMPRESA = OOS.EMPRESA
														 		   AND OPO.REVENDA = OOS.REVENDA
														 		   AND OPO.NRO_OS = OOS.NRO_OS
														 		   AND OPO.ITEM_ESTOQUE = FMI.ITEM_ESTOQUE)
						  WHERE FMC.DTA_ENTRADA_SAIDA BETWEEN :DtaInicial and :DtaFinal
							AND FMC.EMPRESA = :Empresa
							AND FMC.REVENDA = :Revenda ";

            // The transaction type filter is added only for a non-null, non-empty list; a null or
            // empty TipoTransacao keeps every transaction type. It is appended after the Revenda
            // condition and joins the WHERE clause with AND.
            if (filtro.TipoTransacao != null && filtro.TipoTransacao.Length > 0)
            {
                sql += @" AND FMC.TIPO_TRANSACAO IN :TipoTransacao ";
            }

            // LOCALVENDAS takes the first list that holds the department, checked in the order
            // VendaBalcao (1), VendaOficina (2), Televenda (3). A department found in none of them
            // gives NULL, and one found in two lists gets the lower number. TipoFaturamento falls
            // back to '06' when its subquery gives NULL. This includes items with no matching
            // service order part, because the subquery then compares against NULL and finds no
            // row.
            List<ScaSegmentoRnaModel> retorno = DbContext.ObterLista<ScaSegmentoRnaModel>(sql, new { filtro.Empresa, filtro.Revenda, filtro.DtaInicial, filtro.DtaFinal, filtro.TipoTransacao, filtro.VendaBalcao, filtro.VendaOficina, filtro.Televenda }, transaction);
            return retorno;        
        }
    }
}
