/*
 * Serves a text file built by FatGeraArqPortabilidadeLgpdModulo for a given empresa, revenda and
 * CPF as a download, sending module errors through the shared exception mapping.
 */
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulos;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Faturamento
{
    [Route("Faturamento/FatGeraArqPortabilidadeLgpd")]
    [ApiController]
    public class FatGeraArqPortabilidadeLgpdController : ControllerBase
    {
        
        [AcceptVerbs("GET")]
        [Route("GetArquivoCliente/{empresa}/{revenda}/{cpf}")]
        [ProducesResponseType(200, Type = typeof(FileContentResult))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult Get(int empresa, int revenda, string cpf)
        {
            // Created before the try, so an exception from the constructor escapes this action's
            // catch.
            var modulo = new FatGeraArqPortabilidadeLgpdModulo();
            try
            {
                var file = modulo.GetArquivo(empresa, revenda, cpf);
                // The CPF is concatenated into the download name, e.g. cpf 12345678900 gives
                // relatorio12345678900.txt; passing a file name makes the response an attachment.
                return File(file,  "application/octet-stream", "relatorio"+cpf+".txt");
                
            }
            catch (System.Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode.GetValueOrDefault(500), retorno.Value);
            }
        }
    }
}
