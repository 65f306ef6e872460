/*
 * Exposes six POST exports of survey feedback data: a spreadsheet variant and a CSV variant for
 * each of three feedback kinds, owner sales, owner services and driver. Every action passes the
 * posted filter object straight to the service field and wraps the result in a 200 response. No
 * action here catches exceptions, so failures from the service propagate past the controller
 * instead of being mapped locally as in the sibling controllers.
 */
using MelveLin.Application.Fabrica.Scania.Services;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Atributos;
using MelveLin.Utils.Excel;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Fabrica.Scania
{
    [Route("Fabrica/Scania/ScaPesquisaNps")]
    [ApiController]
    public class ScaPesquisaNpsController : MelveLinControllerBase<ScaPesquisaNpsController>
    {
        /// <summary>
        /// The field is initialized when the controller is constructed, and ASP.NET Core builds a
        /// controller per request by default, so each request gets its own service.
        /// </summary>
        readonly ScaPesquisaNpsService service = new ScaPesquisaNpsService();

        [HttpPostBeltaro("GeraArquivoXlsOwnerFeedbackVendas", new[] { 412 })]
        public ActionResult<RetornaPlanilhaExcel> GeraArquivoXlsOwnerFeedbackVendas(ScaPesquisaNpsRequest filtros)
        {
            return Ok(service.GeraArquivoXlsOwnerFeedbackVendas(filtros));
        }

        [HttpPostBeltaro("GeraArquivoXlsOwnerFeedbackServicos", new[] { 412 })]
        public ActionResult<RetornaPlanilhaExcel> GeraArquivoXlsOwnerFeedbackServicos(ScaPesquisaNpsRequest filtros)
        {
            return Ok(service.GeraArquivoXlsOwnerFeedbackServicos(filtros));
        }


        [HttpPostBeltaro("GeraArquivoXlsDriverFeedback", new[] { 412 })]
        public ActionResult<RetornaPlanilhaExcel> GeraArquivoXlsDriverFeedback(ScaPesquisaNpsRequest filtros)
        {
            return Ok(service.GeraArquivoXlsDriverFeedback(filtros));
        }

        /// <summary>
        /// The CSV actions return the service's string result as the response body, while the Xls
        /// actions above return a RetornaPlanilhaExcel object.
        /// </summary>
        [HttpPostBeltaro("GeraArquivoCsvOwnerFeedbackVendas", new[] { 412 })]
        public ActionResult<string> GeraArquivoCsvOwnerFeedbackVendas(ScaPesquisaNpsRequest filtros)
        {
            return Ok(service.GeraArquivoCsvOwnerFeedbackVendas(filtros));
        }

        [HttpPostBeltaro("GeraArquivoCsvOwnerFeedbackServicos", new[] { 412 })]
        public ActionResult<string> GeraArquivoCsvOwnerFeedbackServicos(ScaPesquisaNpsRequest filtros)
        {
            return Ok(service.GeraArquivoCsvOwnerFeedbackServicos(filtros));
        }


        [HttpPostBeltaro("GeraArquivoCsvDriverFeedback", new[] { 412 })]
        public ActionResult<string> GeraArquivoCsvDriverFeedback(ScaPesquisaNpsRequest filtros)
        {
            return Ok(service.GeraArquivoCsvDriverFeedback(filtros));
        }

    }
}
