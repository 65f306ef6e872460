/*
 * Serves the withdrawal step of the service flow: one endpoint lists a company's contact forms and
 * another records that a ficha was given up, through DesistenciaModulo.
 */
using MelveLin.CRM.Compartilhado.Modulo;
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.CRM.Compartilhado;
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.FluxoAtendimento
{
    [ApiController]
    [Route("FluxoAtendimento/Desistencia")]
    public class DesistenciaController : ControllerBase
    {
        [HttpGet]
        [Route("SelecionarFormaDeContato/{empresa}")]
        public ActionResult<List<CacFormaContatoModel>> SelecionarFormaDeContato(int empresa)
        {
            try
            {
                CacFormaContatoModulo modulo = new CacFormaContatoModulo();

                List<CacFormaContatoModel> listaFormaDeContato = modulo.SelecionarFormaDeContato(empresa, true, true, true);
                return Ok(listaFormaDeContato);
            }
            catch (Exception ex) { return StatusCode(400, ex.Message); }
        }

        [HttpPost]
        [Route("RegistrarDesistencia")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> RegistrarDesistencia(DesistenciaModel pFiltro)
        {
            try
            {
                DesistenciaModulo modulo = new DesistenciaModulo();
                // The second argument is always false from this endpoint, so every request
                // registers the withdrawal the same way.
                modulo.RegistrarDesistenciaFicha(pFiltro, false);

                // Success text is returned only when the module call completes without throwing.
                return Ok("Desistencia da ficha realizada com sucesso.");
            }
            catch (Exception Ex)
            {
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(Ex);
                return StatusCode(msg.StatusCode ?? 500, msg.Value);
            }
        }
    }
}
