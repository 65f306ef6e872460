/*
 * Exposes three POST actions under the Veiculos/Atualizacao prefix that pass the request body to a
 * CalculoCustoVeiculoModulo and return its result. Each action builds a new module instance, so no
 * module state carries from one call to the next. Any exception is turned into a status code and
 * body by ExceptionManager, with 500 used when it supplies no code.
 */
using ClosedXML.Excel;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Veiculo.Modulo;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;

namespace MelveLin.Controllers.Veiculos {
    /// <summary>
    /// The class route is joined to each action's own Route, so the grid action is reached at
    /// Veiculos/Atualizacao/RetornaDadosGridSituacao.
    /// </summary>
    [Route("Veiculos/Atualizacao")]
    [ApiController]
    public class CalculoCustoVeiculoController : ControllerBase {

        [AcceptVerbs("POST")]
        [Route("RetornaDadosGridSituacao")]
        [ProducesResponseType(200, Type = typeof(global::MelveLin.Utils.CNPComponentes.SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<global::MelveLin.Utils.CNPComponentes.SelRegistro> RetornaDadosGrid(SelRegistroGridSituacao request) {
            try {
                // The module only builds the SelRegistro from the request; execute() must run on
                // it before Ok, so the client gets the object after execute has acted on it.
                var selRegistro = new CalculoCustoVeiculoModulo().RetornaDadosGrid(request);
                selRegistro.execute();
                return Ok(selRegistro);
            }
            catch (System.Exception ex) {
                var mensagem = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // When the error message carries no status code, the `??` falls back to 500; a
                // message with StatusCode 412 is returned as 412 with its Value as the body.
                return StatusCode(mensagem.StatusCode ?? 500, mensagem.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("ExecutarClick")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> Executar(ExecutarRequest request) {
            try
            {
                var retorno = new CalculoCustoVeiculoModulo().Executar(request);
                return Ok(retorno);
            }
            catch (System.Exception ex)
            {
                var mensagem = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(mensagem.StatusCode ?? 500, mensagem.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("RetornaResultados")]
        [ProducesResponseType(200, Type = typeof(List<RetornaDadosVeiVeiculo>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<RetornaDadosVeiVeiculo>> RetornaDadosResultado(ExecutarRequest request) {
            try
            {
                var retorno = new CalculoCustoVeiculoModulo().RetornaDadosResultado(request);
                return Ok(retorno);
            }
            catch (System.Exception ex)
            {
                var mensagem = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(mensagem.StatusCode ?? 500, mensagem.Value);
            }
        }

    }
}
