/*
 * Exposes transmission-assembly endpoints that each pass route values and the bound request to a
 * module and wrap the result in a 200 response. Most actions call the modulo member, but the
 * satisfaction-survey list calls a static method on RennotiaMontaTransmissaoModulo instead.
 * Several routes pair up by type: the survey list and the ParametrosExecucaoMef returned by one
 * call are the same types the matching ObterExecucao action accepts. Each execution action
 * declares a LogExecucaoMontagemArquivoTransmissaoResult. Every action turns a thrown exception
 * into a status code and body through ExceptionManager.
 */
using MelveLin.Application.Fabrica.RENNOTIA;
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Fabrica.RENNOTIA.Modulo;
using MelveLin.Oficina.Modulo;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Veiculo.Modulo;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Fabrica.RENNOTIA
{
    public partial class RennotiaMontaTransmissaoController
    {
        /// <summary>
        /// A GET with both keys in the route; it returns the general settings for that empresa and
        /// revenda pair.
        /// </summary>
        [HttpGet("ObterConfiguracoesGerais/{empresa}/{revenda}")]
        [ProducesResponseType(200, Type = typeof(RennotiaMontaTransmissaoConfiguracoesGeraisModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult ObterConfiguracoesGerais(int empresa, int revenda)
        {
            try
            {
                return Ok(modulo.ObterConfiguracoesGerais(empresa, revenda));
            }
            catch (System.Exception ex)
            {
                // RetornaMensagemDeErro supplies a nullable StatusCode and a Value; every catch in
                // this class part repeats the same two-line mapping.
                var resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);   
                // Falls back to 500 when no code was set. A StatusCode of 412 gives 412 with Value
                // as the body, and a null one gives 500.
                return StatusCode(resultado.StatusCode ?? 500, resultado.Value);
            }
        }

        /// <summary>
        /// Produces the survey list whose element type is exactly what
        /// ObterExecucaoPesquisaSatisfacaoCliente accepts, so a client can post this result back to
        /// run it.
        /// </summary>
        [HttpPost("ObterListaPesquisaSatisfacaoCliente")]
        [ProducesResponseType(200, Type = typeof(List<OfiAtendimentoPesquisaSatisfacaoClienteModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult ObterListaPesquisaSatisfacaoCliente(RennotiaMontaTransmissaoInformacoesModel parametros)
        {
            try
            {
                // A static call on the module type, not the modulo member the other actions use,
                // so it does not depend on that member's state.
                return Ok(RennotiaMontaTransmissaoModulo.ObterListaPesquisaSatisfacaoCliente(parametros));
            }
            catch (System.Exception ex)
            {
                var resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultado.StatusCode ?? 500, resultado.Value);
            }
        }

        /// <summary>
        /// The list is bound from the request while empresa and revenda come from the route; the
        /// module receives all three unchanged.
        /// </summary>
        [HttpPost("ObterExecucaoPesquisaSatisfacaoCliente/{empresa}/{revenda}")]
        [ProducesResponseType(200, Type = typeof(LogExecucaoMontagemArquivoTransmissaoResult))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult ObterExecucaoPesquisaSatisfacaoCliente(int empresa, int revenda, List<OfiAtendimentoPesquisaSatisfacaoClienteModel> listaOfiAtendimentoPesSatisfacaoCliente)
        {
            try
            {
                return Ok(modulo.ObterExecucaoPesquisaSatisfacaoCliente(empresa, revenda, listaOfiAtendimentoPesSatisfacaoCliente));
            }
            catch (System.Exception ex)
            {
                var resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultado.StatusCode ?? 500, resultado.Value);
            }
        }

        /// <summary>
        /// Same route shape as the survey execution, but it takes a FatMovimentoVeiculoCigModel
        /// list instead.
        /// </summary>
        [HttpPost("ObterExecucaoCig/{empresa}/{revenda}")]
        [ProducesResponseType(200, Type = typeof(LogExecucaoMontagemArquivoTransmissaoResult))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult ObterExecucaoCig(int empresa, int revenda, List<FatMovimentoVeiculoCigModel> listFatMovimentoVeiculoCig)
        {
            try
            {
                return Ok(modulo.ObterExecucaoCig(empresa, revenda, listFatMovimentoVeiculoCig));
            }
            catch (System.Exception ex)
            {
                var resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultado.StatusCode ?? 500, resultado.Value);
            }
        }

        /// <summary>
        /// Returns ParametrosExecucaoMef, the type ObterExecucaoMef accepts, so this action and the
        /// next form a fetch-then-execute pair.
        /// </summary>
        [HttpPost("ObterMef")]
        [ProducesResponseType(200, Type = typeof(ParametrosExecucaoMef))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult ObterMef(RennotiaMontaTransmissaoInformacoesModel parametros)
        {
            try
            {
                return Ok(modulo.ObterMef(parametros));
            }
            catch (System.Exception ex)
            {
                var resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultado.StatusCode ?? 500, resultado.Value);
            }
        }

        /// <summary>
        /// Runs with whatever ParametrosExecucaoMef the caller posts; nothing here checks that it
        /// came from ObterMef.
        /// </summary>
        [HttpPost("ObterExecucaoMef/{empresa}/{revenda}")]
        [ProducesResponseType(200, Type = typeof(LogExecucaoMontagemArquivoTransmissaoResult))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult ObterExecucaoMef(int empresa, int revenda, ParametrosExecucaoMef parametros)
        {
            try
            {
                return Ok(modulo.ObterExecucaoMef(empresa, revenda, parametros));
            }
            catch (System.Exception ex)
            {
                var resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultado.StatusCode ?? 500, resultado.Value);
            }
        }

        /// <summary>
        /// Passes a recompra list along with the route keys; the declared result type matches the
        /// other execution actions.
        /// </summary>
        [HttpPost("ObterExecucaoRecompra/{empresa}/{revenda}")]
        [ProducesResponseType(200, Type = typeof(LogExecucaoMontagemArquivoTransmissaoResult))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult ObterExecucaoRecompra(int empresa, int revenda, List<RennotiaRecompraTransmissaoModel> listaRecompra)
        {
            try
            {
                return Ok(modulo.ObterExecucaoRecompra(empresa, revenda, listaRecompra));
            }
            catch (System.Exception ex)
            {
                var resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultado.StatusCode ?? 500, resultado.Value);
            }
        }

        /// <summary>
        /// Shares its module method with ObterExecucaoPlanilhaOsThgVans; the two actions differ
        /// only in the second argument.
        /// </summary>
        [HttpPost("ObterExecucaoPlanilhaOsThg")]
        [ProducesResponseType(200, Type = typeof(LogExecucaoMontagemArquivoTransmissaoResult))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult ObterExecucaoPlanilhaOsThg(PlanilhaOsThgRequestModel parametro)
        {
            try
            {
                // Passes 1 as the fixed second argument, while the Vans route passes 2 to the same
                // method.
                return Ok(modulo.ObterExecucaoPlanilhaOsThg(parametro, 1));
            }
            catch (System.Exception ex)
            {
                var resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultado.StatusCode ?? 500, resultado.Value);
            }
        }

        [HttpPost("ObterExecucaoPlanilhaOsThgVans")]
        [ProducesResponseType(200, Type = typeof(LogExecucaoMontagemArquivoTransmissaoResult))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult ObterExecucaoPlanilhaOsThgVans(PlanilhaOsThgRequestModel parametro)
        {
            try
            {
                // Passes 2 where the plain route passes 1; the request model is otherwise
                // forwarded unchanged.
                return Ok(modulo.ObterExecucaoPlanilhaOsThg(parametro, 2));
            }
            catch (System.Exception ex)
            {
                var resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultado.StatusCode ?? 500, resultado.Value);
            }
        }

        /// <summary>
        /// A GET with only the route keys, so everything beyond empresa and revenda is left to the
        /// module.
        /// </summary>
        [HttpGet("ObterExecucaoEstoquePecas/{empresa}/{revenda}")]
        [ProducesResponseType(200, Type = typeof(LogExecucaoMontagemArquivoTransmissaoResult))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult ObterExecucaoEstoquePecas(int empresa, int revenda)
        {
            try
            {
                return Ok(modulo.ObterExecucaoEstoquePecas(empresa, revenda));
            }
            catch (System.Exception ex)
            {
                var resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(resultado.StatusCode ?? 500, resultado.Value);
            }
        }
    }
}
