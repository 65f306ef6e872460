/*
 * Offers two file-system helpers under Geral/File. A POST checks a directory named in the request
 * body through FileUtils.TestaDiretorio, and a GET returns the root directory for web documents
 * from ConfiguracoesAplicacaoModulo. Both are static calls with no controller state. Both map
 * exceptions through ExceptionManager and fall back to 500 when it sets no status.
 */
using System;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Model;
using MelveLin.Utils.Enums;
using MelveLin.Infra.Modulos;
using MelveLin.ExceptionManager;
using MelveLin.DTO.Models.Geral;
using MelveLin.Utils.FENLEMEXComponentes;

namespace MelveLin.Controllers.Geral
{
    [Route("Geral/[controller]")]
    [ApiController]
    public class FileController : ControllerBase
    {
        [AcceptVerbs("POST")]
        [Route("TestaDiretorio")]
        [MethodGroup("MelveLin")]
        [ProducesResponseType(typeof(bool), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<bool> TestaDiretorio(TestaDiretorioRequest request)
        {
            try
            {
                // The boolean result becomes the 200 body. A null request throws here and is
                // reported by the catch, and the fixed true argument is passed on as is.
                return Ok(FileUtils.TestaDiretorio(request.Diretorio, true));
            }
            catch (Exception ex)
            {
                var objResultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objResultado.StatusCode ?? 500, objResultado.Value);
            }
        }

        [AcceptVerbs("GET")]
        [Route("ObterDiretorioRaizDocumentosWeb")]
        [MethodGroup("MelveLin")]
        [ProducesResponseType(typeof(string), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<string> ObterDiretorioRaizDocumentosWeb()
        {
            try
            {
                // The value comes from application configuration, not from anything in the
                // request.
                return Ok(ConfiguracoesAplicacaoModulo.ObterDiretorioRaizDocumentosWeb());
            }
            catch (Exception ex)
            {
                var objResultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objResultado.StatusCode ?? 500, objResultado.Value);
            }
        }
    }
}
