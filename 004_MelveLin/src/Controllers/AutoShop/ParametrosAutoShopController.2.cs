/*
 * Exposes a GET endpoint that returns the catalog parameters from a static call on
 * OfiParametroModulo, so no instance state is involved. Any exception is turned into an
 * ObjectResult by the shared exception manager, and that result's status is sent with its body, or
 * 500 when it has no status.
 */
using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Enums;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.AutoShop
{
    public partial class ParametrosAutoShopController
    {
        [HttpGet("ObterParametrosCatalogo")]
        [ProducesResponseType(200, Type = typeof(DTO.Models.Tordavo.FraParametroCatalogoModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<DTO.Models.Tordavo.FraParametroCatalogoModel> ObterParametrosCatalogo()
        {
            try
            {
                return Ok(OfiParametroModulo.ObterParametrosCatalogo());
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode.GetValueOrDefault(500), erro.Value);
            }
        }
    }
}
