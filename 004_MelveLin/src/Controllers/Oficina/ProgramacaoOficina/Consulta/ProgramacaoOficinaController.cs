/*
 * Exposes three POST endpoints under one route prefix for workshop scheduling queries: a mechanic
 * lookup, a schedule search and a schedule deletion. Each action creates a new module object,
 * hands it the deserialized JSON body and wraps the result in a 200 response. Every action catches
 * any exception and turns it into a status code and body through ExceptionManager. No state is
 * kept between calls, so the actions can be called in any order.
 */
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;
using System;

namespace MelveLin.Controllers.Oficina.ProgramacaoOficina.Consulta
{
    [Route("Oficina/ProgramacaoOficina/Consulta/ProgramacaoOficina")]
    [ApiController]
    public class ProgramacaoOficinaController : ControllerBase
    {
        [HttpPost]
        [Route("SelRegistroOfiMecanico")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelRegistroOfiMecanico([FromBody] OfiMecanicoSelRegistro request)
        {
            try
            {
                return Ok(new OfiMecanicoModulo().SelRegistroOfiMecanico(request, 1));
            }
            catch (Exception ex)
            {
                // RetornaMensagemDeErro turns any exception into a result whose StatusCode may be
                // null. GetValueOrDefault(500) then falls back to 500, so a client always gets an
                // error status together with the mapped body.
                var error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(error.StatusCode.GetValueOrDefault(500), error.Value);
            }
        }

        [HttpPost]
        [Route("ConsultaProgramacaoOficina")]
        [ProducesResponseType(typeof(List<OfiProgramacaoOficinaCompletoModel>), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<OfiProgramacaoOficinaCompletoModel>> ConsultaProgramacaoOficina([FromBody] ConsultaProgramacaoOficinaRequest request)
        {
            try
            {
                var modulo = new OfiProgramacaoOficinaModulo();
                var response = modulo.ConsultaProgramacaoOficina(request);
                return Ok(response);
            }
            catch (Exception ex)
            {
                var error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // Because every exception is caught here, a failed search never reaches the
                // ASP.NET Core exception pipeline and always leaves through this mapped status.
                return StatusCode(error.StatusCode.GetValueOrDefault(500), error.Value);
            }
        }

        [HttpPost]
        [Route("ExcluiProgramacaoOficina")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroDialogConfirmationModel), 208)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> ExcluiProgramacaoOficina([FromBody] ExcluiProgramacaoOficinaRequest request)
        {
            try
            {
                var modulo = new OfiProgramacaoOficinaModulo();
                modulo.ExcluiProgramacaoOficina(request);
                // The success text is built from a fixed label and never from the request, so
                // every successful deletion returns the same string whatever was removed.
                return Ok(string.Format("{0} excluído(s) com sucesso!", "Programação da Oficina"));
            }
            catch (Exception ex)
            {
                var error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(error.StatusCode.GetValueOrDefault(500), error.Value);
            }
        }
    }
}
