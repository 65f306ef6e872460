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
    public class MobileCheckinOficinaController : MelveLinControllerBase<MobileCheckinOficinaController>
    {
        readonly MobileCheckinOficinaApplicationModulo modulo = new MobileCheckinOficinaApplicationModulo();

        [HttpPostBeltaroAttribute("ObterKits", new int[] { 412 })]
        public ActionResult<List<ObterKitsResponseModel>> ObterListaKits(ObterKitsFiltroModel pFiltro)
        {
            return Ok(modulo.ObterListaKit(pFiltro)); //200
        }

        [HttpPostBeltaroAttribute("Cliente", new int[] { 412 })]
        public ActionResult<bool> TrocaProprietario(MobileTrocarProprietarioModel dados)
        {
            // The result is always true when no exception is thrown; failures surface only as
            // exceptions.
            this.modulo.TrocaProprietario(dados);

            return Ok(true); //200
        }

        [HttpGetBeltaroAttribute("Promocao/DRARORO/Lista/{Empresa}/{Revenda}/{Contato}/{ItemEstoque}", new int[] { 412 })]
        public ActionResult<List<DraroroPromocaoModel>> ObterListaPromocao(int Empresa, int Revenda, long Contato, int ItemEstoque)
        {
            // Obtendo promocoes DRARORO
            List<DraroroPromocaoModel> promocoes = this.modulo.ObterPromocoesDRARORO(Empresa, Revenda, Contato, ItemEstoque);

            return Ok(promocoes); // 200
        }

        [HttpPostBeltaroAttribute("Peca/Lista", new int[] { 412 })]
        public ActionResult<List<PecItemEstoqueSimplesModel>> ObterListaPecas(MobileCheckinOficinaPecasFiltroModel filtro)
        {
            List<PecItemEstoqueSimplesModel> participantes = this.modulo.ObterListaPecas(filtro);

            return Ok(participantes); // 200
        }

        /// <summary>
        /// Contato is an int here but a long in the promotion route, so larger contact numbers fail
        /// to bind on this route.
        /// </summary>
        [HttpGetBeltaroAttribute("Solicitacao/Periodico/{Empresa}/{Revenda}/{Contato}", new int[] { 412 })]
        public ActionResult<List<SolicitacaoPeriodicoModel>> ObterListaCompleta(int Empresa, int Revenda, int Contato)
        {
            List<SolicitacaoPeriodicoModel> participantes = this.modulo.ObterSolicitacaoPeriodico(Empresa, Revenda, Contato);

            return Ok(participantes); // 200
        }

        /// <summary>
        /// The PDF is returned as a string in the JSON body, not as a file stream.
        /// </summary>
        [HttpGetBeltaroAttribute("PDF/{Empresa}/{Revenda}/{NroCheckin}", new int[] { 412 })]
        public ActionResult<string> Pdf(int Empresa, int Revenda, int NroCheckin)
        {
            string result = this.modulo.GeraPdfCheckin(Empresa, Revenda, NroCheckin);

            return Ok(result); // 200
        }

        [HttpGetBeltaroAttribute("PDF/AtendimentoExpresso/{Empresa}/{Revenda}/{NroOs}", new int[] { 412 })]
        public ActionResult<string> PdfAtendimentoExpresso(int Empresa, int Revenda, int NroOs)
        {
            string result = this.modulo.GeraPdfAtendimentoExpresso(Empresa, Revenda, NroOs);

            return Ok(result); // 200
        }

        /// <summary>
        /// This is a POST with no body and returns true once PopulaChecklist returns without
        /// throwing.
        /// </summary>
        [HttpPostBeltaroAttribute("Checklist/{Empresa}/{Revenda}", new int[] { 412 })]
        public ActionResult<bool> PopulaChecklist(int Empresa, int Revenda)
        {
            this.modulo.PopulaChecklist(Empresa, Revenda);

            return Ok(true); // 200
        }

        [HttpGetBeltaroAttribute("PDF/AtendimentoExpressoMelveLin/{Empresa}/{Revenda}/{NroOs}", new int[] { 412 })]
        public ActionResult<string> PdfAtendimentoExpressoMelveLin(int Empresa, int Revenda, int NroOs)
        {
            // Same module call as the express-service PDF route, with the extra true flag as the
            // only difference.
            string result = this.modulo.GeraPdfAtendimentoExpresso(Empresa, Revenda, NroOs, true);

            return Ok(result); // 200
        }

        /// <summary>
        /// Unlike the other routes here, this one passes no status code array to the attribute, and
        /// NroCheckin is taken as long.
        /// </summary>
        [HttpGetBeltaroAttribute("OrdemServico/{Empresa}/{Revenda}/{NroCheckin}")]
        public ActionResult<List<int>> Obter(int Empresa, int Revenda, long NroCheckin)
        {
            List<int> ordensServico = modulo.ObterOrdensServico(Empresa, Revenda, NroCheckin);

            return Ok(ordensServico);
        }
    }
}
