/*
 * Exposes HTTP endpoints under Geral/LogAcessoMenu to read and write menu-access logs, to read
 * record-change logs and their item details, and to fetch the parameterless lists from
 * UsuariosLog, TipoAltercao and Cadastros. Each action passes its inputs straight to one of four
 * module instances held by the controller and returns the result with 200. Any exception becomes a
 * 400 whose body is the message built by Conexao.GetInstance().RetornaMensagemUsuario.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.Geral.Compartilhado.Modulo;
using MelveLin.Geral.Modulo;
using MelveLin.Utils;
using Microsoft.AspNetCore.Mvc;
using System;

namespace MelveLin.Controllers.Geral
{
    [Route("Geral/LogAcessoMenu")]
    [ApiController]
    public class GerLogAcessoMenuController : ControllerBase
    {
        /// <summary>
        /// ASP.NET Core creates a new controller for each request by default, so these module
        /// instances are not shared between requests.
        /// </summary>
        private readonly GerLogAcessoMenuModulo modulo = new GerLogAcessoMenuModulo();
        private readonly GerLogCadastrosModulo moduloCadastros = new GerLogCadastrosModulo();
        private readonly GerLogCadastrosItensModulo moduloItens = new GerLogCadastrosItensModulo();
        private readonly GerUsuario moduloUsuario = new GerUsuario();

        [HttpGet]
        [Route("GetLogAcessoMenu/{empresa}/{revenda}")]
        public ActionResult GetLogAcessoMenu(int empresa, int revenda, int? usuario, string dataInicial, string dataFinal, int? menu)
        {
            // At least one filter is required. In a lifted comparison a null usuario or menu fails
            // the >= 0 test, so null and negative values both count as missing. Of the two dates
            // only dataFinal is checked, so usuario=null, menu=-1 and an empty dataFinal get a 400
            // even when dataInicial is set.
            if (!(usuario >= 0) && string.IsNullOrEmpty(dataFinal) && !(menu >= 0))
            {
                return StatusCode(400, "Necessário informar usuário, data ou menu");
            }

            try
            {
                var result = this.modulo.GetLogAcessoMenu(empresa, revenda, usuario, dataInicial, dataFinal, menu);
                return Ok(result);
            }
            catch (Exception e)
            {
                var erros = Conexao.GetInstance().RetornaMensagemUsuario(e);
                return StatusCode(400, erros);
            }
        }

        [HttpPost]
        [Route("PostLogAcessoMenu")]
        public ActionResult PostLogAcessoMenu(PostLogAcessoMenuModel model)
        {
            try
            {
                this.modulo.PostLogAcessoMenu(model);

                return Ok(string.Format("{0} inserido(a) com sucesso!", "Log de Acesso a Menus"));
            }
            catch (Exception e)
            {
                var erros = Conexao.GetInstance().RetornaMensagemUsuario(e);
                return StatusCode(400, erros);
            }
        }

        [HttpGet]
        [Route("GetLogCadastos/{empresa}/{revenda}")]
        public ActionResult GetLogCadastros(int empresa, int revenda, int? usuario, string tabela, string tipoAlteracao, string dataInicial, string dataFinal, string conteudoChave, string campo)
        {
            // This uses the same rule as GetLogAcessoMenu, with tabela in place of menu.
            // tipoAlteracao, conteudoChave, campo or dataInicial on their own do not get past this
            // check.
            if (!(usuario >= 0) && string.IsNullOrEmpty(dataFinal) && string.IsNullOrEmpty(tabela))
            {
                return StatusCode(400, "Necessário informar usuário, data ou tabela(cadastro)");
            }

            try
            {
                var result = this.moduloCadastros.GetLogCadastros(empresa, revenda, usuario, tabela, tipoAlteracao, dataInicial, dataFinal, conteudoChave, campo);
                return Ok(result);
            }
            catch (Exception e)
            {
                var erros = Conexao.GetInstance().RetornaMensagemUsuario(e);
                return StatusCode(400, erros);
            }
        }

        [HttpGet]
        [Route("GetLogCadastosItens/{logCadastros}")]
        public ActionResult GetLogCadastrosItens(int logCadastros, string campo)
        {
            try
            {
                // logCadastros comes from the path and campo from the query string. campo is null
                // when it is omitted and is passed on as it is.
                var result = this.moduloItens.GetLogCadastrosItens(logCadastros, campo);
                return Ok(result);
            }
            catch (Exception e)
            {
                var erros = Conexao.GetInstance().RetornaMensagemUsuario(e);
                return StatusCode(400, erros);
            }
        }

        [HttpGet]
        [Route("GetUsuariosLog")]
        public ActionResult GetUsuariosLog()
        {
            try
            {
                var result = this.moduloUsuario.UsuariosLog();
                return Ok(result);
            }
            catch (Exception e)
            {
                var erros = Conexao.GetInstance().RetornaMensagemUsuario(e);
                return StatusCode(400, erros);
            }
        }

        [HttpGet]
        [Route("GetTipoAlteracaoLog")]
        public ActionResult GetTipoAlteracaoLog()
        {
            try
            {
                // This lookup and GetCadastrosLog both use the moduloCadastros instance. Neither
                // takes any input.
                var result = this.moduloCadastros.TipoAltercao();
                return Ok(result);
            }
            catch (Exception e)
            {
                var erros = Conexao.GetInstance().RetornaMensagemUsuario(e);
                return StatusCode(400, erros);
            }
        }

        [HttpGet]
        [Route("GetCadastrosLog")]
        public ActionResult GetCadastrosLog()
        {
            try
            {
                var result = this.moduloCadastros.Cadastros();
                return Ok(result);
            }
            catch (Exception e)
            {
                var erros = Conexao.GetInstance().RetornaMensagemUsuario(e);
                return StatusCode(400, erros);
            }
        }
    }
}
