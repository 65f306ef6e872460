/*
 * Exposes scheduling, consultant, availability and dealer endpoints under the Fabrica/Lorneren
 * route, and does no work of its own beyond routing. Each action passes its bound arguments
 * straight to one module instance held in a field and wraps the returned value in a 200 response.
 * Every action catches any exception from the module and answers 400 with only the exception
 * message as the body. Some actions share a path and are told apart only by HTTP verb or by the
 * number of route segments.
 */
using System;
using System.Collections.Generic;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Lorneren.Modulo;
using MelveLin.DTO.Models.Fabrica.Lorneren;
using MelveLin.DTO.Responses.Mobile;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Fabrica.Lorneren
{
    [Route("Fabrica/Lorneren")]
    [ApiController]
    public partial class FabricaLornerenController : ControllerBase
    {
        /// <summary>
        /// ASP.NET Core creates a controller per request by default, so each request builds its own
        /// module instance, and the actions share nothing between requests through this field.
        /// </summary>
        DigitalAppointmentCenterModulo modulo = new DigitalAppointmentCenterModulo();

        private const string rota = "Fabrica/Lorneren";

        /// <summary>
        /// With ApiController, the list parameter is bound from the JSON request body, which is
        /// expected to be an array of requests.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("CadastroRevenda")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> CadastroRevenda(List<LornerenRequest> resultLorneren)
        {
            // The try block covers only the module call, so any failure inside the module surfaces
            // through the catch below.
            try
            {
                return Ok(modulo.CadastroRevenda(resultLorneren));
            }
            catch (Exception e)
            {
                // Only e.Message is returned, so the client never sees the exception type or stack
                // trace, and every failure, whatever its cause, looks like a bad request.
                return StatusCode(400, e.Message);
            }
        }

        /// <summary>
        /// This action and the next one both answer POST on Agendamentos; routing picks this one
        /// only when no further path segments follow.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("Agendamentos")]
        [ProducesResponseType(200, Type = typeof(List<ResponsePuts>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ResponsePuts>> EnvioAgendaConsultores(LornerenRequest request)
        {
            try
            {
                return Ok(modulo.EnvioAgendaConsultores(request));
            }
            catch (Exception e)
            {
                return StatusCode(400, e.Message);
            }
        }

        /// <summary>
        /// dealerCode, empresa and revenda come from the path, while itensPorPagina is not in the
        /// template and so is read from the query string. For example, POST
        /// Fabrica/Lorneren/Agendamentos/123/1/2?itensPorPagina=50 reaches this action. When the
        /// query key is absent, the string arrives as null.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("Agendamentos/{dealerCode}/{empresa}/{revenda}")]
        [ProducesResponseType(200, Type = typeof(ManterCheckinVWResponse))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ManterCheckinVWResponse> ConsultaPortalLorneren(long dealerCode, int empresa, int revenda, string itensPorPagina)
        {
            try
            {
                return Ok(modulo.ConsultaPortalLorneren(dealerCode, empresa, revenda, itensPorPagina));
            }
            catch (Exception e)
            {
                return StatusCode(400, e.Message);
            }
        }

        /// <summary>
        /// Método para obter os Consultores da Revenda
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("Consultores/{dealerCode}/{showAvailabilities}")]
        [ProducesResponseType(200, Type = typeof(ConsultantsGet))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ConsultantsGet> ConsultantesGET(int dealerCode, bool showAvailabilities = false)
        {
            // showAvailabilities is a route segment, so the caller supplies it in the path, for
            // example Consultores/10/true.
            try
            {
                return Ok(modulo.ConsultantesGET(dealerCode, showAvailabilities));
            }
            catch (Exception e)
            {
                return StatusCode(400, e.Message);
            }
        }

        /// <summary>
        /// Método para enviar os Consultores da Revenda
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("Consultores")]
        [ProducesResponseType(200, Type = typeof(List<ResponsePuts>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ResponsePuts>> Consultantes(LornerenRequest request)
        {
            // The request object comes from the JSON body, and the module's list of results is
            // returned unchanged.
            try
            {
                return Ok(modulo.Consultantes(request));
            }
            catch (Exception e)
            {
                return StatusCode(400, e.Message);
            }
        }

        /// <summary>
        /// Método para consultar Indisponibilidade da Revenda.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("Indisponibilidade/{dealerCode}")]
        [ProducesResponseType(200, Type = typeof(Indisponibilidade))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<Indisponibilidade> RegistrarIndisponibilidadeRevendaGET(int dealerCode, string consultantCode = null)
        {
            // consultantCode is read from the query string and stays null when omitted, so the
            // module receives only the dealer code.
            try
            {
                return Ok(modulo.RegistrarIndisponibilidadeRevendaGET(dealerCode, consultantCode));
            }
            catch (Exception e)
            {
                return StatusCode(400, e.Message);
            }
        }

        /// <summary>
        /// Método para registrar Indisponibilidade da Revenda.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("Indisponibilidade/{dealerCode}")]
        [ProducesResponseType(200, Type = typeof(ResponsePuts))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ResponsePuts> RegistrarIndisponibilidadeRevendaPOST(IndisponibilidadeRevenda model, int dealerCode)
        {
            // This shares its path with the GET above and is selected by the POST verb. The model
            // comes from the body and dealerCode from the path.
            try
            {
                return Ok(modulo.RegistrarIndisponibilidadeRevendaPOST(model, dealerCode));
            }
            catch (Exception e)
            {
                return StatusCode(400, e.Message);
            }
        }

        /// <summary>
        /// Método para alteração da indisponibilidade da Revenda.
        /// </summary>
        [AcceptVerbs("PUT")]
        [Route("Dealer/{dealerCode}")]
        [ProducesResponseType(200, Type = typeof(ResponsePuts))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ResponsePuts> DealerUpdate(DealerAvailabilities model, int dealerCode)
        {
            // This action and DealerGet share the Dealer/{dealerCode} path and are separated only
            // by PUT versus GET.
            try
            {
                return Ok(modulo.DealerUpdate(model, dealerCode));
            }
            catch (Exception e)
            {
                return StatusCode(400, e.Message);
            }
        }

        [AcceptVerbs("GET")]
        [Route("Dealer/{dealerCode}")]
        [ProducesResponseType(200, Type = typeof(Dealer))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<Dealer> DealerGet(int dealerCode)
        {
            try
            {
                return Ok(modulo.DealerGet(dealerCode));
            }
            catch (Exception e)
            {
                return StatusCode(400, e.Message);
            }
        }

        /// <summary>
        /// Método para consultar Indisponibilidade do Consultor.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("Availabilities/{dealerCode}")]
        [ProducesResponseType(200, Type = typeof(AvailabilitiesGet))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<AvailabilitiesGet> AvailabilitiesGet(int dealerCode, string consultantCode, DateTime? date)
        {
            // consultantCode and date come from the query string, and date is null when the key is
            // missing. If the date text cannot be parsed, ApiController returns an automatic 400
            // before this method runs.
            try
            {
                return Ok(modulo.AvailabilitiesGet(dealerCode, consultantCode, date));
            }
            catch (Exception e)
            {
                return StatusCode(400, e.Message);
            }
        }
    }
}
