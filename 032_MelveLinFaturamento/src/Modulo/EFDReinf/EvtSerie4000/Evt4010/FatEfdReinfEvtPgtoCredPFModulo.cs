/*
 * Records and queries the payment or credit to individuals event (event code "4010" in the checks)
 * and its nested detail tables in the database. Saving runs in two phases:
 * ValidarNaturezaRendimentoPf checks every record's income types and validity dates before any
 * transaction opens, then one transaction runs MontarPropriedadesGlobaisPf, DeletarRegistrosPf and
 * InserirRegistrosPf for each record in turn, committing only after the last one.
 * MontarPropriedadesGlobaisPf loads the company and contributor settings into instance fields,
 * overwriting them per record. The two query methods turn the request's dates and companies into
 * initial parameters and choose a centralized or per-establishment query from the contributor's
 * CentralizaMatriz flag.
 */
using MelveLin.DTO.Models.Faturamento.EFDReinf;
using MelveLin.DTO.Models.Faturamento.EFDReinf.EvtSerie4000;
using MelveLin.DTO.Models.Faturamento.EFDReinf.EvtSerie4000.Evt4010;
using MelveLin.DTO.Requests.Faturamento.EFDReinf.EvtSerie4000.Evt4010;
using MelveLin.DTO.Responses.EFDReinf;
using MelveLin.DTO.Responses.EFDReinf.EvtSerie4000.Evt4010;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml.Serialization;
using InfoPgto = MelveLin.DTO.Requests.Faturamento.EFDReinf.EvtSerie4000.Evt4010.InfoPgto;

