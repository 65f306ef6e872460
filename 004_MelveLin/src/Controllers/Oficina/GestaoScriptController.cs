/*
 * Provides HTTP endpoints under Oficina/Gestao/Script to read, insert, alter and delete script
 * configuration records. Each call is handed to the CacCaaScriptOficinaModulo held by the
 * controller instance. The GET and DELETE actions map exceptions through
 * ExceptionManager.RetornaMensagemDeErro. The insert and update actions instead turn any exception
 * into a 400 response carrying the user-message list from Conexao. Success replies for writes are
 * plain text built on the shared mensagemRetorno prefix.
 */
using System;
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.ExceptionManager;
using MelveLin.Utils;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;

namespace MelveLin.Controllers.Oficina
{
    [Route("Oficina/Gestao/Script")]
    [ApiController]
    public class GestaoScriptController : ControllerBase
    {
        /// <summary>
        /// The field initializer runs each time the controller is constructed, so the module lives
        /// only as long as that controller instance.
        /// </summary>
        CacCaaScriptOficinaModulo cacCaaScriptOficinaModulo = new();
        /// <summary>
        /// This is the prefix for each write's success text; for example, an insert answers with
        /// this text followed by " inserido(a) com sucesso!".
        /// </summary>
        string mensagemRetorno = "Configurações de Scripts da Central de Agendamentos da Oficina";

        [AcceptVerbs("GET")]
        [Route("ObterConfiguracoesScript")]
        [ProducesResponseType(200, Type = typeof(List<CacCaaScriptModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<CacCaaScriptModel>> ObterConfiguracoesScript()
        {
            try
            {                
                return Ok(cacCaaScriptOficinaModulo.ObterConfigScript());
            }
            catch (Exception ex)
            {
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // The null-coalescing fallback keeps the response at 500 when the mapped result
                // carries no status code.
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("InserirConfiguracoesScript")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> InserirConfiguracoesScript([FromBody] CacCaaScriptModel model)
        {
            try
            {
                cacCaaScriptOficinaModulo.GravarConfigScript(model);

                return Ok($"{mensagemRetorno} inserido(a) com sucesso!"); 
            }
            catch (Exception ex)
            {
                // Insert failures always answer 400, whatever the exception type. The body is the
                // message list, not an ExceptionManager result.
                List<string> retorno = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(400, retorno);
            }
        }

        [AcceptVerbs("PUT")]
        [Route("AlterarConfiguracoesScript")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlterarConfiguracoesScript([FromBody] CacCaaScriptModel model)
        {
            try
            {
                cacCaaScriptOficinaModulo.AlterarConfigScript(model);

                return Ok($"{mensagemRetorno} alterado com sucesso!");
            }
            catch (Exception ex)
            {
                // This uses the same fixed-400 mapping as the insert action.
                List<string> retorno = Conexao.GetInstance().RetornaMensagemUsuario(ex, "");
                return StatusCode(400, retorno);
            }
        }        

        [AcceptVerbs("DELETE")]
        [Route("ExcluirConfiguracoesScript/{codigo}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ExcluirConfiguracoesScript(int codigo)
        {
            try
            {
                // codigo comes from the route segment. A non-numeric segment fails model binding,
                // and [ApiController] answers 400 before this action runs.
                cacCaaScriptOficinaModulo.ExcluirConfigScript(codigo);

                return Ok($"{mensagemRetorno} excluído(s) com sucesso!");
            }
            catch (Exception ex)
            {
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }
    }
}
