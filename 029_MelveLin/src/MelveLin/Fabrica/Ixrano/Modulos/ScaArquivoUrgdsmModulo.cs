/*
 * Builds the record segments of an export file for one company and dealer from the database.
 * ObterSegmentoRja returns the header row: the dealer code and today's date. ObterListaSegmentoRjb
 * and ObterListaSegmentoRjc each take the same filter, an optional transaction, and two sources of
 * part movements: workshop orders and counter sales. MontaNota runs those two queries and pairs
 * their rows by part number and location into the grouped segments.
 */
using System;
using System.Collections.Generic;
using MelveLin.DTO.Models.Fabrica.Scania.Cores;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.Infra.Modulos;

namespace MelveLin.Fabrica.Ixrano.Modulos;

/// <summary>
/// Módulo de Ixrano
/// </summary>
public class ScaArquivoUrgdsmModulo : BaseModulo
{
    /// <summary>
    /// Returns the header segment for the given Empresa and Revenda, or whatever DbContext.Obter
    /// yields when SCA_PARAMETRO has no matching row.
    /// </summary>
    public ScaSegmentoRjaModel ObterSegmentoRja(ScaArquivoUrgdsmRequest filtro, System.Data.IDbTransaction transaction = null)
    {
        // The date is written into the SQL text from the application clock, not the database
        // clock, so Dia and Mes come out zero-padded: on day 5 of month 3, Dia is '05' and Mes is
        // '03'.
        var query = $@" SELECT SP.NUMERO_DN CodConc,
						'{DateTime.Now.Day:00}' Dia,                                
						'{DateTime.Now.Month:00}' Mes,
						'{DateTime.Now.Year}' Ano
						  FROM SCA_PARAMETRO SP 
						  WHERE SP.EMPRESA = :Empresa
						    AND SP.REVENDA = :Revenda ";

        // Only Empresa and Revenda are bound, because the date parts are already literals in the
        // query text.
        return DbContext.Obter<ScaSegmentoRjaModel>(query, new
        {
            filtro.Empresa,
            filtro.Revenda
        }, transaction);
    }

