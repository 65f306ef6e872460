/*
 * Serves lookup lists for an item-import screen. Every GET action builds a fresh module object,
 * passes it fixed flags plus any query values, and wraps the returned SelRegistro in a 200
 * response. No state is shared between actions, and no call order is required. This controller
 * catches nothing itself: exceptions thrown by a module are left to the DefaultExceptionHandler
 * filter applied to the class.
 */
using MelveLin.DTO.Models.Fabrica.RENNOTIA.Pecas.ImportacaoItensAlternativos;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.RENNOTIA.Modulo.Pecas;
using MelveLin.Filters;
using MelveLin.Geral.Modulos;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Fabrica.RENNOTIA
{
    /// <summary>
    /// Routes use slash-separated segments, while the leads controller uses "Fabrica.RENNOTIA"; clients
    /// must call each with its own form.
    /// </summary>
    [Route("Fabrica/RENNOTIA/Pecas/ImportacaoItensAlternativos")]
    [ApiController]
    [TypeFilter(typeof(DefaultExceptionHandler))]
    public partial class ImportacaoItensAlternativosController : ControllerBase
    {
        [HttpGet("SelRegistroMarca")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroMarca() => Ok(new GerMarcaModulo().SelRegistroMarca(new DTO.Models.Geral.GerMarcaSelRegistro { MultiplaEscolha = false }));

        /// <summary>
        /// Only the brand comes from the query. AbaManutencao is always set to true, so callers
        /// cannot change it through this route.
        /// </summary>
        [HttpGet("SelRegistroGrupo")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroGrupo([FromQuery] RequestSelRegistroGrupoModel model) => Ok(new PecGrupoModulo().SelPecGrupos(new DTO.Models.Pecas.SelPecGruposModel { Marca = model.Marca, AbaManutencao = true }));

        [HttpGet("SelRegistroUnidadeMedida")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroUnidadeMedida() => Ok(new PecUnidadeMedidaModulo().SelRegistro(false, ""));

        [HttpGet("SelRegistroCategoria")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroCategoria([FromQuery] RequestSelRegistroCategoriaModel model) => Ok(new PecCategoriaModulo().SelPecCategoria(new DTO.Models.Pecas.SelPecCategoriaModel { Empresa = model.Empresa }, false));

        /// <summary>
        /// The discount-group lookup reuses the category request model and fills only Empresa, so
        /// changing that model's shape affects both this action and SelRegistroCategoria.
        /// </summary>
        [HttpGet("SelRegistroGrupoDesconto")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroGrupoDesconto([FromQuery] RequestSelRegistroGrupoDescontoModel model) => Ok(new PecGrupoDescontoModulo().SelPecGrupoDesconto(new DTO.Models.Pecas.SelPecCategoriaModel { Empresa = model.Empresa }, false));

        [HttpGet("SelRegistroCodigoTributacao")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroCodigoTributacao([FromQuery] RequestSelRegistroCodigoTributacaoModel model)
        {
            // This is the only action in this controller that calls execute() on the SelRegistro
            // before returning it. The other lookups return their module's object as it comes
            // back.
            var selRegistro = new GerCodigoTributacaoModulo().SelRegistroGerCodigoTributacao(false, model.Empresa);
            selRegistro.execute();
            return Ok(selRegistro);
        }
    }
}
