/*
 * Builds and runs the SQL behind the Evt4010 payment data for one beneficiary. Some methods only
 * return SQL text for the caller to run. That text usually wraps the shared sql_central subquery
 * and leaves placeholders such as :cpfBenef, :nrInscEstab, :CPFBenef or :id for the caller to
 * bind. Other methods run their own queries through DbContext.ObterLista and format money values
 * with FatEfdReinfUtils.ValorPadrao. The Envio variants read only rows already stored in the EFD_
 * tables. EvtInfoContri.CentralizaMatriz decides in several builders whether results are split per
 * establishment.
 */
using MelveLin.DTO.Responses.EFDReinf.EvtSerie4000.Evt4010;
using MelveLin.Utils.CNPComponentes;
using Microsoft.IdentityModel.Tokens;
using System.Collections.Generic;

namespace MelveLin.Faturamento.Modulo.EFDReinf.EvtSerie4000.Evt4010
{
    public partial class FatEfdReinfEvtPgtoCredPFModulo : MelveLin.Infra.Modulos.BaseModulo, IFatEFDReinfEvtPgtoCredPFModulo
    {
        /// <summary>
        /// Builds the deduction list for one payment record. MontarSqlDetDed supplies the raw rows,
        /// looked up by id_InfoPgto or, failing that, by NFSe number, series, ide id and event id.
        /// Each row is copied into the response type with VlrDeducao and VlrPatrocFUNP passed
        /// through ValorPadrao with "n2". A blank id_InfoPgto yields an empty list without any
        /// query.
        /// </summary>
        private List<DTO.Responses.EFDReinf.EvtSerie4000.Evt4010.DetDed> ObterListaDetDed(string id_InfoPgto, string id_IdePgto, string id_evento, string nroNFSe, string serieNFSe)
        {
            List<DTO.Responses.EFDReinf.EvtSerie4000.Evt4010.DetDed> ListaDetDed = new List<DTO.Responses.EFDReinf.EvtSerie4000.Evt4010.DetDed>();

            var ListaDetDedAll = MontarSqlDetDed(id_InfoPgto, id_IdePgto, id_evento, nroNFSe, serieNFSe);

            for (int i = 0; i < ListaDetDedAll.Count; i++)
            {
                var vLinhaDetDed = ListaDetDedAll[i];
                // Each deduction row triggers its own MontarSqlBenefPenDet query keyed by
                // Id_DetDed, so n deductions cost n extra queries. A blank Id_DetDed gives an
                // empty dependant list instead of a query.
                ListaDetDed.Add(new DTO.Responses.EFDReinf.EvtSerie4000.Evt4010.DetDed
                {
                    IndTpDeducao = vLinhaDetDed.IndTpDeducao,
                    VlrDeducao = FatEfdReinfUtils.ValorPadrao(vLinhaDetDed.VlrDeducao, "n2"),
                    InfoEntid = vLinhaDetDed.InfoEntid,
                    NrInscPrevComp = vLinhaDetDed.NrInscPrevComp,
                    VlrPatrocFUNP = FatEfdReinfUtils.ValorPadrao(vLinhaDetDed.VlrPatrocFunp, "n2"),
                    BenefPen = MontarSqlBenefPenDet(vLinhaDetDed.Id_DetDed)
                });
            };

            return ListaDetDed;
        }

        /// <summary>
        /// Returns the dependant amounts attached to one deduction row. The column aliases match
        /// the response type's property names, so ObterLista fills it directly. Only VlrDepen is
        /// reformatted afterwards, in place on the returned objects.
        /// </summary>
        private List<DTO.Responses.EFDReinf.EvtSerie4000.Evt4010.BenefPen> MontarSqlBenefPenDet(string id_DetDed)
        {
            if (string.IsNullOrWhiteSpace(id_DetDed))
            {
                return new List<DTO.Responses.EFDReinf.EvtSerie4000.Evt4010.BenefPen>();
            }

            var sql = $@"select 
                          EFD.CPFDEP CPFDep,
                          EFD.VLRDEPEN VlrDepen
                        from EFD_BENEFPEN EFD
                        where EFD.ID_DETDED = :id_DetDed";
            // The log call receives only the SQL text with its placeholder, not the bound id.
            GravarLog.GravarLogSQLeJSON(sql, "007-4010-MontarSqlBenefPenDet");
            var retListaBenefPen = DbContext.ObterLista<DTO.Responses.EFDReinf.EvtSerie4000.Evt4010.BenefPen>(sql, new { id_DetDed });

            for (var i = 0; i < retListaBenefPen.Count; i++)
            {
                retListaBenefPen[i].VlrDepen = FatEfdReinfUtils.ValorPadrao(retListaBenefPen[i].VlrDepen, "n2");
            }

            return retListaBenefPen;
        }

