/*
 * Exposes two endpoints that pass their input to a new OfiControleDeTesteModulo and return its
 * result with status 200. The GET takes a company and a dealer code from the route, and the POST
 * takes a request body. Both methods handle errors in the same way. Any exception goes to
 * ExceptionManager.RetornaMensagemDeErro, and the status code and value it returns become the
 * response.
 */
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Oficina.Modulo;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Oficina
{
    /// <summary>
    /// Api que cuida das funcionalidades de ControleDeTeste
    /// </summary>
    [ApiController]
    [Route("Oficina/OfiControleDeTeste")]
    public class OfiControleDeTesteController : ControllerBase
    {
        /// <summary>
        /// Método que busca os inputs visíveis na tela com base na configuração da revenda
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <returns></returns>
        [HttpGet("ObterInputVisiveis/{empresa}/{revenda}")]
        [ProducesResponseType(200, Type = typeof(ControleDeTesteInputs))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ControleDeTesteInputs> ObterInputVisiveis(int empresa, int revenda)
        {
            try
            {
                // A new module is built on every call, so this method keeps no module state
                // between requests.
                OfiControleDeTesteModulo modulo = new OfiControleDeTesteModulo();
                return Ok(modulo.ObterInputVisiveis(empresa, revenda));
            }
            catch (Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                // When the mapped result has no status code, the ?? operator falls back to 500. A
                // mapped code such as 412 is passed through unchanged.
                return this.StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }
        
        /// <summary>
        /// Método que consulta os controles de teste
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [HttpPost("ConsultaControleDeTeste")]
        [ProducesResponseType(200, Type = typeof(ConsultaControleDeTesteResult))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ConsultaControleDeTesteResult> ConsultaControleDeTeste(ConsultaControleDeTesteRequest request)
        {
            try
            {
                OfiControleDeTesteModulo modulo = new OfiControleDeTesteModulo();
                // The request body is handed to the module as it arrives, and this method does no
                // checking of its own.
                return Ok(modulo.ConsultaControleDeTeste(request));
            }
            catch (Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                // This uses the same mapping as the GET, so a missing status code becomes 500 here
                // too.
                return this.StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

    }
}
