/*
 * Exposes PRIRALOR dealer data, default parameters and lead and vehicle lookup lists as HTTP
 * endpoints. Each action builds a new DealerModulo or ParametrosDefaultModulo, awaits one call on
 * it and returns the result with Ok. Dealer reads and credential updates go to DealerModulo;
 * default parameters and every lookup list go to ParametrosDefaultModulo. The controller keeps no
 * fields or shared state, so requests can arrive in any order. Every action catches any exception
 * and turns it into a status code and body through ExceptionManager.RetornaMensagemDeErro, falling
 * back to 500.
 */
using MelveLin.DTO.Models.Fabrica.PRIRALOR;
using MelveLin.DTO.Models.Fabrica.PRIRALOR.Dealer;
using MelveLin.DTO.Models.Fabrica.PRIRALOR.Responses;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.PRIRALOR.Modulo;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Fabrica.PRIRALOR
{
    /// <summary>
    /// DealerController
    /// </summary>
    [Route("Fabrica/PRIRALOR/[controller]")]
    [ApiController]
    public class DealerController : ControllerBase
    {
        /// <summary>
        /// Retorna Informações de dealer na PRIRALOR, no PRIRALOR do Brasil pode ser cadastrada apenas uma credencial.
        /// Retorna todas credenciais cadastrada, organizada em uma lista.
        /// Para atualizar credenciais utilize "AtualizaCredenciais".
        /// </summary>
        [AcceptVerbs("GET")]
        [ProducesResponseType(typeof(DealerParametersModel), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        [Route("Dealer/ListagemDaPRIRALOR")]
        public async Task<ActionResult<ResponseModel<List<DealerModelAPI>>>> GetDealerInformationFromPRIRALOR()
        {
            // The try covers both constructing DealerModulo and awaiting the call, so a failure
            // while building the module is reported the same way as a failure during the lookup.
            try
            {
                // A new DealerModulo is built on every request, so nothing is shared between
                // calls. This call returns the dealer data held on the PRIRALOR side, not the local
                // records, which come from GetListDealerInformation.
                var response = await new DealerModulo().GetDealerInformationFromPRIRALOR();

                // Ok sends the module result as the response body without any check or reshaping
                // here.
                return Ok(response);
            }
            catch (Exception ex)
            {
                // RetornaMensagemDeErro maps the caught exception to an object whose StatusCode
                // and Value drive the reply. Which exception types produce which codes is decided
                // inside ExceptionManager, not in this controller.
                var responseErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // When the mapped StatusCode is null the action answers 500. When it is, for
                // example, 404, that code is used, and Value becomes the body. Because Exception
                // is caught here, errors from the module call do not propagate to middleware.
                return StatusCode(responseErro.StatusCode ?? 500, responseErro.Value);
            }
        }
        /// <summary>
        /// M_Consultas => C_Infra_Dealer
        /// </summary>
        /// <param name="EmpresaParam"></param>
        /// <param name="RevendaParam"></param>
        [AcceptVerbs("GET")]
        [ProducesResponseType(typeof(DealerParametersModel), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        [Route("Dealer/RetornaDealer")]
        public async Task<ActionResult<List<DealerModelAPI>>> GetDealerInformation(string EmpresaParam, string RevendaParam)
        {
            // Uses the same try/catch shape as the other actions, so a module error is converted
            // into a response rather than rethrown.
            try
            {
                // EmpresaParam and RevendaParam are simple strings. Under [ApiController] they
                // bind from the query string, e.g. ?EmpresaParam=1&RevendaParam=2, and are
                // forwarded without any check in this layer.
                var response = await new DealerModulo().GetDealerInformation(EmpresaParam, RevendaParam);

                // The 200 body is the module result typed as List<DealerModelAPI>. The listing
                // actions instead return a ResponseModel wrapper.
                return Ok(response);
            }
            catch (Exception ex)
            {
                var responseErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // Same fallback as the other actions: a null mapped code becomes 500.
                return StatusCode(responseErro.StatusCode ?? 500, responseErro.Value);
            }
        }
        /// <summary>
        /// M_Consultas => C_Infra_Dealer_Parametros
        /// </summary>
        /// <param name="EmpresaParam"></param>
        /// <param name="RevendaParam"></param>
        [AcceptVerbs("GET")]
        [ProducesResponseType(typeof(PriralorParams), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        [Route("Dealer/RetornaParametrosDealer")]
        public async Task<ActionResult<PriralorParams>> GetDealerParametrosDefault(string EmpresaParam, string RevendaParam)
        {
            // These defaults come from ParametrosDefaultModulo rather than DealerModulo, even
            // though the route sits under the same Dealer/ prefix.
            try
            {
                // Reads the same company and dealer pair as RetornaDealer from the query string.
                // The result is a PriralorParams object, the same type that AtualizaParametros
                // accepts in its body.
                var response = await new ParametrosDefaultModulo().GetDealerParametrosDefault(EmpresaParam, RevendaParam);

                // The PriralorParams returned by the module is sent back unchanged as the 200
                // body.
                return Ok(response);
            }
            catch (Exception ex)
            {
                var responseErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(responseErro.StatusCode ?? 500, responseErro.Value);
            }
        }
        /// <summary>
        /// Retorna Informações de todos dealers local.
        /// M_Consultas => C_Infra_Dealer
        /// </summary>
        [AcceptVerbs("GET")]
        [ProducesResponseType(typeof(DealerParametersModel), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        [Route("Dealer/Listagem")]
        public async Task<ActionResult<ResponseModel<List<DealerModelAPI>>>> GetListDealerInformation()
        {
            // Takes no input and lists all local dealers, unlike RetornaDealer, which is filtered
            // by company and dealer.
            try
            {
                // The full route is Fabrica/PRIRALOR/Dealer/Dealer/Listagem. The action route is
                // appended to the controller route, which already ends in the controller name
                // Dealer.
                var response = await new DealerModulo().GetListDealerInformation();

                // The body is the ResponseModel produced by DealerModulo, so any status or message
                // fields inside it come from the module and not from this action.
                return Ok(response);
            }
            catch (Exception ex)
            {
                var responseErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(responseErro.StatusCode ?? 500, responseErro.Value);
            }
        }
        /// <summary>
        /// Atualiza Informações de dealer na PRIRALOR. 
        /// Pode ser informadas o usuario e senha como parametro para atualizar.
        /// M_Consultas => U_Infra_Dealer_Credenciais
        /// </summary>
        [AcceptVerbs("POST")]
        [ProducesResponseType(typeof(DealerParametersModel), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        [Route("Dealer/AtualizaCredenciais")]
        public async Task<ActionResult<ResponseModel<List<DealerModelAPI>>>> UpdateDealerInformation([FromBody] DealerCredenciaisModel credenciais)
        {
            // With [ApiController], a body that fails model binding or validation for
            // DealerCredenciaisModel is answered with 400 before this try runs. This catch
            // therefore sees only errors raised from constructing or calling the module.
            try
            {
                // The credentials object is handed over whole. What gets updated and what comes
                // back in the ResponseModel is decided in DealerModulo.UpdateDealerInformation.
                var response = await new DealerModulo().UpdateDealerInformation(credenciais);

                // The response carries the dealer list as returned after the update, in the same
                // wrapper that the listing actions use.
                return Ok(response);
            }
            catch (Exception ex)
            {
                // Failures in the update path go through the same exception mapping as the reads,
                // so clients get one error format for every endpoint.
                var responseErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(responseErro.StatusCode ?? 500, responseErro.Value);
            }
        }
        /// <summary>
        /// Atualiza Parametros Default PRIRALOR
        /// M_Consultas => U_Infra_Dealer_Parametros
        /// </summary>
        [AcceptVerbs("POST")]
        [ProducesResponseType(typeof(DealerParametersModel), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        [Route("Dealer/AtualizaParametros")]
        public async Task<ActionResult<PriralorParams>> UpdateDealerParametros([FromBody] PriralorParams parametros)
        {
            // The same automatic 400 applies to a PriralorParams body that cannot be bound, so
            // malformed JSON never reaches ParametrosDefaultModulo.
            try
            {
                // The posted PriralorParams object is forwarded whole. What the module returns is sent
                // back as the response body.
                var response = await new ParametrosDefaultModulo().UpdateDealerParametros(parametros);

                // Returns the module result with 200. Its declared type matches the PriralorParams
                // returned by RetornaParametrosDealer.
                return Ok(response);
            }
            catch (Exception ex)
            {
                var responseErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(responseErro.StatusCode ?? 500, responseErro.Value);
            }
        }

        /// <summary>
        /// Retorna Listagem de Tipo Contato de Leads
        /// </summary>
        [AcceptVerbs("POST")]
        [ProducesResponseType(typeof(List<ReferenciaValorDescricaoModel>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        [Route("RetornaListagemTipoContatoLeads")]
        public async Task<ActionResult<List<ReferenciaValorDescricaoModel>>> ListagemTipoContatoLeads(string Empresa)
        {
            // Although the verb is POST, Empresa is a simple string and binds from the query
            // string, not the body. A JSON body containing Empresa would not fill this parameter.
            try
            {
                // This route has no Dealer/ segment, so it resolves to
                // Fabrica/PRIRALOR/Dealer/RetornaListagemTipoContatoLeads. The same holds for the
                // other lookup lists below.
                var response = await new ParametrosDefaultModulo().ListagemTipoContatoLeads(Empresa);

                // The body is the list of ReferenciaValorDescricaoModel entries exactly as the
                // module returns them.
                return Ok(response);
            }
            catch (Exception ex)
            {
                var responseErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(responseErro.StatusCode ?? 500, responseErro.Value);
            }
        }
        /// <summary>
        /// Retorna Listagem de Subtipo Contato de Leads
        /// </summary>
        [AcceptVerbs("POST")]
        [ProducesResponseType(typeof(List<ReferenciaValorDescricaoModel>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        [Route("RetornaListagemSubtipoContatoLeads")]
        public async Task<ActionResult<List<ReferenciaValorDescricaoModel>>> ListagemSubtipoContatoLeads(string Empresa, string TipoContato)
        {
            // Both parameters come from the query string, e.g. ?Empresa=1&TipoContato=2.
            try
            {
                // TipoContato narrows the subtypes. Nothing here checks that it is a valid type
                // for the given Empresa; that is left to the module.
                var response = await new ParametrosDefaultModulo().ListagemSubtipoContatoLeads(Empresa, TipoContato);

                return Ok(response);
            }
            catch (Exception ex)
            {
                var responseErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // Failures map to a status code the same way as everywhere else in this
                // controller.
                return StatusCode(responseErro.StatusCode ?? 500, responseErro.Value);
            }
        }
        /// <summary>
        /// Retorna Listagem de Familia de Veiculos
        /// </summary>
        /// <param name="Empresa"></param>
        [AcceptVerbs("POST")]
        [ProducesResponseType(typeof(List<ReferenciaValorDescricaoModel>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        [Route("RetornaListagemFamiliaVeiculos")]
        public async Task<ActionResult<List<ReferenciaValorDescricaoModel>>> ListagemFamiliaVeiculos(string Empresa)
        {
            // Empresa is read from the query string despite the POST verb, as in the other lookup
            // actions.
            try
            {
                // The family list is scoped only by company; no dealer code is passed.
                var response = await new ParametrosDefaultModulo().ListagemFamiliaVeiculos(Empresa);

                return Ok(response);
            }
            catch (Exception ex)
            {
                // An exception from the family lookup is handled by the same mapping as the other
                // actions.
                var responseErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(responseErro.StatusCode ?? 500, responseErro.Value);
            }
        }
        /// <summary>
        /// Retorna Listagem de Forma de Contato Leads
        /// </summary>
        /// <param name="Empresa">Codigo da empresa</param>
        [AcceptVerbs("POST")]
        [ProducesResponseType(typeof(List<ReferenciaValorDescricaoModel>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        [Route("RetornaListagemFormaContatoLeads")]
        public async Task<ActionResult<List<ReferenciaValorDescricaoModel>>> ListagemFormaContatoLeads(string Empresa)
        {
            try
            {
                // The forma de contato list is scoped by Empresa alone, like the tipo de contato
                // list.
                var response = await new ParametrosDefaultModulo().ListagemFormaContatoLeads(Empresa);

                // Returns the module list unchanged with 200.
                return Ok(response);
            }
            catch (Exception ex)
            {
                var responseErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(responseErro.StatusCode ?? 500, responseErro.Value);
            }
        }
        /// <summary>
        /// Retorna Listagem de Departamento Leads
        /// </summary>
        /// <param name="Empresa">Codigo da empresa</param>
        /// <param name="Revenda">Codigo da revenda</param>
        [AcceptVerbs("POST")]
        [ProducesResponseType(typeof(List<ReferenciaValorDescricaoModel>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        [Route("RetornaListagemDepartamentoLeads")]
        public async Task<ActionResult<List<ReferenciaValorDescricaoModel>>> ListagemDepartamentoLeads(string Empresa, string Revenda)
        {
            // Two query-string keys, Empresa and Revenda, are forwarded in that order.
            try
            {
                // The department list is scoped by both company and dealer, so it can differ
                // between dealers of one company.
                var response = await new ParametrosDefaultModulo().ListagemDepartamentoLeads(Empresa, Revenda);

                return Ok(response);
            }
            catch (Exception ex)
            {
                var responseErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // A null mapped status code yields 500, as in every action.
                return StatusCode(responseErro.StatusCode ?? 500, responseErro.Value);
            }
        }
        /// <summary>
        /// Retorna Listagem de Vendedor Leads
        /// </summary>
        /// <param name="Empresa">Codigo da empresa</param>
        /// <param name="Revenda">Codigo da revenda</param>
        /// <param name="Departamento">Codigo do departamento</param>
        [AcceptVerbs("POST")]
        [ProducesResponseType(typeof(List<ReferenciaValorDescricaoModel>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        [Route("RetornaListagemVendedorLeads")]
        public async Task<ActionResult<List<ReferenciaValorDescricaoModel>>> ListagemVendedorLeads(string Empresa, string Revenda, string Departamento)
        {
            // All three parameters are plain strings bound from the query string. Keeping the
            // order Empresa, Revenda, Departamento in the module call matters, because a swap
            // would still compile.
            try
            {
                // Each salesperson list depends on the department chosen, so Departamento is
                // passed alongside the company and dealer codes.
                var response = await new ParametrosDefaultModulo().ListagemVendedorLeads(Empresa, Revenda, Departamento);

                // The returned list is sent as is with 200.
                return Ok(response);
            }
            catch (Exception ex)
            {
                var responseErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(responseErro.StatusCode ?? 500, responseErro.Value);
            }
        }
        /// <summary>
        /// Retorna Listagem de Pessoa notificada por criação de Lead
        /// </summary>
        [AcceptVerbs("POST")]
        [ProducesResponseType(typeof(List<ReferenciaValorDescricaoModel>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        [Route("RetornaListagemUsuarioNotificado")]
        public async Task<ActionResult<List<ReferenciaValorDescricaoModel>>> ListagemUsuarioNotificado()
        {
            // This is the only lookup without parameters, so its list does not vary by company or
            // dealer in this layer.
            try
            {
                // ParametrosDefaultModulo.ListagemUsuarioNotificado is called with no scope at
                // all.
                var response = await new ParametrosDefaultModulo().ListagemUsuarioNotificado();

                return Ok(response);
            }
            catch (Exception ex)
            {
                var responseErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // Errors are mapped like the other lookup actions.
                return StatusCode(responseErro.StatusCode ?? 500, responseErro.Value);
            }
        }
        /// <summary>
        /// Retorna Listagem de Formula de Veiculos
        /// </summary>
        [AcceptVerbs("POST")]
        [ProducesResponseType(typeof(List<ReferenciaValorDescricaoModel>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        [Route("RetornaListagemFormulaVeiculos")]
        public async Task<ActionResult<List<ReferenciaValorDescricaoModel>>> ListagemFormulaVeiculos(string Empresa)
        {
            // Empresa comes from the query string, as in the family lookup.
            try
            {
                // The fórmula list is scoped only by Empresa.
                var response = await new ParametrosDefaultModulo().ListagemFormulaVeiculos(Empresa);

                return Ok(response);
            }
            catch (Exception ex)
            {
                var responseErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(responseErro.StatusCode ?? 500, responseErro.Value);
            }
        }
        /// <summary>
        /// Retorna Listagem de Modelo/Serviço de Veiculo
        /// </summary>
        [AcceptVerbs("POST")]
        [ProducesResponseType(typeof(List<ReferenciaValorDescricaoModel>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        [Route("RetornaListagemModeloServicoVeiculos")]
        public async Task<ActionResult<List<ReferenciaValorDescricaoModel>>> ListagemModeloServicosVeiculos(string Empresa)
        {
            // Uses the route RetornaListagemModeloServicoVeiculos, while the method and module
            // call use the plural ListagemModeloServicosVeiculos. Clients must call the route
            // spelling.
            try
            {
                // Forwards Empresa to the module's model/service lookup.
                var response = await new ParametrosDefaultModulo().ListagemModeloServicosVeiculos(Empresa);

                return Ok(response);
            }
            catch (Exception ex)
            {
                var responseErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // The same null-to-500 fallback ends every action in this controller.
                return StatusCode(responseErro.StatusCode ?? 500, responseErro.Value);
            }
        }
    }
}
