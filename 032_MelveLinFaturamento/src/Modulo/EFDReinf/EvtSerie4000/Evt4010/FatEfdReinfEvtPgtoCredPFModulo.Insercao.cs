/*
 * Reads stored EFD-Reinf 4010 event records (payments to individual beneficiaries) back into
 * response objects, and writes a request model into the same set of tables. The read side loads
 * one header row per event and then, for each, queries its dependants, payments and health-plan
 * operators, whose reimbursement and dependant rows are loaded by the operator's id. The write
 * side starts at InserirRegistrosPf and descends the request tree under one shared IDbTransaction.
 * Each parent row gets a number from _funcao.BuscaProximoNumero, and that number is passed down as
 * the foreign key of its child rows. Child tables therefore depend on their parent being inserted
 * first.
 */
using Newtonsoft.Json;
using MelveLin.DTO.Responses.EFDReinf.EvtSerie4000.Evt4010;
using MelveLin.ExceptionManager;
using MelveLin.Utils.CNPComponentes;

using System;
using System.Collections.Generic;
using System.Data;
using MelveLin.Infra.Modulos;
using ParametrosIniciais = MelveLin.DTO.Models.Faturamento.EFDReinf.ParametrosIniciais;
using FatEFDEvtPgtoCredPFModel = MelveLin.DTO.Models.Faturamento.EFDReinf.EvtSerie4000.Evt4010.FatEFDEvtPgtoCredPFModel;
using IdeOpSaude = MelveLin.DTO.Models.Faturamento.EFDReinf.EvtSerie4000.Evt4010.IdeOpSaude;
using InfoReembModel = MelveLin.DTO.Models.Faturamento.EFDReinf.EvtSerie4000.Evt4010.InfoReemb;
using InfoDependPLModel = MelveLin.DTO.Models.Faturamento.EFDReinf.EvtSerie4000.Evt4010.InfoDependPL;
using RequestsEvt4010 = MelveLin.DTO.Requests.Faturamento.EFDReinf.EvtSerie4000.Evt4010;

namespace MelveLin.Faturamento.Modulo.EFDReinf.EvtSerie4000.Evt4010
{
    public partial class FatEfdReinfEvtPgtoCredPFModulo : BaseModulo, IFatEFDReinfEvtPgtoCredPFModulo
    {
        #region Consulta Envio

        /// <summary>
        /// Builds the consultation list for a request: one FatConsultaPgtoCredPFResponse per header
        /// row returned for the period and companies in retornoParametrosIniciais, with the
        /// beneficiary block assembled from three further lookups keyed by that row's ID.
        /// </summary>
        private List<FatConsultaPgtoCredPFResponse> RetornaConsultaEnvio(string requestId, ParametrosIniciais retornoParametrosIniciais)
        {
            var retorno = new List<FatConsultaPgtoCredPFResponse>();

            // The SQL text is built from DataPeriodo and CnpjEmpresas, and the same values plus
            // requestId are also passed as parameters. The result can be empty, in which case an
            // empty list is returned.
            var listaRegIDs = DbContext.ObterLista<FatEFDEvtPgtoCredPFModel>(MontarSqlCentralEnvio(retornoParametrosIniciais.DataPeriodo, retornoParametrosIniciais.CnpjEmpresas), new { requestId, retornoParametrosIniciais.DataPeriodo, retornoParametrosIniciais.CnpjEmpresas });

            foreach (FatEFDEvtPgtoCredPFModel regIDs in listaRegIDs)
            {
                // Payments and dependants are filtered by both the event ID and the beneficiary
                // CPF, so rows of another beneficiary under the same ID are not mixed in.
                var retornoIdePgto = this.ObterListaIdePgtoEnvio(regIDs.ID, regIDs.CPFBenef, requestId);
                var retornoIdeDep = DbContext.ObterLista<IdeDep>(this.MontarSqlIdeDep(regIDs.ID), new { regIDs.CPFBenef, regIDs.ID, requestId });

                // A blank ID yields an empty operator list without touching the database (see
                // ObterIdeOpSaude).
                var retornoIdeOpSaude = this.ObterIdeOpSaude(regIDs.ID);

                var retornoIdeBenef = new IdeBenef()
                {
                    CPFBenef = regIDs.CPFBenef,
                    NmBenef = regIDs.NmBenef,
                    IdeDep = retornoIdeDep,
                    IdePgto = retornoIdePgto,
                    IdeOPSaude = retornoIdeOpSaude
                };

                // Results keep the order in which the header query returned them.
                retorno.Add(this.MontarListaConsultaPgtoCred(regIDs, retornoIdeBenef));
            }

            return retorno;
        }

