/*
 * Stores and reads back EFD-Reinf event 4040 records for payments or credits to unidentified
 * beneficiaries, across four tables linked by keys: EFD_EVTRET_RETORNO (one row per event),
 * EFD_IDEPGTO (one per income nature), EFD_INFOPGTO (one per payment) and EFD_INFOPROCRET (one per
 * process entry of a payment). Saving first validates the whole request list. It then opens one
 * transaction and, for each event, checks the period rules, deletes the event's existing rows
 * child-first and inserts the new tree parent-first. Querying first builds a shared FROM/WHERE
 * clause and period, then loads the event rows and walks down the tree with one query per level,
 * dropping branches that have no payments. Instance fields carry the current event, company data
 * and contributor settings between these steps, so the methods depend on being called in that
 * order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using MelveLin.DTO.Models.Faturamento.EFDReinf;
using MelveLin.DTO.Models.Faturamento.EFDReinf.EvtSerie4000.Evt4040;
using MelveLin.DTO.Requests.Faturamento.EFDReinf;
using MelveLin.DTO.Requests.Faturamento.EFDReinf.EvtSerie4000.Evt4040;
using MelveLin.DTO.Responses.EFDReinf;
using MelveLin.DTO.Responses.EFDReinf.EvtSerie4000.Evt4040;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using Newtonsoft.Json;
using IdeNat = MelveLin.DTO.Responses.EFDReinf.EvtSerie4000.Evt4040.IdeNat;
using InfoPgto = MelveLin.DTO.Responses.EFDReinf.EvtSerie4000.Evt4040.InfoPgto;
using InfoProcRet = MelveLin.DTO.Responses.EFDReinf.EvtSerie4000.Evt4040.InfoProcRet;

namespace MelveLin.Faturamento.Modulo.EFDReinf.EvtSerie4000.Evt4040
{
    /// <summary>
    /// Per-call state lives in fields (current event, company, contributor settings, built SQL), so
    /// calls that overlap on one instance would share it.
    /// </summary>
    public class FatEFDReinfEvtBenefNaoIdentificadoModulo : BaseModulo, IFatEFDReinfModulo
    {
        /// <summary>
        /// FROM and WHERE text built by MontarSqlCentral and appended by MontarSqlPagamentos. Until
        /// MontarSqlCentral runs it is unset, and the event select would have no FROM clause.
        /// </summary>
        private string sql_central;
        /// <summary>
        /// Value bound to :dataPeriodo in RetornaConsulta; it is set only as a side effect of
        /// MontarSqlCentral.
        /// </summary>
        private string periodo_central;
        private readonly FatEFDReinfLogs GravarLog;
        /// <summary>
        /// Used only for the nature-of-income checks in ValidarNaturezaRendimentoBni;
        /// EfdConsistencias handles the event existence and period checks.
        /// </summary>
        private readonly FatEfdReinfConsistencias retornaConsistencias;
        /// <summary>
        /// Company data for the current query or event. It is read by the error handlers and by
        /// RetornaConsulta, and replaced for each event while saving.
        /// </summary>
        private GerRevendaModulo dadosDaEmpresa;

        /// <summary>
        /// Inserts the event header row; its ID_EVENTO is the key that the IdePgto rows and the
        /// delete statements use to reach the event's data.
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
                                                                     TP_INSC_ESTAB,
                                                                     NR_INSC_ESTAB,
                                                                     NM_RAZAO_ESTAB,
                                                                     IDE_EVT_ADIC,
                                                                     CENTRALIZA_MATRIZ)
                                                               values 
                                                                    (:Id,
                                                                     :indRetif,
                                                                     :NrRecibo,
                                                                     :perApur,
                                                                     :tpAmb,
                                                                     :procEmi,
                                                                     :VerProc,
                                                                     :tpInsc,
                                                                     :NrInsc,
                                                                     :tpInscEstab,
                                                                     :NrInscEstab,
                                                                     :NmRazaoEstab,
                                                                     :ideEvtAdic,
                                                                     :CentralizaMatriz)";

        /// <summary>
        /// One row per income nature of the event, linked back by ID_EVENTO; its ID_IDEPGTO becomes
        /// the parent key of the payment rows.
        /// </summary>
        private const string INS_EFD_IDEPGTO = @"insert into EFD_IDEPGTO
                                                            (ID_IDEPGTO,
                                                             NATREND,                                                            
                                                             ID_EVENTO)
                                                        values
                                                            (:Id_IdePgto,
                                                             :NatRend,                                                             
                                                             :Id)";

        /// <summary>
        /// ORIGEM_INFO is written as the fixed literal 'F' rather than as a parameter, so every
        /// payment saved here carries that origin.
        /// </summary>
        private const string INS_EFD_INFOPGTO = @"insert into EFD_INFOPGTO
                                                             (ID_INFOPGTO,
                                                              DTFG,
                                                              VLR_LIQ,
                                                              VLRBASEIR,
                                                              VLRIR,
                                                              DESCR,
                                                              DT_ESCR_CONT,
                                                              ID_IDEPGTO,
                                                              TPINSCESTAB,
                                                              NRINSCESTAB,
                                                              ORIGEM_INFO,
                                                              TRIBUTO,
                                                              NF_PREPARADA)
                                                        values
                                                             (:id_InfoPgto,
                                                              :dTFG,
                                                              :vlrLiq,
                                                              :vlrBaseIr,
                                                              :vlrIr,
                                                              :Descr,
                                                              :DtEscrCont,
                                                              :id_IdePgto,
                                                              :tpInscEstab,
                                                              :NrInscEstab,
                                                              'F',
                                                              :tributo,
                                                              :nfPreparada)";

        /// <summary>
        /// Child of a payment row through ID_INFOPGTO; it is written only for payments that carry
        /// process entries.
        /// </summary>
        private const string INS_EFD_INFOPROCRET = @"insert into EFD_INFOPROCRET
                                                           (ID_INFOPROCRET,
                                                            TPPROCRET,
                                                            NRPROCRET,
                                                            CODSUSP,
                                                            VLRBASESUSPIR,
                                                            VLRNIR,
                                                            VLRDEPIR,
                                                            ID_INFOPGTO)
                                                        values
                                                           (:id_InfoProcRet,
                                                            :TpProcRet,
                                                            :NrProcRet,
                                                            :CodSusp,
                                                            :vlrBaseSuspIr,
                                                            :vlrNIR,
                                                            :vlrDepIR,
                                                            :id_InfoPgto)";

        /// <summary>
        /// Used for the existence and per-period checks in MontarPropriedadesGlobaisBni.
        /// </summary>
        private FatEfdReinfConsistencias EfdConsistencias { get; set; }
        /// <summary>
        /// Contributor settings looked up by the first eight characters of the matrix CNPJ.
        /// CentralizaMatriz ("s" or "n", compared case-insensitively) decides which period checks
        /// apply and whether the matrix CNPJ and name replace the establishment ones in query
        /// results.
        /// </summary>
        private MelveLin.DTO.Models.Faturamento.EFDReinf.FatEfdEvtinfocontriModel EvtInfoContri { get; set; }
        /// <summary>
        /// Event currently being saved. Every insert and delete method reads it, so
        /// MontarPropriedadesGlobaisBni must set it before DeletarRegistrosBni and
        /// InserirRegistrosBni run.
        /// </summary>
        private MelveLin.DTO.Requests.Faturamento.EFDReinf.EvtSerie4000.Evt4040.FatEvtBenefNaoIdentificadoRequest ModelGravar { get; set; }

        private readonly FuncoesGerais _funcao = new FuncoesGerais();

        /// <summary>
        /// Used for saving. Company and contributor data are left unset here and are loaded per
        /// event in MontarPropriedadesGlobaisBni; both checkers receive the DbContext.
        /// </summary>
        public FatEFDReinfEvtBenefNaoIdentificadoModulo()
        {
            EfdConsistencias = new FatEfdReinfConsistencias(DbContext);
            GravarLog = new FatEFDReinfLogs();
            retornaConsistencias = new FatEfdReinfConsistencias(DbContext);
        }

        /// <summary>
        /// Used for querying. It loads company data from the CNPJ taken from the request's
        /// companies and ID, and then the contributor settings, because RetornaConsulta reads
        /// EvtInfoContri.CentralizaMatriz and the company's matrix CNPJ and name. Substring(0, 8)
        /// requires a matrix CNPJ of at least eight characters.
        /// </summary>
        public FatEFDReinfEvtBenefNaoIdentificadoModulo(FatConsultaBenefNaoIdentificadoRequest request)
        {
            EfdConsistencias = new FatEfdReinfConsistencias();
            GravarLog = new FatEFDReinfLogs();
            retornaConsistencias = new FatEfdReinfConsistencias();

            dadosDaEmpresa = new GerRevendaModulo(FatEfdReinfConsistencias.RetornarCnpjDaRequest(request.Empresas, request.Id), true);
            EvtInfoContri = new FatEfdEvtinfocontriModulo().ConsultarDadosDoContribuinteCnpjRaiz(dadosDaEmpresa.CnpjMatriz.Substring(0, 8));
        }

        /// <summary>
        /// Returns the saved 4040 events that match the request: the event with that ID when
        /// request.Id is filled, otherwise the latest event of each establishment in the period for
        /// the request's companies. Request and response are logged as JSON. Any failure is logged
        /// with Empresa and Revenda and rethrown as the exception built by FatEfdReinfUtils.
        /// </summary>
        public List<FatConsultaBenefNaoIdentificadoResponse> ConsultarEFDReinfBenefNaoIdentificado(FatConsultaBenefNaoIdentificadoRequest request)
        {
            try
            {
                GravarLog.GravarLogSQLeJSON(JsonConvert.SerializeObject(request), $"000-4040 Request ConsultarEFDReinfBenefNaoIdentificado");

                // Turns the start date and company list into the period string and the CNPJ list
                // used in the SQL.
                var parametrosIniciais = FatEfdReinfConsistencias.RetornarParametrosIniciais(request.DataInicial, null, request.Empresas);
                // Must run before RetornaConsulta, because it fills sql_central and
                // periodo_central, which the event query reads.
                sql_central = MontarSqlCentral(request.Id, parametrosIniciais.CnpjEmpresas, parametrosIniciais.DataPeriodo);

                var result = RetornaConsulta(request.Id);

                GravarLog.GravarLogSQLeJSON(JsonConvert.SerializeObject(result), $"999-4040 Response ConsultarEFDReinfBenefNaoIdentificado");

                return result;
            }
            catch (Exception ex)
            {
                throw FatEfdReinfUtils.RetornarEGravarMensagemExcecao(ex, dadosDaEmpresa.Empresa.ToString(),
                                                                          dadosDaEmpresa.Revenda.ToString(),
                                                                          "[Erro REINF0004] Falha ao consultar os registros. Erro completo: [{0}].",
                                                                          nameof(ConsultarEFDReinfBenefNaoIdentificado),
                                                                          "C");
            }
        }

        /// <summary>
        /// Puts the event into ModelGravar and reloads company and contributor data from the
        /// event's NrInsc, then applies the duplicate-period rules. These rules run only for a new
        /// original event, meaning the ID is not yet stored within this transaction and IndRetif is
        /// "1". Rectifications and resaves of an existing ID pass straight through.
        /// </summary>
        private void MontarPropriedadesGlobaisBni(FatEvtBenefNaoIdentificadoRequest regEvento, IDbTransaction transaction)
        {
            ModelGravar = regEvento;

            dadosDaEmpresa = new GerRevendaModulo(regEvento.NrInsc, true);
            EvtInfoContri = new FatEfdEvtinfocontriModulo().ConsultarDadosDoContribuinteCnpjRaiz(dadosDaEmpresa.CnpjMatriz.Substring(0, 8));

            if (EfdConsistencias.VerificarSeEventoExiste(regEvento.Id, transaction) == false &&
                regEvento.IndRetif.Equals("1"))
            {
                // With centralization on, only the matrix CNPJ may be the establishment. For
                // example, a branch CNPJ with CentralizaMatriz "S" is rejected.
                if (EvtInfoContri.CentralizaMatriz.ToLower().Equals("s") &&
                    dadosDaEmpresa.CnpjMatriz.Equals(regEvento.NrInscEstab) == false)
                {
                    throw new BeltaroException($"Cnpj [{regEvento.NrInscEstab}] informado não pertence a empresa/revenda matriz, quando parametrizado para centralizar informações. Altere o cnpj e grave novamente. ");
                }

                // Centralized: any 4040 event already in the period blocks a new one, whatever its
                // establishment, which is why the mode and CNPJ are passed as null.
                if (
                    EvtInfoContri.CentralizaMatriz.ToLower().Equals("s") &&
                    EfdConsistencias.VerificarSeEvtRetRetornoTemConteudoNoPeriodo(regEvento.PerApur, "4040", null, null, transaction)
                   )
                {
                    throw new BeltaroException($"[Erro REINF0014] Já existe evento neste período [{regEvento.PerApur}], não será permitido a criação de um novo. Retifique o evento existente");
                }

                // Not centralized: the check is narrowed to the same establishment, so different
                // establishments may each have their own event in the period.
                if (
                    EvtInfoContri.CentralizaMatriz.ToLower().Equals("n") &&
                    EfdConsistencias.VerificarSeEvtRetRetornoTemConteudoNoPeriodo(regEvento.PerApur, "4040", EvtInfoContri.CentralizaMatriz.ToLower(), regEvento.NrInscEstab, transaction)
                   )
                {
                    throw new BeltaroException($"[Erro REINF0014] Já existe evento neste período [{regEvento.PerApur}], não será permitido a criação de um novo. Retifique o evento existente");
                }
            }
        }

        /// <summary>
        /// Saves a list of 4040 events and reports the outcome in the response instead of throwing.
        /// An empty list, a failed validation or any exception gives Erro 9 with a message; success
        /// gives a default response. Validation covers the whole list before the transaction opens,
        /// so an invalid entry stops the save with nothing written.
        /// </summary>
        public FatEFDReinfRespostaResponse GravarEFDReinfBenefNaoIdentificado(List<FatEvtBenefNaoIdentificadoRequest> request)
        {
            GravarLog.GravarLogSQLeJSON(JsonConvert.SerializeObject(request), "Request GravarEFDReinfBenefNaoIdentificado");

            if (request == null ||
                request.Count <= 0)
            {
                return new FatEFDReinfRespostaResponse
                {
                    Erro = 9,
                    Mensagem = "Lista de pagamento/crédito a beneficiário não identificado vazia"
                };
            }

            var validacao = ValidarNaturezaRendimentoBni(request);
            if (string.IsNullOrWhiteSpace(validacao) == false)
            {
                return new FatEFDReinfRespostaResponse
                {
                    Erro = 9,
                    Mensagem = validacao
                };
            }

            // All events share this transaction, so one failing event also discards the events
            // already processed in the loop.
            var transaction = DbContext.BeginTrasaction();
            try
            {
                // Each event's old rows are removed before its new rows are inserted, so saving an
                // existing ID replaces its whole tree instead of adding to it.
                foreach (var regEvento in request)
                {
                    MontarPropriedadesGlobaisBni(regEvento, transaction);
                    DeletarRegistrosBni(transaction);
                    InserirRegistrosBni(transaction);
                }

                DbContext.CommitTransaction();

                return new FatEFDReinfRespostaResponse();
            }
            catch (Exception ex)
            {
                DbContext.RollbackTransaction();
                return new FatEFDReinfRespostaResponse
                {
                    Erro = 9,
                    Mensagem = ex.Message
                };
            }
        }

        /// <summary>
        /// Returns an empty string when every event passes, otherwise a message prefixed with the
        /// event ID. A missing ID or an invalid income nature returns at once. A payment-date
        /// failure is only recorded and checking continues through the rest of the list, so a later
        /// failure replaces its message.
        /// </summary>
        private string ValidarNaturezaRendimentoBni(List<FatEvtBenefNaoIdentificadoRequest> request)
        {
            var retorno = "";

            foreach (var regEvento in request)
            {
                if (regEvento.Id == null)
                {
                    return "ID do Json vazio. Não vai prosseguir o processamento";
                }

                var consistencia = "";
                // Every nature code is checked against event "4040" before any payment date is
                // examined.
                foreach (var idenat in regEvento.Idenat)
                {
                    consistencia = retornaConsistencias.ConsisteNaturezaRendimento(idenat.NatRend, "4040");
                    if (string.IsNullOrWhiteSpace(consistencia) == false)
                    {
                        GravarLog.GravarLogSQLeJSON($"[{regEvento.Id}] - [{consistencia}]", "ConsisteNaturezaRendimento");
                        return $"[{regEvento.Id}] [{consistencia}]";
                    }
                }

                foreach (var idenat in regEvento.Idenat)
                {
                    foreach (var infopgto in idenat.InfoPgto)
                    {
                        // Checks the payment date against the validity of its income nature. The
                        // break leaves only this payment loop, so the next nature is still
                        // checked.
                        consistencia = retornaConsistencias.ConsisteVigenciaNaturezaRendimento(infopgto.DtFG.ToString(), idenat.NatRend, "", "");
                        if (string.IsNullOrWhiteSpace(consistencia) == false)
                        {
                            GravarLog.GravarLogSQLeJSON($"[{regEvento.Id}] - [{consistencia}]", "ConsisteDataNotaNaturezaRendimento");
                            retorno = $"[{regEvento.Id}] [{consistencia}]";
                            break;
                        }
                    }
                }

            }
            return retorno;
        }

        /// <summary>
        /// Inserts the header row first, because the nature, payment and process rows carry its
        /// ID_EVENTO or hang below it. On failure it rolls back and rethrows with code REINF0003.
        /// </summary>
        private void InserirRegistrosBni(IDbTransaction transaction)
        {
            try
            {
                InserirEFDEvtRetRetorno(transaction);
                InserirEFDIdePgto(transaction);
            }
            catch (Exception ex)
            {
                DbContext.RollbackTransaction(transaction);
                throw FatEfdReinfUtils.RetornarEGravarMensagemExcecao(ex, dadosDaEmpresa.Empresa.ToString(),
                                                                          dadosDaEmpresa.Revenda.ToString(),
                                                                          "[Erro REINF0003] Falha ao gravar os registros para o ID [{0}]. Erro completo: [{1}].",
                                                                          nameof(GravarEFDReinfBenefNaoIdentificado),
                                                                          "I");
            }
        }

        private void InserirEFDEvtRetRetorno(IDbTransaction transaction)
        {
            // Code fields arrive as strings and are converted with ToInt before binding.
            var indRetif = ModelGravar.IndRetif.ToInt();
            var tpAmb = ModelGravar.TpAmb.ToInt();
            int procEmi = ModelGravar.ProcEmi.ToInt();
            int tpInsc = ModelGravar.TpInsc.ToInt();
            string perApur = ModelGravar.PerApur;
            var tpInscEstab = ModelGravar.TpInscEstab.ToInt();
            // A blank or whitespace IdeEvtAdic is stored as null rather than as text.
            string ideEvtAdic = string.IsNullOrWhiteSpace(ModelGravar.IdeEvtAdic) ? null : ModelGravar.IdeEvtAdic;


            DbContext.Execute(INS_EFD_EVTRET_RETORNO, new
            {
                id = ModelGravar.Id
                ,
                indRetif = indRetif
                ,
                NrRecibo = ModelGravar.NrRecibo
                ,
                perApur = perApur
                ,
                tpAmb = tpAmb
                ,
                procEmi = procEmi
                ,
                VerProc = ModelGravar.VerProc
                ,
                tpInsc = tpInsc
                ,
                NrInsc = ModelGravar.NrInsc
                ,
                tpInscEstab = tpInscEstab
                ,
                NrInscEstab = ModelGravar.NrInscEstab
                ,
                NmRazaoEstab = ModelGravar.NmRazaoEstab
                ,
                ideEvtAdic = ideEvtAdic
                ,
                CentralizaMatriz = EvtInfoContri.CentralizaMatriz
            }, transaction);

            GravarLog.GravarLogSQLeJSON(INS_EFD_EVTRET_RETORNO, "InserirEFDEvtRetRetorno");
        }

        /// <summary>
        /// Inserts one IdePgto row per income nature, using an ID from BuscaProximoNumero for
        /// EFD_IDEPGTO, and then that nature's payments under the same ID. A nature without
        /// payments raises an error after its row is inserted, and the surrounding rollback
        /// discards that row.
        /// </summary>
        private void InserirEFDIdePgto(IDbTransaction transaction)
        {
            foreach (var ideNat in ModelGravar.Idenat)
            {
                var id_IdePgto = _funcao.BuscaProximoNumero(1, 1, "EFD_IDEPGTO", "ID_IDEPGTO").ToString();
                DbContext.Execute(INS_EFD_IDEPGTO, new
                {
                    Id = ModelGravar.Id
                    ,
                    Id_IdePgto = id_IdePgto
                    ,
                    NatRend = ideNat.NatRend
                }, transaction);

                GravarLog.GravarLogSQLeJSON(INS_EFD_IDEPGTO, "InserirEFDIdePgto");

                if (ideNat.InfoPgto == null ||
                    ideNat.InfoPgto.Count <= 0)
                {
                    // The error is wrapped by the handler in InserirRegistrosBni and reaches the
                    // caller of GravarEFDReinfBenefNaoIdentificado as Erro 9 with its message.
                    throw new BeltaroException($"[Erro REINF0020] O evento [{ModelGravar.Id}] não poderá ser gravado pois não possui retenções/nota.", "", null, 412, "", null);
                }

                InserirEFDInfoPgto(transaction, id_IdePgto, ideNat.InfoPgto);
            }
        }

        /// <summary>
        /// Inserts each payment with its own ID and, when present, its process rows under that ID.
        /// Amounts go through FatEfdReinfUtils.ToDecimal. The tax is fixed to "IR" and NF_PREPARADA
        /// to 'S' on every row.
        /// </summary>
        private void InserirEFDInfoPgto(IDbTransaction transaction, string id_IdePgto,
                                                List<MelveLin.DTO.Requests.Faturamento.EFDReinf.EvtSerie4000.Evt4040.InfoPgto> infoPgto)
        {
            foreach (var item in infoPgto)
            {
                var id_InfoPgto = _funcao.BuscaProximoNumero(1, 1, "EFD_INFOPGTO", "ID_INFOPGTO").ToString();

                // The payment date is parsed with Convert.ToDateTime and bound as yyyy/MM/dd text.
                // Text that cannot be parsed throws, which aborts the save.
                var dtFGInfoPgto = Convert.ToDateTime(item.DtFG).ToString("yyyy/MM/dd").ToString();
                var VlrLiqInfoPgto = FatEfdReinfUtils.ToDecimal(item.VlrLiq);
                var VlrBaseIrInfoPgto = FatEfdReinfUtils.ToDecimal(item.VlrBaseIr);
                var VlrIrInfoPgto = FatEfdReinfUtils.ToDecimal(item.VlrIr);
                var tpInscEstab = item.TpInscEstab.ToInt();
                var tributo = "IR";
                var nfPreparada = 'S';

                DbContext.Execute(INS_EFD_INFOPGTO, new
                {
                    id_InfoPgto = id_InfoPgto
                    ,
                    dTFG = dtFGInfoPgto
                    ,
                    VlrLiq = VlrLiqInfoPgto
                    ,
                    VlrBaseIr = VlrBaseIrInfoPgto
                    ,
                    vlrIr = VlrIrInfoPgto
                    ,
                    Descr = item.Descr
                    ,
                    DtEscrCont = item.DtEscrCont
                    ,
                    id_IdePgto = id_IdePgto
                    ,
                    tpInscEstab = tpInscEstab
                    ,
                    NrInscEstab = item.NrInscEstab
                    ,
                    tributo = tributo
                    ,
                    nfPreparada = nfPreparada
                }, transaction);

                GravarLog.GravarLogSQLeJSON(INS_EFD_INFOPGTO, "InserirEFDInfoPgto");

                // Payments without process entries get no EFD_INFOPROCRET rows.
                if (item.InfoProcRet != null &&
                    item.InfoProcRet.Count > 0)
                {
                    InserirEFDInfoProcRet(transaction, id_InfoPgto, item.InfoProcRet);
                }
            }
        }

        /// <summary>
        /// Writes one row per process entry, each with its own ID and linked to the payment through
        /// id_InfoPgto. The three amounts are converted with FatEfdReinfUtils.ToDecimal.
        /// </summary>
        private void InserirEFDInfoProcRet(IDbTransaction transaction, string id_InfoPgto,
                                                    List<MelveLin.DTO.Requests.Faturamento.EFDReinf.EvtSerie4000.Evt4040.InfoProcRet> infoProcRet)
        {
            foreach (var item in infoProcRet)
            {
                var id_InfoProcRet = _funcao.BuscaProximoNumero(1, 1, "EFD_INFOPROCRET", "ID_INFOPROCRET").ToString();

                var VlrBaseSuspIrInfoProcRet = FatEfdReinfUtils.ToDecimal(item.VlrBaseSuspIr);
                var VlrNIrInfoProcRet = FatEfdReinfUtils.ToDecimal(item.VlrNIr);
                var VlrDepIrInfoProcRet = FatEfdReinfUtils.ToDecimal(item.VlrDepIr);

                DbContext.Execute(INS_EFD_INFOPROCRET, new
                {
                    id_InfoProcRet = id_InfoProcRet
                    ,
                    TpProcRet = item.TpProcRet
                    ,
                    NrProcRet = item.NrProcRet
                    ,
                    CodSusp = item.CodSusp
                    ,
                    vlrBaseSuspIr = VlrBaseSuspIrInfoProcRet
                    ,
                    vlrNIR = VlrNIrInfoProcRet
                    ,
                    vlrDepIR = VlrDepIrInfoProcRet
                    ,
                    id_InfoPgto = id_InfoPgto
                }, transaction);

                GravarLog.GravarLogSQLeJSON(INS_EFD_INFOPROCRET, "InserirEFDInfoProcRet");
            }
        }

        /// <summary>
        /// Deletes the event's rows bottom-up: process rows, then payments, then natures, then the
        /// header. The first two deletes find their rows by joining through EFD_IDEPGTO on
        /// ID_EVENTO, so deleting EFD_IDEPGTO earlier would leave those rows unmatched and in
        /// place. On failure it rolls back, logs the error and throws REINF0002 with the event ID.
        /// </summary>
        private void DeletarRegistrosBni(IDbTransaction transaction)
        {
            try
            {
                DeletarPorInfoPgto(transaction, "INFOPROCRET");
                DeletarPorInfoPgto(transaction, "INFOPGTO");

                DeletarPorIdEvento(transaction, "EFD_IDEPGTO");
                DeletarPorIdEvento(transaction, "EFD_EVTRET_RETORNO");
            }
            catch (Exception ex)
            {
                DbContext.RollbackTransaction(transaction);
                // Errors of the module's own exception type are logged with their error object;
                // any other error is logged with its message.
                if (ex.GetType() == typeof(BeltaroException))
                {
                    var beltaroException = (BeltaroException)ex;
                    GravarLog.GravarLogErro(beltaroException.GetErrorObject().ToString(), "Erro ao apagar dados em tabela.", ex.Message, dadosDaEmpresa.Empresa.ToString(), dadosDaEmpresa.Revenda.ToString(), nameof(FatEFDReinfEvtBenefNaoIdentificadoModulo));
                }
                else
                {
                    GravarLog.GravarLogErro($"[Erro REINF0003] Falha ao gravar os registros para o ID [{""}]. Erro completo: [{ex.Message}].", "Erro ao apagar dados em tabela.", ex.Message, dadosDaEmpresa.Empresa.ToString(), dadosDaEmpresa.Revenda.ToString(), nameof(FatEFDReinfEvtBenefNaoIdentificadoModulo));
                }

                throw new BeltaroException($"[Erro REINF0002] Falha ao remover os registros para o ID [{ModelGravar.Id}]. Erro completo: [{ex.Message}].");
            }
        }

        /// <summary>
        /// Deletes the rows of the given table whose key column equals the current event ID. For
        /// example, ("EFD_IDEPGTO") runs "delete from EFD_IDEPGTO where ID_EVENTO = :Id". The table
        /// name is interpolated into the SQL, and the calls here pass only literal names.
        /// </summary>
        private void DeletarPorIdEvento(IDbTransaction transaction, string tabela, string campoChave = "ID_EVENTO")
        {
            string sql = $"delete from {tabela} where {campoChave} = :Id";

            DbContext.Execute(sql, new
            {
                Id = ModelGravar.Id
            }, transaction);

            GravarLog.GravarLogSQLeJSON(sql, "DeletarPorIdEvento");
        }

        /// <summary>
        /// Deletes rows reached from the event through IdePgto and InfoPgto. tabela is given
        /// without the EFD_ prefix and, when campoChave is empty, also names the key column. For
        /// example, ("INFOPROCRET") becomes "delete from EFD_INFOPROCRET where ID_INFOPROCRET in
        /// (select CHA.ID_INFOPROCRET from EFD_INFOPROCRET CHA, ... where CHA.ID_INFOPGTO =
        /// PGTO.ID_INFOPGTO ...)". With ("INFOPGTO"), CHA is EFD_INFOPGTO itself, joined to its own
        /// rows.
        /// </summary>
        private void DeletarPorInfoPgto(IDbTransaction transaction, string tabela, string campoChave = "")
        {
            if (campoChave == "")
                campoChave = tabela;

            string sql = $@"delete from EFD_{tabela}
                                     where ID_{campoChave} in (select CHA.ID_{campoChave}
                                                              from EFD_{campoChave} CHA,
                                                                   EFD_INFOPGTO PGTO,
                                                                   EFD_IDEPGTO IPGT
                                                             where CHA.ID_INFOPGTO = PGTO.ID_INFOPGTO
                                                               and PGTO.ID_IDEPGTO = IPGT.ID_IDEPGTO
                                                               and IPGT.ID_EVENTO = :Id)";

            DbContext.Execute(sql, new
            {
                Id = ModelGravar.Id
            }, transaction);

            GravarLog.GravarLogSQLeJSON(sql, "DeletarPorInfoPgto");
        }

        #region ConsultarEFDReinfBenefNaoIdentificado
        /// <summary>
        /// Runs the event query and loads the natures of each event; events with no nature that has
        /// payments are left out. Rectifications (IndRetif "2") with no stored receipt take the
        /// last receipt found by FatEFDReinfGer.BuscarUltimoRecibo. Status is derived by
        /// FatEfdReinfUtils.ValidarStatusEvtRet from the two statuses and the protocol.
        /// </summary>
        private List<FatConsultaBenefNaoIdentificadoResponse> RetornaConsulta(string requestId)
        {
            // Both requestId and dataPeriodo are passed; the SQL built by MontarSqlCentral always
            // uses the period and uses requestId only when an ID was given.
            var result = DbContext.ObterLista<FatConsultaBenefNaoIdentificadoCapa>(MontarSqlPagamentos(), new { requestId, dataPeriodo = periodo_central });

            var retorno = new List<FatConsultaBenefNaoIdentificadoResponse>();

            foreach (var item in result)
            {
                var lstIdeNat = ObterListaIdeNat(item.Id);
                if (lstIdeNat.Count > 0)
                {
                    if (item.IndRetif.Equals("2") &&
                        string.IsNullOrWhiteSpace(item.NrRecibo))
                    {
                        item.NrRecibo = new FatEFDReinfGer().BuscarUltimoRecibo(item.Id);
                    }

                    // When the row has no ID and centralization is on, the matrix company's CNPJ
                    // and name replace the establishment ones. TpInscEstab is always returned as
                    // "1".
                    retorno.Add(new FatConsultaBenefNaoIdentificadoResponse
                    {
                        Id = item.Id,
                        IndRetif = item.IndRetif,
                        NrRecibo = item.NrRecibo,
                        PerApur = item.PerApur,
                        TpAmb = item.TpAmb,
                        ProcEmi = item.ProcEmi,
                        VerProc = item.VerProc,
                        TpInsc = item.TpInsc,
                        NrInsc = item.NrInsc,
                        Status = FatEfdReinfUtils.ValidarStatusEvtRet(item.StatusEfdEventos, item.StatusEfdEvtRet, item.ProtocoloEnvio, item.Id),
                        ProtocoloEnvio = item.ProtocoloEnvio,
                        NrInscEstab = (string.IsNullOrWhiteSpace(item.Id) && EvtInfoContri.CentralizaMatriz.ToLower().Equals("s")) ? dadosDaEmpresa.CnpjMatriz : item.NrInscEstab,
                        TpInscEstab = "1",
                        NmRazaoEstab = (string.IsNullOrWhiteSpace(item.Id) && EvtInfoContri.CentralizaMatriz.ToLower().Equals("s")) ? dadosDaEmpresa.RazaoSocial : item.NmRazaoEstab,
                        IdeNat = lstIdeNat
                    });
                }
            }

            return retorno;
        }

        /// <summary>
        /// Loads the natures of one event. Natures whose payment list comes back empty are dropped,
        /// so an empty result means the event has no payments at all.
        /// </summary>
        private List<IdeNat> ObterListaIdeNat(string iD)
        {
            var retorno = new List<IdeNat>();

            var result = DbContext.ObterLista<SelectIdeNat>(MontarSqlEFDIdeNat(), new { iD = iD });
            foreach (var item in result)
            {
                var lstInfoPgto = ObterListaInfoPgto(item.Id_IdePgto);
                if (lstInfoPgto.Count > 0)
                {
                    retorno.Add(new IdeNat
                    {
                        NatRend = item.NatRend,
                        InfoPgto = lstInfoPgto
                    });
                }
            }

            return retorno;
        }

        /// <summary>
        /// Loads the payments of one nature together with their process entries. Dates are returned
        /// as yyyy-MM-dd and amounts through ValorPadrao with "n2". InfoProcRet is null rather than
        /// an empty list when a payment has no entries.
        /// </summary>
        private List<InfoPgto> ObterListaInfoPgto(string id_IdePgto)
        {
            var retorno = new List<InfoPgto>();

            var result = DbContext.ObterLista<SelectInfoPgto>(MontarSqlEFDInfoPgto(), new { id_IdePgto = id_IdePgto });
            foreach (var item in result)
            {
                var lstInfoProcRet = ObterListaInfoProcRet(item.Id_InfoPgto);

                retorno.Add(new InfoPgto
                {
                    TpInscEstab = item.TpInscEstab,
                    NrInscEstab = item.NrInscEstab,
                    NmRazaoEstab = item.NmRazaoEstab,
                    DtFG = item.DtFG.ToString("yyyy-MM-dd"),
                    VlrLiq = FatEfdReinfUtils.ValorPadrao(item.VlrLiq.ToString(), "n2"),
                    VlrBaseIr = FatEfdReinfUtils.ValorPadrao(item.VlrBaseIr.ToString(), "n2"),
                    VlrIr = FatEfdReinfUtils.ValorPadrao(item.VlrIr.ToString(), "n2"),
                    Descr = item.Descr,
                    InfoProcRet = (lstInfoProcRet != null && lstInfoProcRet.Count > 0) ? lstInfoProcRet : null,
                    OrigemInfo = item.OrigemInfo,
                    Tributo = item.Tributo,
                    NfPreparada = item.NfPreparada
                });
            }

            return retorno;
        }

        /// <summary>
        /// Maps one payment's process rows to the response type, reading them through the
        /// SelectInfoProcRet row type of the 4020 models and formatting the three amounts with
        /// "n2".
        /// </summary>
        private List<InfoProcRet> ObterListaInfoProcRet(string id_InfoPgto)
        {
            var retorno = new List<InfoProcRet>();

            var sql = MontarSqlEFDInfoProcRet();

            var result = DbContext.ObterLista<MelveLin.DTO.Models.Faturamento.EFDReinf.EvtSerie4000.Evt4020.SelectInfoProcRet>(sql, new { id_InfoPgto = id_InfoPgto });

            foreach (var item in result)
            {
                retorno.Add(new InfoProcRet
                {
                    TpProcRet = item.TpProcRet,
                    NrProcRet = item.NrProcRet,
                    CodSusp = item.CodSusp,
                    VlrBaseSuspIr = FatEfdReinfUtils.ValorPadrao(item.VlrBaseSuspIR, "n2"),
                    VlrNIr = FatEfdReinfUtils.ValorPadrao(item.VlrNIR, "n2"),
                    VlrDepIr = FatEfdReinfUtils.ValorPadrao(item.VlrDepIR, "n2")
                });
            }

            return retorno;
        }

        /// <summary>
        /// Nature query for one event, bound by :iD; the text is logged on every call.
        /// </summary>
        private string MontarSqlEFDIdeNat()
        {
            const string sql = @"select EIDE.NATREND as NatRend,                           
                            EIDE.ID_IDEPGTO as Id_IdePgto
                       from EFD_IdePgto EIDE
                      where EIDE.ID_EVENTO = :iD";

            GravarLog.GravarLogSQLeJSON(sql, "003-4040 MontarSqlEFDIdeNat");
            return sql;
        }

        /// <summary>
        /// Prefixes the select list to sql_central, so MontarSqlCentral must have run first.
        /// DISTINCT removes the repeats that come from joining one event to many natures, payments
        /// and process rows.
        /// </summary>
        private string MontarSqlPagamentos()
        {
            var sql = @"select distinct EER.ID_EVENTO as Id, 
                                      EER.INDRETIF as IndRetif,
                                      EER.NRRECIBO as NrRecibo,
                                      EER.PERAPUR as PerApur,
                                      EER.TPAMB as TpAmb,
                                      EER.PROCEMI as ProcEmi,
                                      EER.VERPROC as VerProc,
                                      EER.TPINSC as TpInsc,
                                      EER.NRINSC as NrInsc,
                                      EVRET.STATUS as StatusEfdEvtRet,
                                      EVEN.CDRETORNO as StatusEfdEventos,
                                      EVRET.PROTOCOLO_ENVIO as ProtocoloEnvio,
                                      coalesce(EER.TP_INSC_ESTAB,1) as TpInscEstab,
                                      EER.NR_INSC_ESTAB NrInscEstab,
                                      EER.NM_RAZAO_ESTAB NmRazaoEstab
                                      " + sql_central + " ";

            GravarLog.GravarLogSQLeJSON(sql, "002-4040 MontarSqlPagamentos");
            return sql;
        }

        /// <summary>
        /// Builds the FROM and WHERE text of the event query and stores dataPeriodo for
        /// RetornaConsulta. The inner subquery keeps the highest ID_EVENTO per NR_INSC_ESTAB in the
        /// period among events with nature '19001' or '19009', so only the latest event of each
        /// establishment can be returned. This join always applies, so even a lookup by ID finds
        /// the event only if it is that latest one for its period.
        /// </summary>
        private string MontarSqlCentral(string id, string cnpjs = "", string dataPeriodo = "")
        {
            periodo_central = dataPeriodo;

            var sql = @" from EFD_EVTRET_RETORNO EER
                          inner join EFD_IDEPGTO EID on (EID.ID_EVENTO = EER.ID_EVENTO and EID.NATREND in ('19001', '19009'))
                          inner join EFD_INFOPGTO EIN on (EIN.ID_IDEPGTO = EID.ID_IDEPGTO)
                          left join EFD_INFOPROCRET ERET on (ERET.ID_INFOPGTO = EIN.ID_INFOPGTO)
                          inner join (select max(EER2.ID_EVENTO) ID_EVENTO
				                      from EFD_EVTRET_RETORNO EER2
                                     inner join EFD_IDEPGTO EID on (EID.ID_EVENTO = EER2.ID_EVENTO and EID.NATREND in ('19001', '19009'))
				                      where EER2.PERAPUR = :dataPeriodo
				                      group by EER2.NR_INSC_ESTAB) EVE ON (EVE.ID_EVENTO = EER.ID_EVENTO)
                          left join EFD_EVTRETTPEVENTOS EVENTOS ON (EVENTOS.ID_EVENTO = EVE.ID_EVENTO)
                          left join (select EER2.ID_EVTRET, EER2.STATUS, EER2.PROTOCOLO_ENVIO from EFD_EVTRET EER2) EVRET ON (EVRET.ID_EVTRET = EVENTOS.ID_EVTRET)
                          left join EFD_EVENTOS EVEN ON (EVEN.IDEVENTO = EER.ID_EVENTO)";

            // With an ID the filter is that ID alone; otherwise it filters by period and by the
            // establishment CNPJs stored on the payment rows.
            if (string.IsNullOrWhiteSpace(id) == false)
            {
                sql += "\n where EER.ID_EVENTO = :requestId ";
            }
            else
            {
                // cnpjs is placed inside one pair of quotes exactly as given. Several CNPJs
                // therefore match only if the text already contains the ',' separators between
                // them, e.g. A','B gives in ('A','B').
                sql += $" \n where EER.PERAPUR = :dataPeriodo and EIN.NRINSCESTAB in ('{cnpjs}') ";
            }

            GravarLog.GravarLogSQLeJSON(sql, "001-4040 MontarSqlCentral");
            return sql;
        }

        /// <summary>
        /// Payment query for one nature, bound by :id_IdePgto; the text is logged on every call.
        /// </summary>
        private string MontarSqlEFDInfoPgto()
        {
            var sql = @"select EINF.TPINSCESTAB as TpInscEstab,
                                EINF.NRINSCESTAB as NrInscEstab,
                                EINF.DTFG as DtFG,
                                EINF.VLR_LIQ as VlrLiq,
                                EINF.VLRBASEIR as VlrBaseIr,
                                EINF.VLRIR as VlrIr, 
                                EINF.DESCR as Descr,
                                EINF.ID_INFOPGTO as Id_InfoPgto,
                                EINF.ORIGEM_INFO as OrigemInfo,
                                EINF.TRIBUTO as Tributo,
                                EINF.NF_PREPARADA as NfPreparada
                        from EFD_InfoPgto EINF
                       where EINF.ID_IDEPGTO = :id_IdePgto";

            GravarLog.GravarLogSQLeJSON(sql, "004-4040 MontarSqlEFDInfoPgto");
            return sql;
        }

        /// <summary>
        /// Process-entry query for one payment, bound by :id_InfoPgto; the text is logged on every
        /// call.
        /// </summary>
        private string MontarSqlEFDInfoProcRet()
        {
            var sql = @"select IPRE.TPPROCRET as TpProcRet, 
                            IPRE.NRPROCRET as NrProcRet, 
                            IPRE.CODSUSP as CodSusp, 
                            IPRE.VLRBASESUSPIR as VlrBaseSuspIr, 
                            IPRE.VLRNIR as VlrNIr, 
                            IPRE.VLRDEPIR as VlrDepIr
                       from EFD_INFOPROCRET IPRE
                      where IPRE.ID_INFOPGTO = :id_InfoPgto";

            GravarLog.GravarLogSQLeJSON(sql, "005-4040 MontarSqlEFDInfoProcRet");
            return sql;
        }
        #endregion ConsultarEFDReinfBenefNaoIdentificado
    }
}
