/*
 * Exposes HTTP endpoints for parts counter attendances under the route prefix
 * Pecas/AtendimentoBalcao/Atendimento. Each action is a thin wrapper: it takes its bound input,
 * forwards it to the compartilhadoPecas or atendimentoBalcao members, to AtendimentoBalcaoModulo,
 * or to a ConsultaClientesModulo built per request, and returns the result as a 200 response. The
 * actions keep no state of their own. Each action catches any exception and hands it to
 * ExceptionManager.RetornaMensagemDeErro, whose status code and value become the response. Every
 * non-200 result, including 208 confirmation dialogs and 412 messages, therefore comes only from
 * that catch path.
 */
using System;
using MelveLin.ExceptionManager;
using MelveLin.Pecas.Compartilhado.Modulos;
using MelveLin.Utils;
using Microsoft.AspNetCore.Mvc;
using MelveLin.Pecas.Modulos;
using MelveLin.DTO.Models.Atendimentos;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.Geral;
using System.Collections.Generic;
using MelveLin.Geral.Modulo;

namespace MelveLin.Controllers.Pecas
{
    [Route("Pecas/AtendimentoBalcao/Atendimento")]
    [ApiController]
    public partial class AtendimentoBalcaoController : ControllerBase
    {
        #region AbaGeral

