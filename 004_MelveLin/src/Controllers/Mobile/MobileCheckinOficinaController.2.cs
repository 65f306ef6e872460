/*
 * A POST endpoint passes the owner-change data to the controller's module and answers 200 with
 * true once the call returns. With no try/catch, a failing call never produces the true reply.
 */
using MelveLin.Application.Mobile.Modulo;
using MelveLin.DTO.Models.Fabrica.DRARORO;
using MelveLin.DTO.Models.Mobile;
using MelveLin.DTO.Requests.Mobile;
using MelveLin.DTO.Results.Pecas;
using MelveLin.Infra.Atributos;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;

namespace MelveLin.Controllers.Mobile
{
    public partial class MobileCheckinOficinaController
    {
        [HttpPostBeltaroAttribute("Cliente", new int[] { 412 })]
        public ActionResult<bool> TrocaProprietario(MobileTrocarProprietarioModel dados)
        {
            this.modulo.TrocaProprietario(dados);

            return Ok(true); //200
        }
    }
}
