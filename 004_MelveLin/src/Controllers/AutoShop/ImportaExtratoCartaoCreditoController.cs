/*
 * Serves the HTTP endpoints under Autoshop/ImportaExtratoCartaoCredito that drive a credit card
 * statement import. The lookup actions fetch filiais, administradoras, grupos, transações,
 * origens, bancos and import parameters. The import actions start an import into a grid model,
 * recalculate that grid, process it, export records as a text file and render a PDF report. Every
 * action passes its input to a module and returns the result with 200. Any exception is turned
 * into a status code and body by ExceptionManager.RetornaMensagemDeErro.
 */
using MelveLin.Application.Financeiro.Modulo;
using MelveLin.DTO.Models.Financeiro;
using MelveLin.DTO.Models.Financeiro.ImportacaoPagamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.ExceptionManager;
using MelveLin.Financeiro.Modulo;
using MelveLin.Financeiro.Modulos;
using MelveLin.Financeiro.Compartilhado.Modulos;
using MelveLin.Geral.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Utils.Model;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Hosting;
using System;
using System.Collections.Generic;
using System.Net.Mime;

namespace MelveLin.Controllers.AutoShop
{
    /// <summary>
    /// Each action appends its own segment to this base route. With [ApiController], complex
    /// parameters are read from the JSON body unless marked otherwise, and invalid models are
    /// answered with 400 before the action runs.
    /// </summary>
    [Route("Autoshop/ImportaExtratoCartaoCredito")]
    [ApiController]
    public class ImportaExtratoCartaoCreditoController : ControllerBase
    {
        /// <summary>
        /// Created once for each controller instance. IniciaImportacao, Recalcula and Processar
        /// share it. ExportaArquivo and BuscaTitulo call static methods through the fully qualified
        /// Application type name, so they do not touch this field.
        /// </summary>
        private readonly ImportaCartaoCreditoModulo ModuloImpCre = new ImportaCartaoCreditoModulo();

