/*
 * Reads finalized invoices (STATUS 'F') for one EMPRESA and REVENDA whose DTA_ENTRADA_SAIDA falls
 * in a date range, optionally narrowed to a set of transaction types. It does this in three
 * queries: one header row per invoice, one observation row per invoice, and one row per invoice
 * item. MontaNota runs all three with the same filter and transaction and joins them in memory on
 * the four-part key of number, series, transaction type and counter. Each query builds its SQL by
 * appending the optional type filter and then ORDER BY, so pieces must be appended in that order.
 */
using System.Collections.Generic;
using System.Data;
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.Fabrica.Scania.Cores;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.Infra;
using MelveLin.Infra.Modulos;

namespace MelveLin.Fabrica.Ixrano.Modulos
{
	public class ScaArquivoUrgndsModulo : BaseModulo
	{
		/// <summary>
		/// Returns the header rows: totals, dates, the carrier and the CNPJ of the GER_REVENDA row.
		/// Null ICMS and IPI come back as 0. The CFOP subquery scans every item of the invoice, not
		/// only the joined one.
		/// </summary>
		public List<ScaSegmentoRlaModel> ObterListaSegmentoRla(ScaArquivoUrgndsRequest filtro, IDbTransaction transaction = null)
		{
			// DISTINCT applies to the whole row. The item join yields one row per item, and
			// DISTINCT folds them back to one row per invoice. An invoice whose items carry
			// different CFOP codes reports the lowest of them. Invoices with no items, or
			// without SCA_PARAMETRO or GER_REVENDA rows, drop out through the inner joins.
			string sql = @" SELECT DISTINCT(FMC.NUMERO_NOTA_FISCAL) NumeroNota,
								 SP.NUMERO_DN Concessionaria,
								 GR.CNPJ, 
								 FMC.SERIE_NOTA_FISCAL SerieNota,				 
								 FMC.TIPO_TRANSACAO TipoTransacao,
								 FMC.CONTADOR,
								 FMC.DTA_DOCUMENTO DataEmissao,
								 FMC.TOT_NOTA_FISCAL ValorTotal,
								 (SELECT MIN(FCO3.CODIGO_LIVROFISCAL)
								  FROM FAT_MOVIMENTO_ITEM FMI3
								  INNER JOIN FAT_CODFISCAL_OPERACAO FCO3 ON (FCO3.EMPRESA = FMI3.EMPRESA
																		AND FCO3.REVENDA = FMI3.REVENDA
																		AND FCO3.CODFISCAL_OPERACAO = FMI3.CODFISCAL_OPERACAO)
								  WHERE FMI3.EMPRESA = FMC.EMPRESA
								    AND FMI3.REVENDA = FMC.REVENDA
								    AND FMI3.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL
								    AND FMI3.SERIE_NOTA_FISCAL = FMC.SERIE_NOTA_FISCAL
								    AND FMI3.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO
								    AND FMI3.CONTADOR = FMC.CONTADOR) CFOP,
								 FMC.VIA_TRANSPORTE Transportadora,
								 COALESCE(FMC.VAL_ICMS,0) ValorICMS,
								 COALESCE(FMC.TOT_IPI,0) ValorIPI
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
						  WHERE FMC.EMPRESA = :Empresa
						    AND FMC.REVENDA = :Revenda
							AND FMC.STATUS = 'F'
						    AND FMC.DTA_ENTRADA_SAIDA BETWEEN :DtaInicial and :DtaFinal ";
			// A null or empty TipoTransacao array adds no clause, so every transaction type is
			// returned. The array is still passed as a parameter, unused in that case.
			if (filtro.TipoTransacao != null && filtro.TipoTransacao.Length > 0)
			{
				sql += @" AND FMC.TIPO_TRANSACAO IN :TipoTransacao ";
			}
			// ORDER BY goes last because the optional filter above must stay inside the WHERE
			// clause.
			sql += @" ORDER BY FMC.NUMERO_NOTA_FISCAL, FMC.SERIE_NOTA_FISCAL, FMC.CONTADOR "; 
			// Each property name in the anonymous object matches a :Name placeholder in the SQL.
			return DbContext.ObterLista<ScaSegmentoRlaModel>(sql, new
			{
				filtro.Empresa,
				filtro.Revenda,
				filtro.DtaInicial,
				filtro.DtaFinal,
				filtro.TipoTransacao,
			}, transaction);
		}
		/// <summary>
		/// Uses the same joins and WHERE clause as ObterListaSegmentoRla, so both return the same
		/// set of invoices. MontaNota relies on that to find an observation row for each header.
		/// Dropping a join here would change which invoices match.
		/// </summary>
		public List<ScaSegmentoRlbModel> ObterListaSegmentoRlb(ScaArquivoUrgndsRequest filtro, IDbTransaction transaction = null)
		{
			string sql = @" SELECT DISTINCT(FMC.NUMERO_NOTA_FISCAL) NumeroNota,
								 FMC.SERIE_NOTA_FISCAL SerieNota,
								 FMC.TIPO_TRANSACAO TipoTransacao,
								 FMC.CONTADOR,
								 FMC.OBSERVACAO				 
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
						  WHERE FMC.EMPRESA = :Empresa
						    AND FMC.REVENDA = :Revenda
							AND FMC.STATUS = 'F'
						    AND FMC.DTA_ENTRADA_SAIDA BETWEEN :DtaInicial and :DtaFinal ";
			// Same optional filter as in the header query. Null or empty means all transaction
			// types.
			if (filtro.TipoTransacao != null && filtro.TipoTransacao.Length > 0)
			{
				sql += @" AND FMC.TIPO_TRANSACAO IN :TipoTransacao ";
			}
			sql += @" ORDER BY FMC.NUMERO_NOTA_FISCAL, FMC.SERIE_NOTA_FISCAL, FMC.CONTADOR "; 
			return DbContext.ObterLista<ScaSegmentoRlbModel>(sql, new
			{
				filtro.Empresa,
				filtro.Revenda,
				filtro.DtaInicial,
				filtro.DtaFinal,
				filtro.TipoTransacao
			}, transaction);
		}
		/// <summary>
		/// Returns one row per invoice item, with no DISTINCT. Items whose ITEM_ESTOQUE has no
		/// PEC_ITEM_ESTOQUE row drop out through the inner join.
		/// </summary>
		public List<ScaSegmentoRlcModel> ObterListaSegmentoRlc(ScaArquivoUrgndsRequest filtro, IDbTransaction transaction = null)
		{
			// Both branches keep the last 7 characters of ITEM_ESTOQUE_PUB. For example,
			// 'AB123456789' gives '3456789'. The Oracle branch reverses the string, takes the
			// first 7 characters and reverses them back. Values shorter than 7 characters come
			// back whole.
			string sqlView = "";
			if (DbContext.IsOracle())
			{
				sqlView = @" REVERSE(SUBSTR(REVERSE(PIE.ITEM_ESTOQUE_PUB), 1, 7)) ";
			}
			else
			{
				sqlView = @" RIGHT(PIE.ITEM_ESTOQUE_PUB,7) ";
			}
			// ValorUnitario divides the item total by its quantity and treats a quantity of 0 as
			// 1, which avoids a division by zero. For example, 100.00 over 3 gives 33.33 after the
			// cast to DECIMAL(16,2). TotalItens is correlated only on EMPRESA and REVENDA. It
			// counts item rows across every matching invoice in the period, not just the current
			// one. It skips the PEC_ITEM_ESTOQUE join, so it can count items that the outer query
			// drops.
			string sql = @" SELECT FMI.ORDEM LinhaNota,
								 "+sqlView+@" CodigoMaterial,
								 FMI.QUANTIDADE Qtd,
								 PIE.UNIDADE_MEDIDA UnidadeMedida,
								 FMI.VAL_TOTAL_NOTA_ITEM,
								 FMI.QUANTIDADE,	   
								 CAST((FMI.VAL_TOTAL_NOTA_ITEM/CASE WHEN FMI.QUANTIDADE = 0 THEN 1 ELSE FMI.QUANTIDADE END) AS DECIMAL(16,2)) ValorUnitario,
								 COALESCE(FMI.ALIQUOTA_ICMS,0) AliquotaICMS,
								 COALESCE(FMI.ALIQUOTA_IPI,0) AliquotaIPI,
								 FMC.SERIE_NOTA_FISCAL SerieNota,
								 FMC.NUMERO_NOTA_FISCAL NumeroNota,
								 FMC.TIPO_TRANSACAO TipoTransacao,
								 FMC.CONTADOR,
								 (SELECT COUNT(FMI2.NUMERO_NOTA_FISCAL)
								  FROM FAT_MOVIMENTO_CAPA FMC2
								  INNER JOIN FAT_MOVIMENTO_ITEM FMI2 ON (FMI2.EMPRESA = FMC2.EMPRESA	
																 AND FMI2.REVENDA = FMC2.REVENDA
																 AND FMI2.NUMERO_NOTA_FISCAL = FMC2.NUMERO_NOTA_FISCAL
																 AND FMI2.SERIE_NOTA_FISCAL = FMC2.SERIE_NOTA_FISCAL
																 AND FMI2.TIPO_TRANSACAO = FMC2.TIPO_TRANSACAO
																 AND FMI2.CONTADOR = FMC2.CONTADOR)				  
								  INNER JOIN FAT_CODFISCAL_OPERACAO FCO2 ON (FCO2.EMPRESA = FMI2.EMPRESA
																		AND FCO2.REVENDA = FMI2.REVENDA
																		AND FCO2.CODFISCAL_OPERACAO = FMI2.CODFISCAL_OPERACAO)
								  INNER JOIN SCA_PARAMETRO SP2 ON (SP2.EMPRESA = FMC2.EMPRESA
															   AND SP2.REVENDA = FMC2.REVENDA)
								  INNER JOIN GER_REVENDA GR2 ON (GR2.EMPRESA = FMC2.EMPRESA
																 AND GR2.REVENDA = FMC2.REVENDA)
								  WHERE FMC2.EMPRESA = FMC.EMPRESA
								    AND FMC2.REVENDA = FMC.REVENDA 
								    AND FMC2.DTA_ENTRADA_SAIDA BETWEEN :DtaInicial and :DtaFinal ";
			// This filter lands inside the TotalItens subquery, which is still open at this point.
			// It has to be appended before the text that closes the subquery.
			if (filtro.TipoTransacao != null && filtro.TipoTransacao.Length > 0)
			{
				sql += @" AND FMC2.TIPO_TRANSACAO IN :TipoTransacao ";
			}
			// This piece adds the subquery's STATUS condition and the closing parenthesis, then
			// starts the outer FROM clause. Appending it earlier or later would produce broken
			// SQL.
			sql += @" AND FMC2.STATUS = 'F' ) TotalItens
						  FROM FAT_MOVIMENTO_CAPA FMC
						  JOIN FAT_MOVIMENTO_ITEM FMI ON (FMI.EMPRESA = FMC.EMPRESA	
														  AND FMI.REVENDA = FMC.REVENDA
														  AND FMI.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL
														  AND FMI.SERIE_NOTA_FISCAL = FMC.SERIE_NOTA_FISCAL
														  AND FMI.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO
														  AND FMI.CONTADOR = FMC.CONTADOR)
						  INNER JOIN PEC_ITEM_ESTOQUE PIE ON (PIE.EMPRESA = FMI.EMPRESA
														  AND PIE.ITEM_ESTOQUE = FMI.ITEM_ESTOQUE)
						  INNER JOIN FAT_CODFISCAL_OPERACAO FCO ON (FCO.EMPRESA = FMI.EMPRESA
																AND FCO.REVENDA = FMI.REVENDA
																AND FCO.CODFISCAL_OPERACAO = FMI.CODFISCAL_OPERACAO)
						  INNER JOIN SCA_PARAMETRO SP ON (SP.EMPRESA = FMC.EMPRESA
													  AND SP.REVENDA = FMC.REVENDA)
						  INNER JOIN GER_REVENDA GR ON (GR.EMPRESA = FMC.EMPRESA
													AND GR.REVENDA = FMC.REVENDA)
						  WHERE FMC.EMPRESA = :Empresa
						    AND FMC.REVENDA = :Revenda
							AND FMC.STATUS = 'F'
						    AND FMC.DTA_ENTRADA_SAIDA BETWEEN :DtaInicial and :DtaFinal ";
			// The outer query gets its own copy of the type filter, so the subquery and the outer
			// rows stay limited to the same transaction types.
			if (filtro.TipoTransacao != null && filtro.TipoTransacao.Length > 0)
			{
				sql += @" AND FMC.TIPO_TRANSACAO IN :TipoTransacao ";
			}
			// Sorting by number, series and counter keeps each invoice's items together.
			sql += @"  ORDER BY FMC.NUMERO_NOTA_FISCAL, FMC.SERIE_NOTA_FISCAL, FMC.CONTADOR "; 
			return DbContext.ObterLista<ScaSegmentoRlcModel>(sql, new
			{
				filtro.Empresa,
				filtro.Revenda,
				filtro.DtaInicial,
				filtro.DtaFinal,
				filtro.TipoTransacao
			}, transaction);
		}

		/// <summary>
		/// Runs the three queries in order on the same transaction and builds one result per header
		/// row, keeping the header order. Each header scans both other lists in full, so the work
		/// grows with headers times rows.
		/// </summary>
		public List<ScaSegmentoRlModel> MontaNota(ScaArquivoUrgndsRequest filtro, IDbTransaction transaction = null)
		{
			var listaRla = ObterListaSegmentoRla(filtro, transaction);
			var listaRlb = ObterListaSegmentoRlb(filtro, transaction);
			var listaRlc = ObterListaSegmentoRlc(filtro, transaction);
			var listaSegmentos = new List<ScaSegmentoRlModel>();
			foreach (var itemRla in listaRla)
			{
				var itemSegmento = new ScaSegmentoRlModel();
				itemSegmento.SegmentoRla = itemRla;
				// Matching needs all four fields because an invoice number can repeat across
				// series, types and counters. Find returns null when no observation row matches.
				itemSegmento.SegmentoRlb = listaRlb.Find(x => x.NumeroNota == itemRla.NumeroNota && x.SerieNota == itemRla.SerieNota && x.TipoTransacao == itemRla.TipoTransacao && x.Contador == itemRla.Contador);
				// FindAll returns an empty list, not null, when no item rows match this header.
				itemSegmento.SegmentoRlc = listaRlc.FindAll(x => x.NumeroNota == itemRla.NumeroNota && x.SerieNota == itemRla.SerieNota && x.TipoTransacao == itemRla.TipoTransacao && x.Contador == itemRla.Contador);
				listaSegmentos.Add(itemSegmento);
			}
			return listaSegmentos;
		}
	}
}