        /// <summary>
        /// Reads the same EFD_BENEFPEN table as MontarSqlBenefPenDet, but keyed on ID_DEDSUSP and
        /// reading VLRDEPENSUSP. Rows are read into the model BenefPen and copied into new response
        /// objects that carry only CPFDep and the formatted VlrDepenSusp.
        /// </summary>
        private List<DTO.Responses.EFDReinf.EvtSerie4000.Evt4010.BenefPen> MontarSqlBenefPenSusp(string id_DedSusp)
        {
            if (string.IsNullOrWhiteSpace(id_DedSusp))
            {
                return new List<DTO.Responses.EFDReinf.EvtSerie4000.Evt4010.BenefPen>();
            }

            var sql = $@"select 
                          EFD.CPFDEP CpfDep,
                          EFD.VLRDEPENSUSP VlrDepenSusp
                        from EFD_BENEFPEN EFD
                        where EFD.ID_DEDSUSP = :id_DedSusp";
            GravarLog.GravarLogSQLeJSON(sql, "011-4010-MontarSqlBenefPenSusp");
            var retQuery = DbContext.ObterLista<DTO.Models.Faturamento.EFDReinf.EvtSerie4000.Evt4010.BenefPen>(sql, new { id_DedSusp });
            var retListaBenefPen = new List<DTO.Responses.EFDReinf.EvtSerie4000.Evt4010.BenefPen>();

            foreach (var item in retQuery)
            {
                retListaBenefPen.Add(new DTO.Responses.EFDReinf.EvtSerie4000.Evt4010.BenefPen
                {
                    CPFDep = item.CpfDep,
                    VlrDepenSusp = FatEfdReinfUtils.ValorPadrao(item.VlrDepenSusp, "n2")
                });
            }

            return retListaBenefPen;
        }

        /// <summary>
        /// Returns the exempt-income lines of a payment record. The first query matches by
        /// ID_INFOPGTO. When it finds nothing, a second query matches by NFSe number and series,
        /// ide id and event id, joining up to EFD_EVTRET_RETORNO. A blank id_InfoPgto returns an
        /// empty list before either query runs.
        /// </summary>
        private List<DTO.Responses.EFDReinf.EvtSerie4000.Evt4010.RendIsento> MontarSqlRendIsento(string id_InfoPgto, string id_idepgto, string id_evento, string nronfse, string serienfse)
        {
            if (string.IsNullOrWhiteSpace(id_InfoPgto))
            {
                return new List<DTO.Responses.EFDReinf.EvtSerie4000.Evt4010.RendIsento>();
            }

            var sql = $@"select 
                                EFD.TPISENCAO,
                                EFD.VLRISENTO,
                                EFD.DESCRENDIMENTO,
                                EFD.DTLAUDO
                           from EFD_RENDISENTO EFD
                           where EFD.ID_INFOPGTO = :id_InfoPgto";
            GravarLog.GravarLogSQLeJSON(sql, "008-4010-MontarSqlRendIsento");
            var retRendIsento = DbContext.ObterLista<DTO.Responses.EFDReinf.EvtSerie4000.Evt4010.RendIsento>(sql, new { id_InfoPgto });

            if (retRendIsento == null || retRendIsento.Count <= 0)
            {
                sql = @"select 
	                         EFD.TPISENCAO,
	                         EFD.VLRISENTO,
	                         EFD.DESCRENDIMENTO,
	                         EFD.DTLAUDO
                         from EFD_RENDISENTO EFD
                         inner join EFD_INFOPGTO EI ON (EFD.ID_INFOPGTO = EI.ID_INFOPGTO AND EI.NRONFSE = :nronfse AND EI.SERIENFSE = :serienfse)
                         inner join EFD_IDEPGTO ED ON (EI.ID_IDEPGTO = ED.ID_IDEPGTO and ED.ID_IDEPGTO = :id_idepgto)
                         inner join EFD_EVTRET_RETORNO EER on (ED.ID_EVENTO = EER.ID_EVENTO and EER.ID_EVENTO = :id_evento)";
                // The fallback path calls ToUpper on serienfse, so serienfse must not be null
                // whenever the first query comes back empty. For example, "a1" is sent as "A1".
                retRendIsento = DbContext.ObterLista<DTO.Responses.EFDReinf.EvtSerie4000.Evt4010.RendIsento>(sql, new { nronfse, serienfse = serienfse.ToUpper(), id_idepgto, id_evento });
            }

            // The VlrIsento formatting applies to rows from whichever query produced the list.
            for (var i = 0; i < retRendIsento.Count; i++)
            {
                retRendIsento[i].VlrIsento = FatEfdReinfUtils.ValorPadrao(retRendIsento[i].VlrIsento, "n2");
            }

            return retRendIsento;
        }

