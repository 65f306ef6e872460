/*
 * Serves the HTTP endpoints for the summary of FI vehicles sold: the filtered listing, the lookup
 * selections used by its filters (company and dealer, seller, revenues and expenses, return type,
 * department), the screen parameters and a PDF report. Each action hands its request straight to a
 * module or a static lookup method and returns that result. Every action catches any exception and
 * turns it into a response through ExceptionManager.RetornaMensagemDeErro, so errors never escape
 * the controller unhandled. Four of the actions share the module held in the field; the others
 * build or call their own helpers.
 */
using System;
using System.Collections.Generic;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Faturamento.Modulo;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System.Net.Mime;

namespace MelveLin.Controllers.Veiculos.ConsultasRelatorios
{
    [Route("Veiculos/ConsultasRelatorios/ResumoVeiVendidosFI")]
    [ApiController]
    public class ResumoVeiVendidosFIController : ControllerBase
    {
        /// <summary>
        /// Created together with the controller; ASP.NET Core makes a controller per request by
        /// default, so this module instance is not shared between requests. ListarResumoVeiculos,
        /// SelRegistroReceitasDespesasFI, ObterParamTela and GerarRelatorio all use it.
        /// </summary>
        private readonly Veiculo.Modulo.ResumoVeiVendidosFIModulo modulo = new Veiculo.Modulo.ResumoVeiVendidosFIModulo();
        
