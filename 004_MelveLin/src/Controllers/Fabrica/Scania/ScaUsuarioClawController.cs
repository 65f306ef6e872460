using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using MelveLin.Application.Fabrica.Scania.Services;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Fabrica.Scania
{
    #region [ ScaUsuarioClawController ]

    /// <summary>
    /// Controller de rotas da Rota "Fabrica/Scania/UsuarioClaw/ScaUsuarioClaw"
    /// </summary>
    /// <remarks>
    /// INDICE
    /// <para>+ ListaRegistrosScaUsuarioClaw - GET</para>
    /// <para>+ ObtemRegistroScaUsuarioClaw - POST</para>
    /// <para>+ CriaRegistroScaUsuarioClaw - POST</para>
    /// <para>+ AlteraRegistroScaUsuarioClaw - PUT</para>
    /// <para>+ VerificaSenhaScaUsuarioClaw - POST</para>
    /// </remarks>
    [Route(rota)]
    [ApiController]
    public class ScaUsuarioClawController : ControllerBase
    {
        /// <summary>
        /// This controller derives straight from ControllerBase rather than the shared base used by
        /// the discount controllers.
        /// </summary>
        private const string rota = "Fabrica/Scania/UsuarioClaw/ScaUsuarioClaw";

        /// <summary>
        /// Each request builds its own controller and therefore its own service instance.
        /// </summary>
        readonly ScaUsuarioClawService modulo = new ScaUsuarioClawService();

        /// <summary>
        /// Obtém a lista de todos os usuários Claw cadastrados
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        [Route("Lista")]
        [ProducesResponseType(200, Type = typeof(List<ScaUsuarioClawObtemUsuarioModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ScaUsuarioClawObtemUsuarioModel>> ListaRegistrosScaUsuarioClaw()
        {
            // This list takes no parameters, so it is not filtered by empresa or revenda.
            try
            {
                // Whatever list the service returns, including an empty one, is sent back with
                // 200.
                var lista = modulo.ObterListaScaUsuarioClaw();
                return Ok(lista);
            }
            catch (Exception erro)
            {
                // Failures are mapped by the manager, falling back to 500.
                var erroMessage = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(erroMessage.StatusCode ?? 500, erroMessage.Value);
            }
        }

        /// <summary>
        /// Obtém os dados do usuário Claw
        /// </summary>
        /// <param name="Identificador"></param>
        /// <remarks>
        /// Modelo de Requisição (Caixa: Body)
        /// <para>{</para>
        /// <para>"empresa": 0,</para>
        /// <para>"codRevenda": 0,</para>
        /// <para>"codUsuarioBeltaro": 0,</para>
        /// <para>"nomeUsuario": "string"</para>
        /// <para>}</para>
        /// Modelo de Resposta (Status Code - 200)
        /// <para>Retorna a lista dos usuários correspondentes aos parametros enviados</para>
        /// <para>{</para>
        /// <para> "codUsuarioBeltaro": 0, </para>
        /// <para>"nomeUsuario": "string", </para>
        /// <para>"log": "string", </para>
        /// <para>"ativo": "string", </para>
        /// <para>"dataCriacao": "2022-03-15T20:49:30.587Z", </para>
        /// <para>"dataAlteracao": "2022-03-15T20:49:30.587Z", </para>
        /// <para>"dataExclusao": "2022-03-15T20:49:30.587Z"</para>
        /// <para>}</para>
        /// </remarks>
        /// <returns></returns>
        [HttpPost]
        [Route("ObtemRegistro")]
        [ProducesResponseType(200, Type = typeof(ScaUsuarioClawObtemUsuarioModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ScaUsuarioClawObtemUsuarioModel> ObtemRegistroScaUsuarioClaw([NotNull] ScaUsuarioClawBaseModel Identificador)
        {
            // The identifier combines empresa, revenda, user code and name, and is sent in the
            // body, hence POST.
            try
            {
                // The result is one user model even though the variable is named lista.
                var lista = modulo.ObterRegistroScaUsuarioClaw(Identificador);
                return Ok(lista);
            }
            catch (Exception erro)
            {
                // A lookup failure reaches the client only through this mapping, never as a direct
                // 404.
                var erroMessage = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(erroMessage.StatusCode ?? 500, erroMessage.Value);
            }
        }

        /// <summary>
        /// Cria um registro do usuário Claw
        /// </summary>
        /// <param name="Registro"></param>
        /// <remarks>
        /// Modelo de Requisição (Caixa: Body)
        /// <para>{</para>
        /// <para>"empresa": 0,</para>
        /// <para>"codRevenda": 0,</para>
        /// <para>"codUsuarioBeltaro": 0,</para>
        /// <para>"nomeUsuario": "string",</para>
        /// <para>"ativo": "string",</para>
        /// <para>"senhaUsuario": "string"</para>
        /// <para>}</para>
        /// Modelo de Resposta (Status Code - 200)
        /// <para>Retorna uma mensagem que identifica quantas linhas foram adicionadas como retorno do método</para>
        /// <para>"1 linha afetada"</para>
        /// </remarks>
        /// <returns></returns>
        [HttpPost]
        [Route("CriaRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> CriaRegistroScaUsuarioClaw([NotNull] ScaUsuarioClawCriaUsuarioModel Registro)
        {
            // The create body carries senhaUsuario, which the service receives as part of the
            // model.
            try
            {
                // The service returns a text count of inserted rows that is passed on unchanged.
                var retorno = modulo.CriaRegistroScaUsuarioClaw(Registro);
                return Ok(retorno);
            }
            catch (Exception erro)
            {
                // Insert errors use the manager's status, or 500 when none is set.
                var erroMessage = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(erroMessage.StatusCode ?? 500, erroMessage.Value);
            }
        }

        /// <summary>
        /// Altera os dados de um usuário Claw
        /// </summary>
        /// <param name="Registro"></param>
        /// <remarks>
        /// Modelo de Requisição (Caixa: Body)
        /// <para>{</para>
        /// <para>"codUsuarioBeltaro": 0,</para>
        /// <para>"nomeUsuario": "string",</para>
        /// <para>"ativo": "string"</para>
        /// <para>}</para>
        /// Modelo de Resposta (Status Code - 200)
        /// <para>Retorna uma mensagem que identifica quantas linhas foram alteradas como retorno do método</para>
        /// <para>"1 linha afetada"</para>
        /// </remarks>
        /// <returns></returns>
        [HttpPut]
        [Route("AlteraRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlteraRegistroScaUsuarioClaw([NotNull] ScaUsuarioClawEstruturaUpdateClawModel Registro)
        {

            // The update body carries only the user code, name and active flag, so the password is
            // not changed by this route.
            try
            {
                // The whole body goes to the service as one object, unlike the discount updates
                // that split identifier and new data.
                var retorno = modulo.AlteraRegistroScaUsuarioClaw(Registro);
                return Ok(retorno);
            }
            catch (Exception erro)
            {
                // Update errors are mapped the same way, with 500 as the fallback.
                var erroMessage = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(erroMessage.StatusCode ?? 500, erroMessage.Value);
            }
        }

        /// <summary>
        /// Verifica se a senha corresponde a do usuário Claw
        /// </summary>
        /// <param name="IdentificadorSenha"></param>
        /// <remarks>
        /// Modelo de Requisição (Caixa: Body)
        /// <para>{</para>
        /// <para>"empresa": 0,</para>
        /// <para>"codRevenda": 0,</para>
        /// <para>"codUsuarioBeltaro": 0,</para>
        /// <para>"senhaUsuario": "string"</para>
        /// <para>}</para>
        /// Modelo de Resposta (Status Code - 200)
        /// <para>Retorna um boleano, caso sejá correspondente a senha retorna true, caso seja incorreto retorna false</para>
        /// <para>true</para>
        /// </remarks>
        /// <returns></returns>
        [HttpPost]
        [Route("VerificaSenha")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<Boolean> VerificaSenhaScaUsuarioClaw([NotNull] ScaUsuarioClawVerificaSenhaModel IdentificadorSenha)
        {
            // The answer is true when the password matches and false when it does not, so a wrong
            // password still returns 200.
            try
            {
                // The service compares senhaUsuario against the user named by empresa, revenda and
                // user code.
                var retorno = modulo.VerificaSenhaScaUsuarioClaw(IdentificadorSenha);
                return Ok(retorno);
            }
            catch (Exception erro)
            {
                // Only an exception, not a wrong password, produces a non-200 status here.
                var erroMessage = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(erroMessage.StatusCode ?? 500, erroMessage.Value);
            }
        }

    }

    #endregion
}
