/*
 * An ASP.NET Core API controller for a simplified parts-item registration, under the route prefix
 * Pecas/Cadastro/ItemSimplificado. Most actions return SelRegistro lookup lists: groups, brands,
 * discount groups, units of measure, tax codes, fiscal positions, NCM segments and categories. The
 * rest handle pre-registration defaults, NCM tax values, insert, update, single and list queries,
 * a discount-group lookup, a PDF report and an NCM-required flag. Every action hands its input to
 * a module object, wraps the result in Ok, and converts any exception through
 * ExceptionManager.RetornaMensagemDeErro. No call order is required between actions.
 */
using MelveLin.DTO.Models.Pecas;
using CNPComponentes = MelveLin.Utils.CNPComponentes;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Pecas.Modulos;
using MelveLin.Pecas.Relatorios;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Net;

namespace MelveLin.Controllers.Pecas.Cadastros
{
    /// <summary>
    /// Each action's Route is appended to this prefix, for example
    /// Pecas/Cadastro/ItemSimplificado/SelMarca. Because of ApiController, complex parameters bind
    /// from the JSON body and simple ones from route or query. A request whose model state is
    /// invalid gets an automatic 400 before the action body runs.
    /// </summary>
    [Route("Pecas/Cadastro/ItemSimplificado")]
    [ApiController]
    public class PecCadastroItemSimplificadoController : ControllerBase
    {
        /// <summary>
        /// Main module used by most actions. Its itemEstoqueModulo member serves the
        /// unit-of-measure, tax-code, fiscal-position, NCM-segment and NCM-required endpoints, so
        /// those depend on that member being set.
        /// </summary>
        private readonly PecCadastroItemSimplificadoModulo modulo;
        /// <summary>
        /// Used by SelMarca alone; the other lookups create their own module objects inside the
        /// action.
        /// </summary>
        private readonly GerMarcaModulo marcaModulo;

        /// <summary>
        /// Both modules are built here with new rather than injected. The framework creates a
        /// controller per request by default, so each request gets fresh module instances.
        /// </summary>
        public PecCadastroItemSimplificadoController()
        {
            modulo = new PecCadastroItemSimplificadoModulo();
            marcaModulo = new GerMarcaModulo();
        }

