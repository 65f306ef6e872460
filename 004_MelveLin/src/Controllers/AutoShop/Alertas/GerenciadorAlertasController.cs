/*
 * Serves the pending alerts of one user, selected by company, branch, user and alert id taken from
 * the URL path. It forwards them to GerenciadorAlertasModulo and returns the resulting list with
 * status 200. Exceptions become error responses through ExceptionManager.RetornaMensagemDeErro.
 */
using MelveLin.Application.Alerta;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Results.Alerta;
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.AutoShop.Alertas
{
    [Route("GerenciadorAlertas")]
    [ApiController]
    
    public class GerenciadorAlertasController : ControllerBase
    {
        private const string rota = "GerenciadorAlertas";
        private readonly GerenciadorAlertasModulo modulo = new GerenciadorAlertasModulo();

        [HttpGet]
        [Route("ObterAlertasPendenteUsuario/{empresa}/{revenda}/{usuario}/{idAlerta}")]
        [ProducesResponseType(200, Type = typeof(List<AlertasPendentesUsuarioResult>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<AlertasPendentesUsuarioResult>> ObterAlertasPendenteUsuario(int empresa, int revenda, int usuario, int idAlerta)
        {
            try
            {
                // The int is cast straight to GerAlertaId, and C# does not check enum casts. An id
                // with no matching member, such as 999, still reaches the module as
                // (GerAlertaId)999.
                return Ok(modulo.ObterAlertasPendenteUsuario(empresa, revenda, usuario, (GerAlertaId)idAlerta));
                
            }
            catch (Exception exception)
            {
                ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }
    }
}
