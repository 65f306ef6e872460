/*
 * Issues and refreshes authorization tokens. The anonymous login action checks the posted form
 * data, hands real credentials to LoginToken with a FatVendedorModulo, and writes an error log
 * entry before returning 400 on failure. The refresh action passes the given token to
 * TokenProvider.
 */
using MelveLin.DTO.Models.Seguranca;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral;
using MelveLin.Seguranca;
using MelveLin.SisLog.Modulo;
using MelveLin.Utils;
using System;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using MelveLin.DTO.Models.SisLog;

namespace MelveLin.Controllers.Seguranca
{
    /// <summary>
    /// Classe para obter o token de autorização
    /// </summary>
    [ApiController]
    public class TokenController : ControllerBase
    {
        /// <summary>
        /// AllowAnonymous lets this action run without a token, since it is the one that issues
        /// tokens.
        /// </summary>
        [AllowAnonymous]
        [Route("token")]
        [HttpPost]
        [ProducesResponseType(200, Type = typeof(Token))]
        [ProducesResponseType(400, Type = typeof(string))]
        [MethodGroup("MelveLin")]
        [MethodGroup("Catalogo.Seguranca")]
        public ActionResult<Token> ValidaUsuario([FromForm] DadosUsuarioLoginModel dadosLogin)
        {
            try
            {
                // When grant_type, username and password are all the string "0", a default Token
                // is returned and no credential check runs.
                if ((dadosLogin.grant_type == "0") && (dadosLogin.username == "0") && (dadosLogin.password == "0"))
                    return Ok(new Token());
                var login = new LoginToken();
                // LoginToken receives a new FatVendedorModulo, which it uses while validating the
                // login.
                return Ok(login.ValidaLoginToken(dadosLogin, new FatVendedorModulo()));
            }
            catch (Exception erro)
            {
                // The failure is logged with the username and the error message, under the
                // Seguranca process and the Erro severity, before the 400 is built.
                SisLogSingleton.GravarLogAsync(new SisLogBaseModel()
                {
                    Descricao = $"Falha ao buscar token para o usuário {dadosLogin.username}: {erro.Message}",
                    Processo = EnumListaProcessos.Seguranca,
                    Operacao = 1
                }, EnumListaSeveridades.Erro);
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(erro,""));
            }
        }

        [Route("RefreshToken")]
        [MethodGroup("Catalogo.Seguranca")]
        [HttpPost]
        [ProducesResponseType(200, Type = typeof(Token))]
        [ProducesResponseType(400, Type = typeof(string))]
        public ActionResult RefreshToken(string token)
        {
            try
            {
                // The refreshed token from TokenProvider is the 200 body; any exception it throws
                // becomes a 400 with Conexao's user message.
                return Ok(TokenProvider.RefreshToken(token));
            }
            catch (Exception erro)
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(erro, ""));
            }
        }
    }
}