        /// <summary>
        /// Uses the same primary-then-fallback lookup as MontarSqlRendIsento, for deduction rows.
        /// The Id_DetDed alias is what ObterListaDetDed later uses to fetch each row's dependants.
        /// </summary>
        private List<DTO.Models.Faturamento.EFDReinf.EvtSerie4000.Evt4010.SelectDetDed> MontarSqlDetDed(string id_InfoPgto, string id_idepgto, string id_evento, string nronfse, string serienfse)
        {
            if (string.IsNullOrWhiteSpace(id_InfoPgto))
            {
                return new List<DTO.Models.Faturamento.EFDReinf.EvtSerie4000.Evt4010.SelectDetDed>();
            }

            var sql = $@"select 
                             EFD.INTPDEDUCAO IndTpDeducao,
                             EFD.VLRDEDUCAO VlrDeducao,
                             EFD.INFOENTID InfoEntid,
                             EFD.NRINSCPREVCOMP NrInscPrevComp,
                             EFD.VLRPATROCFUNP VlrPatrocFunp,
                             EFD.ID_DETDED Id_DetDed
                        from EFD_DETDED EFD
                        where EFD.ID_INFOPGTO = :id_InfoPgto";
            GravarLog.GravarLogSQLeJSON(sql, "006-4010-MontarSqlDetDed");
            var retDetDed = DbContext.ObterLista<DTO.Models.Faturamento.EFDReinf.EvtSerie4000.Evt4010.SelectDetDed>(sql, new { id_InfoPgto });

            // A non-empty first result is returned as it is. Otherwise the fallback result is
            // returned without further checks.
            if (retDetDed != null && retDetDed.Count > 0)
            {
                return retDetDed;
            }

            sql = @"SELECT
                               det.INTPDEDUCAO IndTpDeducao,
                               det.VLRDEDUCAO VlrDeducao,
                               det.INFOENTID InfoEntid,
                               det.NRINSCPREVCOMP NrInscPrevComp,
                               det.VLRPATROCFUNP VlrPatrocFunp,
                               det.ID_DETDED Id_DetDed
                         FROM EFD_DETDED det
                         INNER JOIN efd_infopgto inf ON (
		                         det.ID_INFOPGTO = inf.ID_INFOPGTO
		                         AND inf.NRONFSE = :nronfse
		                         AND inf.SERIENFSE = :serienfse
		                         )
                         INNER JOIN efd_idepgto ei ON (
		                         inf.ID_IDEPGTO = ei.ID_IDEPGTO
		                         AND ei.ID_IDEPGTO = :id_idepgto
		                         )
                         INNER JOIN EFD_EVTRET_RETORNO eer ON (
		                         ei.ID_EVENTO = eer.ID_EVENTO
		                         AND eer.id_evento = :id_evento
		                         )";
            // The series is upper-cased as in MontarSqlRendIsento, so a null serienfse throws
            // here.
            return DbContext.ObterLista<DTO.Models.Faturamento.EFDReinf.EvtSerie4000.Evt4010.SelectDetDed>(sql, new { nronfse, serienfse = serienfse.ToUpper(), id_idepgto, id_evento });
        }

