/*
 * Exposes two POST endpoints under ConsultaEstoque: one loads stock query filters and one fetches
 * vehicles. Both hand the bound request to a ConsultaEstoqueDLLModulo held in a field and return
 * its result with 200 OK. Exceptions from either call are mapped by
 * ExceptionManager.RetornaMensagemDeErro into a body and a status code, with 500 used when the
 * mapping gives none.
 */
using MelveLin.DTO.Requests.Mobile;
using MelveLin.DTO.Responses.Mobile;
using MelveLin.ExceptionManager;
using MelveLin.Mobile.Modulo;
using MelveLin.Utils;
using Microsoft.AspNetCore.Mvc;
using System;

namespace MelveLin.Controllers.Mobile
{
    [Route("ConsultaEstoque")]
    [ApiController]
    public class ConsultaEstoqueDLLController : ControllerBase
    {
        /// <summary>
        /// There is one module instance per controller, and ASP.NET Core by default creates a
        /// controller per request, so by default this instance is not shared across requests.
        /// </summary>
        private ConsultaEstoqueDLLModulo moduloConsultaEstoqueDLL = new ConsultaEstoqueDLLModulo();

        [MethodGroup("Catalogo.Veiculos.GestaoShowRoom")]
        [MethodGroup("Catalogo.Veiculos.GestaoShowRoomPremium")]
        [HttpPost("CarregarFiltrosConsultaEstoque")]
        [ProducesResponseType(200, Type = typeof(CarregarFiltrosConsultaEstoqueResponse))]
        [ProducesResponseType(400, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<CarregarFiltrosConsultaEstoqueResponse> CarregarFiltrosConsultaEstoque(CarregarFiltrosConsultaEstoqueRequest request)
        {
            try
            {
                return Ok(moduloConsultaEstoqueDLL.CarregarFiltrosConsultaEstoque(request));
            }
            catch (Exception e)
            {
                var error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                // Both actions end the same way: a mapped StatusCode of 404 gives a 404 response,
                // and a null one gives 500.
                return StatusCode(error.StatusCode ?? 500, error.Value);
            }

        }

        [MethodGroup("Catalogo.Veiculos.GestaoShowRoom")]
        [MethodGroup("Catalogo.Veiculos.GestaoShowRoomPremium")]
        [HttpPost("BuscarVeiculos")]
        [ProducesResponseType(200, Type = typeof(BuscarVeiculosResponse))]
        [ProducesResponseType(400, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<BuscarVeiculosResponse> BuscarVeiculos(BuscarVeiculosRequest request)
        {
            try
            {
                return Ok(moduloConsultaEstoqueDLL.BuscarVeiculos(request));
            }
            catch (Exception e)
            {
                var error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(error.StatusCode ?? 500, error.Value);
            }
        }
    }
}
