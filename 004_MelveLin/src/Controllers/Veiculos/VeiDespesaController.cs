/*
 * Exposes list, fetch, create, update and delete operations on VeiDespesa records as HTTP
 * endpoints under Veiculos/VeiDespesa. Each action hands its input straight to one shared
 * VeiDespesaModulo and returns the module's result with status 200. Every action catches any
 * exception and turns it into a status code and body through
 * ExceptionManager.RetornaMensagemDeErro, with 500 as the fallback when no code comes back. The
 * single-record read is a POST, so its key travels in the request body, while deletion takes its
 * three key parts from the route.
 */
using System;
using System.Collections.Generic;
using MelveLin.Application.Veiculos;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;

namespace MelveLin.Controllers.Veiculos
{
    [Route("Veiculos/VeiDespesa")]
    [ApiController]
    public class VeiDespesaController : ControllerBase
    {
        private const string rota = "Veiculos/VeiDespesa";
        /// <summary>
        /// Created together with the controller, so each controller instance works through its own
        /// module object, and all five actions below call it.
        /// </summary>
        private readonly VeiDespesaModulo modulo = new VeiDespesaModulo();

        [HttpGet]
        [Route("Lista/{Empresa}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(List<VeiDespesaModel>))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<VeiDespesaModel>> ListaRegistrosVeiDespesa(int Empresa)
        {
            try
            {
                return Ok(modulo.ObterListaVeiDespesa(Empresa));
            }
            catch (Exception ex)
            {
                var returnErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // The error object's StatusCode may be null, and the null-coalescing fallback then
                // reports the failure as 500 with the error's Value as the body.
                return StatusCode(returnErro.StatusCode ?? 500, returnErro.Value);
            }
        }
        [HttpPost]
        [Route("ObtemRegistro")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(VeiDespesaModel))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<VeiDespesaModel> ObtemRegistroVeiDespesa(VeiDespesaBaseModel Identificador)
        {
            try
            {
                // The key is bound from the request body as a VeiDespesaBaseModel, so callers POST
                // the identifying fields as JSON instead of placing them in the URL.
                return Ok(modulo.ObterRegistroVeiDespesa(Identificador));
            }
            catch (Exception ex)
            {
                var returnErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(returnErro.StatusCode ?? 500, returnErro.Value);
            }
        }
        [HttpPost]
        [Route("CriaRegistro")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> CriaRegistroVeiDespesa(VeiDespesaModel Registro)
        {
            try
            {
                // Whatever string the module returns for the new record goes back unchanged as the
                // 200 body.
                return Ok(modulo.CriaRegistroVeiDespesa(Registro));
            }
            catch (Exception ex)
            {
                var returnErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(returnErro.StatusCode ?? 500, returnErro.Value);
            }
        }

        [HttpPut]
        [Route("AlteraRegistro")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlteraRegistroVeiDespesa(VeiDespesaEstruturaUpdateModel Registro)
        {
            try
            {
                // The update wrapper is split into the replacement data and the identifier of the
                // row to change, and the module receives them in that order, new data first.
                return Ok(modulo.AlteraRegistroVeiDespesa(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro));
            }
            catch (Exception ex)
            {
                var returnErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(returnErro.StatusCode ?? 500, returnErro.Value);
            }
        }
        [HttpDelete]
        [Route("ExcluiRegistro/{Empresa}/{Revenda}/{Despesa}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ExcluiRegistroVeiDespesa(int Empresa, int Revenda, int Despesa)
        {
            try
            {
                // The route segments bind by name to Empresa, Revenda and Despesa, and with
                // ApiController a segment that is not an integer is answered with 400 before this
                // body runs.
                return Ok(modulo.ExcluiRegistroVeiDespesa(Empresa, Revenda, Despesa));
            }
            catch (Exception ex)
            {
                var returnErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(returnErro.StatusCode ?? 500, returnErro.Value);
            }
        }
    }
}
