using MelveLin.ExceptionManager;
using MelveLin.Filters;
using MelveLin.Recapagem.Modulos;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using MelveLin.DTO.Models.Recapagem;

namespace MelveLin.Controllers.Recapagem
{
    /// <summary>
    /// This controller lists, reads, creates, updates and deletes user notification settings. Only
    /// listing takes no filter at all.
    /// </summary>
    [Route("Recapagem/JunNotificacoesUsuario")]
    [ApiController]
    public class JunNotificacoesUsuarioController : ControllerBase
    {
        /// <summary>
        /// This copies the route prefix above.
        /// </summary>
        private const string rota = "Recapagem/JunNotificacoesUsuario";
        /// <summary>
        /// A module is created per controller instance, which means one per request.
        /// </summary>
        private readonly JunNotificacoesUsuarioModulo modulo = new JunNotificacoesUsuarioModulo();

        #region GET

        /// <summary>
        /// Lista os objetos de acordo com os parâmetros informados na query.
        /// </summary>
        /// <returns>Retorna a lista de objetos JunNotificacoesUsuario</returns>
        /// <response code="200">Retorna o resultado não nulo</response>
        /// <response code="412">Erro de validação</response>
        /// <response code="500">Erro interno</response>
        [AcceptVerbs("GET")]
        [Route("Lista")]
        [ProducesResponseType(typeof(List<JunNotificacoesUsuarioModel>), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<JunNotificacoesUsuarioModel>> ListaRegistrosJunNotificacoesUsuario()
        {
            try
            {
                // There is no company, branch or user filter, so the module decides which settings
                // are returned.
                return Ok(modulo.ObterListaJunNotificacoesUsuario());
            }
            catch (Exception ex)
            {
                // Errors become a status and message, with 500 when no status is set.
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msg.StatusCode ?? 500, msg.Value);
            }
        }

        #endregion

        #region POST

        /// <summary>
        /// Exibe informações de registros passados por Id
        /// </summary>
        /// <param name="Identificador">Informação do registro</param>
        /// <returns>Retorna o objeto JunNotificacoesUsuario desejado</returns>
        /// <response code="200">Retorna o resultado não nulo</response>
        /// <response code="412">Erro de validação</response>
        /// <response code="500">Erro interno</response>
        [AcceptVerbs("POST")]
        [Route("ObtemRegistro")]
        [ProducesResponseType(typeof(JunNotificacoesUsuarioModel), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<JunNotificacoesUsuarioModel> ObtemRegistroJunNotificacoesUsuario(JunNotificacoesUsuarioBaseModel Identificador)
        {
            try
            {
                // The key is read from the body of this POST, not from the route.
                return Ok(modulo.ObterRegistroJunNotificacoesUsuario(Identificador));
            }
            catch (Exception ex)
            {
                // Errors become a status and message, with 500 when no status is set.
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msg.StatusCode ?? 500, msg.Value);
            }
        }

        /// <summary>
        /// Cria um registro do tipo JunNotificacoesUsuario
        /// </summary>
        /// <param name="Registro">Registro a ser criado</param>
        /// <returns>Retorna somente uma mensagem</returns>
        /// <response code="200">Retorna o resultado não nulo</response>
        /// <response code="412">Erro na criação do registro</response>
        /// <response code="500">Erro interno</response>
        [AcceptVerbs("POST")]
        [Route("CriaRegistro")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> CriaRegistroJunNotificacoesUsuario(JunNotificacoesUsuarioModel Registro)
        {
            try
            {
                // The 200 body is only the module's message. A duplicate setting for the same user
                // is rejected only if the module checks for it.
                return Ok(modulo.CriaRegistroJunNotificacoesUsuario(Registro));
            }
            catch (Exception ex)
            {
                // Errors become a status and message, with 500 when no status is set.
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msg.StatusCode ?? 500, msg.Value);
            }
        }
        #endregion

        #region PUT

        /// <summary>
        /// Altera o objeto JunNotificacoesUsuario
        /// </summary>
        /// <param name="Registro">Registro com os novos dados</param>
        /// <returns>Retorna somente uma mensagem</returns>
        /// <response code="200">Retorna o resultado não nulo</response>
        /// <response code="412">Erro na alteração do registro</response>
        /// <response code="500">Erro interno</response>
        [AcceptVerbs("PUT")]
        [Route("AlteraRegistro")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> AlteraRegistroJunNotificacoesUsuario(JunNotificacoesUsuarioEstruturaUpdateModel Registro)
        {
            try
            {
                // The new data goes to the module first and the key of the target record second.
                // If the wrapper is null, reading its parts throws, which goes to the catch.
                return Ok(modulo.AlteraRegistroJunNotificacoesUsuario(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro));
            }
            catch (Exception ex)
            {
                // Errors become a status and message, with 500 when no status is set.
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msg.StatusCode ?? 500, msg.Value);
            }
        }
        #endregion

        #region DELETE
        /// <summary>
        /// Deleta um objeto JunNotificacoesUsuario
        /// </summary>
        /// <param name="usuario">Código do usuário.</param>
        /// <returns>Retorna somente uma mensagem</returns>
        /// <response code="200">Retorna o resultado não nulo</response>
        /// <response code="412">Erro no processo</response>
        /// <response code="500">Erro interno</response>
        [AcceptVerbs("DELETE")]
        [Route("DeletaRegistro/{usuario}")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> DeletaRegistroJunNotificacoesUsuario(int usuario)
        {
            // The delete uses only the user code from the route, so the module decides which of
            // that user's settings are removed.
            try
            {
                // The module's message is returned with a 200 status, and nothing here checks
                // whether any setting existed for the user.
                return Ok(modulo.DeletaRegistroJunNotificacoesUsuario(usuario));
            }
            catch (Exception ex)
            {
                // Errors become a status and message, with 500 when no status is set.
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(msg.StatusCode ?? 500, msg.Value);
            }
        }
        #endregion
    }
}