        /// <summary>
        /// Returns, without running, the payment-detail SQL over sql_central for one beneficiary,
        /// filtered by nature codes, NFSe numbers and series. Columns the central view lacks are
        /// emitted as '' or ' ', so the aliases line up with those of MontarSqlInfoPgtoEnvio.
        /// </summary>
        private string MontarSqlInfoPgto(string id_IdePgto, string natRend, string nroNFSe, string serieNFSe)
        {
            var sql = $@"select distinct
                               VW.CNPJ_REVENDA as NrInscEstab,
                               VW.NOME_REVENDA as NmRazaoEstab,
                               VW.NroNFSe as NroNFSe,
                               VW.SerieNFSe as SerieNFSe,
                               '' as ServicoNFSe,
                               {FatEfdReinfUtils.RetornarFormatoTextoDataCorreto(BancoDeDados, "VW.DtNFSe")} DtNFSe,
                               {FatEfdReinfUtils.RetornarFormatoTextoDataCorreto(BancoDeDados, "VW.DtFg")} DtFg,
                               '' as CompFp,
                               '' as IndDecTerc,
                               VW.VlrRendBruto as VlrRendBruto,
                               VW.VlrRendTrib as VlrRendTrib,
                               VW.VlrIr as VlrIr,
                               ' ' as IndRRA, 
                               ' ' as IndFciScp,
                               ' ' as NrInscFciScp,
                               ' ' as PercScp,
                               ' ' as IndJud,
                               ' ' as PaisResidExt,";

            // MontarSqlIdePgto produces Id_IdePgto 0 through coalesce when no EFD_IDEPGTO row
            // exists, so blank and "0" both mean the ide is not stored. In that case Id_InfoPgto
            // is emitted as blank text; otherwise it is the literal 0.
            if (string.IsNullOrWhiteSpace(id_IdePgto) || id_IdePgto.Equals("0"))
            {
                sql += $@" ' ' as Id_InfoPgto,";
            }
            else
            {
                sql += $@" 0 as Id_InfoPgto,";
            }

            sql += $@" coalesce(VW.ORIGEM, '') AS OrigemInfo,
		               VW.TRIBUTO Tributo
                    from ({sql_central}) VW";

            if (!string.IsNullOrWhiteSpace(id_IdePgto) && !id_IdePgto.Equals("0"))
            {
                // The joined subquery shares no column with VW, so every VW row pairs with the
                // EFD_IDEPGTO row whose id equals id_IdePgto. Combined with the NATREND test
                // below, rows survive only when that stored row's nature code is in natRend.
                sql += $" inner join (SELECT EI.NATREND, EI.ID_IDEPGTO FROM EFD_IDEPGTO EI) EIDE ON (EIDE.ID_IDEPGTO IN ('{id_IdePgto}'))";
            }

            // The caller binds :cpfBenef. natRend, nroNFSe and serieNFSe go through MontarListaSql
            // and are placed between single quotes inside IN, and the series is upper-cased first,
            // as in the fallback lookups.
            sql += $@" where VW.CPF_FORN = :cpfBenef
                        and VW.NatRend IN ('{MontarListaSql(natRend)}')";

            if (!string.IsNullOrWhiteSpace(id_IdePgto) && !id_IdePgto.Equals("0"))
            {
                sql += $@" and EIDE.NATREND IN ('{MontarListaSql(natRend)}')";
            }

            sql += $@" and VW.NroNFSe IN ('{MontarListaSql(nroNFSe)}')
                       and VW.SerieNFSe IN ('{MontarListaSql(serieNFSe.ToUpper())}')";

            // When CentralizaMatriz is "N" in any case, rows are limited to one establishment and
            // the caller must also bind :nrInscEstab. Otherwise every establishment's rows are
            // returned.
            if (EvtInfoContri.CentralizaMatriz.ToUpper().Equals("N"))
            {
                sql += @" and VW.CNPJ_REVENDA = :nrInscEstab";
            }

            // The ORDER BY repeats the date expressions from the select list, so a change to one
            // must be mirrored in the other.
            sql += $@" ORDER BY VW.CNPJ_REVENDA
	                          ,VW.NroNFSe
	                          ,VW.SerieNFSe
	                          ,{FatEfdReinfUtils.RetornarFormatoTextoDataCorreto(BancoDeDados, "VW.DtNFSe")}
	                          ,{FatEfdReinfUtils.RetornarFormatoTextoDataCorreto(BancoDeDados, "VW.DtFg")}
	                          ,VW.TRIBUTO ASC";
            GravarLog.GravarLogSQLeJSON(sql, "005-4010-MontarSqlInfoPgto");

            return sql;
        }
        /// <summary>
        /// Reads payment details already stored in EFD_INFOPGTO for one ide id, taking the
        /// establishment's CNPJ and name from GER_REVENDA. Because of the inner join on CNPJ, a
        /// payment yields one row per GER_REVENDA row with that CNPJ and none when no such row
        /// exists. Unlike MontarSqlInfoPgto, it also returns NfPreparada.
        /// </summary>
        private string MontarSqlInfoPgtoEnvio(string id_IdePgto, string cpfBenef)
        {
            var sql = $@" SELECT GRE.CNPJ            as NrInscEstab,
                                    GRE.RAZAO_SOCIAL    as NmRazaoEstab,
                                    EINF.NRONFSE        as NroNFSe,
                                    EINF.SERIENFSE      as SerieNFSe,
                                    EINF.SERVICONFSE    as ServicoNFSe,
                                    EINF.DTNFSE         as DtNFSe,
                                    EINF.DTFG           as DtFg,
                                    EINF.COMPFP         as CompFp,
                                    EINF.INDDECTERC     as IndDecTerc,
                                    EINF.VLRRENDBRUTO   as VlrRendBruto,
                                    EINF.VLRRENDTRIB    as VlrRendTrib,
                                    EINF.VLRIR          as VlrIr,
                                    EINF.INDRRA         as IndRRA, 
                                    EINF.INDFCISCP      as IndFciScp,
                                    EINF.NRINSCFCISCP   as NrInscFciScp,
                                    EINF.PERCSCP        as PercScp,
                                    EINF.INDJUD         as IndJud,
                                    EINF.PAISRESIDEXT   as PaisResidExt,
                                    EINF.ID_INFOPGTO    as Id_InfoPgto,
                                    EINF.ORIGEM_INFO    as OrigemInfo,
		                            EINF.TRIBUTO        as Tributo,
                                    EINF.NF_PREPARADA   as NfPreparada
                              FROM EFD_INFOPGTO EINF
                             INNER JOIN (SELECT F.EMPRESA, F.REVENDA, F.CNPJ, F.RAZAO_SOCIAL FROM GER_REVENDA F) GRE ON (GRE.CNPJ = EINF.NRINSCESTAB)
                              LEFT JOIN (SELECT F.CLIENTE, F.CPF FROM FAT_PESSOA_FISICA F) FPF ON (FPF.CPF = '{cpfBenef}') 
                             WHERE EINF.ID_IDEPGTO = '{id_IdePgto}'";
            // This log label is shared with MontarSqlInfoPgto; only the method-name suffix tells
            // the two entries apart.
            GravarLog.GravarLogSQLeJSON(sql, "005-4010-MontarSqlInfoPgtoEnvio");
            return sql;
        }

