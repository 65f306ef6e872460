/*
 * Reads and saves EFD-Reinf event 4020 records: a contributor's payments to a beneficiary, grouped
 * by income nature, with invoices, retentions, suspension and court processes. Both query methods
 * log the request and turn its dates and companies into ParametrosIniciais. The general query also
 * builds SQL into sql_central, then chooses the centralized or per-establishment path from the
 * contributor's CentralizaMatriz flag. Saving checks every event's income nature first, then in
 * one transaction loads company and contributor data for each event, runs its consistency checks,
 * and deletes and reinserts its rows. It commits only if every event succeeds. Per-event state
 * lives in fields that each step overwrites, so an instance handles one event at a time.
 */
using AspNetCore.Reporting;
using MelveLin.DTO.Models.Faturamento.EFDReinf.EvtSerie4000.Evt4020;
using MelveLin.DTO.Models.Faturamento.EFDReinf.EvtSerie4000;
using MelveLin.DTO.Models.Faturamento.EFDReinf;
using MelveLin.DTO.Requests.Faturamento.EFDReinf.EvtSerie4000.Evt4020;
using MelveLin.DTO.Responses.EFDReinf;
using MelveLin.DTO.Responses.EFDReinf.EvtSerie4000.Evt4020;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Newtonsoft.Json;

namespace MelveLin.Faturamento.Modulo.EFDReinf.EvtSerie4000.Evt4020
{
    public partial class FatEfdReinfEvtPgtoCredPJModulo : BaseModulo, IFatEFDReinfModulo
    {
        /// <summary>
        /// Writes JSON payloads and consistency messages to the log under a label; every public
        /// entry point logs its request before doing anything else.
        /// </summary>
        private readonly FatEFDReinfLogs GravarLog;
        /// <summary>
        /// Consistency helper used for the beneficiary-name and income-nature checks;
        /// EfdConsistencias covers the existence, PCC and invoice-period checks.
        /// </summary>
        private readonly FatEfdReinfConsistencias retornaConsistencias;
        /// <summary>
        /// Copied from ConexaoDat.BancoDados at construction and later passed into the
        /// invoice-period check parameters.
        /// </summary>
        private readonly string BancoDeDados;
        /// <summary>
        /// Not readonly because MontarPropriedadesGlobaisPj replaces it for every event saved. It
        /// stays null after the parameterless constructor until that happens, yet both query error
        /// handlers dereference it.
        /// </summary>
        private GerRevendaModulo dadosDaEmpresa;
        private readonly List<string> ListaIdInfoPgto;

        /// <summary>
        /// Payment-identification row for one income nature, tied to the event header through
        /// ID_EVENTO; INFOPGTO rows point back to it through ID_IDEPGTO. Parameters use the colon
        /// prefix and are bound by name from the object passed with the SQL.
        /// </summary>
        private const string INS_EFD_IDEPGTO = @"insert into EFD_IDEPGTO
                                                            (ID_IDEPGTO,
                                                             NATREND,
                                                             OBSERV,
                                                             ID_EVENTO)
                                                        values
                                                            (:Id_IdePgto,
                                                             :NatRend,
                                                             :Observ,
                                                             :Id)";

        /// <summary>
        /// One row per payment or invoice under an IDEPGTO row. It holds the gross value and, for
        /// IR, the aggregate, CSLL, Cofins and PP, a pair of columns each: the base and the
        /// withheld amount. It also holds the establishment, origin and tribute markers.
        /// </summary>
        private const string INS_EFD_INFOPGTO = @"insert into EFD_INFOPGTO
                                                             (ID_INFOPGTO,
                                                              NRONFSE,
                                                              SERIENFSE,
                                                              SERVICONFSE,
                                                              DTNFSE,
                                                              DTFG,
                                                              VLRBRUTO,
                                                              INDFCISCP,
                                                              NRINSCFCISCP,
                                                              PERCSCP,
                                                              INDJUD,
                                                              PAISRESIDEXT,
                                                              VLRBASEIR,
                                                              VLRIR,
                                                              VLRBASEAGREG,
                                                              VLRAGREG,
                                                              VLRBASECSLL,
                                                              VLRCSLL,
                                                              VLRBASECOFINS,
                                                              VLRCOFINS,
                                                              VLRBASEPP,
                                                              VLRPP,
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
                                                              :NroNfse,
                                                              :SerieNfse,
                                                              :servicoNFSe,
                                                              :dTNfse,
                                                              :dTFG,
                                                              :vlrBruto,
                                                              :IndFciScp,
                                                              :NrInscFciScp,
                                                              :percSCP,
                                                              :IndJud,
                                                              :PaisResidExt,
                                                              :vlrBaseIr,
                                                              :vlrIr,
                                                              :vlrBaseAgreg,
                                                              :vlrAgreg,
                                                              :vlrBaseCSLL,
                                                              :vlrCSLL,
                                                              :vlrBaseCofins,
                                                              :vlrCofins,
                                                              :vlrBasePP,
                                                              :vlrPP,
                                                              :Observ,
                                                              :DtEscrCont,
                                                              :id_IdePgto,
                                                              :tpInscEstab,
                                                              :NrInscEstab,
                                                              :OrigemInfo,
                                                              :tributo,
                                                              :nfPreparada)";

