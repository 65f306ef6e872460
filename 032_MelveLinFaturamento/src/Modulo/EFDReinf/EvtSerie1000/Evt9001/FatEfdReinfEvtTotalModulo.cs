/*
 * Stores the return of an EFD-Reinf submission, and looks up which sent protocols are linked to
 * given events or to a period. GravarEFDReinfEvtTotal checks the request and keeps it in
 * ModelGravar. It then finds the EFD_EVTRET header for the protocol, or draws a new id for it,
 * with IdentificarIdEvtRet. AtualizarOuGravarRegistros then runs inside one transaction: it
 * updates an existing header, or inserts the header, event links and batch occurrences, and then
 * updates or inserts per-event rows in EFD_EVENTOS, EFD_LOTE, EFD_XML, occurrence and summary
 * tables. A failure there rolls back and surfaces as a BeltaroException with status 500.
 * ConsultarEFDReinfEvtTotal builds a query into sql_Central with MontarSqlCentral and runs it
 * through RetornaConsulta, either once per requested event or once for the period.
 */
using MelveLin.DTO.Models.Faturamento.EFDReinf.EvtSerie4000.Evt9005;
using MelveLin.DTO.Requests.Faturamento.EFDReinf.EvtSerie4000.Evt9005;
using MelveLin.DTO.Responses.EFDReinf;
using MelveLin.DTO.Responses.EFDReinf.EvtSerie4000.Evt9005;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Infra.Utils;
using MelveLin.Utils.CNPComponentes;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;

namespace MelveLin.Faturamento.Modulo.EFDReinf.EvtSerie1000.Evt9001
{
    /// <summary>
    /// Keeps ModelGravar and sql_Central as instance fields across the steps of one operation, so
    /// two operations running at once on the same instance would read each other's values.
    /// </summary>
    public class FatEfdReinfEvtTotalModulo : BaseModulo, IFatEFDReinfModulo
    {

        /// <summary>
        /// Holds the request of the current GravarEFDReinfEvtTotal call. The private helpers read
        /// batch-level values from here instead of taking them as parameters: NrInsc, TpInsc,
        /// DhRecepcao, CdResposta, DescResposta, XmlEnv, XmlRet, Ocorrencias and PerApur. It must
        /// therefore be assigned before AtualizarOuGravarRegistros runs.
        /// </summary>
        private FatEvtRetencoesFonteRequest ModelGravar { get; set; }
        /// <summary>
        /// Supplies every generated key. BuscaProximoNumero is called with the target table and
        /// column names and receives no transaction, so these numbers are drawn outside the write
        /// transaction.
        /// </summary>
        private readonly FuncoesGerais _funcao = new FuncoesGerais();
        private readonly FatEFDReinfLogs GravarLog;

        public FatEfdReinfEvtTotalModulo()
        {
            // Created once per instance. Every helper writes its SQL text with a numbered step tag
            // through it before executing, and the catch blocks write error entries through
            // GravarLogErro.
            GravarLog = new FatEFDReinfLogs();
        }

        /// <summary>
        /// Assigned from MontarSqlCentral and read by RetornaConsulta, which takes no SQL argument,
        /// so each RetornaConsulta call runs whichever statement was assigned last.
        /// </summary>
        private string sql_Central;

        /// <summary>
        /// Matched only by ID_EVENTO, so every return row with that event id receives the same
        /// receipt number.
        /// </summary>
        private const string ATU_EFD_EVTRET_RETORNO = @"update EFD_EVTRET_RETORNO set
                                                        NRRECIBO = :NrRecArqBase                
                                                  where ID_EVENTO = :idEvento";

        /// <summary>
        /// Keyed by lot and event id. The callers pass the event's Id as idLote and InfoRecEv.IdEv
        /// as idEvento, which is the same key that INS_EFD_EVENTOS and BUSCA_EFD_EVENTOS use.
        /// </summary>
        private const string ATU_EFD_EVENTOS = @"update EFD_EVENTOS set
                                                        DHPROCESS = :DhProcess,
                                                        HASH = :Hash,
                                                        CDRETORNO = :cdRetorno,
                                                        DESCRETORNO = :descRetorno,
                                                        NRRECARQBASE = :NrRecArqBase,
                                                        EVTDUPL = :evtDupl                
                                                  where IDLOTE = :idLote
                                                    and IDEVENTO = :idEvento";

        /// <summary>
        /// Marks the contributor row whose ID equals the event's IdEv with status 'I'. It is bound
        /// from an anonymous object whose only member is IdEv, which fills :IdEv.
        /// </summary>
        private const string UPDT_EFD_EVTINFOCONTRI = "update EFD_EVTINFOCONTRI set STATUS = 'I' where ID = :IdEv";

        /// <summary>
        /// Both ID_EVTRET and PROTOCOLO_ENVIO must match, so a header found under one protocol is
        /// not updated if the protocol passed differs. ID_LOTE receives the event Id bound as :Id.
        /// </summary>
        private const string ATU_EFD_EVTRET = @"update EFD_EVTRET set 
                                                       ID_LOTE = :Id, 
                                                       VERSAOPROCESSAMENTOLOTE = :VersaoProcessamentoLote,
                                                       DHRECEPCAO = :DhRecepcao,
                                                       STATUS = :statusEvtret,
                                                       CDRESPOSTA = :CdResposta,
                                                       DESCRESPOSTA = :DescResposta,
                                                       PER_APUR = :PerApur
                                                 where ID_EVTRET = :IdEvtRet
                                                   and PROTOCOLO_ENVIO = :protocoloEnvio";

        private const string UPDT_EFD_XML = "UPDATE EFD_XML SET XMLENV = :XmlEnv, XMLRET = :XmlRet WHERE IDLOTE = :idLote";

        /// <summary>
        /// InserirEFDXml uses this count to choose between UPDT_EFD_XML (count above zero) and
        /// INS_EFD_XML.
        /// </summary>
        private const string BUSCA_EFD_XML = "SELECT COUNT(*) FROM EFD_XML ex WHERE ex.IDLOTE = :idLote";

