using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Pecas.Modulos;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Pecas.Inventario.Manutencao
{
    /// <summary>
    /// This class derives from Controller rather than ControllerBase, unlike the other controllers
    /// here, so it also carries the view helpers. Its actions use only the API results.
    /// </summary>
    [Route("Pecas/Inventario/Manutencao/CustoMedio")]
    [ApiController]
    public class PecCustoMedioController : Controller
    {
        /// <summary>
		/// Método que lista os Itens Inventario Custo Médio
		/// </summary>
		/// <returns>Retorna uma lista dos Itens Inventario Custo Médio</returns>
        [HttpGet("GetItensManutencaoCustoMedioCompleto/{empresa}/{revenda}")]
        [ProducesResponseType(typeof(List<PecInventarioModel>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<PecInventarioModel>> GetItensManutencaoCustoMedio(int empresa, int revenda)
        {
            try
            {
                // empresa and revenda come from the route as ints, so a non-numeric segment fails
                // routing or model binding before the module is called.
                return Ok(new PecItemInventarioModulo().GetItensManutencaoCustoMedio(empresa, revenda));
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
		/// Método que lista os Itens Inventario Custo Médio - SQL Simplificado
		/// </summary>
		/// <returns>Retorna uma lista dos Itens Inventario Custo Médio - SQL Simplificado</returns>
        [HttpGet("GetItensManutencaoCustoMedioSimplificado/{empresa}/{revenda}")]
        [ProducesResponseType(typeof(List<RetornaSqlSimplificado>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<RetornaSqlSimplificado>> GetItensManutencaoCustoMedioSimplificado(int empresa, int revenda)
        {
            try
            {
                return Ok(new PecItemInventarioModulo().GetItensManutencaoCustoMedioSimplificado(empresa, revenda));
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Altera o valor do item inventario, quantidade ou custo.
        /// </summary>
        /// <param name="request">Dados do item inventario a alterar.</param>
        /// <returns>Retorna a mensagem de alteração com sucesso.</returns>
        [HttpPut("AlteraItemManutencaoCustoMedio")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> AlteraItemManutencaoCustoMedio(RequestEditarCustoMedio request)
        {
            try
            {
                new PecItemInventarioModulo().AlteraItemManutencaoCustoMedio(request);
                // The interpolation only inserts a constant, so the message is always "Custo Médio
                // alterado com sucesso!".
                return Ok($"{"Custo Médio"} alterado com sucesso!");
            }
            catch (Exception ex)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }
    }
}
