/*
 * Builds the payment-detail (InfoPgto) lists of a beneficiary for the 4010 event from the
 * database, attaching to each payment row its deductions, exempt income, withholding-suspension
 * processes, accumulated-income (RRA) records, judicial processes and foreign-payment data. Two
 * entry points differ only in how the payment rows are selected: one by the filter lists of a
 * parameter object plus period and request, the other by a single IdePgto identifier for sending.
 * Both then call the same child loaders per row. The loaders for judicial processes, RRA,
 * suspension processes and foreign data first look rows up by Id_InfoPgto and, only when that
 * finds nothing, retry with a join by note number, series, IdePgto and event.
 */
using System.Collections.Generic;
using System.Linq;
using MelveLin.DTO.Models.Faturamento.EFDReinf.EvtSerie4000;
using MelveLin.DTO.Models.Faturamento.EFDReinf.EvtSerie4000.Evt4010;
using MelveLin.DTO.Responses.EFDReinf.EvtSerie4000;
using MelveLin.DTO.Responses.EFDReinf.EvtSerie4000.Evt4010;
using MelveLin.Infra.Modulos;
using System;
using MelveLin.DTO.Requests.Faturamento.EFDReinf.EvtSerie4000.Evt4010;
using InfoPgto = MelveLin.DTO.Responses.EFDReinf.EvtSerie4000.Evt4010.InfoPgto;
using InfoProcJud = MelveLin.DTO.Responses.EFDReinf.EvtSerie4000.Evt4010.InfoProcJud;
using DespProcJud = MelveLin.DTO.Responses.EFDReinf.EvtSerie4000.Evt4010.DespProcJud;
using IdeAdv = MelveLin.DTO.Responses.EFDReinf.EvtSerie4000.Evt4010.IdeAdv;
using InfoPgtoExt = MelveLin.DTO.Responses.EFDReinf.EvtSerie4000.Evt4010.InfoPgtoExt;
using EndExt = MelveLin.DTO.Responses.EFDReinf.EvtSerie4000.Evt4010.EndExt;
using InfoRRA = MelveLin.DTO.Responses.EFDReinf.EvtSerie4000.Evt4010.InfoRRA;
using InfoProcRet = MelveLin.DTO.Responses.EFDReinf.EvtSerie4000.Evt4010.InfoProcRet;
using DedSusp = MelveLin.DTO.Responses.EFDReinf.EvtSerie4000.Evt4010.DedSusp;
using DetDed = MelveLin.DTO.Responses.EFDReinf.EvtSerie4000.Evt4010.DetDed;
using RendIsento = MelveLin.DTO.Responses.EFDReinf.EvtSerie4000.Evt4010.RendIsento;

namespace MelveLin.Faturamento.Modulo.EFDReinf.EvtSerie4000.Evt4010
{
    public partial class FatEfdReinfEvtPgtoCredPFModulo : BaseModulo, IFatEFDReinfEvtPgtoCredPFModulo
    {
        /// <summary>
        /// Payment rows come from the SQL built by MontarSqlInfoPgto; every row then costs its own
        /// set of child queries, so the number of database round trips grows with the rows
        /// returned.
        /// </summary>
        private List<InfoPgto> ObterListaInfoPgto(string cpfBenef, string nrInscEstab, FatEfdReinfParamInfoPgto param, string requestId, string perApur, string id_evento)
        {
            List<InfoPgto> listaRetorno = new List<InfoPgto>();

            // The SQL text is built from the filter lists, while their values, together with
            // beneficiary CPF, establishment, request and period, are bound as named parameters,
            // so those names must match the placeholders in the built text.
            var lista = DbContext.ObterLista<SelectInfoPgto>(MontarSqlInfoPgto(param.IdsPgtos, param.NaturezasRends, param.Notas, param.Series),
                    new { cpfBenef, nrInscEstab, param.NaturezasRends, param.IdsPgtos, param.Notas, param.Series, requestId, perApur });

            foreach (var reg in lista)
            {
                // The fallback keys passed to every child loader are the request-wide filters
                // (IdsPgtos, Notas, Series), not the row's own note and series, so a fallback
                // lookup can match any payment inside the whole filtered set.
                var detDed = ObterListaDetDed(reg.Id_InfoPgto, param.IdsPgtos, id_evento, param.Notas, param.Series);
                var rendIsento = MontarSqlRendIsento(reg.Id_InfoPgto, param.IdsPgtos, id_evento, param.Notas, param.Series);
                var procRet = ObterListaInfoProcRet(reg.Id_InfoPgto, param.IdsPgtos, id_evento, param.Notas, param.Series);
                var rra = ObterListaInfoRRA(reg.Id_InfoPgto, param.IdsPgtos, id_evento, param.Notas, param.Series);
                var infoProcJud = ObterListaInfoProcJud(reg.Id_InfoPgto, param.IdsPgtos, id_evento, param.Notas, param.Series);
                var infoPgtoExt = ObterInfoPgtoExt(reg.Id_InfoPgto, param.IdsPgtos, id_evento, param.Notas, param.Series);
                // MontarInfoPgto combines the row with the six child results in a fixed argument
                // order; keep it aligned when adding a child.
                listaRetorno.Add(MontarInfoPgto(reg, detDed, rendIsento, procRet, rra, infoProcJud, infoPgtoExt));
            }

            return listaRetorno;
        }

