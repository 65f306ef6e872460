using MelveLin.Fabrica.Ixrano.Modulos;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Scania.Modulos;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Fabrica.Scania
{  
    /// <summary>
    /// The last segment repeats the controller name, so the full path carries it twice; callers
    /// must use this exact prefix.
    /// </summary>
    [Route("Fabrica/Scania/ScaRetornoGarantia/ScaRetornoGarantia")]
    [ApiController]
    public class ScaRetornoGarantiaController : ControllerBase
    {
        /// <summary>
        /// Not read by any action; the route attribute decides the URL.
        /// </summary>
        private const string rota = "Fabrica/Scania/ScaRetornoGarantia/ScaRetornoGarantia";
        /// <summary>
        /// One instance per controller, and so per request, built here rather than injected.
        /// </summary>
        private readonly ScaRetornoGarantiaModulo modulo = new ScaRetornoGarantiaModulo();
            
        /// <summary>
        /// Método para listar os registros de Scania Retorno Garantia
        /// </summary>
        /// <response code="200">Consultar o registro de Scania Retorno Garantia</response>
        /// <response code="412">Quando se tratar de exceção</response>
        [HttpGet("Lista")]
        [ProducesResponseType(200, Type = typeof(List<ScaRetornoGarantiaModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]        
        public ActionResult<List<ScaRetornoGarantiaModel>> ListaRegistrosScaRetornoGarantia()
        {
            try
            {
                // The list takes no filter, so every return record the module yields is sent back
                // in one response.
                return  Ok(modulo.ObterListaScaRetornoGarantia());
            }
            catch (Exception ex)
            {
                // Errors from the module are mapped to a status and message by the shared
                // exception manager instead of escaping to the framework.
                ObjectResult ret = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // A null status from the manager falls back to 500, keeping errors off the 200
                // path.
                return StatusCode(ret.StatusCode ?? 500, ret.Value);
            }       
        }

        /// <summary>
        /// Método para consultar um Scania Retorno Garantia
        /// </summary>
        /// <response code="200">Consultar o registro de Scania Retorno Garantia</response>
        /// <response code="412">Quando se tratar de exceção</response>
        [HttpPost("ObtemRegistro")]
        [ProducesResponseType(200, Type = typeof(ScaRetornoGarantiaModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ScaRetornoGarantiaModel> ObtemRegistroScaRetornoGarantia(ScaRetornoGarantiaBaseModel Identificador)
        {
            try
            {
                // The key comes in the POST body as the base model, so a lookup is a POST, not a
                // GET.
                return  Ok(modulo.ObterRegistroScaRetornoGarantia(Identificador));
            }
            catch (Exception ex)
            {
                ObjectResult ret = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(ret.StatusCode ?? 500, ret.Value);
            }
            
        }

        /// <summary>
        /// Método para registrar um Scania Retorno Garantia
        /// </summary>
        /// <remarks>
        ///
        ///     POST
        /// </remarks>
        /// <response code="200">Em caso de sucesso em criação do registro, é retornado "OK"</response>
        /// <response code="412">Quando se tratar de exceção</response>
        [HttpPost("CriaRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> CriaRegistroScaRetornoGarantia(ScaRetornoGarantiaModel Registro)
        {
            try
            {
                // On success the string from the module is returned with 200, documented as "OK".
                return  Ok(modulo.CriaRegistroScaRetornoGarantia(Registro));
            }
            catch (Exception ex)
            {
                ObjectResult ret = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(ret.StatusCode ?? 500, ret.Value);
            }       
            
        }

        /// <summary>
        /// Método para alterar dados de um registro de Scania Retorno Garantia
        /// </summary>
        /// <remarks>
        ///
        ///     PUT
        /// </remarks>
        /// <response code="200">Em caso de sucesso em alteração dos dados do registro, é retornado "OK"</response>
        /// <response code="412">Quando se tratar de exceção</response>
        [HttpPut("AlteraRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlteraRegistroScaRetornoGarantia(ScaRetornoGarantiaEstruturaUpdateModel Registro)
        {
            try
            {

                // One body holds both the key of the record to change and its new data; both parts
                // must be filled for the module to find and update it.
                return  Ok(modulo.AlteraRegistroScaRetornoGarantia(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro));
            }
            catch (Exception ex)
            {
                ObjectResult ret = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(ret.StatusCode ?? 500, ret.Value);
            }
            
        }

        /// <summary>
        /// Método para realizar a exclusão de um registro de Scania Retorno Garantia
        /// </summary>
        /// <remarks>
        ///
        ///     DELETE
        /// </remarks>
        /// <response code="200">Em caso de sucesso em exclusão do registro, é retornado "OK"</response>
        /// <response code="412">Quando se tratar de exceção</response>
        [HttpDelete("ExcluiRegistro/{IdRetornoGarantia}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ExcluiRegistroScaRetornoGarantia(long IdRetornoGarantia)
        {
            try
            {
                
                // The whole key is a single numeric id from the URL; a value that is not a number
                // fails routing before this action runs.
                return  Ok(modulo.ExcluiRegistroScaRetornoGarantia(IdRetornoGarantia));
            }
            catch (Exception ex)
            {
                ObjectResult ret = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(ret.StatusCode ?? 500, ret.Value);
            }
            
        }
    }
}
