/*
 * Three GET endpoints ask the controller's module for a check-in or express-service PDF and return
 * it as a string in a 200 body. None of them catches exceptions.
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
        [HttpGetBeltaroAttribute("PDF/{Empresa}/{Revenda}/{NroCheckin}", new int[] { 412 })]
        public ActionResult<string> Pdf(int Empresa, int Revenda, int NroCheckin)
        {
            // The check-in PDF is keyed by NroCheckin, while the two express-service routes below
            // are keyed by a service-order number.
            string result = this.modulo.GeraPdfCheckin(Empresa, Revenda, NroCheckin);

            return Ok(result); // 200
        }

        [HttpGetBeltaroAttribute("PDF/AtendimentoExpresso/{Empresa}/{Revenda}/{NroOs}", new int[] { 412 })]
        public ActionResult<string> PdfAtendimentoExpresso(int Empresa, int Revenda, int NroOs)
        {
            string result = this.modulo.GeraPdfAtendimentoExpresso(Empresa, Revenda, NroOs);

            return Ok(result); // 200
        }

        [HttpGetBeltaroAttribute("PDF/AtendimentoExpressoMelveLin/{Empresa}/{Revenda}/{NroOs}", new int[] { 412 })]
        public ActionResult<string> PdfAtendimentoExpressoMelveLin(int Empresa, int Revenda, int NroOs)
        {
            // Same module method and route values as PdfAtendimentoExpresso; this route differs
            // only by passing true as the extra argument.
            string result = this.modulo.GeraPdfAtendimentoExpresso(Empresa, Revenda, NroOs, true);

            return Ok(result); // 200
        }
    }
}
