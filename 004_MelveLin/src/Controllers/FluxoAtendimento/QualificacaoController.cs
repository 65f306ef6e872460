/*
 * Fills selection lists from several modules and reads and updates qualification data through two
 * POST actions. Each action creates a fresh module object inside its try block and returns the
 * result with 200. Every action maps any exception to 400 carrying only the exception message.
 */
using MelveLin.CRM.Compartilhado.Modulo;
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.CRM.Compartilhado;
using MelveLin.DTO.Models.Fabrica.Selrozo;
using MelveLin.DTO.Models.Geral;
using MelveLin.Fabrica.Selrozo.Modulos;
using MelveLin.Geral.Modulo;
using Microsoft.AspNetCore.Mvc;
using Swashbuckle.AspNetCore.Filters;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.FluxoAtendimento
{
    [Route("FluxoAtendimento/Qualificacao")]
    [ApiController]
    public class QualificacaoController : ControllerBase
    {
        #region Variaveis
        const string rota = "FluxoAtendimento/Qualificacao";
        #endregion

        #region Métodos HTTP


        [HttpGet]
        [Route("SelecionarFormaDeContato/{empresa}")]
        public ActionResult<List<CacFormaContatoModel>> SelecionarFormaDeContato(int empresa)
        {
            try
            {
                // The module is built inside the try, so a failure in its constructor also ends up
                // as a 400 response.
                CacFormaContatoModulo lModulo = new CacFormaContatoModulo();
                // The flags and the empty string are fixed here, so only the company from the
                // route varies between requests.
                return Ok(lModulo.SelecionarFormaDeContato(empresa, true, true, true, "", false, true, false));
            }
            catch (Exception e)
            {
                return StatusCode(400, e.Message);
            }
        }


        [HttpGet]
        [Route("SelecionarOrigemTrafego/{empresa}")]
        public ActionResult<List<CacOrigemTrafegoModel>> SelecionarOrigemTrafego(int empresa)
        {
            try
            {
                CacOrigemTrafegoModulo lModulo = new CacOrigemTrafegoModulo();
                // As above, only the company varies. The -1, the 0 and the flags are fixed values
                // passed straight to the module.
                return Ok(lModulo.SelecionarOrigemTrafego(empresa, true, true, -1, false, false, 0, false));
            }
            catch (Exception e)
            {
                return StatusCode(400, e.Message);
            }
        }

        [HttpGet]
        [Route("SelecionarMarca/{Empresa}/{Revenda}")]
        public ActionResult<List<ToyAutomakerMarcasModel>> SelecionaMarca(int Empresa, int Revenda)
        {
            try
            {
                ToyAutomakerMarcasModulo lModulo = new ToyAutomakerMarcasModulo();
                return Ok(lModulo.ObterMarcas(Empresa, Revenda, true));
            }
            catch (Exception e)
            {
                // BadRequest with a string body yields the same 400 status and message as the
                // StatusCode(400, ...) calls in the other actions.
                return BadRequest(e.Message);
            }
        }

        [HttpGet]
        [Route("SelecionarModeloMarca/{Empresa}/{Revenda}/{Marca}")]
        public ActionResult<List<ToyAutomakerMarcasModel>> SelecionarModeloMarca(int Empresa, int Revenda, int Marca)
        {
            try
            {
                ToyAutomakerModelosModulo lModulo = new ToyAutomakerModelosModulo();
                // The Marca route value is passed along with Empresa and Revenda. The trailing
                // true matches the flag that SelecionaMarca passes to ObterMarcas.
                return Ok(lModulo.ObterModelos(Empresa, Revenda, Marca, true));
            }
            catch (Exception e)
            {
                return BadRequest(e.Message);
            }
        }

        [HttpGet]
        [Route("SelecionarTipoCompra")]
        public ActionResult<List<TipoCompraModel>> SelecionarTipoCompra()
        {
            try
            {
                // This action and the next two take no route values, so their lists do not depend
                // on company or Revenda.
                QualificacaoModulo lModulo = new QualificacaoModulo();
                return Ok(lModulo.SelecionarTipoCompra());
            }
            catch (Exception e)
            {
                return StatusCode(400, e.Message);
            }
        }

        [HttpGet]
        [Route("SelecionarPrincipalUsuario")]
        public ActionResult<List<PrincipalUsuarioModel>> SelecionarPrincipalUsuario()
        {
            try
            {
                QualificacaoModulo lModulo = new QualificacaoModulo();
                return Ok(lModulo.SelecionarPrincipalUsuario());
            }
            catch (Exception e)
            {
                return StatusCode(400, e.Message);
            }
        }

        [HttpGet]
        [Route("SelecionarAvaliacaoUsado")]
        public ActionResult<List<AvaliacaoUsadoModel>> SelecionarAvaliacaoUsado()
        {
            try
            {
                QualificacaoModulo lModulo = new QualificacaoModulo();
                return Ok(lModulo.SelecionarAvaliacaoUsado());
            }
            catch (Exception e)
            {
                return StatusCode(400, e.Message);
            }
        }

        [HttpGet]
        [Route("SelecionarMotivo/{empresa}/{revenda}")]
        public ActionResult<List<GerMotivoModel>> SelecionarMotivo(int empresa, int revenda)
        {
            try
            {
                GerMotivoModulo lModulo = new GerMotivoModulo();
                // The string "3" and both flags are fixed, so only empresa and revenda vary
                // between requests.
                return Ok(lModulo.SelecionarMotivo(empresa, revenda, "3", true, false));
            }
            catch (Exception e)
            {
                return StatusCode(400, e.Message);
            }
        }


        [HttpPost]
        [Route("ObterDadosQualificacao")]
        [SwaggerRequestExample(typeof(FiltroQualificacaoModel), typeof(FiltroQualificacaoModelExample))]
        public ActionResult<QualificacaoModel> ObterDadosQualificacao(FiltroQualificacaoModel pFiltro)
        {
            try
            {
                QualificacaoModulo lModulo = new QualificacaoModulo();
                // The filter arrives in the POST body, and the module's result is returned as-is
                // with 200.
                return Ok(lModulo.ObterDadosQualificacao(pFiltro));
            }
            catch (Exception e)
            {
                return StatusCode(400, e.Message);
            }
        }

        [HttpPost]
        [Route("AtualizaDadosQualificacao")]
        [SwaggerRequestExample(typeof(AtualizaQualificacaoModel), typeof(AtualizaQualificacaoModelExample))]
        public ActionResult<String> AtualizaDadosQualificacao(AtualizaQualificacaoModel pFiltro)
        {
            try
            {
                QualificacaoModulo lModulo = new QualificacaoModulo();
                // The update runs only after validation returns. If validation throws, the update
                // is skipped and the client gets 400 with that message.
                lModulo.ValidaDadosQualificacao(pFiltro);
                lModulo.AtualizaDadosQualificacao(pFiltro);
                // On success the client receives a fixed confirmation string, not the updated
                // data.
                return Ok("Qualificacao atualizada com sucesso!");
            }
            catch (Exception e)
            {
                return StatusCode(400, e.Message);
            }
        }


        #endregion

    }
}
