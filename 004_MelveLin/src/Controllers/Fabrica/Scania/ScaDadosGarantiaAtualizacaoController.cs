/*
 * Exposes HTTP endpoints for ScaDadosGarantiaAtualizacao records, passing each request to the
 * ScaDadosGarantiaAtualizacaoService in the modulo field and returning its result with 200. Unlike
 * its sibling controllers, it offers only an unfiltered list, a single-record lookup by a body
 * key, and create, alter and delete. A delete is keyed by one long IdGarantiaAtualiza. Every
 * service call here takes a trailing argument that this controller passes as null each time.
 * Exceptions from any action are turned into the ObjectResult built by ExceptionManager.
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
    /// Each action route appends to this prefix, e.g. DELETE
    /// Fabrica/Scania/ScaDadosGarantiaAtualizacao/ExcluiRegistro/77; [ApiController] answers input
    /// that fails binding with 400 before the action runs.
    /// </summary>
    [Route("Fabrica/Scania/ScaDadosGarantiaAtualizacao")]
    [ApiController]
    public class ScaDadosGarantiaAtualizacaoController : ControllerBase
    {
        private const string rota = "Fabrica/Scania/ScaDadosGarantiaAtualizacao";
        /// <summary>
        /// Built once per controller instance, which ASP.NET Core creates per request by default,
        /// so requests do not share this service object.
        /// </summary>
        private readonly ScaDadosGarantiaAtualizacaoService modulo = new ScaDadosGarantiaAtualizacaoService();

        #region Métodos de Busca

        /// <summary>
        /// Método que retorna uma lista com todos os registros do cadastro ScaDadosGarantiaAtualizacao.
        /// <returns>List<ScaDadosGarantiaAtualizacaoCodModel></returns>
        /// </summary>
        [HttpGet]
        [Route("Lista")]
        [ProducesResponseType(200, Type = typeof(List<ScaDadosGarantiaAtualizacaoCodModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ScaDadosGarantiaAtualizacaoCodModel>> ListaRegistrosScaDadosGarantiaAtualizacao()
        {
            try
            {

                // There is no Empresa/Revenda overload here; the list is always requested in full,
                // with null as the trailing argument, and an empty result still returns 200.
                return Ok(modulo.ObterListaScaDadosGarantiaAtualizacao(null));

            }
            catch (Exception ex)
            {
                // Every exception type is caught, and the failure status and body come from the
                // ObjectResult that ExceptionManager returns.
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // The ObjectResult's status code is kept when set and replaced by 500 when null,
                // with its Value sent as the response body.
                return StatusCode(retorno.StatusCode ?? StatusCodes.Status500InternalServerError, retorno.Value);
            }
        }

        /// <summary>
        /// Método que obtém o registro ScaDadosGarantiaAtualizacao da API de acordo com o registro passado.
        /// <returns>ScaDadosGarantiaAtualizacaoCodModel</returns>
        /// </summary>
        [HttpPost]
        [Route("ObtemRegistro")]
        [ProducesResponseType(200, Type = typeof(ScaDadosGarantiaAtualizacaoCodModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ScaDadosGarantiaAtualizacaoCodModel> ObtemRegistroScaDadosGarantiaAtualizacao([FromBody] ScaDadosGarantiaAtualizacaoBaseModel Identificador)
        {
            try
            {

                // The key arrives as a ScaDadosGarantiaAtualizacaoBaseModel in the JSON body,
                // hence POST for a read, while the response uses the
                // ScaDadosGarantiaAtualizacaoCodModel shape.
                return Ok(modulo.ObterRegistroScaDadosGarantiaAtualizacao(Identificador, null));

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
        /// Método que cria um registro ScaDadosGarantiaAtualizacao.
        /// <returns>Mensagem de sucesso</returns>
        /// </summary>
        [HttpPost]
        [Route("CriaRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> CriaRegistroScaDadosGarantiaAtualizacao([FromBody] ScaDadosGarantiaAtualizacaoCodModel Registro)
        {
            try
            {

                // Creation takes the same CodModel shape that the list returns, plus the trailing
                // null, and sends back the service's string message.
                return Ok(modulo.CriaRegistroScaDadosGarantiaAtualizacao(Registro, null));

            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? StatusCodes.Status500InternalServerError, retorno.Value);

            }
        }

        /// <summary>
        /// Método que altera um registro ScaDadosGarantiaAtualizacao.
        /// <returns>Mensagem de sucesso/erro</returns>
        /// </summary>
        [HttpPut]
        [Route("AlteraRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlteraRegistroScaDadosGarantiaAtualizacao([FromBody] ScaDadosGarantiaAtualizacaoEstruturaUpdateModel Registro)
        {
            try
            {

                // New values and the key of the target record both come in the update body and are
                // passed new data first, key second, then null.
                return Ok(modulo.AlteraRegistroScaDadosGarantiaAtualizacao(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro, null));

            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? StatusCodes.Status500InternalServerError, retorno.Value);

            }
        }

        /// <summary>
        /// Método que exclui um registro ScaDadosGarantiaAtualizacao.
        /// <returns>Mensagem de sucesso/erro</returns>
        /// </summary>
        [HttpDelete]
        [Route("ExcluiRegistro/{IdGarantiaAtualiza}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ExcluiRegistroScaDadosGarantiaAtualizacao(long IdGarantiaAtualiza)
        {
            try
            {

                // The single route segment must bind as a long; for example ExcluiRegistro/77
                // deletes by id 77, while a non-numeric segment is answered with 400.
                return Ok(modulo.ExcluiRegistroScaDadosGarantiaAtualizacao(IdGarantiaAtualiza, null));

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
