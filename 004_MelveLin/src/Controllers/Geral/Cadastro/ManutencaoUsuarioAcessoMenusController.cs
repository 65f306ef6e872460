/*
 * Exposes two read-only lookups under "Geral/Cadastros/ManutencaoUsuarioAcessoMenus". Each one
 * delegates to ManutencaoUsuarioAcessoMenuModulo and returns the module's result with status 200.
 * Any exception becomes a 400 response whose body is the message built by
 * Conexao.RetornaMensagemUsuario.
 */
using System;
using System.Security.Cryptography;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Geral.Cadastro;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Geral.Cadastro
{
    [Route("Geral/Cadastros/[controller]")]
    [ApiController]
    public class ManutencaoUsuarioAcessoMenusController : ControllerBase
    {
        /// <summary>
        /// One readonly module instance serves both actions of the controller.
        /// </summary>
        private readonly MelveLin.Geral.Modulos.Cadastro.ManutencaoUsuarioAcessoMenuModulo modulo = new MelveLin.Geral.Modulos.Cadastro.ManutencaoUsuarioAcessoMenuModulo();
        
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(System.Collections.Generic.IList<GerImpressoraCadastro>))]
        [ProducesResponseType(StatusCodes.Status400BadRequest, Type = typeof(System.Collections.Generic.IList<string>))]
        [HttpGet("ObterImpressorasCadastro/{empresa}/{revenda}")]
        public IActionResult ObterImpressorasCadastro(int empresa, int revenda)
        {
            try
            {
                return Ok(this.modulo.ObterImpressorasCadastro(empresa, revenda));
            }
            catch (Exception exception)
            {
                return BadRequest(Utils.Conexao.GetInstance().RetornaMensagemUsuario(exception, ""));
            }
        }

        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(System.Collections.Generic.IList<GerFormularioCapaCadastro>))]
        [ProducesResponseType(StatusCodes.Status400BadRequest, Type = typeof(System.Collections.Generic.IList<string>))]
        [HttpGet("ObterFormularioCapaCadastro/{empresa}")]
        public IActionResult ObterFormularioCapaCadastro(int empresa)
        {
            try
            {
                return Ok(this.modulo.ObterFormularioCapaCadastro(empresa));
            }
            catch (Exception exception)
            {
                return BadRequest(Utils.Conexao.GetInstance().RetornaMensagemUsuario(exception, ""));
            }
        }
    }
}
