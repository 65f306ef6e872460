/*
 * Exposes the HTTP endpoints for vehicle sales proposals. They cover user functions, dropdown
 * sources, post-sale returns and their revenue and expense accounts, proposal maintenance
 * calculations, approval, cancellation, integration checks, printing and vehicle pricing. Every
 * action is a thin adapter: it binds route, query or body values, passes them to a module object
 * and wraps the module's result in an HTTP response, without evaluating business rules itself. The
 * older endpoints share the PropostaModulo field, while the maintenance, approval, cancellation,
 * printing and pricing endpoints build a new module on each call. Failures leave by one of two
 * paths: ExceptionManager.RetornaMensagemDeErro, which carries its own status code and falls back
 * to 500, or BadRequest, which always answers 400 with only the exception message.
 */
using MelveLin.DTO.Interfaces.VeiculoCompartilhado;
using MelveLin.DTO.Models.Veiculo.Proposta;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Geral.Cadastro.Usuarios;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Models.VeiculoCompartilhado;
using MelveLin.DTO.Requests.VeiculoCompartilhado;
using MelveLin.ExceptionManager;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Veiculo.Modulo;
using MelveLin.VeiculoCompartilhado.Modulo;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using System.Data;
using GerEmpresaModulo = MelveLin.Geral.Modulos.GerEmpresaModulo;
using Utils = MelveLin.Utils;
using Requests = MelveLin.DTO.Requests;
using Results = MelveLin.DTO.Results;
using VeiModeloModulo = MelveLin.Veiculo.Modulo.VeiModeloModulo;

namespace MelveLin.Controllers.Veiculos
{
    [ApiController]
    [Route(rota)]
    public partial class PropostaController : MelveLinControllerBase<PropostaController>
    {
        /// <summary>
        /// Declared const because attribute arguments must be compile-time constants. It sets the
        /// "Proposta" prefix that every Route template below is appended to, so changing it moves
        /// all endpoints of this controller at once.
        /// </summary>
        const string rota = "Proposta";

        /// <summary>
        /// Used by the actions in the Usuario, Select, vendedor, ListaContaReferencia, Proposta and
        /// RETORNOs regions. It is created with the controller instance, and ASP.NET Core builds
        /// one controller per request by default, so it is not shared between requests. Several
        /// later actions declare a local named modulo of another module type, which hides this
        /// field inside those methods.
        /// </summary>
        PropostaModulo modulo = new PropostaModulo();
        #region Usuario

