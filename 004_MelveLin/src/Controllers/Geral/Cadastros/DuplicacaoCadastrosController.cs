/*
 * Exposes POST endpoints that pass a CheckBoxDuplicacaoCadastro or EmpresaRevendaModel body to
 * DuplicacaoCadastrosModulo and return its result. One action calls an instance method with the
 * checkbox model, and two call static confirmation methods with it. The last two build a
 * SelRegistro for an origin or destination, execute it and return it. Every action maps exceptions
 * through ExceptionManager into a status code and body.
 */
using MelveLin.DTO.Models.Geral.Cadastro;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulo;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Geral.Cadastros;

using ExceptionManager = MelveLin.ExceptionManager.ExceptionManager;

/// <summary>
/// With [ApiController], the complex parameters below are bound from the JSON body without
/// [FromBody]. An invalid model is answered with an automatic 400 before the action body runs.
/// </summary>
[Route("Configuracao/Cadastro/DuplicacaoCadastros")]
[ApiController]
public class DuplicacaoCadastrosController : ControllerBase
{
    /// <summary>
    /// The field initializer runs once per controller instance, which ASP.NET Core creates per
    /// request by default. Only SelecionarOpcionais uses this instance; the other actions call
    /// static members.
    /// </summary>
    private DuplicacaoCadastrosModulo DuplicaCadastro = new DuplicacaoCadastrosModulo();

    [Route("DuplicarCadastro")]
    [AcceptVerbs("POST")]
    [ProducesResponseType(200, Type = typeof(MensagensConfirmacao))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<MensagensConfirmacao> SelecionarOpcionais(CheckBoxDuplicacaoCadastro checkbox)
    {
        try
        {
            return Ok(DuplicaCadastro.VerificaCheckBox(checkbox));
        }
        catch (Exception ex)
        {
            ObjectResult exceptionResult = ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(exceptionResult.StatusCode ?? 500, exceptionResult.Value);
        }
    }

    /// <summary>
    /// The try path always answers 200 through Ok, so the declared 208 and 412 responses can reach
    /// the client only through the status code that the catch copies from ExceptionManager.
    /// </summary>
    [Route("ConfirmaDuplicacaoContaContabil")]
    [AcceptVerbs("POST")]
    [ProducesResponseType(200, Type = typeof(Boolean))]
    [ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
    [ProducesResponseType(412, Type = typeof(String))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<Boolean> ConfirmaDuplicacaoContaContabil(CheckBoxDuplicacaoCadastro checkbox)
    {
        try
        {
            return Ok(DuplicacaoCadastrosModulo.ConfirmaDuplicacaoContaContabil(checkbox));
        }
        catch (Exception ex)
        {
            ObjectResult exceptionResult = ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(exceptionResult.StatusCode ?? 500, exceptionResult.Value);
        }
    }

    [Route("ConfirmaDuplicacaoReferenciaContabil")]
    [AcceptVerbs("POST")]
    [ProducesResponseType(200, Type = typeof(Boolean))]
    [ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
    [ProducesResponseType(412, Type = typeof(String))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<Boolean> ConfirmaDuplicacaoReferenciaContabil(CheckBoxDuplicacaoCadastro checkbox)
    {
        try
        {
            return Ok(DuplicacaoCadastrosModulo.ConfirmaDuplicacaoReferenciaContabil(checkbox));
        }
        catch (Exception ex)
        {
            ObjectResult exceptionResult = ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(exceptionResult.StatusCode ?? 500, exceptionResult.Value);
        }
    }

    [Route("SelecionarRevendaOrigem")]
    [AcceptVerbs("POST")]
    [ProducesResponseType(200, Type = typeof(SelRegistro))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<SelRegistro> SelecionarRevendaOrigem(EmpresaRevendaModel empresaRevenda)
    {
        try
        {
            new DuplicacaoCadastrosModulo(empresaRevenda.Empresa, empresaRevenda.Revenda);

            // The filter flag comes in the same body as the company and reseller and is passed
            // separately to the selection builder.
            SelRegistro selRegistro = DuplicacaoCadastrosModulo.SelRegistroRevendaOrigem(empresaRevenda, empresaRevenda.FiltrarSomenteRevendaIntegracao);
            // execute() runs before Ok, so the response serializes the object as it stands after
            // that call; if execute throws, the catch below handles it.
            selRegistro.execute();
            return Ok(selRegistro);
        }
        catch (Exception ex)
        {
            ObjectResult exceptionResult = ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(exceptionResult.StatusCode ?? 500, exceptionResult.Value);
        }
    }

    [Route("SelecionarRevendaDestino")]
    [AcceptVerbs("POST")]
    [ProducesResponseType(200, Type = typeof(SelRegistro))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<SelRegistro> SelecionarRevendaDestino(EmpresaRevendaModel empresaRevenda)
    {
        try
        {
            new DuplicacaoCadastrosModulo(empresaRevenda.Empresa, empresaRevenda.Revenda);

            // Mirrors the origin action and differs only in the builder used for the destination.
            SelRegistro selRegistro = DuplicacaoCadastrosModulo.SelRegistroRevendaDestino(empresaRevenda, empresaRevenda.FiltrarSomenteRevendaIntegracao);
            selRegistro.execute();
            return Ok(selRegistro);
        }
        catch (Exception ex)
        {
            // A null StatusCode on the converted result falls back to 500.
            ObjectResult exceptionResult = ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(exceptionResult.StatusCode ?? 500, exceptionResult.Value);
        }
    }
}
