/*
 * Provides list, read, create, update and delete endpoints for ScaItemEstoque records, each
 * delegating to one ScaItemEstoqueModulo instance held by the controller. Keys arrive from the
 * route for listing and deletion, and from the JSON body for reading, creating and updating. Every
 * action returns the module's result with 200. Any exception is turned by
 * ExceptionManager.RetornaMensagemDeErro into a status code, 500 when none is set, plus a body.
 */
using MelveLin.Fabrica.Ixrano.Modulos;
using System;
using System.Collections.Generic;
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Mvc;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.Fabrica.Scania.Modulos;

namespace MelveLin.Controllers.Fabrica.Scania
{
    [Route("Fabrica/Scania/ScaItemEstoque")]
    [ApiController]
    public class ScaItemEstoqueController : ControllerBase
    {
        
        private const string rota = "Fabrica/Scania/ScaItemEstoque";
        /// <summary>
        /// One module per controller instance, reused by every action. A failure in its constructor
        /// would happen during controller activation rather than inside the try blocks.
        /// </summary>
        private readonly ScaItemEstoqueModulo modulo = new ScaItemEstoqueModulo();
        
        [HttpGet]
        [Route("Lista/{Empresa}")]
        [ProducesResponseType(typeof(List<ScaItemEstoqueModel>), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<ScaItemEstoqueModel>> ListaRegistrosScaItemEstoque(int Empresa)
        {
            try
            {
                // Empresa comes from the path, so GET Fabrica/Scania/ScaItemEstoque/Lista/3 asks
                // the module for the list of Empresa 3.
                return Ok(modulo.ObterListaScaItemEstoque(Empresa));
            }
            catch (Exception Ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(Ex);
                // The ternary supplies 500 when the mapper leaves StatusCode null, and the cast
                // then yields the plain int that StatusCode(...) needs.
                return StatusCode((int)(retorno.StatusCode == null ? 500 : retorno.StatusCode), retorno.Value);
            }
        }

        [HttpPost]
        [Route("ObtemRegistro")]
        [ProducesResponseType(typeof(ScaItemEstoqueModel), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<ScaItemEstoqueModel> ObtemRegistroScaItemEstoque(ScaItemEstoqueBaseModel Identificador)
        {
            try
            {
                // The lookup key is a base model in the POST body, rather than path segments as in
                // the delete action.
                return Ok(modulo.ObterRegistroScaItemEstoque(Identificador));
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
        public ActionResult<string> CriaRegistroScaItemEstoque(ScaItemEstoqueModel Registro)
        {
            try
            {
                return Ok(modulo.CriaRegistroScaItemEstoque(Registro));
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
        public ActionResult<string> AlteraRegistroScaItemEstoque(ScaItemEstoqueEstruturaUpdateModel Registro)
        {
            try
            {
                // The update body carries both the new data and the identifier of the record to
                // change. They are passed in that order, new data first.
                return Ok(modulo.AlteraRegistroScaItemEstoque(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro));
            }
            catch (Exception Ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(Ex);
                return StatusCode((int)(retorno.StatusCode == null ? 500 : retorno.StatusCode), retorno.Value);
            }
        }

        [HttpDelete]
        [Route("ExcluiRegistro/{Empresa}/{ItemEstoque}")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> ExcluiRegistroScaItemEstoque(int Empresa, int ItemEstoque)
        {
            try
            {
                // Path segments bind by name, so DELETE .../ExcluiRegistro/3/120 calls the module
                // with Empresa 3 and ItemEstoque 120.
                return Ok(modulo.ExcluiRegistroScaItemEstoque(Empresa, ItemEstoque));
            }
            catch (Exception Ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(Ex);
                return StatusCode((int)(retorno.StatusCode == null ? 500 : retorno.StatusCode), retorno.Value);
            }
        }
        
    }
}
