/*
 * Offers list, fetch, create, alter and delete endpoints for ScaCriticaItensDsm records, each a
 * thin pass-through to a ScaCriticaItensDsmService held by the controller. Results go back as 200
 * responses. Any exception is converted by ExceptionManager.RetornaMensagemDeErro into its status
 * code, or 500 when it has none, plus its value as the body. Here a record's key mixes two
 * integers (Empresa, Revenda) with two strings (ScaTransacao, ScaPecas), all taken from the URL on
 * delete.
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
    [Route("Fabrica/Scania/ScaCriticaItensDsm")]
    [ApiController]
    
    public class ScaCriticaItensDsmController : ControllerBase
    {
        private const string rota = "Fabrica/Scania/ScaCriticaItensDsm";
        /// <summary>
        /// With ASP.NET Core's default per-request controller creation, this service instance lives
        /// only for one request.
        /// </summary>
        private readonly ScaCriticaItensDsmService modulo = new ScaCriticaItensDsmService();

        /// <summary>
        /// Returns records with no filter. The Lista/{Empresa}/{Revenda} overload below is told
        /// apart by its two extra segments.
        /// </summary>
        [HttpGet]
        [Route("Lista")]
        [ProducesResponseType(200, Type = typeof(List<ScaCriticaItensDsmModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ScaCriticaItensDsmModel>> ListaRegistrosScaCriticaItensDsm()
        {
            try
            {
                // An empty result is still a 200, not a 404.
                return Ok(modulo.ObterListaScaCriticaItensDsm());
            }
            catch (Exception ex)
            {
                // Mapped status code when present, otherwise 500, with the mapped Value as the
                // body.
                var retornoMensagemDeErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retornoMensagemDeErro.StatusCode ?? 500, retornoMensagemDeErro.Value);
            }
        }

        [HttpGet]
        [Route("Lista/{Empresa}/{Revenda}")]
        [ProducesResponseType(200, Type = typeof(List<ScaCriticaItensDsmModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ScaCriticaItensDsmModel>> ListaRegistrosScaCriticaItensDsm(int Empresa, int Revenda)
        {
            try
            {
                // A non-integer Empresa or Revenda segment fails binding, and [ApiController]
                // answers 400 before this call.
                return Ok(modulo.ObterListaScaCriticaItensDsm(Empresa, Revenda));
            }
            catch (Exception ex)
            {
                var retornoMensagemDeErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retornoMensagemDeErro.StatusCode ?? 500, retornoMensagemDeErro.Value);
            }
        }

        /// <summary>
        /// POST with a ScaCriticaItensDsmBaseModel body, which [ApiController] binds from the
        /// request body as a complex type.
        /// </summary>
        [HttpPost]
        [Route("ObtemRegistro")]
        [ProducesResponseType(200, Type = typeof(ScaCriticaItensDsmModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ScaCriticaItensDsmModel> ObtemRegistroScaCriticaItensDsm(ScaCriticaItensDsmBaseModel Identificador)
        {
            try
            {
                return Ok(modulo.ObterRegistroScaCriticaItensDsm(Identificador));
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
        public ActionResult<string> CriaRegistroScaCriticaItensDsm(ScaCriticaItensDsmModel Registro)
        {
            try
            {
                // The service's string result is returned as is in the 200 body.
                return Ok(modulo.CriaRegistroScaCriticaItensDsm(Registro));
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
        public ActionResult<string> AlteraRegistroScaCriticaItensDsm(ScaCriticaItensDsmEstruturaUpdateModel Registro)
        {
            try
            {
                // NovosDadosRegistro (new values) and IdentificadorRegistro (key of the row to
                // change) are unpacked from the wrapper and passed in that order. A property
                // missing from the JSON arrives as its default and is passed on unchanged.
                return Ok(modulo.AlteraRegistroScaCriticaItensDsm(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro));
            }
            catch (Exception ex)
            {
                var retornoMensagemDeErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retornoMensagemDeErro.StatusCode ?? 500, retornoMensagemDeErro.Value);
            }
        }

        /// <summary>
        /// For example, ExcluiRegistro/1/2/T10/P20 deletes with Empresa 1, Revenda 2, ScaTransacao
        /// "T10" and ScaPecas "P20". The two string segments get no format or length check here.
        /// </summary>
        [HttpDelete]
        [Route("ExcluiRegistro/{Empresa}/{Revenda}/{ScaTransacao}/{ScaPecas}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ExcluiRegistroScaCriticaItensDsm(int Empresa, int Revenda, string ScaTransacao, string ScaPecas)
        {
            try
            {
                return Ok(modulo.ExcluiRegistroScaCriticaItensDsm(Empresa, Revenda, ScaTransacao, ScaPecas));
            }
            catch (Exception ex)
            {
                // A failed delete is reported with the mapped status, or 500, instead of a 200.
                var retornoMensagemDeErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retornoMensagemDeErro.StatusCode ?? 500, retornoMensagemDeErro.Value);
            }
        }

    }
}
