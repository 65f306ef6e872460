/*
 * Reads the finished invoices of one company and branch within an exit-date range as five
 * segments, Rka to Rke, and joins them in memory into note records. Each segment comes from its
 * own SQL query, and all five take the same filter values from ScaArquivoUrgnotRequest. MontaNota
 * runs all five, in order, on the optional transaction it is given. Each Rka row becomes one
 * ScaSegmentoRkModel, and the other segments attach to it by note number, series, transaction type
 * and counter, with CFOP and part/service type added for some. MontaNota also sums the attached
 * detail lines into a single total.
 */
namespace MelveLin.Fabrica.Ixrano.Modulos
{
    using System.Collections.Generic;
    using MelveLin.Infra.Modulos;
    using MelveLin.DTO.Models.Fabrica.Scania.Cores;
    using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.DTO.Requests.Fabrica.Scania;

    /// <summary>
    /// Reads data through the inherited DbContext and keeps no state between calls, so each query
    /// method can be called on its own, and every call to MontaNota runs all five queries again.
    /// </summary>
    public class ScaArquivoUrgnotModulo : BaseModulo
    {
        #region Segmento Rka
        /// <summary>
        /// Método para obter a lista de nf de pecas e serviço para o segmento Rka
        /// </summary>
        public List<ScaSegmentoRkaModel> ObterListaSegmentoRka(ScaArquivoUrgnotRequest filtro, System.Data.IDbTransaction transaction = null)
        {
            // Builds the header rows. The first branch joins part lines and tags them Tipo 'P';
            // the second joins service lines and tags them 'S'. DISTINCT applies to the whole
            // selected row, not only to the note number, so a note gives one row per branch and
            // per distinct CFOP of its lines: a note with parts under CFOPs A and B gives two 'P'
            // rows. UNION ALL keeps both a 'P' and an 'S' row when one note has parts and
            // services. The inner join to the service order by contact drops notes with no
            // matching order.
            string cSql = @" SELECT DISTINCT(FMC.NUMERO_NOTA_FISCAL) NumeroNota,
								 SP.NUMERO_DN Concessionaria,
								 GR.Cnpj, 
								 FMC.SERIE_NOTA_FISCAL SerieNota,								 
								 FMC.DTA_DOCUMENTO DataEmissao,
								 FMC.TOT_NOTA_FISCAL ValorTotal,
								 FCO.CODIGO_LIVROFISCAL Cfop,
								 FMC.VIA_TRANSPORTE Transportadora,
								 COALESCE(FMC.VAL_ICMS,0) ValorIcms,								
								 FMC.TIPO_TRANSACAO TipoTransacao,
								 FMC.Contador,
								 'G' TipoNota,
								 'P' Tipo
						  FROM FAT_MOVIMENTO_CAPA FMC
						  INNER JOIN FAT_MOVIMENTO_ITEM FMI ON (FMI.EMPRESA = FMC.EMPRESA	
														  AND FMI.REVENDA = FMC.REVENDA
														  AND FMI.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL
														  AND FMI.SERIE_NOTA_FISCAL = FMC.SERIE_NOTA_FISCAL
														  AND FMI.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO
														  AND FMI.CONTADOR = FMC.CONTADOR)
						  INNER JOIN FAT_CODFISCAL_OPERACAO FCO ON (FCO.EMPRESA = FMI.EMPRESA
																AND FCO.REVENDA = FMI.REVENDA
																AND FCO.CODFISCAL_OPERACAO = FMI.CODFISCAL_OPERACAO)
						  INNER JOIN SCA_PARAMETRO SP ON (SP.EMPRESA = FMC.EMPRESA
													  AND SP.REVENDA = FMC.REVENDA)
						  INNER JOIN GER_REVENDA GR ON (GR.EMPRESA = FMC.EMPRESA
													AND GR.REVENDA = FMC.REVENDA)
						  INNER JOIN OFI_ORDEM_SERVICO OOS ON (OOS.EMPRESA = FMC.EMPRESA
														   AND OOS.REVENDA = FMC.REVENDA
														   AND OOS.CONTATO = FMC.CONTATO)
						  WHERE FMC.EMPRESA = :Empresa
						    AND FMC.REVENDA = :Revenda						    
							AND FMC.TIPO_TRANSACAO IN :TipoTransacao
							AND FMC.STATUS = 'F'
							AND FMC.DTA_ENTRADA_SAIDA BETWEEN :DtaInicial and :DtaFinal
						  UNION ALL
						  SELECT DISTINCT(FMC.NUMERO_NOTA_FISCAL) NumeroNota,
								 SP.NUMERO_DN Concessionaria,
								 GR.Cnpj, 
								 FMC.SERIE_NOTA_FISCAL SerieNota,								 
								 FMC.DTA_DOCUMENTO DataEmissao,
								 FMC.TOT_NOTA_FISCAL ValorTotal,
								 FCO.CODIGO_LIVROFISCAL Cfop,
								 FMC.VIA_TRANSPORTE Transportadora,
								 COALESCE(FMC.VAL_ICMS,0) ValorIcms,								
								 FMC.TIPO_TRANSACAO TipoTransacao,
								 FMC.Contador,
								 'G' TipoNota,
								 'S' Tipo
						  FROM FAT_MOVIMENTO_CAPA FMC
						  INNER JOIN FAT_MOVIMENTO_SERVICO FMS ON (FMS.EMPRESA = FMC.EMPRESA	
														  AND FMS.REVENDA = FMC.REVENDA
														  AND FMS.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL
														  AND FMS.SERIE_NOTA_FISCAL = FMC.SERIE_NOTA_FISCAL
														  AND FMS.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO
														  AND FMS.CONTADOR = FMC.CONTADOR)
						  INNER JOIN FAT_CODFISCAL_OPERACAO FCO ON (FCO.EMPRESA = FMS.EMPRESA
																AND FCO.REVENDA = FMS.REVENDA
																AND FCO.CODFISCAL_OPERACAO = FMS.CODFISCAL_OPERACAO)
						  INNER JOIN SCA_PARAMETRO SP ON (SP.EMPRESA = FMC.EMPRESA
													  AND SP.REVENDA = FMC.REVENDA)
						  INNER JOIN GER_REVENDA GR ON (GR.EMPRESA = FMC.EMPRESA
													AND GR.REVENDA = FMC.REVENDA)
						  INNER JOIN OFI_ORDEM_SERVICO OOS ON (OOS.EMPRESA = FMC.EMPRESA
														   AND OOS.REVENDA = FMC.REVENDA
														   AND OOS.CONTATO = FMC.CONTATO)
						  WHERE FMC.EMPRESA = :Empresa
						    AND FMC.REVENDA = :Revenda						    
							AND FMC.TIPO_TRANSACAO IN :TipoTransacao
							AND FMC.STATUS = 'F'
							AND FMC.DTA_ENTRADA_SAIDA BETWEEN :DtaInicial and :DtaFinal
							ORDER BY FMC.NUMERO_NOTA_FISCAL, FMC.SERIE_NOTA_FISCAL, FMC.CONTADOR ";

            // The anonymous object fills the :Empresa, :Revenda, :DtaInicial, :DtaFinal and
            // :TipoTransacao placeholders by name. TipoTransacao feeds an IN list, so it carries
            // the set of accepted transaction types, and BETWEEN includes both boundary dates.
            return DbContext.ObterLista<ScaSegmentoRkaModel>(cSql, new
            {
                Empresa = filtro.Empresa,
                Revenda = filtro.Revenda,
                DtaInicial = filtro.DtaInicial,
                DtaFinal = filtro.DtaFinal,
                TipoTransacao = filtro.TipoTransacao
            },
            transaction);

        }
        #endregion

