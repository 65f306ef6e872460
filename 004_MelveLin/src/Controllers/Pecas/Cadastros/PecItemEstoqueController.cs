/*
 * Serves the HTTP endpoints under Pecas/Cadastro/PecItemEstoque for stock items. These cover
 * searches, reads and writes of each maintenance section, photos, suppliers, associated items,
 * checks of items in conference, e-commerce data, selection lists and a PDF report. Each action
 * takes route, query or body data, passes it to one module method and wraps the result in a 200
 * response, adding little beyond that. Most actions catch any exception and let
 * ExceptionManager.RetornaMensagemDeErro turn it into a status code and body, using 500 when it
 * supplies no code; the MenusPopUpLiberaItens actions have no such catch. Modules come from field
 * initializers, from inline construction with new, or from static methods.
 */
using MelveLin.DTO.Models.Fabrica.Drabetix;
using MelveLin.DTO.Models.Fabrica.VW;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Requests.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Compartilhado;
using MelveLin.Geral.Modulos;
using MelveLin.Infra;
using Microsoft.AspNetCore.Authorization;
using System.Collections.Generic;
using MelveLin.Application.Fabrica.VW;
using MelveLin.Fabrica.Drabetix.Modulo;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;
using static MelveLin.DTO.Models.Pecas.ConsultaLiberacaoItensEmConferenciaModel;
using MelveLin.Infra.Atributos;
using MelveLin.DTO.Models.Geral;
using MelveLin.Pecas.Model;
using Microsoft.AspNetCore.Http;
using MelveLin.Utils.Model;

namespace MelveLin.Controllers.Pecas.Cadastros
{
    /// <summary>
    /// Every action route is appended to this prefix, so BuscarItensEstoqueCSV answers at
    /// Pecas/Cadastro/PecItemEstoque/BuscarItensEstoqueCSV. With ApiController, complex parameters
    /// are read from the JSON body, simple ones from the route when the template names them and
    /// from the query string otherwise, and a binding failure returns an automatic 400 before the
    /// action body runs.
    /// </summary>
    [Route("Pecas/Cadastro/PecItemEstoque")]
    [ApiController()]
    public class PecItemEstoqueController : MelveLinControllerBase<PecItemEstoqueController>
    {
        /// <summary>
        /// All of these modules are built by field initializers when the controller is constructed.
        /// ASP.NET Core normally creates a controller per request, so every request builds every
        /// module here, even though each action uses only one. pecItemEstoqueModulo serves most of
        /// the endpoints.
        /// </summary>
        private readonly PecItemEstoqueModulo pecItemEstoqueModulo = new PecItemEstoqueModulo();
        /// <summary>
        /// Used only by GeraRelatorioItensEmConferencia, which turns its byte array into a PDF
        /// response.
        /// </summary>
        private readonly RelatorioPecLiberacaoItensEmConferenciaModulo moduloRelatorio = new RelatorioPecLiberacaoItensEmConferenciaModulo();
        /// <summary>
        /// Used only by IncluiExcluiFlagItemRevendaLista. SelPecFlagsItem goes through
        /// pecFlagItemEstoqueModulo instead.
        /// </summary>
        private readonly PecFlagsItemRevendaModulo pecFlagsItemRevendaModulo = new PecFlagsItemRevendaModulo();
        private readonly PecFlagItemEstoqueModulo pecFlagItemEstoqueModulo = new PecFlagItemEstoqueModulo();
        /// <summary>
        /// Used only by IncluiExcluiTagItemRevendaLista. SelRegistroTagItem goes through
        /// pecTagItemEstoqueModulo.
        /// </summary>
        private readonly PecTagItemRevendaModulo pecTagItemRevendaModulo = new PecTagItemRevendaModulo();
        private readonly PecTagItemEstoqueModulo pecTagItemEstoqueModulo = new PecTagItemEstoqueModulo();
        /// <summary>
        /// Backs the BuscarDrabetixItemEstoque and SalvarDrabetixItemEstoque endpoints.
        /// </summary>
        private readonly NisItemEstoqueModulo nisItemEstoqueModulo = new NisItemEstoqueModulo();
        /// <summary>
        /// Backs SelRegistroNcmImpostos and ValidaNCMImpostosCodSgmentoNCM.
        /// </summary>
        private readonly PecClassFiscalModulo pecClassFiscalModulo = new PecClassFiscalModulo();
        private readonly PecCorItemEstoqueModulo pecCorItemEstoqueModulo = new PecCorItemEstoqueModulo();
        private readonly PecTamanhoItemEstoqueModulo pecTamanhoItemEstoqueModulo = new PecTamanhoItemEstoqueModulo();
        /// <summary>
        /// Backs CadastrarItemFornecedor, RemoveItemFornecedor, ObterListaItemFornecedor and
        /// ObterItemFornecedor. The route-based AdicionarFornecedoresItemEstoque and
        /// RemoverFornecedoresItemEstoque go through pecItemEstoqueModulo, so the two supplier
        /// paths reach different module methods.
        /// </summary>
        private readonly PecItemFornecedorModulo pecItemFornecedorModulo = new PecItemFornecedorModulo();
        private readonly PecAgrupaItensModulo pecAgrupaItensModulo = new PecAgrupaItensModulo();
        private readonly PecItemEstoqueAttributesModulo pecItemEstoqueAttributesModulo = new PecItemEstoqueAttributesModulo();
        private readonly PecItemEstoqueCatAdicionaisModulo pecItemEstoqueCatAdicionaisModulo = new PecItemEstoqueCatAdicionaisModulo();
        /// <summary>
        /// Used only by SelRegistroDivisionCode.
        /// </summary>
        private readonly GerDBVersaoModulo gerDBVersaoModulo = new GerDBVersaoModulo();
        /// <summary>
        /// Backs BuscarManutencaoItemRevenda, AlterarCodItemTransferencia, ObterLocalizacaoItem,
        /// AlterarLocalizacaoItem and the commerce detail endpoints. SelRegistroCopiaCodigoTranf
        /// calls a static method on the same type and does not use this instance.
        /// </summary>
        private readonly PecItemRevendaModulo pecItemRevendaModulo = new PecItemRevendaModulo();
        /// <summary>
        /// Used only by BuscarManutencaoSubGrupo. SelPecSubGrupos and SelPecSubGruposMarca build
        /// their own PecSubGrupoModulo with new.
        /// </summary>
        private readonly PecSubGrupoModulo pecSubGrupoModulo = new PecSubGrupoModulo();
        private readonly PecParametroModulo pecParametroModulo = new PecParametroModulo();
        private readonly PecEstoqueInicialModulo pecEstoqueInicialModulo = new PecEstoqueInicialModulo();
        private readonly GerMarcaModulo gerMarcaModulo = new GerMarcaModulo();
        /// <summary>
        /// Used only by ObterCodigoAtVW.
        /// </summary>
        private readonly SelPecaPaiModulo selPecaPaiModulo = new SelPecaPaiModulo();

