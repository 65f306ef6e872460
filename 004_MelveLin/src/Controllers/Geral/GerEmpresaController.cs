/*
 * Answers, per company, whether a product key is enabled and whether a user may reach the menu
 * tied to product AUT. It uses the static ChaveMelveLinModulo.ProdutoLiberado check and
 * FuncoesGerais.PermissaoMenu. Both actions start from false and return true only when every check
 * passes. Errors are mapped through ExceptionManager with 500 as the fallback.
 */
using System;
using System.Collections.Generic;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Geral.Compartilhado;
using MelveLin.Seguranca.Modulo;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Geral
{
    [Route("Geral/Cadastro/Empresa")]
    [ApiController]
    public class GerEmpresaController : ControllerBase
    {
        [AcceptVerbs("GET")]
        [Route("ChaveProdutoLiberado/{empresa}/{produto}")]
        [ProducesResponseType(200, Type = typeof(bool))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<bool> ChaveProdutoLiberado(int empresa, string produto)
        {
            try
            {
                // Starts false, so a null or empty product answers false without calling the key
                // check.
                var produtoLiberado = false;
                if (!String.IsNullOrEmpty(produto))
                {
                    // Both actions pass false as the third argument; its effect lives in
                    // ChaveMelveLinModulo.
                    produtoLiberado = ChaveMelveLinModulo.ProdutoLiberado(empresa, produto, false);
                }
                return Ok(produtoLiberado);
            }
            catch (Exception e)
            {
                var msgErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(msgErro.StatusCode.GetValueOrDefault(500), msgErro.Value);
            }
        }

        [AcceptVerbs("GET")]
        [Route("MenuProdutoLiberadoUsuario/{empresa}/{revenda}/{usuario}/{produto}")]
        [ProducesResponseType(200, Type = typeof(bool))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<bool> MenuProdutoLiberadoUsuario(int empresa, int revenda, int usuario, string produto)
        {
            try
            {
                var produtoLiberado = false;
                // Conditions run left to right and stop at the first false, so the key check runs
                // for any non-empty product before the comparison. The comparison with "AUT" is
                // exact and case-sensitive, so "aut" yields false. Example: produto "AUT" with the
                // key enabled moves on to the menu permission, while produto "XYZ" returns false
                // even when enabled.
                if (!String.IsNullOrEmpty(produto) && ChaveMelveLinModulo.ProdutoLiberado(empresa, produto, false) && produto == "AUT")
                {
                    // Menu 290000 is checked for this company, branch and user, and its result
                    // becomes the answer.
                    produtoLiberado = new FuncoesGerais().PermissaoMenu(290000, empresa, revenda, usuario);
                }
                return Ok(produtoLiberado);
            }
            catch (Exception e)
            {
                var msgErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(msgErro.StatusCode.GetValueOrDefault(500), msgErro.Value);
            }
        }
    }
}
