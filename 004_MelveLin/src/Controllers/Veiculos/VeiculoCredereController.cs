/*
 * Offers one POST endpoint that passes vehicle data to a CredereVeiculoModulo built for the
 * company and resale taken from the route. On failure it first records the exception with
 * UteisCredereModulo, naming this URL and method. It then turns the exception into a status and
 * body through ExceptionManager, falling back to 500.
 */
using MelveLin.DTO.Models.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Parcerias.Modulo;
using MelveLin.Veiculo.Modulo;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Veiculos;

[Route("Veiculos/Cadastros/Financeiro/Credere")]
[ApiController]
public class VeiculoCredereController : ControllerBase
{
    [AcceptVerbs("POST")]
    [Route("GetCodigoMolicarCredere/{empresa}/{revenda}")]
    [ProducesResponseType(typeof(List<ReturnVeiculoCredereModel>), StatusCodes.Status200OK)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status500InternalServerError)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), StatusCodes.Status503ServiceUnavailable)]
    public ActionResult<List<ReturnVeiculoCredereModel>> GetCodigoMolicarCredere(VeiculoCredereModel dados, int empresa, int revenda)
    {
        try
        {
            // The returned list converts implicitly into a 200 response.
            return new CredereVeiculoModulo(empresa, revenda).GetCodigoMolicarCredere(dados);

        }
        catch (Exception excecao)
        {
            // Logging runs before the error is translated, so the exception is recorded whatever
            // status the client then receives.
            new UteisCredereModulo().GerarLogExcecaoCredere("Credere - Exception interno MelveLin - URL [Veiculos/Cadastros/Financeiro/Credere/GetCodigoMolicarCredere] Método [GetCodigoMolicarCredere].", excecao, 1);
            var mensagemRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(excecao);
            return StatusCode(mensagemRetorno.StatusCode ?? StatusCodes.Status500InternalServerError, mensagemRetorno.Value);
        }
    }
}
