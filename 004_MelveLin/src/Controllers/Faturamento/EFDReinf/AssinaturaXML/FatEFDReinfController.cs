/*
 * Signs an EFD-Reinf event XML in one POST endpoint. The request body goes to
 * FatEFDReinfAssinarXml.AssinarXML and the signed result returns with 200. Any exception becomes
 * the status and body chosen by ExceptionManager.
 */
using MelveLin.DTO.Requests.Faturamento.EFDReinf;
using MelveLin.DTO.Responses.EFDReinf;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo.EFDReinf;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Faturamento.EFDReinf.AssinaturaXML
{
    /// <summary>
    /// Assinatura de XML do Evento de EFDReinf
    /// </summary>
    [Route("api/FatEFDReinfAssinarXML")]
    [ApiController]
    public class FatEFDReinfController : ControllerBase
    {
        /// <summary>
        /// A new signer is created with each controller instance, so no signer state is shared
        /// between requests.
        /// </summary>
        private readonly FatEFDReinfAssinarXml _modulo = new FatEFDReinfAssinarXml();


        /// <summary>
        /// Método utilizado para assinar o xml do evento de EFDReinf
        /// </summary>
        /// <param name="request">FatEFDReinfAssinarXMLRequest</param>
        /// <returns></returns>
        [HttpPost]
        [Route("AssinarXMLEFDReinf")]
        [ProducesResponseType(typeof(FatEFDReinfXMLAssinadoResponse), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 400)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<FatEFDReinfXMLAssinadoResponse> AssinarXMLEFDReinf([FromBody] FatEFDReinfAssinarXMLRequest request)
        {
            try
            {
                return  Ok(_modulo.AssinarXML(request));
            }
            catch (System.Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // The 400 and 500 attributes only document responses. The real status comes from
                // the mapper, falling back to 500 when it gives none.
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }
    }
}