        /// <summary>
        /// Sending variant: rows are picked by one IdePgto identifier and the beneficiary CPF
        /// instead of by filter lists and period.
        /// </summary>
        private List<InfoPgto> ObterListaInfoPgtoEnvio(string id_idepgto, string cpfBenef, string id_evento, string requestId)
        {
            List<InfoPgto> listaRetorno = new List<InfoPgto>();

            var lista = DbContext.ObterLista<SelectInfoPgto>(MontarSqlInfoPgtoEnvio(id_idepgto, cpfBenef),
                                                             new { id_idepgto, cpfBenef, requestId });

            foreach (var reg in lista)
            {
                // Here the fallback keys are this row's own NroNFSe and SerieNFSe plus the single
                // id_idepgto, so a fallback lookup is narrowed to the note of the current payment.
                var detDed = ObterListaDetDed(reg.Id_InfoPgto, id_idepgto, id_evento, reg.NroNFSe, reg.SerieNFSe);
                var rendIsento = MontarSqlRendIsento(reg.Id_InfoPgto, id_idepgto, id_evento, reg.NroNFSe, reg.SerieNFSe);
                var procRet = ObterListaInfoProcRet(reg.Id_InfoPgto, id_idepgto, id_evento, reg.NroNFSe, reg.SerieNFSe);
                var rra = ObterListaInfoRRA(reg.Id_InfoPgto, id_idepgto, id_evento, reg.NroNFSe, reg.SerieNFSe);
                var infoProcJud = ObterListaInfoProcJud(reg.Id_InfoPgto, id_idepgto, id_evento, reg.NroNFSe, reg.SerieNFSe);
                var infoPgtoExt = ObterInfoPgtoExt(reg.Id_InfoPgto, id_idepgto, id_evento, reg.NroNFSe, reg.SerieNFSe);

                listaRetorno.Add(MontarInfoPgto(reg, detDed, rendIsento, procRet, rra, infoProcJud, infoPgtoExt));
            }

            return listaRetorno;
        }

        /// <summary>
        /// Chooses the tax code by precedence: a non-blank Tributo wins as is; otherwise a positive
        /// VlrIR gives "IR"; anything else gives "SEM". For example, Tributo "  " with VlrIR 10.5
        /// gives "IR", and Tributo null with VlrIR 0 or below gives "SEM".
        /// </summary>
        private static String ObterTributoInfoPgto(SelectInfoPgto reg)
        {
            if (!String.IsNullOrWhiteSpace(reg.Tributo))
            {
                return reg.Tributo;
            }
            else if (reg.VlrIR > 0)
            {
                return "IR";
            }

            return "SEM";
        }

        /// <summary>
        /// The placeholder is :IdInfoPgto, so callers must bind a property with exactly that name;
        /// ObterInfoPgtoExt does so with each foreign row's own IdInfoPgto.
        /// </summary>
        private string MontarSqlEFDEndExt()
        {
            string sql = @"select IPEX.DSCLOGRAD as DscLograd,  
                              IPEX.NRLOGRAD as NrLograd,  
                              IPEX.COMPLEM as Complem,  
                              IPEX.BAIRRO as Bairro,  
                              IPEX.CIDADE as Cidade,  
                              IPEX.ESTADO as Estado,  
                              IPEX.CODPOSTAL as CodPostal,  
                              IPEX.TELEF as Telef  
                         from EFD_INFOPGTOEXT IPEX
                        where IPEX.ID_INFOPGTO = :IdInfoPgto";
            // Runs on every call, so the text is logged once per foreign row that asks for its
            // address.
            GravarLog.GravarLogSQLeJSON(sql, "10-4010-MontarSqlEFDEndExt");

            return sql;
        }

