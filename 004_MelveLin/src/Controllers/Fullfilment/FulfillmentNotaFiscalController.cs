/*
 * Accepts a base64-encoded invoice with a type tag, decodes it, and runs the import service that a
 * factory picks from the tag and the decoded text. Success returns 200 with a message naming the
 * type. Any failure in decoding, selection or import becomes a 400 that carries the exception
 * message.
 */
using MelveLin.Application.Fulfillment;
using MelveLin.DTO.Models.Fulfillment;
using MelveLin.ExceptionManager;
using MelveLin.Utils;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Fullfilment;

[ApiController]
[Route("/Fulfillment")]
public class FulfillmentNotaFiscalController : ControllerBase
{
    private readonly NotaFiscalFulfillmentServiceFactory serviceFactory;

    public FulfillmentNotaFiscalController()
    {
        serviceFactory = new NotaFiscalFulfillmentServiceFactory();
    }

    [HttpPost("NotaFiscal")]
    [ProducesResponseType(StatusCodes.Status200OK)]
    [ProducesResponseType(StatusCodes.Status400BadRequest)]
    [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = (typeof(BeltaroExceptionModel)))]
    public IActionResult ImportarNotaFiscal([FromBody] FulfillmentNotaFiscalDto xmlNotaFiscal)
    {
        try
        {
            string notaFiscal = ManipularXml.DecodificarBase64ParaString(xmlNotaFiscal.NotaFiscalBase64);
            // The type is upper-cased on every use, so the lookup key and the reply do not depend
            // on the client's casing. A null TipoNota throws NullReferenceException here, and the
            // general catch turns it into a 400.
            serviceFactory.GetService(xmlNotaFiscal.TipoNota.ToUpper(), notaFiscal)
                .ImportarNota(xmlNotaFiscal.NotaFiscalBase64, xmlNotaFiscal.TipoNota.ToUpper());

            return Ok("Sucesso na Importação da Nota: " + xmlNotaFiscal.TipoNota.ToUpper());
        }
        catch (BeltaroException ex)
        {
            return BadRequest("Houveram Problemas na Importação: " + ex.Message);
        }
        catch (Exception ex)
        {
            return BadRequest("Houveram Problemas na Importação: " + ex.Message);
        }
    }
}