        /// <summary>
        /// Beneficiary-abroad details (tax id, relationship, address, phone) hanging off a single
        /// INFOPGTO row through ID_INFOPGTO.
        /// </summary>
        private const string INS_EFD_INFOPGTOEXT = @"insert into EFD_INFOPGTOEXT
                                                           (ID_INFOPGTOEXT,
                                                            INDNIF,
                                                            NIFBENEF,
                                                            RELFONTPG,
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
                                                            :NifBenef,
                                                            :RelFontPg,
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
        /// Suspension process for one payment, with a suspended base, a not-withheld value and a
        /// deposited value for each of IR, CSLL, Cofins and PP.
        /// </summary>
        private const string INS_EFD_INFOPROCRET = @"insert into EFD_INFOPROCRET
                                                           (ID_INFOPROCRET,
                                                            TPPROCRET,
                                                            NRPROCRET,
                                                            CODSUSP,
                                                            VLRBASESUSPIR,
                                                            VLRNIR,
                                                            VLRDEPIR,
                                                            VLRBASESUSPCSLL,
                                                            VLRNCSLL,
                                                            VLRDEPCSLL,
                                                            VLRBASESUSPCOFINS,
                                                            VLRNCOFINS,
                                                            VLRDEPCOFINS,
                                                            VLRBASESUSPPP,
                                                            VLRNPP,
                                                            VLRDEPPP,
                                                            ID_INFOPGTO)
                                                        values
                                                           (:id_InfoProcRet,
                                                            :TpProcRet,
                                                            :NrProcRet,
                                                            :CodSusp,
                                                            :vlrBaseSuspIr,
                                                            :vlrNIR,
                                                            :vlrDepIR,
                                                            :vlrBaseSuspCSLL,
                                                            :vlrNCSLL,
                                                            :vlrDepCSLL,
                                                            :vlrBaseSuspCofins,
                                                            :vlrNCofins,
                                                            :vlrDepCofins,
                                                            :vlrBaseSuspPP,
                                                            :vlrNPP,
                                                            :vlrDepPP,
                                                            :id_InfoPgto)";

        /// <summary>
        /// Court process attached to one payment, with its cost and lawyer expense totals; IDEADV
        /// rows reference it through ID_INFOPROCJUD.
        /// </summary>
        private const string INS_EFD_INFOPROCJUD = @"insert into EFD_INFOPROCJUD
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
        /// Lawyer identification and amount, the deepest level of the chain: event, IDEPGTO,
        /// INFOPGTO, INFOPROCJUD, IDEADV.
        /// </summary>
        private const string INS_EFD_IDEADV = @"insert into EFD_IDEADV
                                                           (ID_IDEADV,
                                                            TPINSCADV,
                                                            NRINSCADV,
                                                            VLRADV,
                                                            ID_INFOPROCJUD)
                                                        values
                                                           (:id_IdeAdv,
                                                            :TpInscAdv,
                                                            :NrInscAdv,
                                                            :vlrAdv,
                                                            :id_InfoProcJud)";

        /// <summary>
        /// Event header keyed by ID_EVENTO, holding the rectification indicator, receipt number,
        /// period, environment, contributor, establishment, beneficiary and centralization flag.
        /// </summary>
        private const string INS_EFD_EVTRET_RETORNO = @"insert into EFD_EVTRET_RETORNO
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
                                                                     ISENIMUN,
                                                                     IDE_EVT_ADIC,
                                                                     CENTRALIZA_MATRIZ)
                                                               values 
                                                                    (:Id,
                                                                     :indRetif,
                                                                     :NrRecibo,
                                                                     :PerApur,
                                                                     :tpAmb,
                                                                     :procEmi,
                                                                     :VerProc,
                                                                     :tpInsc,
                                                                     :NrInsc,
                                                                     :NatJur,
                                                                     :tpInscEstab,
                                                                     :NrInscEstab,
                                                                     :NmRazaoEstab,
                                                                     :CnpjBenef,
                                                                     :NmBenef,
                                                                     :IsenImun,
                                                                     :IdeEvtAdic,
                                                                     :CentralizaMatriz)";

