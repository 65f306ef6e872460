/*
 * Exposes a GET endpoint that looks up a CEP for a given empresa and revenda through
 * GetCepCadastroModulo and returns the model with 200. All three values come from the route path,
 * and failures are mapped by ExceptionManager, with 500 when it gives no code.
 */
using MelveLin.DTO.Models.Faturamento.GetCep;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Faturamento;

[Route("Faturamento/FatGetCepCadastro")]
[ApiController]
public class GetCepCadastroController : ControllerBase
{
    private readonly GetCepCadastroModulo modulo = new MelveLin.Faturamento.Modulo.GetCepCadastroModulo();
        
    [HttpGet("GetCep/{cep}/{empresa}/{revenda}")]
    [ProducesResponseType(200, Type = typeof(GetCepModel))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<GetCepModel> FatCepCadastro(string cep, int empresa, int revenda)
    {
        try
        {
            return Ok(modulo.GetCepCadastro(cep, empresa, revenda));
        }
        catch (Exception e)
        {
            var ex = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
            return StatusCode(ex.StatusCode ?? 500, ex.Value);
        }
    }
}
