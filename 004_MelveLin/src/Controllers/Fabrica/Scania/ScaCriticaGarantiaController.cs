/*
 * Provides HTTP endpoints to list, fetch, create, alter and delete ScaCriticaGarantia records.
 * Each action forwards its route or body values to one ScaCriticaGarantiaService method and wraps
 * the result in a 200 response. All six actions share the same error path: the exception goes to
 * ExceptionManager.RetornaMensagemDeErro, whose status code (500 when absent) and value become the
 * response. Listing filters by Empresa and Revenda, single reads take a
 * ScaCriticaGarantiaBaseModel body, and deletion takes Empresa, Revenda and NroReclamacaoMatriz
 * from the URL.
 */
using System;
using System.Collections.Generic;
using MelveLin.Application.Fabrica.Scania.Services;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Fabrica.Scania
{
    [Route("Fabrica/Scania/ScaCriticaGarantia")]
    [ApiController]
    
    public class ScaCriticaGarantiaController : ControllerBase
    {
        private const string rota = "Fabrica/Scania/ScaCriticaGarantia";
        /// <summary>
        /// Created together with the controller. ASP.NET Core builds a controller per request by
        /// default, so each request works with its own service instance.
        /// </summary>
        private readonly ScaCriticaGarantiaService modulo = new ScaCriticaGarantiaService();

        /// <summary>
        /// Unfiltered listing. The two ListaRegistrosScaCriticaGarantia overloads don't clash
        /// because their route templates differ in segment count.
        /// </summary>
        [HttpGet]
        [Route("Lista/")]
        [ProducesResponseType(200, Type = typeof(List<ScaCriticaGarantiaModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ScaCriticaGarantiaModel>> ListaRegistrosScaCriticaGarantia()
        {
            try
            {
                // Whatever the service returns, including an empty list, is sent with status 200.
                return Ok(modulo.ObterListaScaCriticaGarantia());
            }
            catch (Exception ex)
            {
                // An exception mapped with no StatusCode yields 500 with the mapped Value as the
                // body. One that carries a code, such as 412, is sent with that code instead.
                var retornoMensagemDeErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retornoMensagemDeErro.StatusCode ?? 500, retornoMensagemDeErro.Value);
            }
        }

        [HttpGet]
        [Route("Lista/{Empresa}/{Revenda}")]
        [ProducesResponseType(200, Type = typeof(List<ScaCriticaGarantiaModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ScaCriticaGarantiaModel>> ListaRegistrosScaCriticaGarantia(int Empresa, int Revenda)
        {
            try
            {
                // Empresa and Revenda are bound by name from the route. A non-integer segment
                // fails binding and [ApiController] answers 400 without entering this method.
                return Ok(modulo.ObterListaScaCriticaGarantia(Empresa, Revenda));
            }
            catch (Exception ex)
            {
                var retornoMensagemDeErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retornoMensagemDeErro.StatusCode ?? 500, retornoMensagemDeErro.Value);
            }
        }

        /// <summary>
        /// Uses POST because the key arrives as a ScaCriticaGarantiaBaseModel, which
        /// [ApiController] binds from the request body since it is a complex type.
        /// </summary>
        [HttpPost]
        [Route("ObtemRegistro")]
        [ProducesResponseType(200, Type = typeof(ScaCriticaGarantiaModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ScaCriticaGarantiaModel> ObtemRegistroScaCriticaGarantia(ScaCriticaGarantiaBaseModel Identificador)
        {
            try
            {
                return Ok(modulo.ObterRegistroScaCriticaGarantia(Identificador));
            }
            catch (Exception ex)
            {
                var retornoMensagemDeErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retornoMensagemDeErro.StatusCode ?? 500, retornoMensagemDeErro.Value);
            }
        }

        [HttpPost]
        [Route("CriaRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> CriaRegistroScaCriticaGarantia(ScaCriticaGarantiaModel Registro)
        {
            try
            {
                // The string returned by the service is passed back unchanged as the 200 body.
                return Ok(modulo.CriaRegistroScaCriticaGarantia(Registro));
            }
            catch (Exception ex)
            {
                var retornoMensagemDeErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retornoMensagemDeErro.StatusCode ?? 500, retornoMensagemDeErro.Value);
            }
        }

        [HttpPut]
        [Route("AlteraRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlteraRegistroScaCriticaGarantia(ScaCriticaGarantiaEstruturaUpdateModel Registro)
        {
            try
            {
                // The update wrapper is split here: NovosDadosRegistro carries the new values and
                // IdentificadorRegistro the key of the row to change, passed to the service in
                // that order.
                return Ok(modulo.AlteraRegistroScaCriticaGarantia(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro));
            }
            catch (Exception ex)
            {
                var retornoMensagemDeErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retornoMensagemDeErro.StatusCode ?? 500, retornoMensagemDeErro.Value);
            }
        }

        /// <summary>
        /// The whole key comes from the URL. For example, DELETE .../ExcluiRegistro/1/2/3 asks the
        /// service to delete with Empresa 1, Revenda 2 and NroReclamacaoMatriz 3.
        /// </summary>
        [HttpDelete]
        [Route("ExcluiRegistro/{Empresa}/{Revenda}/{NroReclamacaoMatriz}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ExcluiRegistroScaCriticaGarantia(int Empresa, int Revenda, int NroReclamacaoMatriz)
        {
            try
            {
                return Ok(modulo.ExcluiRegistroScaCriticaGarantia(Empresa, Revenda, NroReclamacaoMatriz));
            }
            catch (Exception ex)
            {
                // A failed delete goes through the same mapping, so the client sees the mapped
                // status rather than a 200.
                var retornoMensagemDeErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retornoMensagemDeErro.StatusCode ?? 500, retornoMensagemDeErro.Value);
            }
        }
    }
}
