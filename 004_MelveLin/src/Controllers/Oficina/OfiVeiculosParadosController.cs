using MelveLin.DTO.Models.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Oficina.Modulo;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Oficina
{
    /// <summary>
    /// The route template is the constant below, so renaming it changes every URL of this
    /// controller.
    /// </summary>
    [Route(rota)]
    [ApiController]
    public class OfiVeiculosParadosController : ControllerBase
    {
        private const string rota = "Oficina/OfiVeiculosParados"; // Ex.: https://localhost:5001/{prefixo getway}/Oficina/OfiVeiculosParados/...

        /// <summary>
        /// One module instance is created per controller instance, and ASP.NET Core creates a
        /// controller per request, so no module state is shared between requests.
        /// </summary>
        private readonly OfiVeiculosParadosModulo modulo = new OfiVeiculosParadosModulo();

        /// <summary>
        /// Retornar veículos parados
        /// </summary>
        /// <param name="empresa">Filtro obrigatório - Empresa.</param>
        /// <param name="revenda">Filtro obrigatório - Revenda.</param>
        /// <returns>Lista de OfiVeiculosParadosModel.</returns>

        [HttpGet("Lista/{Empresa}/{Revenda}")]
        [ProducesResponseType(typeof(List<OfiVeiculosParadosModel>), 200)] // Sucesso
        [ProducesResponseType(typeof(string), 412)] // Erro de negócio/validação
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)] // Erros inesperados
        public ActionResult<List<OfiVeiculosParadosModel>> ListaRegistrosOfiVeiculosParados(Int32 Empresa, Int32 Revenda)
        {
            // Every action follows the same pattern: the module result goes out as 200, and any
            // exception is turned into the status and body chosen by ExceptionManager.
            try
            {
                return Ok(this.modulo.ObterListaOfiVeiculosParados(Empresa, Revenda));
            }
            catch (Exception ex)
            {
                ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // When the mapped result has no status code, the response falls back to 500 so a
                // failure never reaches the client as 200.
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// Adicionar Registro de parada
        /// </summary>
        /// <param name="Registro">Apenas os parametros formadores da chave privada e campos obrigatórios</param>
        /// <returns>string Parada.</returns>
        [HttpPost("AdicionaParadaVeiculoRENNOTIA")]
        [ProducesResponseType(typeof(string), 200)] // Sucesso
        [ProducesResponseType(typeof(string), 412)] // Erro de negócio/validação
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)] // Erros inesperados
        public ActionResult<string> AdicionaParadaVeiculoRENNOTIA(OfiVeiculosParadosModel Registro)
        {
            try
            {
                // The body is bound from JSON because the class carries ApiController, so a
                // missing or malformed body is rejected with 400 before this line runs.
                return Ok(this.modulo.AdicionaParadaVeiculoRENNOTIA(Registro));
            }
            catch (Exception ex)
            {
                ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// Remover Registro de parada
        /// </summary>
        /// <param name="Revenda">Filtro obrigatório - Revenda.</param>
        /// <param name="Placa">Filtro obrigatório - Placa.</param>
        /// <returns>string Parada.</returns>
        [HttpDelete("RemoveParadaVeiculoRENNOTIA/{Empresa}/{Revenda}/{Placa}")]
        [ProducesResponseType(typeof(string), 200)] // Sucesso
        [ProducesResponseType(typeof(string), 412)] // Erro de negócio/validação
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)] // Erros inesperados
        public ActionResult<string> RemoveParadaVeiculoRENNOTIA(Int32 Empresa, Int32 Revenda, String Placa)
        {
            try
            {
                // Empresa is taken from the route together with Revenda and Placa, so all three
                // segments are required for the route to match.
                return Ok(this.modulo.RemoverParadaVeiculoRENNOTIA(Empresa, Revenda, Placa));
            }
            catch (Exception ex)
            {
                ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }
    }
}
