/*
 * Exposes HTTP endpoints that read, save and duplicate workflow parameters, each handing its
 * request straight to a newly created ToyParametrosWorkflowModulo. Every action builds its own
 * module instance, so nothing is shared between calls. Any exception becomes a 400 response that
 * carries only the exception message.
 */
using System;
using Microsoft.AspNetCore.Mvc;
using MelveLin.DTO.Models.Fabrica.Selrozo;
using MelveLin.Fabrica.Selrozo.Modulos;

namespace MelveLin.Controllers.Fabrica.Selrozo.CRM
{
    [Route("Fabrica/Selrozo/ParametrosWorkflow")]
    [ApiController]
    public class ParametrosWorkflowController : ControllerBase
    {
        /// <summary>
        /// Empresa, Revenda and Familia come from the URL and must parse as integers, and the
        /// module's result is returned unchanged as the 200 body.
        /// </summary>
        [HttpGet]
        [Route("ObterParametrosWorkflow/{Empresa}/{Revenda}/{Familia}")]
        public ActionResult<ToyParametrosWorkflowModel> ObterParametrosWorkflow(int Empresa, int Revenda, int Familia)
        {

            try
            {
                ToyParametrosWorkflowModulo paramWorkflowModulo = new ToyParametrosWorkflowModulo();
                return Ok(paramWorkflowModulo.ObterParametrosWorkflow(Empresa, Revenda, Familia));
            }
            catch (Exception e)
            {
                return StatusCode(400, e.Message);
            }
        }

        /// <summary>
        /// The body is bound to pFiltro and saved. The success text is fixed, "Parametros Workflow
        /// inserido(a) com sucesso!", whatever was written.
        /// </summary>
        [HttpPost]
        [Route("GravarParametrosWorkflow")]
        public ActionResult<string> GravarParametrosWorkflow(ToyParametrosWorkflowModel pFiltro)
        {
            try
            {
                ToyParametrosWorkflowModulo paramWorkflowModulo = new ToyParametrosWorkflowModulo();
                paramWorkflowModulo.PostParametrosWorkflow(pFiltro);
                return Ok(String.Format("{0} inserido(a) com sucesso!", "Parametros Workflow"));
            }
            catch (Exception e)
            {
                return StatusCode(400, e.Message);
            }
            
        }

        /// <summary>
        /// Familias arrives as one raw URL string and is passed to the module unparsed, together
        /// with the body model.
        /// </summary>
        [HttpPost]
        [Route("DuplicaParametrosWorkflow/{Familias}")]
        public ActionResult<string> DuplicaParametrosWorkflow(ToyParametrosWorkflowModel pFiltro, string Familias)
        {
            try
            {
                ToyParametrosWorkflowModulo paramWorkflowModulo = new ToyParametrosWorkflowModulo();
                paramWorkflowModulo.DuplicaParametrosWorkflow(pFiltro, Familias);
                return Ok(String.Format("{0} inserido(a) com sucesso!", "Duplicação de Parametros Workflow"));
            }
            catch (Exception e)
            {
                return StatusCode(400, e.Message);
            }

        }
    }
}