        /// <summary>
        /// Copies the header columns into the response and computes Status through
        /// FatEfdReinfUtils.ValidarStatusEvtRet from the event status, return status, protocol and
        /// ID. When the row has no ID and EvtInfoContri.CentralizaMatriz is "s" in any letter case,
        /// the establishment number and name come from the company's head-office data instead of
        /// the row. For example, ID "" with CentralizaMatriz "S" gives NrInscEstab =
        /// dadosDaEmpresa.CnpjMatriz, while a non-blank ID keeps regIDs.NrInscEstab. TpInscEstab is
        /// always set to "1".
        /// </summary>
        private FatConsultaPgtoCredPFResponse MontarListaConsultaPgtoCred(FatEFDEvtPgtoCredPFModel regIDs, IdeBenef retornoIdeBenef)
        {
            var retorno = new FatConsultaPgtoCredPFResponse()
            {
                ID = regIDs.ID,
                IndRetif = regIDs.IndRetif,
                NrRecibo = regIDs.NrRecibo,
                PerApur = regIDs.PerApur,
                TpAmb = regIDs.TpAmb,
                ProcEmi = regIDs.ProcEmi,
                VerProc = regIDs.VerProc,
                TpInsc = regIDs.TpInsc,
                NrInsc = regIDs.NrInsc,
                NatJur = regIDs.NatJur,
                Status = FatEfdReinfUtils.ValidarStatusEvtRet(regIDs.StatusEvento, regIDs.StatusEvtRet, regIDs.ProtocoloEnvio, regIDs.ID),
                ProtocoloEnvio = regIDs.ProtocoloEnvio,
                IdeBenef = retornoIdeBenef,
                NrInscEstab = string.IsNullOrWhiteSpace(regIDs.ID) && EvtInfoContri.CentralizaMatriz.ToLower().Equals("s") ? dadosDaEmpresa.CnpjMatriz : regIDs.NrInscEstab,
                TpInscEstab = "1",
                NmRazaoEstab = string.IsNullOrWhiteSpace(regIDs.ID) && EvtInfoContri.CentralizaMatriz.ToLower().Equals("s") ? dadosDaEmpresa.RazaoSocial : regIDs.NmRazaoEstab,
            };

            return retorno;
        }

        /// <summary>
        /// Returns the health-plan operators of an event, each with its reimbursement and dependant
        /// lists already filled.
        /// </summary>
        private List<IdeOPSaude> ObterIdeOpSaude(string id)
        {
            // Rows without an ID are not yet stored, so there is nothing to look up. An empty list
            // is returned instead of null so callers can iterate without a check.
            if (string.IsNullOrWhiteSpace(id))
            {
                return new List<IdeOPSaude>();
            }

            var retorno = DbContext.ObterLista<IdeOpSaude>(this.MontarSqlIdeOpSaude(), new { id });

            var listaIdeOpSaude = new List<IdeOPSaude>();
            foreach (var idi in retorno)
            {
                // Each operator row triggers two more queries, both keyed by IdIdeOpSaude.
                // VlrSaude is formatted by FatEfdReinfUtils.ValorPadrao with the "n2" format
                // string.
                var ideOpSaude = new IdeOPSaude()
                {
                    NrInsc = idi.NrInsc,
                    RegANS = idi.RegANS,
                    VlrSaude = FatEfdReinfUtils.ValorPadrao(idi.VlrSaude, "n2"),
                    InfoReemb = this.MontarSqlEfdInfoReemb(idi.IdIdeOpSaude),
                    InfoDependPL = this.MontarSqlEfdInfoDependPl(idi.IdIdeOpSaude),
                };

                listaIdeOpSaude.Add(ideOpSaude);
            }

            return listaIdeOpSaude;
        }

