using System;
using System.Collections.Generic;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Lorneren.Modulo;
using MelveLin.DTO.Models.Fabrica.Lorneren;
using MelveLin.DTO.Responses.Mobile;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Fabrica.Lorneren
{
    public partial class FabricaLornerenController
    {
        /// <summary>
        /// Both helper objects are created per controller instance, and ASP.NET Core builds a new
        /// controller for each request, so no state in them is shared between requests.
        /// </summary>
        FabricaLornerenModulo fabricaLorneren = new FabricaLornerenModulo();

        [AcceptVerbs("GET")]
        [Route("ObterCheckList/{Empresa}/{Revenda}/{NroOrdemServico}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ObterCheckList(int Empresa, int Revenda, int NroOrdemServico)
        {
            try
            {
                return Ok(fabricaLorneren.ObterCheckList(Empresa, Revenda, NroOrdemServico));
            }
            catch (Exception e)
            {
                // Every failure is returned as 400 with only the exception message as a plain
                // string, even though the declared error response is 500 with
                // BeltaroExceptionModel; clients must not rely on the documented shape.
                return StatusCode(400, e.Message);
            }
        }
    }
}
