using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Oficina.Modulo;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Oficina
{
    /// <summary>
    /// Api que cuida das funcionalidades de Infocar
    /// </summary>
    [ApiController]
    [Route("Oficina/InfoCar")]
    public class OfiInfocarController : ControllerBase
    {
        /// <summary>
        /// Shared by all four actions of one request; controllers are created per request, so
        /// nothing persists between calls.
        /// </summary>
        private readonly OfiInfocarModulo modulo = new OfiInfocarModulo();

        /// <summary>
        /// Método que retorna a placa, versão e ano do veículo.
        /// </summary>
        /// <param name="chassi"></param>
        /// <returns></returns>
        [HttpGet("ConsultaLocalInfoCar/{chassi}")]
        [ProducesResponseType(200, Type = typeof(List<OfiInfocarModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<OfiInfocarModel>> ConsultaLocalInfoCar(string chassi)
        {
            try
            {
                // The chassis comes straight from the route with no check here; any validation
                // failure must come from the module and surfaces through the catch.
                return Ok(modulo.ObterListaInfoCarVeiculo(chassi));
            }
            catch (Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return this.StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }


        /// <summary>
        /// Método que retorna as informações do Veículo por Consulta Local do InfoCar.
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [HttpPost("DadosConsultaLocalInfoCar")]
        [ProducesResponseType(200, Type = typeof(DadosDoVeiculoResult))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]

        public ActionResult<DadosDoVeiculoResult> DadosConsultaLocalInfoCar(DadosConsultaLocalInfoCarRequest request)
        {
            try
            {
                // Local lookup; the web variant below calls a separate module method and may fail
                // differently, yet both map errors the same way.
                return Ok(modulo.DadosConsultaLocalInfoCar(request));
            }
            catch (Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return this.StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }
        /// <summary>
        /// Método que retorna as informações do Veículo por Consulta Web do InfoCar.
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [HttpPost("DadosConsultaWebInfoCar")]
        [ProducesResponseType(200, Type = typeof(DadosDoVeiculoResult))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<DadosDoVeiculoResult> DadosConsultaWebInfoCar(DadosConsultaWebInfoCarRequest request)
        {
            try
            {
                // Errors from the online query go through the same exception manager, so they
                // surface as 412 or 500 like the local ones.
                return Ok(modulo.DadosConsultaWebInfoCar(request));
            }
            catch (Exception e)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return this.StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Método que retorna a URL e a sessão para consulta da ficha do veículo no PDF 
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [HttpPost("ConsultaLaudoVeículoPDF")]
        [ProducesResponseType(200, Type = typeof(ConsultaFichaPDFResult))]
        [ProducesResponseType(208, Type = typeof(BeltaroDialogConfirmationModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ConsultaFichaPDFResult> ConsultaLaudoVeículoPDF(FichaPDFRequest request)
        {
            try
            {
                // The 208 response declared above can only come from the exception manager's
                // status, since this line always returns 200; the route name contains a non-ASCII
                // character that clients must encode.
                return Ok(modulo.ConsultaFichaPDF(request));
            }
            catch (Exception e)
            {
                // A confirmation dialog model can reach the client through retorno.Value with
                // whatever status the manager picks.
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return this.StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

    }
}
