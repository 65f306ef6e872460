/*
 * Exposes four POST endpoints under AvaliacaoSeminovo, each forwarding its request body to one
 * method of an AvaliacaoSeminovoDLLModulo held by the controller and returning that method's
 * result as 200. BuscarAvaliacaoSeminovo carries both method-group attributes, while the other
 * three carry only the Premium one. Every action catches any exception and converts it through
 * ExceptionManager.RetornaMensagemDeErro into a status code and body, with 500 as the default. The
 * module field is the only state the actions share.
 */
using System;
using MelveLin.DTO.Requests.Mobile;
using MelveLin.DTO.Responses.Mobile;
using MelveLin.ExceptionManager;
using MelveLin.Mobile.Modulo;
using MelveLin.Utils;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Mobile
{
    [Route("AvaliacaoSeminovo")]
    [ApiController]
    public class AvaliacaoSeminovoDLLController : ControllerBase
    {
        /// <summary>
        /// The fully qualified type is the same class imported from MelveLin.Mobile.Modulo. The
        /// instance is built when the controller is constructed, which by default happens once per
        /// request.
        /// </summary>
        private MelveLin.Mobile.Modulo.AvaliacaoSeminovoDLLModulo avaliacaoSeminovoDLLModulo = new AvaliacaoSeminovoDLLModulo();

        [MethodGroup("Catalogo.Veiculos.GestaoShowRoom")]
        [MethodGroup("Catalogo.Veiculos.GestaoShowRoomPremium")]
        [HttpPost("BuscarAvaliacaoSeminovo")]
        [ProducesResponseType(typeof(BuscarAvaliacaoSeminovoResponse), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(string), StatusCodes.Status400BadRequest)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<BuscarAvaliacaoSeminovoResponse> BuscarAvaliacaoSeminovo(BuscarAvaliacaoSeminovoRequest request)
        {
            try
            {
                // The request is read from the JSON body, because [ApiController] infers body
                // binding for complex parameters.
                return Ok(avaliacaoSeminovoDLLModulo.BuscarAvaliacaoSeminovo(request));
            }
            catch (Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                // The ProducesResponseType attributes only describe the API; the body actually
                // sent here is whatever result.Value holds.
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [MethodGroup("Catalogo.Veiculos.GestaoShowRoomPremium")]
        [HttpPost("CarregarCamposAvaliacaoSeminovo")]
        [ProducesResponseType(typeof(CarregarCamposAvaliacaoSeminovoResponse), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(string), StatusCodes.Status400BadRequest)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<CarregarCamposAvaliacaoSeminovoResponse> CarregarCamposAvaliacaoSeminovo(CarregarCamposAvaliacaoSeminovoRequest request)
        {
            try
            {
                // Whatever the module returns for the field-loading call is passed through
                // unchanged.
                return Ok(avaliacaoSeminovoDLLModulo.CarregarCamposAvaliacaoSeminovo(request));
            }
            catch (Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [MethodGroup("Catalogo.Veiculos.GestaoShowRoomPremium")]
        [HttpPost("ManterPedidoAvaliacaoSeminovo")]
        [ProducesResponseType(typeof(ManterPedidoAvaliacaoSeminovoResponse), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(string), StatusCodes.Status400BadRequest)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<ManterPedidoAvaliacaoSeminovoResponse> ManterPedidoAvaliacaoSeminovo(ManterPedidoAvaliacaoSeminovoRequest request)
        {
            try
            {
                return Ok(avaliacaoSeminovoDLLModulo.ManterPedidoAvaliacaoSeminovo(request));
            }
            catch (Exception e)
            {
                // This uses the same fallback as the other actions: a missing StatusCode becomes
                // 500.
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Clients call the ManterAvaliacaoSeminovo route template. The C# method name
        /// ManterAvaliacaoSeminovoResponse only matters to code that refers to the action by name,
        /// such as URL generation.
        /// </summary>
        [MethodGroup("Catalogo.Veiculos.GestaoShowRoomPremium")]
        [HttpPost("ManterAvaliacaoSeminovo")]
        [ProducesResponseType(typeof(ManterAvaliacaoSeminovoResponse), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(string), StatusCodes.Status400BadRequest)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<ManterAvaliacaoSeminovoResponse> ManterAvaliacaoSeminovoResponse(ManterAvaliacaoSeminovoRequest request)
        {
            try
            {
                // The module method is ManterAvaliacaoSeminovo, even though the action method
                // carries a different name.
                return Ok(avaliacaoSeminovoDLLModulo.ManterAvaliacaoSeminovo(request));
            }
            catch (Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }
    }
}
