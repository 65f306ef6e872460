/*
 * Exposes HTTP endpoints that list brands not yet linked and brands already linked, either in full
 * or by page, link and unlink a brand to the catalogue, and list or automatically import catalogue
 * brands. Every action hands its input straight to the single FraMarcaService instance held by the
 * controller and wraps the result in a 200 response. Any exception the service throws is turned
 * into an error response by ExceptionManager.RetornaMensagemDeErro, and its status code and body
 * are passed back to the client.
 */
using MelveLin.Application.Tordavo.Services;
using MelveLin.DTO.Models.Tordavo;
using MelveLin.DTO.Requests.Tordavo;
using MelveLin.ExceptionManager;
using MelveLin.Utils.Model;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;

namespace MelveLin.Controllers.Tordavo
{
    /// <summary>
    /// Each action route is appended to this prefix, so the unlinked list is served at
    /// Tordavo/FraMarca/MarcasNaoVinculadas; [ApiController] also binds complex parameters from the
    /// body and answers invalid model state with an automatic 400.
    /// </summary>
    [Route("Tordavo/FraMarca")]
    [ApiController]
    public class FraMarcaController : ControllerBase
    {
        /// <summary>
        /// Holds the same text as the Route attribute, but changing that attribute does not update
        /// this constant.
        /// </summary>
        private const string rota = "Tordavo/FraMarca";
        /// <summary>
        /// The service is created together with the controller, and ASP.NET Core builds a new
        /// controller per request by default, so each request gets its own service instance rather
        /// than one from dependency injection.
        /// </summary>
        private readonly FraMarcaService fraMarcaService = new FraMarcaService();

        #region Marcas não vinculadas

        [HttpGet("MarcasNaoVinculadas")]
        [ProducesResponseType(200, Type = typeof(List<Marca>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<Marca>> MarcasNaoVinculadas()
        {
            try
            {
                return Ok(fraMarcaService.MarcasNaoVinculadas());
            }
            catch (System.Exception e)
            {
                var exceptionResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                // The error helper may leave StatusCode unset, and GetValueOrDefault(500) then
                // falls back to 500; a helper result of 412 is returned as 412, with its Value as
                // the body.
                return StatusCode(exceptionResult.StatusCode.GetValueOrDefault(500), exceptionResult.Value);
            }
        }

        /// <summary>
        /// The filter and paging data are read from the JSON body, and the additional-data slot is
        /// SQLPaginacaoDadosAdicionaisVazio, so it carries nothing extra; the service returns a
        /// SQLPaginacaoResultado for the requested page.
        /// </summary>
        [HttpPost("MarcasNaoVinculadasPaginado")]
        [ProducesResponseType(200, Type = typeof(SQLPaginacaoResultado<FraMarcasNaoVinculadasModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SQLPaginacaoResultado<FraMarcasNaoVinculadasModel>> MarcasNaoVinculadasPaginada([FromBody] SQLPaginacaoRequest<FraMarcasNaoVinculadasFiltroModel, SQLPaginacaoDadosAdicionaisVazio> filtro)
        {
            try
            {
                return Ok(fraMarcaService.ObterListaMarcasNaoVinculadasPaginado(filtro));
            }
            catch (System.Exception e)
            {
                var exceptionResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(exceptionResult.StatusCode.GetValueOrDefault(500), exceptionResult.Value);
            }
        }
        #endregion

        #region Marcas vinculadas
        [HttpGet("MarcasVinculadas")]
        [ProducesResponseType(200, Type = typeof(List<FraMarcaVinculada>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<FraMarcaVinculada>> MarcasVinculadas()
        {
            try
            {
                return Ok(fraMarcaService.MarcasVinculadas());
            }
            catch (System.Exception e)
            {
                var exceptionResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(exceptionResult.StatusCode.GetValueOrDefault(500), exceptionResult.Value);
            }
        }

        /// <summary>
        /// Same shape as the unlinked paged endpoint, with the linked filter and result models, so
        /// both paged lists share one request structure.
        /// </summary>
        [HttpPost("MarcasVinculadasPaginado")]
        [ProducesResponseType(200, Type = typeof(SQLPaginacaoResultado<FraMarcasVinculadasModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SQLPaginacaoResultado<FraMarcasVinculadasModel>> MarcasVinculadasPaginada([FromBody] SQLPaginacaoRequest<FraMarcasVinculadasFiltroModel, SQLPaginacaoDadosAdicionaisVazio> filtro)
        {
            try
            {
                return Ok(fraMarcaService.ObterListaMarcasVinculadasPaginado(filtro));
            }
            catch (System.Exception e)
            {
                var exceptionResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(exceptionResult.StatusCode.GetValueOrDefault(500), exceptionResult.Value);
            }
        }

        /// <summary>
        /// No binding attribute is given, but as a complex type under [ApiController] the request
        /// is read from the JSON body, and the service's string result becomes the 200 body.
        /// </summary>
        [HttpPost("DesVinculaMarcaCatalogo")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(BeltaroException))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> DesVinculaMarcaCatalogo(FraMarcaDesvinculaCatalogoRequest request)
        {
            try
            {
                return Ok(fraMarcaService.DesVinculaMarcaCatalogo(request));
            }
            catch (System.Exception e)
            {
                var exceptionResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(exceptionResult.StatusCode.GetValueOrDefault(500), exceptionResult.Value);
            }
        }


        /// <summary>
        /// Uses the same catch path as unlinking, so a failed link reaches the client with whatever
        /// status the error helper picks, not only the 500 declared here.
        /// </summary>
        [HttpPost("VinculaMarcaCatalogo")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> VinculaMarcaCatalogo(FraMarcaVinculaCatalogoRequest request)
        {
            try
            {
                return Ok(fraMarcaService.VinculaMarcaCatalogo(request));
            }
            catch (System.Exception e)
            {
                var exceptionResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(exceptionResult.StatusCode.GetValueOrDefault(500), exceptionResult.Value);
            }
        }
        #endregion

        #region Catálogo

        /// <summary>
        /// Takes a FraMelveLinMarcaRequest from the body and returns the service's FraMarca list
        /// unchanged.
        /// </summary>
        [HttpPost("ListaMarcasCatalogo")]
        [ProducesResponseType(200, Type = typeof(List<FraMarca>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<FraMarca>> ListaMarcasCatalogo(FraMelveLinMarcaRequest request)
        {
            try
            {
                return Ok(fraMarcaService.ListaMarcasCatalogo(request));
            }
            catch (System.Exception e)
            {
                var exceptionResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(exceptionResult.StatusCode.GetValueOrDefault(500), exceptionResult.Value);
            }
        }

        /// <summary>
        /// Shares its request type with ListaMarcasCatalogo; the declared 412 can only come from
        /// the catch block, because the try path always returns 200.
        /// </summary>
        [HttpPost("ImportaMarcasCatalogoAutomaticamente")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ImportaMarcasCatalogoAutomaticamente(FraMelveLinMarcaRequest request)
        {
            try
            {
                return Ok(fraMarcaService.ImportaMarcasCatalogoAutomaticamente(request));
            }
            catch (System.Exception e)
            {
                var exceptionResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(exceptionResult.StatusCode.GetValueOrDefault(500), exceptionResult.Value);
            }
        }
        #endregion
    }
}
