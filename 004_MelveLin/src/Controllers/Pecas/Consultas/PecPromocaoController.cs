/*
 * Exposes HTTP endpoints for parts promotions: searching, saving, duplicating, deleting and
 * reporting on them, managing the parts in each one, and supplying the lookup lists used to fill
 * in promotion filters. Every action is a thin pass-through that forwards its bound input to a
 * business module and wraps the module's result in a 200 response. Two module instances held in
 * fields serve promotion headers and promotion items, while the lookup actions create or call
 * other modules on the spot. All actions share one error path: ExceptionManager turns any
 * exception into an ObjectResult, whose status code and body are sent back, so no module exception
 * escapes to the framework.
 */
using MelveLin.DTO.Models.Fabrica.Ford;
using CNPComponentes = MelveLin.Utils.CNPComponentes;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Pecas.Modulos;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Primitives;
using System;
using System.Collections.Generic;
using System.Net.Http.Headers;
using System.Net.Mime;

namespace MelveLin.Controllers.Pecas.Consultas
{
    /// <summary>
    /// Every action route is appended to this prefix; for example, BuscarPromocao answers POST
    /// Pecas/GerenciamentoEstoque/Promocao/BuscarPromocao. Because of ApiController, complex
    /// parameters are read from the JSON body and simple ones named in a route template from the
    /// URL. Requests that fail model binding or validation get a 400 before the action runs.
    /// </summary>
    [Route("Pecas/GerenciamentoEstoque/Promocao")]
    [ApiController]
    public class PecPromocaoController : ControllerBase
    {
        /// <summary>
        /// ASP.NET Core builds a new controller for each request by default, so these module
        /// instances last for one request only and carry no state between calls.
        /// </summary>
        readonly PecPromocaoModulo pecPromocaoModulo = new PecPromocaoModulo();
        readonly PecItemPromocaoModulo pecItemPromocaoModulo = new PecItemPromocaoModulo();

