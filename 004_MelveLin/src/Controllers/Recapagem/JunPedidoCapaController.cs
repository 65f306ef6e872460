/*
 * Serves HTTP endpoints under Recapagem/JunPedidoCapa that list, fetch, create and update
 * JunPedidoCapa records and change a record's send status. Every action forwards its bound values
 * to the controller's JunPedidoCapaModulo and returns the module's result with status 200. Any
 * exception is turned by ExceptionManager.RetornaMensagemDeErro into a status and body, with 500
 * used when that result has no status. The actions hold no state besides the module and can be
 * called in any order.
 */
using System;
using System.Collections.Generic;
using MelveLin.DTO.Models.Recapagem;
using MelveLin.ExceptionManager;
using MelveLin.Recapagem.Modulos;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Recapagem
{

    [Route("Recapagem/JunPedidoCapa")]
    [ApiController]
    public class JunPedidoCapaController : ControllerBase
    {
        private const string rota = "Recapagem/JunPedidoCapa";
        /// <summary>
        /// The module is created per controller instance, which by default in ASP.NET Core means
        /// one per request, so no module state carries between calls.
        /// </summary>
        readonly JunPedidoCapaModulo modulo = new JunPedidoCapaModulo();


        /// <summary>
        /// Empresa and Revenda come from path segments; for example, "Lista/1/4" calls
        /// ObterListaJunPedidoCapa(1, 4). Under default [ApiController] handling, a non-integer
        /// segment fails binding and returns 400 before the try block is reached.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("Lista/{Empresa}/{Revenda}")]
        [ProducesResponseType(typeof(List<JunPedidoCapaModel>), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<JunPedidoCapaModel>> ListaRegistrosJunPedidoCapa(int Empresa, int Revenda)
        {
            try
            {
                return Ok(modulo.ObterListaJunPedidoCapa(Empresa, Revenda));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// The identifier is a complex type, so [ApiController] reads it from the JSON body of this
        /// POST rather than from the route.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("ObtemRegistro")]
        [ProducesResponseType(typeof(JunPedidoCapaModel), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<JunPedidoCapaModel> ObtemRegistroJunPedidoCapa(JunPedidoCapaBaseModel Identificador)
        {
            try
            {
                return Ok(modulo.ObterRegistroJunPedidoCapa(Identificador));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("CriaRegistro")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> CriaRegistroJunPedidoCapa(JunPedidoCapaModel Registro)
        {
            try
            {
                return Ok(modulo.CriaRegistroJunPedidoCapa(Registro));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // Whatever status the exception manager chooses is sent as is, so a 412 or any
                // other code can reach the client here. Only a null status falls back to 500.
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [AcceptVerbs("PUT")]
        [Route("AlteraRegistro")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> AlteraRegistroJunPedidoCapa(JunPedidoCapaEstruturaUpdateModel Registro)
        {
            try
            {
                // New values go first and the record key second. A null wrapper fails while its
                // properties are read, which happens inside the try and so ends in the catch
                // below.
                return Ok(modulo.AlteraRegistroJunPedidoCapa(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }



        /// <summary>
        /// All four inputs come from the path, with the status value as the last segment. For
        /// example, "AtualizaStatusEnvio/1/4/55/X" calls the module with (1, 4, 55, "X").
        /// </summary>
        [AcceptVerbs("PUT")]
        [Route("AtualizaStatusEnvio/{Empresa}/{Revenda}/{Pedido}/{StatusEnvioAlvodor}")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> AtualizaStatusEnvioJunPedidoCapa(int Empresa, int Revenda, int Pedido, string StatusEnvioAlvodor)
        {
            try
            {
                // The string the module returns becomes the 200 body, as with the other write
                // endpoints in this controller.
                return Ok(modulo.AtualizaStatusEnvioJunPedidoCapa(Empresa, Revenda, Pedido, StatusEnvioAlvodor));
            }
            catch (Exception ex)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }


    }
}
