/*
 * Lists and updates HTML templates and returns the macros valid for a template, under
 * Geral/Template/HTML. Listing and updating go through one GerTemplateHtmlModulo, while the macros
 * come from the static TemplateHTMLBase.ObtemMacros. Each action logs the display URL, the request
 * payload and the result or exception message through CNPUtils.GravaLogRequest, on success and on
 * failure alike. Errors are mapped by ExceptionManager.RetornaMensagemDeErro, reusing its status
 * code, or 500 when it has none.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.Geral;
using MelveLin.Utils;
using MelveLin.ExceptionManager;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Http.Extensions;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;

namespace MelveLin.Controllers.Geral
{
    [Route("Geral/Template/HTML")]
    [ApiController]
    public class GerTemplateHtmlController : ControllerBase
    {
        readonly GerTemplateHtmlModulo modulo = new GerTemplateHtmlModulo();

        /// <summary>
        /// Retorna a lista de template html
        /// </summary>
        [ProducesResponseType(200, Type = typeof(List<GerTemplateHtmlConsultaModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [AcceptVerbs("GET")]
        [Route("")]
        public ActionResult<List<GerTemplateHtmlConsultaModel>> ObtemLista()
        {
            try
            {
                // The list is serialized twice: once into the log and once by the framework for
                // the response.
                var retorno = modulo.ObterLista(true);
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), null, JsonConvert.SerializeObject(retorno), "", "log", false);
                return Ok(retorno);
            }
            catch (Exception ex)
            {
                ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), null, ex.Message, "", "log", false);
                return StatusCode(erro.StatusCode ?? StatusCodes.Status500InternalServerError, erro.Value);
            }
        }



        /// <summary>
        /// Atualiza o template HTML
        /// </summary>
        /// <param name="parametros">Parametros HTML</param>
        [ProducesResponseType(200, Type = typeof(bool))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [AcceptVerbs("POST")]
        [Route("")]
        public ActionResult<bool> Atualizar(GerTemplateHtmlModel parametros)
        {
            try
            {
                // Any value the module returns is not used. The action logs and returns the fixed
                // value true once the call completes without throwing.
                modulo.Atualizar(parametros);
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), JsonConvert.SerializeObject(parametros), "True", "", "log", false);
                return Ok(true);
            }
            catch (Exception ex)
            {
                ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // The payload is serialized again in the catch, so the log shows the request that
                // failed next to the exception message.
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), JsonConvert.SerializeObject(parametros), ex.Message, "", "log", false);
                return StatusCode(erro.StatusCode ?? StatusCodes.Status500InternalServerError, erro.Value);
            }
        }



        /// <summary>
        /// Obtem as macros válidas do template.
        /// </summary>
        [ProducesResponseType(200, Type = typeof(object))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [AcceptVerbs("GET")]
        [Route("Macros/{Id}")]
        public ActionResult<object> ObtemMacros(int Id)
        {
            try
            {
                // This skips the module field. The id comes from the path, so GET
                // Geral/Template/HTML/Macros/3 asks for the macros of template 3. The declared
                // type is object, so the shape of the result is set by TemplateHTMLBase.
                var retorno = TemplateHTMLBase.ObtemMacros(Id);
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), Id.ToString(), JsonConvert.SerializeObject(retorno), "", "log", false);
                return Ok(retorno);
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
