/*
 * Lists, updates and deletes CSS templates under Geral/Template/CSS, sending each operation to one
 * GerTemplateCssModulo. Every action records the request with CNPUtils.GravaLogRequest on both
 * success and failure. Each log call passes the full display URL, the request payload or null, and
 * the serialized result or the exception message. Failures are mapped by
 * ExceptionManager.RetornaMensagemDeErro, and its status code is reused, or 500 when it has none.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.Geral;
using MelveLin.ExceptionManager;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Http.Extensions;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;

namespace MelveLin.Controllers.Geral
{
    [Route("Geral/Template/CSS")]
    [ApiController]
    public class GerTemplateCssController : ControllerBase
    {
        readonly GerTemplateCssModulo modulo = new GerTemplateCssModulo();

        /// <summary>
        /// Retorna a lista de template CSS
        /// </summary>
        [ProducesResponseType(200, Type = typeof(List<GerTemplateCssModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [AcceptVerbs("GET")]
        [Route("")]
        public ActionResult<List<GerTemplateCssModel>> ObtemLista()
        {
            try
            {
                var retorno = modulo.ObterLista();
                // The log is written before the return, so the whole serialized list is recorded.
                // A GET has no body, hence the null request argument.
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), null, JsonConvert.SerializeObject(retorno), "", "log", false);
                return Ok(retorno);
            }
            catch (Exception ex)
            {
                ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // The logged text is the raw exception message, not the mapped response body.
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), null, ex.Message, "", "log", false);
                return StatusCode(erro.StatusCode ?? StatusCodes.Status500InternalServerError, erro.Value);
            }
        }



        /// <summary>
        /// Atualiza o template CSS
        /// </summary>
        /// <param name="parametros">Parametros CSS</param>
        [ProducesResponseType(200, Type = typeof(int))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [AcceptVerbs("POST")]
        [Route("")]
        public ActionResult<int> Atualizar(GerTemplateCssModel parametros)
        {
            try
            {
                // GET and this POST share the empty route and differ only by verb. The int the
                // module returns is both logged as text and sent back.
                var retorno = modulo.Atualizar(parametros);
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), JsonConvert.SerializeObject(parametros), retorno.ToString(), "", "log", false);
                return Ok(retorno);
            }
            catch (Exception ex)
            {
                ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), JsonConvert.SerializeObject(parametros), ex.Message, "", "log", false);
                return StatusCode(erro.StatusCode ?? StatusCodes.Status500InternalServerError, erro.Value);
            }
        }

        /// <summary>
        /// Exclui o template CSS.
        /// </summary>
        [ProducesResponseType(200, Type = typeof(bool))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [AcceptVerbs("DELETE")]
        [Route("{Id}")]
        public ActionResult<bool> Deleta(int Id)
        {
            try
            {
                modulo.Deleta(Id);
                // Id comes from the path: DELETE Geral/Template/CSS/7 binds Id to 7, which is then
                // logged as the request payload.
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), Id.ToString(), "True", "", "log", false);
                // The response is always true on success. A failed delete goes to the catch block
                // instead of returning false.
                return Ok(true);

            }
            catch (Exception ex)
            {
                ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), Id.ToString(), ex.Message, "", "log", false);
                return StatusCode(erro.StatusCode ?? StatusCodes.Status500InternalServerError, erro.Value);
            }
        }
    }
}
