/*
 * Serves the Cadastro/finCaixa endpoints that read, insert, change and delete caixa records for a
 * company and dealership. It also serves two lookup endpoints for integration accounting accounts.
 * The four record actions delegate to the FinCaixaModulo held by the controller. The lookups build
 * a SelRegistro from the posted ContaContabilModulo through static methods, run it and return it.
 * Every action catches any exception and passes it to ExceptionManager.RetornaMensagemDeErro. The
 * reply then uses the status code from that result, or 500 when it has none.
 */
using MelveLin.DTO.Models.Financeiro.Cadastros;
using MelveLin.ExceptionManager;
using MelveLin.Financeiro.Modulo;
using MelveLin.Modulos.Financeiro.Caixa;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Financeiro.Cadastros
{
    [Route("Cadastro")]
    [ApiController]
    public class FinCaixaController : ControllerBase
    {
        /// <summary>
        /// The module is created along with the controller, so with the framework's default of one
        /// controller per request, requests do not share it.
        /// </summary>
        private readonly FinCaixaModulo _finCaixaModulo = new FinCaixaModulo();
        /// <summary>
        /// Método responsável por retornar os caixas
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <returns></returns>
        /// <exception cref="BeltaroException"></exception>
        [HttpGet("finCaixa/{Empresa}/{Revenda}")]
        [ProducesResponseType(statusCode: 200, Type = typeof(List<FinCaixaModel>))]
        [ProducesResponseType(statusCode: 500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<FinCaixaModel>> Get(int empresa, int revenda)
        {
            try
            {
                // Whatever list the module returns is wrapped in a 200 reply, so an empty list is
                // still a success.
                return Ok(_finCaixaModulo.Get(empresa, revenda));
            }
            catch (Exception e)
            {
                var resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                // The status falls back to 500 only when the result carries no code. For example,
                // a result with StatusCode 404 is sent as 404, and one with null is sent as 500.
                return StatusCode(resultado.StatusCode ?? 500, resultado.Value);
            }
        }

        /// <summary>
        /// Método responsável de realizar o cadastro de caixas.
        /// </summary>
        /// <param name="finCaixa"></param>
        /// <returns></returns>
        /// <exception cref="BeltaroException"></exception>
        [HttpPost("finCaixa")]
        [ProducesResponseType(statusCode: 200, Type = typeof(string))]
        [ProducesResponseType(statusCode: 500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> Post(FinCaixaModel finCaixa)
        {
            try
            {
                // The module returns nothing here, so success is judged only by the absence of an
                // exception before the fixed message.
                _finCaixaModulo.Post(finCaixa);

                return Ok(string.Format("{0} inserido(a) com sucesso!", "Caixa"));
            }
            catch (Exception e)
            {
                var resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(resultado.StatusCode ?? 500, resultado.Value);
            }
        }

        /// <summary>
        /// Método resposável por realizar a alteração de caixa.
        /// </summary>
        /// <param name="finCaixa"></param>
        /// <param name="Caixa"></param>
        /// <returns></returns>
        /// <exception cref="BeltaroException"></exception>
        [HttpPut("finCaixa/{Caixa}")]
        [ProducesResponseType(statusCode: 200, Type = typeof(string))]
        [ProducesResponseType(statusCode: 500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> Put(FinCaixaModel finCaixa, int Caixa)
        {
            try
            {
                // The route's Caixa value reaches the module as its own argument, next to the
                // body.
                _finCaixaModulo.Put(finCaixa, Caixa);

                return Ok(string.Format("{0} alterado com sucesso!", "Caixa"));
            }
            catch (Exception e)
            {
                var resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(resultado.StatusCode ?? 500, resultado.Value);
            }
        }

        /// <summary>
        /// Método responsável por realizar a exclusão de caixa.
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <param name="caixa"></param>
        /// <returns></returns>
        /// <exception cref="BeltaroException"></exception>
        [HttpDelete("finCaixa/{empresa}/{revenda}/{caixa}")]
        [ProducesResponseType(statusCode: 200, Type = typeof(string))]
        [ProducesResponseType(statusCode: 500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> Delete(int empresa, int revenda, int caixa)
        {
            try
            {
                // All three route segments are passed on together to pick the record to remove.
                _finCaixaModulo.Delete(empresa, revenda, caixa);

                return Ok(string.Format("{0} excluído(s) com sucesso!", "Caixa"));
            }
            catch (Exception e)
            {
                var resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(resultado.StatusCode ?? 500, resultado.Value);
            }
        }
        /// <summary>
        /// Método resposável por retornar o SelectCrystalReport para contas de integração.
        /// </summary>
        /// <param name="conta"></param>
        /// <returns></returns>
        /// <exception cref="BeltaroException"></exception>
        [HttpPost("SelecionarContaIntegracao")]
        [ProducesResponseType(statusCode: 200, Type = typeof(SelRegistro))]
        [ProducesResponseType(statusCode: 500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelecionarContaIntegracao(Modulos.Financeiro.Caixa.ContaContabilModulo conta)
        {
            try
            {
                // The static method only builds the selection. execute is called before returning,
                // so the client receives the object after that call has run.
                var selRegistro = ContaContabilModulo.SelRegistroContaContabil(conta);
                selRegistro.execute();
                // The SelRegistro converts implicitly to the ActionResult and is sent with status
                // 200.
                return selRegistro;
            }
            catch (Exception e)
            {
                var resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(resultado.StatusCode ?? 500, resultado.Value);
            }
        }
         /// <summary>
        /// Método resposável por retornar o SelectCrystalReport para contas de integração que são nivel Analítica.
        /// </summary>
        /// <param name="conta"></param>
        /// <returns></returns>
        /// <exception cref="BeltaroException"></exception>
        [HttpPost("SelecionarContaIntegracaoNivelA")]
        [ProducesResponseType(statusCode: 200, Type = typeof(SelRegistro))]
        [ProducesResponseType(statusCode: 500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(statusCode: 500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelecionarContaIntegracaoNivelA(Modulos.Financeiro.Caixa.ContaContabilModulo conta)
        {
            try
            {
                // This follows the same build-then-execute order as SelecionarContaIntegracao,
                // using the NivelA variant of the static builder.
                var selRegistro = ContaContabilModulo.SelRegistroContaContabilNivelA(conta);
                selRegistro.execute();
                return selRegistro;
            }
            catch (Exception e)
            {
                var resultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                // Error mapping is the same as in the other actions: the result's status code, or
                // 500 when it has none.
                return StatusCode(resultado.StatusCode ?? 500, resultado.Value);
            }
        }
    }
}
