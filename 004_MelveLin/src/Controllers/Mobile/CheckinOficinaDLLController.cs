/*
 * Exposes POST endpoints under the CheckinOficina route, each taking one request object and
 * returning the result of a module method for it with 200 OK. Most actions call the
 * CheckinOficinaDLLModulo held in a field, while BuscarServicos and BuscarPecas build a new
 * MobileCheckinOficinaModulo on each call. Each action wraps its call in the same try/catch: any
 * exception goes to ExceptionManager.RetornaMensagemDeErro, and the mapped value is returned with
 * the mapped status code. The actions share no state apart from that field, and within this
 * controller no action relies on another having run first.
 */
using MelveLin.DTO.Requests.Mobile;
using MelveLin.DTO.Responses.Mobile;
using MelveLin.ExceptionManager;
using MelveLin.Mobile.Modulo;
using CheckinOficinaDLLModulo = MelveLin.Oficina.CheckinOficina.CheckinOficinaDLLModulo;
using MelveLin.Utils;
using Microsoft.AspNetCore.Mvc;
using System;

namespace MelveLin.Controllers.Mobile
{
    /// <summary>
    /// With ApiController, each action's complex parameter is bound from the request body, and an
    /// invalid model state gets an automatic 400 response before the action body runs. Each action
    /// path is appended to the CheckinOficina prefix, as in CheckinOficina/BuscarPacotes.
    /// </summary>
    [Route("CheckinOficina")]
    [ApiController]
    public class CheckinOficinaDLLController : ControllerBase
    {
        /// <summary>
        /// Created together with the controller. ASP.NET Core builds a controller per request by
        /// default, so each request normally gets its own instance, used only by the action that
        /// request reaches.
        /// </summary>
        readonly CheckinOficinaDLLModulo checkinOficinaDLLModulo = new();