        /// <summary>
        /// Método para listar os veículos FI vendidos de acordo com os filtros
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>	
        [HttpPost("ListarResumoVeiculos")]
        [ProducesResponseType(typeof(List<ResumoVeiVendidosFIFiltrosResponseModel>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<ResumoVeiVendidosFIFiltrosResponseModel>> ListarResumoVeiculos(ResumoVeiVendidosFIFiltroRequestModel request)
        {
            try
            {
                // The list is wrapped in Ok, so a successful call always answers 200, even when
                // the list is empty.
                return Ok(modulo.ListarResumoVeiculos(request));
            }
            catch (Exception e)
            {
                // RetornaMensagemDeErro builds an ObjectResult from the exception; its status code
                // and body are copied into a new response below.
                ObjectResult response = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                // StatusCode on an ObjectResult is nullable, so GetValueOrDefault(500) falls back
                // to 500 when none was set. For example, a result carrying 412 reaches the client
                // as 412 with the same body, while one carrying null becomes 500.
                return StatusCode(response.StatusCode.GetValueOrDefault(500), response.Value);
            }
        }

        /// <summary>
        /// Método para retornar o Sel Registro de Busca de Empresa Revenda do Usuário
        /// </summary>
        /// <param name="filtro"></param>
        /// <returns></returns>
        [HttpPost("SelRegistroEmpresaRevenda")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelRegistroEmpresaRevenda(SelRegistroEmpresaRevendaUsuarioRequest filtro)
        {
            try
            {
                // The arguments after the filter are fixed in this action, so a client can change
                // only the filter, not how the lookup runs.
                return new GerRevendaModulo().SelRegistroBuscaEmpresaRevendaUsuario(filtro, 93400, true, 1);
            }
            catch (Exception e)
            {
                ObjectResult response = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(response.StatusCode.GetValueOrDefault(500), response.Value);
            }
        }

        /// <summary>
        /// Método para retorno do Sel Registro da seleção do Vendedor
        /// </summary>
        /// <param name="filtro"></param>
        /// <returns></returns>
        [HttpPost("SelRegistroVendedor")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelRegistroVendedor(SelRegistroVendedorFiltroRequest filtro)
        {
            try
            {
                // Returned without Ok; the SelRegistro converts implicitly to ActionResult and is
                // still sent with status 200.
                return new FatVendedorModulo().SelRegistroVendedorFiltro(filtro, true);
            }
            catch (Exception e)
            {
                ObjectResult response = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(response.StatusCode.GetValueOrDefault(500), response.Value);
            }
        }

        /// <summary>
        /// Método para retorno do Sel Registro da seleção das Receitas/Despesas no filtro
        /// </summary>
        /// <param name="filtro"></param>
        /// <returns></returns>
        [HttpPost("SelRegistroReceitasDespesasFI")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelRegistroReceitasDespesasFI(SelRegistroReceitasDespesasFIModel filtro)
        {
            try
            {
                // Uses the shared module with the fixed values 0 and true, so clients cannot
                // change either value.
                return modulo.SelRegistroReceitasDespesasFI(filtro, 0, true);
            }
            catch (Exception e)
            {
                ObjectResult response = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(response.StatusCode.GetValueOrDefault(500), response.Value);
            }
        }

        /// <summary>
        /// Método para retorno do Sel Registro da seleção do Tipo Retorno
        /// </summary>
        /// <param name="filtro"></param>
        /// <returns></returns>
        [HttpPost("SelRegistroTipoRetorno")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelRegistroTipoRetorno([FromBody] TipoRetornoSelRegistroRequestModel filtro)
        {
            try
            {
                // Builds a fresh TipoRetornoModulo for each call; the filter must come in the
                // request body, as [FromBody] states.
                return new Modulos.Veiculos.TipoRetornoModulo().SelRegistroTipoRetorno(filtro, 0, true);
            }
            catch (Exception e)
            {
                ObjectResult response = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(response.StatusCode.GetValueOrDefault(500), response.Value);
            }
        }

        /// <summary>
        /// Método para retorno do Sel Registro da seleção do Departamento
        /// </summary>
        /// <param name="filtro"></param>
        /// <returns></returns>
        [HttpPost("SelRegistroDepartamento")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelRegistroDepartamento([FromBody] GerDepartamentoModuloSelRegistro filtro)
        {
            try
            {
                // Whatever MutiplaEscolha value the client sent is overwritten with false before
                // the lookup runs. A null body makes this line throw, and the catch below then
                // turns that exception into an error response.
                filtro.MutiplaEscolha = false;
                // A static call, so no module instance is needed; the 1 is passed unchanged on
                // every request.
                return GerDepartamentoModulo.SelRegistroGerDepartamentoModulo(filtro, 1);
            }
            catch (Exception e)
            {
                ObjectResult response = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(response.StatusCode.GetValueOrDefault(500), response.Value);
            }
        }

        /// <summary>
        /// Método para retornar os parâmetros da tela de Resumo de Veículos Vendidos FI
        /// </summary>
        /// <returns></returns>
        [HttpGet("ObterParamTela")]
        [ProducesResponseType(typeof(ResumoVeiVendidosFITelaParamResponseModel), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<ResumoVeiVendidosFITelaParamResponseModel> ObterParamTela(int usuario)
        {
            try
            {
                // Only the user id is read from the query string; any missing value binds to 0
                // before reaching the module.
                return Ok(modulo.ObterParametrosTela(usuario));
            }
            catch (Exception e)
            {
                ObjectResult response = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(response.StatusCode.GetValueOrDefault(500), response.Value);
            }
        }
        
        /// <summary>
        /// Método para gerar o relatorio mt074_405 Resumo Veículos Vendidos FI
        /// </summary>
        /// <returns></returns>
        [HttpPost("GerarRelatorio")]
        [ProducesResponseType(typeof(byte[]), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<byte[]> GerarRelatorio(RelatorioResumoVeiVendidosFIRequestModel request)
        {
            try
            {
                // The module builds the whole report in memory; any failure here skips the header
                // below and goes to the catch.
                byte[] arquivo = modulo.GerarRelatorio(request);

                // Inline set to true makes ToString produce an inline disposition, so browsers
                // tend to show the PDF rather than save it; the file name is still offered for
                // saving.
                ContentDisposition contentDisposition = new ContentDisposition
                {
                    FileName = "Resumo Veículos Vendidos FI",
                    Inline = true
                };

                // File is given no download name, since one would make it replace this header
                // with an attachment disposition.
                Response.Headers.Add("Content-Disposition", contentDisposition.ToString());

                // Sent as application/pdf with no file name argument, so the inline header set
                // above is kept on the response.
                return File(arquivo, "application/pdf");
            }
            catch (Exception e)
            {
                // Errors from report generation go through the same mapping as the other actions.
                // A status code already set on the result, such as the declared 412, is kept;
                // otherwise the response is 500.
                ObjectResult response = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

                return StatusCode(response.StatusCode.GetValueOrDefault(500), response.Value);
            }
        }
    }
}
