/*
 * Exposes HTTP endpoints that list, create, update and delete evaluation component records for a
 * company. Each action forwards to the controller's single VeiComponenteAvalModulo with a null
 * transaction and returns the result as 200. On any exception,
 * ExceptionManager.RetornaMensagemDeErro builds an ObjectResult, and its status code and body
 * become the response. The module instance is the only state the actions share, and they need no
 * call order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Microsoft.AspNetCore.Mvc;
using MelveLin.ExceptionManager;
using MelveLin.DTO.Models.VeiculoAtendimento;
using MelveLin.VeiculoAtendimento.Modulos;

namespace MelveLin.Controllers.Veiculos
{
    [Route("Veiculos/Atendimento/CadastrarComponentes")]
    [ApiController]
    public class VeiComponenteAvalController : ControllerBase
    {
        /// <summary>
        /// The field initializer creates the module, so each controller instance gets its own.
        /// ASP.NET Core activates controllers per request by default.
        /// </summary>
        private readonly VeiComponenteAvalModulo modulo = new VeiComponenteAvalModulo();


        [HttpGet]
        [Route("ObterListaComponentesAvaliacao/{Empresa}")]
        [ProducesResponseType(200, Type = typeof(List<VeiComponenteAvalModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<VeiComponenteAvalModel>> ListaRegistrosVeiComponenteAval(int Empresa)
        {
            try
            {
                // Empresa is bound from the URL segment. A non-integer segment fails binding, and
                // [ApiController] answers 400 before this line runs.
                List<VeiComponenteAvalModel> lista = this.modulo.ObterListaVeiComponenteAval(Empresa, (IDbTransaction)null);
                return Ok(lista);
            }
            catch (Exception ex)
            {
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // GetValueOrDefault(500) is used when the mapped result has no status code, so a
                // caught failure never reaches the client as 200.
                return StatusCode(exception.StatusCode.GetValueOrDefault(500), exception.Value);
            }
        }

        [HttpPost]
        [Route("CriaRegistroComponentesAvaliacao")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> CriaRegistroVeiComponenteAval(VeiComponenteAvalModel Registro)
        {
            try
            {
                string retorno = this.modulo.CriaRegistroVeiComponenteAval(Registro, (IDbTransaction)null);
                return Ok(retorno);
            }
            catch (Exception ex)
            {
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode.GetValueOrDefault(500), exception.Value);
            }
        }

        [HttpPut]
        [Route("AlteraRegistroComponentesAvaliacao")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlteraRegistroVeiComponenteAval(VeiComponenteAvalEstruturaUpdateModel Registro)
        {
            try
            {
                // The update wrapper carries two parts: the new field values and the identifier of
                // the record to change. They are passed to the module in that order.
                string retorno = this.modulo.AlteraRegistroVeiComponenteAval(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro, (IDbTransaction)null);
                return Ok(retorno);
            }
            catch (Exception ex)
            {
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode.GetValueOrDefault(500), exception.Value);
            }
        }

        [HttpDelete]
        [Route("ExcluiRegistroComponentesAvaliacao/{Empresa}/{ComponenteAval}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ExcluiRegistroVeiComponenteAval(int Empresa, string ComponenteAval)
        {
            try
            {
                // ComponenteAval is a string route segment, unlike the integer Empresa, so binding
                // accepts any text for it.
                string retorno = this.modulo.ExcluiRegistroVeiComponenteAval(Empresa, ComponenteAval, (IDbTransaction)null);
                return Ok(retorno);
            }
            catch (Exception ex)
            {
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode.GetValueOrDefault(500), exception.Value);
            }
        }
    }
}