namespace MelveLin.Faturamento.Modulo.EFDReinf.EvtSerie4000.Evt4010
{
    public partial class FatEfdReinfEvtPgtoCredPFModulo : BaseModulo, IFatEFDReinfEvtPgtoCredPFModulo
    {
        /// <summary>
        /// Writes request and response JSON and validation failures to the REINF log; the third
        /// argument is always null in this file.
        /// </summary>
        private readonly FatEFDReinfLogs GravarLog;
        /// <summary>
        /// Runs the name and income-type checks; the parameterless constructor gives it DbContext,
        /// the request constructor does not.
        /// </summary>
        private readonly FatEfdReinfConsistencias retornaConsistencias;
        /// <summary>
        /// Database name taken from ConexaoDat at construction and passed into the "notes in
        /// period" check parameters.
        /// </summary>
        private readonly string BancoDeDados;
        /// <summary>
        /// Company or reseller data, including CnpjMatriz; null until the request constructor or
        /// MontarPropriedadesGlobaisPf fills it. Both catch blocks in the query methods read its
        /// Empresa and Revenda.
        /// </summary>
        private GerRevendaModulo dadosDaEmpresa = null;
        /// <summary>
        /// SQL built by MontarSqlCentral in ConsultarPgtoCredPessoaFisica and kept on the instance;
        /// RetornaConsulta does not receive it as an argument.
        /// </summary>
        private string sql_central;
        /// <summary>
        /// Reads the reimbursement rows that belong to one health operator row, matched on
        /// ID_IDEOPSAUDE, aliasing columns to model property names.
        /// </summary>
        private const string SELECT_EFD_INFOREEMB =
                                        @"SELECT 
                                                        EI.ID_INFOREEMB IdInfoReemb,
                                                        EI.TPINSC TpInsc,
                                                        EI.NRINSC NrInsc,
                                                        EI.VLRREEMB VlrReemb,
                                                        EI.VLRREEMBANT VlrReembAnt
                                                      FROM EFD_INFOREEMB EI
                                                      WHERE EI.ID_IDEOPSAUDE = :idIdeOpSaude";
        /// <summary>
        /// Reads the dependents that belong to one health operator row; each IdInfoDependPl
        /// returned is the key for SELECT_EFD_INFOREEMBDEP.
        /// </summary>
        private const string SELECT_EFD_INFODEPENDPL =
                                        @"SELECT
                                                             EI.ID_INFODEPENDPL IdInfoDependPl,
                                                             EI.CPFDEP CpfDep,
                                                             EI.VLRSAUDE VlrSaude
                                                         FROM
                                                             EFD_INFODEPENDPL EI
                                                         WHERE
                                                             EI.ID_IDEOPSAUDE = :idIdeOpSaude";
        /// <summary>
        /// Reads the reimbursements of one dependent, matched on ID_INFODEPENDPL; unlike
        /// SELECT_EFD_INFOREEMB it returns no row id.
        /// </summary>
        private const string SELECT_EFD_INFOREEMBDEP =
                                        @"SELECT
                                                             EI.TPINSC TpInsc,
                                                             EI.NRINSC NrInsc,
                                                             EI.VLRREEMB VlrReemb,
                                                             EI.VLRREEMBANT VlrReembAnt
                                                         FROM
                                                             EFD_INFOREEMBDEP EI
                                                         WHERE
                                                             EI.ID_INFODEPENDPL = :idInfoDependPl";
        /// <summary>
        /// Health operator row tied to the event by ID_EVENTO; its ID_IDEOPSAUDE is the parent key
        /// of EFD_INFOREEMB and EFD_INFODEPENDPL.
        /// </summary>
        private const string INS_EFD_IDEOPSAUDE =
                                        @"insert into EFD_IDEOPSAUDE 
                                               (ID_IDEOPSAUDE,
	                                            NRINSC,
	                                            REGANS,
	                                            VLRSAUDE,
	                                            ID_EVENTO) 
                                            values 
                                               (:id_IdeOpSaude,
	                                            :NrInsc,
	                                            :RegANS,
	                                            :vlrSaude,
	                                            :ID)";
        /// <summary>
        /// Reimbursement row under a health operator; the parent ID_IDEOPSAUDE row must already
        /// exist in the same transaction.
        /// </summary>
        private const string INS_EFD_INFOREEMB =
                                        @"insert into EFD_INFOREEMB 
                                               (ID_INFOREEMB,
	                                            TPINSC,
	                                            NRINSC,
	                                            VLRREEMB,
	                                            VLRREEMBANT,
	                                            ID_IDEOPSAUDE) 
                                            values 
                                               (:id_infoReemb,
	                                            :TpInsc,
	                                            :NrInsc,
	                                            :vlrReemb,
	                                            :vlrReembAnt,
	                                            :id_IdeOpSaude)";
        /// <summary>
        /// Dependent health-plan row under a health operator; its ID_INFODEPENDPL is the parent key
        /// of EFD_INFOREEMBDEP.
        /// </summary>
        private const string INS_EFD_INFODEPENDPL =
                                        @"insert into EFD_INFODEPENDPL
                                               (ID_INFODEPENDPL,
	                                            CPFDEP,
	                                            VLRSAUDE,
	                                            ID_IDEOPSAUDE) 
                                            values 
                                               (:id_infoDependPL,
	                                            :CpfDep,
	                                            :vlrSaude,
	                                            :id_IdeOpSaude)";
        /// <summary>
        /// Reimbursement row under a dependent, keyed to ID_INFODEPENDPL.
        /// </summary>
        private const string INS_EFD_INFOREEMBDEP =
                                        @"INSERT INTO efd_inforeembdep (
                                                                    ID_INFOREEMBDEP,
                                                                    TPINSC,
                                                                    NRINSC,
                                                                    VLRREEMB,
                                                                    VLRREEMBANT,
                                                                    ID_INFODEPENDPL
                                                                ) VALUES (
                                                                    :id_infoReembDep,
                                                                    :TpInsc,
                                                                    :NrInsc,
                                                                    :vlrReemb,
                                                                    :vlrReembAnt,
                                                                    :id_infoDependPL
                                                                )";
        /// <summary>
        /// Header row of the event, keyed by ID_EVENTO, holding rectification flag, receipt,
        /// period, environment, contributor, establishment and beneficiary CPF and name; the child
        /// tables below refer to this same ID.
        /// </summary>
        private const string INS_EFD_EVTRET_RETORNO =
                                        @"insert into EFD_EVTRET_RETORNO
                            (ID_EVENTO,
                             INDRETIF,
                             NRRECIBO,
                             PERAPUR,
                             TPAMB,
                             PROCEMI,
                             VERPROC,
                             TPINSC,
                             NRINSC,
	                         NATJUR,
                             TP_INSC_ESTAB,
                             NR_INSC_ESTAB,
                             NM_RAZAO_ESTAB,
 	                         CNPJCPFBENEF,
 	                         NMBENEF,
                             IDE_EVT_ADIC,
                             CENTRALIZA_MATRIZ)
                        values 
                            (:ID,
                             :IndRetif,
                             :NrRecibo,
                             :PerApur,
                             :TpAmb,
                             :ProcEmi,
                             :VerProc,
                             :TpInsc,
                             :NrInsc,
                             :NatJur,
                             :TpInscEstab,
                             :NrInscEstab,
                             :NmRazaoEstab,
                             :CPFBenef,
                             :NmBenef,
                             :IdeEvtAdic,
                             :CentralizaMatriz)";
        /// <summary>
        /// Dependent identification rows linked straight to the event by ID_EVENTO.
        /// </summary>
        private const string INS_EFD_IDEDEP =
                                        @"insert into EFD_IDEDEP
                            (ID_EVENTO,
                        	 CPFDEP,
	                         RELDEP,
	                         DESCRDEP)
                        values 
                            (:ID,
                             :CPFDep,
	                         :RelDep,
	                         :DescrDep)";
        /// <summary>
        /// Payment group row per income type (NATREND) under the event; its ID_IDEPGTO is the
        /// parent key of EFD_INFOPGTO.
        /// </summary>
        private const string INS_EFD_IDEPGTO =
                                        @"insert into EFD_IDEPGTO
                            (ID_EVENTO,
                             ID_IDEPGTO,
                             NATREND,
                             OBSERV)
                        values 
                            (:ID,
                             :id_IdePgto,
	                         :NatRend,
	                         :Observ)";
        /// <summary>
        /// Detail of one payment: service invoice number, series and date, trigger date, gross,
        /// taxable and withheld amounts, flags, establishment, origin and tribute. Its ID_INFOPGTO
        /// is the parent key of the external, court, RRA, suspended-withholding, exempt-income and
        /// deduction tables.
        /// </summary>
        private const string INS_EFD_INFOPGTO =
                                        @"insert into EFD_INFOPGTO
                           (ID_INFOPGTO,
	                        NRONFSE,
	                        SERIENFSE,
	                        SERVICONFSE,
	                        DTNFSE,
	                        DTFG,
	                        COMPFP,
	                        INDDECTERC,
	                        VLRRENDBRUTO,
	                        VLRRENDTRIB,
	                        VLRIR,
	                        INDRRA,
	                        INDFCISCP,
	                        NRINSCFCISCP,
	                        PERCSCP,
	                        INDJUD,
	                        PAISRESIDEXT,
                            OBSERV,
                            DT_ESCR_CONT,
	                        ID_IDEPGTO,
                            TPINSCESTAB,
                            NRINSCESTAB,
                            ORIGEM_INFO,
                            TRIBUTO,
                            NF_PREPARADA)
                         values 
                           (:id_InfoPgto,
                            :NroNFSe,
                            :SerieNFSe,
                            :servicoNFSe,
                            :dTNfse,
                            :dTFG,
                            :CompFp,
                            :IndDecTerc,
                            :vlrRendBruto,
                            :vlrRendTrib,
                            :vlrIR,
                            :IndRRA,
                            :IndFciScp,
                            :NrInscFciScp,
                            :percScp,
                            :IndJud,
                            :PaisResidExt,
                            :Observ,
                            :DtEscrCont,
                            :id_IdePgto,
                            :tpInscEstab,
                            :NrInscEstab,
                            :OrigemInfo,
                            :tributo,
                            :nfPreparada)";
        /// <summary>
        /// Invoice row whose TPINSC is the literal 2 and whose NRINSC comes from the beneficiary
        /// CPF parameter, with series, number, date and gross value taken from the payment.
        /// </summary>
        private const string INS_EFD_NFS =
                                        @"insert into EFD_NFS
                           (ID,
                            TPINSC,
                            NRINSC,
                            SERIE,
                            NUMDOCTO,
                            DTEMISSAONF,
                            VLRBRUTO)
                        values
                           (:ID,
                            2,
                            :CPFBenef,
                            :SerieNFSe,
                            :NroNFSe,
                            :DtNFSe,
                            :vlrRendBruto)";
        /// <summary>
        /// Foreign beneficiary data (NIF, taxation form, address) under one payment, keyed to
        /// ID_INFOPGTO.
        /// </summary>
        private const string INS_EFD_INFOPGTOEXT =
                                        @"insert into EFD_INFOPGTOEXT 
                                                   (ID_INFOPGTOEXT,
	                                                INDNIF,
	                                                NIFBENEF,
	                                                FRMTRIBUT,
	                                                DSCLOGRAD,
	                                                NRLOGRAD,
	                                                COMPLEM,
	                                                BAIRRO,
	                                                CIDADE,
	                                                ESTADO,
	                                                CODPOSTAL,
	                                                TELEF,
	                                                ID_INFOPGTO) 
                                                values 
                                                   (:id_InfoPgtoExt,
                                                    :IndNIF,
                                                    :NIFBenef,
                                                    :FrmTribut,
                                                    :DscLograd,
                                                    :NrLograd,
                                                    :Complem,
                                                    :Bairro,
                                                    :Cidade,
                                                    :Estado,
                                                    :CodPostal,
                                                    :Telef,
                                                    :id_InfoPgto)";
        /// <summary>
        /// Court case costs and lawyer fees under one payment, keyed to ID_INFOPGTO.
        /// </summary>
        private const string INS_EFD_INFOPROCJUD =
                                        @"insert into EFD_INFOPROCJUD
                                                   (ID_INFOPROCJUD,
	                                                NRPROC,
	                                                INDORIGREC,
	                                                CNPJORIGRECURSO,
	                                                DESCR,
	                                                VLRDESPCUSTAS,
	                                                VLRDESPADVOGADOS,
	                                                ID_INFOPGTO) 
                                                values 
                                                   (:id_InfoProcJud,
	                                                :NrProc,
	                                                :IndOrigRec,
	                                                :CnpjOrigRecurso,
	                                                :Descr,
	                                                :vlrDespCustas,
	                                                :vlrDespAdvogados,
	                                                :id_InfoPgto)";
        /// <summary>
        /// RRA case data, including month count and costs, under one payment, keyed to ID_INFOPGTO.
        /// </summary>
        private const string INS_EFD_INFORRA =
                                        @"insert into EFD_INFORRA
                                           (ID_INFORRA,
	                                        TPPROCRRA,
	                                        NRPROCRRA,
	                                        INDORIGREC,
	                                        DESCRRA,
	                                        QTDMESESRRA,
	                                        CNPJORIGRECURSO,
	                                        VLRDESPCUSTAS,
	                                        VLRDESPADVOGADOS,
	                                        ID_INFOPGTO) 
                                        values 
                                           (:id_InfoRRA,
	                                        :TpProcRRA,
	                                        :NrProcRRA,
	                                        :IndOrigRec,
	                                        :DescRRA,
	                                        :qtdMesesRRA,
	                                        :CnpjOrigRecurso,
	                                        :vlrDespCustas,
	                                        :vlrDespAdvogados,
	                                        :id_InfoPgto)";
        /// <summary>
        /// Suspended-withholding case under one payment; its ID_INFOPROCRET is the parent key of
        /// EFD_DEDSUSP.
        /// </summary>
        private const string INS_EFD_INFOPROCRET =
                                        @"insert into EFD_INFOPROCRET
                           (ID_INFOPROCRET,
	                        TPPROCRET,
	                        NRPROCRET,
	                        CODSUSP,
	                        VLRNRETIDO,
	                        VLRDEPJUD,
	                        VLRCMPANOCAL,
	                        VLRCMPANOANT,
	                        VLRRENDSUSP,
	                        ID_INFOPGTO)
                        values
                           (:id_InfoProcRet,
                            :TpProcRet,
                            :NrProcRet,
                            :CodSusp,
                            :vlrNRetido,
                            :vlrDepJud,
                            :vlrCmpAnoCal,
                            :vlrCmpAnoAnt,
                            :vlrRendSusp,
                            :id_InfoPgto)";
        /// <summary>
        /// Suspended deduction under a withholding case; its ID_DEDSUSP can be referenced by
        /// EFD_BENEFPEN.
        /// </summary>
        private const string INS_EFD_DEDSUSP =
                                        @"insert into EFD_DEDSUSP
                   (ID_DEDSUSP,
                    INDTPDEDUCAO,
                    VLRDEDSUSP,
    	            ID_INFOPROCRET) 
                values
                   (:id_DedSusp,
                    :IndTpDeducao,
                    :vlrDedSusp,
    	            :id_InfoProcRet)";
        /// <summary>
        /// Pension beneficiary row that carries both ID_DETDED and ID_DEDSUSP, so it can hang under
        /// a deduction or a suspended deduction.
        /// </summary>
        private const string INS_EFD_BENEFPEN =
                                        @"insert into EFD_BENEFPEN
                                               (ID_BENEFPEN,
	                                            CPFDEP,
	                                            VLRDEPEN,
	                                            VLRDEPENSUSP,
                                                ID_DETDED,
	                                            ID_DEDSUSP) 
                                            values 
                                               (:id_BenefPen,
	                                            :CPFDep,
	                                            :vlrDepen,
	                                            :vlrDepenSusp,
                                                :id_DetDed,
	                                            :id_DedSusp)";
        /// <summary>
        /// Exempt-income row, with type, amount, description and report date, under one payment.
        /// </summary>
        private const string INS_EFD_RENDISENTO =
                                        @"insert into EFD_RENDISENTO
                           (ID_RENDISENTO,
                            TPISENCAO,
	                        VLRISENTO,
	                        DESCRENDIMENTO,
	                        DTLAUDO,
	                        ID_INFOPGTO)
                        values
                           (:id_RendIsento,
                            :TpIsencao,
                            :vlrIsento,
                            :DescRendimento,
                            :dtLaudo,
                            :id_InfoPgto)";
        /// <summary>
        /// Deduction detail under one payment, including pension fund registration and sponsor
        /// amount; its ID_DETDED can be referenced by EFD_BENEFPEN.
        /// </summary>
        private const string INS_EFD_DETDED =
                                        @"insert into EFD_DETDED
                           (ID_DETDED,
	                        INTPDEDUCAO,
	                        VLRDEDUCAO,
	                        INFOENTID,
	                        NRINSCPREVCOMP,
	                        VLRPATROCFUNP,
	                        ID_INFOPGTO)
                        values
                           (:id_DetDed,
                            :IndTpDeducao,
                            :vlrDeducao,
                            :InfoEntid,
                            :NrInscPrevComp,
                            :vlrPatrocFUNP,
                            :id_InfoPgto)";

