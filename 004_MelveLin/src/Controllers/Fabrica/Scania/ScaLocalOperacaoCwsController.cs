/*
 * Offers list, read, create, update and delete endpoints for ScaLocalOperacaoCws records over one
 * ScaLocalOperacaoCwsModulo held by the controller. Listing is scoped by Empresa and Revenda
 * values from the path, and deletion takes the record id plus both of those values. The other
 * actions read models from the JSON body. Results go back with 200, and exceptions are mapped by
 * ExceptionManager.RetornaMensagemDeErro to its status code (500 if it gives none), with its value
 * as the body.
 */
using System;
using System.Collections.Generic;
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Mvc;
using MelveLin.DTO.Models.Fabrica;
using MelveLin.Fabrica.Modulos;

namespace MelveLin.Controllers.Fabrica.Scania
{
    [Route("Fabrica/Scania/ScaLocalOperacaoCws")]
    [ApiController]
    public class ScaLocalOperacaoCwsController : ControllerBase
    {
        
        private const string rota = "Fabrica/Scania/ScaLocalOperacaoCws";
        /// <summary>
        /// Shared by all actions of this controller instance. It is created before any action runs,
        /// so its construction is not covered by the actions' error handling.
        /// </summary>
        private readonly ScaLocalOperacaoCwsModulo modulo = new ScaLocalOperacaoCwsModulo();
        
        [HttpGet]
        [Route("Lista/{Empresa}/{Revenda}")]
        [ProducesResponseType(typeof(List<ScaLocalOperacaoCwsModel>), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<ScaLocalOperacaoCwsModel>> ListaRegistrosScaLocalOperacaoCws(int Empresa, int Revenda)
        {
            try
            {
                // Both keys are required path segments: GET .../Lista/1/2 lists with Empresa 1 and
                // Revenda 2, and a request missing either segment does not match this route.
                return Ok(modulo.ObterListaScaLocalOperacaoCws(Empresa, Revenda));
            }
            catch (Exception Ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(Ex);
                // Same fallback as every action here: a null mapped code becomes 500.
                return StatusCode((int)(retorno.StatusCode == null ? 500 : retorno.StatusCode), retorno.Value);
            }
        }

        [HttpPost]
        [Route("ObtemRegistro")]
        [ProducesResponseType(typeof(ScaLocalOperacaoCwsModel), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<ScaLocalOperacaoCwsModel> ObtemRegistroScaLocalOperacaoCws(ScaLocalOperacaoCwsBaseModel Identificador)
        {
            try
            {
                // The identifier is a base model from the POST body, so callers send the key
                // fields as JSON instead of in the URL.
                return Ok(modulo.ObterRegistroScaLocalOperacaoCws(Identificador));
            }
            catch (Exception Ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(Ex);
                return StatusCode((int)(retorno.StatusCode == null ? 500 : retorno.StatusCode), retorno.Value);
            }
        }

        [HttpPost]
        [Route("CriaRegistro")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> CriaRegistroScaLocalOperacaoCws(ScaLocalOperacaoCwsModel Registro)
        {
            try
            {
                return Ok(modulo.CriaRegistroScaLocalOperacaoCws(Registro));
            }
            catch (Exception Ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(Ex);
                return StatusCode((int)(retorno.StatusCode == null ? 500 : retorno.StatusCode), retorno.Value);
            }
        }

        [HttpPut]
        [Route("AlteraRegistro")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> AlteraRegistroScaLocalOperacaoCws(ScaLocalOperacaoCwsEstruturaUpdateModel Registro)
        {
            try
            {
                // Splits the update body into the new data and the identifier of the existing
                // record, which are passed to the module in that order.
                return Ok(modulo.AlteraRegistroScaLocalOperacaoCws(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro));
            }
            catch (Exception Ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(Ex);
                return StatusCode((int)(retorno.StatusCode == null ? 500 : retorno.StatusCode), retorno.Value);
            }
        }

        [HttpDelete]
        [Route("ExcluiRegistro/{IdLocalOperacao}/{Empresa}/{Revenda}")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> ExcluiRegistroScaLocalOperacaoCws(int IdLocalOperacao, int Empresa, int Revenda)
        {
            try
            {
                // Argument order follows the route, id first: DELETE .../ExcluiRegistro/7/1/2
                // passes IdLocalOperacao 7, Empresa 1 and Revenda 2 to the module.
                return Ok(modulo.ExcluiRegistroScaLocalOperacaoCws(IdLocalOperacao, Empresa, Revenda));
            }
            catch (Exception Ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(Ex);
                return StatusCode((int)(retorno.StatusCode == null ? 500 : retorno.StatusCode), retorno.Value);
            }
        }
        
    }
}