        /// <summary>
        /// Each judicial process row becomes one InfoProcJud whose DespProcJud list always holds
        /// exactly one entry built from the same row.
        /// </summary>
        private List<InfoProcJud> ObterListaInfoProcJud(string id_InfoPgto, string id_IdePgto, string id_evento, string nroNFSe, string serieNFSe)
        {
            List<InfoProcJud> listaRetorno = new List<InfoProcJud>();

            foreach (var reg in MontarSqlInfoProcJud(id_InfoPgto, id_IdePgto, id_evento, nroNFSe, serieNFSe))
            {
                var despesasList = new List<DespProcJud>();
                // The expense amounts were already passed through ValorPadrao by
                // MontarSqlInfoProcJud, so they are copied here unchanged; lawyers are read by the
                // row's Id_InfoProcJud.
                despesasList.Add(new DespProcJud()
                {
                    VlrDespCustas = reg.VlrDespCustas,
                    VlrDespAdvogados = reg.VlrDespAdvogados,
                    IdeAdv = MontarSqlIdeAdv("Id_InfoProcJud", reg.Id_InfoProcJud)
                });

                // Descr from the query is exposed as Desc on the response object.
                listaRetorno.Add(new InfoProcJud()
                {
                    NrProc = reg.NrProc,
                    IndOrigRec = reg.IndOrigRec,
                    CnpjOrigRecurso = reg.CnpjOrigRecurso,
                    Desc = reg.Descr,
                    DespProcJud = despesasList
                });
            }

            return listaRetorno;
        }

        /// <summary>
        /// Despite its name, runs the query and returns the lawyer list for one parent key;
        /// campoChave names the parent column and valorChave its value.
        /// </summary>
        private List<IdeAdv> MontarSqlIdeAdv(string campoChave, string valorChave)
        {
            // A blank key returns an empty list without touching the database, so parents without
            // an id simply have no lawyers.
            if (string.IsNullOrWhiteSpace(valorChave))
            {
                return new List<IdeAdv>();
            }

            // The column name is spliced into the SQL text in upper case ("Id_InfoRRA" becomes
            // ID_INFORRA), while the value is bound as :valorChave; only column names of
            // EFD_IDEADV can be passed here.
            var sql = $@"select 
                            EFD.TPINSCADV TpInscAdv,
                            EFD.NRINSCADV NrInscAdv,
                            EFD.VLRADV VlrAdv
                         from EFD_IDEADV EFD
                         where EFD.{campoChave.ToUpper()} = :valorChave";
            
            GravarLog.GravarLogSQLeJSON(sql, "013-4010-MontarSqlIdeAdv");

            // The database rows are read into IdeAdv and copied into new IdeAdv objects so that
            // VlrAdv passes through ValorPadrao.
            var listaDb = DbContext.ObterLista<IdeAdv>(sql, new { valorChave });
            var listaRetorno = new List<IdeAdv>();

            foreach (var reg in listaDb)
            {
                listaRetorno.Add(new IdeAdv()
                {
                    TpInscAdv = reg.TpInscAdv,
                    NrInscAdv = reg.NrInscAdv,
                    VlrAdv = FatEfdReinfUtils.ValorPadrao(reg.VlrAdv)
                });
            }

            return listaRetorno;
        }

