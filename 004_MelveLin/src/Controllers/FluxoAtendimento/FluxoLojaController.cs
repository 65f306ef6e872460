/*
 * Exposes HTTP endpoints that pass request bodies or route values straight to module objects and
 * return their results as 200 responses. Two module instances are held as fields. The first serves
 * the chart, contact list, seller analysis, help and week-filter calls. The second only lists the
 * weeks of a month, and the manager lookup creates its own module per request. Every action has
 * the same error path: the caught exception goes to ExceptionManager.RetornaMensagemDeErro, and
 * its status code and value become the response. No action checks its input itself.
 */
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Model;
using Microsoft.AspNetCore.Mvc;
using Swashbuckle.AspNetCore.Annotations;
using System;
using System.Collections.Generic;
using MelveLin.DTO.Models.Geral;


namespace MelveLin.Controllers.FluxoAtendimento
{
    /// <summary>
    /// Action routes are relative to this prefix, so the chart call is POST
    /// FluxoAtendimento/FluxoLoja/GetResultados. [ApiController] makes ASP.NET Core answer 400 on
    /// its own when the bound model is invalid, before the action runs.
    /// </summary>
    [Route("FluxoAtendimento/FluxoLoja")]
    [ApiController]
    public class FluxoLojaController : ControllerBase
    {
        /// <summary>
        /// ASP.NET Core creates a controller per request by default, so each request gets its own
        /// module instance and nothing is shared between requests.
        /// </summary>
        readonly FluxoLojaModulo modulo = new FluxoLojaModulo();
        /// <summary>
        /// Used only by BuscaSemana, to list the weeks of a given month and year.
        /// </summary>
        readonly SelSemanaModulo data = new SelSemanaModulo();


