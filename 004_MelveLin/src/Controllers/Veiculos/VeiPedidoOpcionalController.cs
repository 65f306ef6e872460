/*
 * Exposes HTTP endpoints to list, read, create, update and delete VeiPedidoOpcional records, each
 * action passing its bound arguments to one VeiPedidoOpcionalModulo call and returning the result
 * with status 200. Every action wraps that call in the same try/catch. Any exception goes to
 * ExceptionManager.RetornaMensagemDeErro, whose ObjectResult supplies the status code and body of
 * the error response. The only thing the actions share is the module instance held by the
 * controller.
 */
using System;
using System.Collections.Generic;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Veiculo.Modulo;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Veiculos
{
    [Route("VeiPedidoOpcional")]
    [ApiController]
    public class VeiPedidoOpcionalController : ControllerBase
    {
        /// <summary>
        /// Built along with the controller, and ASP.NET Core activates a new controller per request
        /// by default, so each request normally works with its own module instance.
        /// </summary>
        private readonly VeiPedidoOpcionalModulo modulo = new VeiPedidoOpcionalModulo();

        private const string rota = "VeiPedidoOpcional";

        /// <summary>
        /// Lists the records of one company taken from the URL, e.g. GET
        /// VeiPedidoOpcional/ListarVeiPedidoOpcional/3 passes Empresa = 3 to the module.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("ListarVeiPedidoOpcional/{Empresa}")]
        [ProducesResponseType(200, Type = typeof(List<VeiPedidoOpcionalModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<VeiPedidoOpcionalModel>> ListaRegistrosVeiPedidoOpcional(int Empresa)
        {
            try
            {
                return Ok(modulo.ObterListaVeiPedidoOpcional(Empresa));
            }
            catch (Exception ex)
            {
                // The mapper decides the HTTP status: when its ObjectResult has no StatusCode, 500
                // is used, and its Value becomes the body, so the 412 and 500 responses declared
                // above depend on what the mapper returns.
                ObjectResult exc = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exc.StatusCode ?? 500, exc.Value);
            }
        }
        /// <summary>
        /// The lookup key arrives in the POST body as a VeiPedidoOpcionalBaseModel rather than as
        /// URL segments.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("ObtemRegistro")]
        [ProducesResponseType(200, Type = typeof(VeiPedidoOpcionalModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<VeiPedidoOpcionalModel> ObtemRegistroVeiPedidoOpcional(VeiPedidoOpcionalBaseModel Identificador)
        {
            try
            {
                return Ok(modulo.ObterRegistroVeiPedidoOpcional(Identificador));
            }
            catch (Exception ex)
            {
                ObjectResult exc = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exc.StatusCode ?? 500, exc.Value);
            }
        }
        [AcceptVerbs("POST")]
        [Route("CriarVeiPedidoOpcional")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> CriaRegistroVeiPedidoOpcional(VeiPedidoOpcionalModel Registro)
        {
            try
            {
                return Ok(modulo.CriaRegistroVeiPedidoOpcional(Registro));
            }
            catch (Exception ex)
            {
                ObjectResult exc = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exc.StatusCode ?? 500, exc.Value);
            }
        }

        [AcceptVerbs("PUT")]
        [Route("AlteraVeiPedidoOpcional")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlteraRegistroVeiPedidoOpcional(VeiPedidoOpcionalEstruturaUpdateModel Registro)
        {
            try
            {
                // The update body carries the new values and the key of the target record as two
                // separate properties, passed to the module in that order: new data first,
                // identifier second.
                return Ok(modulo.AlteraRegistroVeiPedidoOpcional(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro));
            }
            catch (Exception ex)
            {
                ObjectResult exc = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exc.StatusCode ?? 500, exc.Value);
            }
        }
        /// <summary>
        /// A record is addressed by four path segments, e.g. DELETE
        /// VeiPedidoOpcional/ExcluiRegistro/1/250/ABC/7 binds Empresa 1, Pedido 250, Modelo "ABC",
        /// Opcional 7; Modelo is the only text key.
        /// </summary>
        [AcceptVerbs("DELETE")]
        [Route("ExcluiRegistro/{Empresa}/{Pedido}/{Modelo}/{Opcional}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ExcluiRegistroVeiPedidoOpcional(int Empresa, int Pedido, string Modelo, int Opcional)
        {
            try
            {
                return Ok(modulo.ExcluiRegistroVeiPedidoOpcional(Empresa, Pedido, Modelo, Opcional));
            }
            catch (Exception ex)
            {
                ObjectResult exc = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exc.StatusCode ?? 500, exc.Value);
            }
        }
    }
}