    /// <summary>
    /// Lists one row per distinct part, location and quantity. Rows of Tipo 'A' come from workshop
    /// orders and rows of Tipo 'B' from counter sales. Filtro.Transacao decides both the quantity
    /// and the Transacao column.
    /// </summary>
    public List<ScaSegmentoRjbModel> ObterListaSegmentoRjb(ScaArquivoUrgdsmRequest filtro, System.Data.IDbTransaction transaction = null)
    {
        // DISTINCT covers the whole select list, not just ITEM_ESTOQUE_PUB. A part can therefore
        // repeat if its Local or Qtd differs. ORIGEM 'O', 'P' and 'T' map to 'OF', 'BA' and 'TE',
        // and any other origin gives a null Local. ITEM_DE_FABRICA 'S' gives Procedencia 1, 'N'
        // gives 2, and anything else gives null. With Transacao '98', Qtd is the monthly demand.
        // With '01', it is the accounting stock minus every reserved or committed quantity, e.g.
        // 20 minus 5 ordered minus 3 workshop-reserved gives 12. Any other code gives a null Qtd.
        var query = $@" SELECT DISTINCT(PIE.ITEM_ESTOQUE_PUB) Numero,
								' ' Movimento, 
								:Transacao Transacao,
								'A' Tipo,
								CASE 
									WHEN CC.ORIGEM = 'O' THEN 
										'OF'
									WHEN CC.ORIGEM = 'P' THEN
										'BA'
									WHEN CC.ORIGEM = 'T' THEN
										'TE'
								END Local,								
								CASE 
									WHEN PIE.ITEM_DE_FABRICA = 'S' THEN 1
									WHEN PIE.ITEM_DE_FABRICA = 'N' THEN 2
								END Procedencia,
								CAST(CASE 
										WHEN :Transacao = '98' THEN
											PIR.DEMANDA_MES
										WHEN :Transacao = '01' THEN
											(PIR.QTD_CONTABIL - PIR.QTD_PEDIDA - PIR.QTD_RES_OFICINA - PIR.QTD_NEGOCIACAO - PIR.QTD_ALOCADA - PIR.QTD_ORCADA - PIR.QTD_TERCEIROS - PIR.QTD_CONFERENCIA - PIR.QTD_COMPROMETIDA) 
									 END AS DECIMAL(7,2)) Qtd
							FROM CAC_CONTATO CC
							INNER JOIN OFI_PECA_OS OPO ON (OPO.EMPRESA = CC.EMPRESA
														AND OPO.REVENDA = CC.REVENDA
														AND OPO.CONTATO = CC.CONTATO)
							INNER JOIN PEC_ITEM_ESTOQUE PIE ON (PIE.EMPRESA = OPO.EMPRESA
															AND PIE.ITEM_ESTOQUE = OPO.ITEM_ESTOQUE)
							INNER JOIN PEC_CATEGORIA PC ON (PC.EMPRESA = PIE.EMPRESA
														AND PC.CATEGORIA = PIE.CATEGORIA) 
							INNER JOIN PEC_ITEM_REVENDA PIR ON (PIR.EMPRESA = PIE.EMPRESA
															AND PIR.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE
															AND PIR.REVENDA = OPO.REVENDA)		
							WHERE CC.EMPRESA = :Empresa
							  AND CC.REVENDA = :Revenda
							  AND PC.CATEGORIA IN (:Linhas)
							UNION ALL
							SELECT DISTINCT(PIE.ITEM_ESTOQUE_PUB) Numero,
									' ' Movimento, 
									:Transacao Transacao,
									'B' Tipo,	
									CASE 
										WHEN CC.ORIGEM = 'O' THEN 
											'OF'
										WHEN CC.ORIGEM = 'P' THEN
											'BA'
										WHEN CC.ORIGEM = 'T' THEN
											'TE'
									END Local,									
									CASE 
										WHEN PIE.ITEM_DE_FABRICA = 'S' THEN 1
										WHEN PIE.ITEM_DE_FABRICA = 'N' THEN 2										
									END Procedencia,
									CAST(CASE 
											WHEN :Transacao = '98' THEN
												PIR.DEMANDA_MES
											WHEN :Transacao = '01' THEN
												(PIR.QTD_CONTABIL - PIR.QTD_PEDIDA - PIR.QTD_RES_OFICINA - PIR.QTD_NEGOCIACAO - PIR.QTD_ALOCADA - PIR.QTD_ORCADA - PIR.QTD_TERCEIROS - PIR.QTD_CONFERENCIA - PIR.QTD_COMPROMETIDA) 
										 END AS DECIMAL(7,2)) Qtd
								FROM CAC_CONTATO CC
								INNER JOIN PEC_PECA_BALCAO PPB ON (PPB.EMPRESA = CC.EMPRESA
																AND PPB.REVENDA = CC.REVENDA
																AND PPB.ATENDE_BALCAO = CC.CONTATO)
								INNER JOIN PEC_ITEM_ESTOQUE PIE ON (PIE.EMPRESA = PPB.EMPRESA
																AND PIE.ITEM_ESTOQUE = PPB.ITEM_ESTOQUE)
								INNER JOIN PEC_CATEGORIA PC ON (PC.EMPRESA = PIE.EMPRESA
															AND PC.CATEGORIA = PIE.CATEGORIA) 
								INNER JOIN PEC_ITEM_REVENDA PIR ON (PIR.EMPRESA = PIE.EMPRESA
																AND PIR.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE
																AND PIR.REVENDA = PPB.REVENDA)
								WHERE CC.EMPRESA = :Empresa
								  AND CC.REVENDA = :Revenda
								  AND PC.CATEGORIA IN (:Linhas)
								ORDER BY Numero ";

        // The named members of the anonymous object must match the :Empresa, :Revenda, :Transacao
        // and :Linhas placeholders.
        return DbContext.ObterLista<ScaSegmentoRjbModel>(query, new
        {
            filtro.Empresa,
            filtro.Revenda,
            filtro.Transacao,
            filtro.Linhas
        }, transaction);
    }


