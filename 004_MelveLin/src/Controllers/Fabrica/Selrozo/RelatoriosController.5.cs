/*
 * Exposes read and write endpoints for six AgendaSGMP configurations (OSR, INF, NFB, NFP, REQ and
 * VER), plus a PDF pre-OS report. Each configuration has a GET that returns a list of its own
 * model. It also has a POST that takes that model from the body along with a
 * forcarAlteracaoDoMetodo flag. All twelve of these actions delegate to the _toyAgendaSGMP member.
 * The report action builds a new module from the route keys and writes its bytes inline. Every
 * action maps a thrown exception to a status code from ExceptionManager, using 500 when none is
 * set.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Mime;
using MelveLin.DTO.Models.Fabrica.Selrozo;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Requests.Fabrica.Selrozo.Relatorios;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Selrozo.Modulos;
using MelveLin.Fabrica.Selrozo.Relatorios;
using MelveLin.Geral.Modulo;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Fabrica.Selrozo
{
    public partial class RelatoriosController
    {
        /// <summary>
        /// Readonly, so it can only be assigned in a constructor or initializer of this class;
        /// every AgendaSGMP action reads it and none replaces it.
        /// </summary>
        private readonly ToyAgendaSGMPModulo _toyAgendaSGMP;

        /// <summary>
        /// Consulta se a OSR esta parametrizada
        /// </summary>
        [HttpGet("AgendaSGMP/ConsultaOSR")]
        [ProducesResponseType(typeof(List<ToyAgendaSGMPModelOSR>), (int)HttpStatusCode.OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)(HttpStatusCode.InternalServerError))]
        public ActionResult<List<ToyAgendaSGMPModelOSR>> ConsultaAgendamentosOSR()
        {
            try
            {
                // Wraps the module's OSR list in a 200; the list itself is not filtered or checked
                // here.
                return Ok(_toyAgendaSGMP.ObterAgendamentosOSR());
            }
            catch (Exception ex)
            {
                // The same mapping as every catch here: the returned StatusCode, or 500 if it is
                // null.
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // Value becomes the response body whatever the status, so clients read error
                // details from it.
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Grava a parametrizacao da OSR
        /// </summary>
        [HttpPost("AgendaSGMP/GravaOSR")]
        [ProducesResponseType(typeof(string), (int)HttpStatusCode.OK)]
        [ProducesResponseType(typeof(BeltaroDialogConfirmationModel), (int)HttpStatusCode.AlreadyReported)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)HttpStatusCode.InternalServerError)]
        public ActionResult<string> GravaAgendamentosOSR([FromBody] ToyAgendaSGMPModelOSR parametrosAgendamento, bool forcarAlteracaoDoMetodo = false)
        {
            // The configuration is read from the body. forcarAlteracaoDoMetodo is not in the
            // route, so it binds from the query string and stays false unless the caller sends it.
            try
            {
                // The flag reaches the module unchanged along with the model, and whatever string
                // the module returns becomes the 200 body.
                return Ok(_toyAgendaSGMP.GravaConfiguracaoOSR(parametrosAgendamento, forcarAlteracaoDoMetodo));
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Consulta se a INF esta parametrizada
        /// </summary>
        [HttpGet("AgendaSGMP/ConsultaINF")]
        [ProducesResponseType(typeof(List<ToyAgendaSGMPModelINF>), (int)HttpStatusCode.OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)(HttpStatusCode.InternalServerError))]
        public ActionResult<List<ToyAgendaSGMPModelINF>> ConsultaAgendamentosINF()
        {
            try
            {
                // INF follows the OSR pair exactly, differing only in model type and module
                // method.
                return Ok(_toyAgendaSGMP.ObterAgendamentosINF());
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Grava a parametrizacao da INF
        /// </summary>
        [HttpPost("AgendaSGMP/GravaINF")]
        [ProducesResponseType(typeof(string), (int)HttpStatusCode.OK)]
        [ProducesResponseType(typeof(BeltaroDialogConfirmationModel), (int)HttpStatusCode.AlreadyReported)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)HttpStatusCode.InternalServerError)]
        public ActionResult<string> GravaAgendamentosINF([FromBody] ToyAgendaSGMPModelINF parametrosAgendamento, bool forcarAlteracaoDoMetodo = false)
        {
            try
            {
                // Same binding as GravaAgendamentosOSR: a body model plus an optional query flag,
                // forwarded to GravaConfiguracaoINF.
                return Ok(_toyAgendaSGMP.GravaConfiguracaoINF(parametrosAgendamento, forcarAlteracaoDoMetodo));
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Consulta se a NFB esta parametrizada
        /// </summary>
        [HttpGet("AgendaSGMP/ConsultaNFB")]
        [ProducesResponseType(typeof(List<ToyAgendaSGMPModelNFB>), (int)HttpStatusCode.OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)(HttpStatusCode.InternalServerError))]
        public ActionResult<List<ToyAgendaSGMPModelNFB>> ConsultaAgendamentosNFB()
        {
            try
            {
                // NFB read: a GET with no parameters, so the module alone decides which records
                // come back.
                return Ok(_toyAgendaSGMP.ObterAgendamentosNFB());
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Grava a parametrizacao da NFB
        /// </summary>
        [HttpPost("AgendaSGMP/GravaNFB")]
        [ProducesResponseType(typeof(string), (int)HttpStatusCode.OK)]
        [ProducesResponseType(typeof(BeltaroDialogConfirmationModel), (int)HttpStatusCode.AlreadyReported)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)HttpStatusCode.InternalServerError)]
        public ActionResult<string> GravaAgendamentosNFB([FromBody] ToyAgendaSGMPModelNFB parametrosAgendamento, bool forcarAlteracaoDoMetodo = false)
        {
            try
            {
                // forcarAlteracaoDoMetodo defaults to false, so a first call without it sends
                // false to GravaConfiguracaoNFB.
                return Ok(_toyAgendaSGMP.GravaConfiguracaoNFB(parametrosAgendamento, forcarAlteracaoDoMetodo));
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Consulta se a NFP esta parametrizada
        /// </summary>
        [HttpGet("AgendaSGMP/ConsultaNFP")]
        [ProducesResponseType(typeof(List<ToyAgendaSGMPModelNFP>), (int)HttpStatusCode.OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)(HttpStatusCode.InternalServerError))]
        public ActionResult<List<ToyAgendaSGMPModelNFP>> ConsultaAgendamentosNFP()
        {
            try
            {
                // NFP read through ObterAgendamentosNFP; no filter values reach it from the
                // request.
                return Ok(_toyAgendaSGMP.ObterAgendamentosNFP());
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Grava a parametrizacao da NFP
        /// </summary>
        [HttpPost("AgendaSGMP/GravaNFP")]
        [ProducesResponseType(typeof(string), (int)HttpStatusCode.OK)]
        [ProducesResponseType(typeof(BeltaroDialogConfirmationModel), (int)HttpStatusCode.AlreadyReported)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)HttpStatusCode.InternalServerError)]
        public ActionResult<string> GravaAgendamentosNFP([FromBody] ToyAgendaSGMPModelNFP parametrosAgendamento, bool forcarAlteracaoDoMetodo = false)
        {
            try
            {
                // Writes the NFP configuration through GravaConfiguracaoNFP with the same two
                // arguments as the other writes.
                return Ok(_toyAgendaSGMP.GravaConfiguracaoNFP(parametrosAgendamento, forcarAlteracaoDoMetodo));
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Consulta se a REQ esta parametrizada
        /// </summary>
        [HttpGet("AgendaSGMP/ConsultaREQ")]
        [ProducesResponseType(typeof(List<ToyAgendaSGMPModelREQ>), (int)HttpStatusCode.OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)(HttpStatusCode.InternalServerError))]
        public ActionResult<List<ToyAgendaSGMPModelREQ>> ConsultaAgendamentosREQ()
        {
            try
            {
                // REQ list from ObterAgendamentosREQ, wrapped in a 200.
                return Ok(_toyAgendaSGMP.ObterAgendamentosREQ());
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Grava a parametrizacao da REQ
        /// </summary>
        [HttpPost("AgendaSGMP/GravaREQ")]
        [ProducesResponseType(typeof(string), (int)HttpStatusCode.OK)]
        [ProducesResponseType(typeof(BeltaroDialogConfirmationModel), (int)HttpStatusCode.AlreadyReported)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)HttpStatusCode.InternalServerError)]
        public ActionResult<string> GravaAgendamentosREQ([FromBody] ToyAgendaSGMPModelREQ parametrosAgendamento, bool forcarAlteracaoDoMetodo = false)
        {
            try
            {
                // REQ write forwarded to GravaConfiguracaoREQ; its string result is the response
                // text.
                return Ok(_toyAgendaSGMP.GravaConfiguracaoREQ(parametrosAgendamento, forcarAlteracaoDoMetodo));
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Consulta se a VER esta parametrizada
        /// </summary>
        [HttpGet("AgendaSGMP/ConsultaVER")]
        [ProducesResponseType(typeof(List<ToyAgendaSGMPModelVER>), (int)HttpStatusCode.OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)(HttpStatusCode.InternalServerError))]
        public ActionResult<List<ToyAgendaSGMPModelVER>> ConsultaAgendamentosVER()
        {
            try
            {
                // VER read, the last of the six configuration pairs.
                return Ok(_toyAgendaSGMP.ObterAgendamentosVER());
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Grava a parametrizacao da VER
        /// </summary>
        [HttpPost("AgendaSGMP/GravaVER")]
        [ProducesResponseType(typeof(string), (int)HttpStatusCode.OK)]
        [ProducesResponseType(typeof(BeltaroDialogConfirmationModel), (int)HttpStatusCode.AlreadyReported)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)HttpStatusCode.InternalServerError)]
        public ActionResult<string> GravaAgendamentosVER([FromBody] ToyAgendaSGMPModelVER parametrosAgendamento, bool forcarAlteracaoDoMetodo = false)
        {
            try
            {
                // VER write, following the same pattern as the five before it.
                return Ok(_toyAgendaSGMP.GravaConfiguracaoVER(parametrosAgendamento, forcarAlteracaoDoMetodo));
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }


        /// <summary>
        /// The report route carries empresa, revenda and a long contato; unlike the AgendaSGMP
        /// actions, it uses no shared member.
        /// </summary>
        [HttpGet("GeraPreOS/{empresa}/{revenda}/{contato}")]
        [ProducesResponseType(typeof(string), (int)HttpStatusCode.OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)(HttpStatusCode.InternalServerError))]
        public ActionResult GeraRelatorioPreOSSelrozo(int empresa, int revenda, long contato)
        {
            // The try covers report generation and the header writes, so a failure in either
            // becomes a mapped status rather than an unhandled error.
            try
            {
                // A new RelatorioPreOSSelrozoModulo is built per request from the three route
                // values, and GeraRelatorio returns the finished PDF bytes.
                byte[] report = new RelatorioPreOSSelrozoModulo(empresa, revenda, contato).GeraRelatorio();

                // Marks the file inline with the name PreOS.pdf; ToString renders it as a header
                // value such as inline; filename=PreOS.pdf.
                var cd = new ContentDisposition
                {
                    FileName = "PreOS.pdf",
                    Inline = true
                };

                // Set by hand because File is called below without a download name. The result
                // therefore writes no Content-Disposition of its own, and the browser can show the
                // PDF instead of saving it.
                Response.Headers.Add("Content-Disposition", cd.ToString());
                // nosniff tells the browser to keep the declared application/pdf type instead of
                // guessing one.
                Response.Headers.Add("X-Content-Type-Options", "nosniff");

                // The two-argument File overload keeps the headers set above; passing a file name
                // would have the result write its own attachment disposition.
                return File(report, "application/pdf");
            }
            catch (Exception ex)
            {
                // Maps the failure with the same ExceptionManager call, again falling back to 500.
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }
    }
}