        /// <summary>
        /// Contributor settings for the company's CNPJ root; CentralizaMatriz ("s" in any case
        /// means centralized) drives the establishment check and the query branch.
        /// </summary>
        FatEfdEvtinfocontriModel EvtInfoContri { get; set; }
        FatEfdReinfConsistencias EfdConsistencias { get; set; }
        /// <summary>
        /// Record currently being saved, replaced on each loop pass in
        /// GravarEFDReinfPgtoCredPessoaFisica.
        /// </summary>
        FatEvtPgtoCredPFRequest ModelGravar { get; set; }
        readonly MelveLin.Geral.FuncoesGerais _funcao = new();
        /// <summary>
        /// Getter-only, so only the constructors can set it; both create a new instance.
        /// </summary>
        FatEFDReinfGer ReinfGerais { get; }

        /// <summary>
        /// Used for saving: company and contributor fields stay unset here and are filled per
        /// record by MontarPropriedadesGlobaisPf.
        /// </summary>
        public FatEfdReinfEvtPgtoCredPFModulo()
        {
            // Both consistency objects get DbContext here, unlike in the request constructor.
            EfdConsistencias = new FatEfdReinfConsistencias(DbContext);
            GravarLog = new FatEFDReinfLogs();
            retornaConsistencias = new FatEfdReinfConsistencias(DbContext);
            BancoDeDados = ConexaoDat.BancoDados;
            ReinfGerais = new FatEFDReinfGer();
        }
        /// <summary>
        /// Used for the query methods: loads company data and contributor settings at once, because
        /// RetornaConsulta reads EvtInfoContri without loading it.
        /// </summary>
        public FatEfdReinfEvtPgtoCredPFModulo(FatConsultaPgtoCredPFRequest request)
        {
            EfdConsistencias = new FatEfdReinfConsistencias();
            GravarLog = new FatEFDReinfLogs();
            retornaConsistencias = new FatEfdReinfConsistencias();
            BancoDeDados = ConexaoDat.BancoDados;
            // RetornarCnpjDaRequest picks the company CNPJ from the request's company list and Id;
            // the true flag is passed unchanged to GerRevendaModulo.
            dadosDaEmpresa = new GerRevendaModulo(FatEfdReinfConsistencias.RetornarCnpjDaRequest(request.Empresas, request.Id), true);
            // Substring(0, 8) takes the CNPJ root (the first eight characters); a CnpjMatriz
            // shorter than eight characters throws ArgumentOutOfRangeException.
            EvtInfoContri = new FatEfdEvtinfocontriModulo().ConsultarDadosDoContribuinteCnpjRaiz(dadosDaEmpresa.CnpjMatriz.Substring(0, 8));
            ReinfGerais = new FatEFDReinfGer();
        }
        /// <summary>
        /// Rejects a new record when the beneficiary already has invoices in the period; it throws
        /// at the first payment that matches, so later payments go unchecked.
        /// </summary>
        void ConsistirNotaPeriodo(FatEvtPgtoCredPFRequest regEvento, System.Data.IDbTransaction transaction)
        {
            // Flattens every InfoPgto list of every payment group into one sequence; the typed
            // range variable casts each list to List<InfoPgto>.
            foreach (InfoPgto e in from List<InfoPgto> x in regEvento.IdeBenef.IdePgto.Select(x => x.InfoPgto)
                                   from InfoPgto e in x
                                   select e)
            {
                // Check parameters are built from the record, the centralization flag, the
                // database name and the single payment, and the query runs inside the caller's
                // transaction so it sees rows written earlier in it.
                if (EfdConsistencias.VerificarSeBeneficiarioPossuiNFNoPeriodo(FatEfdReinfConsistencias.MontarParamerosPossuiNfPeriodo(regEvento, EvtInfoContri.CentralizaMatriz, BancoDeDados, e), transaction))
                {
                    throw new BeltaroException(string.Format("[Erro REINF0015] O beneficiário possui notas fiscais no período [{0}]. Utilize primeiro a opção Consultar, grave os eventos do beneficiário em questão. Para incluir a retenção do beneficiário em questão, utilize o botão '+' dentro da natureza de rendimento.", regEvento.PerApur));
                }
            }
        }
        /// <summary>
        /// Called once per record before DeletarRegistrosPf and InserirRegistrosPf, which take only
        /// the transaction. It overwrites ModelGravar, dadosDaEmpresa and EvtInfoContri for this
        /// record, then throws BeltaroException when a check fails so the caller rolls back.
        /// </summary>
        void MontarPropriedadesGlobaisPf(FatEvtPgtoCredPFRequest regEvento, IDbTransaction transaction)
        {
            ModelGravar = regEvento;
            // Company data comes from the record's own NrInsc, so records of different companies
            // in one batch each get their own settings.
            dadosDaEmpresa = new GerRevendaModulo(regEvento.NrInsc, true);
            EvtInfoContri = new FatEfdEvtinfocontriModulo().ConsultarDadosDoContribuinteCnpjRaiz(dadosDaEmpresa.CnpjMatriz.Substring(0, 8));
            // Name and invoice checks run only when Preparado is "NOVO" in any letter case; null
            // or blank Preparado skips them.
            if (!string.IsNullOrWhiteSpace(regEvento.Preparado) && regEvento.Preparado.ToUpper().Equals("NOVO"))
            {
                // A non-blank return is the failure message; blank means the beneficiary's name
                // passed.
                var retorno = retornaConsistencias.ConsisteNomeBeneficiario(regEvento.IdeBenef.CPFBenef, "4010", transaction);
                if (!string.IsNullOrWhiteSpace(retorno))
                {
                    // The failure is logged before throwing, because the rollback in the caller
                    // does not undo the log.
                    GravarLog.GravarLogSQLeJSON($"4010-[{regEvento.ID}] - [{retorno}]", "ConsisteNomeBeneficiario", null);
                    throw new BeltaroException($"Erro 9: [{regEvento.ID}] [{retorno}]");
                }
                ConsistirNotaPeriodo(regEvento, transaction);
            }
            // Checks run only for a new original event: the event ID is not yet stored and
            // IndRetif is "1". The existence query runs first, and IndRetif is read only when it
            // returns false; a null IndRetif then throws NullReferenceException.
            if (!EfdConsistencias.VerificarSeEventoExiste(regEvento.ID, transaction) && regEvento.IndRetif.Equals("1"))
            {
                // With centralization on, the establishment must equal the matrix CNPJ; for
                // example matrix 11222333000181 with establishment 11222333000262 is rejected.
                if (EvtInfoContri.CentralizaMatriz.ToLower().Equals("s") && !dadosDaEmpresa.CnpjMatriz.Equals(regEvento.NrInscEstab))
                    throw new BeltaroException($"Cnpj [{ regEvento.NrInscEstab}] informado não pertence a empresa/revenda matriz, quando parametrizado para centralizar informações. Altere o cnpj e grave novamente. ");
                // One original event per period, establishment and beneficiary: a match means one
                // was already sent, so the record must be a rectification instead.
                if (EfdConsistencias.VerificarSeBeneficiarioEEstabelecimentoJaForamEnviados(regEvento.PerApur, regEvento.NrInscEstab, regEvento.IdeBenef.CPFBenef, transaction))
                    throw new BeltaroException(string.Format("[Erro REINF0014] Já existe evento neste período [{0}], não será permitido a criação de um novo. Retifique o evento existente", regEvento.PerApur));
            }
        }
        /// <summary>
        /// Saves the batch all-or-nothing and reports failures as a response with Erro 9 and a
        /// message instead of throwing. A null or empty list and validation failures return before
        /// any transaction opens; a default response means every record was stored.
        /// </summary>
        public FatEFDReinfRespostaResponse GravarEFDReinfPgtoCredPessoaFisica(List<FatEvtPgtoCredPFRequest> request)
        {
            // The request is logged before the null check; Newtonsoft serializes a null list as
            // "null".
            GravarLog.GravarLogSQLeJSON(JsonConvert.SerializeObject(request), "000-Request GravarEFDReinfPgtoCredPessoaFisica", null);
            if (request is not null && request.Count > 0)
            {
                // Income-type checks run before the transaction, so a bad batch never opens one.
                var mensagemConsistencia = ValidarNaturezaRendimentoPf(request);
                if (!string.IsNullOrWhiteSpace(mensagemConsistencia))
                    return new() { Erro = 9, Mensagem = mensagemConsistencia };
                var transaction = DbContext.BeginTrasaction();
                try
                {
                    // Per record the order is fixed: load settings and run checks, delete the
                    // stored rows for the event, insert the new ones. Delete before insert lets a
                    // resent event replace its old rows.
                    foreach (var reg in request)
                    {
                        MontarPropriedadesGlobaisPf(reg, transaction);
                        DeletarRegistrosPf(transaction);
                        InserirRegistrosPf(transaction);
                    }

                    // One commit after the loop, so every record is saved or none is.
                    DbContext.CommitTransaction();
                    return new();
                }
                catch (Exception ex)
                {
                    // Any exception from any record, including the checks' BeltaroException, rolls
                    // back the whole batch, and its Message becomes the response text.
                    DbContext.RollbackTransaction(transaction);
                    return new()
                    {
                        Erro = 9,
                        Mensagem = ex.Message
                    };
                }
            }
            return new()
            {
                Erro = 9,
                Mensagem = "Lista de pagamento/crédito a pessoas física vazia"
            };
        }
        /// <summary>
        /// Returns an empty string when all records pass, otherwise a message prefixed with the
        /// record ID in brackets.
        /// </summary>
        string ValidarNaturezaRendimentoPf(List<FatEvtPgtoCredPFRequest> request)
        {
            string retorno = "";
            foreach (var reg in request)
            {
                // A null ID stops validation at once, even if an earlier record already failed the
                // validity check.
                if (reg.ID == null)
                    return "ID do Json vazio. Não vai prosseguir o processamento";

                // Every payment group's income type is checked against event 4010. Validity
                // periods are checked in the loop below.
                foreach (var pgto in reg.IdeBenef.IdePgto)
                {
                    // The first invalid income type returns immediately, after logging, skipping
                    // all later checks.
                    var regNatRen = retornaConsistencias.ConsisteNaturezaRendimento(pgto.NatRend, "4010");
                    if (!string.IsNullOrWhiteSpace(regNatRen))
                    {
                        GravarLog.GravarLogSQLeJSON($"4010-[{reg.ID}] - [{regNatRen}]", "ConsisteNaturezaRendimento", null);
                        return $"[{reg.ID}] [{regNatRen}]";
                    }
                }
                // Checks each payment's trigger date against the validity period of its group's
                // income type, also passing invoice number and series for the message.
                foreach (var ide in reg.IdeBenef.IdePgto)
                {
                    foreach (var info in ide.InfoPgto)
                    {
                        var natRendPeriodo = retornaConsistencias.ConsisteVigenciaNaturezaRendimento(info.DtFg.ToString(), ide.NatRend, info.NroNFSe, info.SerieNFSe);
                        if (!string.IsNullOrWhiteSpace(natRendPeriodo))
                        {
                            GravarLog.GravarLogSQLeJSON($"4010-[{reg.ID}] - [{natRendPeriodo}]", "ConsisteDataNotaNaturezaRendimento", null);
                            retorno = $"[{reg.ID}] [{natRendPeriodo}]";
                            // The break leaves only the InfoPgto loop, so checking goes on with
                            // the next payment group and the next record, and a later failure
                            // overwrites retorno. With failures in two groups, the second group's
                            // message is returned.
                            break;
                        }
                    }
                }
            }
            return retorno;
        }
        /// <summary>
        /// Loads the events of the requested company and period for display, logging request and
        /// response. Any exception is logged and rethrown as the REINF0004 message, with "C" passed
        /// as the operation code.
        /// </summary>
        public List<FatConsultaPgtoCredPFResponse> ConsultarPgtoCredPessoaFisica(FatConsultaPgtoCredPFRequest request)
        {
            try
            {
                GravarLog.GravarLogSQLeJSON(JsonConvert.SerializeObject(request), "000-Request ConsultarPgtoCredPessoaFisica", null);
                // Turns the requested start and end dates and companies into normalized dates, a
                // CNPJ list and the period used by the SQL below.
                var retornoParametrosIniciais = FatEfdReinfConsistencias.RetornarParametrosIniciais(request.DataInicial, request.DataFinal, request.Empresas);
                // Builds the main query text from the company ID, dates, CNPJs and period before
                // RetornaConsulta runs.
                sql_central = MontarSqlCentral(request.Id, retornoParametrosIniciais.DataInicial, retornoParametrosIniciais.DataFinal, retornoParametrosIniciais.CnpjEmpresas, retornoParametrosIniciais.DataPeriodo);
                var result = RetornaConsulta(request.Id, retornoParametrosIniciais);
                GravarLog.GravarLogSQLeJSON(JsonConvert.SerializeObject(result), "999-Response ConsultarPgtoCredPessoaFisica", null);
                return result;
            }
            catch (Exception ex)
            {
                throw FatEfdReinfUtils.RetornarEGravarMensagemExcecao(ex, dadosDaEmpresa.Empresa.ToString(), dadosDaEmpresa.Revenda.ToString(), "[Erro REINF0004] Falha ao consultar os registros. Erro completo: [{0}].", "ConsultarPgtoCredPessoaFisica", "C");
            }
        }
        /// <summary>
        /// Same flow as ConsultarPgtoCredPessoaFisica but for events to send: it builds no
        /// sql_central and hands the parameters to RetornaConsultaEnvio.
        /// </summary>
        public List<FatConsultaPgtoCredPFResponse> ConsultarPgtoCredPFEnvio(FatConsultaPgtoCredPFRequest request)
        {
            try
            {
                GravarLog.GravarLogSQLeJSON(JsonConvert.SerializeObject(request), "000-Request ConsultarPgtoCredPFEnvio", null);
                var retornoParametrosIniciais = FatEfdReinfConsistencias.RetornarParametrosIniciais(request.DataInicial, request.DataFinal, request.Empresas);
                var result = RetornaConsultaEnvio(request.Id, retornoParametrosIniciais);
                GravarLog.GravarLogSQLeJSON(JsonConvert.SerializeObject(result), "999-Response ConsultarPgtoCredPFEnvio", null);
                return result;
            }
            catch (Exception ex)
            {
                throw FatEfdReinfUtils.RetornarEGravarMensagemExcecao(ex, dadosDaEmpresa.Empresa.ToString(), dadosDaEmpresa.Revenda.ToString(), "[Erro REINF0004] Falha ao consultar os registros. Erro completo: [{0}].", "ConsultarPgtoCredPFEnvio", "C");
            }
        }
        /// <summary>
        /// Loads the event IDs for the company, then returns the result of the centralized or the
        /// per-establishment query. EvtInfoContri must already be loaded, which the request
        /// constructor does.
        /// </summary>
        List<FatConsultaPgtoCredPFResponse> RetornaConsulta(string requestId, ParametrosIniciais retornoParametrosIniciais)
        {
            // Empty list handed to the chosen branch to fill.
            List<FatConsultaPgtoCredPFResponse> lista = new List<FatConsultaPgtoCredPFResponse>();
            // MontarSqlDeIDs gives the ID query, with the company ID bound to its Empresa
            // parameter.
            var listaIDs = DbContext.ObterLista<FatEFDEvtPgtoCredPFModel>(MontarSqlDeIDs(), new { Empresa = requestId });

            // Only "s" in any letter case chooses the centralized query; any other value takes the
            // per-establishment branch.
            if (EvtInfoContri.CentralizaMatriz.ToLower().Equals("s"))
            {
                return RetornaConsultaCentralizado(lista, listaIDs, requestId, retornoParametrosIniciais);
            }
            else
            {
                return RetornaConsultaNaoCentralizado(lista, listaIDs, requestId, retornoParametrosIniciais);
            }
        }
    }
}
