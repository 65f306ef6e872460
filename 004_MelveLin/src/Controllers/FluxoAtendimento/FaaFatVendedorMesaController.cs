/*
 * Serves the vendedor-to-mesa configuration. One POST reads the FaaFatVendedorMesaModel list for
 * an empresa and revenda taken from the path, and one PUT moves the vendedores described in the
 * body to a mesa number taken from the path. Both actions delegate to one FaaFatVendedorMesaModulo
 * field and turn exceptions into error responses the same way as the objetivo controller.
 */
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.DTO.Models.Faturamento;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.FluxoAtendimento
{
    [Route("Faa/Configuracao/Vendedores")]
    [ApiController]
    public class FaaFatVendedorMesaController : ControllerBase
    {
        private readonly FaaFatVendedorMesaModulo Modulo = new FaaFatVendedorMesaModulo();

        /// <summary>
        /// Reading is mapped to POST, but no body parameter is declared; empresa and revenda come
        /// only from the route.
        /// </summary>
        [HttpPost("ObterVendedoresMesa/{empresa}/{revenda}")]
        [ProducesResponseType(200, Type = typeof(List<FaaFatVendedorMesaModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<FaaFatVendedorMesaModel>> ObterVendedoresMesa(int empresa, int revenda)
        {
            try
            {
                return Ok(Modulo.GetVendedoresMesa(empresa, revenda));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// novaMesa binds from the path and dadosOrigem from the body. For example, a PUT to
        /// AlterarVendedoresMesa/3 passes 3 to the module as the target mesa.
        /// </summary>
        [HttpPut, Route("AlterarVendedoresMesa/{novaMesa}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlterarVendedoresMesa(FaaFatVendedorMesaBaseModel dadosOrigem, int novaMesa)
        {
            try
            {
                Modulo.PutVendedoresMesa(dadosOrigem, novaMesa);
                // The fixed reply "Mesa alterado com sucesso!" is sent only after
                // PutVendedoresMesa returned without throwing.
                return Ok(String.Format("{0} alterado com sucesso!", "Mesa"));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }
    }
}
