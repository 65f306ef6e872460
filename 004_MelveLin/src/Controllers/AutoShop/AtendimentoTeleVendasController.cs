/*
 * Exposes POST endpoints under Autoshop/Televendas for telesales: paged part and service searches,
 * a per-branch stock lookup for an item, and adding an item to the cart. Each action reshapes the
 * incoming request into the type TelAtendimentoModulo expects, calls one method on the instance
 * held in a field, and returns the result with 200. The part search and the stock lookup write the
 * request URL with the serialized input and output through CNPUtils.GravaLogRequest, on success
 * and on failure, and the service search does so on success. Any exception is turned by
 * ExceptionManager.RetornaMensagemDeErro into a status code and body, with 500 used when no code
 * comes back.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Extensions;
using Microsoft.AspNetCore.Mvc;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.Televendas;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.DTO.Models.Geral;
using MelveLin.Utils.Model;
using MelveLin.ExceptionManager;
using MelveLin.Application.Televendas.Modulos;
using MelveLin.DTO.Requests.Oficina;
using MelveLin.DTO.Models.Oficina;
using System.Collections.Generic;
using Newtonsoft.Json;
using MelveLin.Pecas.Compartilhado.Modulos;
using MelveLin.DTO.Interfaces.Pecas;
using MelveLin.Utils;
using System;

namespace MelveLin.Controllers.AutoShop
{
    [ApiController]
    [Route("Autoshop/Televendas/")]
    public class AtendimentoTeleVendasController : ControllerBase
    {
        private readonly SelPecaPaiModulo modulo = new SelPecaPaiModulo();
        private readonly CompartilhadoPecasFaturamentoModulo moduloCompartilhado = new CompartilhadoPecasFaturamentoModulo();
        
        /// <summary>
        /// Created once per controller instance with a null constructor argument and shared by
        /// every action below, so each request goes through this same object.
        /// </summary>
        private readonly TelAtendimentoModulo atendimentoTeleModulo = new TelAtendimentoModulo(null);


        [Route("ConsultaPecasPaginado")]
        [AcceptVerbs("POST")]
        [ProducesResponseType(200, Type = typeof(SQLPaginacaoResultado<TelPecasModel>))]
        [ProducesResponseType(412, Type = typeof(string))] // Precondition Failed
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SQLPaginacaoResultado<TelPecasModel>> ConsultaPecasPaginado(SQLPaginacaoRequest<SelPecaPaiAutoShopModelFiltroModel, TelConsultaPecasRequest> request)
        {
            try
            {
                // Rebuilds the paging request, keeping page, page size and filter, but swaps the
                // additional data for a FiltroSelPecaPaiModel, the type ListagemPecasPaginado
                // takes. Description and public-code searches become TextoPesquisa and
                // CodigoItemParcial, TipoPesquisa and TipoTransacao are fixed, and CodigoOrigem is
                // 27 when OrigemAtendimento is 'O' and 32 for any other value, so 'T' gives 32. If
                // DadosAdicionais is missing, these dereferences throw and the catch turns that
                // into an error response.
                var req = new SQLPaginacaoRequest<SelPecaPaiAutoShopModelFiltroModel, FiltroSelPecaPaiModel>
                {
                    Pagina = request.Pagina,
                    ItensPorPagina = request.ItensPorPagina,
                    Filtro = request.Filtro,
                    DadosAdicionais = new FiltroSelPecaPaiModel()
                    {
                        Contato = request.DadosAdicionais.Contato,
                        TextoPesquisa =  request.DadosAdicionais.PesquisaDescricao,
                        CodigoItemParcial = request.DadosAdicionais.PesquisaCodigoPublico,
                        TipoPesquisa = "M",
                        TipoTransacao = "-",
                        
                        ConfiguracaoBase = new IdentificadorBaseAtendimentoModel()
                        {
                            Empresa = request.DadosAdicionais.Empresa,
                            Revenda = request.DadosAdicionais.Revenda,
                            Usuario = request.DadosAdicionais.Usuario,
                            CodigoOrigem = request.DadosAdicionais.OrigemAtendimento == 'O' ? 27 : 32,
                        },


                        PoliticaPreco = new PoliticaPrecoModel()
                        {
                            CodigoPolitica = request.DadosAdicionais.PoliticaPreco,
                        },

                    }

                };

                // The stock code is copied only when positive, so 0 or a negative value leaves
                // CodigoEstoque at whatever FiltroSelPecaPaiModel starts with.
                if (request.DadosAdicionais.CodigoItemEstoque > 0)
                {
                    req.DadosAdicionais.CodigoEstoque = request.DadosAdicionais.CodigoItemEstoque;
                }

                var response = atendimentoTeleModulo.ListagemPecasPaginado(req);

                // Logs the mapped request rather than the incoming one, so the log shows the
                // filter actually handed to the module together with its result.
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), JsonConvert.SerializeObject(req), JsonConvert.SerializeObject(response), "", "log");

                return Ok(response);

            }
            catch (Exception e)
            {
                // Converts the exception into a status code and body, logs the error text with a
                // null request body, and answers 500 when the converter gives no status code.
                var retornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), null, retornoErro.ToString(), "", "log");
                return StatusCode(retornoErro.StatusCode ?? 500, retornoErro.Value);
            }
        }




        [HttpPost("ConsultaServicosPaginado")]
        [ProducesResponseType(200, Type = typeof(SQLPaginacaoResultado<TelServicosModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SQLPaginacaoResultado<TelServicosModel>> ConsultaServicosPaginado(SQLPaginacaoRequest<ServicosAtendimentoOficinaFiltroModel, TelConsultaServicosRequest> request)
        {
            try
            {
                // Same reshaping as the part search: paging and filter pass through, the
                // additional data becomes ConsultaServicosAtendimentoOficinaModel,
                // DecricaoResumida is copied into DesResumida, and ProcurarPelo is always 1.
                var req = new SQLPaginacaoRequest<ServicosAtendimentoOficinaFiltroModel, ConsultaServicosAtendimentoOficinaModel>
                {
                    Pagina = request.Pagina,
                    ItensPorPagina = request.ItensPorPagina,
                    Filtro = request.Filtro,
                    DadosAdicionais = new ConsultaServicosAtendimentoOficinaModel()
                    {
                        Empresa = request.DadosAdicionais.Empresa,
                        Revenda = request.DadosAdicionais.Revenda,
                        Contato = request.DadosAdicionais.Contato,
                        MaoDeObra = request.DadosAdicionais.MaoDeObra,
                        DesResumida = request.DadosAdicionais.DecricaoResumida,
                        ProcurarPelo = 1,
                    }


                };
                var response = atendimentoTeleModulo.ListagemServicosPaginado(req);

                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), JsonConvert.SerializeObject(req), JsonConvert.SerializeObject(response), "", "log");

                return Ok(response);

            }
            catch (Exception e)
            {
                var retornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(retornoErro.StatusCode ?? 500, retornoErro.Value);
            }
        }

        [Route("ConsultaEstoqueItemFiliais")]
        [AcceptVerbs("POST")]
        [ProducesResponseType(200, Type = typeof(List<TelEstoqueItemFilial>))]
        [ProducesResponseType(412, Type = typeof(string))] // Precondition Failed
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<TelEstoqueItemFilial>> ConsultaEstoqueItemFiliais(TelEstoqueItemFiliaisRequest filtro)
        {
            try
            {
                // The stock request is passed to the module unchanged, and the same object is
                // serialized for the log.
                var response = atendimentoTeleModulo.CarregarEstoqueItemFiliais(filtro);

                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), JsonConvert.SerializeObject(filtro), JsonConvert.SerializeObject(response), "", "log");

                return Ok(response);
            }
            catch (Exception e)
            {
                var retornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), null, retornoErro.ToString(), "", "log");
                return StatusCode(retornoErro.StatusCode ?? 500, retornoErro.Value);
            }
        }


        [Route("IncluirItemCarrinho")]
        [AcceptVerbs("POST")]
        [ProducesResponseType(200, Type = typeof(List<SelPecaPaiModel>))]
        [ProducesResponseType(412, Type = typeof(string))] // Precondition Failed
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> IncluirItemCarrinho(TelItemCarrinhoRequest filtro)
        {
            try
            {
                // A new PecParametroModulo is created on every call and handed in with the
                // request. The module result is returned as is, and nothing is logged on success.
                return Ok(atendimentoTeleModulo.GravarItemCarrinho(filtro, new PecParametroModulo()));
            }
            catch (Exception e)
            {
                var retornoErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), null, retornoErro.ToString(), "", "log");
                return StatusCode(retornoErro.StatusCode ?? 500, retornoErro.Value);
            }
        }

    }
}
