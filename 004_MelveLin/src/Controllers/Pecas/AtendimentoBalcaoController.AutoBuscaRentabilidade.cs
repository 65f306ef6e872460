/*
 * Exposes the parts-counter service steps as HTTP endpoints, each of which hands its bound input
 * to one module call and returns that result with 200. No endpoint adds logic of its own: most use
 * the shared atendimentoBalcao field, while the auto-search and transfer actions create a fresh
 * module for each request. Every action wraps its call in the same try/catch, so any exception
 * becomes a status code and body chosen by ExceptionManager. The profitability endpoints work in
 * two steps: an Open call builds the starting rows, and a Recalcula call takes those rows back
 * with new inputs.
 */
using Microsoft.AspNetCore.Mvc;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.Fabrica.Drabetix;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils;
using MelveLin.Fabrica.Drabetix.Modulo;
using MelveLin.Application.BeltaroPromo.Motor;
using MelveLin.CRM.Modulo;
using MelveLin.Faturamento.Modulo;
using MelveLin.Pecas.Compartilhado.Modulos;
using MelveLin.Application.Pecas.Modulo;

namespace MelveLin.Controllers.Pecas
{
    public partial class AtendimentoBalcaoController : ControllerBase
    {
        /// <summary>
        /// The readonly fields are set by their initializers each time the controller is
        /// constructed, so an instance never outlives the object that made it.
        /// </summary>
        readonly CacContatoModulo contato = new CacContatoModulo();
        /// <summary>
        /// Gets two newly built promotion-engine modules and null as its third argument. These
        /// instances belong only to this module; compartilhadoPecas gets a separate
        /// BeltaroPromoMotorAlteraOpcaoModulo, so no state is shared between the two through these
        /// arguments.
        /// </summary>
        readonly AtendimentoBalcaoModulo atendimentoBalcao = new AtendimentoBalcaoModulo(new BeltaroPromoMotorAlteraOpcaoModulo(), new BeltaroPromoMotorModulo(), null);
        readonly FatMovimentoCapaModulo fatMovimentoCapa = new FatMovimentoCapaModulo();
        /// <summary>
        /// Built from its own new BeltaroPromoMotorAlteraOpcaoModulo plus a null second argument.
        /// </summary>
        readonly CompartilhadoPecasCRMModulo compartilhadoPecas = new CompartilhadoPecasCRMModulo(new BeltaroPromoMotorAlteraOpcaoModulo(), null);
        readonly CompartilhadoPecasFaturamentoModulo compartilhadoFaturamento = new CompartilhadoPecasFaturamentoModulo();
        readonly ValidacoesConfirmarAtendimentoModulo validacoesConfirmar = new ValidacoesConfirmarAtendimentoModulo();

        #region Busca cliente(aba cliente tela AtendimentoBalcão)
        /// <summary>
        /// Utilizado quando passa de Cliente para Auto Busca(- Auto Busca)
        /// Busca os dados do cliente para ser preenchidos na tela
        /// Referente a GB-36 - Informação do veículo para visão do cliente
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        [ProducesResponseType(200, Type = typeof(BuscaClienteAtendimentoBalcaoAutoBuscaModel))]
        [ProducesResponseType(412, Type = typeof(string))] //Usado para retornar erro de negócio
        [ProducesResponseType(500, Type = typeof(ExceptionManager.BeltaroExceptionModel))] //Usado para retornar erro de exceção
        [HttpPost]
        [Route("ConsultaClienteAutoBusca")]
        public ActionResult<BuscaClienteAtendimentoBalcaoAutoBuscaModel> ConsultaClienteAutoBusca(ForAutoBuscaPedidoBaseModel item)
        {
            try
            {
                // The auto-search module is created locally for each call rather than kept as a
                // field, so nothing from one lookup can carry over to the next.
                PecAutoBuscaModulo modulo = new PecAutoBuscaModulo();
                BuscaClienteAtendimentoBalcaoAutoBuscaModel buscaCliente = modulo.BuscaClienteAutoBusca(item);
                return Ok(buscaCliente);
            }
            catch (Exception ex)
            {
                // RetornaMensagemDeErro turns any exception into a status code and a payload. The
                // declared responses show which shapes are expected, with 412 carrying a
                // business-rule message as a string and 500 carrying a BeltaroExceptionModel.
                var objExc = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // When the manager leaves StatusCode null, the response falls back to 500.
                // Otherwise its code is passed on as is, which can include codes other than 412
                // and 500.
                return StatusCode(objExc.StatusCode == null ? 500 : (int)objExc.StatusCode, objExc.Value);
            }
        }
        #endregion 