        /// <summary>
        /// Invoice record with TPINSC written as the literal 1, so the beneficiary CNPJ in NRINSC
        /// is always stored with registration type 1 whatever the request says.
        /// </summary>
        private const string INS_EFD_NFS = @" insert into EFD_NFS
                                                          (ID,
                                                           TPINSC,
                                                           NRINSC,
                                                           SERIE,
                                                           NUMDOCTO,
                                                           DTEMISSAONF,
                                                           VLRBRUTO)
                                                     values
                                                          (:Id,
                                                           1,
                                                           :CnpjBenef,
                                                           :SerieNfse,
                                                           :NroNfse, 
                                                           :DtNfse,
                                                           :vlrBruto)";

        /// <summary>
        /// Contributor data found by the first eight characters of the matrix CNPJ. Its
        /// CentralizaMatriz value, compared case-insensitively with "s", switches querying, saving
        /// and response building between centralized and per-establishment behaviour.
        /// </summary>
        private FatEfdEvtinfocontriModel EvtInfoContri { get; set; }
        private FatEfdReinfConsistencias EfdConsistencias { get; set; }

        /// <summary>
        /// The event currently being saved; MontarPropriedadesGlobaisPj sets it first, before any
        /// check can throw.
        /// </summary>
        private FatEvtPgtoCredPJRequest ModelGravar { get; set; }

        readonly FuncoesGerais _funcao = new FuncoesGerais();

        /// <summary>
        /// Leaves dadosDaEmpresa and EvtInfoContri null. The save path fills them per event in
        /// MontarPropriedadesGlobaisPj, but the query methods need them already set.
        /// </summary>
        public FatEfdReinfEvtPgtoCredPJModulo()
        {
            EfdConsistencias = new FatEfdReinfConsistencias(DbContext);
            GravarLog = new FatEFDReinfLogs();
            retornaConsistencias = new FatEfdReinfConsistencias(DbContext);
            BancoDeDados = ConexaoDat.BancoDados;
        }

        /// <summary>
        /// Query-side constructor: resolves the company from the request and loads the contributor
        /// data up front, so RetornaConsulta and the error handlers can read EvtInfoContri and
        /// dadosDaEmpresa.
        /// </summary>
        public FatEfdReinfEvtPgtoCredPJModulo(FatConsultaPgtoCredPJRequest request)
        {
            EfdConsistencias = new FatEfdReinfConsistencias();
            GravarLog = new FatEFDReinfLogs();
            retornaConsistencias = new FatEfdReinfConsistencias();
            BancoDeDados = ConexaoDat.BancoDados;
            // The CNPJ is picked from the request's company list and Id by RetornarCnpjDaRequest;
            // the second argument true is passed through unchanged to GerRevendaModulo.
            dadosDaEmpresa = new GerRevendaModulo(FatEfdReinfConsistencias.RetornarCnpjDaRequest(request.Empresas, request.Id), true);
            // Substring(0, 8) keeps the CNPJ root, for example "12345678000190" becomes
            // "12345678". A CnpjMatriz shorter than eight characters throws
            // ArgumentOutOfRangeException here.
            EvtInfoContri = new FatEfdEvtinfocontriModulo().ConsultarDadosDoContribuinteCnpjRaiz(dadosDaEmpresa.CnpjMatriz.Substring(0, 8));
        }

        #region Consultar Evento PIS e Cofinis

        /// <summary>
        /// Filled only by ConsultarPgtoCredPessoaJuridica. ConsultarPgtoCredPJEnvio does not assign
        /// it, so there it holds whatever an earlier call left, or null on a fresh instance.
        /// </summary>
        private string sql_central = null;