        /// <summary>
        /// Loads the reimbursements attached directly to one health-plan operator. A null id
        /// returns an empty list without querying.
        /// </summary>
        private List<InfoReemb> MontarSqlEfdInfoReemb(int? idIdeOpSaude)
        {
            if (!idIdeOpSaude.HasValue)
            {
                return new List<InfoReemb>();
            }

            // The statement is logged before it runs, under a tag that identifies this step in the
            // log.
            GravarLog.GravarLogSQLeJSON(SELECT_EFD_INFOREEMB, "004-4010-MontarSqlEfdInfoReemb");
            var retorno = DbContext.ObterLista<InfoReembModel>(SELECT_EFD_INFOREEMB, new { idIdeOpSaude });
            var listaEFDInfoReemb = new List<InfoReemb>();

            foreach (var idr in retorno)
            {
                var efdInfoReemb = new InfoReemb()
                {
                    TpInsc = idr.TpInsc,
                    NrInsc = idr.NrInsc,
                    VlrReemb = FatEfdReinfUtils.ValorPadrao(idr.VlrReemb, "n2"),
                    VlrReembAnt = FatEfdReinfUtils.ValorPadrao(idr.VlrReembAnt, "n2")
                };

                listaEFDInfoReemb.Add(efdInfoReemb);
            }

            return listaEFDInfoReemb;
        }
        /// <summary>
        /// Loads the dependants of one health-plan operator. Each dependant carries its own
        /// reimbursement list, which is fetched by that dependant's IdInfoDependPl rather than by
        /// the operator id.
        /// </summary>
        private List<InfoDependPL> MontarSqlEfdInfoDependPl(int? idIdeOpSaude)
        {
            if (!idIdeOpSaude.HasValue)
            {
                return new List<InfoDependPL>();
            }

            GravarLog.GravarLogSQLeJSON(SELECT_EFD_INFODEPENDPL, "005-4010-MontarSqlEfdInfoDependPl");
            var retorno = DbContext.ObterLista<InfoDependPLModel>(SELECT_EFD_INFODEPENDPL, new { idIdeOpSaude });

            var efdInfoDependPl = new List<InfoDependPL>();

            foreach (var idp in retorno)
            {
                // This triggers one extra query per dependant, and that query returns an empty
                // list when IdInfoDependPl is null.
                var infoDependPl = new InfoDependPL()
                {
                    CpfDep = idp.CpfDep,
                    VlrSaude = FatEfdReinfUtils.ValorPadrao(idp.VlrSaude, "n2"),
                    InfoReemb = this.MontarSqlEfdInfoReembDep(idp.IdInfoDependPl)
                };

                efdInfoDependPl.Add(infoDependPl);
            }

            return efdInfoDependPl;
        }

        /// <summary>
        /// Same mapping as MontarSqlEfdInfoReemb, but it reads SELECT_EFD_INFOREEMBDEP keyed by the
        /// dependant id. The two reimbursement kinds are stored in separate tables and share the
        /// InfoReemb response type.
        /// </summary>
        private List<InfoReemb> MontarSqlEfdInfoReembDep(int? idInfoDependPl)
        {
            if (!idInfoDependPl.HasValue)
            {
                return new List<InfoReemb>();
            }

            GravarLog.GravarLogSQLeJSON(SELECT_EFD_INFOREEMBDEP, "006-4010-MontarSqlEfdInfoReembDep");
            var retorno = DbContext.ObterLista<InfoReembModel>(SELECT_EFD_INFOREEMBDEP, new { idInfoDependPl });

            var efdInfoReemb = new List<InfoReemb>();

            foreach (var idr in retorno)
            {
                var infoReemb = new InfoReemb()
                {
                    TpInsc = idr.TpInsc,
                    NrInsc = idr.NrInsc,
                    VlrReemb = FatEfdReinfUtils.ValorPadrao(idr.VlrReemb, "n2"),
                    VlrReembAnt = FatEfdReinfUtils.ValorPadrao(idr.VlrReembAnt, "n2")
                };

                efdInfoReemb.Add(infoReemb);
            }

            return efdInfoReemb;
        }

        #endregion

        #region Inserção Envio
        /// <summary>
        /// Writes the whole ModelGravar event inside the caller's transaction. The header row goes
        /// first because every other table here references ModelGravar.ID.
        /// </summary>
        private void InserirRegistrosPf(IDbTransaction transaction)
        {
            try
            {
                // This step may overwrite establishment and beneficiary names on ModelGravar
                // before they are written.
                this.InserirEFDEvtRetRetornoPf(transaction);
                this.InserirEFDIdeDepPf(transaction, ModelGravar.IdeBenef.IdeDep);
                this.InserirEFDIdePgtoPf(transaction, ModelGravar.IdeBenef.IdePgto);
                this.InserirEFDIdeOpSaudePf(transaction, ModelGravar.IdeBenef.IdeOPSaude);
            }
            catch (Exception e)
            {
                // Any exception, including the REINF0020 check in InserirEFDIdePgtoPf, is turned
                // into the exception returned by RetornarEGravarMensagemExcecao. That exception is
                // built from the company, the dealer and a message template, and this method
                // throws it.
                throw FatEfdReinfUtils.RetornarEGravarMensagemExcecao(e, dadosDaEmpresa.Empresa.ToString(), dadosDaEmpresa.Revenda.ToString(), "[Erro REINF0003] Falha ao gravar os registros para o ID [{0}]. Erro completo: [{1}].", "GravarEFDReinfPgtoCredPessoaFisica", "I");
            }
        }

