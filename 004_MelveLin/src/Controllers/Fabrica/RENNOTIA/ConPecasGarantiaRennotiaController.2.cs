/*
 * Queries RENNOTIA warranty parts by period, company and dealer, storage, service order or
 * invoice, either as data or as a PDF report. Both actions copy the request fields into the same
 * call, BuscarConPecasGarantia. They differ only in HabilitaArquivoRelatorio, which is false for
 * the data query and true for the PDF. Errors in both actions are mapped by
 * ExceptionManager.RetornaMensagemDeErro, with 500 as the default.
 */
using MelveLin.Application.Fabrica.RENNOTIA;
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Utils.CNPComponentes;

using Microsoft.AspNetCore.Mvc;

using System;

namespace MelveLin.Controllers.Fabrica.RENNOTIA;

public partial class ConPecasGarantiaRennotiaController
{
    /// <summary>
    /// The target-typed new() creates one module per controller instance, and both actions share
    /// it.
    /// </summary>
    private readonly RelatorioConPecasGarantiaRennotiaModulo relatorioConPecasGarantiaRENNOTIAModulo = new();

    /// <summary>
    /// Retornar a lista de Peças Genuínas de Garantia
    /// </summary>
    /// <param name="pFiltro">ConsultaPecasGarantiaRequestModel</param>
    [HttpPost("ConsultaPecasGarantia")]
    [ProducesResponseType(200, Type = typeof(ConsultaPecasGarantiaResponseModel))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult ConsultaPecasGarantia(ConsultaPecasGarantiaRequestModel pFiltro)
    {
        try
        {
            // The object type of new() is taken from the module's parameter, and each filter field
            // is copied one to one.
            BuscarConPecasGarantiaResponseModel retorno = relatorioConPecasGarantiaRENNOTIAModulo.BuscarConPecasGarantia(new()
            {
                Armazem = pFiltro.Armazem,
                DtaFinal = pFiltro.DtaFinal,
                DtaInicial = pFiltro.DtaInicial,
                EmpresaRevenda = pFiltro.EmpresaRevenda,
                Empresa = pFiltro.Empresa,
                Revenda = pFiltro.Revenda,
                HabilitaArquivoRelatorio = false,
                NroOs = pFiltro.NroOs,
                NumeroNotaFiscal = pFiltro.NumeroNotaFiscal,
                SerieNotaFiscal = pFiltro.SerieNotaFiscal,
                TipoGarantia = pFiltro.TipoGarantia
            });

            // Only the data set, the record information text and the print flag are copied. Any
            // report bytes in the module result are not returned.
            ConsultaPecasGarantiaResponseModel responseModel = new()
            {
                ResultadoDataSet = retorno.ResultadoDataSet,
                strInformacaoRegistro = retorno.strInformacaoRegistro,
                blnHabilitaImprimir = retorno.blnHabilitaImprimir
            };

            return Ok(responseModel);
        }
        catch (Exception e)
        {
            ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
            return StatusCode(erro.StatusCode ?? 500, erro.Value);
        }
    }

    /// <summary>
    /// Retornar em Bytes o arquivo do relatório Consulta Peças Garantia em PDF
    /// </summary>
    /// <param name="pFiltro">ConsultaPecasGarantiaRequestModel</param>
    [HttpPost("ImprimirRelatorioConsultaPecasGarantia")]
    [ProducesResponseType(200, Type = typeof(byte[]))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<byte[]> ImprimirRelatorioConsultaPecasGarantia(ImprimirRelatorioConsultaPecasGarantiaRequestModel pFiltro)
    {
        try
        {
            // Same mapping as the query, but HabilitaArquivoRelatorio is true, so the module is
            // asked for the report bytes that File uses below.
            BuscarConPecasGarantiaResponseModel retorno = relatorioConPecasGarantiaRENNOTIAModulo.BuscarConPecasGarantia(new()
            {
                Armazem = pFiltro.Armazem,
                DtaFinal = pFiltro.DtaFinal,
                DtaInicial = pFiltro.DtaInicial,
                EmpresaRevenda = pFiltro.EmpresaRevenda,
                Empresa = pFiltro.Empresa,
                Revenda = pFiltro.Revenda,
                HabilitaArquivoRelatorio = true,
                NroOs = pFiltro.NroOs,
                NumeroNotaFiscal = pFiltro.NumeroNotaFiscal,
                SerieNotaFiscal = pFiltro.SerieNotaFiscal,
                TipoGarantia = pFiltro.TipoGarantia
            });

            // The download name is fixed and does not depend on the filter.
            string nomeArquivo = "ConsultaPecasGarantiaRENNOTIA.pdf";

            // DadosRelatorio is sent as a PDF file with the name above, and no JSON response model
            // is built.
            return File(retorno.DadosRelatorio, "application/pdf", nomeArquivo);
        }
        catch (Exception e)
        {
            ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
            return StatusCode(erro.StatusCode ?? 500, erro.Value);
        }
    }
}
