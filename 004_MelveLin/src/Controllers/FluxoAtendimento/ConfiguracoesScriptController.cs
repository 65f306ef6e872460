using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.ExceptionManager;
using MelveLin.Utils;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.FluxoAtendimento
{
    /// <summary>
    /// Controller de configurações de scripts do FAA
    /// </summary>
    [ApiController]
    [Route("FluxoAtendimento/Configuracoes/Script")]
    public class ConfiguracoesScriptController : ControllerBase
    {
        private readonly CacCaaScriptModulo parametroModulo = new CacCaaScriptModulo();

        /// <summary>
        /// Obtém as configurações de script do atendimento Fluxo
        /// </summary>
        /// <response code="200">Registro encontrado e json com os dados retornado</response>
        /// <response code="500">Ocorreu um erro ao buscar os dados</response>
        [AcceptVerbs("GET")]
        [Route("ObterConfiguracoesScript")]
        [ProducesResponseType(200, Type = typeof(List<CacCaaScriptModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<CacCaaScriptModel>> ObterConfiguracoesScript()
        {
            try
            {
                // The fixed character 'F' is passed for every call, so this endpoint never returns
                // scripts for any other value.
                var result = parametroModulo.ObterConfigScript('F');
                return Ok(result);
            }
            catch (Exception erro)
            {
                var erroRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(erroRetorno.StatusCode.GetValueOrDefault(500), erroRetorno.Value);
            }
        }

        /// <summary>
        /// Insere as configurações de script do atendimento Fluxo
        /// </summary>
        /// <response code="200">Registro inserido com sucesso</response>
        /// <response code="500">Ocorreu um erro ao inserir o registro</response>
        [AcceptVerbs("POST")]
        [Route("InserirConfiguracoesScript")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> InserirConfiguracoesScript(CacCaaScriptModel Model)
        {
            try
            {
                parametroModulo.GravarConfigScriptFAA(Model);
                return Ok("Configurações Scripts FAA inserido(a) com sucesso!");
            }
            catch (Exception erro)
            {
                // This catch differs from the rest of the file: it builds a user message through
                // the connection singleton with an empty second argument.
                var retorno = Conexao.GetInstance().RetornaMensagemUsuario(erro, "");
                // Always answers 400 here, whatever the exception, even though the declared
                // failure response is 500.
                return StatusCode(400, retorno);
            }
        }

        /// <summary>
        /// Altera as configurações de script do atendimento Fluxo
        /// </summary>
        /// <response code="200">Registro alterado com sucesso</response>
        /// <response code="500">Ocorreu um erro ao alterar o registro</response>
        [AcceptVerbs("PUT")]
        [Route("AlterarConfiguracoesScript")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlterarConfiguracoesScript(CacCaaScriptModel Model)
        {
            try
            {
                parametroModulo.AlterarConfigScriptFAA(Model);
                return Ok("Configurações Scripts FAA alterado com sucesso!");
            }
            catch (Exception erro)
            {
                var retorno = Conexao.GetInstance().RetornaMensagemUsuario(erro, "");
                // As on insert, any failure while altering a script becomes a 400 with the user
                // message from the connection.
                return StatusCode(400, retorno);
            }
        }

        /// <summary>
        /// Deleta configurações do FAA
        /// </summary>
        /// <response code="200">Registro deletado com sucesso</response>
        /// <response code="412">Os parametros não foram informado (no corpo há maiores informações do erro ocorrido)</response>
        /// <response code="500">Ocorreu um erro ao deletar o registro</response>
        [AcceptVerbs("DELETE")]
        [Route("DeletaConfiguracoesScript/{codigo}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> DeletaConfiguracoesScript(Int32 codigo)
        {
            try
            {
                // The script is removed by the codigo route value alone; errors keep the exception
                // manager's status, defaulting to 500.
                parametroModulo.DeletarConfigScriptFAA(codigo);
                return Ok("Configuração de script excluído(s) com sucesso!");
            }
            catch (Exception erro)
            {
                var erroRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(erroRetorno.StatusCode.GetValueOrDefault(500), erroRetorno.Value);
            }
        }
    }
}
