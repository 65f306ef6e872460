/*
 * Assembles, as plain strings, the SQL that gathers movement invoices and title payments carrying
 * IR, PIS, COFINS or CSLL values per supplier, plus two queries over EFD_EVTRET_RETORNO that
 * resolve event ids, status and protocol per beneficiary. The select, from and group-by builders
 * all branch on the same tipoReg code ("IR", "PCC", "PCC_AD" or "SEM"), and every non-constant
 * select expression for a code has a matching group-by expression, so the three must be changed
 * together. Period, establishment list and date range are spliced into the text, with dates
 * rendered by CNPUtils.DataHoraPSql and substrings by CNPUtils.MontaSubString so the dialect in
 * BancoDeDados or DbContext is respected. MontarSqlDeIDs wraps the text held in sql_central as the
 * derived table VW, and both it and MontarSqlCentralEnvio branch on EvtInfoContri.CentralizaMatriz
 * and log the finished SQL through GravarLog.
 */
using System;
using System.Linq;
using MelveLin.DTO.Models.Faturamento.EFDReinf;
using MelveLin.Faturamento.Modulo.EFDReinf;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Faturamento.Modulo.EFDReinf.EvtSerie4000.Evt4020
{   
	public partial class FatEfdReinfEvtPgtoCredPJModulo : BaseModulo, IFatEFDReinfModulo
	{
		/// <summary>
		/// Returns a comma-led column list for one register kind, so the caller must place it after
		/// at least one earlier select item. Shared columns come first, then DTNFSE/DTFG, the
		/// total, installment values, payment ids and tax values chosen per tipoReg. A null tipoReg
		/// matches no switch case and then throws at the first Equals call; an unknown code just
		/// omits the date and installment columns.
		/// </summary>
		private string AdicionarCamposDoSelectNoSqlCentral(string tipoReg)
		{
			// CNPJ_REVENDA prefers the establishment number stored with earlier payment
			// information (EPG) over the dealer CNPJ, and the same COALESCE appears in the WHERE
			// and GROUP BY, so all three must stay identical. CODIGOS_PAGTO_IR_REINF falls back
			// from EPG.NATREND to the movement code cast to five characters and finally to '0'.
			string camposSelect =
				@",FMC.EMPRESA                                as EMPRESA
                     ,FMC.REVENDA                                    as REVENDA
                     ,COALESCE(EPG.NRINSCESTAB, GR.CNPJ)             as CNPJ_REVENDA
                     ,GR.RAZAO_SOCIAL                                as RAZAO_SOCIAL_REVENDA
                     ,CAST(FMC.NUMERO_NOTA_FISCAL as varchar(12))    as NUMERO_NOTA_FISCAL
                     ,FMC.SERIE_NOTA_FISCAL                          as SERIE_NOTA_FISCAL
                     ,FMC.TIPO_TRANSACAO                             as TIPO_TRANSACAO
                     ,FMC.CONTADOR                                   as CONTADOR
                     ,FMC.CLIENTE                                    as FORNECEDOR
                     ,COALESCE(COALESCE(EPG.NATREND, CAST(FMC.CODIGOS_PAGTO_IR_REINF AS VARCHAR(5))), '0') as CODIGOS_PAGTO_IR_REINF
                     ,FMC.OBSERVACAO                                 as OBSERVACAO";
			// IR and SEM take both dates from the movement, PCC pairs the document date with the
			// payment date, and PCC_AD pairs the entry/exit date with the payment date. FTP is
			// only joined for PCC and PCC_AD, which is why only they read it.
			switch (tipoReg)
			{
				case "IR":
				{
					camposSelect += @",FMC.DTA_DOCUMENTO                      as DTNFSE
                              ,FMC.DTA_ENTRADA_SAIDA                  as DTFG";
					break;
				}
				case "PCC":
				{
					camposSelect += @",FMC.DTA_DOCUMENTO                      as DTNFSE
                              ,FTP.DTA_PAGAMENTO                      as DTFG";
					break;
				}
				case "PCC_AD":
				{
					camposSelect += @",FMC.DTA_ENTRADA_SAIDA                  as DTNFSE
                              ,FTP.DTA_PAGAMENTO                      as DTFG";
					break;
				}
				case "SEM":
					camposSelect += @",FMC.DTA_DOCUMENTO                      as DTNFSE
                              ,FMC.DTA_ENTRADA_SAIDA                  as DTFG";
					break;
			}
			// For PCC_AD the total is the payment value itself, so each payment row stands alone;
			// every other kind derives the total from the invoice header.
			if (tipoReg.Equals("PCC_AD"))
			{
				camposSelect += ",FTP.VAL_PAGAMENTO                          as TOTAL_NOTA_FISCAL";
			}
			else
			{
				// Net invoice value, with retained taxes added back when the invoice was booked
				// net. Example: total 1000, discounts 50 and 0, NF_DESPESA_VAL_LIQUIDO 'S', IR 15,
				// INSS 0, ISS 20, NF_DESPESA_ABATEU_PCC 'S', CSLL 10, COFINS 30, PIS 6.5 gives
				// 1000 - 50 + 15 + 0 + 20 + 10 + 30 + 6.5 = 1031.5; with VAL_LIQUIDO not 'S' it is
				// 950. Nulls count as zero, and the GROUP BY repeats this exact expression for IR,
				// PCC and SEM.
				camposSelect += @",(COALESCE(FMC.TOT_NOTA_FISCAL, 0) - (COALESCE(FMC.VALDESCONTO, 0) + COALESCE(FMC.VALDESCONTO_MO, 0)) +
                             CASE WHEN FMC.NF_DESPESA_VAL_LIQUIDO = 'S' THEN
                                 COALESCE(FMC.VAL_IMPOSTO_RENDA,0) + COALESCE(FMC.VAL_INSS_RETIDO,0) + COALESCE(FMC.VAL_ISS_RETIDO,0) +
                                 CASE WHEN FMC.NF_DESPESA_ABATEU_PCC = 'S' THEN
                                      COALESCE(FMC.VAL_CSLL,0) + COALESCE(FMC.VAL_COFINS_SUBST_TRIBUTA,0) + COALESCE(FMC.VAL_PIS_SUBST_TRIBUTARIA,0) 
                                 ELSE 0 END
                            ELSE 0 END)                              as TOTAL_NOTA_FISCAL";
			}
			// Installment columns: IR and SEM carry zeros, PCC_AD repeats the payment value in all
			// three, and PCC takes the paid value, the title value and a total over the
			// operation's titles.
			switch (tipoReg)
			{
				case "IR":
				{
					camposSelect += @",0                                     as VALOR_PAGO
                    ,0                                               as VALOR_PARCELA
                    ,0                                               as TOTAL_PARCELAS";
					break;
				}
				case "PCC":
				{
					// The TOTAL_PARCELAS subquery sums every 'CP' title of the same operation,
					// company and dealer whose origin has TRIBUTO 'N'; it reuses the alias FT
					// internally, shadowing the outer FT join, and correlates on FMC.OPERACAO,
					// which is therefore listed in the PCC GROUP BY.
					camposSelect += @",FTP.VAL_PAGAMENTO                     as VALOR_PAGO
                              ,FT.VAL_TITULO                         as VALOR_PARCELA
                              ,(SELECT SUM(FT.VAL_TITULO)
                                 FROM FIN_TITULO FT, FIN_ORIGEM FO
                                WHERE FT.OPERACAO = FMC.OPERACAO
                                  AND FT.EMPRESA  = FMC.EMPRESA
                                  AND FT.REVENDA  = FMC.REVENDA
                                  AND FT.TIPO     = 'CP'
                                  AND FT.EMPRESA  = FO.EMPRESA
                                  AND FT.REVENDA  = FO.REVENDA
                                  AND FT.ORIGEM   = FO.ORIGEM
                                  AND FO.TRIBUTO  = 'N')             as TOTAL_PARCELAS";
					break;
				}
				case "PCC_AD":
					camposSelect += @",FTP.VAL_PAGAMENTO                     as VALOR_PAGO
                              ,FTP.VAL_PAGAMENTO                     as VALOR_PARCELA
                              ,FTP.VAL_PAGAMENTO                     as TOTAL_PARCELAS";
					break;
				case "SEM":
					camposSelect += @",0                                     as VALOR_PAGO
                              ,0                                     as VALOR_PARCELA
                              ,0                                     as TOTAL_PARCELAS";
					break;
			}
			// Supplier CNPJ and its aggregation flag come from FPJ; ID is the highest EFD_NFS id
			// found for the document, or a single space when none matched, so the outer queries
			// can group on a non-null value.
			camposSelect += @",FPJ.CGC                                       as CGC_FORN    
                  ,FPJ.FAT_AGREGAR_PCC_REINF                         as AGREGAR_PCC 
                  ,coalesce(EN.ID, ' ')                              as ID          
                  ,''                                                as SERVICONFSE";
			// Only PCC and PCC_AD have a payment row, so IR and SEM emit a constant payment number
			// and duplicate.
			if (tipoReg.Equals("IR") || tipoReg.Equals("SEM"))
			{
				camposSelect += @",0                                         as NRO_PAGAMENTO
                         ,'0'                                        as DUPLICATA";
			}
			else
			{
				camposSelect += @",FTP.NRO_PAGAMENTO                         as NRO_PAGAMENTO
                         ,FTP.DUPLICATA                              as DUPLICATA";
			}
			// SEM rows are selected only when IR, PIS, COFINS and CSLL are all zero, so their tax
			// values are emitted as constants while the bases are still read from the movement;
			// the constants need no GROUP BY entry, but the bases are added there separately.
			if (tipoReg.Equals("SEM"))
			{
				camposSelect += @",0                                         as VAL_IMPOSTO_RENDA
                        ,0                                           as VAL_TOTAL_PCC
                        ,FMC.BASE_DESCONTO_IRRF                      as VAL_BASE_IR
                        ,FMC.VAL_BASE_PCC                            as VAL_BASE_CSLL 
                        ,0                                           as VAL_CSLL
                        ,FMC.VAL_BASE_COFINS_SUBTRIBUTA              as VAL_BASE_COFINS
                        ,0                                           as VAL_COFINS
                        ,FMC.VAL_BASE_PIS_SUBTRIBUTA                 as VAL_BASE_PIS
                        ,0                                           as VAL_PIS";
			}
			else
			{
				// VAL_TOTAL_PCC sums PIS, COFINS and CSLL with nulls as zero, e.g. 6.5 + 30 + 10 =
				// 46.5, while the individual columns keep their nulls.
				camposSelect += @",FMC.VAL_IMPOSTO_RENDA                     as VAL_IMPOSTO_RENDA
                          ,(COALESCE(FMC.VAL_PIS_SUBST_TRIBUTARIA,0) + 
                            COALESCE(FMC.VAL_COFINS_SUBST_TRIBUTA,0) + 
                            COALESCE(FMC.VAL_CSLL,0))                as VAL_TOTAL_PCC
                          ,FMC.BASE_DESCONTO_IRRF                    as VAL_BASE_IR
                          ,FMC.VAL_BASE_PCC                          as VAL_BASE_CSLL
                          ,FMC.VAL_CSLL                              as VAL_CSLL
                          ,FMC.VAL_BASE_COFINS_SUBTRIBUTA            as VAL_BASE_COFINS
                          ,FMC.VAL_COFINS_SUBST_TRIBUTA              as VAL_COFINS
                          ,FMC.VAL_BASE_PIS_SUBTRIBUTA               as VAL_BASE_PIS
                          ,FMC.VAL_PIS_SUBST_TRIBUTARIA              as VAL_PIS";
			}
			// These trailing flags and EPG origin fields are common to all kinds, and each is
			// repeated in the fixed part of the GROUP BY.
			camposSelect += @",FMC.NF_DESPESA_VAL_LIQUIDO                    as NF_DESPESA_VAL_LIQUIDO
                      ,FMC.NF_DESPESA_ABATEU_PCC                     as NF_DESPESA_ABATEU_PCC
                      ,EPG.ORIGEM_INFO                               as ORIGEM
                      ,EPG.NF_PREPARADA                              as NF_PREPARADA
                      ,FMC.DEDUZIR_IR_PRIMEIRA_PARCELA               as DEDUZIR_IR_PRIMEIRA_PARCELA";
			return camposSelect;
		}

		/// <summary>
		/// Returns the FROM and WHERE text for one register kind: IR and SEM start from the
		/// movement header bounded by entry/exit date, any other code starts from title payments
		/// bounded by payment date. dataPeriodo becomes a quoted literal compared with PERAPUR, and
		/// cnpjs is placed between single quotes inside IN, so several establishments must already
		/// be joined with quote-comma-quote, e.g. 111','222 yields IN ('111','222'). id only
		/// decides the join keyword through FatEfdReinfUtils.RetonarLeftOuInnerJoin.
		/// </summary>
		private string AdicionarCamposDoFromNoSqlCentral(string tipoReg, string id, string dataPeriodo, DateTime? dataInicial, DateTime? dataFinal, string cnpjs)
		{
			string cmdSQLFrom = "";
			if (tipoReg.Equals("IR") || tipoReg.Equals("SEM"))
			{
				// EN keeps, per document number, series and supplier CNPJ, the highest EFD_NFS id
				// linked to a return record of the period; EPG then brings that event's
				// payment-information rows for the same document. Only transaction types with
				// UTILIZA_DESPESAS 'S' and headers with STATUS 'F' and CANCELAR 'E' pass, and the
				// establishment filter repeats the select's COALESCE.
				cmdSQLFrom += $@"  
                         FROM FAT_MOVIMENTO_CAPA FMC
                        INNER JOIN (SELECT F.CLIENTE, F.CGC, F.FAT_AGREGAR_PCC_REINF FROM FAT_PESSOA_JURIDICA F) FPJ ON (FPJ.CLIENTE = FMC.CLIENTE)
                         LEFT JOIN(SELECT MAX(F.ID) ID, F.NUMDOCTO, F.SERIE, F.NRINSC
                                     FROM EFD_NFS F
                                     {FatEfdReinfUtils.RetonarLeftOuInnerJoin(id)} JOIN EFD_EVTRET_RETORNO R ON (F.ID  = R.ID_EVENTO AND R.PERAPUR = '{dataPeriodo}')
                                     GROUP BY F.NUMDOCTO, F.SERIE, F.NRINSC) EN ON (EN.NUMDOCTO = CAST(FMC.NUMERO_NOTA_FISCAL AS VARCHAR(12))
                                                                                   AND EN.SERIE = FMC.SERIE_NOTA_FISCAL
                                                                                   AND EN.NRINSC = CAST(FPJ.CGC AS VARCHAR(14)))
                        INNER JOIN (SELECT F.EMPRESA, F.REVENDA, F.CNPJ, F.RAZAO_SOCIAL FROM GER_REVENDA F) GR ON (GR.EMPRESA = FMC.EMPRESA AND  GR.REVENDA = FMC.REVENDA)
                         LEFT JOIN (SELECT EI.NATREND, EI.ID_EVENTO, EINF.NRONFSE, EINF.SERIENFSE, EINF.NRINSCESTAB, EINF.ORIGEM_INFO, EINF.ID_INFOPGTO, EINF.TRIBUTO, EINF.NF_PREPARADA
                                      FROM EFD_IDEPGTO EI 
                                     INNER JOIN EFD_INFOPGTO EINF ON (EI.ID_IDEPGTO = EINF.ID_IDEPGTO)) EPG ON (EPG.ID_EVENTO = EN.ID
	  	 	                                                                                               AND  EPG.NRONFSE = EN.NUMDOCTO
		 		                                                                                           AND  EPG.SERIENFSE = EN.SERIE)
                        INNER JOIN FAT_TIPO_TRANSACAO FTT ON (FTT.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO
                                                         AND  FTT.UTILIZA_DESPESAS   = 'S')

                        WHERE FMC.STATUS = 'F'
                          AND FMC.CANCELAR = 'E'
                          AND COALESCE(EPG.NRINSCESTAB, GR.CNPJ) in ('{cnpjs}')
                          AND FMC.DTA_ENTRADA_SAIDA between {CNPUtils.DataHoraPSql(dataInicial, BancoDeDados)}        
                          AND {CNPUtils.DataHoraPSql(dataFinal, BancoDeDados)}";

				// IR keeps only movements with a positive IR value.
				if (tipoReg.Equals("IR"))
				{
					cmdSQLFrom += @"
                          AND COALESCE(FMC.VAL_IMPOSTO_RENDA,0) > 0"; //só envia se tiver IR
				}
				// SEM is the complement of IR: it requires IR to be zero along with PIS, COFINS
				// and CSLL, plus a non-zero payment code, so a movement never reaches both IR and
				// SEM.
				if (tipoReg.Equals("SEM"))
				{
					cmdSQLFrom += @"
                          AND COALESCE(FMC.VAL_PIS_SUBST_TRIBUTARIA,0) = 0
                          AND COALESCE(FMC.VAL_COFINS_SUBST_TRIBUTA,0) = 0
                          AND COALESCE(FMC.VAL_CSLL,0)                 = 0
                          AND COALESCE(FMC.VAL_IMPOSTO_RENDA,0)        = 0
                          AND COALESCE(FMC.CODIGOS_PAGTO_IR_REINF, 0)  <> 0"; //só envia se NÃO tiver IR, PIS, CSLL, COFINS
				}
			}
			else //PCC ou PCC RA/AD
			{
				// PCC and PCC_AD are driven by payment rows; the movement header is joined in as
				// the derived table FMC so the rest of the text can use the same alias as the IR
				// path.
				cmdSQLFrom += @"
                           FROM FIN_TITULO_PAGAMENTO FTP";
				// Only PCC joins the title (FT), restricted to origins with TRIBUTO 'N'; the FMC
				// join below matches on FT.OPERACAO for PCC, so this text must come before it.
				if (tipoReg.Equals("PCC"))
				{
					cmdSQLFrom +=
						@" INNER JOIN (SELECT SFT.EMPRESA, SFT.REVENDA, SFT.OPERACAO, SFT.VAL_TITULO, SFT.TIPO,
                                                 SFT.CLIENTE, SFT.DUPLICATA, SFT.TITULO
                                            FROM FIN_TITULO SFT
                                           INNER JOIN FIN_ORIGEM FO ON (SFT.EMPRESA = FO.EMPRESA
                                                                   AND SFT.REVENDA  = FO.REVENDA
                                                                   AND SFT.ORIGEM   = FO.ORIGEM
                                                                   AND FO.TRIBUTO   = 'N')) FT ON (FTP.EMPRESA  = FT.EMPRESA
                                                                                              AND FTP.REVENDA   = FT.REVENDA
                                                                                              AND FTP.TITULO    = FT.TITULO
                                                                                              AND FTP.DUPLICATA = FT.DUPLICATA
                                                                                              AND FTP.CLIENTE   = FT.CLIENTE
                                                                                              AND FTP.TIPO      = FT.TIPO)";
				}

				// The derived FMC exposes every movement column that the select list and GROUP BY
				// read, already limited to STATUS 'F', CANCELAR 'E' and transaction types with
				// UTILIZA_DESPESAS 'S'; a new movement column used for PCC or PCC_AD must also be
				// added to this list.
				cmdSQLFrom += @"   INNER JOIN (SELECT FMCI.EMPRESA                    
                                            ,FMCI.REVENDA                    
                                            ,FMCI.OPERACAO                   
                                            ,FMCI.NUMERO_NOTA_FISCAL         
                                            ,FMCI.SERIE_NOTA_FISCAL          
                                            ,FMCI.TIPO_TRANSACAO             
                                            ,FMCI.CONTADOR                   
                                            ,FMCI.CLIENTE                    
                                            ,FMCI.CODIGOS_PAGTO_IR_REINF     
                                            ,FMCI.OBSERVACAO                 
                                            ,FMCI.DTA_DOCUMENTO              
                                            ,FMCI.DTA_ENTRADA_SAIDA              
                                            ,FMCI.VAL_IMPOSTO_RENDA          
                                            ,FMCI.BASE_DESCONTO_IRRF
                                            ,FMCI.VAL_BASE_PCC
                                            ,FMCI.VAL_CSLL
                                            ,FMCI.VAL_BASE_COFINS_SUBTRIBUTA
                                            ,FMCI.VAL_COFINS_SUBST_TRIBUTA
                                            ,FMCI.VAL_BASE_PIS_SUBTRIBUTA
                                            ,FMCI.VAL_PIS_SUBST_TRIBUTARIA
                                            ,FMCI.DEDUZIR_IR_PRIMEIRA_PARCELA
                                            ,FMCI.NF_DESPESA_VAL_LIQUIDO     
                                            ,FMCI.NF_DESPESA_ABATEU_PCC      
                                            ,FMCI.CANCELAR                   
                                            ,FMCI.STATUS                     
                                            ,FMCI.VAL_ISS_RETIDO             
                                            ,FMCI.VAL_INSS_RETIDO            
                                            ,FMCI.VALDESCONTO_MO             
                                            ,FMCI.VALDESCONTO                
                                            ,FMCI.TOT_NOTA_FISCAL
                                       FROM FAT_MOVIMENTO_CAPA FMCI
                                      INNER JOIN FAT_TIPO_TRANSACAO FTT ON (FTT.TIPO_TRANSACAO = FMCI.TIPO_TRANSACAO
                                                                       AND FTT.UTILIZA_DESPESAS   = 'S')
                                      WHERE FMCI.STATUS   = 'F'
                                        AND FMCI.CANCELAR = 'E'";
				// Both branches require at least one of PIS, COFINS or CSLL above zero and close
				// the derived table; they differ only in the join keys, PCC matching the title
				// operation and the payment's REVENDA, the other branch matching the payment's own
				// OPERACAO and REVENDA_PAGAMENTO.
				if (tipoReg.Equals("PCC")) //só envia se tiver pelo menos um dos campos
				{
					cmdSQLFrom += @"              AND (COALESCE(FMCI.VAL_PIS_SUBST_TRIBUTARIA,0) > 0
                                             OR COALESCE(FMCI.VAL_COFINS_SUBST_TRIBUTA,0) > 0
                                             OR COALESCE(FMCI.VAL_CSLL,0)                 > 0)) FMC ON (FMC.EMPRESA  = FTP.EMPRESA
                                                                                                   AND  FMC.REVENDA  = FTP.REVENDA
                                                                                                   AND  FMC.OPERACAO = FT.OPERACAO)";
				}
				else
				{
					cmdSQLFrom += @"              AND (COALESCE(FMCI.VAL_PIS_SUBST_TRIBUTARIA,0) > 0
                                             OR COALESCE(FMCI.VAL_COFINS_SUBST_TRIBUTA,0) > 0
                                             OR COALESCE(FMCI.VAL_CSLL,0)                 > 0)) FMC ON (FMC.EMPRESA  = FTP.EMPRESA
                                                                                                   AND  FMC.REVENDA  = FTP.REVENDA_PAGAMENTO
                                                                                                   AND  FMC.OPERACAO = FTP.OPERACAO)";
				}

				// Same FPJ, EN, GR and EPG joins as the IR path, followed by a bare WHERE whose
				// first condition is appended by the branch below, so that branch must always add
				// one.
				cmdSQLFrom += $@"
                           INNER JOIN (SELECT F.CLIENTE, F.CGC, F.FAT_AGREGAR_PCC_REINF FROM FAT_PESSOA_JURIDICA F) FPJ ON (FPJ.CLIENTE = FMC.CLIENTE)
                           LEFT JOIN(SELECT MAX(F.ID) ID, F.NUMDOCTO, F.SERIE, F.NRINSC
                                       FROM EFD_NFS F
                                      {FatEfdReinfUtils.RetonarLeftOuInnerJoin(id)} JOIN EFD_EVTRET_RETORNO R ON (F.ID  = R.ID_EVENTO AND R.PERAPUR = '{dataPeriodo}')
                                      GROUP BY F.NUMDOCTO, F.SERIE, F.NRINSC) EN ON (EN.NUMDOCTO = CAST(FMC.NUMERO_NOTA_FISCAL AS VARCHAR(12))
                                                                                AND EN.SERIE = FMC.SERIE_NOTA_FISCAL
                                                                                AND EN.NRINSC = CAST(FPJ.CGC AS VARCHAR(14)))
                          INNER JOIN (SELECT F.EMPRESA, F.REVENDA, F.CNPJ, F.RAZAO_SOCIAL FROM GER_REVENDA F) GR ON (GR.EMPRESA = FMC.EMPRESA AND  GR.REVENDA = FMC.REVENDA)
                           LEFT JOIN (SELECT EI.NATREND, EI.ID_EVENTO, EINF.NRONFSE, EINF.SERIENFSE, EINF.NRINSCESTAB, EINF.ORIGEM_INFO, EINF.ID_INFOPGTO, EINF.TRIBUTO, EINF.NF_PREPARADA
                                        FROM EFD_IDEPGTO EI 
                                       INNER JOIN EFD_INFOPGTO EINF ON (EI.ID_IDEPGTO = EINF.ID_IDEPGTO)) EPG ON (EPG.ID_EVENTO = EN.ID
	  	 	                                                                                                     AND EPG.NRONFSE = EN.NUMDOCTO
		 		                                                                                           	   AND EPG.SERIENFSE = EN.SERIE)
                          WHERE";
				if (tipoReg.Equals("PCC"))
				{
					// PCC takes non-reversed payments with transaction 'BN' on 'CP' titles.
					cmdSQLFrom += @" FTP.LCTO_ESTORNO IS NULL
                               AND FTP.TIPO_TRANSACAO = 'BN'
                               AND FTP.TIPO           = 'CP'";
				}
				else //PCC AD
				{
					// Every code other than PCC that reaches this branch, not only PCC_AD, filters
					// on payments of type 'AD'.
					cmdSQLFrom += @" FTP.TIPO           = 'AD'";
				}

				// Starts with AND, so it relies on the condition just appended; here the payment
				// date, not the invoice date, bounds the range.
				cmdSQLFrom += $@" AND COALESCE(EPG.NRINSCESTAB, GR.CNPJ) in ('{cnpjs}')
                           AND FTP.DTA_PAGAMENTO between {CNPUtils.DataHoraPSql(dataInicial, BancoDeDados)}        
                           AND {CNPUtils.DataHoraPSql(dataFinal, BancoDeDados)}";
			}
			return cmdSQLFrom;
		}
		/// <summary>
		/// Returns the GROUP BY matching the select list for the same tipoReg: every non-constant
		/// select expression must appear here verbatim, or the database rejects the query or groups
		/// differently. Grouping on all of them collapses identical rows produced by the joins into
		/// one.
		/// </summary>
		private string AdicionarCamposDoGroupByNoSqlCentral(string tipoReg)
		{
			string cmdSQLGroupBy = @" 
                        GROUP BY FMC.EMPRESA
                                 ,FMC.REVENDA
                                 ,COALESCE(EPG.NRINSCESTAB, GR.CNPJ)
                                 ,GR.RAZAO_SOCIAL
                                 ,CAST(FMC.NUMERO_NOTA_FISCAL AS VARCHAR(12))
                                 ,FMC.SERIE_NOTA_FISCAL
                                 ,FMC.TIPO_TRANSACAO
                                 ,FMC.CONTADOR 
                                 ,FMC.CLIENTE
                                 ,COALESCE(COALESCE(EPG.NATREND, CAST(FMC.CODIGOS_PAGTO_IR_REINF AS VARCHAR(5))), '0')
                                 ,FMC.OBSERVACAO
                                 ,FPJ.CGC
                                 ,FPJ.FAT_AGREGAR_PCC_REINF
                                 ,coalesce(EN.ID, ' ')
                                 ,FMC.NF_DESPESA_VAL_LIQUIDO
                                 ,FMC.NF_DESPESA_ABATEU_PCC
                                 ,EPG.ORIGEM_INFO
                                 ,EPG.NF_PREPARADA
                                 ,FMC.DEDUZIR_IR_PRIMEIRA_PARCELA";
			// Tax values are constants for SEM, so only the other kinds group on them.
			if (!tipoReg.Equals("SEM"))
			{
				cmdSQLGroupBy += @"
                                 ,FMC.VAL_IMPOSTO_RENDA
                                 ,(COALESCE(FMC.VAL_PIS_SUBST_TRIBUTARIA, 0) + COALESCE(FMC.VAL_COFINS_SUBST_TRIBUTA, 0) + COALESCE(FMC.VAL_CSLL, 0))
                                 ,FMC.BASE_DESCONTO_IRRF
                                 ,FMC.VAL_BASE_PCC
                                 ,FMC.VAL_CSLL
                                 ,FMC.VAL_BASE_COFINS_SUBTRIBUTA
                                 ,FMC.VAL_COFINS_SUBST_TRIBUTA
                                 ,FMC.VAL_BASE_PIS_SUBTRIBUTA
                                 ,FMC.VAL_PIS_SUBST_TRIBUTARIA";
			}

			// PCC_AD is left out because its TOTAL_NOTA_FISCAL is FTP.VAL_PAGAMENTO, which its own
			// block already groups.
			if (tipoReg.Equals("IR") || tipoReg.Equals("PCC") || tipoReg.Equals("SEM"))
			{
				cmdSQLGroupBy +=
					@"  
                                 ,COALESCE(FMC.TOT_NOTA_FISCAL, 0) - (COALESCE(FMC.VALDESCONTO, 0) + COALESCE(FMC.VALDESCONTO_MO, 0)) + CASE 
			                    WHEN FMC.NF_DESPESA_VAL_LIQUIDO = 'S'
				                THEN COALESCE(FMC.VAL_IMPOSTO_RENDA, 0) + COALESCE(FMC.VAL_INSS_RETIDO, 0) + COALESCE(FMC.VAL_ISS_RETIDO, 0) + CASE 
							                WHEN FMC.NF_DESPESA_ABATEU_PCC = 'S'
								                THEN COALESCE(FMC.VAL_CSLL, 0) + COALESCE(FMC.VAL_COFINS_SUBST_TRIBUTA, 0) + COALESCE(FMC.VAL_PIS_SUBST_TRIBUTARIA, 0)
							                ELSE 0
							                END
			                    ELSE 0
			                    END";
			}
			// IR and SEM read both DTNFSE and DTFG from movement dates.
			if (tipoReg.Equals("IR") || tipoReg.Equals("SEM"))
			{
				cmdSQLGroupBy +=
					@" 
                                 ,FMC.DTA_DOCUMENTO
                                 ,FMC.DTA_ENTRADA_SAIDA";
			}
			// SEM still selects the base columns from the movement, so they are grouped here even
			// though its tax values are not.
			if (tipoReg.Equals("SEM"))
			{
				cmdSQLGroupBy +=
					@" 
                                ,FMC.BASE_DESCONTO_IRRF
                                ,FMC.VAL_BASE_PCC
                                ,FMC.VAL_BASE_COFINS_SUBTRIBUTA
                                ,FMC.VAL_BASE_PIS_SUBTRIBUTA";
			}
			// PCC groups on the payment and title columns it selects, plus FMC.OPERACAO used by
			// the correlated TOTAL_PARCELAS subquery.
			if (tipoReg.Equals("PCC"))
			{
				cmdSQLGroupBy +=
					@" 
                                 ,FMC.DTA_DOCUMENTO
                                 ,FTP.DTA_PAGAMENTO
                                 ,FTP.VAL_PAGAMENTO
                                 ,FTP.NRO_PAGAMENTO
                                 ,FTP.DUPLICATA
                                 ,FT.VAL_TITULO
                                 ,FMC.OPERACAO";
			}
			// PCC_AD groups on the entry/exit date and payment columns; it has no FT join and
			// therefore no title value.
			if (tipoReg.Equals("PCC_AD"))
			{
				cmdSQLGroupBy +=
					@"   
                                 ,FMC.DTA_ENTRADA_SAIDA
                                 ,FTP.DTA_PAGAMENTO
                                 ,FTP.VAL_PAGAMENTO
                                 ,FTP.NRO_PAGAMENTO
                                 ,FTP.DUPLICATA";
			}
			return cmdSQLGroupBy;
		}

		/// <summary>
		/// Lists, for one period and establishment set, the latest return-event row per beneficiary
		/// and registration number, with its last transmission status and protocol. dataPeriodo and
		/// cnpjEmpresas are embedded as quoted literals, cnpjEmpresas in the same quote-comma-quote
		/// format as the central query. Rows whose status resolves to 'C' and rows without an
		/// EFD_NFS entry of TPINSC '1' are dropped, and results are ordered by beneficiary CNPJ.
		/// </summary>
		private string MontarSqlCentralEnvio(string dataPeriodo, string cnpjEmpresas)
		{
			// EVTP picks the highest EFD_EVTRETTPEVENTOS id per event, so ERET reflects only the
			// most recent transmission, and a missing transmission defaults StatusEvtRet to 'G'.
			// NrInsc comes from CNPUtils.MontaSubString over NR_INSC_ESTAB with arguments 1 and 8,
			// in the dialect given by IsOracle().
			var sql = $@" 
                            SELECT DISTINCT EER.ID_EVENTO             as Id,
                                   coalesce(EER.INDRETIF,1)           as IndRetIf,
	                               coalesce(EER.NRRECIBO, ' ')        as NrRecibo, 
                                   coalesce(EER.TPAMB,0)              as TpAmb,
                                   EER.PERAPUR                        as PerApur,
                                   coalesce(EER.PROCEMI, 0)           as ProcEmi,
	                               coalesce(EER.VERPROC, ' ')         as VerProc,
	                               coalesce(EER.TPINSC, 1)            as TpInsc,
                                   {CNPUtils.MontaSubString("EER.NR_INSC_ESTAB", "1", "8", base.DbContext.IsOracle())} as NrInsc,
	                               EER.NATJUR                         as NatJur,
	                               coalesce(ERET.STATUS,'G')          as StatusEvtRet,
		                           EVEN.CDRETORNO                     as StatusEvento,
	                               coalesce(EER.TP_INSC_ESTAB, 1)     as TpInscEstab,
	                               EER.NR_INSC_ESTAB                  as NrInscEstab,
	                               EER.NM_RAZAO_ESTAB                 as NmRazaoEstab,
	                               coalesce(ERET.PROTOCOLO_ENVIO,' ') as ProtocoloEnvio,
	                               EER.CNPJCPFBENEF                   as CnpjBenef,
	                               EER.NMBENEF                        as NmBenef,
	                               ''                                 as IsenImun
                              FROM EFD_EVTRET_RETORNO EER
                              LEFT JOIN (SELECT EVTP1.ID_EVENTO, MAX(EVTP1.ID_EVTRET) AS ID_EVTRET
                                           FROM EFD_EVTRETTPEVENTOS EVTP1
                                          GROUP BY EVTP1.ID_EVENTO) EVTP ON (EER.ID_EVENTO = EVTP.ID_EVENTO)
                              LEFT JOIN (SELECT ERET1.ID_EVTRET, ERET1.STATUS, ERET1.PROTOCOLO_ENVIO
                                           FROM EFD_EVTRET ERET1) ERET ON (ERET.ID_EVTRET = EVTP.ID_EVTRET)
                              LEFT JOIN (SELECT ENFS1.ID, ENFS1.TPINSC, ENFS1.NUMDOCTO, ENFS1.SERIE
                                           FROM EFD_NFS ENFS1) ENFS ON (ENFS.ID = EER.ID_EVENTO)
                              LEFT JOIN (SELECT EVEN1.IDEVENTO, EVEN1.CDRETORNO 
		  		  		                   FROM EFD_EVENTOS EVEN1) EVEN ON (EER.ID_EVENTO = EVEN.IDEVENTO)
                             WHERE EER.PERAPUR = '{dataPeriodo}'
                               AND EER.NR_INSC_ESTAB IN ('{cnpjEmpresas}')
                               AND EER.ID_EVENTO = (SELECT MAX(EER1.ID_EVENTO) 
                                                      FROM EFD_EVTRET_RETORNO EER1 
		  		  	                                 WHERE EER1.CNPJCPFBENEF = EER.CNPJCPFBENEF
                                                       AND EER1.NRINSC = EER.NRINSC";
			// With CentralizaMatriz "n" the latest event is also chosen per establishment;
			// otherwise it is chosen across all establishments sharing NRINSC. ToLower makes the
			// flag case-insensitive, and a null flag throws here.
			if (EvtInfoContri.CentralizaMatriz.ToLower().Equals("n"))
			{
				sql += @"                              AND EER1.NR_INSC_ESTAB = EER.NR_INSC_ESTAB";
			}
			// Closes the MAX subquery with the same period. The ENFS.TPINSC test sits in WHERE, so
			// it also removes rows the LEFT JOIN left without an EFD_NFS match.
			sql += @"                                  AND EER1.PERAPUR = '" + dataPeriodo + "')" +
			       @"
                               AND  COALESCE(ERET.STATUS,'G') <> 'C'
                               AND ENFS.TPINSC = '1'
                             ORDER BY EER.CNPJCPFBENEF";

			// Logs the finished SQL under a label naming this query before returning it.
			GravarLog.GravarLogSQLeJSON(sql, "01-4020-MontarSqlCentralEnvio", null);

			return sql;
		}

		/// <summary>
		/// Wraps the text in sql_central as the derived table VW and reduces it to one row per
		/// status, protocol, NrInsc, beneficiary name, supplier CNPJ and VW.ID, adding the
		/// establishment when CentralizaMatriz is "n". VW must expose ID, DTFG, CNPJ_REVENDA,
		/// CGC_FORN, FORNECEDOR, RAZAO_SOCIAL_REVENDA, StatusEvtRet, StatusEvento and
		/// ProtocoloEnvio. Event data is LEFT JOINed, so documents without an event still yield a
		/// row with defaults such as IndRetIf 1 and TpAmb 0.
		/// </summary>
		private string MontarSqlDeIDs()
		{
			string sql = @" select distinct 
                                    max(coalesce(EER.ID_EVENTO, ' ')) as Id
                                    ,max(coalesce(EER.INDRETIF,1))     as IndRetIf
                                    ,max(coalesce(EER.NRRECIBO, ' '))  as NrRecibo ";
			
            // PerApur is the earliest DTFG month in the group, rendered as a four-digit year, a
            // hyphen and a two-digit month; the fixed width makes the string MIN pick the earliest
            // month. "SQLSERVER" uses FORMAT, every other BancoDeDados value uses to_char with
            // extract.
            if (BancoDeDados == "SQLSERVER") {
                sql += @" ,min(format(YEAR(VW.DTFG), '0000') + '-' + format(MONTH(VW.DTFG), '00')) as PerApur ";
            } else {                 
                sql += @" ,min(trim(to_char(extract(year from vw.DTFG), '0000')) || '-' || trim(to_char(extract(month from vw.DTFG), '00'))) as PerApur ";
            }
            
            // Wrapping EER columns in MAX lets them sit beside the GROUP BY without being keys;
            // NmBenef prefers the stored beneficiary name and falls back to the client name of the
            // supplier code.
            sql += @"  ,max(coalesce(EER.TPAMB, 0))         as TpAmb
                        ,max(coalesce(EER.PROCEMI, 0))       as ProcEmi
                        ,max(coalesce(EER.VERPROC, ' '))     as VerProc
                        ,max(coalesce(EER.TPINSC, 1))        as TpInsc
                        ," + CNPUtils.MontaSubString("VW.CNPJ_REVENDA", "1", "8", base.DbContext.IsOracle()) + @" as NrInsc
                        ,max(coalesce(EER.NATJUR, ' '))      as NatJur
                        ,VW.StatusEvtRet                     as StatusEvtRet
                        ,VW.StatusEvento                     as StatusEvento
                        ,VW.ProtocoloEnvio                   as ProtocoloEnvio
                        ,VW.CGC_FORN                         as CnpjBenef
                        ,coalesce(EER.NMBENEF, FC.NOME)      as NmBenef
                        ,''                                  as IsenImun
                        ,max(coalesce(EER.TP_INSC_ESTAB, 1)) as TpInscEstab
                        ,max(coalesce(EER.NM_RAZAO_ESTAB, VW.RAZAO_SOCIAL_REVENDA)) as NmRazaoEstab
                        ,max(VW.FORNECEDOR)                  as CodFornecedor";
			// With "s" the establishment number is aggregated, so one row can span several
			// establishments; otherwise it is selected bare and must be a group key, which the "n"
			// check below adds, so the two checks expect the flag to be exactly "s" or "n".
			if (EvtInfoContri.CentralizaMatriz.ToLower().Equals("s"))
			{
				sql += @" ,max(coalesce(EER.NR_INSC_ESTAB, VW.CNPJ_REVENDA)) as NrInscEstab";
			}
			else
			{
				sql += @" ,coalesce(EER.NR_INSC_ESTAB, VW.CNPJ_REVENDA) as NrInscEstab";
			}
			// The group keys must repeat the select expressions verbatim, including the
			// MontaSubString call and the NmBenef COALESCE.
			sql += $@" from({sql_central}) VW
                        left join FAT_CLIENTE FC ON (FC.CLIENTE = VW.FORNECEDOR)
                        left JOIN EFD_EVTRET_RETORNO EER ON(EER.ID_EVENTO = VW.ID)
                        group by VW.StatusEvtRet,
                                 VW.StatusEvento,
                                 VW.ProtocoloEnvio,
                                 {CNPUtils.MontaSubString("VW.CNPJ_REVENDA", "1", "8", base.DbContext.IsOracle())} ,
                                 coalesce(EER.NMBENEF, FC.NOME),";
			if (EvtInfoContri.CentralizaMatriz.ToLower().Equals("n"))
			{
				sql += " coalesce(EER.NR_INSC_ESTAB, VW.CNPJ_REVENDA),";
			}
			// VW.ID keeps each EFD_NFS id, or the single-space id of documents without one, in its
			// own row, and ordering by supplier CNPJ keeps each beneficiary's rows together.
			sql += @" VW.CGC_FORN,
                      VW.ID
                    order by VW.CGC_FORN";

			// Logs the finished SQL under its own label, distinct from the one used by
			// MontarSqlCentralEnvio.
			GravarLog.GravarLogSQLeJSON(sql, "02-4020-MontarSqlDeIDs", null);

			return sql;
		}
	}
}
