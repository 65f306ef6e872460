/*
 * Serves HTTP endpoints for PecCotacaoServico records that are keyed by Empresa, Revenda and
 * Cotacao, plus Sequencia for deletion, and passes each request to one PecCotacaoServicoModulo.
 * Lookup and creation read the request body, while listing and deletion take their keys from URL
 * segments. Each action sends the module's return value as the 200 body, and each one catches
 * every exception and maps it to a status code and body through
 * ExceptionManager.RetornaMensagemDeErro.
 */
using System;
using System.Collections.Generic;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Pecas.Modulos;
using Microsoft.AspNetCore.Mvc;
using MelveLin.ExceptionManager;

namespace MelveLin.Controllers.Pecas
{
    /// <summary>
    /// Each action route is appended to the rota constant, so listing is served under
    /// Pecas/Pecas.Cadastros/PecCotacaoServico/Lista/....
    /// </summary>
    [Route(rota)]
	[ApiController]
	public class PecCotacaoServicoController : ControllerBase
	{
        const string rota = "Pecas/Pecas.Cadastros/PecCotacaoServico";

        /// <summary>
        /// This module is built when the controller is constructed and shared by all actions on
        /// that instance.
        /// </summary>
        private readonly PecCotacaoServicoModulo modulo = new PecCotacaoServicoModulo();

        /// <summary>
        /// The three keys bind from URL segments, so GET .../Lista/1/2/300 calls the module with 1,
        /// 2, 300 and null. A segment that is not an integer fails binding, and ApiController then
        /// answers 400 before the action runs.
        /// </summary>
        [HttpGet, Route("Lista/{Empresa}/{Revenda}/{Cotacao}")]
		[ProducesResponseType(200, Type = typeof(List<PecCotacaoServicoModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<PecCotacaoServicoModel>> ListaRegistrosPecCotacaoServico(int Empresa, int Revenda, int Cotacao)
		{
		    try
		    {
		        return Ok(modulo.ObterListaPecCotacaoServico(Empresa, Revenda, Cotacao, null));
		    }
            catch (Exception erro)
            {
                var objResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(objResult.StatusCode ?? 500, objResult.Value);
            }
        }

        [HttpPost, Route("ObtemRegistro")]
        [ProducesResponseType(200, Type = typeof(PecCotacaoServicoModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<PecCotacaoServicoModel> ObtemRegistroPecCotacaoServico(PecCotacaoServicoBaseModel Identificador)
        {
            try
            {
                // The identifier model is read from the POST body, and null goes to the module as
                // its last argument.
                return Ok(modulo.ObterRegistroPecCotacaoServico(Identificador, null));
            }
            catch (Exception erro)
            {
                var objResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(objResult.StatusCode ?? 500, objResult.Value);
            }
        }

        [HttpPost, Route("CriaRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> CriaRegistroPecCotacaoServico(PecCotacaoServicoModel Registro)
		{
		    try
		    {
                // The module's return value is the 200 body here, so the success text depends on
                // CriaRegistroPecCotacaoServico.
                return Ok(modulo.CriaRegistroPecCotacaoServico(Registro, null));
            }
            catch (Exception erro)
            {
                var objResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(objResult.StatusCode ?? 500, objResult.Value);
            }
        }

        [HttpPut, Route("AlteraRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlteraRegistroPecCotacaoServico(PecCotacaoServicoEstruturaUpdateModel Registro)
		{
		    try
		    {
                // The update wrapper is split before the call: the new field values go first and
                // the identifier of the row to change goes second, so the module receives them as
                // separate arguments.
                return Ok(modulo.AlteraRegistroPecCotacaoServico(Registro.NovosDadosRegistro ,Registro.IdentificadorRegistro, null));
            }
            catch (Exception erro)
            {
                var objResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(objResult.StatusCode ?? 500, objResult.Value);
            }
        }

        /// <summary>
        /// Deletion needs all four key segments, so DELETE .../ExcluiRegistro/1/2/300/4 binds
        /// Empresa=1, Revenda=2, Cotacao=300 and Sequencia=4.
        /// </summary>
        [HttpDelete, Route("ExcluiRegistro/{Empresa}/{Revenda}/{Cotacao}/{Sequencia}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ExcluiRegistroPecCotacaoServico(int Empresa, int Revenda, int Cotacao, int Sequencia)
		{
		    try
		    {
                return Ok(modulo.ExcluiRegistroPecCotacaoServico(Empresa, Revenda, Cotacao, Sequencia, null));
            }
            catch (Exception erro)
            {
                var objResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                // When the handler gives no StatusCode the reply falls back to 500, and the
                // handler's Value is still sent as the body.
                return StatusCode(objResult.StatusCode ?? 500, objResult.Value);
            }
        }
    }
}
