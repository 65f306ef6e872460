/*
 * Exposes the RENNOTIA parameter screen as HTTP endpoints under the path in Rota, and every action
 * follows one pattern: it calls one module or service method with the bound input and returns that
 * method's result with 200. The groups are screen setup and record update, lookup lists
 * (SelRegistro) for the screen's pickers, Xentry process control, log-entry switches for the OS
 * and MBVC integrations, and the CRM integrations. Each CRM integration has a run action plus a
 * pair of actions that read and save its schedule through RennotiaAgendaService. The controller
 * keeps no state between calls: its only field is the Rota constant, and each action creates its
 * own module or service object or calls a static one. Every action catches its own exceptions and
 * turns them into a status code and body through ExceptionManager, falling back to 500 when no
 * code is given. GetComboCodigoTributacao is the one exception to this and answers 400 through
 * Conexao.
 */
using MelveLin.Data;
using MelveLin.DTO;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Requests.Geral;
using MelveLin.DTO.Requests.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Fabrica.RENNOTIA.Modulo;
using MelveLin.Fabrica.Scania.Modulos;
using MelveLin.Geral.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Interfaces;
using MelveLin.Modulos.Faturamento;
using MelveLin.Oficina.Modulo;
using MelveLin.SisLog.Modulo;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Veiculo;
using Microsoft.ApplicationInsights;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Application.Fabrica.RENNOTIA.Services;
using MelveLin.CRM.Modulo;
using Microsoft.ApplicationInsights.Channel;
using MelveLin.VeiculoCompartilhado.Modulo;
using Newtonsoft.Json;

