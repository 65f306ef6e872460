/*
 * Serves dashboard metrics for mobile clients. Each POST action takes a FiltroDashboardVWModel
 * from the body, asks the controller's single DashboardVWModulo for one metric, logs the exchange
 * and returns the value with 200. On success, the filter and result are serialized with Json.NET
 * and passed with the request URL to CNPUtils.GravaLogRequest. On any exception, the error comes
 * from Conexao.GetInstance().RetornaMensagemUsuario, is logged without the body and is returned as
 * 400. Routes use nameof, so renaming an action changes its URL.
 */
using System;
using System.Collections.Generic;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Mobile;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Mobile.Modulo;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Http.Extensions;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using Swashbuckle.AspNetCore.Filters;

namespace MelveLin.Controllers.Mobile
{
    public partial class MobileController
    {
        /// <summary>
        /// Created with target-typed new once per controller instance and used by every action.
        /// ASP.NET Core creates a controller for each request by default, so each request gets its
        /// own DashboardVWModulo.
        /// </summary>
        private readonly DashboardVWModulo dashboard = new();

        /// <summary>
        /// [FromBody] reads the filter from the JSON body. SwaggerRequestExample only attaches
        /// FiltroDashboardVWModelExample as a sample to the API documentation and does not change
        /// runtime behaviour. The same pair of attributes is repeated on every action below.
        /// </summary>
        [HttpPost]
        [Route(nameof(ObterTaxaConversao))]
        [SwaggerRequestExample(typeof(FiltroDashboardVWModel), typeof(FiltroDashboardVWModelExample))]
        public ActionResult<decimal> ObterTaxaConversao([FromBody] FiltroDashboardVWModel Filtro)
        {
            try
            {
                // Returns a single decimal rather than a list or model, the only scalar result
                // among these metrics.
                decimal result = dashboard.ObterTaxaConversao(Filtro);

                // Logging runs inside the try, after the module returns and before the reply. If
                // serializing or writing the log throws, a result that was already computed is
                // replaced by a 400 response.
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), JsonConvert.SerializeObject(Filtro), JsonConvert.SerializeObject(result), "", "log");

