/*
 * Manages media attached to a solicitation from mobile. It lists items by Empresa, Revenda,
 * Contato and NroSolicitacao, fetches one file by Id, saves, and deletes, all via
 * MobMidiaSolicitacaoModulo.
 */
using MelveLin.DTO.Requests.Mobile;
using MelveLin.DTO.Responses.Mobile;
using MelveLin.Infra.Atributos;
using MelveLin.Mobile.Modulo;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Mobile.Solicitacao.Midia
{
    [Route("Mobile/Solicitacao/Midia")]
    [ApiController]
    public class MobSolicitacaoMidiaController : MelveLinControllerBase<MobSolicitacaoMidiaController>
    {
        private readonly MobMidiaSolicitacaoModulo modulo = new();
        
        [HttpGetBeltaro("{Empresa}/{Revenda}/{Contato}/{NroSolicitacao}")]
        public ActionResult<List<MobSolicitacaoMidiaResponse>?> ObterLista(int Empresa, int Revenda, long Contato, int NroSolicitacao)
        {
            return Ok(modulo.ObterLista(Empresa, Revenda, Contato, NroSolicitacao));
        }

        /// <summary>
        /// The list route has four segments and this one has a single segment, so GET requests
        /// split by segment count. A non-numeric Id fails binding, which [ApiController] reports as
        /// 400 before the module runs.
        /// </summary>
        [HttpGetBeltaro("{Id}")]
        public ActionResult<MobSolicitacaoMidiaArquivoResponse?> Obter(int Id)
        {
            return Ok(modulo.Obter(Id));
        }

        [HttpPostBeltaro("")]
        public ActionResult<int> Atualiza(MobSolicitacaoMidiaRequest parametros)
        {
            // The int produced by the module's Atualiza is returned unchanged as the body.
            return Ok(modulo.Atualiza(parametros));
        }

        [HttpDeleteBeltaro("{Id}")]
        public ActionResult<bool> Deleta(int Id)
        {
            // True is returned only when Deleta finishes without throwing.
            modulo.Deleta(Id);
            return Ok(true);
        }
    }
}
