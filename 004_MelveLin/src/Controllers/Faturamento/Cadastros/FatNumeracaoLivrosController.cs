/*
 * Exposes the fiscal book numbering endpoints and, through a second module, the bank closing-date
 * endpoints under one route prefix. Numbering reads and writes and the GetPermissao488 check go to
 * FatNumeracaoLivrosModulo, while the closing-date lookup and update go to FinBancoModulo. Every
 * action wraps its call so that an exception is answered with status 400 and the text from
 * RetornaMensagemUsuario.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Financeiro.Compartilhado;
using MelveLin.Faturamento.Modulo;
using MelveLin.Financeiro.Compartilhado.Modulo;
using Microsoft.AspNetCore.Mvc;
using System;


namespace MelveLin.Controllers.Faturamento.Cadastros
{
    [Route("Faturamento/Cadastros")]
    [ApiController]
    public class FatNumeracaoLivrosController : ControllerBase
    {
        FatNumeracaoLivrosModulo modulo = new FatNumeracaoLivrosModulo();
        /// <summary>
        /// Second module held alongside the first; only the two closing-date actions use it.
        /// </summary>
        FinBancoModulo moduloFinBanco = new FinBancoModulo();

        [HttpGet, Route("FatNumeracaoLivros/{empresa}/{revenda}/{usuario}")]
        public ActionResult<FatNumeracaoLivrosModelResponse> GetFatNumeracaoLivros(int empresa, int revenda, int usuario)
        {
            try
            {
                // All three route values are handed to the module unchanged; none is checked here.
                return Ok(modulo.GetFatNumeracaoLivrosResponse(empresa, revenda, usuario));
            }
            catch (Exception exception)
            {
                var mensagens = Utils.Conexao.GetInstance().RetornaMensagemUsuario(exception);

                return StatusCode(400, mensagens);
            }
        }

        [HttpPost, Route("InserirFatNumeracaoLivros")]
        public ActionResult PostFatNumeracaoLivros(FatNumeracaoLivrosModel model)
        {
            try
            {
                modulo.PostFatNumeracaoLivros(model);

                return Ok($"Numeração dos Livros Fiscais alterado com sucesso!");
            }
            catch (Exception exception)
            {
                var mensagens = Utils.Conexao.GetInstance().RetornaMensagemUsuario(exception);

                return StatusCode(400, mensagens);
            }
        }

        [HttpGet, Route("GetPermissao488/{usuario}")]
        public ActionResult GetPermissao488(int usuario)
        {
            try
            {
                // The result is wrapped in an anonymous object, so the JSON body carries it under
                // a value property instead of as a bare value.
                return Ok(new { value = modulo.GetPermissao488(usuario) });
            }
            catch (Exception exception)
            {
                var mensagens = Utils.Conexao.GetInstance().RetornaMensagemUsuario(exception);

                return StatusCode(400, mensagens);
            }
        }

        [HttpGet, Route("SelRegistroDataFechamento/{empresa}/{revenda}/{usuario}/{data}")]
        public ActionResult SelRegistroDataFechamento(int empresa, int revenda, int usuario, DateTime data)
        {
            try
            {
                // Unlike the lookups in the transfer-mapping controller, this one is built from
                // route values and sits inside the try, so a failure while building or executing
                // it also becomes a 400. execute runs before the object goes into Ok.
                Utils.CNPComponentes.SelRegistro select = moduloFinBanco.SelRegistrosFinBancoDataFechamento(empresa, revenda, usuario, data);
                select.execute();
                return Ok(select);
            }
            catch (Exception exception)
            {
                var mensagens = Utils.Conexao.GetInstance().RetornaMensagemUsuario(exception);

                return StatusCode(400, mensagens);
            }
        }
        [HttpPut, Route("AlterarDataFechamento")]
        public ActionResult PutDataFechamento(FinBancoDataFechamento model)
        {
            try
            {
                moduloFinBanco.PutDataFechamento(model);

                return Ok($"Data de Fechamento alterado com sucesso!");
            }
            catch (Exception exception)
            {
                var mensagens = Utils.Conexao.GetInstance().RetornaMensagemUsuario(exception);

                return StatusCode(400, mensagens);
            }
        }
    }
}
