/*
 * Exposes HTTP endpoints under Fabrica/Scania/ScaDadosGarantiaDesmembra that list, fetch, create,
 * update and delete records and run SalvaDesmembramento. Each action hands its input straight to a
 * ScaDadosGarantiaDesmembraService instance and wraps the result in a 200 response. Every action
 * catches exceptions the same way: ExceptionManager.RetornaMensagemDeErro turns the exception into
 * a status code and body, and 500 is used when it gives no code. Only the create action adds a
 * special case, which maps unique-key violation messages to PreconditionFailed.
 */
using MelveLin.Application.Fabrica.Scania.Services;
using MelveLin.DTO.Attributes;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.ExceptionManager;
using MelveLin.Infra;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Fabrica.Scania
{
    [Route("Fabrica/Scania/ScaDadosGarantiaDesmembra")]
    [ApiController]
    public class ScaDadosGarantiaDesmembraController : ControllerBase
    {
        /// <summary>
        /// Built with new() instead of being injected. ASP.NET Core creates a controller per
        /// request by default, so each request gets its own service instance and this field shares
        /// nothing between requests.
        /// </summary>
        private readonly ScaDadosGarantiaDesmembraService modulo = new();

        private const string rota = "Fabrica/Scania/ScaDadosGarantiaDesmembra";

        [AcceptVerbs("GET")]
        [Route("Lista")]
        [ProducesResponseType(typeof(List<ScaDadosGarantiaDesmembraModel>), (int)MelveLinCore.BeltaroHttpStatusCode.Success_OK)]
        [ProducesResponseType(typeof(string), (int)MelveLinCore.BeltaroHttpStatusCode.ClientError_PreconditionFailed)]
        [ProducesResponseType(typeof(MelveLin.ExceptionManager.BeltaroExceptionModel), (int)MelveLinCore.BeltaroHttpStatusCode.ServerError_InternalServerError)]
        public ActionResult<List<ScaDadosGarantiaDesmembraModel>> ListaRegistrosScaDadosGarantiaDesmembra()
        {
            try
            {
                // The action takes no parameters, so every call asks the service for the same list
                // with no filter.
                return Ok(modulo.ObterListaScaDadosGarantiaDesmembra());
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // RetornaMensagemDeErro picks both the status and the body from the exception.
                // When its StatusCode is null, the ?? falls back to 500, so an unclassified
                // exception still returns the mapped body with a server-error status.
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// The lookup uses POST so the identifier model travels in the request body.
        /// [ApiController] infers body binding for this complex parameter, and a body that fails
        /// binding gets an automatic 400 before the action runs.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("ObtemRegistro")]
        [ProducesResponseType(typeof(ScaDadosGarantiaDesmembraModel), (int)MelveLinCore.BeltaroHttpStatusCode.Success_OK)]
        [ProducesResponseType(typeof(string), (int)MelveLinCore.BeltaroHttpStatusCode.ClientError_PreconditionFailed)]
        [ProducesResponseType(typeof(MelveLin.ExceptionManager.BeltaroExceptionModel), (int)MelveLinCore.BeltaroHttpStatusCode.ServerError_InternalServerError)]
        public ActionResult<ScaDadosGarantiaDesmembraModel> ObtemRegistroScaDadosGarantiaDesmembra(ScaDadosGarantiaDesmembraBaseModel Identificador)
        {
            try
            {
                // If the service returns null, ASP.NET Core's default output formatters send 204
                // No Content instead of 200 with a body.
                return Ok(modulo.ObterRegistroScaDadosGarantiaDesmembra(Identificador));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("CriaRegistro")]
        [ProducesResponseType(typeof(string), (int)MelveLinCore.BeltaroHttpStatusCode.Success_OK)]
        [ProducesResponseType(typeof(string), (int)MelveLinCore.BeltaroHttpStatusCode.ClientError_PreconditionFailed)]
        [ProducesResponseType(typeof(MelveLin.ExceptionManager.BeltaroExceptionModel), (int)MelveLinCore.BeltaroHttpStatusCode.ServerError_InternalServerError)]
        public ActionResult<string> CriaRegistroScaDadosGarantiaDesmembra(ScaDadosGarantiaDesmembraModel Registro)
        {
            try
            {
                return Ok(modulo.CriaRegistroScaDadosGarantiaDesmembra(Registro));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // The raw exception message is tested here, not retorno, and only in this action.
                // A message containing this unique-key violation text gets PreconditionFailed
                // whatever status RetornaMensagemDeErro chose, and the mapped body is kept. A
                // message worded any other way falls through to the generic status below.
                if (ex.Message.Contains("Violação da restrição UNIQUE KEY"))
                {
                    return StatusCode((int)MelveLinCore.BeltaroHttpStatusCode.ClientError_PreconditionFailed, retorno.Value);
                }
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        [AcceptVerbs("PUT")]
        [Route("AlteraRegistro")]
        [ProducesResponseType(typeof(string), (int)MelveLinCore.BeltaroHttpStatusCode.Success_OK)]
        [ProducesResponseType(typeof(string), (int)MelveLinCore.BeltaroHttpStatusCode.ClientError_PreconditionFailed)]
        [ProducesResponseType(typeof(MelveLin.ExceptionManager.BeltaroExceptionModel), (int)MelveLinCore.BeltaroHttpStatusCode.ServerError_InternalServerError)]
        public ActionResult<string> AlteraRegistroScaDadosGarantiaDesmembra(ScaDadosGarantiaDesmembraEstruturaUpdateModel Registro)
        {
            try
            {
                // The update model has two parts, the key of the record to change and its
                // replacement data. They go to the service as separate arguments, and neither is
                // checked here.
                return Ok(modulo.AlteraRegistroScaDadosGarantiaDesmembra(Registro.IdentificadorRegistro, Registro.NovosDadosRegistro));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// The id comes from the URL path: DELETE
        /// Fabrica/Scania/ScaDadosGarantiaDesmembra/ExcluiRegistro/42 binds 42 to
        /// IdGarantiaDesmembra. A non-numeric segment fails model binding, and [ApiController]
        /// answers 400 without calling the service.
        /// </summary>
        [AcceptVerbs("DELETE")]
        [Route("ExcluiRegistro/{IdGarantiaDesmembra}")]
        [ProducesResponseType(typeof(string), (int)MelveLinCore.BeltaroHttpStatusCode.Success_OK)]
        [ProducesResponseType(typeof(string), (int)MelveLinCore.BeltaroHttpStatusCode.ClientError_PreconditionFailed)]
        [ProducesResponseType(typeof(MelveLin.ExceptionManager.BeltaroExceptionModel), (int)MelveLinCore.BeltaroHttpStatusCode.ServerError_InternalServerError)]
        public ActionResult<string> ExcluiRegistroScaDadosGarantiaDesmembra(long IdGarantiaDesmembra)
        {
            try
            {
                return Ok(modulo.ExcluiRegistroScaDadosGarantiaDesmembra(IdGarantiaDesmembra));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("SalvaDesmembramento")]
        [ProducesResponseType(typeof(string), (int)MelveLinCore.BeltaroHttpStatusCode.Success_OK)]
        [ProducesResponseType(typeof(string), (int)MelveLinCore.BeltaroHttpStatusCode.ClientError_PreconditionFailed)]
        [ProducesResponseType(typeof(MelveLin.ExceptionManager.BeltaroExceptionModel), (int)MelveLinCore.BeltaroHttpStatusCode.ServerError_InternalServerError)]
        public ActionResult<string> SalvaDesmembramento(ScaDadosGarantiaDesmebraRequest request)
        {
            try
            {
                // The whole request object is forwarded unchanged. Unlike CriaRegistro, a
                // unique-key violation here gets only the generic status mapping.
                return Ok(modulo.SalvaDesmembramento(request));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

    }
}