    /// <summary>
    /// Lists the per-part detail rows with line (category) data and counts. The workshop branch
    /// counts closed service orders within the date range. The counter branch fixes QtdOs at 0.
    /// </summary>
    public List<ScaSegmentoRjcModel> ObterListaSegmentoRjc(ScaArquivoUrgdsmRequest filtro, System.Data.IDbTransaction transaction = null)
    {
        // Mes and Ano are unpadded numbers taken from the application clock. Tipo is 'IA' for
        // Transacao '98', 'ID' for '01', and null otherwise. QtdOs counts order-part rows of
        // orders with SITUACAO_OS 9 closed between DtaInicial and DtaFinal that use this item.
        // QtdLinha counts the company's categories listed in Linhas, and QtdTotalLinha counts all
        // of its distinct categories. LinhaD and LinhaV count distinct categories among this
        // item's PEC_ROMANEIO rows of type 'D' and 'V'. The counter branch also inner-joins
        // PEC_ITEM_REVENDA, so counter parts without a dealer row there are left out.
        var query = $@" SELECT DISTINCT(PIE.ITEM_ESTOQUE_PUB) Numero,	
								SP.NUMERO_DN CodConc,
								{DateTime.Now.Month} Mes,
								{DateTime.Now.Year} Ano,
								PC.CATEGORIA Linha,	
								PC.DES_CATEGORIA DescricaoLinha,
								CASE 
									WHEN CC.ORIGEM = 'O' THEN 
										'OF'
									WHEN CC.ORIGEM = 'P' THEN
										'BA'
									WHEN CC.ORIGEM = 'T' THEN
										'TE'
								END Local,
								CASE
									WHEN :Transacao = '98' THEN
										'IA'
									WHEN :Transacao = '01' THEN
										'ID'
								END Tipo,
								(SELECT COUNT(*)
								FROM OFI_ORDEM_SERVICO OOS
								INNER JOIN OFI_PECA_OS OPO1 ON (OPO1.EMPRESA = OOS.EMPRESA
															AND OPO1.REVENDA = OOS.REVENDA
															AND OPO1.NRO_OS = OOS.NRO_OS)
								WHERE OOS.EMPRESA = CC.EMPRESA
								  AND OOS.REVENDA = CC.REVENDA
								  AND OOS.SITUACAO_OS = 9
								  AND OOS.DTA_ENCERRAMENTO BETWEEN :DtaInicial AND :DtaFinal
								  AND OPO1.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE ) QtdOs,
								(SELECT COUNT(PC1.CATEGORIA)
								FROM PEC_CATEGORIA PC1
								WHERE PC1.EMPRESA = CC.EMPRESA
								  AND PC1.CATEGORIA IN :Linhas ) QtdLinha,
								(SELECT COUNT(DISTINCT(PC1.CATEGORIA))
								FROM PEC_CATEGORIA PC1
								WHERE PC1.EMPRESA = CC.EMPRESA) QtdTotalLinha,	
								(SELECT COUNT(DISTINCT(PIE1.CATEGORIA))
								FROM PEC_ROMANEIO PR
								INNER JOIN PEC_ITEM_ESTOQUE PIE1 ON (PR.EMPRESA = PIE1.EMPRESA
																AND PR.ITEM_ESTOQUE = PIE1.ITEM_ESTOQUE)
	  							WHERE PR.TIPO = 'D'
								  AND PIE1.EMPRESA = PIE.EMPRESA
								  AND PIE1.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE) LinhaD,
								(SELECT COUNT(DISTINCT(PIE1.CATEGORIA))
								FROM PEC_ROMANEIO PR
								INNER JOIN PEC_ITEM_ESTOQUE PIE1 ON (PR.EMPRESA = PIE1.EMPRESA
																 AND PR.ITEM_ESTOQUE = PIE1.ITEM_ESTOQUE)
	  							WHERE PR.TIPO = 'V'
								  AND PIE1.EMPRESA = PIE.EMPRESA
								  AND PIE1.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE) LinhaV		
							FROM CAC_CONTATO CC
							INNER JOIN SCA_PARAMETRO SP ON (SP.EMPRESA = CC.EMPRESA
														AND SP.REVENDA = CC.REVENDA)							
							INNER JOIN OFI_PECA_OS OPO ON (OPO.EMPRESA = CC.EMPRESA
														AND OPO.REVENDA = CC.REVENDA
														AND OPO.CONTATO = CC.CONTATO)
							INNER JOIN PEC_ITEM_ESTOQUE PIE ON (PIE.EMPRESA = OPO.EMPRESA
															AND PIE.ITEM_ESTOQUE = OPO.ITEM_ESTOQUE)
							INNER JOIN PEC_CATEGORIA PC ON (PC.EMPRESA = PIE.EMPRESA
														AND PC.CATEGORIA = PIE.CATEGORIA) 
							WHERE CC.EMPRESA = :Empresa
							  AND CC.REVENDA = :Revenda
							  AND PC.CATEGORIA IN :Linhas
							UNION ALL
							SELECT DISTINCT(PIE.ITEM_ESTOQUE_PUB) Numero,	
										SP.NUMERO_DN CodConc,
										{DateTime.Now.Month} Mes,
										{DateTime.Now.Year} Ano,
										PC.CATEGORIA Linha,	
										PC.DES_CATEGORIA DescricaoLinha,
										CASE 
											WHEN CC.ORIGEM = 'O' THEN 
												'OF'
											WHEN CC.ORIGEM = 'P' THEN
												'BA'
											WHEN CC.ORIGEM = 'T' THEN
												'TE'
										END Local,
										CASE
											WHEN :Transacao = '98' THEN
												'IA'
											WHEN :Transacao = '01' THEN
												'ID'
										END Tipo,
										0 QtdOs,
										(SELECT COUNT(PC1.CATEGORIA)
										FROM PEC_CATEGORIA PC1
										WHERE PC1.EMPRESA = CC.EMPRESA
										AND PC1.CATEGORIA IN :Linhas ) QtdLinha,
										(SELECT COUNT(DISTINCT(PC1.CATEGORIA))
										FROM PEC_CATEGORIA PC1
										WHERE PC1.EMPRESA = CC.EMPRESA) QtdTotalLinha,	
										(SELECT COUNT(DISTINCT(PIE1.CATEGORIA))
										FROM PEC_ROMANEIO PR
										INNER JOIN PEC_ITEM_ESTOQUE PIE1 ON (PR.EMPRESA = PIE1.EMPRESA
																			AND PR.ITEM_ESTOQUE = PIE1.ITEM_ESTOQUE)
	  									WHERE PR.TIPO = 'D'
										AND PIE1.EMPRESA = PIE.EMPRESA
										AND PIE1.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE) LinhaD,
										(SELECT COUNT(DISTINCT(PIE1.CATEGORIA))
										FROM PEC_ROMANEIO PR
										INNER JOIN PEC_ITEM_ESTOQUE PIE1 ON (PR.EMPRESA = PIE1.EMPRESA
																			AND PR.ITEM_ESTOQUE = PIE1.ITEM_ESTOQUE)
	  									WHERE PR.TIPO = 'V'
										AND PIE1.EMPRESA = PIE.EMPRESA
										AND PIE1.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE) LinhaV		
									FROM CAC_CONTATO CC
									INNER JOIN SCA_PARAMETRO SP ON (SP.EMPRESA = CC.EMPRESA
																AND SP.REVENDA = CC.REVENDA)	
									INNER JOIN PEC_PECA_BALCAO PPB ON (PPB.EMPRESA = CC.EMPRESA
																AND PPB.REVENDA = CC.REVENDA
																AND PPB.ATENDE_BALCAO = CC.CONTATO)
									INNER JOIN PEC_ITEM_ESTOQUE PIE ON (PIE.EMPRESA = PPB.EMPRESA
																	AND PIE.ITEM_ESTOQUE = PPB.ITEM_ESTOQUE)
									INNER JOIN PEC_CATEGORIA PC ON (PC.EMPRESA = PIE.EMPRESA
																AND PC.CATEGORIA = PIE.CATEGORIA) 
									INNER JOIN PEC_ITEM_REVENDA PIR ON (PIR.EMPRESA = PIE.EMPRESA
																	AND PIR.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE
																	AND PIR.REVENDA = PPB.REVENDA)
									WHERE CC.EMPRESA = :Empresa
									AND CC.REVENDA = :Revenda
									AND PC.CATEGORIA IN :Linhas
									ORDER BY Numero ";

        // DtaInicial and DtaFinal feed only the QtdOs subquery of the first branch.
        return DbContext.ObterLista<ScaSegmentoRjcModel>(query, new
        {
            filtro.Empresa,
            filtro.Revenda,
            filtro.DtaInicial,
            filtro.DtaFinal,
            filtro.Transacao,
            filtro.Linhas,
            filtro.Indice
        }, transaction);
    }