        #region Segmento Rkb
        /// <summary>
        /// Método para obter a lista de nf de pecas e serviço para o segmento Rkb
        /// </summary>
        public List<ScaSegmentoRkbModel> ObterListaSegmentoRkb(ScaArquivoUrgnotRequest filtro, System.Data.IDbTransaction transaction = null)
        {
            // Gives one row per note header with its Observacao. It joins no lines, so DISTINCT
            // only removes the repeats that the parameter, branch and service-order joins can
            // produce. It uses the same WHERE and service-order join as Rka, which keeps the notes
            // of both lists aligned for matching in MontaNota.
            string cSql = @" SELECT DISTINCT(FMC.NUMERO_NOTA_FISCAL) NumeroNota,
								 FMC.SERIE_NOTA_FISCAL SerieNota,
								 FMC.TIPO_TRANSACAO TipoTransacao,
								 FMC.Contador,
								 FMC.Observacao
						  FROM FAT_MOVIMENTO_CAPA FMC						  
						  INNER JOIN SCA_PARAMETRO SP ON (SP.EMPRESA = FMC.EMPRESA
													  AND SP.REVENDA = FMC.REVENDA)
						  INNER JOIN GER_REVENDA GR ON (GR.EMPRESA = FMC.EMPRESA
													AND GR.REVENDA = FMC.REVENDA)
						  INNER JOIN OFI_ORDEM_SERVICO OOS ON (OOS.EMPRESA = FMC.EMPRESA
														   AND OOS.REVENDA = FMC.REVENDA
														   AND OOS.CONTATO = FMC.CONTATO)
						  WHERE FMC.EMPRESA = :Empresa
						    AND FMC.REVENDA = :Revenda
						    AND FMC.TIPO_TRANSACAO IN :TipoTransacao
							AND FMC.STATUS = 'F'
							AND FMC.DTA_ENTRADA_SAIDA BETWEEN :DtaInicial and :DtaFinal
							ORDER BY FMC.NUMERO_NOTA_FISCAL, FMC.SERIE_NOTA_FISCAL, FMC.CONTADOR ";

            // Binds the same five values as Rka, so Rkb covers the same notes.
            return DbContext.ObterLista<ScaSegmentoRkbModel>(cSql, new
            {
                Empresa = filtro.Empresa,
                Revenda = filtro.Revenda,
                DtaInicial = filtro.DtaInicial,
                DtaFinal = filtro.DtaFinal,
                TipoTransacao = filtro.TipoTransacao
            },
            transaction);

        }
        #endregion

