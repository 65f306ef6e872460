/*
 * Exposes the FAA service-flow agenda and its related screens as HTTP endpoints. Each action
 * passes its route, query or body values to a business module and returns the module's result with
 * status 200. Agenda, tab, VW-parameter and registration calls share the AgendaFaaModulo field.
 * Contact forms, resellers, users, providences and the phone-central tab use other modules, either
 * created per call or called statically. Every action has the same catch block, which turns any
 * exception into an HTTP status and payload through ExceptionManager.RetornaMensagemDeErro. The
 * controller keeps no state besides the module field, and no action depends on another being
 * called first.
 */
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Geral;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.FluxoAtendimento
{
    /// <summary>
    /// Prefix joined to each action's own Route, so ObterAgendaFaa answers GET
    /// FluxoAtendimento/AgendaFluxoAtendimento/ObterAgendaFaa/1/10/7/false.
    /// </summary>
    [Route("FluxoAtendimento/AgendaFluxoAtendimento")]
    [ApiController]
    public class AgendFluxoAtendimentoController : ControllerBase
    {
        /// <summary>
        /// One module instance per controller instance. ASP.NET Core builds a controller for each
        /// request, so this instance is not shared across requests.
        /// </summary>
        private readonly AgendaFaaModulo Modulo = new AgendaFaaModulo();

        /// <summary>
        /// All four segments are required. For ObterAgendaFaa/1/10/7/false the binder gives
        /// empresa=1, revendas="10", usuario=7 and mostrarAgendamentosFuturos=false. revendas stays
        /// raw text and reaches the module unparsed.
        /// </summary>
        [MethodGroup("Catalogo.Veiculos.GestaoShowRoom")]
        [MethodGroup("Catalogo.Veiculos.GestaoShowRoomPremium")]
        /// <summary>
        /// Método que retorna a agenda do fluxo de atendimento
        /// </summary>
        /// <param name="empresa">código da empresa</param>
        [HttpGet]
        [Route("ObterAgendaFaa/{empresa}/{revendas}/{usuario}/{mostrarAgendamentosFuturos}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(List<AgendaFaaModel>))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]

        public ActionResult<List<AgendaFaaModel>> ObterAgendaFaa(int empresa, string revendas, int usuario, bool mostrarAgendamentosFuturos)
        {
            // Any exception thrown by the module is caught here, so a failure comes back as a
            // status code and payload rather than an unhandled error.
            try
            {
                // The reference date is the server's local clock, read once per request. The same
                // inputs can therefore return different agendas at different times.
                List<AgendaFaaModel> retorno = Modulo.GetAgendaFaa(empresa, revendas, usuario, DateTime.Now, mostrarAgendamentosFuturos);
                return Ok(retorno);
            }
            catch (Exception exception)
            {
                // The helper returns an object with a nullable StatusCode and a Value. The
                // ProducesResponseType codes above only document the endpoint; the real status is
                // whatever the helper sets.
                var result = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                // When the helper leaves StatusCode null, the response falls back to 500 with the
                // helper's Value as the body.
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// POST with a complex parameter: [ApiController] binds dados from the JSON body. Invalid
        /// model state is rejected with 400 before the action body runs.
        /// </summary>
        [MethodGroup("CentralTelefonica")]
        [AcceptVerbs("POST")]
        [Route("ExibirAbaCentralTelefonica")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(bool))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        /// <summary>
        /// Método para exibir ou não a aba de central telefonica
        /// </summary>
        /// <param name="dados"></param>
        public ActionResult<bool> ExibirAbaCentralTelefonica(CentralTelefonicaConstructorModel dados)
        {
            try
            {
                // A new CentralTelefonicaModulo is built for each call. Its boolean answer is
                // returned as is, with status 200.
                return Ok(new CentralTelefonicaModulo().ExibirAbaCentralTelefonica(dados));
            }
            catch (Exception exception)
            {
                var result = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>Método que retorna os parâmetros para a tela de mostrar parâmetros da VW</summary>
        /// <param name="empresa">código da empresa</param>
        /// <param name="revenda">código da revenda</param>
        /// <param name="usuario">código do usuário logado</param>
        [AcceptVerbs("GET")]
        [Route("MostrarParametrosVW/{empresa}/{revenda}/{usuario}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(MostrarParametrosVWModel))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<MostrarParametrosVWModel> MostrarParametrosVW(int empresa, int revenda, int usuario)
        {
            try
            {
                // Uses the shared module field, like ObterAgendaFaa, HabilitarAbas, BloquearAbas
                // and FuncoesAgendaFAA.
                MostrarParametrosVWModel retorno = this.Modulo.MostrarParametrosVW(empresa, revenda, usuario);
                return Ok(retorno);
            }
            catch (Exception exception)
            {
                var result = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// Every input comes from the route and there is no body. Here usuario is the first
        /// segment, unlike empresa-first routes such as MostrarParametrosVW.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("RegistrarAtendimento/{usuario}/{empresa}/{revenda}/{cliente}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        public ActionResult<string> RegistrarAtendimento(int usuario, int empresa, int revenda, int cliente)
        {
            try
            {
                // Only completion matters: if the module throws, control jumps to the catch and
                // the success text is never sent.
                this.Modulo.RegistrarAtendimento(usuario, empresa, revenda, cliente);
                // The response text is fixed, and nothing from the module call is echoed back to
                // the caller.
                return Ok("Atendimento Iniciado com Sucesso");
            }
            catch (Exception exception)
            {
                var result = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>
        /// The route has no placeholder for empresa, so it is read from the query string, e.g.
        /// DropDownFormaContatoFAA?empresa=3.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("DropDownFormaContatoFAA")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(List<CacFormaContatoSimplificadoModel>))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(StatusCodes.Status503ServiceUnavailable, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<CacFormaContatoSimplificadoModel>> DropDownFormaContatoFAA(int empresa)
        {
            try
            {
                // Static call: no module instance is created for this lookup.
                List<CacFormaContatoSimplificadoModel> modelo = CacFormaContatoModulo.DropDownFormaContatoFAA(empresa);
                return Ok(modelo);
            }
            catch (Exception exception)
            {
                // The 503 declared above can only appear if the helper's StatusCode says so;
                // otherwise the same 500 fallback applies.
                var result = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>Método que habilita as abas durante o fluxo de atendimento</summary>
        /// <param name="empresa">código da empresa</param>
        /// <param name="revenda">código da revenda</param>
        /// <param name="Usuario">código do usuário logado</param>
        /// <param name="Alterar">Flag se o usuário tem acesso para editar um contato</param>
        /// <param name="Origem">Flag da origem do registro aberto para atendimento</param>
        [AcceptVerbs("GET")]
        [Route("HabilitarAbas/{Usuario}/{Alterar}/{Origem}/{empresa}/{revenda}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(HabilitarAbasModel))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<HabilitarAbasModel> HabilitarAbas(int Usuario, bool Alterar, char Origem, int empresa, int revenda)
        {
            // Origem is a char, so its route segment must bind to a single character. A binding
            // error is turned into a 400 by [ApiController] before this block runs.
            try
            {
                // The module takes Origem last, after empresa and revenda, while the route puts it
                // third. When editing, match arguments by name, not by position.
                HabilitarAbasModel retorno = this.Modulo.HabilitarAbas(Usuario, Alterar, empresa, revenda, Origem);
                return Ok(retorno);
            }
            catch (Exception exception)
            {
                var result = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>Método que bloqueia as abas durante o fluxo de atendimento</summary>
        /// <param name="PermiteConsulta">Flag que habilita as abas de card unico</param>
        [AcceptVerbs("GET")]
        [Route("BloquearAbas/{PermiteConsulta}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(BloquearAbasModel))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<BloquearAbasModel> BloquearAbas(bool PermiteConsulta)
        {
            try
            {
                // The tab state depends only on PermiteConsulta; no company, reseller or user is
                // passed.
                BloquearAbasModel retorno = this.Modulo.BloquearAbas(PermiteConsulta);
                return Ok(retorno);
            }
            catch (Exception exception)
            {
                var result = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>Método que retorna as informações de mostrar, alterar e encerrar da agenda de fluxo de atendimento</summary>
        /// <param name="usuario">código do usuário logado</param>
        [AcceptVerbs("GET")]
        [Route("FuncoesAgendaFAA/{usuario}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(FuncoesAgendaFAAResult))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<FuncoesAgendaFAAResult> FuncoesAgendaFAA(int usuario)
        {
            try
            {
                // Only the user code reaches the module; the result describes the show, change and
                // close options of the FAA agenda.
                FuncoesAgendaFAAResult retorno = this.Modulo.FuncoesAgendaFAA(usuario);
                return Ok(retorno);
            }
            catch (Exception exception)
            {
                var result = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("SelRegistroRevendaFAA")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(SelRegistro))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroRevendaFAA(SelRegistroRevendaFAARequest pFiltro)
        {
            try
            {
                // pFiltro is bound from the JSON body, and a new GerRevendaModulo handles each
                // request.
                SelRegistro retorno = new GerRevendaModulo().SelRegistroRevendaFAA(pFiltro);
                return Ok(retorno);
            }
            catch (Exception exception)
            {
                var result = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>Método que retorna a lista de usuários</summary>
        /// <param name="pFiltro">Filtro com os valores para retornar a lista de usuários</param>
        [AcceptVerbs("POST")]
        [Route("RetornaListaUsuarios")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(List<UsuarioInfoModel>))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<UsuarioInfoModel>> RetornaListaUsuarios(RetornaListaUsuariosRequest pFiltro)
        {
            try
            {
                // The filter comes from the body; the list from UsuariosModulo is returned
                // unchanged, including when it is empty.
                List<UsuarioInfoModel> retorno = new UsuariosModulo().RetornaListaUsuarios(pFiltro);
                return Ok(retorno);
            }
            catch (Exception exception)
            {
                var result = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        /// <summary>Método que bloqueia a edição dos contatos em aberto no fluxo de atendimento de FAA</summary>
        /// <param name="empresa">código da empresa</param>
        /// <param name="revenda">código da revenda</param>
        /// <param name="contato">código do contato</param>
        [AcceptVerbs("GET")]
        [Route("ValidaAlterarContatoFAA/{empresa}/{revenda}/{contato}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(bool))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<bool> ValidaAlterarContatoFAA(int empresa, int revenda, long contato)
        {
            try
            {
                // contato is a long, so route values beyond the int range are accepted. The
                // boolean says whether the open contact may still be edited.
                bool retorno = new CacProvidenciaModulo().PermiteAlterarContatoFAA(empresa, revenda, contato);
                return Ok(retorno);
            }
            catch (Exception exception)
            {
                var result = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("BuscaProvidencias")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(List<BuscaProvidenciasResult>))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<BuscaProvidenciasResult>> BuscaProvidencias(BuscaProvidenciasRequest result)
        {
            try
            {
                // The parameter is named result, so the request filter is passed on under that
                // name.
                List<BuscaProvidenciasResult> retorno = new CacProvidenciaModulo().BuscaProvidencias(result);
                return Ok(retorno);
            }
            catch (Exception exception)
            {
                // C# forbids a local named like a parameter of the enclosing method, so this
                // exception result uses result1.
                var result1 = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(result1.StatusCode ?? 500, result1.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("AtualizaAcaoCorretiva")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AtualizaAcaoCorretiva(AtualizaAcaoCorretivaRequest pFiltro)
        {
            try
            {
                // The module call returns nothing used here; success is signalled only by the
                // fixed message below.
                new CacProvidenciaModulo().AtualizaAcaoCorretiva(pFiltro);
                return Ok("Ação Corretiva Realizada com sucesso!");
            }
            catch (Exception exception)
            {
                // Same mapping as every other action: helper status, or 500 when it has none.
                var result = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(result.StatusCode ?? 500, result.Value);
            }
        }        
    }
}
