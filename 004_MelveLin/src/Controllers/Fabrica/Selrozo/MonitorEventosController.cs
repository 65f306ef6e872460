/*
 * Serves the event monitor: it lists events by filter, fetches one by id, lists the XML records of
 * an event, changes an event's status and lists the available event kinds. Each action forwards to
 * a single ToyMonitorEventosModulo created in the constructor. Any exception is turned into a 400
 * response carrying the Conexao user message list.
 */
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Fabrica.Selrozo;
using MelveLin.Fabrica.Selrozo.Modulos;
using MelveLin.Utils;
using Microsoft.AspNetCore.Mvc;
using Swashbuckle.AspNetCore.Filters;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Fabrica.Selrozo
{
    [Route("Fabrica/Selrozo/MonitorEventos")]
    [ApiController]
    public class MonitorEventosController : ControllerBase
    {
        /// <summary>
        /// Created in the parameterless constructor rather than injected. ASP.NET Core normally
        /// activates a new controller per request, so this instance serves one request.
        /// </summary>
        private readonly ToyMonitorEventosModulo _modulo;

        public MonitorEventosController()
        {
            _modulo = new ToyMonitorEventosModulo();
        }

        [HttpPost]
        [Route("ListAll/")]
        [SwaggerRequestExampleAttribute(typeof(ToyEventoFiltroModel), typeof(ToyEventoFiltroModelExample))]
        public ActionResult<IEnumerable<ToyEventoBriefModel>> ListAll([FromBody] ToyEventoFiltroModel filtro)
        {


            try
            {
                IEnumerable<ToyEventoBriefModel> result = _modulo.ListAll(filtro);
                return Ok(result);
            }
            catch (Exception e)
            {
                var retorno = Conexao.GetInstance().RetornaMensagemUsuario(e, "");
                return BadRequest(retorno);
            }
        }

        [HttpGet]
        [Route("GetById/{id}")]
        public ActionResult<ToyEventoModel> GetById(int id)
        {
            try
            {
                ToyEventoModel result = _modulo.GetById(id);
                return Ok(result);
            }
            catch (Exception e)
            {
                var retorno = Conexao.GetInstance().RetornaMensagemUsuario(e, "");
                return BadRequest(retorno);
            }
        }

        /// <summary>
        /// The event id comes from the route, and the module's XML list for it is returned
        /// unchanged.
        /// </summary>
        [HttpGet]
        [Route("ListXMLByEvento/{evento}")]
        public ActionResult<IEnumerable<ToyListaEventosXMLModel>> ListXMLByEvento(int evento)
        {


            try
            {
                IEnumerable<ToyListaEventosXMLModel> result = _modulo.ListXMLByEvento(evento);
                return Ok(result);
            }
            catch (Exception e)
            {
                var retorno = Conexao.GetInstance().RetornaMensagemUsuario(e, "");
                return BadRequest(retorno);
            }
        }

        [HttpPut]
        [Route("PutStatusById")]
        public ActionResult PutStatus(ToyEventoBriefModel monitor)
        {
            try
            {
                _modulo.PutStatus(monitor);
                // The answer is the fixed name "Monitor NCS" formatted into a success sentence;
                // the updated record is not sent back.
                return Ok(string.Format("{0} alterado com sucesso!", "Monitor NCS"));
            }
            catch (Exception e)
            {
                var retorno = Conexao.GetInstance().RetornaMensagemUsuario(e, "");
                return BadRequest(retorno);
            }
        }

        /// <summary>
        /// The route is set on the HttpGet attribute itself, so the full path ends in
        /// MonitorEventos/Lista/Eventos.
        /// </summary>
        [HttpGet("Lista/Eventos")]
        public ActionResult<List<Atividade>> ObterMonitorListaEventos()
        {
            try
            {
                return Ok(_modulo.ObterListaEventos());
            }
            catch (Exception e)
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(e, ""));
            }
        }
    }
}