        /// <summary>
        /// Full query: log the request, derive the parameters, build the central SQL, run the
        /// centralized or non-centralized lookup, log the response, and return it.
        /// </summary>
        public List<FatConsultaPgtoCredPJResponse> ConsultarPgtoCredPessoaJuridica(FatConsultaPgtoCredPJRequest request)
        {
            try
            {
                GravarLog.GravarLogSQLeJSON(JsonConvert.SerializeObject(request), "00-Request ConsultarPgtoCredPessoaJuridica");
                // Turns the raw request dates and company list into the date range, CNPJ list and
                // period that the SQL builders and lookups consume.
                ParametrosIniciais retornoParametrosIniciais = FatEfdReinfConsistencias.RetornarParametrosIniciais(request.DataInicial, request.DataFinal, request.Empresas);
                // Must run before RetornaConsulta, because the result is stored in a field rather
                // than passed as an argument.
                sql_central = MontarSqlCentral(request.Id, retornoParametrosIniciais.DataInicial, retornoParametrosIniciais.DataFinal, retornoParametrosIniciais.CnpjEmpresas, retornoParametrosIniciais.DataPeriodo);
                List<FatConsultaPgtoCredPJResponse> retorno = RetornaConsulta(request.Id, retornoParametrosIniciais);
                GravarLog.GravarLogSQLeJSON(JsonConvert.SerializeObject(retorno), "Response ConsultarPgtoCredPessoaJuridica");
                return retorno;
            }
            catch (Exception exception)
            {
                // Any failure is logged and rethrown as the exception built by
                // RetornarEGravarMensagemExcecao, with the original error placed in {0}. The
                // company and dealer codes come from dadosDaEmpresa, so a null value there raises
                // a NullReferenceException instead.
                throw FatEfdReinfUtils.RetornarEGravarMensagemExcecao(exception, dadosDaEmpresa.Empresa.ToString(), dadosDaEmpresa.Revenda.ToString(), "[Erro REINF0004] Falha ao consultar os registros. Erro completo: [{0}].", METODO: "ConsultarPgtoCredPessoaJuridica");
            }
        }

        /// <summary>
        /// Submission-side query: same logging and parameter derivation as the full query, but it
        /// skips MontarSqlCentral and delegates to RetornaConsultaEnvio.
        /// </summary>
        public List<FatConsultaPgtoCredPJResponse> ConsultarPgtoCredPJEnvio(FatConsultaPgtoCredPJRequest request)
        {
            try
            {
                GravarLog.GravarLogSQLeJSON(JsonConvert.SerializeObject(request), "00-Request ConsultarPgtoCredPJEnvio");
                ParametrosIniciais retornoParametrosIniciais = FatEfdReinfConsistencias.RetornarParametrosIniciais(request.DataInicial, request.DataFinal, request.Empresas);
                List<FatConsultaPgtoCredPJResponse> retorno = RetornaConsultaEnvio(request.Id, retornoParametrosIniciais);
                GravarLog.GravarLogSQLeJSON(JsonConvert.SerializeObject(retorno), "Response ConsultarPgtoCredPJEnvio");
                return retorno;
            }
            catch (Exception exception)
            {
                throw FatEfdReinfUtils.RetornarEGravarMensagemExcecao(exception, dadosDaEmpresa.Empresa.ToString(), dadosDaEmpresa.Revenda.ToString(), "[Erro REINF0004] Falha ao consultar os registros. Erro completo: [{0}].", METODO: "ConsultarPgtoCredPJEnvio");
            }
        }

        /// <summary>
        /// Loads the header rows for the request Id, then hands them with an empty result list to
        /// the centralized or non-centralized builder.
        /// </summary>
        private List<FatConsultaPgtoCredPJResponse> RetornaConsulta(string requestId, ParametrosIniciais retornoParametrosIniciais)
        {
            List<FatConsultaPgtoCredPJResponse> retorno = new List<FatConsultaPgtoCredPJResponse>();
            // MontarSqlDeIDs supplies the SQL; requestId is bound through the anonymous object by
            // its property name.
            List<FatEFDEvtPgtoCredPJCapaModel> listaIds = DbContext.ObterLista<FatEFDEvtPgtoCredPJCapaModel>(MontarSqlDeIDs(), new { requestId });

            // "S" or "s" selects the centralized path and any other value selects the other. A
            // null CentralizaMatriz throws here.
            if (EvtInfoContri.CentralizaMatriz.ToLower().Equals("s"))
            {
                return RetornaConsultaCentralizado(retorno, listaIds, requestId, retornoParametrosIniciais);
            }
            return RetornaConsultaNaoCentralizado(retorno, listaIds, requestId, retornoParametrosIniciais);
        }