        #region Informações Auto Busca(aba auto busca na tela de atendimento balcão)
        /// <summary>
        /// Responsável por retornar as informações da tela de Auto Busca do Atendimento Balcão
        /// </summary>
        /// <param name="dadosIdentificacao"></param>
        /// <returns></returns>
        [ProducesResponseType(200, Type = typeof(PecInformacoesAutoBuscaModel))]
        [ProducesResponseType(412, Type = typeof(string))] //Usado para retornar erro de negócio
        [ProducesResponseType(500, Type = typeof(ExceptionManager.BeltaroExceptionModel))] //Usado para retornar erro de exceção
        [HttpPost()]
        [Route("AbaAutoBusca")]
        public ActionResult<PecInformacoesAutoBuscaModel> InformacoesAutoBusca(DadosIdentificacaoAtendimentoModel dadosIdentificacao)
        {
            try
            {
                // Builds the auto-search tab data from the attendance identification alone, using
                // a new PecAutoBuscaModulo created for this call.
                PecInformacoesAutoBuscaModel informacoesAutoBusca = new PecAutoBuscaModulo().GetInformacoesAutoBusca(dadosIdentificacao);
                return Ok(informacoesAutoBusca);
            }
            catch (Exception ex)
            {
                var objExc = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objExc.StatusCode == null ? 500 : (int)objExc.StatusCode, objExc.Value);
            }
        }
        #endregion

        #region Salvar os dados da Aba Reposição de Peças de Componentes por Armazem(tela de atendimento Balcão)

        /// <summary>
        /// A PUT that saves the parts-by-warehouse tab. It declares only 200 and 500, but the
        /// shared catch can still return whatever code the exception manager picks.
        /// </summary>
        [ProducesResponseType(200, Type = typeof(String))]
        [ProducesResponseType(500, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        [HttpPut]
        [Route("AlteraPecasEmArmazem")]
        public ActionResult<String> AlteraPecasEmArmazem(PecasPorArmazemModel dados)
        {
            try
            {
                // AlteraArmazem returns nothing, so success is known only because no exception was
                // thrown.
                atendimentoBalcao.AlteraArmazem(dados);
                // A fixed confirmation text goes back on every success, whatever was changed.
                return Ok("Itens atualizados com sucesso");
            }
            catch (Exception ex)
            {
                var objExc = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objExc.StatusCode == null ? 500 : (int)objExc.StatusCode, objExc.Value);
            }
        }

        #endregion

        #region Validação Botao Sair
        /// <summary>
        /// Checks what must happen before the user leaves the attendance screen and returns a model
        /// instead of acting on it. Saving happens through GravaNovoAgendamento.
        /// </summary>
        [ProducesResponseType(200, Type = typeof(ValidacaoBotaoSairModel))]
        [ProducesResponseType(412, Type = typeof(string))] //Usado para retornar erro de negócio
        [ProducesResponseType(500, Type = typeof(ExceptionManager.BeltaroExceptionModel))] //Usado para retornar erro de exceção
        [HttpPost()]
        [Route("ValidacaoBotaoSair")]
        public ActionResult<ValidacaoBotaoSairModel> ValidacaoBotaoSair(DadosIdentificacaoAtendimentoModel dados)
        {
            try
            {
                // Only reads state and builds the exit-validation result. This action writes
                // nothing itself.
                ValidacaoBotaoSairModel validacaoBotaoSair = atendimentoBalcao.ValidaBotaoSair(dados);

                return Ok(validacaoBotaoSair);
            }
            catch (Exception ex)
            {
                var objExc = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objExc.StatusCode == null ? 500 : (int)objExc.StatusCode, objExc.Value);
            }
        }
        #endregion