        /// <summary>
        /// Realiza busca de filiais, paginado
        /// </summary>
        /// <param name="request">Filtros da paginação</param>
        /// <returns>Retorna uma lista de filiais</returns>
        [Route("ObterEmpresaRevendaPaginado")]
        [ProducesResponseType(200, Type = typeof(SQLPaginacaoResultado<FiliaisPaginadoResultado>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost]
        public ActionResult<SQLPaginacaoResultado<FiliaisPaginadoResultado>> ObterEmpresaRevendaPaginado(SQLPaginacaoRequest<FiliaisPaginadoFiltro, FiliaisPaginadoDadosAdicionais> request)
        {
            // Every action in this controller repeats this try/catch shape, so a failing module
            // never escapes as an unhandled exception.
            try
            {
                // A fresh GerRevendaModulo is created for each call, so nothing from one request
                // is kept for the next.
                var result = new GerRevendaModulo().ObterFiliaisAllPaginado(request);
                return Ok(result);
            }
            catch (Exception ex)
            {
                // The helper turns the exception into a status code and a response body.
                var error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // If the helper supplies no status code, the response falls back to 500, which
                // matches the declared error response type.
                return StatusCode(error.StatusCode ?? 500, error.Value);
            }

        }

        /// <summary>
        /// Retorna informações da administradora
        /// </summary>
        /// <param name="request">Informacoes da administradora</param>
        /// <returns>Informacoes da administradora</returns>
        [Route("ObterAdministradoraPaginado")]
        [ProducesResponseType(200, Type = typeof(SQLPaginacaoResultado<ObterAdministradoraPaginadoResult>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost]
        public ActionResult<SQLPaginacaoResultado<ObterAdministradoraPaginadoResult>> ObterAdministradoraPaginado(SQLPaginacaoRequest<ObterAdministradoraFilterRequestModel, FiltroSelRegistroAdministradoraModel> request)
        {
            try
            {
                // Administradoras are looked up through FinBancoModulo. The second generic
                // argument of the request is FiltroSelRegistroAdministradoraModel, while the
                // grupos and transações lookups use FiltroSelRegistrosModel.
                var resultado = new FinBancoModulo().SelecionaAdministradora(request);

                return Ok(resultado);
            }
            catch (Exception ex)
            {
                // Same error mapping as the other actions: the status comes from the helper, or
                // 500 if it gives none.
                var error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(error.StatusCode ?? 500, error.Value);
            }
        }

        /// <summary>
        /// Retorna informações de Grupos
        /// </summary>
        /// <param name="request">Grupos do cartão de crédito</param>
        /// <returns>Informações do Grupo</returns>
        [Route("ObterGruposPaginado")]
        [ProducesResponseType(200, Type = typeof(SQLPaginacaoResultado<ObterGruposPaginadoResult>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost]
        public ActionResult<SQLPaginacaoResultado<ObterGruposPaginadoResult>> ObterGruposPaginado(SQLPaginacaoRequest<ObterGruposFilterRequestModel, FiltroSelRegistrosModel> request)
        {
            try
            {
                // A per-call FinGrupoModulo handles the paging and filtering. The controller only
                // relays the result.
                var resultado = new FinGrupoModulo().SelecionaGrupos(request);

                return Ok(resultado);
            }
            catch (Exception ex)
            {
                // Exceptions from the grupos lookup are mapped the same way as everywhere else in
                // this controller.
                var error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(error.StatusCode ?? 500, error.Value);
            }
        }

        /// <summary>
        /// Retorna informações de Transações
        /// </summary>
        /// <param name="request">Transações do cartão de crédito</param>
        /// <returns>Informações da Transação</returns>
        [Route("ObterTransacaoPaginado")]
        [ProducesResponseType(200, Type = typeof(SQLPaginacaoResultado<ObterTransacaoPaginadoResult>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost]
        public ActionResult<SQLPaginacaoResultado<ObterTransacaoPaginadoResult>> ObterTransacaoPaginado(SQLPaginacaoRequest<ObterTransacaoFilterRequestModel, FiltroSelRegistrosModel> request)
        {
            try
            {
                // Transações come from a new FinTransacaoModulo on each request, with the same
                // paginated request and result shape as the other lookups.
                var resultado = new FinTransacaoModulo().SelecionaTransacao(request);

                return Ok(resultado);
            }
            catch (Exception ex)
            {
                // Failures are turned into a status code and body, with 500 when none is given.
                var error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(error.StatusCode ?? 500, error.Value);
            }
        }

        /// <summary>
        /// Busca os arquivos e retorna em texto
        /// </summary>
        /// <param name="request">Modelo da importação</param>
        /// <returns>Modelo com os arquivos convertidos</returns>
        [Route("IniciaImportacao")]
        [ProducesResponseType(200, Type = typeof(ObterGridModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost]
        public ActionResult<ObterGridModel> IniciaImportacao([FromForm] InicialImportacaoRequest request)
        {
            // IniciaImportacao is the first step of the import flow. It returns the ObterGridModel
            // that Recalcula later receives inside its request.
            try
            {
                // [FromForm] overrides the body inference of [ApiController], so this request
                // arrives as form fields, which can be multipart, rather than JSON.
                var resultado = ModuloImpCre.ObterInicialImportacao(request);
                return Ok(resultado);
            }
            catch (Exception ex)
            {
                // Errors from starting the import use the shared mapping.
                var error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(error.StatusCode ?? 500, error.Value);
            }
        }

        /// <summary>
        /// Exporta o arquivo
        /// </summary>
        /// <param name="usuario">Código do usuario</param>
        /// <param name="request">Record a ser exportado</param>
        /// <returns>Arquivo</returns>
        [Route("ExportaArquivo/{usuario}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost]
        public ActionResult ExportaArquivo(int usuario, List<CartoesCreditoModel> request)
        {
            // The usuario route value is used only to build the download file name. It is not
            // passed to the export.
            try
            {
                // A static call: the list of records is converted into the file content without
                // using the ModuloImpCre instance.
                var resultado = MelveLin.Application.Financeiro.Modulo.ImportaCartaoCreditoModulo.ExportaArquivo(request);

                // The name is the current local date as eight digits (ddMMyyyy) with the user code
                // appended directly and no separator. For example, usuario 42 gives the eight date
                // digits followed by "42.txt".
                var cd = new ContentDisposition
                {
                    FileName = $"{DateTime.Now.ToString("ddMMyyyy")}{usuario}.txt",
                    Inline = true, // false = prompt the user for downloading;  true = browser to try to show the file inline
                };
                // The header is set by hand because File is called without a download name, so it
                // would not write Content-Disposition itself.
                Response.Headers.Add("Content-Disposition", cd.ToString());
                // nosniff tells browsers to keep to the declared content type instead of guessing
                // one from the bytes.
                Response.Headers.Add("X-Content-Type-Options", "nosniff");

                // The export result is sent as the body with the content type application/text.
                return File(resultado, "application/text");

            }
            catch (Exception ex)
            {
                // An export failure returns the mapped error instead of a partial file.
                var error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(error.StatusCode ?? 500, error.Value);
            }
        }

        /// <summary>
        /// Recalcula os valores
        /// </summary>
        /// <param name="request">Informações do RecalculaRequest</param>
        /// <returns>Grid recalculado</returns>
        [Route("Recalcula")]
        [ProducesResponseType(200, Type = typeof(ObterGridModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost]
        public ActionResult<ObterGridModel> Recalcula(RecalculaRequest request)
        {
            // Recalcula is called with a grid already built by the import. It recomputes the
            // values without reading the files again.
            try
            {
                // Only the settings that Recalcula needs are copied into a new
                // InicialImportacaoRequest, and every other property keeps its default. The
                // request field ValorDifPagamentoDesconto maps to ValDifPagamentoDesconto here.
                var inicial = new InicialImportacaoRequest
                {
                    ConsiderarAntecipacao = request.ConsiderarAntecipacao,
                    DifPagamentoDesconto = request.DifPagamentoDesconto,
                    Layout = request.Layout,
                    ValDifPagamentoDesconto = request.ValorDifPagamentoDesconto,
                    SomenteCredito = request.SomenteCredito
                };

                // The grid, the rebuilt settings and the discount, surcharge and zeroing options
                // go to the shared module. The last argument is always the literal "btnRecalcula"
                // for this endpoint.
                var result = ModuloImpCre.Recalcula(request.ObterGridModel, inicial, request.ConsApenasDescInf, request.ValDesconto, request.ValAcrescimo, request.Zerar, "btnRecalcula");

                return Ok(result);
            }
            catch (Exception ex)
            {
                // Recalculation errors use the same status mapping as the other actions.
                var error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(error.StatusCode ?? 500, error.Value);
            }
        }

        /// <summary>
        /// Processa os valores
        /// </summary>
        /// <param name="request">Informações do processamento</param>
        /// <returns>Informações processadas</returns>
        [Route("Processar")]
        [ProducesResponseType(200, Type = typeof(ProcessarRequest))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost]
        public ActionResult<ProcessarRequest> Processar(ProcessarRequest request)
        {
            try
            {
                // Processar returns the same model type it receives, as declared in the
                // ProducesResponseType attribute.
                var result = ModuloImpCre.Processar(request);
                
                return Ok(result);
            }
            catch (Exception ex)
            {
                // Processing failures return the mapped status, or 500.
                var error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(error.StatusCode ?? 500, error.Value);
            }
        }

        /// <summary>
        /// Retorna os parâmetros de importação do cartão de crédito
        /// </summary>
        /// <param name="Empresa">Empresa</param>
        /// <param name="Revenda">Revenda</param>
        /// <returns>Informacoes do FinParametroImportaCartaoCredito</returns>
        [Route("ObterFinParametro/{Empresa}/{Revenda}")]
        [ProducesResponseType(200, Type = typeof(FinParametroImportaCartaoCreditoModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpGet]
        public ActionResult<FinParametroImportaCartaoCreditoModel> ObterFinParametro(int empresa, int revenda)
        {
            // This is the only GET action. Empresa and Revenda come from the URL, and route values
            // bind to the lowercase parameters because matching ignores case.
            try
            {
                // Looks up the import parameters for one empresa and revenda pair with a new
                // FinParametroModulo.
                var resultado = new FinParametroModulo().ObterFinParametroImportaCartaoCredito(empresa, revenda);
                return Ok(resultado);

            }
            catch (Exception ex)
            {
                // A failed parameter lookup returns the mapped error.
                var error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(error.StatusCode ?? 500, error.Value);
            }
        }

        /// <summary>
        /// Retorna o título das origens dos registros
        /// </summary>
        /// <param name="request">Filtros da paginação</param>
        /// <returns>Retorna as origens dos registros</returns>
        [Route("ObterOrigemPaginado")]
        [ProducesResponseType(200, Type = typeof(SQLPaginacaoResultado<SelRegistroFinOrigemResult>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost]        
        public ActionResult<SQLPaginacaoResultado<SelRegistroFinOrigemResult>> ObterOrigemPaginado(SQLPaginacaoRequest<SelRegistroFinOrigemFiltro, SQLPaginacaoDadosAdicionaisModel> request)
        {
            try
            {
                // Origens are paged with SQLPaginacaoDadosAdicionaisModel as the extra-data type,
                // unlike the other lookups, which use their own filter models.
                var filiais = new FinOrigemModulo().SelRegistroFinOrigemRefBCPaginado(request);
                
                return Ok(filiais);
            }
            catch (Exception ex)
            {
                // Origem lookup errors follow the shared mapping.
                var error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(error.StatusCode ?? 500, error.Value);
            }
        }

        /// <summary>
        /// Busca os titulos passados na lista
        /// </summary>
        /// <param name="request">Lista de titulos</param>
        /// <returns>Uma lista com os titulos</returns>
        [Route("BuscaTitulo")]
        [ProducesResponseType(200, Type = typeof(List<BuscaTitulosResponse>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost]
        public ActionResult<List<BuscaTitulosResponse>> BuscaTitulo(BuscaTitulosRequest request)
        {
            try
            {
                // Another static call on the Application ImportaCartaoCreditoModulo. The títulos
                // listed in the request are searched without the instance field.
                var result = Application.Financeiro.Modulo.ImportaCartaoCreditoModulo.BuscaTitulos(request);
                
                return Ok(result);
               
            }
            catch (Exception ex)
            {
                // A failed título search returns the mapped status and body.
                var error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(error.StatusCode ?? 500, error.Value);
            }
        }

        /// <summary>
        /// Retorna informação do Banco
        /// </summary>
        /// <param name="request">Informações do banco</param>
        /// <returns>Informações do Banco</returns>
        [Route("Banco")]
        [ProducesResponseType(200, Type = typeof(List<ObterBancoModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost]
        public ActionResult<List<ObterBancoModel>> Obterbanco(ObterBancoRequest request)
        {
            try
            {
                // Only the Filiais and Banco values of the request are passed on. Any other
                // request fields do not reach the banco lookup.
                var resultado = new FinBancoModulo().ObterBanco(request.Filiais, request.Banco);

                return Ok(resultado);
            }
            catch (Exception ex)
            {
                // Banco lookup errors use the same mapping.
                var error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(error.StatusCode ?? 500, error.Value);
            }
        }

        /// <summary>
        /// Retorna o caminho do Relatório log do extrato do cartao de credito
        /// </summary>
        /// <param name="request">Parametros de entrada</param>
        /// <returns>Modelo RelatorioImportacaoExtratoCartaoCredito</returns>
        [HttpPost]
        [Route("RelatorioImportacaoExtratoCartaoCredito")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult RelatorioImportacaoExtratoCartaoCredito(ObterRelatorioRequest request)
        {
            // The report is built entirely from the request and returned as a PDF stream or array,
            // not as a path.
            try
            {
                // A new RelatorioImportacaoExtratoCartaoCreditoModulo generates the report content
                // for each call.
                var resultado = new RelatorioImportacaoExtratoCartaoCreditoModulo().GeraRelatorio(request);

                // Unlike the text export, the PDF name is fixed, so every report downloads under
                // the same file name.
                var cd = new ContentDisposition
                {
                    FileName = "importacaoExtratoCartaoCredito.pdf",
                    Inline = true, // false = prompt the user for downloading;  true = browser to try to show the file inline
                };
                // Written by hand for the same reason as in ExportaArquivo: File is given no
                // download name.
                Response.Headers.Add("Content-Disposition", cd.ToString());
                Response.Headers.Add("X-Content-Type-Options", "nosniff");

                // The content type application/pdf lets the browser show the report inline, as the
                // Inline flag asks.
                return File(resultado, "application/pdf");
            }
            catch (Exception ex)
            {
                // A report failure returns the mapped error instead of the PDF.
                var error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(error.StatusCode ?? 500, error.Value);
            }
        }
    }
}