        private const string INS_EFD_XML = @"insert into EFD_XML
                                                         (IDLOTE,
                                                          XMLENV,
                                                          XMLRET)
                                                    values 
                                                         (:idLote,
                                                          :xmlEnv,
                                                          :xmlRet)";

        /// <summary>
        /// ID_INFOTOTAL comes from BuscaProximoNumero, and ID_LOTE receives the event's Id, as in
        /// the other event-level tables.
        /// </summary>
        private const string INS_EFD_EVTRET_INFOTOTAL = @"insert into EFD_EVTRET_INFOTOTAL
                                                                      (ID_INFOTOTAL,
                                                                       NRINSCBENEF,
                                                                       NMBENEF,
                                                                       ID_EVENTO,
                                                                       ID_LOTE)
                                                                 values 
                                                                      (:id_InfoTotal,
                                                                       :NrInscBenef,
                                                                       :NmBenef,
                                                                       :idEvento,
                                                                       :idLote)";

        /// <summary>
        /// One row per occurrence reported for an event, each with its own SEQEVENTO drawn from
        /// BuscaProximoNumero.
        /// </summary>
        private const string INS_EFD_REGOCOREVENTO = @"insert into EFD_REGOCOREVENTOS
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
        /// A new header always starts with STATUS 'P'. AtualizaEFDEvtRet moves it to 'C' or 'E'
        /// only when a later call for the same protocol finds this row and carries event returns.
        /// </summary>
        private const string INS_EFD_EVTRET = @"insert into EFD_EVTRET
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
                                                             'P',
                                                             :PerApur)";

        /// <summary>
        /// IDLOTE here receives the EFD_EVTRET id, so batch-level occurrences hang off the header
        /// rather than off an event lot.
        /// </summary>
        private const string INS_EFD_REGOCORLOTE = @"insert into EFD_REGOCORLOTE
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
        /// Links the header to each event id sent under the protocol. IdentificarIdEvtRet and the
        /// per-event query in MontarSqlCentral both join through this table.
        /// </summary>
        private const string INS_EFD_EVTRETTPEVENTOS = @"insert into EFD_EVTRETTPEVENTOS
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
        /// BuscarEfdLote turns this count into the choice between UPDT_EFD_LOTE (count above zero)
        /// and INS_EFD_LOTE.
        /// </summary>
        private const string BUSCAR_EFD_LOTE = "SELECT count(*) FROM EFD_LOTE WHERE IDLOTE = :idLote";

        /// <summary>
        /// Written with escaped newlines and tabs instead of a verbatim string; the whitespace does
        /// not change the statement.
        /// </summary>
        private const string UPDT_EFD_LOTE = "UPDATE\n\t                                      EFD_LOTE\n                                      set\n\t                                      PERAPUR = :PerApur,\n\t                                      IDTRANSMISSOR = :ideTransmissor,\n\t                                      CDSTATUS = :cdRetorno,\n\t                                      DESCRETORNO = :descRetorno,\n\t                                      NRPROTLOTE = :NrProtEntr\n                                      WHERE\n\t                                      IDLOTE = :idLote";

