/*
 * Lists and updates sellers for the workshop through the FatVendedorModulo held by each controller
 * instance. Both actions forward their inputs unchanged and convert any exception through
 * ExceptionManager.RetornaMensagemDeErro, which falls back to status 500 when no code is supplied.
 */
using System;
using System.Collections.Generic;
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Oficina
{
    [Route("Oficina/Gestao/Vendedor")]
    [ApiController]
    public class GestaoVendedorController : ControllerBase
    {
        private FatVendedorModulo modulo = new FatVendedorModulo();

        /// <summary>
        /// RetornaFoto is a segment of the route template. Its C# default of false does not make it
        /// optional in the URL, so all three segments must be present. The flag is passed straight
        /// to the module.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("ObterVendedores/{CodigoEmpresa}/{CodigoRevenda}/{RetornaFoto}")]
        [ProducesResponseType(200, Type = typeof(List<GestaoVendedorModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<GestaoVendedorModel>> ObterVendedores(int CodigoEmpresa, int CodigoRevenda, bool RetornaFoto = false)
        {
            try
            {
                return Ok(this.modulo.ObterVendedores(CodigoEmpresa, CodigoRevenda,RetornaFoto));
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        [AcceptVerbs("PUT")]
        [Route("AtualizarVendedor")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AtualizarVendedor([FromBody] GestaoVendedorModel request)
        {
            try
            {
                modulo.AtualizarVendedor(request);
                // Interpolating a string literal simply yields the text "Vendedor alterado com
                // sucesso!".
                return Ok($"{"Vendedor"} alterado com sucesso!");
            }
            catch (Exception ex)
            {
                ObjectResult retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }
    }
}
