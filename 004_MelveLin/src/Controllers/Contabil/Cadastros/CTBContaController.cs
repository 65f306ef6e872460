/*
 * Exposes HTTP endpoints under Contabilidade/Cadastros/Conta for accounting accounts: listing,
 * reading, updating, inserting and deleting them, plus reading the account mask, the accounting
 * division levels and a filtered selection search. Every action hands its route and body values to
 * the single CTBContaModulo held in a field and wraps that call in try/catch. All actions except
 * the last turn any exception into a 400 whose body is the user message built by Conexao. The last
 * action instead lets ExceptionManager choose the status code and body, falling back to 500.
 */
using MelveLin.Contabilidade.Modulo;
using MelveLin.DTO.Models.Contabilidade;
using MelveLin.DTO.Requests.Contabilidade;
using MelveLin.ExceptionManager;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Contabil.Cadastros
{
    [Route("Contabilidade/Cadastros/Conta")]
    [ApiController]
    public class CTBContaController : ControllerBase
    {
        /// <summary>
        /// Created once per controller instance and shared by every action; the controller adds no
        /// state of its own beyond this module.
        /// </summary>
        private readonly CTBContaModulo ctbContaModulo = new CTBContaModulo();

        /// <summary>
        /// Combined with the class route, this answers GET
        /// Contabilidade/Cadastros/Conta/Contas/{empresa}/{revenda} with every account of that
        /// company and dealer pair.
        /// </summary>
        [HttpGet("Contas/{empresa}/{revenda}")]
        [ProducesResponseType(typeof(IList<CTBConta>), 200)]
        [ProducesResponseType(typeof(IList<string>), 400)]
        public IActionResult GetContas(int empresa, int revenda)
        {
            try
            {
                var result = ctbContaModulo.GetCTBContas(empresa, revenda);
                return Ok(result);
            }
            catch (Exception e)
            {
                // Any failure, whether validation or data access, becomes a 400 here rather than a
                // 500, so clients must read the body to tell the causes apart.
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(e));
            }
        }

        /// <summary>
        /// Retorna a informação solicitada de Conta a partir dos valores da empresa, revenda e conta.
        /// </summary>
        [HttpGet("{empresa}/{revenda}/{conta}")]
        [ProducesResponseType(typeof(CTBConta), 200)]
        [ProducesResponseType(typeof(IList<string>), 400)]
        public IActionResult Get(int empresa, int revenda, string conta)
        {
            try
            {
                // The account key is taken from the route as a string, so a code that holds
                // separators can be passed unchanged.
                var result = ctbContaModulo.GetCTBConta(empresa, revenda, conta);
                return Ok(result);
            }
            catch (Exception e)
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(e));
            }
        }

        /// <summary>
        /// Altera o registro solicitado de Conta.
        /// </summary>
        [HttpPut("{contaRegistro}")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(IList<string>), 400)]
        public IActionResult Put(string contaRegistro, [FromBody] CTBConta conta)
        {
            try
            {
                // The module receives the body model first and the route key second, the reverse
                // of this action's parameter order; keep that order when editing the call.
                ctbContaModulo.Put(conta, contaRegistro);
                // The format yields "Conta Contábil alterado com sucesso!", and this text is the
                // whole 200 body.
                return Ok(string.Format("{0} alterado com sucesso!", "Conta Contábil"));
            }
            catch (Exception e)
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(e));
            }
        }

        /// <summary>
        /// Inseri de acordo com as informaçoẽs passadas no model os valores na tabela.
        /// </summary>
        [HttpPost]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(IList<string>), 400)]
        public IActionResult Post([FromBody] CTBConta conta)
        {
            try
            {
                // Insertion has no existence check here; any rule about duplicate accounts is left
                // to the module, whose exception becomes the 400 below.
                ctbContaModulo.Post(conta);
                return Ok(string.Format("{0} inserido(a) com sucesso!", "Conta Contábil"));
            }
            catch (Exception e)
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(e));
            }
        }

        /// <summary>
        /// Apaga de acordo com as informaçoẽs passadas no model o registro na tabela.
        /// </summary>
        [HttpDelete("{empresa}/{revenda}/{conta}")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(IList<string>), 400)]
        public IActionResult Delete(int empresa, int revenda, string conta)
        {
            try
            {
                // The record is identified only by the three route values; no request body is
                // read.
                ctbContaModulo.Delete(empresa, revenda, conta);
                return Ok(string.Format("{0} excluído(s) com sucesso!", "Conta Contábil"));
            }
            catch (Exception e)
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(e));
            }
        }

        /// <summary>
        /// Retorna a Mascara da conta contábil
        /// </summary>
        [HttpGet("Mascara/{empresa}/{revenda}/{grupoContabil}")]
        [ProducesResponseType(typeof(CTBMascara), 200)]
        [ProducesResponseType(typeof(IList<string>), 400)]
        public IActionResult GetMascara(int empresa, int revenda, int grupoContabil)
        {
            try
            {
                // The grupoContabil route value selects which mask is returned for the company and
                // dealer.
                CTBMascara result = ctbContaModulo.GetCTBMascara(empresa, revenda, grupoContabil);
                return Ok(result);
            }
            catch (Exception e)
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(e));
            }
        }

        /// <summary>
        /// Retorna os Níveis da Divisão Contábil
        /// </summary>
        [HttpGet("NiveisDivisaoContabil/{empresa}/{revenda}")]
        [ProducesResponseType(typeof(NivelDivisaoContabil), 200)]
        [ProducesResponseType(typeof(IList<string>), 400)]
        public IActionResult GetNiveis(int empresa, int revenda)
        {
            try
            {
                var result = ctbContaModulo.GetNiveisDivisaoContabil(empresa, revenda);
                return Ok(result);
            }
            catch (Exception e)
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(e));
            }
        }

        /// <summary>
        /// Retorna o Nivel solicitado da Divisão Contábil
        /// </summary>
        [HttpPost("NiveisDivisaoContabil/SelRegistroNiveisDivisaoContabil/{empresa}/{revenda}")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(IList<string>), 400)]
        public IActionResult SelRegistroNiveisDivisaoContabil(int empresa, int revenda, [FromBody] CTBNivelDivisaoContabilSelRegistroRequest request)
        {
            try
            {
                // Only the NivelDivisaoContabil property of the request body reaches the module;
                // any other property of that body is ignored.
                var result = ctbContaModulo.GetNiveisDivisaoContabilSelRegistro(empresa, revenda, request.NivelDivisaoContabil);
                return Ok(result);
            }
            catch (Exception e)
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(e));
            }
        }

        /// <summary>
        /// Retorna a lista de conta contábil
        /// </summary>
        [HttpPost]
        [Route("SelRegistroContaCreditoDebito")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelRegistroContaCreditoDebito(CTBContaModulo pFiltro)
        {
            try
            {
                // The filter is bound as a CTBContaModulo object, and the fixed "DES_CONTA"
                // argument is passed with it on every call.
                return Ok(ctbContaModulo.SelRegistroContaTransitoriaFilial(pFiltro, "DES_CONTA"));
            }
            catch (Exception ex)
            {
                // Unlike the other actions, the status code and payload come from ExceptionManager
                // rather than from Conexao.
                ObjectResult result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                // If the result carries no status code, 500 is used, matching the documented error
                // response type.
                return StatusCode(result.StatusCode ?? StatusCodes.Status500InternalServerError, result.Value);
            }
        }
    }
}
