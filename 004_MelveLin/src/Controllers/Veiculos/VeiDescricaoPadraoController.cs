/*
 * Exposes HTTP endpoints to list, create, alter and delete standard-description records of a
 * company. Each action passes its route or body values straight to one VeiDescricaoPadraoModulo
 * call and returns the result with status 200. Every action wraps that call in the same try/catch,
 * so any exception reaches the client through ExceptionManager.RetornaMensagemDeErro, which
 * supplies both the status code and the body. The module is a field created with the controller,
 * and ASP.NET Core by default builds a new controller for each request.
 */
using MelveLin.DTO.Models.Veiculos;
using MelveLin.ExceptionManager;
using MelveLin.Veiculos.Modulos;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Veiculos
{
    [Route("Veiculos/VeiDescricaoPadrao")]
    [ApiController]
    public class VeiDescricaoPadraoController : ControllerBase
    {
        #region Atributos

        private readonly VeiDescricaoPadraoModulo modulo = new VeiDescricaoPadraoModulo();

        #endregion

        /// <summary>
        /// The class route and this template combine, so GET
        /// Veiculos/VeiDescricaoPadrao/ListaDescricaoPadrao/3 binds Empresa = 3; a segment that is
        /// not an integer fails binding, and [ApiController] answers 400 before the action runs.
        /// </summary>
        [HttpGet("ListaDescricaoPadrao/{Empresa}")]
        [ProducesResponseType(200, Type = typeof(List<VeiDescricaoPadraoModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<VeiDescricaoPadraoModel>> ListaRegistrosVeiDescricaoPadrao(int Empresa)
        {
            try
            {
                return Ok(modulo.ObterListaVeiDescricaoPadrao(Empresa));
            }
            catch (Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                // When the error result carries no status code, GetValueOrDefault falls back to
                // 500, the documented error response; otherwise its own code is sent with its
                // value as the body.
                return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
            }
        }

        [HttpPost("CriaRegistroDescricaoPadrao")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> CriaRegistroVeiDescricaoPadrao(VeiDescricaoPadraoModel Registro)
        {
            try
            {
                return Ok(modulo.CriaRegistroVeiDescricaoPadrao(Registro));
            }
            catch (Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
            }
        }

        [HttpPut("AlteraRegistroDescricaoPadrao")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlteraRegistroVeiDescricaoPadrao(VeiDescricaoPadraoEstruturaUpdateModel Registro)
        {
            try
            {
                // The update body wraps two parts, and they are passed to the module in this
                // order: the new data first, then the identifier of the row to change.
                return Ok(modulo.AlteraRegistroVeiDescricaoPadrao(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro));
            }
            catch (Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
            }
        }

        /// <summary>
        /// DescricaoPadrao is a free string taken from the URL, so any value holding reserved
        /// characters such as '/' must be escaped by the caller or the route will not match.
        /// </summary>
        [HttpDelete("ExcluiRegistroDescricaoPadrao/{Empresa}/{DescricaoPadrao}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ExcluiRegistroVeiDescricaoPadrao(int Empresa, string DescricaoPadrao)
        {
            try
            {
                return Ok(modulo.ExcluiRegistroVeiDescricaoPadrao(Empresa, DescricaoPadrao));
            }
            catch (Exception e)
            {
                var result = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
            }
        }
    }
}