        #region Segmento Rkc
        /// <summary>
        /// Método para obter a lista de nf de pecas e serviço para o segmento Rkc
        /// </summary>
        public List<ScaSegmentoRkcModel> ObterListaSegmentoRkc(ScaArquivoUrgnotRequest filtro, System.Data.IDbTransaction transaction = null)
        {
            // Gives one row per part line, with no DISTINCT. The unit value divides the line total
            // by the quantity and replaces a zero quantity with 1: a total of 150.00 over 3 gives
            // 50.00, and over 0 gives 150.00. The LEFT JOIN to warranty data matches on the
            // service order and the part's stock item. NrRr is therefore null when the part has no
            // warranty entry, and a part listed under several warranty records appears once per
            // record.
            string cSql = @" SELECT FMC.NUMERO_NOTA_FISCAL NumeroNota,
							 	 FMC.SERIE_NOTA_FISCAL SerieNota,		
								 FMC.TIPO_TRANSACAO TipoTransacao,
								 FMC.Contador,
								 FMI.ORDEM Linha,
								PIE.ITEM_ESTOQUE_PUB CodigoMaterial,
								FMI.Quantidade,
								PIE.UNIDADE_MEDIDA UnidadeMedida,
								FCO.CODIGO_LIVROFISCAL Cfop,
								CAST((FMI.VAL_TOTAL_NOTA_ITEM/CASE WHEN FMI.QUANTIDADE = 0 THEN 1 ELSE FMI.QUANTIDADE END) AS DECIMAL(16,2)) ValorUnitario,
							 	COALESCE(FMI.ALIQUOTA_ICMS,0) AliquotaIcms,								 
							 	COALESCE(FMI.ALIQUOTA_IPI,0) AliquotaIpi,
								SDG.NRO_RR NrRr,
								'P' Tipo								
						  FROM FAT_MOVIMENTO_CAPA FMC
						  JOIN FAT_MOVIMENTO_ITEM FMI ON (FMI.EMPRESA = FMC.EMPRESA	
													  AND FMI.REVENDA = FMC.REVENDA
													  AND FMI.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL
													  AND FMI.SERIE_NOTA_FISCAL = FMC.SERIE_NOTA_FISCAL
													  AND FMI.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO
													  AND FMI.CONTADOR = FMC.CONTADOR)
						  INNER JOIN FAT_CODFISCAL_OPERACAO FCO ON (FCO.EMPRESA = FMI.EMPRESA
																AND FCO.REVENDA = FMI.REVENDA
																AND FCO.CODFISCAL_OPERACAO = FMI.CODFISCAL_OPERACAO)
						  INNER JOIN PEC_ITEM_ESTOQUE PIE ON (PIE.EMPRESA = FMI.EMPRESA
														  AND PIE.ITEM_ESTOQUE = FMI.ITEM_ESTOQUE)						  
						  INNER JOIN OFI_ORDEM_SERVICO OOS ON (OOS.EMPRESA = FMC.EMPRESA
														   AND OOS.REVENDA = FMC.REVENDA
														   AND OOS.CONTATO = FMC.CONTATO)
						  LEFT JOIN (SELECT  SDG.NRO_RR,				
										     SDG.EMPRESA,
										     SDG.REVENDA,
										     SDG.NRO_OS,
										     OS.CONTATO,
										     SDGP.ITEM
									FROM SCA_DADOS_GARANTIA SDG
								    INNER JOIN SCA_DADOS_GARANTIA_PRODUTOS SDGP ON (SDGP.ID_GARANTIA = SDG.ID_GARANTIA)
								    INNER JOIN OFI_SOLICITACAO OS ON (OS.EMPRESA = SDG.EMPRESA
																	  AND OS.REVENDA = SDG.REVENDA
																	  AND OS.NRO_SOLICITACAO = SDGP.NRO_SOLICITACAO)
									) SDG ON (SDG.EMPRESA = OOS.EMPRESA
										  AND SDG.REVENDA = OOS.REVENDA
										  AND SDG.NRO_OS = OOS.NRO_OS
										  AND SDG.CONTATO = OOS.CONTATO
										  AND SDG.ITEM = FMI.ITEM_ESTOQUE)
						  WHERE FMC.EMPRESA = :Empresa
						    AND FMC.REVENDA = :Revenda
						    AND FMC.TIPO_TRANSACAO IN :TipoTransacao
							AND FMC.STATUS = 'F'
							AND FMC.DTA_ENTRADA_SAIDA BETWEEN :DtaInicial and :DtaFinal						  
						  ORDER BY FMC.NUMERO_NOTA_FISCAL, FMC.SERIE_NOTA_FISCAL, FMC.CONTADOR ";

            // Binds the same five values as Rka. MontaNota later attaches these rows only to 'P'
            // Rka rows of the same note with the same CFOP.
            return DbContext.ObterLista<ScaSegmentoRkcModel>(cSql, new
            {
                Empresa = filtro.Empresa,
                Revenda = filtro.Revenda,
                DtaInicial = filtro.DtaInicial,
                DtaFinal = filtro.DtaFinal,
                TipoTransacao = filtro.TipoTransacao
            },
            transaction);
        }
        #endregion

