/*
 * Serves the Autoshop parts-basket HTTP endpoints under the Autoshop/Cesta/Peca route. Each action
 * is a thin wrapper: it hands the bound request to a module, either one held in a field or one
 * created for that call, and returns the result with 200. Item search is the one action with
 * branching logic, choosing between the Tordavo product service and the shared billing module
 * based on a company and dealer parameter. The selection flow spans several calls.
 * SelecionaNovoItem or SelecionaItemSelecionado prepare a selection and return its IndiceSelecao.
 * The client then sends that value back to Inserir or Atualizar, which update the selected list,
 * write the part and close the selection with EncerraSelecao. Almost every action catches any
 * exception and converts it through ExceptionManager into a status code and body.
 */
using System;
using System.Collections.Generic;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Extensions;
using Microsoft.AspNetCore.Mvc;
using Mvc = Microsoft.AspNetCore.Mvc;
using MelveLin.Utils.Model;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Results.Oficina.Atendimento;
using MelveLin.Application.Oficina.Modulo;
using MelveLin.DTO.Models.Televendas;
using MelveLin.DTO.Models.Geral;
using MelveLin.Utils.CNPComponentes;
using Newtonsoft.Json;
using Swashbuckle.AspNetCore.Annotations;
using Swashbuckle.AspNetCore.Filters;
using System.Data.Common;
using MelveLin.Application.Televendas.Modulos;
using MelveLin.ExceptionManager;
using MelveLin.DTO.Results.Geral.Compartilhado;
using MelveLin.Pecas.Compartilhado.Modulos;
using MelveLin.Pecas.Modulos;
using MelveLin.Application.Pecas.Modulo;
using MelveLin.Pecas.Compartilhado;
using RestSharp;
using MelveLin.DTO.Enums;
using MelveLin.Pecas.Model;
using MelveLin.Geral;
using MelveLin.DTO.Models.Oficina;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using MelveLin.Geral.Modulos;
using MelveLin.DTO.Results.Pecas;
using MelveLin.Application.Oficina.Services;
using MelveLin.Seguranca;
using MelveLin.Tordavo.Modulos;
using MelveLin.Application.Tordavo.Services;
using MelveLin.DTO.Models.Tordavo;

namespace MelveLin.Controllers.AutoShop.Cesta
{
    using ExceptionManager = MelveLin.ExceptionManager.ExceptionManager;

