/*
 * Exposes create, read, list, update and delete endpoints for workshop service alert records under
 * Alertas/GerAlertaServico. Each action forwards its input unchanged to GerAlertaServicoModulo,
 * passing null as the final argument, and returns the module's result with status 200. Any
 * exception thrown along the way is caught and turned into an ObjectResult by
 * ExceptionManager.RetornaMensagemDeErro. That result's status code and value become the HTTP
 * response, so callers see one error format across all five routes.
 */
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.AutoShop.Alertas
{
    [Route("Alertas/GerAlertaServico")]
    [ApiController]
    
    public class GerAlertaServicoController : ControllerBase
    {
        private const string rota = "Alertas/GerAlertaServico";
        /// <summary>
        /// The module lives only as long as this controller instance, which ASP.NET Core creates
        /// for each request by default.
        /// </summary>
        private readonly MelveLin.Oficina.Modulo.GerAlertaServicoModulo modulo= new MelveLin.Oficina.Modulo.GerAlertaServicoModulo();
        #region Oficina_GerAlertaServico
        [HttpGet]
        [Route("Lista")]
        [ProducesResponseType(200, Type = typeof(List<MelveLin.DTO.Models.Oficina.GerAlertaServicoModel>))]
        [ProducesResponseType(500, Type = typeof(MelveLin.ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<List<MelveLin.DTO.Models.Oficina.GerAlertaServicoModel>> ListaRegistrosGerAlertaServico()
        {
            try
            {
                // Nothing from the request is used for the list, so every caller gets the module's
                // answer to the same call.
                return Ok(modulo.ObterListaGerAlertaServico(null));
            }
            catch (Exception exception)
            {
                ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                // When RetornaMensagemDeErro leaves StatusCode null, the ?? operator picks 500,
                // and erro.Value is still sent as the body.
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// POST is used so the lookup key can travel as a GerAlertaServicoBaseModel JSON body
        /// instead of in the URL.
        /// </summary>
        [HttpPost]
        [Route("ObtemRegistro")]
        [ProducesResponseType(200, Type = typeof(MelveLin.DTO.Models.Oficina.GerAlertaServicoModel))]
        [ProducesResponseType(500, Type = typeof(MelveLin.ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<MelveLin.DTO.Models.Oficina.GerAlertaServicoModel> ObtemRegistroGerAlertaServico([FromBody] GerAlertaServicoBaseModel Identificador)
        {
            try
            {
                return Ok(modulo.ObterRegistroGerAlertaServico(Identificador, null));
            }
            catch (Exception exception)
            {
                ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        [HttpPost]
        [Route("CriaRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(MelveLin.ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<string> CriaRegistroGerAlertaServico([FromBody] DTO.Models.Oficina.GerAlertaServicoModel Registro)
        {
            try
            {
                // The whole service alert model is posted, and the module's string result is
                // returned unchanged.
                return Ok(modulo.CriaRegistroGerAlertaServico(Registro,null));
            }
            catch (Exception exception)
            {
                ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        [HttpPut]
        [Route("AlteraRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(MelveLin.ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<string> AlteraRegistroGerAlertaServico([FromBody] GerAlertaServicoEstruturaUpdateModel Registro)
        {
            try
            {
                // NovosDadosRegistro is the replacement data and IdentificadorRegistro selects the
                // record. The module receives them in that order, so both parts must be present in
                // the body.
                return Ok(modulo.AlteraRegistroGerAlertaServico(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro,null));
            }
            catch (Exception exception)
            {
                ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// The {Id} segment is bound to a long, and a value that cannot be parsed is rejected with
        /// 400 by [ApiController] before this action runs.
        /// </summary>
        [HttpDelete]
        [Route("ExcluiRegistro/{Id}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(MelveLin.ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<string> ExcluiRegistroGerAlertaServico(long Id)
        {
            try
            {
                return Ok(modulo.ExcluiRegistroGerAlertaServico(Id,null));
            }
            catch (Exception exception)
            {
                ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }
        #endregion
    }
}