        /// <summary>
        /// Inserts each health-plan operator, then its reimbursements and dependants. The generated
        /// operator number is the key those child rows store.
        /// </summary>
        private void InserirEFDIdeOpSaudePf(IDbTransaction transaction, List<RequestsEvt4010.IdeOPSaude> ideOpSaude)
        {
            foreach (var ideOpSaudei in ideOpSaude)
            {
                // The number is fetched per row for table EFD_IDEOPSAUDE / column ID_IDEOPSAUDE
                // and is then kept as a string for use as a parameter.
                string nextVal = _funcao.BuscaProximoNumero(1, 1, "EFD_IDEOPSAUDE", "ID_IDEOPSAUDE", 1, "", 0).ToString();
                decimal? vlrSaude = FatEfdReinfUtils.ToDecimal(ideOpSaudei.VlrSaude);

                GravarLog.GravarLogSQLeJSON(INS_EFD_IDEOPSAUDE, "4010-InserirEFDIdeOpSaude");
                DbContext.Execute(INS_EFD_IDEOPSAUDE, new
                {
                    id_IdeopSaude = nextVal,
                    ideOpSaudei.NrInsc,
                    ideOpSaudei.RegANS,
                    VlrSaude = vlrSaude,
                    ModelGravar.ID,
                }, transaction);
                // Children are written only after their parent row exists in the same transaction,
                // and both get nextVal as id_IdeopSaude.
                this.InserirEFDInfoReembPf(transaction, nextVal, ideOpSaudei.InfoReemb);
                this.InserirEFDInfoDependPlPf(transaction, nextVal, ideOpSaudei.InfoDependPL);
            }
        }

        /// <summary>
        /// Inserts the operator-level reimbursements. Each row gets its own number, and
        /// id_IdeOpSaude links it to the parent operator. Text amounts go through
        /// FatEfdReinfUtils.ToDecimal, so the result may be null.
        /// </summary>
        private void InserirEFDInfoReembPf(IDbTransaction transaction, string id_IdeOpSaude, List<RequestsEvt4010.InfoReemb> infoReemb)
        {
            foreach (var infoReembi in infoReemb)
            {
                string nextVal = _funcao.BuscaProximoNumero(1, 1, "EFD_INFOREEMB", "ID_INFOREEMB", 1, "", 0).ToString();

                decimal? vlrReemb = FatEfdReinfUtils.ToDecimal(infoReembi.VlrReemb);
                decimal? vlrReembAnt = FatEfdReinfUtils.ToDecimal(infoReembi.VlrReembAnt);

                GravarLog.GravarLogSQLeJSON(INS_EFD_INFOREEMB, "4010-InserirEFDInfoReemb");
                DbContext.Execute(INS_EFD_INFOREEMB, new
                {
                    id_InfoReemb = nextVal,
                    infoReembi.TpInsc,
                    infoReembi.NrInsc,
                    VlrReemb = vlrReemb,
                    VlrReembAnt = vlrReembAnt,
                    id_IdeopSaude = id_IdeOpSaude
                }, transaction);
            }
        }

        /// <summary>
        /// Inserts each dependant of a health-plan operator, then that dependant's reimbursements
        /// keyed by the dependant's new number.
        /// </summary>
        private void InserirEFDInfoDependPlPf(IDbTransaction transaction, string id_IdeOpSaude, List<RequestsEvt4010.InfoDependPL> infoDependPL)
        {
            foreach (var infoDependPLi in infoDependPL)
            {
                string nextVal = _funcao.BuscaProximoNumero(1, 1, "EFD_INFODEPENDPL", "ID_INFODEPENDPL", 1, "", 0).ToString();
                decimal? vlrSaude = FatEfdReinfUtils.ToDecimal(infoDependPLi.VlrSaude);

                GravarLog.GravarLogSQLeJSON(INS_EFD_INFODEPENDPL, "4010-InserirEFDInfoDependPl");
                DbContext.Execute(INS_EFD_INFODEPENDPL, new
                {
                    id_InfoDependPl = nextVal,
                    infoDependPLi.CpfDep,
                    VlrSaude = vlrSaude,
                    id_IdeopSaude = id_IdeOpSaude
                }, transaction);
                // This passes the dependant's number, not the operator's, so dependant
                // reimbursements hang off EFD_INFODEPENDPL.
                this.InserirEFDInfoReembDepPf(transaction, nextVal, infoDependPLi.InfoReemb);
            }
        }