        /// <summary>
        /// Takes no arguments; the caller binds :id to the event id whose health-operator rows are
        /// wanted.
        /// </summary>
        private string MontarSqlIdeOpSaude()
        {
            var sql = @"select 
                             EI.ID_IDEOPSAUDE IdIdeOpSaude,
                             EI.NRINSC NrInsc,
                             EI.REGANS RegANS,
                             EI.VLRSAUDE VlrSaude,
                             EI.ID_EVENTO IdEvento
                        from 
                             EFD_IDEOPSAUDE EI
                        where
                             EI.ID_EVENTO = :id";
            GravarLog.GravarLogSQLeJSON(sql, "016-4010-MontarSqlIdeOpSaude");
            return sql;
        }
        /// <summary>
        /// Returns ide rows for a beneficiary as a UNION of two sources. The first source is the
        /// central view left-joined to EFD_IDEPGTO on event and nature code, where coalesce gives
        /// Id_IdePgto 0 for a nature not yet stored. The second is the EFD_IDEPGTO rows stored for
        /// the given event ids, joined to their EFD_INFOPGTO rows. UNION removes rows that are
        /// identical across both halves.
        /// </summary>
        private string MontarSqlIdePgto(string id_evento)
        {
            var sql = $@"select distinct
                            coalesce(VW.NatRend, '0') as NatRend,
                            VW.Observ,
                            coalesce(EPG.ID_IDEPGTO, 0) as Id_IdePgto,
                            VW.NroNfse as NroNfse,
                            VW.SERIENFSE as SerieNfse
                       from ({sql_central}) VW
                       LEFT JOIN (SELECT I.ID_EVENTO, I.ID_IDEPGTO, I.NATREND FROM EFD_IDEPGTO I) EPG ON (EPG.ID_EVENTO = VW.ID AND EPG.NATREND = VW.NATREND)
                      WHERE VW.CPF_FORN = :cpfBenef";
            // The establishment filter is added only to the view half; the stored half is limited
            // by event id alone.
            if (EvtInfoContri.CentralizaMatriz.ToUpper().Equals("N"))
            {
                sql = sql + @"   and VW.CNPJ_REVENDA = :nrInscEstab";
            }
            sql = sql + $@" union 
                         select coalesce(EIDE.NatRend, '0') as NatRend,
                                COALESCE(EIDE.OBSERV, ' ') as Observ,
                                EIDE.Id_IdePgto as Id_IdePgto,
                                EINF.NRONFSE as NroNfse,
                                EINF.SERIENFSE as SerieNfse
                           from EFD_IDEPGTO EIDE
                           inner join (SELECT F.ID_IDEPGTO, F.NRONFSE, F.SERIENFSE, F.NRINSCESTAB FROM EFD_INFOPGTO F) EINF ON (EINF.ID_IDEPGTO = EIDE.ID_IDEPGTO)
                          where EIDE.ID_EVENTO IN ('{MontarListaSql(id_evento)}')";
            GravarLog.GravarLogSQLeJSON(sql, "004-4010-MontarSqlIdePgto");
            return sql;
        }
        /// <summary>
        /// Stored-only counterpart of MontarSqlIdePgto that returns the distinct nature code, note
        /// and id of EFD_IDEPGTO rows having at least one EFD_INFOPGTO row. The event id is
        /// compared with =, so the MontarListaSql result must be a single value here, unlike the IN
        /// used in MontarSqlIdePgto.
        /// </summary>
        private string MontarSqlIdePgtoEnvio(string id_evento)
        {
            var sql = $@" SELECT DISTINCT coalesce(EIDE.NatRend, '0') as NatRend,
                                    COALESCE(EIDE.OBSERV, ' ')           as Observ,
                                    EIDE.ID_IDEPGTO                      as Id_IdePgto
                               FROM EFD_IDEPGTO EIDE
                              INNER JOIN (SELECT F.ID_IDEPGTO, F.NRONFSE, F.SERIENFSE, F.NRINSCESTAB FROM EFD_INFOPGTO F) EINF ON (EINF.ID_IDEPGTO = EIDE.ID_IDEPGTO)
                              WHERE EIDE.ID_EVENTO = ('{MontarListaSql(id_evento)}')";
            GravarLog.GravarLogSQLeJSON(sql, "004-4010-MontarSqlIdePgtoEnvio");
            return sql;
        }