        #region ACTION HTTPPOST
        /// <summary>
        /// Returns the list of promotions the module finds for the filter. An empty result is still
        /// a 200 with an empty list, not an error.
        /// </summary>
        [HttpPost("BuscarPromocao")]
        [ProducesResponseType(200, Type = typeof(PecPromocaoModel))]
        [ProducesResponseType(500, Type = typeof(string))]
        public ActionResult BuscarPromocao(PecPromocaoFiltroModel pecPromocaoFiltroModel)
        {
            try
            {
                List<PecPromocaoModel> result = pecPromocaoModulo.BuscarPromocao(pecPromocaoFiltroModel);

                return Ok(result);
            }
            catch (Exception ex)
            {
                // This is the shared error path. ExceptionManager picks the status and body for
                // the exception, so the codes a client actually receives depend on it and not on
                // the ProducesResponseType attributes, which only document the API.
                ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // When the ObjectResult carries no status code, the response falls back to 500, so
                // a failure never reaches the client as a success code.
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }
        
        /// <summary>
        /// Duplication returns only a confirmation message, so the caller must search again to see
        /// the new promotion.
        /// </summary>
        [HttpPost("DuplicarPromocao")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(string))]
        public ActionResult DuplicarPromocao(PecPromocaoDuplicaModel pecPromocaoModel)
        {
            try
            {
                // The controller checks nothing before this call. Failures raised by the module
                // reach the client only through the catch below.
                pecPromocaoModulo.DuplicarPromocao(pecPromocaoModel);

                return Ok("Promoção duplicada com sucesso.");
            }
            catch (Exception ex)
            {
                ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }

        /// <summary>
        /// The controller does not tell insert and update apart. It always calls GravarPromocao,
        /// and the module decides from the model it receives.
        /// </summary>
        [HttpPost("SalvarPromocao")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(string))]
        public ActionResult SalvarPromocao(PecPromocaoModel pecPromocaoModel)
        {
            try
            {
                // Validation and persistence both happen in the module. The success message is
                // fixed and does not echo any key.
                pecPromocaoModulo.GravarPromocao(pecPromocaoModel);

                return Ok("Promoção salva com sucesso!");
            }
            catch (Exception ex)
            {
                ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }

        /// <summary>
        /// Hands the whole selection request to the item module in one call, so the module decides
        /// what happens to the other parts when one of them fails.
        /// </summary>
        [HttpPost("ConfirmarSelecaoPecas")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(string))]
        public ActionResult ConfirmarSelecaoPecas(ConfirmarSelecaoPecasModel request)
        {
            try
            {
                pecItemPromocaoModulo.ConfirmarSelecaoPecas(request);
                return Ok("Peças incluídas na Promoção com sucesso!");
            }
            catch (Exception ex)
            {
                ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }

        /// <summary>
        /// The part data comes from the request body, while the promotion and user numbers come
        /// from the URL. For example, POST .../IncluirItemPromocao/15/7 adds the body's part to
        /// promotion 15 on behalf of user 7.
        /// </summary>
        [HttpPost("IncluirItemPromocao/{promocao}/{usuario}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(string))]
        public ActionResult IncluirItemPromocao(SelPecaPaiInsereNaSelecaoModel dadosDoItem, int promocao, int usuario)
        {
            try
            {
                // The "I" flag selects inclusion mode. AlterarItemPromocao calls this same method
                // with "A", so item inserts and updates go through one module routine, and any
                // change to it affects both endpoints.
                pecItemPromocaoModulo.FormataIncluiItemPromocao(dadosDoItem, promocao, usuario, "I");
                return Ok("Peça incluída na Promoção com sucesso!");
            }
            catch (Exception ex)
            {

                ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }

        /// <summary>
        /// Lists the parts that match the filter and can be chosen for a promotion. They use the
        /// same item shape that ListarItensPromocao returns for parts already included.
        /// </summary>
        [HttpPost("ListarItensParaSelecao")]
        [ProducesResponseType(200, Type = typeof(List<PecPromocaoItemReturnModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(string))]
        public ActionResult ListarItensParaSelecao(PecPromocaoItemFiltroModel item)
        {
            try
            {
                List<PecPromocaoItemReturnModel> result = pecItemPromocaoModulo.ListarItensParaSelecao(item);
                return Ok(result);
            }
            catch (Exception ex)
            {
                ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }

        /// <summary>
        /// The SelRegistro actions below serve the lookup components of the promotion screens. Each
        /// returns the module's SelRegistro result unchanged.
        /// </summary>
        [HttpPost("SelRegistroRevenda")]
        [ProducesResponseType(200, Type = typeof(MelveLin.Utils.CNPComponentes.SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<MelveLin.Utils.CNPComponentes.SelRegistro> SelRegistroRevenda(SelRegistroRevendaSimplificadoModel pFiltro)
        {
            try
            {
                var resultado = new MelveLin.Geral.Modulos.GerRevendaModulo().SelRegistroRevendaSimplificado(pFiltro);

                // Returning the value directly relies on the implicit conversion to
                // ActionResult<T>, which produces a 200 response with the object serialized, just
                // as Ok would.
                return resultado;
            }
            catch (Exception ex)
            {
                ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }

        /// <summary>
        /// Creates a new parts-group module for each call and passes the filter straight to its
        /// SelRegistroGrupoPecas.
        /// </summary>
        [HttpPost("SelRegistroGrupo")]
        [ProducesResponseType(200, Type = typeof(ActionResult<MelveLin.Utils.CNPComponentes.SelRegistro>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<MelveLin.Utils.CNPComponentes.SelRegistro> SelRegistroGrupo(MelveLin.Utils.CNPComponentes.BuscaSelRegistro pFiltro)
        {
            try
            {
                var resultado = new MelveLin.Gerencial.Modulos.Pecas.PecasGrupoModulo().SelRegistroGrupoPecas(pFiltro);

                return resultado;
            }
            catch (Exception ex)
            {
                ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }
        /// <summary>
        /// Unlike its neighbours, the category lookup goes through a static module method, so no
        /// module instance is created.
        /// </summary>
        [HttpPost("SelRegistroCategoria")]
        [ProducesResponseType(200, Type = typeof(CategoriaPecaSelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<MelveLin.Utils.CNPComponentes.SelRegistro> SelRegistroCategoria(CategoriaPecaSelRegistro request)
        {
            try
            {
                return MelveLin.Pecas.Modulos.PecCategoriaItensModulo.SelRegistroCategoriaPeca(request);
            }
            catch (Exception ex)
            {
                ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }

        /// <summary>
        /// Looks up discount groups using the category selection model as the filter, passed
        /// unchanged to the discount-group module.
        /// </summary>
        [HttpPost("SelRegistroGrupoDesconto")]
        [ProducesResponseType(200, Type = typeof(ActionResult<MelveLin.Utils.CNPComponentes.SelRegistro>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<MelveLin.Utils.CNPComponentes.SelRegistro> SelRegistroGrupoDesconto(SelPecCategoriaModel pFiltro)
        {
            try
            {
                var resultado = new MelveLin.Pecas.Modulos.PecGrupoDescontoModulo().SelPecGrupoDesconto(pFiltro);

                return resultado;
            }
            catch (Exception ex)
            {
                ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }

        /// <summary>
        /// Looks up economic lots with the same pattern: a new module, one call, and the result
        /// returned as a 200.
        /// </summary>
        [HttpPost("SelRegistroLotesEconomicos")]
        [ProducesResponseType(200, Type = typeof(MelveLin.Utils.CNPComponentes.SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<MelveLin.Utils.CNPComponentes.SelRegistro> SelRegistroLotesEconomicos(SelRegistroLotesEconomicosModel filtro)
        {
            try
            {
                var resultado = new MelveLin.Pecas.Modulos.PecLotesEconomicosModulo().SelRegistroLotesEconomicos(filtro);

                return resultado;
            }
            catch (Exception ex)
            {
                ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }

        /// <summary>
        /// The request body binds directly to the CodigoTributacaoModulo type, which acts as both
        /// the filter and the module here.
        /// </summary>
        [HttpPost("SelRegistroCodigoTributacao")]
        [ProducesResponseType(200, Type = typeof(MelveLin.Utils.CNPComponentes.SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<MelveLin.Utils.CNPComponentes.SelRegistro> SelRegistroCodigoTributacao(MelveLin.Modulos.Geral.Cadastro.CodigoTributacaoModulo request)
        {
            try
            {
                // Overwrites any Indice the client sent, so this endpoint always queries with
                // Indice 1 whatever the body contains.
                request.Indice = 1;
                return MelveLin.Modulos.Geral.Cadastro.CodigoTributacaoModulo.SelRegistroCodigoTributacao(request);
            }
            catch (Exception ex)
            {
                ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }

        /// <summary>
        /// Delegates the supplier lookup to the supplier module under the Fabrica namespace, with
        /// the filter model unchanged.
        /// </summary>
        [HttpPost("SelRegistroForFornecedor")]
        [ProducesResponseType(200, Type = typeof(MelveLin.Utils.CNPComponentes.SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<MelveLin.Utils.CNPComponentes.SelRegistro> SelRegistroForFornecedor(SelRegistroForFornecedorModel pFiltro)
        {
            try
            {
                var resultado = new MelveLin.Fabrica.Ford.Modulo.ForFornecedorModulo().SelRegistroForFornecedor(pFiltro);

                return resultado;
            }
            catch (Exception ex)
            {
                ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }

        /// <summary>
        /// This action returns a plain ActionResult, so the result is wrapped in Ok explicitly
        /// instead of relying on the ActionResult&lt;T&gt; conversion used above.
        /// </summary>
        [HttpPost("SelRegistroGerDepartamento")]
        [ProducesResponseType(200, Type = typeof(MelveLin.Utils.CNPComponentes.SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult SelRegistroGerDepartamento(MelveLin.Geral.Modulos.GerDepartamentoModuloSelRegistro filtro)
        {
            try
            {
                return Ok(MelveLin.Geral.Modulos.GerDepartamentoModulo.SelRegistroGerDepartamentoModulo(filtro));
            }
            catch (Exception ex)
            {
                ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }
        #endregion

        #region ACTION HTTPGET

        /// <summary>
        /// Returns a default-constructed options model, so its content is whatever that model's
        /// constructor and initializers set. No module or data access is involved.
        /// </summary>
        [HttpGet("ModalOpcoesPromocao")]
        [ProducesResponseType(200, Type = typeof(OpcoesPromocaoModel))]
        [ProducesResponseType(500, Type = typeof(string))]
        public ActionResult<OpcoesPromocaoModel> ModalOpcoesPromocao()
        {
            try
            {
                // The try only guards the constructor. With no input, nothing else here can fail.
                return Ok(new OpcoesPromocaoModel());
            }
            catch (Exception ex)
            {
                ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }

        /// <summary>
        /// A promotion is identified by the three route numbers together. For example, GET
        /// .../RetornarPromocao/1/2/30 reads promotion 30 of revenda 2 in empresa 1. The same
        /// triple keys the history, item list, report and delete actions.
        /// </summary>
        [HttpGet("RetornarPromocao/{empresa}/{revenda}/{promocao}")]
        [ProducesResponseType(200, Type = typeof(PecPromocaoModel))]
        [ProducesResponseType(500, Type = typeof(string))]
        public ActionResult<PecPromocaoModel> RetornarPromocao(int empresa, int revenda, int promocao)
        {
            try
            {
                // No existence check happens here, so the module alone decides the response for an
                // unknown key.
                PecPromocaoModel result = pecPromocaoModulo.RetornarPromocao(empresa, revenda, promocao);
                return Ok(result);
            }
            catch (Exception ex)
            {
                ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }
        /// <summary>
        /// Reads the base and percentage options offered for promotions. It takes no input.
        /// </summary>
        [HttpGet("ListarBasePercentualPromocao")]
        [ProducesResponseType(200, Type = typeof(List<PecPromocaoBasePercentualModel>))]
        [ProducesResponseType(500, Type = typeof(string))]
        public ActionResult ListarBasePercentualPromocao()
        {
            try
            {
                return Ok(pecPromocaoModulo.ListarBasePercentualPromocao());
            }
            catch (Exception ex)
            {
                ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }

        /// <summary>
        /// Reads the selection types from the item module and passes the list to the client as
        /// returned.
        /// </summary>
        [HttpGet("ListarTipoSelecao")]
        [ProducesResponseType(200, Type = typeof(List<TipoSelecao>))]
        [ProducesResponseType(500, Type = typeof(string))]
        public ActionResult ListarTipoSelecao()
        {
            try
            {
                return Ok(pecItemPromocaoModulo.ListarTipoSelecao());
            }
            catch (Exception ex)
            {
                ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }

        /// <summary>
        /// Creates a history module from the Pecas.Model namespace for each call, keyed by the same
        /// empresa, revenda and promocao triple.
        /// </summary>
        [HttpGet("ListarHistoricoPromocao/{empresa}/{revenda}/{promocao}")]
        [ProducesResponseType(200, Type = typeof(List<PecItemPromocaoHistoricoModel>))]
        [ProducesResponseType(500, Type = typeof(string))]
        public ActionResult ListarHistoricoPromocao(int empresa, int revenda, int promocao)
        {
            try
            {
                // The list is returned as the module builds it; any ordering or filtering of
                // history entries happens there.
                return Ok(new MelveLin.Pecas.Model.PecItemPromocaoHistoricoModulo().ListarHistoricoPromocao(empresa, revenda, promocao));
            }
            catch (Exception ex)
            {
                ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }

        /// <summary>
        /// Lists the parts already in the promotion, in the shape also used by
        /// ListarItensParaSelecao.
        /// </summary>
        [HttpGet("ListarItensPromocao/{empresa}/{revenda}/{promocao}")]
        [ProducesResponseType(200, Type = typeof(List<PecPromocaoItemReturnModel>))]
        [ProducesResponseType(500, Type = typeof(string))]
        public ActionResult ListarItensPromocao(int empresa, int revenda, int promocao)
        {
            try
            {
                // The item module is the same field instance used by the inclusion, alteration and
                // deletion actions, but each request gets a fresh one.
                List<PecPromocaoItemReturnModel> result = pecItemPromocaoModulo.ListarItensPromocao(empresa, revenda, promocao);
                return Ok(result);
            }
            catch (Exception ex)
            {
                ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }
        #region ITENS == LEGENDAS
        /// <summary>
        /// OpenApi
        /// </summary>
        /// <returns>Retorna as informações das legendas do módulo de Promoção</returns>
        [HttpGet("ObterLegendas")]
        [ProducesResponseType(200, Type = typeof(PecPromocaoLegendas))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<PecPromocaoLegendas> ObterLegendas()
        {
            // Like ModalOpcoesPromocao, this only returns a newly built legends model. The catch
            // covers failures in its construction.
            try
            {
                return Ok(new PecPromocaoLegendas());
            }
            catch (Exception ex)
            {
                ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }
        #endregion

        /// <summary>
        /// Sends the promotion report as a PDF marked for display in the browser rather than
        /// download.
        /// </summary>
        [HttpGet("GerarRelatorio/{empresa}/{revenda}/{promocao}/{usuario}")]
        [ProducesResponseType(200, Type = typeof(byte[]))]
        [ProducesResponseType(500, Type = typeof(string))]
        public ActionResult GerarRelatorio(int empresa, int revenda, int promocao, int usuario)
        {
            try
            {
                // The report is generated before any header is touched, so if generation throws,
                // the error response goes out without the PDF Content-Disposition header.
                var bytes = pecPromocaoModulo.GerarRelatorio(empresa, revenda, promocao, usuario);
                // Inline = true makes the header say inline instead of attachment. For example,
                // promotion 42 produces a header naming the file Promoção 42.pdf.
                var cd = new ContentDisposition
                {
                    FileName = $"Promoção {promocao}.pdf",
                    Inline = true,
                };

                // The header is set by hand because File is called without a download name.
                // Passing a download name would make the framework write its own attachment
                // disposition.
                Response.Headers.Add("Content-Disposition", cd.ToString());
                // Sends the bytes as returned with the PDF content type, so an empty array still
                // gives a 200 with an empty body.
                return File(bytes, "application/pdf");
            }
            catch (Exception ex)
            {
                ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }

        #endregion

        #region ACTION HTTPPUT
        /// <summary>
        /// Routed like IncluirItemPromocao but over PUT: the body holds the part data and the URL
        /// holds the promotion and user numbers.
        /// </summary>
        [HttpPut("AlterarItemPromocao/{promocao}/{usuario}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(string))]
        public ActionResult AlterarItemPromocao(SelPecaPaiInsereNaSelecaoModel dadosDoItem, int promocao, int usuario)
        {
            try
            {
                // The "A" flag switches the shared module routine to alteration mode. See
                // IncluirItemPromocao for the "I" counterpart.
                pecItemPromocaoModulo.FormataIncluiItemPromocao(dadosDoItem, promocao, usuario, "A");
                return Ok("Peça da Promoção alterada com sucesso!");
            }
            catch (Exception ex)
            {
                ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }


        /// <summary>
        /// Changes promotion prices through the item module in one request. The request model alone
        /// says what is changed.
        /// </summary>
        [HttpPut("AlterarPrecoPromocao")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(string))]
        public ActionResult AlterarPrecoPromocao(PecPromocaoAlteraPrecoRequest request)
        {
            try
            {
                pecItemPromocaoModulo.AlterarPreco(request);
                return Ok("Preço Promoção alterado com sucesso!");
            }
            catch (Exception ex)
            {
                ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }
        #endregion


        #region ACTION HTTPDELETE
        /// <summary>
        /// An item is addressed by the promotion key plus the stock item number. For example,
        /// DELETE .../ExcluirItemPromocao/1/2/30/555 removes stock item 555 from promotion 30.
        /// </summary>
        [HttpDelete("ExcluirItemPromocao/{empresa}/{revenda}/{promocao}/{itemEstoque}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(string))]
        public ActionResult ExcluirItemPromocao(int empresa, int revenda, int promocao, int itemEstoque)
        {
            try
            {
                // Success is reported only if PreparaExcluirItemPromocao returns without throwing.
                // The controller makes no checks of its own.
                pecItemPromocaoModulo.PreparaExcluirItemPromocao(empresa, revenda, promocao, itemEstoque);
                return Ok("Peça da Promoção excluída com sucesso!");
            }
            catch (Exception ex)
            {

                ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }

        /// <summary>
        /// Deletes a whole promotion identified by its empresa, revenda and promocao triple.
        /// </summary>
        [HttpDelete("ExcluirPromocao/{empresa}/{revenda}/{promocao}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(string))]
        public ActionResult ExcluirPromocao(int empresa, int revenda, int promocao)
        {
            try
            {
                // ExcluirPromocao decides what happens to the promotion's items. The controller
                // makes the single call and reports success only if it does not throw.
                pecPromocaoModulo.ExcluirPromocao(empresa, revenda, promocao);
                return Ok("Promoção de Peças excluída com sucesso!");
            }
            catch (Exception ex)
            {
                ObjectResult objectResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objectResult.StatusCode ?? 500, objectResult.Value);
            }
        }
        #endregion

    }
}