        [HttpPost]
        [Route("SelGrupoPecas")]
        [ProducesResponseType(typeof(Utils.CNPComponentes.SelRegistro), (int)HttpStatusCode.OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)HttpStatusCode.InternalServerError)]
        public ActionResult<Utils.CNPComponentes.SelRegistro> SelGrupoPecas(SelPecGruposModel filtro)
        {
            try
            {
                // A new group module is created on every call instead of being held in a field.
                PecGrupoModulo pecGrupoModulo = new PecGrupoModulo();
                Utils.CNPComponentes.SelRegistro model = pecGrupoModulo.SelPecGrupos(filtro);
                return Ok(model);
            }
            catch (Exception ex)
            {
                // Shared error path, repeated in every action: the exception becomes an
                // ObjectResult, and its status code and body are copied into the response. If that
                // result carries 412, the client receives 412 with its value; if its StatusCode is
                // null, GetValueOrDefault falls back to 500.
                ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objectResult.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError), objectResult.Value);
            }
        }

        [HttpPost]
        [Route("SelMarca")]
        [ProducesResponseType(typeof(Utils.CNPComponentes.SelRegistro), (int)HttpStatusCode.OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)HttpStatusCode.InternalServerError)]
        public ActionResult<Utils.CNPComponentes.SelRegistro> SelMarca(GerMarcaModulo filtro)
        {
            try
            {
                // The bound filter goes to the module with the flags true and false; what those
                // flags select is decided inside SelRegistroMarca.
                var result = marcaModulo.SelRegistroMarca(filtro, true, false);
                return Ok(result);
            }
            catch (Exception ex)
            {
                ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objectResult.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError), objectResult.Value);
            }
        }

        [HttpPost]
        [ProducesResponseType(typeof(Utils.CNPComponentes.SelRegistro), (int)HttpStatusCode.OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)HttpStatusCode.InternalServerError)]
        [Route("SelGrupoDesconto")]
        public ActionResult<Utils.CNPComponentes.SelRegistro> SelGrupoDesconto(SelPecCategoriaModel filtro)
        {
            try
            {
                PecGrupoDescontoModulo pecGrupoDescontoModulo = new PecGrupoDescontoModulo();
                // The literals false and 0 are fixed here, so clients cannot change them through
                // the request.
                Utils.CNPComponentes.SelRegistro model = pecGrupoDescontoModulo.SelPecGrupoDesconto(filtro, false, 0);
                return Ok(model);
            }
            catch (Exception ex)
            {
                ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objectResult.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError), objectResult.Value);
            }
        }

        [HttpPost]
        [ProducesResponseType(typeof(Utils.CNPComponentes.SelRegistro), (int)HttpStatusCode.OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)HttpStatusCode.InternalServerError)]
        [Route("SelUnidadeMedida")]
        public ActionResult<Utils.CNPComponentes.SelRegistro> SelUnidadeMedida(SelPecUnidadeMedidaModel filtro)
        {
            try
            {
                // Goes through modulo.itemEstoqueModulo, the same path as the conversion, tax-code
                // and NCM lookups below.
                Utils.CNPComponentes.SelRegistro model = modulo.itemEstoqueModulo.SelPecUnidadeMedida(filtro);
                return Ok(model);
            }
            catch (Exception ex)
            {
                ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objectResult.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError), objectResult.Value);
            }
        }

        [HttpPost]
        [ProducesResponseType(typeof(Utils.CNPComponentes.SelRegistro), (int)HttpStatusCode.OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)HttpStatusCode.InternalServerError)]
        [Route("SelUnidadeMedidaConversao")]
        public ActionResult<Utils.CNPComponentes.SelRegistro> SelUnidadeMedidaConversao(SelPecUnidadeMedidaModel filtro)
        {
            try
            {
                // Takes the same filter model as SelUnidadeMedida but calls the conversion query,
                // so one client payload serves both routes.
                Utils.CNPComponentes.SelRegistro model = modulo.itemEstoqueModulo.SelPecUnidadeMedidaConversao(filtro);
                return Ok(model);
            }
            catch (Exception ex)
            {
                ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objectResult.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError), objectResult.Value);
            }
        }

        [HttpPost]
        [ProducesResponseType(typeof(Utils.CNPComponentes.SelRegistro), (int)HttpStatusCode.OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)HttpStatusCode.InternalServerError)]
        [Route("SelCodigoTributacao")]
        public ActionResult<Utils.CNPComponentes.SelRegistro> SelCodigoTributacao(SelPecCodigoTributacaoModel filtro)
        {
            try
            {
                // The filter arrives from the request body and is handed over unchanged.
                Utils.CNPComponentes.SelRegistro model = modulo.itemEstoqueModulo.SelPecCodigoTributacao(filtro);
                return Ok(model);
            }
            catch (Exception ex)
            {
                ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objectResult.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError), objectResult.Value);
            }
        }

        [HttpPost]
        [ProducesResponseType(typeof(Utils.CNPComponentes.SelRegistro), (int)HttpStatusCode.OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)HttpStatusCode.InternalServerError)]
        [Route("SelPosicaoFiscal")]
        public ActionResult<Utils.CNPComponentes.SelRegistro> SelPosicaoFiscal(string selecionados)
        {
            try
            {
                // As a simple string, selecionados is bound from the query string, not the body,
                // even on this POST. If the client omits it, null is passed on to
                // SelPosicaoFiscalImpostos.
                Utils.CNPComponentes.SelRegistro model = modulo.itemEstoqueModulo.SelPosicaoFiscalImpostos(selecionados);
                return Ok(model);
            }
            catch (Exception ex)
            {
                ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objectResult.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError), objectResult.Value);
            }
        }

        [HttpPost]
        [ProducesResponseType(typeof(Utils.CNPComponentes.SelRegistro), (int)HttpStatusCode.OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)HttpStatusCode.InternalServerError)]
        [Route("SelSegmentoNcm")]
        public ActionResult<Utils.CNPComponentes.SelRegistro> SelSegmentoNcm(string selecionados)
        {
            try
            {
                // Same binding as SelPosicaoFiscal: selecionados comes from the query string and
                // may be null when absent.
                Utils.CNPComponentes.SelRegistro model = modulo.itemEstoqueModulo.SelSegmentoNcm(selecionados);
                return Ok(model);
            }
            catch (Exception ex)
            {
                ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objectResult.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError), objectResult.Value);
            }
        }

        [HttpPost]
        [ProducesResponseType(typeof(Utils.CNPComponentes.SelRegistro), (int)HttpStatusCode.OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)HttpStatusCode.InternalServerError)]
        [Route("SelCategoria")]
        public ActionResult<Utils.CNPComponentes.SelRegistro> SelCategoria(SelPecCategoriaModel filtro)
        {
            try
            {
                // A new category module is created per call, with the literals false and 0 fixed,
                // matching how SelGrupoDesconto calls its own module.
                PecCategoriaModulo pecCategoriaModulo = new PecCategoriaModulo();
                Utils.CNPComponentes.SelRegistro model = pecCategoriaModulo.SelPecCategoria(filtro, false, 0);
                return Ok(model);
            }
            catch (Exception ex)
            {
                ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objectResult.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError), objectResult.Value);
            }
        }

        [HttpGet]
        [ProducesResponseType(typeof(PecCadastroItemSimplificadoModel), (int)HttpStatusCode.OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)HttpStatusCode.InternalServerError)]
        [Route("PreCadastroItemSimplificado/{Usuario}")]
        public ActionResult<PecCadastroItemSimplificadoModel> PreCadastroItemSimplificado(int Usuario)
        {
            try
            {
                // Usuario comes from the last route segment. A non-numeric segment fails binding,
                // and ApiController answers 400 before this line runs.
                return Ok(modulo.PreCadastroItemSimplificado(Usuario));
            }
            catch (Exception ex)
            {
                ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objectResult.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError), objectResult.Value);
            }
        }

        [HttpPost]
        [ProducesResponseType(typeof(PecPecaImpostoModel), (int)HttpStatusCode.OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)HttpStatusCode.InternalServerError)]
        [Route("CarregaValoresNcm")]
        public ActionResult<PecPecaImpostoModel> CarregaValoresNcm(PecClassFiscalBaseModel classeFiscal)
        {
            try
            {
                // The fiscal class arrives in the body, and the module's tax model is returned
                // directly as JSON.
                return Ok(modulo.CarregaValoresNcm(classeFiscal));
            }
            catch (Exception ex)
            {
                ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objectResult.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError), objectResult.Value);
            }
        }

        [HttpPost]
        [ProducesResponseType(typeof(ActionResult), (int)HttpStatusCode.OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)HttpStatusCode.InternalServerError)]
        [Route("IncluiRegistro")]
        public ActionResult<string> IncluiRegistroItemSimplificado(PecCadastroItemSimplificadoModel item)
        {
            try
            {
                // The client receives a confirmation string rather than the saved model. The new
                // item code comes from the module and is inserted into the text, so a returned
                // 1234 yields "Registro incluído com sucesso! Código do Item [1234]."
                int codigoItem = modulo.IncluiRegistroItemSimplificado(item);
                return Ok($"Registro incluído com sucesso! Código do Item [{codigoItem}].");
            }
            catch (Exception ex)
            {
                ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objectResult.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError), objectResult.Value);
            }
        }

        [HttpPut]
        [ProducesResponseType(typeof(ActionResult), (int)HttpStatusCode.OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)HttpStatusCode.InternalServerError)]
        [Route("AlteraRegistro")]
        public ActionResult<string> AlteraRegistroItemSimplificado(PecCadastroItemSimplificadoModel item)
        {
            try
            {
                // Unlike the insert, the response text is whatever string the module returns; the
                // controller adds no wording of its own.
                return Ok(modulo.AlteraRegistroItemSimplificado(item));
            }
            catch (Exception ex)
            {
                ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objectResult.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError), objectResult.Value);
            }
        }

        [HttpPost]
        [Route("ObtemRegistro")]
        [ProducesResponseType(typeof(PecCadastroItemSimplificadoModel), (int)HttpStatusCode.OK)]
        [ProducesResponseType(typeof(string), (int)HttpStatusCode.PreconditionFailed)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)HttpStatusCode.InternalServerError)]
        public ActionResult<PecCadastroItemSimplificadoModel> ObtemRegistroItemSimplificado(FiltroItemModel Filtro)
        {
            try
            {
                // The same FiltroItemModel shape is accepted here and by ObtemRegistros. This
                // route returns one model, while the other returns a list.
                return Ok(modulo.ObtemRegistroItemSimplificado(Filtro));
            }
            catch (Exception ex)
            {
                ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objectResult.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError), objectResult.Value);
            }
        }

        [HttpPost]
        [Route("ObtemRegistros")]
        [ProducesResponseType(typeof(System.Collections.Generic.List<PecCadastroItemSimplificadoModel>), (int)HttpStatusCode.OK)]
        [ProducesResponseType(typeof(string), (int)HttpStatusCode.PreconditionFailed)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)HttpStatusCode.InternalServerError)]
        public ActionResult<System.Collections.Generic.List<PecCadastroItemSimplificadoModel>> ObtemListaRegistroItemSimplificado(FiltroItemModel Filtro)
        {
            try
            {
                // The list from the module is serialized as it is; an empty list still produces a
                // 200 response.
                return Ok(modulo.ObtemListaRegistroItemSimplificado(Filtro));
            }
            catch (Exception ex)
            {
                ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objectResult.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError), objectResult.Value);
            }
        }

        [HttpGet]
        [Route("BuscaGrupoDesconto/{Empresa}/{Categoria}")]
        [ProducesResponseType(typeof(string), (int)HttpStatusCode.OK)]
        [ProducesResponseType(typeof(string), (int)HttpStatusCode.PreconditionFailed)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)HttpStatusCode.InternalServerError)]
        public ActionResult<string> BuscaGrupoDesconto(int Empresa, int Categoria)
        {
            try
            {
                // Empresa and Categoria are both taken from the route path, in that order.
                // Swapping the segments in a client URL would swap them in the module call.
                return Ok(modulo.BuscaGrupoDesconto(Empresa, Categoria));
            }
            catch (Exception ex)
            {
                ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objectResult.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError), objectResult.Value);
            }
        }

        [HttpPost]
        [ProducesResponseType(typeof(FileContentResult), (int)HttpStatusCode.OK)]
        [ProducesResponseType(typeof(string), (int)HttpStatusCode.PreconditionFailed)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)HttpStatusCode.InternalServerError)]
        [Route("RelatorioResultado")]
        public ActionResult GerarRelatorioItemSimplificado(RelatorioModel Relatorio)
        {
            try
            {
                // A new report object builds the PDF bytes for each request from the posted
                // RelatorioModel. Any failure while building the report falls into the shared
                // error path instead of returning a partial file.
                byte[] report = new PecCadastroItemSimplificadoRelatorio().GerarRelatorioItemSimplificado(Relatorio);
                // File sends the bytes with the PDF content type. No file name is passed, so no
                // download name is set in the response.
                return File(report, "application/pdf");
            }
            catch (Exception ex)
            {
                ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objectResult.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError), objectResult.Value);
            }
        }

        [HttpGet]
        [Route("ObrigaInformarNcm/{Empresa}/{Revenda}")]
        [ProducesResponseType(typeof(bool), (int)HttpStatusCode.OK)]
        [ProducesResponseType(typeof(string), (int)HttpStatusCode.PreconditionFailed)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)HttpStatusCode.InternalServerError)]
        public ActionResult<bool> ObrigaInformarNcm(int Empresa, int Revenda)
        {
            try
            {
                // Empresa and Revenda come from the route. The bool from itemEstoqueModulo is
                // returned as a bare JSON true or false, for the client to decide whether NCM must
                // be filled in.
                return Ok(modulo.itemEstoqueModulo.ObrigaInformarNcm(Empresa, Revenda));
            }
            catch (Exception ex)
            {
                ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objectResult.StatusCode.GetValueOrDefault(StatusCodes.Status500InternalServerError), objectResult.Value);
            }
        }
    }
}
