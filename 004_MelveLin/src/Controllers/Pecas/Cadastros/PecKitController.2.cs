/*
 * Exposes three kit endpoints that each hand their input to the kit module and wrap the outcome in
 * an HTTP result: the visible-input parameters for an Empresa/Revenda pair, the general and
 * kit-item permissions, and a PDF of the kit report. None of the actions checks its input itself.
 * Every failure surfaces as an exception that ExceptionManager.RetornaMensagemDeErro turns into an
 * ObjectResult, whose status code is reused, or 500 when it carries none.
 */
using System;
using System.Collections.Generic;
using MelveLin.Data;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Requests.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Pecas.Modulo;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Pecas.Cadastros;

public partial class PecKitController
{
    /// <summary>
    /// Obtem os parametros referente a pagina inputs visiveis
    /// </summary>
    /// <param name="Empresa">Opção do filtro generico</param>
    /// <param name="Revenda">Opção do filtro generico</param>
    /// <returns></returns>
    [HttpGet("ObterInputVisiveis/{Empresa}/{Revenda}")]
    [ProducesResponseType(typeof(ObterInputVisiveisKitResult), 200)]
    [ProducesResponseType(typeof(string), 412)]
    public ActionResult<ObterInputVisiveisKitResult> ObterInputVisiveis(int Empresa, int Revenda)
    {
        try
        {
            // Called on the type rather than on an instance, so this action does not touch the
            // controller's modulo field.
            return Ok(PecKitModulo.ObterInputVisiveis(Empresa, Revenda));
        }
        catch (Exception ex)
        {
            var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
        }
    }

    /// <summary>
    /// Obter permissões Geral e Kit Item
    /// </summary>
    /// <param name="filtro"></param>
    /// <returns></returns>
    [HttpPost("ObterPermissoesGeralKitItem")]
    [ProducesResponseType(typeof(ObterPermissoesGeralKitItemResponseModel), 200)]
    [ProducesResponseType(typeof(string), 412)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 503)]
    public ActionResult<ObterPermissoesGeralKitItemResponseModel> ObterPermissoesGeralKitItem(ObterPermissoesGeralKitItemRequestModel filtro)
    {
        try
        {
            // Uses the controller-level modulo instance, with the second argument always passed as
            // null.
            return Ok(modulo.ObterPermissoesGeralKitItem(filtro, null));
        }
        catch (Exception ex)
        {
            var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
        }
    }

    /// <summary>
    /// Relatorio que imprime o kit das peças e serviços
    /// </summary>
    /// <param name="request"></param>
    /// <returns></returns>
    [HttpPost("ImprimirKit")]
    [ProducesResponseType(typeof(byte[]), 200)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    public ActionResult<byte[]> ImprimirKit(ImprimirRelatorioKitRequest request)
    {
        try
        {
            // A new PecKitModulo is built for each print request, and the bytes it returns are
            // sent without further processing.
            var result = new PecKitModulo().ImprimirRelatorioKit(request);

            // Served as a download with the application/pdf content type and the fixed name
            // ImprimirKit.pdf, so every print arrives under the same file name.
            return File(result, "application/pdf", "ImprimirKit.pdf");
        }
        catch (Exception ex)
        {
            var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
        }
    }
}
