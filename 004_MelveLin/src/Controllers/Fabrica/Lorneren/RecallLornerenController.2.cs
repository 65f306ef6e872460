/*
 * Carries out a Lorneren recall through the module and answers true when the call finishes without
 * an exception. On success it logs the URL, the serialized parameters and "True". On failure it
 * logs the URL and the exception message, then answers with ExceptionManager's status, or 500 when
 * none is set.
 */
#nullable enable
using MelveLin.DTO.Models.Fabrica.Lorneren;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Lorneren.Modulo;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Http.Extensions;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;

namespace MelveLin.Controllers.Fabrica.Lorneren;

public partial class RecallLornerenController
{
    [ProducesResponseType(200, Type = typeof(bool))]
    [ProducesResponseType(412, Type = typeof(string))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    [AcceptVerbs("POST")]
    [Route("")]
    public ActionResult<List<IntRecallVeiculoModel>> Realiza(RealizaRecallLornerenModel parametros)
    {
        try
        {
            modulo.Realiza(parametros);
            CNPUtils.GravaLogRequest(
                Request.GetDisplayUrl(),
                JsonConvert.SerializeObject(parametros),
                true.ToString());

            return Ok(true);
        }
        catch (Exception e)
        {
            var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
            CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), null, e.Message);
            return StatusCode(erro.StatusCode ?? 500, erro.Value);
        }
    }
}