namespace MelveLin.Controllers.Fabrica.RENNOTIA
{
    /// <summary>
    /// Controllee parâmetros do BeltaroRENNOTIA
    /// </summary>
    [Route(Rota)]
    [ApiController]
    public class RennotiaParametroController : ControllerBase
    {
        /// <summary>
        /// Rota feeds the class-level Route attribute, so each action's template is appended to it.
        /// For example, ImportarLeads answers at Fabrica.RENNOTIA/RennotiaParametro/ImportarLeads.
        /// Renaming this constant moves every endpoint in the class at once, and callers using the
        /// old paths will find no match. It has to stay const because attribute arguments must be
        /// compile-time values.
        /// </summary>
        private const string Rota = "Fabrica.RENNOTIA/RennotiaParametro";
        /// <summary>
        /// Retorna informações da tela de parâmetros da RENNOTIA
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [HttpPost("InicializaTelaParametrosRENNOTIA")]
        [ProducesResponseType(typeof(InicializaTelaRennotiaParametrosResult), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<InicializaTelaRennotiaParametrosResult> InicializaTelaParametrosRENNOTIA(InicializaTelaRennotiaParametrosRequest request)
        {
            // The try covers both building RENNOTIAParametroModulo and calling it, so a failure in
            // either step reaches the same catch. Because the class carries ApiController and the
            // request is a complex type, it is bound from the JSON body of the POST.
            try
            {
                // A new module is built for every call and dropped when the action returns.
                // Nothing is cached on the controller, so no state carries from one request to the
                // next through this class.
                var modulo = new RENNOTIAParametroModulo();
                // The module's result is handed to Ok without inspection. The screen therefore
                // receives exactly what InicializaTelaParametrosRENNOTIA builds, serialized as the
                // declared InicializaTelaRennotiaParametrosResult.
                var result = modulo.InicializaTelaParametrosRENNOTIA(request);
                return Ok(result);
            }
            catch (Exception e)
            {
                // RetornaMensagemDeErro turns the caught exception into an object whose StatusCode
                // and Value become the response. The doubled name is needed because the first
                // ExceptionManager resolves to the MelveLin.ExceptionManager namespace and the
                // second to the type inside it.
                var mensagemDeErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                // StatusCode is nullable, and 500 is used only when it is null. For example, a
                // mapped StatusCode of 412 yields a 412 response carrying Value, while a plain
                // unmapped exception with a null code yields 500 with the same Value body.
                return StatusCode(mensagemDeErro.StatusCode ?? 500, mensagemDeErro.Value);
            }
        }

        /// <summary>
        /// Alterar registro na tabela RENNOTIAParametros
        /// </summary>
        /// <param name="Registro"></param>
        /// <returns></returns>
        [AcceptVerbs("PUT")]
        [Route("AlteraRegistroRENNOTIAParametros")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> AlteraRegistroRennotiaParametro(RennotiaParametroEstruturaUpdateModel Registro)
        {
            // The body is a RennotiaParametroEstruturaUpdateModel, bound from JSON because of
            // ApiController inference. The action is reached with PUT at the
            // AlteraRegistroRennotiaParametros template.
            try
            {
                // This is the same module type that serves InicializaTelaParametrosRENNOTIA. Here
                // it is built again per request rather than shared.
                var modulo = new RENNOTIAParametroModulo();
                // The wrapper is split into its two parts: the new field values and the key that
                // identifies the row. If Registro arrives null, reading NovosDadosRegistro throws
                // inside the try, so the caller gets the catch-path response instead of an
                // unhandled error.
                var result = modulo.AlteraRegistroRennotiaParametro(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro);
                // The string returned by the module goes out as the 200 body. The declared 412
                // response can only come from the catch block, because the try path returns only
                // Ok.
                return Ok(result);
            }
            catch (Exception e)
            {
                // The catch here is the only way the declared 412 status can reach the caller.
                // That status must come from the StatusCode that RetornaMensagemDeErro assigns to
                // the exception.
                var mensagemDeErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(mensagemDeErro.StatusCode ?? 500, mensagemDeErro.Value);
            }
        }

        /// <summary>
        /// SelRegistro da tabela FatTipoTransacao de acordo com os parametros da RENNOTIA
        /// </summary>
        /// <param name="selecionados"></param>
        /// <param name="multiplaEscolha"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        [Route("SelRegistroTipoTransacaoRENNOTIAParametros")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelRegistroTipoTransacaoRennotiaParametros(string selecionados, bool multiplaEscolha)
        {
            // Both selecionados and multiplaEscolha are simple types that are not in the route, so
            // ApiController binds them from the query string. This POST therefore reads no body.
            try
            {
                // FatTipoTransacaoModulo is called statically, so no module instance is created.
                // The two query values are passed on unchanged, and any parsing of selecionados
                // happens inside that method.
                var result = FatTipoTransacaoModulo.SelRegistroTipoTransacaoRennotiaParametros(selecionados, multiplaEscolha);
                // The SelRegistro built by the module is serialized as returned. No execute call
                // is made on it here, unlike the category and contact lookups further down.
                return Ok(result);
            }
            catch (Exception e)
            {
                var mensagemDeErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(mensagemDeErro.StatusCode ?? 500, mensagemDeErro.Value);
            }
        }

        /// <summary>
        /// SelRegistro das Vias de Transporte
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        [Route("SelRegistroViasTransporte")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(string), 400)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelRegistroViasTransporte(FatViaTransporteSelRegistro request)
        {
            // The filter is a FatViaTransporteSelRegistro taken from the JSON body. This is the
            // only input the caller controls for this lookup.
            try
            {
                // This lookup is served by the general FatViaTransporteModulo, which lives outside
                // the RENNOTIA-specific module.
                var modulo = new FatViaTransporteModulo();
                // The second argument is a fixed 0, which callers of this endpoint cannot change.
                // Any other value would have to be passed by a different endpoint or a code
                // change.
                var result = modulo.ObterSelRegistro(request, 0);
                // The SelRegistro is returned as the module produced it. No execute call is made
                // at this layer.
                return Ok(result);
            }
            catch (Exception e)
            {
                var mensagemDeErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(mensagemDeErro.StatusCode ?? 500, mensagemDeErro.Value);
            }
        }

        /// <summary>
        /// Obtem a lista de Codigo de tributação paraexibir no combo da tela de parametros
        /// </summary>
        /// <returns>Lista de Codigo de tributação paraexibir no combo Codigo de tributação</returns>
        [HttpGet("GetComboCodigoTributacao/{empresa}")]
        [ProducesResponseType(typeof(List<ComboGerCodigoTributacao>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<ComboGerCodigoTributacao>> GetComboCodigoTributacao(int empresa)
        {
            // The empresa route segment is bound to an int from the URL. For example,
            // GetComboCodigoTributacao/7 reaches this action with empresa set to 7.
            try
            {
                // GerCodigoTributacaoModulo is built inline and its combo list is returned
                // directly. The list is typed as ComboGerCodigoTributacao items for the screen's
                // drop-down.
                return Ok(new GerCodigoTributacaoModulo().GetComboGerCodigoTributacao(empresa));
            }
            catch (Exception e)
            {
                // Unlike the rest of the class, this catch builds its body through
                // Conexao.GetInstance().RetornaMensagemUsuario, not ExceptionManager. The body is
                // whatever that call returns for the exception.
                var result = Conexao.GetInstance().RetornaMensagemUsuario(e, "");
                // The status is a fixed 400 for any exception thrown here. No status from the
                // exception mapping is consulted, so this endpoint never answers 500 through this
                // path.
                return StatusCode(400, result);
            }
        }
        /// <summary>
        /// SelRegistro da tabela GerObservacaoPadrao de acordo com os parametros da RENNOTIA
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        [Route("SelRegistroObservacaoPadraoRennotiaParametros")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelRegistroObservacaoPadraoRennotiaParametros(GerObservacaoPadraoSelRegistro request)
        {
            // The GerObservacaoPadraoSelRegistro filter comes from the JSON body. The action is
            // reached by POST at SelRegistroObservacaoPadraoRennotiaParametros.
            try
            {
                // A throwaway GerObservacaoPadraoModulo instance does the selection. The filter is
                // passed to it untouched.
                var result = new GerObservacaoPadraoModulo().SelRegistroObservacaoPadrao(request);
                // The SelRegistro goes back unmodified, and this action adds no extra filtering
                // specific to RENNOTIA.
                return Ok(result);
            }
            catch (Exception e)
            {
                var mensagemDeErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(mensagemDeErro.StatusCode ?? 500, mensagemDeErro.Value);
            }
        }

        /// <summary>
        /// SelRegistro da tabela FatCondicaoPagamento
        /// </summary>
        /// <param name="filtro"></param>
        /// <returns></returns>
        [HttpPost("SelRegistroCondicaoPagamentoRennotiaParametros")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelRegistroCondicaoPagamentoRennotiaParametros(FatCondicaoPagamento filtro)
        {
            // The filter is a FatCondicaoPagamento instance read from the JSON body. The same type
            // also supplies the static selection method on the next line.
            try
            {
                // The static SelRegistroFatCondicaoPagamento is called with the body filter and a
                // fixed 2. The caller only controls the filter.
                var result = FatCondicaoPagamento.SelRegistroFatCondicaoPagamento(filtro, 2);
                // The SelRegistro is sent back as produced. No execute call is made here.
                return Ok(result);
            }
            catch (Exception e)
            {
                var mensagemDeErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(mensagemDeErro.StatusCode ?? 500, mensagemDeErro.Value);
            }
        }

        /// <summary>
        /// SelRegistro da tipo servico reparo da tela de parâmetros da RENNOTIA
        /// </summary>
        /// <param name="filtro"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        [Route("ObterSelRegistroOfiTipoServicoReparoRennotiaParametros")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> ObterSelRegistroOfiTipoServicoReparoRennotiaParametros(SelRegistroOfiTipoServicoRequest filtro)
        {
            // The filter type is SelRegistroOfiTipoServicoRequest, bound from the body of the
            // POST.
            try
            {
                // The literal true is fixed for this endpoint, so every call from the parameter
                // screen uses the same mode of SelRegistroOfiTipoServico.
                var ofiTipoServico = new OfiTipoServicoModulo().SelRegistroOfiTipoServico(filtro, true);
                // The variable holds the SelRegistro returned by the service-type module, and it
                // is returned as is.
                return Ok(ofiTipoServico);
            }
            catch (Exception e)
            {
                var mensagemDeErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(mensagemDeErro.StatusCode ?? 500, mensagemDeErro.Value);
            }
        }

        /// <summary>
        /// Retorna lista fixa da classificação 
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("ObterListaClassificacaoXentry")]
        [ProducesResponseType(typeof(List<RetornaClassificacaoFixa>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<RetornaClassificacaoFixa>> RetornaListaFixaClassificacaoRENNOTIAXentry()
        {
            // This GET takes no input. The list comes from a static method, so every call returns
            // whatever that method builds.
            try
            {
                // RennotiaProcessoXentryModulo is used statically here, even though the Xentry
                // actions below create instances of the same type.
                var eventos = RennotiaProcessoXentryModulo.RetornaListaFixaClassificacaoRennotiaXentry();
                // The list of RetornaClassificacaoFixa items is serialized directly. The local is
                // named eventos, but it holds that classification list.
                return Ok(eventos);
            }
            catch (Exception e)
            {
                var mensagemDeErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(mensagemDeErro.StatusCode ?? 500, mensagemDeErro.Value);
            }           
        }

        /// <summary>
        /// SelRegistro da tabela CST
        /// </summary>
        /// <param name="selecionados"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        [Route("SelregistroCSTMBB")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> RetornaCstRennotiaParametros(string selecionados)
        {
            // The route template is SelregistroCSTMBB, with that casing. The method name differs
            // from the template, so clients must call the template path.
            try
            {
                // selecionados is a plain string taken from the query. Its format is whatever
                // RetornaCstRennotiaParametros parses.
                var result = GerRevendaModulo.RetornaCstRennotiaParametros(selecionados);
                // The CST SelRegistro from GerRevendaModulo is returned unchanged with 200.
                return Ok(result);
            }
            catch (Exception e)
            {
                var mensagemDeErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(mensagemDeErro.StatusCode ?? 500, mensagemDeErro.Value);
            }
        }

        /// <summary>
        /// SelRegistro de mão de obra
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        [Route("SelRegistroMaoDeObra")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelRegistroMaoDeObra(OfiMaoDeObraBuscaSelRegistro request)
        {
            // The OfiMaoDeObraBuscaSelRegistro filter is bound from the JSON body.
            try
            {
                // SelRegistroBuscaMaoDeObra receives a fixed false alongside the filter, so this
                // screen always calls it in that mode.
                var result = new OfiMaoDeObraModulo().SelRegistroBuscaMaoDeObra(request, false);
                // The labor SelRegistro is returned as produced. Execution, if any, is left to the
                // module or the consumer.
                return Ok(result);
            }
            catch (Exception e)
            {
                var mensagemDeErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(mensagemDeErro.StatusCode ?? 500, mensagemDeErro.Value);
            }
        }

        /// <summary>
        /// Retorna lista fixa de Recursos Financeiros da MBC
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("RetornaListaFixaRecursosFinanceirosRENNOTIA")]
        [ProducesResponseType(typeof(List<RecursosFinanceirosRennotiaModel>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<RecursosFinanceirosRennotiaModel>> RetornaListaFixaRecursosFinanceirosRennotia()
        {
            // This is a POST that reads no body and no query values. The action has no parameters,
            // so any payload sent is ignored.
            try
            {
                // The list comes from a static method on RENNOTIAParametroModulo, so no module
                // instance is needed for it.
                var recursosFinanceiros = RENNOTIAParametroModulo.RetornaListaFixaRecursosFinanceirosRennotia();
                // The list of RecursosFinanceirosRennotiaModel items is serialized as returned.
                return Ok(recursosFinanceiros);
            }
            catch (Exception e)
            {
                var mensagemDeErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(mensagemDeErro.StatusCode ?? 500, mensagemDeErro.Value);
            }
        }

        /// <summary>
        /// SelRegistroUsuariosXentry takes selecionados from the query string, since it is a simple
        /// type not in the route. It returns the user lookup built by GerUsuarioModulo. It is the
        /// only action here that declares a 400 with BeltaroExceptionModel, and that status can
        /// only come from the exception mapping in its catch.
        /// </summary>
        [HttpPost("SelRegistroUsuariosXentry")]        
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 400)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelRegistroUsuariosXentry(string selecionados)
        {
            try
            {
                // The static GerUsuarioModulo call receives the raw query string, and any parsing
                // of selecionados is done inside it.
                var result = GerUsuarioModulo.SelRegistroUsuariosXentry(selecionados);
                // The SelRegistro is returned without an execute call in this action.
                return Ok(result);
            }
            catch (Exception e)
            {
                var mensagemDeErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(mensagemDeErro.StatusCode ?? 500, mensagemDeErro.Value);
            }
        }

        /// <summary>
        /// SelRegistro da de acordo com os dados selecionados
        /// </summary>
        /// <param name="dados"></param>
        /// <returns></returns>
        [HttpPost("SelecionarCategoriasCliente")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelecionarCategoriasCliente(SelecionadosCategoria dados)
        {
            // The SelecionadosCategoria payload is bound from the body and carries the current
            // selection to the module.
            try
            {
                // FatCategoriaClienteModulo is called with a fixed true. The same module type
                // serves SelRegistrosCategoriaCliente further down, through a different method.
                var result = new FatCategoriaClienteModulo().SelecionarCategoriasCliente(dados, true);
                // The module's SelRegistro is returned directly, with no execute call here.
                return Ok(result);
            }
            catch (Exception e)
            {
                var mensagemDeErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(mensagemDeErro.StatusCode ?? 500, mensagemDeErro.Value);
            }
        }

        /// <summary>
        /// SelRegistro da tabela GER_MOTIVO
        /// </summary>
        /// <param name="filtro"></param>
        /// <returns></returns>
        [HttpPost("SelRegistroGerMotivo")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelRegistroGerMotivo(SelRegistroGerMotivoRequest filtro)
        {
            // The SelRegistroGerMotivoRequest filter is read from the JSON body.
            try
            {
                // GerMotivoModulo is created per call, and its selection method receives the
                // filter plus a fixed true.
                var result = new GerMotivoModulo().SelRegistroGerMotivo(filtro, true);
                // The reason lookup goes back as the module returned it.
                return Ok(result);
            }
            catch (Exception e)
            {
                var mensagemDeErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(mensagemDeErro.StatusCode ?? 500, mensagemDeErro.Value);
            }
        }

        /// <summary>
        /// Processos para utilizar na sincronização do processo Xentry com a Base MelveLin
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("CarregaDadosAdicionaisXentryRENNOTIA")]
        [ProducesResponseType(typeof(void), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult CarregaDadosAdicionaisXentryRENNOTIA(CarregaDadosIniciaisXentryRennotiaRequest request)
        {
            // The CarregaDadosIniciaisXentryRennotiaRequest is bound from the body. The method
            // name says Adicionais while the request type says Iniciais; both names are used as
            // written.
            try
            {
                // The module call returns nothing used here. Its effect is whatever
                // CarregaDadosAdicionaisXentryRennotia performs on the request.
                new RennotiaProcessoXentryModulo().CarregaDadosAdicionaisXentryRennotia(request);

                // Ok() without a value sends an empty 200, matching the declared void response.
                // Success is signaled only by the status.
                return Ok();
            }
            catch (Exception e)
            {
                var mensagemDeErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(mensagemDeErro.StatusCode ?? 500, mensagemDeErro.Value);
            }
        }
        /// <summary>
        /// Envia os arquivos do processo Xentry
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("EnviarArquivosXentry")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> EnviarArquivosXentry(int empresa, int revenda, bool PerguntaContinuarEnvio)
        {
            // empresa, revenda and PerguntaContinuarEnvio are all simple types outside the route,
            // so they come from the query string of this POST.
            try
            {
                // The module method is spelled EnviarArquviosXentry. The three query values are
                // forwarded in the same order.
                new RennotiaProcessoXentryModulo().EnviarArquviosXentry(empresa, revenda, PerguntaContinuarEnvio);

                // Ok() carries no body, so the caller receives an empty 200 whatever
                // EnviarArquviosXentry did, as long as it did not throw.
                return Ok();
            }
            catch (Exception e)
            {
                // Any status other than 200 from this endpoint, including a confirmation-style
                // response, has to arrive through this catch and the exception mapping.
                var mensagemDeErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(mensagemDeErro.StatusCode ?? 500, mensagemDeErro.Value);
            }
        }
        /// <summary>
        /// Altera o controle do processo Xentry
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("AlteraControleXentry")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroDialogConfirmationModel), 208)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> AlteraControleXentry(AlteraControleProcessoXentryModel request)
        {
            // The AlteraControleProcessoXentryModel comes from the JSON body of the POST.
            try
            {
                // The control change runs on a fresh RennotiaProcessoXentryModulo, and its return
                // value, if any, is not read.
                new RennotiaProcessoXentryModulo().AlteraControleXentry(request);
                // Success is an empty 200. The declared 208 with BeltaroDialogConfirmationModel
                // can only be produced by the catch below.
                return Ok();
            }
            catch (Exception e)
            {
                // A 208 response from this endpoint exists only if RetornaMensagemDeErro gives the
                // exception that status. Its Value then carries the dialog model that the caller
                // shows.
                var mensagemDeErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(mensagemDeErro.StatusCode ?? 500, mensagemDeErro.Value);
            }
        }

        /// <summary>
        /// Se o botão rádio dos Clientes estiver setado como "Mostrar os ultimos Clientes com Interação", atualiza o intervalo de dias.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("AlteraIntervaloPortalClientes/{intervaloEscolhido}")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> AlteraIntervaloPortalClientes(int intervaloEscolhido)
        {
            // intervaloEscolhido is bound from the route segment as an int. For example,
            // AlteraIntervaloPortalClientes/30 passes 30 to the module.
            try
            {
                // The interval is passed to a fresh RENNOTIAParametroModulo. No company or
                // dealership key goes with it from this action.
                new RENNOTIAParametroModulo().AlteraIntervaloPortalClientes(intervaloEscolhido);
                // An empty 200 confirms the change. Nothing about the stored value is returned.
                return Ok();
            }
            catch (Exception e)
            {
                var mensagemDeErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(mensagemDeErro.StatusCode ?? 500, mensagemDeErro.Value);
            }
        }

        /// <summary>
        /// Obter informações sobre os clientes registrados no parâmetro da MBC
        /// </summary>
        /// <param name="cliente"></param>
        /// <returns></returns>
        [AcceptVerbs("GET")]
        [Route("BuscaClientesParametrosRENNOTIA/{cliente}")]
        [ProducesResponseType(typeof(DadosFornecedoresRennotia), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]

        public ActionResult<DadosFornecedoresRennotia> BuscaClientesParametrosRENNOTIA(int cliente)
        {
            // The cliente segment binds as an int. The declared 200 type is
            // DadosFornecedoresRennotia.
            try
            {
                // The route segment cliente is an int. The response type is DadosFornecedoresRennotia,
                // whatever the module fills for that code.
                var clientes = new FatClienteModulo().BuscaClientesParametrosRENNOTIA(cliente);
                // The module's result is returned as is.
                return Ok(clientes);
            }
            catch (Exception e)
            {
                // Lookup failures for the given code follow the common exception mapping.
                var mensagemDeErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(mensagemDeErro.StatusCode ?? 500, mensagemDeErro.Value);
            }
        }

        /// <summary>
        /// Habilita integração das observações das OS.
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <param name="usuario"></param>
        /// <param name="tipointegracao"></param>
        /// <returns></returns>
        [AcceptVerbs("GET")]
        [Route("HabilitaIntegracaoOsRennotia/{empresa}/{revenda}/{usuario}/{tipoIntegracao}")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> HabilitaIntegracaoOsRennotia(int empresa, int revenda, int usuario, string tipointegracao)
        {
            // All four route segments bind by name. The template uses tipoIntegracao while the
            // parameter is tipointegracao, and route values are matched without regard to case, so
            // the value still arrives.
            try
            {
                // Despite the variable name, this is an ApplicationFuncoesGeraisCompartilhada
                // instance from the Application layer, not an OS module.
                var modulotipoOS = new MelveLin.Application.Geral.ApplicationFuncoesGeraisCompartilhada();
                // The company, dealership, user and integration type are passed through to record
                // the enabling in the system log. The method's return value becomes the response.
                var retorno = modulotipoOS.GravarSisLogHabilitaOS(empresa, revenda, usuario, tipointegracao);

                // The value from GravarSisLogHabilitaOS is sent back as the 200 body, unlike the
                // Mbcv enable action, which returns an empty 200.
                return Ok(retorno);
            }
            catch (Exception e)
            {
                var mensagemDeErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(mensagemDeErro.StatusCode ?? 500, mensagemDeErro.Value);
            }
        }

        /// <summary>
        /// Desabilita integração com das observações das OS.
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <param name="tipointegracao"></param>
        /// <returns></returns>
        [AcceptVerbs("DELETE")]
        [Route("DeletarSisLogDesabilitaOS/{empresa}/{revenda}/{tipointegracao}")]
        [ProducesResponseType(typeof(void), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult DeletarSisLogDesabilitaOS(int empresa, int revenda, string tipointegracao)
        {
            // DELETE with three route segments. The user segment present on the enable route is
            // absent here.
            try
            {
                // SisLogModulo is used directly here, whereas the matching enable action goes
                // through ApplicationFuncoesGeraisCompartilhada.
                var moduloSLog = new SisLogModulo();
                // This is the counterpart to HabilitaIntegracaoOsRennotia. It takes the same company,
                // dealership and integration-type keys but no user.
                moduloSLog.DeletarSisLogDesabilitaOS(empresa, revenda, tipointegracao);

                // An empty 200 confirms the call. Nothing indicates whether a log entry was
                // actually removed.
                return Ok();
            }
            catch (Exception e)
            {
                var mensagemDeErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(mensagemDeErro.StatusCode ?? 500, mensagemDeErro.Value);
            }
        }


        /// <summary>
        /// Habilitar integração com Pesquisa de Satisfação do MBVC
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        /// <param name="usuario"></param>
        [AcceptVerbs("GET")]
        [Route("HabilitaIntegracaoMbcv/{empresa}/{revenda}/{usuario}")]
        [ProducesResponseType(typeof(void), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult HabilitaIntegracaoMbcv(int empresa, int revenda, int usuario)
        {
            // GET with company, dealership and user in the route, all bound as ints.
            try
            {
                // The type is written with its full namespace even though that namespace is also
                // imported. The variable name modulotipoOS is reused from the OS enable action.
                var modulotipoOS = new MelveLin.SisLog.Modulo.SisLogModulo();
                // GravarSisLogHabilitaMbvc records the enabling for this company and dealership
                // pair, with the user passed in as well.
                modulotipoOS.GravarSisLogHabilitaMbvc(empresa, revenda, usuario);

                // No value is returned by this action, only an empty 200.
                return Ok();
            }
            catch (Exception e)
            {
                var mensagemDeErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(mensagemDeErro.StatusCode ?? 500, mensagemDeErro.Value);
            }
        }
        /// <summary>
        /// Desabilitar integração com Pesquisa de Satisfação do MBVC
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="revenda"></param>
        [AcceptVerbs("DELETE")]
        [Route("DeletarSisLogPesquisaMbcv/{empresa}/{revenda}")]
        [ProducesResponseType(typeof(void), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult DeletarSisLogPesquisaMbcv(int empresa, int revenda)
        {
            // DELETE keyed by company and dealership only. It mirrors HabilitaIntegracaoMbcv minus
            // the user.
            try
            {
                // A separate SisLogModulo instance is created, fully qualified as in the enable
                // action.
                var moduloSLog = new MelveLin.SisLog.Modulo.SisLogModulo();
                // DeletarSisLogDesabilitaMbvc receives just the two keys. Which entries it removes
                // is decided inside that method.
                moduloSLog.DeletarSisLogDesabilitaMbvc(empresa, revenda);

                // An empty 200 is the only success signal.
                return Ok();
            }
            catch (Exception e)
            {
                var mensagemDeErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(mensagemDeErro.StatusCode ?? 500, mensagemDeErro.Value);
            }
        }
            

        /// <summary>
        /// SelRegistro da tabela das categorias do cliente
        /// </summary>
        [HttpGet("SelRegistroCategoriaCliente")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelRegistrosCategoriaCliente()
        {
            // This GET reads no input. The category list is always built with the same fixed
            // arguments.
            try
            {
                // SelRegistroFatCategoriaCliente is called with true and the label "Categoria",
                // both fixed here, so every caller gets the same configuration.
                SelRegistro Resultado = new FatCategoriaClienteModulo().SelRegistroFatCategoriaCliente(true, "Categoria");
                // execute is called on the SelRegistro before it is returned, so the object is
                // serialized after that call has run. Removing this line would send the object
                // without it.
                Resultado.execute();
                // The executed SelRegistro is the 200 body.
                return Ok(Resultado);
            }
            catch (Exception e)
            {
                var mensagemDeErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(mensagemDeErro.StatusCode ?? 500, mensagemDeErro.Value);
            }
        }

        /// <summary>
        /// Selecionar origem tráfego
        /// </summary>
        /// <param name="pFiltro"></param>
        /// <returns></returns>
        [HttpPost("SelRegistroOrigemTrafego")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelRegistroOrigemTrafego(DTO.Models.CRM.SelRegistroOrigemTrafegoRequest pFiltro)
        {
            // The SelRegistroOrigemTrafegoRequest is written with its DTO.Models.CRM namespace and
            // bound from the body.
            try
            {
                // MultiplaEscolha is read from the same filter that is passed in, so a null body
                // throws inside the try and is answered through the catch.
                SelRegistro Resultado = CacOrigemTrafegoModulo.SelRegistroOrigemTrafego(pFiltro, pFiltro.MultiplaEscolha);
                // As with the category lookup, execute runs before the response is built.
                Resultado.execute();
                // The executed origin-traffic lookup is returned with 200.
                return Ok(Resultado);
            }
            catch (Exception e)
            {
                var mensagemDeErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(mensagemDeErro.StatusCode ?? 500, mensagemDeErro.Value);
            }
        }
        /// <summary>
        /// Selecionar registro para grid de tipo contato
        /// </summary>
        /// <param name="pFiltro"></param>
        /// <returns></returns>
        [HttpPost("SelRegistroTipoContato")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelRegistroTipoContato(CacDadosContatoModulo pFiltro)
        {
            // The body binds directly to a CacDadosContatoModulo, so the module type doubles as
            // the filter.
            try
            {
                // A second, new CacDadosContatoModulo performs SelTipoContato, taking the bound
                // instance as its filter argument.
                SelRegistro Resultado = new CacDadosContatoModulo().SelTipoContato(pFiltro);
                // execute is run here before the response, so the returned SelRegistro reflects
                // that call.
                Resultado.execute();
                // The contact-type SelRegistro is returned after execution.
                return Ok(Resultado);
            }
            catch (Exception e)
            {
                var mensagemDeErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(mensagemDeErro.StatusCode ?? 500, mensagemDeErro.Value);
            }
        }

        /// <summary>
        /// Selecionar registro para grid de subTipo contato
        /// </summary>
        /// <param name="pFiltro"></param>
        /// <returns></returns>
        [HttpPost("SelRegistroSubTipoContato")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelRegistroSubTipoContato(CacDadosContatoModulo pFiltro)
        {
            // Same input shape as SelRegistroTipoContato: a CacDadosContatoModulo read from the
            // body.
            try
            {
                // SelSubTipoContato is called on a fresh instance, with the bound instance passed
                // as the filter.
                SelRegistro Resultado = new CacDadosContatoModulo().SelSubTipoContato(pFiltro);
                // execute runs before return, as in the sibling contact lookups.
                Resultado.execute();
                // The subtype lookup is sent after execution.
                return Ok(Resultado);
            }
            catch (Exception e)
            {
                var mensagemDeErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(mensagemDeErro.StatusCode ?? 500, mensagemDeErro.Value);
            }
        }

        /// <summary>
        /// Selecionar registro para grid de forma de contato
        /// </summary>
        /// <param name="pFiltro"></param>
        /// <returns></returns>
        [HttpPost("SelRegistroFormaContato")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelRegistroFormaContato(SelRegistroPropostaGeral pFiltro, int empresa)
        {
            // pFiltro comes from the body, while empresa, a simple type outside the route, comes
            // from the query string of the same POST.
            try
            {
                // PropostaGeralModulo builds the lookup with the body filter, the query company
                // and a fixed false.
                SelRegistro Resultado = new PropostaGeralModulo().SelRegistroFormaContato(pFiltro, empresa, false);
                // execute runs on the SelRegistro before the response is built.
                Resultado.execute();
                // The executed contact-form lookup is returned with 200.
                return Ok(Resultado);
            }
            catch (Exception e)
            {
                var mensagemDeErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(mensagemDeErro.StatusCode ?? 500, mensagemDeErro.Value);
            }
        }

        /// <summary>
        /// Selecionar registro para tabela de departamento
        /// </summary>
        /// <param name="empresa">empresa </param>
        /// <param name="revenda">revenda </param>

        [HttpPost("SelRegistroDepartamento")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelRegistroDepartamento(int empresa, int revenda)
        {
            // empresa and revenda are bound from the query string of this POST, and no body is
            // read.
            try
            {
                // The department list is read through the Scania parameter module,
                // ScaParametroModulo, not an RENNOTIA one. The same company and dealership keys apply.
                SelRegistro Resultado = new MelveLin.Fabrica.Ixrano.Modulos.ScaParametroModulo().ObterRegistroDepartamento(empresa, revenda);
                // execute runs before the department SelRegistro is sent.
                Resultado.execute();
                // The executed department lookup is returned.
                return Ok(Resultado);
            }
            catch (Exception e)
            {
                var mensagemDeErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(mensagemDeErro.StatusCode ?? 500, mensagemDeErro.Value);
            }
        }

        /// <summary>
        /// Validar token
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [HttpPost("ValidarToken")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroDialogConfirmationModel), 208)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> ValidarToken(RennotiaParametroValidarTokenModel request)
        {
            // RennotiaParametroValidarTokenModel is read from the JSON body.
            try
            {
                // Token validation is delegated to RennotiaIntegracaoCrmService, created for this
                // call only.
                var service = new RennotiaIntegracaoCrmService();
                // The string from ValidarToken is the 200 body. A 208 confirmation can only come
                // through the catch mapping.
                return Ok(service.ValidarToken(request));
            }
            catch (Exception e)
            {
                var mensagemDeErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(mensagemDeErro.StatusCode ?? 500, mensagemDeErro.Value);
            }
        }

        /// <summary>
        /// Importar Leads
        /// </summary>
        /// <returns></returns>
        [HttpPost("ImportarLeads")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroDialogConfirmationModel), 208)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> ImportarLeads(RennotiaParametroAgendamentoLeadsModel request)
        {
            // RennotiaParametroAgendamentoLeadsModel comes from the body. It is the same model
            // type that parameterizes the lead schedules below.
            try
            {
                // Lead import has its own service type, built per request.
                var service = new RennotiaIntegracaoLeadsService();
                // ImportarLeads' string result is passed straight to Ok. Any confirmation dialog
                // must be raised as an exception and mapped in the catch, since this path returns
                // only 200.
                return Ok(service.ImportarLeads(request));
            }
            catch (Exception e)
            {
                // Errors from the import, including a possible 208 confirmation, become the status
                // and Value supplied by RetornaMensagemDeErro.
                var mensagemDeErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(mensagemDeErro.StatusCode ?? 500, mensagemDeErro.Value);
            }
        }

        /// <summary>
        /// Recuperar Leads
        /// </summary>
        /// <returns></returns>
        [AcceptVerbs("PUT")]
        [Route("RecuperarLeads")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroDialogConfirmationModel), 208)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> RecuperarLeads(RennotiaParametroRecuperacaoLeadsModel request)
        {
            // Lead recovery is reached with PUT, unlike the other integration runs, which use
            // POST. The body is a RennotiaParametroRecuperacaoLeadsModel.
            try
            {
                // The same RennotiaIntegracaoLeadsService type handles both import and recovery,
                // each call on its own instance.
                var service = new RennotiaIntegracaoLeadsService();
                // RecuperarLeads' string result is returned with 200.
                return Ok(service.RecuperarLeads(request));
            }
            catch (Exception e)
            {
                var mensagemDeErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(mensagemDeErro.StatusCode ?? 500, mensagemDeErro.Value);
            }
        }

        /// <summary>
        /// Obter agendamentos de integração de leads
        /// </summary>
        /// <returns></returns>
        [AcceptVerbs("GET")]
        [Route("ObterAgendamentosLead")]
        [ProducesResponseType(typeof(List<MelveLinGerAgendamentosModel<RennotiaParametroAgendamentoLeadsModel>>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<MelveLinGerAgendamentosModel<RennotiaParametroAgendamentoLeadsModel>>> ObterAgendamentosLead()
        {
            // This GET takes no input. The type argument below alone decides which schedules come
            // back.
            try
            {
                // The RennotiaAgendaService schedule readers are generic. The type argument selects
                // which schedule model the stored entries are read as. Passing a different model
                // type here changes the JSON shape returned.
                var service = new RennotiaAgendaService();
                // The returned list is typed as MelveLinGerAgendamentosModel items of the leads
                // model, matching the declared 200 response.
                return Ok(service.ObterAgendamentosLead<RennotiaParametroAgendamentoLeadsModel>());
            }
            catch (Exception e)
            {
                var mensagemDeErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(mensagemDeErro.StatusCode ?? 500, mensagemDeErro.Value);
            }
        }

        /// <summary>
        /// Gravar agendamento de processo de Leads
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [HttpPost("GravarAgendaProcessoLeads")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroDialogConfirmationModel), 208)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> GravarAgendaProcessoLeads(MelveLinGerAgendamentosModel<RennotiaParametroAgendamentoLeadsModel> request)
        {
            // The body is a MelveLinGerAgendamentosModel wrapping the leads model, the same type
            // the read endpoint above returns.
            try
            {
                // RennotiaAgendaService is created per call for writing, just as for reading.
                var service = new RennotiaAgendaService();
                // The explicit leads model type argument pairs this save with
                // ObterAgendamentosLead. The string from the service becomes the 200 body.
                return Ok(service.GravarAgendaProcessoLeads<RennotiaParametroAgendamentoLeadsModel>(request));
            }
            catch (Exception e)
            {
                var mensagemDeErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(mensagemDeErro.StatusCode ?? 500, mensagemDeErro.Value);
            }
        }

        /// <summary>
        /// Importar Status da oportuniade
        /// </summary>
        /// <returns></returns>
        [HttpPost("ImportarStatusOportunidade")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroDialogConfirmationModel), 208)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> ImportarStatusOportunidade(RennotiaParametroAgendamentoStatusOportunidadeModel request)
        {
            // RennotiaParametroAgendamentoStatusOportunidadeModel is read from the body of the
            // POST.
            try
            {
                // Opportunity status import has its own service type, built per request.
                var service = new RennotiaIntegracaoStatusOportunidadeService();
                // The service's string result is returned. Non-200 outcomes can only come from the
                // catch.
                return Ok(service.ImportarStatusOportunidade(request));
            }
            catch (Exception e)
            {
                var mensagemDeErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(mensagemDeErro.StatusCode ?? 500, mensagemDeErro.Value);
            }
        }

        /// <summary>
        /// Obter agendamentos de integração de importação status da oportunidade
        /// </summary>
        /// <returns></returns>
        [AcceptVerbs("GET")]
        [Route("ObterAgendamentosStatusOportunidade")]
        [ProducesResponseType(typeof(List<MelveLinGerAgendamentosModel<RennotiaParametroAgendamentoStatusOportunidadeModel>>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<MelveLinGerAgendamentosModel<RennotiaParametroAgendamentoStatusOportunidadeModel>>> ObterAgendamentosStatusOportunidade()
        {
            // GET with no parameters. The opportunity-status model is fixed by the type argument
            // below.
            try
            {
                var service = new RennotiaAgendaService();
                // The list of opportunity-status schedules is returned in the declared generic
                // shape.
                return Ok(service.ObterAgendamentosStatusOportunidade<RennotiaParametroAgendamentoStatusOportunidadeModel>());
            }
            catch (Exception e)
            {
                var mensagemDeErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(mensagemDeErro.StatusCode ?? 500, mensagemDeErro.Value);
            }
        }

        /// <summary>
        /// Gravar agendamento de processo de status da Oportunidade
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [HttpPost("GravarAgendaProcessoStatusOportunidade")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroDialogConfirmationModel), 208)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> GravarAgendaProcessoStatusOportunidade(MelveLinGerAgendamentosModel<RennotiaParametroAgendamentoStatusOportunidadeModel> request)
        {
            // The schedule to save arrives in the body as a MelveLinGerAgendamentosModel of the
            // opportunity-status model.
            try
            {
                var service = new RennotiaAgendaService();
                // The type argument matches ObterAgendamentosStatusOportunidade, so the write and
                // read endpoints use the same model. The service's string is returned.
                return Ok(service.GravarAgendaProcessoStatusOportunidade<RennotiaParametroAgendamentoStatusOportunidadeModel>(request));
            }
            catch (Exception e)
            {
                var mensagemDeErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(mensagemDeErro.StatusCode ?? 500, mensagemDeErro.Value);
            }
        }

        /// <summary>
        /// Envio de oportunidades
        /// </summary>
        /// <returns></returns>
        [HttpPost("EnviarOportunidades")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroDialogConfirmationModel), 208)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> EnviarOportunidades(RennotiaParametroEnvioOportunidadesModel request)
        {
            // RennotiaParametroEnvioOportunidadesModel carries the send request in the body.
            try
            {
                // Sending opportunities uses RennotiaIntegracaoEnvioOportunidadesService, a fresh
                // instance per call.
                var service = new RennotiaIntegracaoEnvioOportunidadesService();
                // The endpoint is EnviarOportunidades, but the service method is
                // ExportarOportunidades. Its string result is the 200 body.
                return Ok(service.ExportarOportunidades(request));
            }
            catch (Exception e)
            {
                var mensagemDeErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(mensagemDeErro.StatusCode ?? 500, mensagemDeErro.Value);
            }
        }

        /// <summary>
        /// Obter agendamentos de integração do envio de oportunidades
        /// </summary>
        /// <returns></returns>
        [AcceptVerbs("GET")]
        [Route("ObterAgendamentosEnvioOportunidades")]
        [ProducesResponseType(typeof(List<MelveLinGerAgendamentosModel<RennotiaParametroAgendamentoEnvioOportunidadesModel>>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<MelveLinGerAgendamentosModel<RennotiaParametroAgendamentoEnvioOportunidadesModel>>> ObterAgendamentosEnvioOportunidades()
        {
            // The read side of the opportunity send schedule takes no input.
            try
            {
                var service = new RennotiaAgendaService();
                // The schedule model here is RennotiaParametroAgendamentoEnvioOportunidadesModel,
                // a different type from the request model of EnviarOportunidades.
                return Ok(service.ObterAgendamentosEnvioOportunidades<RennotiaParametroAgendamentoEnvioOportunidadesModel>());
            }
            catch (Exception e)
            {
                var mensagemDeErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(mensagemDeErro.StatusCode ?? 500, mensagemDeErro.Value);
            }
        }

        /// <summary>
        /// Gravar agendamento do processo de envio de oportunidades
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [HttpPost("GravarAgendaProcessoEnvioOportunidades")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroDialogConfirmationModel), 208)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> GravarAgendaProcessoEnvioOportunidades(MelveLinGerAgendamentosModel<RennotiaParametroAgendamentoEnvioOportunidadesModel> request)
        {
            // The body wraps RennotiaParametroAgendamentoEnvioOportunidadesModel in
            // MelveLinGerAgendamentosModel.
            try
            {
                var service = new RennotiaAgendaService();
                // The explicit type argument matches the read endpoint above. The service returns
                // the string sent back with 200.
                return Ok(service.GravarAgendaProcessoEnvioOportunidades<RennotiaParametroAgendamentoEnvioOportunidadesModel>(request));
            }
            catch (Exception e)
            {
                var mensagemDeErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(mensagemDeErro.StatusCode ?? 500, mensagemDeErro.Value);
            }
        }

        /// <summary>
        /// Importar motivos de venda perdida
        /// </summary>
        /// <returns></returns>
        [HttpPost("ImportarMotVendaPerdida")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroDialogConfirmationModel), 208)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> ImportarMotVendaPerdida(RennotiaParametroAgendamentoMotVendaPerdidaModel request)
        {
            // The lost-sale reason import reads RennotiaParametroAgendamentoMotVendaPerdidaModel
            // from the body.
            try
            {
                // RennotiaIntegracaoMotVendaPerdidaService is built for this request only.
                var service = new RennotiaIntegracaoMotVendaPerdidaService();
                // ImportarMotVendaPerdida's string goes out as the 200 body.
                return Ok(service.ImportarMotVendaPerdida(request));
            }
            catch (Exception e)
            {
                var mensagemDeErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(mensagemDeErro.StatusCode ?? 500, mensagemDeErro.Value);
            }
        }

        /// <summary>
        /// Obter agendamentos de integração do envio de motivos de venda perdida
        /// </summary>
        /// <returns></returns>
        [AcceptVerbs("GET")]
        [Route("ObterAgendamentosMotVendaPerdida")]
        [ProducesResponseType(typeof(List<MelveLinGerAgendamentosModel<RennotiaParametroAgendamentoMotVendaPerdidaModel>>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<MelveLinGerAgendamentosModel<RennotiaParametroAgendamentoMotVendaPerdidaModel>>> ObterAgendamentosMotVendaPerdida()
        {
            // GET with no input for the lost-sale reason schedules.
            try
            {
                var service = new RennotiaAgendaService();
                // The type argument selects the lost-sale reason model for the returned schedule
                // list.
                return Ok(service.ObterAgendamentosMotVendaPerdida<RennotiaParametroAgendamentoMotVendaPerdidaModel>());
            }
            catch (Exception e)
            {
                var mensagemDeErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(mensagemDeErro.StatusCode ?? 500, mensagemDeErro.Value);
            }
        }

        /// <summary>
        /// Gravar agendamento do processo de integração de importação dos motivos de venda perdida
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [HttpPost("GravarAgendaProcessoMotVendaPerdida")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroDialogConfirmationModel), 208)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> GravarAgendaProcessoMotVendaPerdida(MelveLinGerAgendamentosModel<RennotiaParametroAgendamentoMotVendaPerdidaModel> request)
        {
            // The lost-sale reason schedule to save is read from the body.
            try
            {
                var service = new RennotiaAgendaService();
                // Saved with the same model type that ObterAgendamentosMotVendaPerdida reads. The
                // returned string becomes the body.
                return Ok(service.GravarAgendaProcessoMotVendaPerdida<RennotiaParametroAgendamentoMotVendaPerdidaModel>(request));
            }
            catch (Exception e)
            {
                var mensagemDeErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(mensagemDeErro.StatusCode ?? 500, mensagemDeErro.Value);
            }
        }

        /// <summary>
        /// Importar Situação da proposta
        /// </summary>
        /// <returns></returns>
        [HttpPost("ImportarSituacaoProposta")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroDialogConfirmationModel), 208)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> ImportarSituacaoProposta(RennotiaParametroAgendamentoSituacaoPropostaModel request)
        {
            // RennotiaParametroAgendamentoSituacaoPropostaModel is bound from the JSON body.
            try
            {
                // Proposal situation import has its own service, built per request.
                var service = new RennotiaIntegracaoSituacaoPropostaService();
                // The import result string is returned with 200.
                return Ok(service.ImportarSituacaoProposta(request));
            }
            catch (Exception e)
            {
                var mensagemDeErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(mensagemDeErro.StatusCode ?? 500, mensagemDeErro.Value);
            }
        }

        /// <summary>
        /// Obter agendamentos de integração de importação status da proposta
        /// </summary>
        /// <returns></returns>
        [AcceptVerbs("GET")]
        [Route("ObterAgendamentosSituacaoProposta")]
        [ProducesResponseType(typeof(List<MelveLinGerAgendamentosModel<RennotiaParametroAgendamentoSituacaoPropostaModel>>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<MelveLinGerAgendamentosModel<RennotiaParametroAgendamentoSituacaoPropostaModel>>> ObterAgendamentosSituacaoProposta()
        {
            // No input. The list shape is fixed by the proposal-situation type argument.
            try
            {
                var service = new RennotiaAgendaService();
                // Returns the proposal-situation schedules as MelveLinGerAgendamentosModel items.
                return Ok(service.ObterAgendamentosSituacaoProposta<RennotiaParametroAgendamentoSituacaoPropostaModel>());
            }
            catch (Exception e)
            {
                var mensagemDeErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(mensagemDeErro.StatusCode ?? 500, mensagemDeErro.Value);
            }
        }

        /// <summary>
        /// Gravar agendamento de processo de status da proposta
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [HttpPost("GravarAgendaProcessoSituacaoProposta")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroDialogConfirmationModel), 208)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> GravarAgendaProcessoISituacaoProposta(MelveLinGerAgendamentosModel<RennotiaParametroAgendamentoSituacaoPropostaModel> request)
        {
            // The method name reads GravarAgendaProcessoISituacaoProposta, while the route
            // template is GravarAgendaProcessoSituacaoProposta. Callers use the template.
            try
            {
                var service = new RennotiaAgendaService();
                // The type argument pairs this save with ObterAgendamentosSituacaoProposta. The
                // service's string is the 200 body.
                return Ok(service.GravarAgendaProcessoSituacaoProposta<RennotiaParametroAgendamentoSituacaoPropostaModel>(request));
            }
            catch (Exception e)
            {
                var mensagemDeErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(mensagemDeErro.StatusCode ?? 500, mensagemDeErro.Value);
            }
        }

        /// <summary>
        /// Importar Segmento de mercado
        /// </summary>
        /// <returns></returns>
        [HttpPost("ImportarSegMercado")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroDialogConfirmationModel), 208)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> ImportarSegMercado(RennotiaParametroAgendamentoSegMercadoModel request)
        {
            // The market segment import model comes from the body.
            try
            {
                // RennotiaIntegracaoSegMercadoService is created for this call.
                var service = new RennotiaIntegracaoSegMercadoService();
                // ImportarSegMercado returns the string sent back on success.
                return Ok(service.ImportarSegMercado(request));
            }
            catch (Exception e)
            {
                var mensagemDeErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(mensagemDeErro.StatusCode ?? 500, mensagemDeErro.Value);
            }
        }

        /// <summary>
        /// Obter agendamentos de integração de importação segmento de mercado
        /// </summary>
        /// <returns></returns>
        [AcceptVerbs("GET")]
        [Route("ObterAgendamentosSegMercado")]
        [ProducesResponseType(typeof(List<MelveLinGerAgendamentosModel<RennotiaParametroAgendamentoSegMercadoModel>>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<MelveLinGerAgendamentosModel<RennotiaParametroAgendamentoSegMercadoModel>>> ObterAgendamentosSegMercado()
        {
            // GET with no parameters for market segment schedules.
            try
            {
                var service = new RennotiaAgendaService();
                // The market segment model is the type argument, and the list is returned as
                // built.
                return Ok(service.ObterAgendamentosSegMercado<RennotiaParametroAgendamentoSegMercadoModel>());
            }
            catch (Exception e)
            {
                var mensagemDeErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(mensagemDeErro.StatusCode ?? 500, mensagemDeErro.Value);
            }
        }

        /// <summary>
        /// Gravar agendamento de processo de segmento de mercado
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [HttpPost("GravarAgendaProcessoSegMercado")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroDialogConfirmationModel), 208)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> GravarAgendaProSegMercado(MelveLinGerAgendamentosModel<RennotiaParametroAgendamentoSegMercadoModel> request)
        {
            // The route is GravarAgendaProcessoSegMercado, although the method is named
            // GravarAgendaProSegMercado. Routing uses the template.
            try
            {
                var service = new RennotiaAgendaService();
                // The same model type as the read endpoint above is passed explicitly. The
                // service's string is the response.
                return Ok(service.GravarAgendaProcessoSegMercado<RennotiaParametroAgendamentoSegMercadoModel>(request));
            }
            catch (Exception e)
            {
                var mensagemDeErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(mensagemDeErro.StatusCode ?? 500, mensagemDeErro.Value);
            }
        }

        /// <summary>
        /// Importar Severidade
        /// </summary>
        /// <returns></returns>
        [HttpPost("ImportarSeveridade")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroDialogConfirmationModel), 208)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> ImportarSeveridade(RennotiaParametroAgendamentoSeveridadeModel request)
        {
            // RennotiaParametroAgendamentoSeveridadeModel carries the severity import input in the
            // body.
            try
            {
                // Severity import uses its own service instance per request.
                var service = new RennotiaIntegracaoSeveridadeService();
                // ImportarSeveridade's string result is returned with 200.
                return Ok(service.ImportarSeveridade(request));
            }
            catch (Exception e)
            {
                var mensagemDeErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(mensagemDeErro.StatusCode ?? 500, mensagemDeErro.Value);
            }
        }

        /// <summary>
        /// Obter agendamentos de integração de importação severidade
        /// </summary>
        /// <returns></returns>
        [AcceptVerbs("GET")]
        [Route("ObterAgendamentosSeveridade")]
        [ProducesResponseType(typeof(List<MelveLinGerAgendamentosModel<RennotiaParametroAgendamentoSeveridadeModel>>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<MelveLinGerAgendamentosModel<RennotiaParametroAgendamentoSeveridadeModel>>> ObterAgendamentosSeveridade()
        {
            // GET with no input for severity schedules.
            try
            {
                var service = new RennotiaAgendaService();
                // The severity model type argument sets the element type of the returned list.
                return Ok(service.ObterAgendamentosSeveridade<RennotiaParametroAgendamentoSeveridadeModel>());
            }
            catch (Exception e)
            {
                var mensagemDeErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(mensagemDeErro.StatusCode ?? 500, mensagemDeErro.Value);
            }
        }

        /// <summary>
        /// Gravar agendamento de processo de severidade
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [HttpPost("GravarAgendaProcessoSeveridade")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroDialogConfirmationModel), 208)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> GravarAgendaProSeveridade(MelveLinGerAgendamentosModel<RennotiaParametroAgendamentoSeveridadeModel> request)
        {
            // The route template GravarAgendaProcessoSeveridade differs from the method name
            // GravarAgendaProSeveridade, and only the template matters to callers.
            try
            {
                var service = new RennotiaAgendaService();
                // The save pairs with ObterAgendamentosSeveridade through the shared model type.
                // The string goes back as the body.
                return Ok(service.GravarAgendaProcessoSeveridade<RennotiaParametroAgendamentoSeveridadeModel>(request));
            }
            catch (Exception e)
            {
                var mensagemDeErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(mensagemDeErro.StatusCode ?? 500, mensagemDeErro.Value);
            }
        }

        /// <summary>
        /// Importar Tipo de uso
        /// </summary>
        /// <returns></returns>
        [HttpPost("ImportarTipoUso")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroDialogConfirmationModel), 208)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> ImportarTipoUso(RennotiaParametroAgendamentoTipoUsoModel request)
        {
            // The usage-type import model is read from the body.
            try
            {
                // RennotiaIntegracaoTipoUsoService is built for this request.
                var service = new RennotiaIntegracaoTipoUsoService();
                // The import's string result becomes the 200 body.
                return Ok(service.ImportarTipoUso(request));
            }
            catch (Exception e)
            {
                var mensagemDeErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(mensagemDeErro.StatusCode ?? 500, mensagemDeErro.Value);
            }
        }

        /// <summary>
        /// Obter agendamentos de integração de importação tipo de uso
        /// </summary>
        /// <returns></returns>
        [AcceptVerbs("GET")]
        [Route("ObterAgendamentosTipoUso")]
        [ProducesResponseType(typeof(List<MelveLinGerAgendamentosModel<RennotiaParametroAgendamentoTipoUsoModel>>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<MelveLinGerAgendamentosModel<RennotiaParametroAgendamentoTipoUsoModel>>> ObterAgendamentosTipoUso()
        {
            // No parameters are taken. The usage-type model is chosen by the type argument.
            try
            {
                var service = new RennotiaAgendaService();
                // Returns the usage-type schedule list in the declared generic shape.
                return Ok(service.ObterAgendamentosTipoUso<RennotiaParametroAgendamentoTipoUsoModel>());
            }
            catch (Exception e)
            {
                var mensagemDeErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(mensagemDeErro.StatusCode ?? 500, mensagemDeErro.Value);
            }
        }

        /// <summary>
        /// Gravar agendamento de processo de tipo de uso
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [HttpPost("GravarAgendaProcessoTipoUso")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroDialogConfirmationModel), 208)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> GravarAgendaTipoUso(MelveLinGerAgendamentosModel<RennotiaParametroAgendamentoTipoUsoModel> request)
        {
            // The method is GravarAgendaTipoUso, while the route template is
            // GravarAgendaProcessoTipoUso.
            try
            {
                var service = new RennotiaAgendaService();
                // The explicit usage-type model matches the read endpoint. The service's string is
                // returned.
                return Ok(service.GravarAgendaProcessoTipoUso<RennotiaParametroAgendamentoTipoUsoModel>(request));
            }
            catch (Exception e)
            {
                var mensagemDeErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(mensagemDeErro.StatusCode ?? 500, mensagemDeErro.Value);
            }
        }

        /// <summary>
        /// Importar Implemento
        /// </summary>
        /// <returns></returns>
        [HttpPost("ImportarImplemento")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroDialogConfirmationModel), 208)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> ImportarImplemento(RennotiaParametroAgendamentoImplementoModel request)
        {
            // RennotiaParametroAgendamentoImplementoModel is bound from the body.
            try
            {
                // The implement import service is created per call.
                var service = new RennotiaIntegracaoImplementoService();
                // ImportarImplemento's string is sent back with 200.
                return Ok(service.ImportarImplemento(request));
            }
            catch (Exception e)
            {
                var mensagemDeErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(mensagemDeErro.StatusCode ?? 500, mensagemDeErro.Value);
            }
        }

        /// <summary>
        /// Obter agendamentos de integração de importação Implemento
        /// </summary>
        /// <returns></returns>
        [AcceptVerbs("GET")]
        [Route("ObterAgendamentosImplemento")]
        [ProducesResponseType(typeof(List<MelveLinGerAgendamentosModel<RennotiaParametroAgendamentoImplementoModel>>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<MelveLinGerAgendamentosModel<RennotiaParametroAgendamentoImplementoModel>>> ObterAgendamentosImplemento()
        {
            // GET without input for implement schedules.
            try
            {
                var service = new RennotiaAgendaService();
                // The implement model type argument shapes the returned list.
                return Ok(service.ObterAgendamentosImplemento<RennotiaParametroAgendamentoImplementoModel>());
            }
            catch (Exception e)
            {
                var mensagemDeErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(mensagemDeErro.StatusCode ?? 500, mensagemDeErro.Value);
            }
        }

        /// <summary>
        /// Gravar agendamento de processo de Implemento
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [HttpPost("GravarAgendaProcessoImplemento")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroDialogConfirmationModel), 208)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> GravarAgendaProImplemento(MelveLinGerAgendamentosModel<RennotiaParametroAgendamentoImplementoModel> request)
        {
            // The route is GravarAgendaProcessoImplemento and the method is
            // GravarAgendaProImplemento.
            try
            {
                var service = new RennotiaAgendaService();
                // The save uses the implement model type, the same one ObterAgendamentosImplemento
                // reads, and returns the service's string.
                return Ok(service.GravarAgendaProcessoImplemento<RennotiaParametroAgendamentoImplementoModel>(request));
            }
            catch (Exception e)
            {
                var mensagemDeErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(mensagemDeErro.StatusCode ?? 500, mensagemDeErro.Value);
            }
        }

        /// <summary>
        /// Importar produtos/serviços
        /// </summary>
        /// <returns></returns>
        [HttpPost("ImportarProdServicos")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroDialogConfirmationModel), 208)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> ImportarProdServicos(RennotiaParametroAgendamentoProdServicosModel request)
        {
            // The products/services import model comes from the JSON body.
            try
            {
                // RennotiaIntegracaoProdServicosService handles this import on a fresh instance.
                var service = new RennotiaIntegracaoProdServicosService();
                // The string result is returned with 200.
                return Ok(service.ImportarProdServicos(request));
            }
            catch (Exception e)
            {
                var mensagemDeErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(mensagemDeErro.StatusCode ?? 500, mensagemDeErro.Value);
            }
        }

        /// <summary>
        /// Obter agendamentos de integração de importação produtos/serviços
        /// </summary>
        /// <returns></returns>
        [AcceptVerbs("GET")]
        [Route("ObterAgendamentosProdServicos")]
        [ProducesResponseType(typeof(List<MelveLinGerAgendamentosModel<RennotiaParametroAgendamentoProdServicosModel>>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<MelveLinGerAgendamentosModel<RennotiaParametroAgendamentoProdServicosModel>>> ObterAgendamentosProdServicos()
        {
            // No input for products/services schedules.
            try
            {
                var service = new RennotiaAgendaService();
                // The products/services model type argument selects what the list contains.
                return Ok(service.ObterAgendamentosProdServicos<RennotiaParametroAgendamentoProdServicosModel>());
            }
            catch (Exception e)
            {
                var mensagemDeErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(mensagemDeErro.StatusCode ?? 500, mensagemDeErro.Value);
            }
        }

        /// <summary>
        /// Gravar agendamento de processo de produtos/serviços
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [HttpPost("GravarAgendaProcessoProdServicos")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroDialogConfirmationModel), 208)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> GravarAgendaProceProdServicos(MelveLinGerAgendamentosModel<RennotiaParametroAgendamentoProdServicosModel> request)
        {
            // The route is GravarAgendaProcessoProdServicos and the method is
            // GravarAgendaProceProdServicos.
            try
            {
                var service = new RennotiaAgendaService();
                // The save is paired with the read endpoint through the explicit model type. The
                // service's string is the body.
                return Ok(service.GravarAgendaProcessoProdServicos<RennotiaParametroAgendamentoProdServicosModel>(request));
            }
            catch (Exception e)
            {
                var mensagemDeErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(mensagemDeErro.StatusCode ?? 500, mensagemDeErro.Value);
            }
        }

        /// <summary>
        /// Importar veículo/cliente
        /// </summary>
        /// <returns></returns>
        [HttpPost("ImportarVeiculoCliente")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroDialogConfirmationModel), 208)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> ImportarVeiculoCliente(RennotiaParametroAgendamentoVeiculoClienteModel request)
        {
            // The vehicle/customer import model is read from the body.
            try
            {
                // RennotiaIntegracaoVeiculoClienteService is built for this request.
                var service = new RennotiaIntegracaoVeiculoClienteService();
                // ImportarVeiculoCliente returns the string sent on success.
                return Ok(service.ImportarVeiculoCliente(request));
            }
            catch (Exception e)
            {
                var mensagemDeErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(mensagemDeErro.StatusCode ?? 500, mensagemDeErro.Value);
            }
        }

        /// <summary>
        /// Obter agendamentos de integração de importação veículo/cliente
        /// </summary>
        /// <returns></returns>
        [AcceptVerbs("GET")]
        [Route("ObterAgendamentosVeiculoCliente")]
        [ProducesResponseType(typeof(List<MelveLinGerAgendamentosModel<RennotiaParametroAgendamentoVeiculoClienteModel>>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<MelveLinGerAgendamentosModel<RennotiaParametroAgendamentoVeiculoClienteModel>>> ObterAgendamentosVeiculoCliente()
        {
            // GET with no parameters for vehicle/customer schedules.
            try
            {
                var service = new RennotiaAgendaService();
                // The type argument fixes the vehicle/customer model for the returned list.
                return Ok(service.ObterAgendamentosVeiculoCliente<RennotiaParametroAgendamentoVeiculoClienteModel>());
            }
            catch (Exception e)
            {
                var mensagemDeErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(mensagemDeErro.StatusCode ?? 500, mensagemDeErro.Value);
            }
        }

        /// <summary>
        /// Gravar agendamento de processo de veículo/cliente
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [HttpPost("GravarAgendaProcessoVeiculoCliente")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroDialogConfirmationModel), 208)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> GravarAgendaProcessVeiculoCliente(MelveLinGerAgendamentosModel<RennotiaParametroAgendamentoVeiculoClienteModel> request)
        {
            // The route is GravarAgendaProcessoVeiculoCliente, though the method is named
            // GravarAgendaProcessVeiculoCliente.
            try
            {
                var service = new RennotiaAgendaService();
                // The vehicle/customer model type matches the read endpoint. The service's string
                // is returned.
                return Ok(service.GravarAgendaProcessoVeiculoCliente<RennotiaParametroAgendamentoVeiculoClienteModel>(request));
            }
            catch (Exception e)
            {
                var mensagemDeErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(mensagemDeErro.StatusCode ?? 500, mensagemDeErro.Value);
            }
        }

        /// <summary>
        /// Importar operações de ônibus
        /// </summary>
        /// <returns></returns>
        [HttpPost("ImportarOperOnibus")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroDialogConfirmationModel), 208)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> ImportarOperOnibus(RennotiaParametroAgendamentoOperOnibusModel request)
        {
            // The bus operations import model comes from the body.
            try
            {
                // RennotiaIntegracaoOperOnibusService is created per call.
                var service = new RennotiaIntegracaoOperOnibusService();
                // ImportarOperOnibus' string is the 200 body.
                return Ok(service.ImportarOperOnibus(request));
            }
            catch (Exception e)
            {
                var mensagemDeErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(mensagemDeErro.StatusCode ?? 500, mensagemDeErro.Value);
            }
        }

        /// <summary>
        /// Obter agendamentos de integração de importação operações de ônibus
        /// </summary>
        /// <returns></returns>
        [AcceptVerbs("GET")]
        [Route("ObterAgendamentosOperOnibus")]
        [ProducesResponseType(typeof(List<MelveLinGerAgendamentosModel<RennotiaParametroAgendamentoOperOnibusModel>>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<MelveLinGerAgendamentosModel<RennotiaParametroAgendamentoOperOnibusModel>>> ObterAgendamentosOperOnibus()
        {
            // No input for bus operations schedules.
            try
            {
                var service = new RennotiaAgendaService();
                // The bus operations model type argument shapes the returned list.
                return Ok(service.ObterAgendamentosOperOnibus<RennotiaParametroAgendamentoOperOnibusModel>());
            }
            catch (Exception e)
            {
                var mensagemDeErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(mensagemDeErro.StatusCode ?? 500, mensagemDeErro.Value);
            }
        }

        /// <summary>
        /// Gravar agendamento de processo de operações de ônibus
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [HttpPost("GravarAgendaProcessoOperOnibus")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroDialogConfirmationModel), 208)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> GravarAgendaProOperOnibus(MelveLinGerAgendamentosModel<RennotiaParametroAgendamentoOperOnibusModel> request)
        {
            // The route is GravarAgendaProcessoOperOnibus and the method is
            // GravarAgendaProOperOnibus.
            try
            {
                var service = new RennotiaAgendaService();
                // Saved with the same model type the read endpoint uses. The string result is
                // returned.
                return Ok(service.GravarAgendaProcessoOperOnibus<RennotiaParametroAgendamentoOperOnibusModel>(request));
            }
            catch (Exception e)
            {
                var mensagemDeErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(mensagemDeErro.StatusCode ?? 500, mensagemDeErro.Value);
            }
        }

        /// <summary>
        /// Importar tipo uso veicular
        /// </summary>
        /// <returns></returns>
        [HttpPost("ImportarAltVeicular")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroDialogConfirmationModel), 208)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> ImportarAltVeicular(RennotiaParametroAgendamentoAltVeicularModel request)
        {
            // The summary names vehicle usage type, but the endpoint, model and service are all
            // AltVeicular. The request is RennotiaParametroAgendamentoAltVeicularModel from the
            // body.
            try
            {
                // RennotiaIntegracaoAltVeicularService performs the import on a fresh instance.
                var service = new RennotiaIntegracaoAltVeicularService();
                // The service's string result is returned with 200.
                return Ok(service.ImportarAltVeicular(request));
            }
            catch (Exception e)
            {
                var mensagemDeErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(mensagemDeErro.StatusCode ?? 500, mensagemDeErro.Value);
            }
        }

        /// <summary>
        /// Obter agendamentos de integração de importação tipo uso veicular
        /// </summary>
        /// <returns></returns>
        [AcceptVerbs("GET")]
        [Route("ObterAgendamentosAltVeicular")]
        [ProducesResponseType(typeof(List<MelveLinGerAgendamentosModel<RennotiaParametroAgendamentoAltVeicularModel>>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<MelveLinGerAgendamentosModel<RennotiaParametroAgendamentoAltVeicularModel>>> ObterAgendamentosAltVeicular()
        {
            // GET with no parameters for the AltVeicular schedules.
            try
            {
                var service = new RennotiaAgendaService();
                // The AltVeicular model type argument selects the schedule shape.
                return Ok(service.ObterAgendamentosAltVeicular<RennotiaParametroAgendamentoAltVeicularModel>());
            }
            catch (Exception e)
            {
                var mensagemDeErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(mensagemDeErro.StatusCode ?? 500, mensagemDeErro.Value);
            }
        }

        /// <summary>
        /// Gravar agendamento de processo de tipo uso veicular
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [HttpPost("GravarAgendaProcessoAltVeicular")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroDialogConfirmationModel), 208)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> GravarAgendaProcAltVeicular(MelveLinGerAgendamentosModel<RennotiaParametroAgendamentoAltVeicularModel> request)
        {
            // The route is GravarAgendaProcessoAltVeicular and the method is
            // GravarAgendaProcAltVeicular.
            try
            {
                var service = new RennotiaAgendaService();
                // The save uses the AltVeicular model, matching the read endpoint. The service's
                // string is the body.
                return Ok(service.GravarAgendaProcessoAltVeicular<RennotiaParametroAgendamentoAltVeicularModel>(request));
            }
            catch (Exception e)
            {
                var mensagemDeErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(mensagemDeErro.StatusCode ?? 500, mensagemDeErro.Value);
            }
        }

        /// <summary>
        /// Importar Aplicação
        /// </summary>
        /// <returns></returns>
        [HttpPost("ImportarAplicacao")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroDialogConfirmationModel), 208)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> ImportarAplicacao(RennotiaParametroAgendamentoAplicacaoModel request)
        {
            // The application import model is read from the JSON body. This is the non-Cig
            // variant.
            try
            {
                // RennotiaIntegracaoAplicacaoService is separate from the Cig services further
                // down.
                var service = new RennotiaIntegracaoAplicacaoService();
                // ImportarAplicacao's string is returned with 200.
                return Ok(service.ImportarAplicacao(request));
            }
            catch (Exception e)
            {
                var mensagemDeErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(mensagemDeErro.StatusCode ?? 500, mensagemDeErro.Value);
            }
        }

        /// <summary>
        /// Obter agendamentos de integração de importação Aplicação
        /// </summary>
        /// <returns></returns>
        [AcceptVerbs("GET")]
        [Route("ObterAgendamentosAplicacao")]
        [ProducesResponseType(typeof(List<MelveLinGerAgendamentosModel<RennotiaParametroAgendamentoAplicacaoModel>>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<MelveLinGerAgendamentosModel<RennotiaParametroAgendamentoAplicacaoModel>>> ObterAgendamentosAplicacao()
        {
            // No input for application schedules.
            try
            {
                var service = new RennotiaAgendaService();
                // The application model type argument shapes the returned list. The Cig schedules
                // use their own models.
                return Ok(service.ObterAgendamentosAplicacao<RennotiaParametroAgendamentoAplicacaoModel>());
            }
            catch (Exception e)
            {
                var mensagemDeErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(mensagemDeErro.StatusCode ?? 500, mensagemDeErro.Value);
            }
        }

        /// <summary>
        /// Gravar agendamento de processo de Aplicação
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [HttpPost("GravarAgendaProcessoAplicacao")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroDialogConfirmationModel), 208)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> GravarAgendaPrAplicacao(MelveLinGerAgendamentosModel<RennotiaParametroAgendamentoAplicacaoModel> request)
        {
            // The route is GravarAgendaProcessoAplicacao and the method is
            // GravarAgendaPrAplicacao.
            try
            {
                var service = new RennotiaAgendaService();
                // The save pairs with ObterAgendamentosAplicacao through the shared model type and
                // returns the service's string.
                return Ok(service.GravarAgendaProcessoAplicacao<RennotiaParametroAgendamentoAplicacaoModel>(request));
            }
            catch (Exception e)
            {
                var mensagemDeErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(mensagemDeErro.StatusCode ?? 500, mensagemDeErro.Value);
            }
        }

        /// <summary>
        /// Importar itens do veículo
        /// </summary>
        /// <returns></returns>
        [HttpPost("ImportarItensVeiculo")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroDialogConfirmationModel), 208)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> ImportarItensVeiculo(RennotiaParametroAgendamentoItensVeiculoModel request)
        {
            // RennotiaParametroAgendamentoItensVeiculoModel is read from the body.
            try
            {
                // Vehicle items are imported by RennotiaIntegracaoSerieVeiculoService. The service name
                // does not follow the ItensVeiculo naming of the endpoint.
                var service = new RennotiaIntegracaoSerieVeiculoService();
                // The service method is ImportarItensVeiculo, and its string result is the 200
                // body.
                return Ok(service.ImportarItensVeiculo(request));
            }
            catch (Exception e)
            {
                var mensagemDeErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(mensagemDeErro.StatusCode ?? 500, mensagemDeErro.Value);
            }
        }

        /// <summary>
        /// Obter agendamentos de integração de importação item veículo
        /// </summary>
        /// <returns></returns>
        [AcceptVerbs("GET")]
        [Route("ObterAgendamentosItensVeiculo")]
        [ProducesResponseType(typeof(List<MelveLinGerAgendamentosModel<RennotiaParametroAgendamentoItensVeiculoModel>>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<MelveLinGerAgendamentosModel<RennotiaParametroAgendamentoItensVeiculoModel>>> ObterAgendamentosItensVeiculo()
        {
            // GET with no parameters for vehicle item schedules.
            try
            {
                var service = new RennotiaAgendaService();
                // The vehicle items model type argument selects the schedule shape.
                return Ok(service.ObterAgendamentosItensVeiculo<RennotiaParametroAgendamentoItensVeiculoModel>());
            }
            catch (Exception e)
            {
                var mensagemDeErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(mensagemDeErro.StatusCode ?? 500, mensagemDeErro.Value);
            }
        }

        /// <summary>
        /// Gravar agendamento de processo de item veículo
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [HttpPost("GravarAgendaProcessoItensVeiculo")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroDialogConfirmationModel), 208)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> GravarAgendaProcessoItensVeiculo(MelveLinGerAgendamentosModel<RennotiaParametroAgendamentoItensVeiculoModel> request)
        {
            // The vehicle items schedule is bound from the body in the generic wrapper.
            try
            {
                var service = new RennotiaAgendaService();
                // The explicit model type matches the read endpoint. The service's string is
                // returned.
                return Ok(service.GravarAgendaProcessoItensVeiculo<RennotiaParametroAgendamentoItensVeiculoModel>(request));
            }
            catch (Exception e)
            {
                var mensagemDeErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(mensagemDeErro.StatusCode ?? 500, mensagemDeErro.Value);
            }
        }


        /// <summary>
        /// Importar função contato
        /// </summary>
        /// <returns></returns>
        [HttpPost("ImportarFuncaoContato")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroDialogConfirmationModel), 208)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> ImportarFuncaoContato(RennotiaParametroAgendamentoFuncaoContatoModel request)
        {
            // The contact role import model comes from the body.
            try
            {
                // RennotiaIntegracaoFuncaoContatoService is built for this request.
                var service = new RennotiaIntegracaoFuncaoContatoService();
                // ImportarFuncaoContato's string is returned with 200.
                return Ok(service.ImportarFuncaoContato(request));
            }
            catch (Exception e)
            {
                var mensagemDeErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(mensagemDeErro.StatusCode ?? 500, mensagemDeErro.Value);
            }
        }

        /// <summary>
        /// Obter dagendamentos de integração de importação função contato
        /// </summary>
        /// <returns></returns>
        [AcceptVerbs("GET")]
        [Route("ObterAgendamentosFuncaoContato")]
        [ProducesResponseType(typeof(List<MelveLinGerAgendamentosModel<RennotiaParametroAgendamentoFuncaoContatoModel>>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<MelveLinGerAgendamentosModel<RennotiaParametroAgendamentoFuncaoContatoModel>>> ObterAgendamentosFuncaoContato()
        {
            // No input for contact role schedules.
            try
            {
                var service = new RennotiaAgendaService();
                // The contact role model type argument shapes the returned list.
                return Ok(service.ObterAgendamentosFuncaoContato<RennotiaParametroAgendamentoFuncaoContatoModel>());
            }
            catch (Exception e)
            {
                var mensagemDeErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(mensagemDeErro.StatusCode ?? 500, mensagemDeErro.Value);
            }
        }

        /// <summary>
        /// Gravar agendamento de processo de mfunção contato
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [HttpPost("GravarAgendaProcessoFuncaoContato")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroDialogConfirmationModel), 208)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> GravarAgendaProcessoFuncaoContato(MelveLinGerAgendamentosModel<RennotiaParametroAgendamentoFuncaoContatoModel> request)
        {
            // The contact role schedule arrives in the body wrapped in
            // MelveLinGerAgendamentosModel.
            try
            {
                var service = new RennotiaAgendaService();
                // No type argument is written here, unlike most of the save calls. The declared
                // type of request decides which service method is bound.
                return Ok(service.GravarAgendaProcessoFuncaoContato(request));
            }
            catch (Exception e)
            {
                var mensagemDeErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(mensagemDeErro.StatusCode ?? 500, mensagemDeErro.Value);
            }
        }

        /// <summary>
        /// Integrar Venda perdida
        /// </summary>
        /// <returns></returns>
        [HttpPost("IntegrarVendaPerdida")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroDialogConfirmationModel), 208)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> IntegrarVendaPerdida(RennotiaParametroAgendamentoVendaPerdidaModel request)
        {
            // The lost sale request model is read from the body. This integration is named
            // Integrar rather than Importar.
            try
            {
                // RennotiaIntegracaoVendaPerdidaService is separate from the lost-sale reason
                // service above.
                var service = new RennotiaIntegracaoVendaPerdidaService();
                // IntegrarVendaPerdida's string result is the 200 body.
                return Ok(service.IntegrarVendaPerdida(request));
            }
            catch (Exception e)
            {
                var mensagemDeErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(mensagemDeErro.StatusCode ?? 500, mensagemDeErro.Value);
            }
        }

        /// <summary>
        /// Obter agendamentos de integração de importação venda perdida
        /// </summary>
        /// <returns></returns>
        [AcceptVerbs("GET")]
        [Route("ObterAgendamentosVendaPerdida")]
        [ProducesResponseType(typeof(List<MelveLinGerAgendamentosModel<RennotiaParametroAgendamentoVendaPerdidaModel>>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<MelveLinGerAgendamentosModel<RennotiaParametroAgendamentoVendaPerdidaModel>>> ObterAgendamentosVendaPerdida()
        {
            // GET with no input for lost sale schedules.
            try
            {
                var service = new RennotiaAgendaService();
                // The lost sale model type argument shapes the returned list. It is distinct from
                // the MotVendaPerdida model.
                return Ok(service.ObterAgendamentosVendaPerdida<RennotiaParametroAgendamentoVendaPerdidaModel>());
            }
            catch (Exception e)
            {
                var mensagemDeErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(mensagemDeErro.StatusCode ?? 500, mensagemDeErro.Value);
            }
        }

        /// <summary>
        /// Gravar agendamento de processo de venda perdida
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [HttpPost("GravarAgendaProcessoVendaPerdida")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroDialogConfirmationModel), 208)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> GravarAgendaProcessoVendaPerdida(MelveLinGerAgendamentosModel<RennotiaParametroAgendamentoVendaPerdidaModel> request)
        {
            // The lost sale schedule to save comes from the body.
            try
            {
                var service = new RennotiaAgendaService();
                // Saved with the same model type ObterAgendamentosVendaPerdida reads. The
                // service's string is returned.
                return Ok(service.GravarAgendaProcessoVendaPerdida<RennotiaParametroAgendamentoVendaPerdidaModel>(request));
            }
            catch (Exception e)
            {
                var mensagemDeErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(mensagemDeErro.StatusCode ?? 500, mensagemDeErro.Value);
            }
        }

        #region Implantação Cig - Aplicação

        /// <summary>
        /// Importar Aplicação
        /// </summary>
        /// <returns></returns>
        [HttpPost("ImportarAplicacaoCig")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroDialogConfirmationModel), 208)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> ImportarAplicacaoCig(RennotiaParametroAgendamentoAplicacaoCigModel request)
        {
            // RennotiaParametroAgendamentoAplicacaoCigModel is read from the body and is used only
            // by the Cig import.
            try
            {
                // The Cig import has its own service, separate from both
                // RennotiaIntegracaoAplicacaoService and the Post variant below.
                var service = new RennotiaIntegracaoAplicacaoCigService();
                // ImportarAplicacaoCig's string result is returned with 200.
                return Ok(service.ImportarAplicacaoCig(request));
            }
            catch (Exception e)
            {
                var mensagemDeErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(mensagemDeErro.StatusCode ?? 500, mensagemDeErro.Value);
            }
        }

        /// <summary>
        /// Obter agendamentos de integração de importação Aplicação
        /// </summary>
        /// <returns></returns>
        [AcceptVerbs("GET")]
        [Route("ObterAgendamentosAplicacaoCig")]
        [ProducesResponseType(typeof(List<MelveLinGerAgendamentosModel<RennotiaParametroAgendamentoAplicacaoCigModel>>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<MelveLinGerAgendamentosModel<RennotiaParametroAgendamentoAplicacaoCigModel>>> ObterAgendamentosAplicacaoCig()
        {
            // No parameters are taken. The Cig application model is chosen by the type argument.
            try
            {
                var service = new RennotiaAgendaService();
                // Returns the Cig application schedules, not the Post variant's, which have their
                // own endpoint below.
                return Ok(service.ObterAgendamentosAplicacaoCig<RennotiaParametroAgendamentoAplicacaoCigModel>());
            }
            catch (Exception e)
            {
                var mensagemDeErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(mensagemDeErro.StatusCode ?? 500, mensagemDeErro.Value);
            }
        }

        /// <summary>
        /// Gravar agendamento de processo de Aplicação
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [HttpPost("GravarAgendaProcessoAplicacaoCig")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroDialogConfirmationModel), 208)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> GravarAgendaProcessoAplicacaoCig(MelveLinGerAgendamentosModel<RennotiaParametroAgendamentoAplicacaoCigModel> request)
        {
            // The Cig schedule arrives in the body wrapped in the generic schedule model.
            try
            {
                var service = new RennotiaAgendaService();
                // No explicit type argument is given. The request's declared type decides which
                // service method is bound.
                return Ok(service.GravarAgendaProcessoAplicacaoCig(request));
            }
            catch (Exception e)
            {
                var mensagemDeErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(mensagemDeErro.StatusCode ?? 500, mensagemDeErro.Value);
            }
        }

        /// <summary>
        /// Integração aplicação CIG
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [HttpPost("IntegrarAplicacaoCig")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroDialogConfirmationModel), 208)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> IntegrarAplicacaoCig(RennotiaParametroAgendamentoAplicacaoCigPostModel request)
        {
            // RennotiaParametroAgendamentoAplicacaoCigPostModel is bound from the body of this
            // POST.
            try
            {
                // This service differs from RennotiaIntegracaoAplicacaoCigService used by
                // ImportarAplicacaoCig, although both expose a Cig method.
                var service = new RennotiaIntegracaoAplicacaoCigPostService();
                // The Post variant pushes Cig application data through
                // RennotiaIntegracaoAplicacaoCigPostService. Its schedules are stored under a separate
                // model, RennotiaParametroAgendamentoAplicacaoCigPostModel.
                return Ok(service.IntegrarAplicacaoCig(request));
            }
            catch (Exception e)
            {
                // Failures of the Cig push follow the same mapping to status and body as every
                // other action here.
                var mensagemDeErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(mensagemDeErro.StatusCode ?? 500, mensagemDeErro.Value);
            }
        }

        /// <summary>
        /// Obter agendamentos de integração de aplicação cig
        /// </summary>
        /// <returns></returns>
        [AcceptVerbs("GET")]
        [Route("ObterAgendamentosAplicacaoCigPost")]
        [ProducesResponseType(typeof(List<MelveLinGerAgendamentosModel<RennotiaParametroAgendamentoAplicacaoCigPostModel>>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<MelveLinGerAgendamentosModel<RennotiaParametroAgendamentoAplicacaoCigPostModel>>> ObterAgendamentosAplicacaoCigPost()
        {
            // GET with no input for the Cig Post schedules.
            try
            {
                var service = new RennotiaAgendaService();
                // The Post model type argument keeps these schedules apart from the ones returned
                // by ObterAgendamentosAplicacaoCig.
                return Ok(service.ObterAgendamentosAplicacaoCigPost<RennotiaParametroAgendamentoAplicacaoCigPostModel>());
            }
            catch (Exception e)
            {
                var mensagemDeErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(mensagemDeErro.StatusCode ?? 500, mensagemDeErro.Value);
            }
        }

        /// <summary>
        /// Gravar agendamento de processo de aplicação cig
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [HttpPost("GravarAgendaProcessoAplicacaoCigPost")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroDialogConfirmationModel), 208)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> GravarAgendaProcessoAplicacaoCigPost(MelveLinGerAgendamentosModel<RennotiaParametroAgendamentoAplicacaoCigPostModel> request)
        {
            // The Cig Post schedule is read from the body.
            try
            {
                var service = new RennotiaAgendaService();
                // As with the other Cig save, no type argument is written. The request type
                // determines the bound method.
                return Ok(service.GravarAgendaProcessoAplicacaoCigPost(request));
            }
            catch (Exception e)
            {
                var mensagemDeErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(mensagemDeErro.StatusCode ?? 500, mensagemDeErro.Value);
            }
        }
        #endregion


        /// <summary>
        /// Obter o total de propostas ainda não integradas
        /// </summary>
        /// <param name="filtro">Filtros de proposta</param>
        /// <returns>Retorna o total de propostas ainda não integradas</returns>
        [HttpPost("ObterPropostasNaoIntegradas")]
        [ProducesResponseType(typeof(int), 200)]
        [ProducesResponseType(typeof(int), 208)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<int> ObterPropostasNaoIntegradas(RennotiaParametroAgendamentoPropostaModel filtro)
        {
            // The proposal filter is a RennotiaParametroAgendamentoPropostaModel from the body,
            // the same type IntegrarProposta takes.
            try
            {
                // Counting uses the same RennotiaIntegracaoEnvioPropostaService type that runs the
                // integration, on its own instance.
                var service = new RennotiaIntegracaoEnvioPropostaService();
                // The count is taken into an int local before the response is built. The declared
                // 208 response also carries an int, but it can only come from the catch.
                int valor = service.ObterQuantidadePropostasNaoIntegradas(filtro);

                // The count of proposals not yet integrated is the 200 body. For example, a result
                // of 0 is still sent as a normal 200 with the value 0.
                return Ok(valor);
            }
            catch (Exception e)
            {
                var mensagemDeErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(mensagemDeErro.StatusCode ?? 500, mensagemDeErro.Value);
            }
        }

        /// <summary>
        /// Integração da entidade proposta
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [HttpPost("IntegrarProposta")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroDialogConfirmationModel), 208)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> IntegrarProposta(RennotiaParametroAgendamentoPropostaModel request)
        {
            // The proposal integration request uses the same model as the count endpoint above,
            // read from the body.
            try
            {
                // A fresh RennotiaIntegracaoEnvioPropostaService runs the integration for this
                // call.
                var service = new RennotiaIntegracaoEnvioPropostaService();
                // IntegrarProposta's string result is returned with 200.
                return Ok(service.IntegrarProposta(request));
            }
            catch (Exception e)
            {
                var mensagemDeErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(mensagemDeErro.StatusCode ?? 500, mensagemDeErro.Value);
            }
        }

        /// <summary>
        /// Obter agendamentos de integração de proposta
        /// </summary>
        /// <returns></returns>
        [AcceptVerbs("GET")]
        [Route("ObterAgendamentosProposta")]
        [ProducesResponseType(typeof(List<MelveLinGerAgendamentosModel<RennotiaParametroAgendamentoPropostaModel>>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<MelveLinGerAgendamentosModel<RennotiaParametroAgendamentoPropostaModel>>> ObterAgendamentosProposta()
        {
            // No input for proposal schedules.
            try
            {
                var service = new RennotiaAgendaService();
                // The proposal model type argument shapes the returned list.
                return Ok(service.ObterAgendamentosProposta<RennotiaParametroAgendamentoPropostaModel>());
            }
            catch (Exception e)
            {
                var mensagemDeErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(mensagemDeErro.StatusCode ?? 500, mensagemDeErro.Value);
            }
        }

        /// <summary>
        /// Gravar agendamento de processo de proposta
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [HttpPost("GravarAgendaProcessoProposta")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroDialogConfirmationModel), 208)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> GravarAgendaProcessoProposta(MelveLinGerAgendamentosModel<RennotiaParametroAgendamentoPropostaModel> request)
        {
            // The proposal schedule comes from the body in the generic wrapper.
            try
            {
                var service = new RennotiaAgendaService();
                // No explicit type argument is given, so the request's declared type selects the
                // method. The service's string is returned.
                return Ok(service.GravarAgendaProcessoProposta(request));
            }
            catch (Exception e)
            {
                var mensagemDeErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(mensagemDeErro.StatusCode ?? 500, mensagemDeErro.Value);
            }
        }

        /// <summary>
        /// Integração da entidade proposta veículo
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [HttpPost("IntegrarPropostaVeiculo")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroDialogConfirmationModel), 208)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> IntegrarPropostaVeiculo(RennotiaParametroAgendamentoPropostaVeiculoModel request)
        {
            // RennotiaParametroAgendamentoPropostaVeiculoModel is bound from the body.
            try
            {
                // Proposal-vehicle integration uses its own service, separate from the proposal
                // service.
                var service = new RennotiaIntegracaoEnvioPropostaVeiculoService();
                // IntegrarPropostaVeiculo's string is the 200 body.
                return Ok(service.IntegrarPropostaVeiculo(request));
            }
            catch (Exception e)
            {
                var mensagemDeErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(mensagemDeErro.StatusCode ?? 500, mensagemDeErro.Value);
            }
        }

        /// <summary>
        /// Obter agendamentos de integração de proposta veículo
        /// </summary>
        /// <returns></returns>
        [AcceptVerbs("GET")]
        [Route("ObterAgendamentosPropostaVeiculo")]
        [ProducesResponseType(typeof(List<MelveLinGerAgendamentosModel<RennotiaParametroAgendamentoPropostaVeiculoModel>>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<MelveLinGerAgendamentosModel<RennotiaParametroAgendamentoPropostaVeiculoModel>>> ObterAgendamentosPropostaVeiculo()
        {
            // GET with no parameters for proposal-vehicle schedules.
            try
            {
                var service = new RennotiaAgendaService();
                // The proposal-vehicle model type argument selects the schedule shape returned.
                return Ok(service.ObterAgendamentosPropostaVeiculo<RennotiaParametroAgendamentoPropostaVeiculoModel>());
            }
            catch (Exception e)
            {
                var mensagemDeErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(mensagemDeErro.StatusCode ?? 500, mensagemDeErro.Value);
            }
        }

        /// <summary>
        /// Gravar agendamento de processo de proposta veículo
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [HttpPost("GravarAgendaProcessoPropostaVeiculo")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroDialogConfirmationModel), 208)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> GravarAgendaProcessoPropostaVeiculo(MelveLinGerAgendamentosModel<RennotiaParametroAgendamentoPropostaVeiculoModel> request)
        {
            // The proposal-vehicle schedule is read from the body.
            try
            {
                var service = new RennotiaAgendaService();
                // The call has no type argument, and the request's declared type determines the
                // bound method. The service's string is returned with 200.
                return Ok(service.GravarAgendaProcessoPropostaVeiculo(request));
            }
            catch (Exception e)
            {
                var mensagemDeErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(mensagemDeErro.StatusCode ?? 500, mensagemDeErro.Value);
            }
        }

    }
}