        #region Segmento Rkd
        /// <summary>
        /// Método para obter a lista de nf de pecas e serviço para o segmento Rkd
        /// </summary>
        public List<ScaSegmentoRkdModel> ObterListaSegmentoRkd(ScaArquivoUrgnotRequest filtro, System.Data.IDbTransaction transaction = null)
        {
            // Gives customer, vehicle, warranty and totals data per note. Item and service lines
            // are both left-joined, and DISTINCT collapses their cross product. Cfop, NrRr and
            // TipoNotaFiscal come from the item side whenever the joined item row has a stock
            // item, and from the service side otherwise, so only a note without item lines becomes
            // 'NFS'. CnpjCpf reads CGC as up to 14 characters when FISJUR is 'J', and CPF as up to
            // 11 for any other value. The inner joins to attendance and tracking sheet drop notes
            // whose vehicle lacks those records. Within a note, rows are ordered by NrRr
            // descending.
            string cSql = @" SELECT DISTINCT(FMC.NUMERO_NOTA_FISCAL) NumeroNota,								
								 FMC.SERIE_NOTA_FISCAL SerieNota,
								 FMC.TIPO_TRANSACAO TipoTransacao,
								 FMC.Contador,
								 SP.NUMERO_DN Concessionaria,
								 FMC.DTA_DOCUMENTO DataEmissao,
								 case FC.FISJUR when 'J' then (select cast(CGC as varchar(14))
													    from FAT_PESSOA_JURIDICA
													    where CLIENTE = FC.CLIENTE)
								 else (select cast(CPF as varchar(11))
										from FAT_PESSOA_FISICA
										where CLIENTE = FC.CLIENTE) 
								 end CnpjCpf, 
								 FC.Nome,
								 CASE 
									WHEN FMI.ITEM_ESTOQUE IS NOT NULL THEN 
										FCOI.CODIGO_LIVROFISCAL
									ELSE	
										FCOS.CODIGO_LIVROFISCAL
								 END Cfop,
								 CASE 
									WHEN FMI.ITEM_ESTOQUE IS NOT NULL THEN 
										SDG1.NRO_RR
									ELSE	
										SDG2.NRO_RR
								 END NrRr,								 
								 OA.Chassi,
								 OFS.Motor,
								 '' NrSerieIxrano,
								 SRG.NUMERO_NOTA_FISCAL NrNotaIxrano,
								 SRG.NUMERO_NOTA_FISCAL NrNotaCreditoIxrano,
								 SRG.DTA_NOTA DataNotaCredito,
								 '' Grupo,
								 '' Cota,
								 '0.00' ValorIR,
								 COALESCE(FMC.TOT_NOTA_FISCAL, 0) ValorTotalNota,
								 COALESCE(FMC.VAL_ICMS, 0) ValorIcms,								
								 COALESCE(FMC.VAL_ISS, 0) ValorIss,								
								 CASE WHEN FMC.STATUS = 'C' THEN 'CF' 
								      ELSE
									  CASE 
									    WHEN FMC.TIPO_TRANSACAO IN :TipoTransacaoNF then 'NF'
										WHEN FMC.TIPO_TRANSACAO IN :TipoTransacaoXF then 'XF'
										WHEN FMC.TIPO_TRANSACAO IN :TipoTransacaoDV then 'DV'
									  END
								 END StatusFaturamento,
								 SRG.TIPO_NOTA TipoNotaCredito,
								 CASE WHEN FMI.ITEM_ESTOQUE IS NOT NULL THEN 'NFP'
									  ELSE 'NFS'
								 END TipoNotaFiscal
					     FROM FAT_MOVIMENTO_CAPA FMC
						 LEFT JOIN FAT_MOVIMENTO_ITEM FMI ON(FMI.EMPRESA = FMC.EMPRESA
														   AND FMI.REVENDA = FMC.REVENDA
														   AND FMI.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL
														   AND FMI.SERIE_NOTA_FISCAL = FMC.SERIE_NOTA_FISCAL
														   AND FMI.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO
														   AND FMI.CONTADOR = FMC.CONTADOR)
						 LEFT JOIN FAT_CODFISCAL_OPERACAO FCOI ON (FCOI.EMPRESA = FMI.EMPRESA
																	AND FCOI.REVENDA = FMI.REVENDA
																	AND FCOI.CODFISCAL_OPERACAO = FMI.CODFISCAL_OPERACAO)
						 LEFT JOIN FAT_MOVIMENTO_SERVICO FMS ON (FMS.EMPRESA = FMC.EMPRESA	
															     AND FMS.REVENDA = FMC.REVENDA
															 AND FMS.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL
															 AND FMS.SERIE_NOTA_FISCAL = FMC.SERIE_NOTA_FISCAL
															 AND FMS.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO
															 AND FMS.CONTADOR = FMC.CONTADOR)
						LEFT JOIN FAT_CODFISCAL_OPERACAO FCOS ON (FCOS.EMPRESA = FMS.EMPRESA
																AND FCOS.REVENDA = FMS.REVENDA
																AND FCOS.CODFISCAL_OPERACAO = FMS.CODFISCAL_OPERACAO)
						 INNER JOIN SCA_PARAMETRO SP ON(SP.EMPRESA = FMC.EMPRESA
														     AND SP.REVENDA = FMC.REVENDA)
						 INNER JOIN FAT_CLIENTE FC ON(FC.CLIENTE = FMC.CLIENTE)
					     INNER JOIN OFI_ATENDIMENTO OA ON(OA.EMPRESA = FMC.EMPRESA
													   AND OA.REVENDA = FMC.REVENDA
													   AND OA.CONTATO = FMC.CONTATO)
						 INNER JOIN OFI_FICHA_SEGUIMENTO OFS ON(OFS.CHASSI = OA.CHASSI)
						 INNER JOIN OFI_ORDEM_SERVICO OOS ON (OOS.EMPRESA = FMC.EMPRESA
														  AND OOS.REVENDA = FMC.REVENDA
													      AND OOS.CONTATO = FMC.CONTATO)

						 LEFT JOIN (SELECT SDG.NRO_RR,
										   SDG.EMPRESA,
										   SDG.REVENDA,
										   SDG.NRO_OS,
										   OS.CONTATO,
										   SDGP.ITEM
									FROM SCA_DADOS_GARANTIA SDG
									INNER JOIN SCA_DADOS_GARANTIA_PRODUTOS SDGP ON (SDGP.ID_GARANTIA = SDG.ID_GARANTIA)
								    INNER JOIN OFI_SOLICITACAO OS ON (OS.EMPRESA = SDG.EMPRESA
																	  AND OS.REVENDA = SDG.REVENDA
																	  AND OS.NRO_SOLICITACAO = SDGP.NRO_SOLICITACAO)								    
									) SDG1 ON (SDG1.EMPRESA = OOS.EMPRESA						
											AND SDG1.REVENDA = OOS.REVENDA
											AND SDG1.NRO_OS = OOS.NRO_OS
											AND SDG1.CONTATO = OOS.CONTATO
											AND SDG1.ITEM = FMI.ITEM_ESTOQUE)
						 LEFT JOIN (SELECT SDG.NRO_RR,
											SDG.EMPRESA,
											SDG.REVENDA,
											SDG.NRO_OS,
											OS.CONTATO,
											SDGP.ITEM
									FROM SCA_DADOS_GARANTIA SDG
								    INNER JOIN SCA_DADOS_GARANTIA_PRODUTOS SDGP ON (SDGP.ID_GARANTIA = SDG.ID_GARANTIA)
								    INNER JOIN OFI_SOLICITACAO OS ON (OS.EMPRESA = SDG.EMPRESA
																	  AND OS.REVENDA = SDG.REVENDA
																	  AND OS.NRO_SOLICITACAO = SDGP.NRO_SOLICITACAO)
									) SDG2 ON (SDG2.EMPRESA = OOS.EMPRESA						
											AND SDG2.REVENDA = OOS.REVENDA
											AND SDG2.NRO_OS = OOS.NRO_OS
											AND SDG2.CONTATO = OOS.CONTATO
											AND SDG2.ITEM = FMS.SERVICO)
						 LEFT JOIN SCA_RETORNO_GARANTIA SRG ON (SRG.EMPRESA = OOS.EMPRESA
															    AND SRG.REVENDA = OOS.REVENDA
															    AND SRG.NRO_OS = OOS.NRO_OS)
						 WHERE FMC.EMPRESA = :Empresa
						   AND FMC.REVENDA = :Revenda
						   AND FMC.TIPO_TRANSACAO IN :TipoTransacao
						   AND FMC.STATUS = 'F'
						   AND FMC.DTA_ENTRADA_SAIDA BETWEEN :DtaInicial and :DtaFinal
						 ORDER BY FMC.NUMERO_NOTA_FISCAL, FMC.SERIE_NOTA_FISCAL, FMC.CONTADOR, NrRr desc ";

            // Besides the Rka values, this binds the three status lists. They only label
            // StatusFaturamento and do not filter rows, since filtering still uses TipoTransacao.
            return DbContext.ObterLista<ScaSegmentoRkdModel>(cSql, new
            {
                Empresa = filtro.Empresa,
                Revenda = filtro.Revenda,
                DtaInicial = filtro.DtaInicial,
                DtaFinal = filtro.DtaFinal,
                TipoTransacao = filtro.TipoTransacao,
                TipoTransacaoNF = filtro.TipoTransacaoNF,
                TipoTransacaoXF = filtro.TipoTransacaoXF,
                TipoTransacaoDV = filtro.TipoTransacaoDV
            },
            transaction);
        }
        #endregion

