/*
 * Accepts receivable titles and TEF advance requests, passing each to the TituloReceberModulo held
 * by the controller. The two actions report errors differently. AdicionarTituloReceber returns 400
 * with the text from Conexao.GetInstance().RetornaMensagemUsuario. CriaAdiantamentoTEF uses the
 * status chosen by ExceptionManager.RetornaMensagemDeErro and falls back to 500 when none is set.
 */
using MelveLin.DTO.Models.Financeiro;
using MelveLin.DTO.Requests.Financeiro;
using MelveLin.DTO.Responses;
using MelveLin.ExceptionManager;
using MelveLin.Financeiro.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.Model;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Financeiro.Titulos
{
    [Route("TituloReceber")]
    [ApiController]
    public class TituloReceberController : ControllerBase
    {
        TituloReceberModulo TituloReceber = new TituloReceberModulo();

        [MethodGroup("Catalogo.OutrasApis.Financeiro")]
        [HttpPost("AdicionarTituloReceber")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(400, Type = typeof(string))]
        public ActionResult AdicionarTituloReceber(TituloReceberModel tituloReceber)
        {
            try
            {
                TituloReceber.PostTituloReceber(tituloReceber);
                // Only a fixed confirmation text is returned, not the stored title.
                return Ok(string.Format("{0} inserido(a) com sucesso!", "Título a Receber"));
            }
            catch (Exception exception)
            {
                var res = Conexao.GetInstance().RetornaMensagemUsuario(exception);
                return StatusCode(400, res);
            }
        }

        /// <summary>
        /// The route is the method name appended to the controller route, giving
        /// TituloReceber/CriaAdiantamentoTEF.
        /// </summary>
        [HttpPost]
        [Route(nameof(CriaAdiantamentoTEF))]
        [ProducesResponseType(200, Type = typeof(AdiantamentoTEFResponse))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<AdiantamentoTEFResponse> CriaAdiantamentoTEF(CriaAdiantamentoTEFRequest Payload)
        {
            try
            {
                // The module's AdiantamentoTEFResponse is returned unchanged as the 200 body.
                return Ok(TituloReceber.CriaAdiantamentoTEF(Payload));
            }
            catch (Exception exception)
            {
                var respException = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(exception);
                return StatusCode(respException.StatusCode ?? 500, respException.Value);
            }
        }
    }
}
