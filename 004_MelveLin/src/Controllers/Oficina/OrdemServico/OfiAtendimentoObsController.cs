/*
 * Reads and updates the attendance observation record through OfiAtendimentoObsModulo, with one
 * GET keyed by Empresa, Revenda and Contato and one POST carrying the whole model. Neither action
 * passes a transaction, and both turn any exception into the status and body chosen by
 * ExceptionManager.
 */
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Oficina.Modulo;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Data;

namespace MelveLin.Controllers.Oficina.OrdemServico
{
    [Route(rota)]
    [ApiController]
    public class OfiAtendimentoObsController : ControllerBase
    {
        /// <summary>
        /// Must be const because attribute arguments need compile-time constants; it is the prefix
        /// for both action routes.
        /// </summary>
        private const string rota = "Oficina/OfiAtendimentoObs";

        private readonly OfiAtendimentoObsModulo ofiAtendimentoObsModulo = new OfiAtendimentoObsModulo();

        [HttpGet]
        [Route("ObterOfiAtendimentoObs/{Empresa}/{Revenda}/{Contato}")]
        [ProducesResponseType(typeof(OfiAtendimentoObsModel), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<OfiAtendimentoObsModel> ObterOfiAtendimentoObs(int Empresa, int Revenda, long Contato)
        {
            try
            {
                // No transaction is supplied; the cast only gives the null literal the
                // IDbTransaction type. Contato is bound as long, so path values beyond the int
                // range are accepted.
                return Ok(ofiAtendimentoObsModulo.ObterOfiAtendimentoObs(Empresa, Revenda, Contato, (IDbTransaction)null));
            }
            catch (Exception ex)
            {
                ObjectResult objExcessao = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objExcessao.StatusCode.GetValueOrDefault(500), objExcessao.Value);
            }
        }

        [HttpPost]
        [Route("AlterarOfiAtendimentoObs")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> AlterarOfiAtendimentoObs(OfiAtendimentoObsModel Registro)
        {           
            try
            {
                // Registro is read from the request body through [ApiController] inference, and
                // the module's string reply becomes the 200 body.
                return Ok(ofiAtendimentoObsModulo.AlterarOfiAtendimentoObs(Registro, (IDbTransaction)null));
            }
            catch (Exception ex)
            {
                ObjectResult objExcessao = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objExcessao.StatusCode.GetValueOrDefault(500), objExcessao.Value);
            }
        }
    }
}