        #region Segmento Rke
        /// <summary>
        /// Método para obter a lista de nf de pecas e serviço para o segmento Rke
        /// </summary>
        public List<ScaSegmentoRkeModel> ObterListaSegmentoRke(ScaArquivoUrgnotRequest filtro, System.Data.IDbTransaction transaction = null)
        {
            // Gives the detail lines: part lines tagged 'P' and service lines tagged 'S', each
            // keeping its line order as LinhaNota. Part unit values use the same zero-quantity
            // guard as Rkc, while service lines read the stored real unit value. Part rows take
            // BaseIcms and ValorIcmsSub from the note header rather than the line, and
            // ValorIcmsSub is not coalesced, so it can be null. TotalItens is a 0 placeholder.
            // Neither branch joins the service order, so Rke can hold lines of notes missing from
            // Rka, and MontaNota never attaches those.
            string cSql = @"SELECT 'P' TIPO, FMC.NUMERO_NOTA_FISCAL NumeroNota,
							 	 FMC.SERIE_NOTA_FISCAL SerieNota,		
								 FMC.TIPO_TRANSACAO TipoTransacao,
								 FMC.CONTADOR,
								 FMI.ORDEM LinhaNota,
								 FCO.CODIGO_LIVROFISCAL Cfop,
								PIE.ITEM_ESTOQUE_PUB CodigoMaterial,
								PIE.DES_ITEM_ESTOQUE DescricaoMaterial,
								CAST(FMI.QUANTIDADE AS DECIMAL(6,2)) Qtd,
								CAST((FMI.VAL_TOTAL_NOTA_ITEM/CASE WHEN FMI.QUANTIDADE = 0 THEN 1 ELSE FMI.QUANTIDADE END) AS DECIMAL(13,2)) ValorUnitario,
								CAST(COALESCE(FMI.VAL_TOTAL_NOTA_ITEM,0) AS DECIMAL(13,2)) ValorTotalNota,
								CAST(COALESCE(FMI.ALIQUOTA_ICMS,0) AS DECIMAL(5,2)) AliquotaIcms,
								CAST(COALESCE(FMC.VAL_BASE_ICMS,0) AS DECIMAL(13,2)) BaseIcms,
								CAST(0 AS DECIMAL(5,2)) AliquotaIss,
								CAST(FMC.VAL_ICMS AS DECIMAL(13,2)) ValorIcmsSub,
								CAST(0 AS DECIMAL(13,2)) BaseIss,
								0 TotalItens
					    FROM FAT_MOVIMENTO_CAPA FMC
						JOIN FAT_MOVIMENTO_ITEM FMI ON (FMI.EMPRESA = FMC.EMPRESA	
													  AND FMI.REVENDA = FMC.REVENDA
													  AND FMI.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL
													  AND FMI.SERIE_NOTA_FISCAL = FMC.SERIE_NOTA_FISCAL
													  AND FMI.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO
													  AND FMI.CONTADOR = FMC.CONTADOR)
						INNER JOIN FAT_CODFISCAL_OPERACAO FCO ON (FCO.EMPRESA = FMI.EMPRESA
																AND FCO.REVENDA = FMI.REVENDA
																AND FCO.CODFISCAL_OPERACAO = FMI.CODFISCAL_OPERACAO)
						INNER JOIN PEC_ITEM_ESTOQUE PIE ON (PIE.EMPRESA = FMI.EMPRESA
														  AND PIE.ITEM_ESTOQUE = FMI.ITEM_ESTOQUE)						  
						WHERE FMC.EMPRESA = :Empresa
						  AND FMC.REVENDA = :Revenda
						  AND FMC.TIPO_TRANSACAO IN :TipoTransacao
						  AND FMC.STATUS = 'F'
						  AND FMC.DTA_ENTRADA_SAIDA BETWEEN :DtaInicial and :DtaFinal
					    UNION ALL
						SELECT 'S' TIPO, FMC.NUMERO_NOTA_FISCAL NumeroNota,
							 	 FMC.SERIE_NOTA_FISCAL SerieNota,		
								 FMC.TIPO_TRANSACAO TipoTransacao,
								 FMC.CONTADOR,
								 FMS.ORDEM LinhaNota,
								 FCO.CODIGO_LIVROFISCAL Cfop,
								 CAST(OS.MAODEOBRA AS VARCHAR(10)) CodigoMaterial,
								 OM.DES_MAODEOBRA DescricaoMaterial,
								 CAST(COALESCE(FMS.QUANTIDADE,0) AS DECIMAL(6,2)) Qtd,
								 CAST(COALESCE(FMS.VAL_REAL_UNITARIO,0) AS DECIMAL(13,2)) ValorUnitario,
								 CAST(COALESCE(FMS.VAL_NOTA_TOTAL,0) AS DECIMAL(13,2)) ValorTotalNota,
								 CAST(COALESCE(FMS.ALIQUOTA_ICMS,0) AS DECIMAL(5,2)) AliquotaIcms,
								 CAST(COALESCE(FMS.BASE_ICMS,0) AS DECIMAL(13,2)) BaseIcms, 
								 CAST(COALESCE(FMS.ALIQUOTA_ISSQN,0) AS DECIMAL(5,2)) AliquotaIss,
								 CAST(0 AS DECIMAL(13,2)) ValorIcmsSub,
								 CAST(COALESCE(FMS.VAL_BASE_ISSQN,0) AS DECIMAL(13,2)) BaseIss,								
								 0 TotalItens								
						FROM FAT_MOVIMENTO_CAPA FMC
						INNER JOIN FAT_MOVIMENTO_SERVICO FMS ON (FMS.EMPRESA = FMC.EMPRESA	
															AND FMS.REVENDA = FMC.REVENDA
															AND FMS.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL
															AND FMS.SERIE_NOTA_FISCAL = FMC.SERIE_NOTA_FISCAL
															AND FMS.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO
															AND FMS.CONTADOR = FMC.CONTADOR)
						INNER JOIN FAT_CODFISCAL_OPERACAO FCO ON (FCO.EMPRESA = FMS.EMPRESA
																AND FCO.REVENDA = FMS.REVENDA
																AND FCO.CODFISCAL_OPERACAO = FMS.CODFISCAL_OPERACAO)
						INNER JOIN OFI_SERVICO OS ON (OS.EMPRESA = FMS.EMPRESA
												AND OS.SERVICO = FMS.SERVICO)
						INNER JOIN OFI_MAODEOBRA OM ON (OM.EMPRESA = OS.EMPRESA
													AND OM.MAODEOBRA = OS.MAODEOBRA)
						WHERE FMC.EMPRESA = :Empresa
						  AND FMC.REVENDA = :Revenda
						  AND FMC.TIPO_TRANSACAO IN :TipoTransacao
						  AND FMC.STATUS = 'F'
						  AND FMC.DTA_ENTRADA_SAIDA BETWEEN :DtaInicial and :DtaFinal
						ORDER BY FMC.NUMERO_NOTA_FISCAL, FMC.SERIE_NOTA_FISCAL, FMC.CONTADOR ";

            // Only the five base filter values are needed here, because Rke labels its rows by
            // branch instead of by status list.
            return DbContext.ObterLista<ScaSegmentoRkeModel>(cSql, new
            {
                Empresa = filtro.Empresa,
                Revenda = filtro.Revenda,
                DtaInicial = filtro.DtaInicial,
                DtaFinal = filtro.DtaFinal,
                TipoTransacao = filtro.TipoTransacao,
            },
            transaction);
        }
        #endregion

