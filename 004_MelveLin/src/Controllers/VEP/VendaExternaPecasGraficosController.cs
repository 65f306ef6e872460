/*
 * Exposes chart and report queries as HTTP endpoints, all sharing the VendaExternaPecasGraficos
 * prefix. Each action forwards its inputs to one GraficosRelatoriosModulo instance and wraps that
 * object's result in a 200 response. The actions compute nothing themselves: the only logic here
 * is parameter binding and turning exceptions into responses. Every action catches any exception
 * and passes it to ExceptionManager.RetornaMensagemDeErro, which supplies the response status and
 * body, with 500 used when no status comes back. Every action except SelRegistroGraficos is a POST
 * whose main argument is a model object bound from the request.
 */
using System;
using System.Collections.Generic;
using Microsoft.AspNetCore.Mvc;
using MelveLin.Application.VEP.Modulo;
using MelveLin.DTO.Models.VEP;
using MelveLin.DTO.Results.Fabrica.RENNOTIA;
using MelveLin.ExceptionManager;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Controllers.VEP
{
    /// <summary>
    /// The class-level prefix joins each action's own Route, so a full path reads
    /// VendaExternaPecasGraficos/Graficos/Relatorios/... . Under [ApiController], complex
    /// parameters are inferred to come from the request body. Failed model binding or validation
    /// also returns 400 before any action body runs, so such requests never reach the module.
    /// </summary>
    [Route("VendaExternaPecasGraficos")]
    [ApiController]
    public class VendaExternaPecasGraficosController : ControllerBase
    {
        /// <summary>
        /// Initialized as part of controller construction. ASP.NET Core creates a controller for
        /// each request by default, so each request gets its own module instance and this field
        /// carries no state from one request to the next.
        /// </summary>
        private readonly GraficosRelatoriosModulo graficosRelatoriosModulo = new GraficosRelatoriosModulo();

        /// <summary>
        /// Reached as POST on the prefix plus this path, with the filter taken from the body. The
        /// module's result is returned unchanged inside Ok, so the JSON sent back is exactly what
        /// that object serializes to. The ProducesResponseType attributes only describe responses
        /// for API metadata; they do not make the action return those statuses.
        /// </summary>
        [Route("Graficos/Relatorios/ConsultaParticipacaoDeVendas")]
        [HttpPost, ProducesResponseType(200, Type = typeof(MelveLin.DTO.Models.VEP.GraficoParticipacaoVendas)), ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<GraficoParticipacaoVendas> ObterParticipacaoDeVendas(FiltroConsultaGraficosModel dadosPesquisa)
        {
            // Only the module call sits inside the try. Anything it throws is turned into the
            // mapped error response rather than escaping to the framework's own error handling.
            try
            {
                return Ok(graficosRelatoriosModulo.ObterParticipacaoDeVendas(dadosPesquisa));
            }
            catch (Exception e)
            {
                // RetornaMensagemDeErro converts the exception into a result that carries an
                // optional StatusCode and a Value payload. The same two-line mapping is repeated
                // in every catch below, so a change to error responses has to be made in each
                // action.
                var msgRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                // A null StatusCode falls back to 500. For example, a result with StatusCode 412
                // produces a 412 response, while a result with no status produces 500; in both
                // cases Value becomes the response body.
                return StatusCode(msgRetorno.StatusCode ?? 500, msgRetorno.Value);
            }
        }

        /// <summary>
        /// Same body-only binding and error mapping as the participation endpoint, but this one
        /// asks the module for the sales volume chart.
        /// </summary>
        [Route("Graficos/Relatorios/ConsultaVolumeDeVendas")]
        [HttpPost, ProducesResponseType(200, Type = typeof(MelveLin.DTO.Models.VEP.GraficoVolumeVendas)), ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<GraficoVolumeVendas> ObterVolumeDeVendas(MelveLin.DTO.Models.VEP.FiltroConsultaGraficosModel dadosPesquisa)
        {
            try
            {
                return Ok(graficosRelatoriosModulo.ObterVolumeDeVendas(dadosPesquisa));
            }
            catch (Exception e)
            {
                var msgRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(msgRetorno.StatusCode ?? 500, msgRetorno.Value);
            }
        }

        /// <summary>
        /// {origem} is bound from the route segment into a char, so the segment must be a single
        /// character. A longer segment fails conversion, and [ApiController] then answers 400
        /// without calling the module. The char and the body filter are passed together to
        /// ObterDetalhesGeral.
        /// </summary>
        [Route("Graficos/Relatorios/Detalhes/{origem}")]
        [HttpPost, ProducesResponseType(200, Type = typeof(List<RelatorioDetalhadoGraficosModel>)), ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<RelatorioDetalhadoGraficosModel>> ObterDetalhesGeral(MelveLin.DTO.Models.VEP.FiltroConsultaGraficosModel dadosPesquisa, char origem)
        {
            try
            {
                // The result is held in a local only to be wrapped; Ok sends the list as a JSON
                // array.
                var detalhesGraficoGeral = graficosRelatoriosModulo.ObterDetalhesGeral(dadosPesquisa, origem);
                return Ok(detalhesGraficoGeral);
            }
            catch (Exception e)
            {
                var msgRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(msgRetorno.StatusCode ?? 500, msgRetorno.Value);
            }
        }

        /// <summary>
        /// {forca} follows the same single-character route binding as origem above. Here it is
        /// forwarded with the filter to the objective-versus-realized detail query.
        /// </summary>
        [Route("Graficos/Relatorios/DetalhesObjetivoRealizado/{forca}")]
        [HttpPost, ProducesResponseType(200, Type = typeof(List<RelatorioDetalhadoGraficosModel>)), ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<RelatorioDetalhadoGraficosModel>> ObterDetalhesObjetivoRealizadoForca(MelveLin.DTO.Models.VEP.FiltroConsultaGraficosModel dadosPesquisa, char forca)
        {
            try
            {
                var detalhesGraficoGeral = graficosRelatoriosModulo.ObterDetalhesObjetivoRealizadoForca(dadosPesquisa, forca);
                return Ok(detalhesGraficoGeral);
            }
            catch (Exception e)
            {
                var msgRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(msgRetorno.StatusCode ?? 500, msgRetorno.Value);
            }
        }

        /// <summary>
        /// Uses the same origem convention as the general details route but calls the module's
        /// pizza-detail query instead. The response is likewise a list of
        /// RelatorioDetalhadoGraficosModel.
        /// </summary>
        [Route("Graficos/Relatorios/DetalhesPizza/{origem}")]
        [HttpPost, ProducesResponseType(200, Type = typeof(List<RelatorioDetalhadoGraficosModel>)), ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<RelatorioDetalhadoGraficosModel>> ObterDetalhesPizza(MelveLin.DTO.Models.VEP.FiltroConsultaGraficosModel dadosPesquisa, char origem)
        {
            try
            {
                var detalhesGraficoGeral = graficosRelatoriosModulo.ObterDetalhesPizza(dadosPesquisa, origem);
                return Ok(detalhesGraficoGeral);
            }
            catch (Exception e)
            {
                var msgRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(msgRetorno.StatusCode ?? 500, msgRetorno.Value);
            }
        }

        /// <summary>
        /// The Balcao segment groups the endpoints from here down. This one takes only the body
        /// filter and returns the module's counter sales volume model.
        /// </summary>
        [Route("Graficos/Relatorios/Balcao/ConsultaVolumeDeVendas")]
        [HttpPost,
            ProducesResponseType(200, Type = typeof(MelveLin.DTO.Models.VEP.GraficoVolumeVendasAutoService)),
            ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<GraficoVolumeVendasAutoService> ObterVolumeDeVendasBalcao(FiltroConsultaGraficosModel dadosPesquisa)
        {
            try
            {
                return Ok(graficosRelatoriosModulo.ObterVolumeDeVendasBalcao(dadosPesquisa));
            }
            catch (Exception e)
            {
                var msgRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(msgRetorno.StatusCode ?? 500, msgRetorno.Value);
            }
        }

        /// <summary>
        /// Body-only binding, like the volume endpoint. The module returns the combined billing
        /// versus gross profit chart for counter sales, and this action passes it through
        /// unchanged.
        /// </summary>
        [Route("Graficos/Relatorios/Balcao/ConsultaFaturamentoVsLucroBrutoVendas")]
        [HttpPost,
            ProducesResponseType(200, Type = typeof(MelveLin.DTO.Models.VEP.GraficoFaturamentoVsLucroBrutoEmVendasBalcao)),
            ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<GraficoFaturamentoVsLucroBrutoEmVendasBalcao> ObterFaturamentoVsLucroBrutoEmVendasBalcao(FiltroConsultaGraficosModel dadosPesquisa)
        {
            try
            {
                return Ok(graficosRelatoriosModulo.ObterFaturamentoVsLucroBrutoEmVendasBalcao(dadosPesquisa));
            }
            catch (Exception e)
            {
                var msgRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(msgRetorno.StatusCode ?? 500, msgRetorno.Value);
            }
        }

        /// <summary>
        /// Declares the generic EstruturaGrafico as its response, not a dedicated chart type, so
        /// the JSON shape is fixed by that structure as the module fills it.
        /// </summary>
        [Route("Graficos/Relatorios/Balcao/ConsultaFaturamentoPorForcaDeVenda")]
        [HttpPost,
            ProducesResponseType(200, Type = typeof(EstruturaGrafico)),
            ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<EstruturaGrafico> ObterFaturamentoPorForcaDeVendasBalcao(FiltroConsultaGraficosModel dadosPesquisa)
        {
            try
            {
                return Ok(graficosRelatoriosModulo.ObterFaturamentoPorForcaDeVendasBalcao(dadosPesquisa));
            }
            catch (Exception e)
            {
                var msgRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(msgRetorno.StatusCode ?? 500, msgRetorno.Value);
            }
        }

        /// <summary>
        /// forca does not appear in the route template, so ASP.NET Core binds it from the query
        /// string, for example ?forca=X. Being char?, it is null when the query value is omitted,
        /// and that null goes straight to ObjetivoVendasEVendasRealizadasBalcao. The action name
        /// differs from the module method it calls.
        /// </summary>
        [Route("Graficos/Relatorios/Balcao/ConsultaVendasObjetivosVsRealizadas/")]
        [HttpPost,
            ProducesResponseType(200, Type = typeof(MelveLin.DTO.Models.VEP.GraficoConsultaVendasObjetivosVsRealizadas)),
            ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<GraficoConsultaVendasObjetivosVsRealizadas> ObterVendasBalcaoObjetivoVsRealizado(FiltroConsultaGraficosModel dadosPesquisa, char? forca)
        {
            try
            {
                return Ok(graficosRelatoriosModulo.ObjetivoVendasEVendasRealizadasBalcao(dadosPesquisa, forca));
            }
            catch (Exception e)
            {
                var msgRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(msgRetorno.StatusCode ?? 500, msgRetorno.Value);
            }
        }

        /// <summary>
        /// Also accepts an optional forca from the query string, null when absent. The result is
        /// the objectives-versus-realized model without details, produced by the module's gross
        /// profit query.
        /// </summary>
        [Route("Graficos/Relatorios/Balcao/ConsultaLucroBrutoGeral")]
        [HttpPost,
            ProducesResponseType(200, Type = typeof(GraficoConsultaVendasObjetivosVsRealizadasSemDetalhes)),
            ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<GraficoConsultaVendasObjetivosVsRealizadasSemDetalhes> ObterLucroBrutoGeral(FiltroConsultaGraficosModel dadosPesquisa, char? forca)
        {
            try
            {
                return Ok(graficosRelatoriosModulo.ObterLucroBrutoGeral(dadosPesquisa, forca));
            }
            catch (Exception e)
            {
                var msgRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(msgRetorno.StatusCode ?? 500, msgRetorno.Value);
            }
        }

        /// <summary>
        /// Body-only endpoint that returns the module's average ticket chart for counter sales.
        /// </summary>
        [Route("Graficos/Relatorios/Balcao/ConsultaTicketMedioVendas")]
        [HttpPost,
            ProducesResponseType(200, Type = typeof(MelveLin.DTO.Models.VEP.GraficoTicketMedioVendas)),
            ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<GraficoTicketMedioVendas> ObterTicketMedioVendasBalcao(FiltroConsultaGraficosModel dadosPesquisa)
        {
            try
            {
                return Ok(graficosRelatoriosModulo.ObterTicketMedioVendasBalcao(dadosPesquisa));
            }
            catch (Exception e)
            {
                var msgRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(msgRetorno.StatusCode ?? 500, msgRetorno.Value);
            }
        }

        /// <summary>
        /// Same filter as the general average ticket endpoint, but the module groups the result by
        /// sales force.
        /// </summary>
        [Route("Graficos/Relatorios/Balcao/ConsultaTicketMedioForcaVendas")]
        [HttpPost,
            ProducesResponseType(200, Type = typeof(MelveLin.DTO.Models.VEP.GraficoTicketMedioPorForcaVendas)),
            ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<GraficoTicketMedioPorForcaVendas> ObterTicketMedioPorForcaDeVendas(FiltroConsultaGraficosModel dadosPesquisa)
        {
            try
            {
                return Ok(graficosRelatoriosModulo.ObterTicketMedioPorForcaDeVendas(dadosPesquisa));
            }
            catch (Exception e)
            {
                var msgRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(msgRetorno.StatusCode ?? 500, msgRetorno.Value);
            }
        }

        /// <summary>
        /// {tipo} is a free-form string from the route and reaches the module unchanged. Apart from
        /// framework validation, the only non-200 path in this action is the catch. A documented
        /// 412 can therefore only arrive as a StatusCode supplied by RetornaMensagemDeErro.
        /// </summary>
        [Route("Graficos/Relatorios/Balcao/ConsultaTicketMedioForcaVendas/Detalhes/{tipo}")]
        [HttpPost,
            ProducesResponseType(200, Type = typeof(MelveLin.DTO.Models.VEP.DetalhesTicketMedioForcaVendasModel)),
            ProducesResponseType(412, Type = typeof(string)),
            ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<DetalhesTicketMedioForcaVendasModel> ObterDetalhesTicketMedioPorForcaDeVendas(FiltroConsultaGraficosModel dadosPesquisa, string tipo)
        {
            try
            {
                return Ok(graficosRelatoriosModulo.ObterDetalhesTicketMedioForcaVendasBalcao(dadosPesquisa, tipo));
            }
            catch (Exception e)
            {
                var msgRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(msgRetorno.StatusCode ?? 500, msgRetorno.Value);
            }
        }

        /// <summary>
        /// Body-only endpoint that returns the segmentation chart for recent months. The segment
        /// drill-down below uses a different request type.
        /// </summary>
        [Route("Graficos/Relatorios/Balcao/ObterSegmentacaoUltimosMeses")]
        [HttpPost, ProducesResponseType(200, Type = typeof(MelveLin.DTO.Models.VEP.GraficoBalcaoSegmento)), ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<GraficoBalcaoSegmento> ObterSegmentacaoUltimosMeses(MelveLin.DTO.Models.VEP.FiltroConsultaGraficosModel dadosPesquisa)
        {
            try
            {
                return Ok(graficosRelatoriosModulo.ObterSegmentacaoUltimosMeses(dadosPesquisa));
            }
            catch (Exception e)
            {
                var msgRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(msgRetorno.StatusCode ?? 500, msgRetorno.Value);
            }
        }


        /// <summary>
        /// This endpoint takes a DetalhamentoSegmentacao body instead of the shared filter. That
        /// one object carries both the search criteria and the segment being expanded.
        /// </summary>
        [Route("Graficos/Relatorios/Balcao/ConsultaDetalhesSegmentacao/Detalhes/")]
        [HttpPost, ProducesResponseType(200, Type = typeof(MelveLin.DTO.Models.VEP.DetalhesSegmentacaoModel)), ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<DetalhesSegmentacaoModel> ObterDetalhesSegmentacao(DetalhamentoSegmentacao dadosPesquisa)
        {
            try
            {
                // The same object is passed twice: once as the filter and once as the source of
                // DescSegmento. The null-conditional passes a null segment when the object itself
                // is null, instead of throwing before the module is called.
                return Ok(graficosRelatoriosModulo.ObterDetalhesSegmentacao(dadosPesquisa, dadosPesquisa?.DescSegmento));
            }
            catch (Exception e)
            {
                var msgRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(msgRetorno.StatusCode ?? 500, msgRetorno.Value);
            }
        }

        /// <summary>
        /// The parameter is named filtro here, unlike the other actions; body binding works the
        /// same way. The module returns the lost-sales table model.
        /// </summary>
        [Route("Graficos/Relatorios/Balcao/ObterVendasPerdidasTabela")]
        [HttpPost, ProducesResponseType(200, Type = typeof(MelveLin.DTO.Models.VEP.VendasPerdidasTabela)), ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<VendasPerdidasTabela> ObterVendasPerdidasTabela(FiltroConsultaGraficosModel filtro)
        {
            try
            {
                return Ok(graficosRelatoriosModulo.ObterVendasPerdidasTabela(filtro));
            }
            catch (Exception e)
            {
                var msgRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(msgRetorno.StatusCode ?? 500, msgRetorno.Value);
            }
        }

        /// <summary>
        /// Returns the lost-sales chart over recent months. The three detail routes below drill
        /// into it level by level.
        /// </summary>
        [Route("Graficos/Relatorios/Balcao/ObterVendasPerdidasUltimosMeses")]
        [HttpPost, ProducesResponseType(200, Type = typeof(MelveLin.DTO.Models.VEP.GraficoVendasPerdidas)), ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<GraficoVendasPerdidas> ObterVendasPerdidasUltimosMeses(FiltroConsultaGraficosModel dadosPesquisa)
        {
            try
            {
                return Ok(graficosRelatoriosModulo.ObterVendasPerdidasUltimosMeses(dadosPesquisa));
            }
            catch (Exception e)
            {
                var msgRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(msgRetorno.StatusCode ?? 500, msgRetorno.Value);
            }
        }


        /// <summary>
        /// First drill-down level: {descMotivo} narrows the lost sales to one reason. The value is
        /// a route segment, so callers must URL-encode descriptions that contain spaces or reserved
        /// characters.
        /// </summary>
        [Route("Graficos/Relatorios/Balcao/ConsultaDetalhesVendasPerdidasMotivo/Detalhes/{descMotivo}")]
        [HttpPost, ProducesResponseType(200, Type = typeof(MelveLin.DTO.Models.VEP.GraficoVendasPerdidasDetalhes)), ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<GraficoVendasPerdidasDetalhes> ObterDetalhesVendasPerdidasGraficoMotivo(FiltroConsultaGraficosModel dadosPesquisa, string descMotivo)
        {
            try
            {
                return Ok(graficosRelatoriosModulo.ObterDetalhesVendasPerdidasGraficoMotivo(dadosPesquisa, descMotivo));
            }
            catch (Exception e)
            {
                var msgRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(msgRetorno.StatusCode ?? 500, msgRetorno.Value);
            }
        }

        /// <summary>
        /// Second level: the route keeps descMotivo and adds descDepartamento. The module receives
        /// both together with the filter.
        /// </summary>
        [Route("Graficos/Relatorios/Balcao/ConsultaDetalhesVendasPerdidasDepartamento/Detalhes/{descMotivo}/{descDepartamento}")]
        [HttpPost, ProducesResponseType(200, Type = typeof(MelveLin.DTO.Models.VEP.GraficoVendasPerdidasDetalhes)), ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<GraficoVendasPerdidasDetalhes> ObterDetalhesVendasPerdidasGraficoDepartamento(FiltroConsultaGraficosModel dadosPesquisa, string descMotivo, string descDepartamento)
        {
            try
            {
                return Ok(graficosRelatoriosModulo.ObterDetalhesVendasPerdidasGraficoDepartamento(dadosPesquisa, descMotivo, descDepartamento));
            }
            catch (Exception e)
            {
                var msgRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(msgRetorno.StatusCode ?? 500, msgRetorno.Value);
            }
        }

        /// <summary>
        /// Third level: adds nomeVendedor after reason and department, so the URL has to repeat all
        /// three segments in that order. All three strings and the filter go to the module
        /// unchanged.
        /// </summary>
        [Route("Graficos/Relatorios/Balcao/ConsultaDetalhesVendasPerdidasVendedor/Detalhes/{descMotivo}/{descDepartamento}/{nomeVendedor}")]
        [HttpPost, ProducesResponseType(200, Type = typeof(MelveLin.DTO.Models.VEP.GraficoVendasPerdidasDetalhes)), ProducesResponseType(412, Type = typeof(string)), ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<GraficoVendasPerdidasDetalhes> ObterDetalhesVendasPerdidasGraficoVendedores(FiltroConsultaGraficosModel dadosPesquisa, string descMotivo, string descDepartamento, string nomeVendedor)
        {
            try
            {
                return Ok(graficosRelatoriosModulo.ObterDetalhesVendasPerdidasGraficoVendedores(dadosPesquisa, descMotivo, descDepartamento, nomeVendedor));
            }
            catch (Exception e)
            {
                var msgRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(msgRetorno.StatusCode ?? 500, msgRetorno.Value);
            }
        }

        /// <summary>
        /// Body-only endpoint that returns GraficosLucroBruto from the module's segmented gross
        /// profit query.
        /// </summary>
        [Route("Graficos/Relatorios/Balcao/ObterLucroBrutoSegmentado")]
        [HttpPost, ProducesResponseType(200, Type = typeof(MelveLin.DTO.Models.VEP.GraficosLucroBruto)), ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<GraficosLucroBruto> ObterLucroBrutoSegmentado(FiltroConsultaGraficosModel dadosPesquisa)
        {
            try
            {
                return Ok(graficosRelatoriosModulo.ObterLucroBrutoSegmentado(dadosPesquisa));
            }
            catch (Exception e)
            {
                var msgRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(msgRetorno.StatusCode ?? 500, msgRetorno.Value);
            }
        }

        /// <summary>
        /// Returns the same GraficosLucroBruto type as the segmented endpoint but fills it from the
        /// participation query. Callers cannot tell the two responses apart by type alone.
        /// </summary>
        [Route("Graficos/Relatorios/Balcao/ObterParticipacaoLucroBruto")]
        [HttpPost, ProducesResponseType(200, Type = typeof(MelveLin.DTO.Models.VEP.GraficosLucroBruto)), ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<GraficosLucroBruto> ObterParticipacaoLucroBruto(FiltroConsultaGraficosModel dadosPesquisa)
        {
            try
            {
                return Ok(graficosRelatoriosModulo.ObterParticipacaoLucroBruto(dadosPesquisa));
            }
            catch (Exception e)
            {
                var msgRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(msgRetorno.StatusCode ?? 500, msgRetorno.Value);
            }
        }

        /// <summary>
        /// Body-only endpoint that returns the parts supplier chart.
        /// </summary>
        [Route("Graficos/Relatorios/Balcao/ConsultaFornecedoresPecas")]
        [HttpPost,
            ProducesResponseType(200, Type = typeof(MelveLin.DTO.Models.VEP.GraficoFornecedoresPecas)),
            ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<GraficoFornecedoresPecas> ObterFornecedoresPecas(FiltroConsultaGraficosModel dadosPesquisa)
        {
            try
            {
                return Ok(graficosRelatoriosModulo.ObterFornecedoresPecas(dadosPesquisa));
            }
            catch (Exception e)
            {
                var msgRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(msgRetorno.StatusCode ?? 500, msgRetorno.Value);
            }
        }

        /// <summary>
        /// Detail for the supplier chart. {tipo} is passed as an unvalidated string, and any
        /// rejection surfaces only through the mapped exception in the catch.
        /// </summary>
        [Route("Graficos/Relatorios/Balcao/ConsultaFornecedoresPecas/Detalhes/{tipo}")]
        [HttpPost,
            ProducesResponseType(200, Type = typeof(MelveLin.DTO.Models.VEP.RelatorioCompraPecas)),
            ProducesResponseType(412, Type = typeof(string)),
            ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<RelatorioCompraPecas> ObterDetalhesFornecedoresPecas(FiltroConsultaGraficosModel dadosPesquisa, string tipo)
        {
            try
            {
                return Ok(graficosRelatoriosModulo.ObterDetalhesFornecedoresPecas(dadosPesquisa, tipo));
            }
            catch (Exception e)
            {
                var msgRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(msgRetorno.StatusCode ?? 500, msgRetorno.Value);
            }
        }

        /// <summary>
        /// Body-only endpoint that returns the parts stock chart.
        /// </summary>
        [Route("Graficos/Relatorios/Balcao/ConsultaEstoquePecas")]
        [HttpPost,
            ProducesResponseType(200, Type = typeof(MelveLin.DTO.Models.VEP.GraficoEstoquePecas)),
            ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<GraficoEstoquePecas> ObterEstoquePecas(FiltroConsultaGraficosModel dadosPesquisa)
        {
            try
            {
                return Ok(graficosRelatoriosModulo.ObterEstoquePecas(dadosPesquisa));
            }
            catch (Exception e)
            {
                var msgRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(msgRetorno.StatusCode ?? 500, msgRetorno.Value);
            }
        }

        /// <summary>
        /// Stock detail keyed by the {tipo} route string, mirroring the supplier detail endpoint.
        /// The action name contains a non-ASCII character, matching the module method it calls.
        /// </summary>
        [Route("Graficos/Relatorios/Balcao/ConsultaEstoquePecas/Detalhes/{tipo}")]
        [HttpPost,
            ProducesResponseType(200, Type = typeof(MelveLin.DTO.Models.VEP.RelatorioEstoquePecas)),
            ProducesResponseType(412, Type = typeof(string)),
            ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<RelatorioEstoquePecas> ObterDetalhesEstoquePeças(FiltroConsultaGraficosModel dadosPesquisa, string tipo)
        {
            try
            {
                return Ok(graficosRelatoriosModulo.ObterDetalhesEstoquePeças(dadosPesquisa, tipo));
            }
            catch (Exception e)
            {
                var msgRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(msgRetorno.StatusCode ?? 500, msgRetorno.Value);
            }
        }

        /// <summary>
        /// Body-only endpoint that returns the obsolescence level chart. The action and module
        /// method are spelled ObterNivelObsolencia, while the path says Obsolescencia.
        /// </summary>
        [Route("Graficos/Relatorios/Balcao/ConsultaNivelObsolescencia")]
        [HttpPost,
            ProducesResponseType(200, Type = typeof(MelveLin.DTO.Models.VEP.GraficoNivelObsolescencia)),
            ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<GraficoNivelObsolescencia> ObterNivelObsolencia(FiltroConsultaGraficosModel dadosPesquisa)
        {
            try
            {
                return Ok(graficosRelatoriosModulo.ObterNivelObsolencia(dadosPesquisa));
            }
            catch (Exception e)
            {
                var msgRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(msgRetorno.StatusCode ?? 500, msgRetorno.Value);
            }
        }

        /// <summary>
        /// {codigoVendedor} is bound into a long, so a non-numeric or out-of-range segment fails
        /// binding and produces a 400. A valid code goes with the filter to ObterVendedorTOP10.
        /// </summary>
        [Route("Graficos/Relatorios/Balcao/ObterVendedorTOP10/{codigoVendedor}")]
        [HttpPost, ProducesResponseType(200, Type = typeof(MelveLin.DTO.Models.VEP.GraficoFaturamentoTop10)), ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<GraficoFaturamentoTop10> ObterVendedorTOP10(FiltroConsultaGraficosModel dadosPesquisa, long codigoVendedor)
        {
            try
            {
                return Ok(graficosRelatoriosModulo.ObterVendedorTOP10(dadosPesquisa, codigoVendedor));
            }
            catch (Exception e)
            {
                var msgRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(msgRetorno.StatusCode ?? 500, msgRetorno.Value);
            }
        }

        /// <summary>
        /// Returns the department list from the module as a JSON array; the vendor list below takes
        /// one of these departments as input.
        /// </summary>
        [Route("Graficos/Relatorios/Balcao/ConsultaDepartamentosFaturamentoTop10")]
        [HttpPost, ProducesResponseType(200, Type = typeof(List<Departamentos>)), ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<Departamentos>> BuscaDepartamentos(FiltroConsultaGraficosModel dadosPesquisa)
        {
            try
            {
                return Ok(graficosRelatoriosModulo.BuscaDepartamentos(dadosPesquisa));
            }
            catch (Exception e)
            {
                var msgRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(msgRetorno.StatusCode ?? 500, msgRetorno.Value);
            }
        }

        /// <summary>
        /// Takes a VendedoresTopDez body, which carries both the search criteria and the
        /// department.
        /// </summary>
        [Route("Graficos/Relatorios/Balcao/ConsultaVendedoresFaturamentoTop10")]
        [HttpPost, ProducesResponseType(200, Type = typeof(List<Vendedores>)), ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<Vendedores>> BuscaVendedores(VendedoresTopDez dadosPesquisa)
        {
            try
            {
                // Departamento is read without a null check. If the body object is null, the
                // property access throws inside the try, and the request goes through the same
                // error mapping as a module failure.
                return Ok(graficosRelatoriosModulo.BuscaVendedores(dadosPesquisa, dadosPesquisa.Departamento));
            }
            catch (Exception e)
            {
                var msgRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(msgRetorno.StatusCode ?? 500, msgRetorno.Value);
            }
        }

        /// <summary>
        /// {codigoCliente} is bound into a long, like codigoVendedor. The declared response is a
        /// single RelatorioDetalhadoGraficosModel, not the list returned by the origem-based detail
        /// endpoints.
        /// </summary>
        [Route("Graficos/Relatorios/Balcao/ConsultaFaturamentoTop10/Detalhes/{codigoCliente}")]
        [HttpPost,
            ProducesResponseType(200, Type = typeof(MelveLin.DTO.Models.VEP.RelatorioDetalhadoGraficosModel)),
            ProducesResponseType(412, Type = typeof(string)),
            ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<MelveLin.DTO.Models.VEP.RelatorioDetalhadoGraficosModel> ObterDetalhesFaturamentoTop10(FiltroConsultaGraficosModel dadosPesquisa, long codigoCliente)
        {
            try
            {
                return Ok(graficosRelatoriosModulo.ObterDetalhesFaturamentoTop10(dadosPesquisa, codigoCliente));
            }
            catch (Exception e)
            {
                var msgRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(msgRetorno.StatusCode ?? 500, msgRetorno.Value);
            }
        }

        /// <summary>
        /// Lives under Graficos/Consulta rather than Graficos/Relatorios. The path says
        /// SelecionaVendedor, while the action and module method say SelecionaTimeDeVendas. The
        /// body is a SelRegistroTimeDePecasModel, and the module's SelRegistro result is returned
        /// as is.
        /// </summary>
        [Route("Graficos/Consulta/SelecionaVendedor")]
        [HttpPost,
            ProducesResponseType(200, Type = typeof(MelveLin.Utils.CNPComponentes.SelRegistro)),            
            ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelecionaTimeDeVendas(SelRegistroTimeDePecasModel dados)
        {
            try
            {
                return Ok(graficosRelatoriosModulo.SelecionaTimeDeVendas(dados));
            }
            catch (Exception e)
            {
                var msgRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(msgRetorno.StatusCode ?? 500, msgRetorno.Value);
            }
        }

        /// <summary>
        /// Same selection pattern as the vendor lookup, but with a SelRegistroEmpresaRevenda body,
        /// and it calls SelecionaBandeira.
        /// </summary>
        [Route("Graficos/Consulta/SelecionaBandeira")]
        [HttpPost,
            ProducesResponseType(200, Type = typeof(MelveLin.Utils.CNPComponentes.SelRegistro)),            
            ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelecionaBandeira(SelRegistroEmpresaRevenda dados)
        {
            try
            {
                return Ok(graficosRelatoriosModulo.SelecionaBandeira(dados));
            }
            catch (Exception e)
            {
                var msgRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(msgRetorno.StatusCode ?? 500, msgRetorno.Value);
            }
        }

        /// <summary>
        /// The only GET in the controller, and the only action with no input. It returns the fixed
        /// selection list built by ObterSelRegistroGraficos, wrapped like every other result.
        /// </summary>
        [Route("Graficos/SelRegistro")]
        [HttpGet, ProducesResponseType(200, Type = typeof(SelRegistroListaFixa<SelRegistroListaFixaModel>)),
            ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistroListaFixa<SelRegistroListaFixaModel>> SelRegistroGraficos()
        {
            try
            {
                return Ok(graficosRelatoriosModulo.ObterSelRegistroGraficos());
            }
            catch (Exception e)
            {
                var msgRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(msgRetorno.StatusCode ?? 500, msgRetorno.Value);
            }
        }
    }
}
