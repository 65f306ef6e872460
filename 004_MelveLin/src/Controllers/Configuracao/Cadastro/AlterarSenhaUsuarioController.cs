using System;
using System.Collections.Generic;
using MelveLin.DTO.Models.Geral;
using MelveLin.Utils;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using MelveLin.Geral.Compartilhado.Modulo;
using MelveLin.ExceptionManager;

namespace MelveLin.Controllers.Configuracao.Cadastro
{
    /// <summary>
    /// The route is fixed and the action route is empty, so the whole endpoint is
    /// "Geral/Cadastros/AlteraSenhaUsuario".
    /// </summary>
    [Route("Geral/Cadastros/AlteraSenhaUsuario")]
    [ApiController]
    public class AlterarSenhaUsuarioController : ControllerBase
    {
        /// <summary>
        /// Método para alterar a senha do usuário.
        /// </summary>
        /// <param name="model">Modelo do request, cujos parâmetros são:
        ///<para>usuario: Código do usuario de login do usuário (login.i_usuario).</para>
        ///<para>senhaAtual: Senha atual do usuário.</para>
        ///<para>senhaNova: Nova senha do usuário.</para>
        ///</param>
        [Microsoft.AspNetCore.Mvc.AcceptVerbs("POST")]
        [Microsoft.AspNetCore.Mvc.Route("")]
        [Microsoft.AspNetCore.Mvc.ProducesResponseType(200, Type = typeof(string))]
        [Microsoft.AspNetCore.Mvc.ProducesResponseType(412, Type = typeof(string))]
        [Microsoft.AspNetCore.Mvc.ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]

        public Microsoft.AspNetCore.Mvc.ActionResult<string> AlteraSenhaUsuario([Microsoft.AspNetCore.Mvc.FromBody] AlteraSenhaUsuarioRequest model)
        {
            // Any failure during the change, including a rejected current password, comes out
            // through the shared error handler and not as a 200.
            try
            {
                // A new module is created for each call, so no state is kept between requests.
                GerUsuario gerUsuario = new GerUsuario();
                // This call has no return value. If it returns without throwing, the change is
                // treated as done and the fixed success text is sent.
                gerUsuario.AlteraSenhaUsuario(model);
                return Ok("Senha alterada com sucesso.");
            }
            catch (System.Exception exception)
            {
                // This uses the same error mapping as the other endpoints that declare 412 and 500
                // responses.
                Microsoft.AspNetCore.Mvc.ObjectResult erros = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                // A missing status code from the handler is sent as 500.
                return StatusCode(erros.StatusCode.GetValueOrDefault(500), erros.Value!);
            }
        }
    }
}
