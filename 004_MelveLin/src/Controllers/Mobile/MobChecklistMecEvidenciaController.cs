/*
 * Accepts a multipart/form-data POST with a mechanic checklist evidence record and hands it to a
 * module for insertion. The form fields and uploaded files are first combined into one request
 * model. The module's response is returned with status 200. Every call is logged, on success and
 * on failure. Any exception is mapped by the exception manager to a status code and body.
 */
using MelveLin.DTO.Models.Mobile;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Mobile.Modulo;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Extensions;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace MelveLin.Controllers.Mobile
{
    [Route("Mobile/Checklist/Mecanico/Evidencia")]
    [ApiController]
    public class MobChecklistMecEvidenciaController : ControllerBase
    {
        /// <summary>
        /// One module instance is created with each controller instance, and the Insere action uses
        /// it.
        /// </summary>
        private MobChecklistMecEvidenciaModulo modulo = new MobChecklistMecEvidenciaModulo();

        [ProducesResponseType(200, Type = typeof(MobChecklistMecEvidenciaResponse))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost]
        [Route("")]
        [Consumes("multipart/form-data")]
        public async Task<ActionResult<MobChecklistMecEvidenciaResponse>> Insere()
        {
            try
            {
                IFormCollection form = Request.Form;
                // Form fields are flattened into a dictionary and passed with the uploaded files
                // so the conversion builds a single model; a conversion failure lands in the catch
                // block.
                MobChecklistMecEvidenciaRequestModel request = FuncoesGerais.ConvertRequestModel<MobChecklistMecEvidenciaRequestModel>(CNPUtils.getDictionary(form), form.Files.ToList());
                MobChecklistMecEvidenciaResponse response = await this.modulo.Insere(request);
                // This log runs only after Insere returns, so a failed insert is logged by the
                // catch block instead.
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), JsonConvert.SerializeObject(request), JsonConvert.SerializeObject(response));
                return Ok(response); //200
            }
            catch (System.Exception ex)
            {
                ObjectResult objResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // The request is logged as null here because the failure may have happened before
                // the request model existed.
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), null, ex.Message);
                // If the mapped result carries no status code, 500 is used.
                return StatusCode(objResult.StatusCode.GetValueOrDefault(500), objResult.Value);
            }
        }
    }
}
