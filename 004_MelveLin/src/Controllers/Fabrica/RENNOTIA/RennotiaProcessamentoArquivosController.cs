using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.Infra.Atributos;
using Microsoft.AspNetCore.Mvc;
using MelveLin.Fabrica.RENNOTIA.Modulo;
using MelveLin.DTO.Models.Geral.RelatoriosApollo;

namespace MelveLin.Controllers.Fabrica.RENNOTIA
{
    /// <summary>
    /// Processamento de Arquivos VIN-DMS
    /// </summary>
    [Route("Fabrica/RENNOTIA/ProcessamentoArquivos")]
    [ApiController]
    public class RennotiaProcessamentoArquivosController : MelveLinControllerBase<RennotiaProcessamentoArquivosController>
    {
        #region Atributos

        /// <summary>
        /// One module instance per controller instance, created with the controller for each
        /// request that reaches it.
        /// </summary>
        private readonly RennotiaProcessamentoArquivosTtrModulo modulo = new RennotiaProcessamentoArquivosTtrModulo();
        #endregion

        #region Metodos
        /// <summary>
        /// Processar Arquivos TTR - RENNOTIA
        /// </summary>
        /// <param name="request"></param>
        /// <response code="200">Consultou com sucesso!</response>
        /// <response code="500">Exceção tratada, retorna a mensagem de erro tratada.</response>
        /// <returns></returns>
        [HttpPostBeltaro("ProcessarArquivosTTR", new int[] { 208, 412 })]
        public ActionResult<string> ProcessarArquivosTtr(RennotiaProcessarArquivosTtrModel request)
        {
            // Only hands the request to the module; the returned text says the work was added to
            // the process queue, so the files are not yet processed when this call returns.
            modulo.ProcessarArquivosTtr(request);

            // The 200 body is fixed text and carries no data from the queued job.
            return Ok("Processamento de Arquivos TTR adicionado na fila de processos!");
        }

        /// <summary>
        /// Objeto com as informações do último registro de controle do processamento dos arquivos ttr rennotia
        /// </summary>
        /// <response code="200">Consultou com sucesso!</response>
        /// <response code="500">Exceção tratada, retorna a mensagem de erro tratada.</response>
        /// <returns></returns>
        [HttpGetBeltaro("ObterInfoUltimaRequisicao")]
        public ActionResult<GerFilaProcessoModel> ObterInfoUltimaRequisicao()
        {
            // Reports the control record of the most recently queued TTR request, which may still
            // be pending.
            return Ok(modulo.ObterInfoUltimaRequisicao());
        }
        #endregion
    }
}
