using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo.EFDReinf.EvtSerie1000.Evt1000;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Faturamento.EFDReinf.EvtSerie1000.Evt1000
{
    /// <summary>
    /// Evento 1000 EFD Reinf - Controller 
    /// </summary>
    [Route("api/FatEFDReinfEvtInfoContribuinte")]
    [ApiController]
    public class FatEFDReinfController : ControllerBase
    {
        /// <summary>
        /// There are three classes named FatEFDReinfController, and the different namespaces and
        /// route prefixes are what keep them apart.
        /// </summary>
        private readonly FatEFDReinfEvtInfoContriModulo _modulo = new FatEFDReinfEvtInfoContriModulo();

        /// <summary>
        /// Consulta o XML do Evento 1000 - Informações do Contribuinte EFD Reinf pelo id informado
        /// </summary>
        /// <param name="id">CodigoInterno ou EmpresaCodigoInterno </param>
        /// <returns></returns>
        [HttpGet("ConsultarEFDReinfEvtInfoContriPorId/{id}")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 400)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> ConsultarEFDReinfEvtInfoContriPorId(string id)
        {
            try
            {
                // The id is passed through as a string unchanged, so the module decides whether it
                // is read as CodigoInterno or EmpresaCodigoInterno.
                return Ok(_modulo.ConsultarEFDReinfEvtInfoContriPorId(id));
            }
            catch (System.Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // Errors follow the same mapping as the other EFD Reinf endpoints, defaulting to
                // 500 when no status is given.
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }
    }
}
