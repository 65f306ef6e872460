/*
 * Exposes five POST endpoints under Fabrica/Renault/IntegracaoLgpdDmsdi, each of which hands its
 * request body straight to one shared application module and wraps whatever that module returns in
 * a 200 Ok result. The controller does no validation or reshaping of its own, so input rules and
 * failures come from the module and from the HttpPostBeltaro attribute, which every action gets
 * with 412 as its second argument.
 */
using MelveLin.Application.Fabrica.Renault.IntegracaoLgpdDmsdi;
using MelveLin.DTO.Models.Fabrica.Renault;
using MelveLin.DTO.Models.Fabrica.Renault.RenIntegracaoLgpdDmsdiInvoiceModel;
using MelveLin.Infra.Atributos;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;

namespace MelveLin.Controllers.Fabrica.Renault.IntegracaoLgpdDmsdi;

[Route("Fabrica/Renault/IntegracaoLgpdDmsdi")]
[ApiController]
public class RenIntegracaoLgpdDmsdiController : MelveLinControllerBase<RenIntegracaoLgpdDmsdiController>
{
    /// <summary>
    /// The field initializer builds the module together with the controller, so all five actions of
    /// one controller instance share the same module object.
    /// </summary>
    private readonly RenIntegracaoLgpdDmsdiApplicationModulo modulo = new();

    /// <param name="body"></param>
    [HttpPostBeltaro("EnviaCustomer", 412)]
    public ActionResult<ResponseDto> EnviaDadosCliente(CustomerPostDtoRequest body)
    {
        return Ok(modulo.EnviaDadosCliente(body));
    }

    /// <param name="body"></param>
    [HttpPostBeltaro("ConsultaCustomer", 412)]
    public ActionResult<CustomerGetDtoResponse> ConsultaDadosCliente(CustomerPostDtoRequest body)
    {
        // The query reuses CustomerPostDtoRequest, the same type the send endpoint takes, so one
        // body shape serves both sending and looking up a customer.
        return Ok(modulo.ConsultaDadosCliente(body));
    }

    /// <param name="body"></param>
    [HttpPostBeltaro("EnviaInvoices", 412)]
    public ActionResult<ResponseDto> EnviaDadosNotasFiscais(InvoicesPostDtoRequest body)
    {
        return Ok(modulo.EnviaDadosNotasFiscais(body));
    }

    /// <param name="body"></param>
    [HttpPostBeltaro("EnviaCanceledInvoices", 412)]
    public ActionResult<ResponseDto> EnviaDadosNotasFiscaisCanceladas(InvoicesPostDtoRequest body)
    {
        // Cancelled invoices use the same InvoicesPostDtoRequest as normal invoices; only the
        // module method chosen tells the two cases apart.
        return Ok(modulo.EnviaDadosNotasFiscaisCanceladas(body));
    }

    /// <param name="body"></param>
    [HttpPostBeltaro("ServiceOrders", 412)]
    public ActionResult<ResponseDto> EnviaOrdemServico(ServiceOrdersPostDtoRequest body)
    {
        return Ok(modulo.EnviaOrdemServico(body));
    }
}
