/*
 * A POST endpoint asks the controller's module to populate the checklist for a company and branch.
 * It answers 200 with true only after that call returns without throwing.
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
        [HttpPostBeltaroAttribute("Checklist/{Empresa}/{Revenda}", new int[] { 412 })]
        public ActionResult<bool> PopulaChecklist(int Empresa, int Revenda)
        {
            this.modulo.PopulaChecklist(Empresa, Revenda);

            return Ok(true); // 200
        }
    }
}