        #region Gravar Próximo Agendamento
        /// <summary>
        /// The route name and the method name differ. Clients call GravaNovoAgendamento, which runs
        /// the module's BotaoSair to store the next scheduling.
        /// </summary>
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))] //Usado para retornar erro de negócio
        [ProducesResponseType(500, Type = typeof(ExceptionManager.BeltaroExceptionModel))] //Usado para retornar erro de exceção
        [HttpPost()]
        [Route("GravaNovoAgendamento")]
        public ActionResult<string> BotaoSair(GravarProximoAgendamentoModel dados)
        {
            try
            {
                // The string from the module is sent back unchanged as the 200 body, so its
                // meaning is set entirely by BotaoSair.
                string validacaoBotaoSair = atendimentoBalcao.BotaoSair(dados);

                return Ok(validacaoBotaoSair);
            }
            catch (Exception ex)
            {
                var objExc = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objExc.StatusCode == null ? 500 : (int)objExc.StatusCode, objExc.Value);
            }
        }
        #endregion

        #region Transferencia Drabetix
        /// <summary>
        /// Declares a list of NisRimTransferenciaResponse as the 200 payload.
        /// </summary>
        [ProducesResponseType(200, Type = typeof(List<NisRimTransferenciaResponse>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        [HttpPost()]
        [Route("TransferenciaDrabetix")]
        public ActionResult<List<NisRimTransferenciaResponse>> TransferenciaDrabetix(NisRimTransferenciaModel model)
        {
            try
            {   
                // The transfer module is also created for each call. Its result is returned as it
                // comes.
                var response = new NisRimTransferenciaModulo().ObterTransferenciaDrabetix(model);
                // The response is sent whatever its contents, so an empty or null list still
                // arrives as 200.
                return Ok(response);
            }

            catch (Exception ex)
            {
                var objExc = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objExc.StatusCode == null ? 500 : (int)objExc.StatusCode, objExc.Value);
            }
        }
        #endregion
        #region Validação Rentabilidade
        /// <summary>
        /// Besides 412 and 500, the declared 208 carries a BeltaroDialogConfirmationModel for a
        /// question the client must confirm, and 204 marks an informational message. Both can only
        /// come out of the catch path.
        /// </summary>
        [ProducesResponseType(200, Type = typeof(Boolean))]
        [ProducesResponseType(208, Type = typeof(ExceptionManager.BeltaroDialogConfirmationModel))]
        [ProducesResponseType(412, Type = typeof(string))] //Usado para retornar erro de negócio
        [ProducesResponseType(204, Type = typeof(string))] //Usado para retornar erro de informacao
        [ProducesResponseType(500, Type = typeof(ExceptionManager.BeltaroExceptionModel))] //Usado para retornar erro de exceção
        [Route("VerificaTipoRentabilidade/{empresa}/{revenda}")]
        [AcceptVerbs("POST")]
        public ActionResult<Boolean> VerificaTipoRentabilidade(int empresa, int revenda, string tipoRent)
        {
            try
            {
                // empresa and revenda come from the URL path. tipoRent is not in the route
                // template, so model binding fills it from another request source and it can
                // arrive null when the client leaves it out.
                bool rentabilidadeDisponivel = atendimentoBalcao.VerificaTipoRentabilidade(empresa, revenda, tipoRent);
                return Ok(rentabilidadeDisponivel);
            }
            catch (Exception ex)
            {
                var objExc = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objExc.StatusCode == null ? 500 : (int)objExc.StatusCode, objExc.Value);
            }
        }

        /// <summary>
        /// Starts the profitability view for a set of counter items. Its result is the list that
        /// RecalculaRentabilidadeItens later takes back as RentabilidadeAtualItens.
        /// </summary>
        [ProducesResponseType(200, Type = typeof(List<PecaBalcaoRentabilidadeModel>))]
        [ProducesResponseType(208, Type = typeof(ExceptionManager.BeltaroDialogConfirmationModel))]
        [ProducesResponseType(412, Type = typeof(string))] //Usado para retornar erro de negócio
        [ProducesResponseType(204, Type = typeof(string))] //Usado para retornar erro de informacao
        [ProducesResponseType(500, Type = typeof(ExceptionManager.BeltaroExceptionModel))] //Usado para retornar erro de exceção
        [Route("OpenRentabilidadeItens")]
        [AcceptVerbs("POST")]
        //Referente a Aba de Rentabilidade na Tela de Origem de Peças
        public ActionResult<List<PecaBalcaoRentabilidadeModel>> OpenRentabilidadeItens(List<PecPecaBalcaoModel> dadosItemAtendimento)
        {
            try
            {
                // Passes the whole item list in one call, so the module works over all items of
                // the request together.
                var openRentabilidade = atendimentoBalcao.OpenRentabilidadeItens(dadosItemAtendimento);
                return Ok(openRentabilidade);
            }
            catch (Exception ex)
            {
                var objExc = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objExc.StatusCode == null ? 500 : (int)objExc.StatusCode, objExc.Value);
            }
        }

        /// <summary>
        /// Declares the same response codes as OpenRentabilidadeItens, so a client can handle both
        /// calls in one place.
        /// </summary>
        [ProducesResponseType(200, Type = typeof(List<PecaBalcaoRentabilidadeModel>))]
        [ProducesResponseType(208, Type = typeof(ExceptionManager.BeltaroDialogConfirmationModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(204, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        [Route("RecalculaRentabilidadeItens")]
        [AcceptVerbs("POST")]
        public ActionResult<List<PecaBalcaoRentabilidadeModel>> RecalculaRentabilidadeItens(RecalculaRentabilidadeRequest requestRentabilidade)
        {
            try
            {
                // The request is split into the current per-item profitability rows and the new
                // inputs. Because its properties are read right away, a missing body throws here
                // and is reported through the catch like any module error.
                var recalculaRentabilidadeItem = atendimentoBalcao.RecalculaRentabilidadeItens(requestRentabilidade.RentabilidadeAtualItens, requestRentabilidade.InputsRentabilidade);
                return Ok(recalculaRentabilidadeItem);
            }
            catch (Exception ex)
            {
                var objExc = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objExc.StatusCode == null ? 500 : (int)objExc.StatusCode, objExc.Value);
            }
        }

        /// <summary>
        /// Group version of the profitability view. Its 412 is declared as a BeltaroExceptionModel
        /// instead of the plain string used by the other profitability actions.
        /// </summary>
        [Route("OpenRentabilidadeGrupoItens")]
        [AcceptVerbs("POST")]
        [ProducesResponseType(200, Type = typeof(List<PecaBalcaoRentabGrupoModel>))]
        [ProducesResponseType(412, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<List<PecaBalcaoRentabGrupoModel>> OpenRentabilidadeGrupoItens(PecaBalcaoRentabGrupoRequest request)
        {
            try
            {
                // Unlike the recalculation below, the whole request object is handed to the module
                // without being split.
                var openRentabilidadeGrupoItem = atendimentoBalcao.OpenRentabilidadeGrupoItens(request);
                return Ok(openRentabilidadeGrupoItem);
            }
            catch (Exception ex)
            {
                var objExc = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objExc.StatusCode == null ? 500 : (int)objExc.StatusCode, objExc.Value);
            }
        }

        /// <summary>
        /// Recalculates group rows from the output of OpenRentabilidadeGrupoItens.
        /// </summary>
        [ProducesResponseType(200, Type = typeof(List<PecaBalcaoRentabGrupoModel>))]
        [ProducesResponseType(208, Type = typeof(ExceptionManager.BeltaroDialogConfirmationModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(204, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        [Route("RecalculaRentabilidadeGrupoItens")]
        [AcceptVerbs("POST")]
        public ActionResult<List<PecaBalcaoRentabGrupoModel>> RecalculaRentabilidadeGrupoItens(RecalculaRentabilidadeGrupoRequest requestRentabilidade)
        {
            try
            {
                // Works like the per-item recalculation, but passes RentabilidadeAtualItensGrupo
                // together with the same InputsRentabilidade, and it throws in the same way when
                // the body is missing.
                var recalculaRentabilidadeGrupoItem = atendimentoBalcao.RecalculaRentabilidadeGrupoItens(requestRentabilidade.RentabilidadeAtualItensGrupo, requestRentabilidade.InputsRentabilidade);
                return Ok(recalculaRentabilidadeGrupoItem);
            }
            catch (Exception ex)
            {
                var objExc = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objExc.StatusCode == null ? 500 : (int)objExc.StatusCode, objExc.Value);
            }
        }
        #endregion

        #region Validar Transação Default Aba Cliente
        /// <summary>
        /// The same five MethodGroupAttribute tags are on ListaTransacoesAtendimento, so changing
        /// the set on one action without the other makes the two related transaction calls
        /// disagree.
        /// </summary>
        [MethodGroupAttribute("Catalogo.Pecas.Balcao")]
        [MethodGroupAttribute("Catalogo.Pecas.BalcaoPremium")]
        [MethodGroupAttribute("Catalogo.Pecas.BalcaoPremiumPlus")]
        [MethodGroupAttribute("Catalogo.E-Commerce.E-Commerce")]
        [MethodGroupAttribute("Catalogo.E-Commerce.E-CommercePremium")]
        [ProducesResponseType(200, Type = typeof(int))]
        [ProducesResponseType(412, Type = typeof(string))] //Usado para retornar erro de negócio
        [ProducesResponseType(500, Type = typeof(ExceptionManager.BeltaroExceptionModel))] //Usado para retornar erro de exceção
        [HttpPost]
        [Route("ValidaTransacaoDefaultNovoAtendimento")]
        public async Task<ActionResult<TipoTransacaoAtendimentoModel>> ValidaTransacaoDefaultNovoAtendimento(DadosCriaAtendimentoModel item)
        {
            try
            {
                // Awaited inside the try, so a fault in the returned task is caught and mapped the
                // same way as a synchronous exception.
                TipoTransacaoAtendimentoModel transacao = await atendimentoBalcao.ValidaTransacaoDefaultNovoAtendimentoAsync(item);


                return Ok(transacao);
            }
            catch (Exception ex)
            {
                var objExc = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objExc.StatusCode == null ? 500 : (int)objExc.StatusCode, objExc.Value);
            }
        }
        #endregion

        #region Lista Código Transação
        /// <summary>
        /// Lists the transaction types that a new attendance can use for the data in
        /// DadosCriaAtendimentoModel. It takes the same input type as
        /// ValidaTransacaoDefaultNovoAtendimento.
        /// </summary>
        [MethodGroupAttribute("Catalogo.Pecas.Balcao")]
        [MethodGroupAttribute("Catalogo.Pecas.BalcaoPremium")]
        [MethodGroupAttribute("Catalogo.Pecas.BalcaoPremiumPlus")]
        [MethodGroupAttribute("Catalogo.E-Commerce.E-Commerce")]
        [MethodGroupAttribute("Catalogo.E-Commerce.E-CommercePremium")]
        [ProducesResponseType(200, Type = typeof(List<TipoTransacaoAtendimentoModel>))]
        [ProducesResponseType(412, Type = typeof(string))] //Usado para retornar erro de negócio
        [ProducesResponseType(500, Type = typeof(ExceptionManager.BeltaroExceptionModel))] //Usado para retornar erro de exceção
        [HttpPost]
        [Route("ListaTransacoesAtendimento")]
        public async Task<ActionResult<List<TipoTransacaoAtendimentoModel>>> ListaTransacoesUfCategoriaCliente(DadosCriaAtendimentoModel item)
        {
            try
            {
                // The list is returned as given, so an empty list is still a 200 response and not
                // an error.
                List<TipoTransacaoAtendimentoModel> transacao = await atendimentoBalcao.ListaTransacoesUfCategoriaClienteAsync(item);

                return Ok(transacao);
            }
            catch (Exception ex)
            {
                var objExc = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // Exceptions that surface from the awaited call end up here and go through the
                // same status mapping as in the synchronous actions.
                return StatusCode(objExc.StatusCode == null ? 500 : (int)objExc.StatusCode, objExc.Value);
            }
        }
        #endregion
    }
}
