using MelveLin.Application.Fabrica.Scania.Services;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.DTO.Results.Fabrica.Scania;
using MelveLin.DTO.Results.Fabrica.Ixrano;
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Fabrica.Scania
{
    /// <summary>
    /// Routes here start with "Fabrica/Scania/ScaExclusaoOs", but the action routes and the service
    /// use the ScaCancelamentoDd names, so a client URL mixes both names, for example
    /// "Fabrica/Scania/ScaExclusaoOs/ListaRegistrosScaCancelamentoDd".
    /// </summary>
    [Route(rota)]
    [ApiController]
    public class ScaExclusaoOsController : ControllerBase
    {
        /// <summary>
        /// This controller is served by ScaCancelamentoDdService, not a service named after
        /// ScaExclusaoOs; it is created with new per controller instance.
        /// </summary>
        private readonly ScaCancelamentoDdService modulo = new ScaCancelamentoDdService();
        private const string rota = "Fabrica/Scania/ScaExclusaoOs";

        /// <summary>
        /// Obter lista de registros do ScaExclusaoOs
        /// </summary>
        /// <returns>Lista</returns>
        /// <response code="200">Requisição realizada com sucesso</response>
        /// <response code="412">Erro: Regra de Negócio (Precondição)</response>
        /// <response code="500">Erro: Exception</response>
        [HttpGet]
        [Route("ListaRegistrosScaCancelamentoDd")]
        [ProducesResponseType(200, Type = typeof(List<ScaCancelamentoDdModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ScaCancelamentoDdModel>> ListaRegistrosScaCancelamentoDd()
        {
            try
            {
                // The list is returned as the service gives it, with no filtering or paging at
                // this layer.
                return Ok(modulo.ListaRegistrosScaCancelamentoDd());
            }
            catch (Exception ex)
            {
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msg.StatusCode ?? 500, msg.Value);
            }
        }
        /// <summary>
        /// Obter a data corrente do ScaExclusaoOs
        /// </summary>
        /// <remarks>Essa rota traz a data corrente</remarks>
        /// <response code="200">Requisição realizada com sucesso</response>
        /// <response code="412">Erro: Regra de Negócio (Precondição)</response>
        /// <response code="500">Erro: Exception</response>
        [HttpGet]
        [Route("ObterDataCorrente")]
        [ProducesResponseType(200, Type = typeof(ScaExclusaoOsDataCorrenteResult))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ScaExclusaoOsDataCorrenteResult> ObterDataCorrente()
        {
            try
            {
                // The service is not consulted here; the response is whatever a freshly
                // constructed ScaExclusaoOsDataCorrenteResult holds, so the current date must be
                // set by that type itself.
                return Ok(new ScaExclusaoOsDataCorrenteResult());
            }
            catch (Exception ex)
            {
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // The shared error mapping falls back to 500 when no status code is returned.
                return StatusCode(msg.StatusCode ?? 500, msg.Value);
            }
        }
        /// <summary>
        /// Obter um registro do ScaExclusaoOs (Específico)
        /// </summary>
        /// <remarks>Essa rota traz um registro do ScaExclusaoOs, desde que o registro exista no banco de dados</remarks>
        /// <response code="200">Requisição realizada com sucesso</response>
        /// <response code="412">Erro: Regra de Negócio (Precondição)</response>
        /// <response code="500">Erro: Exception</response>
        [HttpPost]
        [Route("ObtemRegistroScaCancelamentoDd")]
        [ProducesResponseType(200, Type = typeof(ScaCancelamentoDdModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ScaCancelamentoDdModel> ObtemRegistroScaCancelamentoDd(ScaCancelamentoDdBaseModel identificador)
        {
            try
            {
                // The lookup key is sent as a ScaCancelamentoDdBaseModel in the POST body, not as
                // a route id.
                return Ok(modulo.ObtemRegistroScaCancelamentoDd(identificador));
            }
            catch (Exception ex)
            {
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msg.StatusCode ?? 500, msg.Value);
            }
        }

        /// <summary>
        /// Obter lista de registros do ScaExclusaoOs por filtro
        /// </summary>
        /// <remarks>Essa rota traz os registros do ScaExclusaoOs que atendem ao filtro informado</remarks>
        /// <response code="200">Requisição realizada com sucesso</response>
        /// <response code="412">Erro: Regra de Negócio (Precondição)</response>
        /// <response code="500">Erro: Exception</response>
        [HttpPost]
        [Route("ObtemRegistroScaCancelamentoDdFiltro")]
        [ProducesResponseType(200, Type = typeof(List<ScaCancelamentoDdModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ScaCancelamentoDdModel>> ObtemRegistroScaCancelamentoDdFiltro(ScaExclusaoOsFiltroRequest filtro)
        {
            try
            {
                // The filter arrives as a ScaExclusaoOsFiltroRequest in the POST body; which
                // records match is decided by the service.
                return Ok(modulo.ObtemRegistroScaCancelamentoDdFiltro(filtro));
            }
            catch (Exception ex)
            {
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msg.StatusCode ?? 500, msg.Value);
            }
        }

        /// <summary>
        /// This action has no XML documentation, so Swagger shows it without a summary; it still
        /// returns a string on success.
        /// </summary>
        [HttpPost, Route("CriaRegistroScaCancelamentoDd")]
        [ProducesResponseType(200, Type = typeof(String))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> CriaRegistroScaCancelamentoDd(ScaCancelamentoDdModel registro)
        {
            try
            {
                // The whole model is passed to the service unchanged; the service validates it and
                // decides what the returned string holds.
                return Ok(modulo.CriaRegistroScaCancelamentoDd(registro));
            }
            catch (Exception ex)
            {
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msg.StatusCode ?? 500, msg.Value);
            }
        }

        /// <summary>
        /// Altera um registro ScaExclusaoOs
        /// </summary>
        /// <remarks>Essa rota irá alterar os dados de um registro ScaExclusaoOs no banco de dados</remarks>
        /// <returns>Código do registro</returns>
        /// <response code="200">Requisição realizada com sucesso</response>
        /// <response code="412">Erro: Regra de Negócio (Precondição)</response>
        /// <response code="500">Erro: Exception</response>
        [HttpPut, Route("AlteraRegistroScaCancelamentoDd")]
        [ProducesResponseType(200, Type = typeof(String))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlteraRegistroScaCancelamentoDd(ScaCancelamentoDdEstruturaUpdateModel registro)
        {
            try
            {
                // The new data and the identifier of the record being changed are taken from one
                // body and passed separately to the service.
                return Ok(modulo.AlteraRegistroScaCancelamentoDd(registro.NovosDadosRegistro, registro.IdentificadorRegistro));
            }
            catch (Exception ex)
            {
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msg.StatusCode ?? 500, msg.Value);
            }
        }
    }
}