        /// <summary>
        /// Inserts dependant reimbursements into EFD_INFOREEMBDEP, with id_InfoDependpl pointing at
        /// the dependant row created just before.
        /// </summary>
        private void InserirEFDInfoReembDepPf(IDbTransaction transaction, string id_infoDependPL, List<RequestsEvt4010.InfoReemb> infoReembDep)
        {
            foreach (var infoReembDepi in infoReembDep)
            {
                string nextVal = _funcao.BuscaProximoNumero(1, 1, "EFD_INFOREEMBDEP", "ID_INFOREEMBDEP", 1, "", 0).ToString();
                decimal? vlrReemb = FatEfdReinfUtils.ToDecimal(infoReembDepi.VlrReemb);
                decimal? vlrReembAnt = FatEfdReinfUtils.ToDecimal(infoReembDepi.VlrReembAnt);

                GravarLog.GravarLogSQLeJSON(INS_EFD_INFOREEMBDEP, "4010-InserirEFDInfoReembDep");
                DbContext.Execute(INS_EFD_INFOREEMBDEP, new
                {
                    id_InfoReembDep = nextVal,
                    infoReembDepi.TpInsc,
                    infoReembDepi.NrInsc,
                    VlrReemb = vlrReemb,
                    VlrReembAnt = vlrReembAnt,
                    id_InfoDependpl = id_infoDependPL
                }, transaction);
            }
        }

        /// <summary>
        /// Writes the event header row keyed by ModelGravar.ID. It includes CentralizaMatriz from
        /// the contributor data, so the stored row records how the establishment was resolved.
        /// </summary>
        private void InserirEFDEvtRetRetornoPf(IDbTransaction transaction)
        {
            // Only for records marked "NOVO" (any letter case), the establishment name and
            // beneficiary name are looked up from the inscription number and CPF within the
            // transaction. These values replace whatever the request carried, and the insert below
            // uses them.
            if (!string.IsNullOrWhiteSpace(this.ModelGravar.Preparado) && ModelGravar.Preparado.ToUpper().Equals("NOVO"))
            {
                this.ModelGravar.NmRazaoEstab = this.EfdConsistencias.BuscarRazaoSocialEstab(ModelGravar.NrInscEstab, transaction);
                this.ModelGravar.IdeBenef.NmBenef = EfdConsistencias.BuscarNomeBeneficiario(this.ModelGravar.IdeBenef.CPFBenef, "4010", transaction);
            }

            // IdeEvtAdic is taken from IdeBenef, not from the header model.
            DbContext.Execute(INS_EFD_EVTRET_RETORNO, new
            {
                ModelGravar.ID,
                ModelGravar.IndRetif,
                ModelGravar.NrRecibo,
                ModelGravar.PerApur,
                ModelGravar.TpAmb,
                ModelGravar.ProcEmi,
                ModelGravar.VerProc,
                ModelGravar.TpInsc,
                ModelGravar.NrInsc,
                ModelGravar.NatJur,
                ModelGravar.TpInscEstab,
                ModelGravar.NrInscEstab,
                ModelGravar.NmRazaoEstab,
                CPFBenef = this.ModelGravar.IdeBenef.CPFBenef,
                NmBenef = this.ModelGravar.IdeBenef.NmBenef,
                this.ModelGravar.IdeBenef.IdeEvtAdic,
                EvtInfoContri.CentralizaMatriz
            }, transaction);
            
            // Here the log is written after the insert has run, so a failing insert leaves no log
            // entry for this statement.
            GravarLog.GravarLogSQLeJSON(INS_EFD_EVTRET_RETORNO, "4010-InserirEFDEvtRetRetorno");
        }

        /// <summary>
        /// Inserts dependants of the beneficiary. These rows receive no generated number and are
        /// linked only through id_EvtRetRetorno = ModelGravar.ID.
        /// </summary>
        private void InserirEFDIdeDepPf(IDbTransaction transaction, List<RequestsEvt4010.IdeDep> ideDep)
        {
            foreach (var ideDepi in ideDep)
            {
                DbContext.Execute(INS_EFD_IDEDEP, new
                {
                    id_EvtRetRetorno = this.ModelGravar.ID,
                    ideDepi.CPFDep,
                    ideDepi.RelDep,
                    ideDepi.DescrDep
                }, transaction);
                // Unlike the other log calls, this one is given the transaction.
                GravarLog.GravarLogSQLeJSON(INS_EFD_IDEDEP, "4010-InserirEFDIdeDep", transaction);
            }
        }