        #endregion Consultar Evento PIS e Cofinis

        #region Gravar Evento PagtoCredPessoaJuridica

        /// <summary>
        /// Prepares one event for saving by replacing ModelGravar, dadosDaEmpresa and
        /// EvtInfoContri. It then rejects the event by throwing BeltaroException, which ends the
        /// whole batch.
        /// </summary>
        private void MontarPropriedadesGlobaisPj(FatEvtPgtoCredPJRequest regEvento, IDbTransaction transaction)
        {
            ModelGravar = regEvento;
            dadosDaEmpresa = new GerRevendaModulo(regEvento.NrInsc, true);
            EvtInfoContri = new FatEfdEvtinfocontriModulo().ConsultarDadosDoContribuinteCnpjRaiz(dadosDaEmpresa.CnpjMatriz.Substring(0, 8));

            // The name, PCC and invoice-period checks run only when Preparado is "NOVO" in any
            // letter case. A blank or any other value skips them entirely.
            if (!string.IsNullOrWhiteSpace(regEvento.Preparado) && regEvento.Preparado.ToUpper().Equals("NOVO"))
            {
                var consisteNomeBeneficiario = retornaConsistencias.ConsisteNomeBeneficiario(regEvento.IdeBenef.CnpjBenef, "4020", transaction);
                if (!string.IsNullOrWhiteSpace(consisteNomeBeneficiario))
                {
                    GravarLog.GravarLogSQLeJSON($"4020-[{regEvento.Id}] - [{consisteNomeBeneficiario}]", "ConsisteNomeBeneficiario");
                    // The thrown message reaches the caller as the Mensagem of the Erro 9 response
                    // after the batch rolls back.
                    throw new BeltaroException($"Erro 9: [{regEvento.Id}] [{consisteNomeBeneficiario}]");
                }
                ConsistirValorAgregadoEnotaPeriodo(regEvento, transaction);
            }

            // Only a new event id with IndRetif "1" gets the centralization and duplicate-period
            // checks. Because of &&, IndRetif is read only when the event does not yet exist.
            if (!EfdConsistencias.VerificarSeEventoExiste(regEvento.Id, transaction) && regEvento.IndRetif.Equals("1"))
            {
                // With centralization on, the establishment must be the matrix CNPJ. The
                // comparison is exact string equality, so a formatted or padded CNPJ counts as a
                // different one.
                if (EvtInfoContri.CentralizaMatriz.ToLower().Equals("s") && !dadosDaEmpresa.CnpjMatriz.Equals(regEvento.NrInscEstab))
                {
                    throw new BeltaroException("Cnpj [" + regEvento.NrInscEstab + "] informado não pertence a empresa/revenda matriz, quando parametrizado para centralizar informações. Altere o cnpj e grave novamente. ");
                }

                // Blocks a second new event for the same period, establishment and beneficiary
                // once one has been sent.
                if (EfdConsistencias.VerificarSeBeneficiarioEEstabelecimentoJaForamEnviados(regEvento.PerApur, regEvento.NrInscEstab, regEvento.IdeBenef.CnpjBenef, transaction))
                {
                    throw new BeltaroException(string.Format("[Erro REINF0014] Já existe evento neste período [{0}], não será permitido a criação de um novo. Retifique o evento existente", regEvento.PerApur));
                }
            }
        }

