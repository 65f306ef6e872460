/*
 * Exposes mobile workshop check-in lookups as HTTP endpoints, each a thin pass-through to one
 * shared application module. The routes return a kit list, a part list, periodic requests, or
 * service order numbers. Filters come from the POST body and identifiers from GET route segments.
 * Each result is returned with status 200 exactly as the module produced it. No action catches
 * exceptions, so any error is left to the base class or the request pipeline.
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
    [Route("Mobile/Oficina/Checkin")]
    [ApiController]
    public partial class MobileCheckinOficinaController : MelveLinControllerBase<MobileCheckinOficinaController>
    {
        /// <summary>
        /// The field is created with the controller and is used by every action; it is never
        /// replaced.
        /// </summary>
        readonly MobileCheckinOficinaApplicationModulo modulo = new MobileCheckinOficinaApplicationModulo();

        /// <summary>
        /// The custom attribute takes the route and an int array; the same array is repeated on the
        /// next two actions.
        /// </summary>
        [HttpPostBeltaroAttribute("ObterKits", new int[] { 412 })]
        public ActionResult<List<ObterKitsResponseModel>> ObterListaKits(ObterKitsFiltroModel pFiltro)
        {
            // The module result goes straight into the 200 response with no null check or
            // reshaping.
            return Ok(modulo.ObterListaKit(pFiltro)); //200
        }

        [HttpPostBeltaroAttribute("Peca/Lista", new int[] { 412 })]
        public ActionResult<List<PecItemEstoqueSimplesModel>> ObterListaPecas(MobileCheckinOficinaPecasFiltroModel filtro)
        {
            List<PecItemEstoqueSimplesModel> participantes = this.modulo.ObterListaPecas(filtro);

            return Ok(participantes); // 200
        }

        /// <summary>
        /// Empresa, Revenda and Contato are bound from the route segments in that order and passed
        /// on in the same order.
        /// </summary>
        [HttpGetBeltaroAttribute("Solicitacao/Periodico/{Empresa}/{Revenda}/{Contato}", new int[] { 412 })]
        public ActionResult<List<SolicitacaoPeriodicoModel>> ObterListaCompleta(int Empresa, int Revenda, int Contato)
        {
            List<SolicitacaoPeriodicoModel> participantes = this.modulo.ObterSolicitacaoPeriodico(Empresa, Revenda, Contato);

            return Ok(participantes); // 200
        }

        /// <summary>
        /// This is the only action here declared without the int array argument.
        /// </summary>
        [HttpGetBeltaroAttribute("OrdemServico/{Empresa}/{Revenda}/{NroCheckin}")]
        public ActionResult<List<int>> Obter(int Empresa, int Revenda, long NroCheckin)
        {
            // NroCheckin is bound as a long, while the service order numbers come back as ints.
            List<int> ordensServico = modulo.ObterOrdensServico(Empresa, Revenda, NroCheckin);

            return Ok(ordensServico);
        }
    }
}