        /// <summary>
        /// With a null id_evento, lists the dependants registered for the client in
        /// FAT_CLIENTE_DEPENDENTE through sql_central, with an empty CPFDep and :CPFBenef bound by
        /// the caller. Any non-null id, even an empty one, reads the dependants stored in
        /// EFD_IDEDEP for those events instead.
        /// </summary>
        private string MontarSqlIdeDep(string id_evento)
        {
            string sql;
            if (id_evento == null)
            {
                sql = $@"select distinct
                         '' CPFDep,
                         FCD.PARENTESCO RelDep,
                         FCD.NOME_DEPENDENTE DescrDep 
                FROM
                ({sql_central}) VW
                INNER JOIN FAT_CLIENTE_DEPENDENTE FCD on (FCD.CLIENTE = VW.CLIENTE)
                WHERE VW.CPF_FORN = :CPFBenef";
            }
            else
            {
                sql = $@"select distinct
                         EFD.CPFDep,
                         EFD.RelDep,
                         EFD.DescrDep 
                       from 
                         EFD_IDEDEP EFD
                       where
                         EFD.ID_EVENTO IN ('{MontarListaSql(id_evento)}')";
            }
            GravarLog.GravarLogSQLeJSON(sql, "003-4010-MontarSqlIdeDep");
            return sql;
        }