        /// <summary>
        /// The MethodGroup attributes tag the action with catalog group names. Actions in this
        /// controller carry either these three, only one of them, or, for BuscarPecas, none.
        /// </summary>
        [MethodGroup("Catalogo.Oficina.AgendamentoPremium")]
        [MethodGroup("Catalogo.Oficina.Oficina")]
        [MethodGroup("Catalogo.Oficina.OficinaPremium")]
        [HttpPost("BuscarServicos")]
        [ProducesResponseType(200, Type = typeof(BuscarServicosResponse))]
        [ProducesResponseType(400, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<BuscarServicosResponse> BuscarServicos(BuscarServicosRequest request)
        {
            // The try covers both building the module and running it, so a failure in either ends
            // in the catch below instead of escaping to the framework.
            try
            {
                // Unlike most actions here, this one does not use the field. It constructs a
                // MobileCheckinOficinaModulo for this single call, so nothing on that object
                // outlives the request.
                return Ok(new MobileCheckinOficinaModulo().BuscarServicos(request));
            }
            catch (Exception e)
            {
                var error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                // When the mapped error carries no status code, 500 is used. This matches the
                // documented BeltaroExceptionModel response.
                return StatusCode(error.StatusCode ?? 500, error.Value);
            }

        }

        [MethodGroup("Catalogo.Oficina.AgendamentoPremium")]
        [MethodGroup("Catalogo.Oficina.Oficina")]
        [MethodGroup("Catalogo.Oficina.OficinaPremium")]
        [HttpPost("BuscarPacotes")]
        [ProducesResponseType(200, Type = typeof(BuscarPacotesResponse))]
        [ProducesResponseType(400, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<BuscarPacotesResponse> BuscarPacotes(BuscarPacotesRequest request)
        {
            try
            {
                // This is the same pattern as the other field-based actions: whatever the module
                // returns becomes the 200 body.
                return Ok(checkinOficinaDLLModulo.BuscarPacotes(request));
            }
            catch (Exception e)
            {
                var error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                // The mapped status code is passed through when present. A mapping with StatusCode
                // 400 yields a 400 response with error.Value as the body, while a mapping with a
                // null StatusCode falls back to 500.
                return StatusCode(error.StatusCode ?? 500, error.Value);
            }
        }

        [MethodGroup("Catalogo.Oficina.AgendamentoPremium")]
        [MethodGroup("Catalogo.Oficina.Oficina")]
        [MethodGroup("Catalogo.Oficina.OficinaPremium")]
        [HttpPost("ManterCheckin")]
        [ProducesResponseType(200, Type = typeof(ManterCheckinResponse))]
        [ProducesResponseType(400, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ManterCheckinResponse> ManterCheckin(ManterCheckinRequest request)
        {
            try
            {
                return Ok(checkinOficinaDLLModulo.ManterCheckin(request));
            }
            catch (Exception e)
            {
                var error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(error.StatusCode ?? 500, error.Value);
            }
        }

        /// <summary>
        /// Only the OficinaPremium group is attached here, whereas BuscarPacotes above carries all
        /// three groups.
        /// </summary>
        [MethodGroup("Catalogo.Oficina.OficinaPremium")]
        [HttpPost("BuscarPacotesVW")]
        [ProducesResponseType(200, Type = typeof(BuscarPacotesVWResponse))]
        [ProducesResponseType(400, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<BuscarPacotesVWResponse> BuscarPacotesVW(BuscarPacotesVWRequest request)
        {
            try
            {
                return Ok(checkinOficinaDLLModulo.BuscarPacotesVW(request));
            }
            catch (Exception e)
            {
                var error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(error.StatusCode ?? 500, error.Value);
            }
        }

        /// <summary>
        /// This action and the next three carry only the AgendamentoPremium group. Their bodies
        /// follow the same call-and-map pattern as the rest.
        /// </summary>
        [MethodGroup("Catalogo.Oficina.AgendamentoPremium")]
        [HttpPost("BuscarVeiculo")]
        [ProducesResponseType(200, Type = typeof(BuscarVeiculoResponse))]
        [ProducesResponseType(400, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<BuscarVeiculoResponse> BuscarVeiculo(BuscarVeiculoRequest request)
        {
            try
            {
                return Ok(checkinOficinaDLLModulo.BuscarVeiculo(request));
            }
            catch (Exception e)
            {
                var error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(error.StatusCode ?? 500, error.Value);
            }
        }

        [MethodGroup("Catalogo.Oficina.AgendamentoPremium")]
        [HttpPost("ManterDadosVeiculo")]
        [ProducesResponseType(200, Type = typeof(ManterDadosVeiculoResponse))]
        [ProducesResponseType(400, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ManterDadosVeiculoResponse> ManterDadosVeiculo(ManterDadosVeiculoRequest request)
        {
            try
            {
                return Ok(checkinOficinaDLLModulo.ManterDadosVeiculo(request));
            }
            catch (Exception e)
            {
                var error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(error.StatusCode ?? 500, error.Value);
            }
        }

        [MethodGroup("Catalogo.Oficina.AgendamentoPremium")]
        [HttpPost("ManterDadosCliente")]
        [ProducesResponseType(200, Type = typeof(ManterDadosClienteResponse))]
        [ProducesResponseType(400, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ManterDadosClienteResponse> ManterDadosCliente(ManterDadosClienteRequest request)
        {
            try
            {
                return Ok(checkinOficinaDLLModulo.ManterDadosCliente(request));
            }
            catch (Exception e)
            {
                var error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(error.StatusCode ?? 500, error.Value);
            }
        }

        [MethodGroup("Catalogo.Oficina.AgendamentoPremium")]
        [HttpPost("CarregarCamposCheckin")]
        [ProducesResponseType(200, Type = typeof(CarregarCamposCheckinResponse))]
        [ProducesResponseType(400, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<CarregarCamposCheckinResponse> CarregarCamposCheckin(CarregarCamposCheckinRequest request)
        {
            try
            {
                return Ok(checkinOficinaDLLModulo.CarregarCamposCheckin(request));
            }
            catch (Exception e)
            {
                var error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(error.StatusCode ?? 500, error.Value);
            }
        }

        [MethodGroup("Catalogo.Oficina.AgendamentoPremium")]
        [MethodGroup("Catalogo.Oficina.Oficina")]
        [MethodGroup("Catalogo.Oficina.OficinaPremium")]
        [HttpPost("CarregarCamposCheckinVW")]
        [ProducesResponseType(200, Type = typeof(CarregarCamposCheckinVWResponse))]
        [ProducesResponseType(400, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<CarregarCamposCheckinVWResponse> CarregarCamposCheckinVW(CarregarCamposCheckinVWRequest request)
        {
            try
            {
                return Ok(checkinOficinaDLLModulo.CarregarCamposCheckinVW(request));
            }
            catch (Exception e)
            {
                var error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(error.StatusCode ?? 500, error.Value);
            }
        }

        [MethodGroup("Catalogo.Oficina.AgendamentoPremium")]
        [MethodGroup("Catalogo.Oficina.Oficina")]
        [MethodGroup("Catalogo.Oficina.OficinaPremium")]

        [HttpPost("ManterCheckinVW")]
        [ProducesResponseType(200, Type = typeof(ManterCheckinVWResponse))]
        [ProducesResponseType(400, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ManterCheckinVWResponse> ManterCheckinVW(ManterCheckinVWRequest request)
        {
            try
            {
                // The module is called with a second argument fixed to false, so this endpoint
                // gives callers no way to choose that value.
                return Ok(checkinOficinaDLLModulo.ManterCheckinVW(request, false));
            }
            catch (Exception e)
            {
                var error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(error.StatusCode ?? 500, error.Value);
            }
        }

        /// <summary>
        /// No MethodGroup attribute is attached to this action, unlike every other action in this
        /// controller.
        /// </summary>
        [HttpPost("BuscarPecas")]
        [ProducesResponseType(200, Type = typeof(BuscarPecasResponse))]
        [ProducesResponseType(400, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<BuscarPecasResponse> BuscarPecas(BuscarPecasRequest request)
        {
            try
            {
                // Like BuscarServicos, this action creates its own MobileCheckinOficinaModulo for
                // the call instead of using the field.
                return Ok(new MobileCheckinOficinaModulo().BuscarPecas(request));
            }
            catch (Exception e)
            {
                var error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(error.StatusCode ?? 500, error.Value);
            }
        }
    }
}