        /// <summary>
        /// Visits every InfoPgto of every IdePgto once and throws on the first payment that fails
        /// either check; earlier payments in the loop have already passed.
        /// </summary>
        private void ConsistirValorAgregadoEnotaPeriodo(FatEvtPgtoCredPJRequest regEvento, IDbTransaction transaction)
        {
            var ListaNf = regEvento.IdeBenef.IdePgto.Select(x => x.InfoPgto).ToList();
            foreach (List<DTO.Requests.Faturamento.EFDReinf.EvtSerie4000.Evt4020.InfoPgto> itemXmlNf in ListaNf)
            {
                foreach (DTO.Requests.Faturamento.EFDReinf.EvtSerie4000.Evt4020.InfoPgto itemXmlNfItem in itemXmlNf)
                {
                    // Compares the retention values with how the beneficiary's registration says
                    // PCC is reported, aggregated or individual; false rejects the event.
                    var consisteValorRetencao = EfdConsistencias.VerificarValorPccAgregadoOuIndividual(regEvento.IdeBenef.CnpjBenef, itemXmlNfItem.Retencoes, transaction);
                    if (!consisteValorRetencao)
                    {
                        throw new BeltaroException("[Erro REINF0016] Os valores do PCC informados em tela estão incompatíveis com a forma como definida no cadastro do beneficiário. Verifique se o beneficiário deseja informar o PCC de forma agregada ou individual.");
                    }
                    // Parameters are rebuilt for each payment from the event, the centralization
                    // flag, the database name and that payment.
                    FatEfdReinfParamConsistencia paramPossuiNfNoPeriodo = FatEfdReinfConsistencias.MontarParamerosPossuiNfPeriodo(regEvento, EvtInfoContri.CentralizaMatriz, BancoDeDados, itemXmlNfItem);
                    var consisteBenefNfNaoPagas = EfdConsistencias.VerificarSeBeneficiarioPossuiNFNoPeriodo(paramPossuiNfNoPeriodo, transaction);
                    // True means the beneficiary still has invoices in the period, so the event
                    // must be rejected and built from a query.
                    if (consisteBenefNfNaoPagas)
                    {
                        throw new BeltaroException(string.Format("[Erro REINF0015] O beneficiário possui notas fiscais no período [{0}]. Utilize primeiro a opção Consultar, grave os eventos do beneficiário em questão. Para incluir a retenção do beneficiário em questão, utilize o botão '+' dentro da natureza de rendimento.", regEvento.PerApur));
                    }
                }
            }
        }

        /// <summary>
        /// Returns a response instead of throwing. A response with no error set means every event
        /// was saved, while Erro 9 carries the message of the first failure.
        /// </summary>
        public FatEFDReinfRespostaResponse GravarEFDReinfPgtoCredPessoaJuridica(List<FatEvtPgtoCredPJRequest> request)
        {
            GravarLog.GravarLogSQLeJSON(JsonConvert.SerializeObject(request), "Request GravarEFDReinfPgtoCredPessoaJuridica");
            // A null or empty list is rejected after logging, which serializes a null list as
            // "null", and before any database work.
            if (request == null || request.Count <= 0)
            {
                return new FatEFDReinfRespostaResponse { Erro = 9, Mensagem = "Lista de pagamento/crédito a pessoas jurídica vazia" };
            }
            // Income-nature validation for the whole batch runs before the transaction opens, so a
            // failure here leaves the database untouched.
            var validaNaturezaRendimento = ValidarNaturezaRendimentoPj(request);
            if (!string.IsNullOrWhiteSpace(validaNaturezaRendimento))
            {
                return new FatEFDReinfRespostaResponse { Erro = 9, Mensagem = validaNaturezaRendimento };
            }

            // A single transaction covers every event in the list, so one failing event undoes the
            // ones processed before it.
            IDbTransaction transaction = DbContext.BeginTrasaction();
            try
            {
                foreach (FatEvtPgtoCredPJRequest regEvento in request)
                {
                    // Must come first for each event: it sets the fields the delete and insert
                    // steps depend on, since they receive only the transaction.
                    MontarPropriedadesGlobaisPj(regEvento, transaction);
                    DeletarRegistrosPj(transaction);
                    InserirRegistrosPj(transaction);
                }

                // Reached only when every event was set up, deleted and reinserted without an
                // exception.
                DbContext.CommitTransaction();
                return new FatEFDReinfRespostaResponse { };
            }
            catch (Exception exception)
            {
                // Undoes all events of the batch; the exception is turned into an Erro 9 response
                // rather than rethrown.
                DbContext.RollbackTransaction(transaction);
                return new FatEFDReinfRespostaResponse { Erro = 9, Mensagem = exception.Message };
            }
        }

