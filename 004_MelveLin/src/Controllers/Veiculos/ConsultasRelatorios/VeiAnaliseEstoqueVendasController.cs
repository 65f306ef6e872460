/*
 * Exposes the vehicle stock and sales analysis screen as HTTP endpoints under
 * Veiculos/VeiAnaliseEstoqueVendas, where every action passes its bound input to a single module
 * or service call and wraps the outcome in an HTTP result. The actions fall into four groups:
 * validation, query and profit calculation through the shared analysis module; SelRegistro lookup
 * lists for filters such as family, model, seller, colour, fuel and situation; PUT actions that
 * change vehicles and answer an empty 200; and scheduling and report generation through two
 * service fields. The controller keeps no state between actions and imposes no order of calls.
 * Every action ends in the same catch block, so errors are mapped the same way everywhere.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Veiculo.Modulo;
using MelveLin.Veiculo.Services;
using MelveLin.Veiculo.Services.Agendamento;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;

namespace MelveLin.Controllers.Veiculos.ConsultasRelatorios
{
    using Geral = MelveLin.Geral;
    using Faturamento = MelveLin.Faturamento;
    /// <summary>
    /// The class template is the constant rota, and each action's own template is appended to it,
    /// so for example ValidaCalculoCustoVeiculos answers at
    /// Veiculos/VeiAnaliseEstoqueVendas/ValidaCalculoCustoVeiculos.
    /// </summary>
    [Route(rota)]
    [ApiController]
    public class VeiAnaliseEstoqueVendasController : ControllerBase
    {
        /// <summary>
        /// Field initializers run once per controller instance, and default ASP.NET Core activation
        /// builds a new controller for each request, so these objects are not shared between
        /// requests.
        /// </summary>
        private readonly VeiAnaliseEstoqueVendasModulo modulo = new();
        /// <summary>
        /// The constructor receives a null argument; SelRegistroSiteCarClick is the only action
        /// that uses this field.
        /// </summary>
        private readonly Geral.Modulos.GerDBVersaoModulo gerDBVersaoModulo = new(null);
        /// <summary>
        /// Used by the scheduling actions: AgendamentoAnaliseEstoqueVendas writes through it and
        /// ObterAgendamentoAnaliseEstoqueVendas reads through it.
        /// </summary>
        private readonly AgendamentoAnaliseEstoqueService agendamentoAnaliseEstoqueService = new();
        /// <summary>
        /// Used only by GerarRelatorioAnaliseVendaEstoqueEnvioEmail.
        /// </summary>
        private readonly AnaliseEstoqueRelatorioService analiseEstoqueRelatorioService = new();
        private const string rota = "Veiculos/VeiAnaliseEstoqueVendas";

        /// <summary>
        /// Although 208 and 412 are declared, the body only calls Ok or StatusCode, so any non-200
        /// status can only come from the ObjectResult built in the catch block.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("ValidaCalculoCustoVeiculos")]
        [ProducesResponseType(statusCode: 200, type: typeof(string))]
        [ProducesResponseType(statusCode: 208, type: typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType(statusCode: 412, type: typeof(string))]
        [ProducesResponseType(statusCode: 500, type: typeof(BeltaroExceptionModel))]
        public ActionResult<string> ValidaCalculoCustoVeiculos(ValidaCalculoCustoVeiculosRequest model)
        {
            try
            {
                // The module's string is returned as the 200 body; with [ApiController] the
                // complex model is bound from the request body.
                return Ok(modulo.ValidaCalculoCustoVeiculos(model));
            }
            catch (System.Exception ex)
            {
                // Turns any exception into an ObjectResult; only its StatusCode and Value are
                // copied into a new result, so content types or formatters set on it are not
                // carried over.
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // When the exception manager leaves StatusCode null, the response falls back to
                // 500.
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Main analysis query; parametros arrives in the JSON body.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("ConsultaPrincipalAnaliseEstoqueVeiculos")]
        [ProducesResponseType(statusCode: 200, type: typeof(List<ConsultaAnaliseEstoqueResult>))]
        [ProducesResponseType(statusCode: 412, type: typeof(string))]
        [ProducesResponseType(statusCode: 500, type: typeof(BeltaroExceptionModel))]
        public ActionResult<List<ConsultaAnaliseEstoqueResult>> ConsultaPrincipalAnaliseEstoqueVeiculos(ParametrosConsultaAnaliseEstoque parametros)
        {
            try
            {
                // If the module returns null rather than a list, the default output formatters
                // answer 204 No Content instead of 200.
                return Ok(modulo.ConsultaPrincipalAnaliseEstoqueVeiculos(parametros));
            }
            catch (System.Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// mediaSimples comes from the last URL segment and binds to a single char; a segment of
        /// any other length fails binding and [ApiController] returns 400 before the body runs.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("CalculaLucroVeiculos/{mediaSimples}")]
        [ProducesResponseType(statusCode: 200, type: typeof(decimal?))]
        [ProducesResponseType(statusCode: 412, type: typeof(string))]
        [ProducesResponseType(statusCode: 500, type: typeof(BeltaroExceptionModel))]
        public ActionResult<decimal?> CalculaLucroVeiculos(List<ConsultaAnaliseEstoqueResult> listaVeiculos, char mediaSimples)
        {

            try
            {
                // The list from the body and the route char go to the module unchanged; a null
                // decimal result is sent as 204 by the default formatters.
                return Ok(modulo.CalculaLucroVeiculos(listaVeiculos, mediaSimples));
            }
            catch (System.Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Shares the same parameter type as the main query, so clients can send one parameter
        /// object to both routes.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("ObterInputsInvisiveis")]
        [ProducesResponseType(statusCode: 200, type: typeof(ObterInputsInvisiveisAnaliseEstoqueVendas))]
        [ProducesResponseType(statusCode: 500, type: typeof(BeltaroExceptionModel))]
        public ActionResult<ObterInputsInvisiveisAnaliseEstoqueVendas> ObterInputsInvisiveis(ParametrosConsultaAnaliseEstoque parametros)
        {
            try
            {
                // The module result goes straight into a 200 response with no further shaping
                // here.
                return Ok(modulo.ObterInputsInvisiveis(parametros));
            }
            catch (System.Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Builds a lookup list of expenses and revenues with VeiDespesaModulo from the
        /// Application.Veiculos namespace, not from the imported Veiculo.Modulo namespace.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("SelRegistroDespesasReceitas")]
        [ProducesResponseType(statusCode: 200, type: typeof(Utils.CNPComponentes.SelRegistro))]
        [ProducesResponseType(statusCode: 500, type: typeof(BeltaroExceptionModel))]
        public ActionResult<Utils.CNPComponentes.SelRegistro> SelRegistroDespesasReceitas(SelRegistroVeiReceitasDespesas pFiltro)
        {
            Utils.CNPComponentes.SelRegistro combo;
            // The module is created before the try, so an exception raised by its constructor does
            // not reach the catch below.
            Application.Veiculos.VeiDespesaModulo despesaModulo = new();

            try
            {

                // The filter from the body is passed straight to the module, and the combo is
                // returned without change.
                combo = despesaModulo.SelRegistroDespesasReceitas(pFiltro);

                return Ok(combo);
            }
            catch (System.Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// The route has no type constraint on {usuario}, so a non-numeric segment still matches
        /// and then fails int binding, which [ApiController] answers with 400.
        /// </summary>
        [AcceptVerbs(@"POST")]
        [Route(@"SelRegistroEmpresaRevendaUsuario/{usuario}")]
        [ProducesResponseType(statusCode: 200, type: typeof(Utils.CNPComponentes.SelRegistro))]
        [ProducesResponseType(statusCode: 412, type: typeof(string))]
        [ProducesResponseType(statusCode: 500, type: typeof(BeltaroExceptionModel))]
        public ActionResult SelRegistroEmpresaRevendaUsuario(Geral.Modulos.Cadastro.Usuarios.UsuariosModulo model, int usuario)
        {
            try
            {
                // A fresh UsuariosModulo performs the lookup and receives the body-bound instance
                // as its first argument, together with the fixed 93800 and the user id from the
                // route.
                return Ok(new Geral.Modulos.Cadastro.Usuarios.UsuariosModulo().SelRegistroEmpresaRevendaUsuario(model, 93800, usuario));
            }
            catch (System.Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// HttpPost with a template is the same as AcceptVerbs("POST") plus Route; EmpresaRevendas
        /// is taken from the URL as a raw string and is not parsed here.
        /// </summary>
        [HttpPost("SelRegistroFamilia/{EmpresaRevendas}")]
        [ProducesResponseType(statusCode: 200, type: typeof(Utils.CNPComponentes.SelRegistro))]
        [ProducesResponseType(statusCode: 500, type: typeof(BeltaroExceptionModel))]
        public ActionResult<Utils.CNPComponentes.SelRegistro> SelRegistroFamilia(FiltroSelRegVeiFamilia pFiltro, string EmpresaRevendas)
        {
            try
            {
                // The filter from the body and the raw company string are passed as they are to a
                // new VeiFamiliaModulo.
                return Ok(new Veiculo.Modulo.VeiFamiliaModulo().SelRegistroFamiliaPorEmpresaRevenda(pFiltro, EmpresaRevendas));
            }
            catch (System.Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// The route segment reads SelRegistroModelo while the method is named
        /// SelRegistroModeloAnaliseEstoque, so clients call the route name.
        /// </summary>
        [HttpPost("SelRegistroModelo/{EmpresaRevendas}")]
        [ProducesResponseType(statusCode: 200, type: typeof(Utils.CNPComponentes.SelRegistro))]
        [ProducesResponseType(statusCode: 500, type: typeof(BeltaroExceptionModel))]
        public ActionResult<Utils.CNPComponentes.SelRegistro> SelRegistroModeloAnaliseEstoque(Veiculo.Modulo.VeiModeloModulo pFiltro, string EmpresaRevendas)
        {
            try
            {
                // As with the user lookup, the bound module object serves as the filter argument
                // for a separately created instance.
                return Ok(new Veiculo.Modulo.VeiModeloModulo().SelRegistroModeloAnaliseEstoque(pFiltro, EmpresaRevendas));
            }
            catch (System.Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// The seller list comes from the billing module, reached through the Faturamento alias
        /// declared at the top of the namespace.
        /// </summary>
        [HttpPost("SelRegistroVendedor/{EmpresaRevendas}")]
        [ProducesResponseType(statusCode: 200, type: typeof(Utils.CNPComponentes.SelRegistro))]
        [ProducesResponseType(statusCode: 500, type: typeof(BeltaroExceptionModel))]
        public ActionResult<Utils.CNPComponentes.SelRegistro> SelRegistroVendedorAnaliseEstoqueVendas(DTO.Models.Faturamento.VendedorSelRegistro pFiltro, string EmpresaRevendas)
        {
            try
            {
                // The filter DTO comes from the DTO.Models.Faturamento namespace, and the company
                // string from the route is passed on unchanged.
                return Ok(new Faturamento.Modulo.FatVendedorModulo().SelRegistroVendedorAnaliseEstoqueVendas(pFiltro, EmpresaRevendas));
            }
            catch (System.Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Takes no input; method and route names differ, and the list comes from the shared
        /// gerDBVersaoModulo field instead of a new instance.
        /// </summary>
        [HttpPost("SelRegistroDestaqueCarClick")]
        [ProducesResponseType(statusCode: 200, type: typeof(Utils.CNPComponentes.SelRegistro))]
        [ProducesResponseType(statusCode: 500, type: typeof(BeltaroExceptionModel))]
        public ActionResult<Utils.CNPComponentes.SelRegistro> SelRegistroDestaqueSiteCarClick()
        {
            try
            {
                // Whatever the shared module returns is sent back as the 200 body.
                return Ok(gerDBVersaoModulo.SelRegistroDestaqueSiteCarClick());
            }
            catch (System.Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// The route SelRegistroOpcional maps to the method SelRegistroModeloOpcional.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("SelRegistroOpcional")]
        [ProducesResponseType(statusCode: 200, type: typeof(Utils.CNPComponentes.SelRegistro))]
        [ProducesResponseType(statusCode: 500, type: typeof(BeltaroExceptionModel))]
        public ActionResult<Utils.CNPComponentes.SelRegistro> SelRegistroModeloOpcional(SelRegistroOpcionalRequest pFiltro)
        {
            try
            {
                // A new VeiOpcionalModulo builds the options list from the request filter.
                return Ok(new Veiculo.Modulo.VeiOpcionalModulo().SelRegistroModeloOpcional(pFiltro));
            }
            catch (System.Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// The template contains a slash, so the full path is
        /// Veiculos/VeiAnaliseEstoqueVendas/GerDepartamento/SelRegistro.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("GerDepartamento/SelRegistro")]
        [ProducesResponseType(statusCode: 200, type: typeof(Utils.CNPComponentes.SelRegistro))]
        [ProducesResponseType(statusCode: 500, type: typeof(BeltaroExceptionModel))]
        public ActionResult GerDepartamentoSelRegistro(Geral.Modulos.GerDepartamentoModuloSelRegistro model)
        {
            try
            {
                // Calls a static method, so no department module instance is created.
                return Ok(Geral.Modulos.GerDepartamentoModulo.SelRegistroGerDepartamentoModulo(model));
            }
            catch (System.Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// HttpPost() without a template, combined with a separate Route attribute, behaves the
        /// same as the other POST forms in this controller.
        /// </summary>
        [HttpPost()]
        [Route("SelRegistroVeiCor")]
        [ProducesResponseType(statusCode: 200, type: typeof(Utils.CNPComponentes.SelRegistro))]
        [ProducesResponseType(statusCode: 500, type: typeof(BeltaroExceptionModel))]
        public ActionResult<Utils.CNPComponentes.SelRegistro> SelRegistroVeiCor(VeiCorModulo pFiltro)
        {
            try
            {
                // The bound VeiCorModulo is used as the filter, and the second argument is always
                // true for this route.
                return Ok(new VeiCorModulo().SelRegistroVeiCor(pFiltro, true));
            }
            catch (System.Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// The request type is qualified with DTO.Models.Veiculo to refer to the model class that
        /// shares the method's name.
        /// </summary>
        [HttpPost()]
        [Route("SelRegistroEdicaoModelo")]
        [ProducesResponseType(statusCode: 200, type: typeof(Utils.CNPComponentes.SelRegistro))]
        [ProducesResponseType(statusCode: 500, type: typeof(BeltaroExceptionModel))]
        public ActionResult<Utils.CNPComponentes.SelRegistro> SelRegistroEdicaoModelo(DTO.Models.Veiculo.SelRegistroEdicaoModelo pFiltro)
        {
            try
            {
                // A new VeiModeloEdicaoModulo builds the list from the filter.
                return Ok(new VeiModeloEdicaoModulo().SelRegistroEdicaoModelo(pFiltro));
            }
            catch (System.Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// The bound VeiCombustivelModulo acts as the filter for a new instance of the same type.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("SelRegistroVeiCombustivel")]
        [ProducesResponseType(statusCode: 200, type: typeof(Utils.CNPComponentes.SelRegistro))]
        [ProducesResponseType(statusCode: 500, type: typeof(BeltaroExceptionModel))]
        public ActionResult<Utils.CNPComponentes.SelRegistro> SelRegistroVeiCombustivel(VeiCombustivelModulo pFiltro)
        {
            try
            {
                return Ok(new VeiCombustivelModulo().SelRegistroVeiCombustivel(pFiltro));
            }
            catch (System.Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Differs from SelRegistroVeiSituacaoMenuAcoes only in the boolean passed to the module:
        /// true here and false there, with the same request type.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("SelRegistroVeiSituacao")]
        [ProducesResponseType(statusCode: 200, type: typeof(Utils.CNPComponentes.SelRegistro))]
        [ProducesResponseType(statusCode: 500, type: typeof(BeltaroExceptionModel))]        
        public ActionResult<Utils.CNPComponentes.SelRegistro> SelRegistroVeiSituacao(SelRegistroVeiSituacaoRequest pFiltro)
        {
            try
            {
                // Passing true is the only difference from the menu-actions route below.
                return Ok(new VeiSituacaoModulo().SelRegistroVeiSituacao(pFiltro, true));
            }
            catch (System.Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Same request and module as SelRegistroVeiSituacao, called with false as the second
        /// argument.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("SelRegistroVeiSituacaoMenuAcoes")]
        [ProducesResponseType(statusCode: 200, type: typeof(Utils.CNPComponentes.SelRegistro))]
        [ProducesResponseType(statusCode: 500, type: typeof(BeltaroExceptionModel))]
        public ActionResult<Utils.CNPComponentes.SelRegistro> SelRegistroVeiSituacaoMenuAcoes(SelRegistroVeiSituacaoRequest pFiltro)
        {
            try
            {
                return Ok(new VeiSituacaoModulo().SelRegistroVeiSituacao(pFiltro, false));
            }
            catch (System.Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Brand lookup list built by the general module.
        /// </summary>
        [HttpPost()]
        [Route("SelRegistroMarca")]
        [ProducesResponseType(statusCode: 200, type: typeof(Utils.CNPComponentes.SelRegistro))]
        [ProducesResponseType(statusCode: 500, type: typeof(BeltaroExceptionModel))]
        public ActionResult<Utils.CNPComponentes.SelRegistro> SelRegistroMarca(GerMarcaSelRegistro filtro)
        {
            try
            {
                // The second argument is always false for this route.
                Utils.CNPComponentes.SelRegistro combo = new Geral.Modulos.GerMarcaModulo().SelRegistroMarca(filtro, false);

                return Ok(combo);
            }
            catch (System.Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// PUT action that changes vehicle prices; the model type name is spelled as it stands in
        /// the DTO namespace.
        /// </summary>
        [AcceptVerbs("PUT")]
        [Route("AlteraPrecoConcessionaria")]
        [ProducesResponseType(statusCode: 200, type: typeof(void))]
        [ProducesResponseType(statusCode: 500, type: typeof(BeltaroExceptionModel))]
        public ActionResult AlteraPrecoConcessionariaVeiculos(AlteraPecoConcessionariaVeiculoModel model)
        {
            try
            {
                // The module returns nothing; reaching the next line without an exception is the
                // only sign of success.
                new VeiVeiculoModulo().AlteraPrecoConcessionariaVeiculos(model);
                // Ok() with no value sends 200 with an empty body.
                return Ok();
            }
            catch (System.Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// PUT action that changes vehicle situations, following the same pattern of a void call
        /// followed by an empty 200.
        /// </summary>
        [AcceptVerbs("PUT")]
        [Route("AlteraSituacaoVeiculos")]
        [ProducesResponseType(statusCode: 200, type: typeof(void))]
        [ProducesResponseType(statusCode: 500, type: typeof(BeltaroExceptionModel))]
        public ActionResult AlteraSituacaoVeiculos(AlteraSituacaoVeiculoModel model)
        {
            try
            {
                // A new VeiVeiculoModulo handles every PUT in this controller, one instance per
                // call.
                new VeiVeiculoModulo().AlteraSituacaoVeiculos(model);
                return Ok();
            }
            catch (System.Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// 412 is declared here, but like every other error it can only come from the exception
        /// manager's result.
        /// </summary>
        [AcceptVerbs("PUT")]
        [Route("AlteraDestaqueSiteCarClickVeiculo")]
        [ProducesResponseType(statusCode: 200, type: typeof(void))]
        [ProducesResponseType(statusCode: 412, type: typeof(string))]
        [ProducesResponseType(statusCode: 500, type: typeof(BeltaroExceptionModel))]
        public ActionResult AlteraDestaqueSiteCarClickVeiculo(AlteraSiteCarClickModel model)
        {
            try
            {
                // Success is implied only by the call returning without throwing.
                new VeiVeiculoModulo().AlteraDestaqueSiteCarClickVeiculo(model);
                return Ok();
            }
            catch (System.Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Saves a schedule whose payload is the same parameter type the main analysis query uses.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("AgendamentoAnaliseEstoqueVendas")]
        [ProducesResponseType(statusCode: 200, type: typeof(string))]
        [ProducesResponseType(statusCode: 412, type: typeof(string))]
        [ProducesResponseType(statusCode: 500, type: typeof(BeltaroExceptionModel))]
        public ActionResult AgendamentoAnaliseEstoqueVendas(MelveLinGerAgendamentosModel<ParametrosConsultaAnaliseEstoque> parametrosAgendamento)
        {
            try
            {
                // The call returns nothing; the fixed confirmation text below is sent whenever it
                // completes without throwing.
                agendamentoAnaliseEstoqueService.GravaAgendamento(parametrosAgendamento);
                return Ok("Processo de agendamento realizado com sucesso!");
            }
            catch (System.Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// GET with no input; the returned schedules carry
        /// ParametrosAgendamentoConsultaAnaliseEstoque, a different payload type from the
        /// ParametrosConsultaAnaliseEstoque accepted by the POST.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("ObterAgendamentoAnaliseEstoqueVendas")]
        [ProducesResponseType(statusCode: 200, type: typeof(ActionResult<List<MelveLinGerAgendamentosModel<ParametrosAgendamentoConsultaAnaliseEstoque>>>))]
        [ProducesResponseType(statusCode: 412, type: typeof(string))]
        [ProducesResponseType(statusCode: 500, type: typeof(BeltaroExceptionModel))]
        public ActionResult<List<MelveLinGerAgendamentosModel<ParametrosAgendamentoConsultaAnaliseEstoque>>> ObterAgendamentoAnaliseEstoqueVendas()
        {
            try
            {
                // The service's list goes straight into a 200 response.
                return Ok(agendamentoAnaliseEstoqueService.Obter());
            }
            catch (System.Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Takes a full schedule object in the body, the same type the scheduling POST accepts, and
        /// has the report service produce the report for it.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("GerarRelatorioAnaliseVendaEstoqueEnvioEmail")]
        [ProducesResponseType(statusCode: 200, type: typeof(string))]
        [ProducesResponseType(statusCode: 412, type: typeof(string))]
        [ProducesResponseType(statusCode: 500, type: typeof(BeltaroExceptionModel))]
        public ActionResult<string> GerarRelatorioAnaliseVendaEstoqueEnvioEmail(MelveLinGerAgendamentosModel<ParametrosConsultaAnaliseEstoque> agenda)
        {
            try
            {
                // No result is read from the service; only the absence of an exception leads to
                // the success message.
                analiseEstoqueRelatorioService.GeraRelatorio(agenda);

                // The fixed text is sent once GeraRelatorio returns; any exception instead takes
                // the shared catch path.
                return Ok("Relatório enviado com sucesso!");
            }
            catch (System.Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }
    }
}
