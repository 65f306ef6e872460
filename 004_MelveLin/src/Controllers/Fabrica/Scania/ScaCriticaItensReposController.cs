/*
 * Exposes HTTP endpoints for ScaCriticaItensRepos records and forwards each request to the
 * ScaCriticaItensReposService held in the modulo field, returning that service's result with
 * status 200. Records can be listed in full, listed for one Empresa and Revenda pair, or fetched
 * one at a time from a key sent in the body, and can also be created, altered or deleted. The
 * delete key differs from its sibling endpoints by ending in a single character,
 * CaracteristicaPedido, rather than a number. Each action catches every exception and turns it
 * into the ObjectResult returned by ExceptionManager.
 */
using MelveLin.Application.Fabrica.Scania.Services;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Fabrica.Scania
{
    /// <summary>
    /// Action routes append to this prefix; for example GET
    /// Fabrica/Scania/ScaCriticaItensRepos/Lista/2/5 runs the filtered list with Empresa 2 and
    /// Revenda 5, and [ApiController] sends 400 for input that fails binding, before the action
    /// body runs.
    /// </summary>
    [Route("Fabrica/Scania/ScaCriticaItensRepos")]
    [ApiController]
    public class ScaCriticaItensReposController : ControllerBase
    {
        private const string rota = "Fabrica/Scania/ScaCriticaItensRepos";
        /// <summary>
        /// A new service object is built with each controller instance, which ASP.NET Core by
        /// default creates for every request, so no service state is shared between requests
        /// through this field.
        /// </summary>
        private readonly ScaCriticaItensReposService modulo = new ScaCriticaItensReposService();

        #region Métodos de Busca

        /// <summary>
        /// Método que retorna uma lista com todos os registros do cadastro ScaCriticaItensRepos.
        /// <returns>List<ScaCriticaItensReposModel></returns>
        /// </summary>
        [HttpGet]
        [Route("Lista/")]
        [ProducesResponseType(200, Type = typeof(List<ScaCriticaItensReposModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ScaCriticaItensReposModel>> ListaRegistrosScaCriticaItensRepos()
        {
            try
            {

                // The service result is sent as is; an empty list is a normal 200 answer, not an
                // error.
                return Ok(modulo.ObterListaScaCriticaItensRepos());

            }
            catch (Exception ex)
            {
                // Any exception type lands here, and ExceptionManager alone decides the status
                // code and body of the failure response.
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // The status code of the ObjectResult is kept when present; a null StatusCode
                // becomes 500, with retorno.Value still sent as the body.
                return StatusCode(retorno.StatusCode ?? StatusCodes.Status500InternalServerError, retorno.Value);
            }
        }

        /// <summary>
        /// Método que retorna a lista de ScaCriticaItensRepos de acordo com o identificador passado.
        /// <returns>List<ScaCriticaItensReposModel></returns>
        /// </summary>
        [HttpGet]
        [Route("Lista/{Empresa}/{Revenda}")]
        [ProducesResponseType(200, Type = typeof(List<ScaCriticaItensReposModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ScaCriticaItensReposModel>> ListaRegistrosScaCriticaItensRepos(int Empresa, int Revenda)
        {
            try
            {

                // This overload shares its name with the full list and is selected only by the two
                // extra route segments, both of which must bind as int.
                return Ok(modulo.ObterListaScaCriticaItensRepos(Empresa, Revenda));

            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? StatusCodes.Status500InternalServerError, retorno.Value);

            }
        }

        /// <summary>
        /// Método que obtém o registro ScaCriticaItensRepos da API de acordo com o registro passado.
        /// <returns>ScaCriticaItensReposModel</returns>
        /// </summary>
        [HttpPost]
        [Route("ObtemRegistro")]
        [ProducesResponseType(200, Type = typeof(ScaCriticaItensReposModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ScaCriticaItensReposModel> ObtemRegistroScaCriticaItensRepos([FromBody] ScaCriticaItensReposBaseModel Identificador)
        {
            try
            {

                // The lookup key is a ScaCriticaItensReposBaseModel read from the JSON body, so
                // fetching a single record uses POST rather than GET.
                return Ok(modulo.ObterRegistroScaCriticaItensRepos(Identificador));

            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? StatusCodes.Status500InternalServerError, retorno.Value);

            }
        }

        #endregion

        #region EndPoints Mutacionais
        /// <summary>
        /// Método que cria um registro ScaCriticaItensRepos.
        /// <returns>Mensagem de sucesso</returns>
        /// </summary>
        [HttpPost]
        [Route("CriaRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> CriaRegistroScaCriticaItensRepos([FromBody] ScaCriticaItensReposModel Registro)
        {
            try
            {

                // The whole model from the body is handed to the service, and its returned string
                // message becomes the 200 body.
                return Ok(modulo.CriaRegistroScaCriticaItensRepos(Registro));

            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? StatusCodes.Status500InternalServerError, retorno.Value);

            }
        }

        /// <summary>
        /// Método que altera um registro ScaCriticaItensRepos.
        /// <returns>Mensagem de sucesso/erro</returns>
        /// </summary>
        [HttpPut]
        [Route("AlteraRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlteraRegistroScaCriticaItensRepos([FromBody] ScaCriticaItensReposEstruturaUpdateModel Registro)
        {
            try
            {

                // The update body holds both the replacement values and the key of the target
                // record, which are passed separately, new data first and key second.
                return Ok(modulo.AlteraRegistroScaCriticaItensRepos(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro));

            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? StatusCodes.Status500InternalServerError, retorno.Value);

            }
        }

        /// <summary>
        /// Método que exclui um registro ScaCriticaItensRepos.
        /// <returns>Mensagem de sucesso/erro</returns>
        /// </summary>
        [HttpDelete]
        [Route("ExcluiRegistro/{Empresa}/{Revenda}/{ScaPedido}/{CaracteristicaPedido}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ExcluiRegistroScaCriticaItensRepos(int Empresa, 
int Revenda, 
int ScaPedido, 
char CaracteristicaPedido)
        {
            try
            {

                // The key is Empresa, Revenda, ScaPedido and CaracteristicaPedido in that order;
                // the last segment binds to a char, so a segment longer than one character fails
                // binding and is answered with 400 before this call.
                return Ok(modulo.ExcluiRegistroScaCriticaItensRepos(Empresa, Revenda, ScaPedido, CaracteristicaPedido));

            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? StatusCodes.Status500InternalServerError, retorno.Value);

            }
        }
        #endregion
    }
}
