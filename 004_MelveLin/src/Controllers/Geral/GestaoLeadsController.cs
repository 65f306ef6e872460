/*
 * Serves lead searches and a reseller selection lookup under Geral/GestaoLeads. Both actions are
 * POST and carry the same MethodGroup value. Searches go through the controller's
 * GestaoLeadsModulo, while the lookup builds a new GerRevendaModulo on every call. Errors are
 * mapped by ExceptionManager.RetornaMensagemDeErro, reusing its status code, or 500 when it has
 * none.
 */
using MelveLin.CRM.Modulos;
using MelveLin.DTO.Models.CRM;
using MelveLin.Geral.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Geral
{
    [Route("Geral/GestaoLeads")]
    [ApiController]
    public class GestaoLeadsController : ControllerBase
    {
        private readonly GestaoLeadsModulo modulo = new GestaoLeadsModulo();

        [MethodGroup("Catalogo.Veiculos.LeadsVeiculos")]
        [AcceptVerbs("POST")]
        [Route("GetDadosLeads/")]
        [ProducesResponseType(200, Type = typeof(List<GestaoLeadsModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<GestaoLeadsModel>> GetDados(RequestGestaoLeadsModel model)
        {
            try
            {
                // Under [ApiController] the request model binds from the JSON body as a complex
                // type and is passed to the module unchanged.
                return Ok(modulo.PesquisarDados(model));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? StatusCodes.Status500InternalServerError, erro.Value);
            }
        }

        /// <summary>
        /// Under [ApiController] the complex pFiltro binds from the body, and the simple Usuario
        /// binds from the query string or the route.
        /// </summary>
        [MethodGroup("Catalogo.Veiculos.LeadsVeiculos")]
        [AcceptVerbs("POST")]
        [Route("SelecionaRevenda")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroGetRevenda(GerRevendaModulo pFiltro, int Usuario)
        {
            try
            {
                GerRevendaModulo revendaModulo = new GerRevendaModulo();
                // This action always passes true as the third argument.
                return Ok(revendaModulo.SelRegistroGetRevenda(pFiltro, Usuario, true));

            }
            catch (Exception ex)
            {
                ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? StatusCodes.Status500InternalServerError, erro.Value);
            }
        }
    }
}