        /// <summary>
        /// Header query with one row per beneficiary and event id. Stored EFD_EVTRET_RETORNO values
        /// are taken through max(coalesce(...)), so events not yet stored get defaults such as Id '
        /// ', IndRetIf 1 and TpAmb 0. The beneficiary name comes from the stored row or else from
        /// FAT_CLIENTE.
        /// </summary>
        private string MontarSqlDeIDs()
        {
            var sql = $@" select distinct
                       max(coalesce(EER.ID_EVENTO,' ')) as Id,
                       max(coalesce(EER.INDRETIF,1))    as IndRetIf,
                       max(coalesce(EER.NRRECIBO,' '))  as NrRecibo,";

            // PerApur is built as the year padded to four digits and the month padded to two,
            // joined by a hyphen, using each database's own syntax. For example, month 3 becomes
            // "03". The min keeps the earliest DTFG month within the group.
            if (BancoDeDados == "SQLSERVER")
            {
                sql += $" min(format(YEAR(VW.DTFG), '0000') + '-' + format(MONTH(VW.DTFG), '00')) as PerApur, ";
            }
            else
            {
                sql += $" min(trim(to_char(extract(year from vw.DTFG), '0000')) || '-' || trim(to_char(extract(month from vw.DTFG), '00'))) as PerApur, ";
            }

            // NrInsc uses MontaSubString on CNPJ_REVENDA with the arguments "1" and "8". The same
            // expression is repeated in the GROUP BY, and the two must stay identical.
            sql = sql + $@" max(coalesce(EER.TPAMB,0))      as TpAmb,
                       max(coalesce(EER.PROCEMI,0))    as ProcEmi,
                       max(coalesce(EER.VERPROC,' '))  as VerProc,
                       max(coalesce(EER.TPINSC, 1))    as TpInsc,
                       {Utils.CNPComponentes.CNPUtils.MontaSubString("VW.CNPJ_REVENDA", "1", "8", DbContext.IsOracle())} as NrInsc,
                       max(coalesce(EER.NATJUR,' '))   as NatJur,
                       max(coalesce(EER.TP_INSC_ESTAB, 1)) as TpInscEstab,";

            // With CentralizaMatriz "s", NrInscEstab is aggregated with max and left out of the
            // GROUP BY. All establishments sharing an NrInsc then collapse into one row per CPF
            // and event. With "n" it is grouped below, giving one row per establishment.
            if (EvtInfoContri.CentralizaMatriz.ToLower().Equals("s"))
            {
                sql = sql + @" max(coalesce(EER.NR_INSC_ESTAB, VW.CNPJ_REVENDA)) as NrInscEstab";
            }
            else
            {
                sql = sql + @" coalesce(EER.NR_INSC_ESTAB, VW.CNPJ_REVENDA) as NrInscEstab";
            }

            sql = sql + $@" ,max(coalesce(EER.NM_RAZAO_ESTAB, VW.NOME_REVENDA)) as NmRazaoEstab
                       ,VW.CPF_FORN                    as CPFBenef
                       ,coalesce(EER.NMBENEF, FC.NOME) as NmBenef
                       ,max(VW.FORNECEDOR)             as CodFornecedor
                       ,VW.StatusEvtRet                as StatusEvtRet
                       ,VW.StatusEvento                as StatusEvento
                       ,VW.ProtocoloEnvio              as ProtocoloEnvio
                     FROM ({sql_central}) VW
                       left join FAT_CLIENTE FC on(FC.CLIENTE = VW.FORNECEDOR)
                       left JOIN EFD_EVTRET_RETORNO EER ON (EER.ID_EVENTO = VW.ID)
                    group by VW.STATUSEVTRET,
                            VW.STATUSEVENTO,
                            VW.PROTOCOLOENVIO,
                            {Utils.CNPComponentes.CNPUtils.MontaSubString("VW.CNPJ_REVENDA", "1", "8", DbContext.IsOracle())},
                            coalesce(EER.NMBENEF, FC.NOME),";

            // This is the grouping counterpart of the non-aggregated NrInscEstab column chosen for
            // "n" above.
            if (EvtInfoContri.CentralizaMatriz.ToLower().Equals("n"))
            {
                sql = sql + @" coalesce(EER.NR_INSC_ESTAB, VW.CNPJ_REVENDA),";
            }
            
            // Grouping by VW.ID keeps each event id as its own row, even for the same CPF and
            // establishment.
            sql = sql + @" VW.CPF_FORN,
                      VW.ID
                    order by VW.CPF_FORN";
            GravarLog.GravarLogSQLeJSON(sql, "002-4010-MontarSqlDeIDs");
            return sql;
        }