        /// <summary>
        /// Returns an empty string when every event passes; otherwise returns a message prefixed
        /// with the event Id.
        /// </summary>
        private string ValidarNaturezaRendimentoPj(List<FatEvtPgtoCredPJRequest> request)
        {
            string retorno = "";
            foreach (FatEvtPgtoCredPJRequest requestItem in request)
            {
                // A null Id stops validation at once, even when earlier events were valid.
                if (requestItem.Id == null)
                    return "ID do Json vazio. Não vai prosseguir o processamento";

                foreach (var itemIde in requestItem.IdeBenef.IdePgto)
                {
                    // Checks the income nature of each IdePgto against event 4020; a failure
                    // returns immediately.
                    string consisteNatureza = retornaConsistencias.ConsisteNaturezaRendimento(itemIde.NatRend, "4020");
                    if (!string.IsNullOrWhiteSpace(consisteNatureza))
                    {
                        GravarLog.GravarLogSQLeJSON($"4020-[{requestItem.Id}] - [{consisteNatureza}]", "ConsisteNaturezaRendimento");
                        return $"[{requestItem.Id}] [{consisteNatureza}]";
                    }

                    foreach (var itemInfoPgto in itemIde.InfoPgto)
                    {
                        // Checks that the nature is in force on the payment date, passing DtFG as
                        // text along with the invoice number and series.
                        consisteNatureza = retornaConsistencias.ConsisteVigenciaNaturezaRendimento(itemInfoPgto.DtFG.ToString(), itemIde.NatRend, itemInfoPgto.NroNfse, itemInfoPgto.SerieNfse);
                        if (!string.IsNullOrWhiteSpace(consisteNatureza))
                        {
                            GravarLog.GravarLogSQLeJSON($"4020-[{requestItem.Id}] - [{consisteNatureza}]", "ConsisteDataNotaNaturezaRendimento");
                            retorno = $"[{requestItem.Id}] [{consisteNatureza}]";
                            // Leaves only the InfoPgto loop and scanning goes on. A later validity
                            // failure overwrites this message, a later nature failure or null Id
                            // returns instead, and otherwise this message is returned at the end.
                            break;
                        }
                    }
                }
            }
            return retorno;
        }

        /// <summary>
        /// Copies the header fields into a response, derives Status from the event and submission
        /// statuses, protocol and Id, and attaches the given beneficiary.
        /// </summary>
        private FatConsultaPgtoCredPJResponse ValidarEmpresaEbeneficiario(FatEFDEvtPgtoCredPJCapaModel regIDs, DTO.Responses.EFDReinf.EvtSerie4000.Evt4020.IdeBenef retornoIdeBenef)
        {
            // For a row with a blank Id while centralization is on, the establishment CNPJ and
            // name come from the matrix company instead of the row. For example, a blank Id with
            // CentralizaMatriz "S" yields dadosDaEmpresa.CnpjMatriz. TpInscEstab is always "1".
            return new FatConsultaPgtoCredPJResponse
            {
                Id = regIDs.Id,
                IndRetif = regIDs.IndRetif,
                NrRecibo = regIDs.NrRecibo,
                PerApur = regIDs.PerApur,
                TpAmb = regIDs.TpAmb,
                ProcEmi = regIDs.ProcEmi,
                VerProc = regIDs.VerProc,
                TpInsc = regIDs.TpInsc,
                NrInsc = regIDs.NrInsc,
                NatJur = regIDs.NatJur,
                Status = FatEfdReinfUtils.ValidarStatusEvtRet(regIDs.StatusEvento, regIDs.StatusEvtRet, regIDs.ProtocoloEnvio, regIDs.Id),
                ProtocoloEnvio = regIDs.ProtocoloEnvio,
                IdeBenef = retornoIdeBenef,
                NrInscEstab = (string.IsNullOrWhiteSpace(regIDs.Id) && EvtInfoContri.CentralizaMatriz.ToLower().Equals("s")) ? dadosDaEmpresa.CnpjMatriz : regIDs.NrInscEstab,
                TpInscEstab = "1",
                NmRazaoEstab = (string.IsNullOrWhiteSpace(regIDs.Id) && EvtInfoContri.CentralizaMatriz.ToLower().Equals("s")) ? dadosDaEmpresa.RazaoSocial : regIDs.NmRazaoEstab,
            };
        }

        #endregion Gravar Evento PagtoCredPessoaJuridica
    }
}
