/*
 * Saves, reads and maintains EFD-Reinf sports-association transfer events, logged under code 2040,
 * using the inherited DbContext. Saving replaces each event by its ID. In one transaction, the
 * header table and three child tables are cleared for that ID and then refilled from the request's
 * nested RECURSOSREP, INFORECURSO and INFOPROC lists. Reading rebuilds the same tree for each
 * company CNPJ and period by querying the header rows and then the child tables by event ID and
 * association CNPJ. Other entry points record the totals returned for a batch with a running
 * sequence number, change an event's STATUS, delete an event, search clients by CPF/CNPJ or name,
 * and fetch a receipt number. The delete and insert helpers read the current event from
 * ModelGravar, so it must be set before they run.
 */
using MelveLin.DTO.Models.Faturamento.EFDReinf;
using MelveLin.DTO.Requests.Faturamento.EFDReinf;
using MelveLin.DTO.Responses.EFDReinf;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using MelveLin.Utils.CNPComponentes;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace MelveLin.Faturamento.Modulo.EFDReinf
{
    /// <summary>
    /// Public operations of the module. Each public method that writes in more than one step opens
    /// its own transaction and commits or rolls it back, and the private helpers use the
    /// transaction handed to them. Because ModelGravar holds the current event, one instance works
    /// on one event at a time.
    /// </summary>
    public class FatEfdReinfEvtAssocDespRepModulo : BaseModulo, IFatEFDReinfModulo
    {
        #region Propriedades
        /// <summary>
        /// Shared logger. The delete and insert helpers pass the open transaction along with the
        /// SQL text they ran.
        /// </summary>
        private FatEFDReinfLogs GravarLog { get; }
        
        /// <summary>
        /// The event being saved or deleted. GravarAssociacaoDesportiva assigns each list item in
        /// turn, and ExcluirAssociacaoDesportivaRep assigns a request holding only the ID. Every
        /// Deletar and Inserir helper reads the ID, NRINSC and child lists from here.
        /// </summary>
        private FatEvtAssocDespRepRequest ModelGravar { get; set; }
        #endregion

        #region Construtor
        public FatEfdReinfEvtAssocDespRepModulo()
        {
            GravarLog = new FatEFDReinfLogs();
        }

        #endregion

        #region Gravar Associacao Desportiva

        /// <summary>
        /// Gravar REINF Associação desportiva
        /// </summary>
        /// <param name="request">Classe <see cref="FatEvtAssocDespRepRequest"/> não deve ser vazia</param>
        /// <returns>Retorna o objeto <see cref="FatEFDReinfRespostaResponse"/></returns>
        public FatEFDReinfRespostaResponse GravarAssociacaoDesportiva(List<FatEvtAssocDespRepRequest> request)
        {
            try
            {
                // The raw request is logged before validation, so a null or empty list is still
                // recorded.
                GravarLog.GravarLogSQLeJSON(JsonConvert.SerializeObject(request), "000-2040 Request GravarAssociacaoDesportiva");

                // A null or empty list returns Erro 9 with a message instead of throwing, and no
                // transaction is opened.
                if (request == null || request.Count <= 0)
                {
                    return new FatEFDReinfRespostaResponse()
                    {
                        Erro = 9,
                        Mensagem = "Lista de associações desportivas vazias"
                    };
                }

                // One transaction covers every item. If any item fails, the deletes and inserts of
                // the items already processed are undone as well.
                var transaction = DbContext.BeginTrasaction();

                foreach (FatEvtAssocDespRepRequest item in request)
                {
                    // Must be assigned before DeletarRegistros and InserirRegistros, which take
                    // the event from ModelGravar rather than from a parameter.
                    ModelGravar = item;

                    // TPINSC is converted once here and passed to all four inserts, so the header
                    // and child rows carry the same value.
                    var tpInsc = ModelGravar.TPINSC.ToInt();
                    // Deleting by ID before inserting makes the save a replace. Resending an event
                    // that had three RECURSOSREP with only two leaves exactly the two new child
                    // rows, not five.
                    DeletarRegistros(transaction);
                    InserirRegistros(tpInsc, transaction);

                    GravarLog.GravarLogSQLeJSON(JsonConvert.SerializeObject(request), "900-2040 Gravado com sucesso");
                }

                // Reached only after every item's deletes and inserts succeeded.
                DbContext.CommitTransaction();

                return new FatEFDReinfRespostaResponse();
            }
            catch (Exception ex)
            {
                // Any failure, including the REINF0002 and REINF0003 errors raised by the helpers,
                // rolls back the whole list. It is rethrown as a BeltaroException carrying only
                // the message.
                DbContext.RollbackTransaction();

                throw new BeltaroException(ex.Message);
            }
        }

        #endregion

        #region Deletando os registros com ID
        /// <summary>
        /// Removes the event's header row and its rows in the three child tables, all matched on
        /// ModelGravar.ID. A failure in any delete is rewrapped with code REINF0002 and the ID, and
        /// the remaining deletes are not attempted. An ID with no rows affects nothing and is not
        /// an error here.
        /// </summary>
        private void DeletarRegistros(IDbTransaction transaction)
        {
            try
            {
                DeletarEFDEvtAssocDespRep(transaction);
                DeletarEFDRecursosRep(transaction);
                DeletarEFDInfoRecurso(transaction);
                DeletarEFDInfoProc(transaction);
            }
            catch (Exception ex)
            {
                throw new BeltaroException($"[Erro REINF0002] Falha ao remover os registros para o ID [{ModelGravar.ID}]. Erro completo: [{ex.Message}].");
            }
        }

        private void DeletarEFDEvtAssocDespRep(IDbTransaction transaction)
        {
            string sql = @"delete from EFD_EVTASSOCDESPREP where id = :ID";

            // The anonymous object's ID binds to :ID. The same pattern is used by the other three
            // deletes, so all four tables are cleared for the same key.
            DbContext.Execute(sql, new { ModelGravar.ID }, transaction);

            GravarLog.GravarLogSQLeJSON(sql, "DeletarEFDEvtAssocDespRep", transaction);
        }

        private void DeletarEFDRecursosRep(IDbTransaction transaction)
        {
            string sql = @"delete from EFD_RECURSOSREP where id = :ID";

            DbContext.Execute(sql, new { ModelGravar.ID }, transaction);

            GravarLog.GravarLogSQLeJSON(sql, "DeletarEFDRecursosRep", transaction);
        }

        private void DeletarEFDInfoRecurso(IDbTransaction transaction)
        {
            string sql = @"delete from EDF_INFORECURSO where id = :ID";

            DbContext.Execute(sql, new { ModelGravar.ID }, transaction);

            GravarLog.GravarLogSQLeJSON(sql, "DeletarEFDInfoRecurso", transaction);
        }

        private void DeletarEFDInfoProc(IDbTransaction transaction)
        {
            string sql = @"delete from EFD_INFOPROC where id = :ID";

            DbContext.Execute(sql, new { ModelGravar.ID }, transaction);

            GravarLog.GravarLogSQLeJSON(sql, "DeletarEFDInfoProc", transaction);
        }

        #endregion

        #region Inserindo os registros
        /// <summary>
        /// Writes the header row first, then one row per RECURSOSREP, one per INFORECURSO and one
        /// per kept INFOPROC, all under ModelGravar.ID. A failure is rewrapped with code REINF0003
        /// and the ID. The caller's rollback then undoes the rows already inserted for this and
        /// earlier items.
        /// </summary>
        private void InserirRegistros(int tpInsc, IDbTransaction transaction)
        {
            try
            {
                InserirEFDEvtAssocDespRep(tpInsc, transaction);
                InserirEFDRecursosRep(tpInsc, transaction);
                InserirEFDInfoRecurso(tpInsc, transaction);
                InserirEFDInfoProc(tpInsc, transaction);
            }
            catch (Exception ex)
            {
                throw new BeltaroException($"[Erro REINF0003] Falha ao gravar os registros para o ID [{ModelGravar.ID}]. Erro completo: [{ex.Message}].");
            }
        }

        private void InserirEFDEvtAssocDespRep(int tpInsc, IDbTransaction transaction)
        {
            string sql = @"INSERT INTO EFD_EVTASSOCDESPREP
                            (ID,
	                         INDRETIF,
	                         NRRECIBO,
	                         PERAPUR,
	                         TPAMB,
	                         PROCEMI,
	                         VERPROC,
	                         TPINSC,
	                         NRINSC,
	                         TPINSCESTAB,
	                         NRINSCESTAB,
                             STATUS)
                        VALUES 
                            (:ID,
                             :indRetif,
                             :NRRECIBO,
                             :PERAPUR,
                             :tpAmb,
                             :procEmi,
                             :VERPROC,
                             :tpInsc,
                             :NRINSC,
                             :tpInscEstab,
                             :NRINSCESTAB,
                             :STATUS)";

            // The indicator, environment, emission-process and establishment-type fields go
            // through ToInt before binding; the other header fields are bound as they arrive on
            // the request.
            var indRetif = ModelGravar.INDRETIF.ToInt();
            var tpAmb = ModelGravar.TPAMB.ToInt();
            var procEmi = ModelGravar.PROCEMI.ToInt();
            var tpInscEstab = ModelGravar.TPINSCESTAB.ToInt();

            // Parameter names come from the local variable or property names, so indRetif, tpAmb,
            // procEmi, tpInsc and tpInscEstab line up with the placeholders spelled the same way
            // in the SQL.
            DbContext.Execute(sql, new
            {
                ModelGravar.ID,
                indRetif,
                ModelGravar.NRRECIBO,
                ModelGravar.PERAPUR,
                tpAmb,
                procEmi,
                ModelGravar.VERPROC,
                tpInsc,
                ModelGravar.NRINSC,
                tpInscEstab,
                ModelGravar.NRINSCESTAB,
                ModelGravar.STATUS
            }, transaction);

            GravarLog.GravarLogSQLeJSON(string.Empty, "InserirEFDEvtAssocDespRep", transaction);
        }

        private void InserirEFDRecursosRep(int tpInsc, IDbTransaction transaction)
        {
            string sql = @"INSERT INTO EFD_RECURSOSREP
                            (ID,
	                         TPINSC,
	                         NRINSC,
	                         CNPJASSOCDESP,
	                         VLRTOTALREP,
	                         VLRTOTALRET,
	                         VLRTOTALNRET)
                        VALUES 
                            (:ID,
                             :tpInsc,
                             :NRINSC,
                             :cnpj,
                             :vlrTotalRep,
                             :vlrTotalRet,
                             :vlrTotalNRet)";

            // Inserts one row per repassador. The event ID, tpInsc and NRINSC are repeated on each
            // row, while the association CNPJ and the three totals come from the item. An empty
            // RECURSOSREP list inserts nothing, and a null one throws in the foreach and surfaces
            // as REINF0003.
            foreach (RECURSOSREP item in ModelGravar.RECURSOSREP)
            {
                var cnpj = item.CNPJASSOCDESP;
                var vlrTotalRep = item.VLRTOTALREP.ToDecimal();
                var vlrTotalRet = item.VLRTOTALRET.ToDecimal();
                var vlrTotalNRet = item.VLRTOTALNRET.ToDecimal();

                DbContext.Execute(sql, new
                {
                    ModelGravar.ID,
                    tpInsc,
                    ModelGravar.NRINSC,
                    cnpj,
                    vlrTotalRep,
                    vlrTotalRet,
                    vlrTotalNRet
                }, transaction);

                GravarLog.GravarLogSQLeJSON(sql, "InserirEFDRecursosRep", transaction);
            }
        }

        private void InserirEFDInfoRecurso(int tpInsc, IDbTransaction transaction)
        {
            string sql = @"INSERT INTO EDF_INFORECURSO
                            (ID,
	                         TPINSC,
	                         NRINSC,
                             CNPJASSOCDESP,
	                         TPREPASSE,
	                         DESCRECURSO,
	                         VLRBRUTO,
	                         VLRRETAPUR)
                        VALUES 
                            (:ID,
                             :tpInsc,
                             :NRINSC,
                             :cnpj,
                             :tpRep,
                             :descRecurso,
                             :vlrBruto,
                             :vlrRetApur)";

            // Flattens the two-level tree into one row per INFORECURSO, each tagged with its
            // repassador's CNPJ so the read side can fetch them again by event ID plus CNPJ. For
            // example, two repassadores with three and one INFORECURSO entries produce four rows.
            foreach (RECURSOSREP repassador in ModelGravar.RECURSOSREP)
            {
                var cnpj = repassador.CNPJASSOCDESP;

                foreach (INFORECURSO infoRecurso in repassador.INFORECURSO)
                {
                    var tpRep = infoRecurso.TPREPASSE;
                    var descRecurso = infoRecurso.DESCRECURSO;
                    var vlrBruto = infoRecurso.VLRBRUTO.ToDecimal();
                    var vlrRetApur = infoRecurso.VLRRETAPUR.ToDecimal();

                    DbContext.Execute(sql, new
                    {
                        ModelGravar.ID,
                        tpInsc,
                        ModelGravar.NRINSC,
                        cnpj,
                        tpRep,
                        descRecurso,
                        vlrBruto,
                        vlrRetApur
                    }, transaction);

                    GravarLog.GravarLogSQLeJSON(sql, "InserirEFDInfoRecurso", transaction);
                }
            }
        }

        private void InserirEFDInfoProc(int tpInsc, IDbTransaction transaction)
        {
            string sql = @"INSERT INTO EFD_INFOPROC
                            (ID,
	                         TPINSC,
	                         NRINSC,
                             CNPJASSOCDESP,
                             TPREPASSE,
	                         TPPROC,
	                         NRPROC,
	                         CODSUSP,
	                         VLRNRET)
                        VALUES 
                            (:ID,
                             :tpInsc,
                             :NRINSC,
                             :cnpj,
                             :tpRep,
                             :tpProc,
                             :nrProc,
                             :codSusp,
                             :vlrNRet)";

            foreach (RECURSOSREP repassador in ModelGravar.RECURSOSREP)
            {
                // Repassadores whose INFOPROC list is null are skipped, and no INFOPROC rows are
                // written for them.
                if (repassador.INFOPROC != null)
                {
                    var cnpj = repassador.CNPJASSOCDESP;
                    // The repasse type stored on every INFOPROC row of this repassador comes from
                    // its first INFORECURSO entry. If that list is empty, First throws and the
                    // save ends with REINF0003.
                    var tpRep = repassador.INFORECURSO.Select(x => x.TPREPASSE).First();

                    foreach (INFOPROC infoProc in repassador.INFOPROC)
                    {
                        // Entries whose TPPROC is null or whitespace are skipped, so a list of
                        // blank entries writes no rows.
                        if (!String.IsNullOrWhiteSpace(infoProc.TPPROC))
                        {
                            var tpProc = infoProc.TPPROC;
                            var nrProc = infoProc.NRPROC;
                            var codSusp = infoProc.CODSUSP.ToInt();
                            var vlrNRet = infoProc.VLRNRET.ToDecimal();

                            DbContext.Execute(sql, new
                            {
                                ModelGravar.ID,
                                tpInsc,
                                ModelGravar.NRINSC,
                                cnpj,
                                tpRep,
                                tpProc,
                                nrProc,
                                codSusp,
                                vlrNRet
                            }, transaction);

                            GravarLog.GravarLogSQLeJSON(sql, "InserirEFDInfoProc", transaction);
                        }
                    }
                }
            }
        }
        #endregion

        #region Consulta
        /// <summary>
        /// Consultar REINF associação desportiva
        /// </summary>
        /// <param name="request">Classe <see cref="FatConsultaAssocDespRepRequest"/> informe um CNPJ válido.</param>
        /// <returns>Retorna uma lista do objeto<see cref="FatEFDEvtAssocDespRepModel"/></returns>
        /// <exception cref="BeltaroException"></exception>
        public List<FatEFDEvtAssocDespRepModel> ConsultarAssociacaoDesportiva(FatConsultaAssocDespRepRequest request)
        {
            try
            {
                // Result accumulated across all companies in the request.
                var listaReinfs = new List<FatEFDEvtAssocDespRepModel>();

                // filtrado sempre a última situação do EVENTO mais atual na EFD_EVENTOS
                var queryConsultar = BuscarEfdEvtAssocDespRep;

                // The header query can return several rows per event ID, one per joined return or
                // processing row, ordered by ID and then newest DHPROCESS first. Remembering the
                // last ID handled lets only the first row of each run be used. It is assigned only
                // after an ID yields recursos, and it carries over from one company to the next.
                var idComparar = string.Empty;

                // One header query per company, matching its CNPJ against NRINSCESTAB and
                // DataApuracao against PERAPUR. A null Empresas throws in the foreach and surfaces
                // as REINF0004.
                foreach (var item in request.Empresas)
                {
                    GravarLog.GravarLogSQLeJSON(queryConsultar, "2040 ConsultarAssociacaoDesportiva");

                    var lista = DbContext.ObterLista<FatEFDEvtAssocDespRepCapaModel>(queryConsultar,
                                                                             new { CNPJ = item.CNPJ, DataApuracao = request.DataApuracao });

                    foreach (var itemReinf in lista)
                    {
                        if (itemReinf.ID != idComparar)
                        {
                            // Recupera os recursos Reps do EF
                            var listaRecursos = ObterRecursosRep(itemReinf.ID);

                            // Events with no EFD_RECURSOSREP rows are left out of the result.
                            if (listaRecursos.Count > 0)
                            {
                                // constrói uma lista de recursos com os infos recursos e proc respectivos
                                var recursosReps = MontarListaDeRecursos(itemReinf.ID, listaRecursos);

                                // MontarListaDeRecursos always returns a list, which is empty when
                                // no repassador has info-recurso rows. Such an event is still
                                // added, with an empty RecursosReps.
                                if (recursosReps != null)
                                {
                                    // monta model de retorno
                                    listaReinfs.Add(new FatEFDEvtAssocDespRepModel()
                                    {
                                        ID = itemReinf.ID,
                                        IndRetif = itemReinf.IndRetif,
                                        NmRazaoEstab = itemReinf.NmRazaoEstab,
                                        NrInsc = itemReinf.NrInsc,
                                        NrInscEstab = itemReinf.NrInscEstab,
                                        NrRecibo = itemReinf.NrRecibo,
                                        PepApur = itemReinf.PepApur,
                                        ProcEmi = itemReinf.ProcEmi,
                                        Status = itemReinf.Status,
                                        ProtocoloEnvio = itemReinf.ProtocoloEnvio,
                                        StatusAssincrono = itemReinf.StatusAssincrono,
                                        TpAmb = itemReinf.TpAmb,
                                        TpInsc = itemReinf.TpInsc,
                                        TpInscEstab = itemReinf.TpInscEstab,
                                        VerProc = itemReinf.VerProc,
                                        RecursosReps = recursosReps
                                    });
                                }

                                // Written after each event handled, each time with the whole list
                                // built so far.
                                GravarLog.GravarLogSQLeJSON(JsonConvert.SerializeObject(listaReinfs), "2040 Response ConsultarAssociacaoDesportiva");

                                idComparar = itemReinf.ID;
                            }
                        }
                    }
                }

                return listaReinfs;
            }
            catch (Exception ex)
            {
                // Any failure becomes REINF0004 with the inner message, and no partial list is
                // returned.
                throw new BeltaroException($"[Erro REINF0004] Falha ao consultar os registros. Erro completo: [{ex.Message}].");
            }
        }

        /// <summary>
        /// For each repassador, fetches its info-recurso rows by event ID and association CNPJ and
        /// keeps the repassador only when at least one exists. Its info-proc rows are then fetched
        /// the same way. Example: repassadores A with two info-recurso rows and B with none yield a
        /// one-item list holding A.
        /// </summary>
        private List<FatEFDRecursosRep> MontarListaDeRecursos(string id, List<FatEFDRecursosRepCapaModel> listaRecursos)
        {
            var recursosReps = new List<FatEFDRecursosRep>();

            foreach (var recurso in listaRecursos)
            {
                // Bucar sempre o que tenha dados, ou seja, ignorar se algum deles retornarem zero!
                var listaInfoRecurso = ObterInfoRecurso(id, recurso.CnpjAssocDesp);

                if (listaInfoRecurso.Count > 0)
                {
                    // Fetched only for repassadores kept by the check above; an empty or null
                    // result is stored as an empty list.
                    var listaInfoProc = ObterInfoProc(id, recurso.CnpjAssocDesp);

                    recursosReps.Add(new FatEFDRecursosRep()
                    {
                        CNPJAssocDesp = recurso.CnpjAssocDesp,
                        VlrTotalNRet = recurso.VlrTotalNRet,
                        VlrTotalRep = recurso.VlrTotalRep,
                        VlrTotalRet = recurso.VlrTotalRet,
                        InfoRecursos = listaInfoRecurso,
                        // Se não contiver o InfoProc pode ser nula
                        InfoProcs = listaInfoProc != null && listaInfoProc.Count > 0 ? listaInfoProc : new List<FatEFDInfoProc>()
                    });
                }
            }
            // Repassadores keep the order returned by the EFD_RECURSOSREP query, which has no
            // ORDER BY.
            return recursosReps;
        }

        /// <summary>
        /// Returns every repassador header row for one event ID, without filtering by CNPJ.
        /// </summary>
        private List<FatEFDRecursosRepCapaModel> ObterRecursosRep(string id)
        {
            var listaRecursos = DbContext.ObterLista<FatEFDRecursosRepCapaModel>(BuscarEfdRecursosRep, new { Id = id });
            return listaRecursos;
        }

        private List<FatEFDInfoRecurso> ObterInfoRecurso(string id, string cnpj)
        {
            // Matches on both event ID and association CNPJ, the same pair the insert stored on
            // each row.
            var listaInfoRecursos = DbContext.ObterLista<FatEFDInfoRecurso>(BuscarEdfInfoRecurso,
                                                                   new
                                                                   {
                                                                       Id = id,
                                                                       cnpj = cnpj
                                                                   });
            return listaInfoRecursos;
        }

        private List<FatEFDInfoProc> ObterInfoProc(string id, string cnpj)
        {
            // Same ID-plus-CNPJ lookup as ObterInfoRecurso, against EFD_INFOPROC.
            var listaInfoProc = DbContext.ObterLista<FatEFDInfoProc>(BuscarEfdInfoProc,
                                                                   new
                                                                   {
                                                                       Id = id,
                                                                       cnpj = cnpj
                                                                   });
            return listaInfoProc;
        }

        /// <summary>
        /// Header query for ConsultarAssociacaoDesportiva. The left joins keep events that have no
        /// return or processing rows. The CASE turns CDRETORNO '0' into 'C' and '2' into 'P';
        /// anything else, including a missing EFD_EVENTOS row, becomes 'E'. Ordering by ID and then
        /// DHPROCESS descending puts the newest processing first within each ID.
        /// </summary>
        private static string BuscarEfdEvtAssocDespRep => $@"select
	                     ee.ID ID,
	                     ee.INDRETIF IndRetif,
	                     ee.NRRECIBO NrRecibo,
	                     ee.PERAPUR PepApur,
	                     ee.TPAMB TpAmb,
	                     ee.PROCEMI ProcEmi,
	                     ee.VERPROC VerProc,
	                     ee.TPINSC TpInsc,
	                     ee.NRINSC NrInsc,
	                     ee.TPINSCESTAB TpInscEstab,
	                     ee.NRINSCESTAB NrInscEstab,
	                     ee.STATUS Status,
	                     ERET.PROTOCOLO_ENVIO Protocolo_Envio,
	                     CASE WHEN EVE.CDRETORNO = '0' THEN 'C'
	                          WHEN EVE.CDRETORNO = '2' THEN 'P'
		                      ELSE 'E' END Status_Assincrono
                     from
	                     EFD_EVTASSOCDESPREP ee
                     left join EFD_EVTRETTPEVENTOS ETP on (ETP.ID_EVENTO = ee.ID)
                     left join EFD_EVTRET ERET on (ETP.ID_EVTRET = ERET.ID_EVTRET)
                     left join EFD_EVENTOS EVE on (EVE.IDEVENTO = ee.ID)
                     where
	                     ee.NRINSCESTAB = :CNPJ
	                     and ee.PERAPUR = :DataApuracao
                     order by ee.ID, EVE.DHPROCESS desc";

        /// <summary>
        /// Repassador totals for one event ID, aliased to the FatEFDRecursosRepCapaModel property
        /// names.
        /// </summary>
        private static string BuscarEfdRecursosRep => $@"select
	                     er.CNPJASSOCDESP CnpjAssocDesp,
	                     er.VLRTOTALREP VlrTotalRep,
	                     er.VLRTOTALRET VlrTotalRet,
	                     er.VLRTOTALNRET VlrTotalNRet
                     from
	                     EFD_RECURSOSREP er
                     where
	                     er.ID = :id";

        /// <summary>
        /// Info-recurso rows for one event ID and association CNPJ.
        /// </summary>
        private static string BuscarEdfInfoRecurso => $@"select
	                     ei.TPREPASSE TpRepasse,
	                     ei.DESCRECURSO DescRecurso,
	                     ei.VLRBRUTO VlrBruto,
	                     ei.VLRRETAPUR VlrRetApur
                     from
	                     EDF_INFORECURSO ei
                     where
	                     ei.ID = :id
	                     and ei.CNPJASSOCDESP = :cnpj";

        /// <summary>
        /// Info-proc rows for one event ID and association CNPJ.
        /// </summary>
        private static string BuscarEfdInfoProc => $@"select
	                     ei.TPPROC TpProc,
	                     ei.NRPROC NrProc,
	                     ei.CODSUSP CodSusp,
	                     ei.VLRNRET VlrNRet
                     from
	                     EFD_INFOPROC ei
                     where
	                     ei.ID = :id
	                     and ei.CNPJASSOCDESP = :cnpj";
        #endregion

        #region Consultar Cnpj Associacao Desportiva
        /// <summary>
        /// Searches FAT_CLIENTE joined to FAT_PESSOA_FISICA (CPF) or FAT_PESSOA_JURIDICA (CGC).
        /// tipo "F" searches CPF, "J" searches CGC, and "A" wraps a UNION of both in an outer
        /// SELECT DISTINCT. A filter judged numeric is matched against the document column, and
        /// anything else against FC.NOME, always by LIKE with % on both sides. At most 100 rows are
        /// returned, and an empty result throws.
        /// </summary>
        public List<FatClienteSimplesModel> ConsultarCnpjAssociacaoDesportiva(string filtro, string tipo)
        {
            // verificar se o filtro informado é CNPJ ou nome razao social
            var ehCnpj = ValidarFiltroSeEhCnpjOuRazaoSocial(filtro);

            StringBuilder sb = new StringBuilder();
            // For "A" the outer wrapper opens here and closes with ") X" further down, so the
            // UNION becomes a derived table deduplicated on cgccpf and nomerazao.
            if (tipo.ToUpper().Equals("A"))
            {
                sb.Append("SELECT DISTINCT x.cgccpf, x.nomerazao FROM ( ");
            }

            // For "F" or "J" this adds the columns, FROM and join. For any other tipo, including
            // "A", it adds only "SELECT DISTINCT ", and the branches below supply the rest.
            sb.Append(BuscarCnpjAssociacaoDesportiva(tipo));

            // Example: tipo "J" with filtro "123" builds SELECT DISTINCT FPJ.CGC Cgccpf, FC.NOME
            // NomeRazao FROM FAT_CLIENTE FC LEFT JOIN FAT_PESSOA_JURIDICA FPJ ON (FPJ.CLIENTE =
            // FC.CLIENTE) WHERE FPJ.CGC LIKE UPPER(:filtro), with :filtro bound to "%123%".
            if (ehCnpj)
            {
                if (tipo.Equals("F"))
                {
                    sb.Append("WHERE FPF.CPF LIKE UPPER(:filtro) ");
                }    
                else if (tipo.Equals("J"))
                {
                    sb.Append("WHERE FPJ.CGC LIKE UPPER(:filtro) ");
                }
                else
                {
                    // Numeric search for "A": both halves of the UNION use LEFT JOIN and filter on
                    // the document column, each keeping DISTINCT.
                    sb.Append("CAST(FPF.CPF AS VARCHAR(11)) Cgccpf, ");
                    sb.Append("FC.NOME NomeRazao ");
                    sb.Append("FROM FAT_CLIENTE FC ");
                    sb.Append("LEFT JOIN FAT_PESSOA_FISICA FPF ON (FPF.CLIENTE = FC.CLIENTE) ");
                    sb.Append("WHERE FPF.CPF LIKE UPPER(:filtro) ");
                    sb.Append("UNION ");
                    sb.Append("SELECT DISTINCT ");
                    sb.Append("FPJ.CGC Cgccpf, ");
                    sb.Append("FC.NOME NomeRazao ");
                    sb.Append("FROM FAT_CLIENTE FC ");
                    sb.Append("LEFT JOIN FAT_PESSOA_JURIDICA FPJ ON (FPJ.CLIENTE = FC.CLIENTE) ");
                    sb.Append("WHERE FPJ.CGC LIKE UPPER(:filtro) ");
                }
            }
            else
            {
                // For "F" or "J" a name search adds only the WHERE on FC.NOME to the select built
                // above.
                if (!tipo.Equals("A"))
                {
                    sb.Append($"WHERE FC.NOME LIKE UPPER(:filtro) ");
                }

                if (tipo.Equals("A"))
                {
                    // Name search for "A": unlike the numeric branch, both halves use INNER JOIN,
                    // so only clients with a matching individual or company row appear.
                    sb.Append("CAST(FPF.CPF AS VARCHAR(11)) Cgccpf, ");
                    sb.Append("FC.NOME NomeRazao ");
                    sb.Append("FROM FAT_CLIENTE FC ");
                    sb.Append("INNER JOIN FAT_PESSOA_FISICA FPF ON (FPF.CLIENTE = FC.CLIENTE) ");
                    sb.Append("WHERE FC.NOME LIKE UPPER(:filtro) ");
                    sb.Append("UNION ");
                    sb.Append("SELECT DISTINCT ");
                    sb.Append("FPJ.CGC Cgccpf, ");
                    sb.Append("FC.NOME NomeRazao ");
                    sb.Append("FROM FAT_CLIENTE FC ");
                    sb.Append("INNER JOIN FAT_PESSOA_JURIDICA FPJ ON (FPJ.CLIENTE = FC.CLIENTE) ");
                    sb.Append("WHERE FC.NOME LIKE UPPER(:filtro) ");
                }
            }

            if (tipo.ToUpper().Equals("A"))
            {
                sb.Append(") X ");
            }

            // The wildcards are added after the SQL is built and bound as a parameter, so "abc"
            // becomes "%abc%". The error message below shows this wrapped value.
            filtro = '%' + filtro + '%';

            // ao executar o método, verificar se existe algum registro com o CPF 00000000000
            // pois o CPF zerado duplica  ao se executar a query acima
            var lista = DbContext.ObterLista<FatClienteSimplesModel>(sb.ToString(), new { filtro = filtro })
                             .Where(x => Convert.ToInt64(x.Cgccpf) > 0
                                         && !String.IsNullOrWhiteSpace(x.Cgccpf)
                                         && !String.IsNullOrWhiteSpace(x.NomeRazao)
                             ).Take(100).ToList();

            // Filtering runs in memory on the full result before at most 100 rows are kept. If
            // nothing survives, including when every row had a zero or blank document, this throws
            // instead of returning an empty list.
            if (lista.Count <= 0)
            {
                throw new BeltaroException($"Nenhum CNPJ/CPF encontrado para o filtro [{filtro}] utilizado");
            }

            return lista;
        }

        /// <summary>
        /// Se o CNPJ/CPF for vazio retorna erro.
        /// </summary>
        /// <param name="filtro"></param>
        /// <returns></returns>
        /// <exception cref="BeltaroException"></exception>
        private static bool ValidarFiltroSeEhCnpjOuRazaoSocial(string filtro)
        {
            // Null, whitespace, or a filter made of exactly two double-quote characters is
            // rejected with REINF0005 before any SQL is built.
            if (String.IsNullOrWhiteSpace(filtro) || filtro.Equals("\"\""))
            {
                throw new BeltaroException($"[Erro REINF0005] Parâmetro [{nameof(filtro)}] é inválido.");
            }

            bool resultado = false;

            // The filter counts as a CPF/CNPJ only when ToLong gives a positive value; otherwise
            // the caller searches by name.
            if (filtro.ToLong() > 0)
            {
                resultado = true;
            }

            return resultado;
        }

        /// <summary>
        /// Consultar CNPJ Associação Desportiva
        /// Esse método faz a busca pelo CPF/CNPJ da associação desportiva.
        /// Pode repassar o parâmetro "filtro" com a opção de buscar tanto por CNPJ ou por nome
        /// </summary>
        /// <param name="tipo">Buscar de a pessoa é PJ ou PF. Itens válidos são: J, F e A</param>
        /// <returns>Retornar uma lista com os CNPJS das associações desportivas </returns>
        private static string BuscarCnpjAssociacaoDesportiva(string tipo)
        {
            // tipo is compared exactly, so only "F" and "J" get columns and a join here. Every
            // call starts with SELECT DISTINCT.
            StringBuilder sb = new StringBuilder();

            sb.Append("SELECT DISTINCT ");
            if (tipo.Equals("F"))
            {
                sb.Append("CAST(FPF.CPF AS VARCHAR(11)) Cgccpf, ");
                sb.Append("FC.NOME NomeRazao ");
                sb.Append("FROM FAT_CLIENTE FC ");
                sb.Append("LEFT JOIN FAT_PESSOA_FISICA FPF ON (FPF.CLIENTE = FC.CLIENTE) ");

            }
            else if (tipo.Equals("J"))
            {
                sb.Append("FPJ.CGC Cgccpf, ");
                sb.Append("FC.NOME NomeRazao ");
                sb.Append("FROM FAT_CLIENTE FC ");
                sb.Append("LEFT JOIN FAT_PESSOA_JURIDICA FPJ ON (FPJ.CLIENTE = FC.CLIENTE) ");
            }

            return sb.ToString();
        }
        #endregion

        #region Tem Associação Desportiva
        public FatEFDReinfRespostaResponse TemAssociacaoDesportiva()
        {
            // Returns a fixed success response with Erro 0 and touches no data.
            return new FatEFDReinfRespostaResponse() { Erro = 0, Mensagem = "[REINF0006] Método [TemAssociacaoDesportiva] implementado com sucesso!" };
        }
        #endregion

        #region Gravar Retorno EFD-REINF
        /// <summary>
        /// Gravar o retorno do EFD_REINF
        /// </summary>
        /// <param name="request">Classe <see cref="FatGravarRetornoEFDReinfRequest"/></param>
        /// <returns><see cref="FatEFDReinfRespostaResponse"/></returns>
        /// <exception cref="BeltaroException"></exception>
        public FatEFDReinfRespostaResponse GravarRetornoEFDReinf(FatGravarRetornoEFDReinfRequest request)
        {
            // The current maximum SEQLOTE is read before the transaction opens. An empty table
            // gives 0, so the first row written gets 1.
            long seqLote = BuscarUltimaSequenciaDoLote();
            var transaction = DbContext.BeginTrasaction();

            try
            {
                // Example: with a current maximum of 41 and two events carrying two and one
                // DadosEventoRRecRepad entries, the rows get SeqLote 42, 43 and 44.
                GravarRetorno(request, seqLote, transaction);
                // Only the first event's status and IdEvento are written back. An empty Evento
                // list throws here, and the inserts above are rolled back.
                AtualizarStatuEvento(request.Evento[0].Status, request.Evento[0].IdEvento, transaction);

                DbContext.CommitTransaction();

                return new FatEFDReinfRespostaResponse();
            }
            catch (Exception ex)
            {
                // Rolls back the total rows and the status update together before rethrowing.
                DbContext.RollbackTransaction();
                throw new BeltaroException(String.Format(ex.Message));
            }
        }

        //Esse método é responsável por montar os dados da model de gravação e executa o método Query para o banco
        private void GravarRetorno(FatGravarRetornoEFDReinfRequest request, long seqLote, IDbTransaction transaction)
        {
            foreach (var item in request.Evento)
            {
                foreach (var dadosEventoRRecRepad in item.DadosEventoRRecRepad)
                {
                    // seqLote is a local copy incremented in place across both loops, so numbering
                    // runs without gaps over every entry of every event. VlrTotalRep and
                    // VlrCRRecRepAD fall back to 0 when ToDecimal yields null, while
                    // VlrCRRecRepADSusp can stay null. IDLote comes from the request and IDEvento
                    // from the owning event.
                    FatEFDEvtTotAssocDespRepModel model = new FatEFDEvtTotAssocDespRepModel()
                    {
                        IDLote = request.Id,
                        SeqLote = (seqLote += 1),
                        IDEvento = item.IdEvento,
                        CnpjAssocDesp = dadosEventoRRecRepad.CnpjAssocDesp,
                        VlrTotalRep = dadosEventoRRecRepad.VlrTotalRep.ToDecimal() ?? 0,
                        CrRecRepAD = dadosEventoRRecRepad.CrRecRepad,
                        VlrCRRecRepAD = dadosEventoRRecRepad.VlrCrRecRepad.ToDecimal() ?? 0,
                        VlrCRRecRepADSusp = dadosEventoRRecRepad.VlrCrRecRepadSusp.ToDecimal(),
                        NmEmprExt = dadosEventoRRecRepad.NmEmprExt
                    };

                    InserirRegistroEvtTotAssocDespRep(model, transaction);
                }
            }
        }

        //Esse método executa o Query para a inserçaõ dos registros no banco de dados
        private void InserirRegistroEvtTotAssocDespRep(FatEFDEvtTotAssocDespRepModel model, IDbTransaction transaction)
        {
            // The model itself is the parameter object, so its property names must match the
            // placeholders in the insert SQL.
            DbContext.Execute(QueryInserirRegistroEvtTotAssocDespRep, model, transaction);
            
            GravarLog.GravarLogSQLeJSON(QueryInserirRegistroEvtTotAssocDespRep, "InserirRegistroEvtTotAssocDespRep", transaction);
        }

        //Essa propriedade monta o sql de inserção dos dados na tabela
        private static string QueryInserirRegistroEvtTotAssocDespRep => $@"INSERT INTO EFD_TOTEVTASSOCDESPREP (IDLOTE,
                                                         SEQLOTE,
                                                         IDEVENTO,
                                                         CNPJASSOCDESP,
                                                         VLRTOTALREP,
                                                         CRRECREPAD,
                                                         VLRCRRECREPAD,
                                                         VLRCRRECREPADSUSP,
                                                         NM__EMPR_EXT)
                                                 VALUES (:IDLote,
                                                         :SeqLote,
                                                         :IDEvento,
                                                         :CnpjAssocDesp,
                                                         :VlrTotalRep,
                                                         :CrRecRepAD,
                                                         :VlrCRRecRepAD,
                                                         :VlrCRRecRepADSusp,
                                                         :NmEmprExt)";

        //Esse metodo trás a ultima sequencia do Lote
        private long BuscarUltimaSequenciaDoLote()
        {
            try
            {
                // Reading as long? lets MAX over an empty table come back as null, which becomes
                // 0.
                var seqLote = DbContext.ObterScalar<long?>(QueryUltimoSeqLoteEvtTotAssocDespRep);

                return (long)(seqLote ?? 0);
            }
            catch(Exception ex)
            {
                throw new BeltaroException(String.Format(ex.Message));
            }
        }

        //Essa propriedade monta o sql para buscar a ultima sequencia do Lote na tabela
        private static string QueryUltimoSeqLoteEvtTotAssocDespRep => $@"select max(SEQLOTE) from EFD_TOTEVTASSOCDESPREP ee";
        #endregion

        #region Atualizar os totais do repasse
        public List<FatAtualizarTotaisAssocDespRep> AtualizarTotaisAssociacaoDesportivaRepasse(FatEvtAssocDespRepRequest request)
        {
            try
            {
                // Delegates to a new FatAtualizarTotaisAssocDespRepModulo on each call; any
                // exception is rethrown as BeltaroException with its message.
                return new FatAtualizarTotaisAssocDespRepModulo().AtualizarTotaisAssociacaoDesportivaRepasse(request);
            }
            catch (Exception ex)
            {
                throw new BeltaroException(String.Format(ex.Message));
            }
        }
        #endregion

        #region Atualizar Status
        private void AtualizarStatuEvento(string status, string id, IDbTransaction transaction)
        {
            var r = DbContext.Execute(QueryAtualizarStatuEvento, new { status = status, id = id }, transaction);

            // Zero affected rows means no header row has that ID. Throwing makes
            // GravarRetornoEFDReinf roll back the totals it already inserted.
            if (r <= 0)
            {
                throw new BeltaroException($"[REINF0007] Falha ao atualizar status [{status}] para o ID [{id}].");
            }
        }

        private static string QueryAtualizarStatuEvento => $@"update EFD_EVTASSOCDESPREP set STATUS = :status where ID = :id";
        #endregion

        #region Excluir Assoc Desp Rep passando transaction
        public FatEFDReinfRespostaResponse ExcluirAssociacaoDesportivaRep(string id)
        {
            try
            {
                // A blank ID returns Erro 9 before any transaction is opened.
                if (String.IsNullOrWhiteSpace(id))
                {
                    return new FatEFDReinfRespostaResponse()
                    {
                        Erro = 9,
                        Mensagem = $"ID: [{id}] informado não é válido."
                    };
                }

                // The delete helpers read only the ID from ModelGravar, so a request holding just
                // the ID is enough. This replaces whatever event the instance held before.
                ModelGravar = new FatEvtAssocDespRepRequest()
                {
                    ID = id,
                };

                var transaction = DbContext.BeginTrasaction();

                // Removes the header and child rows in one transaction. An ID with no rows still
                // commits and returns success.
                DeletarRegistros(transaction);

                DbContext.CommitTransaction();

                return new FatEFDReinfRespostaResponse();
            }
            catch (Exception ex)
            {
                DbContext.RollbackTransaction();

                throw new BeltaroException(ex.Message);
            }
        }
        #endregion

        #region Alterar status para exclusão - lógico
        public FatEFDReinfRespostaResponse AlterarStatusExclusaoAssocDespRep(FatEvtAssocDespRepRequest request)
        {
            // Runs without a transaction. Unlike AtualizarStatuEvento, an unmatched ID is reported
            // as Erro 9 instead of throwing, and STATUS is written as sent.
            var r = DbContext.Execute(QueryAlterarStatusExclusao, new { STATUS = request.STATUS, ID = request.ID });

            if (r <= 0)
            {
                return new FatEFDReinfRespostaResponse()
                {
                    Erro = 9,
                    Mensagem = $"[REINF0007] Falha ao atualizar status [{request.STATUS}] para o ID [{request.ID}]."
                };
            }

            return new FatEFDReinfRespostaResponse();
        }

        private static string QueryAlterarStatusExclusao => $@"update EFD_EVTASSOCDESPREP set STATUS = :STATUS where ID = :ID";
        #endregion

        #region Consultar recebido
        public string ConsultarRecebido(string id, string evento)
        {
            string recArqDHBase = string.Empty;

            // Looks up EFD_EVENTOS by IDEV and TPEV; a null result is treated the same as a row
            // with both receipts blank.
            var recibo = DbContext.Obter<ReciboReinf>(QueryConsultarRecebiboPorID, new { id, evento });

            if (recibo != null)
            {
                // NrRecibo is used when present; NrRecArqBase is used only when NrRecibo is null
                // or whitespace.
                recArqDHBase = String.IsNullOrWhiteSpace(recibo.NrRecibo) ? recibo.NrRecArqBase : recibo.NrRecibo;
            }

            // No row, or a row with both values blank, throws with status code 404.
            if (String.IsNullOrWhiteSpace(recArqDHBase))
            {
                throw new BeltaroException($"Recibo não encontrado para o ID [{id}]", statusCode: 404);
            }

            return recArqDHBase;
        }

        private static string QueryConsultarRecebiboPorID => $@"select ee.NRRECARQBASE NrRecArqBase, ee.NRRECIBO NrRecibo from EFD_EVENTOS ee where ee.IDEV = :id and ee.TPEV = :evento";

        /// <summary>
        /// Holds the two receipt columns selected by QueryConsultarRecebiboPorID.
        /// </summary>
        private class ReciboReinf
        {
            public string NrRecArqBase { get; }

            public string NrRecibo { get; }
        }
        #endregion
    }
}