        /// <summary>
        /// Header query for sending, built only from stored EFD_EVTRET_RETORNO rows for one period
        /// and the establishments in cnpjEmpresas. cnpjEmpresas is placed between quotes inside IN,
        /// so the caller passes an already separated list. Each event gets the status and send
        /// protocol of its highest ID_EVTRET in EFD_EVTRETTPEVENTOS, with status 'G' when there is
        /// none, plus the EFD_EVENTOS return code.
        /// </summary>
        private string MontarSqlCentralEnvio(string dataPeriodo, string cnpjEmpresas)
        {
            var sql = $@" SELECT DISTINCT EER.ID_EVENTO              as Id,
                                    coalesce(EER.INDRETIF,1)            as IndRetIf,
                                    coalesce(EER.NRRECIBO,' ')          as NrRecibo,
                                    EER.PERAPUR                         as PerApur,
                                    coalesce(EER.TPAMB,0)               as TpAmb,
                                    coalesce(EER.PROCEMI,0)             as ProcEmi,
                                    coalesce(EER.VERPROC,' ')           as VerProc,
                                    coalesce(EER.TPINSC, 1)             as TpInsc,
                                    {Utils.CNPComponentes.CNPUtils.MontaSubString("EER.NR_INSC_ESTAB", "1", "8", DbContext.IsOracle())} as NrInsc,
                                    coalesce(EER.NATJUR,' ')            as NatJur,
                                    coalesce(EER.TP_INSC_ESTAB, 1)      as TpInscEstab,
                                    EER.NR_INSC_ESTAB                   as NrInscEstab,
                                    EER.NM_RAZAO_ESTAB                  as NmRazaoEstab,
                                    EER.CNPJCPFBENEF                    as CPFBenef,
                                    EER.NMBENEF                         as NmBenef,
                                    coalesce(ERET.STATUS,'G')           as StatusEvtRet,
                                    EVEN.CDRETORNO                      as StatusEvento,
                                    coalesce(ERET.PROTOCOLO_ENVIO, ' ') as ProtocoloEnvio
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

            // The correlated subquery keeps only the highest ID_EVENTO per beneficiary and NRINSC
            // in the period, and with "n" also per establishment. For example, events 10 and 12
            // for the same CPF and establishment leave only 12.
            if (EvtInfoContri.CentralizaMatriz.ToLower().Equals("n"))
            {
                sql = sql + $@"                              AND EER1.NR_INSC_ESTAB = EER.NR_INSC_ESTAB";
            }

            // After the subquery closes, events whose latest status is 'C' are dropped. Because
            // the WHERE tests ENFS.TPINSC, events without an EFD_NFS row of TPINSC '2' are also
            // dropped, despite the LEFT JOIN.
            sql = sql + $@"                                  AND EER1.PERAPUR = '{dataPeriodo}')
                               AND  COALESCE(ERET.STATUS,'G') <> 'C'
                               AND ENFS.TPINSC = '2'
                             ORDER BY EER.CNPJCPFBENEF";
            GravarLog.GravarLogSQLeJSON(sql, "002-4010-MontarSqlCentralEnvio");
            return sql;
        }
    }
}
