/*
 * Exposes HTTP endpoints that hand each request to a business module and turn the outcome into an
 * HTTP response, without changing the data in between. Most actions call methods on the
 * controller's atendimentoBalcao, validacoesConfirmar or compartilhadoFaturamento fields, and a
 * few create a new module instance per request. Every action except ConsultaPedidos follows one
 * pattern. It calls the module and returns 200 with the module's result or a fixed message; on any
 * exception, ExceptionManager.RetornaMensagemDeErro builds an ObjectResult whose status code and
 * value become the response. No endpoint here checks that another one ran first, so each request
 * stands on its own.
 */
using MelveLin.DTO.Models.Atendimentos;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.Pecas.Compartilhado;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Pecas.Modulos;
using MelveLin.Pecas.Compartilhado.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;
using System;
using MelveLin.Application.Pecas.Modulo;
using MelveLin.Application.BeltaroPromo.Motor;
using MelveLin.Geral.Modulos;

namespace MelveLin.Controllers.Pecas
{
    public partial class AtendimentoBalcaoController : ControllerBase
    {
        /// <summary>
        /// <param name="atendimento"></param>
        /// <returns></returns>
        /// <exception cref="MelveLin.ExceptionManager.BeltaroExceptionModel"></exception>
        /// <exception cref="ObjectResult" ></exception>
        /// <exception cref="BeltaroStatusIgualAoErroException"></exception>
        /// <exception cref="BeltaroNenhumDadoEncotradoException"></exception>
        /// <exception cref="BeltaroUpdateException"></exception>
        /// <exception cref="BeltaroInsertException"></exception>
        /// <exception cref="BeltaroDeleteException"></exception>
        /// <exception cref="BeltaroSelectException"></exception>
        /// <exception cref="BeltaroParametroObrigatorioException"></exception>
        /// <exception cref="BeltaroException"></exception>
        /// <exception cref="ArgumentException"></exception>
        /// <exception cref="System.Exception"></exception>
        [HttpPost]
        [Route("AbaEmAtendimento/CamposAtendimentoDevolucao")]
        [ProducesResponseType(typeof(IDictionary<string, bool>), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<IDictionary<string, bool>> ObtemCamposAtendimentoDevolucao(DadosIdentificacaoAtendimentoModel atendimento)
        {
            // The try covers only the module call, so a failure of any exception type inside it is
            // reported through the error mapping below and does not escape to the framework.
            try
            {
                // The dictionary from the module becomes the 200 body as is; the controller adds,
                // removes and checks no keys.
                return Ok(atendimentoBalcao.ObtemCamposAtendimentoDevolucao(atendimento));
            }
            catch (Exception ex)
            {
                // RetornaMensagemDeErro turns the exception into an ObjectResult, but only its
                // StatusCode and Value are used; the ObjectResult itself is not returned.
                ObjectResult err = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // When the mapped result carries no status code, 500 is used, matching the
                // BeltaroExceptionModel 500 response declared above. For example, a null
                // StatusCode with a message value produces a 500 carrying that value.
                return StatusCode(err.StatusCode ?? 500, err.Value);
            }
        }

        /// <summary>
        /// Verifica status dos botoes permitindo atender automaticamente
        /// </summary>
        ///<observacao>
        ///-VerificaStatusBotoesEAssumeAtendimento
        ///</observacao>
        /// <param name="atendimentoModel"></param>
        /// <returns></returns>
        [HttpPost]
        [Route("AbaEmAtendimento/VerificaStatus")]
        [ProducesResponseType(typeof(AbaAtendimentoStatusModel), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<AbaAtendimentoStatusModel> VerificaStatusBotoesEAssumeAtendimento(DadosIdentificacaoAtendimentoModel atendimentoModel)
        {
            // Same call-then-map structure as the previous action, so a 412 reaches the client
            // only when the exception mapping assigns it.
            try
            {
                // The button check and the decision to take the service are made entirely inside
                // VerificaBotoesEAssumeAtendimento; the controller only relays the
                // AbaAtendimentoStatusModel it returns.
                AbaAtendimentoStatusModel result = atendimentoBalcao.VerificaBotoesEAssumeAtendimento(atendimentoModel);
                return Ok(result);
            }
            catch (Exception ex)
            {
                // Any status code the mapping sets, such as the declared 412, passes through
                // unchanged.
                ObjectResult err = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // A null status code falls back to 500.
                return StatusCode(err.StatusCode ?? 500, err.Value);
            }
        }

        /// <summary>
        /// Consulta de peças 
        /// </summary>
        ///<observacao>
        ///-ConsultaPedidos
        ///</observacao>
        /// <returns></returns>
        [Route("ConsultaPedidosPecas")]
        [ProducesResponseType(typeof(string), 200)]
        [AcceptVerbs("GET")]
        public ActionResult<string> ConsultaPedidos()
        {
            // Returns a fixed text for every GET, with no module call and no try block, so this
            // action never reaches the error mapping used elsewhere in the file.
            return Ok("Consulta Pedidos deste Item! Data do pedido, quantidade e data prevista de chegada!");
        }

        /// <summary>
        /// Valida dados
        /// </summary>
        ///<observacao>
        ///-ValidaConfirmarAtendimento
        ///</observacao>
        /// <param name="model"></param>
        /// <returns></returns>
        /// <exception cref="BeltaroSelectException"></exception>
        /// <exception cref="Exception"></exception>
        [HttpPost]
        [Route("AbaGeral/Confirmar/Validacoes")]
        [MethodGroup("Catalogo.Pecas.Balcao")]
        [MethodGroup("Catalogo.Pecas.BalcaoPremium")]
        [MethodGroup("Catalogo.Pecas.BalcaoPremiumPlus")]
        [ProducesResponseType(typeof(bool), 200)]
        [ProducesResponseType(typeof(BeltaroDialogConfirmationModel), 208)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof (string), 204)]
        public ActionResult<bool> ValidaConfirmarAtendimento(DadosConfirmacaoAtendimento model)
        {
            // The validation module is created fresh for each request rather than held in a field,
            // so this controller keeps no instance of it between calls.
            try
            {
                // The return of ValidaSePodeConfirmar is not read, so a failed check reaches the
                // client only if it throws; the catch then maps it to a status such as the
                // declared 412 or 208.
                new ValidacoesConfirmarAtendimentoModulo().ValidaSePodeConfirmar(model);
                // true is sent whenever validation returned without throwing, so the 200 body
                // never carries false.
                return Ok(true);
            }
            catch (Exception ex)
            {
                // Validation failures and unexpected errors share this one mapping path.
                ObjectResult err = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // Whatever status the mapping chose is used, with 500 when none was set.
                return StatusCode(err.StatusCode ?? 500, err.Value);
            }

        }

        /// <summary>
        /// Pesquisa por cliente
        /// </summary>
        ///<observacao>
        ///-PesquisarCliente
        ///</observacao>
        /// <param name="model"></param>
        /// <returns></returns>
        /// <exception cref="BeltaroSelectException"></exception>
        /// <exception cref="BeltaroException"></exception>
        /// <exception cref="ArgumentException"></exception>
        /// <exception cref="Exception"></exception>
        [HttpPost]
        [Route("AbaGeral/Confirmar/SelecionaCliente")]
        [MethodGroup("Catalogo.Pecas.Balcao")]
        [MethodGroup("Catalogo.Pecas.BalcaoPremium")]
        [MethodGroup("Catalogo.Pecas.BalcaoPremiumPlus")]
        [ProducesResponseType(typeof(List<ResultadoClientes>), 200)]
        [ProducesResponseType(typeof(BeltaroDialogConfirmationModel), 208)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(string), 204)]
        public ActionResult<List<ResultadoClientes>> PesquisarCliente(SelecaoClientes model)
        {
            try
            {
                // The search is delegated to the validacoesConfirmar field. The list is returned
                // as is, so an empty result gives a 200 with an empty list unless the module
                // throws instead.
                List<ResultadoClientes> clientes = validacoesConfirmar.PesquisarCliente(model);
                return Ok(clientes);
            }
            catch (Exception ex)
            {
                // A thrown search error becomes the mapped ObjectResult's status and value.
                ObjectResult err = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // Status falls back to 500 if the mapping left it null.
                return StatusCode(err.StatusCode ?? 500, err.Value);
            }
        }

        /// <summary>
        /// Verifica alíquota ipi de acordo com um produtos e faturamento drogaria e estoque
        /// </summary>
        ///<observacao>
        ///-VerificaAtualizacaoIpi
        ///</observacao>
        /// <param name="model"></param>
        /// <returns></returns>
        /// <exception cref="BeltaroUpdateException"></exception>
        /// <exception cref="BeltaroException"></exception>
        /// <exception cref="ApplicationException"></exception>
        /// <exception cref="ArgumentException"></exception>
        /// <exception cref="Exception"></exception>
        [HttpPost]
        [Route("AbaGeral/Confirmar/VerificaAtualizacaoIpi")]
        [MethodGroup("Catalogo.Pecas.Balcao")]
        [MethodGroup("Catalogo.Pecas.BalcaoPremium")]
        [MethodGroup("Catalogo.Pecas.BalcaoPremiumPlus")]
        [MethodGroup("Catalogo.E-Commerce.E-Commerce")]
        [MethodGroup("Catalogo.E-Commerce.E-CommercePremium")]
        [ProducesResponseType(typeof(bool), 200)]
        [ProducesResponseType(typeof(BeltaroDialogConfirmationModel), 208)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(string), 204)]
        public ActionResult<bool> VerificaAtualizacaoIpi(DadosConfirmacaoAtendimento model)
        {
            try
            {
                // The outcome of the IPI check is not read back here; the call either completes or
                // throws.
                compartilhadoFaturamento.VerificaAtualizacaoIpi(model);
                // The 200 body is always false. Any other answer, such as the declared 208 dialog
                // model, reaches the client only through an exception mapped in the catch below.
                return Ok(false);
            }
            catch (Exception ex)
            {
                // Exceptions from the IPI check are converted the same way as in every other
                // action.
                ObjectResult err = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // 500 applies when the mapped result has no status code.
                return StatusCode(err.StatusCode ?? 500, err.Value);
            }
        }

        /// <summary>
        ///<observacao>
        ///-SolicitaAutorizacoesConfirmar
        ///</observacao>
        /// <param name="model"></param>
        /// <returns></returns>
        /// <exception cref="BeltaroParametroObrigatorioException"></exception>
        /// <exception cref="BeltaroException"></exception>
        /// <exception cref="Exception"></exception>
        [HttpPost]
        [Route("AbaGeral/SolicitaAutorizacaoParaFuncaoNoConfirmarAtendimento")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> SolicitaAutorizacoesConfirmar(SolicitaAutorizacaoModel model)
        {
            try
            {
                // Only the company, dealer, contact, requesting user, function, approver and
                // ValorTotal come from the request. Every other argument is a constant:
                // solicitarAprovacao is true, codigoAprovacao is -1, tipoOperacao is 'P', both
                // percentages and valorAprovado are 0, mensagemSolicitacaoAprovacao is null,
                // gerenteAprovador is false, and the observation text is fixed.
                GerAprovacaoModulo.VerificaFuncaoESituacaoAprovacao(
                        empresa: model.Empresa,
                        revenda: model.Revenda,
                        contato: model.Contato,
                        codigoUsuario: model.Usuario,
                        codigoFuncao: model.Funcao,
                        mensagemSolicitacaoAprovacao: null,
                        solicitarAprovacao: true,
                        codigoAprovador: model.UsuarioAprovador,
                        codigoAprovacao: -1,
                        tipoOperacao: 'P',
                        percentualSolicitado: 0,
                        percentualAprovado: 0,
                        valorSolicitado: model.ValorTotal,
                        valorAprovado: 0,
                        mensagemObservacao: "Aprovação para venda a prazo com desconto",
                        gerenteAprovador: false
                    );
                // The confirmation text is sent as soon as VerificaFuncaoESituacaoAprovacao
                // returns, and any value it returns is not inspected.
                return Ok("Solicitação enviada! Aguarde a aprovação do gerente.");
            }
            catch(Exception ex)
            {
                // err is the same ObjectResult type as in the other actions, only declared with
                // var.
                var err = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // The approval module's required-parameter and general exceptions arrive here with
                // the status the mapping assigns, or 500.
                return StatusCode(err.StatusCode ?? 500, err.Value);
            }
        }

        /// <summary>
        ///<observacao>
        ///-ValidacaoConfirmarAtendimento
        ///</observacao>
        /// <param name="item"></param>
        /// <param name="codigo"></param>
        /// <param name="atualizarIpi"></param>
        /// <exception cref="BeltaroUpdateException"></exception>
        /// <exception cref="BeltaroDeleteException"></exception>
        /// <exception cref="BeltaroInsertException"></exception>
        /// <exception cref="BeltaroSelectException"></exception>
        /// <exception cref="BeltaroParametroObrigatorioException"></exception>
        /// <exception cref="BeltaroException"></exception>
        /// <exception cref="BeltaroDialogConfirmationException"></exception>
        /// <exception cref="BeltaroDialogAvisoException"></exception>
        /// <exception cref="ArgumentException"></exception>
        /// <exception cref="ApplicationException"></exception>
        /// <exception cref="Exception"></exception> 
        /// <returns></returns>
        [HttpPost]
        [Route("AbaGeral/InserirOuReenviarItensFrenteCaixaOuExpedicao")]
        [MethodGroup("Catalogo.Pecas.Balcao")]
        [MethodGroup("Catalogo.Pecas.BalcaoPremium")]
        [MethodGroup("Catalogo.Pecas.BalcaoPremiumPlus")]
        [ProducesResponseType(typeof(ConfirmacaoAtendimentoModel), 200)]
        [ProducesResponseType(typeof(BeltaroDialogConfirmationModel), 208)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<ConfirmacaoAtendimentoModel> ValidacaoConfirmarAtendimento(DadosConfirmacaoAtendimento item, int? codigo = null, bool? atualizarIpi = null, int? usuarioAprovador = null)
        {
            try
            {
                // Optional parameters are normalised before the call: an absent codigo becomes 0
                // and an absent atualizarIpi becomes false, while usuarioAprovador stays nullable.
                // For example, a request giving only atualizarIpi=true calls the module with
                // codigo 0, atualizarIpi true and usuarioAprovador null. A new
                // BeltaroPromoMotorModulo is passed on each call.
                var retorno = compartilhadoFaturamento.InsereFrenteCaixaOuExpedicao(item, codigo ?? 0, atualizarIpi ?? false, usuarioAprovador, new BeltaroPromoMotorModulo());

                // The ConfirmacaoAtendimentoModel from the module is returned unchanged as the 200
                // body.
                return Ok(retorno);
            }
            catch (Exception ex)
            {
                // Dialog exceptions such as BeltaroDialogConfirmationException are also caught
                // here, so the mapping alone decides whether the client gets a 208, 412 or 500.
                var err = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // A null status from the mapping becomes 500.
                return StatusCode(err.StatusCode ?? 500, err.Value);
            }
        }

        /// <summary>
        ///<observacao>
        ///-Serviço que executa os mesmos dados antericores porém não cria o registro do pedido da AtendimentoBalcaoController
        ///</observacao>
        /// <param name="item"></param>
        /// <param name="codigo"></param>
        /// <param name="atualizarIpi"></param>
        /// <exception cref="BeltaroUpdateException"></exception>
        /// <exception cref="BeltaroDeleteException"></exception>
        /// <exception cref="BeltaroInsertException"></exception>
        /// <exception cref="BeltaroSelectException"></exception>
        /// <exception cref="BeltaroParametroObrigatorioException"></exception>
        /// <exception cref="BeltaroException"></exception>
        /// <exception cref="BeltaroDialogConfirmationException"></exception>
        /// <exception cref="BeltaroDialogAvisoException"></exception>
        /// <exception cref="ArgumentException"></exception>
        /// <exception cref="ApplicationException"></exception>
        /// <exception cref="Exception"></exception> 
        /// <returns></returns>
        [HttpPost]
        [Route("AbaGeral/ContinuaItensFrenteCaixaOuExpedicao")]
        [MethodGroup("Catalogo.Pecas.Balcao")]
        [MethodGroup("Catalogo.Pecas.BalcaoPremium")]
        [MethodGroup("Catalogo.Pecas.BalcaoPremiumPlus")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> ContinuaItensFrenteCaixaOuExpedicao(DadosConfirmacaoAtendimento item, bool? atualizarIpi = null)
        {
            try
            {
                // As in ValidacaoConfirmarAtendimento, an absent atualizarIpi is treated as false.
                // No codigo, approving user or BeltaroPromoMotorModulo is supplied, and the
                // module's string result becomes the 200 body.
                return Ok(compartilhadoFaturamento.ContinuarFluxoFrenteCaixa(item, atualizarIpi ?? false));
            }
            catch (Exception ex)
            {
                // Errors from ContinuarFluxoFrenteCaixa are converted by the shared exception
                // mapping.
                var err = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // Unset status codes default to 500.
                return StatusCode(err.StatusCode ?? 500, err.Value);
            }
        }

        /// <summary>
        /// Recupera o registro para o seletivo de realizar o cancelamento
        /// </summary>
        [HttpPost]
        [Route("AbaGeral/SelRegistroTipoTransacaoAdjudicacaoImpostos")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelRegistroTipoTransacaoAdjudicacaoImpostos(SelRegistroTipoTransacaoPermitidasRequest filtro)
        {
            try
            {
                // A new FatTipoTransacaoModulo is created per call and given the filter plus the
                // fixed arguments 0 and false. The resulting SelRegistro is returned without
                // execute being called on it.
                return Ok(new FatTipoTransacaoModulo().SelRegistroTipoTransacaoPermitidas(filtro, 0, false));
            }
            catch (Exception ex)
            {
                // Selector build errors go through the same mapping as the other actions.
                var err = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // 500 is the fallback status.
                return StatusCode(err.StatusCode ?? 500, err.Value);
            }
        }

        /// <summary>
        /// Realiza a venda de um atendimento para uma adjudicação
        /// </summary>
        [HttpPost]
        [Route("AbaGeral/CriaAdjudicacaoImpostos")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> CriaAdjudicaçãoImpostos(CriaAdjudicacaoImpostosRequest item)
        {
            try
            {
                // Whatever string CriaAdjudicacaoImpostos returns becomes the 200 body. The
                // declared 412 response can only come from the exception mapping.
                return Ok(compartilhadoFaturamento.CriaAdjudicacaoImpostos(item));
            }
            catch (Exception ex)
            {
                // Any exception raised while creating the adjudication is mapped here.
                var err = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // The mapped status is used, or 500 when it is null.
                return StatusCode(err.StatusCode ?? 500, err.Value);
            }
        }

        /// <summary>
        ///<observacao>
        ///Serviço que deve ser executado quando resolver continuar
        ///</observacao>
        /// <param name="item"></param>
        /// <exception cref="BeltaroParametroObrigatorioException"></exception>
        /// <exception cref="BeltaroException"></exception>
        /// <exception cref="Exception"></exception>
        /// <returns></returns>
        [HttpPost]
        [Route("AbaGeral/Confirmar/GravarMensagem")]
        [MethodGroup("Catalogo.Pecas.Balcao")]
        [MethodGroup("Catalogo.Pecas.BalcaoPremium")]
        [MethodGroup("Catalogo.Pecas.BalcaoPremiumPlus")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> GravaMensagem(DadosIdentificacaoAtendimentoModel item) 
        {
            try
            {
                // GravaMensagem returns nothing that is used here.
                atendimentoBalcao.GravaMensagem(item);
                // The fixed message is sent once the call returns, so the text confirms only that
                // no exception was thrown.
                return Ok("Solicitado avaliação do atendimento!");
            }
            catch (Exception ex)
            {
                // Required-parameter and general errors from the module are converted here.
                ObjectResult err = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // A null status code falls back to 500.
                return StatusCode(err.StatusCode ?? 500, err.Value);
            }
        }

        /// <summary>
        /// Registro para o código de pagamento
        /// </summary>
        [HttpGet]
        [Route("AbaGeral/Confirmar/SelRegistro/CodigoPCCeIR/{empresa}/{revenda}/{contato}/{indice}")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelRegistroCodigoPagamentoPCCeIR(int empresa, int revenda, long contato, int indice)
        {
            try
            {
                // The four route segments map one to one onto the module call. contato is a long,
                // so route values beyond the int range are accepted.
                SelRegistro execucao = atendimentoBalcao.SelRegistroPedeCodigoPagamentoReinf(empresa, revenda, contato, indice);
                // execute is called on the SelRegistro before it leaves the action; the other
                // selector endpoints in this file return theirs without this call.
                execucao.execute();
                // Returning the SelRegistro directly relies on the implicit conversion of
                // ActionResult<T>, which gives the same 200 object result that Ok would.
                return execucao;
            }
            catch(Exception ex)
            {
                // An exception thrown by execute is caught here too, because it runs inside the
                // try.
                ObjectResult err = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // Status from the mapping, or 500.
                return StatusCode(err.StatusCode ?? 500, err.Value);
            }
        }

        /// <summary>
        /// Registro para o motivo
        /// </summary>
        [HttpGet]
        [Route("AbaGeral/Confirmar/InformaMotivo/{empresa}/{revenda}")]
        [ProducesResponseType(typeof(MotivoCompraModel), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<MotivoCompraModel> InformaMotivo(int empresa, int revenda)
        {
            try
            {
                // Only empresa and revenda from the route are passed, and the MotivoCompraModel is
                // returned unchanged.
                return Ok(atendimentoBalcao.InformaMotivo(empresa, revenda));
            }
            catch(Exception ex)
            {
                // Lookup errors are converted by the shared mapping.
                ObjectResult err = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // 500 when no status was set.
                return StatusCode(err.StatusCode ?? 500, err.Value);
            }
        }

        /// <summary>
        /// Registro para o motivo 
        /// </summary>
        [HttpGet]
        [Route("AbaGeral/Confirmar/InformaTipoCliente/{empresa}/{revenda}")]
        [ProducesResponseType(typeof(TipoClienteModel), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<TipoClienteModel> InformaTipoCliente(int empresa, int revenda)
        {
            try
            {
                // Same shape as InformaMotivo, but it returns the TipoClienteModel built by
                // InformaTipoCliente from empresa and revenda.
                return Ok(atendimentoBalcao.InformaTipoCliente(empresa, revenda));
            }
            catch(Exception ex)
            {
                // Errors are mapped exactly as in InformaMotivo.
                ObjectResult err = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // Unset status becomes 500.
                return StatusCode(err.StatusCode ?? 500, err.Value);
            }
        }

        /// <summary>
        /// Contatos do cliente
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <param name="contato"></param>
        /// <returns></returns>
        /// <exception cref="BeltaroExceptionModel"></exception>
        /// <exception cref="ObjectResult" ></exception>
        /// <exception cref="BeltaroStatusIgualAoErroException"></exception>
        /// <exception cref="BeltaroNenhumDadoEncotradoException"></exception>
        /// <exception cref="BeltaroUpdateException"></exception>
        /// <exception cref="BeltaroInsertException"></exception>
        /// <exception cref="BeltaroDeleteException"></exception>
        /// <exception cref="BeltaroSelectException"></exception>
        /// <exception cref="BeltaroParametroObrigatorioException"></exception>
        /// <exception cref="BeltaroException"></exception>
        /// <exception cref="ArgumentException"></exception>
        /// <exception cref="Exception"></exception>
        [HttpGet]
        [Route("AbaGeral/MesclarDav/ContatosDoCliente/{empresa}/{revenda}/{contato}")]
        [ProducesResponseType(typeof(List<SelRegistro>), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelRegistroContatosDoAtendimento(int empresa, int revenda, long contato)
        {
            try
            {
                // The contact selector is built by the module from the three route values and
                // returned without execute being called on it.
                SelRegistro result = atendimentoBalcao.SelRegistroContatosDoCliente(empresa, revenda, contato);
                return Ok(result);
            }
            catch (Exception ex)
            {
                // Any of the listed Beltaro exceptions, or any other exception, ends up in this
                // one mapping.
                ObjectResult err = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // The mapped status is used, with 500 when it is null.
                return StatusCode(err.StatusCode ?? 500, err.Value);
            }
        }
    }
}
