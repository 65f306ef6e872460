/*
 * Reads and saves the period closing/opening records kept in EFD_EVTFECHAEVPER for a given
 * apuration period and inscription number. A query first combines lots, events, the latest
 * taxpayer info and the newest closing record. When that returns nothing, a second query builds
 * open-status rows from the taxpayer info alone. Each returned row then gets its receipt number
 * through a separate lookup on its Id. Saving runs one transaction on the shared DbContext that
 * updates the row when its Id exists and inserts it otherwise, and it reports failures as error
 * code 9 rather than throwing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MelveLin.DTO.Requests.Faturamento.EFDReinf.EvtSerie4000.Evt4099;
using MelveLin.DTO.Responses.EFDReinf;
using MelveLin.DTO.Responses.EFDReinf.EvtSerie4000.Evt4099;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo.EFDReinf.EvtSerie4000.Evt4099;
using MelveLin.Infra.Extensions;
using MelveLin.Infra.Modulos;
using Newtonsoft.Json;

namespace MelveLin.Faturamento.Modulo.EFDReinf.EvtSerie4000.Evt4099
{
    public class FatEFDReinfEvtFechAberModulo : BaseModulo, IFatEFDReinfEvtFechAberModulo
    {
        /// <summary>
        /// Created once in the constructor and used by every method, so each request, response and
        /// SQL text is written to the log as it passes.
        /// </summary>
        readonly FatEFDReinfLogs GravarLog;
        /// <summary>
        /// Parameters are bound by name from the anonymous objects built in
        /// InserirEfdEvtFechaEvPer, so the property names there must match these colon-prefixed
        /// names.
        /// </summary>
        private const string INS_EFD_EVTFECHAEVPER = @"INSERT INTO EFD_EVTFECHAEVPER 
                           (ID,
                            PerApur,
                            TpAmb,
                            ProcEmi,
                            VerProc,
                            TpInsc,
                            NrInsc,
                            NmResp,
                            CpfResp,
                            Telefone,
                            Email,
                            FechRet)
                        VALUES 
                           (:Id,
                            :PerApur,
                            :TpAmb,
                            :ProcEmi,
                            :VerProc,
                            :TpInsc,
                            :NrInsc,
                            :NmResp,
                            :CpfResp,
                            :Telefone,
                            :Email,
                            :FechRet)";
        /// <summary>
        /// PerApur is not in the SET list, so once a row is inserted its period never changes, even
        /// if a later request for the same Id carries a different PerApur.
        /// </summary>
        private const string UPDATE_EFD_EVTFECHAEVPER = @"UPDATE EFD_EVTFECHAEVPER
                                                          SET
                                                              TPAMB = :TpAmb,
                                                              PROCEMI = :ProcEmi,
                                                              VERPROC = :VerProc,
                                                              TPINSC = :TpInsc,
                                                              NRINSC = :NrInsc,
                                                              NMRESP = :NmResp,
                                                              CPFRESP = :CpfResp,
                                                              TELEFONE = :Telefone,
                                                              EMAIL = :Email,
                                                              FECHRET = :FechRet
                                                          WHERE
                                                              ID = :Id";

        public FatEFDReinfEvtFechAberModulo()
        {
            GravarLog = new FatEFDReinfLogs();
        }

        /// <summary>
        /// Returns the rows from the first query that finds any, each with NrRecibo filled in, and
        /// the list is empty only when both queries return nothing.
        /// </summary>
        public List<FatEFDEvtFechAberResponse> ConsultarEFDReinfFechAber4000(FatConsultaFechAberRequest request)
        {
            try
            {
                GravarLog.GravarLogSQLeJSON(JsonConvert.SerializeObject(request), "000-4099 Request ConsultarEFDReinfFechAber4000");

                string tpEventos = null, sql = null;
                List<FatEFDEvtFechAberResponse> response = new List<FatEFDEvtFechAberResponse>();

                // With a null or empty TipoEventos, tpEventos stays null and the concatenation in
                // MontarSqlConsulta produces the filter in ('').
                if (request.TipoEventos != null && request.TipoEventos.Count > 0)
                {
                    // Joining with "','" lets the SQL's surrounding quotes close the list, so
                    // ["4010","4020"] becomes 4010','4020 and then ('4010','4020'). A single quote
                    // inside a value is doubled, so O'X stays inside one literal.
                    tpEventos = string.Join("','", request.TipoEventos.Select(tipoEven => tipoEven.TpEvento?.Replace("'", "''")));
                }

                // The CCFE query comes first because it returns rows only when a closing record
                // already exists for the period.
                sql = MontarSqlConsulta("CCFE", tpEventos);
                response = DbContext.ObterLista<FatEFDEvtFechAberResponse>(sql, new { request.PerApur, request.NrInsc });

                // The CSFE query returns at most the latest taxpayer row for NrInsc, with blank Id
                // and PerApur, every event flag 'N', FechRet '1' and Status ABERTO. It is still
                // empty when no taxpayer info exists for that number.
                if (response.Count <= 0)
                {
                    sql = MontarSqlConsulta("CSFE", tpEventos);
                    response = DbContext.ObterLista<FatEFDEvtFechAberResponse>(sql, new { request.PerApur, request.NrInsc });
                }

                // Runs one extra query per row, so a large result means as many extra round trips.
                for (int x = 0; x < response.Count; x++)
                {
                    response[x].NrRecibo = DbContext.Obter<string>(RetornarReciboPorId(), new { response[x].Id });
                }

                GravarLog.GravarLogSQLeJSON(JsonConvert.SerializeObject(response), "999-4099 Response ConsultarEFDReinfFechAber4000");
                return response;
            }
            catch (Exception ex)
            {
                // Any failure, including a logging failure, surfaces to the caller as a
                // BeltaroException with status 500 and the code REINF0004.
                throw new BeltaroException($"[Erro REINF0004] Falha ao consultar os registros. Erro completo: [{ex.Message}].", statusCode: 500);
            }
        }

        /// <summary>
        /// Never throws for ordinary failures: it returns Erro 9 with a message for invalid input
        /// or any exception, and a default response on success, so callers must check Erro.
        /// </summary>
        public FatEFDReinfRespostaResponse GravarEFDReinfFechAber4000(FatEvtFechAberRequest request)
        {
            try
            {
                IDbTransaction transaction;

                GravarLog.GravarLogSQLeJSON(JsonConvert.SerializeObject(request), "000-4099 Request GravarEFDReinfFechAber4000");

                if (request == null)
                {
                    string Msg = "Lista de fechamento/abertura (4099) vazia";
                    GravarLog.GravarLogSQLeJSON(JsonConvert.SerializeObject(request), $"996-{Msg}");
                    return new FatEFDReinfRespostaResponse
                    {
                        Erro = 9,
                        Mensagem = Msg
                    };
                }

                // The Id is the key InserirRegistros uses to choose between update and insert, so
                // without it the save cannot decide and is refused.
                if (request.Id == null)
                {
                    string Msg = "Registro 4099 com ID de lote vazio. Não vai prosseguir.";
                    GravarLog.GravarLogSQLeJSON(JsonConvert.SerializeObject(request), $"997-{Msg}");
                    return new FatEFDReinfRespostaResponse
                    {
                        Erro = 9,
                        Mensagem = Msg
                    };
                }

                // Commit and rollback are called on DbContext rather than on this object, so the
                // context holds the active transaction, and the queries in InserirRegistros must
                // receive it to take part.
                transaction = DbContext.BeginTrasaction();

                InserirRegistros(transaction, request);

                DbContext.CommitTransaction();
                GravarLog.GravarLogSQLeJSON(JsonConvert.SerializeObject(request), $"900-4099 Gravado com sucesso");

                return new FatEFDReinfRespostaResponse();
            }
            catch (Exception ex)
            {
                // The message returned here is the REINF0003 text built by InserirRegistros when
                // the write itself fails.
                DbContext.RollbackTransaction();
                return new FatEFDReinfRespostaResponse
                {
                    Erro = 9,
                    Mensagem = ex.Message
                };
            }
        }

        /// <summary>
        /// Acts as an upsert keyed by Id: an existing row is overwritten in place, so saving the
        /// same Id twice never creates a duplicate.
        /// </summary>
        private void InserirRegistros(IDbTransaction transaction, FatEvtFechAberRequest regFechAber)
        {
            try
            {
                if (VerificarSeIDJaExiste(transaction, regFechAber.Id))
                {
                    AtualizarEfdEvtFechaEvPer(transaction, regFechAber);
                }
                else
                {
                    InserirEfdEvtFechaEvPer(transaction, regFechAber);
                }
            }
            catch (Exception ex)
            {
                // The wrapped message includes the Id and the original error text, which
                // GravarEFDReinfFechAber4000 then passes back as Mensagem.
                throw new BeltaroException($"[Erro REINF0003] Falha ao gravar os registros para o ID [{regFechAber.Id}]. Erro completo: [{ex.Message}].", statusCode: 500);
            }
        }
        /// <summary>
        /// Only this path writes PerApur, so the period of a record is fixed by its first save.
        /// </summary>
        private void InserirEfdEvtFechaEvPer(IDbTransaction transaction, FatEvtFechAberRequest regFechAber)
        {
            GravarLog.GravarLogSQLeJSON(INS_EFD_EVTFECHAEVPER, "001-4099 InserirEFDEvtRetRetorno");
            DbContext.Execute(INS_EFD_EVTFECHAEVPER,
                new
                {
                    regFechAber.Id,
                    regFechAber.PerApur,
                    regFechAber.TpAmb,
                    regFechAber.ProcEmi,
                    regFechAber.VerProc,
                    regFechAber.TpInsc,
                    regFechAber.NrInsc,
                    regFechAber.NmResp,
                    regFechAber.CpfResp,
                    regFechAber.Telefone,
                    regFechAber.Email,
                    regFechAber.FechRet
                }, transaction);
        }
        /// <summary>
        /// Overwrites all data columns with the request values, so null properties in the request
        /// clear the stored values.
        /// </summary>
        private void AtualizarEfdEvtFechaEvPer(IDbTransaction transaction, FatEvtFechAberRequest regFechAber)
        {
            GravarLog.GravarLogSQLeJSON(UPDATE_EFD_EVTFECHAEVPER, "001-4099 AtualizarEFDEvtRetRetorno");
            DbContext.Execute(UPDATE_EFD_EVTFECHAEVPER,
                new
                {
                    regFechAber.Id,
                    regFechAber.TpAmb,
                    regFechAber.ProcEmi,
                    regFechAber.VerProc,
                    regFechAber.TpInsc,
                    regFechAber.NrInsc,
                    regFechAber.NmResp,
                    regFechAber.CpfResp,
                    regFechAber.Telefone,
                    regFechAber.Email,
                    regFechAber.FechRet
                }, transaction);
        }


        /// <summary>
        /// The count runs inside the caller's transaction, so it sees rows written earlier in that
        /// same transaction.
        /// </summary>
        private bool VerificarSeIDJaExiste(IDbTransaction transaction, string id)
        {
            var sql = "select count(*) from EFD_EVTFECHAEVPER where id = :id";
            GravarLog.GravarLogSQLeJSON(sql, "001-4099 InserirEFDEvtRetRetorno");
            return DbContext.ExecuteScalar<int>(sql, new { id }, transaction) > 0;
        }

        /// <summary>
        /// Any tipo_consulta other than "CCFE" selects the fallback query.
        /// </summary>
        private string MontarSqlConsulta(string tipo_consulta, string eventos)
        {
            string sql;

            // The Evento4010 to Evento4080 flags are 'S' when any lot of the period holds an event
            // of that type, whatever its inscription number. The FEC.ID comparison in the WHERE
            // clause drops every row with no closing record despite the left join, and that empty
            // result is what sends the caller to the fallback. DISTINCT collapses the repeats
            // produced by lots that hold several matching events. A blank FechRet is reported as
            // '1', and Status is FECHADO only when FechRet is '0'.
            if (tipo_consulta.Equals(("CCFE")))
            {
                sql = @"select distinct FEC.ID as Id,
	                            LOT.PERAPUR PerApur ,
	                            EI.TpAmb ,
	                            EI.ProcEmi ,
	                            EI.VerProc ,
	                            EI.TpInsc ,
	                            EI.NrInsc ,
	                            EI.NMCONT as NmResp,
	                            EI.CPFCTT as CpfResp,
	                            EI.Telefone ,
	                            EI.Email ,
                                case when (select count(*)
	                            from EFD_LOTE LOT  
		                            left join EFD_EVENTOS EVT on (EVT.IDLOTE = LOT.IDLOTE)  
	                            where LOT.PERAPUR = :PerApur
	                              and EVT.TPEV = '4010') > 0 then 'S' else 'N' end  as Evento4010,
	                            case when (select count(*)
	                            from EFD_LOTE LOT  
		                            left join EFD_EVENTOS EVT on (EVT.IDLOTE = LOT.IDLOTE)  
	                            where LOT.PERAPUR = :PerApur
	                              and EVT.TPEV = '4020') > 0 then 'S' else 'N' end as Evento4020,
	                            case when (select count(*)
	                            from EFD_LOTE LOT  
		                            left join EFD_EVENTOS EVT on (EVT.IDLOTE = LOT.IDLOTE)  
	                            where LOT.PERAPUR = :PerApur
	                              and EVT.TPEV = '4040') > 0 then 'S' else 'N' end as Evento4040,
	                            case when (select count(*) as Evento4010
	                            from EFD_LOTE LOT  
		                            left join EFD_EVENTOS EVT on (EVT.IDLOTE = LOT.IDLOTE)  
	                            where LOT.PERAPUR = :PerApur
	                              and EVT.TPEV = '4080') > 0 then 'S' else 'N' end as Evento4080,
                                ETRET.PROTOCOLO_ENVIO as ProtocoloEnvio,
	                            case when FEC.FECHRET = '' then '1' else FEC.FECHRET END as FechRet,
	                            case when FEC.FECHRET = '0' then 'FECHADO' else 'ABERTO' end as Status
                            from    
	                            EFD_LOTE LOT  
	                            inner join EFD_EVENTOS EVT on (EVT.IDLOTE = LOT.IDLOTE)  
	                            inner join EFD_EVTINFOCONTRI EI on (EI.NRINSC = EVT.NRINSC)
	                            left join EFD_EVTFECHAEVPER FEC on (FEC.PERAPUR = LOT.PERAPUR)
                            	left join EFD_EVTRETTPEVENTOS ETRET on (ETRET.ID_EVENTO = FEC.ID)
                            where LOT.PERAPUR = :PerApur
                              and EI.NRINSC = :NrInsc
                              and EVT.TPEV in ('" + eventos + @"')
                              and EI.ID = (select max(ID) from EFD_EVTINFOCONTRI EE where EE.NRINSC = EVT.NRINSC)
                              and FEC.ID = (select max(ID) from EFD_EVTFECHAEVPER EF where LOT.PERAPUR = EF.PERAPUR)";
            }
            else
            {
                // Reads only the newest EFD_EVTINFOCONTRI row for the inscription number, picked
                // by the highest ID. Constants fill in the fields that would otherwise come from a
                // closing record, so the caller gets the same shape as the CCFE query.
                sql = @"select '' as Id,
	                            '' as PerApur,
	                            EI.TpAmb ,
	                            EI.ProcEmi ,
	                            EI.VerProc ,
	                            EI.TpInsc ,
	                            EI.NrInsc ,
	                            EI.NMCONT as NmResp,
	                            EI.CPFCTT as CpfResp,
	                            EI.Telefone ,
	                            EI.Email ,
                                'N' as Evento4010,
	                            'N' as Evento4020,
	                            'N' as Evento4040,
	                            'N' as Evento4080,
                                ''  as ProtocoloEnvio,
	                            '1' as FechRet,
	                            'ABERTO' as Status
                            from  EFD_EVTINFOCONTRI EI
                            where EI.NRINSC =  :NrInsc
                              and EI.ID = (select max(ID) from EFD_EVTINFOCONTRI EE where EE.NRINSC =  :NrInsc)";
            }
            // Both query variants are logged before being returned, so the exact text run,
            // including the expanded event list, appears in the log.
            GravarLog.GravarLogSQLeJSON(sql, "001-4099 MontarSqlConsulta");
            return sql;
        }

        /// <summary>
        /// Finds the receipt through EFD_EVENTOS by matching IDEVENTO to the closing record's Id.
        /// </summary>
        private string RetornarReciboPorId()
        {
            return "SELECT ee.NRRECARQBASE FROM	EFD_EVENTOS ee WHERE ee.IDEVENTO = :Id";
        }
    }
}
