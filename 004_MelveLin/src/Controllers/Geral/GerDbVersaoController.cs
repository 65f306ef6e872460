/*
 * Exposes HTTP endpoints under Geral/GerDbVersao that let a client set and read the restricted
 * time window for scripts, read when scripts last ran and ask whether scripts are running now.
 * Every action hands the work to the one GerDBVersaoModulo held in a field and only turns its
 * result or exception into an HTTP response. Failures from any action pass through
 * ExceptionManager.RetornaMensagemDeErro. Its status code is used when present and 500 otherwise,
 * and its Value becomes the body.
 */
using MelveLin.DTO.Models.Geral;
using System;
using System.Collections.Generic;
using MelveLin.Geral.Modulos;
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using MelveLin.Geral;

namespace MelveLin.Controllers.Geral
{
    [Route("Geral/[controller]")]
    [ApiController]
    public class GerDbVersaoController : ControllerBase
    {
        // Instancia a classe que conterá os métodos referentes a esta controller
        private readonly GerDBVersaoModulo _gerDbVersaoModulo = new GerDBVersaoModulo();

        /// <summary>
        /// Stores the window sent in the body. Nothing from the module call is returned, so the
        /// only success body is the fixed confirmation text.
        /// </summary>
        [HttpPost]
        [Route("DefineHorarioRestritoScripts")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> DefineHorarioRestritoScripts(HorarioRestritoScriptsModel model)
        {
            try
            {
                _gerDbVersaoModulo.DefineHorarioRestritoScripts(model);
                // The format has a single placeholder filled with a constant, so the body always
                // reads "Horário restrito alterado com sucesso!" whatever the model holds.
                return Ok(string.Format("{0} alterado com sucesso!", "Horário restrito"));
            }
            catch (Exception e)
            {
                var msgErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                // When the translated error carries no status code, GetValueOrDefault falls back
                // to 500, the status documented for failures above.
                return StatusCode(msgErro.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError), msgErro.Value);
            }
        }

        [HttpGet]
        [Route("ObterDataUltimaExecucaoScripts")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ObterDataUltimaExecucaoScripts()
        {
            try
            {
                // The module's value is returned as given; nothing here formats or checks the date
                // text.
                return Ok(_gerDbVersaoModulo.ObterDataUltimaExecucaoScripts());
            }
            catch (Exception e)
            {
                var msgErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(msgErro.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError), msgErro.Value);
            }
        }

        [HttpGet]
        [Route("ObterExecutandoScripts")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(bool))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<bool> ObterExecutandoScripts()
        {
            try
            {
                // The action is named ObterExecutandoScripts but calls ExecutandoScripts on the
                // module, and that bool goes straight into the 200 body.
                return Ok(_gerDbVersaoModulo.ExecutandoScripts());
            }
            catch (Exception e)
            {
                var msgErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(msgErro.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError), msgErro.Value);
            }
        }

        [HttpGet]
        [Route("ObterHorarioRestritoScripts")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(HorarioRestritoScriptsModel))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<HorarioRestritoScriptsModel> ObterHorarioRestritoScripts()
        {
            try
            {
                // Returns the same model type that DefineHorarioRestritoScripts accepts, so a
                // client can read the window, edit it and post it back.
                return Ok(_gerDbVersaoModulo.ObterHorarioRestritoScripts());
            }
            catch (Exception e)
            {
                var msgErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(msgErro.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError), msgErro.Value);
            }
        }
    }
}