        /// <summary>
        /// Inserts each payment-identification row and then its payment details. Every IdePgto must
        /// carry at least one InfoPgto.
        /// </summary>
        private void InserirEFDIdePgtoPf(IDbTransaction transaction, List<RequestsEvt4010.IdePgto> idePgto)
        {
            foreach (var idePgtoi in idePgto)
            {
                // The IdePgto number is generated before the insert and becomes id_idepgto on
                // every InfoPgto row below.
                string nextVal = _funcao.BuscaProximoNumero(1, 1, "EFD_IDEPGTO", "ID_IDEPGTO", 1, "", 0).ToString();

                DbContext.Execute(INS_EFD_IDEPGTO, new
                {
                    id_EvtRetRetorno = this.ModelGravar.ID,
                    id_Idepgto = nextVal,
                    idePgtoi.NatRend,
                    idePgtoi.Observ
                }, transaction);
                GravarLog.GravarLogSQLeJSON(INS_EFD_IDEPGTO, "4010-InserirEFDIdePgto");

                // The check runs after the IdePgto row has been executed, so it relies on the
                // enclosing transaction not being committed when this exception propagates. The
                // 412 code and the REINF0020 text reach the catch in InserirRegistrosPf.
                if (idePgtoi.InfoPgto == null || idePgtoi.InfoPgto.Count <= 0)
                {
                    throw new BeltaroException($"[Erro REINF0020] O evento [{this.ModelGravar.ID}] não poderá ser gravado pois não possui retenções/nota.", "", null, 412, "", null);
                }

                this.InserirEFDInfoPgtoPf(transaction, nextVal, idePgtoi.InfoPgto);
            }
        }

        /// <summary>
        /// Inserts each payment detail, registers its service invoice in EFD_NFS when that invoice
        /// is not already there, and then writes the optional child groups under the new InfoPgto
        /// number.
        /// </summary>
        private void InserirEFDInfoPgtoPf(IDbTransaction transaction, string id_IdePgto, List<RequestsEvt4010.InfoPgto> infoPgto)
        {
            foreach (var infoPgtoi in infoPgto)
            {
                string nextVal = _funcao.BuscaProximoNumero(1, 1, "EFD_INFOPGTO", "ID_INFOPGTO", 1, "", 0).ToString();

                decimal? vlrRendBruto = FatEfdReinfUtils.ToDecimal(infoPgtoi.VlrRendBruto);
                decimal? vlrRendTrib = FatEfdReinfUtils.ToDecimal(infoPgtoi.VlrRendTrib);
                decimal? vlrIR = FatEfdReinfUtils.ToDecimal(infoPgtoi.VlrIR);
                decimal? percScp = FatEfdReinfUtils.ToDecimal(infoPgtoi.PercScp);

                // Both dates are converted to DateTime and re-emitted as year/month/day with
                // slashes, so the insert receives text in one fixed layout whatever form the
                // request used.
                string dtNfse = Convert.ToDateTime(infoPgtoi.DtNFSe).ToString("yyyy/MM/dd");
                string dtFg = Convert.ToDateTime(infoPgtoi.DtFg).ToString("yyyy/MM/dd").ToString();

                // The service description is passed through Truncate(20) before storage.
                string ServicoNFSe = infoPgtoi.ServicoNFSe.Truncate(20);

                // The contracted id is taken from TpInscEstab converted with ToInt, not from a
                // separate contracted field of the request.
                int idContratado = infoPgtoi.TpInscEstab.ToInt();
                // IndAPUR and IncidenciaNaInfoRRA are fixed values, so no request field can change
                // what is stored for them.
                string indApurIR = "IR";
                char incidenciaNaInfoRRA = 'S';

                GravarLog.GravarLogSQLeJSON(INS_EFD_INFOPGTO, "4010-InserirEFDInfoPgto");
                DbContext.Execute(INS_EFD_INFOPGTO, new
                {
                    id_InfoPgto = nextVal,
                    infoPgtoi.NroNFSe,
                    infoPgtoi.SerieNFSe,
                    ServicoNFSe,
                    DtNFSe = dtNfse,
                    Dtfg = dtFg,
                    infoPgtoi.CompFp,
                    infoPgtoi.IndDecTerc,
                    VlrRendBruto = vlrRendBruto,
                    VlrRendTrib = vlrRendTrib,
                    VlrIrrf = vlrIR,
                    infoPgtoi.IndRRA,
                    infoPgtoi.IndFciScp,
                    infoPgtoi.NrInscFciScp,
                    PercScp = percScp,
                    infoPgtoi.IndJud,
                    infoPgtoi.PaisResidExt,
                    infoPgtoi.Observ,
                    infoPgtoi.DtEscrCont,
                    id_idepgto = id_IdePgto,
                    IdContratado = idContratado,
                    infoPgtoi.NrInscEstab,
                    infoPgtoi.OrigemInfo,
                    IndAPUR = indApurIR,
                    IncidenciaNaInfoRRA = incidenciaNaInfoRRA
                }, transaction);

                // The invoice statement is logged before the existence check, so it appears in the
                // log even when no invoice insert follows.
                GravarLog.GravarLogSQLeJSON(INS_EFD_NFS, "4010-InserirEFDInfoPgto");
                // The lookup matches on event ID, beneficiary CPF, invoice number and series, with
                // the fixed arguments "2" and "4010". A second InfoPgto carrying the same invoice
                // therefore adds no second EFD_NFS row.
                var regEFDNfs = this.EfdConsistencias.IdentificarEfdNfs(ModelGravar.ID, ModelGravar.IdeBenef.CPFBenef, infoPgtoi.NroNFSe, infoPgtoi.SerieNFSe, "2", "4010", transaction);
                if (regEFDNfs == null)
                {
                    DbContext.Execute(INS_EFD_NFS, new
                    {
                        ModelGravar.ID,
                        ModelGravar.IdeBenef.CPFBenef,
                        SerieNFSe = infoPgtoi.SerieNFSe,
                        NrDocto = infoPgtoi.NroNFSe,
                        DtEmissaoNF = infoPgtoi.DtNFSe,
                        VlrBruto = vlrRendBruto
                    }, transaction);
                }

                // The optional groups are written only after the InfoPgto row exists, since each
                // of them stores nextVal as id_InfoPgto.
                this.InserirTabelasFilhasInfoPgtoPf(infoPgtoi, transaction, nextVal);
            }
        }

