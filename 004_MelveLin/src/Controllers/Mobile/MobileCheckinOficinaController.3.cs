/*
 * Lists DRARORO promotions for one company, dealership, contact and stock item, all taken from the
 * route, through the controller's modulo field.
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
        /// <summary>
        /// There is no try/catch, so any exception from ObterPromocoesDRARORO leaves this action
        /// unhandled. Contato is bound as long; the other route segments are bound as int.
        /// </summary>
        [HttpGetBeltaroAttribute("Promocao/DRARORO/Lista/{Empresa}/{Revenda}/{Contato}/{ItemEstoque}", new int[] { 412 })]
        public ActionResult<List<DraroroPromocaoModel>> ObterListaPromocao(int Empresa, int Revenda, long Contato, int ItemEstoque)
        {
            // Obtendo promocoes DRARORO
            List<DraroroPromocaoModel> promocoes = this.modulo.ObterPromocoesDRARORO(Empresa, Revenda, Contato, ItemEstoque);

            return Ok(promocoes); // 200
        }
    }
}
