using MelveLin.ExceptionManager;
using System;
using System.Net;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Pecas.Modulos;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Pecas
{
    /// <summary>
    /// This route sits under Inventario/Listagens, not under the controller name, so clients must
    /// use this full path.
    /// </summary>
    [Route("Pecas/Inventario/Listagens/PreviaInventario")]
    [ApiController]
    public class PecPreviaInventarioController : ControllerBase
    {
        PecPreviaInventarioModulo modulo = new PecPreviaInventarioModulo();
        /// <summary>
        /// The constant repeats the route text and is not read in this class.
        /// </summary>
        private const string rota = "Pecas/Inventario/Listagens/PreviaInventario";

        /// <summary>
        /// Obtém a configuração da prévia de inventário para o usuário informado.
        /// </summary>
        /// <param name="usuario">Usuário para buscar a configuração.</param>
        /// <returns>Registro de PEC_CONFIGURACAO_PREVIA_INVENTARIO</returns>
        /// <response code="200">Retorna o registro de PEC_CONFIGURACAO_PREVIA_INVENTARIO</response>
        /// <response code="500">Ocorreu um erro inesperado. Para mais detalhes em relação ao erro acesse o troubleshooting.</response>
        [HttpGet]
        [Route("Configuracao/{usuario}")]
        [ProducesResponseType(typeof(PecConfiguracaoPreviaInventario), (int)HttpStatusCode.OK)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)HttpStatusCode.InternalServerError)]
        public ActionResult<PecConfiguracaoPreviaInventario> ObterConfiguracao(int usuario)
        {
            try
            {
                // The user id is bound from the route segment; a value that is not a number fails
                // model binding before this method runs.
                return Ok(modulo.ObterConfiguracao(usuario));
            }
            catch (Exception ex)
            {
                var retornoMensagem = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(retornoMensagem.StatusCode ?? (int)HttpStatusCode.InternalServerError, retornoMensagem.Value);
            }
        }

        /// <summary>
        /// Obtém o registro da prévia de inventário de peças da empresa e revenda informadas.
        /// </summary>
        /// <returns>Registro de PEC_PREVIA_INVENTARIO</returns>
        /// <response code="200">Retorna o registro de PEC_PREVIA_INVENTARIO</response>
        /// <response code="412">Ocorreu um erro de negócio.</response>
        /// <response code="500">Ocorreu um erro inesperado. Para mais detalhes em relação ao erro acesse o troubleshooting.</response>
        [HttpGet]
        [Route("{empresa}/{revenda}")]
        [ProducesResponseType(typeof(PecPreviaInventarioModel), (int)HttpStatusCode.OK)]
        [ProducesResponseType(typeof(string), (int)HttpStatusCode.PreconditionFailed)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)HttpStatusCode.InternalServerError)]
        public ActionResult<PecPreviaInventarioModel> ObterPreviaInventario(int empresa, int revenda)
        {
            try
            {
                // Both company and branch come from the path; the module decides what happens when
                // no preview exists for the pair.
                return Ok(modulo.ObterPreviaInventario(empresa, revenda));
            }
            catch (Exception ex)
            {
                var retornoMensagem = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(retornoMensagem.StatusCode ?? (int)HttpStatusCode.InternalServerError, retornoMensagem.Value);
            }
        }

        /// <summary>
        /// Obtém o relatório em PDF da prévia de inventário de peças da empresa e revenda informadas.
        /// </summary>
        /// <returns>Relatorio em PDF da prévia do inventário.</returns>
        /// <response code="200">Retorna o relatorio em PDF da prévia do inventário</response>
        /// <response code="412">Ocorreu um erro de negócio.</response>
        /// <response code="500">Ocorreu um erro inesperado. Para mais detalhes em relação ao erro acesse o troubleshooting.</response>
        [HttpGet]
        [Route("Relatorio/{empresa}/{revenda}/{usuario}")]
        [ProducesResponseType(typeof(Byte[]), (int)HttpStatusCode.OK)]
        [ProducesResponseType(typeof(string), (int)HttpStatusCode.PreconditionFailed)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), (int)HttpStatusCode.InternalServerError)]
        public ActionResult<byte[]> GerarRelatorioPreviaInventario(int empresa, int revenda, int usuario)
        {
            try
            {
                // A new report module is built for each call, holding company, branch and user,
                // and GeraRelatorio returns the finished PDF bytes.
                byte[] arquivo = new RelatorioPecPreviaInventarioModulo(empresa, revenda, usuario)
                    .GeraRelatorio();

                // The file name gets the server's local time to the second, for example
                // RelatorioAtendimentosAtendidos-20240105-143210.pdf, so two downloads a second
                // apart get different names.
                return File(arquivo, "application/pdf", $"RelatorioAtendimentosAtendidos{DateTime.Now:-yyyyMMdd-HHmmss}.pdf");
            }
            catch (Exception ex)
            {
                var retornoMensagem = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                // Errors while building the report return the status and message body, not a PDF,
                // so clients must check the status before saving the bytes.
                return StatusCode(retornoMensagem.StatusCode ?? (int)HttpStatusCode.InternalServerError, retornoMensagem.Value);
            }
        }
    }
}