        /// <summary>
        /// Each optional group is inserted only when its list is non-null and non-empty. Null and
        /// empty lists are both skipped without error, and the groups are written in a fixed order.
        /// </summary>
        private void InserirTabelasFilhasInfoPgtoPf(RequestsEvt4010.InfoPgto regInfoPgto, IDbTransaction transaction, string id_InfoPgto)
        {
            if (regInfoPgto.DetDed != null && regInfoPgto.DetDed.Count > 0)
            {
                this.InserirEFDDetDed(transaction, id_InfoPgto, regInfoPgto.DetDed);
            }
            if (regInfoPgto.RendIsento != null && regInfoPgto.RendIsento.Count > 0)
            {
                this.InserirEFDRendIsentoPf(transaction, id_InfoPgto, regInfoPgto.RendIsento);
            }
            if (regInfoPgto.InfoProcRet != null && regInfoPgto.InfoProcRet.Count > 0)
            {
                this.InserirEFDInfoProcRetPf(transaction, id_InfoPgto, regInfoPgto.InfoProcRet);
            }
            if (regInfoPgto.InfoRRA != null && regInfoPgto.InfoRRA.Count > 0)
            {
                this.InserirEFDInfoRRAPf(transaction, id_InfoPgto, regInfoPgto.InfoRRA);
            }
            if (regInfoPgto.InfoProcJud != null && regInfoPgto.InfoProcJud.Count > 0)
            {
                this.InserirEFDInfoProcJudPf(transaction, id_InfoPgto, regInfoPgto.InfoProcJud);
            }
            if (regInfoPgto.InfoPgtoExt != null && regInfoPgto.InfoPgtoExt.Count > 0)
            {
                this.InserirEFDInfoPgtoExtPf(transaction, id_InfoPgto, regInfoPgto.InfoPgtoExt);
            }
        }

        /// <summary>
        /// Inserts foreign-payment details. Only the first EndExt entry is read, so EndExt must
        /// hold at least one element, and any further addresses are not stored.
        /// </summary>
        private void InserirEFDInfoPgtoExtPf(IDbTransaction transaction, string id_InfoPgto, List<RequestsEvt4010.InfoPgtoExt> ListaInfoPgtoExt)
        {
            foreach (var InfoPgtoExti in ListaInfoPgtoExt)
            {
                string nextVal = _funcao.BuscaProximoNumero(1, 1, "EFD_INFOPGTOEXT", "ID_INFOPGTOEXT", 1, "", 0).ToString();

                // The address parts are flattened into the EFD_INFOPGTOEXT row itself rather than
                // stored in a separate table.
                DbContext.Execute(INS_EFD_INFOPGTOEXT, new
                {
                    id_InfoPgtoExt = nextVal,
                    InfoPgtoExti.IndNIF,
                    InfoPgtoExti.NIFBenef,
                    InfoPgtoExti.FrmTribut,

                    InfoPgtoExti.EndExt[0].DscLograd,
                    InfoPgtoExti.EndExt[0].NrLograd,
                    InfoPgtoExti.EndExt[0].Complem,
                    InfoPgtoExti.EndExt[0].Bairro,
                    InfoPgtoExti.EndExt[0].Cidade,
                    InfoPgtoExti.EndExt[0].Estado,
                    InfoPgtoExti.EndExt[0].CodPostal,
                    InfoPgtoExti.EndExt[0].Telef,

                    id_InfoPgto
                }, transaction);

                GravarLog.GravarLogSQLeJSON(INS_EFD_INFOPGTOEXT, "4010-InserirEFDInfoPgtoExt");
            }
        }

