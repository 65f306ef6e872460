/*
 * Publishes HTTP endpoints under Geral/Cadastros/Menus that read and change menus and the menu
 * permissions of users and groups. Each endpoint passes its route values and body straight to the
 * MenuModulo held in a field and wraps the result in a 200 response. Only Update adds logic of its
 * own, checking the route id against the body first. Errors take one of two paths: some endpoints
 * reply 400 with the text from Conexao.GetInstance().RetornaMensagemUsuario, while others ask
 * ExceptionManager.RetornaMensagemDeErro for an ObjectResult and copy its status and value, using
 * 500 when it has no status.
 */
using MelveLin.DTO.Models.Geral.Cadastro.Usuarios;
using MelveLin.DTO.Models.Geral.Menus;
using MelveLin.DTO.Requests.Geral.Menus;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Geral.Cadastro
{
    [Route("Geral/Cadastros/Menus")]
    [ApiController]
    public class MenusController : ControllerBase
    {
        /// <summary>
        /// Created with the controller, and ASP.NET Core builds a controller per request by
        /// default, so each request works with its own MenuModulo; every action except
        /// GetHintFuncao goes through it.
        /// </summary>
        private readonly MenuModulo menuModulo = new MenuModulo();

        [AcceptVerbs("GET")]
        [Route("HintFuncao/{codigoFuncao}")]
        public ActionResult<string> GetHintFuncao(int codigoFuncao)
        {
            try
            {
                // Reads only DescricaoFuncao from the static UsuariosModulo.VerificaFuncao result,
                // passing 0 as its first argument; any exception, including one thrown while
                // reading that property, becomes a 400 carrying the message from Conexao.
                string hint = UsuariosModulo.VerificaFuncao(0, codigoFuncao).DescricaoFuncao;
                return Ok(hint);
            }
            catch (Exception ex)
            {
                return StatusCode(400, Conexao.GetInstance().RetornaMensagemUsuario(ex, ""));
            }
        }

        /// <summary>
        /// Uses POST so the PesqMenu search filter arrives in the body, which [ApiController]
        /// infers for a complex parameter; the list from ObterMenus is returned as is.
        /// </summary>
        [HttpPost]
        [ProducesResponseType(200, Type = typeof(IList<GerMenu>))]
        [ProducesResponseType(400, Type = typeof(IList<string>))]
        public IActionResult Get(GerMenu.PesqMenu request)
        {
            try
            {
                return Ok(menuModulo.ObterMenus(request));
            }
            catch (Exception ex)
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(ex, ""));
            }
        }

        [HttpGet("ObterMenuPorId/{id}")]
        [ProducesResponseType(200, Type = typeof(GerMenu))]
        [ProducesResponseType(400, Type = typeof(IList<string>))]
        public IActionResult GetById(int id)
        {
            try
            {
                return Ok(menuModulo.ObterMenuPorId(id));
            }
            catch (Exception ex)
            {
                // RetornaMensagemDeErro builds the error body and picks the status; its nullable
                // StatusCode is unwrapped here, with 500 used when it is unset, so the status it
                // chose, not a fixed 400, reaches the client.
                ObjectResult resp = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resp.StatusCode != null ? (int)resp.StatusCode : 500, resp.Value);
            }
        }

        [HttpPost("InserirMenu")]
        [ProducesResponseType(201, Type = typeof(GerMenu))]
        [ProducesResponseType(400, Type = typeof(IList<string>))]
        public IActionResult Create([FromBody] GerMenu menu)
        {
            try
            {
                menuModulo.InserirMenu(menu);
                // The body is passed on unchanged, and the reply is a fixed confirmation text sent
                // with 200 rather than the stored menu.
                return Ok("Menu Criado com sucesso");
            }
            catch (Exception ex)
            {
                ObjectResult resp = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resp.StatusCode != null ? (int)resp.StatusCode : 500, resp.Value);
            }
        }

        [HttpPut("AtualizarMenu/{id}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(400, Type = typeof(IList<string>))]
        public IActionResult Update(int id, GerMenu menu)
        {
            try
            {
                // The route id must equal the body's Menu field, so the URL and the data cannot
                // name different menus; a mismatch throws before AtualizarMenu runs.
                if (id != menu.Menu)
                {
                    // Code 412 travels in the exception to RetornaMensagemDeErro in the catch
                    // below, which decides the final status; 500 is used only if it sets none.
                    throw new BeltaroException("ID do menu não corresponde ao objeto", null, 412, "", null);
                }
                menuModulo.AtualizarMenu(menu);
                return Ok("Menu atualizado com sucesso");
            }
            catch (Exception ex)
            {
                ObjectResult resp = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resp.StatusCode != null ? (int)resp.StatusCode : 500, resp.Value);
            }
        }

        [HttpDelete("RemoverMenu/{id}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(400, Type = typeof(IList<string>))]
        public IActionResult Delete(int id)
        {
            try
            {
                // RemoverMenu receives only the id, and whatever it throws for an id it cannot
                // remove surfaces through the catch.
                menuModulo.RemoverMenu(id);
                return Ok($"Menu removido com sucesso");
            }
            catch (Exception ex)
            {
                ObjectResult resp = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resp.StatusCode != null ? (int)resp.StatusCode : 500, resp.Value);
            }
        }

        [HttpGet("ObterUsuarioMenus/{usuario}/{empresa}/{revenda}")]
        [ProducesResponseType(200, Type = typeof(IList<GerUsuarioMenu>))]
        [ProducesResponseType(400, Type = typeof(IList<string>))]
        public IActionResult ObterUsuarioMenus(int usuario, int empresa, int revenda)
        {
            try
            {
                // The route order is usuario/empresa/revenda, and the values reach
                // ObterUsuarioMenu in that same order.
                return Ok(menuModulo.ObterUsuarioMenu(usuario, empresa, revenda));
            }
            catch (Exception ex)
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(ex, ""));
            }
        }

        [HttpGet("ObterUsuarioMenusForcados")]
        [ProducesResponseType(200, Type = typeof(IList<GerUsuarioMenu>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public IActionResult ObterUsuarioMenusForcados()
        {
            try
            {                
                // Takes no input; the list comes entirely from ObterUsuarioMenuForcadoMelveLin.
                return Ok(menuModulo.ObterUsuarioMenuForcadoMelveLin());
            }
            catch (Exception ex)
            {
                ObjectResult resp = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resp.StatusCode != null ? (int)resp.StatusCode : 500, resp.Value);
            }
        }

        [HttpPut("PermitirMenuUsuario/{usuario}/{empresa}/{revenda}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(400, Type = typeof(IList<string>))]
        public IActionResult PermitirMenuUsuario(int usuario, int empresa, int revenda, [FromBody] List<GerUsuarioMenu> menus)
        {
            try
            {
                // The scope values come from the route and the menu list from the body, and all
                // four go to PermitirUsuarioMenus in one call; the confirmation names the user
                // only in fixed text.
                menuModulo.PermitirUsuarioMenus(usuario, empresa, revenda, menus);
                return Ok(string.Format("{0} alterado com sucesso!", "Usuário"));
            }
            catch (Exception ex)
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(ex, ""));
            }
        }

        [HttpPut("RemoverMenuUsuario")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(400, Type = typeof(IList<string>))]
        public IActionResult RemoverMenuUsuario([FromBody] IList<GerUsuarioMenu> menus)
        {
            try
            {
                // Has no route values, so only the body list reaches RemoverUsuarioMenus.
                menuModulo.RemoverUsuarioMenus(menus);
                return Ok(string.Format("{0} alterado com sucesso!", "Usuário"));
            }
            catch (Exception ex)
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(ex, ""));
            }
        }

        [HttpGet("ObterGrupoMenus/{grupo}/{empresa}/{revenda}")]
        [ProducesResponseType(200, Type = typeof(IList<GerGrupoMenu>))]
        [ProducesResponseType(400, Type = typeof(IList<string>))]
        public IActionResult ObterGrupoMenus(int grupo, int empresa, int revenda)
        {
            try
            {
                return Ok(menuModulo.ObterGrupoMenus(grupo, empresa, revenda));
            }
            catch (Exception ex)
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(ex, ""));
            }
        }

        [HttpPut("PermitirGrupoMenu/{grupo}/{empresa}/{revenda}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(400, Type = typeof(IList<string>))]
        public IActionResult PermitirGrupoMenu(int grupo, int empresa, int revenda, [FromBody] IList<GerGrupoMenu> menus)
        {
            try
            {
                // Mirrors PermitirMenuUsuario for a group, with the route scope in
                // grupo/empresa/revenda order plus the body list, and it answers "Grupo alterado
                // com sucesso!" on success.
                menuModulo.PermitirGrupoMenu(grupo, empresa, revenda, menus);
                return Ok(string.Format("{0} alterado com sucesso!", "Grupo"));
            }
            catch (Exception ex)
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(ex, ""));
            }
        }

        [HttpPut("RemoverGrupoMenu")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(400, Type = typeof(IList<string>))]
        public IActionResult RemoverGrupoMenu([FromBody] IList<GerGrupoMenu> menus)
        {
            try
            {
                // As in RemoverMenuUsuario, only the body list is passed, and nothing from the
                // route narrows it.
                menuModulo.RemoverGrupoMenu(menus);
                return Ok(string.Format("{0} alterado com sucesso!", "Grupo"));
            }
            catch (Exception ex)
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(ex, ""));
            }
        }

        /// <summary>
        /// Replica os menus de um grupo para um usuário
        /// </summary>
        [HttpPost("CopiarMenusGrupoParaUsuario")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(400, Type = typeof(IList<string>))]
        public IActionResult CopiarMenusGrupoParaUsuario([FromBody] CopiarMenusGrupoParaUsuarioRequest request)
        {
            try
            {
                // The whole request object goes to CopiarMenusGrupoParaUsuario, and the reply is
                // the same user confirmation text used by the permission endpoints.
                menuModulo.CopiarMenusGrupoParaUsuario(request);
                return Ok(string.Format("{0} alterado com sucesso!", "Usuário"));
            }
            catch (Exception ex)
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(ex, ""));
            }
        }        

        /// <summary>
        /// Replica os menus de uma revenda/filial para um usuário
        /// </summary>
        [HttpPost("CopiarMenusUsuarioFilial")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(400, Type = typeof(IList<string>))]
        public IActionResult CopiarMenusUsuarioFilial([FromBody] CopiarMenusUsuarioFilialRequest request)
        {
            try
            {
                // Same shape as CopiarMenusGrupoParaUsuario, with a revenda/filial as the source
                // instead of a group.
                menuModulo.CopiarMenusUsuarioFilial(request);
                return Ok(string.Format("{0} alterado com sucesso!", "Usuário"));
            }
            catch (Exception ex)
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(ex, ""));
            }
        }




        /// <summary>
        /// Accepts POST though it takes no parameters, and returns the SelRegistro built by
        /// SelRegistroMenuPai.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("SelRegistroMenuPai")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroMenuPai()
        {
            try
            {
                return Ok(menuModulo.SelRegistroMenuPai());
            }
            catch (Exception ex)
            {
                ObjectResult resp = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resp.StatusCode != null ? (int)resp.StatusCode : 500, resp.Value);
            }
        }

        [AcceptVerbs("GET")]
        [Route("ObterPermissaoMenuUsuario/{empresa}/{revenda}/{usuario}/{menu}")]
        [ProducesResponseType(200, Type = typeof(bool))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<bool> ObterPermissaoMenuUsuario(int empresa, int revenda, int usuario, int menu)
        {
            try
            {
                // The route order here is empresa/revenda/usuario/menu, unlike ObterUsuarioMenus,
                // which puts usuario first; the values reach ObterPermissaoMenuUsuario in this
                // order, and the bool comes back as the body.
                return Ok(menuModulo.ObterPermissaoMenuUsuario(empresa, revenda, usuario, menu));
            }
            catch (Exception ex)
            {
                var resp = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // Same status choice as the other ExceptionManager branches: its StatusCode when
                // set, otherwise 500.
                return StatusCode((int)(resp.StatusCode != null ? (int)resp.StatusCode : 500), resp.Value);
            }

        }
    }





}