        /// <summary>
        /// Verifica as funções do usuarios
        /// </summary>
        /// <param name="codigoUsuario"></param>
        /// <returns></returns>
        /// <response code="200" type="string">Get executado com sucesso</response>
        /// <response code="500">Houve uma exception</response>
        [HttpGet]
        [Route("Funcoes/{codigoUsuario}")]
        [ProducesResponseType(200, Type = typeof(List<RespostaFuncao>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<RespostaFuncao>> VerificaFuncoes(int codigoUsuario)
        {
            // Every call into a module is wrapped this way, so any exception becomes an HTTP
            // response with a chosen status and body instead of reaching the framework's
            // unhandled-exception handling.
            try
            {
                // codigoUsuario is parsed from the route by model binding. Under ApiController, a
                // segment such as "abc", or a number beyond the int range, fails binding and the
                // framework answers 400 before this line runs.
                return Ok(modulo.VerificaFuncoes(codigoUsuario));
            }
            catch (Exception ex)
            {
                // RetornaMensagemDeErro turns the exception into an object with an optional status
                // code and a body value. That is how the 412 and 208 responses declared on other
                // actions reach the client, while any exception without a status falls back to 500
                // on the next line.
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // GetValueOrDefault covers a null StatusCode. An exception mapped with 412 returns
                // 412, and one mapped with no code returns 500. In both cases exception.Value
                // becomes the response body.
                return StatusCode(exception.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError), exception.Value);
            }
        }
        #endregion

        #region Select
        #region Tipo retorno
        /// <summary>
        /// responsavel por retornar as informações dos select opcao tipo retorno
        /// </summary>
        /// <returns></returns>
        /// <response code="200" type="string">Get executado com sucesso</response>
        /// <response code="500">Houve uma exception</response>
        [HttpGet]
        [Route("SelecionaTipoRetorno/{empresa}/{codigoUsuario}")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelecionaTipoRetorno(int empresa, int codigoUsuario, string selecionado)
        {
            try
            {
                // selecionado is not in the route template, so it is bound from the query string.
                // When the client omits it, it arrives as null and is passed to the module
                // unchanged.
                return Ok(modulo.SelecionaTipoRetorno(empresa, codigoUsuario, selecionado));
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError), exception.Value);
            }

        }
        #endregion



        #region motivoCancelarPropostas
        /// <summary>
        /// Responsavel por retornar as informações do select motivos de cancelar proposta
        /// </summary>
        /// <returns></returns>
        /// <response code="200" type="string">Get executado com sucesso</response>
        /// <response code="500">Houve uma exception</response>
        [HttpGet]
        [Route("SelecionarMotivoCancelarProposta/{empresa}/{revenda}")]
        [ProducesResponseType(200, Type = typeof(List<GerMotivoModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<GerMotivoModel>> SelecionarMotivoCancelarProposta(int empresa, int revenda)
        {
            try
            {
                // Uses the same module method as SelecionaMotivos below. The only difference
                // between the two endpoints is the third argument: "V" here, an empty string
                // there. What each value selects is decided inside SelecionaMotivos.
                return Ok(modulo.SelecionaMotivos(empresa, revenda, "V"));
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError), exception.Value);
            }
        }

        #endregion

        #region motivoRetornos
        /// <summary>
        /// Responsavel por retornar as informações do select motivos de retornos
        /// </summary>
        /// <returns></returns>
        /// <response code="200" type="string">Get executado com sucesso</response>
        /// <response code="500">Houve uma exception</response>
        [HttpGet]
        [Route("SelecionarMotivoCancelarRetornoFI/{empresa}/{revenda}")]
        [ProducesResponseType(200, Type = typeof(List<GerMotivoModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<GerMotivoModel>> SelecionaMotivos(int empresa, int revenda)
        {
            try
            {
                // The route segment is SelecionarMotivoCancelarRetornoFI, while the action is
                // named SelecionaMotivos. Clients must call the route text, because the action
                // name is not part of the URL.
                return Ok(modulo.SelecionaMotivos(empresa, revenda, ""));
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError), exception.Value);
            }
        }


        #endregion
        #endregion

        #region vendedor
        /// <summary>
        /// Responsavel por retornar as informações do select de vendedor
        /// </summary>
        /// <param name="usuarioVendedor"></param>
        /// <returns></returns>
        /// <response code="200" type="string">Get executado com sucesso</response>
        /// <response code="500">Houve uma exception</response>
        [HttpPost]
        [Route("SelecionaVendedorAgregado")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelecionaVendedor(FatVendedorSelRegistro usuarioVendedor)
        {
            try
            {
                // Uses POST because the filter is a complex object bound from the JSON body.
                // Clients call the route segment SelecionaVendedorAgregado, not the action name
                // SelecionaVendedor.
                return Ok(modulo.SelecionaVendedorAgregado(usuarioVendedor));
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError), exception.Value);
            }
        }
        #endregion
        #region ListaContaReferencia
        /// <summary>
        /// Responsavel por retornar a lista de contas referencia para o campo de busca do modal de Receitas/Despesas
        /// </summary>
        /// <param name="filtro"></param>
        /// <returns>Lista de contas</returns>
        /// <response code="200" type="string">Get executado com sucesso</response>
        /// <response code="500">Houve uma exception</response>
        [HttpPost]
        [Route("ContaReferencia")]
        [ProducesResponseType(200, Type = typeof(List<ContaFIModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ContaFIModel>> ListaContaReferencia(FiltroContaFIModel filtro)
        {
            try
            {
                // filtro is deserialized from the body. Under ApiController, a malformed or
                // missing body fails validation and gets an automatic 400 before
                // ListaContaReferencia is reached.
                return Ok(modulo.ListaContaReferencia(filtro));
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError), exception.Value);
            }

        }

        #endregion
        #region Proposta
        #region GetdadosProposta
        /// <summary>
        /// Responsavel por retornar os dados do dropdown, dados do cliente, vendedor, veiculo e motivo de cancelamento
        /// </summary>
        /// <param name="filtro"></param>
        /// <returns>parametros</returns>
        /// <response code="200" type="string">Get executado com sucesso</response>
        /// <response code="500">Houve uma exception</response>
        /// <response code="412">Regra de negócio</response>
        [HttpPost]
        [Route("")]
        [ProducesResponseType(200, Type = typeof(PropostaFIModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<PropostaFIModel> BuscaDadosProposta(FiltroPropostaFIModel filtro)
        {
            try
            {
                // Route("") maps this action to a POST on the bare "Proposta" prefix, so it is the
                // only endpoint answering at that address. The 412 declared above is whatever
                // status RetornaMensagemDeErro derives from a business exception thrown by
                // ParametrosPropostaFI.
                return Ok(modulo.ParametrosPropostaFI(filtro));
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError), exception.Value);
            }

        }
        #endregion

        #endregion

        #region RETORNOs
        #region Lista

        /// <summary>
        /// Responsavel por retornar a lista dos retornos de pos-venda de uma proposta
        /// </summary>
        /// <param name="filtro"></param>
        /// <returns>parametros</returns>
        /// <response code="200" type="string">Get executado com sucesso</response>
        /// <response code="500">Houve uma exception</response>
        [HttpPost]
        [Route("Retornos/{usuario}")]
        [ProducesResponseType(200, Type = typeof(List<ResumoRetornosFIModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ResumoRetornosFIModel>> BuscaListaRetornosProposta(FiltroPropostaFIModel filtro, int usuario)
        {
            try
            {
                // Combines the filter from the body with usuario from the route.
                // RetornosPropostaFI is overloaded: this two-argument form yields the summary
                // list, and each summary item can then be posted to Retornos/Detalhes for its
                // details.
                return Ok(modulo.RetornosPropostaFI(filtro, usuario));
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError), exception.Value);
            }
        }
        /// <summary>
        /// Responsavel por retornar os dados detalhados do retorno, fotos, documentos e anotações
        /// </summary>
        /// <param name="resumo"></param>
        /// <returns>detalhes de retorno</returns>
        /// <response code="200" type="string">Get executado com sucesso</response>
        /// <response code="500">Houve uma exception</response>
        [HttpPost]
        [Route("Retornos/Detalhes")]
        [ProducesResponseType(200, Type = typeof(DetalhesRetornoFIModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<DetalhesRetornoFIModel> BuscaDetalhesRetornosProposta(ResumoRetornosFIModel resumo)
        {
            try
            {
                // Calls the single-argument overload of RetornosPropostaFI. It takes one summary
                // item, in the shape returned by BuscaListaRetornosProposta, and yields the
                // detailed record. The list call therefore normally comes first, so the client has
                // a valid summary to send.
                return Ok(modulo.RetornosPropostaFI(resumo));
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError), exception.Value);
            }
        }

        #endregion

        #region Receitas/Despesas
        /// <summary>
        /// Responsavel por retornar a lista das receitas do retorno
        /// </summary>
        /// <param name="filtro"></param>
        /// <param name="sequencia"></param>
        /// <returns>receitas do retorno</returns>
        /// <response code="200" type="string">Get executado com sucesso</response>
        /// <response code="500">Houve uma exception</response>
        [HttpPost]
        [Route("Retornos/{sequencia}/Receitas")]
        [ProducesResponseType(200, Type = typeof(List<ContaRetornoFIModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ContaRetornoFIModel>> GetContaReceita(FiltroPropostaFIModel filtro, int sequencia)
        {

            try
            {
                // sequencia comes from the route and picks which return of the filtered proposal
                // is read. The Receitas and Despesas endpoints share the same body filter and
                // route shape and differ only in the module method they call.
                return Ok(modulo.GetReceitasRetorno(filtro, sequencia));
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError), exception.Value);
            }

        }

        /// <summary>
        /// Responsavel por retornar a lista das despesas do retorno
        /// </summary>
        /// <param name="filtro"></param>
        /// <param name="sequencia"></param>
        /// <returns>despesas do retorno</returns>
        /// <response code="200" type="string">Get executado com sucesso</response>
        /// <response code="500">Houve uma exception</response>
        [HttpPost]
        [Route("Retornos/{sequencia}/Despesas")]
        [ProducesResponseType(200, Type = typeof(List<ContaRetornoFIModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ContaRetornoFIModel>> GetContaDespesa(FiltroPropostaFIModel filtro, int sequencia)
        {

            try
            {
                // Mirrors GetContaReceita but calls GetDespesasRetorno. A change to the filter or
                // route shape of one endpoint normally has to be matched in the other, so clients
                // can keep treating them alike.
                return Ok(modulo.GetDespesasRetorno(filtro, sequencia));
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError), exception.Value);
            }
        }

        #endregion

        #region Manipulação

        /// <summary>
        /// Responsavel por gravar as informações do modal de retornos 
        /// </summary>
        /// <param name="propostaRetorno"></param>
        /// <param name="itemNovo"></param>
        /// <returns>status da gravação</returns>
        /// <response code="200" type="string">Get executado com sucesso</response>
        /// <response code="208" type="BeltaroDialogConfirmationModel">Mensagem para confirmação do usuário</response>
        /// <response code="412">Regra de negócio</response>
        /// <response code="500">Houve uma exception</response>
        [HttpPost]
        [Route("Retornos/Grava/{itemNovo}")]
        [ProducesResponseType(200, Type = typeof(StatusGravaRetornoModel))]
        [ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<StatusGravaRetornoModel> SalvaRetorno(PostRetornoFIModel propostaRetorno, int usuario, bool itemNovo)
        {

            try
            {
                // usuario is not in the route template, so it comes from the query string, and a
                // missing value binds silently to 0 rather than failing. itemNovo is parsed from
                // the route as a bool, so only texts such as "true" or "false" bind; anything else
                // gets an automatic 400. The body is split into its Proposta and Retorno parts
                // before the call. A 208 confirmation reaches the client only through the catch
                // below.
                return Ok(modulo.SalvaRetorno(propostaRetorno.Proposta, propostaRetorno.Retorno, usuario, itemNovo));
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError), exception.Value);
            }
        }

        /// <summary>
        /// Responsavel por deletar um retorno dummy e soft delete para os retornos ja gravador 
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <param name="proposta"></param>
        /// <param name="negociacao"></param>
        /// <param name="sequencia"></param>
        /// <param name="usuario"></param>
        /// <returns>status da operação</returns>
        /// <response code="200" type="string">Get executado com sucesso</response>
        /// <response code="412">Regra de negócio</response>
        /// <response code="500">Houve uma exception</response>
        [HttpDelete]
        [Route("Retornos/{empresa}/{revenda}/{proposta}/{negociacao}/{sequencia}/{usuario}")]
        [ProducesResponseType(200, Type = typeof(StatusGravaRetornoModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<StatusGravaRetornoModel> DeleteRetornoProposta(int empresa, int revenda, int proposta, int negociacao, int sequencia, int usuario)
        {

            try
            {
                // All six identifiers come from the route, so a request that lacks any segment
                // matches no action and gets 404. Whether the return is removed or only flagged is
                // decided inside DeleteRetornoPropostaFI, not here.
                return Ok(modulo.DeleteRetornoPropostaFI(empresa, revenda, proposta, negociacao, sequencia, usuario));
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError), exception.Value);
            }

        }
        /// <summary>
        /// Responsavel por gravar as informações do modal de conta de retornos 
        /// </summary>
        /// <param name="contaRetorno"></param>
        /// <param name="insereNovo"></param>
        /// <returns>status da gravação</returns>
        /// <response code="200" type="string">Get executado com sucesso</response>
        /// <response code="208" type="BeltaroDialogConfirmationModel">Mensagem para confirmação do usuário</response>
        /// <response code="412">Regra de negócio</response>
        /// <response code="500">Houve uma exception</response>
        [HttpPost]
        [Route("Retornos/GravaConta/{insereNovo}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> SalvaContaRetorno(PostContaRetornoFIModel contaRetorno, int usuario, bool insereNovo, int? contaOriginal = null)
        {

            try
            {
                // contaOriginal is optional and comes from the query string; when absent it stays
                // null and is forwarded as null. For example, POST
                // Retornos/GravaConta/false?usuario=7&contaOriginal=310 gives insereNovo false,
                // usuario 7 and contaOriginal 310. The body is split into its Proposta and Conta
                // parts.
                return Ok(modulo.SalvaContaRetorno(contaRetorno.Proposta, contaRetorno.Conta, usuario, insereNovo, contaOriginal));
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError), exception.Value);
            }
        }

        /// <summary>
        /// Deleta a conta do retorno
        /// </summary>
        /// <param name="sequencia"></param>
        /// <param name="conta"></param>
        /// <param name="tipoLancamento"></param>
        /// <param name="usuario"></param>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <param name="proposta"></param>
        /// <param name="negociacao"></param>
        /// <response code="200" type="string">Get executado com sucesso</response>
        /// <response code="412">Regra de negócio</response>
        /// <response code="500">Houve uma exception</response>
        [HttpDelete]
        [Route("Retornos/Conta/{empresa}/{revenda}/{proposta}/{negociacao}/{sequencia}/{conta}/{tipoLancamento}/{usuario}")]
        [ProducesResponseType(200, Type = typeof(StatusGravaRetornoModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<StatusGravaRetornoModel> DeleteContaRetornoProposta(int empresa, int revenda, int proposta, int negociacao, int sequencia, int conta, char tipoLancamento, int usuario)
        {

            try
            {

                // tipoLancamento binds to a char, so its route segment must be exactly one
                // character. A longer or empty segment fails model binding, and ApiController
                // answers 400 without calling DeleteContaRetornoPropostaFI.
                return Ok(modulo.DeleteContaRetornoPropostaFI(empresa, revenda, proposta, negociacao, sequencia, conta, tipoLancamento, usuario));
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError), exception.Value);
            }
        }


        #endregion

        #endregion
        #region Manter Proposta

        [HttpGet]
        [Route("Lista/Modelos/{empresa}")]
        public ActionResult<List<VeiModeloModel>> ListaModelos(int empresa)
        {

            try
            {
                // Created per call instead of held in a field, so this action does not touch the
                // shared PropostaModulo.
                VeiModeloModulo modelos = new VeiModeloModulo();
                // Only empresa varies. All other arguments to SelecionarModelo are fixed literals,
                // so every caller of this endpoint gets the same filtering and cannot change it
                // through the request.
                return Ok(modelos.SelecionarModelo(empresa, "", -1, "", true, true, false, false, false));
            }
            catch (Exception ex)
            {

                // This is the second error path. Any exception, including one that would carry a
                // status of its own, is answered with 400, and only ex.Message goes through
                // RetornaMensagemWarning. Statuses such as 412 or 208 therefore never reach
                // clients of the actions that use this pattern.
                return BadRequest(Utils.Conexao.GetInstance().RetornaMensagemWarning(ex.Message));
            }
        }

        [HttpPost]
        [Route("Lista/CondicoesPagamento/{empresa}/{revenda}")]
        public ActionResult<List<FatCondicoesPagamentoListaModel>> ListaCondicoesPagamento(int empresa, int revenda)
        {

            try
            {
                ManutencaoPropostaModulo ManutencaoProposta = new ManutencaoPropostaModulo();
                // This endpoint and ListaCondicoesPagamentoFinanceira call the same module method.
                // This one passes false and the Financeira one passes true, which is their only
                // difference. Both are POST with no body, and all their input comes from the
                // route.
                return Ok(ManutencaoProposta.ListaCondicoesPagamento(empresa, revenda, false));
            }
            catch (Exception ex)
            {
                return BadRequest(Utils.Conexao.GetInstance().RetornaMensagemWarning(ex.Message));
            }
        }

        [HttpPost]
        [Route("Lista/CondicoesPagamentoFinanceira/{empresa}/{revenda}")]
        public ActionResult<List<FatCondicoesPagamentoListaModel>> ListaCondicoesPagamentoFinanceira(int empresa, int revenda)
        {

            try
            {
                ManutencaoPropostaModulo ManutencaoProposta = new ManutencaoPropostaModulo();
                // Same as ListaCondicoesPagamento with the flag set to true. The flag's effect on
                // the list is decided inside ListaCondicoesPagamento.
                return Ok(ManutencaoProposta.ListaCondicoesPagamento(empresa, revenda, true));
            }
            catch (Exception ex)
            {
                return BadRequest(Utils.Conexao.GetInstance().RetornaMensagemWarning(ex.Message));
            }
        }

        [HttpPost]
        [Route("Calculo/SomaTotal")]
        public ActionResult<decimal> SomaTotal(MelveLin.DTO.Requests.VeiculoCompartilhado.Proposta.SomaTotalRequest Filtros)
        {
            try
            {
                ManutencaoPropostaModulo ManutencaoProposta = new ManutencaoPropostaModulo();
                // Each Calculo endpoint builds a new ManutencaoPropostaModulo, forwards the
                // request body DTO and returns the module's result. The controller keeps nothing
                // between these calls, so a client recomputing several fields makes one request
                // per field and must send the full input each time.
                return Ok(ManutencaoProposta.SomaTotal(Filtros));
            }
            catch (Exception ex)
            {
                return BadRequest(Utils.Conexao.GetInstance().RetornaMensagemWarning(ex.Message));
            }
        }

        [HttpPost]
        [Route("Calculo/ModeloAfterFind")]
        public ActionResult<Results.VeiculoCompartilhado.Proposta.ModeloAfterFindResult> ModeloAfterFind(MelveLin.DTO.Requests.VeiculoCompartilhado.Proposta.ModeloAfterFindRequest Filtros)
        {
            try
            {
                ManutencaoPropostaModulo ManutencaoProposta = new ManutencaoPropostaModulo();
                // Same per-call pattern as SomaTotal. The request and result types are specific to
                // this calculation, and the controller passes them through with no conversion.
                return Ok(ManutencaoProposta.ModeloAfterFind(Filtros));
            }
            catch (Exception ex)
            {
                return BadRequest(Utils.Conexao.GetInstance().RetornaMensagemWarning(ex.Message));
            }
        }

        [HttpPost]
        [Route("Calculo/EdtPerDesconto")]
        public ActionResult<Results.VeiculoCompartilhado.Proposta.EdtPerDescontoResult> EdtPerDesconto(MelveLin.DTO.Requests.VeiculoCompartilhado.Proposta.EdtPerDescontoRequest Filtros)
        {
            try
            {
                ManutencaoPropostaModulo ManutencaoProposta = new ManutencaoPropostaModulo();
                // The module's result object goes back as the 200 body unchanged. Any exception,
                // including a validation one, becomes a 400 through the catch below.
                return Ok(ManutencaoProposta.EdtPerDesconto(Filtros));
            }
            catch (Exception ex)
            {
                return BadRequest(Utils.Conexao.GetInstance().RetornaMensagemWarning(ex.Message));
            }
        }

        [HttpPost]
        [Route("Calculo/EdtValDesconto")]
        public ActionResult<Results.VeiculoCompartilhado.Proposta.EdtValDescontoResult> EdtValDesconto(MelveLin.DTO.Requests.VeiculoCompartilhado.Proposta.EdtValDescontoRequest Filtros)
        {
            try
            {
                ManutencaoPropostaModulo ManutencaoProposta = new ManutencaoPropostaModulo();
                // Pairs by route with EdtPerDesconto but uses its own request and result types.
                // The controller applies no rule linking the two calculations.
                return Ok(ManutencaoProposta.EdtValDesconto(Filtros));
            }
            catch (Exception ex)
            {
                return BadRequest(Utils.Conexao.GetInstance().RetornaMensagemWarning(ex.Message));
            }
        }

        [HttpPost]
        [Route("Calculo/EdtPerEntrada")]
        public ActionResult<Results.VeiculoCompartilhado.Proposta.EdtPerEntradaResult> EdtPerEntrada(MelveLin.DTO.Requests.VeiculoCompartilhado.Proposta.EdtPerEntradaRequest Filtros)
        {
            try
            {
                ManutencaoPropostaModulo ManutencaoProposta = new ManutencaoPropostaModulo();
                // Forwards the body as is. The percentage and value endpoints for entrada share no
                // state in the controller, so consistency between them depends entirely on what
                // the client sends.
                return Ok(ManutencaoProposta.EdtPerEntrada(Filtros));
            }
            catch (Exception ex)
            {
                return BadRequest(Utils.Conexao.GetInstance().RetornaMensagemWarning(ex.Message));
            }
        }

        [HttpPost]
        [Route("Calculo/EdtValEntrada")]
        public ActionResult<Results.VeiculoCompartilhado.Proposta.EdtValEntradaResult> EdtValEntrada(MelveLin.DTO.Requests.VeiculoCompartilhado.Proposta.EdtValEntradaRequest Filtros)
        {
            try
            {
                ManutencaoPropostaModulo ManutencaoProposta = new ManutencaoPropostaModulo();
                // Same pattern as EdtPerEntrada, calling EdtValEntrada with its own request type.
                return Ok(ManutencaoProposta.EdtValEntrada(Filtros));
            }
            catch (Exception ex)
            {
                return BadRequest(Utils.Conexao.GetInstance().RetornaMensagemWarning(ex.Message));
            }
        }

        [HttpPost]
        [Route("Calculo/TotalGeral")]
        public ActionResult<Results.VeiculoCompartilhado.Proposta.TotalGeralResult> TotalGeral(MelveLin.DTO.Requests.VeiculoCompartilhado.Proposta.TotalGeralRequest Filtros)
        {
            try
            {
                ManutencaoPropostaModulo ManutencaoProposta = new ManutencaoPropostaModulo();
                // Returns whatever TotalGeral computes. Like the other Calculo endpoints, its
                // errors surface only as 400 with the message text.
                return Ok(ManutencaoProposta.TotalGeral(Filtros));
            }
            catch (Exception ex)
            {
                return BadRequest(Utils.Conexao.GetInstance().RetornaMensagemWarning(ex.Message));
            }
        }

        [HttpGet]
        [Route("Obter/DadosManutencaoProposta/{Empresa}/{Revenda}/{Contato}")]
        public ActionResult<Results.VeiculoCompartilhado.Proposta.DadosManutencaoPropostaResult> ObterDadosManutencaoProposta(int Empresa, int Revenda, int Contato)
        {
            try
            {
                ManutencaoPropostaModulo ManutencaoProposta = new ManutencaoPropostaModulo();
                // Empresa, Revenda and Contato are route ints. Because errors go through
                // BadRequest, even a not-found condition thrown by the module surfaces as 400 with
                // its message.
                return Ok(ManutencaoProposta.ObterDadosManutencaoProposta(Empresa, Revenda, Contato));
            }
            catch (Exception ex)
            {
                return BadRequest(Utils.Conexao.GetInstance().RetornaMensagemWarning(ex.Message));
            }
        }


        [HttpGet]
        [Route("Obter/DadosVeiculo/{Empresa}/{Revenda}/{Veiculo}")]
        public ActionResult<DadosVeiculoModel> ObterDadosVeiculo(int Empresa, int Revenda, string Veiculo)
        {
            try
            {
                ManutencaoPropostaModulo ManutencaoProposta = new ManutencaoPropostaModulo();
                // Veiculo is bound as a string, unlike the int keys elsewhere. The route segment's
                // URL-decoded text is passed on as is, with no numeric parsing or validation here.
                return Ok(ManutencaoProposta.ObterDadosVeiculo(Empresa, Revenda, Veiculo));
            }
            catch (Exception ex)
            {
                return BadRequest(Utils.Conexao.GetInstance().RetornaMensagemWarning(ex.Message));
            }
        }

        [HttpGet]
        [Route("Obter/DadosFicha/{Empresa}/{Revenda}/{Proposta}")]
        [ProducesResponseType(200, Type = typeof(Results.VeiculoCompartilhado.Proposta.DadosFichaResult))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<Results.VeiculoCompartilhado.Proposta.DadosFichaResult> ObterDadosFicha(int Empresa, int Revenda, long Proposta)
        {
            try
            {
                ManutencaoPropostaModulo ManutencaoProposta = new ManutencaoPropostaModulo();
                // Proposta is taken as a long here, while other actions take a proposal as int.
                // This action reports errors through RetornaMensagemDeErro, so the declared 412
                // can actually reach the client.
                return Ok(ManutencaoProposta.ObterDadosFicha(Empresa, Revenda, Proposta));
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError), exception.Value);
            }
        }

        #endregion

        [HttpGet]
        [Route("Confirma/SobreporProposta/{Empresa}/{Revenda}/{Contato}")]
        public ActionResult<string> ConfirmaSobreporProposta(int Empresa, int Revenda, int Contato)
        {
            try
            {
                ManutencaoPropostaModulo ManutencaoProposta = new ManutencaoPropostaModulo();
                // The module's string is returned as the body. Any decision about overwriting an
                // existing proposal is made entirely inside ConfirmaSobreporProposta.
                return Ok(ManutencaoProposta.ConfirmaSobreporProposta(Empresa, Revenda, Contato));
            }
            catch (Exception ex)
            {
                return BadRequest(Utils.Conexao.GetInstance().RetornaMensagemWarning(ex.Message));
            }
        }

        [HttpPost]
        [Route("Alerta/ManutencaoProposta")]
        public ActionResult AlertaManutencaoProposta(MelveLin.DTO.Requests.VeiculoCompartilhado.Proposta.ManterPropostaRequest Filtros)
        {
            try
            {
                ManutencaoPropostaModulo ManutencaoProposta = new ManutencaoPropostaModulo();
                // Nothing from the call is sent back. The client learns the outcome only from the
                // status: 200 with an empty-string body when no exception is thrown, otherwise the
                // status and body mapped by RetornaMensagemDeErro.
                ManutencaoProposta.AlertaManutencaoProposta(Filtros);

                return Ok("");
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError), exception.Value);
            }
        }

        [HttpPost]
        [Route("ManterProposta")]
        [ProducesResponseType(200, Type = typeof(int))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<int> ManterProposta(MelveLin.DTO.Requests.VeiculoCompartilhado.Proposta.ManterPropostaRequest Filtros)
        {
            try
            {
                ManutencaoPropostaModulo ManutencaoProposta = new ManutencaoPropostaModulo();
                // The int returned by ManterProposta is sent back as the 200 body.
                // AlertaManutencaoProposta takes the same ManterPropostaRequest type, so a client
                // can post one payload to both endpoints.
                int Proposta = ManutencaoProposta.ManterProposta(Filtros);

                return Ok(Proposta);
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError), exception.Value);
            }
        }

        #region VALIDAÇÕES
        /// <summary>
        /// Responsável por retornar se o cliente possuí dados completos para gerar a proposta
        /// </summary>
        /// <param name="Empresa"></param>
        /// <param name="Revenda"></param>
        /// <param name="Cliente"></param>
        /// <returns></returns>
        /// <response code="200" type="string">Get executado com sucesso</response>
        /// <response code="500">Houve uma exception</response>
        [HttpGet]
        [Route("ValidarClienteCompleto/{Empresa}/{Revenda}/{Cliente}")]
        [ProducesResponseType(200, Type = typeof(ValidarClienteCompletoModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ValidarClienteCompletoModel> ValidarClienteCompleto(int Empresa, int Revenda, int Cliente)
        {
            try
            {
                // This local modulo hides the PropostaModulo field for the rest of the method, so
                // ValidarClienteCompleto runs on a fresh ManutencaoPropostaModulo.
                ManutencaoPropostaModulo modulo = new ManutencaoPropostaModulo();
                return Ok(modulo.ValidarClienteCompleto(Empresa, Revenda, Cliente));
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError), exception.Value);
            }
        }

        [HttpPost]
        [Route("EnviarParaAprovacao")]
        public ActionResult<string> EnviarParaAprovacao(AprovacaoPropostaModel.EnviarParaAprovacaoModel Filtros)
        {
            try
            {
                AprovacaoPropostaModulo AprovacaoPropostaModulo = new AprovacaoPropostaModulo();
                // tran is always null here, so the controller creates no transaction around
                // EnviarParaAprovacao.
                IDbTransaction tran = null;
                AprovacaoPropostaModulo.EnviarParaAprovacao(Filtros, tran);
                // The success message is a fixed text, returned whenever the call does not throw.
                // Any failure goes out as 400 through the warning path below.
                return Ok("Proposta encaminhada para aprovação gerencial.");
            }
            catch (Exception ex)
            {
                return BadRequest(Utils.Conexao.GetInstance().RetornaMensagemWarning(ex.Message));
            }
        }

        [HttpPost]
        [Route("CancelarProposta")]
        public ActionResult<string> CancelarProposta(CancelarPropostaRequest Filtros)
        {
            try
            {
                CancelarPropostaModulo modulo = new CancelarPropostaModulo();
                // The number returned by CancelarProposta is placed into the response text. For
                // example, a return value of 1234 gives the body "Proposta [1234] cancelada."
                int Proposta = modulo.CancelarProposta(Filtros);

                return Ok($"Proposta [{Proposta}] cancelada.");
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError), exception.Value);
            }
        }
        #region Salesforce e DDX
        /// verifica se aba salesforce deve aparece
        /// <summary>
        /// Responsável por verificar se aba salesforce deve aparece
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <returns></returns>
        /// <response code="200" type="boolean">true ou false</response>
        /// <response code="500">Houve uma exception</response>
        [HttpPost]
        [Route("ValidaObservacaoSalesForce/{empresa}/{revenda}")]
        [ProducesResponseType(200, Type = typeof(bool))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<bool> ValidaAbaSalesForce(int empresa, int revenda)
        {
            try
            {
                ManutencaoPropostaModulo modulo = new ManutencaoPropostaModulo();
                // POST with only route values and no body. The bool from the module is returned as
                // the 200 body without change.
                var abaSalesforce = modulo.ValidaAbaSalesForce(empresa, revenda);

                return Ok(abaSalesforce);
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError), exception.Value);
            }
        }

        /// <summary>
        /// Responsável por buscar os dados da proposta para onja DDX
        /// </summary>
        /// <param name="operacao"></param>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <param name="proposta"></param>
        /// <returns></returns>
        /// <response code="200" type="boolean">true ou false</response>
        /// <response code="500">Houve uma exception</response>
        [HttpGet]
        [Route("BuscaDadosDDX/{operacao}/{empresa}/{revenda}/{proposta}")]
        [ProducesResponseType(200, Type = typeof(RetornoDadosDdxVW))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<RetornoDadosDdxVW> BuscaDadosDDX(char operacao, int empresa, int revenda, int proposta)
        {
            try
            {
                ManutencaoPropostaModulo modulo = new ManutencaoPropostaModulo();
                // operacao binds to a char, so its route segment must be exactly one character,
                // the same rule as tipoLancamento. The module's result is returned as is.
                var retorno = modulo.BuscaDadosDDX(operacao, empresa, revenda, proposta);

                return Ok(retorno);
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError), exception.Value);
            }
        }

        [HttpGet]
        [Route("ValidaAbaDDX/{empresa}/{revenda}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ValidaIntegracaoDdx(int empresa, int revenda)
        {
            try
            {
                ManutencaoPropostaModulo modulo = new ManutencaoPropostaModulo();
                // The module's string is returned unchanged. Unlike ValidaAbaSalesForce, this
                // check uses GET.
                var retorno = modulo.ValidaIntegracaoDdx(empresa, revenda);

                return Ok(retorno);
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError), exception.Value);
            }
        }

        #endregion
        [HttpPost]
        [Route("ImprimirProposta")]
        [ProducesResponseType(200, Type = typeof(byte[]))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<byte[]> ImprimirProposta(ImprimirPropostaRequestModel request)
        {
            try
            {
                ImprimirPropostaModulo modulo = new ImprimirPropostaModulo();
                // GeraArqProposta builds the document, and only its Arquivo bytes are used; any
                // other data on the result is dropped.
                var retorno = modulo.GeraArqProposta(request);
                // File wraps the bytes in a FileContentResult with content type application/pdf.
                // Despite the ActionResult<byte[]> signature, the body is therefore raw bytes, not
                // JSON.
                return File(retorno.Arquivo, "application/pdf");
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError), exception.Value);
            }
        }

        #endregion

        #region Modal Buscar Veículo na Proposta
        /// <summary>
        /// Serviço responsável por realizar troca de chassi em uma incoming order veículo
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        /// <response code="200" type="Post">Troca de chassi executada</response>
        /// <response code="208" type="BeltaroDialogConfirmationModel">Desconto incompatível. Mensagem para confirmação do usuário</response>
        /// <response code="412">Erro de validação</response>
        /// <response code="500">Houve uma exception</response>
        [HttpPost]
        [Route("IncomingOrderTrocaChassi")]
        [ProducesResponseType(200, Type = typeof(void))]
        [ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult IncomingOrderTrocaChassi(IncomingOrderTrocaChassiRequest request)
        {
            try
            {
                ManutencaoPropostaModulo ManutencaoProposta = new ManutencaoPropostaModulo();

                // On success this returns 200 with no body. The 208 confirmation for an
                // incompatible discount and the 412 validation errors arrive only as exceptions
                // from IncomingOrderTrocaChassi, mapped by RetornaMensagemDeErro.
                ManutencaoProposta.IncomingOrderTrocaChassi(request);

                return Ok();
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError), exception.Value);
            }
        }

