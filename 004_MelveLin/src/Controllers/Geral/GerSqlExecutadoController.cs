/*
 * Runs the release database scripts on demand and lists the scripts that failed, under the route
 * Geral/GerSqlExecutado, which comes from the [controller] token. Before a run, the action checks
 * the restricted time window and then whether a run is already in progress. If either check fails,
 * it throws BeltaroException with status 412. Errors from both actions go through
 * ExceptionManager.RetornaMensagemDeErro, whose status code is reused, or 500 when it has none.
 */
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Updates;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Mvc;

/// <summary>
/// Atulização de Banco de Dados
/// </summary>
namespace MelveLin.Controllers.Geral
{
    /// <summary>
    /// Web api de módulos de atualização de banco de dados
    /// </summary>
    [Route("Geral/[controller]")]
    [ApiController]
    public class GerSqlExecutadoController : ControllerBase
    {
        /// <summary>
        /// Módulo de Banco de dados versão
        /// </summary>
        private readonly GerDBVersaoModulo _gerDbVersaoModulo = new GerDBVersaoModulo(null);
        private readonly GerSqlExecutadoErroModulo _gerSqlExecutadoErroModulo = new GerSqlExecutadoErroModulo();
        [HttpPost]
        [Route("ExecutaScriptsRelease")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ExecutaScriptsRelease()
        {
            try
            {
                // The time-window check comes first, so a caller outside the window is refused
                // even when no run is active.
                if (!_gerDbVersaoModulo.HorarioRestrito())
                    throw new BeltaroException("Scripts só podem ser executados no horário restrito definido no menu Configuração - Monitoramento dos Scripts de Atualização.", statusCode: Microsoft.AspNetCore.Http.StatusCodes.Status412PreconditionFailed);

                // Refusing a second start while one is running keeps two executions of the same
                // scripts from overlapping.
                if (_gerDbVersaoModulo.ExecutandoScripts())
                    throw new BeltaroException("Já existe uma execução em andamento dos scripts, aguarde a conclusão.", statusCode: Microsoft.AspNetCore.Http.StatusCodes.Status412PreconditionFailed);

                var retorno = AtualizarBase.ExecutaScriptsCriticosAsync();
                return Ok(retorno);
            }
            catch (Exception ex)
            {
                ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // For example, a result whose StatusCode is null gives 500, while one carrying 412
                // is returned as 412.
                return StatusCode(erro.StatusCode ?? StatusCodes.Status500InternalServerError, erro.Value);
            }
        }

        [HttpGet]
        [Route("ObterScriptsComErro")]
        [ProducesResponseType(200, Type = typeof(List<GerSqlExecutadoErroModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<GerSqlExecutadoErroModel>> ObterScriptsComErro()
        {
            try
            {
                // This reads through the error module field, not the version module that the
                // script run uses.
                var retorno = _gerSqlExecutadoErroModulo.ObterScriptsComErroFormatados();
                return Ok(retorno);
            }
            catch (Exception ex)
            {
                ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? StatusCodes.Status500InternalServerError, erro.Value);
            }
        }
    }
}
