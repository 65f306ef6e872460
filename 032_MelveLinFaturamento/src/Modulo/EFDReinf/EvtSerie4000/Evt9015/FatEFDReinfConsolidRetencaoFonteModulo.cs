/*
 * Looks up the closing events of one assessment period and registration number for the requested
 * event types, returning each closing's id, processing time and sending protocol.
 * ConsultarEFDReinfConsolidRetencaoFonte logs the request and turns the requested types into the
 * list bound to the IN clause. It then gets the SQL from MontarSqlConsulta, runs it with the
 * period and number, and logs the rows it got back. Every step is logged through the
 * FatEFDReinfLogs instance created with the module, and any failure is rethrown as a
 * BeltaroException carrying the REINF0004 code and the inner message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelveLin.DTO.Requests.Faturamento.EFDReinf.EvtSerie4000.Evt9015;
using MelveLin.DTO.Responses.EFDReinf.EvtSerie4000.Evt9015;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using MelveLin.Faturamento.Modulo.EFDReinf;
using Newtonsoft.Json;

namespace MelveLin.Faturamento.Modulo.EFDReinf.EvtSerie4000.Evt9015;

public class FatEFDReinfConsolidRetencaoFonteModulo : BaseModulo, IFatEFDReinfConsolidRetencaoFonteModulo
{
    /// <summary>
    /// Built once per module instance, and it reads the GravarLogSQLeJSON setting when created, so
    /// logging stays on or off for this instance's whole lifetime.
    /// </summary>
    private readonly FatEFDReinfLogs GravarLog;

    public FatEFDReinfConsolidRetencaoFonteModulo()
    {
        GravarLog = new FatEFDReinfLogs();
    }

    public List<FatEFDConsolidRetencaoFonteResponse> ConsultarEFDReinfConsolidRetencaoFonte(FatConsultaConsolidRetencaoFonteRequest request)
    {
        try
        {
            GravarLog.GravarLogSQLeJSON(JsonConvert.SerializeObject(request), "000-Request ConsultarEFDReinfConsolidRetencaoFonte", null);

            // With no event types the list holds a single null, which matches no event type.
            List<string> tpEventos = new List<string> { null };
            if(request.TipoEventos != null && request.TipoEventos.Count > 0){
                // Bound as a list, each event type becomes its own IN value.
                tpEventos = request.TipoEventos.Select(tipoEven => tipoEven.TpEvento).ToList();
            }

            var query = MontarSqlConsulta();

            var resultado = DbContext.ObterLista<FatEFDConsolidRetencaoFonteResponse>(query, new
            {
                request.PerApur,
                request.NrInsc,
                eventos = tpEventos
            });

            GravarLog.GravarLogSQLeJSON(JsonConvert.SerializeObject(resultado), "999-Response ConsultarEFDReinfConsolidRetencaoFonte", null);
                        
            return resultado;
        }
        catch (Exception e)
        {
            // Only e.Message is carried into the new exception, so the original exception object
            // and its stack are not passed on.
            throw new BeltaroException(string.Format("[Erro REINF0004] Falha ao consultar os registros. Erro completo: [{0}].", e.Message));
        }
    }

    private string MontarSqlConsulta()
    {
        // Rows are kept only for closings with FECHRET '0' whose event return code is '0' or 'C'.
        // These WHERE tests read EVT columns, so a closing with no matching EFD_EVENTOS row is
        // dropped even though the join is a left join. DISTINCT collapses the duplicates that
        // several EFD_EVTRETTPEVENTOS rows for one closing would produce, and the newest closing
        // id comes first.
        var frt = @"select distinct
	                            FECH.ID IDEVENTO,
	                            EVT.DHPROCESS DHPROCESSAMENTO,
	                            EVTRET.PROTOCOLO_ENVIO PROTOCOLO
                            from
	                            EFD_EVTFECHAEVPER FECH
                            left join EFD_EVENTOS EVT on
	                            (EVT.IDEVENTO = FECH.ID)
                            left join EFD_EVTRETTPEVENTOS TPEVT on
	                            (TPEVT.ID_EVENTO = FECH.ID)
                            left join EFD_EVTRET EVTRET on
	                            (EVTRET.ID_EVTRET = TPEVT.ID_EVTRET)
                            where
	                            FECH.FECHRET = '0'
	                            and FECH.PERAPUR = :PerApur
	                            and FECH.NRINSC = :NrInsc
	                            and EVT.TPEV in :eventos
	                            and (EVT.CDRETORNO = '0'
	                             or EVT.CDRETORNO = 'C')
                            order by
	                            FECH.ID desc,
	                            EVT.DHPROCESS desc";

        // The SQL text itself is logged on each call, before the query runs.
        GravarLog.GravarLogSQLeJSON(frt, "001-MontarSqlCentral", null);

        return frt;
    }
}