        #region Monta Nota
        /// <summary>
        /// Método para montar as nota com seus segmentos Rk
        /// </summary>
        public List<ScaSegmentoRkModel> MontaNota(ScaArquivoUrgnotRequest filtro, System.Data.IDbTransaction transaction = null)
        {
            // Runs the five queries in this order, all on the same transaction when one is given.
            // Each result is held as a full list in memory and then searched linearly once for
            // every Rka row.
            var listaRka = ObterListaSegmentoRka(filtro, transaction);
            var listaRkb = ObterListaSegmentoRkb(filtro, transaction);
            var listaRkc = ObterListaSegmentoRkc(filtro, transaction);
            var listaRkd = ObterListaSegmentoRkd(filtro, transaction);
            var listaRke = ObterListaSegmentoRke(filtro, transaction);

            // Receives one record per Rka row, in the order the Rka query returned.
            var listaRk = new List<ScaSegmentoRkModel>();
            // Running count of attached Rkc, Rkd and Rke rows across every note; it is never reset
            // for a new note.
            var qtdRkc = 0;

            // Rka drives the output, so a note whose lines fall into several Rka rows, such as a
            // 'P' and an 'S' row, produces several records. Rows in the other segments that match
            // no Rka row are dropped.
            foreach(var itemRka in listaRka)
            {
                // Built fresh for each Rka row, so the segment lists assigned below belong to this
                // record alone, except the shared Rkb object.
                var itemRk = new ScaSegmentoRkModel();
                itemRk.SegmentoRka = itemRka;
                // Find returns the first match, or null when the note has no Rkb row. The key
                // leaves out Cfop and Tipo, so every record of the same note receives the same Rkb
                // object.
                itemRk.SegmentoRkb = listaRkb.Find(x => x.NumeroNota == itemRka.NumeroNota
                                                && x.SerieNota == itemRka.SerieNota
                                                && x.TipoTransacao == itemRka.TipoTransacao                                                
                                                && x.Contador == itemRka.Contador);
                // Rkc holds part lines only, so it is attached only to 'P' rows. For 'S' rows,
                // SegmentoRkc keeps whatever the model gives it and adds nothing to the count.
                if(itemRka.Tipo == "P")
                {
                    // Matching on Cfop as well splits a note's parts among its Rka rows: with
                    // parts under CFOPs A and B, each of the two 'P' records receives only the
                    // lines of its own CFOP.
                    itemRk.SegmentoRkc = listaRkc.FindAll(x => x.NumeroNota == itemRka.NumeroNota
                                                && x.SerieNota == itemRka.SerieNota
                                                && x.TipoTransacao == itemRka.TipoTransacao
                                                && x.Contador == itemRka.Contador
                                                && x.Cfop == itemRka.Cfop);

                    // Adds this record's part lines to the total.
                    qtdRkc += itemRk.SegmentoRkc.Count;
                }

                // Rkd is matched without Cfop or Tipo, so when a note gives several Rka rows, each
                // receives the same Rkd rows.
                itemRk.SegmentoRkd = listaRkd.FindAll(x => x.NumeroNota == itemRka.NumeroNota
                                                && x.SerieNota == itemRka.SerieNota
                                                && x.TipoTransacao == itemRka.TipoTransacao
                                                && x.Contador == itemRka.Contador);

                // Rkd rows are counted once for each record that receives them: a note with a 'P'
                // row, an 'S' row and 2 Rkd rows adds 4 here.
                qtdRkc += itemRk.SegmentoRkd.Count;

                // Rke holds both part and service lines, and it is filtered by Cfop and by Tipo.
                // A service row and a part row of the same note with the same CFOP therefore each
                // receive only their own lines.
                itemRk.SegmentoRke = listaRke.FindAll(x => x.NumeroNota == itemRka.NumeroNota
                                                && x.SerieNota == itemRka.SerieNota
                                                && x.TipoTransacao == itemRka.TipoTransacao
                                                && x.Contador == itemRka.Contador
                                                && x.Cfop == itemRka.Cfop
                                                && x.Tipo == itemRka.Tipo);
                // Rke lines join the same running total that the file-wide count later uses.
                qtdRkc += itemRk.SegmentoRke.Count;

                // Adds the record even when it has no Rkb, Rkc, Rkd or Rke matches, so every Rka
                // row appears in the result.
                listaRk.Add(itemRk);
            }

            // The detail-line total is written only once, as text, on the first Rke record of
            // the first note that has Rke lines. The file reads it from there and not from
            // each note. Example:
            // note A (parts) has 3 Rkc, 1 Rkd and 3 Rke lines, and note B (service) has 2 Rkd
            // and 1 Rke line. The total is then 3+1+3+2+1 = 10, stored as "10". When no note has
            // Rke lines, no record is touched.
            var primeiroRk = listaRk.Find(x => x.SegmentoRke.Count > 0);
            if (primeiroRk != null)
            {
                // Index 0 is always in range, because Find picked a record whose Rke list is not
                // empty.
                primeiroRk.SegmentoRke[0].TotalItens = qtdRkc.ToString();
            }

            // When Rka is empty, this returns an empty list and no total is written.
            return listaRk;
        }
        #endregion
    }
}
