/*
 * Handles the field-service shipment invoice flow under Oficina/AtendimentoCampo/NfRemessaCampo. A
 * client reads the data for a set of romaneios, validates items, and then finalizes them. All
 * three actions hand their input to the single OfiNfRemessaCampoModulo built in the constructor
 * from the injected IMelveLinDbContext, so they share that context. None of them catches
 * exceptions; anything thrown is left to the DefaultExceptionHandler type filter on the class.
 */
using MelveLin.Application.Oficina.Modulo;
using MelveLin.DTO.Models.Oficina.NfRemessaCampo;
using MelveLin.ExceptionManager;
using MelveLin.Filters;
using MelveLin.Infra.Interfaces;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Oficina
{
    [Route("Oficina/AtendimentoCampo/NfRemessaCampo")]
    [ApiController]
    [TypeFilter(typeof(DefaultExceptionHandler))]
    public class OfiNfRemessaCampoController : ControllerBase
    {
        private readonly OfiNfRemessaCampoModulo _ofiNfRemessaCampoModulo;
        public OfiNfRemessaCampoController(IMelveLinDbContext dbContext)
        {
            // The module is constructed here instead of being resolved from DI, so it lives
            // exactly as long as this controller instance.
            _ofiNfRemessaCampoModulo = new OfiNfRemessaCampoModulo(dbContext);
        }

        /// <summary>
        /// Retorna os dados dos romaneios informado
        /// </summary>
        [HttpGet("ObterDadosRomaneios")]
        [ProducesResponseType(typeof(ObterDadosRomaneiosResponseModel), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<ObterDadosRomaneiosResponseModel> ObterDadosRomaneios([FromQuery] ObterDadosRomaneiosRequestModel model)
        {
            // The model is bound from the query string. Only its Empresa, Revenda and Romaneios
            // values are passed on, as separate arguments.
            var response = _ofiNfRemessaCampoModulo.ObterDadosRomaneios(model.Empresa, model.Revenda, model.Romaneios);
            return Ok(response);
        }

        /// <summary>
        /// Valida itens informados
        /// </summary>
        [HttpPost("Validar")]
        [ProducesResponseType(typeof(ValidarResponseModel), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> Validar([FromBody] ValidarRequestModel model)
        {
            // The 200 body is whatever Validar returns.
            var response = _ofiNfRemessaCampoModulo.Validar(model);
            return Ok(response);
        }

        /// <summary>
        /// Finaliza itens em massa
        /// </summary>
        [HttpPost("Finalizar")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> Finalizar([FromBody] FinalizarRequestModel model)
        {
            // Finalizar's outcome is not inspected here. Reaching the next line means no exception
            // escaped, so the fixed confirmation text is always sent.
            _ofiNfRemessaCampoModulo.Finalizar(model);
            return Ok("Itens enviados ao Frente de Caixa.");
        }
    }
}