                return Ok(result);
            }
            catch (Exception ex)
            {
                // RetornaMensagemUsuario turns the exception into the error object. That object is
                // both logged, through ToString(), and sent to the client.
                var clErrors = Conexao.GetInstance().RetornaMensagemUsuario(ex);

                // null takes the place of the serialized filter, so failure entries hold the URL
                // and the error text but not the request body.
                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), null, clErrors.ToString(), "", "log");

                // Every failure, whatever its cause, is reported as 400 Bad Request; these actions
                // never produce a 500 from the catch.
                return BadRequest(clErrors);
            }
        }

        [HttpPost]
        [Route(nameof(ObterFaturamento))]
        [SwaggerRequestExample(typeof(FiltroDashboardVWModel), typeof(FiltroDashboardVWModelExample))]
        public ActionResult<DashboardFaturamentoModel> ObterFaturamento([FromBody] FiltroDashboardVWModel Filtro)
        {
            try
            {
                // A single DashboardFaturamentoModel object comes back, and logging and error
                // handling follow the same pattern as ObterTaxaConversao.
                DashboardFaturamentoModel result = dashboard.ObterFaturamento(Filtro);

                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), JsonConvert.SerializeObject(Filtro), JsonConvert.SerializeObject(result), "", "log");

                return Ok(result);
            }
            catch (Exception ex)
            {
                var clErrors = Conexao.GetInstance().RetornaMensagemUsuario(ex);

                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), null, clErrors.ToString(), "", "log");

                return BadRequest(clErrors);
            }
        }

        [HttpPost]
        [Route(nameof(ObterPassagem))]
        [SwaggerRequestExample(typeof(FiltroDashboardVWModel), typeof(FiltroDashboardVWModelExample))]
        public ActionResult<DashboardPassagemModel> ObterPassagem([FromBody] FiltroDashboardVWModel Filtro)
        {
            try
            {
                // Same flow, with DashboardPassagemModel as the result type.
                DashboardPassagemModel result = dashboard.ObterPassagem(Filtro);

                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), JsonConvert.SerializeObject(Filtro), JsonConvert.SerializeObject(result), "", "log");

                return Ok(result);
            }
            catch (Exception ex)
            {
                var clErrors = Conexao.GetInstance().RetornaMensagemUsuario(ex);

                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), null, clErrors.ToString(), "", "log");

                return BadRequest(clErrors);
            }
        }

        [HttpPost]
        [Route(nameof(ObterHistoricoTaxaConversao))]
        [SwaggerRequestExample(typeof(FiltroDashboardVWModel), typeof(FiltroDashboardVWModelExample))]
        public ActionResult<List<DashboardHistoricoTaxaConversaoModel>> ObterHistoricoTaxaConversao([FromBody] FiltroDashboardVWModel Filtro)
        {
            try
            {
                // On success the whole list is serialized into the log, so the entry grows with
                // the number of items returned. An empty list is logged as [].
                List<DashboardHistoricoTaxaConversaoModel> result = dashboard.ObterHistoricoTaxaConversao(Filtro);

                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), JsonConvert.SerializeObject(Filtro), JsonConvert.SerializeObject(result), "", "log");

                return Ok(result);
            }
            catch (Exception ex)
            {
                var clErrors = Conexao.GetInstance().RetornaMensagemUsuario(ex);

                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), null, clErrors.ToString(), "", "log");

                return BadRequest(clErrors);
            }
        }

        [HttpPost]
        [Route(nameof(ObterHistoricoPerformance))]
        [SwaggerRequestExample(typeof(FiltroDashboardVWModel), typeof(FiltroDashboardVWModelExample))]
        public ActionResult<List<DashboardHistoricoPerformanceModel>> ObterHistoricoPerformance([FromBody] FiltroDashboardVWModel Filtro)
        {
            try
            {
                // Same list flow as ObterHistoricoTaxaConversao, with
                // DashboardHistoricoPerformanceModel items.
                List<DashboardHistoricoPerformanceModel> result = dashboard.ObterHistoricoPerformance(Filtro);

                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), JsonConvert.SerializeObject(Filtro), JsonConvert.SerializeObject(result), "", "log");

                return Ok(result);
            }
            catch (Exception ex)
            {
                var clErrors = Conexao.GetInstance().RetornaMensagemUsuario(ex);

                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), null, clErrors.ToString(), "", "log");

                return BadRequest(clErrors);
            }
        }

        [HttpPost]
        [Route(nameof(ObterMotivosNaoCompra))]
        [SwaggerRequestExample(typeof(FiltroDashboardVWModel), typeof(FiltroDashboardVWModelExample))]
        public ActionResult<List<DashboardDesPerModel>> ObterMotivosNaoCompra([FromBody] FiltroDashboardVWModel Filtro)
        {
            try
            {
                // From here on, several actions share the DashboardDesPerModel element type. Each
                // calls its own module method with the filter unchanged.
                List<DashboardDesPerModel> result = dashboard.ObterMotivosNaoCompra(Filtro);

                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), JsonConvert.SerializeObject(Filtro), JsonConvert.SerializeObject(result), "", "log");

                return Ok(result);
            }
            catch (Exception ex)
            {
                var clErrors = Conexao.GetInstance().RetornaMensagemUsuario(ex);

                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), null, clErrors.ToString(), "", "log");

                return BadRequest(clErrors);
            }
        }

        [HttpPost]
        [Route(nameof(ObterMotivosNaoCompraPorCategoria))]
        [SwaggerRequestExample(typeof(FiltroDashboardVWModel), typeof(FiltroDashboardVWModelExample))]
        public ActionResult<List<DashboardDesPerModel>> ObterMotivosNaoCompraPorCategoria([FromBody] FiltroDashboardVWModel Filtro)
        {
            try
            {
                // Same filter and result type as ObterMotivosNaoCompra; only the module method
                // differs.
                List<DashboardDesPerModel> result = dashboard.ObterMotivosNaoCompraPorCategoria(Filtro);

                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), JsonConvert.SerializeObject(Filtro), JsonConvert.SerializeObject(result), "", "log");

                return Ok(result);
            }
            catch (Exception ex)
            {
                var clErrors = Conexao.GetInstance().RetornaMensagemUsuario(ex);

                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), null, clErrors.ToString(), "", "log");

                return BadRequest(clErrors);
            }
        }

        [HttpPost]
        [Route(nameof(ObterPecasNaoVendidasTop3))]
        [SwaggerRequestExample(typeof(FiltroDashboardVWModel), typeof(FiltroDashboardVWModelExample))]
        public ActionResult<List<DashboardDesPerModel>> ObterPecasNaoVendidasTop3([FromBody] FiltroDashboardVWModel Filtro)
        {
            try
            {
                // Returns DashboardDesPerModel items, while ObterPecasNaoVendidasTop5 returns
                // DashboardPecasNaoVendidasModel items from a different module method.
                List<DashboardDesPerModel> result = dashboard.ObterPecasNaoVendidasTop3(Filtro);

                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), JsonConvert.SerializeObject(Filtro), JsonConvert.SerializeObject(result), "", "log");

                return Ok(result);
            }
            catch (Exception ex)
            {
                var clErrors = Conexao.GetInstance().RetornaMensagemUsuario(ex);

                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), null, clErrors.ToString(), "", "log");

                return BadRequest(clErrors);
            }
        }

        [HttpPost]
        [Route(nameof(ObterConversaoPorRevisao))]
        [SwaggerRequestExample(typeof(FiltroDashboardVWModel), typeof(FiltroDashboardVWModelExample))]
        public ActionResult<List<DashboardDesPerModel>> ObterConversaoPorRevisao([FromBody] FiltroDashboardVWModel Filtro)
        {
            try
            {
                // Same DashboardDesPerModel flow, through ObterConversaoPorRevisao.
                List<DashboardDesPerModel> result = dashboard.ObterConversaoPorRevisao(Filtro);

                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), JsonConvert.SerializeObject(Filtro), JsonConvert.SerializeObject(result), "", "log");

                return Ok(result);
            }
            catch (Exception ex)
            {
                var clErrors = Conexao.GetInstance().RetornaMensagemUsuario(ex);

                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), null, clErrors.ToString(), "", "log");

                return BadRequest(clErrors);
            }
        }

        [HttpPost]
        [Route(nameof(ObterPecasNaoVendidas))]
        [SwaggerRequestExample(typeof(FiltroDashboardVWModel), typeof(FiltroDashboardVWModelExample))]
        public ActionResult<List<DashboardPecasNaoVendidasModel>> ObterPecasNaoVendidas([FromBody] FiltroDashboardVWModel Filtro)
        {
            try
            {
                // Uses the same module method as ObterPecasNaoVendidasTop5, differing only in the
                // second argument: false here, true there.
                List<DashboardPecasNaoVendidasModel> result = dashboard.ObterPecasNaoVendidas(Filtro, false);

                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), JsonConvert.SerializeObject(Filtro), JsonConvert.SerializeObject(result), "", "log");

                return Ok(result);
            }
            catch (Exception ex)
            {
                var clErrors = Conexao.GetInstance().RetornaMensagemUsuario(ex);

                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), null, clErrors.ToString(), "", "log");

                return BadRequest(clErrors);
            }
        }

        [HttpPost]
        [Route(nameof(ObterPecasNaoVendidasTop5))]
        [SwaggerRequestExample(typeof(FiltroDashboardVWModel), typeof(FiltroDashboardVWModelExample))]
        public ActionResult<List<DashboardPecasNaoVendidasModel>> ObterPecasNaoVendidasTop5([FromBody] FiltroDashboardVWModel Filtro)
        {
            try
            {
                // The true argument is the only difference from ObterPecasNaoVendidas. Each action
                // still has its own URL because routes come from the action name.
                List<DashboardPecasNaoVendidasModel> result = dashboard.ObterPecasNaoVendidas(Filtro, true);

                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), JsonConvert.SerializeObject(Filtro), JsonConvert.SerializeObject(result), "", "log");

                return Ok(result);
            }
            catch (Exception ex)
            {
                var clErrors = Conexao.GetInstance().RetornaMensagemUsuario(ex);

                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), null, clErrors.ToString(), "", "log");

                return BadRequest(clErrors);
            }
        }

        [HttpPost]
        [Route(nameof(ObterConversaoTipoCampanhaTop5))]
        [SwaggerRequestExample(typeof(FiltroDashboardVWModel), typeof(FiltroDashboardVWModelExample))]
        public ActionResult<List<DashboardDesPerModel>> ObterConversaoTipoCampanhaTop5([FromBody] FiltroDashboardVWModel Filtro)
        {
            try
            {
                // Returns a DashboardDesPerModel list from ObterConversaoTipoCampanhaTop5. The
                // controller passes the filter unchanged and does not trim the returned list.
                List<DashboardDesPerModel> result = dashboard.ObterConversaoTipoCampanhaTop5(Filtro);

                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), JsonConvert.SerializeObject(Filtro), JsonConvert.SerializeObject(result), "", "log");

                return Ok(result);
            }
            catch (Exception ex)
            {
                var clErrors = Conexao.GetInstance().RetornaMensagemUsuario(ex);

                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), null, clErrors.ToString(), "", "log");

                return BadRequest(clErrors);
            }
        }

        [HttpPost]
        [Route(nameof(ObterConversaoTempo))]
        [SwaggerRequestExample(typeof(FiltroDashboardVWModel), typeof(FiltroDashboardVWModelExample))]
        public ActionResult<List<DashboardDesPerModel>> ObterConversaoTempo([FromBody] FiltroDashboardVWModel Filtro)
        {
            try
            {
                // The filter is serialized for the log after the module call. The log therefore
                // shows it as it stands afterwards, including any change the module made to it.
                List<DashboardDesPerModel> result = dashboard.ObterConversaoTempo(Filtro);

                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), JsonConvert.SerializeObject(Filtro), JsonConvert.SerializeObject(result), "", "log");

                return Ok(result);
            }
            catch (Exception ex)
            {
                var clErrors = Conexao.GetInstance().RetornaMensagemUsuario(ex);

                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), null, clErrors.ToString(), "", "log");

                return BadRequest(clErrors);
            }
        }

        [HttpPost]
        [Route(nameof(ObterConversaoLembreteNovaPassagem))]
        [SwaggerRequestExample(typeof(FiltroDashboardVWModel), typeof(FiltroDashboardVWModelExample))]
        public ActionResult<List<DashboardDesPerModel>> ObterConversaoLembreteNovaPassagem([FromBody] FiltroDashboardVWModel Filtro)
        {
            try
            {
                // Last of the DashboardDesPerModel actions. Like the rest, it logs the URL from
                // Request.GetDisplayUrl(), which includes the query string.
                List<DashboardDesPerModel> result = dashboard.ObterConversaoLembreteNovaPassagem(Filtro);

                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), JsonConvert.SerializeObject(Filtro), JsonConvert.SerializeObject(result), "", "log");

                return Ok(result);
            }
            catch (Exception ex)
            {
                // Failure handling is the same in all fourteen actions, so any change to the error
                // format must be repeated in each catch.
                var clErrors = Conexao.GetInstance().RetornaMensagemUsuario(ex);

                CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), null, clErrors.ToString(), "", "log");

                return BadRequest(clErrors);
            }
        }
    }
}