    /// <summary>
    /// Produces two segments for each Rjc row, in Rjc order: first the one matched with the 'A'
    /// (workshop) Rjb row, then the one matched with the 'B' (counter) Rjb row. Passing a
    /// transaction makes both queries run inside it.
    /// </summary>
    public List<ScaSegmentoRjModel> MontaNota(ScaArquivoUrgdsmRequest filtro, System.Data.IDbTransaction transaction = null)
    {
        // Both lists are loaded in full before matching, so the matching below does no further
        // database work.
        var listaRjb = ObterListaSegmentoRjb(filtro, transaction);
        var listaRjc = ObterListaSegmentoRjc(filtro, transaction);
        var listaSegmento = new List<ScaSegmentoRjModel>();

        // Each Rjc row yields two segments even when other Rjc rows share its part, line and
        // location. Those rows then produce their own pairs over the same group, so an empty Rjc
        // list returns an empty result.
        foreach(var itemRjc in listaRjc)
        {
            var itemRj = new ScaSegmentoRjModel();
            // List.Find returns the first match or null, so SegmentoRjb is null when the part has
            // no workshop row at that location. Tipo is compared as a char, so the model must hold
            // it as 'A', not "A".
            itemRj.SegmentoRjb = listaRjb.Find(x => x.Numero == itemRjc.Numero 
                                                && x.Local == itemRjc.Local
                                                && x.Tipo == 'A');

            // FindAll always returns a list, which is empty only if nothing matches. It includes
            // the current row itself, so it normally has at least one element.
            itemRj.SegmentoRjc = listaRjc.FindAll(x => x.Numero == itemRjc.Numero
                                                && x.Linha == itemRjc.Linha
                                                && x.Local == itemRjc.Local);
            listaSegmento.Add(itemRj);

            // Same matching as the first segment, but it picks the counter-sale row of Tipo 'B'.
            var itemRj2 = new ScaSegmentoRjModel();
            itemRj2.SegmentoRjb = listaRjb.Find(x => x.Numero == itemRjc.Numero 
                                                && x.Local == itemRjc.Local
                                                && x.Tipo == 'B');

            itemRj2.SegmentoRjc = listaRjc.FindAll(x => x.Numero == itemRjc.Numero
                                                && x.Linha == itemRjc.Linha
                                                && x.Local == itemRjc.Local);
            // The 'B' segment always follows its 'A' segment, so consumers reading the list in
            // order see alternating workshop and counter entries.
            listaSegmento.Add(itemRj2);
        }

        // The list holds exactly twice as many entries as listaRjc.
        return listaSegmento;
    }
}