        /// <summary>
        /// Returns the foreign-payment data for one payment; a blank id gives an empty list without
        /// any query.
        /// </summary>
        private List<InfoPgtoExt> ObterInfoPgtoExt(string id_InfoPgto, string id_IdePgto, string id_evento, string nroNFSe, string serieNFSe)
        {
            if (string.IsNullOrWhiteSpace(id_InfoPgto))
            {
                return new List<InfoPgtoExt>();
            }

            // First attempt: direct match on the payment id only.
            string sql = $@"select 
                               IPEX.ID_INFOPGTO as IdInfoPgto,
                               IPEX.INDNIF as IndNIF,
                               IPEX.NIFBENEF as NIFBenef, 
                               IPEX.RELFONTPG as RelFontPg, 
                               IPEX.FRMTRIBUT as FrmTribut  
                          from EFD_INFOPGTOEXT IPEX
                         where IPEX.ID_INFOPGTO = :id_InfoPgto";

            GravarLog.GravarLogSQLeJSON(sql, "015-4010-MontarSqlInfoPgtoExt");

            var listaDb = DbContext.ObterLista<MelveLin.DTO.Responses.EFDReinf.EvtSerie4000.Evt4010.InfoPgtoExt>(sql, new { id_InfoPgto });

            // Retry only when the direct lookup yields null or no rows; a non-empty first result
            // is used as is and the join below is skipped.
            if (listaDb == null || listaDb.Count <= 0)
            {
                // The fallback does not filter on id_InfoPgto, so it returns every foreign row
                // whose payment matches the note numbers, series, IdePgto identifiers and event,
                // possibly from several payments.
                sql = $@"select
                             IPEX.ID_INFOPGTO as IdInfoPgto,
	                         IPEX.INDNIF as IndNIF,
	                         IPEX.NIFBENEF as NIFBenef, 
	                         IPEX.RELFONTPG as RelFontPg, 
	                         IPEX.FRMTRIBUT as FrmTribut  
                         from EFD_INFOPGTOEXT IPEX
                         inner join EFD_INFOPGTO EI on (IPEX.ID_INFOPGTO = EI.ID_INFOPGTO and EI.NRONFSE in (:nroNFSe) and EI.SERIENFSE in (:serieNFSe))
                         inner join EFD_IDEPGTO IDE ON (EI.ID_IDEPGTO = IDE.ID_IDEPGTO AND IDE.ID_IDEPGTO IN (:id_IdePgto))
                         inner join EFD_EVTRET_RETORNO EER ON (IDE.ID_EVENTO = EER.ID_EVENTO AND EER.ID_EVENTO = :id_evento)";

                // The " 2" suffix in the tag separates the fallback query from the direct one in
                // the log.
                GravarLog.GravarLogSQLeJSON(sql, "015-4010-MontarSqlInfoPgtoExt 2");

                listaDb = DbContext.ObterLista<MelveLin.DTO.Responses.EFDReinf.EvtSerie4000.Evt4010.InfoPgtoExt>(sql, new { nroNFSe, serieNFSe, id_IdePgto, id_evento });
            }

            var listaRetorno = new List<InfoPgtoExt>();
            foreach (var reg in listaDb)
            {
                // The address is read per row using that row's own IdInfoPgto, so even rows found
                // by the fallback get the address of their own payment.
                listaRetorno.Add(new InfoPgtoExt()
                {
                    IndNIF = reg.IndNIF,
                    NIFBenef = reg.NIFBenef,
                    FrmTribut = reg.FrmTribut,
                    EndExt = DbContext.ObterLista<EndExt>(MontarSqlEFDEndExt(), new { IdInfoPgto = reg.IdInfoPgto })
                });
            }

            return listaRetorno;
        }