        /// <summary>
        /// Retorna os dados do Gráfico e Tabela
        /// </summary>
        /// <response code="200">Sucesso</response>
        /// <response code="400"> Pré condição falhou</response>
        /// <response code="401">Não autenticado</response>
        /// <response code="403">Não autorizado</response>
        /// <response code="500">Erro interno</response>
        [HttpPost]
        [Route("GetResultados")]
        [ProducesResponseType(200, Type = typeof(List<Fluxo>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<Fluxo>> BuscarInformacoes([FromBody] ResultadoFluxoLoja model)
        {

            try
            {
                // The module's list is returned as is, so an empty result is still a 200 with an
                // empty array, not a 404.
                return Ok(modulo.BuscarInformacoesFluxoLoja(model));
            }
            catch (Exception ex)
            {
                var mensagem = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // The module's status code is used when present, and a null code falls back to
                // 500; the same mapping repeats in every action below.
                return StatusCode(mensagem.StatusCode ?? 500, mensagem.Value);
            }

        }


        /// <summary>
        /// Returns the contact rows for the filter posted in the body, computed by
        /// BuscarInformacoesContatoFluxoLoja on the shared module.
        /// </summary>
        [HttpPost]
        [Route("BuscaMergulhoContatosFluxoLoja")]
        [ProducesResponseType(200, Type = typeof(List<BuscaContatosFluxoLojaResult>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<BuscaContatosFluxoLojaResult>> BuscaMergulhoContatosFluxoLoja([FromBody] BuscaMergulhoContatosFluxoLojaRequest model)
        {

            try
            {
                return Ok(modulo.BuscarInformacoesContatoFluxoLoja(model));
            }
            catch (Exception ex)
            {
                var mensagem = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(mensagem.StatusCode ?? 500, mensagem.Value);
            }

        }


        /// <summary>
        /// Retorna os dados por colaborador no Gráfico e Tabela
        /// </summary>
        /// <response code="200">Sucesso</response>
        /// <response code="400"> Pré condição falhou</response>
        /// <response code="401">Não autenticado</response>
        /// <response code="403">Não autorizado</response>
        /// <response code="500">Erro interno</response>
        [HttpPost]
        [Route("AnaliseVendedor/{vendedor}")]
        [ProducesResponseType(200, Type = typeof(DadosGraficoFormatado))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<DadosGraficoFormatado> AnaliseVendedor([FromBody] ResultadoFluxoLoja model, int vendedor)
        {

            try
            {
                // vendedor comes from the route segment and has no route constraint. A non-numeric
                // value still matches the route but fails binding, and [ApiController] returns 400
                // before this line.
                return Ok(modulo.AnaliseVendedor(model, vendedor));
            }
            catch (Exception ex)
            {
                var mensagem = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(mensagem.StatusCode ?? 500, mensagem.Value);
            }

        }

        /// <summary>
        /// Busca os Gerentes cadastrados na Loja
        /// </summary>
        /// <response code="200">Sucesso</response>
        /// <response code="400"> Pré condição falhou</response>
        /// <response code="401">Não autenticado</response>
        /// <response code="403">Não autorizado</response>
        /// <response code="500">Erro interno</response>
        [HttpPost]
        [Route("SelRegistroBuscarGerente")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroBuscaGerente([FromBody] GerUsuarioRevendaModulo pFiltro)
        {
            try
            {
                // pFiltro is bound from the JSON body as a module object and is only passed as the
                // argument. The query itself runs on this fresh instance.
                GerUsuarioRevendaModulo m = new GerUsuarioRevendaModulo();
                return Ok(m.SelRegistroBuscaGerente(pFiltro));
            }
            catch (Exception ex)
            {
                var mensagem = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(mensagem.StatusCode ?? 500, mensagem.Value);
            }
        }


        /// <summary>
        /// Retorna os dados para Ajuda
        /// </summary>
        /// <response code="200">Sucesso</response>
        /// <response code="208">Erro no modelo</response>
        /// <response code="400"> Pré condição falhou</response>
        /// <response code="401">Não autenticado</response>
        /// <response code="403">Não autorizado</response>
        /// <response code="412">Erro de pré condição</response>
        /// <response code="500">Erro interno</response>
        /// <response code="503">Serviço indisponível</response>
        [HttpGet]
        [Route("GetAjuda")]
        [ProducesResponseType(200, Type = typeof(void))]
        [ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult GetAjuda()
        {
            try
            {
                // Whatever this call produces is not sent back, because success is always an empty
                // 200. It matters only for its effects, or for the exception it may throw.
                modulo.GetAjuda();

                return Ok();
            }
            catch (Exception ex)
            {
                var mensagem = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(mensagem.StatusCode ?? 500, mensagem.Value);
            }
        }

        /// <summary>
        /// Busca Semanas:
        /// </summary>
        /// <response code="200">Sucesso</response>
        /// <response code="400"> Pré condição falhou</response>
        /// <response code="401">Não autenticado</response>
        /// <response code="403">Não autorizado</response>
        /// <response code="500">Erro interno</response>
        [HttpGet]
        [Route("GetSemana/{mes}/{ano}")]
        [ProducesResponseType(200, Type = typeof(List<SelSemanaModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<SelSemanaModel>> BuscaSemana(int mes, int ano)
        {

            try
            {
                // Values reach VerSemanas without range checks. For example, GetSemana/13/2024
                // passes mes 13 and ano 2024.
                return Ok(data.VerSemanas(mes, ano));

            }
            catch (Exception ex)
            {
                var mensagem = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(mensagem.StatusCode ?? 500, mensagem.Value);
            }
        }


        /// <summary>
        /// Retorna o filtro da semana selecionada no ano
        /// </summary>
        /// <response code="200">Sucesso</response>
        /// <response code="400"> Pré condição falhou</response>
        /// <response code="401">Não autenticado</response>
        /// <response code="403">Não autorizado</response>
        /// <response code="500">Erro interno</response>
        [HttpGet]
        [Route("GetSemanaFiltro/{ano}/{semanaSelecionada}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AnoSemanaAlterada(int ano, int semanaSelecionada)
        {
            try
            {
                // Both route values are integers passed unchanged. For example,
                // GetSemanaFiltro/2024/10 calls AnoSemanaAlterada(2024, 10), and the string it
                // builds becomes the response body.
                return Ok(modulo.AnoSemanaAlterada(ano, semanaSelecionada));
            }
            catch (Exception ex)
            {
                var mensagem = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(mensagem.StatusCode ?? 500, mensagem.Value);
            }

        }
    }
}