    /// <summary>
    /// Every action route below is appended to this prefix, so the search answers at
    /// Autoshop/Cesta/Peca/ConsultaItensAutoshop. ApiController makes complex parameters bind from
    /// the request body by default, which is why actions without [FromBody] still receive JSON. It
    /// also makes simple parameters such as numeroDeOrdem come from the route or query string.
    /// </summary>
    [Microsoft.AspNetCore.Mvc.Route("Autoshop/Cesta/Peca")]
    [Mvc.ApiController]
    public class PecaAutoshopController : Controller
    {
        /// <summary>
        /// These modules are created together with the controller instance. ASP.NET Core creates a
        /// controller per request by default, so each request works with its own set of these
        /// objects.
        /// </summary>
        private readonly CompartilhadoPecasFaturamentoModulo compartilhadoPecasFaturamentoModulo = new CompartilhadoPecasFaturamentoModulo();
        private readonly SelPecaPaiModulo selPecaPaiModulo = new SelPecaPaiModulo();
        /// <summary>
        /// This single instance handles every selection step in a request: PreparaSelecao,
        /// SelecionaItem, AtualizaListaDeSelecionados, VerificaItemJaSelecionado and
        /// EncerraSelecao. It is constructed with two BeltaroPromo motor modules as its first
        /// arguments.
        /// </summary>
        private readonly SelPecaPaiSelectionModulo selPecaPaiSelectionModulo = new SelPecaPaiSelectionModulo(new MelveLin.Application.BeltaroPromo.Motor.BeltaroPromoMotorModulo(), new MelveLin.Application.BeltaroPromo.Motor.BeltaroPromoMotorAlteraOpcaoModulo(), null);
        private readonly AtendimentoOficinaModulo atendimentoOficinaModulo = new AtendimentoOficinaModulo();
        private readonly TelAtendimentoModulo televendasModulo = new TelAtendimentoModulo();
        private readonly PecItemEstoqueModulo pecItemEstoqueModulo = new PecItemEstoqueModulo();
        private readonly PecFotoImagemModulo pecFotoImagemModulo = new PecFotoImagemModulo();
        private readonly OfiAtendimentoServiceModulo ofiAtendimentoServiceModulo = new OfiAtendimentoServiceModulo();
        private readonly SelecaoItensSelPecaPaiModulo selecaoItensSelPecaPaiModulo = new SelecaoItensSelPecaPaiModulo();
        private readonly FraProdutoService fraProdutoService = new FraProdutoService();
        private readonly FraParametroModulo fraParametroModulo = new FraParametroModulo();
        /// <summary>
        /// The simplified-transfer module, written with its full namespace. It serves the listing,
        /// creation and cancellation endpoints at the end of the class.
        /// </summary>
        private readonly MelveLin.Application.Pecas.TransfSimplificada.RevendaTransfSimplificadaModulo revendaTransfSimplificadaModulo = new MelveLin.Application.Pecas.TransfSimplificada.RevendaTransfSimplificadaModulo();
        /// <summary>
        /// Busca itens de peças/acessórios para seleção para o Autoshop.
        /// </summary>
        /// <param name="filtro">Dados do filtro de seleção de peças/acessórios para o Autoshop.</param>
        /// <returns></returns>
        [Mvc.AcceptVerbs("POST")]
        [Mvc.Route("ConsultaItensAutoshop")]
        [Mvc.ProducesResponseType(200, Type = typeof(SQLPaginacaoResultado<SelPecaPaiModel>))]
        [Mvc.ProducesResponseType(412, Type = typeof(string))]
        [Mvc.ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public Mvc.ActionResult<SQLPaginacaoResultado<SelPecaPaiModel>> ConsultaItensAutoshop([FromBody] SQLPaginacaoRequest<SelPecaPaiAutoShopModelFiltroModel, FiltroSelPecaPaiModel> filtro)
        {
            try
            {
                // Starts as an empty result so the variable is always assigned. Each branch below
                // replaces it with the chosen source's answer.
                SQLPaginacaoResultado<SelPecaPaiModel> resultado = new SQLPaginacaoResultado<SelPecaPaiModel>();

                // Company and dealer are read from DadosAdicionais.ConfiguracaoBase. If the
                // parameter enables the Tordavo integration, the search goes to fraProdutoService;
                // otherwise it goes to the shared billing module. A null DadosAdicionais or
                // ConfiguracaoBase throws here and ends in the catch block with a converted error.
                if (fraParametroModulo.UtilizaIntegracaoTordavo(filtro.DadosAdicionais.ConfiguracaoBase.Empresa, filtro.DadosAdicionais.ConfiguracaoBase.Revenda))
                {
                    // A null FiltroCatalogo means a plain item search, and only that path also
                    // receives selPecaPaiModulo. Any catalog filter, even one with empty fields,
                    // switches the search to lookup by vehicle data.
                    if (filtro.DadosAdicionais.FiltroCatalogo == null)
                    {
                        resultado = fraProdutoService.BuscaItens(selPecaPaiModulo, filtro);
                    }
                    else
                    {
                        resultado = fraProdutoService.ProdutosPorDadosVeiculo(filtro);
                    }
                }
                else
                {
                    // Only this non-Tordavo branch writes a log entry with the URL, the serialized
                    // filter and the serialized result. Both Tordavo paths return without logging.
                    // Serializing the whole paged result means the log entry grows with the page
                    // size.
                    resultado = compartilhadoPecasFaturamentoModulo.ConsultaItensAutoshop(selPecaPaiModulo, filtro);
                    CNPUtils.GravaLogRequest(this.Request.GetDisplayUrl(), JsonConvert.SerializeObject(filtro), JsonConvert.SerializeObject(resultado), "", "log");
                }


                return Ok(resultado);

            }
            catch (Exception e)
            {
                // RetornaMensagemDeErro turns the exception into an object with an optional
                // StatusCode and a Value body. GetValueOrDefault(500) below sends 500 when no code
                // was set; for example, a code of 412 is passed through unchanged. Every action
                // that uses ExceptionManager follows this pattern.
                var returnException = ExceptionManager.RetornaMensagemDeErro(e);

                // The error log records the URL and the converted exception text. It passes null
                // in place of the request body.
                CNPUtils.GravaLogRequest(this.Request.GetDisplayUrl(), null, returnException.ToString(), "", "log");
                return StatusCode(returnException.StatusCode.GetValueOrDefault(500), returnException.Value);
            }
        }

        /// <summary>
        /// Obtem a lista de campos de ordenação para pesquisar a listagem de peças no Autoshop
        /// </summary>
        /// <returns></returns>
        [Mvc.AcceptVerbsAttribute("GET")]
        [Mvc.Route("ObterCamposOrdenacaoPecas")]
        [Mvc.ProducesResponseType(200, Type = typeof(List<ItemComboResult>))]
        [Mvc.ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public Mvc.ActionResult<List<ItemComboResult>> ObterCamposOrdenacaoPecas()
        {
            try
            {
                // Returns the same six entries in this order on every call. Each Id is a string in
                // the A.Column form and Descricao is its label. Changing an Id changes the value
                // the client receives as its sort key.
                var lista = new List<ItemComboResult>
                {
                    new ItemComboResult { Id = "A.ItemEstoquePublico", Descricao = "Código" },
                    new ItemComboResult { Id = "A.CodigoEanGtin", Descricao = "Código EAN" },
                    new ItemComboResult { Id = "A.DescricaoItemEstoque", Descricao = "Descrição" },
                    new ItemComboResult { Id = "A.UtilizacaoItem", Descricao = "Utilização" },
                    new ItemComboResult { Id = "A.NomeMarca", Descricao = "Marca" },
                    new ItemComboResult { Id = "A.Preco", Descricao = "Preço" }
                };

                return Ok(lista);
            }
            catch (Exception e)
            {
                var returnException = ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(returnException.StatusCode.GetValueOrDefault(500), returnException.Value);
            }
        }


        /// <summary>
        /// Retorna os grupos de um grupo superior para o filtro de pesquisa na seleção do autoshop
        /// </summary>
        /// <returns></returns>
        [Mvc.AcceptVerbs("POST")]
        [Mvc.ProducesResponseType(200, Type = typeof(SQLPaginacaoResultado<PecGrupoPaginadoResultado>))]
        [Mvc.ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Mvc.Route("ObterPecGruposPaginado")]
        public Mvc.ActionResult<SQLPaginacaoResultado<PecGrupoPaginadoResultado>> ObterPecGruposPaginado(
            [FromBody] SQLPaginacaoRequest<PecGrupoPaginadoFiltro, PecGrupoPaginadoDadosAdicionais> request)
        {
            try
            {
                // A new PecGrupoModulo is created for each call instead of being kept in a field.
                // The paged request is passed through unchanged, and the module's result is
                // returned as is.
                PecGrupoModulo pecGrupoModulo = new PecGrupoModulo();
                var result = pecGrupoModulo.SelPecGruposPaginado(request);

                return Ok(result);
            }
            catch (Exception e)
            {
                var returnException = ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(returnException.StatusCode.GetValueOrDefault(500), returnException.Value);
            }
        }

        /// <summary>
        /// Retorna as marcas para o filtro de pesquisa na seleção do autoshop
        /// </summary>
        /// <returns></returns>
        [Mvc.AcceptVerbsAttribute("POST")]
        [Mvc.ProducesResponseType(200, Type = typeof(SQLPaginacaoResultado<GerMarcaPaginadoFiltroResult>))]
        [Mvc.ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Mvc.Route("ObterGerMarcaPaginado")]
        public Mvc.ActionResult<SQLPaginacaoResultado<GerMarcaPaginadoFiltroResult>> ObterGerMarcaPaginado(
            [FromBody] SQLPaginacaoRequest<GerMarcaPaginadoFiltroResult, SQLPaginacaoDadosAdicionaisVazio> request)
        {
            try
            {
                // The request uses SQLPaginacaoDadosAdicionaisVazio, so only the filter and paging
                // data reach the module. A new GerMarcaModulo is created for each call.
                GerMarcaModulo gerMarcaModulo = new GerMarcaModulo();
                var result = gerMarcaModulo.ObterGerMarcaPaginado(request);

                return Ok(result);
            }
            catch (Exception e)
            {
                var returnException = ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(returnException.StatusCode.GetValueOrDefault(500), returnException.Value);
            }
        }

        /// <summary>
        /// Obtem os departamentos na tela de filtro do Autoshop (Selção do item)
        /// </summary>
        /// <returns></returns>
        [Mvc.AcceptVerbsAttribute("POST")]
        [Mvc.ProducesResponseType(200, Type = typeof(SQLPaginacaoResultado<GerDepartamentoFiltro>))]
        [Mvc.ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Mvc.Route("ObterGerDepartamentoPaginado")]
        public Mvc.ActionResult<SQLPaginacaoResultado<GerDepartamentoFiltro>> ObterGerDepartamentoPaginado(
            [FromBody] SQLPaginacaoRequest<GerDepartamentoFiltro, GerDepartamentoDadosAdicionais> request)
        {
            try
            {
                // Departments come from the shared selPecaPaiModulo field rather than a separate
                // module. The paged request is passed through as received.
                var result = selPecaPaiModulo.ObterGerDepartamentoPaginado(request);

                return Ok(result);
            }
            catch (Exception e)
            {
                var returnException = ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(returnException.StatusCode.GetValueOrDefault(500), returnException.Value);
            }
        }

        /// <summary>
        /// Seleciona um novo item para o Autoshop (Inicializa os dados)
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [Mvc.AcceptVerbs("POST")]
        [Mvc.Route("SelecionaNovoItem")]
        [Mvc.ProducesResponseType(200, Type = typeof(SelPecaPaiInsereNaSelecaoResult))]
        [Mvc.ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
        [Mvc.ProducesResponseType(412, Type = typeof(string))]
        [Mvc.ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public Mvc.ActionResult<SelPecaPaiInsereNaSelecaoResult> SelecionaNovoItem(SelecionaNovoItemModel request)
        {
            try
            {
                // Returns 412 when three things are true: the origin is an Autoshop service, the
                // item's stock code is 0, and it carries a ProdutoTordavo. For example,
                // CodigoEstoque 0 with a ProdutoTordavo object is rejected, while CodigoEstoque
                // 1234 passes whatever ProdutoTordavo holds. The check runs before PreparaSelecao,
                // so no selection is prepared for a rejected item.
                if (selPecaPaiSelectionModulo.TestaOrigemAtendimentoAutoshop(request.DadosOrigem) &&
                    request.DadosItem.ItemSelecionado.CodigoEstoque == 0 && request.DadosItem.ItemSelecionado.ProdutoTordavo != null)
                {
                    return StatusCode(412, "Item disponível apenas no catálogo, não esta cadastrado no Autoshop.");
                }

                // Prepares the selection for this origin without passing the optional arguments.
                // The returned object is sent back to the client in DadosPrepara, and its
                // IndiceSelecao identifies the selection in later Inserir, Atualizar and
                // EncerraSelecao calls.
                var prepara = selPecaPaiSelectionModulo.PreparaSelecao(request.DadosOrigem, null, false, null, null);

                // A zero or negative NumeroDeOrdem is replaced by the selection index. For
                // example, 0 becomes prepara.IndiceSelecao, while 5 is kept as sent.
                if (request.DadosItem.NumeroDeOrdem <= 0)
                {
                    request.DadosItem.NumeroDeOrdem = prepara.IndiceSelecao;
                }

                // A negative PrecoAConsiderar means the server must choose the price option. The
                // price parameters are read for the origin's company, dealer and user. A value of
                // 0 or more is kept as sent.
                if (request.DadosItem.PrecoAConsiderar < 0)
                {
                    PecParametrosDMSPrecoModel precoParametros = selPecaPaiModulo.ObterParametrosSelPecaPai(
                        request.DadosOrigem.configuracaoOrigem.Empresa,
                        request.DadosOrigem.configuracaoOrigem.Revenda,
                        request.DadosOrigem.configuracaoOrigem.Usuario);

                    // If the price policy is individualized ('S'), the price option is set to 1.
                    // Any other character, including 'N', copies the configured PrecoAConsiderar
                    // instead.
                    if (precoParametros.PoliticaPrecosIndividualizada == 'S')
                    {
                        request.DadosItem.PrecoAConsiderar = 1;
                    }
                    else
                    {
                        request.DadosItem.PrecoAConsiderar = precoParametros.PrecoAConsiderar;
                    }
                }

                // SelecionaItemNovo runs after NumeroDeOrdem and PrecoAConsiderar have been
                // resolved, so it works with the final values. The preparation data and the new
                // item data are returned together in one result.
                return Ok(new SelPecaPaiInsereNaSelecaoResult()
                {
                    DadosPrepara = prepara,
                    DadosSelecionaNovoItem = selecaoItensSelPecaPaiModulo.SelecionaItemNovo(request.DadosItem)
                });
            }
            catch (Exception e)
            {
                var returnException = ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(returnException.StatusCode.GetValueOrDefault(500), returnException.Value);
            }
        }


        /// <summary>
        /// Insere um item após a seleção dos itens.
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [Mvc.AcceptVerbs("POST")]
        [Mvc.Route("Inserir")]
        [Mvc.ProducesResponseType(200, Type = typeof(string))]
        [Mvc.ProducesResponseType(412, Type = typeof(string))]
        [Mvc.ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public Mvc.ActionResult<string> Inserir(SelPecaPaiInsereNaSelecaoRequest request)
        {
            try
            {
                // Read before any change is made. A null QuantidadeProvidencia counts as 0, so
                // only a positive quantity marks the item as pending, and a pending item keeps the
                // selection open below.
                bool temProvidencia = request.DadosInclusao.QuantidadeProvidencia.GetValueOrDefault(0) > 0;

                // The selected-items list is updated first, and its ContadorItem is written into
                // the item, so InserirPeca receives the counter the selection assigned. The index
                // comes from the DadosPrepara the client got back from SelecionaNovoItem or
                // SelecionaItemSelecionado.
                request.DadosInclusao.dadosDoItem.ContadorItem = selPecaPaiSelectionModulo.AtualizaListaDeSelecionados(
                    request.DadosInclusao, request.DadosPrepara.IndiceSelecao, null).ContadorItem;
                // Inserts the part through the shared module with a new PecParametroModulo. If
                // this throws, the selected list has already been updated and EncerraSelecao is
                // not reached, so the selection is not closed.
                atendimentoOficinaModulo.InserirPeca(request.DadosInclusao, true, null, new PecParametroModulo(), null);

                // The selection is closed only when IsAny finds no simplified transfer and nothing
                // is pending. Example: a QuantidadeProvidencia of 2 leaves it open, and so does
                // any transfer entry.
                if (!request.DadosInclusao.TransferenciaSimplificada.IsAny() && !temProvidencia)
                {
                    selPecaPaiSelectionModulo.EncerraSelecao(
                        request.DadosInclusao.dadosOrigem.configuracaoOrigem,
                        request.DadosPrepara.IndiceSelecao);
                }

                return Ok("Peça incluída com sucesso!");
            }
            catch (Exception e)
            {
                var returnException = ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(returnException.StatusCode.GetValueOrDefault(500), returnException.Value);
            }
        }

        /// <summary>
        /// Seleciona o item já existente nos itens selecionados pela tela ou na consulta do atendimento editado
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [Mvc.AcceptVerbsAttribute("POST")]
        [Mvc.Route("SelecionaItemSelecionado")]
        [Mvc.ProducesResponseType(200, Type = typeof(SelPecaPaiInsereNaSelecaoResult))]
        [Mvc.ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
        [Mvc.ProducesResponseType(412, Type = typeof(string))]
        [Mvc.ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public Mvc.ActionResult<SelPecaPaiInsereNaSelecaoResult> SelecionaItemSelecionado(SelecionaItemSelecionadoModel request)
        {
            try
            {
                // Uses the same preparation as SelecionaNovoItem. SelecionaItem then loads the
                // existing entry by NroLancamento into that selection index, using the origin user
                // and a new CompartilhadoPecasFaturamentoModulo rather than the field instance.
                var prepara = selPecaPaiSelectionModulo.PreparaSelecao(request.DadosOrigem, null, false, null, null);
                return Ok(new SelPecaPaiInsereNaSelecaoResult()
                {
                    DadosPrepara = prepara,
                    DadosSelecionaNovoItem = selPecaPaiSelectionModulo.SelecionaItem(prepara.IndiceSelecao, request.DadosItem.NroLancamento, request.DadosOrigem.configuracaoOrigem.Usuario, new CompartilhadoPecasFaturamentoModulo())
                });
            }
            catch (Exception e)
            {
                var returnException = ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(returnException.StatusCode.GetValueOrDefault(500), returnException.Value);
            }
        }

        /// <summary>
        /// Atualiza um item após a seleção dos itens.
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [Mvc.AcceptVerbsAttribute("POST")]
        [Mvc.Route("Atualizar")]
        [Mvc.ProducesResponseType(200, Type = typeof(string))]
        [Mvc.ProducesResponseType(412, Type = typeof(string))]
        [Mvc.ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public Mvc.ActionResult<string> Atualizar(SelPecaPaiAlteraNaSelecaoRequest request)
        {
            try
            {
                // Follows the same order as Inserir: update the list, copy ContadorItem, then
                // AtualizarPeca. Unlike Inserir, it always closes the selection afterwards,
                // without checking for a pending quantity or a transfer.
                request.DadosAlterados.dadosDoItem.ContadorItem = selPecaPaiSelectionModulo.AtualizaListaDeSelecionados(
                    request.DadosAlterados, request.DadosPrepara.IndiceSelecao, null).ContadorItem;
                atendimentoOficinaModulo.AtualizarPeca(request.DadosAlterados);
                selPecaPaiSelectionModulo.EncerraSelecao(
                    request.DadosAlterados.dadosOrigem.configuracaoOrigem,
                    request.DadosPrepara.IndiceSelecao);

                return Ok("Peça atualizada com sucesso!");
            }
            catch (Exception e)
            {
                var returnException = ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(returnException.StatusCode.GetValueOrDefault(500), returnException.Value);
            }
        }

        /// <summary>
        /// Chama o procedimento de busca de itens alternativos. Para fazer a listagem da tabela de outras informações.
        /// </summary>
        /// <param name="filtro">Dados do filtro de busca de itens alternativos.</param>
        /// <returns></returns>
        [Mvc.AcceptVerbs("POST")]
        [Mvc.Route("ItensAlternativos")]
        [Mvc.ProducesResponseType(200, Type = typeof(List<ItensAlternativosModel>))]
        [Mvc.ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public Mvc.ActionResult<List<ItensAlternativosModel>> ItensAlternativos(SelPecaFiltroOutrasInformacoesModel filtro)
        {
            try
            {
                // Returns the whole list of alternative items in one response.
                // ItensAlternativosPaginado returns the same kind of data one page at a time.
                return Ok(selPecaPaiModulo.ObtemItensAlternativos(filtro));
            }
            catch (Exception e)
            {
                var returnException = ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(returnException.StatusCode.GetValueOrDefault(500), returnException.Value);
            }
        }

        /// <summary>
        /// Conclui a seleção quando a seleção tem o item a providenciar, a rotina atualiza os itens selecionados com as peças conferidas 
        /// </summary>
        /// <param name="dadosOperacao"></param>
        /// <param name="numeroDeOrdem"></param>
        /// <param name="dataProcessamento"></param>
        /// <returns></returns>
        [Mvc.AcceptVerbsAttribute("POST")]
        [Mvc.Route("AtualizaListaDeSelecionadosConfereAssociados/{numeroDeOrdem}")]
        [Mvc.ProducesResponseType(200, Type = typeof(PecInsereItemConfereAssociadosModel))]
        [Mvc.ProducesResponseType(412, Type = typeof(string))]
        [Mvc.ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public Mvc.ActionResult<PecInsereItemConfereAssociadosModel> AtualizaListaDeSelecionadosConfereAssociados(SelPecaPaiInsereNaSelecaoModel dadosOperacao, int numeroDeOrdem, DateTime? dataProcessamento)
        {
            try
            {
                // Passes the route numeroDeOrdem as the selection index and the optional
                // dataProcessamento from the query string. It calls the five-argument overload
                // with false and null, and returns the module's full result instead of only
                // ContadorItem.
                return Ok(selPecaPaiSelectionModulo.AtualizaListaDeSelecionados(dadosOperacao, numeroDeOrdem, dataProcessamento, false, null));
            }
            catch (Exception e)
            {
                var returnException = ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(returnException.StatusCode.GetValueOrDefault(500), returnException.Value);
            }
        }

        /// <summary>
        /// Insere o item 
        /// </summary>
        /// <param name="peca"></param>
        /// <returns></returns>
        [HttpPost]
        [Route("InserirPeca")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public Mvc.ActionResult<string> InserirPeca(SelPecaPaiInsereNaSelecaoModel peca)
        {
            try
            {
                // Inserts directly, without updating the selected-items list or closing a
                // selection. The ContadorItem already set in peca is used as received.
                atendimentoOficinaModulo.InserirPeca(peca, true, null, new PecParametroModulo(), null);
                return Ok("Peça incluída com sucesso!");
            }
            catch (Exception e)
            {
                var returnException = ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(returnException.StatusCode.GetValueOrDefault(500), returnException.Value);
            }
        }

        /// <summary>
        /// Verifica se o item já está selecionado.
        /// </summary>
        /// <param name="dadosOrigem"></param>
        /// <param name="numeroDeOrdem"></param>
        /// <param name="codigoItem"></param>
        /// <returns></returns>
        [HttpPost]
        [Route("VerificaItemSelecionado/{numeroDeOrdem}/{codigoItem}")]
        [ProducesResponseType(200, Type = typeof(bool))]
        [ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public Mvc.ActionResult<bool> VerificaItemSelecionado(IdentificadorBaseAtendimentoModel dadosOrigem, int numeroDeOrdem, int codigoItem)
        {
            try
            {
                // Reports whether codigoItem is already in the selection identified by
                // numeroDeOrdem for the given origin. Both values come from the route.
                return Ok(selPecaPaiSelectionModulo.VerificaItemJaSelecionado(dadosOrigem, numeroDeOrdem, codigoItem));
            }
            catch (Exception e)
            {
                var returnException = ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(returnException.StatusCode.GetValueOrDefault(500), returnException.Value);
            }
        }

        /// <summary>
        /// Inclui a peça rapidamente na seleção de peças.
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        [Mvc.AcceptVerbsAttribute("POST")]
        [Route("InclusaoRapidaPecaAutoshop")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public Mvc.ActionResult<string> InclusaoRapidaPecaAutoshop(SelPecaPaiInclusaoRapidaNaSelecaoModel model)
        {
            try
            {
                // Delegates the whole quick inclusion to the televendas module with a new
                // PecParametroModulo, and returns its string result.
                return Ok(televendasModulo.InclusaoRapidaPecaAutoshop(model, new PecParametroModulo()));
            }
            catch (Exception e)
            {
                var returnException = ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(returnException.StatusCode.GetValueOrDefault(500), returnException.Value);
            }
        }

        /// <summary>
        /// Atribui o tipo de inclusão rápida de pesquisa
        /// </summary>
        [Mvc.AcceptVerbsAttribute("POST")]
        [Route("AtribuirTipoDeBuscaRapidaPecaAutoshop")]
        [ProducesResponseType(200, Type = typeof(bool))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public Mvc.ActionResult<bool> AtribuirTipoDeBuscaRapidaPecaAutoshop(SelPecaPaiInclusaoRapidaTipoDePesquisaModel model)
        {
            try
            {
                // The integer ProcurarPor is cast to InclusaoRapidaSelPecaPaiTipoEnum and wrapped
                // in the DTO that GerDefault stores.
                var default_dto = new SelPecaPaiInclusaoRapidaTipoDePesquisa((InclusaoRapidaSelPecaPaiTipoEnum)model.ProcurarPor);
                // Stored per company, dealer and user under the key TipoDeBuscaRapidaPecaAutoshop.
                // ObterTipoDeBuscaRapidaPecaAutoshop reads the same key, so both literals must
                // stay equal for the getter to find what was saved.
                var defaultGravado = GerDefault.GravaDefault(model.Empresa,
                    model.Revenda, "TipoDeBuscaRapidaPecaAutoshop",
                        model.Usuario, default_dto);
                return Ok(defaultGravado);
            }
            catch (Exception e)
            {
                var returnException = ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(returnException.StatusCode.GetValueOrDefault(500), returnException.Value);
            }
        }

        /// <summary>
        /// Obtém o tipo de inclusão rápida de pesquisa
        /// </summary>
        [Mvc.AcceptVerbsAttribute("POST")]
        [Route("ObterTipoDeBuscaRapidaPecaAutoshop")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public Mvc.ActionResult<string> ObterTipoDeBuscaRapidaPecaAutoshop(SelPecaPaiInclusaoRapidaTipoDePesquisaModel model)
        {
            try
            {
                var default_dto = GerDefault.ObterDefault(model.Empresa,
                    model.Revenda, "TipoDeBuscaRapidaPecaAutoshop",
                        model.Usuario);

                // The stored text is read as JSON into RetornoTipoDePesquisaConfig, a different
                // type from the DTO the setter writes. Only its ProcurarPor is used.
                var config = JsonConvert.DeserializeObject<RetornoTipoDePesquisaConfig>(default_dto);

                // Returns the string "1" when the parsed config is null or its ProcurarPor is
                // null. For example, a stored JSON value of null gives "1".
                return Ok(config?.ProcurarPor??"1");
            }
            catch (Exception e)
            {
                var returnException = ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(returnException.StatusCode.GetValueOrDefault(500), returnException.Value);
            }
        }


        /// <summary>
        /// Encerrar a seleção de peças
        /// </summary>
        /// <param name="model"></param>
        /// <param name="numeroDeOrdem"></param>
        /// <returns></returns>
        [Mvc.AcceptVerbsAttribute("POST")]
        [Route("EncerraSelecao/{numeroDeOrdem}")]
        [ProducesResponseType(200, Type = typeof(bool))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public Mvc.ActionResult<bool> EncerraSelecao(IdentificadorBaseAtendimentoModel model, int numeroDeOrdem)
        {
            try
            {
                // Closes the selection given by the route index for this origin. Client code calls
                // this when it ends a selection that Inserir left open.
                return Ok(selPecaPaiSelectionModulo.EncerraSelecao(model, numeroDeOrdem));
            }
            catch (Exception e)
            {
                var returnException = ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(returnException.StatusCode.GetValueOrDefault(500), returnException.Value);
            }
        }

        /// <summary>
        /// Busca a foto de cada peça/acessório para a seleção de itens do Autoshop.
        /// </summary>
        /// <param name="ItemEstoquePublico"></param>
        /// <returns></returns>
        [Mvc.AcceptVerbsAttribute("GET")]
        [Mvc.Route("RetornarFotoPeca")]
        [Mvc.ProducesResponseType(200, Type = typeof(ActionResult))]
        [Mvc.ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public Mvc.ActionResult RetornarFotoPeca(string ItemEstoquePublico)
        {
            try
            {
                // The module's content is returned as a file with the generic
                // application/octet-stream type. Clients therefore get no image-specific content
                // type.
                return File(compartilhadoPecasFaturamentoModulo.RetornarFotoPeca(ItemEstoquePublico), "application/octet-stream");
            }
            catch (Exception e)
            {
                // Unlike the other actions, this one does not use ExceptionManager. Any error
                // returns 500 with the raw exception message as the body.
                return StatusCode(500, e.Message);
            }

        }

        /// <summary>
        /// Busca as políticas de preço para a seleção de peças/acessórios do autoshop.
        /// </summary>
        /// <returns></returns>
        [Mvc.AcceptVerbsAttribute("POST")]
        [Mvc.Route("RetornaPoliticasPrecoAutoshop")]
        [Mvc.ProducesResponseType(200, Type = typeof(FormacaoDePrecoModel))]
        [Mvc.ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public Mvc.ActionResult<FormacaoDePrecoModel> RetornaPoliticasPrecoAutoshop(DadosCriaAtendimentoModel dadosOrigem)
        {
            try
            {
                // Reads the price policies for the origin data. Both the request and the result
                // are serialized into the log on success.
                FormacaoDePrecoModel result = selPecaPaiModulo.RetornaPoliticasPrecoAutoshop(dadosOrigem);
                CNPUtils.GravaLogRequest(this.Request.GetDisplayUrl(), JsonConvert.SerializeObject(dadosOrigem), JsonConvert.SerializeObject(result), "", "log");

                return Ok(result);
            }
            catch (Exception e)
            {
                var returnException = ExceptionManager.RetornaMensagemDeErro(e);
                CNPUtils.GravaLogRequest(this.Request.GetDisplayUrl(), null, returnException.ToString(), "", "log");
                return StatusCode(returnException.StatusCode.GetValueOrDefault(500), returnException.Value);
            }
        }


        /// <summary>
        /// /// Monta o grid para selecionar a peça a transferir. Rotina criada a partir do PagePecLstSugestaoCompra.BindData.
        /// </summary>
        /// <param name="pFiltro"></param>
        /// <returns></returns>
        [Mvc.AcceptVerbsAttribute("POST")]
        [Mvc.ProducesResponseType(200, Type = typeof(SQLPaginacaoResultado<ManutencaoAtendimentoPecasItemPaginado>))]
        [Mvc.ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Mvc.Route("ObterPecasPaginado")]
        public Mvc.ActionResult<SQLPaginacaoResultado<ManutencaoAtendimentoPecasItemPaginado>> ObterPecasPaginado(
            [FromBody] SQLPaginacaoRequest<ManutencaoAtendimentoPecasItemFiltro, DadosAdicionaisManutencaoAtendimentoPecas> pFiltro)
        {
            try
            {
                // Gets the requested page of parts from the field instance of the service module.
                SQLPaginacaoResultado<ManutencaoAtendimentoPecasItemPaginado> retorno = ofiAtendimentoServiceModulo.ObterPecasPaginado(pFiltro);


                // Each record on the page gets an 87 by 87 image, one lookup per row, after the
                // paged query has run. For example, a page of 20 rows makes 20 ObterImagem calls.
                // The loop expects Registros to be non-null.
                foreach (var item in retorno.Registros)
                {
                   item.Imagem = pecFotoImagemModulo.ObterImagem(item.ItemEstoquePub, 87, 87);
                }

                return Ok(retorno);
            }
            catch (Exception e)
            {
                var returnException = ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(returnException.StatusCode.GetValueOrDefault(500), returnException.Value);
            }

        }


        /// <summary>
        /// Procedimento que altera a quantidade da peça em um atendimento.
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [Mvc.AcceptVerbsAttribute("POST")]
        [Mvc.ProducesResponseType(200, Type = typeof(string))]
        [Mvc.ProducesResponseType(412, Type = typeof(string))]
        [Mvc.ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Mvc.Route("AlterarQuantidadePeca")]
        public Mvc.ActionResult<string> AlterarQuantidadePeca(QuantidadeItemOrcamentoRequest request)
        {
            try
            {
                // Changes the quantity of a part in a workshop service through the televendas
                // module, and returns that module's message.
                return Ok(televendasModulo.AtendimentoOficinaAlterarQuantidadePeca(request));
            }
            catch (Exception e)
            {
                var returnException = ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(returnException.StatusCode.GetValueOrDefault(500), returnException.Value);
            }

        }


        /// <summary>
        /// Procedimento que exclui a peça em um atendimento.
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [Mvc.AcceptVerbsAttribute("POST")]
        [Mvc.ProducesResponseType(200, Type = typeof(string))]
        [Mvc.ProducesResponseType(412, Type = typeof(string))]
        [Mvc.ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Mvc.Route("ExcluirPeca")]
        public Mvc.ActionResult<string> ExcluirPeca(ExcluirItemOrcamentoRequest request)
        {
            try
            {
                // Removes the part from the service through the televendas module, and returns its
                // message.
                return Ok(televendasModulo.AtendimentoOficinaExcluirPeca(request));
            }
            catch (Exception e)
            {
                var returnException = ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(returnException.StatusCode.GetValueOrDefault(500), returnException.Value);
            }

        }

        /// <summary>
        /// Retorna uma utilização do item informado.
        /// </summary>
        /// <param name="empresa"></param>
        /// <param name="itemEstoque"></param>
        /// <returns></returns>
        [Mvc.AcceptVerbsAttribute("GET")]
        [Mvc.Route("UtilizacaoItem/{empresa}/{itemEstoque}")]
        [Mvc.ProducesResponseType(200, Type = typeof(string))]
        [Mvc.ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public Mvc.ActionResult<string> UtilizacaoItem(int empresa, int itemEstoque)
        {
            try
            {
                // Both values come from the route. The text returned by the module is sent back as
                // is.
                string utilizacao = pecItemEstoqueModulo.ObtemUtilizacaoPeca(empresa, itemEstoque);
                return Ok(utilizacao);
            }
            catch (Exception e)
            {
                var returnException = ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(returnException.StatusCode.GetValueOrDefault(500), returnException.Value);
            }
        }


        /// <summary>
        /// Chama o procedimento de busca de itens alternativos com paginação. Para fazer a listagem da tabela de outras informações.
        /// </summary>
        /// <param name="filtro">Dados do filtro de busca de itens alternativos.</param>
        /// <returns></returns>
        [Mvc.AcceptVerbsAttribute("POST")]
        [Mvc.Route("ItensAlternativosPaginado")]
        [Mvc.ProducesResponseType(200, Type = typeof(SQLPaginacaoResultado<ItensAlternativosModel>))]
        [Mvc.ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public Mvc.ActionResult<SQLPaginacaoResultado<ItensAlternativosModel>> ItensAlternativosPaginado(
            SQLPaginacaoRequest<SelPecaFiltroPaginadoOutrasInformacoesModel,
            SelPecaFiltroItensAlternativosModel> filtro)
        {
            try
            {
                // The paged version of ItensAlternativos. Its additional data is
                // SelPecaFiltroItensAlternativosModel.
                return Ok(selPecaPaiModulo.ObtemItensAlternativosPaginado(filtro));
            }
            catch (Exception e)
            {
                var returnException = ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(returnException.StatusCode.GetValueOrDefault(500), returnException.Value);
            }
        }

        /// <summary>
        /// Procedimento que aloca as pecas pendentes no faturamento de pecas.
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        [Mvc.AcceptVerbsAttribute("POST")]
        [Mvc.ProducesResponseType(200, Type = typeof(string))]
        [Mvc.ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Mvc.Route("AlocarItensPendentes")]
        public Mvc.ActionResult<string> AlocarItensPendentes(OfiPecaSolicitadaBaseModel model)
        {
            try
            {
                // A new AberturaOSModulo is created for each call, and its string result is
                // returned.
                return Ok(new AberturaOSModulo().AlocarItensPendentes(model));
            }
            catch (Exception e)
            {
                var returnException = ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(returnException.StatusCode.GetValueOrDefault(500), returnException.Value);
            }
        }


        /// <summary>
        /// Chama o procedimento de peças rejeitadas para fazer a listagem da tabela de outras informações.
        /// </summary>
        /// <param name="pFiltro"></param>
        /// <returns></returns>
        [Mvc.AcceptVerbsAttribute("POST")]
        [Mvc.ProducesResponseType(200, Type = typeof(SQLPaginacaoResultado<ManutencaoAtendimentoPecasItemPaginado>))]
        [Mvc.ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Mvc.Route("ObterPecasRejeitadasPaginado")]
        public Mvc.ActionResult<SQLPaginacaoResultado<ManutencaoAtendimentoPecasItemPaginado>> ObterPecasRejeitadasPaginado(
            [FromBody] SQLPaginacaoRequest<ManutencaoAtendimentoPecasItemFiltro, DadosAdicionaisManutencaoAtendimentoPecas> pFiltro)
        {
            try
            {
                // Calls ObterPecasRejeitadasPaginado on OfiAtendimentoServiceModulo itself, not on
                // the field used by ObterPecasPaginado. Images are then filled in per row in the
                // same way.
                SQLPaginacaoResultado<ManutencaoAtendimentoPecasItemPaginado> retorno = OfiAtendimentoServiceModulo.ObterPecasRejeitadasPaginado(pFiltro);

                foreach (var item in retorno.Registros)
                {
                    item.Imagem = pecFotoImagemModulo.ObterImagem(item.ItemEstoquePub, 87, 87);
                }

                return Ok(retorno);
            }
            catch (Exception e)
            {
                var returnException = ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(returnException.StatusCode.GetValueOrDefault(500), returnException.Value);
            }
        }

        /// <summary>
        /// Retorna as revendas de transferência habilitadas
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [Mvc.AcceptVerbsAttribute("POST")]
        [Mvc.ProducesResponseType(200, Type = typeof(List<RevendaTransfSimplificadaModel>))]
        [Mvc.ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Mvc.Route("ListaRevendasTransferenciaSimplificada")]
        public Mvc.ActionResult<List<RevendaTransfSimplificadaModel>> ListaRevendasTransferenciaSimplificada(
            [FromBody] MelveLin.DTO.Models.Pecas.TransfSimplificada.RevendaTransfSimplificadaRequest request)
        {
            try
            {
                // Lists the dealers enabled for simplified transfer, as returned by the module.
                return Ok(revendaTransfSimplificadaModulo.ListaRevendasTransferenciaSimplificada(request));
            }
            catch (Exception e)
            {
                var returnException = ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(returnException.StatusCode.GetValueOrDefault(500), returnException.Value);
            }
        }

        /// <summary>
        /// Retorna as revendas de nova transferência habilitadas
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [Mvc.AcceptVerbsAttribute("POST")]
        [Mvc.ProducesResponseType(200, Type = typeof(List<RevendaNovaTransfSimplificadaModel>))]
        [Mvc.ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [Mvc.Route("ListaRevendasNovaTransferenciaSimplificada")]
        public Mvc.ActionResult<List<RevendaNovaTransfSimplificadaModel>> ListaRevendasNovaTransferenciaSimplificada(
            [FromBody] MelveLin.DTO.Models.Pecas.TransfSimplificada.RevendaNovaTransfSimplificadaRequest request)
        {
            try
            {
                // Lists the dealers enabled for the newer transfer flow. It uses its own request
                // and result types.
                return Ok(revendaTransfSimplificadaModulo.ListaRevendasNovaTransferenciaSimplificada(request));
            }
            catch (Exception e)
            {
                var returnException = ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(returnException.StatusCode.GetValueOrDefault(500), returnException.Value);
            }
        }

        /// <summary>
        /// Realiza a nova Transferência Simplificada para uma revenda
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [Mvc.AcceptVerbsAttribute("POST")]
        [Mvc.Route("RealizarNovaTransferenciaSimplificada")]
        [Mvc.ProducesResponseType(200, Type = typeof(string))]
        [Mvc.ProducesResponseType(412, Type = typeof(string))]
        [Mvc.ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public Mvc.ActionResult<string> RealizarNovaTransferenciaSimplificada(RealizarNovaTransferenciaSimplificada request)
        {
            try
            {
                // Creates the transfer through the module and returns its string reply.
                return Ok(revendaTransfSimplificadaModulo.RealizarNovaTransferenciaSimplificada(request));
            }
            catch (Exception e)
            {
                var returnException = ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(returnException.StatusCode.GetValueOrDefault(500), returnException.Value);
            }
        }

        /// <summary>
        /// Cancela a transferência simplificada solicitada na revenda seleciuonada
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [Mvc.AcceptVerbsAttribute("POST")]
        [Mvc.Route("CancelarTransferenciaSimplificada")]
        [Mvc.ProducesResponseType(200, Type = typeof(string))]
        [Mvc.ProducesResponseType(412, Type = typeof(string))]
        [Mvc.ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public Mvc.ActionResult<string> CancelarTransferenciaSimplificada(IdentificadorTransferenciaSimplificada request)
        {
            try
            {
                // Cancels the transfer identified by the request, and returns the module's string
                // reply.
                return Ok(revendaTransfSimplificadaModulo.CancelarTransferenciaSimplificada(request));
            }
            catch (Exception e)
            {
                var returnException = ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(returnException.StatusCode.GetValueOrDefault(500), returnException.Value);
            }
        }
    }
}
