/*
 * Exposes dashboard endpoints under Geral/Dashboard. One takes chart data, merges entries that
 * share a key and hands the result to FuncoesDashboard.MontaDadosGrafico; the other two return
 * search periods from the same FuncoesDashboard type. TrataRequest picks the merge by chart type:
 * line, bar, horizontal bar and radar go to TrataRequestLinhaBarra, and pie and doughnut go to
 * TrataRequestPizzaDough. Each action builds a fresh FuncoesDashboard, so calls share no state.
 * Every failure is turned into a response by ExceptionManager.RetornaMensagemDeErro, which falls
 * back to 500 when it gives no status.
 */
using MelveLin.DTO.Requests;
using MelveLin.ExceptionManager;
using MelveLin.Utils;
using MelveLin.Utils.Geral;
using MelveLin.Utils.Model;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Geral
{
    [Route("Geral/Dashboard")]
    [ApiController]
    public class DashboardController : ControllerBase
    {
        #region Gráficos

        /// <summary>
        /// Monta o gráfico de acordo com os parâmetros enviados. MÉTODO QUE MONTA DASHBOARD DO TIPO AUTO SHOP
        /// </summary>
        /// <param name="request">LabelsChave identifica o label, valores são os valores de cada label e Labels sempre deve estar vazio para realizar os calculos.
        /// É possível preencher </param>
        /// <returns>DadosGraficoFormatado contendo os dados formatados para montar o gráfico</returns>
        [HttpPost]
        [Route("CriaGraficoDashboard")]
        [ProducesResponseType(typeof(DadosGraficoFormatado), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status412PreconditionFailed)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<DadosGraficoFormatado> CriaGraficoDashboardAutoshop(DadosGraficoModel request)
        {
            try
            {
                var modulo = new FuncoesDashboard();

                // Merging runs before the chart is built, so MontaDadosGrafico sees each key only
                // once. Exceptions from either step, including a null TipoGrafico in TrataRequest,
                // land in the catch below.
                return Ok(modulo.MontaDadosGrafico(TrataRequest(request)));
            }
            catch (Exception ex)
            {
                var objResultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // RetornaMensagemDeErro decides the status; when its StatusCode is null the same
                // payload goes out with 500.
                return StatusCode(objResultado.StatusCode ?? 500, objResultado.Value);
            }
        }
        #region Testa Dashboard

        /// <summary>
        /// Pie and doughnut merge: only the first Dataset row is read, and values whose LabelsChave
        /// repeats are summed into the first occurrence, which keeps its display label. Example:
        /// LabelsChave [a, b, a], Dataset[0] [1, 2, 3] and labels [A, B, C] give LabelsChave [a,
        /// b], Dataset[0] [4, 2] and labels [A, B]. labels and Dataset[0] must be at least as long
        /// as LabelsChave, or the indexing throws.
        /// </summary>
        private DadosGraficoModel TrataRequestPizzaDough(DadosGraficoModel request)
        {
            var novaRequest = new DadosGraficoModel();
            novaRequest.LabelsChave = new List<string>();
            novaRequest.Dataset = new List<List<decimal>>();
            // The single output row must exist before the loop, because position j in it lines up
            // with position j in the new LabelsChave.
            novaRequest.Dataset.Add(new List<decimal>());
            novaRequest.labels = new List<string>();
            for (int i = 0; i < request.LabelsChave.Count; i++)
            {
                bool achouNaLista = false;
                // Linear search over the keys seen so far; string == compares ordinally, so keys
                // differing only in case stay separate.
                for (int j = 0; j < novaRequest.LabelsChave.Count; j++)
                {
                    if (novaRequest.LabelsChave[j] == request.LabelsChave[i])
                    {
                        novaRequest.Dataset[0][j] += request.Dataset[0][i];
                        achouNaLista = true;
                        break;
                    }
                }
                if (!achouNaLista)
                {
                    novaRequest.Dataset[0].Add(request.Dataset[0][i]);
                    novaRequest.labels.Add(request.labels[i]);
                    novaRequest.LabelsChave.Add(request.LabelsChave[i]);
                }
            }
            novaRequest.TipoGrafico = request.TipoGrafico;

            return novaRequest;
        }
        /// <summary>
        /// Line, bar and radar merge: each LabelsChave entry names a whole Dataset row (a series),
        /// and rows with the same key are added position by position. labels hold the shared axis
        /// labels and pass through untouched. Example: keys [x, x] with rows [1, 2, 3] and [10, 20]
        /// give one row [11, 22, 3]. Only the first Min(3, 2) = 2 positions are summed, so the
        /// extra values of a longer later row are dropped.
        /// </summary>
        private DadosGraficoModel TrataRequestLinhaBarra(DadosGraficoModel request)
        {
            var novaRequest = new DadosGraficoModel();
            novaRequest.LabelsChave = new List<string>();
            novaRequest.Dataset = new List<List<decimal>>();
            novaRequest.labels = request.labels;
            for (int i = 0; i < request.LabelsChave.Count; i++)
            {
                bool achouNaLista = false;
                for (int j = 0; j < novaRequest.LabelsChave.Count; j++)
                {
                    if (novaRequest.LabelsChave[j] == request.LabelsChave[i])
                    {
                        for (int k = 0; k < Math.Min(novaRequest.Dataset[j].Count, request.Dataset[i].Count); k++)
                            novaRequest.Dataset[j][k] += request.Dataset[i][k];
                        achouNaLista = true;
                        break;
                    }
                }
                if (!achouNaLista)
                {
                    // The first row for a key is stored as the same list object as in request, so
                    // later sums also change that row in request.
                    novaRequest.Dataset.Add(request.Dataset[i]);
                    novaRequest.LabelsChave.Add(request.LabelsChave[i]);
                }
            }
            novaRequest.TipoGrafico = request.TipoGrafico;

            return novaRequest;
        }
        /// <summary>
        /// Null input, a null key list, or a single key is returned as is, since there is nothing
        /// to merge. Unrecognised chart types also pass through unmerged.
        /// </summary>
        private DadosGraficoModel TrataRequest(DadosGraficoModel request)
        {
            if (request == null || request.LabelsChave == null || request.LabelsChave.Count <= 1)
                return request;

            // Matching is case-insensitive through ToLower; a null TipoGrafico throws here.
            switch (request.TipoGrafico.ToLower())
            {
                case "horizontalbar":
                case "bar":
                case "radar":
                case "line":
                    return TrataRequestLinhaBarra(request);
                case "doughnut":
                case "pie":
                    return TrataRequestPizzaDough(request);
                default:
                    return request;
            }
        }
        #endregion

        #endregion

        #region Pesquisa Dashboard

        /// <summary>
        /// Método que retorna a lista de períodos pesquisáveis 
        /// </summary>
        /// <returns>Lista de períodos</returns>
        [HttpGet]
        [Route("RetornarListaPeriodosPesquisa")]
        [ProducesResponseType(typeof(List<PeriodoPesquisaModel>), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status412PreconditionFailed)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<List<PeriodoPesquisaModel>> RetornarListaPeriodosPesquisa()
        {
            try
            {
                var modulo = new FuncoesDashboard();

                return Ok(modulo.RetornarListaPeriodosPesquisa());
            }
            catch (Exception ex)
            {
                var objResultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objResultado.StatusCode ?? 500, objResultado.Value);
            }
        }
        
        [HttpGet]
        [Route("RetornarPeriodosDisponiveis/{pesquisaFiltro}")]
        [ProducesResponseType(typeof(List<PeriodoPesquisaModel>), StatusCodes.Status200OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status412PreconditionFailed)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
        public ActionResult<List<PeriodoPesquisaModel>> RetornarPeriodosDisponiveis(int pesquisaFiltro)
        {
            try
            {
                var modulo = new FuncoesDashboard();

                // The route value is cast straight to PesquisaFiltroDiasEnum. A C# cast accepts
                // any int, so numbers with no named member are passed on unchanged.
                return Ok(modulo.RetornarPeriodosDisponiveis((MelveLin.Utils.Enums.PesquisaFiltroDiasEnum)pesquisaFiltro));

            }
            catch (Exception ex)
            {
                var objResultado = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objResultado.StatusCode ?? 500, objResultado.Value);
            }
        }

        #endregion
    }
}
