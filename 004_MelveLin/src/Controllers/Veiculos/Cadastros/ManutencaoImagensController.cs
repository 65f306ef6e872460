/*
 * Exposes one POST endpoint that passes the posted filter request to
 * VeiModeloModulo.SelRegistroModelo and returns its SelRegistro result as 200, turning any
 * exception into an error response whose status and body come from ExceptionManager.
 */
using MelveLin.DTO.Models.Mobile;
using System;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Requests.Mobile;
using MelveLin.ExceptionManager;
using MelveLin.Mobile.Modulo;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Veiculo.Modulo;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;

namespace MelveLin.Controllers.Veiculos.Cadastros
{
    [Route("Veiculos/ManutencaoImagens")]
    [ApiController]
    public partial class ManutencaoImagensController : ControllerBase
    {
        /// <summary>
        /// Manutencao gerencial de dadosVeiculo/Imagens
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [AcceptVerbs("POST")]
        [Route("SelRegistroModelo")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroModelo(SelRegistroModeloRequest request)
        {
            try
            {
                // A new module instance is created on every call, and the fixed arguments 1 and
                // false are passed through unchanged.
                return Ok(new VeiModeloModulo().SelRegistroModelo(request, 1, false));
            }
            catch (System.Exception ex)
            {
                var validations = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // Falls back to 500 when the mapped error carries no status code.
                return StatusCode(validations.StatusCode ?? 500, validations.Value);
            }
        }
    }
}
