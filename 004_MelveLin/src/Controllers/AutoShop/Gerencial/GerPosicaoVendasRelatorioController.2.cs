/*
 * Serves the sales position report over HTTP: search-type options, monthly targets, a paged table,
 * row details, chart data and an Excel export. Each action passes its request unchanged to one
 * shared GerPosicaoVendasRelatorioModulo and returns the result with 200. Every endpoint except
 * the Excel one turns an exception into the status and body built by
 * ExceptionManager.RetornaMensagemDeErro, and uses 500 when that result has no status. The Excel
 * export instead answers with a fixed 400 and the user messages taken from the Utils.Conexao
 * singleton.
 */
using MelveLin.Application.Gerencial;
using MelveLin.Geral;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.AutoShop.Gerencial
{
    public partial class GerPosicaoVendasRelatorioController
    {
        /// <summary>
        /// The field initializer creates one module per controller instance, and every action in
        /// this part of the class goes through it.
        /// </summary>
        private readonly GerPosicaoVendasRelatorioModulo modulo = new GerPosicaoVendasRelatorioModulo();

        /// <summary>
        /// Obtem a lista de dados para preencher o selet de tipo de pesquisa.
        /// </summary>
        [HttpGet]
        [Route("ObterTiposPesquisa")]
        [ProducesResponseType(typeof(IEnumerable<Utils.Model.ListaSelectModel>), 200)]
        [ProducesResponseType(typeof(ExceptionManager.BeltaroExceptionModel), 500)]
        public ActionResult<IEnumerable<Utils.Model.ListaSelectModel>> ObterTiposPesquisa()
        {
            // Only the module call is inside the try, so only its failures reach the error mapping
            // below.
            try
            {
                return Ok(modulo.ObterTiposPesquisa());
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // StatusCode on the returned ObjectResult may be null, and 500 is used in that
                // case. For example, a result with no status and body X is sent as 500 with body
                // X.
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// Obter a lista de metas salvas no mês/ano/complemento informado.
        /// </summary>
        [HttpPost]
        [Route("ObterMetaMes")]
        [ProducesResponseType(typeof(DTO.Models.Gerencial.GerPosicaoVendasMetaMes), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(ExceptionManager.BeltaroExceptionModel), 500)]
        public ActionResult<DTO.Models.Gerencial.GerPosicaoVendasMetaMes> ObtemMetaDoMes(DTO.Models.Gerencial.GerPosicaoVendasRelatorioRequest request)
        {
            try
            {
                // The route is ObterMetaMes while the method is ObtemMetaDoMes. Clients call the
                // route, so renaming the method does not change the URL.
                return Ok(modulo.ObterMetaMes(request));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// Obter a lista de dados da tabela de Posição de Vendas.
        /// </summary>
        [HttpPost]
        [Route("ObterDadosPosicaoVendas")]
        [ProducesResponseType(typeof(Utils.Model.SQLPaginacaoResultado<DTO.Models.Gerencial.GerPosicaoVendasDetalhesRelatorioResponse>), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(ExceptionManager.BeltaroExceptionModel), 500)]
        public ActionResult<Utils.Model.SQLPaginacaoResultado<DTO.Models.Gerencial.GerPosicaoVendasDetalhesRelatorioResponse>> DadosPaginadoRelatorioPosicaoVendas(Utils.Model.SQLPaginacaoRequest<Utils.Model.SQLPaginacaoFiltroModel, DTO.Models.Gerencial.GerPosicaoVendasRelatorioRequest> dados)
        {
            try
            {
                // The request pairs paging and filter settings with the report filter. The module
                // returns one page plus paging data, wrapped in SQLPaginacaoResultado.
                return Ok(modulo.ObterDadosRelatorio(dados));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// Obter os detalhes da posição de vendas.
        /// </summary>
        [HttpPost]
        [Route("ObterDetalhesPosicaoVendas")]
        [ProducesResponseType(typeof(DTO.Models.Gerencial.GerPosicaoVendasDetalhesRelatorioResponse), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(ExceptionManager.BeltaroExceptionModel), 500)]
        public ActionResult<DTO.Models.Gerencial.GerPosicaoVendasDetalhesRelatorioResponse> DetalhesRelatorioPosicaoVendas(DTO.Models.Gerencial.GerPosicaoVendasDetalhesRequest dados)
        {
            try
            {
                // Unlike the other report actions, this one takes its own request type and returns
                // a single detail item rather than a list.
                return Ok(modulo.ObterDetalhesRelatorio(dados));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        [HttpPost]
        [Route("ObterDadosGrafico")]
        [ProducesResponseType(typeof(List<DTO.Models.Gerencial.GerPosicaoVendasDetalhesRelatorioResponse>), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(ExceptionManager.BeltaroExceptionModel), 500)]
        public ActionResult<List<DTO.Models.Gerencial.GerPosicaoVendasDetalhesRelatorioResponse>> DadosGraficoPosicaoVendas(DTO.Models.Gerencial.GerPosicaoVendasRelatorioRequest dados)
        {
            try
            {
                // Uses the same filter type as the paged table, but the module's list is returned
                // as is, with no paging wrapper.
                return Ok(modulo.ObterDadosGrafico(dados));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// Obter o relatorio de Posição de Vendas em excel.
        /// </summary>
        [HttpPost]
        [Route("ObterRelatorioExcel")]
        [ProducesResponseType(typeof(Utils.Excel.RetornaPlanilhaExcel), 200)]
        [ProducesResponseType(typeof(ExceptionManager.BeltaroExceptionModel), 500)]
        public ActionResult<Utils.Excel.RetornaPlanilhaExcel> RelatorioPosicaoVendasExcel(DTO.Models.Gerencial.GerPosicaoVendasRelatorioRequest request)
        {
            try
            {
                // The spreadsheet wrapper from the module is sent as a 200 object response, not as
                // a file result.
                return Ok(modulo.ObterDadosRelatorioGerarExcel(request));
            }
            catch (Exception ex)
            {
                // Unlike the other actions, errors here skip ExceptionManager. The messages come
                // from the Utils.Conexao singleton and the status is always 400.
                var listaMensagem = Utils.Conexao.GetInstance().RetornaMensagemUsuario(ex);
                return StatusCode(400, listaMensagem);
            }
        }
    }
}
