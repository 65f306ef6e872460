/*
 * Reads and stores the returns of EFD-Reinf R-9005 retention events, for both the per-event return
 * (EvtRet) and the consolidated return (EvtRetCons). ConsultarEFDReinfRetencoesFonte builds a
 * query through MontarSqlCentral, which leaves its SQL and bind values in instance fields that
 * RetornaConsulta then runs. GravarEFDReinfRetencoesFonte keeps the request in ModelGravar and
 * finds or allocates the EFD_EVTRET header key by send protocol. Inside one transaction it then
 * writes the header, its link rows, lot occurrences, event rows, lot rows, XML and the totals with
 * their Men, Qui, Dec, Sem and Dia detail rows. Keys for new rows come from
 * FuncoesGerais.BuscaProximoNumero, and the write helpers read ModelGravar, so it must be set
 * before any of them runs.
 */
using MelveLin.DTO.Models.Faturamento.EFDReinf.EvtSerie4000.Evt9005;
using MelveLin.DTO.Requests.Faturamento.EFDReinf.EvtSerie4000.Evt9005;
using MelveLin.DTO.Responses.EFDReinf;
using MelveLin.DTO.Responses.EFDReinf.EvtSerie4000.Evt9005;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo.EFDReinf.EvtSerie1000.Evt9001;
using MelveLin.Geral;
using MelveLin.Infra;
using MelveLin.Infra.Modulos;
using MelveLin.Infra.Utils;
using MelveLin.Utils.CNPComponentes;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelveLin.Faturamento.Modulo.EFDReinf.EvtSerie4000.Evt9005
{
    /// <summary>
    /// Implements IFatEFDReinfModulo on top of BaseModulo, whose DbContext runs every query and
    /// command. An instance keeps per-call state in sql_Central, sql_Parametros and ModelGravar,
    /// and each public call overwrites those fields. A call therefore has to finish before the next
    /// call on the same instance starts, or one call would read another's query or request.
    /// </summary>
    public class FatEFDReinfEvtRetencoesFonteModulo : BaseModulo, IFatEFDReinfModulo
    {
        /// <summary>
        /// Takes SQL or JSON trace entries tagged with a numbered label (000 for the incoming
        /// request, 9xx for outcomes) and the error entries written in the catch blocks. It is
        /// created once in the constructor and shared by every method.
        /// </summary>
        private readonly FatEFDReinfLogs GravarLog;
        /// <summary>
        /// Supplies the next key for a given table and column through BuscaProximoNumero. Every new
        /// SEQ, SEQEVENTO, SEQLOTE, SEQ_EVENTO and parent id in this class comes from it, taken
        /// just before the insert that uses it.
        /// </summary>
        private readonly FuncoesGerais _funcao = new FuncoesGerais();
        /// <summary>
        /// SQL text for the consultation. The caller assigns it from MontarSqlCentral's return
        /// value, and RetornaConsulta reads it.
        /// </summary>
        private String sql_Central;
        /// <summary>
        /// Bind values that go with sql_Central. MontarSqlCentral sets this field as a side effect,
        /// so the two fields only match when both come from the same MontarSqlCentral call.
        /// </summary>
        private object sql_Parametros;
        /// <summary>
        /// The request being saved. GravarEFDReinfRetencoesFonte assigns it after the null check.
        /// The header, lot, XML and occurrence writers read lot-level values from it (CdResposta,
        /// DescResposta, DhRecepcao, XmlEnv, XmlRet, Ocorrencias) instead of taking them as
        /// parameters.
        /// </summary>
        private FatEvtRetencoesFonteRequest ModelGravar { get; set; }

        #region Construtor

        /// <summary>
        /// Only the logger is created here; DbContext comes from BaseModulo.
        /// </summary>
        public FatEFDReinfEvtRetencoesFonteModulo()
        {
            this.GravarLog = new FatEFDReinfLogs();
        }

        #endregion Construtor

        #region Consultar

        /// <summary>
        /// Writes the receipt number into every EFD_EVTRET_RETORNO row with the given ID_EVENTO.
        /// Both AtualizarEFDEvtRetRetorno overloads use it, taking the value from InfoTotal or from
        /// InfoCrCnr.
        /// </summary>
        private const String ATU_EFD_EVTRET_RETORNO = @"update EFD_EVTRET_RETORNO set
                                                        NRRECIBO = :NrRecArqBase                
                                                  where ID_EVENTO = :idEvento";

        /// <summary>
        /// Runs whatever sql_Central and sql_Parametros hold at the moment of the call, so
        /// MontarSqlCentral must already have run and its result must be stored in sql_Central.
        /// Rows map to FatConsultaRetencoesFonteResponse through the IdEvento and Protocolo column
        /// aliases.
        /// </summary>
        private List<FatConsultaRetencoesFonteResponse> RetornaConsulta()
        {
            return base.DbContext.ObterLista<FatConsultaRetencoesFonteResponse>(sql_Central, sql_Parametros);
        }

        /// <summary>
        /// Returns one of two queries and stores its bind values in sql_Parametros. With an event
        /// id, it joins the link table EFD_EVTRETTPEVENTOS to its EFD_EVTRET header and returns
        /// that event id with the send protocol. Without one, it lists the headers of the period
        /// with IdEvento as an empty string. Both forms leave out headers whose STATUS is 'C'.
        /// Example: id "ABC" binds idEvento = "ABC" and ignores perApur; id "" with perApur "P"
        /// binds only perApur.
        /// </summary>
        private string MontarSqlCentral(String id, String perApur = "")
        {
            String sql;

            // A null, empty or whitespace-only id falls through to the period query.
            if (!string.IsNullOrWhiteSpace(id))
            {
                sql = @"select ETPE.ID_EVENTO as IdEvento, ERET.PROTOCOLO_ENVIO as Protocolo 
                                                 from EFD_EVTRETTPEVENTOS ETPE, EFD_EVTRET ERET
                                                where ETPE.ID_EVENTO in (:idEvento)
                                                  and ETPE.ID_EVTRET = ERET.ID_EVTRET
                                                  and ERET.STATUS <> 'C'";
                // The in (...) list receives a single bound value, so each call looks up exactly
                // one event id.
                sql_Parametros = new { idEvento = id };
            }
            else
            {
                sql = @"select '' as IdEvento, ERET.PROTOCOLO_ENVIO as Protocolo 
                                                 from EFD_EVTRET ERET
                                                where ERET.PER_APUR = :perApur
                                                  and ERET.STATUS <> 'C'";
                sql_Parametros = new { perApur = perApur };
            }

            // Only the SQL text is logged; the bound values are not part of the entry.
            GravarLog.GravarLogSQLeJSON(sql, "001-9005 MontarSqlCentral");

            return sql;
        }

        /// <summary>
        /// Returns the headers of a period when TipoEventos is null or empty. Otherwise it runs one
        /// query per listed event and appends the rows in list order. Example: ids A and B run two
        /// queries; if A matches one header and B matches two, the result has three rows with A's
        /// first. A repeated id is queried again, so its rows appear twice. Any failure is logged
        /// and rethrown as a BeltaroException with code REINF0004.
        /// </summary>
        public List<FatConsultaRetencoesFonteResponse> ConsultarEFDReinfRetencoesFonte(FatConsultaRetencoesFonteRequest request)
        {
            try
            {
                // JsonConvert.SerializeObject(null) yields the text null. A null request is
                // therefore logged, then fails on the TipoEventos access below and lands in the
                // catch.
                GravarLog.GravarLogSQLeJSON(JsonConvert.SerializeObject(request), "000-Request ConsultarEFDReinfRetencoesFonte");
                var response = new List<FatConsultaRetencoesFonteResponse>();
                if (request.TipoEventos == null || request.TipoEventos.Count <= 0)
                {
                    sql_Central = MontarSqlCentral("", request.PerApur);
                    response = RetornaConsulta();
                }
                else
                {
                    // sql_Central is reassigned on every pass and MontarSqlCentral replaces
                    // sql_Parametros, so each query runs with its own id.
                    foreach (var item in request.TipoEventos)
                    {
                        sql_Central = MontarSqlCentral(item.IdEvento, "");
                        var response2 = new List<FatConsultaRetencoesFonteResponse>();
                        response2 = RetornaConsulta();
                        foreach (var item2 in response2)
                        {
                            response.Add(item2);
                        }
                    }
                }
                GravarLog.GravarLogSQLeJSON(JsonConvert.SerializeObject(response), "999-9005 Response ConsultarEFDReinfRetencoesFonte");
                return response;
            }
            catch (Exception ex)
            {
                // GetType() == typeof compares the exact runtime type. A subclass of
                // BeltaroException therefore takes the else branch and is logged with the generic
                // REINF0004 text instead of its error object.
                if (ex.GetType() == typeof(BeltaroException))
                {
                    BeltaroException lx = (BeltaroException)ex;
                    GravarLog.GravarLogErro(lx.GetErrorObject().ToString(), "9005 Erro ao consultar dados de tabela.", ex.Message, "", "", "FatEFDReinfEvtRetencoesFonteModulo");
                }
                else
                {
                    GravarLog.GravarLogErro(String.Format("[Erro REINF0004] Falha ao consultar os registros. Erro completo: [{0}].", ex.Message), "9005 Erro ao consultar dados de tabela.", ex.Message, "", "", "FatEFDReinfEvtRetencoesFonteModulo");
                }

                // The original exception is replaced by a new BeltaroException holding only its
                // message, so the stack trace of the cause is not carried to the caller.
                throw new BeltaroException(string.Format("[Erro REINF0004] Falha ao consultar os registros. Erro completo: [{0}].", ex.Message));
            }
        }

        #endregion Consultar

        #region Gravar

        /// <summary>
        /// Saves one return and reports the outcome in the response instead of throwing. It returns
        /// Erro = 9 with a message for a null request, a missing NrInsc or any exception, and a
        /// default response on success. Requests whose first return carries EvtTotal go to
        /// FatEfdReinfEvtTotalModulo. Otherwise the header key is resolved by protocol, a
        /// transaction is opened, AtualizarOuGravarRegistros writes every table, and the
        /// transaction is committed.
        /// </summary>
        public FatEFDReinfRespostaResponse GravarEFDReinfRetencoesFonte(FatEvtRetencoesFonteRequest request)
        {
            try
            {
                GravarLog.GravarLogSQLeJSON(JsonConvert.SerializeObject(request), "000-9005 Request GravarEFDReinfRetencoesFonte");

                // The request is serialized for the log before this check; the 997 label marks the
                // empty-request exit.
                if (request == null)
                {
                    string mensagem = "9005 Lista de Eventos da GRAVAÇÃO está vazia";
                    GravarLog.GravarLogSQLeJSON(JsonConvert.SerializeObject(request), "997-" + mensagem);
                    return new FatEFDReinfRespostaResponse { Erro = 9, Mensagem = mensagem };
                }

                // Must come before every helper call below, because those helpers read lot-level
                // data from ModelGravar rather than from parameters.
                ModelGravar = request;

                // IsNullOrEmpty lets a whitespace-only NrInsc through; only null or "" stops here,
                // with label 998.
                if (string.IsNullOrEmpty(request.NrInsc))
                {
                    string mensagem = "9005 Estabelecimento não encontrado no Json";
                    GravarLog.GravarLogSQLeJSON(JsonConvert.SerializeObject(request), "998-" + mensagem);
                    return new FatEFDReinfRespostaResponse { Erro = 9, Mensagem = mensagem };
                }

                // Only the first return is inspected. If it has EvtTotal, the whole request, every
                // other entry included, goes to the other module and none of the writes in this
                // class run, so no transaction is opened here.
                if (request.RetornoEventos != null && request.RetornoEventos.Count > 0 && request.RetornoEventos[0].EvtTotal != null)
                {
                    return new FatEfdReinfEvtTotalModulo().GravarEFDReinfEvtTotal(request);
                }

                // Runs before the transaction and outside it. It yields the existing header's key
                // and flags, or a newly allocated key with both flags false.
                VerificaSeExisteRegistros retornoVerificaSeExisteRegistro = IdentificarIdEvtRet(request.ProtocoloEnvio);
                // Every write below receives this transaction, so the header, links, events, lots,
                // XML and totals become visible together or not at all.
                System.Data.IDbTransaction transaction = this.DbContext.BeginTrasaction();

                // On failure, this call rolls the transaction back, logs the error and throws a
                // BeltaroException, which the catch below turns into an Erro = 9 response.
                AtualizarOuGravarRegistros(transaction, retornoVerificaSeExisteRegistro, request.RetornoEventos, request.ProtocoloEnvio, request.IdeTransmissor, request.IdEventos);

                this.DbContext.CommitTransaction(null);

                GravarLog.GravarLogSQLeJSON(JsonConvert.SerializeObject(request), "900-9005 Gravado com sucesso");

                // An empty response signals success; its Erro field keeps its default value.
                return new FatEFDReinfRespostaResponse();
            }
            catch (Exception ex)
            {
                // Also catches failures from the earlier steps, such as the key lookup. Those are
                // not written to the error log here; they are only returned in Mensagem.
                return new FatEFDReinfRespostaResponse { Erro = 9, Mensagem = ex.Message };
            }
        }

        #endregion Gravar

        #region Cabeçalhos Registros

        /// <summary>
        /// Header row of a return, keyed by ID_EVTRET. It carries the send protocol that
        /// IdentificarIdEvtRet later searches by.
        /// </summary>
        private const String INS_EFD_EVTRET = @"insert into EFD_EVTRET
                                                            (ID_EVTRET,                                                            
                                                             TPINSC,
                                                             NRINSC,
                                                             DHRECEPCAO,
                                                             VERSAOAPLICATIVORECEPCAO,
                                                             PROTOCOLO_ENVIO,
                                                             CDRESPOSTA,
                                                             DESCRESPOSTA,                                                            
                                                             STATUS,
                                                             PER_APUR)
                                                        values 
                                                            (:id_EvtRet,
                                                             :tpInsc,
                                                             :NrInsc,
                                                             :dhRecepcao,
                                                             :VersaoAplicativoRecepcao,
                                                             :ProtocoloEnvio,
                                                             :CdResposta,
                                                             :DescResposta,
                                                             :statusEvtret,
                                                             :PerApur)";

        /// <summary>
        /// IDLOTE is filled with the EFD_EVTRET header key, so lot-level occurrences are attached
        /// to the return header rather than to an EFD_LOTE row.
        /// </summary>
        private const String INS_EFD_REGOCORLOTE = @"insert into EFD_REGOCORLOTE
                                                                 (IDLOTE,
                                                                  SEQLOTE,
                                                                  TPOCORR,
                                                                  LOCALERROAVISO,
                                                                  CODRESP,
                                                                  DSCRESP)
                                                            values 
                                                                 (:id_EvtRet,
                                                                  :seqLote,
                                                                  :Tipo,
                                                                  :localizacao,
                                                                  :Codigo,
                                                                  :descricao)";

        /// <summary>
        /// Links a header to each event id sent under its protocol; MontarSqlCentral and
        /// IdentificarIdEvtRet join through these rows.
        /// </summary>
        private const String INS_EFD_EVTRETTPEVENTOS = @"insert into EFD_EVTRETTPEVENTOS
                                                                     (ID_EVTRET,
                                                                      ID_EVENTO,
                                                                      PROTOCOLO_ENVIO,
                                                                      SEQ_EVENTO)
                                                                values 
                                                                     (:id_EvtRet,
                                                                      :id_Evento,
                                                                      :protocoloEnvio,
                                                                      :seqEvento)";

        /// <summary>
        /// Counts lots with the given id; InserirEFDLote uses a positive count to choose
        /// UPDT_EFD_LOTE over INS_EFD_LOTE.
        /// </summary>
        private const String BUSCAR_EFD_LOTE = "SELECT count(*) FROM EFD_LOTE WHERE IDLOTE = :idLote";

        private const String UPDT_EFD_LOTE = @"UPDATE
	                                      EFD_LOTE
                                      set
	                                      PERAPUR = :PerApur,
	                                      IDTRANSMISSOR = :ideTransmissor,
	                                      CDSTATUS = :cdRetorno,
	                                      DESCRETORNO = :descRetorno,
	                                      NRPROTLOTE = :NrProtLote
                                      WHERE
	                                      IDLOTE = :idLote";

        private const String INS_EFD_LOTE = @"insert into EFD_LOTE
                                                          (IDLOTE,
                                                           PERAPUR,
                                                           IDTRANSMISSOR,
                                                           CDSTATUS,
                                                           DESCRETORNO,
                                                           NRPROTLOTE)
                                                     values
                                                          (:idLote,
                                                           :PerApur,
                                                           :ideTransmissor,
                                                           :cdRetorno,
                                                           :descRetorno,
                                                           :NrProtLote)";

        /// <summary>
        /// Full event row, including the contributor and establishment inscriptions.
        /// ATU_EFD_EVENTOS later rewrites only the processing, status, receipt and duplicate fields
        /// of the row keyed by IDLOTE and IDEVENTO.
        /// </summary>
        private const String INS_EFD_EVENTOS = @"insert into EFD_EVENTOS
                                                             (IDLOTE,
                                                              IDEVENTO,
                                                              TPEV,
                                                              IDEV,
                                                              TPINSC,
                                                              NRINSC,
                                                              DHPROCESS,
                                                              HASH,
                                                              CDRETORNO,
                                                              DESCRETORNO,
                                                              NRRECARQBASE,
                                                              TPINSC_IDEESTAB,
                                                              NRINSC_IDEESTAB,
                                                              EVTDUPL,
                                                              DH_RECEPCAO)                
                                                        values
                                                             (:idLote,
                                                              :idEvento,
                                                              :TpEv,
                                                              :IdEv,
                                                              :tpInsc,
                                                              :NrInsc,
                                                              :DhProcess,
                                                              :Hash,
                                                              :cdRetorno,
                                                              :descRetorno,
                                                              :NrRecArqBase,
                                                              :tpInscEstab,
                                                              :nrInscEstab,
                                                              :evtDupl,
                                                              :DhRecepcao)";

        /// <summary>
        /// Chooses between inserting and updating, guided by the flags from IdentificarIdEvtRet. A
        /// new header gets an EFD_EVTRET insert (which also stores the lot occurrences) and one
        /// link row per IdEventos entry. An existing header gets its lot occurrences and then a
        /// header update. Event rows are then updated when ExisteRegEfdEventos is set and inserted
        /// otherwise. Any exception rolls the transaction back, is logged, and is rethrown as a
        /// REINF0003 BeltaroException.
        /// </summary>
        private void AtualizarOuGravarRegistros(System.Data.IDbTransaction transaction, VerificaSeExisteRegistros retornoVerificaSeExisteRegistro, List<RetornoEvento> retornoEventos, string protocoloEnvio, string ideTransmissor, List<IdEvento> idEventos)
        {
            try
            {
                // The 100 and 200 entries bracket the whole write, so a 100 entry without a
                // matching 200 means an exception ended the write before it finished.
                GravarLog.GravarLogSQLeJSON(ATU_EFD_EVENTOS, "100-9005 AtualizarOuGravarRegistros");

                // On this path, AtualizaEFDEvtRet's own occurrence insert does not run because it
                // requires ExisteRegEvtRet to be false. Occurrences for an existing header are
                // therefore written once, here.
                if (retornoVerificaSeExisteRegistro.ExisteRegEvtRet)
                {
                    if (ModelGravar.Ocorrencias != null && ModelGravar.Ocorrencias.Count > 0)
                    {
                        InserirEFDOcorLote(transaction, retornoVerificaSeExisteRegistro.IdEvtRet, ModelGravar.Ocorrencias);
                    }
                }
                else
                {
                    InserirEFDEvtRet(transaction, retornoVerificaSeExisteRegistro.IdEvtRet, retornoEventos);

                    // Inserir na EFD_EVTRETTPEVENTOS os Ids dos eventos desse Protocolo.
                    foreach (var IdEvento in idEventos)
                    {
                        InserirEFDEvtRetTpEventos(transaction, retornoVerificaSeExisteRegistro.IdEvtRet, IdEvento.Id, protocoloEnvio);
                    }
                }

                // A header inserted above is not updated again; only a header found by protocol
                // gets the new lot, status and response values.
                if (retornoVerificaSeExisteRegistro.ExisteRegEvtRet)
                {
                    AtualizaEFDEvtRet(transaction, retornoVerificaSeExisteRegistro, protocoloEnvio);
                }

                if (retornoEventos != null && retornoEventos.Count > 0)
                {
                    // One flag decides for the whole list. When the row read in
                    // IdentificarIdEvtRet shows a linked EFD_EVENTOS row, every entry is treated
                    // as an update.
                    if (retornoVerificaSeExisteRegistro.ExisteRegEfdEventos)
                    {
                        AtualizarRegistros(transaction, retornoEventos);
                    }
                    else
                    {
                        InserirRegistros(transaction, retornoEventos, ideTransmissor);
                    }
                }

                GravarLog.GravarLogSQLeJSON(ATU_EFD_EVENTOS, "200-9005 AtualizarOuGravarRegistros");
            }
            catch (Exception ex)
            {
                // Rollback happens before logging and rethrowing, so nothing written in this call
                // remains. The new exception keeps only the message of the cause.
                this.DbContext.RollbackTransaction(transaction);
                if (ex.GetType() == typeof(BeltaroException))
                {
                    BeltaroException lx = (BeltaroException)ex;
                    GravarLog.GravarLogErro(lx.GetErrorObject().ToString(), "Erro ao gravar dados em tabela.", ex.Message, "1", "1", "FatEFDReinfEvtRetencoesFonteModulo");
                }
                else
                {
                    GravarLog.GravarLogErro(String.Format("[Erro REINF0003] Falha ao gravar os registros para o ID [{0}]. Erro completo: [{1}].", "", ex.Message), "Erro ao gravar dados em tabela.", ex.Message, "1", "1", "FatEFDReinfEvtRetencoesFonteModulo");
                }

                throw new BeltaroException(string.Format("[Erro REINF0003] Falha ao gravar os registros para o ID [{0}]. Erro completo: [{1}].", "", ex.Message));
            }
        }

        /// <summary>
        /// Updates existing event rows. An entry whose EvtRetCons has IdeRecRetorno or InfoRecEv
        /// goes through the consolidated overloads, keyed by EvtRetCons.IdLote, and skips the rest
        /// of the loop body. Every other entry is handled as an EvtRet, keyed by the entry's Id. In
        /// both cases the event row is updated first, then the receipt in EFD_EVTRET_RETORNO, and
        /// occurrences are appended when the status lists any.
        /// </summary>
        private void AtualizarRegistros(System.Data.IDbTransaction transaction, List<RetornoEvento> retornoEventos)
        {
            foreach (var retornoEvento in retornoEventos)
            {
                //caso seja o EvtRetCons
                if (retornoEvento.EvtRetCons != null)
                {
                    if (retornoEvento.EvtRetCons.IdeRecRetorno != null || retornoEvento.EvtRetCons.InfoRecEv != null)
                    {
                        // The event key comes from InfoRecEv.IdEv, so the update matches the row
                        // that InserirEFDEventos inserted with the same lot and event pair.
                        AtualizarEFDEventos(transaction, retornoEvento.EvtRetCons.IdLote, retornoEvento.EvtRetCons.InfoRecEv.IdEv, retornoEvento.EvtDupl, retornoEvento.EvtRetCons);
                        AtualizarEFDEvtRetRetorno(transaction, retornoEvento.EvtRetCons, retornoEvento.EvtRetCons.InfoRecEv.IdEv);

                        if (retornoEvento.EvtRetCons.IdeRecRetorno.IdeStatus != null && retornoEvento.EvtRetCons.IdeRecRetorno.IdeStatus.RegOcorr != null && retornoEvento.EvtRetCons.IdeRecRetorno.IdeStatus.RegOcorr.Count > 0)
                        {
                            // Occurrences are inserted, not replaced, so repeating an update
                            // appends another set of rows for the same event.
                            InserirEFDOcorEvento(transaction, retornoEvento.Id, retornoEvento.EvtRetCons.InfoRecEv.IdEv, retornoEvento.EvtRetCons.IdeRecRetorno.IdeStatus.RegOcorr);
                        }

                        // Skips the EvtRet handling below so a consolidated entry is not written
                        // twice.
                        continue;
                    }
                }

                //caso seja o 9005-EvtRet
                AtualizarEFDEventos(transaction, retornoEvento.Id, retornoEvento.EvtRet.InfoRecEv.IdEv, retornoEvento.EvtDupl, retornoEvento.EvtRet);
                AtualizarEFDEvtRetRetorno(transaction, retornoEvento.EvtRet, retornoEvento.EvtRet.InfoRecEv.IdEv);

                if (retornoEvento.EvtRet.IdeRecRetorno.IdeStatus != null && retornoEvento.EvtRet.IdeRecRetorno.IdeStatus.RegOcorr != null && retornoEvento.EvtRet.IdeRecRetorno.IdeStatus.RegOcorr.Count > 0)
                {
                    InserirEFDOcorEvento(transaction, retornoEvento.Id, retornoEvento.EvtRet.InfoRecEv.IdEv, retornoEvento.EvtRet.IdeRecRetorno.IdeStatus.RegOcorr);
                }
            }
        }

        /// <summary>
        /// Keyed by both IDLOTE and IDEVENTO. In SQL, an update whose pair matches no row changes
        /// nothing.
        /// </summary>
        private const String ATU_EFD_EVENTOS = @"update EFD_EVENTOS set
                                                        DHPROCESS = :DhProcess,
                                                        HASH = :Hash,
                                                        CDRETORNO = :cdRetorno,
                                                        DESCRETORNO = :descRetorno,
                                                        NRRECARQBASE = :NrRecArqBase,
                                                        EVTDUPL = :evtDupl,
                                                        DH_RECEPCAO = :DhRecepcao
                                                  where IDLOTE = :idLote
                                                    and IDEVENTO = :idEvento";

        /// <summary>
        /// Sets NRRECIBO on every EFD_EVTRET_RETORNO row for the event; an event without
        /// InfoTotal is skipped.
        /// </summary>
        private void AtualizarEFDEvtRetRetorno(System.Data.IDbTransaction transaction, EvtRet evtRet, string idEvento)
        {
            // Returning before the log call means a skipped event leaves no 002 entry.
            if (evtRet.InfoTotal == null) return;
            GravarLog.GravarLogSQLeJSON(ATU_EFD_EVTRET_RETORNO, "002-9005 AtualizarEFDEvtRetRetorno");

            this.DbContext.Execute(ATU_EFD_EVTRET_RETORNO, new { idEvento = idEvento, NrRecArqBase = evtRet.InfoTotal.NrRecArqBase }, transaction);
        }

        /// <summary>
        /// Same receipt update taken from InfoCrCnr of the consolidated return; an event without
        /// InfoCrCnr is skipped.
        /// </summary>
        private void AtualizarEFDEvtRetRetorno(System.Data.IDbTransaction transaction, EvtRetCons evtRetCons, string idEvento)
        {
            if (evtRetCons.InfoCrCnr == null) return;
            GravarLog.GravarLogSQLeJSON(ATU_EFD_EVTRET_RETORNO, "006-9005 AtualizarEFDEvtRetRetorno");

            this.DbContext.Execute(ATU_EFD_EVTRET_RETORNO, new { idEvento = idEvento, NrRecArqBase = evtRetCons.InfoCrCnr.NrRecArqBase }, transaction);
        }

        /// <summary>
        /// Rewrites the processing fields of one event row. The event's CdRetorno is converted by
        /// ValidarStatusEfdEventos. Without IdeStatus, both the code and the description are
        /// written as null, replacing any earlier values. NRRECARQBASE becomes null when InfoTotal
        /// is missing.
        /// </summary>
        private void AtualizarEFDEventos(System.Data.IDbTransaction transaction, string idLote, string idEvento, string evtDupl, EvtRet evtRet)
        {
            string cdRetorno = null;
            string descRetorno = null;

            if (evtRet.IdeRecRetorno.IdeStatus != null)
            {
                // Event rows use ValidarStatusEfdEventos on the event's own code, while the lot
                // writers use ValidarStatusEfdLote on the request's CdResposta.
                cdRetorno = FatEfdReinfUtils.ValidarStatusEfdEventos(evtRet.IdeRecRetorno.IdeStatus.CdRetorno);
                descRetorno = evtRet.IdeRecRetorno.IdeStatus.DescRetorno;
            }
            GravarLog.GravarLogSQLeJSON(ATU_EFD_EVENTOS, "005-9005 AtualizarEFDEventos");

            this.DbContext.Execute(ATU_EFD_EVENTOS, new
            {
                idLote = idLote,
                idEvento = idEvento,
                DhProcess = evtRet.InfoRecEv.DhProcess,
                Hash = evtRet.InfoRecEv.Hash,
                cdRetorno = cdRetorno,
                descRetorno = descRetorno,
                NrRecArqBase = evtRet.InfoTotal?.NrRecArqBase,
                evtDupl = evtDupl,
                DhRecepcao = evtRet.InfoRecEv.DhRecepcao
            }, transaction
            );
        }

        /// <summary>
        /// Consolidated counterpart of the update above; the receipt comes from InfoCrCnr and is
        /// null when that block is missing.
        /// </summary>
        private void AtualizarEFDEventos(System.Data.IDbTransaction transaction, string idLote, string idEvento, string evtDupl, EvtRetCons evtRetCons)
        {
            string cdRetorno = null;
            string descRetorno = null;

            if (evtRetCons.IdeRecRetorno.IdeStatus != null)
            {
                cdRetorno = FatEfdReinfUtils.ValidarStatusEfdEventos(evtRetCons.IdeRecRetorno.IdeStatus.CdRetorno);
                descRetorno = evtRetCons.IdeRecRetorno.IdeStatus.DescRetorno;
            }
            GravarLog.GravarLogSQLeJSON(ATU_EFD_EVENTOS, "005-9005 AtualizarEFDEventos");

            this.DbContext.Execute(ATU_EFD_EVENTOS, new
            {
                idLote = idLote,
                idEvento = idEvento,
                DhProcess = evtRetCons.InfoRecEv.DhProcess,
                Hash = evtRetCons.InfoRecEv.Hash,
                cdRetorno = cdRetorno,
                descRetorno = descRetorno,
                NrRecArqBase = evtRetCons.InfoCrCnr?.NrRecArqBase,
                evtDupl = evtDupl,
                DhRecepcao = evtRetCons.InfoRecEv.DhRecepcao
            }, transaction
            );
        }
        #endregion Cabeçalhos Registros

        #region EvtRetFonte (Retenção na Fonte) Cabeçalho

        /// <summary>
        /// Keyed by both ID_EVTRET and PROTOCOLO_ENVIO, so a header is only updated when the
        /// protocol also matches. ID_LOTE takes the Id of the first IdEventos entry.
        /// </summary>
        private const String ATU_EFD_EVTRET = @"update EFD_EVTRET set 
                                                       ID_LOTE = :Id, 
                                                       VERSAOPROCESSAMENTOLOTE = :VersaoProcessamentoLote,
                                                       DHRECEPCAO = :DhRecepcao,
                                                       STATUS = :statusEvtret,
                                                       CDRESPOSTA = :CdResposta,
                                                       DESCRESPOSTA = :DescResposta,
                                                       PER_APUR = :PerApur
                                                 where ID_EVTRET = :IdEvtRet
                                                   and PROTOCOLO_ENVIO = :protocoloEnvio";

        /// <summary>
        /// Updates the header from lot-level request data. STATUS is derived from CdResposta
        /// through ValidarStatusEfdLote, while CDRESPOSTA keeps the raw code. DescResposta passes
        /// through Truncate with limit 2048 and DhRecepcao with limit 23. IdEventos must hold at
        /// least one entry: a null or empty list throws on IdEventos[0], and the caller rolls back.
        /// </summary>
        private void AtualizaEFDEvtRet(System.Data.IDbTransaction transaction, VerificaSeExisteRegistros retornoVerificaSeExisteRegistro, string protocoloEnvio)
        {
            string descResposta;
            string dhRecepcao;
            string valorStatusEvento;

            valorStatusEvento = FatEfdReinfUtils.ValidarStatusEfdLote(ModelGravar.CdResposta);

            descResposta = ModelGravar.DescResposta.Truncate(2048);
            dhRecepcao = ModelGravar.DhRecepcao.Truncate(23);

            GravarLog.GravarLogSQLeJSON(ATU_EFD_EVTRET, "004-9005 AtualizaEFDEvtRet");

            this.DbContext.Execute(ATU_EFD_EVTRET, new
            {
                IdEvtRet = retornoVerificaSeExisteRegistro.IdEvtRet,
                Id = ModelGravar.IdEventos[0].Id,
                DhRecepcao = dhRecepcao,
                VersaoProcessamentoLote = ModelGravar.VersaoProcessamentoLote,
                protocoloEnvio = protocoloEnvio,
                statusEvtret = valorStatusEvento,
                CdResposta = ModelGravar.CdResposta,
                DescResposta = descResposta,
                PerApur = ModelGravar.PerApur
            }, transaction
            );
            if (!retornoVerificaSeExisteRegistro.ExisteRegEvtRet)
            {
                if (ModelGravar.Ocorrencias != null && ModelGravar.Ocorrencias.Count > 0)
                {
                    InserirEFDOcorLote(transaction, retornoVerificaSeExisteRegistro.IdEvtRet, ModelGravar.Ocorrencias);
                }
            }
        }
        #endregion EvtRetFonte (Retenção na Fonte) Cabeçalho

        #region EvtRetFonteTotal (Retenção na Fonte) **totalizador

        /// <summary>
        /// Parent row for consolidated totals. Its key is stored in the detail rows under the
        /// column that campoChavePai names, here id_InfoTotal_Cr.
        /// </summary>
        private const string INS_EFD_INFOTOTAL_CR = @"insert into EFD_INFOTOTAL_CR
                                                                      (ID_INFOTOTAL_CR,
                                                                       ID_EVENTO,
                                                                       ID_LOTE)
                                                                 values 
                                                                      (:id_InfoTotal_Cr,
                                                                       :id,
                                                                       :idLote)";

        /// <summary>
        /// Same shape for InfoCrCnr; detail rows refer to it through the id_InfoCr_Cnr column.
        /// </summary>
        private const string INS_EFD_INFOCR_CNR = @"insert into EFD_INFOCR_CNR
                                                                      (ID_INFOCR_CNR,
                                                                       ID_EVENTO,
                                                                       ID_LOTE)
                                                                 values 
                                                                      (:id_InfoCr_Cnr,
                                                                       :id,
                                                                       :idLote)";

        /// <summary>
        /// Both XML statements are keyed by IDLOTE; InserirEFDXml picks one of them from a count of
        /// rows in EFD_XML.
        /// </summary>
        private const string UPDT_EFD_XML = @"update EFD_XML set XMLENV = :XmlEnv, XMLRET = :XmlRet where IDLOTE = :idLote";

        private const string INS_EFD_XML = @"insert into EFD_XML
                                                         (IDLOTE,
                                                          XMLENV,
                                                          XMLRET)
                                                    values 
                                                         (:idLote,
                                                          :xmlEnv,
                                                          :xmlRet)";

        /// <summary>
        /// Parent row for the totals of one return; detail rows refer back to ID_INFOTOTAL.
        /// </summary>
        private const string INS_EFD_EVTRET_INFOTOTAL = @"insert into EFD_EVTRET_INFOTOTAL
                                                                      (ID_INFOTOTAL,
                                                                       NRINSCBENEF,
                                                                       NMBENEF,
                                                                       ID_EVENTO,
                                                                       IDE_EVT_ADIC,
                                                                       ID_LOTE)
                                                                 values 
                                                                      (:id_InfoTotal,
                                                                       :NrInscBenef,
                                                                       :NmBenef,
                                                                       :idEvento,
                                                                       :IdeEvtAdic,
                                                                       :idLote)";

        /// <summary>
        /// Inserts the event data of each return. A consolidated entry with InfoRecEv writes, in
        /// order, the event row, the lot row, the XML, the receipt update, the occurrences, and
        /// then its InfoTotalCr and InfoCrCnr totals. InfoTotalCr triggers two writers, one into
        /// EFD_EVTRET_INFOTOTAL and one into EFD_INFOTOTAL_CR, and each writes its own detail rows.
        /// Other entries with EvtRet take the per-event path. An entry with neither block writes
        /// nothing.
        /// </summary>
        private void InserirRegistros(System.Data.IDbTransaction transaction, List<RetornoEvento> retornoEventos, string ideTransmissor)
        {
            foreach (var retornoEvento in retornoEventos)
            {
                //caso seja o EvtRetCons
                if (retornoEvento.EvtRetCons != null)
                {
                    // InfoRecEv must be present to enter; IdeRecRetorno and InfoCrCnr are read
                    // below only when present.
                    if (retornoEvento.EvtRetCons.InfoRecEv != null)
                    {
                        // The consolidated path keys the event and lot rows by EvtRetCons.IdLote
                        // and the event by InfoRecEv.IdEv.
                        InserirEFDEventos(transaction, retornoEvento.EvtRetCons.IdLote, retornoEvento.EvtRetCons.InfoRecEv.IdEv, retornoEvento.EvtRetCons);
                        InserirEFDLote(transaction, retornoEvento.EvtRetCons.IdLote, retornoEvento.EvtRetCons, ideTransmissor);
                        // XmlEnv and XmlRet come from ModelGravar, so every entry that shares a
                        // lot id stores the same request-level documents.
                        InserirEFDXml(transaction, retornoEvento.EvtRetCons.IdLote);
                        AtualizarEFDEvtRetRetorno(transaction, retornoEvento.EvtRetCons, retornoEvento.EvtRetCons.InfoRecEv.IdEv);

                        if (retornoEvento.EvtRetCons.IdeRecRetorno != null && retornoEvento.EvtRetCons.IdeRecRetorno.IdeStatus != null && retornoEvento.EvtRetCons.IdeRecRetorno.IdeStatus.RegOcorr != null && retornoEvento.EvtRetCons.IdeRecRetorno.IdeStatus.RegOcorr.Count > 0)
                        {
                            // Occurrences are stored with the entry's Id as lot id and
                            // InfoRecEv.IdEv as event id.
                            InserirEFDOcorEvento(transaction, retornoEvento.Id, retornoEvento.EvtRetCons.InfoRecEv.IdEv, retornoEvento.EvtRetCons.IdeRecRetorno.IdeStatus.RegOcorr);
                        }

                        if (retornoEvento.EvtRetCons.InfoTotalCr != null)
                        {
                            InserirEFDEvtRetInfoTotalCr(transaction, retornoEvento.EvtRetCons.IdLote, retornoEvento.EvtRetCons.InfoRecEv.IdEv, retornoEvento.EvtRetCons.InfoTotalCr);
                        }

                        if (retornoEvento.EvtRetCons.InfoCrCnr != null)
                        {
                            // InfoCrCnr rows take the entry's Id as ID_EVENTO and
                            // EvtRetCons.IdLote as ID_LOTE.
                            InserirEFDInfoCrCnr(transaction, retornoEvento.Id, retornoEvento.EvtRetCons.IdLote, retornoEvento.EvtRetCons.InfoCrCnr);
                        }

                        if (retornoEvento.EvtRetCons.InfoTotalCr != null)
                        {
                            InserirEFDInfoTotalCr(transaction, retornoEvento.Id, retornoEvento.EvtRetCons.IdLote, retornoEvento.EvtRetCons.InfoTotalCr);
                        }

                        continue;
                    }
                }

                //caso seja o 9005-EvtRet
                if (retornoEvento.EvtRet != null)
                {
                    if (retornoEvento.EvtRet.IdeRecRetorno.IdeStatus != null || retornoEvento.EvtRet.InfoRecEv != null || (retornoEvento.EvtRet.IdeRecRetorno.IdeStatus.RegOcorr != null && retornoEvento.EvtRet.IdeRecRetorno.IdeStatus.RegOcorr.Count > 0))
                    {
                        // On this path, the entry's Id is passed as the lot id for the event and
                        // lot rows, while the XML row uses EvtRet.IdLote.
                        InserirEFDEventos(transaction, retornoEvento.Id, retornoEvento.EvtRet.InfoRecEv.IdEv, retornoEvento.EvtDupl, retornoEvento.EvtRet);
                        InserirEFDLote(transaction, retornoEvento.Id, retornoEvento.EvtRet, ideTransmissor);
                        InserirEFDXml(transaction, retornoEvento.EvtRet.IdLote);
                        AtualizarEFDEvtRetRetorno(transaction, retornoEvento.EvtRet, retornoEvento.EvtRet.InfoRecEv.IdEv);

                        if (retornoEvento.EvtRet.IdeRecRetorno.IdeStatus != null && retornoEvento.EvtRet.IdeRecRetorno.IdeStatus.RegOcorr != null && retornoEvento.EvtRet.IdeRecRetorno.IdeStatus.RegOcorr.Count > 0)
                        {
                            InserirEFDOcorEvento(transaction, retornoEvento.Id, retornoEvento.EvtRet.InfoRecEv.IdEv, retornoEvento.EvtRet.IdeRecRetorno.IdeStatus.RegOcorr);
                        }

                        if (retornoEvento.EvtRet.InfoTotal != null)
                        {
                            // The argument order puts the entry's Id in the idLote parameter and
                            // InfoRecEv.IdEv in idEvento.
                            InserirEFDEvtRetInfoTotal(transaction, retornoEvento.Id, retornoEvento.EvtRet.InfoRecEv.IdEv, retornoEvento.EvtRet.InfoTotal);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Allocates an EFD_INFOTOTAL_CR key, inserts the parent row, then writes each present
        /// detail block with that key in the id_InfoTotal_Cr column. For each block, the static
        /// type of the property decides whether the single-item or the list overload of the detail
        /// writer runs. The "id_InfoTotal_Cr" name also makes InserirEFDTotaApurMen read the flat
        /// credit fields.
        /// </summary>
        private void InserirEFDInfoTotalCr(System.Data.IDbTransaction transaction, string id, string idLote, InfoTotalCr infoTotalCr)
        {
            // Tabela EFD_INFOTOTAL_CR
            string id_InfoTotal_Cr = _funcao.BuscaProximoNumero(1, 1, "EFD_INFOTOTAL_CR", "ID_INFOTOTAL_CR", 1).ToString();
            GravarLog.GravarLogSQLeJSON(INS_EFD_INFOTOTAL_CR, "9005 InserirEFDInfoTotalCr");

            this.DbContext.Execute(INS_EFD_INFOTOTAL_CR, new
            {
                id_InfoTotal_Cr = id_InfoTotal_Cr,
                id = id,
                idLote = idLote
            }, transaction
                );

            // Tabela EFD_EVTRETTOTAPURMEN
            if (infoTotalCr.TotApurMen != null)
            {
                // campoChavePai is spliced into the INSERT as a column name, so it must name a
                // real column of the detail table; only literals from this class are passed.
                InserirEFDTotaApurMen(transaction, "id_InfoTotal_Cr", id, idLote, id_InfoTotal_Cr, infoTotalCr.TotApurMen);
            }

            // Tabela EFD_EVTRETTOTAPURQUI
            if (infoTotalCr.TotApurQui != null)
            {
                InserirEFDTotaApurQui(transaction, "id_InfoTotal_Cr", id, idLote, id_InfoTotal_Cr, infoTotalCr.TotApurQui);
            }

            // Tabela EFD_EVTRETTOTAPURDEC
            if (infoTotalCr.TotApurDec != null)
            {
                InserirEFDTotaApurDec(transaction, "id_InfoTotal_Cr", id, idLote, id_InfoTotal_Cr, infoTotalCr.TotApurDec);
            }

            // Tabela EFD_EVTRETTOTAPURSEM
            if (infoTotalCr.TotApurSem != null)
            {
                InserirEFDTotaApurSem(transaction, "id_InfoTotal_Cr", id, idLote, id_InfoTotal_Cr, infoTotalCr.TotApurSem);
            }

            // Tabela EFD_EVTRETTOTAPURDIA
            if (infoTotalCr.TotApurDia != null)
            {
                InserirEFDTotaApurDia(transaction, "id_InfoTotal_Cr", id, idLote, id_InfoTotal_Cr, infoTotalCr.TotApurDia);
            }
        }

        /// <summary>
        /// Same pattern as InserirEFDInfoTotalCr, with the key from EFD_INFOCR_CNR stored in the
        /// id_InfoCr_Cnr column of each detail row.
        /// </summary>
        private void InserirEFDInfoCrCnr(System.Data.IDbTransaction transaction, string id, string idLote, InfoCrCnr infoCrCnr)
        {
            // Tabela EFD_INFOCR_CNR
            string id_InfoCr_Cnr = _funcao.BuscaProximoNumero(1, 1, "EFD_INFOCR_CNR", "ID_INFOCR_CNR", 1).ToString();

            GravarLog.GravarLogSQLeJSON(INS_EFD_INFOCR_CNR, "InserirEFDInfoCrCnr");

            this.DbContext.Execute(INS_EFD_INFOCR_CNR, new { id_InfoCr_Cnr = id_InfoCr_Cnr, id = id, idLote = idLote }, transaction
                        );

            // Tabela EFD_EVTRETTOTAPURMEN
            if (infoCrCnr.TotApurMen != null)
            {
                InserirEFDTotaApurMen(transaction, "id_InfoCr_Cnr", id, idLote, id_InfoCr_Cnr, infoCrCnr.TotApurMen);
            }

            // Tabela EFD_EVTRETTOTAPURQUI
            if (infoCrCnr.TotApurQui != null)
            {
                InserirEFDTotaApurQui(transaction, "id_InfoCr_Cnr", id, idLote, id_InfoCr_Cnr, infoCrCnr.TotApurQui);
            }

            // Tabela EFD_EVTRETTOTAPURDEC
            if (infoCrCnr.TotApurDec != null)
            {
                InserirEFDTotaApurDec(transaction, "id_InfoCr_Cnr", id, idLote, id_InfoCr_Cnr, infoCrCnr.TotApurDec);
            }

            // Tabela EFD_EVTRETTOTAPURSEM
            if (infoCrCnr.TotApurSem != null)
            {
                InserirEFDTotaApurSem(transaction, "id_InfoCr_Cnr", id, idLote, id_InfoCr_Cnr, infoCrCnr.TotApurSem);
            }

            // Tabela EFD_EVTRETTOTAPURDIA
            if (infoCrCnr.TotApurDia != null)
            {
                InserirEFDTotaApurDia(transaction, "id_InfoCr_Cnr", id, idLote, id_InfoCr_Cnr, infoCrCnr.TotApurDia);
            }
        }

        /// <summary>
        /// Upserts the request's XML documents for a lot. A blank lot id or a blank XmlEnv skips
        /// the write, while XmlRet is written even when empty. An existing EFD_EVTRET... row is not
        /// involved: an existing EFD_XML row for the lot has both documents overwritten.
        /// </summary>
        private void InserirEFDXml(System.Data.IDbTransaction transaction, string idLote)
        {
            //se o IdLote ou o XML enviado estiverem vazios não insere
            if (string.IsNullOrWhiteSpace(idLote) || string.IsNullOrWhiteSpace(ModelGravar.XmlEnv)) return;

            // BuscarEfdXml runs inside the transaction. A row inserted earlier in this call for
            // the same lot is therefore counted, and a later entry updates that row instead of
            // inserting a second one.
            if (BuscarEfdXml(idLote, transaction) > 0)
            {
                GravarLog.GravarLogSQLeJSON(UPDT_EFD_XML, "008-9005 AtualizarEFDXml");

                this.DbContext.Execute(UPDT_EFD_XML, new
                {
                    idLote = idLote,
                    XmlEnv = new DbContextClobParameter(ModelGravar.XmlEnv),
                    XmlRet = new DbContextClobParameter(ModelGravar.XmlRet)
                }, transaction
                );
            }
            else
            {
                GravarLog.GravarLogSQLeJSON(INS_EFD_XML, "008-9005 InserirEFDXml");

                this.DbContext.Execute(INS_EFD_XML, new
                {
                    idLote = idLote,
                    XmlEnv = new DbContextClobParameter(ModelGravar.XmlEnv),
                    XmlRet = new DbContextClobParameter(ModelGravar.XmlRet)
                }, transaction
                            );
            }
        }

        /// <summary>
        /// Any exception counts as zero rows, so a failed lookup leads to the insert branch.
        /// </summary>
        private int BuscarEfdXml(string idLote, System.Data.IDbTransaction transaction)
        {
            try
            {
                String ftSelect_XML = @"select count(*) from EFD_XML where IDLOTE = :idLote";
                return this.DbContext.ObterScalar<int>(ftSelect_XML, new { idLote = idLote }, transaction);
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// Stores the per-establishment totals of an EvtRet, and writes nothing without IdeEstab.
        /// The parent row takes the beneficiary data from IdeEstab. Each detail list is written
        /// only when it has items, with the new key in the id_InfoTotal column. That column name
        /// also makes InserirEFDTotaApurMen read its credit values from the nested TotApurTribMen.
        /// </summary>
        private void InserirEFDEvtRetInfoTotal(System.Data.IDbTransaction transaction, string idLote, string idEvento, InfoTotal infoTotal)
        {
            if (infoTotal == null || infoTotal.IdeEstab == null) return;

            string id_InfoTotal = _funcao.BuscaProximoNumero(1, 1, "EFD_EVTRET_INFOTOTAL", "ID_INFOTOTAL", 1).ToString();

            GravarLog.GravarLogSQLeJSON(INS_EFD_EVTRET_INFOTOTAL, "009-9005 InserirEFDEvtRetInfoTotal");

            this.DbContext.Execute(INS_EFD_EVTRET_INFOTOTAL, new
            {
                id_InfoTotal = id_InfoTotal,
                NrInscBenef = infoTotal.IdeEstab.NrInscBenef,
                NmBenef = infoTotal.IdeEstab.NmBenef,
                idEvento = idEvento,
                IdeEvtAdic = infoTotal.IdeEstab.IdeEvtAdic,
                idLote = idLote
            }, transaction
             );

            // Tabela EFD_EVTRETTOTAPURMEN
            if (infoTotal.IdeEstab.TotApurMen != null && infoTotal.IdeEstab.TotApurMen.Count > 0)
            {
                InserirEFDTotaApurMen(transaction, "id_InfoTotal", idEvento, idLote, id_InfoTotal, infoTotal.IdeEstab.TotApurMen);
            }

            // Tabela EFD_EVTRETTOTAPURQUI
            if (infoTotal.IdeEstab.TotApurQui != null && infoTotal.IdeEstab.TotApurQui.Count > 0)
            {
                InserirEFDTotaApurQui(transaction, "id_InfoTotal", idEvento, idLote, id_InfoTotal, infoTotal.IdeEstab.TotApurQui);
            }

            // Tabela EFD_EVTRETTOTAPURDEC
            if (infoTotal.IdeEstab.TotApurDec != null && infoTotal.IdeEstab.TotApurDec.Count > 0)
            {
                InserirEFDTotaApurDec(transaction, "id_InfoTotal", idEvento, idLote, id_InfoTotal, infoTotal.IdeEstab.TotApurDec);
            }

            // Tabela EFD_EVTRETTOTAPURSEM
            if (infoTotal.IdeEstab.TotApurSem != null && infoTotal.IdeEstab.TotApurSem.Count > 0)
            {
                InserirEFDTotaApurSem(transaction, "id_InfoTotal", idEvento, idLote, id_InfoTotal, infoTotal.IdeEstab.TotApurSem);
            }

            // Tabela EFD_EVTRETTOTAPURDIA
            if (infoTotal.IdeEstab.TotApurDia != null && infoTotal.IdeEstab.TotApurDia.Count > 0)
            {
                InserirEFDTotaApurDia(transaction, "id_InfoTotal", idEvento, idLote, id_InfoTotal, infoTotal.IdeEstab.TotApurDia);
            }
        }

        /// <summary>
        /// Writes an EFD_EVTRET_INFOTOTAL parent for a consolidated return, with empty strings for
        /// the beneficiary number, the name and IdeEvtAdic. It then writes the present detail
        /// blocks under the id_InfoTotal_Cr column. Blocks are checked only for null, and the Men
        /// writer reads the flat credit fields of each item.
        /// </summary>
        private void InserirEFDEvtRetInfoTotalCr(System.Data.IDbTransaction transaction, string idLote, string idEvento, InfoTotalCr infoTotalCr)
        {
            string id_InfoTotal = _funcao.BuscaProximoNumero(1, 1, "EFD_EVTRET_INFOTOTAL", "ID_INFOTOTAL", 1).ToString();
            string nrInscBenef = "";
            string nmBenef = "";
            string ideEvtAdic = "";

            GravarLog.GravarLogSQLeJSON(INS_EFD_EVTRET_INFOTOTAL, "009-9005 InserirEFDEvtRetInfoTotal");

            this.DbContext.Execute(INS_EFD_EVTRET_INFOTOTAL, new { id_InfoTotal = id_InfoTotal, NrInscBenef = nrInscBenef, NmBenef = nmBenef, idEvento = idEvento, IdeEvtAdic = ideEvtAdic, idLote = idLote }, transaction
             );

            // Tabela EFD_EVTRETTOTAPURMEN
            if (infoTotalCr.TotApurMen != null)
            {
                InserirEFDTotaApurMen(transaction, "id_InfoTotal_Cr", idEvento, idLote, id_InfoTotal, infoTotalCr.TotApurMen);
            }

            // Tabela EFD_EVTRETTOTAPURQUI
            if (infoTotalCr.TotApurQui != null)
            {
                InserirEFDTotaApurQui(transaction, "id_InfoTotal_Cr", idEvento, idLote, id_InfoTotal, infoTotalCr.TotApurQui);
            }

            // Tabela EFD_EVTRETTOTAPURDEC
            if (infoTotalCr.TotApurDec != null)
            {
                InserirEFDTotaApurDec(transaction, "id_InfoTotal_Cr", idEvento, idLote, id_InfoTotal, infoTotalCr.TotApurDec);
            }

            // Tabela EFD_EVTRETTOTAPURSEM
            if (infoTotalCr.TotApurSem != null)
            {
                InserirEFDTotaApurSem(transaction, "id_InfoTotal_Cr", idEvento, idLote, id_InfoTotal, infoTotalCr.TotApurSem);
            }

            // Tabela EFD_EVTRETTOTAPURDIA
            if (infoTotalCr.TotApurDia != null)
            {
                InserirEFDTotaApurDia(transaction, "id_InfoTotal_Cr", idEvento, idLote, id_InfoTotal, infoTotalCr.TotApurDia);
            }
        }
        #endregion EvtRetFonteTotal (Retenção na Fonte) **totalizador

        #region EvtRetFonteTotalDetalhe (Retenção na Fonte) **detalhamento

        /// <summary>
        /// Writes one Men detail row. The parent column name decides where the four credit values
        /// come from: "id_InfoTotal" reads them from the nested TotApurTribMen, and any other name
        /// reads them from the item itself. Example: when called from InserirEFDInfoCrCnr with
        /// "id_InfoCr_Cnr", VlrCrMenInf comes from totApurMen.VlrCrMenInf. Each amount passes
        /// through FatEfdReinfUtils.ToDecimal into a nullable decimal before binding.
        /// </summary>
        private void InserirEFDTotaApurMen(System.Data.IDbTransaction transaction, string campoChavePai, string idEvento, string idLote, string valorChavePai, TotApurMen totApurMen)
        {
            string seq = _funcao.BuscaProximoNumero(1, 1, "EFD_EVTRETTOTAPURMEN", "SEQ", 1).ToString();

            Decimal? vlrBaseCrMen = FatEfdReinfUtils.ToDecimal(totApurMen.VlrBaseCrMen);
            Decimal? vlrBaseCrMenSusp = FatEfdReinfUtils.ToDecimal(totApurMen.VlrBaseCrMenSusp);

            Decimal? vlrCrMenInf, vlrCrMenCalc, vlrCrMenSuspInf, vlrCrMenSuspCalc;

            // String == is an ordinal, case-sensitive comparison, so "id_infototal" would select
            // the flat fields.
            if (campoChavePai == "id_InfoTotal")
            {
                vlrCrMenInf = FatEfdReinfUtils.ToDecimal(totApurMen.TotApurTribMen.VlrCrMenInf);
                vlrCrMenCalc = FatEfdReinfUtils.ToDecimal(totApurMen.TotApurTribMen.VlrCrMenCalc);
                vlrCrMenSuspInf = FatEfdReinfUtils.ToDecimal(totApurMen.TotApurTribMen.VlrCrMenSuspInf);
                vlrCrMenSuspCalc = FatEfdReinfUtils.ToDecimal(totApurMen.TotApurTribMen.VlrCrMenSuspCalc);
            }
            else
            {
                vlrCrMenInf = FatEfdReinfUtils.ToDecimal(totApurMen.VlrCrMenInf);
                vlrCrMenCalc = FatEfdReinfUtils.ToDecimal(totApurMen.VlrCrMenCalc);
                vlrCrMenSuspInf = FatEfdReinfUtils.ToDecimal(totApurMen.VlrCrMenSuspInf);
                vlrCrMenSuspCalc = FatEfdReinfUtils.ToDecimal(totApurMen.VlrCrMenSuspCalc);
            }

            Decimal? vlrCrMenDctf = FatEfdReinfUtils.ToDecimal(totApurMen.VlrCrMenDctf);
            Decimal? vlrCrMenSuspDctf = FatEfdReinfUtils.ToDecimal(totApurMen.VlrCrMenSuspDctf);

            // The statement is rebuilt on each call because the parent column varies by caller.
            string sql = INS_EFD_EVTRETTOTAPURMEN(campoChavePai);

            GravarLog.GravarLogSQLeJSON(sql, "010-9005 InserirEFDTotaApurMen");

            this.DbContext.Execute(sql, new
            {
                seq = seq,
                CrMen = totApurMen.CrMen,
                vlrBaseCrMen = vlrBaseCrMen,
                vlrBaseCrMenSusp = vlrBaseCrMenSusp,
                NatRend = totApurMen.NatRend,
                vlrCrMenInf = vlrCrMenInf,
                vlrCrMenCalc = vlrCrMenCalc,
                vlrCrMenSuspInf = vlrCrMenSuspInf,
                vlrCrMenSuspCalc = vlrCrMenSuspCalc,
                idLote = idLote,
                idEvento = idEvento,
                valorChavePai = valorChavePai,
                vlrCrMenDctf = vlrCrMenDctf,
                vlrCrMenSuspDctf = vlrCrMenSuspDctf
            }, transaction
          );
        }

        /// <summary>
        /// List form: one row per item, each with its own SEQ from BuscaProximoNumero. An empty
        /// list writes nothing, and a null list throws at the foreach.
        /// </summary>
        private void InserirEFDTotaApurMen(System.Data.IDbTransaction transaction, string campoChavePai, string idEvento, string idLote, string valorChavePai, List<TotApurMen> totApurMen)
        {
            foreach (var item in totApurMen)
            {
                string seq = _funcao.BuscaProximoNumero(1, 1, "EFD_EVTRETTOTAPURMEN", "SEQ", 1).ToString();

                Decimal? vlrBaseCrMen = FatEfdReinfUtils.ToDecimal(item.VlrBaseCrMen);
                Decimal? vlrBaseCrMenSusp = FatEfdReinfUtils.ToDecimal(item.VlrBaseCrMenSusp);

                Decimal? vlrCrMenInf, vlrCrMenCalc, vlrCrMenSuspInf, vlrCrMenSuspCalc;

                if (campoChavePai == "id_InfoTotal")
                {
                    vlrCrMenInf = FatEfdReinfUtils.ToDecimal(item.TotApurTribMen.VlrCrMenInf);
                    vlrCrMenCalc = FatEfdReinfUtils.ToDecimal(item.TotApurTribMen.VlrCrMenCalc);
                    vlrCrMenSuspInf = FatEfdReinfUtils.ToDecimal(item.TotApurTribMen.VlrCrMenSuspInf);
                    vlrCrMenSuspCalc = FatEfdReinfUtils.ToDecimal(item.TotApurTribMen.VlrCrMenSuspCalc);
                }
                else
                {
                    vlrCrMenInf = FatEfdReinfUtils.ToDecimal(item.VlrCrMenInf);
                    vlrCrMenCalc = FatEfdReinfUtils.ToDecimal(item.VlrCrMenCalc);
                    vlrCrMenSuspInf = FatEfdReinfUtils.ToDecimal(item.VlrCrMenSuspInf);
                    vlrCrMenSuspCalc = FatEfdReinfUtils.ToDecimal(item.VlrCrMenSuspCalc);
                }

                Decimal? vlrCrMenDctf = FatEfdReinfUtils.ToDecimal(item.VlrCrMenDctf);
                Decimal? vlrCrMenSuspDctf = FatEfdReinfUtils.ToDecimal(item.VlrCrMenSuspDctf);

                string sql = INS_EFD_EVTRETTOTAPURMEN(campoChavePai);

                GravarLog.GravarLogSQLeJSON(sql, "010-9005 InserirEFDTotaApurMen");

                this.DbContext.Execute(sql, new
                {
                    seq = seq,
                    CrMen = item.CrMen,
                    vlrBaseCrMen = vlrBaseCrMen,
                    vlrBaseCrMenSusp = vlrBaseCrMenSusp,
                    NatRend = item.NatRend,
                    vlrCrMenInf = vlrCrMenInf,
                    vlrCrMenCalc = vlrCrMenCalc,
                    vlrCrMenSuspInf = vlrCrMenSuspInf,
                    vlrCrMenSuspCalc = vlrCrMenSuspCalc,
                    idLote = idLote,
                    idEvento = idEvento,
                    valorChavePai = valorChavePai,
                    vlrCrMenDctf = vlrCrMenDctf,
                    vlrCrMenSuspDctf = vlrCrMenSuspDctf
                }, transaction
              );
            }
        }

        /// <summary>
        /// Only the parent column name is concatenated into the text; every value, the parent key
        /// included, is bound, the key through :valorChavePai.
        /// </summary>
        private string INS_EFD_EVTRETTOTAPURMEN(string campoChavePai)
        {
            return @"insert into EFD_EVTRETTOTAPURMEN
                                  (SEQ,             
                                   CRMEN,           
                                   VLRBASECRMEN,    
                                   VLRBASECRMENSUSP,
                                   NATREND,         
                                   VLRCRMENINF,     
                                   VLRCRMENCALC,    
                                   VLRCRMENSUSPINF, 
                                   VLRCRMENSUSPCALC,
                                   ID_LOTE,         
                                   ID_EVENTO,       
                                   " + campoChavePai + @",    
                                   VLRCRMENDCTF,    
                                   VLRCRMENSUSPDCTF)
                             values 
                                  (:seq,
                                   :CrMen,
                                   :vlrBaseCrMen,
                                   :vlrBaseCrMenSusp,
                                   :NatRend,
                                   :vlrCrMenInf,
                                   :vlrCrMenCalc,
                                   :vlrCrMenSuspInf,
                                   :vlrCrMenSuspCalc,
                                   :idLote,
                                   :idEvento,
                                   :valorChavePai,
                                   :vlrCrMenDctf,
                                   :vlrCrMenSuspDctf)";
        }

        /// <summary>
        /// Writes one Qui detail row. Unlike the Men writer it has no nested tribute block, so all
        /// credit values come from the item; it also stores PerApurQui.
        /// </summary>
        private void InserirEFDTotaApurQui(System.Data.IDbTransaction transaction, string campoChavePai, string idEvento, string idLote, string valorChavePai, TotApurQui totApurQui)
        {
            string seq = _funcao.BuscaProximoNumero(1, 1, "EFD_EVTRETTOTAPURQUI", "SEQ", 1).ToString();

            Decimal? vlrBaseCrQui = FatEfdReinfUtils.ToDecimal(totApurQui.VlrBaseCrQui);
            Decimal? vlrBaseCrQuiSusp = FatEfdReinfUtils.ToDecimal(totApurQui.VlrBaseCrQuiSusp);
            Decimal? vlrCrQuiInf = FatEfdReinfUtils.ToDecimal(totApurQui.VlrCrQuiInf);
            Decimal? vlrCrQuiCalc = FatEfdReinfUtils.ToDecimal(totApurQui.VlrCrQuiCalc);
            Decimal? vlrCrQuiSuspInf = FatEfdReinfUtils.ToDecimal(totApurQui.VlrCrQuiSuspInf);
            Decimal? vlrCrQuiSuspCalc = FatEfdReinfUtils.ToDecimal(totApurQui.VlrCrQuiSuspCalc);

            Decimal? vlrCrQuiDctf = FatEfdReinfUtils.ToDecimal(totApurQui.VlrCrQuiDctf);
            Decimal? vlrCrQuiSuspDctf = FatEfdReinfUtils.ToDecimal(totApurQui.VlrCrQuiSuspDctf);

            string sql = INS_EFD_EVTRETTOTAPURQUI(campoChavePai);

            GravarLog.GravarLogSQLeJSON(sql, "011-9005 InserirEFDTotaApurQui");

            this.DbContext.Execute(sql, new
            {
                seq = seq,
                CrQui = totApurQui.CrQui,
                vlrBaseCrQui = vlrBaseCrQui,
                vlrBaseCrQuiSusp = vlrBaseCrQuiSusp,
                NatRend = totApurQui.NatRend,
                vlrCrQuiInf = vlrCrQuiInf,
                vlrCrQuiCalc = vlrCrQuiCalc,
                vlrCrQuiSuspInf = vlrCrQuiSuspInf,
                vlrCrQuiSuspCalc = vlrCrQuiSuspCalc,
                idLote = idLote,
                idEvento = idEvento,
                valorChavePai = valorChavePai,
                PerApurQui = totApurQui.PerApurQui,
                vlrCrQuiDctf = vlrCrQuiDctf,
                vlrCrQuiSuspDctf = vlrCrQuiSuspDctf
            }, transaction
          );
        }

        /// <summary>
        /// List form of the Qui writer, with one SEQ per item and nothing written for an empty
        /// list.
        /// </summary>
        private void InserirEFDTotaApurQui(System.Data.IDbTransaction transaction, string campoChavePai, string idEvento, string idLote, string valorChavePai, List<TotApurQui> totApurQui)
        {
            foreach (var item in totApurQui)
            {
                string seq = _funcao.BuscaProximoNumero(1, 1, "EFD_EVTRETTOTAPURQUI", "SEQ", 1).ToString();

                Decimal? vlrBaseCrQui = FatEfdReinfUtils.ToDecimal(item.VlrBaseCrQui);
                Decimal? vlrBaseCrQuiSusp = FatEfdReinfUtils.ToDecimal(item.VlrBaseCrQuiSusp);
                Decimal? vlrCrQuiInf = FatEfdReinfUtils.ToDecimal(item.VlrCrQuiInf);
                Decimal? vlrCrQuiCalc = FatEfdReinfUtils.ToDecimal(item.VlrCrQuiCalc);
                Decimal? vlrCrQuiSuspInf = FatEfdReinfUtils.ToDecimal(item.VlrCrQuiSuspInf);
                Decimal? vlrCrQuiSuspCalc = FatEfdReinfUtils.ToDecimal(item.VlrCrQuiSuspCalc);

                Decimal? vlrCrQuiDctf = FatEfdReinfUtils.ToDecimal(item.VlrCrQuiDctf);
                Decimal? vlrCrQuiSuspDctf = FatEfdReinfUtils.ToDecimal(item.VlrCrQuiSuspDctf);

                string sql = INS_EFD_EVTRETTOTAPURQUI(campoChavePai);

                GravarLog.GravarLogSQLeJSON(sql, "011-9005 InserirEFDTotaApurQui");

                this.DbContext.Execute(sql, new
                {
                    seq = seq,
                    CrQui = item.CrQui,
                    vlrBaseCrQui = vlrBaseCrQui,
                    vlrBaseCrQuiSusp = vlrBaseCrQuiSusp,
                    NatRend = item.NatRend,
                    vlrCrQuiInf = vlrCrQuiInf,
                    vlrCrQuiCalc = vlrCrQuiCalc,
                    vlrCrQuiSuspInf = vlrCrQuiSuspInf,
                    vlrCrQuiSuspCalc = vlrCrQuiSuspCalc,
                    idLote = idLote,
                    idEvento = idEvento,
                    valorChavePai = valorChavePai,
                    PerApurQui = item.PerApurQui,
                    vlrCrQuiDctf = vlrCrQuiDctf,
                    vlrCrQuiSuspDctf = vlrCrQuiSuspDctf
                }, transaction
              );
            }
        }

        /// <summary>
        /// Same layout as the Men statement plus PERAPURQUI, with the parent column spliced in the
        /// same way.
        /// </summary>
        private string INS_EFD_EVTRETTOTAPURQUI(string campoChavePai)
        {
            return @"insert into EFD_EVTRETTOTAPURQUI
                                  (SEQ,             
                                   CRQUI,           
                                   VLRBASECRQUI,    
                                   VLRBASECRQUISUSP,
                                   NATREND,         
                                   VLRCRQUIINF,     
                                   VLRCRQUICALC,    
                                   VLRCRQUISUSPINF, 
                                   VLRCRQUISUSPCALC,
                                   ID_LOTE,         
                                   ID_EVENTO,       
                                   " + campoChavePai + @", 
                                   PERAPURQUI,
                                   VLRCRQUIDCTF,    
                                   VLRCRQUISUSPDCTF)
                             values 
                                  (:seq,
                                   :CrQui,
                                   :vlrBaseCrQui,
                                   :vlrBaseCrQuiSusp,
                                   :NatRend,
                                   :vlrCrQuiInf,
                                   :vlrCrQuiCalc,
                                   :vlrCrQuiSuspInf,
                                   :vlrCrQuiSuspCalc,
                                   :idLote,
                                   :idEvento,
                                   :valorChavePai,
                                   :PerApurQui,
                                   :vlrCrQuiDctf,
                                   :vlrCrQuiSuspDctf)";
        }

        /// <summary>
        /// Dec detail row, built like the Qui row, with PerApurDec as its period.
        /// </summary>
        private void InserirEFDTotaApurDec(System.Data.IDbTransaction transaction, string campoChavePai, string idEvento, string idLote, string valorChavePai, TotApurDec totApurDec)
        {
            string seq = _funcao.BuscaProximoNumero(1, 1, "EFD_EVTRETTOTAPURDEC", "SEQ", 1).ToString();

            Decimal? vlrBaseCrDec = FatEfdReinfUtils.ToDecimal(totApurDec.VlrBaseCrDec);
            Decimal? vlrBaseCrDecSusp = FatEfdReinfUtils.ToDecimal(totApurDec.VlrBaseCrDecSusp);
            Decimal? vlrCrDecInf = FatEfdReinfUtils.ToDecimal(totApurDec.VlrCrDecInf);
            Decimal? vlrCrDecCalc = FatEfdReinfUtils.ToDecimal(totApurDec.VlrCrDecCalc);
            Decimal? vlrCrDecSuspInf = FatEfdReinfUtils.ToDecimal(totApurDec.VlrCrDecSuspInf);
            Decimal? vlrCrDecSuspCalc = FatEfdReinfUtils.ToDecimal(totApurDec.VlrCrDecSuspCalc);

            Decimal? vlrCrDecDctf = FatEfdReinfUtils.ToDecimal(totApurDec.VlrCrDecDctf);
            Decimal? vlrCrDecSuspDctf = FatEfdReinfUtils.ToDecimal(totApurDec.VlrCrDecSuspDctf);

            string sql = INS_EFD_EVTRETTOTAPURDEC(campoChavePai);

            GravarLog.GravarLogSQLeJSON(sql, "012-9005 InserirEFDTotaApurDec");

            this.DbContext.Execute(sql, new
            {
                seq = seq,
                CrDec = totApurDec.CrDec,
                vlrBaseCrDec = vlrBaseCrDec,
                vlrBaseCrDecSusp = vlrBaseCrDecSusp,
                NatRend = totApurDec.NatRend,
                vlrCrDecInf = vlrCrDecInf,
                vlrCrDecCalc = vlrCrDecCalc,
                vlrCrDecSuspInf = vlrCrDecSuspInf,
                vlrCrDecSuspCalc = vlrCrDecSuspCalc,
                idLote = idLote,
                idEvento = idEvento,
                valorChavePai = valorChavePai,
                PerApurDec = totApurDec.PerApurDec,
                vlrCrDecDctf = vlrCrDecDctf,
                vlrCrDecSuspDctf = vlrCrDecSuspDctf
            }, transaction
          );
        }

        /// <summary>
        /// List form of the Dec writer; each item draws a new SEQ from EFD_EVTRETTOTAPURDEC.
        /// </summary>
        private void InserirEFDTotaApurDec(System.Data.IDbTransaction transaction, string campoChavePai, string idEvento, string idLote, string valorChavePai, List<TotApurDec> totApurDec)
        {
            foreach (var item in totApurDec)
            {
                string seq = _funcao.BuscaProximoNumero(1, 1, "EFD_EVTRETTOTAPURDEC", "SEQ", 1).ToString();

                Decimal? vlrBaseCrDec = FatEfdReinfUtils.ToDecimal(item.VlrBaseCrDec);
                Decimal? vlrBaseCrDecSusp = FatEfdReinfUtils.ToDecimal(item.VlrBaseCrDecSusp);
                Decimal? vlrCrDecInf = FatEfdReinfUtils.ToDecimal(item.VlrCrDecInf);
                Decimal? vlrCrDecCalc = FatEfdReinfUtils.ToDecimal(item.VlrCrDecCalc);
                Decimal? vlrCrDecSuspInf = FatEfdReinfUtils.ToDecimal(item.VlrCrDecSuspInf);
                Decimal? vlrCrDecSuspCalc = FatEfdReinfUtils.ToDecimal(item.VlrCrDecSuspCalc);

                Decimal? vlrCrDecDctf = FatEfdReinfUtils.ToDecimal(item.VlrCrDecDctf);
                Decimal? vlrCrDecSuspDctf = FatEfdReinfUtils.ToDecimal(item.VlrCrDecSuspDctf);

                string sql = INS_EFD_EVTRETTOTAPURDEC(campoChavePai);

                GravarLog.GravarLogSQLeJSON(sql, "012-9005 InserirEFDTotaApurDec");

                this.DbContext.Execute(sql, new
                {
                    seq = seq,
                    CrDec = item.CrDec,
                    vlrBaseCrDec = vlrBaseCrDec,
                    vlrBaseCrDecSusp = vlrBaseCrDecSusp,
                    NatRend = item.NatRend,
                    vlrCrDecInf = vlrCrDecInf,
                    vlrCrDecCalc = vlrCrDecCalc,
                    vlrCrDecSuspInf = vlrCrDecSuspInf,
                    vlrCrDecSuspCalc = vlrCrDecSuspCalc,
                    idLote = idLote,
                    idEvento = idEvento,
                    valorChavePai = valorChavePai,
                    PerApurDec = item.PerApurDec,
                    vlrCrDecDctf = vlrCrDecDctf,
                    vlrCrDecSuspDctf = vlrCrDecSuspDctf
                }, transaction
              );
            }
        }

        /// <summary>
        /// Same column order as the Qui statement, with PERAPURDEC after the spliced parent column.
        /// </summary>
        private string INS_EFD_EVTRETTOTAPURDEC(string campoChavePai)
        {
            return @"insert into EFD_EVTRETTOTAPURDEC
                                  (SEQ,             
                                   CRDEC,           
                                   VLRBASECRDEC,    
                                   VLRBASECRDECSUSP,
                                   NATREND,         
                                   VLRCRDECINF,     
                                   VLRCRDECCALC,    
                                   VLRCRDECSUSPINF, 
                                   VLRCRDECSUSPCALC,
                                   ID_LOTE,         
                                   ID_EVENTO,       
                                   " + campoChavePai + @", 
                                   PERAPURDEC,
                                   VLRCRDECDCTF,    
                                   VLRCRDECSUSPDCTF)
                             values 
                                  (:seq,
                                   :CrDec,
                                   :vlrBaseCrDec,
                                   :vlrBaseCrDecSusp,
                                   :NatRend,
                                   :vlrCrDecInf,
                                   :vlrCrDecCalc,
                                   :vlrCrDecSuspInf,
                                   :vlrCrDecSuspCalc,
                                   :idLote,
                                   :idEvento,
                                   :valorChavePai,
                                   :PerApurDec,
                                   :vlrCrDecDctf,
                                   :vlrCrDecSuspDctf)";
        }

        /// <summary>
        /// Sem detail row, built like the Qui row, with PerApurSem as its period.
        /// </summary>
        private void InserirEFDTotaApurSem(System.Data.IDbTransaction transaction, string campoChavePai, string idEvento, string idLote, string valorChavePai, TotApurSem totApurSem)
        {
            string seq = _funcao.BuscaProximoNumero(1, 1, "EFD_EVTRETTOTAPURSEM", "SEQ", 1).ToString();

            Decimal? vlrBaseCrSem = FatEfdReinfUtils.ToDecimal(totApurSem.VlrBaseCrSem);
            Decimal? vlrBaseCrSemSusp = FatEfdReinfUtils.ToDecimal(totApurSem.VlrBaseCrSemSusp);
            Decimal? vlrCrSemInf = FatEfdReinfUtils.ToDecimal(totApurSem.VlrCrSemInf);
            Decimal? vlrCrSemCalc = FatEfdReinfUtils.ToDecimal(totApurSem.VlrCrSemCalc);
            Decimal? vlrCrSemSuspInf = FatEfdReinfUtils.ToDecimal(totApurSem.VlrCrSemSuspInf);
            Decimal? vlrCrSemSuspCalc = FatEfdReinfUtils.ToDecimal(totApurSem.VlrCrSemSuspCalc);

            Decimal? vlrCrSemDctf = FatEfdReinfUtils.ToDecimal(totApurSem.VlrCrSemDctf);
            Decimal? vlrCrSemSuspDctf = FatEfdReinfUtils.ToDecimal(totApurSem.VlrCrSemSuspDctf);

            string sql = INS_EFD_EVTRETTOTAPURSEM(campoChavePai);

            GravarLog.GravarLogSQLeJSON(sql, "013-9005 InserirEFDTotaApurSem");

            this.DbContext.Execute(sql, new
            {
                seq = seq,
                CrSem = totApurSem.CrSem,
                vlrBaseCrSem = vlrBaseCrSem,
                vlrBaseCrSemSusp = vlrBaseCrSemSusp,
                NatRend = totApurSem.NatRend,
                vlrCrSemInf = vlrCrSemInf,
                vlrCrSemCalc = vlrCrSemCalc,
                vlrCrSemSuspInf = vlrCrSemSuspInf,
                vlrCrSemSuspCalc = vlrCrSemSuspCalc,
                idLote = idLote,
                idEvento = idEvento,
                valorChavePai = valorChavePai,
                PerApurSem = totApurSem.PerApurSem,
                vlrCrSemDctf = vlrCrSemDctf,
                vlrCrSemSuspDctf = vlrCrSemSuspDctf
            }, transaction
          );
        }

        /// <summary>
        /// List form of the Sem writer, one SEQ per item.
        /// </summary>
        private void InserirEFDTotaApurSem(System.Data.IDbTransaction transaction, string campoChavePai, string idEvento, string idLote, string valorChavePai, List<TotApurSem> totApurSem)
        {
            foreach (var item in totApurSem)
            {
                string seq = _funcao.BuscaProximoNumero(1, 1, "EFD_EVTRETTOTAPURSEM", "SEQ", 1).ToString();

                Decimal? vlrBaseCrSem = FatEfdReinfUtils.ToDecimal(item.VlrBaseCrSem);
                Decimal? vlrBaseCrSemSusp = FatEfdReinfUtils.ToDecimal(item.VlrBaseCrSemSusp);
                Decimal? vlrCrSemInf = FatEfdReinfUtils.ToDecimal(item.VlrCrSemInf);
                Decimal? vlrCrSemCalc = FatEfdReinfUtils.ToDecimal(item.VlrCrSemCalc);
                Decimal? vlrCrSemSuspInf = FatEfdReinfUtils.ToDecimal(item.VlrCrSemSuspInf);
                Decimal? vlrCrSemSuspCalc = FatEfdReinfUtils.ToDecimal(item.VlrCrSemSuspCalc);

                Decimal? vlrCrSemDctf = FatEfdReinfUtils.ToDecimal(item.VlrCrSemDctf);
                Decimal? vlrCrSemSuspDctf = FatEfdReinfUtils.ToDecimal(item.VlrCrSemSuspDctf);

                string sql = INS_EFD_EVTRETTOTAPURSEM(campoChavePai);

                GravarLog.GravarLogSQLeJSON(sql, "013-9005 InserirEFDTotaApurSem");

                this.DbContext.Execute(sql, new
                {
                    seq = seq,
                    CrSem = item.CrSem,
                    vlrBaseCrSem = vlrBaseCrSem,
                    vlrBaseCrSemSusp = vlrBaseCrSemSusp,
                    NatRend = item.NatRend,
                    vlrCrSemInf = vlrCrSemInf,
                    vlrCrSemCalc = vlrCrSemCalc,
                    vlrCrSemSuspInf = vlrCrSemSuspInf,
                    vlrCrSemSuspCalc = vlrCrSemSuspCalc,
                    idLote = idLote,
                    idEvento = idEvento,
                    valorChavePai = valorChavePai,
                    PerApurSem = item.PerApurSem,
                    vlrCrSemDctf = vlrCrSemDctf,
                    vlrCrSemSuspDctf = vlrCrSemSuspDctf
                }, transaction
              );
            }
        }

        /// <summary>
        /// Same layout as the other detail statements, with PERAPURSEM after the parent column.
        /// </summary>
        private string INS_EFD_EVTRETTOTAPURSEM(string campoChavePai)
        {
            return @"insert into EFD_EVTRETTOTAPURSEM
                                  (SEQ,             
                                   CRSEM,           
                                   VLRBASECRSEM,    
                                   VLRBASECRSEMSUSP,
                                   NATREND,         
                                   VLRCRSEMINF,     
                                   VLRCRSEMCALC,    
                                   VLRCRSEMSUSPINF, 
                                   VLRCRSEMSUSPCALC,
                                   ID_LOTE,         
                                   ID_EVENTO,       
                                   " + campoChavePai + @", 
                                   PERAPURSEM,
                                   VLRCRSEMDCTF,    
                                   VLRCRSEMSUSPDCTF)
                             values 
                                  (:seq,
                                   :CrSem,
                                   :vlrBaseCrSem,
                                   :vlrBaseCrSemSusp,
                                   :NatRend,
                                   :vlrCrSemInf,
                                   :vlrCrSemCalc,
                                   :vlrCrSemSuspInf,
                                   :vlrCrSemSuspCalc,
                                   :idLote,
                                   :idEvento,
                                   :valorChavePai,
                                   :PerApurSem,
                                   :vlrCrSemDctf,
                                   :vlrCrSemSuspDctf)";
        }

        /// <summary>
        /// Dia detail row, built like the Qui row, with PerApurDia as its period.
        /// </summary>
        private void InserirEFDTotaApurDia(System.Data.IDbTransaction transaction, string campoChavePai, string idEvento, string idLote, string valorChavePai, TotApurDia totApurDia)
        {
            string seq = _funcao.BuscaProximoNumero(1, 1, "EFD_EVTRETTOTAPURDIA", "SEQ", 1).ToString();

            Decimal? vlrBaseCrDia = FatEfdReinfUtils.ToDecimal(totApurDia.VlrBaseCrDia);
            Decimal? vlrBaseCrDiaSusp = FatEfdReinfUtils.ToDecimal(totApurDia.VlrBaseCrDiaSusp);
            Decimal? vlrCrDiaInf = FatEfdReinfUtils.ToDecimal(totApurDia.VlrCrDiaInf);
            Decimal? vlrCrDiaCalc = FatEfdReinfUtils.ToDecimal(totApurDia.VlrCrDiaCalc);
            Decimal? vlrCrDiaSuspInf = FatEfdReinfUtils.ToDecimal(totApurDia.VlrCrDiaSuspInf);
            Decimal? vlrCrDiaSuspCalc = FatEfdReinfUtils.ToDecimal(totApurDia.VlrCrDiaSuspCalc);

            Decimal? vlrCrDiaDctf = FatEfdReinfUtils.ToDecimal(totApurDia.VlrCrDiaDctf);
            Decimal? vlrCrDiaSuspDctf = FatEfdReinfUtils.ToDecimal(totApurDia.VlrCrDiaSuspDctf);

            // perApurDia is copied into a local before binding; the list form binds
            // item.PerApurDia directly, with the same result.
            string perApurDia = totApurDia.PerApurDia;

            string sql = INS_EFD_EVTRETTOTAPURDIA(campoChavePai);

            GravarLog.GravarLogSQLeJSON(sql, "014-9005 InserirEFDTotaApurDia");

            this.DbContext.Execute(sql, new
            {
                seq = seq,
                CrDia = totApurDia.CrDia,
                vlrBaseCrDia = vlrBaseCrDia,
                vlrBaseCrDiaSusp = vlrBaseCrDiaSusp,
                NatRend = totApurDia.NatRend,
                vlrCrDiaInf = vlrCrDiaInf,
                vlrCrDiaCalc = vlrCrDiaCalc,
                vlrCrDiaSuspInf = vlrCrDiaSuspInf,
                vlrCrDiaSuspCalc = vlrCrDiaSuspCalc,
                idLote = idLote,
                idEvento = idEvento,
                valorChavePai = valorChavePai,
                PerApurDia = perApurDia,
                vlrCrDiaDctf = vlrCrDiaDctf,
                vlrCrDiaSuspDctf = vlrCrDiaSuspDctf
            }, transaction
          );
        }

        /// <summary>
        /// List form of the Dia writer, one SEQ per item.
        /// </summary>
        private void InserirEFDTotaApurDia(System.Data.IDbTransaction transaction, string campoChavePai, string idEvento, string idLote, string valorChavePai, List<TotApurDia> totApurDia)
        {
            foreach (var item in totApurDia)
            {
                string seq = _funcao.BuscaProximoNumero(1, 1, "EFD_EVTRETTOTAPURDIA", "SEQ", 1).ToString();

                Decimal? vlrBaseCrDia = FatEfdReinfUtils.ToDecimal(item.VlrBaseCrDia);
                Decimal? vlrBaseCrDiaSusp = FatEfdReinfUtils.ToDecimal(item.VlrBaseCrDiaSusp);
                Decimal? vlrCrDiaInf = FatEfdReinfUtils.ToDecimal(item.VlrCrDiaInf);
                Decimal? vlrCrDiaCalc = FatEfdReinfUtils.ToDecimal(item.VlrCrDiaCalc);
                Decimal? vlrCrDiaSuspInf = FatEfdReinfUtils.ToDecimal(item.VlrCrDiaSuspInf);
                Decimal? vlrCrDiaSuspCalc = FatEfdReinfUtils.ToDecimal(item.VlrCrDiaSuspCalc);

                Decimal? vlrCrDiaDctf = FatEfdReinfUtils.ToDecimal(item.VlrCrDiaDctf);
                Decimal? vlrCrDiaSuspDctf = FatEfdReinfUtils.ToDecimal(item.VlrCrDiaSuspDctf);

                string sql = INS_EFD_EVTRETTOTAPURDIA(campoChavePai);

                GravarLog.GravarLogSQLeJSON(sql, "014-9005 InserirEFDTotaApurDia");

                this.DbContext.Execute(sql, new
                {
                    seq = seq,
                    CrDia = item.CrDia,
                    vlrBaseCrDia = vlrBaseCrDia,
                    vlrBaseCrDiaSusp = vlrBaseCrDiaSusp,
                    NatRend = item.NatRend,
                    vlrCrDiaInf = vlrCrDiaInf,
                    vlrCrDiaCalc = vlrCrDiaCalc,
                    vlrCrDiaSuspInf = vlrCrDiaSuspInf,
                    vlrCrDiaSuspCalc = vlrCrDiaSuspCalc,
                    idLote = idLote,
                    idEvento = idEvento,
                    valorChavePai = valorChavePai,
                    PerApurDia = item.PerApurDia,
                    vlrCrDiaDctf = vlrCrDiaDctf,
                    vlrCrDiaSuspDctf = vlrCrDiaSuspDctf
                }, transaction
              );
            }
        }

        /// <summary>
        /// Same layout as the other detail statements, with PERAPURDIA after the parent column.
        /// </summary>
        private string INS_EFD_EVTRETTOTAPURDIA(string campoChavePai)
        {
            return @"insert into EFD_EVTRETTOTAPURDIA
                                  (SEQ,             
                                   CRDIA,           
                                   VLRBASECRDIA,    
                                   VLRBASECRDIASUSP,
                                   NATREND,         
                                   VLRCRDIAINF,     
                                   VLRCRDIACALC,    
                                   VLRCRDIASUSPINF, 
                                   VLRCRDIASUSPCALC,
                                   ID_LOTE,         
                                   ID_EVENTO,       
                                   " + campoChavePai + @", 
                                   PERAPURDIA,
                                   VLRCRDIADCTF,    
                                   VLRCRDIASUSPDCTF)
                             values 
                                  (:seq,
                                   :CrDia,
                                   :vlrBaseCrDia,
                                   :vlrBaseCrDiaSusp,
                                   :NatRend,
                                   :vlrCrDiaInf,
                                   :vlrCrDiaCalc,
                                   :vlrCrDiaSuspInf,
                                   :vlrCrDiaSuspCalc,
                                   :idLote,
                                   :idEvento,
                                   :valorChavePai,
                                   :PerApurDia,
                                   :vlrCrDiaDctf,
                                   :vlrCrDiaSuspDctf)";
        }

        #endregion EvtRetFonteTotalDetalhe (Retenção na Fonte) **detalhamento

        #region RetornoEvento (Retenção na Fonte)

        /// <summary>
        /// Event-level occurrences, keyed by lot and event, with one SEQEVENTO per row.
        /// </summary>
        private const String INS_EFD_REGOCOREVENTO = @"insert into EFD_REGOCOREVENTOS
                                                                   (IDLOTE,
                                                                    IDEVENTO,
                                                                    SEQEVENTO,               
                                                                    TPOCORR,
                                                                    LOCALERROAVISO,
                                                                    CODRESP,
                                                                    DSCRESP)
                                                              values 
                                                                   (:idLote,
                                                                    :idEvento,
                                                                    :seqEvento,
                                                                    :TpOcorr,
                                                                    :localErroAviso,
                                                                    :CodResp,
                                                                    :dscResp)";

        /// <summary>
        /// Inserts one row per occurrence, each with a new SEQEVENTO. LocalErroAviso and DscResp
        /// pass through Truncate with limit 1000, while lot-level occurrences use 2048.
        /// </summary>
        private void InserirEFDOcorEvento(System.Data.IDbTransaction transaction, string idLote, string idEvento, List<RegOcorr> regOcorrs)
        {
            foreach (var item in regOcorrs)
            {
                string seqEvento = _funcao.BuscaProximoNumero(1, 1, "EFD_REGOCOREVENTOS", "SEQEVENTO", 1).ToString();
                string localErroAviso = item.LocalErroAviso.Truncate(1000);
                string dscResp = item.DscResp.Truncate(1000);

                GravarLog.GravarLogSQLeJSON(INS_EFD_REGOCOREVENTO, "005-9005 InserirEFDOcorEvento");

                this.DbContext.Execute(INS_EFD_REGOCOREVENTO, new
                {
                    idLote = idLote,
                    idEvento = idEvento,
                    seqEvento = seqEvento,
                    TpOcorr = item.TpOcorr,
                    localErroAviso = localErroAviso,
                    CodResp = item.CodResp,
                    dscResp = dscResp
                }, transaction
                  );
            }
        }

        #endregion RetornoEvento (Retenção na Fonte)

        #region Identificação dos dados

        /// <summary>
        /// Finds the header for a send protocol. A match yields its ID_EVTRET, ExisteRegEvtRet = 1,
        /// and ExisteRegEfdEventos = 1 when a linked event id has an EFD_EVENTOS row. The left
        /// joins keep headers without links, and those give 0. Without a match, a new object gets a
        /// key from BuscaProximoNumero and both flags keep their default false, which sends the
        /// caller down the insert path.
        /// </summary>
        private VerificaSeExisteRegistros IdentificarIdEvtRet(string protocoloEnvio)
        {
            // A header with several link rows returns one row per link.
            String ftSelect = @"select ERET.ID_EVTRET as IdEvtRet, 1 as ExisteRegEvtRet,
                             case when EEV.IDEVENTO IS NOT NULL  then 1 else 0 end as ExisteRegEfdEventos
                           from EFD_EVTRET ERET 
                           left join EFD_EVTRETTPEVENTOS ERTP on (ERET.ID_EVTRET = ERTP.ID_EVTRET)
                           left join EFD_EVENTOS EEV ON (EEV.IDEVENTO = ERTP.ID_EVENTO)
                         where ERET.PROTOCOLO_ENVIO = :protocoloEnvio";

            GravarLog.GravarLogSQLeJSON(ftSelect, "001-9005 IdentificarIdEvtRet");

            VerificaSeExisteRegistros retorno = this.DbContext.Obter<VerificaSeExisteRegistros>(ftSelect, new { protocoloEnvio = protocoloEnvio });
            if (retorno == null)
            {
                retorno = new VerificaSeExisteRegistros
                {
                    IdEvtRet = _funcao.BuscaProximoNumero(1, 1, "EFD_EVTRET", "ID_EVTRET", 1)
                };
            }

            return retorno;
        }

        #endregion Identificação dos dados

        #region Registros

        /// <summary>
        /// Inserts the header when ProtocoloEnvio is not blank, then inserts the lot occurrences
        /// regardless of the protocol. TpInsc is converted with ToInt, DhRecepcao passes Truncate
        /// with limit 20 and DescResposta with limit 2048. STATUS comes from ValidarStatusEfdLote
        /// applied to CdResposta.
        /// </summary>
        private void InserirEFDEvtRet(System.Data.IDbTransaction transaction, int id_EvtRet, List<RetornoEvento> retornoEventos)
        {
            #region Retorno do evento REINF -Evento: R-9005-Retenções na Fonte

            if (!string.IsNullOrWhiteSpace(ModelGravar.ProtocoloEnvio))
            {
                int tpInsc = ModelGravar.TpInsc.ToInt();
                string dhRecepcao = ModelGravar.DhRecepcao.Truncate(20);
                String valorStatusEvento;

                string perApur = ModelGravar.PerApur;
                valorStatusEvento = FatEfdReinfUtils.ValidarStatusEfdLote(ModelGravar.CdResposta);

                // The period of the first return replaces the request's PerApur: EvtRetCons's
                // period when it has one, otherwise EvtRet's. Example: request PerApur P1 and a
                // first entry with EvtRetCons.IdeEvento.PerApur P2 store P2. The count is taken
                // from ModelGravar.RetornoEventos and the value from the retornoEventos parameter;
                // the only caller passes the same list.
                if (ModelGravar.RetornoEventos != null && ModelGravar.RetornoEventos.Count > 0)
                {
                    if (retornoEventos[0].EvtRetCons != null && retornoEventos[0].EvtRetCons.IdeEvento.PerApur != null)
                    {
                        perApur = retornoEventos[0].EvtRetCons.IdeEvento.PerApur;
                    }
                    else
                    {
                        perApur = retornoEventos[0].EvtRet.IdeEvento.PerApur;
                    }
                }

                string DescResposta = ModelGravar.DescResposta.Truncate(2048);

                // Gravar
                GravarLog.GravarLogSQLeJSON(INS_EFD_EVTRET, "300-9005 InserirEFDEvtRet");

                this.DbContext.Execute(INS_EFD_EVTRET, new
                {
                    id_EvtRet = id_EvtRet,
                    tpInsc = tpInsc,
                    NrInsc = ModelGravar.NrInsc,
                    dhRecepcao = dhRecepcao,
                    VersaoAplicativoRecepcao = ModelGravar.VersaoAplicativoRecepcao,
                    ProtocoloEnvio = ModelGravar.ProtocoloEnvio,
                    CdResposta = ModelGravar.CdResposta,
                    DescResposta = DescResposta,
                    statusEvtret = valorStatusEvento,
                    PerApur = perApur
                }, transaction
                );
            }

            #endregion Retorno do evento REINF -Evento: R-9005-Retenções na Fonte

            #region Detalhar os Erros de retorno de um evento

            if (ModelGravar.Ocorrencias != null && ModelGravar.Ocorrencias.Count > 0)
            {
                InserirEFDOcorLote(transaction, id_EvtRet, ModelGravar.Ocorrencias);
            }
            #endregion Detalhar os Erros de retorno de um evento
        }

        /// <summary>
        /// Lot-level occurrences are keyed by the header id in IDLOTE, each with a new SEQLOTE.
        /// Localizacao and Descricao pass Truncate with limit 2048.
        /// </summary>
        private void InserirEFDOcorLote(System.Data.IDbTransaction transaction, int id_EvtRet, List<Ocorrencia> ocorrencias)
        {
            foreach (var item in ocorrencias)
            {
                string seqEvento = _funcao.BuscaProximoNumero(1, 1, "EFD_REGOCORLOTE", "SEQLOTE", 1).ToString();
                string localErroAviso = item.Localizacao.Truncate(2048);
                string descResp = item.Descricao.Truncate(2048);

                GravarLog.GravarLogSQLeJSON(INS_EFD_REGOCORLOTE, "002-9005 InserirEFDOcorLote");

                this.DbContext.Execute(INS_EFD_REGOCORLOTE, new
                {
                    id_EvtRet = id_EvtRet,
                    seqLote = seqEvento,
                    Tipo = item.Tipo,
                    localizacao = localErroAviso,
                    Codigo = item.Codigo,
                    descricao = descResp
                }, transaction
                  );
            }
        }

        /// <summary>
        /// Writes one link row per event id, each with its own SEQ_EVENTO, tying the event to the
        /// header and its protocol.
        /// </summary>
        private void InserirEFDEvtRetTpEventos(System.Data.IDbTransaction transaction, int id_EvtRet, string id_Evento, string protocoloEnvio)
        {
            string seqEvento = _funcao.BuscaProximoNumero(1, 1, "EFD_EVTRETTPEVENTOS", "SEQ_EVENTO", 1).ToString();

            GravarLog.GravarLogSQLeJSON(INS_EFD_EVTRETTPEVENTOS, "003-InserirEFDEvtRetTpEventos");

            this.DbContext.Execute(INS_EFD_EVTRETTPEVENTOS, new
            {
                id_EvtRet = id_EvtRet,
                id_Evento = id_Evento,
                protocoloEnvio = protocoloEnvio,
                seqEvento = seqEvento
            }, transaction
              );
        }

        /// <summary>
        /// As with BuscarEfdXml, an exception is reported as zero, which leads InserirEFDLote to
        /// insert.
        /// </summary>
        private int BuscarEfdLote(string idLote, System.Data.IDbTransaction transaction)
        {
            try
            {
                return this.DbContext.ObterScalar<int>(BUSCAR_EFD_LOTE, new { idLote = idLote }, transaction);
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// Upserts the lot of a per-event return. The status code comes from the request-level
        /// CdResposta through ValidarStatusEfdLote, while the description comes from the event;
        /// both stay null without IdeStatus. A blank lot id writes nothing. PerApur and NrProtLote
        /// come from the event.
        /// </summary>
        private void InserirEFDLote(System.Data.IDbTransaction transaction, string idLote, EvtRet evtRet, string ideTransmissor)
        {
            string cdRetorno = null;
            string descRetorno = null;
            if (evtRet.IdeRecRetorno.IdeStatus != null)
            {
                cdRetorno = FatEfdReinfUtils.ValidarStatusEfdLote(ModelGravar.CdResposta);
                descRetorno = evtRet.IdeRecRetorno.IdeStatus.DescRetorno.Truncate(2048);
            }

            if (!string.IsNullOrWhiteSpace(idLote))
            {
                if (BuscarEfdLote(idLote, transaction) > 0)
                {
                    GravarLog.GravarLogSQLeJSON(UPDT_EFD_LOTE, "007-9005 AtualizarEFDLote");

                    this.DbContext.Execute(UPDT_EFD_LOTE, new
                    {
                        PerApur = evtRet.IdeEvento.PerApur,
                        ideTransmissor = ideTransmissor,
                        cdRetorno = cdRetorno,
                        descRetorno = descRetorno,
                        NrProtLote = evtRet.InfoRecEv.NrProtLote,
                        idLote = idLote
                    }, transaction
                  );
                }
                else
                {
                    GravarLog.GravarLogSQLeJSON(INS_EFD_LOTE, "007-9005 InserirEFDLote");

                    this.DbContext.Execute(INS_EFD_LOTE, new
                    {
                        idLote = idLote,
                        PerApur = evtRet.IdeEvento.PerApur,
                        ideTransmissor = ideTransmissor,
                        cdRetorno = cdRetorno,
                        descRetorno = descRetorno,
                        NrProtLote = evtRet.InfoRecEv.NrProtLote
                    }, transaction
                  );
                }
            }
        }

        /// <summary>
        /// Consolidated lot writer that always inserts, with no existence check. Status and
        /// description are filled only when IdeRecRetorno and IdeStatus exist and the lot id is not
        /// blank; otherwise both are bound as null.
        /// </summary>
        private void InserirEFDLote(System.Data.IDbTransaction transaction, string idLote, EvtRetCons evtRetCons, string ideTransmissor)
        {
            string cdRetorno = null;
            string descRetorno = null;
            if (evtRetCons.IdeRecRetorno != null && evtRetCons.IdeRecRetorno.IdeStatus != null && !string.IsNullOrWhiteSpace(idLote))
            {
                cdRetorno = FatEfdReinfUtils.ValidarStatusEfdLote(ModelGravar.CdResposta);
                descRetorno = evtRetCons.IdeRecRetorno.IdeStatus.DescRetorno.Truncate(2048);
            }

            GravarLog.GravarLogSQLeJSON(INS_EFD_LOTE, "007-9005 InserirEFDLote");

            this.DbContext.Execute(INS_EFD_LOTE, new
            {
                idLote = idLote,
                PerApur = evtRetCons.IdeEvento.PerApur,
                ideTransmissor = ideTransmissor,
                cdRetorno = cdRetorno,
                descRetorno = descRetorno,
                NrProtLote = evtRetCons.InfoRecEv.NrProtLote
            }, transaction
              );
        }

        /// <summary>
        /// Inserts a per-event row only when InfoTotal and its IdeEstab are present; otherwise it
        /// returns silently, and the caller still writes the lot, the XML and the occurrences. The
        /// establishment type and number come from IdeEstab, the receipt from InfoTotal, and the
        /// status code from ValidarStatusEfdEventos.
        /// </summary>
        private void InserirEFDEventos(System.Data.IDbTransaction transaction, string idLote, string idEvento, string evtDupl, EvtRet evtRet)
        {
            if (evtRet.InfoTotal == null || evtRet.InfoTotal.IdeEstab == null) return;

            int tpInsc = evtRet.IdeContri.TpInsc.ToInt();
            int tpInscEstab = evtRet.InfoTotal.IdeEstab.TpInsc.ToInt();
            string nrInscEstab = evtRet.InfoTotal.IdeEstab.NrInsc;
            string cdRetorno = null;
            string descRetorno = null;

            if (evtRet.IdeRecRetorno != null && evtRet.IdeRecRetorno.IdeStatus != null)
            {
                cdRetorno = FatEfdReinfUtils.ValidarStatusEfdEventos(evtRet.IdeRecRetorno.IdeStatus.CdRetorno);
                descRetorno = evtRet.IdeRecRetorno.IdeStatus.DescRetorno;
            }

            GravarLog.GravarLogSQLeJSON(INS_EFD_EVENTOS, "006-9005 InserirEFDEventos");

            this.DbContext.Execute(INS_EFD_EVENTOS, new
            {
                idLote = idLote,
                idEvento = idEvento,
                TpEv = evtRet.InfoRecEv.TpEv,
                IdEv = evtRet.InfoRecEv.IdEv,
                tpInsc = tpInsc,
                NrInsc = evtRet.IdeContri.NrInsc,
                DhProcess = evtRet.InfoRecEv.DhProcess,
                Hash = evtRet.InfoRecEv.Hash,
                cdRetorno = cdRetorno,
                descRetorno = descRetorno,
                NrRecArqBase = evtRet.InfoTotal.NrRecArqBase,
                tpInscEstab = tpInscEstab,
                nrInscEstab = nrInscEstab,
                evtDupl = evtDupl,
                DhRecepcao = evtRet.InfoRecEv.DhRecepcao
            }, transaction
              );
        }

        /// <summary>
        /// The consolidated return has no establishment block, so establishment type is fixed at
        /// "1", its number is empty and EVTDUPL is 0; without InfoCrCnr the receipt number is
        /// stored as null.
        /// </summary>
        private void InserirEFDEventos(System.Data.IDbTransaction transaction, string idLote, string idEvento, EvtRetCons evtRetCons)
        {
            int tpInsc = evtRetCons.IdeContri.TpInsc.ToInt();
            string tpInscEstab = "1";
            string nrInscEstab = "";
            string cdRetorno = null;
            string descRetorno = null;
            int evtDupl = 0;

            // Without IdeRecRetorno or IdeStatus, the code and description are stored as null.
            if (evtRetCons.IdeRecRetorno != null && evtRetCons.IdeRecRetorno.IdeStatus != null)
            {
                cdRetorno = FatEfdReinfUtils.ValidarStatusEfdEventos(evtRetCons.IdeRecRetorno.IdeStatus.CdRetorno);
                descRetorno = evtRetCons.IdeRecRetorno.IdeStatus.DescRetorno;
            }

            GravarLog.GravarLogSQLeJSON(INS_EFD_EVENTOS, "006-9005 InserirEFDEventos");

            this.DbContext.Execute(INS_EFD_EVENTOS, new
            {
                idLote = idLote,
                idEvento = idEvento,
                TpEv = evtRetCons.InfoRecEv.TpEv,
                IdEv = evtRetCons.InfoRecEv.IdEv,
                tpInsc = tpInsc,
                NrInsc = evtRetCons.IdeContri.NrInsc,
                DhProcess = evtRetCons.InfoRecEv.DhProcess,
                Hash = evtRetCons.InfoRecEv.Hash,
                cdRetorno = cdRetorno,
                descRetorno = descRetorno,
                NrRecArqBase = evtRetCons.InfoCrCnr?.NrRecArqBase,
                tpInscEstab = tpInscEstab,
                nrInscEstab = nrInscEstab,
                evtDupl = evtDupl,
                DhRecepcao = evtRetCons.InfoRecEv.DhRecepcao
            }, transaction
              );
        }

        #endregion Registros
    }
}
