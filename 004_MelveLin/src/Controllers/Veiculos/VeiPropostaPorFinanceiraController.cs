/*
 * Serves the proposals-by-finance-company screen: one endpoint sets which filter inputs are
 * enabled for a user, one runs the main query, four return the same filters summarised by
 * salesperson, cash register, finance company or department, six fill the filter pickers, and two
 * build PDF reports. Each action hands its bound input to a module and returns the result. Any
 * exception goes through ExceptionManager.RetornaMensagemDeErro, whose status code and value
 * become the error response. The three module fields are created with the controller, which
 * ASP.NET Core builds anew for each request by default, so no module state is shared between
 * requests.
 */
using System;
using MelveLin.DTO.Models.Venda.Proposta;
using System.Collections.Generic;
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Financeiro.Cadastros;
using MelveLin.Veiculo.Modulo;
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Mvc;
using MelveLin.Geral.Modulos;
using MelveLin.Veiculo;
using MelveLin.Faturamento.Modulo;
using MelveLin.Financeiro.Modulo;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Fabrica.RENNOTIA;

namespace MelveLin.Controllers.Veiculos
{
    /// <summary>
    /// The [controller] token is replaced by the class name without its Controller suffix, so every
    /// action lives under Veiculos/PropostaPorFinanceira/VeiPropostaPorFinanceira/. Because of
    /// [ApiController], complex parameters bind from the JSON body and simple ones such as strings
    /// bind from the query string.
    /// </summary>
    [Route("Veiculos/PropostaPorFinanceira/[controller]")]
    [ApiController]
    public class VeiPropostaPorFinanceiraController : ControllerBase
    {
        /// <summary>
        /// Shared by the filter-enabling action, the main query and the four grouped summaries. The
        /// two PDF endpoints use their own report modules below.
        /// </summary>
        VeiPropostaModulo modulo = new VeiPropostaModulo();
        /// <summary>
        /// Used only by GeraRelatorioPropostaPorFinanceira to build the full report.
        /// </summary>
        RelatorioPropostaPorFinanceiraModulo moduloRelatorioGeral = new RelatorioPropostaPorFinanceiraModulo();
        /// <summary>
        /// Used only by RelatorioResumoPropostaPorTipo, which passes the chosen summary kind along
        /// with the filters.
        /// </summary>
        RelatorioResumosPropostaPorFinanceiraModulo moduloRelatorioResumos = new RelatorioResumosPropostaPorFinanceiraModulo();
        /// <summary>   
        /// Habilitar os inputs filtros de tela de consulta de Proposta Por Financeira
        /// </summary>
        /// <param name="Usuario">Usuário para o qual os filtros são habilitados</param>
        [AcceptVerbs("GET")]
        [Route("habilitarInputsPropostaPorFinanceira/{Usuario}")]
        [ProducesResponseType(typeof(InputsPropostaFinanceiraModel), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<InputsPropostaFinanceiraModel> habilitarInputsPropostaPorFinanceira(int Usuario)
        {
            // Usuario comes from the route segment. A value that does not bind as int fails model
            // validation, and [ApiController] then answers 400 before this body runs.
            try
            {
                return Ok(modulo.habilitarInputsPropostaPorFinanceira(Usuario));
            }
            catch (Exception exception)
            {
                // Every action ends with this same pair of lines. RetornaMensagemDeErro turns the
                // exception into an ObjectResult, and its Value becomes the response body.
                ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                // A null StatusCode from the error result falls back to 500, so an unmapped
                // exception still returns a server error rather than success.
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// Aplica os filtros da página de Proposta para a tabela de Consulta
        /// </summary>
        /// <param name="parametros"> Propostas filtradas por data, departamento, revenda, vendedor, caixa e status </param>
        [AcceptVerbs("POST")]
        [Route("ConsultaPrincipalPropostaPorFinanceira")]
        [ProducesResponseType(typeof(List<ConsultaPropostaPorFinanceiraResult>), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<ConsultaPropostaPorFinanceiraResult>> ConsultaPropostaPorFinanceira(ParametrosConsultaPropostaPorFinanceira parametros)
        {
            // The try path can only return 200, so the declared 412 response can come only from
            // the catch branch, through the status code of the error result.
            try
            {
                // The filter object arrives in the request body. Its list result is serialised
                // as-is, and an empty list is still a 200.
                return Ok(modulo.ConsultaPropostaPorFinanceira(parametros));
            }
            catch (Exception exception)
            {
                ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>   
        /// Carrega a tabela de consulta da tela principal de Proposta Por Financeira agrupadas por Vendedor
        /// </summary>     
        [AcceptVerbs("POST")]
        [Route("ConsultaResumoDeVendedorEmPropostaPorFinanceira")]
        [ProducesResponseType(typeof(List<ConsultaPropostaPorFinanceiraResult>), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<ConsultaPropostaPorFinanceiraResult>> ConsultaResumoDeVendedorEmPropostaPorFinanceira(ParametrosConsultaPropostaPorFinanceira parametros)
        {
            try
            {
                // Takes the same filter type as the main query, so the client can send one filter
                // object to the main endpoint and to each of the four summary endpoints.
                return Ok(modulo.ConsultaResumoDeVendedorEmPropostaPorFinanceira(parametros));
            }
            catch (Exception exception)
            {
                ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>   
        /// Carrega a tabela de consulta da tela principal de Proposta Por Financeira agrupadas por Caixa
        /// </summary> 
        [AcceptVerbs("POST")]
        [Route("ConsultaResumoDeCaixaEmPropostaPorFinanceira")]
        [ProducesResponseType(typeof(List<ConsultaPropostaPorFinanceiraResult>), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<ConsultaPropostaPorFinanceiraResult>> ConsultaResumoDeCaixaEmPropostaPorFinanceira(ParametrosConsultaPropostaPorFinanceira parametros)
        {
            try
            {
                return Ok(modulo.ConsultaResumoDeCaixaEmPropostaPorFinanceira(parametros));
            }
            catch (Exception exception)
            {
                ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>   
        /// Carrega a tabela de consulta da tela principal de Proposta Por Financeira agrupadas por Financeira
        /// </summary> 
        [AcceptVerbs("POST")]
        [Route("ConsultaResumoDeFinanceiraEmPropostaPorFinanceira")]
        [ProducesResponseType(typeof(List<ConsultaPropostaPorFinanceiraResult>), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<ConsultaPropostaPorFinanceiraResult>> ConsultaResumoDeFinanceiraEmPropostaPorFinanceira(ParametrosConsultaPropostaPorFinanceira parametros)
        {
            try
            {
                return Ok(modulo.ConsultaResumoDeFinanceiraEmPropostaPorFinanceira(parametros));
            }
            catch (Exception exception)
            {
                ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>   
        /// Carrega a tabela de consulta da tela principal de Proposta Por Financeira agrupadas por Departamento
        /// </summary> 
        [AcceptVerbs("POST")]
        [Route("ConsultaResumoDeDepartamentosEmPropostaPorFinanceira")]
        [ProducesResponseType(typeof(List<ConsultaPropostaPorFinanceiraResult>), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<ConsultaPropostaPorFinanceiraResult>> ConsultaResumoDeDepartamentosEmPropostaPorFinanceira(ParametrosConsultaPropostaPorFinanceira parametros)
        {
            try
            {
                return Ok(modulo.ConsultaResumoDeDepartamentosEmPropostaPorFinanceira(parametros));
            }
            catch (Exception exception)
            {
                ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>   
        /// Métodos para trazer os inputs filtros de tela
        /// </summary> 
        [AcceptVerbs("POST")]
        [Route("SelRegistroRevendaFiltro")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelecionarRevendaFiltro(GerRevendaModulo pFiltro)
        {
            try
            {
                // A fresh module is built from the Empresa and Revenda of the bound body, and that
                // same body object is then passed as the filter.
                GerRevendaModulo objFiltro = new GerRevendaModulo(pFiltro.Empresa, pFiltro.Revenda);
                // The SelRegistro is returned without Ok(). The implicit conversion of
                // ActionResult<T> from T still produces a 200 with the object as body.
                return objFiltro.SelRegistroGerRevenda(pFiltro, 12, true);
            }
            catch (Exception exception)
            {
                ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }
       
        [AcceptVerbs("POST")]
        [Route("SelRegistroDepartamentoFiltro")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelRegistroDepartamentoFiltro(GerDepartamentoModuloSelRegistro pFiltro)
        {
            try
            {
                // Static call. The numeric argument is passed through as given, and whatever the
                // module returns is wrapped in a 200.
                var departamento = GerDepartamentoModulo.SelRegistroGerDepartamentoModulo(pFiltro, 9);

                return Ok(departamento);
            }
            catch (Exception exception)
            {
                ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("SelRegistroVendedorFiltro")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelRegistroVendedorComDepartamento(FatVendedorSelRegistroComDepartamento pFiltro)
        {
            try
            {
                // The whole bound filter goes to the vendor module's static lookup, which, going
                // by its name and argument type, also takes department into account.
                var vendedor = FatVendedorModulo.SelRegistroVendedorComDepartamento(pFiltro);

                return Ok(vendedor);
            }
            catch (Exception exception)
            {
                ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("SelRegistroFinanceiraFiltro")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelRegistroFinanceira(string selecionados)
        {
            // selecionados is a simple string, so it is read from the query string, not the body,
            // even though the verb is POST.
            try
            {
                SelRegistro resultado = FatFinanceiraModulo.SelRegistroFinanceira(selecionados, true);
                // execute is called here, after the lookup is built and before serialisation, so
                // whatever it loads is in place before the response is written.
                resultado.execute();
                return resultado;
            }
            catch (Exception exception)
            {
                ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("SelRegistroCaixaFiltro")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelRegistroCaixaFiltro(SelRegistroFinCaixaComRevendas pFiltro)
        {
            try
            {
               // Static lookup taking the whole bound filter, including whatever revenda data the
               // body carries.
               var caixa = FinCaixaModulo.SelRegistroCaixaComRevendas(pFiltro);

                return Ok(caixa);
            }
            catch (Exception exception)
            {
                ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("SelRegistroTiposRetornosFiltro")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelRegistroTiposRetornosFiltro(VeiTipoRetornoModulo veiTipoRetorno)
        {
            try
            {
                // The bound body is passed along with 1 and true, in the same shape as the
                // finance-company lookup.
                MelveLin.Utils.CNPComponentes.SelRegistro selRegistroRetornoUsado = VeiTipoRetornoModulo.SelRegistroVeiTipoRetorno(veiTipoRetorno, 1, true);
                // As with the finance-company lookup, execute runs before the object is wrapped in
                // Ok. Without it, the module call's output is returned as it stands.
                selRegistroRetornoUsado.execute();
                return Ok(selRegistroRetornoUsado);
            }
            catch (Exception exception)
            {
                ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("GeraRelatorioPropostaPorFinanceira")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult GeraRelatorioPropostaPorFinanceira(ParametrosConsultaPropostaPorFinanceira parametros)
        {
            try
            {
                // Builds the full report from the same filter object used by the query endpoints,
                // as a PDF byte array.
                byte[] relatorio = moduloRelatorioGeral.GeraRelatorio(parametros);

                // Definir o cabeçalho Content-Disposition para exibir o PDF no navegador
                var contentDisposition = new System.Net.Mime.ContentDisposition
                {
                    FileName = "PropostaPorFinanceira.pdf",
                    Inline = true  // Define que o PDF será exibido no navegador
                };

                // Adicionar os cabeçalhos na resposta
                Response.Headers.Add("Content-Disposition", contentDisposition.ToString());
                // Stops the browser from sniffing the bytes as some other type, so they are
                // handled only as the application/pdf declared below.
                Response.Headers.Add("X-Content-Type-Options", "nosniff");

                // No download name is passed to File, so the framework writes no
                // Content-Disposition of its own and the inline header set above is kept. Because
                // Response.Headers.Add is used, a Content-Disposition already on the response
                // would make the Add throw, and the catch branch would answer instead.
                return File(relatorio, "application/pdf");
            }
            catch (Exception exception)
            {
                ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("RelatorioResumoPropostaPorFinanceira")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult RelatorioResumoPropostaPorTipo(ParametrosConsultaPropostaPorFinanceira parametros, string escolhaResumo)
        {
            try
            {
                // escolhaResumo comes from the query string and selects which summary the module
                // builds. The filters come from the body.
                byte[] relatorio = moduloRelatorioResumos.GeraRelatorio(parametros, escolhaResumo);

                // For example, escolhaResumo "Vendedor" gives
                // ResumoVendedorPropostaPorFinanceira.pdf. A null value is treated as empty by
                // string concatenation, giving ResumoPropostaPorFinanceira.pdf.
                string nomeArquivo = "Resumo" + escolhaResumo + "PropostaPorFinanceira.pdf";

                // Passing a download name makes File send the PDF as an attachment, so this report
                // is downloaded rather than shown inline like the full report.
                return File(relatorio, "application/pdf", nomeArquivo);
            }
            catch (Exception exception)
            {
                ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

    }
}
