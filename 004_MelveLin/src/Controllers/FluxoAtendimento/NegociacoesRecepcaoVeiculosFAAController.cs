/*
 * Exposes HTTP endpoints under FluxoAtendimento/Proposta/Negociacoes for a proposal's negotiations
 * and for the accessories, payments, payment conditions and modalities attached to a negotiation,
 * plus the lookups used while filling them in. Each action passes its route values, body or filter
 * model to a module object and returns the module's result in a 200 response. Write actions return
 * a fixed Portuguese confirmation text instead. Every action except the two consent ones handles
 * errors the same way: the exception goes to ExceptionManager.RetornaMensagemDeErro, and the
 * status and value it picks become the response.
 */
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Interfaces.VeiculoCompartilhado;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Models.VeiculoCompartilhado;
using MelveLin.Fabrica.Drabetix.Modulo;
using MelveLin.Fabrica.Selrozo.Modulo;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral;
using MelveLin.Geral.Compartilhado.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Atributos;
using MelveLin.Infra.Interfaces;
using MelveLin.Modulos.Faturamento;
using MelveLin.Recapagem.Modulos;
using MelveLin.Veiculo.Modulo;
using MelveLin.VeiculoCompartilhado.Modulo;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using SelRegistro = MelveLin.Utils.CNPComponentes.SelRegistro;

namespace MelveLin.Controllers.FluxoAtendimento
{
    [Route("FluxoAtendimento/Proposta/Negociacoes")]
    [ApiController]
    public partial class NegociacoesRecepcaoVeiculosFAAController : MelveLinControllerBase<NegociacoesRecepcaoVeiculosFAAController>
    {
        /// <summary>
        /// One instance, created with the controller, serves every accessory action that works on
        /// negotiation rows: listing the chosen accessories, creating, altering, deleting and
        /// importing a kit.
        /// </summary>
        private readonly VeiAcessorioNegociacaoModulo veiAcessorioNegociacaoModulo = new VeiAcessorioNegociacaoModulo();
        /// <summary>
        /// Serves every action in the Pagamento region: financing conditions, the payment list, the
        /// condition lookup and payment deletion.
        /// </summary>
        private readonly VeiPagamentoModulo veiPagamentoModulo = new VeiPagamentoModulo();
        /// <summary>
        /// Holds most of the negotiation work used here: loading, value recalculation, insert
        /// preparation, deletion, filtered lookup, the desonerado check and the remaining-balance
        /// calculation.
        /// </summary>
        private readonly VeiNegociacaoModulo veiNegociacaoModulo = new VeiNegociacaoModulo();
        /// <summary>
        /// Only GetMotivoDesonerado uses this module.
        /// </summary>
        private readonly NegociacoesRecepcaoVeiculosFAAModulo negociacoesRecepcaoVeiculosFAAModulo = new NegociacoesRecepcaoVeiculosFAAModulo();
        /// <summary>
        /// Only GravarClick is called on it, by both InserirNegociacao and AlteraNegociacao, with
        /// the same model type.
        /// </summary>
        private readonly ManutencaoPropostaModulo manutencaoPropostaModulo = new ManutencaoPropostaModulo();
        /// <summary>
        /// Serves the Modalidade region, except SelRegistroModalidade, which builds its own
        /// VeiModalidadeModulo.
        /// </summary>
        private readonly VeiModalidadeNegociacaoModulo veiModalidadeNegociacaoModulo = new VeiModalidadeNegociacaoModulo();
        /// <summary>
        /// The declared type is FatCondicaoPagamento, without the Modulo suffix its field name has.
        /// It is used only for the consortium check.
        /// </summary>
        private readonly FatCondicaoPagamento fatCondicaoPagamentoModulo = new FatCondicaoPagamento();
        /// <summary>
        /// Used only to look up administradoras for the payment condition.
        /// </summary>
        private readonly FatClienteModulo fatClienteModulo = new FatClienteModulo();
        /// <summary>
        /// Used only by the two consent actions, which, unlike the rest, have no local try/catch.
        /// </summary>
        private readonly CacContatoModulo cacContatoModulo = new CacContatoModulo();



