/*
 * Returns recall entries for a vehicle found by empresa, revenda and chassi, with an optional
 * contato. Every request is logged with its display URL: a success records the parameters and the
 * serialized result, and a failure records the exception message and maps it to a status code.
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

[Route("Fabrica/Lorneren/Recall")]
[ApiController]
public partial class RecallLornerenController : ControllerBase
{
    private RecallLornerenModulo modulo = new RecallLornerenModulo();

    [ProducesResponseType(200, Type = typeof(List<IntRecallVeiculoModel>))]
    [ProducesResponseType(412, Type = typeof(string))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    [AcceptVerbs("GET")]
    [Route("{Empresa}/{Revenda}/{Chassi}/{Contato?}")]
    public ActionResult<List<IntRecallVeiculoModel>> ObterLista(int Empresa, int Revenda, string Chassi, long? Contato)
    {
        try
        {
            var ret = modulo.ObterLista(Empresa, Revenda, Chassi, Contato);
            // The log is written only after the lookup succeeds. If the module throws, this line
            // is skipped and the catch logs instead.
            CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), $"Empresa: {Empresa} / Revenda: {Revenda} / Chassi: {Chassi} / Contato: {Contato}", JsonConvert.SerializeObject(ret));
            return Ok(ret);
        }
        catch (Exception ex)
        {
            var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            // On failure the parameter text is logged as null, and only the exception message is
            // kept.
            CNPUtils.GravaLogRequest(Request.GetDisplayUrl(), null, ex.Message);
            // Falls back to 500 when the mapped error has no status code.
            return StatusCode(erro.StatusCode ?? 500, erro.Value);
        }
    }
}
