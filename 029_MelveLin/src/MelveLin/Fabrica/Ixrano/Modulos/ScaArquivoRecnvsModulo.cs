/*
 * Builds one summary query per dealer over invoiced parts movements and returns its rows as
 * ScaSegmentoRjfModel objects. The outer query picks invoice items from a company, dealer, date
 * range and category list whose contact origin is O or P. Each row pairs a location code and a
 * factory-or-other parts flag with counts from correlated subqueries. All values travel as named
 * parameters in one anonymous object, and an optional transaction lets the query run inside a
 * caller's unit of work.
 */
using System.Collections.Generic;
using System.Data;
using MelveLin.Infra.Modulos;

using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Scania.Cores;

namespace MelveLin.Fabrica.Ixrano.Modulos
{
    public class ScaArquivoRecnvsModulo : BaseModulo
    {

        /// <summary>
        /// Returns one row per distinct combination of Local, Concessionaria and OrigemPeca found
        /// in the period, because every other column depends only on those values and the
        /// parameters. When no invoice item matches, the list is empty.
        /// </summary>
        public List<ScaSegmentoRjfModel> ObterListaSegmentoRjf(ScaArquivoRecnvsRequest filtro, IDbTransaction transaction = null)
        {

            // Origin 'O' maps to Local 'OF' and 'P' maps to 'BA'. OrigemPeca is 'S' only when
            // ITEM_DE_FABRICA is 'S', so 'N' or null both give 'T'. QtdLinhas, QtdLinhasAtendidas
            // and QtdLinhasTotal ignore the outer row and repeat on every row. QtdOS and
            // QtdLinhasDevolvidas count only closed orders (SITUACAO_OS 9) whose contact origin
            // and parts flag match the row's. Example: an item from an 'O' contact with flag 'S'
            // gives an 'OF'/'S' row whose QtdOS counts distinct closed orders from 'O' contacts
            // using factory parts. QtdLinhasInativas is always 0, and BETWEEN includes both
            // bounds.
            string sql = @" SELECT DISTINCT(CASE 
										WHEN CC.ORIGEM = 'O' THEN 'OF'
										WHEN CC.ORIGEM = 'P' THEN 'BA'
						  			  END) Local,	
								 SP.NUMERO_DN Concessionaria,
							     :DtaInicial DataInicial,
								 :DtaFinal DataFinal,
								 :Tipo Tipo,
								 (SELECT COUNT(*)
								  FROM PEC_CATEGORIA
								  WHERE EMPRESA = :Empresa
								    AND CATEGORIA IN :Categoria) QtdLinhas,		
								 (SELECT COUNT(DISTINCT(CATEGORIA))
								  FROM FAT_MOVIMENTO_CAPA FMC2
								  INNER JOIN FAT_MOVIMENTO_ITEM FMI2 ON (FMI2.EMPRESA = FMC2.EMPRESA	
																					 AND FMI2.REVENDA = FMC2.REVENDA
																					 AND FMI2.NUMERO_NOTA_FISCAL = FMC2.NUMERO_NOTA_FISCAL
																					 AND FMI2.SERIE_NOTA_FISCAL = FMC2.SERIE_NOTA_FISCAL
																					 AND FMI2.TIPO_TRANSACAO = FMC2.TIPO_TRANSACAO
																					 AND FMI2.CONTADOR = FMC2.CONTADOR)
							      INNER JOIN PEC_ITEM_ESTOQUE PIE2 ON (PIE2.EMPRESA = FMI2.EMPRESA
																		   AND PIE2.ITEM_ESTOQUE = FMI2.ITEM_ESTOQUE)
								  INNER JOIN CAC_CONTATO CC2 ON (CC2.EMPRESA = FMC2.EMPRESA 
															 AND CC2.REVENDA = FMC2.REVENDA
															 AND CC2.CONTATO = FMC2.CONTATO)
								  WHERE FMC2.EMPRESA = :Empresa
								    AND FMC2.REVENDA = :Revenda
								    AND FMC2.DTA_ENTRADA_SAIDA BETWEEN :DtaInicial and :DtaFinal
								    AND CC2.ORIGEM IN ('O','P')
								    AND PIE2.CATEGORIA IN :Categoria ) QtdLinhasAtendidas,	   
								 (SELECT COUNT(DISTINCT(OOS.NRO_OS))
								  FROM OFI_ORDEM_SERVICO OOS
								  INNER JOIN OFI_PECA_OS OPO ON (OPO.EMPRESA = OOS.EMPRESA
														 AND OPO.REVENDA = OOS.REVENDA
														 AND OPO.NRO_OS = OOS.NRO_OS)
								  INNER JOIN PEC_ITEM_ESTOQUE PIE2 ON (PIE2.EMPRESA = OPO.EMPRESA
																   AND PIE2.ITEM_ESTOQUE = OPO.ITEM_ESTOQUE)
								  INNER JOIN CAC_CONTATO CC2 ON (CC2.EMPRESA = OOS.EMPRESA
															 AND CC2.REVENDA = OOS.REVENDA
															 AND CC2.CONTATO = OOS.CONTATO)
								  WHERE OOS.EMPRESA = :Empresa
								    AND OOS.REVENDA = :Revenda
								    AND OOS.DTA_ENCERRAMENTO BETWEEN :DtaInicial and :DtaFinal
								    AND OOS.SITUACAO_OS = 9
								    AND CC2.ORIGEM = CC.ORIGEM		  
								    AND CASE WHEN PIE2.ITEM_DE_FABRICA = 'S' THEN 'S'
											 ELSE 'T'
									    END = CASE WHEN PIE.ITEM_DE_FABRICA = 'S' THEN 'S'
											 ELSE 'T'
									    END) QtdOS,
								 (SELECT COUNT(*)
								  FROM PEC_CATEGORIA
								  WHERE EMPRESA = :Empresa) QtdLinhasTotal,
								 (SELECT COUNT(ROMANEIO)
								  FROM OFI_ORDEM_SERVICO OOS
								  INNER JOIN OFI_PECA_OS OPO ON (OPO.EMPRESA = OOS.EMPRESA
														 AND OPO.REVENDA = OOS.REVENDA
														 AND OPO.NRO_OS = OOS.NRO_OS)
								  INNER JOIN PEC_ITEM_ESTOQUE PIE2 ON (PIE2.EMPRESA = OPO.EMPRESA
																   AND PIE2.ITEM_ESTOQUE = OPO.ITEM_ESTOQUE)
								  INNER JOIN PEC_ROMANEIO PR ON (PR.EMPRESA  = OPO.EMPRESA
															 AND PR.REVENDA = OPO.REVENDA
															 AND PR.NRO_OS = OPO.NRO_OS
															 AND PR.NRO_LANCAMENTO = OPO.NRO_LANCAMENTO)
								  INNER JOIN CAC_CONTATO CC2 ON (CC2.EMPRESA = OOS.EMPRESA
															 AND CC2.REVENDA = OOS.REVENDA
															 AND CC2.CONTATO = OOS.CONTATO)
								  WHERE OOS.EMPRESA = :Empresa
								    AND OOS.REVENDA = :Revenda
								    AND OOS.DTA_ENCERRAMENTO BETWEEN :DtaInicial and :DtaFinal
								    AND OOS.SITUACAO_OS = 9
								    AND CC2.ORIGEM = CC.ORIGEM	
								    AND PR.TIPO = 'D'
								    AND CASE WHEN PIE2.ITEM_DE_FABRICA = 'S' THEN 'S'
											 ELSE 'T'
									    END = CASE WHEN PIE.ITEM_DE_FABRICA = 'S' THEN 'S'
											 ELSE 'T'
									    END ) QtdLinhasDevolvidas,
								 0 QtdLinhasInativas,
							    CASE WHEN PIE.ITEM_DE_FABRICA = 'S' THEN 'S'
									 ELSE 'T'
							    END OrigemPeca
					      FROM FAT_MOVIMENTO_CAPA FMC
						  INNER JOIN FAT_MOVIMENTO_ITEM FMI ON (FMI.EMPRESA = FMC.EMPRESA	
															AND FMI.REVENDA = FMC.REVENDA
															AND FMI.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL
															AND FMI.SERIE_NOTA_FISCAL = FMC.SERIE_NOTA_FISCAL
															AND FMI.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO
															AND FMI.CONTADOR = FMC.CONTADOR)
						  INNER JOIN PEC_ITEM_ESTOQUE PIE ON (PIE.EMPRESA = FMI.EMPRESA
																  AND PIE.ITEM_ESTOQUE = FMI.ITEM_ESTOQUE)	
						  INNER JOIN CAC_CONTATO CC ON (CC.EMPRESA = FMC.EMPRESA 
														AND CC.REVENDA = FMC.REVENDA
														AND CC.CONTATO = FMC.CONTATO)
						  INNER JOIN SCA_PARAMETRO SP ON (SP.EMPRESA = CC.EMPRESA
														  AND SP.REVENDA = CC.REVENDA)
						  WHERE FMC.EMPRESA = :Empresa
						    AND FMC.REVENDA = :Revenda
						    AND FMC.DTA_ENTRADA_SAIDA BETWEEN :DtaInicial and :DtaFinal
						    AND CC.ORIGEM IN ('O','P')
						    AND PIE.CATEGORIA IN :Categoria ";

            // Property names in the anonymous object must match the :placeholders. Tipo,
            // DtaInicial and DtaFinal are echoed back as columns, and Categoria is reused by all
            // three IN filters.
            return DbContext.ObterLista<ScaSegmentoRjfModel>(sql, new
            {
                filtro.Empresa,
                filtro.Revenda,
                filtro.DtaInicial,
                filtro.DtaFinal,
                filtro.Categoria,
                filtro.Tipo,
            }, transaction);

        }

    }
}
