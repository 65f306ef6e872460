/*
 * Takes a form-posted import request and passes it to the scheduling call of a new module
 * instance. Once that call returns, it replies 200 with a fixed message and reports no import
 * outcome.
 */
using MelveLin.DTO.Models.Fabrica.RENNOTIA.Pecas.ImportacaoItensAlternativos;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.RENNOTIA.Modulo.Pecas;
using MelveLin.Filters;
using MelveLin.Geral.Modulos;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Fabrica.RENNOTIA
{
    public partial class ImportacaoItensAlternativosController
    {
        [HttpPost("ImportarArquivo")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public IActionResult ImportarArquivo([FromForm] RequestImportaArquivoModel model)
        {
            // Unlike the other actions in this document, nothing is caught here, so an exception
            // from this call propagates out of the action.
            new RennotiaImportacaoItensAlternativosModulo().AgendarImportacaoArquivo(model);
            
            return Ok("Arquivo adicionado a fila de processamento!");
        }
    }
}