        /// <summary>
        /// POST body FiltroItemCsvModel. The module result is returned as a JSON object through Ok,
        /// not as a file download, so any CSV text travels inside that model.
        /// </summary>
        [Route("BuscarItensEstoqueCSV")]
        [AcceptVerbs("POST")]
        [ProducesResponseType(200, Type = typeof(PecItemEstoqueCsvModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<PecItemEstoqueCsvModel> PostBuscarItemEstoqueCSV(FiltroItemCsvModel filtro)
        {
            try
            {
                // Ok wraps the module result in a 200 response. It is reached only if
                // BuscarItemEstoqueCSV returns without throwing.
                return Ok(pecItemEstoqueModulo.BuscarItemEstoqueCSV(filtro));
            }
            catch (System.Exception e)
            {
                // RetornaMensagemDeErro maps the exception to an object with a nullable StatusCode
                // and a Value. The double ExceptionManager qualifies the class with its namespace.
                // The same two lines close nearly every action below.
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                // The null-coalescing fallback decides the status. A result of StatusCode 412 with
                // a message string sends 412 with that string; a result with StatusCode null sends
                // 500 with Value as the body.
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// POST body FiltroItemModel, returning a list of summarised items. The
        /// ProducesResponseType attributes only describe the endpoint for API documentation; the
        /// status actually sent on failure is whatever RetornaMensagemDeErro yields, so 503 appears
        /// only if that mapping produces it.
        /// </summary>
        [Route("BuscarItensEstoque")]
        [AcceptVerbsAttribute("POST")]
        [ProducesResponseType(200, Type = typeof(List<PecItemEstoqueResumidoModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<PecItemEstoqueResumidoModel>> BuscarItensEstoque(FiltroItemModel filtro)
        {
            try
            {
                return Ok(pecItemEstoqueModulo.BuscarItemEstoque(filtro));
            }
            catch (System.Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// POST body PecItemFiltroGrupoMarcaRequest, returning base item descriptions filtered by
        /// group and brand through pecItemEstoqueModulo.BuscarItensGrupoMarca.
        /// </summary>
        [Route("BuscarItensGrupoMarca")]
        [AcceptVerbsAttribute("POST")]
        [ProducesResponseType(200, Type = typeof(List<PecItemEstoqueBaseDescModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<PecItemEstoqueBaseDescModel>> BuscarItensGrupoMarca(PecItemFiltroGrupoMarcaRequest filtro)
        {
            try
            {
                return Ok(pecItemEstoqueModulo.BuscarItensGrupoMarca(filtro));
            }
            catch (System.Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// All three values come from path segments. For example, GET
        /// .../ObtemManutencaoPecItemEstoque/5/1/1234 binds usuario 5, empresa 1 and itemEstoque
        /// 1234. A non-numeric segment fails int binding and gets the automatic 400 without
        /// reaching the module.
        /// </summary>
        [Route("ObtemManutencaoPecItemEstoque/{usuario}/{empresa}/{itemEstoque}")]
        [AcceptVerbsAttribute("GET")]
        [ProducesResponseType(200, Type = typeof(PecItemModelView<PecItemManutencaoModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<PecItemModelView<PecItemManutencaoModel>> GetManutencaoItemEstoque(int usuario, int empresa, int itemEstoque)
        {
            try
            {
                return Ok(pecItemEstoqueModulo.ObtemManutencaoPecItemEstoque(usuario, empresa, itemEstoque));
            }
            catch (System.Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// PUT whose template carries only usuario and itemEstoque. No empresa segment exists, so
        /// anything else the module needs must come from the PecItemManutencaoModel body.
        /// </summary>
        [Route("AlterarManutencaoPecItemEstoque/{usuario}/{itemEstoque}")]
        [AcceptVerbsAttribute("PUT")]
        [ProducesResponseType(200, Type = typeof(ActionResult))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult PutManutencaoItemEstoque(int usuario, int itemEstoque, PecItemManutencaoModel model)
        {
            try
            {
                // AlterarManutencaoItemEstoque is called for its effect alone; the 200 that
                // follows has an empty body and is sent only when the call returns normally.
                pecItemEstoqueModulo.AlterarManutencaoItemEstoque(usuario, itemEstoque, model);
                return Ok();
            }
            catch (System.Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Unit-of-measure selection is served by pecItemEstoqueModulo itself rather than a
        /// dedicated module, and returns a SelRegistro built from the posted
        /// SelPecUnidadeMedidaModel.
        /// </summary>
        [Route("SelPecUnidadeMedida")]
        [AcceptVerbsAttribute("POST")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelPecUnidadeMedida(SelPecUnidadeMedidaModel selUnidadeMedida)
        {
            try
            {

                return Ok(pecItemEstoqueModulo.SelPecUnidadeMedida(selUnidadeMedida));
            }
            catch (System.Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// A fresh PecGrupoDescontoModulo is built on every call instead of being held in a field.
        /// The request type SelPecCategoriaModel is the same one SelPecCategoria accepts.
        /// </summary>
        [Route("SelPecGrupoDesconto")]
        [AcceptVerbsAttribute("POST")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelPecGrupoDesconto(SelPecCategoriaModel selGrupoDesconto)
        {
            try
            {
                return Ok(new MelveLin.Pecas.Modulos.PecGrupoDescontoModulo().SelPecGrupoDesconto(selGrupoDesconto));
            }
            catch (System.Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Builds a new PecCategoriaModulo per call and returns its SelRegistro.
        /// </summary>
        [Route("SelPecCategoria")]
        [AcceptVerbsAttribute("POST")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelPecCategoria(SelPecCategoriaModel selCategoria)
        {
            try
            {
                return Ok(new MelveLin.Pecas.Modulos.PecCategoriaModulo().SelPecCategoria(selCategoria));
            }
            catch (System.Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Tax code selection list, computed by pecItemEstoqueModulo.SelPecCodigoTributacao from
        /// the posted model.
        /// </summary>
        [Route("SelPecCodigoTributacao")]
        [AcceptVerbsAttribute("POST")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelPecCodigoTributacao(SelPecCodigoTributacaoModel selCodigoTributacao)
        {
            try
            {
                return Ok(pecItemEstoqueModulo.SelPecCodigoTributacao(selCodigoTributacao));
            }
            catch (System.Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// This endpoint and the next three each build their own PecGrupoModulo with new, so no
        /// group module instance is shared between them or with the fields above.
        /// </summary>
        [Route("SelPecGrupos")]
        [AcceptVerbsAttribute("POST")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelPecGrupos(SelPecGruposModel selGrupos)
        {
            try
            {
                return Ok(new MelveLin.Pecas.Modulos.PecGrupoModulo().SelPecGrupos(selGrupos));
            }
            catch (System.Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// The body supplies only the search filter. The boolean true and the strings ".", "," and
        /// "Grupo;Marca;" are fixed here, so callers of this route cannot change them; a change to
        /// any of them alters every response of the endpoint.
        /// </summary>
        [Route("SelPecGruposMarca")]
        [AcceptVerbsAttribute("POST")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelPecGruposMarca(BuscaSelRegistro filtro)
        {
            try
            {
                return Ok(new MelveLin.Pecas.Modulos.PecGrupoModulo().SelPecGruposMarca(filtro, true, ".", ",", "Grupo;Marca;"));
            }
            catch (System.Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Paged group search. The generic request pairs a PecGrupoPaginadoFiltro with
        /// PecGrupoPaginadoDadosAdicionais, and the module returns a SQLPaginacaoResultado of
        /// PecGrupoPaginadoResultado rows. Paging is handled in SelPecGruposPaginado, not here.
        /// </summary>
        [Route("SelPecGruposPaginado")]
        [AcceptVerbsAttribute("POST")]
        [ProducesResponseType(200, Type = typeof(SQLPaginacaoResultado<PecGrupoPaginadoResultado>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SQLPaginacaoResultado<PecGrupoPaginadoResultado>> SelPecGruposPaginado(SQLPaginacaoRequest<PecGrupoPaginadoFiltro, PecGrupoPaginadoDadosAdicionais> request)
        {
            try
            {
                return Ok(new MelveLin.Pecas.Modulos.PecGrupoModulo().SelPecGruposPaginado(request));
            }
            catch (System.Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Same request type as SelPecGrupos, but routed to SelPecGruposCodDesc on a new
        /// PecGrupoModulo.
        /// </summary>
        [Route("SelPecGruposCodDesc")]
        [AcceptVerbsAttribute("POST")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelPecGruposCodDesc(SelPecGruposModel selGrupos)
        {
            try
            {
                return Ok(new MelveLin.Pecas.Modulos.PecGrupoModulo().SelPecGruposCodDesc(selGrupos));
            }
            catch (System.Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Subgroup selection list from a new PecSubGrupoModulo per call.
        /// </summary>
        [Route("SelPecSubGrupos")]
        [AcceptVerbsAttribute("POST")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelPecSubGrupos(SelPecSubGruposModel selSubGrupos)
        {
            try
            {
                return Ok(new MelveLin.Pecas.Modulos.PecSubGrupoModulo().SelPecSubGrupos(selSubGrupos));
            }
            catch (System.Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Subgroup selection filtered with SelPecSubGruposMarcaModel, again on a new
        /// PecSubGrupoModulo.
        /// </summary>
        [Route("SelPecSubGruposMarca")]
        [AcceptVerbsAttribute("POST")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelPecSubGruposMarca(SelPecSubGruposMarcaModel selSubGrupos)
        {
            try
            {
                return Ok(new MelveLin.Pecas.Modulos.PecSubGrupoModulo().SelPecSubGruposMarca(selSubGrupos));
            }
            catch (System.Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Although the method is named GetPecFotos, the route accepts POST so that
        /// DadosPecaFotosModel can travel in the body. The response is the list of PecImagemModel
        /// returned by ObterPecaFotos.
        /// </summary>
        [Route("ObterPecaFotos")]
        [AcceptVerbsAttribute("POST")]
        [ProducesResponseType(200, Type = typeof(List<PecImagemModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<PecImagemModel>> GetPecFotos(DadosPecaFotosModel dadosRequisicao)
        {
            try
            {
                return Ok(pecItemEstoqueModulo.ObterPecaFotos(dadosRequisicao));
            }
            catch (System.Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// On success the body is always the literal text "Foto adicionada com sucesso";
        /// AdicionaFotoItem returns nothing the client sees.
        /// </summary>
        [Route("IncluirPecaFoto")]
        [AcceptVerbsAttribute("POST")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> PostPecFoto(PecFotoPostRequestModel dadosRequisicao)
        {
            try
            {
                pecItemEstoqueModulo.AdicionaFotoItem(dadosRequisicao);
                return Ok("Foto adicionada com sucesso");
            }
            catch (System.Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// DELETE with a PecFotoPecaRequestModel read from the body. It calls the same
        /// RemoveFotoItem as DeletarPecaFoto, which does the same over POST, so both routes must
        /// stay in step if the removal changes.
        /// </summary>
        [Route("ExcluirPecaFoto")]
        [AcceptVerbsAttribute("DELETE")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> DeletePecFoto(PecFotoPecaRequestModel dadosRequisicao)
        {
            try
            {
                pecItemEstoqueModulo.RemoveFotoItem(dadosRequisicao);
                return Ok("Foto removida com sucesso.");
            }
            catch (System.Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// The Obsolete attribute points to ObterLocalizacaoItem but does not disable the route;
        /// requests to this path are still served by ObtemLocalizacaoItemEstoque with the four path
        /// integers.
        /// </summary>
        [System.Obsolete("Utilizar ObterLocalizacaoItem")]
        [Route("ObterLocalizacaoItemEstoque/{usuario}/{empresa}/{revenda}/{itemEstoque}")]
        [AcceptVerbsAttribute("GET")]
        [ProducesResponseType(200, Type = typeof(PecItemModelView<PecItemLocalizacaoModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<PecItemModelView<PecItemLocalizacaoModel>> GetLocalizacaoItemEstoque(int usuario, int empresa, int revenda, int itemEstoque)
        {
            try
            {
                return Ok(pecItemEstoqueModulo.ObtemLocalizacaoItemEstoque(usuario, empresa, revenda, itemEstoque));
            }
            catch (System.Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Also marked obsolete in favour of AlterarLocalizacaoItem, yet still routed. The PUT body
        /// PecItemLocalizacaoModel is paired with four path integers.
        /// </summary>
        [System.Obsolete("Utilizar AlterarLocalizacaoItem")]
        [Route("AlterarLocalizacaoItemEstoque/{usuario}/{empresa}/{revenda}/{itemEstoque}")]
        [AcceptVerbsAttribute("PUT")]
        [ProducesResponseType(200, Type = typeof(ActionResult))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult AlterarLocalizacaoItemEstoque(
            int usuario, int empresa, int revenda, int itemEstoque, PecItemLocalizacaoModel item
        )
        {
            try
            {
                // The trailing argument is passed as null; this controller never supplies a value
                // for it.
                pecItemEstoqueModulo.AlterarLocalizacaoItemEstoque(
                    usuario, empresa, revenda, itemEstoque, item, null
                );
                return Ok();
            }
            catch (System.Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Tax data for an item, keyed by usuario, empresa and itemEstoque from the path and
        /// returned inside a PecItemModelView.
        /// </summary>
        [Route("ObterImpostoItemEstoque/{usuario}/{empresa}/{itemEstoque}")]
        [AcceptVerbsAttribute("GET")]
        [ProducesResponseType(200, Type = typeof(PecItemModelView<PecItemImpostoModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<PecItemModelView<PecItemImpostoModel>> GetImpostoItemEstoque(int usuario, int empresa, int itemEstoque)
        {
            try
            {
                return Ok(pecItemEstoqueModulo.ObtemImpostoItemEstoque(usuario, empresa, itemEstoque));
            }
            catch (System.Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// PUT with the PecItemImpostoModel body. As in the other section writes, the last argument
        /// to the module is a literal null and the success response is an empty 200.
        /// </summary>
        [Route("AlterarImpostoItemEstoque/{usuario}/{empresa}/{itemEstoque}")]
        [AcceptVerbsAttribute("PUT")]
        [ProducesResponseType(200, Type = typeof(ActionResult))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult PutImpostoItemEstoque(
            int usuario, int empresa, int itemEstoque, PecItemImpostoModel item
        )
        {
            try
            {
                pecItemEstoqueModulo.AlterarImpostoItemEstoque(
                    usuario, empresa, itemEstoque, item, null
                );
                return Ok();
            }
            catch (System.Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Factory prices for an item. Unlike the tax and maintenance reads, the result is a bare
        /// PecItemPrecosFabricaModel rather than one wrapped in PecItemModelView.
        /// </summary>
        [Route("ObterPrecosFabricaItemEstoque/{usuario}/{empresa}/{itemEstoque}")]
        [AcceptVerbsAttribute("GET")]
        [ProducesResponseType(200, Type = typeof(PecItemPrecosFabricaModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<PecItemPrecosFabricaModel> GetPrecosFabricaItemEstoque(
            int usuario, int empresa, int itemEstoque
        )
        {
            try
            {
                return Ok(pecItemEstoqueModulo.ObtemPrecosFabricaItemEstoque(usuario, empresa, itemEstoque));
            }
            catch (System.Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// PUT of factory prices with the body as PecItemPrecosFabricaModel; the module receives
        /// null as its final argument.
        /// </summary>
        [Route("AlterarPrecosFabricaItemEstoque/{usuario}/{empresa}/{itemEstoque}")]
        [AcceptVerbsAttribute("PUT")]
        [ProducesResponseType(200, Type = typeof(ActionResult))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult PutPrecosFabricaItemEstoque(
            int usuario, int empresa, int itemEstoque, PecItemPrecosFabricaModel precosFabrica
        )
        {
            try
            {
                pecItemEstoqueModulo.AlterarPrecosFabricaItemEstoque(
                    usuario, empresa, itemEstoque, precosFabrica, null
                );
                return Ok();
            }
            catch (System.Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// This read takes no usuario: only empresa and itemEstoque come from the path, for example
        /// GET .../ObterInformacoesAdicionaisItemEstoque/1/1234.
        /// </summary>
        [Route("ObterInformacoesAdicionaisItemEstoque/{empresa}/{itemEstoque}")]
        [AcceptVerbsAttribute("GET")]
        [ProducesResponseType(200, Type = typeof(PecItemModelView<PecItemInformacoesAdicionaisModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<PecItemModelView<PecItemInformacoesAdicionaisModel>>
            GetInformacoesAdicionaisItemEstoque(
            int empresa, int itemEstoque
        )
        {
            try
            {
                return Ok(pecItemEstoqueModulo.ObtemInformacoesAdicionaisItemEstoque(empresa, itemEstoque));
            }
            catch (System.Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// PUT of additional information keyed by empresa and itemEstoque, with null as the
        /// module's last argument and an empty 200 on success.
        /// </summary>
        [Route("AlterarInformacoesAdicionaisItemEstoque/{empresa}/{itemEstoque}")]
        [AcceptVerbsAttribute("PUT")]
        [ProducesResponseType(200, Type = typeof(ActionResult))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult AlteraInformacoesAdicionaisItemEstoque(
            int empresa, int itemEstoque, PecItemInformacoesAdicionaisModel item
        )
        {
            try
            {
                pecItemEstoqueModulo.AlteraInformacoesAdicionaisItemEstoque(
                    empresa, itemEstoque, item, null
                );
                return Ok();
            }
            catch (System.Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Shares SelPecUnidadeMedidaModel with SelPecUnidadeMedida but calls the conversion
        /// variant, so the same posted filter can yield a different list.
        /// </summary>
        [Route("SelPecUnidadeMedidaConversao")]
        [AcceptVerbsAttribute("POST")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelPecUnidadeMedidaConversao(SelPecUnidadeMedidaModel selUnidadeMedidaConversao)
        {
            try
            {

                return Ok(pecItemEstoqueModulo.SelPecUnidadeMedidaConversao(selUnidadeMedidaConversao));
            }
            catch (System.Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Lists the suppliers linked to an item through pecItemEstoqueModulo, keyed by the two
        /// path integers.
        /// </summary>
        [Route("ObterFornecedoresItemEstoque/{empresa}/{itemEstoque}")]
        [AcceptVerbsAttribute("GET")]
        [ProducesResponseType(200, Type = typeof(List<PecFornecedorModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<PecFornecedorModel>> ObterFornecedoresItemEstoque(int empresa, int itemEstoque)
        {
            try
            {
                return Ok(pecItemEstoqueModulo.ObtemFornecedoresItemEstoque(empresa, itemEstoque));
            }
            catch (System.Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// All three keys are path segments and no body is read. For example, POST
        /// .../AdicionarFornecedoresItemEstoque/1/77/1234 links supplier 77 to item 1234 of empresa
        /// 1.
        /// </summary>
        [Route("AdicionarFornecedoresItemEstoque/{empresa}/{fornecedor}/{itemEstoque}")]
        [AcceptVerbsAttribute("POST")]
        [ProducesResponseType(200, Type = typeof(ActionResult))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult AdicionarFornecedoresItemEstoque(int empresa, int fornecedor, int itemEstoque)
        {
            try
            {
                pecItemEstoqueModulo.AdicionaFornecedorItemEstoque(empresa, fornecedor, itemEstoque);
                return Ok();

            }
            catch (System.Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// DELETE with the same three path segments as the add route, undoing the link through
        /// RemoveFornecedorItemEstoque; success is an empty 200.
        /// </summary>
        [Route("RemoverFornecedoresItemEstoque/{empresa}/{fornecedor}/{itemEstoque}")]
        [AcceptVerbsAttribute("DELETE")]
        [ProducesResponseType(200, Type = typeof(ActionResult))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult RemoverFornecedoreItemEstoque(int empresa, int fornecedor, int itemEstoque)
        {
            try
            {
                pecItemEstoqueModulo.RemoveFornecedorItemEstoque(empresa, fornecedor, itemEstoque);
                return Ok();

            }
            catch (System.Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Section read that passes a literal null as the third argument to ObtemGmbItemEstoque.
        /// </summary>
        [Route("ObterGmbItemEstoque/{empresa}/{itemEstoque}")]
        [AcceptVerbsAttribute("GET")]
        [ProducesResponseType(200, Type = typeof(PecItemGmbModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<PecItemGmbModel> ObterGmbItemEstoque(int empresa, int itemEstoque)
        {
            try
            {
                return Ok(pecItemEstoqueModulo.ObtemGmbItemEstoque(empresa, itemEstoque, null));
            }
            catch (System.Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// PUT of the PecItemGmbModel body for the item in the path, with null as the trailing
        /// module argument.
        /// </summary>
        [Route("AlterarGmbItemEstoque/{empresa}/{itemEstoque}")]
        [AcceptVerbsAttribute("PUT")]
        [ProducesResponseType(200, Type = typeof(ActionResult))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult AlterarGmbItemEstoque(int empresa, int itemEstoque, PecItemGmbModel model)
        {
            try
            {
                pecItemEstoqueModulo.AlteraGmbItemEstoque(empresa, itemEstoque, model, null);
                return Ok();
            }
            catch (System.Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Section read for the item in the path, returning a PecItemRennotiaModel from
        /// ObtemRennotiaItemEstoque.
        /// </summary>
        [Route("ObterRennotiaItemEstoque/{empresa}/{itemEstoque}")]
        [AcceptVerbsAttribute("GET")]
        [ProducesResponseType(200, Type = typeof(PecItemRennotiaModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<PecItemRennotiaModel> ObterRennotiaItemEstoque(int empresa, int itemEstoque)
        {
            try
            {
                return Ok(pecItemEstoqueModulo.ObtemRennotiaItemEstoque(empresa, itemEstoque));
            }
            catch (System.Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// PUT of the PecItemRennotiaModel body, with null as the module's last argument.
        /// </summary>
        [Route("AlterarRennotiaItemEstoque/{empresa}/{itemEstoque}")]
        [AcceptVerbsAttribute("PUT")]
        [ProducesResponseType(200, Type = typeof(ActionResult))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult AlterarRennotiaItemEstoque(int empresa, int itemEstoque, PecItemRennotiaModel model)
        {
            try
            {
                pecItemEstoqueModulo.AlterarRennotiaItemEstoque(empresa, itemEstoque, model, null);
                return Ok();
            }
            catch (System.Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Section read returning the PecItemFordModel produced by ObtemFordItemEstoque for empresa
        /// and itemEstoque.
        /// </summary>
        [Route("ObterFordItemEstoque/{empresa}/{itemEstoque}")]
        [AcceptVerbsAttribute("GET")]
        [ProducesResponseType(200, Type = typeof(PecItemFordModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<PecItemFordModel> ObterFordItemEstoque(int empresa, int itemEstoque)
        {
            try
            {
                return Ok(pecItemEstoqueModulo.ObtemFordItemEstoque(empresa, itemEstoque));
            }
            catch (System.Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// PUT of the PecItemFordModel body through AlteraFordItemEstoque, again with a trailing
        /// null.
        /// </summary>
        [Route("AlterarFordItemEstoque/{empresa}/{itemEstoque}")]
        [AcceptVerbsAttribute("PUT")]
        [ProducesResponseType(200, Type = typeof(ActionResult))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult AlterarFordItemEstoque(int empresa, int itemEstoque, PecItemFordModel model)
        {
            try
            {
                pecItemEstoqueModulo.AlteraFordItemEstoque(empresa, itemEstoque, model, null);
                return Ok();
            }
            catch (System.Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Returns the list of items associated with the given item, as PecAssociadoModel entries.
        /// </summary>
        [Route("ObterAssociadosItemEstoque/{empresa}/{itemEstoque}")]
        [AcceptVerbsAttribute("GET")]
        [ProducesResponseType(200, Type = typeof(List<PecAssociadoModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<PecAssociadoModel>> ObterAssociadosItemEstoque(
            int empresa, int itemEstoque
        )
        {
            try
            {
                return Ok(pecItemEstoqueModulo.ObtemAssociadosItemEstoque(empresa, itemEstoque));
            }
            catch (System.Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Every argument comes from the path, including the boolean. POST
        /// .../AdicionarItemAssociado/1/100/200/true passes incluiRelacaoInversa as true; a segment
        /// that does not parse as a boolean fails binding and returns 400.
        /// </summary>
        [Route("AdicionarItemAssociado/{empresa}/{itemEstoqueAtual}/{itemEstoqueAssociado}/{incluiRelacaoInversa}")]
        [AcceptVerbsAttribute("POST")]
        [ProducesResponseType(200, Type = typeof(ActionResult))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult AdicionarItemAssociado(
            int empresa,
            int itemEstoqueAtual,
            int itemEstoqueAssociado,
            bool incluiRelacaoInversa
        )
        {
            try
            {
                pecItemEstoqueModulo.AdicionaItemAssociado(
                    empresa,
                    itemEstoqueAtual,
                    itemEstoqueAssociado,
                    incluiRelacaoInversa
                );
                // string.Format fills the placeholder, so the client receives "Item Associado
                // inserido(a) com sucesso!".
                return Ok(string.Format("{0} inserido(a) com sucesso!", "Item Associado"));
            }
            catch (System.Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// DELETE with no flag for the inverse link: only empresa and the two item codes reach
        /// RemoveItemAssociado.
        /// </summary>
        [Route("RemoverItemAssociado/{empresa}/{itemEstoqueAtual}/{itemEstoqueAssociado}")]
        [AcceptVerbsAttribute("DELETE")]
        [ProducesResponseType(200, Type = typeof(ActionResult))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult RemoverItemAssociado(int empresa, int itemEstoqueAtual, int itemEstoqueAssociado)
        {
            try
            {
                pecItemEstoqueModulo.RemoveItemAssociado(
                    empresa,
                    itemEstoqueAtual,
                    itemEstoqueAssociado
                );
                // Produces "Item Associado excluído(s) com sucesso!" after the removal returns.
                return Ok(string.Format("{0} excluído(s) com sucesso!", "Item Associado"));
            }
            catch (System.Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// POST counterpart of ExcluirPecaFoto. It calls the same RemoveFotoItem and returns the
        /// same message, for clients that send the request body over POST rather than DELETE.
        /// </summary>
        [Route("DeletarPecaFoto")]
        [AcceptVerbsAttribute("POST")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> DeletarPecaFoto(PecFotoPecaRequestModel dadosRequisicao)
        {
            try
            {
                pecItemEstoqueModulo.RemoveFotoItem(dadosRequisicao);
                return Ok("Foto removida com sucesso.");
            }
            catch (System.Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// The body is bound straight into a PecasGrupoModulo instance, which then acts as the
        /// filter for the static SelecionaGrupos. The string "DISTINCT" is fixed by this endpoint.
        /// </summary>
        [Route("SelGrupos"), AcceptVerbsAttribute("POST")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroGrupos(MelveLin.Gerencial.Modulos.Pecas.PecasGrupoModulo pFiltro)
        {
            try
            {
                // The SelRegistro is returned without Ok; ActionResult<SelRegistro> converts it
                // implicitly, which still yields a 200 with the object as the body.
                return MelveLin.Gerencial.Modulos.Pecas.PecasGrupoModulo.SelecionaGrupos(pFiltro, "DISTINCT");
            }
            catch (System.Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// POST body with the consultation filter; returns the RetornoConsultaLiberaItens built by
        /// pecItemEstoqueModulo.ConsultaItensEmConferencia.
        /// </summary>
        [Route("ConsultaItensEmConferencia")]
        [AcceptVerbsAttribute("POST")]
        [ProducesResponseType(200, Type = typeof(RetornoConsultaLiberaItens))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<RetornoConsultaLiberaItens> ConsultaItensEmConferencia(ConsultaLiberacaoItensEmConferenciaModel filtro)
        {
            try
            {
                return Ok(pecItemEstoqueModulo.ConsultaItensEmConferencia(filtro));
            }
            catch (System.Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// PUT that closes the conference for the posted model and returns whatever string
        /// EncerraItensEmConferencia produces as the 200 body.
        /// </summary>
        [Route("EncerraItensEmConferencia")]
        [AcceptVerbsAttribute("PUT")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> EncerraItensEmConferencia(EncerraItensEmConferenciaModel model)
        {
            try
            {
                return Ok(pecItemEstoqueModulo.EncerraItensEmConferencia(model));
            }
            catch (System.Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// The {novaQuantidade} in the template given to HttpPostBeltaroAttribute matches the int
        /// parameter by name, and the item arrives in the body. There is no try/catch, so a failure
        /// in AdicionarQuantidade propagates out of the action instead of going through
        /// RetornaMensagemDeErro.
        /// </summary>
        [HttpPostBeltaroAttribute("MenusPopUpLiberaItens/AdicionarQuantidade/{novaQuantidade}")]
        public ActionResult<ObtemRegistroItensEmConferenciaResult> AdicionarQuantidade(
            ObtemRegistroItensEmConferenciaResult item, int novaQuantidade
            )
        {
            return Ok(pecItemEstoqueModulo.AdicionarQuantidade(item, novaQuantidade));
        }

        /// <summary>
        /// Mirrors AdicionarQuantidade, passing the item and the path quantity to
        /// DiminuirQuantidade. Any exception here likewise bypasses the usual error mapping.
        /// </summary>
        [HttpPostBeltaroAttribute("MenusPopUpLiberaItens/DiminuirQuantidade/{novaQuantidade}")]
        public ActionResult<ObtemRegistroItensEmConferenciaResult> DiminuirQuantidade(
            ObtemRegistroItensEmConferenciaResult item, int novaQuantidade
            )
        {
            return Ok(pecItemEstoqueModulo.DiminuirQuantidade(item, novaQuantidade));
        }

        /// <summary>
        /// Posts one item in conference and returns the item as ConfereItem gives it back; there is
        /// no exception handling in this action.
        /// </summary>
        [HttpPostBeltaroAttribute("MenusPopUpLiberaItens/ConfereItem")]
        public ActionResult<ObtemRegistroItensEmConferenciaResult> ConfereItem(ObtemRegistroItensEmConferenciaResult item)
        {
            return Ok(pecItemEstoqueModulo.ConfereItem(item));
        }

        /// <summary>
        /// Batch form of ConfereItem. The whole list is posted and the returned list is sent back
        /// as is, again without a try/catch.
        /// </summary>
        [HttpPostBeltaroAttribute("MenusPopUpLiberaItens/ConfereTodos")]
        public ActionResult<List<ObtemRegistroItensEmConferenciaResult>> ConfereTodos(List<ObtemRegistroItensEmConferenciaResult> itens)
        {
            return Ok(pecItemEstoqueModulo.ConfereTodos(itens));
        }

        /// <summary>
        /// Passes the posted item to ItemSemQuantidade and returns the item it produces, with no
        /// local error handling.
        /// </summary>
        [HttpPostBeltaroAttribute("MenusPopUpLiberaItens/ItemSemQuantidade")]
        public ActionResult<ObtemRegistroItensEmConferenciaResult> ItemSemQuantidade(ObtemRegistroItensEmConferenciaResult item)
        {
            return Ok(pecItemEstoqueModulo.ItemSemQuantidade(item));
        }

        /// <summary>
        /// Fetches the rows currently in conference for the posted model. The
        /// ObtemRegsitroItensEmConferenciaModel request type is used as declared.
        /// </summary>
        [Route("ObtemRegistroItensEmConferencia")]
        [AcceptVerbsAttribute("POST")]
        [ProducesResponseType(200, Type = typeof(List<ObtemRegistroItensEmConferenciaResult>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ObtemRegistroItensEmConferenciaResult>> ObtemRegistroItensEmConferencia(ObtemRegsitroItensEmConferenciaModel model)
        {
            try
            {
                return Ok(pecItemEstoqueModulo.ObtemRegistroItensEmConferencia(model));
            }
            catch (System.Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// The route name speaks of verifying the item check, but the bool returned is whatever
        /// PermissaoAtualizarQuantidade answers for the posted model.
        /// </summary>
        [Route("VerificaConferenciaDeItem")]
        [AcceptVerbsAttribute("POST")]
        [ProducesResponseType(200, Type = typeof(bool))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<bool> VerificaConferenciaDeItem(VerificaConferenciaItemModel model)
        {
            try
            {
                return Ok(pecItemEstoqueModulo.PermissaoAtualizarQuantidade(model));
            }
            catch (System.Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Builds the in-conference report and streams it back as a PDF rather than as the string
        /// listed in the response type attribute.
        /// </summary>
        [Route("GeraRelatorioItensEmConferencia"), AcceptVerbsAttribute("POST")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> GeraRelatorioItensEmConferencia(ItensConferidosModel itens)
        {
            try
            {
                // The report bytes are produced first, so if GeraRelatorio throws, the catch runs
                // before any header has been added to the response.
                byte[] responseReport = moduloRelatorio.GeraRelatorio(itens);
                // With Inline set, ToString gives an inline disposition carrying the file name, so
                // browsers show the PDF in place and use LiberacaoItensEmConferencia.pdf if the
                // user saves it.
                System.Net.Mime.ContentDisposition content = new System.Net.Mime.ContentDisposition
                {
                    FileName = "LiberacaoItensEmConferencia.pdf",
                    Inline = true,
                };

                Response.Headers.Add("Content-Disposition", content.ToString());
                // nosniff stops browsers from guessing a type other than the application/pdf
                // declared below.
                Response.Headers.Add("X-Content-Type-Options", "nosniff");

                // File sets the content type and writes the byte array as the body together with
                // the headers added above.
                return File(responseReport, "application/pdf");
            }
            catch (System.Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Updates a code quantity from the posted grid model and returns the refreshed list of
        /// rows in conference from AtualizarQuantidadeCodigoItem.
        /// </summary>
        [Route("AtualizarQuantidadeCodigo"), AcceptVerbsAttribute("POST")]
        [ProducesResponseType(200, Type = typeof(List<ObtemRegistroItensEmConferenciaResult>))]
        [ProducesResponseType(412, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ObtemRegistroItensEmConferenciaResult>> AtualizarQuantidadeCodigoItem(VerificaConferenciaItensGridModel model)
        {
            try
            {
                return Ok(pecItemEstoqueModulo.AtualizarQuantidadeCodigoItem(model));
            }
            catch (System.Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Summarised e-commerce data for the posted filter, as returned by
        /// pecItemEstoqueModulo.BuscarDadosEcommerce.
        /// </summary>
        [Route("BuscarDadosEcommerce")]
        [AcceptVerbsAttribute("POST")]
        [ProducesResponseType(200, Type = typeof(PecItemEstoqueEcommerceResumidoModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<PecItemEstoqueEcommerceResumidoModel> BuscarDadosEcommerce(FiltroDadosEcommerceModel filtro)
        {
            try
            {
                return Ok(pecItemEstoqueModulo.BuscarDadosEcommerce(filtro));
            }
            catch (System.Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Returns the untyped ActionResult. The NisItemEstoqueModel in the attribute documents
        /// what nisItemEstoqueModulo.BuscarDrabetixItemEstoque yields for the posted item key.
        /// </summary>
        [Route("BuscarDrabetixItemEstoque")]
        [AcceptVerbsAttribute("POST")]
        [ProducesResponseType(200, Type = typeof(NisItemEstoqueModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult BuscarDrabetixItemEstoque(PecItemEstoqueBaseModel filtro)
        {
            try
            {
                return Ok(nisItemEstoqueModulo.BuscarDrabetixItemEstoque(filtro));
            }
            catch (System.Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Saves the posted NisItemEstoqueModel through nisItemEstoqueModulo and answers with an
        /// empty 200; the model itself is not echoed back.
        /// </summary>
        [Route("SalvarDrabetixItemEstoque")]
        [AcceptVerbsAttribute("POST")]
        [ProducesResponseType(200, Type = typeof(NisItemEstoqueModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult SalvarDrabetixItemEstoque(NisItemEstoqueModel drabetixItemEstoque)
        {
            try
            {
                nisItemEstoqueModulo.SalvarDrabetixItemEstoque(drabetixItemEstoque);
                return Ok();
            }
            catch (System.Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Calls the static SelRegistroCopiaCodigoTranf on PecItemRevendaModulo, not the
        /// pecItemRevendaModulo field.
        /// </summary>
        [Route("SelRegistroCopiaCodigoTranf")]
        [AcceptVerbsAttribute("POST")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroCopiaCodigoTranf(SelRegistroCopiaCodigoTranfModel filtro)
        {
            try
            {
                return Ok(MelveLin.Pecas.Modulos.PecItemRevendaModulo.SelRegistroCopiaCodigoTranf(filtro));
            }
            catch (System.Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// NCM tax selection list produced by pecClassFiscalModulo from the posted request.
        /// </summary>
        [Route("SelRegistroNcmImpostos")]
        [AcceptVerbsAttribute("POST")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroNcmImpostos(SelRegistroNcmImpostosRequest filtro)
        {
            try
            {
                return Ok(pecClassFiscalModulo.SelRegistroNcmImpostos(filtro));
            }
            catch (System.Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Neither parameter is in the route template, so both are read from the query string, for
        /// example ?classificacao=10&amp;codSegmentoNcm=3. Success is an empty 200; a failed
        /// validation shows only through the status and body from RetornaMensagemDeErro.
        /// </summary>
        [Route("ValidaNCMImpostosCodSgmentoNCM")]
        [AcceptVerbsAttribute("GET")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> ValidaNCMImpostosCodSgmentoNCM(int classificacao, int codSegmentoNcm)
        {
            try
            {
                pecClassFiscalModulo.ValidaNCMImpostosCodSgmentoNCM(classificacao, codSegmentoNcm);
                return Ok();
            }
            catch (System.Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// The selecionados value is a single path segment handed unchanged to SelSegmentoNcm, so
        /// any separators inside it must survive URL encoding.
        /// </summary>
        [Route("SelRegistroSegmentoNcm/{selecionados}")]
        [AcceptVerbsAttribute("POST")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroSegmentoNcm(string selecionados)
        {
            try
            {
                return Ok(pecItemEstoqueModulo.SelSegmentoNcm(selecionados));
            }
            catch (System.Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Colour selection list for stock items from pecCorItemEstoqueModulo.
        /// </summary>
        [Route("SelRegistroCorItemEstoque")]
        [AcceptVerbsAttribute("POST")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroCorItemEstoque(SelRegistroCorItemEstoqueRequest filtro)
        {
            try
            {
                return Ok(pecCorItemEstoqueModulo.SelRegistroCorItemEstoque(filtro));
            }
            catch (System.Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Size selection list for stock items from pecTamanhoItemEstoqueModulo.
        /// </summary>
        [Route("SelRegistroTamanhoItemEstoque")]
        [AcceptVerbsAttribute("POST")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroTamanhoItemEstoque(SelRegistroTamanhoItemEstoqueRequest filtro)
        {
            try
            {
                return Ok(pecTamanhoItemEstoqueModulo.SelRegistroTamanhoItemEstoque(filtro));
            }
            catch (System.Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Registers an item-supplier link from the posted request and returns the module's string
        /// as the 200 body.
        /// </summary>
        [Route("CadastrarItemFornecedor")]
        [AcceptVerbsAttribute("POST")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> CadastrarItemFornecedor(CadastrarItemFornecedorRequestModel filtro)
        {
            try
            {
                return Ok(pecItemFornecedorModulo.CadastrarItemFornecedor(filtro));
            }
            catch (System.Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Removes an item-supplier link through pecItemFornecedorModulo over POST, returning the
        /// module's string.
        /// </summary>
        [Route("RemoveItemFornecedor")]
        [AcceptVerbsAttribute("POST")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> RemoveItemFornecedor(RemoveItemFornecedorRequestModel filtro)
        {
            try
            {
                return Ok(pecItemFornecedorModulo.RemoveItemFornecedor(filtro));
            }
            catch (System.Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Lists item-supplier records matching the posted request.
        /// </summary>
        [Route("ObterListaItemFornecedor")]
        [AcceptVerbsAttribute("POST")]
        [ProducesResponseType(200, Type = typeof(List<ObterItemFornecedorResponseModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ObterItemFornecedorResponseModel>> ObterListaItemFornecedor(ObterListaItemFornecedorRequestModel filtro)
        {
            try
            {
                return Ok(pecItemFornecedorModulo.ObterListaItemFornecedor(filtro));
            }
            catch (System.Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Returns a single item-supplier record for the posted key model.
        /// </summary>
        [Route("ObterItemFornecedor")]
        [AcceptVerbsAttribute("POST")]
        [ProducesResponseType(200, Type = typeof(ObterItemFornecedorResponseModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ObterItemFornecedorResponseModel> ObterItemFornecedor(PecItemFornecedorBaseModel filtro)
        {
            try
            {
                return Ok(pecItemFornecedorModulo.ObterItemFornecedor(filtro));
            }
            catch (System.Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Grouping selection list from pecAgrupaItensModulo for the posted request.
        /// </summary>
        [Route("SelAgrupaItemEstoque")]
        [AcceptVerbsAttribute("POST")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelAgrupaItemEstoque(SelPecAgrupaItensRequestModel filtro)
        {
            try
            {
                return Ok(pecAgrupaItensModulo.SelAgrupaItensEstoque(filtro));
            }
            catch (System.Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// GET with Empresa and ItemEstoque taken from the query string. Binding ignores case, so
        /// ?empresa=1&amp;itemEstoque=1234 fills both.
        /// </summary>
        [Route("ListaRegistrosPecItemEstoqueAttributes")]
        [AcceptVerbsAttribute("GET")]
        [ProducesResponseType(200, Type = typeof(List<PecItemEstoqueAttributesModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<PecItemEstoqueAttributesModel>> ListaRegistrosPecItemEstoqueAttributes(int Empresa, int ItemEstoque)
        {
            try
            {
                return Ok(pecItemEstoqueAttributesModulo.ObterListaPecItemEstoqueAttributes(Empresa, ItemEstoque));
            }
            catch (System.Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// GET whose empresa and itemEstoque also come from the query string; it returns the
        /// additional category records for that item.
        /// </summary>
        [Route("ListaRegistrosPecItemEstoqueAdditionalCat")]
        [AcceptVerbsAttribute("GET")]
        [ProducesResponseType(200, Type = typeof(List<PecItemEstoqueCatAdicionaisModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<PecItemEstoqueCatAdicionaisModel>> ListaRegistrosPecItemEstoqueAdditionalCat(int empresa, int itemEstoque)
        {
            try
            {
                return Ok(pecItemEstoqueCatAdicionaisModulo.ObterListaPecItemEstoqueCatAdionais(empresa, itemEstoque));
            }
            catch (System.Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Creates an additional-category record from the posted model and returns the module's
        /// message.
        /// </summary>
        [Route("CriaRegistroPecItemEstoqueAdditionalCat")]
        [AcceptVerbsAttribute("POST")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> CriaRegistroPecItemEstoqueAdditionalCat(PecItemEstoqueCatAdicionaisModel Registro)
        {
            try
            {
                return Ok(pecItemEstoqueCatAdicionaisModulo.CriaRegistroPecItemEstoqueCatAdionais(Registro));
            }
            catch (System.Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// PUT counterpart that alters an existing additional-category record with the same model
        /// type.
        /// </summary>
        [Route("AlteraRegistroPecItemEstoqueCatAdionais")]
        [AcceptVerbsAttribute("PUT")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlteraRegistroPecItemEstoqueAdditionalCat(PecItemEstoqueCatAdicionaisModel Registro)
        {
            try
            {
                return Ok(pecItemEstoqueCatAdicionaisModulo.AlteraRegistroPecItemEstoqueCatAdionais(Registro));
            }
            catch (System.Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Deletion is done over POST with the full record in the body, and the result comes from
        /// ExcluiRegistroPecItemEstoqueCatAdionais.
        /// </summary>
        [Route("ExcluiRegistroPecItemEstoqueAdditional")]
        [AcceptVerbsAttribute("POST")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ExcluiRegistroPecItemEstoqueAdditional(PecItemEstoqueCatAdicionaisModel Registro)
        {
            try
            {
                return Ok(pecItemEstoqueCatAdicionaisModulo.ExcluiRegistroPecItemEstoqueCatAdionais(Registro));
            }
            catch (System.Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Division code selection list served by gerDBVersaoModulo.
        /// </summary>
        [Route("SelRegistroDivisionCode")]
        [AcceptVerbsAttribute("POST")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroDivisionCode(SelRegistroDivisionCodeRequest filtro)
        {
            try
            {
                return Ok(gerDBVersaoModulo.SelRegistroDivisionCode(filtro));
            }
            catch (System.Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Item revenda maintenance search, delegated to pecItemRevendaModulo.ObterPecItemRevenda
        /// with the posted filter.
        /// </summary>
        [Route("BuscarManutencaoItemRevenda")]
        [AcceptVerbsAttribute("POST")]
        [ProducesResponseType(200, Type = typeof(List<BuscaManutencaoItemEstoqueResponseModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<PecItemRevendaModel>> BuscarManutencaoItemRevenda(BuscaManutencaoItemEstoqueRequestModel filtro)
        {
            try
            {
                return Ok(pecItemRevendaModulo.ObterPecItemRevenda(filtro));
            }
            catch (System.Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Associated-item maintenance search through pecItemEstoqueModulo.
        /// </summary>
        [Route("BuscarManutencaoItemAssociado")]
        [AcceptVerbsAttribute("POST")]
        [ProducesResponseType(200, Type = typeof(List<BuscaManutencaoItemAssociadoResponseModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<BuscaManutencaoItemAssociadoResponseModel>> BuscarManutencaoItemAssociado(BuscaManutencaoItemAssociadoRequestModel filtro)
        {
            try
            {
                return Ok(pecItemEstoqueModulo.BuscarManutencaoItemAssociado(filtro));
            }
            catch (System.Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Supplier maintenance search through pecItemEstoqueModulo.
        /// </summary>
        [Route("BuscarManutencaoFornecedores")]
        [AcceptVerbsAttribute("POST")]
        [ProducesResponseType(200, Type = typeof(List<BuscaManutencaoFornecedoresResponseModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<BuscaManutencaoFornecedoresResponseModel>> BuscarManutencaoFornecedores(BuscaManutencaoFornecedoresRequestModel filtro)
        {
            try
            {
                return Ok(pecItemEstoqueModulo.BuscarManutencaoFornecedores(filtro));
            }
            catch (System.Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Only the Empresa property of the posted request reaches ObterListaPecSubgrupo; any other
        /// field set in the body is ignored here.
        /// </summary>
        [Route("BuscarManutencaoSubGrupo")]
        [AcceptVerbsAttribute("POST")]
        [ProducesResponseType(200, Type = typeof(List<PecSubGrupoModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<PecSubGrupoModel>> BuscarManutencaoSubGrupo(ObterPecSubgrupoRequestModel filtro)
        {
            try
            {
                return Ok(pecSubGrupoModulo.ObterListaPecSubgrupo(filtro.Empresa));
            }
            catch (System.Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Reads parameters for the posted request through pecParametroModulo.BuscaParametrosHifen.
        /// </summary>
        [Route("BuscaParametrosHifen")]
        [AcceptVerbsAttribute("POST")]
        [ProducesResponseType(200, Type = typeof(BuscaParametrosHifenResponseModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<BuscaParametrosHifenResponseModel> BuscaParametrosHifen(BuscaParametrosHifenRequestModel filtro)
        {
            try
            {
                return Ok(pecParametroModulo.BuscaParametrosHifen(filtro));
            }
            catch (System.Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Returns the general-function data for an item from
        /// pecItemEstoqueModulo.ObtemFuncoesGeralItemEstoque.
        /// </summary>
        [Route("ObtemFuncoesGeralItemEstoque")]
        [AcceptVerbsAttribute("POST")]
        [ProducesResponseType(200, Type = typeof(ObtemFuncoesGeralItemEstoqueResponseModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ObtemFuncoesGeralItemEstoqueResponseModel> ObtemFuncoesGeralItemEstoque(ObtemFuncoesGeralItemEstoqueRequestModel filtro)
        {
            try
            {
                return Ok(pecItemEstoqueModulo.ObtemFuncoesGeralItemEstoque(filtro));
            }
            catch (System.Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Switches e-commerce on or off according to the posted request, returning the module's
        /// string.
        /// </summary>
        [Route("HabilitarDesabilitarEcommerce")]
        [AcceptVerbsAttribute("POST")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> HabilitarDesabilitarEcommerce(HabilitarDesabilitarEcommerceRequestModel filtro)
        {
            try
            {
                return Ok(pecItemEstoqueModulo.HabilitarDesabilitarEcommerce(filtro));
            }
            catch (System.Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Saves the general maintenance data of an item and returns the
        /// SalvarItemEstoqueResultModel from the module, the same result type DuplicarItemEstoque
        /// documents.
        /// </summary>
        [Route("SalvarGeralManutencaoItemEstoque")]
        [AcceptVerbsAttribute("POST")]
        [ProducesResponseType(200, Type = typeof(SalvarItemEstoqueResultModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult SalvarGeralManutencaoItemEstoque(SalvarPecItemEstoqueGeralRequestModel filtro)
        {
            try
            {
                return Ok(pecItemEstoqueModulo.SalvarGeralManutencaoItemEstoque(filtro));
            }
            catch (System.Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Reads the total retained ICMS through pecEstoqueInicialModulo; the matching write,
        /// SalvarICMSRetidoTotal, goes through pecItemEstoqueModulo.
        /// </summary>
        [Route("ObterICMSRetidoTotal")]
        [AcceptVerbsAttribute("POST")]
        [ProducesResponseType(200, Type = typeof(PecEstoqueInicialModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<PecEstoqueInicialModel> ObterICMSRetidoTotal(PecEstoqueInicialRequestModel filtro)
        {
            try
            {
                return Ok(pecEstoqueInicialModulo.ObterICMSRetidoTotal(filtro));
            }
            catch (System.Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Generates the WMS record for the posted request and returns the module's string.
        /// </summary>
        [Route("GeraCadastroWMS")]
        [AcceptVerbsAttribute("POST")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> GeraCadastroWMS(GeraCadastroWmsRequestModel filtro)
        {
            try
            {
                return Ok(pecItemEstoqueModulo.GeraCadastroWMS(filtro));
            }
            catch (System.Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// The body binds into a PecFlagItemEstoqueModulo used as the filter for the field
        /// instance's SelRegistroFlagItem. fMultiplaEscolha is read from the query string and stays
        /// false when absent, so ?fMultiplaEscolha=true is needed for multiple choice.
        /// </summary>
        [Route("SelPecFlagsItem")]
        [AcceptVerbsAttribute("POST")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelPecFlagsItem(PecFlagItemEstoqueModulo filtro, bool fMultiplaEscolha = false)
        {
            try
            {
                return Ok(pecFlagItemEstoqueModulo.SelRegistroFlagItem(filtro, fMultiplaEscolha));
            }
            catch (System.Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Same pattern as SelPecFlagsItem: the body becomes a PecTagItemEstoqueModulo filter, and
        /// fMultiplaEscolha comes from the query string with false as its default.
        /// </summary>
        [Route("SelRegistroTagItem")]
        [AcceptVerbsAttribute("POST")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroTagItem(PecTagItemEstoqueModulo filtro, bool fMultiplaEscolha = false)
        {
            try
            {
                return Ok(pecTagItemEstoqueModulo.SelRegistroTagItem(filtro, fMultiplaEscolha));
            }
            catch (System.Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Full item detail for the posted filter, returned as PecItemEstoqueCompletoModel.
        /// </summary>
        [Route("DetalheItensEstoque")]
        [AcceptVerbsAttribute("POST")]
        [ProducesResponseType(200, Type = typeof(PecItemEstoqueCompletoModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<PecItemEstoqueCompletoModel> DetalheItensEstoque(FiltroDetalheItemEstoqueModel filtro)
        {
            try
            {
                return Ok(pecItemEstoqueModulo.DetalheItemEstoque(filtro));
            }
            catch (System.Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Only Empresa and ItemEstoque are taken from the posted base model. On success the body
        /// is the fixed text "Registro excluído com sucesso.".
        /// </summary>
        [Route("DeletePecItemEstoque")]
        [AcceptVerbsAttribute("POST")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult DeletePecItemEstoque(PecItemEstoqueBaseModel filtro)
        {
            try
            {
                pecItemEstoqueModulo.RemoveItemEstoque(filtro.Empresa, filtro.ItemEstoque);
                return Ok("Registro excluído com sucesso.");
            }
            catch (System.Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// The literal true is fixed by this endpoint and passed to SelRegistroMarca with the
        /// posted filter.
        /// </summary>
        [Route("SelRegistroMarca")]
        [AcceptVerbsAttribute("POST")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroMarca(GerMarcaSelRegistro filtro)
        {
            try
            {
                SelRegistro ret = gerMarcaModulo.SelRegistroMarca(filtro, true);
                return Ok(ret);
            }
            catch (System.Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Static SelRegistroSubCategoria called with two literal false flags, which callers of the
        /// route cannot change.
        /// </summary>
        [Route("SelRegistroSubCategoria")]
        [AcceptVerbsAttribute("POST")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult SelRegistroSubCategoria(PecSubCategoriaSelRegistro parametros)
        {
            try
            {
                return Ok(MelveLin.Pecas.Modulos.PecSubCategoriaModulo.SelRegistroSubCategoria(parametros, false, false));
            }
            catch (System.Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Duplicates an item from the posted request and returns the save result produced by
        /// DuplicarItemEstoque.
        /// </summary>
        [Route("DuplicarItemEstoque")]
        [AcceptVerbsAttribute("POST")]
        [ProducesResponseType(200, Type = typeof(SalvarItemEstoqueResultModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SalvarItemEstoqueResultModel> DuplicarItemEstoque(DuplicarItemEstoqueRequestModel filtro)
        {
            try
            {
                return Ok(pecItemEstoqueModulo.DuplicarItemEstoque(filtro));
            }
            catch (System.Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Returns the maintenance configuration for the posted request.
        /// </summary>
        [Route("ObterConfiguracoesManutencao")]
        [AcceptVerbsAttribute("POST")]
        [ProducesResponseType(200, Type = typeof(ObterConfiguracoesManutencaoResponseModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult ObterConfiguracoesManutencao(ObterConfiguracoesManutencaoRequestModel filtro)
        {
            try
            {
                return Ok(pecItemEstoqueModulo.ObterConfiguracoesManutencao(filtro));
            }
            catch (System.Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Splits an edit code as DesmembraCodigoEdicao does and returns its response model.
        /// </summary>
        [Route("DesmembraCodigoEdicao")]
        [AcceptVerbsAttribute("POST")]
        [ProducesResponseType(200, Type = typeof(DesmembraCodigoEdicaoResponseModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult DesmembraCodigoEdicao(DesmembraCodigoEdicaoRequestModel filtro)
        {
            try
            {
                return Ok(pecItemEstoqueModulo.DesmembraCodigoEdicao(filtro));
            }
            catch (System.Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// GET with no parameters; every caller receives the same rule list from
        /// GetRegraReferenciaRENNOTIA.
        /// </summary>
        [Route("GetRegraReferenciaRENNOTIA")]
        [AcceptVerbsAttribute("GET")]
        [ProducesResponseType(200, Type = typeof(List<RegraRennotiaModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult GetRegraReferenciaRENNOTIA()
        {
            try
            {
                return Ok(pecItemEstoqueModulo.GetRegraReferenciaRENNOTIA());
            }
            catch (System.Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Saves the total retained ICMS through pecItemEstoqueModulo, while the matching read goes
        /// through pecEstoqueInicialModulo.
        /// </summary>
        [Route("SalvarICMSRetidoTotal")]
        [AcceptVerbsAttribute("POST")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult SalvarICMSRetidoTotal(SalvarICMSRetidoTotalRequestModel filtro)
        {
            try
            {
                return Ok(pecItemEstoqueModulo.SalvarICMSRetidoTotal(filtro));
            }
            catch (System.Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }
        /// <summary>
        /// The path segments bind by name to Empresa and ItemEstoque, and
        /// selPecaPaiModulo.ObtemGridAtVw returns the code grid for that item.
        /// </summary>
        [Route("ObterCodigoAtVW/{Empresa}/{ItemEstoque}")]
        [AcceptVerbsAttribute("GET")]
        [ProducesResponseType(200, Type = typeof(List<PecAssistenciaTecnicaVwModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult ObterCodigoAtVW(int Empresa, int ItemEstoque)
        {
            try
            {
                return Ok(selPecaPaiModulo.ObtemGridAtVw(Empresa, ItemEstoque));
            }
            catch (System.Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Updates NCM taxes for the posted request and returns the module's response model.
        /// </summary>
        [Route("AtualizaImpostoNCM")]
        [AcceptVerbsAttribute("POST")]
        [ProducesResponseType(200, Type = typeof(AtualizaImpostoNcmResponseModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult AtualizaImpostoNCM(AtualizaImpostoNcmRequestModel filtro)
        {
            try
            {
                return Ok(pecItemEstoqueModulo.AtualizaImpostoNCM(filtro));
            }
            catch (System.Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Includes or excludes revenda flags in bulk for the posted list through
        /// pecFlagsItemRevendaModulo.
        /// </summary>
        [Route("IncluiExcluiFlagItemRevendaLista")]
        [AcceptVerbsAttribute("POST")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult IncluiExcluiFlagItemRevendaLista(FiltroDadosEcommerceListaFlagsModel filtro)
        {
            try
            {
                return Ok(pecFlagsItemRevendaModulo.IncluiExcluiFlagItemRevenda(filtro));
            }
            catch (System.Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Tag counterpart of the flag endpoint above, using pecTagItemRevendaModulo.
        /// </summary>
        [Route("IncluiExcluiTagItemRevendaLista")]
        [AcceptVerbsAttribute("POST")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult IncluiExcluiTagItemRevendaLista(FiltroDadosEcommerceListaTagsModel filtro)
        {
            try
            {
                return Ok(pecTagItemRevendaModulo.IncluiExcluiTagItemRevenda(filtro));
            }
            catch (System.Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Code selection list from pecItemEstoqueModulo.SelCodigoATVW for the posted search.
        /// </summary>
        [Route("SelCodigoATVW")]
        [AcceptVerbsAttribute("POST")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelCodigoATVW(BuscaSelRegistro selCodigoATVW)
        {
            try
            {
                return Ok(pecItemEstoqueModulo.SelCodigoATVW(selCodigoATVW));
            }
            catch (System.Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// A new VwbCodigoAtRelItemModulo is built per call to include or exclude a code for the
        /// posted request.
        /// </summary>
        [Route("IncluirExcluirCodigoATVW")]
        [AcceptVerbsAttribute("POST")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult IncluirExcluirCodigoATVW(IncluirExcluirCodigoATVWRequestModel filtro)
        {
            try
            {
                return Ok(new VwbCodigoAtRelItemModulo().IncluirExcluirCodigoATVW(filtro));
            }
            catch (System.Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Saves or alters item attributes through pecItemEstoqueAttributesModulo and returns its
        /// result.
        /// </summary>
        [Route("SalvarAlterarAtributos")]
        [AcceptVerbsAttribute("POST")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult SalvarAlterarAtributos(SalvarAttributesRequestModel filtro)
        {
            try
            {
                return Ok(pecItemEstoqueAttributesModulo.SalvarAlterarAtributos(filtro));
            }
            catch (System.Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Both values come from the query string. The action answers only through its status: an
        /// empty 200 when ExisteItemEstoquePub returns, and the mapped error code and body when it
        /// throws.
        /// </summary>
        [Route("ExisteItemEstoquePub")]
        [AcceptVerbsAttribute("GET")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ExisteItemEstoquePub(int empresa, string itemEstoquePub)
        {
            try
            {
                pecItemEstoqueModulo.ExisteItemEstoquePub(empresa, itemEstoquePub);
                return Ok();
            }
            catch (System.Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Alters the transfer item code through pecItemRevendaModulo; success is an empty 200.
        /// </summary>
        [Route("AlterarCodItemTransferencia")]
        [AcceptVerbsAttribute("POST")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult AlterarCodItemTransferencia(PecItemRevendaCodItemTransRequest parametros)
        {
            try
            {
                pecItemRevendaModulo.AlterarCodItemTransferencia(parametros);
                return Ok();
            }
            catch (System.Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Replacement for the obsolete ObterLocalizacaoItemEstoque. It takes no usuario and reads
        /// the locations through pecItemRevendaModulo.
        /// </summary>
        [Route("ObterLocalizacaoItem/{empresa}/{revenda}/{itemEstoque}")]
        [AcceptVerbsAttribute("GET")]
        [ProducesResponseType(200, Type = typeof(PecItemRevendaLocalizacoesItemModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<PecItemRevendaLocalizacoesItemModel> ObterLocalizacaoItem(int empresa, int revenda, int itemEstoque)
        {
            try
            {
                return Ok(pecItemRevendaModulo.ObterLocalizacaoItem(empresa, revenda, itemEstoque));
            }
            catch (System.Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// POST with usuario in the path and the locations in the body. The success text is
        /// "Localização alterado com sucesso!".
        /// </summary>
        [Route("AlterarLocalizacaoItem/{usuario}")]
        [AcceptVerbsAttribute("POST")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult AlterarLocalizacaoItem(int usuario, PecItemRevendaLocalizacoesItemModel itemRevenda)
        {
            try
            {
                pecItemRevendaModulo.AlterarLocalizacaoItem(usuario, itemRevenda);
                return Ok(string.Format("{0} alterado com sucesso!", "Localização"));
            }
            catch (System.Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Reads the commerce details for the item in the path through pecItemRevendaModulo.
        /// </summary>
        [Route("ObterDetalhesCommerceItem/{empresa}/{revenda}/{itemEstoque}")]
        [AcceptVerbsAttribute("GET")]
        [ProducesResponseType(200, Type = typeof(PecItemRevendaDetalhesCommerceItemRequest))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<PecItemRevendaDetalhesCommerceItemRequest> ObterDetalhesCommerceItem(int empresa, int revenda, int itemEstoque)
        {
            try
            {
                return Ok(pecItemRevendaModulo.ObterDetalhesCommerceItem(empresa, revenda, itemEstoque));
            }
            catch (System.Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Writes the posted commerce details with usuario from the path and answers with an empty
        /// 200.
        /// </summary>
        [Route("AtualizarDetalhesCommerceItem/{usuario}")]
        [AcceptVerbsAttribute("POST")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult AtualizarDetalhesCommerceItem(int usuario, PecItemRevendaDetalhesCommerceItemRequest itemRevenda)
        {
            try
            {
                pecItemRevendaModulo.AtualizarDetalhesCommerceItem(usuario, itemRevenda);
                return Ok();
            }
            catch (System.Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// PUT with no body: empresa, revenda and itemEstoque from the path are all
        /// AtualizarDatasEcommerce receives.
        /// </summary>
        [Route("AtualizarDatasEcommerce/{empresa}/{revenda}/{itemEstoque}")]
        [AcceptVerbsAttribute("PUT")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult AtualizarDatasEcommerce(int empresa, int revenda, int itemEstoque)
        {
            try
            {
                pecItemEstoqueModulo.AtualizarDatasEcommerce(empresa, revenda, itemEstoque);
                return Ok();
            }
            catch (System.Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// POST with only path values and no body. A new PecTabelaPrecoItemModulo is built per call
        /// to list the item's price tables.
        /// </summary>
        [Route("ObterListaTabelaPrecoItemEstoque/{empresa}/{revenda}/{itemEstoque}")]
        [AcceptVerbsAttribute("POST")]
        [ProducesResponseType(200, Type = typeof(List<PecTabelaPrecoItemEstoqueModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<PecTabelaPrecoItemEstoqueModel>> ObterListaTabelaPrecoItemEstoque(int empresa, int revenda, int itemEstoque)
        {
            try
            {
                return Ok(new MelveLin.Pecas.Modulos.PecTabelaPrecoItemModulo().ObterListaTabelaPrecoItemEstoque(empresa, revenda, itemEstoque));
            }
            catch (System.Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Applies the posted price table with usuario from the path. The reply reads "Tabela de
        /// Preço alterado com sucesso!".
        /// </summary>
        [Route("AlterarTabelaPrecoItemEstoque/{usuario}")]
        [AcceptVerbsAttribute("POST")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult AlterarTabelaPrecoItemEstoque(int usuario, PecTabelaPrecoItemEstoqueModel parametros)
        {
            try
            {

                new MelveLin.Pecas.Modulos.PecTabelaPrecoItemModulo().AlterarTabelaPrecoItemEstoque(usuario, parametros);
                return Ok(string.Format("{0} alterado com sucesso!", "Tabela de Preço"));
            }
            catch (System.Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// The same ConfereItensModel type is posted and returned, carrying the result of
        /// pecItemEstoqueModulo.ConfereItens.
        /// </summary>
        [Route("ConfereItens")]
        [AcceptVerbsAttribute("POST")]
        [ProducesResponseType(200, Type = typeof(ConfereItensModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ConfereItensModel> ConfereItens(ConfereItensModel itens)
        {
            try
            {
                return Ok(pecItemEstoqueModulo.ConfereItens(itens));
            }
            catch (System.Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }
    }
}
