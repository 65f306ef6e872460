using System;
using System.Collections.Generic;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using MelveLin.ExceptionManager;
using MelveLin.DTO.Models.Geral;
using MelveLin.Geral.Modulos;

namespace MelveLin.Controllers.Geral
{
    using ExceptionManager = MelveLin.ExceptionManager.ExceptionManager;

    [Route($"{rota}")]
    [ApiController]

    public class GerAlertaUsuarioController : ControllerBase
    {
        private readonly GerAlertaUsuarioModulo modulo = new GerAlertaUsuarioModulo();

        private const string rota = "Geral/GerAlertaUsuario";
        [HttpGet]
        [Route("Lista")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(List<GerAlertaUsuarioModel>))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<GerAlertaUsuarioModel>> ListaRegistrosGerAlertaUsuario()
        {
            try
            {
                var list = modulo.ObterListaGerAlertaUsuario();
                return Ok(list);
            }
            catch (Exception ex)
            {
                var returnMsg = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(returnMsg.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError), returnMsg.Value);
            }
        }
        [HttpGet]
        [Route("ListaAlertas/{usuario}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(List<GerAlertaUsuarioModel>))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<GerAlertaUsuarioModel>> ListaAlertasGerAlertaUsuario(int usuario)
        {
            try
            {
                var list = modulo.ObterListaGerAlertaUsuarioAtivo(usuario);
                return Ok(list);
            }
            catch (Exception ex)
            {
                var returnMsg = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(returnMsg.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError), returnMsg.Value);
            }
        }
        [HttpPost]
        [Route("ObtemRegistro")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(GerAlertaUsuarioModel))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<GerAlertaUsuarioModel> ObtemRegistroGerAlertaUsuario(GerAlertaUsuarioBaseModel Identificador)
        {
            try
            {
                var Retorno = modulo.ObterRegistroGerAlertaUsuario(Identificador);
                return Ok(Retorno);
            }
            catch (Exception ex)
            {
                var returnMsg = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(returnMsg.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError), returnMsg.Value);
            }
        }
        [HttpPost]
        [Route("CriaRegistro")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> CriaRegistroGerAlertaUsuario(GerAlertaUsuarioModel Registro)
        {
            try
            {
                var Retorno = modulo.CriaRegistroGerAlertaUsuario(Registro);

                return Ok(Retorno);
            }
            catch (Exception ex)
            {
                var returnMsg = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(returnMsg.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError), returnMsg.Value);
            }
        }
        [HttpPut]
        [Route("AlteraRegistro")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlteraRegistroGerAlertaUsuario(GerAlertaUsuarioEstruturaUpdateModel Registro)
        {
            try
            {
                var Retorno = modulo.AlteraRegistroGerAlertaUsuario(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro);

                return Ok(Retorno);
            }
            catch (Exception ex)
            {
                var returnMsg = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(returnMsg.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError), returnMsg.Value);
            }
        }
        [HttpDelete]
        [Route("ExcluiRegistro/{IdAlerta}/{Usuario}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ExcluiRegistroGerAlertaUsuario(long IdAlerta, int Usuario)
        {
            try
            {
                var Retorno = modulo.ExcluiRegistroGerAlertaUsuario(IdAlerta, Usuario);

                return Ok(Retorno);
            }
            catch (Exception ex)
            {
                var returnMsg = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(returnMsg.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError), returnMsg.Value);
            }
        }

        [HttpGet]
        [Route("ListaAlertasAtivoNotificacao/{empresa}/{revenda}/{usuario}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(List<GerAlertaUsuarioAtivoModel>))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<GerAlertaUsuarioAtivoModel>> ListaRegistrosGerAlertaUsuarioNotificacao(int empresa, int revenda, int usuario)
        {
            try
            {
                var list = modulo.ObterListaGerAlertaUsuarioNotificacao(empresa, revenda, usuario);
                return Ok(list);
            }
            catch (Exception ex)
            {
                var returnMsg = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(returnMsg.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError), returnMsg.Value);
            }
        }
    }
}