        private const string INS_EFD_LOTE = @"insert into EFD_LOTE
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
                                                           :NrProtEntr)";

        /// <summary>
        /// InserirEFDEventos counts with this to choose between ATU_EFD_EVENTOS and
        /// INS_EFD_EVENTOS.
        /// </summary>
        private const string BUSCA_EFD_EVENTOS = "SELECT COUNT(*) FROM EFD_EVENTOS ee WHERE ee.IDLOTE = :idLote AND ee.IDEVENTO = :idEvento";

        /// <summary>
        /// TPINSC_IDEESTAB defaults to 1 and NRINSC_IDEESTAB to an empty string when the InfoTotal
        /// has no IdeEstab.
        /// </summary>
        private const string INS_EFD_EVENTOS = @"insert into EFD_EVENTOS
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
                                                              EVTDUPL)                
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
                                                              :evtDupl)";

        /// <summary>
        /// Binds both id and perApur, although each statement from MontarSqlCentral uses only one
        /// of them. perApur stays empty for the per-event query.
        /// </summary>
        private List<FatConsultaRetencoesFonteResponse> RetornaConsulta(string id, string perApur = "")
        {
            return DbContext.ObterLista<FatConsultaRetencoesFonteResponse>
            (
                sql_Central,
                new
                {
                    id,
                    perApur
                },
                null,
                true
            );
        }

        private string MontarSqlCentral(string id)
        {
            string FatEFDReinfEvtTotal;

            // A non-blank id selects the per-event query and a blank or whitespace id selects the
            // per-period query. Both skip headers in status 'C'. Example: id A1 returns one row
            // for each link from A1 to a header that is not in 'C'.
            if (!string.IsNullOrWhiteSpace(id))
            {
                FatEFDReinfEvtTotal = @"select ETPE.ID_EVENTO as IdEvento, ERET.PROTOCOLO_ENVIO as Protocolo 
                                                 from EFD_EVTRETTPEVENTOS ETPE, EFD_EVTRET ERET
                                                where ETPE.ID_EVENTO in (:id)
                                                  and ETPE.ID_EVTRET = ERET.ID_EVTRET
                                                  and ERET.STATUS <> 'C'";
            }
            else
            {
                // The period query does not go through the link table, so each returned row has
                // IdEvento '' and there is one row per header of that period.
                FatEFDReinfEvtTotal = @"select '' as IdEvento, ERET.PROTOCOLO_ENVIO as Protocolo 
                                                 from EFD_EVTRET ERET
                                                where ERET.PER_APUR = :perApur
                                                  and ERET.STATUS <> 'C'";
            }
            // The chosen statement is logged before it is returned, on both branches.
            GravarLog.GravarLogSQLeJSON(FatEFDReinfEvtTotal, $"001-9005 MontarSqlCentral", null);

            return FatEFDReinfEvtTotal;
        }

        /// <summary>
        /// Returns protocol rows for the requested events, or for the period when no event is
        /// given. Rows from several events are concatenated in request order, and duplicates are
        /// kept.
        /// </summary>
        public List<FatConsultaRetencoesFonteResponse> ConsultarEFDReinfEvtTotal(FatConsultaRetencoesFonteRequest request)
        {
            try
            {
                GravarLog.GravarLogSQLeJSON(JsonConvert.SerializeObject(request), $"000-Request ConsultarEFDReinfRetencoesFonte", null);

                var result = new List<FatConsultaRetencoesFonteResponse>();

                // A null list and an empty list both fall back to the period query. Example:
                // TipoEventos [A, B], with A linked to two open headers and B to none, yields two
                // rows, both with IdEvento A.
                if (request.TipoEventos == null || request.TipoEventos.Count <= 0)
                {
                    sql_Central = MontarSqlCentral("");
                    result = RetornaConsulta("", request.PerApur);
                }
                else
                {
                    foreach (TipoEvento tipoEvento in request.TipoEventos)
                    {
                        // sql_Central is rebuilt before each RetornaConsulta call because
                        // RetornaConsulta reads the field instead of taking the SQL as an
                        // argument.
                        sql_Central = MontarSqlCentral(tipoEvento.IdEvento);

                        foreach (var item in RetornaConsulta(tipoEvento.IdEvento))
                        {
                            result.Add(item);
                        }
                    }
                }

                // The combined result is logged before returning, including when it is empty.
                GravarLog.GravarLogSQLeJSON(JsonConvert.SerializeObject(result), $"999-9005 Response ConsultarEFDReinfRetencoesFonte", null);

                return result;
            }
            catch (Exception ex)
            {
                // Exact type match, so a subclass of BeltaroException takes the generic branch.
                // Either way the caller gets a new BeltaroException with status 500, and the
                // original stack trace is lost.
                if (ex.GetType() == typeof(BeltaroException))
                {
                    var excecaoBeltaro = (BeltaroException)ex;
                    GravarLog.GravarLogErro(excecaoBeltaro.GetErrorObject().ToString(),
                        $"9005 Erro ao consultar dados de tabela.",
                        ex.Message,
                        "",
                        "",
                        "FatEFDReinfEvtRetencoesFonteModulo"
                    );
                }
                else
                {
                    GravarLog.GravarLogErro($"[Erro REINF0004] Falha ao consultar os registros. Erro completo: [{ex.Message}].",
                        $"9005 Erro ao consultar dados de tabela.",
                        ex.Message,
                        "",
                        "",
                        "FatEFDReinfEvtRetencoesFonteModulo"
                    );
                }

                throw new BeltaroException($"[Erro REINF0004] Falha ao consultar os registros. Erro completo: [{ex.Message}].", "", default, 500);
            }
        }

        /// <summary>
        /// Returns Erro 9 with a message, without touching the database, when the request is null
        /// or has no NrInsc. Otherwise it writes everything in one transaction and returns a
        /// response with default values on success.
        /// </summary>
        public FatEFDReinfRespostaResponse GravarEFDReinfEvtTotal(FatEvtRetencoesFonteRequest request)
        {
            try
            {
                // Logging runs before the null test, so a null request is logged as the JSON text
                // null.
                GravarLog.GravarLogSQLeJSON(JsonConvert.SerializeObject(request), $"000-9001 Request GravarEFDReinfEvtTotal", null);

                if (request == null)
                {
                    string mensagem = $"9001 Lista de Eventos da GRAVAÇÃO está vazia";

                    GravarLog.GravarLogSQLeJSON(JsonConvert.SerializeObject(request), $"997-{mensagem}", null);
                    return new FatEFDReinfRespostaResponse { Erro = 9, Mensagem = mensagem };
                }

                // Must be set before any helper runs, because AtualizarOuGravarRegistros and the
                // insert and update helpers read batch-level data from ModelGravar.
                ModelGravar = request;

                if (string.IsNullOrEmpty(request.NrInsc))
                {
                    string mensagem = $"9001 Estabelecimento não encontrado no Json";

                    GravarLog.GravarLogSQLeJSON(JsonConvert.SerializeObject(request), $"998-{mensagem}", null);
                    return new FatEFDReinfRespostaResponse { Erro = 9, Mensagem = mensagem };
                }

                // Runs before the transaction starts and fixes the whole path: a found header
                // leads to updates, and a missing one leads to inserts under a freshly drawn
                // IdEvtRet.
                var retornoVerificaSeExisteRegistro = IdentificarIdEvtRet(request.ProtocoloEnvio);

                var transaction = DbContext.BeginTrasaction();

                AtualizarOuGravarRegistros(
                    transaction,
                    retornoVerificaSeExisteRegistro,
                    request.RetornoEventos,
                    request.ProtocoloEnvio,
                    request.IdeTransmissor,
                    request.IdEventos
                );

                // Reached only when AtualizarOuGravarRegistros returns normally; on failure that
                // method has already rolled back and thrown.
                DbContext.CommitTransaction(null);

                GravarLog.GravarLogSQLeJSON(JsonConvert.SerializeObject(request), $"900-9001 Gravado com sucesso [Método: GravarEFDReinfEvtTotal]", null);
                return new FatEFDReinfRespostaResponse();
            }
            catch (Exception ex)
            {
                // Wraps whatever was thrown, including the BeltaroException from
                // AtualizarOuGravarRegistros, so the REINF0003 text can appear nested inside its
                // own message. The ID brackets are always empty here.
                throw new BeltaroException($"[Erro REINF0003] Falha ao gravar os registros para o ID [{""}]. Erro completo: [{ex.Message}].", "", default, 500);
            }
        }

        /// <summary>
        /// With an existing header, batch occurrences are appended and, if there are event returns,
        /// the header is updated from the first one. With a new header, the header, its event links
        /// and the batch occurrences are inserted. Separately, when event returns exist, event rows
        /// are updated if the lookup found an EFD_EVENTOS row, or inserted otherwise. With no event
        /// returns, nothing event-level is written.
        /// </summary>
        private void AtualizarOuGravarRegistros(
            IDbTransaction transaction,
            VerificaSeExisteRegistros retornoVerificaSeExisteRegistro,
            List<RetornoEvento> retornoEventos,
            string protocoloEnvio,
            string ideTransmissor,
            List<IdEvento> idEventos)
        {

            try
            {
                GravarLog.GravarLogSQLeJSON(ATU_EFD_EVENTOS, $"100-9001 AtualizarOuGravarRegistros", null);
                // Example: a protocol seen before, with no linked EFD_EVENTOS row, gives
                // ExisteRegEvtRet true and ExisteRegEfdEventos false. Occurrences are appended,
                // the header is updated, and InserirRegistros writes the event rows.
                if (retornoVerificaSeExisteRegistro.ExisteRegEvtRet)
                {
                    InserirEFDOcorLote(transaction, retornoVerificaSeExisteRegistro.IdEvtRet, ModelGravar.Ocorrencias);
                }
                else
                {
                    GravarRegistros(transaction, retornoVerificaSeExisteRegistro, retornoEventos, protocoloEnvio, idEventos);
                }

                if (retornoEventos != null && retornoEventos.Count > 0)
                {
                    if (retornoVerificaSeExisteRegistro.ExisteRegEvtRet)
                    {
                        AtualizaEFDEvtRet(transaction, retornoVerificaSeExisteRegistro, retornoEventos, protocoloEnvio);
                    }

                    if (retornoVerificaSeExisteRegistro.ExisteRegEfdEventos)
                    {
                        AtualizarRegistros(transaction, retornoEventos);
                    }
                    else
                    {
                        InserirRegistros(transaction, retornoEventos, ideTransmissor);
                    }
                }

                GravarLog.GravarLogSQLeJSON(ATU_EFD_EVENTOS, $"200-9001 AtualizarOuGravarRegistros", null);
            }
            catch (Exception ex)
            {
                // Rolls back before logging and rethrowing, so none of the writes from any helper
                // in this call remain.
                DbContext.RollbackTransaction(transaction);

                if (ex.GetType() == typeof(BeltaroException))
                {
                    var excecaoBeltaro = (BeltaroException)ex;
                    GravarLog.GravarLogErro(excecaoBeltaro.GetErrorObject().ToString(),
                        $"Erro ao gravar dados em tabela.",
                        ex.Message,
                        "1",
                        "1",
                        "FatEFDReinfEvtTotalModulo"
                    );
                }
                else
                {
                    GravarLog.GravarLogErro($"[Erro REINF0003] Falha ao gravar os registros para o ID [{""}]. Erro completo: [{ex.Message}].",
                        $"Erro ao gravar dados em tabela.",
                        ex.Message,
                        "1",
                        "1",
                        "FatEFDReinfEvtTotalModulo"
                    );
                }

                throw new BeltaroException($"[Erro REINF0003] Falha ao gravar os registros para o ID [{""}]. Erro completo: [{ex.Message}].", "", default, 500);
            }
        }

        /// <summary>
        /// Inserts the header, which is skipped when ProtocoloEnvio is blank, and the batch
        /// occurrences. It then adds one link row per IdEvento. Example: three ids give three link
        /// rows sharing this ID_EVTRET and protocol, each with its own SEQ_EVENTO.
        /// </summary>
        private void GravarRegistros(
            IDbTransaction transaction,
            VerificaSeExisteRegistros retornoVerificaSeExisteRegistro,
            List<RetornoEvento> retornoEventos,
            string protocoloEnvio,
            List<IdEvento> idEventos)
        {
            InserirEFDEvtRet(transaction, retornoVerificaSeExisteRegistro.IdEvtRet, retornoEventos);

            foreach (var idEvento in idEventos)
            {
                InserirEFDEvtRetTpEventos(transaction, retornoVerificaSeExisteRegistro.IdEvtRet, idEvento.Id, protocoloEnvio);
            }
        }

        /// <summary>
        /// Each return on this path must carry EvtTotal with InfoRecEv and IdeRecRetorno, because
        /// these are read directly. For each one it updates the event row, stores the receipt
        /// number on the return row, then adds any event occurrences.
        /// </summary>
        private void AtualizarRegistros(IDbTransaction transaction, List<RetornoEvento> retornoEventos)
        {
            foreach (var retornoEvento in retornoEventos)
            {
                // The event's Id goes in as the lot key and InfoRecEv.IdEv as the event key, which
                // is how InserirEFDEventos wrote the row.
                AtualizarEFDEventos(transaction, retornoEvento.Id, retornoEvento.EvtTotal.InfoRecEv.IdEv, retornoEvento.EvtDupl, retornoEvento.EvtTotal);
                AtualizarEFDEvtRetRetorno(transaction, retornoEvento.EvtTotal, retornoEvento.EvtTotal.InfoRecEv.IdEv);
                
                // Occurrences are appended, not replaced, so processing the same return twice
                // stores its occurrences twice.
                if (retornoEvento.EvtTotal.IdeRecRetorno.IdeStatus?.RegOcorr != null && retornoEvento.EvtTotal.IdeRecRetorno.IdeStatus.RegOcorr.Count > 0)
                    InserirEFDOcorEvento(transaction, retornoEvento.Id, retornoEvento.EvtTotal.InfoRecEv.IdEv, retornoEvento.EvtTotal.IdeRecRetorno.IdeStatus.RegOcorr);
            }
        }

        /// <summary>
        /// Only logs when the event has no InfoTotal, because the receipt number NrRecArqBase
        /// exists only there.
        /// </summary>
        private void AtualizarEFDEvtRetRetorno(IDbTransaction transaction, EvtTotal evtTotal, string idEvento)
        {
            GravarLog.GravarLogSQLeJSON(ATU_EFD_EVTRET_RETORNO, $"002-9001 AtualizarEFDEvtRetRetorno", null);
            if (evtTotal.InfoTotal == null) return;
            DbContext.Execute(ATU_EFD_EVTRET_RETORNO, new
            {
                idEvento,
                evtTotal.InfoTotal.NrRecArqBase
            }, transaction, true);
        }

        /// <summary>
        /// Overwrites the processing time, hash, status, description, receipt and duplicate flag. A
        /// missing IdeStatus sets CDRETORNO and DESCRETORNO to null, and a missing InfoTotal sets
        /// NRRECARQBASE to null.
        /// </summary>
        private void AtualizarEFDEventos(IDbTransaction transaction, string idLote, string idEvento, string evtDupl, EvtTotal evtTotal)
        {
            string _status = null;
            string descRetorno = null;

            if (evtTotal.IdeRecRetorno.IdeStatus != null)
            {
                _status = evtTotal.IdeRecRetorno.IdeStatus.CdRetorno;
                descRetorno = evtTotal.IdeRecRetorno.IdeStatus.DescRetorno;
            }

            
            GravarLog.GravarLogSQLeJSON(ATU_EFD_EVENTOS, $"005-9001 AtualizarEFDEventos", null);
            DbContext.Execute(ATU_EFD_EVENTOS, new
            {
                idLote,
                idEvento,
                evtTotal.InfoRecEv.DhProcess,
                evtTotal.InfoRecEv.Hash,
                cdRetorno = _status,
                descRetorno,
                NrRecArqBase = evtTotal.InfoTotal?.NrRecArqBase,
                evtDupl
            }, transaction, true);
        }

        /// <summary>
        /// Leaves the loop after the first return that has an EvtTotal, so only that return sets
        /// the header's status and period, and later returns are not looked at here.
        /// </summary>
        private void AtualizaEFDEvtRet(
            IDbTransaction transaction,
            VerificaSeExisteRegistros retornoVerificaSeExisteRegistro,
            List<RetornoEvento> retornoEventos,
            string protocoloEnvio)
        {

            // Set to "E" below when the event's return code is present and not "0", so the R-1000
            // check below only applies to accepted events.
            string statusEvtret = "C";
            // Stays empty when that EvtTotal has no IdeEvento, and is then written as the header's
            // PER_APUR.
            string PerApur = "";

            foreach (var retornoEvento in retornoEventos)
            {
                if (retornoEvento.EvtTotal != null)
                {
                    if (retornoEvento.EvtTotal.IdeEvento != null)
                    {
                        PerApur = retornoEvento.EvtTotal.IdeEvento.PerApur;
                    }

                    var ideStatus = retornoEvento.EvtTotal.IdeRecRetorno?.IdeStatus;
                    // Example: a CdRetorno of "0", or a null CdRetorno or IdeStatus, keeps "C";
                    // any other code, such as "1", gives "E".
                    if (ideStatus != null && ideStatus.CdRetorno != null && !ideStatus.CdRetorno.Equals("0"))
                    {
                        statusEvtret = "E";
                    }

                    AtualizaRegEfdEvtRet(
                        transaction,
                        retornoVerificaSeExisteRegistro.IdEvtRet,
                        retornoEvento.Id,
                        protocoloEnvio,
                        statusEvtret,
                        PerApur
                    );

                    if (!retornoVerificaSeExisteRegistro.ExisteRegEvtRet)
                    {
                        InserirEFDOcorLote(transaction, retornoVerificaSeExisteRegistro.IdEvtRet, ModelGravar.Ocorrencias);
                    }

                    // The contributor row is marked 'I' only when the header ends in 'C' and the
                    // event type is "1000".
                    if (statusEvtret.Equals("C") && VerificarSeEventoEhR1000(retornoEvento))
                    {
                        GravarLog.GravarLogSQLeJSON(UPDT_EFD_EVTINFOCONTRI, $"020-9001 AtualizaEFDEvtRet", null);
                        DbContext.Execute(UPDT_EFD_EVTINFOCONTRI, new { retornoEvento.EvtTotal.InfoRecEv.IdEv }, transaction, true);
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Writes the batch status passed in, which the caller has already set to "E" when the
        /// event's return code is present and not "0". The event's Id is written to ID_LOTE.
        /// Batch-level fields come from ModelGravar.
        /// </summary>
        private void AtualizaRegEfdEvtRet(
            IDbTransaction transaction,
            int IdEvtRet,
            string Id,
            string protocoloEnvio,
            string statusEvtret,
            string PerApur)
        {
            GravarLog.GravarLogSQLeJSON(ATU_EFD_EVTRET, $"004-9001 AtualizaEFDEvtRet", null);

            // DescResposta goes through Truncate(2048) and DhRecepcao through Truncate(20).
            // VersaoProcessamentoLote and CdResposta are written as received.
            var DescRetorno = ModelGravar.DescResposta.Truncate(2048);

            DbContext.Execute(ATU_EFD_EVTRET, new
            {
                IdEvtRet,
                Id = Id,
                DhRecepcao = ModelGravar.DhRecepcao.Truncate(20),
                VersaoProcessamentoLote = ModelGravar.VersaoProcessamentoLote,
                ProtocoloEnvio = protocoloEnvio,
                statusEvtret,
                CdResposta = ModelGravar.CdResposta,
                DescResposta = DescRetorno,
                PerApur
            }, transaction, true);
        }

        /// <summary>
        /// True only when EvtTotal and InfoRecEv are present and TpEv equals "1000" exactly, so
        /// "01000" or "2000" give false.
        /// </summary>
        private bool VerificarSeEventoEhR1000(RetornoEvento retornoEvento)
        {
            bool result = false;

            if (retornoEvento.EvtTotal != null
                && retornoEvento.EvtTotal.InfoRecEv != null
                && retornoEvento.EvtTotal.InfoRecEv.TpEv.Equals("1000")
            )
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Inserts or upserts, for each event: the event row, the lot row, the XML, the
        /// occurrences, then the InfoTotal summary. An event with EvtTotal qualifies when it has a
        /// status or InfoRecEv set.
        /// </summary>
        private void InserirRegistros(IDbTransaction transaction, List<RetornoEvento> retornoEventos, string ideTransmissor)
        {
            foreach (var retornoEvento in retornoEventos)
            {
                // An occurrence list needs a status, so the status test already covers it.
                if (retornoEvento.EvtTotal != null && (retornoEvento.EvtTotal.IdeRecRetorno.IdeStatus != null
                    || retornoEvento.EvtTotal.InfoRecEv != null))
                {
                    // Writes nothing when InfoTotal is null, yet the lot, XML and occurrences
                    // below are still written for that event.
                    InserirEFDEventos(
                        transaction,
                        retornoEvento.Id,
                        retornoEvento.EvtTotal.InfoRecEv.IdEv,
                        retornoEvento.EvtDupl,
                        retornoEvento.EvtTotal
                    );

                    // The lot row is keyed by the event's Id. It is updated when BuscarEfdLote
                    // finds it and inserted otherwise.
                    InserirEFDLote(transaction, retornoEvento.Id, retornoEvento.EvtTotal,
                        ideTransmissor);

                    // Keyed by EvtTotal.IdLote, not by the event Id used for the other rows.
                    // Skipped when that value or ModelGravar.XmlEnv is blank.
                    InserirEFDXml(transaction, retornoEvento.EvtTotal.IdLote);

                    if (retornoEvento.EvtTotal.IdeRecRetorno.IdeStatus?.RegOcorr != null
                        && retornoEvento.EvtTotal.IdeRecRetorno.IdeStatus.RegOcorr.Count > 0)
                    {
                        InserirEFDOcorEvento(
                            transaction,
                            retornoEvento.Id,
                            retornoEvento.EvtTotal.InfoRecEv.IdEv,
                            retornoEvento.EvtTotal.IdeRecRetorno.IdeStatus.RegOcorr
                        );
                    }

                    // Summary rows are only inserted, never updated, so each call adds a new row
                    // with its own ID_INFOTOTAL.
                    if (retornoEvento.EvtTotal.InfoTotal != null)
                    {
                        InserirEFDEvtRetInfoTotal(
                            transaction,
                            retornoEvento.Id,
                            retornoEvento.EvtTotal.InfoRecEv.IdEv,
                            retornoEvento.EvtTotal.InfoTotal
                        );
                    }
                }
            }
        }

        /// <summary>
        /// Works as an upsert by lot: it counts EFD_XML rows for idLote, updates all of them when
        /// any exist, and otherwise inserts one. Both texts are bound as CLOB parameters, and the
        /// same request-level XML is stored for every event of the request.
        /// </summary>
        private void InserirEFDXml(IDbTransaction transaction, string idLote)
        {
            if (!string.IsNullOrWhiteSpace(idLote) && !string.IsNullOrWhiteSpace(ModelGravar.XmlEnv))
            {
                GravarLog.GravarLogSQLeJSON(UPDT_EFD_XML, $"008-9001 BuscarEFDXml", null);
                var countRec =
                    DbContext.ObterScalar<int?>
                (
                    BUSCA_EFD_XML,
                    new
                    {
                        idLote
                    },
                    transaction
                );

                // A null count is handled like zero and leads to the insert.
                if (countRec.HasValue && countRec > default(int))
                {
                    GravarLog.GravarLogSQLeJSON(UPDT_EFD_XML, $"008-9001 AtualizarEFDXml", null);
                    DbContext.Execute(UPDT_EFD_XML, new
                    {
                        idLote,
                        XmlEnv = new DbContextClobParameter(ModelGravar.XmlEnv),
                        XmlRet = new DbContextClobParameter(ModelGravar.XmlRet)
                    }, transaction, true);
                }
                else
                {
                    GravarLog.GravarLogSQLeJSON(INS_EFD_XML, $"008-9001 InserirEFDXml", null);
                    DbContext.Execute(INS_EFD_XML, new
                    {
                        idLote,
                        XmlEnv = new DbContextClobParameter(ModelGravar.XmlEnv),
                        XmlRet = new DbContextClobParameter(ModelGravar.XmlRet)
                    }, transaction, true);
                }
            }
        }

        /// <summary>
        /// The beneficiary fields default to empty strings when IdeEstab is absent. The number
        /// drawn for ID_INFOTOTAL is converted to a string before binding.
        /// </summary>
        private void InserirEFDEvtRetInfoTotal(IDbTransaction transaction, string idLote, string idEvento, InfoTotal infoTotal)
        {
            if (infoTotal == null) return;

            var nrInscBenef = string.Empty;
            var nmBenef = string.Empty;
            var id_InfoTotal =
            _funcao.BuscaProximoNumero(1, 1, "EFD_EVTRET_INFOTOTAL", "ID_INFOTOTAL", 1).ToString();

            if (infoTotal.IdeEstab != null)
            {
                nrInscBenef = infoTotal.IdeEstab.NrInscBenef;
                nmBenef = infoTotal.IdeEstab.NmBenef;
            }

            GravarLog.GravarLogSQLeJSON(INS_EFD_EVTRET_INFOTOTAL, $"009-9001 InserirEFDEvtRetInfoTotal", null);
            DbContext.Execute(INS_EFD_EVTRET_INFOTOTAL, new
            {
                id_InfoTotal,
                NrInscBenef = nrInscBenef,
                NmBenef = nmBenef,
                idEvento,
                idLote
            }, transaction, true);
        }

        /// <summary>
        /// Each occurrence draws its own SEQEVENTO, so a list of three makes three
        /// BuscaProximoNumero calls and three inserts. LocalErroAviso and DscResp go through
        /// Truncate(1000).
        /// </summary>
        private void InserirEFDOcorEvento(IDbTransaction transaction, string idLote, string idEvento, List<RegOcorr> regOcorrs)
        {
            foreach (var regOcorr in regOcorrs)
            {
                var seqEvento =
                _funcao.BuscaProximoNumero(1, 1, "EFD_REGOCOREVENTOS", "SEQEVENTO", 1).ToString();

                var localErroAviso = regOcorr.LocalErroAviso.Truncate(1000);

                var dscResp = regOcorr.DscResp.Truncate(1000);
                GravarLog.GravarLogSQLeJSON(INS_EFD_REGOCOREVENTO, $"021-9001 InserirEFDOcorEvento", null);
                DbContext.Execute(INS_EFD_REGOCOREVENTO, new
                {
                    idLote,
                    idEvento,
                    seqEvento,
                    regOcorr.TpOcorr,
                    localErroAviso,
                    regOcorr.CodResp,
                    dscResp
                }, transaction, true);
            }
        }

        /// <summary>
        /// A found header comes back with ExisteRegEvtRet fixed to 1. ExisteRegEfdEventos is 1 when
        /// the link table leads to an EFD_EVENTOS row. Example: a known protocol with no linked
        /// event rows gives its id with flags true and false.
        /// </summary>
        private VerificaSeExisteRegistros IdentificarIdEvtRet(string protocoloEnvio)
        {
            string FatEFDReinfEvtTotal = @"select ERET.ID_EVTRET as IdEvtRet, 1 as ExisteRegEvtRet,
                             case when EEV.IDEVENTO IS NOT NULL  then 1 else 0 end as ExisteRegEfdEventos
                           from EFD_EVTRET ERET 
                           left join EFD_EVTRETTPEVENTOS ERTP on (ERET.ID_EVTRET = ERTP.ID_EVTRET)
                           left join EFD_EVENTOS EEV ON (EEV.IDEVENTO = ERTP.ID_EVENTO)
                         where ERET.PROTOCOLO_ENVIO = :protocoloEnvio";
            GravarLog.GravarLogSQLeJSON(FatEFDReinfEvtTotal, $"001-9001 IdentificarIdEvtRet", null);
            var retornoVerificaSeExisteRegistro = DbContext.Obter<VerificaSeExisteRegistros>(
                FatEFDReinfEvtTotal,
                new
                {
                    protocoloEnvio
                }
            );

            // When no header exists for the protocol, a new id is drawn and both flags keep their
            // default false, so the caller takes the insert path for the header and for the event
            // rows.
            if (retornoVerificaSeExisteRegistro == null)
            {
                retornoVerificaSeExisteRegistro = new VerificaSeExisteRegistros {
                    IdEvtRet = _funcao.BuscaProximoNumero(1, 1, "EFD_EVTRET", "ID_EVTRET", 1)
                };
            }

            return retornoVerificaSeExisteRegistro;
        }

        private void InserirEFDEvtRet(IDbTransaction transaction, int id_EvtRet, List<RetornoEvento> retornoEventos)
        {

            // The header insert is skipped when ProtocoloEnvio is blank, but the batch occurrences
            // below are still inserted under id_EvtRet.
            if (!string.IsNullOrWhiteSpace(ModelGravar.ProtocoloEnvio))
            {
                var tpInsc = ModelGravar.TpInsc.ToInt();
                var dhRecepcao = ModelGravar.DhRecepcao.Truncate(20);
                var PerApur = ModelGravar.PerApur;
                // ModelGravar.RetornoEventos and retornoEventos are the same request list on the
                // only call path, so the count test guards retornoEventos[0]. Example: a request
                // PerApur X with a first-event PerApur Y stores Y; if Y is blank, X is kept.
                if (ModelGravar.RetornoEventos != null && ModelGravar.RetornoEventos.Count > 0 && retornoEventos[0].EvtTotal != null)
                {
                    var eventoPerapur = retornoEventos[0].EvtTotal.IdeEvento?.PerApur;
                    if (!string.IsNullOrWhiteSpace(eventoPerapur))
                    {
                        PerApur = eventoPerapur;
                    }
                }

                var DescResposta = ModelGravar.DescResposta.Truncate(2048);

                GravarLog.GravarLogSQLeJSON(INS_EFD_EVTRET, $"300-9001 InserirEFDEvtRet", null);
                DbContext.Execute(INS_EFD_EVTRET, new
                {
                    id_EvtRet,
                    tpInsc,
                    ModelGravar.NrInsc,
                    dhRecepcao,
                    ModelGravar.VersaoAplicativoRecepcao,
                    ModelGravar.ProtocoloEnvio,
                    ModelGravar.CdResposta,
                    DescResposta,
                    PerApur
                }, transaction, true);
            }

            InserirEFDOcorLote(transaction, id_EvtRet, ModelGravar.Ocorrencias);
        }

        private void InserirEFDOcorLote(IDbTransaction transaction, int id_EvtRet, List<Ocorrencia> ocorrencias)
        {
            // All callers pass ModelGravar.Ocorrencias, so the test and the loop see the same
            // list. Nothing is written when it is null or empty. Each occurrence gets a new
            // SEQLOTE, and its texts go through Truncate(2048).
            if (ModelGravar.Ocorrencias != null && ModelGravar.Ocorrencias.Count > 0)
            {
                foreach (var regOcorr in ocorrencias)
                {
                    var seqLote =
                    _funcao.BuscaProximoNumero(1, 1, "EFD_REGOCORLOTE", "SEQLOTE", 1).ToString();

                    var localizacao = regOcorr.Localizacao.Truncate(2048);
                    var descricao = regOcorr.Descricao.Truncate(2048);

                    GravarLog.GravarLogSQLeJSON(INS_EFD_REGOCORLOTE, $"002-9001 InserirEFDOcorLote", null);
                    DbContext.Execute(INS_EFD_REGOCORLOTE, new
                    {
                        id_EvtRet,
                        seqLote,
                        regOcorr.Tipo,
                        localizacao,
                        regOcorr.Codigo,
                        descricao
                    }, transaction, true);
                }
            }
        }

        /// <summary>
        /// Called once per IdEvento by GravarRegistros, with a new SEQ_EVENTO drawn for each link
        /// row.
        /// </summary>
        private void InserirEFDEvtRetTpEventos(IDbTransaction transaction, int id_EvtRet, string id_Evento, string protocoloEnvio)
        {
            var seqEvento =
            _funcao.BuscaProximoNumero(1, 1, "EFD_EVTRETTPEVENTOS", "SEQ_EVENTO", 1).ToString();

            GravarLog.GravarLogSQLeJSON(INS_EFD_EVTRETTPEVENTOS, $"003-InserirEFDEvtRetTpEventos", null);
            DbContext.Execute(INS_EFD_EVTRETTPEVENTOS, new
            {
                id_EvtRet,
                id_Evento,
                protocoloEnvio,
                seqEvento
            }, transaction, true);
        }

        /// <summary>
        /// Any failure of the count, including a database error, returns 0, which sends
        /// InserirEFDLote to the insert.
        /// </summary>
        private int BuscarEfdLote(string idLote, IDbTransaction transaction)
        {
            try
            {
                return
                DbContext.ObterScalar<int>
                (BUSCAR_EFD_LOTE,
                new
                {
                    idLote
                },
                transaction
            );
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// A missing IdeStatus leaves the status and description null, and a blank idLote writes
        /// nothing. PERAPUR comes from the event's IdeEvento, and NRPROTLOTE from
        /// InfoRecEv.NrProtEntr.
        /// </summary>
        private void InserirEFDLote(IDbTransaction transaction, string idLote, EvtTotal evtTotal, string ideTransmissor)
        {

            string _status = null;
            string descRetorno = null;


            if (evtTotal.IdeRecRetorno.IdeStatus != null)
            {
                _status = evtTotal.IdeRecRetorno.IdeStatus.CdRetorno;
                descRetorno = evtTotal.IdeRecRetorno.IdeStatus.DescRetorno.Truncate(2048);
            }

            if (!string.IsNullOrWhiteSpace(idLote))
            {
                var qtdRecord = BuscarEfdLote(idLote, transaction);

                if (qtdRecord > 0)
                {
                    GravarLog.GravarLogSQLeJSON(UPDT_EFD_LOTE, $"007-9001 AtualizarEFDLote", null);
                    DbContext.Execute(UPDT_EFD_LOTE, new
                    {
                        PerApur = evtTotal.IdeEvento?.PerApur,
                        ideTransmissor,
                        cdRetorno = _status,
                        descRetorno,
                        evtTotal.InfoRecEv.NrProtEntr,
                        idLote
                    }, transaction, true);
                }
                else
                {
                    GravarLog.GravarLogSQLeJSON(INS_EFD_LOTE, $"007-9001 InserirEFDLote", null);
                    DbContext.Execute(INS_EFD_LOTE, new
                    {
                        idLote,
                        PerApur = evtTotal.IdeEvento?.PerApur,
                        ideTransmissor,
                        cdRetorno = _status,
                        descRetorno,
                        evtTotal.InfoRecEv.NrProtEntr
                    }, transaction, true);
                }
            }
        }

        private void InserirEFDEventos(
            IDbTransaction transaction,
            string idLote,
            string idEvento,
            string evtDupl,
            EvtTotal evtTotal)
        {
            // Returns without writing when InfoTotal is null, so such an event gets no EFD_EVENTOS
            // row.
            if (evtTotal.InfoTotal == null) return;

            var tpInscEstab = 1;
            // IdeContri must be present on this path. Its TpInsc is converted with ToInt before
            // binding, like the establishment TpInsc below.
            var tpInsc = evtTotal.IdeContri.TpInsc.ToInt();
            var nrInscEstab = string.Empty;
            string _status = null;
            string descRetorno = null;

            if (evtTotal.InfoTotal.IdeEstab != null)
            {
                tpInscEstab = evtTotal.InfoTotal.IdeEstab.TpInsc.ToInt();
                nrInscEstab = evtTotal.InfoTotal.IdeEstab.NrInsc;
            }

            if (evtTotal.IdeRecRetorno != null && evtTotal.IdeRecRetorno.IdeStatus != null)
            {
                _status = evtTotal.IdeRecRetorno.IdeStatus.CdRetorno;
                descRetorno = evtTotal.IdeRecRetorno.IdeStatus.DescRetorno;
            }

            GravarLog.GravarLogSQLeJSON(BUSCA_EFD_EVENTOS, $"018-9001 BuscarEFDEventos", null);
            // The count is by lot and event, the same key the update uses, so only an existing
            // row for this event goes to the update.
            var qtdRecord =
            DbContext.ObterScalar<int?>
            (BUSCA_EFD_EVENTOS,
            new
            {
                idLote,
                idEvento
            },
            transaction
        );

            if (qtdRecord.HasValue && qtdRecord > default(int))
            {
                // The update path passes an empty string as evtDupl, so EVTDUPL on the existing
                // row is overwritten with it.
                AtualizarEFDEventos(transaction, idLote, idEvento, "", evtTotal);
            }
            else
            {
                GravarLog.GravarLogSQLeJSON(INS_EFD_EVENTOS, $"006-9001 InserirEFDEventos", null);
                DbContext.Execute(INS_EFD_EVENTOS, new
                {
                    idLote,
                    idEvento,
                    evtTotal.InfoRecEv.TpEv,
                    evtTotal.InfoRecEv.IdEv,
                    tpInsc,
                    evtTotal.IdeContri.NrInsc,
                    evtTotal.InfoRecEv.DhProcess,
                    evtTotal.InfoRecEv.Hash,
                    cdRetorno = _status,
                    descRetorno,
                    evtTotal.InfoTotal.NrRecArqBase,
                    tpInscEstab,
                    nrInscEstab,
                    evtDupl
                }, transaction, true);
            }
        }
    }
}
