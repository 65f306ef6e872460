/*
 * Exposes the ScaCadGrupoAplicacao records over HTTP and passes each request to one
 * ScaCadGrupoAplicacaoService, returning its result with 200. Reads are a GET list and two POST
 * lookups, one by a key model and one by a code string. Writes are a POST create and a PUT update.
 * Every action wraps its single service call in the same catch block. That block lets
 * ExceptionManager turn the exception into an ObjectResult and echoes that result's status and
 * body, falling back to 500 when no status is set.
 */
using MelveLin.Application.Fabrica.Scania.Services;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Mvc;
using System;

namespace MelveLin.Controllers.Fabrica.Scania
{
    /// <summary>
    /// [ApiController] makes ASP.NET Core bind complex parameters from the request body and return
    /// 400 by itself when model validation fails, before any action body runs.
    /// </summary>
    [Route("Fabrica/Scania/ScaCadGrupoAplicacao")]
    [ApiController]
    public class ScaCadGrupoAplicacaoController : ControllerBase
    {
        /// <summary>
        /// The field initializer creates the service, so each controller instance builds its own.
        /// Under default controller activation that means one service per request, with nothing
        /// shared between requests.
        /// </summary>
        private readonly ScaCadGrupoAplicacaoService modulo = new ScaCadGrupoAplicacaoService();
        private const string rota = "Fabrica/Scania/ScaCadGrupoAplicacao";

        /// <summary>
        /// Lista registros existentes na tabela ScaCadGrupoAplicacao
        /// </summary>
        /// <returns>Lista de objeto ScaCadGrupoAplicacaoModel</returns>
        [AcceptVerbs("GET")]
        [Route("Lista")]
        [ProducesResponseType(200, Type = typeof(System.Collections.Generic.List<ScaCadGrupoAplicacaoModel>))]
        [ProducesResponseType(412, Type = typeof(String))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<System.Collections.Generic.List<ScaCadGrupoAplicacaoModel>> ListaRegistrosScaCadGrupoAplicacao()
        {
            try
            {
                return Ok(modulo.ObterListaScaCadGrupoAplicacao());
            }
            catch (Exception ex)
            {
                // The manager chooses the status and payload. The coalescing on the next line only
                // covers a result whose StatusCode is null, which becomes 500; a 412 set by the
                // manager passes through unchanged.
                ObjectResult Erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(Erro.StatusCode ?? 500, Erro.Value);
            }
        }

        /// <summary>
        /// Retorno de um objeto ScaCadGrupoAplicacaoModel
        /// </summary>
        /// <param name="Identificador"> Parametros passados para retorno do objeto</param>
        /// <returns>Retorna objeto ScaCadGrupoAplicacaoModel</returns>
        [AcceptVerbs("POST")]
        [Route("ObtemRegistro")]
        [ProducesResponseType(200, Type = typeof(ScaCadGrupoAplicacaoModel))]
        [ProducesResponseType(412, Type = typeof(String))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ScaCadGrupoAplicacaoModel> ObtemRegistroScaCadGrupoAplicacao(ScaCadGrupoAplicacaoBaseModel Identificador)
        {
            try
            {
                return Ok(modulo.ObterRegistroScaCadGrupoAplicacao(Identificador));
            }
            catch (Exception ex)
            {
                ObjectResult Erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(Erro.StatusCode ?? 500, Erro.Value);
            }
        }

        /// <summary>
        /// Retorno de um objeto ScaCadGrupoAplicacaoModel
        /// </summary>
        /// <param name="codigo"> Parametros passados para retorno do objeto</param>
        /// <returns>Retorna objeto ScaCadGrupoAplicacaoModel</returns>
        [AcceptVerbs("POST")]
        [Route("ObtemRegistroCodigo")]
        [ProducesResponseType(200, Type = typeof(ScaCadGrupoAplicacaoModel))]
        [ProducesResponseType(412, Type = typeof(String))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ScaCadGrupoAplicacaoModel> ObtemRegistroScaCadGrupoAplicacaoCodigo(string codigo)
        {
            try
            {
                // This is the same service method name as the key lookup, but here the overload
                // receives the raw string. Because codigo is a simple type under [ApiController],
                // it is bound from the query string rather than the body, even though the verb is
                // POST.
                return Ok(modulo.ObterRegistroScaCadGrupoAplicacao(codigo));
            }
            catch (Exception ex)
            {
                ObjectResult Erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(Erro.StatusCode ?? 500, Erro.Value);
            }
        }

        /// <summary>
        /// Inserção de um registro do objeto ScaCadGrupoAplicacaoRequest
        /// </summary>
        /// <param name="Registro">Objeto a ser inserido</param>
        [AcceptVerbs("POST")]
        [Route("CriaRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(String))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> CriaRegistroScaCadGrupoAplicacao(ScaCadGrupoAplicacaoRequest Registro)
        {
            try
            {
                // GetRegistro converts the incoming request into the record the service inserts,
                // and the string the service returns becomes the 200 body.
                return Ok(modulo.CriaRegistroScaCadGrupoAplicacao(Registro.GetRegistro()));
            }
            catch (Exception ex)
            {
                ObjectResult Erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(Erro.StatusCode ?? 500, Erro.Value);
            }
        }

        /// <summary>
        /// Alteração de um registro do objeto ScaCadGrupoAplicacaoUpdateRequest
        /// </summary>
        /// <param name="Registro">Objeto a ser alterado</param>
        [AcceptVerbs("PUT")]
        [Route("AlteraRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(String))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlteraRegistroScaCadGrupoAplicacao(ScaCadGrupoAplicacaoUpdateRequest Registro)
        {
            try
            {
                // The new values and the key of the row travel separately. GetRegistro supplies
                // the data, and only IdGrupoAplicacao from the same request is copied into a fresh
                // base model that identifies the row to change.
                return Ok(modulo.AlteraRegistroScaCadGrupoAplicacao(Registro.GetRegistro(),
                            new ScaCadGrupoAplicacaoBaseModel() { IdGrupoAplicacao = Registro.IdGrupoAplicacao }));
            }
            catch (Exception ex)
            {
                ObjectResult Erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(Erro.StatusCode ?? 500, Erro.Value);
            }
        }
    }
}
