using MelveLin.Application.BeltaroPromo.Motor;
using MelveLin.Application.Pecas.Modulo;
using MelveLin.DTO.Attributes;
using MelveLin.DTO.Interfaces;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Parcerias;
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Infra;
using MelveLin.Pecas.Compartilhado.Modulos;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.ApplicationInsights;
using System;
using System.Data.Common;

namespace MelveLin.Controllers.Pecas.Cadastros
{
    /// <summary>
    /// Disponibiliza os métodos necessários para o funcionamento do componente de Seleção de Peças da V2
    /// </summary>
    [Route(rota)]
    [ApiController]
    public class SelPecaPaiSelectionController : ControllerBase
    {
        private const string rota = "SelecionaPecas";
        /// <summary>
        /// The controller is created per request by ASP.NET Core, so this module instance and any
        /// state it holds last for one request only. The motor modules are built here rather than
        /// injected, and the third argument is passed as null.
        /// </summary>
        readonly SelPecaPaiSelectionModulo modulo = new SelPecaPaiSelectionModulo(new BeltaroPromoMotorModulo(), new BeltaroPromoMotorAlteraOpcaoModulo(), null);

        /// <summary>
        /// Prepara os dados iniciais necessários para o inicio da seção. Deve ser executado durante a carga da tela.
        /// </summary>
        /// <remarks>
        /// Exemplo de parametros vindos do front:
        /// 
        ///     {
        ///     	"Protocolo": 3065,
        ///     	"TipoAtendimento": "PR",
        ///     	"VersionAtendimento": 1,
        ///     	"UsoMarketPlace": false,
        ///     	"UsoPlanilha": false,
        ///     	"UsoConsignado": false,
        ///     	"ParceriasItensPreAprovados": false
        ///     }
        /// </remarks>
        /// <param name="dadosOrigem">Dados enviados pelo front para identificar a origem.</param>        
        /// <param name="dataProcessamento">Data de processamento</param>
        /// <param name="atendimentoSimulado">Atendimento simulado</param>
        /// <param name="usuarioAprovador">Usuario aprovador da simulacao</param>
        /// <param name="numeroOrdemSimulacao">Numero de ordem da simulacao</param>
        /// <returns>Retorna se encontrou cliente sugerido e se possui alguma seleção em andamento do usuário.</returns>
        /// <response code="200">Retorna se encontrou cliente sugerido e se possui alguma seleção em andamento do usuário.</response>
        /// <response code="208">Esse código indica que já existe seleções EM ANDAMENTO para o atendimento. <b>Atenção:</b> Esse é um comportamento esperado e foi adicionado para informar o código 208 no response (Already Reported), para deixar explicito que houve um problema de validação nos dados já reportados. </response> 
        /// <response code="412">Erros de validação, esse retorno refere-se erros que ocorrem em tempo de execução e são levantados pelo componente ExceptionManager. Essas mensagens precisam ser exibidas no front.</response> 
        /// <response code="500">Erros inesperados de sistema, essas mensagens devem ser tratadas no front e nunca exibidas no response.</response> 
        /// <response code="503">Falha ao realizar procedimentos em base de dados.</response> 
        [MethodGroup("Catalogo.Pecas.BalcaoPremium"), MethodGroup("Catalogo.Pecas.BalcaoPremiumPlus")]
        [AcceptVerbs("POST"), Route("Prepara")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(SelPecaPaiVerificaStatusSelecao))]
        [ProducesResponseType(StatusCodes.Status208AlreadyReported, Type = typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(StatusCodes.Status503ServiceUnavailable, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelPecaPaiVerificaStatusSelecao> PreparaSelecao(SelPecaPaiConfiguraOrigemModel dadosOrigem, DateTime? dataProcessamento, bool atendimentoSimulado = false, int? usuarioAprovador = null, int? numeroOrdemSimulacao = null)
        {
            try
            {
                // The trailing null is passed straight to the module. Any 208 response documented
                // above must come from the error path, because this line can only produce a 200.
                return Ok(modulo.PreparaSelecao(dadosOrigem, dataProcessamento, atendimentoSimulado, usuarioAprovador, numeroOrdemSimulacao, null));
            }
            catch (Exception ex)
            {
                // All endpoints map exceptions the same way. The ExceptionManager turns the
                // exception into a status code and a body, so the module decides whether the
                // caller sees 208, 412, 500 or 503.
                var res = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // If the ExceptionManager sets no status code, 500 is used. The body is res.Value
                // in every case, so its shape follows whatever the ExceptionManager built.
                return StatusCode(res.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError), res.Value);
            }
        }

        /// <summary>
        /// Prepara os dados iniciais para a busca do registro do componente CNP da seleção de pecas em lista de itens paralelamente com a adição por busca
        /// </summary>
        /// <remarks>Exemplo de parametros vindos do front:
        /// <code>
        ///     {
        ///     	"Protocolo": 3065,
        ///     	"TipoAtendimento": "PR",
        ///     	"VersionAtendimento": 1
        ///     }
        /// </code>
        /// </remarks>
        /// <param name="dadosOrigem"></param>
        /// <returns>Registro do CNP</returns>
        [AcceptVerbs("POST"), Route("SelRegistroBuscaSimulacoesEmAndamento")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(SelRegistro))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(StatusCodes.Status503ServiceUnavailable, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroBuscaSimulacoesEmAndamento(IdentificadorBaseAtendimentoModel dadosOrigem)
        {
            try
            {
                // The result is returned unchanged, and any failure goes through the shared
                // exception mapping below.
                return Ok(modulo.SelRegistroBuscaSimulacoesEmAndamento(dadosOrigem));
            }
            catch (Exception ex)
            {
                var res = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(res.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError), res.Value);
            }
        }

        /// <summary>
        /// Obtém o registro do componente CNP para a busca dos usuários aprovadores
        /// </summary>
        [AcceptVerbs("POST"), Route("SelRegistroBuscaUsuarioAprovador/{somenteLogados}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(SelRegistro))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(StatusCodes.Status503ServiceUnavailable, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroBuscaUsuariosParaAprovacao(GerAprovacaoModel dadosAprovacao, bool somenteLogados)
        {
            try
            {
                // somenteLogados comes from the route segment and is passed as is to limit the
                // approver search.
                return Ok(modulo.SelRegistroBuscaUsuariosParaAprovacao(dadosAprovacao, somenteLogados));
            }
            catch (Exception ex)
            {
                var res = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(res.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError), res.Value);
            }
        }

        /// <summary>
        /// This endpoint has no summary. It saves the approval request from dadosAprovacao and
        /// returns the model the module produces.
        /// </summary>
        [AcceptVerbs("POST"), Route("GravaPedidoAprovacao")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(SelPecaPaiPedidoAutorizacaoModel))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(StatusCodes.Status503ServiceUnavailable, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelPecaPaiPedidoAutorizacaoModel> GravaPedidoAutorizacao(GerAprovacaoModel dadosAprovacao)
        {
            try
            {
                // The action is named GravaPedidoAutorizacao, but it calls GravaPedidoAprovacao on
                // the module.
                return Ok(modulo.GravaPedidoAprovacao(dadosAprovacao));
            }
            catch (Exception ex)
            {
                var res = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(res.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError), res.Value);
            }
        }

        /// <summary>
        /// This route is marked Obsolete in favour of SelecionaPecas/PermiteSelecaoOuSimulacao. It
        /// stays routed so existing callers keep working.
        /// </summary>
        [AcceptVerbs("POST"), Route("PermiteSelecao"), Obsolete("Substituir por SelecionaPecas/PermiteSelecaoOuSimulacao")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(bool))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(StatusCodes.Status503ServiceUnavailable, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<bool> PermiteSelecao(IdentificadorBaseAtendimentoModel dadosOrigem)
        {
            try
            {
                // Returns the module's boolean verdict directly as a 200. A refusal arrives as
                // false, not as an error status.
                return Ok(modulo.PermiteSelecao(dadosOrigem));
            }
            catch (Exception ex)
            {
                var res = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(res.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError), res.Value);
            }
        }

        /// <summary>
        /// Returns the tab status model for stock items. Validation failures surface only through
        /// the exception mapping.
        /// </summary>
        [AcceptVerbs("POST"), Route("ValidacaoAbasItensDoEstoque")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(SelPecaPaiStatusAbasModel))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(StatusCodes.Status503ServiceUnavailable, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelPecaPaiStatusAbasModel> ValidacaoAbasItensDoEstoque(IdentificadorBaseAtendimentoModel dadosOrigem)
        {
            try
            {
                // The origin is passed through unchanged, so the module is the only place that
                // inspects it.
                return Ok(modulo.ValidacaoAbasItensDoEstoque(dadosOrigem));
            }
            catch (Exception ex)
            {
                var res = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(res.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError), res.Value);
            }
        }

        /// <summary>
        /// Verifica se existe uma seleção em andamento do usuario
        /// </summary>
        /// <remarks>Exemplo de parametros vindos do front:
        /// <code>
        ///     {
        ///     	"Protocolo": 3065,
        ///     	"TipoAtendimento": "PR",
        ///     	"VersionAtendimento": 1
        ///     }
        /// </code>
        /// </remarks>
        /// <param name="dadosOrigem">Dados enviados pelo front para identificar a origem.</param>
        /// <returns>Mensagem avisando que existe uma seleção em andamento.</returns>
        [AcceptVerbs("POST"), Route("VerificaSelecaoEmAndamento")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(StatusCodes.Status503ServiceUnavailable, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> MensagemSelecaoEmAndamento(SelPecaPaiConfiguraOrigemModel dadosOrigem)
        {
            try
            {
                // The action name differs from the route. VerificaSelecaoEmAndamento maps to
                // MensagemSelecaoEmAndamento, and the module returns the message text.
                return Ok(modulo.MensagemSelecaoEmAndamento(dadosOrigem));
            }
            catch (Exception ex)
            {
                var res = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(res.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError), res.Value);
            }
        }

        /// <summary>
        /// Obtem a "Lista de Peças Selecionadas" para uma determinda seleção identificado pelo numero de ordem.
        /// </summary>
        /// <remarks>
        /// Exemplo de parametros vindos do front:
        /// 
        ///     {
        ///     	"Protocolo": 3065,
        ///     	"TipoAtendimento": "PR",
        ///     	"VersionAtendimento": 1
        ///     }
        /// </remarks>
        /// <param name="dadosOrigem">Dados enviados pelo front para identificar a origem.</param>        
        /// <param name="numeroDeOrdem">Número de identificação da seleção.</param>
        /// <returns>Retorna a "Lista de Peças Selecionadas".</returns>
        [AcceptVerbs("POST"), Route("ListaPecasSelecionadas/{numeroDeOrdem}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(System.Collections.Generic.List<SelPecaPaiSelectionModel>))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(StatusCodes.Status503ServiceUnavailable, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<System.Collections.Generic.List<SelPecaPaiSelectionModel>> ListaSelecao(IdentificadorBaseAtendimentoModel dadosOrigem, int numeroDeOrdem)
        {
            try
            {
                // The route value numeroDeOrdem chooses the selection, and the body gives only the
                // service order origin.
                return Ok(modulo.ListaPecasSelecionadas(dadosOrigem, numeroDeOrdem));
            }
            catch (Exception ex)
            {
                var res = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(res.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError), res.Value);
            }
        }

        /// <summary>
        /// Obtem o "Resumo da Seleção" para uma determinda seleção identificado pelo numero de ordem.
        /// </summary>
        /// <remarks>
        /// Exemplo de parametros vindos do front:
        /// 
        ///     {
        ///     	"Protocolo": 3065,
        ///     	"TipoAtendimento": "PR",
        ///     	"VersionAtendimento": 1
        ///     }
        /// </remarks>
        /// <param name="dadosOrigem">Dados enviados pelo front para identificar a origem.</param>        
        /// <param name="numeroDeOrdem">Número de identificação da seleção.</param>
        /// <returns>Retorna o "Resumo da Seleção".</returns>
        [AcceptVerbs("POST"), Route("ResumoSelecao/{numeroDeOrdem}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(SelPecaPaiResumoSelectionModel))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(StatusCodes.Status503ServiceUnavailable, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelPecaPaiResumoSelectionModel> ResumoSelecao(IdentificadorBaseAtendimentoModel dadosOrigem, int numeroDeOrdem)
        {
            try
            {
                // The literal true is the third module argument. It is fixed for this route, so
                // callers cannot change how the summary is built.
                return Ok(modulo.ResumoPecasSelecionadas(dadosOrigem, numeroDeOrdem, true));
            }
            catch (Exception ex)
            {
                var res = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(res.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError), res.Value);
            }
        }

        /// <summary>
        /// Verifica se um item já está selecionado em uma determinda seleção identificada pelo numero de ordem.
        /// </summary>
        /// <remarks>
        /// Exemplo de parametros vindos do front:
        /// 
        ///     {
        ///     	"Protocolo": 3065,
        ///     	"TipoAtendimento": "PR",
        ///     	"VersionAtendimento": 1
        ///     }
        /// </remarks>
        /// <param name="dadosOrigem">Dados enviados pelo front para identificar a origem.</param>        
        /// <param name="numeroDeOrdem">Número de identificação da seleção.</param>
        /// <param name="codigoItem">Número do item selecionado.</param>
        /// <returns>Retorna se um item ja está selecionado.</returns>
        [AcceptVerbs("POST"), Route("VerificaItemSelecionado/{numeroDeOrdem}/{codigoItem}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(bool))]
        [ProducesResponseType(StatusCodes.Status208AlreadyReported, Type = typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(StatusCodes.Status503ServiceUnavailable, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<bool> VerificaItemSelecionado(IdentificadorBaseAtendimentoModel dadosOrigem, int numeroDeOrdem, int codigoItem)
        {
            try
            {
                // Any 208 confirmation for an item that is already selected comes from an
                // exception mapped below, not from this return.
                return Ok(modulo.VerificaItemJaSelecionado(dadosOrigem, numeroDeOrdem, codigoItem));
            }
            catch (Exception ex)
            {
                var res = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(res.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError), res.Value);
            }
        }

        /// <summary>
        /// Exclui Todos os Items de todas as seleções em andamento do usuario
        /// </summary>
        /// <remarks>
        /// Exemplo de parametros vindos do front:
        /// 
        ///     {
        ///     	"Origem": {
        ///     		 "Protocolo": 3065,
        ///     		 "TipoAtendimento": "PR",
        ///     		 "VersionAtendimento": 1
        ///     		},
        ///     	"UsuarioSelecionador": 6939,
        ///     	"MetodoDeExclusao": 1
        ///     }
        /// </remarks>
        /// <param name="dadosOrigem">Dados enviados pelo front para identificar a origem.</param>        
        /// <returns></returns>
        [AcceptVerbs("POST"), Route("ExcluiTodosItemSelecionados")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ExcluiTodosItemSelecionados(ExcluiTodosItemSelecionadosRequest dadosOrigem)
        {
            try
            {
                // The origin is checked before anything is deleted. If this origin must use its
                // own deletion method, the check throws, and no item is removed.
                SelPecaPaiOrigemModulo.TestaOrigem(dadosOrigem).VerificaExclusaoComMetodoProprio();

                // This runs only after the origin check passes. It removes items from every
                // selection in progress for the user named in the request.
                modulo.ExcluiTodosItemSelecionados(dadosOrigem);

                // The success text is fixed here. The module's return value, if any, is not used.
                return Ok("Itens excluídos com sucesso.");
            }
            catch (Exception ex)
            {
                var res = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(res.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError), res.Value);
            }
        }

        /// <summary>
        /// Exclui o Item de uma seleção determinada pelo indice do item, e pelo numero de ordem.
        /// </summary>
        /// <remarks>
        /// Exemplo de parametros vindos do front:
        /// 
        ///     {
        ///     	"Protocolo": 3065,
        ///     	"TipoAtendimento": "PR",
        ///     	"VersionAtendimento": 1
        ///     }
        /// </remarks>
        /// <param name="dadosOrigem">Dados enviados pelo front para identificar a origem.</param>        
        /// <param name="numeroDeOrdem">Número de identificação da seleção.</param>
        /// <param name="indiceItem">Indice do item selecionado.</param>
        /// <returns></returns>
        [AcceptVerbs("POST"), Route("ExcluiItemSelecionado/{numeroDeOrdem}/{indiceItem}")]        
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(StatusCodes.Status503ServiceUnavailable, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ExcluiItemSelecionado(IdentificadorBaseAtendimentoModel dadosOrigem, int numeroDeOrdem, int indiceItem)
        {
            try
            {
                // This is the same origin guard as the bulk delete. It must stay before the delete
                // call, or origins with their own deletion method would lose items through this
                // route.
                SelPecaPaiOrigemModulo.TestaOrigem(dadosOrigem).VerificaExclusaoComMetodoProprio();
                // indiceItem is the item's position within the selection numeroDeOrdem. It is not
                // the item code.
                modulo.ExcluiItemSelecionado(dadosOrigem, numeroDeOrdem, indiceItem);

                // The fixed success message is sent only if the delete call does not throw.
                return Ok("Item excluído com sucesso");
            }
            catch (Exception ex)
            {
                var res = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(res.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError), res.Value);
            }
        }

        /// <summary>
        /// Acessado ao inserir item pela tela ítens da seleção/conferêrcia/associados
        /// Atualiza a lista de items selecionados de uma determinada seleção identificada pelo numero de ordem.
        /// </summary>
        /// <remarks>
        /// Exemplo de parametros vindos do front:
        /// 
        ///     {
        ///       "DadosOrigem": {
        ///         "protocolo": 0,
        ///         "tipoAtendimento": "BPP",
        ///         "versionAtendimento": 3
        ///       },
        ///       "GeradorAtendimento": 0,
        ///       "Fornecedor": 0,
        ///       "Filial": 1,
        ///       "Itens": [
        ///         {
        ///           "Indice": 1,
        ///           "PartNumber": "ATF005016",
        ///           "Quantidade": 2,
        ///           "Menor": false,
        ///           "Referencia": "BADU"
        ///         }
        ///       ],
        ///       "ItensRetiradoFederal": [
        ///         {
        ///           "Indice": 1
        ///         }
        ///       ],
        ///       "EnviaParaConferencia": false,
        ///       "SelecionarAssociados": false
        ///     }
        /// </remarks>
        /// <param name="dadosOperacao">Dados da operacao.</param>        
        /// <param name="numeroDeOrdem">Número de identificação da seleção.</param>
        /// <param name="dataProcessamento">Data de processamento.</param>
        /// <returns>Retorna insereItemConfereAssociados.</returns>
        /// <response code = "200">Retorna se insere item em conferência/associados.</response> 
        /// <response code="204">Nenhum item selecionado anteriormente para manter a seleção.</response> 
        /// <response code="412">Erros de validação, esse retorno refere-se erros que ocorrem em tempo de execução e são levantados pelo componente ExceptionManager. Essas mensagens precisam ser exibidas no front.</response> 
        /// <response code="500">Erros inesperados de sistema, essas mensagens devem ser tratadas no front e nunca exibidas no response.</response> 
        /// <response code="503">Falha ao realizar procedimentos em base de dados.</response> 
        [AcceptVerbs("POST"), Route("AtualizaListaDeSelecionadosConfereAssociados/{numeroDeOrdem}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(PecInsereItemConfereAssociadosModel))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(StatusCodes.Status503ServiceUnavailable, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<PecInsereItemConfereAssociadosModel> AtualizaListaDeSelecionadosConfereAssociados(SelPecaPaiInsereNaSelecaoModel dadosOperacao, int numeroDeOrdem, DateTime? dataProcessamento)
        {
            try
            {
                // The literal true marks the conference/associates flow. The obsolete
                // AtualizaListaDeSelecionados passes false to the same module method, so the flag
                // is the only difference between the two routes.
                return Ok(modulo.AtualizaListaDeSelecionados(dadosOperacao, numeroDeOrdem, dataProcessamento, true, null));
            }
            catch (Exception ex)
            {
                var res = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(res.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError), res.Value);
            }
        }

        /// <summary>
        /// Acessado na tela itens da simulação ao simular com atualização de preços.
        /// Atualiza a lista de items selecionados de uma determinada seleção identificada pelo numero de ordem.
        /// 
        /// OBSERVAÇÕES SOBRE O RETORNO DESSE MÉTODO: Na versão 1 do componente, o valor retornado no response 200 era um inteiro numérico (Integer) correspondente ao número do contador do item. Na versão 2 do componente, o valor agora retornado é um objeto com as informações completas do item, e não somente o número do contador.
        /// </summary>
        /// <remarks>
        /// Exemplo de parametros vindos do front:
        /// 
        ///     {
        ///       "DadosOrigem": {
        ///         "protocolo": 0,
        ///         "tipoAtendimento": "BPP",
        ///         "versionAtendimento": 3
        ///       },
        ///       "GeradorAtendimento": 0,
        ///       "Fornecedor": 0,
        ///       "Filial": 1,
        ///       "Itens": [
        ///         {
        ///           "Indice": 1,
        ///           "PartNumber": "ATF005016",
        ///           "Quantidade": 2,
        ///           "Menor": false,
        ///           "Referencia": "BADU"
        ///         }
        ///       ],
        ///       "ItensRetiradoFederal": [
        ///         {
        ///           "Indice": 1
        ///         }
        ///       ],
        ///       "EnviaParaConferencia": false,
        ///       "SelecionarAssociados": false
        ///     }
        /// </remarks>
        /// <param name="dadosOperacao">Dados da operacao.</param>        
        /// <param name="numeroDeOrdem">Número de identificação da seleção.</param>
        /// <param name="dataProcessamento">Data de processamento.</param>
        /// <returns>Retorna insereItemConfereAssociados.</returns>
        /// <response code="200">Retorna se insere item em simulação.</response> 
        /// <response code="204">Nenhum item selecionado anteriormente para manter a seleção.</response> 
        /// <response code="412">Erros de validação, esse retorno refere-se erros que ocorrem em tempo de execução e são levantados pelo componente ExceptionManager. Essas mensagens precisam ser exibidas no front.</response> 
        /// <response code="500">Erros inesperados de sistema, essas mensagens devem ser tratadas no front e nunca exibidas no response.</response> 
        /// <response code="503">Falha ao realizar procedimentos em base de dados.</response> 
        [AcceptVerbs("POST"), Route("AtualizaListaDeSelecionadosSimulacaoConfereAssociados/{numeroDeOrdem}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(PecInsereItemConfereAssociadosModel))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(StatusCodes.Status503ServiceUnavailable, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<PecInsereItemConfereAssociadosModel> AtualizaListaDeSelecionadosSimulacaoConfereAssociados(SelPecaPaiInsereNaSimulacaoModel dadosOperacao, int numeroDeOrdem, DateTime? dataProcessamento)
        {
            try
            {
                // The full item model is returned. The obsolete simulation route calls the same
                // method and returns only its ContadorItem.
                return Ok(modulo.AtualizaListaDeSelecionadosSimulacao(dadosOperacao, numeroDeOrdem, dataProcessamento));
            }
            catch (Exception ex)
            {
                var res = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(res.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError), res.Value);
            }
        }

        /// <summary>
        /// Acessado ao inserir item pela tela ítens da seleção/conferêrcia/associados
        /// Atualiza a lista de items selecionados de uma determinada seleção identificada pelo numero de ordem.
        /// 
        /// OBSERVAÇÕES SOBRE O RETORNO DESSE MÉTODO: Na versão 1 do componente, o valor retornado no response 200 era um inteiro numérico (Integer) correspondente ao número do contador do item. Na versão 2 do componente, o valor agora retornado é um objeto com as informações completas do item, e não somente o número do contador. Neste caso, mais especificamente, o que está sendo retornado é o contador do item, mas este método foi depreciado e deve ser substituído pelo método "SelecionaPecas/AtualizaListaDeSelecionadosConfereAssociados/{numeroDeOrdem}".
        /// </summary>
        /// <remarks>
        /// Exemplo de parametros vindos do front:
        /// 
        ///     {
        ///       "DadosOrigem": {
        ///         "protocolo": 0,
        ///         "tipoAtendimento": "BPP",
        ///         "versionAtendimento": 3
        ///       },
        ///       "GeradorAtendimento": 0,
        ///       "Fornecedor": 0,
        ///       "Filial": 1,
        ///       "Itens": [
        ///         {
        ///           "Indice": 1,
        ///           "PartNumber": "ATF005016",
        ///           "Quantidade": 2,
        ///           "Menor": false,
        ///           "Referencia": "BADU"
        ///         }
        ///       ],
        ///       "ItensRetiradoFederal": [
        ///         {
        ///           "Indice": 1
        ///         }
        ///       ],
        ///       "EnviaParaConferencia": false,
        ///       "SelecionarAssociados": false
        ///     }
        /// </remarks>
        /// <param name="dadosOperacao">Dados da operacao.</param>        
        /// <param name="numeroDeOrdem">Número de identificação da seleção.</param>
        /// <param name="dataProcessamento">Data de processamento.</param>
        /// <response code="204">Em caso de retorno bem sucedido, mas sem itens novos selecionados. Isso é observado quando os itens que estão selecionados em andamento do usuário não são alterados.</response> 
        /// <returns>Retorna o contador de um item novo na seleção.</returns>
        [AcceptVerbs("POST"), Route("AtualizaListaDeSelecionados/{numeroDeOrdem}"), Obsolete("Substituir por SelecionaPecas/AtualizaListaDeSelecionadosConfereAssociados/{numeroDeOrdem}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(int?))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(StatusCodes.Status503ServiceUnavailable, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<int?> AtualizaListaDeSelecionados(SelPecaPaiInsereNaSelecaoModel dadosOperacao, int numeroDeOrdem, DateTime? dataProcessamento)
        {
            try
            {
                // Only ContadorItem of the result is returned, keeping the older integer response
                // for existing callers. The flag is false, unlike the replacement route, which
                // passes true.
                return Ok(modulo.AtualizaListaDeSelecionados(dadosOperacao, numeroDeOrdem, dataProcessamento, false, null).ContadorItem);
            }
            catch (Exception ex)
            {
                var res = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(res.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError), res.Value);
            }
        }

        /// <summary>
        /// Acessado na tela itens da simulação ao simular com atualização de preços.
        /// Atualiza a lista de items selecionados de uma determinada seleção identificada pelo numero de ordem.
        /// 
        /// OBSERVAÇÕES SOBRE O RETORNO DESSE MÉTODO: Na versão 1 do componente, o valor retornado no response 200 era um inteiro numérico (Integer) correspondente ao número do contador do item. Na versão 2 do componente, o valor agora retornado é um objeto com as informações completas do item, e não somente o número do contador. Neste caso, mais especificamente, o que está sendo retornado é o contador do item, mas este método foi depreciado e deve ser substituído pelo método "SelecionaPecas/AtualizaListaDeSelecionadosSimulacaoConfereAssociados/{numeroDeOrdem}".
        /// </summary>
        /// <remarks>
        /// Exemplo de parametros vindos do front:
        /// 
        ///     {
        ///       "DadosOrigem": {
        ///         "protocolo": 0,
        ///         "tipoAtendimento": "BPP",
        ///         "versionAtendimento": 3
        ///       },
        ///       "GeradorAtendimento": 0,
        ///       "Fornecedor": 0,
        ///       "Filial": 1,
        ///       "Itens": [
        ///         {
        ///           "Indice": 1,
        ///           "PartNumber": "ATF005016",
        ///           "Quantidade": 2,
        ///           "Menor": false,
        ///           "Referencia": "BADU"
        ///         }
        ///       ],
        ///       "ItensRetiradoFederal": [
        ///         {
        ///           "Indice": 1
        ///         }
        ///       ],
        ///       "EnviaParaConferencia": false,
        ///       "SelecionarAssociados": false
        ///     }
        /// </remarks>
        /// <param name="dadosOperacao">Dados da operacao.</param>        
        /// <param name="numeroDeOrdem">Número de identificação da seleção.</param>
        /// <param name="dataProcessamento">Data de processamento.</param>
        /// <response code="204">Em caso de retorno bem sucedido, mas sem itens novos selecionados. Isso é observado quando os itens que estão selecionados em andamento do usuário não são alterados.</response> 
        /// <returns>Retorna o contador de um item novo na seleção.</returns>
        [AcceptVerbs("POST"), Route("AtualizaListaDeSelecionadosSimulacao/{numeroDeOrdem}"), Obsolete("Substituir por SelecionaPecas/AtualizaListaDeSelecionadosSimulacaoConfereAssociados/{numeroDeOrdem}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(int?))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(StatusCodes.Status503ServiceUnavailable, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<int?> AtualizaListaDeSelecionadosSimulacao(SelPecaPaiInsereNaSimulacaoModel dadosOperacao, int numeroDeOrdem, DateTime? dataProcessamento)
        {
            try
            {
                // Only ContadorItem is returned, like the other obsolete route. This gives the
                // older integer-only response on top of the same simulation update.
                return Ok(modulo.AtualizaListaDeSelecionadosSimulacao(dadosOperacao, numeroDeOrdem, dataProcessamento).ContadorItem);
            }
            catch (Exception ex)
            {
                var res = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(res.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError), res.Value);
            }
        }

        /// <summary>
        /// Verifica se o atendimento atual é diferente daquele que o item foi selecionada, e se for, abre um novo atendimento para a simulação os itens que foram selecionados anteriormente pelo usuário mas ainda não foram ao Faturamento.
        /// </summary>
        /// <remarks>Exemplo de parametros vindos do front:
        /// <code>
        /// {
        ///     "DadosOrigem": {
        ///      "protocolo": 0,
        ///      "tipoAtendimento": "BPP",
        ///      "versionAtendimento": 3
        ///    },
        ///    "GeradorAtendimento": 0,
        ///    "Fornecedor": 0,
        ///    "Filial": 1,
        ///    "EnviaParaConferencia": false,
        ///    "SelecionarAssociados": false
        ///  }
        /// </code>  
        /// </remarks>
        /// <returns>Novo atendimento</returns>
        [AcceptVerbs("POST"), Route("InsereAtendimentoParaSimulacao/{numeroDeOrdem}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(long))]
        [ProducesResponseType(StatusCodes.Status208AlreadyReported, Type = typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(StatusCodes.Status503ServiceUnavailable, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<long> InsereAtendimentoParaSimulacao(SelPecaPaiNovoAtendimentoModel dadosOperacao, int numeroDeOrdem, bool? confirmaClienteDivergente, DateTime? dataProcessamento)
        {
            try
            {
                // This local variable hides the field modulo. The field is passed explicitly below
                // as this.modulo, so do not remove the "this." qualifier.
                var modulo = new CompartilhadoPecasCRMModulo(new BeltaroPromoMotorAlteraOpcaoModulo(), null);
                // A missing confirmaClienteDivergente is treated as false, and a missing
                // dataProcessamento becomes the server's local time. The new order id is returned
                // as a long.
                return Ok(modulo.InsereAtendimentoParaSimulacao(this.modulo, dadosOperacao, numeroDeOrdem, confirmaClienteDivergente.GetValueOrDefault(false), dataProcessamento.GetValueOrDefault(DateTime.Now)));
            }
            catch (Exception ex)
            {
                var res = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(res.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError), res.Value);
            }
        }

        /// <summary>
        /// Verifica se o Código e Referência de uma peça são válidos para as marcas compatível com Selrozo (LANRERIA e Selrozo) e Lorneren.
        /// Verifica também se o Tipo de Pedido Selrozo é válido caso o item seja retornado da tabela [carrega_tabela_preco] e não existe na cache [tb_item_precomp].
        /// Isso é necessário pois em muitos casos Código e Referência em [tb_item_precomp] podem não possuir correspondência na tabela [carrega_tabela_preco].
        /// Já para o Tipo de Pedido Selrozo é necessário pois a Cache [trn_precoventa_item_cache] não mantém esse status no seu registro.
        /// Para a Lorneren também é necessário pois o PedidoLorneren Selrozo é um campo obrigatório para a integração MultiOffShore.
        /// Somente será retornado algo caso não exista item na [tb_item_precomp] e se a validação de [carrega_tabela_preco] falhar.
        /// </summary>
        /// <remarks>Exemplo de parametros vindos do front:
        /// <code>
        /// {
        ///   "Protocolo": 3065,
        ///   "TipoAtendimento": "PR",
        ///   "VersionAtendimento": 1
        /// }
        /// </code>
        /// Fornecedor e TipoPedidoSelrozo são opcionais, mas se a seleção for da Selrozo é preciso informar.
        /// Fornecedor representa o campo FLAG> na tabela [carrega_tabela_preco]
        /// TipoPedidoSelrozo representa o capo TIPO_PEDIDO na tabela [carrega_tabela_preco]
        /// </remarks>
        /// <returns>Mensagem de validação, quando houver</returns>
        [AcceptVerbs("POST"), Route("ValidacaoRegrasEspeciaisParaMarcas/{numeroDeOrdem}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status208AlreadyReported, Type = typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ValidacaoRegrasEspeciaisParaMarcas(SelPecaPaiModel dadosPesquisaItem, int numeroDeOrdem, int? fornecedor = null, char? tipoPedidoSelrozo = null)
        {
            try
            {
                // fornecedor and tipoPedidoSelrozo stay null when they are omitted, and the module
                // decides whether they are needed for the brand. The returned string is the
                // validation message, if there is one.
                return Ok(modulo.ValidacaoRegrasEspeciaisParaMarcas(dadosPesquisaItem, numeroDeOrdem, fornecedor, tipoPedidoSelrozo));
            }
            catch (Exception ex)
            {
                var res = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(res.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError), res.Value);
            }
        }

        /// <summary>
        /// Seleciona um novo item, fazendo todas as validações necessárias e retorna os dados necessários para atualizar a view.
        /// </summary>
        /// <remarks>Exemplo de parametros vindos do front:
        /// <code>
        ///     {
        ///       "DadosOrigem": {
        ///         "protocolo": 0,
        ///         "tipoAtendimento": "BPP",
        ///         "versionAtendimento": 3
        ///       },
        ///       "GeradorAtendimento": 0,
        ///       "Fornecedor": 0,
        ///       "Filial": 1,
        ///       "Itens": [
        ///         {
        ///           "Indice": 1,
        ///           "PartNumber": "ATF005016",
        ///           "Quantidade": 2,
        ///           "Menor": false,
        ///           "Referencia": "BADU"
        ///         }
        ///       ],
        ///       "ItensRetiradoFederal": [
        ///         {
        ///           "Indice": 1
        ///         }
        ///       ],
        ///       "EnviaParaConferencia": false,
        ///       "SelecionarAssociados": false
        ///     }
        /// </code>  
        /// <code>
        ///     {
        ///       "listaRetorno": [
        ///         {
        ///           "ItemSelecionado": {
        ///             "protocoloSelecionador": 1944,
        ///             "usuarioSelecionador": 6583,
        ///             "cliente": 1003163165,
        ///             "tipoPedido": "",
        ///             "placa": "",
        ///             "codigoItem": 41957,
        ///             "partNumber": "ATF005016",
        ///             "quantidade": 1,
        ///             "precoVenda": 29.59,
        ///             "numeroOrdem": 167415,
        ///             "contadorItem": 1
        ///           },
        ///           "itemAdicao": {
        ///             "numeroSerieDct": "",
        ///             "numeroSolicitacaoCrossdock": "",
        ///             "itemPossuiOutroFornecedor": false,
        ///             "itemSelecionado": "",
        ///             "partNumberDestino": "",
        ///             "partNumberOrigem": "",
        ///             "temGratuidade": false,
        ///             "tipoDesconto": "preco",
        ///             "indiceFornecedor": 0,
        ///             "bib": 0,
        ///             "precoCustoMedio": 0
        ///           },
        ///           "codigoItem": 41957,
        ///           "partNumber": "ATF005016",
        ///           "precoCustoFinanceiro": 30,
        ///           "quantidade": 1,
        ///           "metodoMarcacao": "BIB",
        ///           "referencia": "BADU",
        ///           "descricao": "AUTOMATIC TRANSMISSION FLUID (A",
        ///           "precoCusto": 23.22,
        ///           "margem": -100,
        ///           "precoGerenciaVendasLojas": 0,
        ///           "precoCustoIpi": 23.22,
        ///           "precoCustoMedio": 23.22,
        ///           "impostoST": 29.59,
        ///           "impostoIPI": 29.59,
        ///           "precoVenda": 29.59,
        ///           "precoVendaFechado": 0,
        ///           "precoFerramentaGestao": 29.59,
        ///           "precoOmni": 29.59,
        ///           "precoCampanha": 29.59,
        ///           "rentabilidade": 45.43,
        ///           "margemRentabilidade": 29.726665979460354,
        ///           "pendente": false,
        ///           "origem": "LOCALIZAÇÃO",
        ///           "icms": 0,
        ///           "pis": 0,
        ///           "cofins": 0
        ///         }
        ///       ],
        ///       "itensQueUtilizaramLPP": [],
        ///       "itensDisponiveisParaAdicao": [
        ///         {
        ///           "numeroSerieDct": "",
        ///           "numeroSolicitacaoCrossdock": "",
        ///           "itemPossuiOutroFornecedor": false,
        ///           "itemSelecionado": "",
        ///           "partNumberDestino": "",
        ///           "partNumberOrigem": "",
        ///           "temGratuidade": false,
        ///           "tipoDesconto": "preco",
        ///           "indiceFornecedor": 0,
        ///           "bib": 0,
        ///           "precoCustoMedio": 0
        ///         }
        ///       ],
        ///       "itemEncontradoViaPecas": false
        ///     }
        /// </code>
        /// </remarks>
        /// <param name="dadosPesquisaItem">Dados necessários para pesquisar o item</param>
        /// <returns>Dados necessários para montagem e atualização da view</returns>
        [AcceptVerbs("POST"), Route("SelecionaNovoItem")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(SelPecaPaiInsereNaSelecaoModel))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(StatusCodes.Status503ServiceUnavailable, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelPecaPaiInsereNaSelecaoModel> SelecionaItemNovo(SelPecaPaiInsereItemModel dadosPesquisaItem)
        {
            try
            {
                // A new SelecaoItensSelPecaPaiModulo is built for each call instead of using the
                // field, so this path does not share the motor modules set up in the field.
                return Ok(new SelecaoItensSelPecaPaiModulo().SelecionaItemNovo(dadosPesquisaItem, null));
            }
            catch (Exception ex)
            {
                var res = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(res.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError), res.Value);
            }
        }

        /// <summary>
        /// Método utilizado quando ocorre a seleção de item já selecionado, ou seja, a mudança se dá devido a troca de aba.
        /// </summary>
        /// <remarks>
        /// Exemplo de parametros vindos do front:
        ///     {
        ///       "listaRetorno": [
        ///         {
        ///           "ItemSelecionado": {
        ///             "protocoloSelecionador": 1944,
        ///             "usuarioSelecionador": 6583,
        ///             "cliente": 1003163165,
        ///             "tipoPedido": "",
        ///             "placa": "",
        ///             "codigoItem": 41957,
        ///             "partNumber": "ATF005016",
        ///             "quantidade": 1,
        ///             "precoVenda": 29.59,
        ///             "numeroOrdem": 167415,
        ///             "contadorItem": 1
        ///           },
        ///           "itemAdicao": {
        ///             "numeroSerieDct": "",
        ///             "numeroSolicitacaoCrossdock": "",
        ///             "itemPossuiOutroFornecedor": false,
        ///             "itemSelecionado": "",
        ///             "partNumberDestino": "",
        ///             "partNumberOrigem": "",
        ///             "temGratuidade": false,
        ///             "tipoDesconto": "preco",
        ///             "indiceFornecedor": 0,
        ///             "bib": 0,
        ///             "precoCustoMedio": 0
        ///           },
        ///           "codigoItem": 41957,
        ///           "partNumber": "ATF005016",
        ///           "precoCustoFinanceiro": 30,
        ///           "quantidade": 1,
        ///           "metodoMarcacao": "BIB",
        ///           "referencia": "BADU",
        ///           "descricao": "AUTOMATIC TRANSMISSION FLUID (A",
        ///           "precoCusto": 23.22,
        ///           "margem": -100,
        ///           "precoGerenciaVendasLojas": 0,
        ///           "precoCustoIpi": 23.22,
        ///           "precoCustoMedio": 23.22,
        ///           "impostoST": 29.59,
        ///           "impostoIPI": 29.59,
        ///           "precoVenda": 29.59,
        ///           "precoVendaFechado": 0,
        ///           "precoFerramentaGestao": 29.59,
        ///           "precoOmni": 29.59,
        ///           "precoCampanha": 29.59,
        ///           "rentabilidade": 45.43,
        ///           "margemRentabilidade": 29.726665979460354,
        ///           "pendente": false,
        ///           "origem": "LOCALIZAÇÃO",
        ///           "icms": 0,
        ///           "pis": 0,
        ///           "cofins": 0
        ///         }
        ///       ],
        ///       "itensQueUtilizaramLPP": [],
        ///       "itensDisponiveisParaAdicao": [
        ///         {
        ///           "numeroSerieDct": "",
        ///           "numeroSolicitacaoCrossdock": "",
        ///           "itemPossuiOutroFornecedor": false,
        ///           "itemSelecionado": "",
        ///           "partNumberDestino": "",
        ///           "partNumberOrigem": "",
        ///           "temGratuidade": false,
        ///           "tipoDesconto": "preco",
        ///           "indiceFornecedor": 0,
        ///           "bib": 0,
        ///           "precoCustoMedio": 0
        ///         }
        ///       ],
        ///       "itemEncontradoViaPecas": false
        ///     }
        /// </remarks>
        /// <param name="numeroDeOrdem">Número de identificação da seleção.</param>
        /// <param name="contadorItem">Contador do item estar em seleção.</param>
        /// <param name="usuario">Código do usuario selecionador do item.</param>
        /// <returns>Dados necessários para montagem e atualização da view</returns>
        [AcceptVerbs("GET"), Route("SelecionaItemSelecionado/{numeroDeOrdem}/{contadorItem}/{usuario?}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(SelPecaPaiInsereNaSelecaoModel))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(StatusCodes.Status503ServiceUnavailable, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelPecaPaiInsereNaSelecaoModel> SelecionaItemJaSelecionado(int numeroDeOrdem, int contadorItem, int? usuario)
        {
            try
            {
                // usuario is an optional route segment and stays null when it is absent. A new
                // billing module is supplied on each call.
                return Ok(modulo.SelecionaItem(numeroDeOrdem, contadorItem, usuario, new CompartilhadoPecasFaturamentoModulo()));
            }
            catch (Exception ex)
            {
                var res = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(res.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError), res.Value);
            }
        }

        /// <summary>
        /// Método utilizado quando ocorre a alteração de quantidade.
        /// </summary>
        /// <remarks>
        /// Exemplo de parametros vindos do front:
        ///     {
        ///       "listaRetorno": [
        ///         {
        ///           "ItemSelecionado": {
        ///             "protocoloSelecionador": 1944,
        ///             "usuarioSelecionador": 6583,
        ///             "cliente": 1003163165,
        ///             "tipoPedido": "",
        ///             "placa": "",
        ///             "codigoItem": 41957,
        ///             "partNumber": "ATF005016",
        ///             "quantidade": 1,
        ///             "precoVenda": 29.59,
        ///             "numeroOrdem": 167415,
        ///             "contadorItem": 1
        ///           },
        ///           "itemAdicao": {
        ///             "numeroSerieDct": "",
        ///             "numeroSolicitacaoCrossdock": "",
        ///             "itemPossuiOutroFornecedor": false,
        ///             "itemSelecionado": "",
        ///             "partNumberDestino": "",
        ///             "partNumberOrigem": "",
        ///             "temGratuidade": false,
        ///             "tipoDesconto": "preco",
        ///             "indiceFornecedor": 0,
        ///             "bib": 0,
        ///             "precoCustoMedio": 0
        ///           },
        ///           "codigoItem": 41957,
        ///           "partNumber": "ATF005016",
        ///           "precoCustoFinanceiro": 30,
        ///           "quantidade": 1,
        ///           "metodoMarcacao": "BIB",
        ///           "referencia": "BADU",
        ///           "descricao": "AUTOMATIC TRANSMISSION FLUID (A",
        ///           "precoCusto": 23.22,
        ///           "margem": -100,
        ///           "precoGerenciaVendasLojas": 0,
        ///           "precoCustoIpi": 23.22,
        ///           "precoCustoMedio": 23.22,
        ///           "impostoST": 29.59,
        ///           "impostoIPI": 29.59,
        ///           "precoVenda": 29.59,
        ///           "precoVendaFechado": 0,
        ///           "precoFerramentaGestao": 29.59,
        ///           "precoOmni": 29.59,
        ///           "precoCampanha": 29.59,
        ///           "rentabilidade": 45.43,
        ///           "margemRentabilidade": 29.726665979460354,
        ///           "pendente": false,
        ///           "origem": "LOCALIZAÇÃO",
        ///           "icms": 0,
        ///           "pis": 0,
        ///           "cofins": 0
        ///         }
        ///       ],
        ///       "itensQueUtilizaramLPP": [],
        ///       "itensDisponiveisParaAdicao": [
        ///         {
        ///           "numeroSerieDct": "",
        ///           "numeroSolicitacaoCrossdock": "",
        ///           "itemPossuiOutroFornecedor": false,
        ///           "itemSelecionado": "",
        ///           "partNumberDestino": "",
        ///           "partNumberOrigem": "",
        ///           "temGratuidade": false,
        ///           "tipoDesconto": "preco",
        ///           "indiceFornecedor": 0,
        ///           "bib": 0,
        ///           "precoCustoMedio": 0
        ///         }
        ///       ],
        ///       "itemEncontradoViaPecas": false
        ///     }
        /// </remarks>
        /// <param name="dadosItem">Dados necessários para fazer a alteração de quantidade</param>
        /// <param name="novaQuantidade">Nova quantidade digitada pelo usuário</param>
        /// <param name="numeroDeOrdem">Número de identificação da seleção.</param>
        /// <param name="contadorItem">Contador do item estar em seleção.</param>
        /// <returns>Dados necessários para montagem e atualização da view</returns>
        [AcceptVerbs("POST"), Route("AlteraQuantidade/{novaQuantidade}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(SelPecaPaiInsereNaSelecaoModel))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(StatusCodes.Status503ServiceUnavailable, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelPecaPaiInsereNaSelecaoModel> AlteraQuantidade(SelPecaPaiInsereNaSelecaoModel dadosItem, double novaQuantidade, int? numeroDeOrdem, int? contadorItem)
        {
            try
            {
                // numeroDeOrdem and contadorItem are not in the route template, so they bind from
                // the query string and may be null. The module receives them as given.
                return Ok(modulo.AlteraQuantidade(dadosItem, novaQuantidade, numeroDeOrdem, contadorItem, null));
            }
            catch (Exception ex)
            {
                var res = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(res.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError), res.Value);
            }
        }

        /// <summary>
        /// Método utilizado quando é necessário alterar a quantidade de um item mas esse item possui bi tributação
        /// </summary>
        /// <remarks>
        /// Exemplo de parametros vindos do front:
        /// <code>
        ///     {
        ///       "itemSelecionado": "1232124#DH155770",
        ///       "partNumberDestino": "4232332#DH155770",
        ///       "itemPossuiOutroFornecedor": true,
        ///       "temGratuidade": false,
        ///       "tipoDesconto": "preco",
        ///       "indiceFornecedor": 0
        ///     }
        /// </code>
        /// </remarks>
        /// <param name="dadosItem">Dados necessários para validação</param>        
        /// <returns>Mensagens de validação</returns>
        [AcceptVerbs("POST"), Route("ValidaAlteracaoQuantidadeBiTributacao")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(SelPecaPaiInsereNaSelecaoModel))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(StatusCodes.Status503ServiceUnavailable, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelPecaPaiInsereNaSelecaoModel> ValidaAlteracaoQuantidadeBiTributacao(SelPecaPaiInsereNaSelecaoModel dadosItem)
        {
            try
            {
                // Only validation happens here. The returned model carries the messages, and no
                // quantity is applied.
                return Ok(modulo.ValidaAlteracaoQuantidadeBiTributacao(dadosItem));
            }
            catch (Exception ex)
            {
                var res = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(res.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError), res.Value);
            }
        }

        /// <summary>
        /// Método utilizado quando ocorre alteração de preço do item.
        /// </summary>
        /// <remarks>
        /// Exemplo de parametros vindos do front:
        /// <code>
        ///     {
        ///       "listaRetorno": [
        ///         {
        ///           "ItemSelecionado": {
        ///             "protocoloSelecionador": 1944,
        ///             "usuarioSelecionador": 6583,
        ///             "cliente": 1003163165,
        ///             "tipoPedido": "",
        ///             "placa": "",
        ///             "codigoItem": 41957,
        ///             "partNumber": "ATF005016",
        ///             "quantidade": 1,
        ///             "precoVenda": 29.59,
        ///             "numeroOrdem": 167415,
        ///             "contadorItem": 1
        ///           },
        ///           "itemAdicao": {
        ///             "numeroSerieDct": "",
        ///             "numeroSolicitacaoCrossdock": "",
        ///             "itemPossuiOutroFornecedor": false,
        ///             "itemSelecionado": "",
        ///             "partNumberDestino": "",
        ///             "partNumberOrigem": "",
        ///             "temGratuidade": false,
        ///             "tipoDesconto": "preco",
        ///             "indiceFornecedor": 0,
        ///             "bib": 0,
        ///             "precoCustoMedio": 0
        ///           },
        ///           "codigoItem": 41957,
        ///           "partNumber": "ATF005016",
        ///           "precoCustoFinanceiro": 30,
        ///           "quantidade": 1,
        ///           "metodoMarcacao": "BIB",
        ///           "referencia": "BADU",
        ///           "descricao": "AUTOMATIC TRANSMISSION FLUID (A",
        ///           "precoCusto": 23.22,
        ///           "margem": -100,
        ///           "precoGerenciaVendasLojas": 0,
        ///           "precoCustoIpi": 23.22,
        ///           "precoCustoMedio": 23.22,
        ///           "impostoST": 29.59,
        ///           "impostoIPI": 29.59,
        ///           "precoVenda": 29.59,
        ///           "precoVendaFechado": 0,
        ///           "precoFerramentaGestao": 29.59,
        ///           "precoOmni": 29.59,
        ///           "precoCampanha": 29.59,
        ///           "rentabilidade": 45.43,
        ///           "margemRentabilidade": 29.726665979460354,
        ///           "pendente": false,
        ///           "origem": "LOCALIZAÇÃO",
        ///           "icms": 0,
        ///           "pis": 0,
        ///           "cofins": 0
        ///         }
        ///       ],
        ///       "itensQueUtilizaramLPP": [],
        ///       "itensDisponiveisParaAdicao": [
        ///         {
        ///           "numeroSerieDct": "",
        ///           "numeroSolicitacaoCrossdock": "",
        ///           "itemPossuiOutroFornecedor": false,
        ///           "itemSelecionado": "",
        ///           "partNumberDestino": "",
        ///           "partNumberOrigem": "",
        ///           "temGratuidade": false,
        ///           "tipoDesconto": "preco",
        ///           "indiceFornecedor": 0,
        ///           "bib": 0,
        ///           "precoCustoMedio": 0
        ///         }
        ///       ],
        ///       "itemEncontradoViaPecas": false
        ///     }
        /// </code>
        /// </remarks>
        /// <param name="dadosItem">Dados necessários para fazer a alteração de preço</param>
        /// <param name="novoPreco">Novo preço digitado pelo usuário</param>
        /// <returns>Dados necessários para montagem e atualização da view</returns>
        [AcceptVerbs("POST"), Route("AlteraPreco/{novoPreco}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(SelPecaPaiInsereNaSelecaoModel))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(StatusCodes.Status503ServiceUnavailable, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelPecaPaiInsereNaSelecaoModel> AlteraPreco(SelPecaPaiInsereNaSelecaoModel dadosItem, double novoPreco)
        {
            try
            {
                // novoPreco is a double taken from the route. Range checks such as negative or
                // zero prices are left to the module.
                return Ok(modulo.AlteraPreco(dadosItem, novoPreco));
            }
            catch (Exception ex)
            {
                var res = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(res.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError), res.Value);
            }
        }

        /// <summary>
        /// Método utilizado quando ocorre alteração de desconto do item.
        /// Para preço = 0
        /// Para porcentagem = 1
        /// </summary>
        /// <remarks>
        /// Exemplo de parametros vindos do front:
        /// <code>
        ///     {
        ///       "listaRetorno": [
        ///         {
        ///           "ItemSelecionado": {
        ///             "protocoloSelecionador": 1944,
        ///             "usuarioSelecionador": 6583,
        ///             "cliente": 1003163165,
        ///             "tipoPedido": "",
        ///             "placa": "",
        ///             "codigoItem": 41957,
        ///             "partNumber": "ATF005016",
        ///             "quantidade": 1,
        ///             "precoVenda": 29.59,
        ///             "numeroOrdem": 167415,
        ///             "contadorItem": 1
        ///           },
        ///           "itemAdicao": {
        ///             "numeroSerieDct": "",
        ///             "numeroSolicitacaoCrossdock": "",
        ///             "itemPossuiOutroFornecedor": false,
        ///             "itemSelecionado": "",
        ///             "partNumberDestino": "",
        ///             "partNumberOrigem": "",
        ///             "temGratuidade": false,
        ///             "tipoDesconto": "preco",
        ///             "indiceFornecedor": 0,
        ///             "bib": 0,
        ///             "precoCustoMedio": 0
        ///           },
        ///           "codigoItem": 41957,
        ///           "partNumber": "ATF005016",
        ///           "precoCustoFinanceiro": 30,
        ///           "quantidade": 1,
        ///           "metodoMarcacao": "BIB",
        ///           "referencia": "BADU",
        ///           "descricao": "AUTOMATIC TRANSMISSION FLUID (A",
        ///           "precoCusto": 23.22,
        ///           "margem": -100,
        ///           "precoGerenciaVendasLojas": 0,
        ///           "precoCustoIpi": 23.22,
        ///           "precoCustoMedio": 23.22,
        ///           "impostoST": 29.59,
        ///           "impostoIPI": 29.59,
        ///           "precoVenda": 29.59,
        ///           "precoVendaFechado": 0,
        ///           "precoFerramentaGestao": 29.59,
        ///           "precoOmni": 29.59,
        ///           "precoCampanha": 29.59,
        ///           "rentabilidade": 45.43,
        ///           "margemRentabilidade": 29.726665979460354,
        ///           "pendente": false,
        ///           "origem": "LOCALIZAÇÃO",
        ///           "icms": 0,
        ///           "pis": 0,
        ///           "cofins": 0
        ///         }
        ///       ],
        ///       "itensQueUtilizaramLPP": [],
        ///       "itensDisponiveisParaAdicao": [
        ///         {
        ///           "numeroSerieDct": "",
        ///           "numeroSolicitacaoCrossdock": "",
        ///           "itemPossuiOutroFornecedor": false,
        ///           "itemSelecionado": "",
        ///           "partNumberDestino": "",
        ///           "partNumberOrigem": "",
        ///           "temGratuidade": false,
        ///           "tipoDesconto": "preco",
        ///           "indiceFornecedor": 0,
        ///           "bib": 0,
        ///           "precoCustoMedio": 0
        ///         }
        ///       ],
        ///       "itemEncontradoViaPecas": false
        ///     }
        /// </code>
        /// </remarks>
        /// <param name="dadosItem">Dados necessários para fazer a alteração de desconto</param>
        /// <param name="tipoDesconto">Tipo de desconto a ser feito, porcentagem ou valor</param>
        /// <param name="desconto">Valor do desconto</param>
        /// <returns>Dados necessários para montagem e atualização da view</returns>
        [AcceptVerbs("POST"), Route("AlteraDesconto/{tipoDesconto}/{desconto}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(SelPecaPaiInsereNaSelecaoModel))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(StatusCodes.Status503ServiceUnavailable, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelPecaPaiInsereNaSelecaoModel> AlteraDesconto(SelPecaPaiInsereNaSelecaoModel dadosItem, int tipoDesconto, double desconto)
        {
            try
            {
                // When tipoDesconto is 0, desconto is treated as a value. It goes in the value
                // slot, with the percentage slot set to null.
                if (tipoDesconto == 0) return Ok(modulo.AlteraPrecoPorDesconto(dadosItem, desconto, null, false, true, false, null));

                // Any tipoDesconto other than 0, not only 1, is treated as a percentage. The value
                // goes in the percentage slot, and the boolean flags are swapped compared with the
                // value case.
                return Ok(modulo.AlteraPrecoPorDesconto(dadosItem, null, desconto, true, false, false, null));
            }
            catch (Exception ex)
            {
                var res = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(res.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError), res.Value);
            }
        }

        /// <summary>
        /// Método utilizado quando ocorre alteração de desconto do item na aba ou resumo dos itens.
        /// </summary>
        /// <remarks>
        /// Exemplo de parametros vindos do front:
        /// <code>
        ///     {
        ///       "listaRetorno": [
        ///         {
        ///           "ItemSelecionado": {
        ///             "protocoloSelecionador": 1944,
        ///             "usuarioSelecionador": 6583,
        ///             "cliente": 1003163165,
        ///             "tipoPedido": "",
        ///             "placa": "",
        ///             "codigoItem": 41957,
        ///             "partNumber": "ATF005016",
        ///             "quantidade": 1,
        ///             "precoVenda": 29.59,
        ///             "numeroOrdem": 167415,
        ///             "contadorItem": 1
        ///           },
        ///           "itemAdicao": {
        ///             "numeroSerieDct": "",
        ///             "numeroSolicitacaoCrossdock": "",
        ///             "itemPossuiOutroFornecedor": false,
        ///             "itemSelecionado": "",
        ///             "partNumberDestino": "",
        ///             "partNumberOrigem": "",
        ///             "temGratuidade": false,
        ///             "tipoDesconto": "preco",
        ///             "indiceFornecedor": 0,
        ///             "bib": 0,
        ///             "precoCustoMedio": 0
        ///           },
        ///           "codigoItem": 41957,
        ///           "partNumber": "ATF005016",
        ///           "precoCustoFinanceiro": 30,
        ///           "quantidade": 1,
        ///           "metodoMarcacao": "BIB",
        ///           "referencia": "BADU",
        ///           "descricao": "AUTOMATIC TRANSMISSION FLUID (A",
        ///           "precoCusto": 23.22,
        ///           "margem": -100,
        ///           "precoGerenciaVendasLojas": 0,
        ///           "precoCustoIpi": 23.22,
        ///           "precoCustoMedio": 23.22,
        ///           "impostoST": 29.59,
        ///           "impostoIPI": 29.59,
        ///           "precoVenda": 29.59,
        ///           "precoVendaFechado": 0,
        ///           "precoFerramentaGestao": 29.59,
        ///           "precoOmni": 29.59,
        ///           "precoCampanha": 29.59,
        ///           "rentabilidade": 45.43,
        ///           "margemRentabilidade": 29.726665979460354,
        ///           "pendente": false,
        ///           "origem": "LOCALIZAÇÃO",
        ///           "icms": 0,
        ///           "pis": 0,
        ///           "cofins": 0
        ///         }
        ///       ],
        ///       "itensQueUtilizaramLPP": [],
        ///       "itensDisponiveisParaAdicao": [
        ///         {
        ///           "numeroSerieDct": "",
        ///           "numeroSolicitacaoCrossdock": "",
        ///           "itemPossuiOutroFornecedor": false,
        ///           "itemSelecionado": "",
        ///           "partNumberDestino": "",
        ///           "partNumberOrigem": "",
        ///           "temGratuidade": false,
        ///           "tipoDesconto": "preco",
        ///           "indiceFornecedor": 0,
        ///           "bib": 0,
        ///           "precoCustoMedio": 0
        ///         }
        ///       ],
        ///       "itemEncontradoViaPecas": false
        ///     }
        /// </code>
        /// </remarks>
        /// <param name="dadosItem">Dados necessários para fazer a alteração de desconto</param>
        /// <param name="rentabilidadeDesejada">Valor do desconto</param>
        /// <returns>Dados necessários para montagem e atualização da view</returns>
        [AcceptVerbs("POST"), Route("AlteraDescontoPorRentabilidade/{rentabilidadeDesejada}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(SelPecaPaiInsereNaSelecaoModel))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(StatusCodes.Status503ServiceUnavailable, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelPecaPaiInsereNaSelecaoModel> AlteraDescontoPorRentabilidade(SelPecaPaiInsereNaSelecaoModel dadosItem, double rentabilidadeDesejada)
        {
            try
            {
                // The module works out the discount needed to reach rentabilidadeDesejada, so the
                // caller gives a target return, not a discount.
                return Ok(modulo.AlteraDescontoPorRentabilidade(dadosItem, rentabilidadeDesejada));
            }
            catch (Exception ex)
            {
                var res = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(res.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError), res.Value);
            }
        }

        /// <summary>
        /// Método utilizado quando ocorre alteração da gratuidade de um item
        /// </summary>
        /// <remarks>
        /// Exemplo de parametros vindos do front:
        /// <code>
        ///     {
        ///       "listaRetorno": [
        ///         {
        ///           "ItemSelecionado": {
        ///             "protocoloSelecionador": 1944,
        ///             "usuarioSelecionador": 6583,
        ///             "cliente": 1003163165,
        ///             "tipoPedido": "",
        ///             "placa": "",
        ///             "codigoItem": 41957,
        ///             "partNumber": "ATF005016",
        ///             "quantidade": 1,
        ///             "precoVenda": 29.59,
        ///             "numeroOrdem": 167415,
        ///             "contadorItem": 1
        ///           },
        ///           "itemAdicao": {
        ///             "numeroSerieDct": "",
        ///             "numeroSolicitacaoCrossdock": "",
        ///             "itemPossuiOutroFornecedor": false,
        ///             "itemSelecionado": "",
        ///             "partNumberDestino": "",
        ///             "partNumberOrigem": "",
        ///             "temGratuidade": false,
        ///             "tipoDesconto": "preco",
        ///             "indiceFornecedor": 0,
        ///             "bib": 0,
        ///             "precoCustoMedio": 0
        ///           },
        ///           "codigoItem": 41957,
        ///           "partNumber": "ATF005016",
        ///           "precoCustoFinanceiro": 30,
        ///           "quantidade": 1,
        ///           "metodoMarcacao": "BIB",
        ///           "referencia": "BADU",
        ///           "descricao": "AUTOMATIC TRANSMISSION FLUID (A",
        ///           "precoCusto": 23.22,
        ///           "margem": -100,
        ///           "precoGerenciaVendasLojas": 0,
        ///           "precoCustoIpi": 23.22,
        ///           "precoCustoMedio": 23.22,
        ///           "impostoST": 29.59,
        ///           "impostoIPI": 29.59,
        ///           "precoVenda": 29.59,
        ///           "precoVendaFechado": 0,
        ///           "precoFerramentaGestao": 29.59,
        ///           "precoOmni": 29.59,
        ///           "precoCampanha": 29.59,
        ///           "rentabilidade": 45.43,
        ///           "margemRentabilidade": 29.726665979460354,
        ///           "pendente": false,
        ///           "origem": "LOCALIZAÇÃO",
        ///           "icms": 0,
        ///           "pis": 0,
        ///           "cofins": 0
        ///         }
        ///       ],
        ///       "itensQueUtilizaramLPP": [],
        ///       "itensDisponiveisParaAdicao": [
        ///         {
        ///           "numeroSerieDct": "",
        ///           "numeroSolicitacaoCrossdock": "",
        ///           "itemPossuiOutroFornecedor": false,
        ///           "itemSelecionado": "",
        ///           "partNumberDestino": "",
        ///           "partNumberOrigem": "",
        ///           "temGratuidade": false,
        ///           "tipoDesconto": "preco",
        ///           "indiceFornecedor": 0,
        ///           "bib": 0,
        ///           "precoCustoMedio": 0
        ///         }
        ///       ],
        ///       "itemEncontradoViaPecas": false
        ///     }
        /// </code>
        /// </remarks>
        /// <param name="dadosItem">Dados necessários para fazer a alteração de gratuidade</param>
        /// <returns>Dados necessários para montagem e atualização da view</returns>
        [AcceptVerbs("POST"), Route("AlteraGratuidade")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(SelPecaPaiInsereNaSelecaoModel))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(StatusCodes.Status503ServiceUnavailable, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelPecaPaiInsereNaSelecaoModel> AlteraGratuidade(SelPecaPaiInsereNaSelecaoModel dadosItem)
        {
            try
            {
                // The gratuity change is read from dadosItem itself, and no separate toggle
                // parameter is passed.
                return Ok(modulo.AlteraGratuidade(dadosItem, null));
            }
            catch (Exception ex)
            {
                var res = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(res.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError), res.Value);
            }
        }

        /// <summary>
        /// Encerrar seleção em progresso do usuário informado
        /// </summary>
        /// <param name="dadosOrigem">Dados de origem da requisição</param>   
        /// <param name="numeroDeOrdem">Número de ordem da seleção</param>         
        /// <returns>Bool informando se sucesso ou não na execução</returns>
        [AcceptVerbs("POST"), Route("EncerraSelecao/{numeroDeOrdem}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(bool))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(StatusCodes.Status503ServiceUnavailable, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<Boolean> EncerraSelecao(IdentificadorBaseAtendimentoModel dadosOrigem, int numeroDeOrdem)
        {
            try
            {
                // The optional module arguments are passed as null, and both flags are passed as
                // false. The result is true or false for success.
                return Ok(modulo.EncerraSelecao(dadosOrigem, numeroDeOrdem, null, null, false, false));
            }
            catch (Exception ex)
            {
                var res = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(res.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError), res.Value);
            }
        }

        /// <summary>
        /// Cancelar seleções em aberto do usuário
        /// </summary>
        /// <param name="dadosOrigem">Dados de origem da requisição</param>        
        /// <returns>Mensagem informando o resultado</returns>
        [AcceptVerbs("POST"), Route("EncerraSimulacoes")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(StatusCodes.Status503ServiceUnavailable, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> EncerraSelecoes(IdentificadorBaseAtendimentoModel dadosOrigem)
        {
            try
            {
                // Closes every selection the user has open for this origin and returns the
                // module's result message.
                return Ok(modulo.EncerraSelecoes(dadosOrigem));
            }
            catch (Exception ex)
            {
                var res = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(res.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError), res.Value);
            }
        }

        /// <summary>
        /// Obtém registro de componente CNP da seleção de peças para controle de mecânicos
        /// </summary>
        /// <param name="dadosOrigem">Dados de origem da requisição</param>
        /// <returns>Registro de componente CNP da seleção de peças</returns>
        [AcceptVerbs("POST"), Route("SelMecanico")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(SelRegistro))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(StatusCodes.Status503ServiceUnavailable, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> ObterSelRegistroMecanico(IdentificadorBaseAtendimentoModel dadosOrigem)
        {
            try
            {
                // Returns the CNP record used for mechanic control for this origin.
                return Ok(modulo.ObterSelRegistroMecanico(dadosOrigem));
            }
            catch (Exception ex)
            {
                var res = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(res.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError), res.Value);
            }
        }
    }
}
