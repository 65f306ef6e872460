/*
 * Serves the label-printing flow for incoming parts through three POST endpoints: one returns the
 * items of an invoice, one searches NFS records and one lists print groups. The three modules are
 * held in readonly fields, and each endpoint uses exactly one of them. ASP.NET Core creates a
 * controller per request by default, so these instances are not shared between requests. Each
 * action passes its request body on unchanged and wraps the result in a 200 response.
 */
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Gerencial.Modulos.Pecas;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Pecas.Transacoes.Entradas
{
    [Route("Pecas/Transacoes/Entradas")]
    [ApiController]
    public partial class PecEtiquetasPrateleirasController : ControllerBase
    {
        /// <summary>
        /// Created when the controller is built and used only by RetornaItensNotaFiscal.
        /// </summary>
        readonly FatMovimentoItemModulo moduloItemModulo = new FatMovimentoItemModulo();
        readonly FatMovimentoCapaModulo moduloCapaModulo = new FatMovimentoCapaModulo();
        readonly PecasGrupoModulo moduloGrupoModulo = new PecasGrupoModulo();

        /// <summary>
        /// Retorna itens de uma nota fiscal para impressão de etiqueta
        /// </summary>
        /// <param name="request"></param>
        /// <returns>Retorna uma lista de Retorno Pecas</returns>
        [HttpPost("RetornaItensNotaFiscal")]
        [ProducesResponseType(typeof(List<RetornoPecas>), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<RetornoPecas>> RetornaItensNotaFiscal(RetornoPecasRequest request)
        {
            try
            {
                // A 412 response is declared for this route, but this line only yields 200; any
                // other code comes from the exception mapping in the catch.
                return Ok(moduloItemModulo.RetornaItensNotaFiscal(request));
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // Falls back to 500 when the mapped exception has no status code.
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Seleciona NFS 
        /// </summary>
        /// <param name="request"></param>
        /// <returns>Retorna um registro de seleção</returns>
        [HttpPost("SelRegistroBuscaNFS")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(string), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> BuscaPecaNFS(SelRegistroBuscarNFS request)
        {
            try
            {
                // Clients reach this through the route name SelRegistroBuscaNFS, not the C# method
                // name BuscaPecaNFS.
                return Ok(moduloCapaModulo.BuscaPecaNFS(request));
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Seleção dos registros com o grupo de impressão de tag
        /// </summary>
        /// <param name="request">Modelo de dados de busca</param>
        /// <returns>Selecionar registro Id e Sigla</returns>
        [HttpPost("SelRegistroGrupoImpressao")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelecionaGrupoImpressao(SelRegistroGrupoImpressao request)
        {
            try
            {
                // Unlike the other two endpoints, this route declares no 412 response; its public
                // route is SelRegistroGrupoImpressao.
                return Ok(moduloGrupoModulo.SelecionaGrupoImpressao(request));
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }
    }
}
