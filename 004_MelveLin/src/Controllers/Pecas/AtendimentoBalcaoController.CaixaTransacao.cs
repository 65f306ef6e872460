/*
 * Exposes actions of the AtendimentoBalcaoController for the caixa, item commitment, payment
 * conditions, transactions and devolution taxes of an attendance. Each action passes its route,
 * body or query values to the atendimentoBalcao or compartilhadoPecas fields, or to a newly built
 * FatFonteModulo, and wraps the result in a 200 response. Every action uses the same catch:
 * ExceptionManager.RetornaMensagemDeErro turns the exception into an ObjectResult, and its status
 * code and value become the response, with 500 when no code is set. The actions that get a
 * SelRegistro call execute on it before handing it back.
 */
using System;
using System.Collections.Generic;
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.Atendimentos;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Pecas.Compartilhado.Modulos;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Pecas
{
    public partial class AtendimentoBalcaoController : ControllerBase
    {
        #region Endpoints 
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Route("AbaGeral/SolicitaProvidenciaParaDescomprometerItens/{Empresa}/{Revenda}/{Contato}/{UsuarioLogado}")]
        [HttpPost]
        public ActionResult<string> SolicitaAutorizacaoParaDescomprometerItens(int Empresa, int Revenda, long Contato, int UsuarioLogado)
        {
            // The module call returns nothing, so success is shown only by the fixed message
            // below. Any refusal, such as the 412 listed above, can only arrive as an exception
            // handled in the catch, because the try path always returns Ok.
            try
            {
                atendimentoBalcao.SolicitaAutorizacaoParaDescomprometerItens(Empresa, Revenda, Contato, UsuarioLogado);

                return Ok("Solicitação enviada! Aguarde a aprovação do gerente.");
            }
            catch (Exception e)
            {
                ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                // StatusCode is a nullable int. GetValueOrDefault(500) keeps a mapped code, so 412
                // stays 412, and a null becomes 500. Every action below repeats this fallback.
                return StatusCode(objectResult.StatusCode.GetValueOrDefault(500), objectResult.Value);
            }
        }

        [ProducesResponseType(200, Type = typeof(List<FatFontesFornecedorasModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Route("AbaGeral/ListaFonteFornecedoras")]
        [HttpGet]
        public ActionResult<List<FatFontesFornecedorasModel>> ListaFontesFornecedoras()
        {
            try
            {
                // A new FatFonteModulo is created on each request and called with no arguments, so
                // the list does not depend on any request value.
                var ret = new FatFonteModulo().GetFatFontesFornecedoras();

                return Ok(ret);
            }
            catch (Exception e)
            {
                ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(objectResult.StatusCode.GetValueOrDefault(500), objectResult.Value);
            }
        }

        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Route("AbaGeral/SelRegistroCaixa/{Empresa}/{Revenda}/{Contato}/{Usuario}")]
        [HttpGet]
        public ActionResult<SelRegistro> SelecionaCaixaAtendimento(int Empresa, int Revenda, int Contato, int Usuario)
        {
            try
            {
                // execute is called on the returned SelRegistro before it leaves the action. The
                // response therefore carries the object after execute has run, not as the module
                // first handed it back.
                var ret = atendimentoBalcao.ListaCaixaAtendimento(Empresa, Revenda, Contato, Usuario);
                ret.execute();

                // Returning the SelRegistro without Ok relies on the implicit conversion of
                // ActionResult<SelRegistro>. It is still serialised with status 200.
                return ret;
            }
            catch (Exception e)
            {
                ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(objectResult.StatusCode.GetValueOrDefault(500), objectResult.Value);
            }
        }

        [MethodGroup("Catalogo.Pecas.BalcaoPremium")]
        [MethodGroup("Catalogo.Pecas.BalcaoPremiumPlus")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Route("AbaGeral/AlterarCaixa")]
        [HttpPut]
        public ActionResult<string> AlteraCaixa(CaixaAtendimentoModel caixa)
        {
            try
            {
                // The whole CaixaAtendimentoModel from the body is passed on. string.Format joins
                // constant pieces, so the reply is always "Caixa alterado com sucesso!".
                atendimentoBalcao.AlteraCaixa(caixa);

                return Ok(string.Format("{0} alterado com sucesso!", "Caixa"));
            }
            catch (Exception e)
            {
                ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(objectResult.StatusCode.GetValueOrDefault(500), objectResult.Value);
            }
        }

        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(200, Type = typeof(List<ProvidenciaItemAtendimentoModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [MethodGroup("Catalogo.Pecas.BalcaoPremium")]
        [MethodGroup("Catalogo.Pecas.BalcaoPremiumPlus")]
        [Route("AbaGeral/ComprometerItens")]
        [HttpPost]
        public ActionResult<List<ProvidenciaItemAtendimentoModel>> ComprometerItens(DadosIdentificacaoAtendimentoModel dados)
        {
            try
            {
                // ComprometerItem returns a list of ProvidenciaItemAtendimentoModel for the
                // identified attendance. The branch below decides which of two 200 bodies the
                // client receives.
                var ret = compartilhadoPecas.ComprometerItem(dados);

                // Count > 0 picks the list: with two entries the client gets those two models, and
                // with zero it gets the success string. A null list would throw here and leave
                // through the catch.
                if (ret.Count > 0)
                {
                    // The List converts implicitly to
                    // ActionResult<List<ProvidenciaItemAtendimentoModel>> and is sent as a 200
                    // body.
                    return ret;
                }

                // This compiles because ActionResult<T> also accepts any ActionResult. The body is
                // then a string, not the declared list type.
                return Ok("Item(ns) comprometido(s) com sucesso");
            }
            catch (Exception e)
            {
                ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(objectResult.StatusCode.GetValueOrDefault(500), objectResult.Value);
            }
        }

        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Route("AbaGeral/AtualizaFormaContato")]
        [HttpPut]
        public ActionResult<string> AtualizaFormaContato(AtualizaFormaContatomodel formaContato)
        {
            try
            {
                // Unlike most update actions here, the success body is whatever AlteraFormaContato
                // returns, not a fixed message.
                var ret = atendimentoBalcao.AlteraFormaContato(formaContato);

                return Ok(ret);
            }
            catch (Exception e)
            {
                ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(objectResult.StatusCode.GetValueOrDefault(500), objectResult.Value);
            }
        }

        [ProducesResponseType(200, Type = typeof(InformacoesPagamentoPecPecaBalcaoModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Route("ListaPagamentos")]
        [HttpPost]
        public ActionResult<InformacoesPagamentoPecPecaBalcaoModel> ListaCondicoesPagamento(DadosIdentificacaoAtendimentoModel atendimento)
        {
            try
            {
                // POST is used so the identification model travels in the body. The payment
                // information from ListaPagamentos is returned unchanged.
                return Ok(atendimentoBalcao.ListaPagamentos(atendimento));
            }
            catch (Exception e)
            {
                ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(objectResult.StatusCode.GetValueOrDefault(500), objectResult.Value);
            }
        }

        [ProducesResponseType(200, Type = typeof(DadosRetornoTransacaoModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Route("AbaGeral/Transacao/ValidaAlteracoesTransacao")]
        [HttpPost]
        public ActionResult<DadosRetornoTransacaoModel> ValidaAlteracoesTransacao(ResultadoSelRegistroTransacao model)
        {
            try
            {
                // The module's DadosRetornoTransacaoModel is returned as is. A 412 from validation
                // can only come through the catch.
                DadosRetornoTransacaoModel ret = this.atendimentoBalcao.ValidaAlteracoesTransacao(model);

                return Ok(ret);
            }
            catch (Exception e)
            {
                ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(objectResult.StatusCode.GetValueOrDefault(500), objectResult.Value);
            }
        }

        [ProducesResponseType(200, Type = typeof(DadosRetornoTransacaoModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Route("AbaGeral/Transacao/AlteraTransacaoComNFEntrada")]
        [HttpPut]
        public ActionResult<DadosRetornoTransacaoModel> AlteraTransacaoComNFEntrada(NotaFiscalEntradaRequest model)
        {
            try
            {
                // This takes the same NotaFiscalEntradaRequest as SelecionarMovimentoItem and
                // AlterarTransacao, but passes only the model to AlteraTransacaoComNFEntrada.
                DadosRetornoTransacaoModel ret = this.atendimentoBalcao.AlteraTransacaoComNFEntrada(model);

                return Ok(ret);
            }
            catch (Exception e)
            {
                ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(objectResult.StatusCode.GetValueOrDefault(500), objectResult.Value);
            }
        }

        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Route("Transacao/SelMovimentoItem")]
        [HttpPost]
        public ActionResult<SelRegistro> SelecionarMovimentoItem(NotaFiscalEntradaRequest model)
        {
            try
            {
                // SelRegistroSelecionaMovimentoItem builds the selection from the posted note
                // request.
                var ret = this.atendimentoBalcao.SelRegistroSelecionaMovimentoItem(model);
                // It is executed here and then wrapped in Ok, whereas SelecionaCaixaAtendimento
                // returns its SelRegistro without Ok; both produce a 200.
                ret.execute();
                return Ok(ret);
            }
            catch (Exception e)
            {
                ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(objectResult.StatusCode.GetValueOrDefault(500), objectResult.Value);
            }
        }

        [ProducesResponseType(200, Type = typeof(DadosRetornoTransacaoModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Route("AbaGeral/Transacao/{selecionadosMovimentaItem}")]
        [HttpPut]
        public ActionResult<DadosRetornoTransacaoModel> AlterarTransacao(NotaFiscalEntradaRequest model, string selecionadosMovimentaItem)
        {
            try
            {
                // The second argument is always true on this route. selecionadosMovimentaItem is
                // passed on as the raw route string, with no parsing in the controller.
                DadosRetornoTransacaoModel ret = this.atendimentoBalcao.AlteraTransacao(model, true, selecionadosMovimentaItem);

                return Ok(ret);
            }
            catch (Exception e)
            {
                ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(objectResult.StatusCode.GetValueOrDefault(500), objectResult.Value);
            }
        }

        [ProducesResponseType(200, Type = typeof(DadosAbaImpostosDaDevolucaoModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Route("AbaImpostosDaDevolucao/{empresa}/{revenda}/{contato}/{transacao}")]
        [HttpGet]
        public ActionResult<DadosAbaImpostosDaDevolucaoModel> ObterListaAbaImpostosDaDevolucao(int empresa, int revenda, long contato, string transacao)
        {
            try
            {
                // The lookup uses the four route values. The module's
                // DadosAbaImpostosDaDevolucaoModel is returned unchanged, despite the variable
                // name.
                DadosAbaImpostosDaDevolucaoModel fatura = atendimentoBalcao.ObterListaAbaImpostosDaDevolucao(empresa, revenda, contato, transacao);

                return Ok(fatura);
            }
            catch (Exception e)
            {
                ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(objectResult.StatusCode.GetValueOrDefault(500), objectResult.Value);
            }
        }

        [ProducesResponseType(200, Type = typeof(bool))]
        [ProducesResponseType(400, Type = typeof(string))]
        [Route("AbaImpostosDaDevolucao")]
        [HttpPut]
        public ActionResult<string> AlteraAbaImpostosDaDevolucao(PecPecaBalcaoModel model)
        {
            try
            {
                // Only the body model is passed to the module. The reply is always "Impostos
                // alterado com sucesso!", built by string.Format.
                atendimentoBalcao.AlteraAbaImpostosDaDevolucao(model);

                return Ok(string.Format("{0} alterado com sucesso!", "Impostos"));
            }
            catch (Exception e)
            {
                ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(objectResult.StatusCode.GetValueOrDefault(500), objectResult.Value);
            }
        }

        [ProducesResponseType(200, Type = typeof(bool))]
        [ProducesResponseType(412, Type = typeof(string))]
        [Route("AbaGeral/ValidacoesBotoes")]
        [HttpPost]
        public ActionResult<bool> ValidacoesBotoes(DadosIdentificacaoAtendimentoModel model)
        {
            try
            {
                // The bool from ValidaAcessoBotoes is the body, so a false result is still a 200.
                // Only the value tells the client the outcome; errors use the catch.
                var retorno = atendimentoBalcao.ValidaAcessoBotoes(model);
                return Ok(retorno);
            }
            catch (Exception e)
            {
                ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(objectResult.StatusCode.GetValueOrDefault(500), objectResult.Value);
            }
        }
        #endregion
    }
}
