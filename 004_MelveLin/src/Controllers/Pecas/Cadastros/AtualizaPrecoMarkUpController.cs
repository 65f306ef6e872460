/*
 * Exposes HTTP endpoints for markup price adjustment. Two lookups build SelRegistro queries from a
 * posted filter. Visualizar previews the adjustment and ReajustarPreco applies it, both through
 * one AtualizaPrecoMarkUpModulo and both turning any exception into a 400 reply.
 */
using MelveLin.DTO.Models.Pecas;
using MelveLin.Gerencial.Modulos.Pecas;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;
using System;

namespace MelveLin.Controllers.Pecas.Cadastros
{
    [Route("Pecas/Cadastro/AtualizaPrecoMarkUp")]
    [ApiController]
    public class AtualizaPrecoMarkUpController : ControllerBase
    {
        /// <summary>
        /// A new module is built with each controller instance, and ASP.NET Core creates a
        /// controller per request by default, so no state here carries across requests.
        /// </summary>
        AtualizaPrecoMarkUpModulo modulo = new AtualizaPrecoMarkUpModulo();

        [HttpPost("SelecionaGrupos")]
        public SelRegistro SelecionaGrupos(PecasGrupoModulo pFiltro)
        {
            return PecasGrupoModulo.SelecionaGrupos(pFiltro, "DISTINCT");
        }

        [HttpPost("IntervalosReajustes")]
        public SelRegistro IntervaloReajuste(PecReajusteMarkupModulo pFiltro)
        {
            SelRegistro registro = PecReajusteMarkupModulo.SelRegistroIntervalosReajuste(pFiltro);
            // The query runs before the method returns, so the caller gets an already executed
            // registro.
            registro.execute();
            return registro;
        }

        [HttpPost("Visualizar")]
        public ActionResult Visualizar(AtualizaPrecoMarkUpModel model)
        {
            try
            {
                return Ok(modulo.VisualizarResultado(model));
            }
            catch (Exception e)
            {
                var errors = Conexao.GetInstance().RetornaMensagemWarning(e.Message);
                // Messages under 150 characters are replaced by the user-message form of the
                // exception; longer ones keep the warning built from the raw text.
                if (e.Message.Length < 150)
                    errors = Conexao.GetInstance().RetornaMensagemUsuario(e);
                return StatusCode(400, errors);
            }
        }

        [HttpPost("ReajustarPreco")]
        public ActionResult ReajustarPreco(AtualizaPrecoMarkUpModel model)
        {
            try
            {
                modulo.ReajustarPreco(model);
                return Ok("Preço MarkUp Reajustado");
            }
            catch (Exception e)
            {
                var errors = Conexao.GetInstance().RetornaMensagemUsuario(e);
                // This is the reverse of Visualizar: messages under 150 characters become a
                // warning, and longer ones keep the user-message form.
                if (e.Message.Length < 150)
                    errors = Conexao.GetInstance().RetornaMensagemWarning(e.Message);
                return StatusCode(400, errors);
            }
            
        }
    }
}
