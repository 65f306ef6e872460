/*
 * Exposes HTTP endpoints under VendaExternaPecas/MetasEPerformance that read and change seller
 * goals and seller calendars. Each action hands its request body unchanged to one
 * DefinicaoDeMetasModulo. The reads and calendar creation are POST, and the edits are PUT. Every
 * action has the same shape: call the module and return its result as 200, or turn any exception
 * into a status code and body through ExceptionManager.
 */
using System;
using MelveLin.Application.VEP.Modulo;
using MelveLin.DTO.Models.VEP;
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.VEP
{
    [Route("VendaExternaPecas/MetasEPerformance")]
    [ApiController]
    public class MetasEPerformanceController : ControllerBase
    {
        /// <summary>
        /// The field initializer builds this module whenever the controller is constructed. Under
        /// ASP.NET Core's default activation that happens once per request, so requests never share
        /// a module instance.
        /// </summary>
        private readonly DefinicaoDeMetasModulo definicaoDeMetasModulo = new DefinicaoDeMetasModulo();
        /// <summary>
        /// Returns the goal summary with its sellers for the filters in the body. Beyond what model
        /// binding and [ApiController] already reject, the request is not checked here, so any
        /// further validation is the module's job.
        /// </summary>
        [ProducesResponseType(200, Type = typeof(DefinicaoDeMetasResumoVendedoresModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost]
        [Route("ObterMetaEVendedores")]
        public ActionResult<DefinicaoDeMetasResumoVendedoresModel> GetMetaEVendedores([FromBody] RequestMetaEVendedoresModel request)
        {
            try
            {
                var resultado = this.definicaoDeMetasModulo.ObtemDefinicaoDeMetasResumoVendedores(request);

                return Ok(resultado);
            }
            catch (Exception excecao)
            {
                // Every exception ends up here, including those raised by the module's own checks.
                // RetornaMensagemDeErro maps it to a result that carries an optional status code
                // and a body.
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(excecao);

                // If the mapped result has no status code, the response is 500 with erro.Value as
                // the body. A code that is set, such as 404, is sent as it is, even though only
                // 200 and 500 are declared above.
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// Reads one seller's calendar together with its goal. It takes the same
        /// VendedorCalendarioModel body as CriarCalendarioVendedor, so one payload shape can either
        /// query or create.
        /// </summary>
        [ProducesResponseType(200, Type = typeof(MetaCalendarioVendedorModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost]
        [Route("ObterCalendarioEMetaVendedor")]
        public ActionResult<MetaCalendarioVendedorModel> GetMetaCalendarioVendedor([FromBody] VendedorCalendarioModel request)
        {
            try
            {
                var resultado = this.definicaoDeMetasModulo.ObtemMetaCalendarioVendedor(request);

                return Ok(resultado);
            }
            catch (Exception excecao)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(excecao);

                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// Creates the calendar for the seller in the body. It returns the calendar in the same
        /// MetaCalendarioVendedorModel shape the read endpoint uses, so clients can render either
        /// response the same way.
        /// </summary>
        [ProducesResponseType(200, Type = typeof(MetaCalendarioVendedorModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPost]
        [Route("CriarCalendarioVendedor")]
        public ActionResult<MetaCalendarioVendedorModel> CriarCalendarioVendedor([FromBody] VendedorCalendarioModel request)
        {
            try
            {
                var resultado = this.definicaoDeMetasModulo.CriarCalendarioVendedor(request);

                return Ok(resultado);
            }
            catch (Exception excecao)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(excecao);

                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// A PUT that passes the day-type change to the module. It answers with the seller's
        /// calendar and goal as the module returns them after the change.
        /// </summary>
        [ProducesResponseType(200, Type = typeof(MetaCalendarioVendedorModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPut]
        [Route("AlterarTipoDia")]
        public ActionResult<MetaCalendarioVendedorModel> AlteraTipoDia([FromBody] RequestVendedorModel request)
        {
            try
            {
                var resultado = this.definicaoDeMetasModulo.AlteraTipoDia(request);

                return Ok(resultado);
            }
            catch (Exception excecao)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(excecao);

                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// A PUT that edits the observation text through the module. Like the other edits, it
        /// returns the calendar-with-goal model rather than only the changed note.
        /// </summary>
        [ProducesResponseType(200, Type = typeof(MetaCalendarioVendedorModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPut]
        [Route("EditarObservacao")]
        public ActionResult<MetaCalendarioVendedorModel> EditaObservacao([FromBody] RequestVendedorObservacaoModel request)
        {
            try
            {
                var resultado = this.definicaoDeMetasModulo.EditaObservacao(request);

                return Ok(resultado);
            }
            catch (Exception excecao)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(excecao);

                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// A PUT that changes the seller's goal value. The module decides what is persisted and
        /// what comes back, and this action only wraps the result in 200 or maps the failure.
        /// </summary>
        [ProducesResponseType(200, Type = typeof(MetaCalendarioVendedorModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        [HttpPut]
        [Route("AlterarMetaVendedor")]
        public ActionResult<MetaCalendarioVendedorModel> AlteraMetaVendedor([FromBody] RequestAlteraMetaVendedor request)
        {
            try
            {
                var resultado = this.definicaoDeMetasModulo.AlteraMetaVendedor(request);

                return Ok(resultado);
            }
            catch (Exception excecao)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(excecao);

                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }
    }
}
