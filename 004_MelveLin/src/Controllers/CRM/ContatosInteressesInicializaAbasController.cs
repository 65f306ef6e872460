/*
 * Serves the data that fills a contact-interest screen and each of its tabs, one HTTP endpoint per
 * tab under the CRM route prefix. Every action binds its input from the URL or the request body,
 * passes it unchanged to a module class, and returns that module's result with status 200. All
 * actions share one error path: any exception goes to ExceptionManager.RetornaMensagemDeErro, and
 * the status code and value it yields become the response. The controller keeps no state between
 * calls beyond one module field and imposes no order in which the endpoints must be called.
 */
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.VW.Modulo;
using MelveLin.Fabrica.Zalvirio.Modulo;
using MelveLin.Oficina.Modulo;
using MelveLin.Veiculo.Modulo;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.CRM
{
    /// <summary>
    /// Each action route is joined to this prefix, so a call reads like GET
    /// CRM/InicializaAbaProvidencias/1/2/3. Under ApiController, complex parameters bind from the
    /// JSON body. Invalid model state gets an automatic 400 before the action runs, so those
    /// failures never reach the catch blocks below.
    /// </summary>
    [Route("CRM")]
    [ApiController]
    public class ContatosInteressesInicializaAbasController : ControllerBase
    {
        /// <summary>
        /// Built with each controller instance, which ASP.NET Core by default creates per request.
        /// Only the actions that load the screen and the interest tab use this field; the other
        /// actions create their own module instance per call.
        /// </summary>
        ContatosInteressesModulo contatosInteressesModulo = new ContatosInteressesModulo();

        /// <summary>
        /// Loads the opening screen from a body-bound parameter object. The ProducesResponseType
        /// attributes only document the 200 and 500 shapes; the error path can return other codes.
        /// </summary>
        [HttpPost]
        [Route("InicializaTelaContatosInteresses")]
        [ProducesResponseType(200, Type = typeof(InicializaTelaContatosInteresses))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<InicializaTelaContatosInteresses> InicializaTelaContatosInteresses(ParametrosIncializaTelaContatosInteresses parametros)
        {
            try
            {
                // If the module returns null, the default output formatters turn Ok(null) into a
                // 204 with no body rather than a 200.
                return Ok(contatosInteressesModulo.InicializaTelaContatosInteresses(parametros));
            }
            catch (Exception ex)
            {
                // Only exceptions thrown during the module call are caught here. Any exception
                // type is handed to the exception manager, which picks the status and body.
                var objResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // The fallback applies when the manager's result carries no status code. For
                // example, a result with StatusCode null and a message Value gives a 500 with that
                // message as the body.
                return StatusCode(objResult.StatusCode ?? 500, objResult.Value);
            }
        }

        /// <summary>
        /// The maintenance tab takes all of its input from the request body, so a client must send
        /// JSON rather than URL segments.
        /// </summary>
        [HttpPost]
        [Route("InicializaAbaManutencao")]
        [ProducesResponseType(200, Type = typeof(InicializaAbaManutencaoContatosInteresseResult))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<InicializaAbaManutencaoContatosInteresseResult> InicializaAbaManutencao(InicializaAbaManutencaoContatosInteresseModel parametros)
        {
            try
            {
                // A new ContatosInteressesModulo is built for this call instead of reusing the
                // field; both reach the same class.
                return Ok(new ContatosInteressesModulo().InicializaAbaManutençãoContatosInteresse(parametros));
            }
            catch (Exception ex)
            {
                var objResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objResult.StatusCode ?? 500, objResult.Value);
            }
        }

        /// <summary>
        /// The route segments have no type constraint. A path like
        /// InicializaAbaProvidencias/abc/2/3 still matches, but binding empresa fails and the
        /// ApiController check answers 400.
        /// </summary>
        [HttpGet]
        [Route("InicializaAbaProvidencias/{empresa}/{revenda}/{contato}")]
        [ProducesResponseType(200, Type = typeof(List<InicializaAbaProvidenciasResult>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<InicializaAbaProvidenciasResult>> InicializaAbaProvidencias(int empresa, int revenda, int contato)
        {
            try
            {
                // The list for this tab comes from CacProvidenciaModulo, keyed by empresa, revenda
                // and contato.
                return Ok(new CacProvidenciaModulo().InicializaAbaProvidenciasContatosInteresses(empresa, revenda, contato));
            }
            catch (Exception ex)
            {
                var objResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objResult.StatusCode ?? 500, objResult.Value);
            }
        }

        /// <summary>
        /// Fills the components of the same tab from a body-bound request rather than from route
        /// values.
        /// </summary>
        [HttpPost]
        [Route("InicializaComponentesAbaProvidenciaContatosInteresse")]
        [ProducesResponseType(200, Type = typeof(InicializaComponentesAbaProvidenciaContatosInteresseResult))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<InicializaComponentesAbaProvidenciaContatosInteresseResult> InicializaComponentesAbaProvidenciaContatosInteresse(InicializaComponentesAbaProvidenciaContatosInteresseRequest model)
        {
            try
            {
                // Same module as the tab list above, but the whole request object is passed
                // through unchanged.
                return Ok(new CacProvidenciaModulo().InicializaComponentesAbaProvidenciaContatosInteresse(model));
            }
            catch (Exception ex)
            {
                var objResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objResult.StatusCode ?? 500, objResult.Value);
            }
        }

        /// <summary>
        /// Clients reach this action through its route, InicializaAbaInteresse; the method name
        /// plays no part in routing.
        /// </summary>
        [HttpGet]
        [Route("InicializaAbaInteresse/{empresa}/{revenda}/{contato}")]
        [ProducesResponseType(200, Type = typeof(List<InicializaAbaInteresseResult>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<InicializaAbaInteresseResult>> ObterDadosInteressePorContato(int empresa, int revenda, int contato)
        {
            try
            {
                // Uses the shared field, so within one request it is the same module instance as
                // the screen-loading action.
                return Ok(contatosInteressesModulo.InicializaAbaInteressesContatosInteresses(empresa, revenda, contato));
            }
            catch (Exception ex)
            {
                var objResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objResult.StatusCode ?? 500, objResult.Value);
            }
        }

        /// <summary>
        /// Keyed only by empresa and revenda; no contato is needed for this tab.
        /// </summary>
        [HttpGet]
        [Route("InicializaAbaSistematica/{empresa}/{revenda}")]
        [ProducesResponseType(200, Type = typeof(InicializaAbaSistematicaContatosInteressesResult))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<InicializaAbaSistematicaContatosInteressesResult> InicializaAbaSistematicaContatosInteresses(int empresa, int revenda)
        {
            try
            {
                return Ok(new ContatosInteressesModulo().InicializaAbaSistematicaContatosInteresses(empresa, revenda));
            }
            catch (Exception ex)
            {
                var objResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objResult.StatusCode ?? 500, objResult.Value);
            }
        }

        /// <summary>
        /// The id stays a string and any text matches the route. The controller does no check on it
        /// before passing it on.
        /// </summary>
        [HttpGet]
        [Route("AlteraRadioButtonSistematica/{idTipoSistematica}")]
        [ProducesResponseType(200, Type = typeof(AlteraRadioButtonSistematicaResult))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<AlteraRadioButtonSistematicaResult> AlteraRadioButtonSistematica(string idTipoSistematica)
        {
            try
            {
                return Ok(new ContatosInteressesModulo().AlteraRadioButtonSistematica(idTipoSistematica));
            }
            catch (Exception ex)
            {
                var objResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objResult.StatusCode ?? 500, objResult.Value);
            }
        }

        /// <summary>
        /// Here contato binds as long, so values above int range are accepted, unlike the int
        /// contato of the tabs above.
        /// </summary>
        [HttpGet]
        [Route("InicializaAbaSolicitacoes/{empresa}/{revenda}/{contato}")]
        [ProducesResponseType(200, Type = typeof(List<DTO.Models.Oficina.OfiSolicitacaoResultModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<DTO.Models.Oficina.OfiSolicitacaoResultModel>> ObterListaOfiSolicitacao(int empresa, int revenda, long contato)
        {
            try
            {
                // The last two arguments are fixed at null and true, so every caller of this
                // endpoint gets the same behaviour for them.
                return Ok(new OfiSolicitacaoModulo().ObterListaOfiSolicitacao(empresa, revenda, contato, null, true));
            }
            catch (Exception ex)
            {
                var objResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objResult.StatusCode ?? 500, objResult.Value);
            }
        }

        /// <summary>
        /// This tab is keyed by nroOs instead of contato, so the client must already hold an order
        /// number before calling it.
        /// </summary>
        [HttpGet]
        [Route("InicializaAbaMaoDeObra/{empresa}/{revenda}/{nroOs}")]
        [ProducesResponseType(200, Type = typeof(List<InicializaAbaMaoDeObraModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<InicializaAbaMaoDeObraModel>> InicializaAbaMaoDeObra(int empresa, int revenda, int nroOs)
        {
            try
            {
                return Ok(new OfiTipoServicoModulo().InicializaAbaMaoDeObra(empresa, revenda, nroOs));
            }
            catch (Exception ex)
            {
                var objResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objResult.StatusCode ?? 500, objResult.Value);
            }
        }

        /// <summary>
        /// Like the labour tab, this tab is keyed by nroOs and returns a list.
        /// </summary>
        [HttpGet]
        [Route("InicializaAbaPecas/{empresa}/{revenda}/{nroOs}")]
        [ProducesResponseType(200, Type = typeof(List<DTO.Models.Oficina.InicializaAbaPecasContatosInteressesModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<DTO.Models.Oficina.InicializaAbaPecasContatosInteressesModel>> InicializaAbaPecasContatosInteresses(int empresa, int revenda, int nroOs)
        {
            try
            {
                // The parts list for the order comes from OfiPecaOSModulo with the three route
                // values passed through as given.
                return Ok(new OfiPecaOSModulo().InicializaAbaPecasContatosInteresses(empresa, revenda, nroOs));
            }
            catch (Exception ex)
            {
                var objResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objResult.StatusCode ?? 500, objResult.Value);
            }
        }

        /// <summary>
        /// contato is long here, matching the solicitations tab rather than the int-keyed tabs.
        /// </summary>
        [HttpGet]
        [Route("InicializaAbaTestDriveContatosInteresse/{empresa}/{revenda}/{contato}")]
        [ProducesResponseType(200, Type = typeof(List<DTO.Models.CRM.InicializaAbaTestDriveContatosInteresseModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<DTO.Models.CRM.InicializaAbaTestDriveContatosInteresseModel>> InicializaAbaTestDriveContatosInteresse(int empresa, int revenda, long contato)
        {
            try
            {
                return Ok(new CacContatoTestDriveModulo().InicializaAbaTestDriveContatosInteresse(empresa, revenda, contato));
            }
            catch (Exception ex)
            {
                var objResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objResult.StatusCode ?? 500, objResult.Value);
            }
        }

        /// <summary>
        /// Returns a list of pricing rows for the contact from VeiFormacaoModulo, with the route
        /// values passed through.
        /// </summary>
        [HttpGet]
        [Route("InicializaAbaFormacaoPreco/{empresa}/{revenda}/{contato}")]
        [ProducesResponseType(200, Type = typeof(List<DTO.Models.Veiculo.InicializaAbaFormacaoPrecoContatosInteresseModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<DTO.Models.Veiculo.InicializaAbaFormacaoPrecoContatosInteresseModel>> InicializaAbaFormacaoPrecoContatosInteresse(int empresa, int revenda, long contato)
        {
            try
            {
                return Ok(new VeiFormacaoModulo().InicializaAbaFormacaoPrecoContatosInteresse(empresa, revenda, contato));
            }
            catch (Exception ex)
            {
                var objResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objResult.StatusCode ?? 500, objResult.Value);
            }
        }

        /// <summary>
        /// The three route values go unchanged to CacAtualizacoesLeadvwModulo, which builds this
        /// tab's list.
        /// </summary>
        [HttpGet]
        [Route("InicializaAbaLeadsVw/{empresa}/{revenda}/{contato}")]
        [ProducesResponseType(200, Type = typeof(List<DTO.Models.Fabrica.VW.InicializaLeadsVwContatosInteresseModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<DTO.Models.Fabrica.VW.InicializaLeadsVwContatosInteresseModel>> InicializaAbaLeadsVwContatosInteresse(int empresa, int revenda, long contato)
        {
            try
            {
                return Ok(new CacAtualizacoesLeadvwModulo().InicializaAbaLeadsVwContatosInteresse(empresa, revenda, contato));
            }
            catch (Exception ex)
            {
                var objResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objResult.StatusCode ?? 500, objResult.Value);
            }
        }

        /// <summary>
        /// Unlike the neighbouring tabs, this one returns a single object rather than a list.
        /// </summary>
        [HttpGet]
        [Route("InicializaAbaHyundaiLeadsBDC/{empresa}/{revenda}/{contato}")]
        [ProducesResponseType(200, Type = typeof(DTO.Models.Fabrica.Hyundai.InicializaAbaHyuLeadContatosInteresseModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<DTO.Models.Fabrica.Hyundai.InicializaAbaHyuLeadContatosInteresseModel> InicializaAbaHyuLeadContatosInteresse(int empresa, int revenda, long contato)
        {
            try
            {
                // A null from HyuLeadContatoModulo would reach the client as an empty 204 under
                // the default formatters.
                return Ok(new HyuLeadContatoModulo().InicializaAbaHyuLeadContatosInteresse(empresa, revenda, contato));
            }
            catch (Exception ex)
            {
                var objResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objResult.StatusCode ?? 500, objResult.Value);
            }
        }

        /// <summary>
        /// A POST whose parameters come from the request body; the result is one model rather than
        /// a list.
        /// </summary>
        [HttpPost]
        [Route("InicializaAbaStarclass")]
        [ProducesResponseType(200, Type = typeof(InicializaAbaStarclassContatosInteresseModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<InicializaAbaStarclassContatosInteresseModel> InicializaAbaStarClassContatosInteresse(InicializaAbaStarClassModel parametros)
        {
            try
            {
                // A fresh module instance handles the call, as in the maintenance and
                // systematic-tab actions.
                return Ok(new ContatosInteressesModulo().InicializaAbaStarClassContatosInteresse(parametros));
            }
            catch (Exception ex)
            {
                var objResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objResult.StatusCode ?? 500, objResult.Value);
            }
        }
    }
}
