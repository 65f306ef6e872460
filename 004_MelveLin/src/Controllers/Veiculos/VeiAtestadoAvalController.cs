/*
 * Serves create, read, update and delete endpoints for VeiAtestadoAval records under
 * Veiculos/VeiAtestadoAval, plus a route that prints them as a PDF. The list, read, create, update
 * and delete actions pass their route values or request bodies to a VeiAtestadoAvalModulo held in
 * a field. The print action uses a separate RelatorioVeiAtestadoAvalModulo that returns the
 * finished report as bytes. Successful calls answer 200 with the module's result. Any exception is
 * turned into a status and body by ExceptionManager.RetornaMensagemDeErro, falling back to 500
 * when no status is set.
 */
using MelveLin.DTO.Models.Veiculos;
using MelveLin.ExceptionManager;
using MelveLin.Veiculo.Modulo;
using MelveLin.Veiculos.Modulos;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using System.Net.Mime;

namespace MelveLin.Controllers.Veiculos
{
    [Route("Veiculos/VeiAtestadoAval")]
    [ApiController]
    public class VeiAtestadoAvalController : ControllerBase
    {
        private const string rota = "Veiculos/VeiAtestadoAval";

        /// <summary>
        /// Both module fields are created together with the controller, which ASP.NET Core by
        /// default builds anew for each request.
        /// </summary>
        private readonly VeiAtestadoAvalModulo modulo = new VeiAtestadoAvalModulo();
        /// <summary>
        /// Used only by ImprimirAtestadoAval.
        /// </summary>
        private RelatorioVeiAtestadoAvalModulo moduloRelatorio = new RelatorioVeiAtestadoAvalModulo();

        /// <summary>
        /// Empresa comes from the URL; a non-numeric segment fails model binding, and
        /// [ApiController] answers 400 before this method runs.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("ListaAtestadoAval/{Empresa}")]
        [ProducesResponseType(200, Type = typeof(List<VeiAtestadoAvalModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<VeiAtestadoAvalModel>> ListaRegistrosVeiAtestadoAval(int Empresa)
        {
            try
            {
                // The second argument is always null here, as it is in
                // ObtemRegistroVeiAtestadoAval.
                return Ok(modulo.ObterListaVeiAtestadoAval(Empresa, null));
            }
            catch(Exception ex)
            {
                var erroRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erroRetorno.StatusCode ?? 500, erroRetorno.Value);
            }
        }

        /// <summary>
        /// The record key arrives as a VeiAtestadoAvalBaseModel in the POST body rather than as
        /// route segments.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("ObtemRegistroAtestadoAval")]
        [ProducesResponseType(200, Type = typeof(VeiAtestadoAvalModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<VeiAtestadoAvalModel> ObtemRegistroVeiAtestadoAval(VeiAtestadoAvalBaseModel Identificador)
        {
            try
            {
                return Ok(modulo.ObterRegistroVeiAtestadoAval(Identificador, null));
            }
            catch (Exception ex)
            {
                var erroRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erroRetorno.StatusCode ?? 500, erroRetorno.Value);
            }
        }

        /// <summary>
        /// The 200 body is whatever string the module's create method returns.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("CriaRegistroAtestadoAval")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> CriaRegistroVeiAtestadoAval(VeiAtestadoAvalModel Registro)
        {
            try
            {
                return Ok(modulo.CriaRegistroVeiAtestadoAval(Registro));


            }
            catch (Exception ex)
            {
                var erroRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erroRetorno.StatusCode ?? 500, erroRetorno.Value);
            }
        }

        /// <summary>
        /// The body carries both halves of an update: NovosDadosRegistro holds the new values and
        /// IdentificadorRegistro the key of the record to change, passed to the module in that
        /// order.
        /// </summary>
        [AcceptVerbs("PUT")]
        [Route("AlteraRegistroAtestadoAval")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlteraRegistroVeiAtestadoAval(VeiAtestadoAvalEstruturaUpdateModel Registro)
        {
            try
            {
                return Ok(modulo.AlteraRegistroVeiAtestadoAval(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro));

            }
            catch (Exception ex)
            {
                var erroRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erroRetorno.StatusCode ?? 500, erroRetorno.Value);
            }
        }

        /// <summary>
        /// The record key is Empresa plus Codigo, both taken from the route, so both must be
        /// numeric for binding to succeed.
        /// </summary>
        [AcceptVerbs("DELETE")]
        [Route("ExcluiRegistroAtestadoAval/{Empresa}/{Codigo}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ExcluiRegistroVeiAtestadoAval(int Empresa, int Codigo)
        {
            try
            {
                return Ok(modulo.ExcluiRegistroVeiAtestadoAval(Empresa, Codigo));
            }
            catch (Exception ex)
            {
                var erroRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erroRetorno.StatusCode ?? 500, erroRetorno.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("ImprimirAtestadoAval/{Empresa}/{Revenda}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult ImprimirAtestadoAval(int Empresa, int Revenda)
        {
            try
            {
                // The module builds the whole report for the given Empresa and Revenda and returns
                // it as a byte array.
                var bytes = moduloRelatorio.GerarRelatorioAtestadoAval(Empresa, Revenda);

                // Define os headers
                var contentDisposition = new ContentDisposition
                {
                    FileName = $"AtestadoAvaliacao.pdf",
                    Inline = true
                };

                // Inline = true makes the header read inline with the file name, so browsers
                // display the PDF rather than downloading it.
                Response.Headers.Add("Content-Disposition", contentDisposition.ToString());
                // nosniff tells the browser to keep the application/pdf type set below instead of
                // guessing a type from the content.
                Response.Headers.Add("X-Content-Type-Options", "nosniff");

                // File sends the bytes with that content type, and the headers added above travel
                // with the same response.
                return File(bytes, "application/pdf");
            }
            catch (Exception ex)
            {
                var erroRetorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erroRetorno.StatusCode ?? 500, erroRetorno.Value);
            }
        }

    }
}