        /// <summary>
        /// Despite its name, runs the judicial process query and returns rows with expense amounts
        /// already normalised through ValorPadrao; ObterListaInfoProcJud relies on that.
        /// </summary>
        private List<SelectInfoProcJud> MontarSqlInfoProcJud(string id_InfoPgto, string id_IdePgto, string id_evento, string nroNFSe, string serieNFSe)
        {
            // A blank payment id yields an empty list and no query.
            if (string.IsNullOrWhiteSpace(id_InfoPgto))
            {
                return new List<SelectInfoProcJud>();
            }

            var sql = @"select 
                            EFD.NRPROC NrProc,
                            EFD.INDORIGREC IndOrigRec,
                            EFD.CNPJORIGRECURSO CnpjOrigRecurso,
                            EFD.DESCR Descr,
                            EFD.ID_INFOPROCJUD Id_InfoProcJud,
                            EFD.VLRDESPCUSTAS VlrDespCustas,
                            EFD.VLRDESPADVOGADOS VlrDespAdvogados
                        from EFD_INFOPROCJUD EFD
                        where EFD.ID_INFOPGTO = :id_InfoPgto";

            GravarLog.GravarLogSQLeJSON(sql, "014-4010-MontarSqlInfoProcJud");
            var listaDb = DbContext.ObterLista<SelectInfoProcJud>(sql, new { id_InfoPgto });

            // Same two-step lookup as the foreign data: the join by note, series, IdePgto and
            // event is tried only when the direct lookup is null or empty.
            if (listaDb == null || listaDb.Count <= 0)
            {
                sql = $@"select 
	                         EFD.NRPROC NrProc,
	                         EFD.INDORIGREC IndOrigRec,
	                         EFD.CNPJORIGRECURSO CnpjOrigRecurso,
	                         EFD.DESCR Descr,
	                         EFD.ID_INFOPROCJUD Id_InfoProcJud,
	                         EFD.VLRDESPCUSTAS VlrDespCustas,
	                         EFD.VLRDESPADVOGADOS VlrDespAdvogados
                         from EFD_INFOPROCJUD EFD
                         inner join EFD_INFOPGTO EI on (EFD.ID_INFOPGTO = EI.ID_INFOPGTO and EI.NRONFSE in (:nroNFSe) and EI.SERIENFSE in (:serieNFSe))
                         inner join EFD_IDEPGTO IDE ON (EI.ID_IDEPGTO = IDE.ID_IDEPGTO AND IDE.ID_IDEPGTO IN (:id_IdePgto))
                         inner join EFD_EVTRET_RETORNO EER ON (IDE.ID_EVENTO = EER.ID_EVENTO AND EER.ID_EVENTO = :id_evento)";

                GravarLog.GravarLogSQLeJSON(sql, "014-4010-MontarSqlInfoProcJud 2");
                listaDb = DbContext.ObterLista<SelectInfoProcJud>(sql, new { nroNFSe, serieNFSe, id_IdePgto, id_evento });
            }

            // Rows are copied into fresh objects so that both expense amounts pass through
            // ValorPadrao; Id_InfoProcJud is kept for the lawyer lookup.
            var listaRetorno = new List<SelectInfoProcJud>();
            foreach (var reg in listaDb)
            {
                listaRetorno.Add(new SelectInfoProcJud()
                {
                    Id_InfoProcJud = reg.Id_InfoProcJud,
                    NrProc = reg.NrProc,
                    IndOrigRec = reg.IndOrigRec,
                    CnpjOrigRecurso = reg.CnpjOrigRecurso,
                    Descr = reg.Descr,
                    VlrDespCustas = FatEfdReinfUtils.ValorPadrao(reg.VlrDespCustas),
                    VlrDespAdvogados = FatEfdReinfUtils.ValorPadrao(reg.VlrDespAdvogados)
                });
            }

            return listaRetorno;
        }

