/*
 * Serves POST endpoints for attended service records: one reads their configuration, one lists
 * them, one reads a record's details, one renders those details as a PDF, and one changes an
 * auto-search status. Each action passes its input to a module and sends the result back as HTTP
 * 200. The list, detail and status actions share the module held in the field. The PDF action
 * builds its own report module from the request. Every action catches any exception and lets
 * ExceptionManager pick the status and body.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Pecas.Modulos;

using Microsoft.AspNetCore.Mvc;

using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Pecas
{
    [Route("Pecas/Consultas/AtendimentosAtendidos")]
    [ApiController]
    public class PecAtendimentosAtendidosController : ControllerBase
    {
        private const string rota = "Pecas/Consultas/AtendimentosAtendidos";

        /// <summary>
        /// Created together with the controller. ASP.NET Core creates controllers per request by
        /// default, so each request gets its own module.
        /// </summary>
        private readonly PecAtendimentosAtendidosModulo modulo = new();

        [AcceptVerbs("POST")]
        [Route("Configuracao")]
        [ProducesResponseType(200, Type = typeof(PecConfiguracaoAtendimentosAtendidos))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<PecConfiguracaoAtendimentosAtendidos> ConsultaConfiguracao(IdentificadorBaseAtendimentoModel parametros)
        {
            try
            {
                return Ok(modulo.VerificaConfiguracao(parametros));
            }
            catch (Exception erro)
            {
                // RetornaMensagemDeErro supplies both the HTTP status and the body sent back. A
                // null status becomes 500, so a failure with no status attached still reaches the
                // client as a server error.
                var exMan = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(exMan.StatusCode ?? 500, exMan.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("")]
        [ProducesResponseType(200, Type = typeof(List<PecAtendimentosAtendidosModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<PecAtendimentosAtendidosModel>> ConsultaAtendimentosAtendidos(PecParametrosAtendimentosAtendidosModel parametros)
        {
            try
            {
                return Ok(modulo.ConsultaAtendimentosAtendidos(parametros));
            }
            catch (Exception erro)
            {
                var exMan = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(exMan.StatusCode ?? 500, exMan.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("Detalhes")]
        [ProducesResponseType(200, Type = typeof(PecAtendimentosAtendidosDetalhesModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<PecAtendimentosAtendidosDetalhesModel> ConsultaAtendimentosAtendidosDetalhes(PecParametrosAtendimentosAtendidosDetalhesModel parametros)
        {
            try
            {
                return Ok(modulo.ConsultaAtendimentosAtendidosDetalhes(parametros));
            }
            catch (Exception erro)
            {
                var exMan = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(exMan.StatusCode ?? 500, exMan.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("Detalhes/ImprimirRelatorio/{usuario}")]
        [ProducesResponseType(200, Type = typeof(byte[]))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<byte[]> ImprimirRelatorioAtendimentosAtendidosDetalhes(PecParametrosAtendimentosAtendidosDetalhesModel parametros, int usuario)
        {
            try
            {
                // The report module receives the filter body and the user number at construction,
                // so every print request builds a new instance instead of using the shared field.
                PecRelatorioAtendimentosAtendidosModulo atendimentos = new(parametros, usuario);

                var arr = atendimentos.GeraRelatorio();
                // The download name joins the user number and the server's local clock. The
                // leading hyphen in the format is written literally, so for usuario 7 the name is
                // RelatorioAtendimentosAtendidos-7- followed by yyyyMMdd, a hyphen, HHmmss and
                // .pdf.
                return File(arr, "application/pdf", $"RelatorioAtendimentosAtendidos-{usuario}{DateTime.Now:-yyyyMMdd-HHmmss}.pdf");
            }
            catch (Exception erro)
            {
                var exMan = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(exMan.StatusCode ?? 500, exMan.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("Detalhes/AlterarStatusAutoBusca/{statusAutoBuscaNovo}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlterarStatusAutoBusca(PecParametrosAtendimentosAtendidosDetalhesModel parametros, string statusAutoBuscaNovo)
        {
            try
            {
                // The new status comes from the URL segment and the record's identity from the
                // body. Nothing the module produces is sent back.
                modulo.AlterarStatusAutoBusca(parametros, statusAutoBuscaNovo);

                // An empty 200 signals success. Any failure inside the module goes to the catch
                // instead.
                return Ok();
            }
            catch (Exception erro)
            {
                var exMan = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(erro);
                return StatusCode(exMan.StatusCode ?? 500, exMan.Value);
            }
        }
    }
}
