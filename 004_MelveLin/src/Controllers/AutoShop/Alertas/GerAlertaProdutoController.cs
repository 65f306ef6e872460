/*
 * Exposes create, read, list, update and delete endpoints for product alert records under
 * Alertas/GerAlertaProduto. Each action is a thin wrapper: it hands the route value or JSON body
 * to GerAlertaProdutoModulo, always with null as the last argument, and wraps the result in a 200
 * response. Every action catches any exception and gives it to
 * ExceptionManager.RetornaMensagemDeErro. The ObjectResult that comes back supplies both the
 * response status and the body, so every endpoint reports errors in the same shape.
 */
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.AutoShop.Alertas
{
    [Route("Alertas/GerAlertaProduto")]
    [ApiController]
    
    public class GerAlertaProdutoController : ControllerBase
    {
        private const string rota = "Alertas/GerAlertaProduto";
        /// <summary>
        /// A new module is built each time the controller is built, and ASP.NET Core builds a
        /// controller for each request by default.
        /// </summary>
        private readonly MelveLin.Pecas.Modulos.GerAlertaProdutoModulo modulo= new MelveLin.Pecas.Modulos.GerAlertaProdutoModulo();
        #region Pecas_GerAlertaProduto
        [HttpGet]
        [Route("Lista")]
        [ProducesResponseType(200, Type = typeof(List<MelveLin.DTO.Models.Pecas.GerAlertaProdutoModel>))]
        [ProducesResponseType(500, Type = typeof(MelveLin.ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<List<MelveLin.DTO.Models.Pecas.GerAlertaProdutoModel>> ListaRegistrosGerAlertaProduto()
        {
            try
            {
                // The action takes no parameters, so every call asks the module for the list with
                // the same argument.
                return Ok(modulo.ObterListaGerAlertaProduto(null));
            }
            catch (Exception exception)
            {
                ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                // The status comes from the error result when it has one and falls back to 500
                // otherwise. For example, a result whose StatusCode is null produces a 500
                // carrying erro.Value as its body.
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// The identifier arrives as a JSON body of GerAlertaProdutoBaseModel and not as a route
        /// value, which is why this read uses POST.
        /// </summary>
        [HttpPost]
        [Route("ObtemRegistro")]
        [ProducesResponseType(200, Type = typeof(MelveLin.DTO.Models.Pecas.GerAlertaProdutoModel))]
        [ProducesResponseType(500, Type = typeof(MelveLin.ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<MelveLin.DTO.Models.Pecas.GerAlertaProdutoModel> ObtemRegistroGerAlertaProduto([FromBody] GerAlertaProdutoBaseModel Identificador)
        {
            try
            {
                return Ok(modulo.ObterRegistroGerAlertaProduto(Identificador, null));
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
        public ActionResult<string> CriaRegistroGerAlertaProduto([FromBody] DTO.Models.Pecas.GerAlertaProdutoModel Registro)
        {
            try
            {
                // The full model is posted, and the string the module returns for the new record
                // is sent back as is.
                return Ok(modulo.CriaRegistroGerAlertaProduto(Registro,null));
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
        public ActionResult<string> AlteraRegistroGerAlertaProduto([FromBody] GerAlertaProdutoEstruturaUpdateModel Registro)
        {
            try
            {
                // The update body bundles two parts, and they are passed new data first and then
                // the identifier of the record to change. Swapping them would send the identifier
                // model where the module expects the new values.
                return Ok(modulo.AlteraRegistroGerAlertaProduto(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro,null));
            }
            catch (Exception exception)
            {
                ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// Id comes from the last route segment and must bind to a long. A segment that is not
        /// numeric fails model binding, so [ApiController] answers 400 before the module is called.
        /// </summary>
        [HttpDelete]
        [Route("ExcluiRegistro/{Id}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(MelveLin.ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<string> ExcluiRegistroGerAlertaProduto(long Id)
        {
            try
            {
                return Ok(modulo.ExcluiRegistroGerAlertaProduto(Id,null));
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