        /// <summary>
        /// Método responsável por retornar o DataSource do ComboBox da Tela "Atualiza Valor Venda e Custo Veículo"
        /// </summary>
        /// <param name="Filtros"></param>
        /// <returns></returns>
        /// <response code="200" type="SelRegistro">Get executado com sucesso</response>
        /// <response code="500">Houve uma exception</response>
        [HttpPost]
        [Route("BuscarTransacaoPrecificacaoVeiculoSelRegistro")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> BuscarTransacaoPrecificacaoVeiculoSelRegistro(BuscarTransacaoPrecificacaoVeiculoSelRegistroRequest Filtros)
        {
            try
            {
                ManutencaoPropostaModulo Modulo = new ManutencaoPropostaModulo();
                // The second argument is always false here, so this endpoint never calls
                // BuscarTransacaoPrecificacaoVeiculoSelRegistro with that flag on.
                var Resultado = Modulo.BuscarTransacaoPrecificacaoVeiculoSelRegistro(Filtros, false);

                return Ok(Resultado);
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError), exception.Value);
            }
        }

        /// <summary>
        /// Método responsável de buscar dados de precificação de veículos.
        /// </summary>
        /// <param name="Filtros"></param>
        /// <returns></returns>
        /// <response code="200" type="AtualizaValorVeiculoResult">Get executado com sucesso</response>
        /// <response code="412">Erro de validação</response>
        /// <response code="500">Houve uma exception</response>
        [HttpPost]
        [Route("BuscarTransacaoPrecificacaoVeiculo")]
        [ProducesResponseType(200, Type = typeof(AtualizaValorVeiculoResult))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<AtualizaValorVeiculoResult> BuscarTransacaoPrecificacaoVeiculo(RealizaTransacaoPrecificacaoVeiculoRequest Filtros)
        {
            try
            {
                ManutencaoPropostaModulo Modulo = new ManutencaoPropostaModulo();

                // A PrecificacaoVeiculoModulo is built for this request only.
                var PrecificacaoVeiculoModulo = new PrecificacaoVeiculoModulo();

                // The pricing module is passed in as a collaborator, so
                // BuscarTransacaoPrecificacaoVeiculo works with the instance built in this
                // request, not one it finds itself.
                var Resultado = Modulo.BuscarTransacaoPrecificacaoVeiculo(Filtros, PrecificacaoVeiculoModulo);

                return Ok(Resultado);
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError), exception.Value);
            }
        }

        #endregion
    }
}
