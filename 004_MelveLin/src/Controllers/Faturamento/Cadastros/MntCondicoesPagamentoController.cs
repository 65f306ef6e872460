/*
 * ASP.NET Core API controller for the payment-condition registration screen, covering conditions,
 * their day and amortization rows, linked banks, origins, client categories, users and revendas.
 * Every action hands its work to one of eight module objects held in readonly fields, and does
 * little besides choosing the HTTP reply. Errors are handled in three ways. Most actions answer
 * 400 with messages from Conexao.GetInstance().RetornaMensagemUsuario, while the SelRegistro-style
 * searches and the due-date action take their status from ExceptionManager.RetornaMensagemDeErro.
 * The two delete actions return an ErrException's Erro directly. InserirCondicoesPagamentoBancos,
 * ExibirAbaCodOpv and ItensCodOpv have no try/catch, so their exceptions leave the action
 * unhandled.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.Faturamento.Modulo;
using MelveLin.Financeiro;
using MelveLin.Financeiro.Compartilhado.Modulo;
using MelveLin.Geral.Compartilhado;
using MelveLin.Geral.Compartilhado.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using MelveLin.Infra.Atributos;
using MelveLin.ExceptionManager;
using System.Net.Http;

namespace MelveLin.Controllers.Faturamento.Cadastros
{
    [Route("Faturamento/Cadastros/CondicoesPagamento")]
    [ApiController]
    public class MntCondicoesPagamentoController : ControllerBase
    {
        /// <summary>
        /// All module fields are created together whenever the controller is instantiated, even
        /// though each action uses only one of them.
        /// </summary>
        private readonly FatCondicoesPagamentoModulo condicoesPagamentoModulo = new FatCondicoesPagamentoModulo();
        private readonly FatCondicaoDiasModulo condicaoDiasModulo = new FatCondicaoDiasModulo();
        private readonly FatRefCondicaoBancoModulo condicaoBancoModulo = new FatRefCondicaoBancoModulo();
        private readonly MelveLin.Financeiro.Modulo.FinOrigemModulo CondicaoFinOrigemModulo = new MelveLin.Financeiro.Modulo.FinOrigemModulo();
        private readonly GerRevendaModulo CondicaoGerRevendaModulo = new GerRevendaModulo();
        private readonly FatCategoriaClienteModulo CondicaoCategoriaClienteModulo = new FatCategoriaClienteModulo();
        private readonly GerUsuario CondicaoGerUsuario = new GerUsuario();
        private readonly FinBancoModulo condicaoFinBancoModulo = new FinBancoModulo();

        [HttpGet("ObterListaCondicoesPagamento/{empresa}")]
        public ActionResult<List<ObterListaCondicoesPagamentoRS>> ObterListaCondicoesPagamento(int empresa)
        {
            try
            {
                return Ok(condicoesPagamentoModulo.ObterListaCondicoesPagamento(empresa));
            }
            catch (Exception e)
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(e, ""));
            }
        }

        [HttpPost("SelecionaCondicoesPagamento")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelCondicoesPagamentos(FatCondicoesPagamentoModulo pFiltro)
        {
            try
            {
                return Ok(condicoesPagamentoModulo.SelCondicoesPagamentos(pFiltro));
            }
            catch (Exception e)
            {
                // The status comes from the returned ObjectResult and falls back to 500 when it
                // has none; the declared 412 and 500 responses describe what this path can
                // produce.
                ObjectResult erro = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(erro.StatusCode.GetValueOrDefault(500), erro.Value);
            }
        }

        [HttpGet("ObterDetalheCondicaoPagamento/{empresa}/{condicao}")]
        public ActionResult<FatCondicoesPagamentoModel> ObterDetalheCondicoesPagamento(int empresa, int condicao)
        {
            try
            {
                return Ok(condicoesPagamentoModulo.ObterDetalheCondicoesPagamento(empresa, condicao));
            }
            catch (Exception e)
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(e, ""));
            }
        }

        [HttpGet("ObterListaCondicoesDias/{empresa}/{condicao}")]
        public ActionResult<List<ObterListaCondicoesDiasRS>> ObterListaCondicoesDias(int empresa, int condicao)
        {
            try
            {
                return Ok(condicaoDiasModulo.ObterListaCondicoesDias(empresa, condicao));
            }
            catch (Exception e)
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(e, ""));
            }
        }

        [HttpGet("ObterDtaVencimento/{Empresa}/{Condicao}")]
        [ProducesResponseType(200, Type = typeof(DateTime))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<DateTime> ObterDtaVencimento(int Empresa, int Condicao)
        {
            try
            {
                // CalculaDataVencimento computes the date from the company and condition codes
                // alone; the caller supplies no base date.
                return Ok(condicaoDiasModulo.CalculaDataVencimento(Empresa, Condicao));
            }
            catch (Exception e)
            {
                ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(erro.StatusCode.GetValueOrDefault(500), erro.Value);
            }
        }

        [HttpGet("ObterListaBancosByCondicao/{empresa}/{condicao}")]
        public ActionResult ObterListaBancosByCondicao(int empresa, int condicao)
        {
            try
            {
                return Ok(condicaoBancoModulo.ObterListaBancosByCondicao(empresa, condicao));
            }
            catch (Exception e)
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(e, ""));
            }
        }

        [HttpPost("SelecionarFinOrigem/{empresa}/{revenda}")]
        public ActionResult SelecionarFinOrigem(int empresa, int revenda)
        {
            try
            {
                // Registered as a POST although both inputs come from the route and no body is
                // read.
                return Ok(CondicaoFinOrigemModulo.SelecionarFinOrigem(empresa, revenda));
            }
            catch (Exception e)
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(e, ""));
            }
        }

        [HttpPost("SelecionarFinOrigemLiberada")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelecionarFinOrigemLiberada(MelveLin.Financeiro.Modulo.FinOrigemModulo model)
        {
            try
            {
                // Only the Selecionados property of the bound module object is used; any other
                // values in the body are ignored.
                return Ok(CondicaoFinOrigemModulo.SelecionarFinOrigemLiberada(model.Selecionados));
            }
            catch (Exception e)
            {
                ObjectResult erro = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(erro.StatusCode.GetValueOrDefault(500), erro.Value);
            }
        }

        [HttpPost("SelecionarCategoriasCliente")]
        public ActionResult SelecionarCategoriasCliente(SelecionadosCategoria dados)
        {
            try
            {
                // The second argument is always true from this endpoint.
                return Ok(CondicaoCategoriaClienteModulo.SelecionarCategoriasCliente(dados, true));
            }
            catch (Exception e)
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(e, ""));
            }
        }

        [HttpPost("SelecionarBancos")]
        public ActionResult SelecionarBancos(FinBancoModulo pFiltro)
        {
            try
            {
                // As with the condition search, the body is bound to the module type, and that
                // bound instance is passed as the filter to the field's own method.
                return Ok(condicaoFinBancoModulo.SelecionarBancos(pFiltro));
            }
            catch (Exception e)
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(e, ""));
            }
        }

        [HttpPost("SelecionarUsuario/{empresa}/{revenda}/{condicao}")]
        public ActionResult SelecionarUsuario(int empresa, int revenda, int condicao)
        {
            try
            {
                // All three route values are passed through unchanged, and the result is returned
                // as received.
                return Ok(CondicaoGerUsuario.SelecionarUsuario(empresa, revenda, condicao));
            }
            catch (Exception e)
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(e, ""));
            }
        }

        [HttpPost("InserirCondicaoPagamentoBancos")]
        public ActionResult InserirCondicoesPagamentoBancos([FromBody] InserirBancoCondicoesPagamentoRS request)
        {
            // No try/catch: if the save throws, the exception leaves the action and no success
            // text is sent; otherwise the fixed message is returned.
            condicaoBancoModulo.SalvarCondicaoPagamentoBancos(request);
            return Ok(string.Format("{0} inserido(a) com sucesso!", "Cadastro do(s) Banco(s)"));
        }

        [HttpPost]
        [Route("SalvarAmortizacaoCondicoesPagamentoDias")]
        public ActionResult SalvarAmortizacaoCondicoesPagamentoDias([FromBody] AlterarCondicoesPagamentoDiasRQ request)
        {
            try
            {
                // Guards a null request, a null list and an empty list alike, so the module is
                // called only with at least one row; for example, a body with
                // listCondicoesPagamentoDias set to [] gets a 400 with the "Nenhum dado encontrado
                // para alterar" message.
                if (request != null && request.listCondicoesPagamentoDias != null && request.listCondicoesPagamentoDias.Count > 0)
                {
                    condicaoDiasModulo.SalvarAmortizacaoCondicoesPagamentoDias(request);
                    return Ok(string.Format("{0} alterado com sucesso!", "Amortização da Condição de pagamento"));
                }

                // A new Exception is built here only so that this "no data" case goes through the
                // same message formatting as real errors.
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(new Exception("Nenhum dado encontrado para alterar"), ""));
            }
            catch (Exception e)
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(e, ""));
            }
        }
        [HttpGet("ObterListaRevendasOrigem/{empresa}")]
        public ActionResult<List<ObterRevendaOrigemRS>> ObterListaRevendasOrigem(int empresa)
        {
            try
            {
                return Ok(CondicaoGerRevendaModulo.ObterListaRevendasOrigem(empresa));
            }
            catch (Exception e)
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(e, ""));
            }
        }

        [HttpPost("InserirCondicaoPagamento")]
        public ActionResult InserirCondicaoPagamento([FromBody] FatCondicoesPagamentoModel condicaoPagamento)
        {
            try
            {
                condicoesPagamentoModulo.InserirCondicoesPagamento(condicaoPagamento);
                return Ok(string.Format("{0} inserido(a) com sucesso!", "Cadastro da Condição de Pagamento"));
            }
            catch (Exception e)
            {
                // An exact type comparison, not "is": only an exception whose runtime type is
                // exactly System.SystemException passes its own Message as the second argument.
                // Subclasses such as InvalidOperationException or ArgumentException take the else
                // branch with "".
                if (e.GetType() == typeof(System.SystemException))
                {
                    return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(e, e.Message));
                }
                else
                {
                    return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(e, ""));
                }
            }
        }

        [HttpPut("AtualizaCondicaoPagamento/{CondicaoAntigo}")]
        [ProducesResponseType(200,Type = typeof(string))]
        [ProducesResponseType(400,Type =typeof(IList<string>))]
        public IActionResult AtualizaCondicaoPagamento([FromBody] FatCondicoesPagamentoModel condicaoPagamento, int CondicaoAntigo)
        {
            try
            {
                // The route value CondicaoAntigo is passed alongside the body model, and the
                // module receives both.
                condicoesPagamentoModulo.AtualizaCondicaoPagamento(condicaoPagamento, CondicaoAntigo);
                return Ok(string.Format("{0} alterado com sucesso!", "Condição de Pagamento"));
            }
            catch (Exception e)
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(e, ""));
            }
        }

        [HttpDelete("DeleteCondicaoPagamento/{empresa}/{condicao}")]
        [ProducesResponseType(200,Type =typeof(string))]
        [ProducesResponseType(400,Type = typeof(IList<string>))]
        public IActionResult DeleteCondicaoPagamento(int empresa, int condicao)
        {
            try
            {
                condicoesPagamentoModulo.DeleteCondicaoPagamento(empresa, condicao);
                return Ok(string.Format("{0} excluído(s) com sucesso!", "Condição de Pagamento"));
            }
            catch (ErrException e)
            {
                return BadRequest(e.Erro);
            }
            catch (Exception e)
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(e, ""));
            }
        }

        [HttpDelete("DeleteCondicaoPagamentoAmortizacao/{empresa}/{condicao}")]
        [ProducesResponseType(200,Type = typeof(string))]
        [ProducesResponseType(400,Type = typeof(IList<string>))]
        public IActionResult DeleteCondicaoPagamentoAmortizacao(int empresa, int condicao)
        {
            try
            {
                // Removes the amortization rows through the days module rather than the conditions
                // module, with the same two-stage error handling as DeleteCondicaoPagamento.
                condicaoDiasModulo.DeleteCondicaoPagamentoAmortizacao(empresa, condicao);
                return Ok(string.Format("{0} excluído(s) com sucesso!", "Condição de Pagamento Amortização"));
            }
            catch (ErrException e)
            {
                return BadRequest(e.Erro);
            }
            catch (Exception e)
            {
                return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(e, ""));
            }
        }

        [HttpGet("HabilitaScaTipoFinanciamento/{marca}")]
        [ProducesResponseType(200,Type = typeof(bool))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<bool> HabilitaScaTipoFinanciamento(string marca)
        {
            try
            {
                // The marca string comes straight from the route; whatever the declared responses
                // say, any exception here is answered with a 400.
                return Ok(condicoesPagamentoModulo.LiberarScaTipoFinanciamento(marca));
            }
            catch(Exception e)
            {
                var msg = Conexao.GetInstance().RetornaMensagemUsuario(e, "");
                return StatusCode(400, msg);
            }
        }

        [HttpGet("MostrarCampoInstitConsorcio/{empresa}/{revenda}")]
        [ProducesResponseType(200,Type = typeof(bool))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<bool> MostrarCampoInstitConsorcio(int empresa, int revenda)
        {
            try
            {
                return Ok(condicoesPagamentoModulo.MostrarCampoInstitConsorcio(empresa, revenda));
            }
            catch(Exception e)
            {
                var msg = Conexao.GetInstance().RetornaMensagemUsuario(e, "");
                return StatusCode(400, msg);
            }
        }

        /// <summary>
        /// Both route segments are optional; when either is omitted, model binding leaves the int
        /// at its default, so the module receives 0 for it.
        /// </summary>
        [HttpGet("ExibirNovasFormasPagamento/{empresa?}/{revenda?}")]
        public ActionResult<bool> ExibirNovasFormasPagamento(int empresa, int revenda)
        {
            try
            {                
                return Ok(condicoesPagamentoModulo.ExibirNovasFormasPagamento(empresa, revenda));
            }
            catch (Exception e)
            {
                var msg = Conexao.GetInstance().RetornaMensagemUsuario(e, "");
                return StatusCode(400, msg);
            }
        }

        [HttpPostBeltaro("ExibirAbaCodOpv")]
        public ActionResult<bool> ExibirAbaCodOpv(FormaPagtoBaseRequestModel request)
        {
            // No try/catch: exceptions from the module are not converted to a response by this
            // action.
            return Ok(condicoesPagamentoModulo.ExibirAbaCodOpv(request));
        }

        [HttpGetBeltaro("ItensCodOpv")]
        public ActionResult<Dictionary<string, string>> ItensCodOpv()
        {
            // Returns the dictionary built by ItensCodOpv, with no error handling in the action.
            return Ok(condicoesPagamentoModulo.ItensCodOpv());
        }
    }
}