        /// <summary>
        /// empresa, revenda and proposta must parse as int. Because the class carries
        /// [ApiController], a segment such as "abc" fails binding, and the framework answers 400
        /// before this body runs. chassi is taken as raw text.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("GetNegociacaoFAA/{empresa}/{revenda}/{proposta}/{chassi}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(List<DTO.Models.Veiculo.NegociacaoFaa>))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<List<DTO.Models.Veiculo.NegociacaoFaa>> GetNegociacaoFAA(int empresa, int revenda, int proposta, string chassi)
        {
            // Each action in this class wraps its module call in this same try/catch. Nothing is
            // logged or retried here: the exception becomes the response.
            try
            {
                // The module's list is returned as it comes. An empty list is still a 200, not a
                // 404.
                return Ok(veiNegociacaoModulo.GetNegociacaoFAA(empresa, revenda, proposta, chassi));
            }
            catch (Exception exception)
            {
                // The controller never inspects the exception type itself. RetornaMensagemDeErro
                // decides both the status code and the body.
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                // If the mapper sets StatusCode (for example 412), that status is sent with its
                // Value. If StatusCode is null, the ?? falls back to 500.
                return StatusCode(result.StatusCode ?? StatusCodes.Status500InternalServerError, result.Value);
            }
        }


        /// <summary>
        /// Takes only the empresa/revenda pair, so the answer cannot depend on a particular
        /// proposal or vehicle.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("ValidaDescontoDesonerado/{empresa}/{revenda}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(bool))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<bool> ValidaDescontoDesonerado(int empresa, int revenda)
        {
            try
            {
                // The boolean comes straight from the module. The controller adds no rule of its
                // own.
                return Ok(veiNegociacaoModulo.ValidaDescontoDesonerado(empresa, revenda));
            }
            catch (Exception exception)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(result.StatusCode ?? StatusCodes.Status500InternalServerError, result.Value);
            }
        }