        /// <summary>
        /// The Obsolete attribute makes code that compiles against this action get a warning, but
        /// the HTTP route still answers normally.
        /// </summary>
        [HttpPost]
        [Route("ConsultaClientes")]
        [Obsolete("Substituir pelo end-point Geral/ConsultaClientes/ConsultaClientes, de modo a unificar o namespace da library")]
        [ProducesResponseType(200, Type = typeof(List<BuscaClienteAtendimentoBalcaoModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<BuscaClienteAtendimentoBalcaoModel>> ConsultaClientes(DadosPesquisaClienteAtendimentoBalcaoModel item)
        {
            try
            {
                // A new module instance is built on every request, so nothing is shared between
                // calls to this endpoint.
                ConsultaClientesModulo atendimento = new ConsultaClientesModulo();
                return Ok(atendimento.BuscaClienteAtendimentoBalcao(item));
            }
            catch (Exception e)
            {
                // RetornaMensagemDeErro turns the exception into a status code and a body. When it
                // yields no status code, the ?? below falls back to 500. Every action in this
                // controller repeats this block, so changing how errors are mapped there changes
                // all of these endpoints at once.
                var mensagemErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(mensagemErro.StatusCode ?? 500, mensagemErro.Value);
            }
        }

        /// <summary>
        /// Busca todos os atendimentos e executa verificação de ultima atualização do cliente
        /// </summary>
        [HttpPost]
        [Route("ObterAtendimentosDoCliente")]
        [ProducesResponseType(200, Type = typeof(AtendimentosDoClienteModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<AtendimentosDoClienteModel> ObterAtendimentosEValidaUltimaAtualizacaoCliente(DadosCriaAtendimentoModel item)
        {
            try
            {
                // Takes the same DadosCriaAtendimentoModel that NovoContato receives, so a client
                // can send one payload to list the customer's attendances before creating a new
                // one.
                var atendimentos = compartilhadoPecas.ObterAtendimentosEValidaUltimaAtualizacaoCliente(item);
                return Ok(atendimentos);
            }
            catch (Exception e)
            {
                var mensagemErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(mensagemErro.StatusCode ?? 500, mensagemErro.Value);
            }
        }

        [HttpPost]
        [Route("VerificaFuncoesAoAbrirAtendimento")]
        [ProducesResponseType(200)]
        [ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult VerificaFuncoesAoAbrirAtendimento(DadosIdentificacaoAtendimentoModel model)
        {
            try
            {
                // The call returns nothing that the action uses. A situation that needs the user
                // to confirm can only reach the client as the 208 declared above, through an
                // exception mapped in the catch block.
                atendimentoBalcao.VerificaFuncoesAoAbrirAtendimento(model);
                // The body is the literal true. The declared 200 response carries no type.
                return Ok(true);
            }
            catch (Exception e)
            {
                var mensagemErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(mensagemErro.StatusCode ?? 500, mensagemErro.Value);
            }
        }

        /// <summary>
        /// With ApiController, models binds from the request body and cliente from the query
        /// string. When the query omits cliente, null is forwarded unchanged to
        /// SolicitaAutorizacoesFuncoes.
        /// </summary>
        [HttpPost]
        [Route("AbaGeral/AutorizacaoParaFuncaoObterAtendimentosDoCliente")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> SolicitaAutorizacoesObterAtendimentosDoCliente(List<SolicitaAutorizacaoModel> models, int? cliente = null)
        {
            try
            {
                return Ok(compartilhadoPecas.SolicitaAutorizacoesFuncoes(models, cliente));
            }
            catch (Exception e)
            {
                var mensagemErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(mensagemErro.StatusCode ?? 500, mensagemErro.Value);
            }
        }

        #endregion AbaGeral

        /// <summary>
        /// Cria Atendimento de Balcão de Peças, e também verifica se abertura será próxima a mesa telefônica e caso seja,
        /// passa os dados do atendimento.
        /// </summary>
        /// <remarks>
        /// Será criado na origem BP - Balcão de Peças <br />
        /// Todos os atributos são obrigatórios!!
        /// </remarks>
        /// <param name="item">Dados do cliente do atendimento de balcão de peças.</param>
        [HttpPost]
        [Route("InserirContato")]
        [MethodGroup("Catalogo.Pecas.Balcao")]
        [MethodGroup("Catalogo.Pecas.BalcaoPremium")]
        [MethodGroup("Catalogo.Pecas.BalcaoPremiumPlus")]
        [MethodGroup("Catalogo.E-Commerce.E-Commerce")]
        [MethodGroup("Catalogo.E-Commerce.E-CommercePremium")]
        [ProducesResponseType(200, Type = typeof(int))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<int> NovoContato(DadosCriaAtendimentoModel item)
        {
            try
            {
                // The second argument is fixed to false for this endpoint. The integer that
                // CriaContato returns is sent back unchanged as the response body.
                int atendimentoBalcao = compartilhadoPecas.CriaContato(item, false);
                return Ok(atendimentoBalcao);
            }
            catch (Exception e)
            {
                var mensagemErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(mensagemErro.StatusCode ?? 500, mensagemErro.Value);
            }
        }

        [HttpPost]
        [Route("VerificaCondicaoSolicitacao")]
        [ProducesResponseType(200, Type = typeof(int))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> VerificaCondicaoSolicitacao(PecPecaBalcaoModel item)
        {
            try
            {
                // The result is a nullable char. A null condition becomes a null value in the
                // OkObjectResult, which ASP.NET Core's default formatters send as 204 No Content
                // rather than 200.
                char? condicao = AtendimentoBalcaoModulo.VerificaCondicaoSolicitacao(item);
                return Ok(condicao);
            }
            catch (Exception e)
            {
                var mensagemErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(mensagemErro.StatusCode ?? 500, mensagemErro.Value);
            }
        }

        #region Cabeçalho

        /// <summary>
        /// The three route segments bind by name to Empresa, Revenda and Contato, for example GET
        /// .../ObterDadosDoCliente/1/2/345. A segment that is not an integer fails model binding,
        /// and ApiController then answers 400 before the action runs.
        /// </summary>
        [HttpGet]
        [Route("ObterDadosDoCliente/{Empresa}/{Revenda}/{Contato}")]
        [ProducesResponseType(200, Type = typeof(List<DadosClienteAtendimentoBalcao>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<DadosClienteAtendimentoBalcao> GetDadosDoCliente(int Empresa, int Revenda, int Contato)
        {
            try
            {
                // A fixed -1 is passed as the fourth argument. This route offers no way to supply
                // that value.
                DadosClienteAtendimentoBalcao atendimentoBalcao = AtendimentoBalcaoModulo.BuscaDadosCliente(Empresa, Revenda, Contato, -1);
                return Ok(atendimentoBalcao);
            }
            catch (Exception e)
            {
                var mensagemErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(mensagemErro.StatusCode ?? 500, mensagemErro.Value);
            }
        }

        #endregion Cabeçalho

        #region Lista de Peças e Serviços

        [HttpGet]
        [Route("ObterListaPecas/{Empresa}/{Revenda}/{Contato}")]
        [ProducesResponseType(200, Type = typeof(List<PecPecaBalcaoModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<PecPecaBalcaoModel> GetPecas(int Empresa, int Revenda, int Contato)
        {
            try
            {
                // The route gives only the attendance key. The last two arguments are always false
                // and null here.
                List<PecPecaBalcaoModel> result = AtendimentoBalcaoModulo.GetPecasSelecionadas(Empresa, Revenda, Contato, false, null);
                return Ok(result);
            }
            catch (Exception e)
            {
                var mensagemErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(mensagemErro.StatusCode ?? 500, mensagemErro.Value);
            }
        }

        [HttpPost]
        [Route("PreparaEdicaoItem")]
        [ProducesResponseType(200, Type = typeof(SelPecaPaiInsereNaSelecaoModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelPecaPaiInsereNaSelecaoModel> PreparaEdicaoItem(DadosIdentificacaoPecaModel itemParaEdicao)
        {
            try
            {
                // The returned SelPecaPaiInsereNaSelecaoModel is the same type that
                // SalvaDescontoItem and InserirItem accept, so a client can edit it and post it
                // back.
                var result = atendimentoBalcao.PreparaEdicaoItem(itemParaEdicao, false);
                return Ok(result);
            }
            catch (Exception e)
            {
                var mensagemErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(mensagemErro.StatusCode ?? 500, mensagemErro.Value);
            }
        }

        /// <summary>
        /// The route is EncerraEdicaoItem while the action is named SalvaDescontoItem. Clients call
        /// the route, so renaming the method does not affect them, but changing the route does.
        /// </summary>
        [HttpPost]
        [Route("EncerraEdicaoItem")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> SalvaDescontoItem(SelPecaPaiInsereNaSelecaoModel dadosDoItem)
        {
            try
            {
                // Compared with InserirItem, the second flag is false instead of true, the third
                // and fourth are fixed instead of coming from the query, and the sixth is true
                // instead of false. GravarItem is the one that reads these differences.
                atendimentoBalcao.GravarItem(dadosDoItem, false, false, null, null, true, true);
                // The format produces "Item alterado com sucesso!" whatever GravarItem changed.
                return Ok(string.Format("{0} alterado com sucesso!", "Item"));
            }
            catch (Exception e)
            {
                var mensagemErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(mensagemErro.StatusCode ?? 500, mensagemErro.Value);
            }
        }

        [HttpPost]
        [Route("RemoveDescontoItem")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> RemoveDescontoItem(DadosIdentificacaoPecaModel itemParaEdicao)
        {
            try
            {
                // Uses the same DadosIdentificacaoPecaModel that PreparaEdicaoItem takes, so one
                // item key serves preparing an edit and removing its discount.
                atendimentoBalcao.RemoveDescontoItem(itemParaEdicao);
                // Produces "Desconto alterado com sucesso!".
                return Ok(string.Format("{0} alterado com sucesso!", "Desconto"));
            }
            catch (Exception e)
            {
                var mensagemErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(mensagemErro.StatusCode ?? 500, mensagemErro.Value);
            }
        }

        #endregion Lista de Peças e Serviços

        #region Descontos

        /// <summary>
        /// valorDesconto comes from the route and the attendance from the body. For example, POST
        /// .../DescontoGlobalPercentual/10 passes 10.0. A decimal route value is parsed with the
        /// invariant culture, so it uses a dot, not a comma.
        /// </summary>
        [HttpPost]
        [Route("DescontoGlobalPercentual/{valorDesconto}")]
        [ProducesResponseType(200, Type = typeof(double))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [MethodGroup("Catalogo.Pecas.Balcao")]
        [MethodGroup("Catalogo.Pecas.BalcaoPremium")]
        [MethodGroup("Catalogo.Pecas.BalcaoPremiumPlus")]
        [MethodGroup("Catalogo.E-Commerce.E-Commerce")]
        [MethodGroup("Catalogo.E-Commerce.E-CommercePremium")]
        public ActionResult<double> DescontoGlobalPercentual(DadosIdentificacaoAtendimentoModel atendimento, double valorDesconto)
        {
            try
            {
                // Whatever double the module computes is returned unchanged. The action does no
                // range check on valorDesconto itself.
                var porcentagem = atendimentoBalcao.DescontoGlobalPercentual(atendimento, valorDesconto);
                return Ok(porcentagem);
            }
            catch (Exception e)
            {
                var mensagemErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(mensagemErro.StatusCode ?? 500, mensagemErro.Value);
            }
        }

        /// <summary>
        /// Same binding as DescontoGlobalPercentual, but this action carries none of the five
        /// MethodGroup tags that the percentage, NovoContato and InserirItem actions share.
        /// </summary>
        [HttpPost]
        [Route("DescontoGlobalPorValor/{valorDesconto}")]
        [ProducesResponseType(200, Type = typeof(double))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<double> DescontoGlobalPorValor(DadosIdentificacaoAtendimentoModel atendimento, double valorDesconto)
        {
            try
            {
                var porcentagem = atendimentoBalcao.DescontoGlobalPorValor(atendimento, valorDesconto);
                return Ok(porcentagem);
            }
            catch (Exception e)
            {
                var mensagemErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(mensagemErro.StatusCode ?? 500, mensagemErro.Value);
            }
        }

        #endregion

        /// <summary>
        /// tipoVenda and editadoNaSelPecaPai bind from the query string. When omitted they take the
        /// defaults null and true, and those defaults flow into GravarItem.
        /// </summary>
        [HttpPost]
        [Route("InserirItem")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [MethodGroup("Catalogo.Pecas.Balcao")]
        [MethodGroup("Catalogo.Pecas.BalcaoPremium")]
        [MethodGroup("Catalogo.Pecas.BalcaoPremiumPlus")]
        [MethodGroup("Catalogo.E-Commerce.E-Commerce")]
        [MethodGroup("Catalogo.E-Commerce.E-CommercePremium")]
        public ActionResult<string> InserirItem(SelPecaPaiInsereNaSelecaoModel dadosDoItem, char? tipoVenda = null, bool editadoNaSelPecaPai = true)
        {
            try
            {
                // Forwards the caller's editadoNaSelPecaPai and tipoVenda as the third and fourth
                // arguments. The second flag is true and the sixth is false, the reverse of
                // SalvaDescontoItem.
                atendimentoBalcao.GravarItem(dadosDoItem, true, editadoNaSelPecaPai, tipoVenda, null, false, true);
                return Ok(string.Format("{0} alterado com sucesso!", "Item"));
            }
            catch (Exception e)
            {
                var mensagemErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(mensagemErro.StatusCode ?? 500, mensagemErro.Value);
            }
        }

        [HttpPost]
        [Route("ExcluirItem/VerificaPermissao")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> VerificaSePodeExcluirItem(DadosIdentificacaoPecaModel dadosDoItem, int? origem = null)
        {
            try
            {
                // The action only reports the outcome of TestaCondicoesParaRemocao. origem is an
                // optional query value, and null is passed when it is absent.
                atendimentoBalcao.TestaCondicoesParaRemocao(dadosDoItem, origem);

                // When the checks finish without an exception, the response is an empty 200. A 208
                // confirmation or a 412 can only come from the catch path.
                return Ok();
            }
            catch (Exception e)
            {
                var mensagemErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(mensagemErro.StatusCode ?? 500, mensagemErro.Value);
            }
        }

        #region Motivo Venda Perdida

        /// <summary>
        /// emSelecao is a route segment that must parse as a boolean, so .../Motivo/true or
        /// .../Motivo/false. Any other text fails binding and gets a 400.
        /// </summary>
        [HttpPost]
        [Route("VendaPerdida/Motivo/{emSelecao}")]
        [ProducesResponseType(200, Type = typeof(List<MotivoVendaPerdidaModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<MotivoVendaPerdidaModel>> ConsultaMotivosVendaPerdida(DadosIdentificacaoPecaModel referenciaExclusao, bool emSelecao)
        {
            try
            {
                // The list from ListaMotivosVendaPerdida is returned unchanged, so an empty list
                // is sent as an empty JSON array with status 200.
                return Ok(atendimentoBalcao.ListaMotivosVendaPerdida(referenciaExclusao, emSelecao));
            }
            catch (Exception e)
            {
                var mensagemErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(mensagemErro.StatusCode ?? 500, mensagemErro.Value);
            }
        }

        [HttpPost]
        [Route("VendaPerdidaAtendimento/Motivo")]
        [ProducesResponseType(200, Type = typeof(List<MotivoVendaPerdidaModel>))]
        [ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<MotivoVendaPerdidaModel>> ConsultaMotivosVendaPerdidaAtendimento(IdentificadorBaseAtendimentoModel referenciaExclusao)
        {
            try
            {
                // The second argument is always false on this route. The 208 declared above again
                // arrives only through an exception mapped in the catch block.
                return Ok(atendimentoBalcao.ListaMotivosAtendimentoCancelado(referenciaExclusao, false));
            }
            catch (Exception e)
            {
                var mensagemErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(mensagemErro.StatusCode ?? 500, mensagemErro.Value);
            }
        }

        #endregion Motivo Venda Perdida
    }
}
