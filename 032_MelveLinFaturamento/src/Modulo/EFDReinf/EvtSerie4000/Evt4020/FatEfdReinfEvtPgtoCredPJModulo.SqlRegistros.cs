/*
 * Builds the SQL text for the 4020 payment event, covering both the preparation pass and the
 * sending pass, and maps the loaded rows into the response objects. Preparation queries wrap the
 * sql_central subquery as VW and left join rows already stored in EFD_IDEPGTO and EFD_INFOPGTO. A
 * row with no stored match comes back with zero ids. The "Envio" variants read only the stored
 * tables. The child builders (retentions, process, lawyer, foreign payment, address) are keyed by
 * an InfoPgto id, and the value "0" selects an empty-result form that keeps the column shape.
 * Every builder logs its SQL under a numbered label before returning it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Extensions;
using MelveLin.DTO.Models.Faturamento.EFDReinf;
using MelveLin.DTO.Models.Faturamento.EFDReinf.EvtSerie4000.Evt4020;
using MelveLin.DTO.Responses.EFDReinf.EvtSerie4000.Evt4020;

namespace MelveLin.Faturamento.Modulo.EFDReinf.EvtSerie4000.Evt4020
{
    public partial class FatEfdReinfEvtPgtoCredPJModulo : BaseModulo, IFatEFDReinfModulo
    {
        /// <summary>
        /// Returns one row per payment header candidate (nature of income, note number and series)
        /// for the beneficiary bound to :cnpjBenef. The result merges unsent candidates from VW
        /// with headers already stored under the event ids in iD.
        /// </summary>
        private string MontarSqlEFDIdePgto(string iD)
        {
            // The left join finds an existing EFD_INFOPGTO/EFD_IDEPGTO record for the same note
            // number, series, tax, nature of income, event id and note date. When none exists,
            // coalesce turns Id_IdePgto into 0 and a missing VW.NatRend into '0'. For example, a
            // note in VW with no stored record yields Id_IdePgto 0 and the view's NatRend. The
            // date column on the stored side goes through RetonarTipoDeDadoData, so its type can
            // be compared with VW.DTNFSE on the active database.
            string sql = @$"select distinct 
                             coalesce(VW.NatRend, '0')     as NatRend 
                             ,VW.Observ                    as Observ
                             ,coalesce(EI.ID_IDEPGTO, 0)   as Id_IdePgto
                             ,VW.NUMERO_NOTA_FISCAL        as NroNfse
                             ,VW.SERIE_NOTA_FISCAL         as SerieNfse
                          from ({sql_central}) VW

                          LEFT JOIN (SELECT F.NRONFSE, F.SERIENFSE, F.ID_IDEPGTO, F.TRIBUTO, F.DTNFSE, EPG.NATREND, EPG.ID_EVENTO
                                       FROM EFD_INFOPGTO F
			                          INNER JOIN EFD_IDEPGTO EPG ON (EPG.ID_IDEPGTO = F.ID_IDEPGTO) ) EI ON (EI.NRONFSE   = VW.NUMERO_NOTA_FISCAL
			                                                                                            AND  EI.SERIENFSE = VW.SERIE_NOTA_FISCAL						
							                                                                            AND  EI.TRIBUTO   = VW.TRIBUTO
							                                                                            AND  EI.NATREND   = VW.NATREND
																										AND  EI.ID_EVENTO = VW.ID
							                                                                            AND  {FatEfdReinfUtils.RetonarTipoDeDadoData(BancoDeDados, "EI.DTNFSE")}  = VW.DTNFSE)
                         where VW.CGC_FORN = :cnpjBenef";

            // The comparison is case-insensitive because of ToUpper. Only the value "N" adds the
            // establishment filter, so :nrInscEstab appears in the text only in that case, and the
            // bound parameters must match. A null CentralizaMatriz would throw here.
            if (EvtInfoContri.CentralizaMatriz.ToUpper().Equals("N"))
            {
                // This is appended before the union, so the establishment filter limits only the
                // VW half and not the stored half.
                sql = sql + "   and VW.CNPJ_REVENDA = :nrInscEstab";
            }

            // UNION rather than UNION ALL removes rows that are identical in all five columns
            // across the two halves. The second half lists headers already saved under the given
            // event ids, including those no longer produced by VW. The id text passes through
            // EscaparListaSql and is placed inside a single-quoted IN list.
            sql = sql + @" union 
                          select coalesce(EIDE.NATREND, '0') as NatRend 
                                 ,COALESCE(EIDE.OBSERV, ' ') as Observ
                                 ,EIDE.ID_IDEPGTO            as Id_IdePgto
                                 ,EINF.NRONFSE               as NroNfse
                                 ,EINF.SERIENFSE             as SerieNfse
                            from EFD_IdePgto EIDE
                           inner join (SELECT F.ID_IDEPGTO, F.NRONFSE, F.SERIENFSE, F.NRINSCESTAB FROM EFD_INFOPGTO F) EINF ON (EINF.ID_IDEPGTO = EIDE.ID_IDEPGTO)
                           where EIDE.ID_EVENTO IN ('" + EscaparListaSql(iD) + "')";
            
            // The numbered label orders this step among the other 4020 queries in the SQL log. The
            // SQL is logged before it is returned, so the logged text is exactly what the caller
            // runs.
            GravarLog.GravarLogSQLeJSON(sql, "03-4020-MontarSqlEFDIdePgto");
            return sql;
        }

        /// <summary>
        /// Sending pass: reads the stored payment headers of one event directly from EFD_IDEPGTO,
        /// without VW and without any beneficiary or establishment filter.
        /// </summary>
        private string MontarSqlEFDIdePgtoEnvio(string iD)
        {
            // The inner join with EFD_INFOPGTO drops headers that have no payment detail rows.
            // DISTINCT collapses the copies that a header with several detail rows would otherwise
            // produce. The id is compared with = inside parentheses, so the text is matched as a
            // single value, not as a list.
            string sql = @" SELECT DISTINCT coalesce(EIDE.NATREND, '0')  as NatRend, 
                                    COALESCE(EIDE.OBSERV, ' ')            as Observ,
                                    EIDE.ID_IDEPGTO                       as Id_IdePgto
                              FROM EFD_IDEPGTO EIDE
                             INNER JOIN (SELECT F.ID_IDEPGTO, F.NRONFSE, F.SERIENFSE, F.NRINSCESTAB FROM EFD_INFOPGTO F) EINF ON (EINF.ID_IDEPGTO = EIDE.ID_IDEPGTO)
                             WHERE EIDE.ID_EVENTO = ('" + EscaparListaSql(iD) + "')";

            GravarLog.GravarLogSQLeJSON(sql, "03-4020-MontarSqlEFDIdePgtoEnvio");
            return sql;
        }

        /// <summary>
        /// Returns the payment detail rows of one note for the beneficiary. Each VW row is enriched
        /// with the stored InfoPgto id and preparation flag when one exists. iD_IdePgto chooses
        /// whether a stored header's nature of income must also match.
        /// </summary>
        private string MontarSqlEFDInfoPgto(string iD_IdePgto, string natRend, string nroNFSe, string serieNFSe)
        {
            // Fixed literals ('1', ' ', null) fill fields that VW does not supply, so that this
            // query and the sending query expose the same column names. The two date columns are
            // rendered as text through RetornarFormatoTextoDataCorreto for the active database.
            string sql =  $@"select distinct
                                   VW.EMPRESA
                                   ,VW.REVENDA 
                                   ,'1'                             as TpInscEstab
                                   ,VW.CNPJ_REVENDA                 as NrInscEstab
                                   ,VW.RAZAO_SOCIAL_REVENDA         as NmRazaoEstab
                                   ,VW.NUMERO_NOTA_FISCAL           as NroNfse
                                   ,VW.SERIE_NOTA_FISCAL            as SerieNfse
                                   ,coalesce(VW.TIPO_TRANSACAO,' ') as Transacao
                                   ,coalesce(VW.Contador,0)         as Contador
                                   ,coalesce(VW.ServicoNfse,' ')    as ServicoNfse
                                   ,{FatEfdReinfUtils.RetornarFormatoTextoDataCorreto(BancoDeDados, "VW.DtNFSe")} as DtNfse
                                   ,{FatEfdReinfUtils.RetornarFormatoTextoDataCorreto(BancoDeDados, "VW.DtFG")}   as DtFG
                                   ,coalesce(VW.TOTAL_NOTA_FISCAL,0) as VlrBruto
                                   ,coalesce(VW.VALOR_PAGO, 0)       as VlrPago
                                   ,coalesce(VW.VALOR_PARCELA, 0)    as VlrParcela
                                   ,' '                              as IndFciScp
                                   ,' '                              as NrInscFciScp 
                                   ,null                             as PercScp
                                   ,' '                              as IndJud
                                   ,' '                              as PaisResidExt";

            // When no stored detail row matches, coalesce gives IdIdePgto 0, NfPreparada 'N' and
            // Id_InfoPgto 0. Zero is the same value the process and foreign-payment builders below
            // treat as "no stored record".
            sql = sql + @"        ,coalesce(EF.ID_IDEPGTO,0)         as IdIdePgto
                                  ,coalesce(EF.NF_PREPARADA, 'N')    as NfPreparada
                                  ,coalesce(EF.ID_INFOPGTO,0)        as Id_InfoPgto";

            // Missing numeric amounts from VW become 0 and missing flags become a single space. A
            // missing installment number becomes '0'. OrigemInfo and DeduzirIrPrimeiraParcela are
            // passed through without coalesce and can be null.
            sql = sql + @"            ,coalesce(VW.TOTAL_PARCELAS, 0)            as VlrTotalParcelas
                                  ,coalesce(VW.TRIBUTO, ' ')                 as Tributo
                                  ,coalesce(VW.AGREGAR_PCC, ' ')             as AgregarPcc
                                  ,coalesce(VW.VAL_IMPOSTO_RENDA, 0)         as VlrImpostoRenda
                                  ,coalesce(VW.VAL_TOTAL_PCC ,0)             as VlrTotalPcc
                                  ,coalesce(VW.VAL_BASE_IR,0)                as VlrBaseIr
                                  ,coalesce(VW.VAL_BASE_CSLL,0)              as VlrBaseCsll
                                  ,coalesce(VW.VAL_CSLL,0)                   as VlrCsll
                                  ,coalesce(VW.VAL_BASE_COFINS,0)            as VlrBaseCofins
                                  ,coalesce(VW.VAL_COFINS,0)                 as VlrCofins
                                  ,coalesce(VW.VAL_BASE_PIS,0)               as VlrBasePis
                                  ,coalesce(VW.VAL_PIS,0)                    as VlrPis
                                  ,coalesce(VW.DUPLICATA, '0')               as NroParcela
                                  ,coalesce(VW.NF_DESPESA_VAL_LIQUIDO, ' ')  as NfDespesaValLiquido
                                  ,coalesce(VW.NF_DESPESA_ABATEU_PCC,' ')    as NfDespesaAbateuPcc
                                  ,VW.ORIGEM                                 as OrigemInfo
                                  ,VW.DEDUZIRIRPRIMEIRAPARCELA               as DeduzirIrPrimeiraParcela
                             from (" + sql_central + ") VW";

            // This join's condition refers only to iD_IdePgto and never to VW, so every VW row is
            // paired with the matching header, or with nulls when the id matches nothing. An empty
            // or "0" id therefore leaves the EIDE columns null on every row.
            sql = sql + "    left join (SELECT EI.NATREND, EI.ID_IDEPGTO FROM EFD_IDEPGTO EI) EIDE ON (EIDE.ID_IDEPGTO IN ('" + iD_IdePgto + "'))";

            // Unlike the header query, this join also requires the fact-generator date to match. A
            // stored detail row is attached only to the VW row with the same note date and the
            // same DtFG.
            sql = sql + $@" left join (SELECT F.NRONFSE, F.SERIENFSE, F.ID_IDEPGTO, F.TRIBUTO, F.DTNFSE, F.ID_INFOPGTO, F.NF_PREPARADA, F.DTFG, EPG.NATREND, EPG.ID_EVENTO
                                       FROM EFD_INFOPGTO F
			                          INNER JOIN EFD_IDEPGTO EPG ON (EPG.ID_IDEPGTO = F.ID_IDEPGTO) ) EF ON (EF.NRONFSE   = VW.NUMERO_NOTA_FISCAL
			                                                                                            AND  EF.SERIENFSE = VW.SERIE_NOTA_FISCAL						
							                                                                            AND  EF.TRIBUTO   = VW.TRIBUTO
							                                                                            AND  EF.NATREND   = VW.NATREND
																										AND  EF.ID_EVENTO = VW.ID
							                                                                            AND  {FatEfdReinfUtils.RetonarTipoDeDadoData(BancoDeDados, "EF.DTNFSE")}  = VW.DTNFSE
							                                                                            AND  {FatEfdReinfUtils.RetonarTipoDeDadoData(BancoDeDados, "EF.DTFG")}  = VW.DTFG)";

            // Every query in this builder is restricted to the beneficiary bound to :cnpjBenef.
            // The caller must bind it, along with :nrInscEstab when the establishment filter below
            // is added.
            sql = sql + "    where VW.CGC_FORN = :cnpjBenef";

            // With a real header id (not blank and not "0"), the header's stored NatRend must be
            // in natRend. Because this filter is in the WHERE clause, rows whose EIDE side is null
            // are removed, which effectively turns the left join into an inner one.
            if (!string.IsNullOrWhiteSpace(iD_IdePgto) && !iD_IdePgto.Equals("0"))
            {
                sql = sql + " and EIDE.NATREND IN ('" + EscaparListaSql(natRend) + "')";
            }

            // The nature of income, note number and series are each placed in a quoted IN list
            // after passing through EscaparListaSql. The series is uppercased first, so serieNFSe
            // must not be null, or ToUpper throws.
            sql = sql +$@" and VW.NatRend IN ('{EscaparListaSql(natRend)}')
                       and VW.NUMERO_NOTA_FISCAL IN ('{EscaparListaSql(nroNFSe)}')
                       and VW.SERIE_NOTA_FISCAL IN ('{EscaparListaSql(serieNFSe.ToUpper())}')";

            // This uses the same CentralizaMatriz rule as the header query. With "N" the rows are
            // limited to the establishment bound to :nrInscEstab.
            if (EvtInfoContri.CentralizaMatriz.ToUpper().Equals("N"))
            {
                sql = sql + "  and VW.CNPJ_REVENDA = :nrInscEstab";
            }

            // The order follows company, dealer, establishment, note, transaction, counter, dates
            // and tax. The dates are ordered by their formatted text, not by their native date
            // type.
            sql = sql + $@" ORDER BY VW.EMPRESA
	                           ,VW.REVENDA
	                           ,VW.CNPJ_REVENDA
	                           ,VW.NUMERO_NOTA_FISCAL
	                           ,VW.SERIE_NOTA_FISCAL
	                           ,coalesce(VW.TIPO_TRANSACAO, ' ')
	                           ,coalesce(VW.Contador, 0)
	                           ,{FatEfdReinfUtils.RetornarFormatoTextoDataCorreto(BancoDeDados, "VW.DtNFSe")}
	                           ,{FatEfdReinfUtils.RetornarFormatoTextoDataCorreto(BancoDeDados, "VW.DtFG")}
	                           ,coalesce(VW.TRIBUTO, ' ') ASC";

            // The label shares the 04 step number with the sending variant below, which produces
            // the same kind of payment rows.
            GravarLog.GravarLogSQLeJSON(sql, "04-4020-MontarSqlEFDInfoPgto");
            return sql;
        }

        /// <summary>
        /// Sending pass: rebuilds the payment rows of one stored header bound to :id_idepgto from
        /// EFD_INFOPGTO, using most of the same aliases as MontarSqlEFDInfoPgto. It omits the
        /// per-tax base and value columns.
        /// </summary>
        private string MontarSqlEFDInfoPgtoEnvio()
        {
            // VlrBruto, VlrPago and VlrParcela all repeat EINF.VLRBRUTO. VlrTotalPcc adds four
            // stored withholdings, counting null as 0; for example, AGREG 10, COFINS 30, CSLL 10
            // and a null PP give 50. The inner join on GER_REVENDA drops rows whose establishment
            // CNPJ has no dealer row. The FAT_PESSOA_JURIDICA join ignores EINF, so every row gets
            // the beneficiary's AgregarPcc flag. Dates are returned as stored, not formatted as
            // text.
            string sql = @"
                            SELECT GRE.EMPRESA,
                                   GRE.REVENDA,
	                               EINF.TPINSCESTAB as TpInscEstab,
	                               GRE.CNPJ         as NrInscEstab,
	                               GRE.RAZAO_SOCIAL as NmRazaoEstab,
	                               EINF.NRONFSE     as NroNfse,
	                               EINF.SERIENFSE   as SerieNfse,
	                               ' '              as Transacao,
	                               0                as Contador,
	                               EINF.SERVICONFSE as ServicoNfse,
                                   EINF.DTNFSE      as DtNfse,
                                   EINF.DTFG        as DtFG,
	                               EINF.VLRBRUTO    as VlrBruto,
	                               EINF.VLRBRUTO    as VlrPago,
	                               EINF.VLRBRUTO    as VlrParcela,
	                               ' '              as IndFciScp,
	                               ' '              as NrInscFciScp,
	                               null             as PercScp,
	                               ' '              as IndJud,
	                               ' '              as PaisResidExt,
	                               EINF.ID_INFOPGTO as Id_InfoPgto,
	                               EINF.ID_IDEPGTO  as IdIdePgto,
	                               0                as VlrTotalParcelas,
	                               EINF.TRIBUTO     as Tributo,
	                               FPJ.FAT_AGREGAR_PCC_REINF as AgregarPcc,
                                   EINF.ORIGEM_INFO as OrigemInfo,
	                               EINF.VLRIR       as VlrImpostoRenda,
	                               coalesce(EINF.VLRAGREG,0) + coalesce(EINF.VLRCOFINS,0) + coalesce(EINF.VLRCSLL,0) + coalesce(EINF.VLRPP, 0)  as VlrTotalPcc,
	                               0                as NroParcela,
                                   ' '              as NfDespesaValLiquido,
	                               ' '              as NfDespesaAbateuPcc,
	                               EINF.NF_PREPARADA as NfPreparada,
	                               'N'               as DeduzirIrPrimeiraParcela
                              FROM EFD_INFOPGTO EINF
                             INNER JOIN (SELECT F.EMPRESA, F.REVENDA, F.CNPJ, F.RAZAO_SOCIAL FROM GER_REVENDA F) GRE ON (GRE.CNPJ = EINF.NRINSCESTAB)
                             LEFT JOIN (SELECT F.CLIENTE, F.CGC, F.FAT_AGREGAR_PCC_REINF FROM FAT_PESSOA_JURIDICA F) FPJ ON (FPJ.CGC = :cnpjBenef) 
                             WHERE EINF.ID_IDEPGTO = :id_idepgto";

            GravarLog.GravarLogSQLeJSON(sql, "04-4020-MontarSqlEFDInfoPgtoEnvio");
            return sql;
        }

        /// <summary>
        /// Loads the withholding bases and amounts of one stored detail row, bound to :Id_InfoPgto,
        /// with every amount cast to 15 digits and 2 decimals.
        /// </summary>
        private string MontarSqlEFDRetencoes()
        {
            string sql;
            // The match on "SQLSERVER" is exact and case-sensitive. That value uses the numeric
            // type; any other BancoDeDados value gets the number type. IdInfoPgto is coalesced to
            // 0, so the column is never null.
            if (BancoDeDados == "SQLSERVER")
            {
                sql = @" select cast(EINF.VLRBRUTO as numeric(15,2)) as VlrBruto,
                                cast(EINF.VLRBASEIR as numeric(15,2)) as VlrBaseIr,
                                cast(EINF.VLRIR as numeric(15,2)) as VlrIr,
                                cast(EINF.VLRBASEAGREG as numeric(15,2)) as VlrBaseAgreg,
                                cast(EINF.VLRAGREG as numeric(15,2)) as VlrAgreg,
                                cast(EINF.VLRBASECSLL as numeric(15,2)) as VlrBaseCsll,
                                cast(EINF.VLRCSLL as numeric(15,2)) as VlrCsll,
                                cast(EINF.VLRBASECOFINS as numeric(15,2)) as VlrBaseCofins,
                                cast(EINF.VLRCOFINS as numeric(15,2)) as VlrCofins,
                                cast(EINF.VLRBASEPP as numeric(15,2)) as VlrBasePP,
                                cast(EINF.VLRPP as numeric(15,2)) as VlrPP,
                                COALESCE(EINF.ID_INFOPGTO, 0) as IdInfoPgto
                            from EFD_INFOPGTO EINF
                           where EINF.ID_INFOPGTO = :Id_InfoPgto";
            }
            else
            {
                sql = @" select cast(EINF.VLRBRUTO as number(15,2)) as VlrBruto,
                                cast(EINF.VLRBASEIR as number(15,2)) as VlrBaseIr,
                                cast(EINF.VLRIR as number(15,2)) as VlrIr,
                                cast(EINF.VLRBASEAGREG as number(15,2)) as VlrBaseAgreg,
                                cast(EINF.VLRAGREG as number(15,2)) as VlrAgreg,
                                cast(EINF.VLRBASECSLL as number(15,2)) as VlrBaseCsll,
                                cast(EINF.VLRCSLL as number(15,2)) as VlrCsll,
                                cast(EINF.VLRBASECOFINS as number(15,2)) as VlrBaseCofins,
                                cast(EINF.VLRCOFINS as number(15,2)) as VlrCofins,
                                cast(EINF.VLRBASEPP as number(15,2)) as VlrBasePP,
                                cast(EINF.VLRPP as number(15,2)) as VlrPP,
                                COALESCE(EINF.ID_INFOPGTO, 0) as IdInfoPgto
                            from EFD_INFOPGTO EINF
                           where EINF.ID_INFOPGTO = :Id_InfoPgto";
            }

            GravarLog.GravarLogSQLeJSON(sql, "05-4020-MontarSqlEFDRetencoes");
            return sql;
        }

        /// <summary>
        /// Sending-pass variant of the withholding query. The id is written into the text as a
        /// quoted literal instead of a bind parameter, and no IdInfoPgto column is returned.
        /// </summary>
        private string MontarSqlEFDRetencoesEnvio(string Id_InfoPgto)
        {
            string sql;
            // This branches on the same exact "SQLSERVER" test as MontarSqlEFDRetencoes, so both
            // queries cast to matching types on each database.
            if (BancoDeDados == "SQLSERVER")
            {
                sql = @" select cast(EINF.VLRBRUTO      as numeric(15,2)) as VlrBruto,
                                 cast(EINF.VLRBASEIR     as numeric(15,2)) as VlrBaseIr,
                                 cast(EINF.VLRIR         as numeric(15,2)) as VlrIr,
                                 cast(EINF.VLRBASEAGREG  as numeric(15,2)) as VlrBaseAgreg,
                                 cast(EINF.VLRAGREG      as numeric(15,2)) as VlrAgreg,
                                 cast(EINF.VLRBASECSLL   as numeric(15,2)) as VlrBaseCsll,
                                 cast(EINF.VLRCSLL       as numeric(15,2)) as VlrCsll,
                                 cast(EINF.VLRBASECOFINS as numeric(15,2)) as VlrBaseCofins,
                                 cast(EINF.VLRCOFINS     as numeric(15,2)) as VlrCofins,
                                 cast(EINF.VLRBASEPP     as numeric(15,2)) as VlrBasePP,
                                 cast(EINF.VLRPP         as numeric(15,2)) as VlrPP
                            from EFD_INFOPGTO EINF
                           where EINF.ID_INFOPGTO = '" + Id_InfoPgto + "'";
            }
            else
            {
                sql = @" select cast(EINF.VLRBRUTO     as number(15,2)) as VlrBruto,
                                cast(EINF.VLRBASEIR     as number(15,2)) as VlrBaseIr,
                                cast(EINF.VLRIR         as number(15,2)) as VlrIr,
                                cast(EINF.VLRBASEAGREG  as number(15,2)) as VlrBaseAgreg,
                                cast(EINF.VLRAGREG      as number(15,2)) as VlrAgreg,
                                cast(EINF.VLRBASECSLL   as number(15,2)) as VlrBaseCsll,
                                cast(EINF.VLRCSLL       as number(15,2)) as VlrCsll,
                                cast(EINF.VLRBASECOFINS as number(15,2)) as VlrBaseCofins,
                                cast(EINF.VLRCOFINS     as number(15,2)) as VlrCofins,
                                cast(EINF.VLRBASEPP     as number(15,2)) as VlrBasePP,
                                cast(EINF.VLRPP         as number(15,2)) as VlrPP
                            from EFD_INFOPGTO EINF
                           where EINF.ID_INFOPGTO = '" + Id_InfoPgto + "'";
            }

            GravarLog.GravarLogSQLeJSON(sql, "05-4020-MontarSqlEFDRetencoesEnvio");
            return sql;
        }

        /// <summary>
        /// Builds the query for suspended-withholding processes of one detail row. Id "0" means the
        /// row is not stored yet, so the result must be empty but keep the expected columns.
        /// </summary>
        private string MontarSqlEFDInfoProcRet(string iD_InfoPgto, string cnpjBenef)
        {
            string sql;
            // The id is compared with Equals on the string, so a null iD_InfoPgto throws here.
            // Only the exact text "0" selects the empty form.
            if (iD_InfoPgto.Equals("0"))
            {
                // The condition 1=2 always yields zero rows while keeping the column list. The
                // caller must still bind :natRend because the placeholder is present. cnpjBenef is
                // written in through Quoted rather than bound.
                sql = $@"select '' as TpProcRet, 
                                 '' as NrProcRet, 
                                 '' as CodSusp, 
                                 0  as VlrBaseSuspIR, 
                                 0  as VlrNIR, 
                                 0  as VlrDepIR, 
                                 0  as VlrBaseSuspCSLL,
                                 0  as VlrNCSLL, 
                                 0  as VlrDepCSLL, 
                                 0  as VlrBaseSuspCofins,
                                 0  as VlrNCofins,
                                 0  as VlrDepCofins,
                                 0  as VlrBaseSuspPP,
                                 0  as VlrNPP, 
                                 0  as VlrDepPP 
                           from ({sql_central}) VW
                           where VW.NatRend = :natRend
                             and VW.CGC_FORN = {cnpjBenef.Quoted()}
                             and 1=2 ";
            }
            else
            {
                // Reads every stored process row of the detail row bound to :id_InfoPgto, so one
                // payment can return several processes.
                sql = @"select IPRE.TPPROCRET as TpProcRet, 
                               IPRE.NRPROCRET as NrProcRet, 
                               IPRE.CODSUSP as CodSusp, 
                               IPRE.VLRBASESUSPIR as VlrBaseSuspIr, 
                               IPRE.VLRNIR as VlrNIr, 
                               IPRE.VLRDEPIR as VlrDepIr, 
                               IPRE.VLRBASESUSPCSLL as VlrBaseSuspCsll,
                               IPRE.VLRNCSLL as VlrNCsll, 
                               IPRE.VLRDEPCSLL as VlrDepCsll, 
                               IPRE.VLRBASESUSPCOFINS as VlrBaseSuspCofins,
                               IPRE.VLRNCOFINS as VlrNCofins,
                               IPRE.VLRDEPCOFINS as VlrDepCofins,
                               IPRE.VLRBASESUSPPP as VlrBaseSuspPP,
                               IPRE.VLRNPP as VlrNPP, 
                               IPRE.VLRDEPPP as VlrDepPP
                          from EFD_INFOPROCRET IPRE
                         where IPRE.ID_INFOPGTO = :id_InfoPgto";
            }

            GravarLog.GravarLogSQLeJSON(sql, "06-4020-MontarSqlEFDInfoProcRet");
            return sql;
        }

        /// <summary>
        /// Builds the query for court-process rows of one detail row. Id "0" yields the empty form,
        /// the same way as MontarSqlEFDInfoProcRet.
        /// </summary>
        private string MontarSqlEFDInfoProcJud(string iD_InfoPgto)
        {
            string sql;
            // A null id throws on Equals. The empty branch needs no bind parameter, because its
            // only filter is 1=2.
            if (iD_InfoPgto.Equals("0"))
            {
                sql = @"select '' as NrProc,
                                '' as IndOrigRec,
                                '' as CnpjOrigRecurso,
                                '' as Descr,
                                0  as Id_InfoProcJud,
                                0  as VlrDespCustas,
                                0  as VlrDespAdvogados
                           from (" + sql_central + @") VW
                          where 1=2";
            }
            else
            {
                // Id_InfoProcJud is returned for each process so that each one can then be used to
                // look up its lawyers with MontarSqlEFDIdeAdv.
                sql = @"select IPJU.NRPROC as NrProc,
                               IPJU.INDORIGREC as IndOrigRec,
                               IPJU.CNPJORIGRECURSO as CnpjOrigRecurso,
                               IPJU.DESCR as Descr,
                               IPJU.ID_INFOPROCJUD as Id_InfoProcJud,
                               IPJU.VLRDESPCUSTAS as VlrDespCustas,
                               IPJU.VLRDESPADVOGADOS as VlrDespAdvogados
                          from EFD_INFOPROCJUD IPJU
                         where IPJU.ID_INFOPGTO = :id_InfoPgto";
            }

            GravarLog.GravarLogSQLeJSON(sql, "07-4020-MontarSqlEFDInfoProcJud");
            return sql;
        }

        /// <summary>
        /// Lists the lawyers tied to one court process through :Id_InfoProcJud. Unlike the builders
        /// around it, this one has no empty form, so it needs a real process id.
        /// </summary>
        private string MontarSqlEFDIdeAdv()
        {
            string sql = @"select EIA.TPINSCADV as TpInscAdv,
                           EIA.NRINSCADV as NrInscAdv,
                           EIA.VLRADV as VlrAdv
                      from EFD_IDEADV EIA
                     where EIA.ID_INFOPROCJUD = :Id_InfoProcJud";

            GravarLog.GravarLogSQLeJSON(sql, "08-4020-MontarSqlEFDIdeAdv");
            return sql;
        }

        /// <summary>
        /// Builds the foreign-payment query for one detail row from EFD_INFOPGTOEXT. Id "0" returns
        /// the zero-row form with the same four columns.
        /// </summary>
        private string MontarSqlEFDInfoPgtoExt(string iD_InfoPgto)
        {
            string sql;
            // A null id throws on Equals. Any value other than the exact text "0" reads the stored
            // table and must be bound as :iD_InfoPgto.
            if (iD_InfoPgto.Equals("0"))
            {
                sql = @"select '' as Indnif,
                                '' as NifBenef,
                                '' as RelFontPg, 
                                '' as FrmTribut
                           from (" + sql_central + @") VW
                          where 1=2";
            }
            else
            {
                sql = @"select IPEX.INDNIF as IndNif,
                               IPEX.NIFBENEF as NifBenef, 
                               IPEX.RELFONTPG as RelFontPg, 
                               IPEX.FRMTRIBUT as FrmTribut  
                          from EFD_INFOPGTOEXT IPEX
                         where IPEX.ID_INFOPGTO = :iD_InfoPgto";
            }

            GravarLog.GravarLogSQLeJSON(sql, "09-4020-MontarSqlEFDInfoPgtoExt");
            return sql;
        }

        /// <summary>
        /// Builds the foreign address query for one detail row. It reads the same EFD_INFOPGTOEXT
        /// table as MontarSqlEFDInfoPgtoExt, but selects the address columns.
        /// </summary>
        private string MontarSqlEFDEndExt(string iD_InfoPgto)
        {
            string sql;
            if (iD_InfoPgto.Equals("0"))
            {
                // The empty form selects only blank literals from VW and filters with 1=2, so it
                // always returns no rows.
                sql = @"select '' as DscLograd,
                                '' as NrLograd,
                                '' as Complem,
                                '' as NrLograd,
                                '' as Bairro,
                                '' as Cidade,
                                '' as Estado,
                                '' as CodPostal,
                                '' as Telef
                           from (" + sql_central + @") VW
                          where 1=2";
            }
            else
            {
                sql = @"select IPEX.DSCLOGRAD as DscLograd,  
                               IPEX.NRLOGRAD as NrLograd,  
                               IPEX.COMPLEM as Complem,  
                               IPEX.BAIRRO as Bairro,  
                               IPEX.CIDADE as Cidade,  
                               IPEX.ESTADO as Estado,  
                               IPEX.CODPOSTAL as CodPostal,  
                               IPEX.TELEF as Telef  
                          from EFD_INFOPGTOEXT IPEX
                         where IPEX.ID_INFOPGTO = :iD_InfoPgto";
            }

            GravarLog.GravarLogSQLeJSON(sql, "10-4020-MontarSqlEFDEndExt");
            return sql;
        }

        /// <summary>
        /// Copies a loaded retention record into a new one, passing each amount through ValorPadrao
        /// with the "n2" format. A null input returns null, so callers must handle a payment
        /// without retentions.
        /// </summary>
        private Retencoes RetornarRetencoes(Retencoes retornoRetencoes)
        {
            Retencoes novoRetornoRetencoes = null;
            if (retornoRetencoes != null)
            {
                // IdInfoPgto is copied unchanged; only the monetary fields go through ValorPadrao.
                novoRetornoRetencoes = new Retencoes()
                {
                    VlrBruto = FatEfdReinfUtils.ValorPadrao(retornoRetencoes.VlrBruto, "n2"),
                    VlrBaseIR = FatEfdReinfUtils.ValorPadrao(retornoRetencoes.VlrBaseIR, "n2"),
                    VlrIR = FatEfdReinfUtils.ValorPadrao(retornoRetencoes.VlrIR, "n2"),
                    VlrBaseAgreg = FatEfdReinfUtils.ValorPadrao(retornoRetencoes.VlrBaseAgreg, "n2"),
                    VlrAgreg = FatEfdReinfUtils.ValorPadrao(retornoRetencoes.VlrAgreg, "n2"),
                    VlrBaseCSLL = FatEfdReinfUtils.ValorPadrao(retornoRetencoes.VlrBaseCSLL, "n2"),
                    VlrCSLL = FatEfdReinfUtils.ValorPadrao(retornoRetencoes.VlrCSLL, "n2"),
                    VlrBaseCofins = FatEfdReinfUtils.ValorPadrao(retornoRetencoes.VlrBaseCofins, "n2"),
                    VlrCofins = FatEfdReinfUtils.ValorPadrao(retornoRetencoes.VlrCofins, "n2"),
                    VlrBasePP = FatEfdReinfUtils.ValorPadrao(retornoRetencoes.VlrBasePP, "n2"),
                    VlrPP = FatEfdReinfUtils.ValorPadrao(retornoRetencoes.VlrPP, "n2"),
                    IdInfoPgto = retornoRetencoes.IdInfoPgto
                };
            }

            return novoRetornoRetencoes;
        }

        /// <summary>
        /// Assembles one InfoPgto response from a loaded payment row. Its child lists are loaded
        /// using the row's Id_InfoPgto, and it takes the already formatted retentions that the
        /// caller passes in.
        /// </summary>
        private InfoPgto MontarInfoPgto(SelectInfoPgto regInfoPgto, string natRend, string cnpjBenef, string requestId, Retencoes novoRetornoRetencoes)
        {
            // The process, court and foreign lists are fetched before the object is built. An
            // unstored row (Id_InfoPgto 0) reaches the empty-query forms above.
            List<MelveLin.DTO.Responses.EFDReinf.EvtSerie4000.Evt4020.InfoProcRet> novoRetornoInfoProcRet = ObterListaInfoProcRet(cnpjBenef, natRend, regInfoPgto.Id_InfoPgto, requestId);

            List<InfoProcJud> novoRetornoInfoProcJud = ObterInfoProcJud(regInfoPgto.Id_InfoPgto, requestId);

            List<InfoPgtoExt> novoRetornoInfoPgtoExt = ObterListaInfoPgtoExt(regInfoPgto.Id_InfoPgto, requestId);

            // The gross value is decided by ObterValorBruto, from the row's id, the row's own
            // value formatted with "n2", and the retentions.
            string vlrBruto = ObterValorBruto(regInfoPgto.Id_InfoPgto, FatEfdReinfUtils.ValorPadrao(regInfoPgto.VlrBruto.ToString(), "n2"), novoRetornoRetencoes);

            // ServicoNfse goes through Truncate(20). Both dates are written as a four-digit year,
            // month and day joined by hyphens. PercSCP is formatted with "n1". The retention
            // object is attached as passed in, so it may be null.
            InfoPgto retornoInfoPgto = new InfoPgto()
            {
                TpInscEstab = regInfoPgto.TpInscEstab,
                NrInscEstab = regInfoPgto.NrInscEstab,
                NmRazaoEstab = regInfoPgto.NmRazaoEstab,
                NroNfse = regInfoPgto.NroNfse,
                SerieNfse = regInfoPgto.SerieNfse,
                ServicoNfse = regInfoPgto.ServicoNfse.Truncate(20),
                DtNfse = regInfoPgto.DtNfse.ToString("yyyy-MM-dd"),
                DtFG = regInfoPgto.DtFG.ToString("yyyy-MM-dd"),
                VlrBruto = vlrBruto,
                IndFciScp = regInfoPgto.IndFciScp,
                NrInscFciScp = regInfoPgto.NrInscFciScp,
                PercSCP = FatEfdReinfUtils.ValorPadrao(regInfoPgto.PercSCP, "n1"),
                IndJud = regInfoPgto.IndJud,
                PaisResidExt = regInfoPgto.PaisResidExt,
                NfPreparada = regInfoPgto.NfPreparada,
                Retencoes = novoRetornoRetencoes,
                InfoProcRet = novoRetornoInfoProcRet,
                InfoProcJud = novoRetornoInfoProcJud,
                InfoPgtoExt = novoRetornoInfoPgtoExt,
                OrigemInfo = regInfoPgto.OrigemInfo,
                Tributo = regInfoPgto.Tributo
            };

            return retornoInfoPgto;
        }
    }
}
