using MelveLin.Application.Fabrica.Scania.Services;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Fabrica.Scania
{  
    /// <summary>
    /// The path repeats the controller name in its last segment; clients must call it in that form.
    /// </summary>
    [Route("Fabrica/Scania/ScaRetornoGarantiaItensMo/ScaRetornoGarantiaItensMo")]
    [ApiController]
    public class ScaRetornoGarantiaItensMoController : ControllerBase
    {
        /// <summary>
        /// Not read by any action; the route attribute is what sets the path.
        /// </summary>
        private const string rota = "Fabrica/Scania/ScaRetornoGarantiaItensMo/ScaRetornoGarantiaItensMo";
        /// <summary>
        /// Named like the modules in the sibling controllers but typed as a service; created per
        /// controller instance, so per request.
        /// </summary>
        private readonly ScaRetornoGarantiaItensMoService modulo = new ScaRetornoGarantiaItensMoService();

        /// <summary>
        /// Método para listar os registros de Scania Retorno Garantia Itens MO
        /// </summary>
        /// <response code="200">Consultar o registro de Scania Retorno Garantia Itens MO</response>
        /// <response code="412">Quando se tratar de exceção</response>
        [HttpGet("Lista")]
        [ProducesResponseType(200, Type = typeof(List<ScaRetornoGarantiaItensMoModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]        
        public ActionResult<List<ScaRetornoGarantiaItensMoModel>> ListaRegistrosScaRetornoGarantiaItensMo()
        {
            try
            {
                // No filter is taken, so the whole list from the service is returned at once with
                // 200.
                return  Ok(modulo.ObterListaScaRetornoGarantiaItensMo());
            }
            catch (Exception ex)
            {
                // All exceptions go through the shared exception manager, so this action returns
                // that result's status and message instead of a raw error.
                ObjectResult ret = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // A missing status code becomes 500, so a failure never reaches the client as a
                // 200.
                return StatusCode(ret.StatusCode ?? 500, ret.Value);
            }       
        }

        /// <summary>
        /// Método para consultar um Scania Retorno Garantia Itens MO
        /// </summary>
        /// <response code="200">Consultar o registro de Scania Retorno Garantia Itens MO</response>
        /// <response code="412">Quando se tratar de exceção</response>
        [HttpPost("ObtemRegistro")]
        [ProducesResponseType(200, Type = typeof(ScaRetornoGarantiaItensMoModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ScaRetornoGarantiaItensMoModel> ObtemRegistroScaRetornoGarantiaItensMo(ScaRetornoGarantiaItensMoBaseModel Identificador)
        {
            try
            {
                // The key travels in the POST body as the base model rather than in the URL.
                return  Ok(modulo.ObterRegistroScaRetornoGarantiaItensMo(Identificador));
            }
            catch (Exception ex)
            {
                ObjectResult ret = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(ret.StatusCode ?? 500, ret.Value);
            }
            
        }

        /// <summary>
        /// Método para registrar um Scania Retorno Garantia Itens MO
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
        public ActionResult<string> CriaRegistroScaRetornoGarantiaItensMo(ScaRetornoGarantiaItensMoModel Registro)
        {
            try
            {
                // The service's string result is returned with 200, documented as "OK" on success.
                return  Ok(modulo.CriaRegistroScaRetornoGarantiaItensMo(Registro));
            }
            catch (Exception ex)
            {
                ObjectResult ret = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(ret.StatusCode ?? 500, ret.Value);
            }       
            
        }

        /// <summary>
        /// Método para alterar dados de um registro de Scania Retorno Garantia Itens MO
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
        public ActionResult<string> AlteraRegistroScaRetornoGarantiaItensMo(ScaRetornoGarantiaItensMoEstruturaUpdateModel Registro)
        {
            try
            {

                // The body carries both the key that picks the item and its replacement data; the
                // service gets them as new data first, key second.
                return  Ok(modulo.AlteraRegistroScaRetornoGarantiaItensMo(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro));
            }
            catch (Exception ex)
            {
                ObjectResult ret = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(ret.StatusCode ?? 500, ret.Value);
            }
            
        }

        /// <summary>
        /// Método para realizar a exclusão de um registro de Scania Retorno Garantia Itens MO
        /// </summary>
        /// <remarks>
        ///
        ///     DELETE
        /// </remarks>
        /// <response code="200">Em caso de sucesso em exclusão do registro, é retornado "OK"</response>
        /// <response code="412">Quando se tratar de exceção</response>
        [HttpDelete("ExcluiRegistro/{IdRetornoGarantiaItensMo}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ExcluiRegistroScaRetornoGarantiaItensMo(long IdRetornoGarantiaItensMo)
        {
            try
            {
                
                // The item is picked only by the numeric id from the URL; a non-numeric segment
                // does not match this route.
                return  Ok(modulo.ExcluiRegistroScaRetornoGarantiaItensMo(IdRetornoGarantiaItensMo));
            }
            catch (Exception ex)
            {
                ObjectResult ret = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(ret.StatusCode ?? 500, ret.Value);
            }
            
        }
    }
}
