/*
 * Exposes list, fetch, create, update and delete for ScaRecompraPeca records over HTTP. Each
 * action hands its bound arguments unchanged to the single ScaRecompraPecaService held in a field,
 * and returns the service's result in a 200 response. No action validates or reshapes data itself.
 * Every action wraps its call in the same try/catch, so any exception is turned into a status code
 * and a body by ExceptionManager.RetornaMensagemDeErro.
 */
using MelveLin.Application.Fabrica.Scania.Services;
using MelveLin.DTO.Models;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;


namespace MelveLin.Controllers.Fabrica.Scania
{
    /// <summary>
    /// Action routes are appended to this prefix. For example, Lista with Empresa 1 and Revenda 2
    /// is served at GET Fabrica/Scania/ScaRecompraPeca/Lista/1/2. Under [ApiController], model
    /// parameters such as ScaRecompraPecaModel are read from the JSON body. A route value that
    /// fails to bind, such as a non-numeric Empresa, gets an automatic 400 before the action runs.
    /// </summary>
    [Route("Fabrica/Scania/ScaRecompraPeca")]
    [ApiController]
    public class ScaRecompraPecaController : ControllerBase
    {
        /// <summary>
        /// The service is created with new rather than injected, so each controller instance gets
        /// its own service object. Replacing or mocking the service means changing this line.
        /// </summary>
        private readonly ScaRecompraPecaService modulo = new ScaRecompraPecaService();

        /// <summary>
        /// Repeats the class Route literal as a constant, but the attribute does not read it, so
        /// editing one leaves the other unchanged.
        /// </summary>
        private const string rota = "Fabrica/Scania/ScaRecompraPeca";

        /// <summary>
        /// Obtém a lista de ScaRecompraPeca
        /// </summary>        
        [AcceptVerbs("GET")]
        [Route("Lista/{Empresa}/{Revenda}")]
        [ProducesResponseType(200, Type = typeof(List<ScaRecompraPecaModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ScaRecompraPecaModel>> ListaRegistrosScaRecompraPeca(int Empresa , int Revenda)
        {
            try
            {
                return Ok(modulo.ObterListaScaRecompraPeca(Empresa, Revenda));
            }
            catch (Exception ex)
            {
                // The catch takes every exception type. The nullable StatusCode of the returned
                // object picks the response code, falling back to 500 when it is null. The 412 and
                // 500 entries in the attributes above only describe responses; they do not choose
                // them.
                var objResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objResult.StatusCode ?? 500, objResult.Value);
            }
        }

        /// <summary>
        /// Obtém um registro de ScaRecompraPeca
        /// </summary>
        /// <param name="Identificador"></param>        
        [AcceptVerbs("POST")]
        [Route("ObtemRegistro")]
        [ProducesResponseType(200, Type = typeof(ScaRecompraPecaModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ScaRecompraPecaModel> ObtemRegistroScaRecompraPeca(ScaRecompraPecaBaseModel Identificador)
        {
            try
            {
                // Identificador is read from the POST body, not the URL, and goes to the service
                // unchanged.
                return Ok(modulo.ObterRegistroScaRecompraPeca(Identificador));
            }
            catch (Exception ex)
            {
                var objResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objResult.StatusCode ?? 500, objResult.Value);
            }
        }



        /// <summary>
        /// Cria um registro de ScaRecompraPeca
        /// </summary>
        /// <param name="Registro"></param>        
        [AcceptVerbs("POST")]
        [Route("CriaRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> CriaRegistroScaRecompraPeca(ScaRecompraPecaModel Registro)
        {
            try
            {
                // Registro is bound from the JSON body, and the service's string result becomes
                // the 200 body as is.
                return Ok(modulo.CriaRegistroScaRecompraPeca(Registro));
            }
            catch (Exception ex)
            {
                var objResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objResult.StatusCode ?? 500, objResult.Value);
            }
        }

        /// <summary>
        /// Altera um registro de ScaRecompraPeca
        /// </summary>
        /// <param name="Registro"></param>
        [AcceptVerbs("PUT")]
        [Route("AlteraRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlteraRegistroScaRecompraPeca(ScaRecompraPecaEstruturaUpdateModel Registro)
        {
            try
            {
                // NovosDadosRegistro goes first and IdentificadorRegistro second, matching the
                // service's parameter order. If Registro is null, the resulting exception is
                // raised inside the try and converted like any other failure.
                return Ok(modulo.AlteraRegistroScaRecompraPeca(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro));
            }
            catch (Exception ex)
            {
                var objResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objResult.StatusCode ?? 500, objResult.Value);
            }
        }

        /// <summary>
        /// Exclui um registro de ScaRecompraPeca
        /// </summary>        
        [AcceptVerbs("DELETE")]
        [Route("ExcluiRegistro/{Empresa}/{Revenda}/{ScaPedido}/{SequenciaItem}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ExcluiRegistroScaRecompraPeca(int Empresa , int Revenda, int ScaPedido , string SequenciaItem)
        {
            try
            {
                // SequenciaItem is bound as a string while the other three keys are ints. A URL
                // such as ExcluiRegistro/1/2/345/0001 therefore passes "0001" with its leading
                // zeros kept, while Empresa, Revenda and ScaPedido must parse as integers.
                return Ok(modulo.ExcluiRegistroScaRecompraPeca(Empresa, Revenda, ScaPedido, SequenciaItem));
            }
            catch (Exception ex)
            {
                var objResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(objResult.StatusCode ?? 500, objResult.Value);
            }
        }
    }
}
