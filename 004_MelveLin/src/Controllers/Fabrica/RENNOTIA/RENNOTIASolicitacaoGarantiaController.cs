/*
 * Groups the RENNOTIA warranty-request endpoints: a filtered query, a company and dealer
 * selection, a fixed list of status options, and a PDF report built from the same request type as
 * the query. Each action hands its work to a module created for that call, or to a static method
 * for the status list. All four share one error path, where exceptions go to
 * ExceptionManager.RetornaMensagemDeErro and its status is used, or 500 if it gives none. The
 * controller derives from ControllerBase directly rather than from MelveLinControllerBase.
 */
#nullable disable
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.RENNOTIA.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using System.Net.Mime;

namespace MelveLin.Controllers.Fabrica.RENNOTIA;

///Controlador unico para solicitação de garantia RENNOTIA
[ApiController]
[Route("Fabrica/RENNOTIA/RENNOTIASolicitacaoGarantia")]
public class RennotiaSolicitacaoGarantiaController : ControllerBase
{

    /// <summary>
    /// Holds this controller's route path as a constant, matching the Route attribute above.
    /// </summary>
    private const String rota = "Fabrica/RENNOTIA/RENNOTIASolicitacaoGarantia";

    #region Consulta
    //POST: Fabrica/RENNOTIA/RENNOTIASolicitacaoGarantia/ConsultaRENNOTIASolicitacaoGarantia
    [HttpPost("ConsultaRENNOTIASolicitacaoGarantia")]
    [ProducesResponseType(200, Type = typeof(List<SGZeradaModel>))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<List<SGZeradaModel>> ConsultaRENNOTIASolicitacaoGarantia(ConsultaRENNOTIASolicitacaoGarantiaRequest request)
    {
        try
        {
            // The request is bound from the JSON body, since [ApiController] infers that for
            // complex types, and is passed unchanged to a fresh module.
            return Ok(new RENNOTIASolicitacaoGarantiaModulo().ConsultaRENNOTIASolicitacaoGarantia(request));
        }
        catch (Exception ex)
        {
            var excecao = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(excecao.StatusCode ?? 500, excecao.Value);
        }
    }

    //POST: Fabrica/RENNOTIA/RENNOTIASolicitacaoGarantia/SelRegistroEmpresaRevendaSolicitacaoGarantia
    [HttpPost("SelRegistroEmpresaRevendaSolicitacaoGarantia")]
    [ProducesResponseType(200, Type = typeof(SelRegistro))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<SelRegistro> SelRegistroEmpresaRevendaSolicitacaoGarantia(string selecionados)
    {
        try
        {
            // selecionados is a simple string, so [ApiController] binds it from the query string
            // rather than the body, and it is forwarded as is to
            // GerRevendaModulo.SelecionaEmpresaRevenda.
            return Ok(new GerRevendaModulo().SelecionaEmpresaRevenda(selecionados));
        }
        catch (Exception ex)
        {
            var excecao = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(excecao.StatusCode ?? 500, excecao.Value);
        }
    }

    //GET: Fabrica/RENNOTIA/RENNOTIASolicitacaoGarantia/RetornaListaFixaParaStatusConsultaSolicitacaoGarantiaRENNOTIA
    [HttpGet("RetornaListaFixaParaStatusConsultaSolicitacaoGarantiaRENNOTIA")]
    [ProducesResponseType(200, Type = typeof(List<ListaFixaStatusSolicitacaoGarantiaRENNOTIAModel>))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<List<ListaFixaStatusSolicitacaoGarantiaRENNOTIAModel>> RetornaListaFixaParaStatusConsultaSolicitacaoGarantiaRENNOTIA()
    {
        try
        {
            // The status list comes from a static method, so no module instance is created for
            // this GET.
            return Ok(RENNOTIASolicitacaoGarantiaModulo.RetornaListaFixaParaStatusConsultaSolicitacaoGarantiaRENNOTIA());
        }
        catch (Exception ex)
        {
            var excecao = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(excecao.StatusCode ?? 500, excecao.Value);
        }
    }

    //POST: Fabrica/RENNOTIA/RENNOTIASolicitacaoGarantia/GeraRelatorioRENNOTIASolicitacaoGarantia
    [HttpPost("GeraRelatorioRENNOTIASolicitacaoGarantia")]
    [ProducesResponseType(200, Type = typeof(string))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult GeraRelatorioRENNOTIASolicitacaoGarantia(ConsultaRENNOTIASolicitacaoGarantiaRequest request)
    {
        try
        {
            var file = new RelatorioRennotiaSolicitacaoGarantiaModulo().GeraRelatorio(request);
            // Inline disposition asks the browser to show the PDF in place, under the given name,
            // instead of saving it.
            var cd = new ContentDisposition
            {
                FileName = "RENNOTIASolicitacaoGarantia.pdf",
                Inline = true,
            };
            Response.Headers.Add("Content-Disposition", cd.ToString());
            // nosniff tells the browser to keep the declared application/pdf type rather than
            // guess one from the bytes.
            Response.Headers.Add("X-Content-Type-Options", "nosniff");
            // No download name is passed here, so the inline Content-Disposition above names the
            // file and is kept as set.
            return File(file, "application/pdf");
        }
        catch (Exception ex)
        {
            var excecao = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(excecao.StatusCode ?? 500, excecao.Value);
        }
    }
    #endregion

}
