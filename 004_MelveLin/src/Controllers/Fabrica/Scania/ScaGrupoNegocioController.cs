/*
 * Exposes read-only HTTP endpoints under Fabrica/Scania/ScaGrupoNegocio that delegate to one
 * ScaGrupoNegocioModulo: a full list and a single record looked up by an identifier sent in the
 * request body. Both actions turn any exception into a response through
 * ExceptionManager.RetornaMensagemDeErro, falling back to 500 when it gives no status.
 */
using MelveLin.Fabrica.Ixrano.Modulos;
using Microsoft.AspNetCore.Mvc;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.Fabrica.Scania.Modulos;
using MelveLin.ExceptionManager;

namespace MelveLin.Controllers.Fabrica.Scania
{

    [Route(rota)]
    [ApiController]
    public class ScaGrupoNegocioController : ControllerBase
    {
        private const string rota = "Fabrica/Scania/ScaGrupoNegocio";

        private readonly ScaGrupoNegocioModulo modulo = new ScaGrupoNegocioModulo();		

        /// <summary>
        /// Retorna lista de todos os registros da tabela ScaGrupoNegocio.
        /// </summary>
        /// <returns>Retorna lista de registros.</returns>
        [HttpGet("Lista")]
        [ProducesResponseType(200, Type = typeof(List<ScaGrupoNegocioModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ScaGrupoNegocioModel>> ListaRegistrosScaGrupoNegocio()
        {
            try
            {
                // The module's only argument is passed as null; which records that returns is
                // decided inside ObterListaScaGrupoNegocio.
                return Ok(modulo.ObterListaScaGrupoNegocio(null));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// POST lets the identifier model be bound from the JSON body instead of query values.
        /// </summary>
        [HttpPost("ObtemRegistro")]
        [ProducesResponseType(200, Type = typeof(ScaGrupoNegocioModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ScaGrupoNegocioModel> ObtemRegistroScaGrupoNegocio(ScaGrupoNegocioBaseModel Identificador)
        {
            try
            {
                return Ok(modulo.ObterRegistroScaGrupoNegocio(Identificador));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }
    }
}
