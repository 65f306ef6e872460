/*
 * Exposes negotiation endpoints for the service flow over ASP.NET Core, with every action routed
 * under the class-level route. Each action creates a new module object per request, passes it the
 * request data and wraps the result in a 200 response. Data-oriented actions turn any exception
 * into a 400 carrying the raw exception message. The uCar actions instead return BadRequest with
 * text from the Conexao singleton's RetornaMensagemUsuario.
 */
using MelveLin.CRM;
using MelveLin.CRM.Compartilhado.Modulo;
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM.Compartilhado;
using MelveLin.Fabrica.Selrozo.Modulos;
using MelveLin.Utils;
using MelveLin.DTO.Models.Fabrica.Selrozo;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using Swashbuckle.AspNetCore.Filters;

namespace MelveLin.Controllers.FluxoAtendimento
{
    /// <summary>
    /// Action routes are appended to this one, so the full path becomes, for example,
    /// "FluxoAtendimento/Negociacao/ObterDadosNegociacao".
    /// </summary>
    [Route(rota)]
    [ApiController]
    public class NegociacaoController : ControllerBase
    {
        #region Constracao

        /// <summary>
        /// This has to be a constant because attribute arguments must be compile-time values.
        /// </summary>
        private const string rota = "FluxoAtendimento/Negociacao";

        #endregion Constracao

        #region Metodos

        [HttpGet]
        [Route("SelecionarFormaDeContato/{empresa}")]
        public ActionResult<List<DTO.Models.CRM.CacFormaContatoModel>> SelecionarFormaDeContato(int empresa)
        {
            try
            {
                CacFormaContatoModulo oFormaContato = new CacFormaContatoModulo();
                // Only empresa comes from the request; the other arguments are fixed here, so
                // callers cannot change them.
                return Ok(oFormaContato.SelecionarFormaDeContato(empresa, true, true, true, "", false, true, false));
            }
            catch (Exception ex)
            {
                // Every failure, including ones unrelated to the input, is reported as 400 with
                // the exception text.
                return StatusCode(400, ex.Message);
            }
        }

        [HttpPost]
        [Route("ObterDadosNegociacao")]
        [SwaggerRequestExample(typeof(FiltroNegociacaoModel), typeof(FiltroNegociacaoModelExample))]
        public ActionResult<NegociacaoModel> ObterDadosNegociacao(FiltroNegociacaoModel pFiltro)
        {
            try
            {
                NegociacaoModulo oNegociacao = new NegociacaoModulo();

                // Because the class is marked [ApiController], the complex filter parameter is
                // bound from the request body.
                return Ok(oNegociacao.ObterDadosNegociacao(pFiltro));
            }
            catch (Exception ex)
            {
                return StatusCode(400, ex.Message);
            }
        }

        [HttpPost]
        [Route("AtualizaDadosNegociacao")]
        [SwaggerRequestExample(typeof(AtualizaNegociacaoModel), typeof(AtualizaNegociacaoModelExample))]
        public ActionResult<string> AtualizaDadosNegociacao(AtualizaNegociacaoModel pFiltro)
        {
            try
            {
                // Validation and update share this instance and run in that order, so a validation
                // exception skips the update and falls into the 400 branch.
                NegociacaoModulo modulo = new NegociacaoModulo();

                //Validar dados
                modulo.ValidaDadosNegociacao(pFiltro);
                //Dados
                modulo.AtualizaDadosNegociacao(pFiltro);

                // The format produces the fixed text "Negociacao alterado com sucesso!".
                return Ok(string.Format("{0} alterado com sucesso!", "Negociacao"));
            }
            catch (Exception ex)
            {
                return StatusCode(400, ex.Message);
            }
        }

        [HttpPost("ObterURLuCar")]
        public ActionResult<string> ObterURLuCar(uCarTokenModelFiltro pFiltro)
        {
            try
            {
                // The module is built from the posted filter, so each request carries its own
                // token data.
                uCarTokenModulo uCarToken = new uCarTokenModulo(pFiltro);

                return Ok(uCarToken.ObterUrlAvalicaoComToken());
            }
            catch (Exception e)
            {
                // The result is still a 400, but the body is the user-facing message derived from
                // the exception.
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(e));
            }
        }

        [HttpPost("ObterURLAlteracaoAvaliacaouCar")]
        public ActionResult<string> ObterURLAlteracaoAvaliacaouCar(uCarTokenAlteracaoModelFiltro pFiltro)
        {
            try
            {
                uCarTokenModulo uCarToken = new uCarTokenModulo(pFiltro);

                // The filter goes to the constructor, and its AvaliacaoFabrica is also passed to
                // the call.
                return Ok(uCarToken.ObterURLAlteracaoAvaliacaouCar(pFiltro.AvaliacaoFabrica));
            }
            catch (Exception e)
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(e));
            }
        }

        [HttpPost("ObterUsuarioTokenuCar")]
        public ActionResult<string> ObterUsuarioTokenuCar(uCarTokenModelFiltro pFiltro)
        {
            try
            {
                uCarTokenModulo uCarToken = new uCarTokenModulo(pFiltro);

                return Ok(uCarToken.ObterToken(true));
            }
            catch (Exception e)
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(e));
            }
        }

        [HttpPost]
        [Route("ObterDadosModeloNegociado")]
        public ActionResult<ModeloNegociadoModel> ObterDadosModeloNegociado(DadosModeloNegociado pFiltro)
        {
            try
            {
                var NegociacaoModulo = new NegociacaoModulo();

                // Only Empresa and Modelo from the posted body are used.
                return Ok(new NegociacaoModulo().ObterDadosModeloNegociado(pFiltro.Empresa, pFiltro.Modelo));
            }
            catch (Exception ex)
            {
                return StatusCode(400, ex.Message);
            }
        }
        #endregion Metodos
    }
}
