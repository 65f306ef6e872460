/*
 * Serves one photo per company and evaluation pair through three routes under
 * FichaAvaliacaoVeiculos. A GET returns the stored bytes as a download, a PUT takes the first file
 * of a multipart upload, and a DELETE removes the photo. Each action passes the route values
 * straight to a single module instance and does no storage work itself. Any exception, including
 * the one thrown here, goes to the shared error mapper, and its status code is used when set,
 * otherwise 500.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using MelveLin.ExceptionManager;
using MelveLin.Utils;
using MelveLin.Veiculo.Modulo;
using System.Linq;

namespace MelveLin.Controllers.Veiculos
{
    [Route("FichaAvaliacaoVeiculos")]
    [ApiController]
    public class FaaVeiAvaliacaoFotoConsultaMultasController : Controller
    {
        /// <summary>
        /// One module is created with each controller instance and is shared by all three actions.
        /// </summary>
        private readonly FaaVeiAvaliacaoFotoConsultaMultasModulo modulo = new FaaVeiAvaliacaoFotoConsultaMultasModulo();

        [AcceptVerbs("GET")]
        [Route("GetFotoConsultaMultas/{empresa}/{avaliacao}")]
        [ProducesResponseType(200, Type = typeof(object))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<object> GetFotoConsultaMultas(int empresa, int avaliacao)
        {
            try
            {
                // A null buffer means no photo is stored. The exception carries 412, the same code
                // declared for this action, and the catch below handles it like any other failure.
                byte[] buffer = modulo.GetFotoConsultaMultas(empresa, avaliacao);
                if (buffer == null)
                    throw new BeltaroException("Não há foto cadastrada!", "", null, 412);

                // The bytes go out as a generic binary stream whatever format was stored; only the
                // suggested download name ends in .jpg.
                return File(buffer, "application/octet-stream", "FotoConsultaMultas.jpg");
            }
            catch (System.Exception e)
            {
                ObjectResult err = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(err.StatusCode ?? 500, err.Value);
            }
        }

        [AcceptVerbs("PUT")]
        [Route("UpdateFotoConsultaMultas/{empresa}/{avaliacao}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> UpdateFotoConsultaMultas(int empresa, int avaliacao)
        {
            try
            {
                IFormFile formFile = null;
                // If the request is not a form, or is a form with no files, formFile stays null
                // and the module is still called with it. When several files are sent, only the
                // first is used.
                if (Request.HasFormContentType && Request.Form.Files.ToList().Count > 0)
                {
                    formFile = Request.Form.Files.ToList()[0];
                }

                modulo.UpdateFotoConsultaMultas(empresa, avaliacao, formFile);
                return Ok(string.Format("Foto atualizada com sucesso!"));
            }
            catch (System.Exception e)
            {
                ObjectResult err = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(err.StatusCode ?? 500, err.Value);
            }
        }

        [AcceptVerbs("DELETE")]
        [Route("DeleteFotoConsultaMultas/{empresa}/{avaliacao}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> DeleteFotoConsultaMultas(int empresa, int avaliacao)
        {
            try
            {
                modulo.DeleteFotoConsultaMultas(empresa, avaliacao);
                return Ok(string.Format("Foto deletada com sucesso!"));
            }
            catch (System.Exception e)
            {
                ObjectResult err = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(err.StatusCode ?? 500, err.Value);
            }
        }
    }
}