        /// <summary>
        /// Inserts judicial-process details. Court expenses are read only from the first
        /// DespProcJud entry, and both amounts stay null when that list is null or empty.
        /// </summary>
        private void InserirEFDInfoProcJudPf(IDbTransaction transaction, string id_InfoPgto, List<RequestsEvt4010.InfoProcJud> ListaInfoProcJud)
        {
            foreach (var InfoProcJudi in ListaInfoProcJud)
            {
                string nextVal = _funcao.BuscaProximoNumero(1, 1, "EFD_INFOPROCJUD", "ID_INFOPROCJUD", 1, "", 0).ToString();

                // Example: when DespProcJud has two entries, VlrDespCustas and VlrDespAdvogados
                // come from index 0 and the lawyers of index 0 alone are written, while the second
                // entry is ignored.
                bool existeDespProcJud = InfoProcJudi.DespProcJud != null && InfoProcJudi.DespProcJud.Count > 0;
                decimal? vlrDespCustas = existeDespProcJud ? FatEfdReinfUtils.ToDecimal(InfoProcJudi.DespProcJud[0].VlrDespCustas) : (decimal?)null;
                decimal? vlrDespAdvogados = existeDespProcJud ? FatEfdReinfUtils.ToDecimal(InfoProcJudi.DespProcJud[0].VlrDespAdvogados) : (decimal?)null;

                DbContext.Execute(INS_EFD_INFOPROCJUD, new
                {
                    id_InfoProcJud = nextVal,
                    InfoProcJudi.NrProc,
                    InfoProcJudi.IndOrigRec,
                    InfoProcJudi.CnpjOrigRecurso,
                    InfoProcJudi.Descr,
                    VlrDespCustas = vlrDespCustas,
                    VlrDespAdvogados = vlrDespAdvogados,
                    id_InfoPgto
                }, transaction);

                GravarLog.GravarLogSQLeJSON(INS_EFD_INFOPROCJUD, "4010-InserirEFDInfoProcJud");

                if (existeDespProcJud)
                {
                    // The column-name argument tells InserirEFDIdeAdvPf which parent key column
                    // the lawyer rows use. Here it is the judicial-process number, and
                    // InserirEFDInfoRRAPf passes "ID_INFORRA" instead.
                    this.InserirEFDIdeAdvPf(transaction, "id_InfoProcJud", nextVal, InfoProcJudi.DespProcJud[0].IdeAdv);
                }
            }
        }

        /// <summary>
        /// Inserts cumulative-income (RRA) details with the same first-entry expense rule as the
        /// judicial-process insert. QtdMesesRRA is converted through ToDecimal like the amounts.
        /// </summary>
        private void InserirEFDInfoRRAPf(IDbTransaction transaction, string id_InfoPgto, List<RequestsEvt4010.InfoRRA> ListaInfoRRA)
        {
            foreach (var InfoRRAi in ListaInfoRRA)
            {
                string nextVal = _funcao.BuscaProximoNumero(1, 1, "EFD_INFORRA", "ID_INFORRA", 1, "", 0).ToString();
                // The flag records whether expenses exist, so lawyers are written only when the
                // expense values were read from DespProcJud[0].
                bool existeDespProcJud = false;

                decimal? vlrDespCustas = null;
                decimal? vlrDespAdvogados = null;
                decimal? qtdMesesRRA = FatEfdReinfUtils.ToDecimal(InfoRRAi.QtdMesesRRA);

                if (InfoRRAi.DespProcJud != null && InfoRRAi.DespProcJud.Count > 0)
                {
                    vlrDespCustas = FatEfdReinfUtils.ToDecimal(InfoRRAi.DespProcJud[0].VlrDespCustas);
                    vlrDespAdvogados = FatEfdReinfUtils.ToDecimal(InfoRRAi.DespProcJud[0].VlrDespAdvogados);

                    existeDespProcJud = true;
                }

                DbContext.Execute(INS_EFD_INFORRA, new
                {
                    id_InfoRRA = nextVal,
                    InfoRRAi.TpProcRRA,
                    InfoRRAi.NrProcRRA,
                    InfoRRAi.IndOrigRec,
                    InfoRRAi.DescRRA,
                    QtdMesesRRA = qtdMesesRRA,
                    InfoRRAi.CnpjOrigRecurso,
                    VlrDespCustas = vlrDespCustas,
                    VlrDespAdvogados = vlrDespAdvogados,
                    id_InfoPgto
                }, transaction);

                GravarLog.GravarLogSQLeJSON(INS_EFD_INFORRA, "4010-InserirEFDInfoRRA");

                if (existeDespProcJud)
                {
                    // Lawyer rows are linked through the RRA number generated for this iteration.
                    this.InserirEFDIdeAdvPf(transaction, "ID_INFORRA", nextVal, InfoRRAi.DespProcJud[0].IdeAdv);
                }
            }
        }
        #endregion
    }
}