        /// <summary>
        /// Builds the RRA records of one payment, each with a single DespProcJud object rather than
        /// a list.
        /// </summary>
        private List<InfoRRA> ObterListaInfoRRA(string id_InfoPgto, string id_IdePgto, string id_evento, string nroNFSe, string serieNFSe)
        {
            // Besides blank, the id "0" is also treated as no payment and returns an empty list
            // without a query.
            if (string.IsNullOrWhiteSpace(id_InfoPgto) || id_InfoPgto.Equals("0"))
            {
                return new List<InfoRRA>();
            }

            // The columns carry no aliases, unlike the other queries here, so they reach
            // SelectInfoRRA only through their plain column names.
            var sql = @"select 
                             EFD.TPPROCRRA,
                             EFD.NRPROCRRA,
                             EFD.INDORIGREC,
                             EFD.DESCRRA,
                             EFD.QTDMESESRRA,
                             EFD.CNPJORIGRECURSO,
                             EFD.VLRDESPCUSTAS,
                             EFD.VLRDESPADVOGADOS,
                             EFD.ID_INFORRA
                        from EFD_INFORRA EFD
                        where EFD.ID_INFOPGTO = :id_InfoPgto";

            GravarLog.GravarLogSQLeJSON(sql, "012-4010-MontarSqlInfoRRA");
            var listaDb = DbContext.ObterLista<SelectInfoRRA>(sql, new { id_InfoPgto });

            // Fallback join by note, series, IdePgto and event, run only when the direct lookup
            // finds nothing.
            if (listaDb == null || listaDb.Count <= 0)
            {
                sql = $@"select 
	                         EFD.TPPROCRRA,
	                         EFD.NRPROCRRA,
	                         EFD.INDORIGREC,
	                         EFD.DESCRRA,
	                         EFD.QTDMESESRRA,
	                         EFD.CNPJORIGRECURSO,
	                         EFD.VLRDESPCUSTAS,
	                         EFD.VLRDESPADVOGADOS,
	                         EFD.ID_INFORRA
                         from EFD_INFORRA EFD
                         inner join EFD_INFOPGTO EI on (EFD.ID_INFOPGTO = EI.ID_INFOPGTO and EI.NRONFSE in (:nroNFSe) and EI.SERIENFSE in (:serieNFSe))
                         inner join EFD_IDEPGTO IDE ON (EI.ID_IDEPGTO = IDE.ID_IDEPGTO AND IDE.ID_IDEPGTO IN (:id_IdePgto))
                         inner join EFD_EVTRET_RETORNO EER ON (IDE.ID_EVENTO = EER.ID_EVENTO AND EER.ID_EVENTO = :id_evento)";

                GravarLog.GravarLogSQLeJSON(sql, "012-4010-MontarSqlInfoRRA 2");
                listaDb = DbContext.ObterLista<SelectInfoRRA>(sql, new { nroNFSe, serieNFSe, id_IdePgto, id_evento });
            }

            var listaRetorno = new List<InfoRRA>();
            foreach (var reg in listaDb)
            {
                // Expenses come straight from the RRA row and are normalised here; lawyers are
                // looked up through the ID_INFORRA column.
                var despProcJud = new DespProcJud()
                {
                    VlrDespCustas = FatEfdReinfUtils.ValorPadrao(reg.VlrDespCustas),
                    VlrDespAdvogados = FatEfdReinfUtils.ValorPadrao(reg.VlrDespAdvogados),
                    IdeAdv = MontarSqlIdeAdv("Id_InfoRRA", reg.Id_InfoRRA)
                };

                // The month count is passed to ValorPadrao with the "n1" argument, unlike the
                // money fields, which use its default.
                listaRetorno.Add(new InfoRRA()
                {
                    TpProcRRA = reg.TpProcRRA,
                    NrProcRRA = reg.NrProcRRA,
                    IndOrigRec = reg.IndOrigRec,
                    DescRRA = reg.DescRRA,
                    QtdMesesRRA = FatEfdReinfUtils.ValorPadrao(reg.QtdMesesRRA, "n1"),
                    CnpjOrigRecurso = reg.CnpjOrigRecurso,
                    DespProcJud = despProcJud
                });
            }

            return listaRetorno;
        }

