/*
 * Serves three lookup endpoints that share one route prefix. Each action creates a new module
 * object, makes one query call and returns the result with status 200. The actions share no state,
 * so they can be called in any order. Any exception is passed to ExceptionManager, and its result
 * supplies both the status code and the response body, so every endpoint reports failures the same
 * way.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Responses.Geral;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Pecas.Modulos;
using Microsoft.AspNetCore.Mvc;
using MelveLin.Infra.Atributos;


namespace MelveLin.Controllers.Pecas.Transacoes
{
    [Route("Pecas/Transacoes/AjusteIndividualInventario")]
    [ApiController]
    public partial class AjusteIndividualInventarioController : MelveLinControllerBase<AjusteIndividualInventarioController>
    {
        /// <summary>
        /// POST lets the filter object arrive in the request body; under ApiController, a complex
        /// parameter like this one binds from the body.
        /// </summary>
        [HttpPost]
        [Route("RetornaTipoTransacao")]
        [ProducesResponseType(200, Type = typeof(List<ComboFatTipoTransacao>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ComboFatTipoTransacao>> RetornaTipoTransacao(ConsultaTransacaoLitigioRequest request)
        {
            try
            {
                var retorno = new FatTipoTransacaoModulo().ConsultaTransacaoLitigio(request);
                return Ok(retorno);
            }
            catch(Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // StatusCode is nullable; when the mapper leaves it unset, the error is sent with
                // status 500.
                return StatusCode(erro.StatusCode.GetValueOrDefault(500), erro.Value);
            }
        }

        [HttpGet]
        [Route("RetornaViaTransporte")]
        [ProducesResponseType(200, Type = typeof(List<ComboFatViaTransporte>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ComboFatViaTransporte>> RetornaViaTransporte()
        {
            try
            {
                var retorno = new FatViaTransporteModulo().ComboFatViaTransporte();
                return Ok(retorno);
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode.GetValueOrDefault(500), erro.Value);
            }
        }

        /// <summary>
        /// Both segments bind to int, so a non-numeric segment fails binding and ApiController
        /// answers 400 before the action runs.
        /// </summary>
        [HttpGet]
        [Route("RetornaDepartamento/{empresa}/{revenda}")]
        [ProducesResponseType(200, Type = typeof(List<ComboFatViaTransporte>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ComboFatViaTransporte>> RetornaDepartamento(int empresa, int revenda)
        {
            try
            {
                // The two route values go straight to the module as its filter, with no range
                // check here.
                var retorno = new GerDepartamentoModulo().ComboGerDepartamento(empresa, revenda);
                return Ok(retorno);
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode.GetValueOrDefault(500), erro.Value);
            }
        }
    }
}
