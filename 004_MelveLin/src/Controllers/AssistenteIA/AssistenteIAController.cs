/*
 * Exposes one GET endpoint that takes a question from the URL path, passes it to
 * AssistenteIAModulo and returns the module's list of strings with status 200.
 */
using MelveLin.Application.AssistenteIA;
using MelveLin.DTO.Models.Geral;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Atributos;

using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.AssistenteIA
{
    [Route("AssistenteIA")]
    [ApiController]
    
    public class AssistenteIAController : MelveLinControllerBase<AssistenteIAController>
    {
        private const string rota = "AssistenteIA";
        private readonly AssistenteIAModulo modulo = new AssistenteIAModulo();
        [HttpGetBeltaro("Consulta/{pergunta}")]
        public ActionResult<List<string>> ObterDadosAssistenteIA(string pergunta)
        {
            // There is no try/catch here, so any exception from the module is not passed through
            // ExceptionManager.RetornaMensagemDeErro the way the other controllers do it.
            return Ok(modulo.ObterDadosAssistenteIA(pergunta));
        }
    }
}