        /// <summary>
        /// Builds the withholding-suspension processes of one payment; a blank id yields an empty
        /// list and no query.
        /// </summary>
        private List<InfoProcRet> ObterListaInfoProcRet(string id_InfoPgto, string id_IdePgto, string id_evento, string nroNFSe, string serieNFSe)
        {
            if (string.IsNullOrWhiteSpace(id_InfoPgto))
            {
                return new List<InfoProcRet>();
            }

            var sql = @"select 
                             EFD.TPPROCRET,
                             EFD.NRPROCRET,
                             EFD.CODSUSP,
	                         EFD.VLRNRETIDO,
	                         EFD.VLRDEPJUD,
	                         EFD.VLRCMPANOCAL,
	                         EFD.VLRCMPANOANT,
                             EFD.VLRRENDSUSP,
                             EFD.ID_INFOPROCRET
                        from EFD_INFOPROCRET EFD
                        where EFD.ID_INFOPGTO = :id_InfoPgto";

            GravarLog.GravarLogSQLeJSON(sql, "009-4010-MontarSqlInfoProcRet");
            var listaDb = DbContext.ObterLista<SelectInfoProcRet>(sql, new { id_InfoPgto });

            // Fallback join by note, series, IdePgto and event, used only when the direct lookup
            // is null or empty.
            if (listaDb == null || listaDb.Count <= 0)
            {
                sql = $@"select 
	                         EFD.TPPROCRET,
	                         EFD.NRPROCRET,
	                         EFD.CODSUSP,
	                         EFD.VLRNRETIDO,
	                         EFD.VLRDEPJUD,
	                         EFD.VLRCMPANOCAL,
	                         EFD.VLRCMPANOANT,
	                         EFD.VLRRENDSUSP,
	                         EFD.ID_INFOPROCRET
                         from EFD_INFOPROCRET EFD
                         inner join EFD_INFOPGTO EI on (EFD.ID_INFOPGTO = EI.ID_INFOPGTO and EI.NRONFSE in (:nroNFSe) and EI.SERIENFSE in (:serieNFSe))
                         inner join EFD_IDEPGTO IDE on (EI.ID_IDEPGTO = IDE.ID_IDEPGTO AND IDE.ID_IDEPGTO IN (:id_IdePgto))
                         inner join EFD_EVTRET_RETORNO EER on (IDE.ID_EVENTO = EER.ID_EVENTO AND EER.ID_EVENTO = :id_evento)";

                GravarLog.GravarLogSQLeJSON(sql, "009-4010-MontarSqlInfoProcRet 2");
                listaDb = DbContext.ObterLista<SelectInfoProcRet>(sql, new { nroNFSe, serieNFSe, id_IdePgto, id_evento });
            }

            var listaRetorno = new List<InfoProcRet>();
            foreach (var reg in listaDb)
            {
                // Each process row triggers its own suspended-deduction query keyed by
                // Id_InfoProcRet, so that id must be selected above.
                var dedSuspList = ObterListaDedSusp(reg.Id_InfoProcRet);

                // All five amounts go through ValorPadrao before being placed on the response.
                listaRetorno.Add(new InfoProcRet()
                {
                    TpProcRet = reg.TpProcRet,
                    NrProcRet = reg.NrProcRet,
                    CodSusp = reg.CodSusp,
                    VlrNRetido = FatEfdReinfUtils.ValorPadrao(reg.VlrNRetido),
                    VlrDepJud = FatEfdReinfUtils.ValorPadrao(reg.VlrDepJud),
                    VlrCmpAnoCal = FatEfdReinfUtils.ValorPadrao(reg.VlrCmpAnoCal),
                    VlrCmpAnoAnt = FatEfdReinfUtils.ValorPadrao(reg.VlrCmpAnoAnt),
                    VlrRendSusp = FatEfdReinfUtils.ValorPadrao(reg.VlrRendSusp),
                    DedSusp = dedSuspList
                });                
            }

            return listaRetorno;
        }

        /// <summary>
        /// Has no blank-id guard, so it always queries, even for an empty key, in which case the
        /// result simply holds whatever rows match that value.
        /// </summary>
        private List<DedSusp> ObterListaDedSusp(string id_InfoProcRet)
        {
            var listaRetorno = new List<DedSusp>();
            // The anonymous property name id_InfoProcRet must match the :id_InfoProcRet
            // placeholder in MontarSqlDedSusp.
            var listaDb = DbContext.ObterLista<SelectDedSusp>(MontarSqlDedSusp(), new { id_InfoProcRet });

            foreach (var reg in listaDb)
            {
                // Pension beneficiaries are loaded per deduction through MontarSqlBenefPenSusp
                // using the row's Id_DedSusp, adding one more query per deduction.
                listaRetorno.Add(new DedSusp()
                {
                    IndTpDeducao = reg.IndTpDeducao,
                    VlrDedSusp = FatEfdReinfUtils.ValorPadrao(reg.VlrDedSusp),
                    BenefPen = MontarSqlBenefPenSusp(reg.Id_DedSusp)
                });
            }

            return listaRetorno;
        }

        /// <summary>
        /// Returns the suspended-deduction SQL for one suspension process and logs it on every
        /// call; it only builds text, and the caller binds the key and runs it.
        /// </summary>
        private string MontarSqlDedSusp()
        {
            // Id_DedSusp is selected only so that ObterListaDedSusp can load the pension
            // beneficiaries of each deduction.
            var sql = @"select 
	                        EFD.ID_DEDSUSP Id_DedSusp,
                            EFD.INDTPDEDUCAO IndTpDeducao,
	                        EFD.VLRDEDSUSP VlrDedSusp 
                        from EFD_DEDSUSP EFD
                        where EFD.ID_INFOPROCRET = :id_InfoProcRet";

            GravarLog.GravarLogSQLeJSON(sql, "010-4010-MontarSqlDedSusp");

            return sql;
        }
    }
}
