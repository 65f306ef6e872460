/*
 * Handles one POST route, CentralAgendamentos/AgendaVendaPerdida, which passes the posted model to
 * a CentralAgendamentosModulo and returns the module's result with 200. An exception is mapped by
 * ExceptionManager to a status code and body, with 500 as the fallback.
 */
using MelveLin.Application.Veiculos;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;

namespace MelveLin.Controllers.Veiculos {
    [Route("CentralAgendamentos")]
    [ApiController]
    public class CentralAgendamentosController : ControllerBase {

        /// <summary>
        /// The module is created along with the controller, and every call to this controller
        /// instance uses it.
        /// </summary>
        private readonly CentralAgendamentosModulo CentralAgendamentosModulo = new CentralAgendamentosModulo();

        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [AcceptVerbs("POST")]
        [Route("AgendaVendaPerdida")]
        public ActionResult<string> AgendaVendaPerdida(CentralAgendamentosModel model) {
            try {
                var registro = CentralAgendamentosModulo.AgendaVendaPerdida(model);
                return Ok(registro);
            }
            catch (Exception ex) {
                var mensagem = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // A null StatusCode becomes 500; otherwise the message's own code and Value are
                // sent.
                return StatusCode((int)(mensagem.StatusCode ?? 500), mensagem.Value);
            }
        }

    }
}
