/*
 * Serves list, create, update and delete endpoints for optional-item evaluation records under the
 * Veiculos/VeiAvaliacaoOpcionais route. Each action delegates to the controller's
 * VeiOpcionalAvalModulo, passing null as the transaction argument. It wraps the module's return
 * value in a 200 response. Any exception goes through ExceptionManager.RetornaMensagemDeErro,
 * whose ObjectResult supplies the status code and body. Apart from the module instance, nothing is
 * kept between calls.
 */
using System;
using System.Collections.Generic;
using Microsoft.AspNetCore.Mvc;
using MelveLin.ExceptionManager;
using MelveLin.DTO.Models.VeiAvaliacaoOpcionais;
using MelveLin.VeiAvaliacaoOpcionais.Modulos;

namespace MelveLin.Controllers.Veiculos
{
    [Route("Veiculos/VeiAvaliacaoOpcionais")]
    [ApiController]
    public class VeiOpcionalAvalController : ControllerBase
    {
        /// <summary>
        /// The module is built with the controller rather than injected. With default per-request
        /// controller activation, each request gets a fresh module.
        /// </summary>
        private readonly VeiOpcionalAvalModulo modulo = new VeiOpcionalAvalModulo();


        [HttpGet]
        [Route("ObterListaAvaliacaoOpcional/{Empresa}")]
        [ProducesResponseType(200, Type = typeof(List<VeiOpcionalAvalModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<VeiOpcionalAvalModel>> ListaRegistrosVeiOpcionalAval(int Empresa)
        {
            try
            {
                // A plain null is passed for the transaction parameter, so the listing runs
                // without a transaction supplied by this caller.
                List<VeiOpcionalAvalModel> lista = this.modulo.ObterListaVeiOpcionalAval(Empresa, null);
                return Ok(lista);
            }
            catch (Exception ex)
            {
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // A missing status code on the mapped result becomes 500, so a caught error is
                // never reported as success.
                return StatusCode(exception.StatusCode.GetValueOrDefault(500), exception.Value);
            }
        }

        [HttpPost]
        [Route("CriaRegistroAvaliacaoOpcional")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> CriaRegistroVeiOpcionalAval(VeiOpcionalAvalModel Registro)
        {
            try
            {
                string retorno = this.modulo.CriaRegistroVeiOpcionalAval(Registro, null);
                return Ok(retorno);
            }
            catch (Exception ex)
            {
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode.GetValueOrDefault(500), exception.Value);
            }
        }

        [HttpPut]
        [Route("AlteraRegistroAvaliacaoOpcional")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlteraRegistroVeiOpcionalAval(VeiOpcionalAvalEstruturaUpdateModel Registro)
        {
            try
            {
                // NovosDadosRegistro holds the replacement values and IdentificadorRegistro
                // selects the record. Both come from one PUT body and are handed over separately.
                string retorno = this.modulo.AlteraRegistroVeiOpcionalAval(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro, null);
                return Ok(retorno);
            }
            catch (Exception ex)
            {
                ObjectResult exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode.GetValueOrDefault(500), exception.Value);
            }
        }

        [HttpDelete]
        [Route("ExcluiRegistroAvaliacaoOpcional/{Empresa}/{OpcionalAval}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ExcluiRegistroVeiOpcionalAval(int Empresa, string OpcionalAval)
        {
            try
            {
                // Both keys come from the URL path. Empresa must parse as an integer or
                // [ApiController] returns 400, while OpcionalAval accepts any text.
                string retorno = this.modulo.ExcluiRegistroVeiOpcionalAval(Empresa, OpcionalAval, null);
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