        /// <summary>
        /// The route name SelecionaFinanceira differs from the method name, so clients must call
        /// "SelecionaFinanceira". The action takes no input.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("SelecionaFinanceira")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(SelRegistro))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroFinanceira()
        {
            try
            {
                // A new FatFinanceiraModulo is built on each call instead of using a field, so
                // nothing is kept between calls in this action.
                FatFinanceiraModulo fatFinanceiraModulo = new FatFinanceiraModulo();
                return Ok(fatFinanceiraModulo.SelRegistroFinanceira());
            }
            catch (Exception exception)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(result.StatusCode ?? StatusCodes.Status500InternalServerError, result.Value);
            }
        }

        /// <summary>
        /// Combines a body with two route values. novoUsado is char?, so its segment must be
        /// exactly one character; longer text fails binding and yields 400. The template has no
        /// optional marker, so the segment is always present on this route.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("CalculaValoresNegociacao/{chassi}/{novoUsado}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(List<DTO.Models.Veiculo.NegociacaoFaa>))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<NegociacaoFaa> CalculaValoresNegociacao([FromBody] NegociacaoFaa result, string chassi, char? novoUsado)
        {
            try
            {
                // The body object, chassi and novoUsado go to edtValVeiculoChange. The response
                // body is that method's return value.
                return Ok(veiNegociacaoModulo.edtValVeiculoChange(result, chassi, novoUsado));
            }
            catch (Exception exception)
            {
                // Named result2 because the action parameter already uses the name result. The
                // error mapping is otherwise the same as everywhere else.
                var result2 = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(result2.StatusCode ?? StatusCodes.Status500InternalServerError, result2.Value);
            }
        }

        /// <summary>
        /// The try block only ever returns Ok, so the declared 412 can only arrive through the
        /// status RetornaMensagemDeErro picks in the catch.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("PreparaInserirNegociacao")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(NegociacaoFaa))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<NegociacaoFaa> PreparaInserirNegociacao(NegociacaoFaaRequest model)
        {
            try
            {
                // A fresh PrecificacaoVeiculoModulo is handed to the preparation on every call, so
                // requests never share a pricing module through this action.
                return Ok(veiNegociacaoModulo.PreparaInserirNegociacao(model, new PrecificacaoVeiculoModulo()));                
            }
            catch (Exception exception)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(result.StatusCode ?? StatusCodes.Status500InternalServerError, result.Value);
            }
        }


        /// <summary>
        /// Insert and alter differ only in route and message. Both send a SalvarNegociacaoFaa to
        /// the same GravarClick.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("InserirNegociacao")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<string> InserirNegociacao(SalvarNegociacaoFaa model)
        {
            try
            {

                // The controller does not choose between insert and update. GravarClick receives
                // only the model, so any such choice is made from the model's contents, and the
                // route changes only the confirmation text.
                manutencaoPropostaModulo.GravarClick(model);
                // This fixed text is sent only after GravarClick returns without throwing. It
                // carries no key or value of the saved negotiation.
                return Ok(string.Format("{0} inserido(a) com sucesso!", "Negociação"));
            }
            catch (Exception exception)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(result.StatusCode ?? StatusCodes.Status500InternalServerError, result.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("AlteraNegociacao")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<string> AlteraNegociacao(SalvarNegociacaoFaa model)
        {
            try
            {
                // Identical to the insert path. Calling this route on a model that
                // InserirNegociacao would also accept reaches the same code.
                manutencaoPropostaModulo.GravarClick(model);
                return Ok(string.Format("{0} alterado com sucesso!", "Negociação"));
            }
            catch (Exception exception)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(result.StatusCode ?? StatusCodes.Status500InternalServerError, result.Value);
            }
        }

        /// <summary>
        /// These four int segments are also the leading key of the accessory, payment and modality
        /// routes below.
        /// </summary>
        [AcceptVerbs("DELETE")]
        [Route("DeleteNegociacao/{Empresa}/{Revenda}/{Proposta}/{Negociacao}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<string> DeleteNegociacao(int Empresa, int Revenda, int Proposta, int Negociacao)
        {
            try
            {
                // The four route values are passed unchanged. The confirmation is sent only if the
                // deletion call does not throw.
                veiNegociacaoModulo.ExcluiRegistroVeiNegociacao(Empresa, Revenda, Proposta, Negociacao);
                return Ok(string.Format("{0} excluído(s) com sucesso!", "Negociação"));
            }
            catch (Exception exception)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(result.StatusCode ?? StatusCodes.Status500InternalServerError, result.Value);
            }
        }

        /// <summary>
        /// Uses POST although it only selects, because the GerUsuarioSelRegistroModel filter
        /// travels in the body.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("SelRegistroGerente")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(SelRegistro))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroGerente(GerUsuarioSelRegistroModel model)
        {
            try
            {
                // Builds a new GerUsuario and hands it the whole filter. This result is scoped to
                // the try block, which is why the catch can declare its own result.
                var result = new GerUsuario().GerUsuarioSelRegistro(model);
                return Ok(result);
            }
            catch (Exception exception)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(result.StatusCode ?? StatusCodes.Status500InternalServerError, result.Value);
            }
        }


        /// <summary>
        /// Needs only empresa. The list is not narrowed by revenda or proposal.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("GetCodigoTributacao/{empresa}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(List<RetornaCodigoTributacao>))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<List<RetornaCodigoTributacao>> GetCodigoTributacao(int empresa)
        {
            try
            {
                // Created per call, like the other lookup modules that have no field in this
                // class.
                GerCodigoTributacaoModulo gerCodigoTributacaoModulo = new GerCodigoTributacaoModulo();
                return Ok(gerCodigoTributacaoModulo.GetCodigoTributacao(empresa));
            }
            catch (Exception exception)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(result.StatusCode ?? StatusCodes.Status500InternalServerError, result.Value);
            }
        }


        /// <summary>
        /// Takes no parameters, so every caller gets the same list from the module.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("GetMotivoDesonerado")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(List<MotivoICMSDesoneradoModel>))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<List<MotivoICMSDesoneradoModel>> GetMotivoDesonerado()
        {
            try
            {
                return Ok(negociacoesRecepcaoVeiculosFAAModulo.GetMotivoDesonerado());
            }
            catch (Exception exception)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(result.StatusCode ?? StatusCodes.Status500InternalServerError, result.Value);
            }
        }

        /// <summary>
        /// The route GetNegociacaoFAAFiltrada maps to the method RetornaNegociacao. POST is used so
        /// the RetornaNegociacaoFAA filter can be sent in the body.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("GetNegociacaoFAAFiltrada")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(DTO.Models.Veiculo.NegociacaoFaa))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<DTO.Models.Veiculo.NegociacaoFaa> RetornaNegociacao(RetornaNegociacaoFAA filtro)
        {
            try
            {
                // Returns a single NegociacaoFaa, unlike GetNegociacaoFAA, which returns a list.
                return Ok(veiNegociacaoModulo.RetornaNegociacao(filtro));
            }
            catch (Exception exception)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(result.StatusCode ?? StatusCodes.Status500InternalServerError, result.Value);
            }
        }

        /// <summary>
        /// There is no try/catch in this action, so an exception from the module is not passed
        /// through RetornaMensagemDeErro by this method.
        /// </summary>
        [HttpPostBeltaro("ConsentimentoAcordo")]
        public ActionResult<ConsentimentoAcordoResponseModel> ConsentimentoAcordo(ConsentimentoAcordoRequestModel request)
        {
            // The module's response model is returned in a 200 as is.
            return Ok(cacContatoModulo.ConsentimentoAcordo(request));
        }

        /// <summary>
        /// Same shape as ConsentimentoAcordo: the module's string result is returned directly, with
        /// no local error handling.
        /// </summary>
        [HttpPostBeltaro("GravarConsentimentoAcordo", StatusCodes.Status412PreconditionFailed)]
        public ActionResult<string> GravarConsentimentoAcordo(GravarConsentimentoAcordoRequestModel request)
        {
            return Ok(cacContatoModulo.GravarConsentimentoAcordo(request));
        }

        #region Acessorios


        /// <summary>
        /// Lists the accessories available to an empresa, not those already chosen for a
        /// negotiation. Those come from InfoAcessoriosEscolhido.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("RetornaListaAcessorio/{Empresa}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(List<VeiAcessorioModel>))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<List<VeiAcessorioModel>> RetornaListaAcessorio(int Empresa)
        {
            try
            {
                // Built per call. The veiAcessorioNegociacaoModulo field is not used for this
                // catalogue lookup.
                VeiAcessorioModulo veiAcessorioModulo = new VeiAcessorioModulo();
                return Ok(veiAcessorioModulo.RetornaListaAcessorio(Empresa));

            }
            catch (Exception exception)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(result.StatusCode ?? StatusCodes.Status500InternalServerError, result.Value);
            }
        }

        /// <summary>
        /// The route name InfoAcessoriosEscolhido differs from the method name. The four route
        /// values select the negotiation whose chosen accessories are listed.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("InfoAcessoriosEscolhido/{Empresa}/{Revenda}/{Proposta}/{Negociacao}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(List<VeiAcessorioNegociacaoModel>))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<List<VeiAcessorioNegociacaoModel>> ObterListaVeiAcessorioNegociacao(int Empresa, int Revenda, int Proposta, int Negociacao)
        {
            try
            {
                // The module's list is returned unchanged. An empty list is still a 200.
                return Ok(veiAcessorioNegociacaoModulo.ObterListaVeiAcessorioNegociacao(Empresa, Revenda, Proposta, Negociacao));
            }

            catch (Exception exception)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(result.StatusCode ?? StatusCodes.Status500InternalServerError, result.Value);
            }
        }


        /// <summary>
        /// The new row comes entirely from the body model. No route value adds to the key.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("CriaRegistroVeiAcessorioNegociacao")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<string> CriaRegistroVeiAcessorioNegociacao(VeiAcessorioNegociacaoModel model)
        {
            try
            {
                // The confirmation is sent only if the module returns without throwing.
                veiAcessorioNegociacaoModulo.CriaRegistroVeiAcessorioNegociacao(model);
                return Ok(String.Format("{0} inserido(a) com sucesso!", "Acessório"));
            }

            catch (Exception exception)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(result.StatusCode ?? StatusCodes.Status500InternalServerError, result.Value);
            }
        }

        /// <summary>
        /// PUT with two inputs: the edited row in the body and OriginalAcessorio in the route. The
        /// action passes both to the module without comparing them.
        /// </summary>
        [AcceptVerbs("PUT")]
        [Route("AlteraRegistroVeiAcessorioNegociacao/{OriginalAcessorio}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<string> AlteraRegistroVeiAcessorioNegociacao([FromBody] VeiAcessorioNegociacaoModel registro, string OriginalAcessorio)
        {
            try
            {

                // The order is the body record first, then the route value.
                veiAcessorioNegociacaoModulo.AlteraRegistroVeiAcessorioNegociacao(registro, OriginalAcessorio);
                return Ok(String.Format("{0} alterado com sucesso!", "Acessório"));
            }

            catch (Exception exception)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(result.StatusCode ?? StatusCodes.Status500InternalServerError, result.Value);
            }
        }

        /// <summary>
        /// Five segments. The first four identify the negotiation, and acessorio, taken as a
        /// string, picks the row within it.
        /// </summary>
        [AcceptVerbs("DELETE")]
        [Route("DeleteRegistroVeiAcessorioNegociacao/{empresa}/{revenda}/{proposta}/{negociacao}/{acessorio}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<string> ExcluiRegistroVeiAcessorioNegociacao(int empresa, int revenda, int proposta, int negociacao, string acessorio)
        {
            try
            {
                // All five route values go to the module unchanged.
                veiAcessorioNegociacaoModulo.ExcluiRegistroVeiAcessorioNegociacao(empresa, revenda, proposta, negociacao, acessorio);
                return Ok(String.Format("{0} excluído(s) com sucesso!", "Acessório"));

            }
            catch (Exception exception)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(result.StatusCode ?? StatusCodes.Status500InternalServerError, result.Value);
            }
        }


        /// <summary>
        /// Builds a new object of the same type as the pFiltro parameter and calls
        /// SelRegistroKitDeAcessorios on that new object, passing pFiltro. The filter received from
        /// the body is not the object that runs the query.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("SelRegistroNegociacaoKitDeAcessorios")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(SelRegistro))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroKitDeAcessorios(SelRegistroNegociacaoFaaKitDeAcessorios pFiltro)
        {
            try
            {
                // The SelRegistro result is returned in a 200 without change.
                return Ok(new SelRegistroNegociacaoFaaKitDeAcessorios().SelRegistroKitDeAcessorios(pFiltro));
            }
            catch (Exception exception)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(result.StatusCode ?? StatusCodes.Status500InternalServerError, result.Value);
            }
        }


        /// <summary>
        /// The parameter type is a nested type inside VeiKitAcessorioModulo, named with its full
        /// namespace. It follows the same new-instance-plus-filter pattern as the kit lookup above.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("SelRegistroVeiKitAcessorio")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(SelRegistro))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroVeiKitAcessorio(MelveLin.Veiculos.Modulos.VeiKitAcessorioModulo.SelRegistroVeiKitAcessorio pFiltro)
        {
            try
            {
                // A fresh instance of the filter's type runs the query with pFiltro as its
                // argument.
                var u = new MelveLin.Veiculos.Modulos.VeiKitAcessorioModulo.SelRegistroVeiKitAcessorio().SelRegistroKitDeAcessorios(pFiltro);
                return Ok(u);
            }
            catch (Exception exception)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(result.StatusCode ?? StatusCodes.Status500InternalServerError, result.Value);
            }
        }


        /// <summary>
        /// Imports a whole kit into a negotiation through one call. The import runs inside the
        /// module.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("ImportarKitAcessorio")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<string> ImportarKitAcessorio(ImportarKitAcessorioModel model)
        {
            try
            {
                // The whole ImportarKitAcessorio model goes to the module in one call.
                veiAcessorioNegociacaoModulo.ImportarKitAcessorio(model);
                // The message uses the plural "Acessórios", since a kit can add more than one row.
                return Ok(String.Format("{0} inserido(a) com sucesso!", "Acessórios"));
            }

            catch (Exception exception)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(result.StatusCode ?? StatusCodes.Status500InternalServerError, result.Value);
            }
        }

        #endregion

        #region Pagamento
        /// <summary>
        /// Keyed by empresa and revenda only, so the financing conditions do not depend on a
        /// proposal.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("ObterCondicaoFinanciamento/{empresa}/{revenda}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(ObterCondicaoFinanciamentoModel))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<ObterCondicaoFinanciamentoModel> ObterCondicaoFinanciamento(int empresa, int revenda)
        {
            try
            {
                // The ObterCondicaoFinanciamentoModel from the module is returned unchanged.
                return Ok(veiPagamentoModulo.ObterCondicaoFinanciamento(empresa, revenda));
            }
            catch (Exception exception)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(result.StatusCode ?? StatusCodes.Status500InternalServerError, result.Value);
            }
        }

        /// <summary>
        /// Takes the four negotiation keys plus chassi as a final raw string segment.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("ObterVeiPagamentos/{empresa}/{revenda}/{proposta}/{negociacao}/{chassi}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(List<VeiPagamentoFAAModel>))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<List<VeiPagamentoFAAModel>> ObterVeiPagamentos(int empresa, int revenda, int proposta, int negociacao, string chassi)
        {
            try
            {
                // The module method is ObterFAAVeiPagamentos, whose name differs from this
                // action's.
                return Ok(veiPagamentoModulo.ObterFAAVeiPagamentos(empresa, revenda, proposta, negociacao, chassi));
            }
            catch (Exception exception)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(result.StatusCode ?? StatusCodes.Status500InternalServerError, result.Value);
            }
        }


        /// <summary>
        /// POST so the SelRegistroVeiculoCondicaoPagamentoModel filter travels in the body.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("SelRegistroVeiculoCondicaoPagamento")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(SelRegistro))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroVeiculoCondicaoPagamento(SelRegistroVeiculoCondicaoPagamentoModel pFiltro)
        {
            try
            {
                // The SelRegistro comes straight from veiPagamentoModulo.
                return Ok(veiPagamentoModulo.SelRegistroVeiculoCondicaoPagamento(pFiltro));
            }
            catch (Exception exception)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(result.StatusCode ?? StatusCodes.Status500InternalServerError, result.Value);
            }
        }

        /// <summary>
        /// The fifth segment, NumeroPagamento, picks one payment within the negotiation named by
        /// the first four.
        /// </summary>
        [AcceptVerbs("DELETE")]
        [Route("DeleteVeiPagamento/{Empresa}/{Revenda}/{Proposta}/{Negociacao}/{NumeroPagamento}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<string> DeleteVeiPagamento(int Empresa, int Revenda, int Proposta, int Negociacao, int NumeroPagamento)
        {
            try
            {
                // All five values go to the module as received.
                veiPagamentoModulo.DeleteVeiPagamento(Empresa, Revenda, Proposta, Negociacao, NumeroPagamento);
                return Ok(String.Format("{0} excluído(s) com sucesso!", "Pagamento"));
            }
            catch (Exception exception)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(result.StatusCode ?? StatusCodes.Status500InternalServerError, result.Value);
            }
        }

        #endregion

        #region Cond.Pag

        /// <summary>
        /// POST so the SelRegistroAdministradoraRequest filter can be sent in the body.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("SelRegistroAdministradora")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(SelRegistro))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroAdministradora(SelRegistroAdministradoraRequest pFiltro)
        {
            try
            {
                // The lookup goes through fatClienteModulo, not through a payment module.
                return Ok(fatClienteModulo.SelRegistroAdministradora(pFiltro));
            }
            catch (Exception exception)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(result.StatusCode ?? StatusCodes.Status500InternalServerError, result.Value);
            }
        }

        /// <summary>
        /// Uses POST although it reads no body. Both inputs come from the route, and the result is
        /// a bool.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("ValidacaoConsorcio/{empresa}/{condicao}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(bool))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<bool> RetornaValidacaoConsorcio(int empresa, int condicao)
        {
            try
            {
                // empresa and condicao are forwarded as received. The controller adds no check of
                // its own.
                return Ok(fatCondicaoPagamentoModulo.RetornaValidacaoConsorcio(empresa, condicao));
            }
            catch (Exception exception)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(result.StatusCode ?? StatusCodes.Status500InternalServerError, result.Value);
            }
        }

        #endregion

        #region Modalidade

        /// <summary>
        /// valorVenda is a decimal taken from the route. ASP.NET Core converts route values with
        /// the invariant culture, so send 1500.50 with a dot as the decimal separator. A value that
        /// does not bind as a decimal produces a 400 before the action runs.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("CalculaSaldoRestante/{empresa}/{revenda}/{proposta}/{negociacao}/{valorVenda}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(decimal))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<decimal> CalculaSaldoRestante(int empresa, int revenda, int proposta, int negociacao, decimal valorVenda)
        {
            try
            {
                // The saldo is computed entirely in veiNegociacaoModulo from the four keys and
                // valorVenda.
                return Ok(veiNegociacaoModulo.CalculaSaldoRestante(empresa, revenda, proposta, negociacao, valorVenda));
            }

            catch (Exception exception)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(result.StatusCode ?? StatusCodes.Status500InternalServerError, result.Value);
            }
        }

        /// <summary>
        /// Keyed only by empresa and revenda, so the answer applies to every proposal of that pair.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("ValidaAbaModalidade/{empresa}/{revenda}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(bool))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<bool> ValidaAbaModalidade(int empresa, int revenda)
        {
            try
            {
                // The module's flag is returned unchanged.
                return Ok(veiModalidadeNegociacaoModulo.ValidaAbaModalidade(empresa, revenda));
            }
            catch (Exception exception)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(result.StatusCode ?? StatusCodes.Status500InternalServerError, result.Value);
            }
        }


        /// <summary>
        /// The four keys select the negotiation whose modalities are listed.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("ObterListaVeiModalidadeNegociacao/{Empresa}/{Revenda}/{Proposta}/{Negociacao}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(List<VeiModalidadeNegociacaoModel>))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<List<VeiModalidadeNegociacaoModel>> ObterListaVeiModalidadeNegociacao(int Empresa, int Revenda, int Proposta, int Negociacao)
        {
            try
            {
                // The module's list is returned unchanged. An empty list is still a 200.
                return Ok(veiModalidadeNegociacaoModulo.ObterListaVeiModalidadeNegociacao(Empresa, Revenda, Proposta, Negociacao));
            }

            catch (Exception exception)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(result.StatusCode ?? StatusCodes.Status500InternalServerError, result.Value);
            }
        }


        /// <summary>
        /// Uses POST so the SelRegistroVeiModalidade filter can travel in the body.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("SelRegistroModalidade")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(SelRegistro))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroModalidade(SelRegistroVeiModalidade model)
        {
            try
            {
                // Built per call. The veiModalidadeNegociacaoModulo field is not used for this
                // lookup.
                VeiModalidadeModulo veiModalidadeModulo = new VeiModalidadeModulo();
                return Ok(veiModalidadeModulo.SelRegistroModalidade(model));
            }

            catch (Exception exception)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(result.StatusCode ?? StatusCodes.Status500InternalServerError, result.Value);
            }
        }

        /// <summary>
        /// A 208 response carrying a BeltaroDialogConfirmationModel is declared for this action.
        /// Such a response can only come from the catch block, through the status that
        /// RetornaMensagemDeErro picks. A client must therefore treat 208 as a request for
        /// confirmation, not as success or as a plain error.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("SelModalidadeAjuste")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(SelModalidadeAjusteResult))]
        [ProducesResponseType(StatusCodes.Status208AlreadyReported, Type = typeof(ExceptionManager.BeltaroDialogConfirmationModel))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<SelModalidadeAjusteResult> SelModalidadeAjuste(SelModalidadeAjusteRequest request)
        {
            try
            {
                // On success, the SelModalidadeAjusteResult from the module is the 200 body
                // without change.
                return Ok(veiModalidadeNegociacaoModulo.SelModalidadeAjuste(request));
            }            
            catch (Exception exception)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                // The status set by the mapper is passed through as is, so a non-error code
                // reaches the client by the same path as an error code.
                return StatusCode(result.StatusCode ?? StatusCodes.Status500InternalServerError, result.Value);
            }
        }


        /// <summary>
        /// The whole new modality row comes from the body. No route value adds to it.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("CriaRegistroVeiModalidadeNegociacao")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<string> CriaRegistroVeiModalidadeNegociacao(VeiModalidadeNegociacaoModel registro)
        {
            try
            {
                // The confirmation is sent only if creation returns without throwing.
                veiModalidadeNegociacaoModulo.CriaRegistroVeiModalidadeNegociacao(registro);
                return Ok(String.Format("{0} inserido(a) com sucesso!", "Modalidade"));
            }

            catch (Exception exception)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(result.StatusCode ?? StatusCodes.Status500InternalServerError, result.Value);
            }
        }

        /// <summary>
        /// CodModalidadeOriginal is a long taken from the route, so it accepts values beyond the
        /// int range. It is sent to the module next to the edited body record.
        /// </summary>
        [AcceptVerbs("PUT")]
        [Route("AlteraRegistroVeiModalidadeNegociacao/{CodModalidadeOriginal}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<string> AlteraRegistroVeiModalidadeNegociacao([FromBody] VeiModalidadeNegociacaoModel registro, long CodModalidadeOriginal)
        {
            try
            {
                // The body record goes first and the route code second, the same order as the
                // accessory update.
                veiModalidadeNegociacaoModulo.AlteraRegistroVeiModalidadeNegociacao(registro, CodModalidadeOriginal);

                return Ok(String.Format("{0} alterado com sucesso!", "Modalidade"));
            }

            catch (Exception exception)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(result.StatusCode ?? StatusCodes.Status500InternalServerError, result.Value);
            }
        }

        /// <summary>
        /// Six segments. Besides the four negotiation keys, the row is picked by both Sequencia (an
        /// int) and CodModalidade (a long).
        /// </summary>
        [AcceptVerbs("DELETE")]
        [Route("ExcluiRegistroVeiModalidadeNegociacao/{Empresa}/{Revenda}/{Proposta}/{Negociacao}/{Sequencia}/{CodModalidade}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(ExceptionManager.BeltaroExceptionModel))]
        public ActionResult<string> ExcluiRegistroVeiModalidadeNegociacao(int Empresa, int Revenda, int Proposta, int Negociacao, int Sequencia, long CodModalidade)
        {
            try
            {
                // All six values reach the module unchanged. A value that fails to bind is
                // rejected with a 400 before this call.
                veiModalidadeNegociacaoModulo.ExcluiRegistroVeiModalidadeNegociacao(Empresa, Revenda, Proposta, Negociacao, Sequencia, CodModalidade);
                return Ok(String.Format("{0} excluído(s) com sucesso!", "Modalidade"));
            }
            catch (Exception exception)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(result.StatusCode ?? StatusCodes.Status500InternalServerError, result.Value);
            }
        }
        #endregion

    }
}
