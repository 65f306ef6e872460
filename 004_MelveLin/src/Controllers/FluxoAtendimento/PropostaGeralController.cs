/*
 * Routes the proposal screen's HTTP requests to business modules and turns their results into
 * responses. Under [ApiController], complex parameters are read from the JSON body and simple ones
 * such as empresa and revenda from route segments. Those values go unchanged to
 * PropostaGeralModulo, ManutencaoPropostaModulo, AprovacaoPropostaModulo, CancelarPropostaModulo,
 * VeiPropostaModulo or FuncoesGerais. Most actions send the module's value back inside 200 OK,
 * while three return a fixed or formatted message instead. Only the save action chains two calls:
 * it persists the proposal first and runs the CRM integration afterwards.
 */
using System;
using System.Collections.Generic;
using MelveLin.Application;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Models.VeiculoCompartilhado;
using MelveLin.DTO.Requests.VeiculoCompartilhado;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Infra.Atributos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Veiculo.Modulo;
using MelveLin.VeiculoCompartilhado.Modulo;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.FluxoAtendimento
{
    /// <summary>
    /// Proposal-screen endpoints under Faa/Proposta. Each action builds a fresh module object for
    /// its call, so no state carries over between requests. Most actions share one error shape: any
    /// exception is turned into a status code and a body by ExceptionManager. The actions at the
    /// end of the class rely on the custom HttpPostBeltaro/HttpGetBeltaro attributes instead and
    /// have no try/catch of their own.
    /// </summary>
    [Route("Faa/Proposta")]
    [ApiController]
    public partial class PropostaGeralController : MelveLinControllerBase<PropostaGeralController>
    {
        /// <summary>
        /// Created once per controller instance, and ASP.NET Core builds a new controller for each
        /// request by default, so the object is not shared between requests. Among the actions
        /// here, only UsuarioPossuiMenuFichaAvaliacao reads this field.
        /// </summary>
        readonly FuncoesGerais _funcoesGerais = new FuncoesGerais();

        /// <summary>
        /// The whole request arrives in the JSON body. Unlike the other PropostaGeralModulo calls,
        /// the module is constructed with the request's Empresa and Revenda and is then handed the
        /// same request again, so those two values reach it twice.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("RetornaParametrosProposta")]
        [ProducesResponseType(200, Type = typeof(RetornaParametrosPropostaResult))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<RetornaParametrosPropostaResult> RetornaParametrosProposta(RetornaParametrosPropostaRequest dados)
        {
            // The try wraps the constructor as well as the call. If dados were null, the exception
            // thrown at dados.Empresa would still end up in the catch below rather than escaping
            // the action.
            try
            {
                return Ok(new PropostaGeralModulo(dados.Empresa, dados.Revenda)
                    .RetornaParametrosProposta(dados)
                );
            }
            catch (Exception ex)
            {
                // Only the two fields StatusCode and Value of the translated error are used. The
                // other catch blocks of these actions repeat this exact pair of lines, so a change
                // to the error handling has to be copied into each of them.
                var retornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // A null StatusCode falls back to 500. For example, a translated StatusCode of 412
                // produces a 412 response with Value as the body, while null produces 500 with the
                // same Value.
                return StatusCode(retornoErro.StatusCode ?? 500, retornoErro.Value);
            }
        }

        /// <summary>
        /// Clients reach this action at GravarPropostaGeral, which comes from the Route attribute,
        /// not from the method name ManterPropostaGeral. Renaming the method therefore leaves the
        /// URL unchanged.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("GravarPropostaGeral")]
        [ProducesResponseType(200, Type = typeof(SalvarPropostaFaaResponse))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SalvarPropostaFaaResponse> ManterPropostaGeral(SalvarPropostaFaa dados)
        {
            try
            {
                // The integration object is created before the save but used only after it. If
                // this constructor throws, the request fails before anything is saved.
                var _integracaoCrmGMApplication = new IntegracaoCrmGM();
                // The save runs first. If it throws, the integration call below is never attempted
                // and the client receives the mapped error instead.
                var retorno = new ManutencaoPropostaModulo().ManterPropostaGeral(dados);

                // Chama a service de integração com o CRM GM após o update da função
                _integracaoCrmGMApplication.RealizaIntegracaoCrmGm(dados, 5);

                // retorno is sent only after the integration call has also returned. If
                // RealizaIntegracaoCrmGm throws, this result is dropped and the client gets the
                // error status even though the save already took place.
                return Ok(retorno);
            }
            catch (Exception ex)
            {
                var retornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retornoErro.StatusCode ?? 500, retornoErro.Value);
            }
        }

        /// <summary>
        /// All four keys travel as path segments. A segment that cannot parse as an int fails model
        /// binding, and [ApiController] then answers 400 before the body runs, so the catch never
        /// sees that case.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("RetornaValidacaoNegociacao/{empresa}/{revenda}/{proposta}/{negociacao}")]
        [ProducesResponseType(200, Type = typeof(bool))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<bool> RetornaValidacaoNegociacao(int empresa, int revenda, int proposta, int negociacao)
        {
            try
            {
                // The module's answer is returned exactly as it comes back, as the bool the
                // response type declares.
                var retorno = new ManutencaoPropostaModulo().RetornaValidacaoNegociacao(empresa, revenda, proposta, negociacao);

                return Ok(retorno);
            }
            catch (Exception ex)
            {
                var retornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retornoErro.StatusCode ?? 500, retornoErro.Value);
            }
        }

        /// <summary>
        /// The parameter type is written in full, as the AprovacaoPropostaModel nested model under
        /// the Veiculo models, so the binder reads the body into that exact type.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("EnviarParaAprovacaoGeral")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> EnviarParaAprovacao(MelveLin.DTO.Models.Veiculo.AprovacaoPropostaModel.EnviarParaAprovacaoModel Filtros)
        {
            try
            {
                // Nothing from this call is inspected. Any outcome other than an exception counts
                // as success, and the fixed approval message below is returned.
                new AprovacaoPropostaModulo().EnviarParaAprovacao(Filtros);

                return Ok("Proposta encaminhada para aprovação gerencial.");
            }
            catch (Exception ex)
            {
                var retornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retornoErro.StatusCode ?? 500, retornoErro.Value);
            }
        }

        /// <summary>
        /// AcceptVerbsAttribute is the full class name of the same attribute written as AcceptVerbs
        /// above. Both forms limit the action to POST.
        /// </summary>
        [AcceptVerbsAttribute("POST")]
        [Route("CancelarProposta")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> CancelarProposta(CancelarPropostaRequest Filtros)
        {
            try
            {
                var propostaCancelada = new CancelarPropostaModulo().CancelarProposta(Filtros);

                // The module's result is interpolated into the reply. For example, a returned 4512
                // gives "Proposta [4512] cancelada.", while a null result would leave the brackets
                // empty.
                return Ok($"Proposta [{propostaCancelada}] cancelada.");
            }
            catch (Exception ex)
            {
                var retornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retornoErro.StatusCode ?? 500, retornoErro.Value);
            }
        }

        [AcceptVerbsAttribute("POST")]
        [Route("ObterPropostaNegociacao")]
        [ProducesResponseType(200, Type = typeof(ReturnPropostaNegociacao))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ReturnPropostaNegociacao> ObterPropostaNegociacao(ObterPropostaNegociacaoModel dados)
        {
            try
            {
                // Unlike in RetornaParametrosProposta, nothing is passed to the
                // PropostaGeralModulo constructor here, so everything the lookup needs must travel
                // inside dados.
                var retorno = new PropostaGeralModulo().ObterPropostaNegociacao(dados);

                return Ok(retorno);
            }
            catch (Exception ex)
            {
                var retornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retornoErro.StatusCode ?? 500, retornoErro.Value);
            }
        }

        /// <summary>
        /// pFiltro is bound from the JSON body and empresa and revenda from the path. The module
        /// receives them in that order, followed by a literal false.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("SelRegistroVendedor/{empresa}/{revenda}")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroVendedor(SelRegistroPropostaGeral pFiltro, int empresa, int revenda)
        {
            try
            {
                var modulo = new PropostaGeralModulo();
                // The trailing false is fixed by this action. The other SelRegistro lookups below
                // pass the same literal in the same position.
                return Ok(modulo.SelRegistroVendedor(pFiltro, empresa, revenda, false));
            }
            catch (Exception ex)
            {
                var retornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retornoErro.StatusCode ?? 500, retornoErro.Value);
            }
        }

        /// <summary>
        /// This action has the same binding shape as SelRegistroVendedor: a body filter plus
        /// empresa and revenda from the path, handed on with false.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("SelRegistroTipoUsoVeiculo/{empresa}/{revenda}")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroTipoUsoVeiculo(SelRegistroPropostaGeral pFiltro, int empresa, int revenda)
        {
            try
            {
                var modulo = new PropostaGeralModulo();
                return Ok(modulo.SelRegistroTipoUsoVeiculo(pFiltro, empresa, revenda, false));
            }
            catch (Exception ex)
            {
                var retornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retornoErro.StatusCode ?? 500, retornoErro.Value);
            }
        }

        /// <summary>
        /// Department lookup with the same arguments as the vehicle-use lookup above. Only the
        /// module method differs, so both change together if the shared filter type changes.
        /// </summary>
        [AcceptVerbsAttribute("POST")]
        [Route("SelRegistroDepartamento/{empresa}/{revenda}")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroDepartamento(SelRegistroPropostaGeral pFiltro, int empresa, int revenda)
        {
            try
            {
                var modulo = new PropostaGeralModulo();
                return Ok(modulo.SelRegistroDepartamento(pFiltro, empresa, revenda, false));
            }
            catch (Exception ex)
            {
                var retornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retornoErro.StatusCode ?? 500, retornoErro.Value);
            }
        }

        /// <summary>
        /// The extra 412 and 503 ProducesResponseType entries only describe possible codes for API
        /// metadata. The real status still comes from the catch below, so any code that
        /// ExceptionManager yields can reach the client.
        /// </summary>
        [AcceptVerbsAttribute("POST")]
        [Route("SelRegistroMotivoCancelamento/{empresa}/{revenda}")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroMotivoCancelamento(SelRegistroPropostaGeral pFiltro, int empresa, int revenda)
        {
            try
            {
                var modulo = new PropostaGeralModulo();
                return Ok(modulo.SelRegistroMotivoCancelamento(pFiltro, empresa, revenda, false));
            }
            catch (Exception ex)
            {
                var retornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retornoErro.StatusCode ?? 500, retornoErro.Value);
            }
        }

        /// <summary>
        /// The module receives only pFiltro and empresa plus false, which is one key fewer than the
        /// neighbouring lookups.
        /// </summary>
        [AcceptVerbsAttribute("POST")]
        [Route("SelRegistroFormaContato/{empresa}/{revenda}")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroFormaContato(SelRegistroPropostaGeral pFiltro, int empresa)
        {
            try
            {
                var modulo = new PropostaGeralModulo();
                return Ok(modulo.SelRegistroFormaContato(pFiltro, empresa, false));
            }
            catch (Exception ex)
            {
                var retornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retornoErro.StatusCode ?? 500, retornoErro.Value);
            }
        }

        /// <summary>
        /// Vehicle lookup: the body filter, empresa and revenda from the path, and the literal
        /// false are passed through unchanged.
        /// </summary>
        [AcceptVerbsAttribute("POST")]
        [Route("SelRegistroVeiculo/{empresa}/{revenda}")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroVeiculo(SelRegistroPropostaGeral pFiltro, int empresa, int revenda)
        {
            try
            {
                var modulo = new PropostaGeralModulo();
                return Ok(modulo.SelRegistroVeiculo(pFiltro, empresa, revenda, false));
            }
            catch (Exception ex)
            {
                var retornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retornoErro.StatusCode ?? 500, retornoErro.Value);
            }
        }

        /// <summary>
        /// A POST that needs no body. cliente, taken from the path, is the only input and goes to
        /// the module's ClienteContato method, whose name differs from the route name
        /// GetClienteContato.
        /// </summary>
        [AcceptVerbsAttribute("POST")]
        [Route("GetClienteContato/{cliente}")]
        [ProducesResponseType(200, Type = typeof(ClienteContatoModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ClienteContatoModel> GetClienteContato(int cliente)
        {
            try
            {
                var modulo = new PropostaGeralModulo();
                return Ok(modulo.ClienteContato(cliente));
            }
            catch (Exception ex)
            {
                var retornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retornoErro.StatusCode ?? 500, retornoErro.Value);
            }
        }

        /// <summary>
        /// veiculo binds as a string, so any non-empty path segment is accepted and forwarded as
        /// text. Only empresa can fail int binding and trigger the automatic 400.
        /// </summary>
        [AcceptVerbsAttribute("GET")]
        [Route("AtualizaItensSerie/{empresa}/{veiculo}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AtualizaItensSerie(int empresa, string veiculo)
        {
            try
            {
                var modulo = new PropostaGeralModulo();
                return Ok(modulo.AtualizaItensSerie(empresa, veiculo));
            }
            catch (Exception ex)
            {
                var retornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retornoErro.StatusCode ?? 500, retornoErro.Value);
            }
        }

        /// <summary>
        /// The route placeholders and parameter names are capitalised here, unlike most actions.
        /// ASP.NET Core matches route values to parameters case-insensitively, so the casing has no
        /// effect on binding.
        /// </summary>
        [AcceptVerbsAttribute("GET")]
        [Route("RetornaVendedorUsuario/{Empresa}/{Revenda}/{Usuario}")]
        [ProducesResponseType(200, Type = typeof(RetornaVendedorUsuarioModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<RetornaVendedorUsuarioModel> RetornaVendedorUsuario(int Empresa, int Revenda, int Usuario)
        {
            try
            {
                var modulo = new PropostaGeralModulo();
                return Ok(modulo.RetornaVendedorUsuario(Empresa, Revenda, Usuario));
            }
            catch (Exception ex)
            {
                var retornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retornoErro.StatusCode ?? 500, retornoErro.Value);
            }
        }

        /// <summary>
        /// The lookup is keyed by empresa alone; this route has no revenda segment. The module call
        /// takes the body filter, empresa and false.
        /// </summary>
        [AcceptVerbsAttribute("POST")]
        [Route("SelRegistroModelo/{empresa}")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroModelo(SelRegistroPropostaGeral pFiltro, int empresa)
        {
            try
            {
                var modulo = new PropostaGeralModulo();
                return Ok(modulo.SelRegistroModelo(pFiltro, empresa, false));
            }
            catch (Exception ex)
            {
                var retornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retornoErro.StatusCode ?? 500, retornoErro.Value);
            }
        }

        /// <summary>
        /// The route has no values at all, so the module gets only the body filter and the literal
        /// false.
        /// </summary>
        [AcceptVerbsAttribute("POST")]
        [Route("SelRegistroCombustivel")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroCombustivel(SelRegistroPropostaGeral pFiltro)
        {
            try
            {
                var modulo = new PropostaGeralModulo();
                return Ok(modulo.SelRegistroCombustivel(pFiltro, false));
            }
            catch (Exception ex)
            {
                var retornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retornoErro.StatusCode ?? 500, retornoErro.Value);
            }
        }

        /// <summary>
        /// This lookup uses its own filter type, SelRegistroConsultaPedidosModel, instead of the
        /// SelRegistroPropostaGeral shared by the lookups above. Any keys it needs therefore have
        /// to be inside that body.
        /// </summary>
        [AcceptVerbsAttribute("POST")]
        [Route("SelRegistroConsultaPedidos")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroConsultaPedidos(SelRegistroConsultaPedidosModel pFiltro)
        {
            try
            {
                var modulo = new PropostaGeralModulo();
                return Ok(modulo.SelRegistroConsultaPedidos(pFiltro, false));
            }
            catch (Exception ex)
            {
                var retornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retornoErro.StatusCode ?? 500, retornoErro.Value);
            }
        }

        /// <summary>
        /// Segment lookup keyed only by empresa from the path, in the same shape as
        /// SelRegistroModelo.
        /// </summary>
        [AcceptVerbsAttribute("POST")]
        [Route("SelRegistroSegmento/{empresa}")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroSegmento(SelRegistroPropostaGeral pFiltro, int empresa)
        {
            try
            {
                var modulo = new PropostaGeralModulo();
                return Ok(modulo.SelRegistroSegmento(pFiltro, empresa, false));
            }
            catch (Exception ex)
            {
                var retornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retornoErro.StatusCode ?? 500, retornoErro.Value);
            }
        }

        /// <summary>
        /// Clients call the route ClickObservacaoPadrao, while the method is named
        /// GetObservacaoPadrao. The module's list is returned without filtering or reordering.
        /// </summary>
        [AcceptVerbsAttribute("GET")]
        [Route("ClickObservacaoPadrao/{empresa}/{revenda}")]
        [ProducesResponseType(200, Type = typeof(List<ObservacaoPadraoModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ObservacaoPadraoModel>> GetObservacaoPadrao(int empresa, int revenda)
        {
            try
            {
                var modulo = new PropostaGeralModulo();
                return Ok(modulo.GetObservacaoPadrao(empresa, revenda));
            }
            catch (Exception ex)
            {
                var retornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retornoErro.StatusCode ?? 500, retornoErro.Value);
            }
        }

        /// <summary>
        /// Declared as POST, yet empresa from the path is the only input; no body parameter is
        /// bound.
        /// </summary>
        [AcceptVerbsAttribute("POST")]
        [Route("GetCategoria/{empresa}")]
        [ProducesResponseType(200, Type = typeof(List<GetCategoriaModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<GetCategoriaModel>> GetCategoria(int empresa)
        {
            try
            {
                var modulo = new PropostaGeralModulo();
                return Ok(modulo.GetCategoria(empresa));
            }
            catch (Exception ex)
            {
                var retornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retornoErro.StatusCode ?? 500, retornoErro.Value);
            }
        }

        /// <summary>
        /// Same shape as GetCategoria: a POST whose only input is empresa from the path, with the
        /// module's list returned as is.
        /// </summary>
        [AcceptVerbsAttribute("POST")]
        [Route("GetCor/{empresa}")]
        [ProducesResponseType(200, Type = typeof(List<GetCorModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<GetCorModel>> GetCor(int empresa)
        {
            try
            {
                var modulo = new PropostaGeralModulo();
                return Ok(modulo.GetCor(empresa));
            }
            catch (Exception ex)
            {
                var retornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retornoErro.StatusCode ?? 500, retornoErro.Value);
            }
        }

        /// <summary>
        /// The whole query comes in an InputCodigoDescricaoModel body, and the module's list of
        /// ReturnCodigoDescricaoModel is returned unchanged.
        /// </summary>
        [AcceptVerbsAttribute("POST")]
        [Route("GetCodigoDescricao")]
        [ProducesResponseType(200, Type = typeof(List<ReturnCodigoDescricaoModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ReturnCodigoDescricaoModel>> GetCodigoDescricao(InputCodigoDescricaoModel dados)
        {
            try
            {
                var modulo = new PropostaGeralModulo();
                return Ok(modulo.GetCodigoDescricao(dados));
            }
            catch (Exception ex)
            {
                var retornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retornoErro.StatusCode ?? 500, retornoErro.Value);
            }
        }

        /// <summary>
        /// Served as RetornaCodigoDescricaoUnico, while the action and module method are named
        /// RetornaCodigoDescricao. It reads a RequestCodigoDescricao body rather than the
        /// InputCodigoDescricaoModel used by GetCodigoDescricao, although both return the same item
        /// type.
        /// </summary>
        [AcceptVerbsAttribute("POST")]
        [Route("RetornaCodigoDescricaoUnico")]
        [ProducesResponseType(200, Type = typeof(List<ReturnCodigoDescricaoModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ReturnCodigoDescricaoModel>> RetornaCodigoDescricao(RequestCodigoDescricao request)
        {
            try
            {
                var modulo = new PropostaGeralModulo();
                return Ok(modulo.RetornaCodigoDescricao(request));
            }
            catch (Exception ex)
            {
                var retornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retornoErro.StatusCode ?? 500, retornoErro.Value);
            }
        }

        /// <summary>
        /// Modelo binds as a string segment, while Empresa and Opcional must parse as int. A
        /// non-numeric Opcional, for example "abc", fails binding and yields 400 before the module
        /// is reached.
        /// </summary>
        [AcceptVerbsAttribute("POST")]
        [Route("GetConteudo/{Empresa}/{Modelo}/{Opcional}")]
        [ProducesResponseType(200, Type = typeof(List<ReturnConteudoModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ReturnConteudoModel>> GetConteudo(int Empresa, string Modelo, int Opcional)
        {
            try
            {
                var modulo = new PropostaGeralModulo();
                return Ok(modulo.GetConteudo(Empresa, Modelo, Opcional));
            }
            catch (Exception ex)
            {
                var retornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retornoErro.StatusCode ?? 500, retornoErro.Value);
            }
        }

        /// <summary>
        /// proposta binds as long here, but RetornaValidacaoNegociacao binds its proposta as int. A
        /// number above the int range, such as 3000000000, is accepted only by this action.
        /// </summary>
        [AcceptVerbsAttribute("GET")]
        [Route("GetAvaliacao/{empresa}/{revenda}/{proposta}")]
        [ProducesResponseType(200, Type = typeof(List<PropostaAvaliacaoModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<PropostaAvaliacaoModel>> GetAvaliacao(int empresa, int revenda, long proposta)
        {
            try
            {
                var modulo = new PropostaGeralModulo();
                return Ok(modulo.GetAvaliacao(empresa, revenda, proposta));
            }
            catch (Exception ex)
            {
                var retornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retornoErro.StatusCode ?? 500, retornoErro.Value);
            }
        }

        /// <summary>
        /// This action reads from both sources: dados from the JSON body and usuario from the path.
        /// They are passed to the module in that order.
        /// </summary>
        [AcceptVerbsAttribute("POST")]
        [Route("GetBonus/{usuario}")]
        [ProducesResponseType(200, Type = typeof(List<ReturnBonusModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ReturnBonusModel>> GetBonus(InputBonusModel dados, int usuario)
        {
            try
            {
                var modulo = new PropostaGeralModulo();
                return Ok(modulo.GetBonus(dados, usuario));
            }
            catch (Exception ex)
            {
                var retornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retornoErro.StatusCode ?? 500, retornoErro.Value);
            }
        }

        /// <summary>
        /// A body-only request; the module's list of ReturnBonusOpcionaisModel is returned
        /// unchanged.
        /// </summary>
        [AcceptVerbsAttribute("POST")]
        [Route("GetBonusOpcionais")]
        [ProducesResponseType(200, Type = typeof(List<ReturnBonusOpcionaisModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ReturnBonusOpcionaisModel>> GetBonusOpcionais(InputBonusOpcionaisModel dados)
        {
            try
            {
                var modulo = new PropostaGeralModulo();
                return Ok(modulo.GetBonusOpcionais(dados));
            }
            catch (Exception ex)
            {
                var retornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retornoErro.StatusCode ?? 500, retornoErro.Value);
            }
        }

        /// <summary>
        /// Takes no input. The route is the bare TipoVenda segment, and GetTipoVenda is called with
        /// no arguments.
        /// </summary>
        [AcceptVerbsAttribute("GET")]
        [Route("TipoVenda")]
        [ProducesResponseType(200, Type = typeof(List<TipoVendaProposta>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<TipoVendaProposta>> TipoVenda()
        {
            try
            {
                var modulo = new PropostaGeralModulo();
                return Ok(modulo.GetTipoVenda());
            }
            catch (Exception ex)
            {
                var retornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retornoErro.StatusCode ?? 500, retornoErro.Value);
            }
        }

        /// <summary>
        /// This lookup passes true as its trailing argument, while the SelRegistro lookups above
        /// pass false. Copying one of those actions as a template would silently change that flag.
        /// </summary>
        [AcceptVerbsAttribute("POST")]
        [Route("ClickSelRegistroSelecionarOpcionais")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> ClickSelRegistroSelecionarOpcionais(SelRegistroSelecionarOpcionaisModel pFiltro)
        {
            try
            {
                var modulo = new PropostaGeralModulo();
                return Ok(modulo.ClickSelRegistroSelecionarOpcionais(pFiltro, true));
            }
            catch (Exception ex)
            {
                var retornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retornoErro.StatusCode ?? 500, retornoErro.Value);
            }
        }

        /// <summary>
        /// The result of the module call is not used. The fixed success text is returned whenever
        /// the call does not throw, so the message does not by itself confirm that a matching
        /// Avaliacao existed.
        /// </summary>
        [AcceptVerbsAttribute("POST")]
        [Route("ClickExcluirAvaliacao/{empresa}/{revenda}/{Avaliacao}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ClickExcluirAvaliacao(int empresa, int revenda, int Avaliacao)
        {
            try
            {
                var modulo = new PropostaGeralModulo();
                modulo.ClickExcluirAvaliacao(empresa, revenda, Avaliacao);

                return Ok("item excluido com sucesso");
            }
            catch (Exception ex)
            {
                var retornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retornoErro.StatusCode ?? 500, retornoErro.Value);
            }
        }

        [AcceptVerbsAttribute("POST")]
        [Route("ConsultaTransacaoICMSDesonerado")]
        [ProducesResponseType(200, Type = typeof(List<ConsultaTransacaoICMSDesoneradoResult>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ConsultaTransacaoICMSDesoneradoResult>> ConsultaTransacaoICMSDesonerado(ConsultaTransacaoICMSDesoneradoRequest request)
        {
            try
            {

                // The request body is handed to ManutencaoPropostaModulo, and the list it returns
                // is sent back unchanged.
                var modulo = new ManutencaoPropostaModulo();

                return Ok(modulo.ConsultaTransacaoICMSDesonerado(request));
            }
            catch (Exception ex)
            {
                var retornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retornoErro.StatusCode ?? 500, retornoErro.Value);
            }
        }

        /// <summary>
        /// novoUsado binds as a char from a path segment. A segment of exactly one character binds,
        /// while a longer one such as "NU" fails conversion and gets the automatic 400 response.
        /// </summary>
        [AcceptVerbsAttribute("GET")]
        [Route("HabilitaBotaoTransacao/{empresa}/{revenda}/{cliente}/{novoUsado}")]
        [ProducesResponseType(200, Type = typeof(bool))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<bool> HabilitaBotaoTransacao(int empresa, int revenda, long cliente, char novoUsado)
        {
            try
            {
                var modulo = new ManutencaoPropostaModulo();
                var retorno = modulo.HabilitaBotaoTransacao(empresa, revenda, cliente, novoUsado);

                return Ok(retorno);
            }
            catch (Exception ex)
            {
                var retornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retornoErro.StatusCode ?? 500, retornoErro.Value);
            }
        }

        [AcceptVerbsAttribute("POST")]
        [Route("CarregarBancoVW")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<CarregarBancoVWResult> CarregarBancoVW(CarregarBancoVWRequest request)
        {
            try
            {
                // The request comes from the body, and the module's CarregarBancoVWResult is
                // wrapped in 200 OK as returned.
                var modulo = new ManutencaoPropostaModulo();
                return Ok(modulo.CarregarBancoVW(request));
            }
            catch (Exception ex)
            {
                var retornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retornoErro.StatusCode ?? 500, retornoErro.Value);
            }
        }

        [AcceptVerbsAttribute("POST")]
        [Route("RetornaPermissoesUsuario/")]
        [ProducesResponseType(200, Type = typeof(List<RetornaPermissoesUsuario>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<RetornaPermissoesUsuario>> RetornaPermissoesUsuario(RetornaPermissoesUsuarioRequest request)
        {
            try
            {
                // Builds its own FuncoesGerais instead of reading the _funcoesGerais field. Either
                // way the object lives only for this request.
                var retorno = new FuncoesGerais().RetornaPermissoesUsuario(request);

                return Ok(retorno);
            }
            catch (Exception ex)
            {
                var retornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retornoErro.StatusCode ?? 500, retornoErro.Value);
            }
        }

        /// <summary>
        /// The route name PermissaoFuncaoUsuario maps to the method ValidaFuncaoUsuario. The result
        /// type is written in full under the VeiculoCompartilhado models.
        /// </summary>
        [AcceptVerbsAttribute("GET")]
        [Route("PermissaoFuncaoUsuario/{usuario}")]
        [ProducesResponseType(200, Type = typeof(List<DTO.Models.VeiculoCompartilhado.RetornoPermissaoUsuario>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<DTO.Models.VeiculoCompartilhado.RetornoPermissaoUsuario>> ValidaFuncaoUsuario(int usuario)
        {
            try
            {
                var retorno = new ManutencaoPropostaModulo().ValidaFuncaoUsuario(usuario);
                return Ok(retorno);
            }
            catch (Exception ex)
            {
                var retornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retornoErro.StatusCode ?? 500, retornoErro.Value);
            }
        }

        /// <summary>
        /// The observation text travels as one path segment of a GET, so callers must
        /// percent-encode it. An unencoded '/' inside the text would split it into extra segments,
        /// and this route would then not match.
        /// </summary>
        [AcceptVerbsAttribute("GET")]
        [Route("SalvaObservacao/{empresa}/{revenda}/{proposta}/{observacao}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> SalvaObservacoes(int empresa, int revenda, int proposta, string observacao)
        {
            try
            {
                var modulo = new ManutencaoPropostaModulo();
                return Ok(modulo.SalvaObservacoes(empresa, revenda, proposta, observacao));
            }
            catch (Exception ex)
            {
                var retornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retornoErro.StatusCode ?? 500, retornoErro.Value);
            }
        }

        /// <summary>
        /// Served as BotaoTransacao but calls the module's TransacaoClick. The body is the Veiculo
        /// SelRegistroTransacaoRequest, and the result is a SelRegistroListaFixa of
        /// RetornoModalTransacao, returned unchanged.
        /// </summary>
        [AcceptVerbsAttribute("POST")]
        [Route("BotaoTransacao")]
        [ProducesResponseType(200, Type = typeof(SelRegistroListaFixa<MelveLin.DTO.Models.Veiculo.RetornoModalTransacao>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistroListaFixa<MelveLin.DTO.Models.Veiculo.RetornoModalTransacao>> BotaoTransacao(MelveLin.DTO.Models.Veiculo.SelRegistroTransacaoRequest request)
        {
            try
            {
                var retorno = new ManutencaoPropostaModulo().TransacaoClick(request);

                return Ok(retorno);
            }
            catch (Exception ex)
            {
                var retornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retornoErro.StatusCode ?? 500, retornoErro.Value);
            }
        }

        /// <summary>
        /// Both flags come from the path and bind through bool parsing. "true" and "False" bind in
        /// any letter case, while "1" or "yes" fail and produce 400 before the module runs.
        /// </summary>
        [AcceptVerbsAttribute("POST")]
        [Route("CalculaValorICMSST/{perguntaSimNaoConsideraIcms}/{perguntaSimNaoModal}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> CalculaValorICMSST(MelveLin.DTO.Models.Veiculo.CalculaValorICMST request, bool perguntaSimNaoConsideraIcms, bool perguntaSimNaoModal)
        {
            try
            {
                var retorno = new ManutencaoPropostaModulo().CalculaValorICMSST(request, perguntaSimNaoConsideraIcms, perguntaSimNaoModal);

                return Ok(retorno);
            }
            catch (Exception ex)
            {
                var retornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retornoErro.StatusCode ?? 500, retornoErro.Value);
            }
        }

        [AcceptVerbsAttribute("GET")]
        [Route("UsuarioPossuiMenuFichaAvaliacao/{empresa}/{revenda}/{usuario}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<bool> UsuarioPossuiMenuFichaAvaliacao(int empresa, int revenda, int usuario)
        {
            try
            {
                // The first argument is a fixed code; only empresa, revenda and usuario vary per
                // request. Whatever PermissaoMenu returns becomes the 200 body.
                return Ok(_funcoesGerais.PermissaoMenu(91360, empresa, revenda, usuario));
            }
            catch (Exception ex)
            {
                var retornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retornoErro.StatusCode ?? 500, retornoErro.Value);
            }
        }

        /// <summary>
        /// No try/catch here. Any exception thrown by the module leaves this method unhandled, and
        /// its mapping to 412 or 503 depends on the HttpPostBeltaro attribute, not on
        /// ExceptionManager.
        /// </summary>
        [HttpPostBeltaro("EnvioAnalise", 412, 503)]
        public ActionResult<RetornoIntegracaoModel> EnvioAnalise(EnvioAnaliseRequestModel request)
        {
            var retorno = new ManutencaoPropostaModulo().EnvioAnalise(request);

            return Ok(retorno);
        }

        /// <summary>
        /// The name given to the attribute, ReservarVeiculoAnalise, differs from the method name
        /// ReservaVeiculo. The string from the module is wrapped in 200 OK unchanged.
        /// </summary>
        [HttpPostBeltaro("ReservarVeiculoAnalise", 412, 503)]
        public ActionResult<string> ReservaVeiculo(ReservarVeiculoRequestModel request)
        {
            var retorno = new ManutencaoPropostaModulo().ReservaVeiculo(request);

            return Ok(retorno);
        }

        /// <summary>
        /// Of the attribute-based actions, only this one and SelRegistroPropostasDuplicadas call
        /// PropostaGeralModulo. The rest use ManutencaoPropostaModulo or VeiPropostaModulo.
        /// </summary>
        [HttpPostBeltaro("InicializaAnaliseCadastral", 412, 503)]
        public ActionResult<InicializaAnaliseCadastralModel> InicializaAnaliseCadastral(AnaliseCadastralRequestModel request)
        {
            var retorno = new PropostaGeralModulo().InicializaAnaliseCadastral(request);

            return Ok(retorno);
        }

        /// <summary>
        /// Takes EnvioAnaliseBaseModel rather than the EnvioAnaliseRequestModel that EnvioAnalise
        /// reads, and returns the module's string as is.
        /// </summary>
        [HttpPostBeltaro("ResetFandi", 412, 503)]
        public ActionResult<string> ResetFandi(EnvioAnaliseBaseModel request)
        {
            var retorno = new ManutencaoPropostaModulo().ResetFandi(request);

            return Ok(retorno);
        }

        /// <summary>
        /// Unlike the four HttpPostBeltaro actions above, this one passes no 412 or 503 codes to
        /// the attribute. The module call also has no trailing flag, unlike the other SelRegistro
        /// lookups.
        /// </summary>
        [HttpPostBeltaro("SelRegistroPropostasDuplicadas")]
        public ActionResult<SelRegistro> SelRegistroPropostasDuplicadas(SelRegistroPropostasDuplicadas pFiltro)
        {
            var retorno = new PropostaGeralModulo().SelRegistroPropostasDuplicadas(pFiltro);

            return Ok(retorno);
        }

        /// <summary>
        /// contato is typed long. The placeholder names in the attribute, empresa, revenda and
        /// contato, match the parameter names one for one, and the int from VeiPropostaModulo
        /// becomes the body.
        /// </summary>
        [HttpGetBeltaro("QuantidadePropostasPorContato/{empresa}/{revenda}/{contato}")]
        public ActionResult<int> QuantidadePropostasPorContato(int empresa, int revenda, long contato)
        {
            var retorno = new VeiPropostaModulo().QuantidadePropostasPorContato(empresa, revenda, contato);

            return Ok(retorno);
        }

        /// <summary>
        /// proposta is typed int here but long in GetAvaliacao. The module receives empresa,
        /// revenda and proposta in the same order as the placeholders.
        /// </summary>
        [HttpGetBeltaro("BuscaDadosPropostaVeiculo/{empresa}/{revenda}/{proposta}")]
        public ActionResult<DTO.Models.Veiculo.DadosPropostaClienteVeiculo> BuscaDadosPropostaVeiculo(int empresa, int revenda, int proposta)
        {
            var retorno = new VeiPropostaModulo().BuscaDadosPropostaVeiculo(empresa, revenda, proposta);

            return Ok(retorno);
        }
    }
}
