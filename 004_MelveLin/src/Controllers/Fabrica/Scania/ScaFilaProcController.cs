/*
 * Serves the Kafka processing queue under Fabrica/Scania/ScaFilaProcessamento/, passing each
 * request straight to ScaKafkaService, or to ScaEventosKafkaService for the event list. Unlike the
 * sibling controllers there is no try/catch, so exceptions are not handled inside these actions.
 * The custom Beltaro attributes receive the route segment and extra status codes. Most service
 * calls pass null as their final argument.
 */
using MelveLin.Application.Fabrica.Scania.Services;
using MelveLin.DTO.Results.Fabrica.Scania;
using MelveLin.DTO.Results.Fabrica.Ixrano;
using Microsoft.AspNetCore.Mvc;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;

namespace MelveLin.Controllers.Fabrica.Scania
{

    [Route("Fabrica/Scania/ScaFilaProcessamento/")]
    [ApiController]
    public class ScaFilaProcController : MelveLinControllerBase<ScaFilaProcController>
    {
        /// <summary>
        /// The cast gives the null a type, so it binds as an IMelveLinDbContext? argument to the
        /// constructor.
        /// </summary>
        private readonly ScaKafkaService scaKafkaService = new ScaKafkaService((Infra.Interfaces.IMelveLinDbContext?)null);
        private readonly ScaEventosKafkaService scaEventosKafkaService = new ScaEventosKafkaService();

        [Infra.Atributos.HttpGetBeltaro("Lista", 412)]
        public ActionResult<List<ScaKafkaModel>> ListaRegistrosScaKafka()
        {
            return Ok(scaKafkaService.ObterListaScaKafka(null));
        }
        
        /// <summary>
        /// Filters by date through a ScaFilaProcFiltroDataRequest body and returns
        /// ScaKafkaNroOsResult rows, the same type the form filter below returns.
        /// </summary>
        [Infra.Atributos.HttpPostBeltaro("ObtemRegistrosPorData", 412)]
        public ActionResult<List<ScaKafkaNroOsResult>> ListaRegistrosData(ScaFilaProcFiltroDataRequest filtroData)
        {
            return Ok(scaKafkaService.ObterListaScaKafkaPorData(filtroData, null));
        }

        [Infra.Atributos.HttpPostBeltaro("ObtemRegistro", 412)]
        public ActionResult<ScaKafkaModel> ObtemRegistroScaKafka(ScaKafkaBaseModel Identificador)
        {
            return Ok(scaKafkaService.ObterRegistroScaKafka(Identificador, null));
        }

        [Infra.Atributos.HttpPostBeltaro("CriaRegistro", 412)]
        public ActionResult<string> CriaRegistroScaKafka(ScaKafkaModel Registro)
        {
            return Ok(scaKafkaService.CriaRegistroScaKafka(Registro, null));
        }

        [Infra.Atributos.HttpPostBeltaro("ObtemListaFiltroFormulario", 412)]
        public ActionResult<List<ScaKafkaNroOsResult>> ObtemListaConsultaFiltroFormulario(ScaFilaProcFiltroFormularioRequest filtroFormulario)
        {
            return Ok(scaKafkaService.ObterListaScaKafkaFiltroForm(filtroFormulario, null));
        }

        /// <summary>
        /// This action and LogFilaProc are the only two that also list 503; the service call here
        /// takes no arguments at all.
        /// </summary>
        [Infra.Atributos.HttpGetBeltaro("ObterDataCorrente", 412, 503)]
        public ActionResult<DataCorrenteFiltroKafkaResult>  ObterDataCorrente()
        {
            return Ok(scaKafkaService.ObterDataCorrenteFiltroKafka());
        }
        
        [Infra.Atributos.HttpPostBeltaro("LogFilaProc", 412, 503)]
        public ActionResult<List<LogFilaProcResult>> ObterLogFilaProc(ScaFilaProcBuscarLog WorkOrderId)
        {
            return Ok(scaKafkaService.ObtemLogFilaProc(WorkOrderId, null));
        }

        /// <summary>
        /// Reprocessing uses POST: the ScaListaReprocessar body goes to
        /// AlteraTentativaStatusScaKafka, and its string result is returned.
        /// </summary>
        [Infra.Atributos.HttpPostBeltaro("Reprocessar", 412)]
        public ActionResult<string> AlteraTentativaStatusScaKafka(ScaListaReprocessar idKafka)
        {
            return Ok(scaKafkaService.AlteraTentativaStatusScaKafka(idKafka, null));
        }

        [Infra.Atributos.HttpGetBeltaro("ObterListaEventosKafka", 412)]
        public ActionResult<ListaEventosKafka> ObterListaEventosKafka()
        {
            // The event list is wrapped in a ListaEventosKafka object, so the response is an
            // object holding the list in Eventos rather than a bare array.
            ListaEventosKafka eventosKafka = new ListaEventosKafka();
            eventosKafka.Eventos = scaEventosKafkaService.ObterListaScaEventosKafka(null);
            return Ok(eventosKafka);
        }
    }
}
