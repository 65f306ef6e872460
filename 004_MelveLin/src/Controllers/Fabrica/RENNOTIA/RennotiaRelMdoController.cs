/*
 * An ASP.NET Core API controller exposing POST endpoints for the RelMdo report of the RENNOTIA
 * workshop. Five endpoints return SelRegistro results, one returns the report rows as a list, and
 * one returns the report as a PDF file. Each action creates a new module instance per request,
 * passes the request body to it unchanged, and wraps the result in a 200 response. Each action
 * turns any exception into an error response in the same way. No state is shared between the
 * actions, so they can be called in any order.
 */
using MelveLin.Application.Fabrica.RENNOTIA;
using MelveLin.Application.Fabrica.Scania.Services;
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Fabrica.RENNOTIA
{
    /// <summary>
    /// Each HttpPost template is appended to this base route, so the PDF endpoint is reached at
    /// Fabrica/RENNOTIA/Oficina/RelMdoRennotia/GeraRelatorioMapaDiarioOficina. [ApiController]
    /// binds complex parameters from the request body and answers 400 on invalid model state before
    /// the action runs.
    /// </summary>
    [Route("Fabrica/RENNOTIA/Oficina/RelMdoRennotia")]
    [ApiController]
    public class RennotiaRelMdoController : ControllerBase
    {
        private const string rota = "Fabrica/RENNOTIA/Oficina/RelMdoRennotia";
        private readonly ScaParametroService scaParametroService = new ScaParametroService();

        [HttpPost("SelRegistroEmpresaRevenda")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroEmpresaRevenda(SelRegistroEmpresaRevendaModel pFiltro)
        {
            // The try/catch is repeated in every action, so a new action should copy it to keep
            // the same error contract.
            try
            {
                return Ok(new GerRevendaModulo().SelRegistroEmpresaRevenda(pFiltro));
            }
            catch (Exception ex)
            {
                // RetornaMensagemDeErro maps the exception to a status code and body that are sent
                // back to the client.
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // When the mapped result carries no status code, the response falls back to 500,
                // which matches the declared error response type.
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        [HttpPost("SelRegistroMdoOfiMecanico")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroMdoOfiMecanico(OfiMecanicoMdoSelRegistro pFiltro)
        {
            try
            {
                // The filter object goes to the module as received, and the controller does no
                // validation of its own.
                return Ok(new OfiMecanicoModulo().SelRegistroMdoOfiMecanico(pFiltro));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        [HttpPost("SelRegistroMdoTipoServico")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroMdoTipoServico(OfiTipoServicoClienteSelRegistro pFiltro)
        {
            try
            {
                return Ok(new OfiTipoServicoModulo().SelRegistroMdoTipoServico(pFiltro));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        [HttpPost("SelRegistroMdoCategoriaServico")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroMdoCategoriaServico(OfiCategoriaServicoMdoSelRegistro pFiltro)
        {
            try
            {
                return Ok(new OfiCategoriaServicoModulo().SelRegistroMdoCategoriaServico(pFiltro));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        [HttpPost("SelRegistroMdoGrupoEmpresas")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroMdoGrupoEmpresas(SelRegistroMdoGrupoEmpresasModel pFiltro)
        {
            try
            {
                return Ok(new PecGrupoModulo().SelRegistroMdoGrupoEmpresas(pFiltro));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// This takes the same parameter model as the PDF endpoint, so a client can post one filter
        /// body to get either the raw rows or the printable report.
        /// </summary>
        [HttpPost("GeraDadosRelMdo")]
        [ProducesResponseType(200, Type = typeof(List<RennotiaRelMdoResultModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<RennotiaRelMdoResultModel>> GeraDadosRelMdo(RennotiaRelMdoParametrosModel filtro)
        {
            try
            {
                // Ok wraps the list, so an empty result still returns 200 with an empty JSON array
                // rather than 404.
                return Ok(new RennotiaRelMdoModulo().GeraDadosRelMdo(filtro));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        [HttpPost("GeraRelatorioMapaDiarioOficina")]
        [ProducesResponseType(200, Type = typeof(byte[]))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<byte[]> GeraRelatorioMapaDiarioOficina(RennotiaRelMdoParametrosModel parametros)
        {
            try
            {
                // The PDF is built entirely by the report module from the parameters, and the
                // controller only forwards the byte array.
                byte[] dados = new RelatorioRennotiaRelMdoModulo().GeraRelatorio(parametros);

                // The format string starts with a hyphen, so the name comes out as
                // RelatorioMapaDiarioOficina-yyyyMMdd-HHmmss.pdf in server local time. Two
                // requests within the same second get the same file name.
                return File(dados, "application/pdf", $"RelatorioMapaDiarioOficina{DateTime.Now:-yyyyMMdd-HHmmss}.pdf");
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }
    }
}
