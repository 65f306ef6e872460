/*
 * Exposes HTTP endpoints under Fabrica/Scania/IntegracaoClaw backed by two objects held in fields.
 * ScaIntegracaoClawService handles the exchanges with CLAW, sending warranty status and obtaining
 * a token. ScaIntegracaoClawModulo serves the stored status history and the list, read, create,
 * update and delete of ScaClawStatusGarantia records. Each action makes one call and returns its
 * result with 200, and every failure goes through ExceptionManager.RetornaMensagemDeErro, with 500
 * when no status is given.
 */
using MelveLin.Fabrica.Ixrano.Modulos;
using Microsoft.AspNetCore.Mvc;
using MelveLin.DTO.Results.Fabrica.Scania;
using MelveLin.DTO.Results.Fabrica.Ixrano;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.Application.Fabrica.Scania.Services;
using MelveLin.Fabrica.Scania.Modulos;
using MelveLin.ExceptionManager;

namespace MelveLin.Controllers.Fabrica.Scania
{

    [Route(rota)]
    [ApiController]
    public class ScaIntegracaoClawController : ControllerBase
    {
        /// <summary>
        /// Compile-time constant so the Route attribute can use it; note that the URL segment is
        /// IntegracaoClaw, not the class name.
        /// </summary>
        private const string rota = "Fabrica/Scania/IntegracaoClaw";

        /// <summary>
        /// Handles the calls that talk to CLAW, while the module field below handles the stored
        /// status records; both are built once per controller instance.
        /// </summary>
        private readonly ScaIntegracaoClawService scaIntegracaoClawService = new ScaIntegracaoClawService();
		private readonly ScaIntegracaoClawModulo scaIntegracaoClawModulo = new ScaIntegracaoClawModulo();

        /// <summary>
        /// Envia status de garantia para CLAW.
        /// </summary>
        [HttpPost("StatusGarantiaClaw")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> StatusGarantiaClaw(StatusGarantiaClawRequest filtroStatus)
        {
            try
            {
                // Whatever the service's string result reports about the send, it is returned as
                // the 200 body; only a thrown exception produces an error status.
                return Ok(scaIntegracaoClawService.StatusGarantiaClaw(filtroStatus));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// Obtem Token CLAW.
        /// </summary>
        [HttpPost("ObtemTokenClaw")]
        [ProducesResponseType(200, Type = typeof(ScaClawTokenGeradoResult))]
        [ProducesResponseType(412, Type = typeof(BeltaroExceptionModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ScaClawTokenGeradoResult> ObtemTokenClaw(ScaClawTokenRequest filtroToken)
        {
            try
            {
                // Returns the ScaClawTokenGeradoResult built by the service; the declared 412 is
                // reached only when RetornaMensagemDeErro assigns that status.
                return Ok(scaIntegracaoClawService.ObtemTokenClaw(filtroToken));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// Retorna Historico de retorno de Status de Garantia Claw.
        /// </summary>
        [HttpPost("HistoricoStatusGarantiaClaw")]
        [ProducesResponseType(200, Type = typeof(List<ScaClawStatusGarantiaResult>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ScaClawStatusGarantiaResult>> HistoricoStatusGarantiaClaw(HistoricoStatusGarantiaClawRequest filtroHistorico)
        {
            try
            {
                // The history comes from the module rather than the service, selected by the
                // fields of HistoricoStatusGarantiaClawRequest.
                return Ok(scaIntegracaoClawModulo.ObterHistoricoStatusGarantiaClaw(filtroHistorico));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// Retorna lista de todos os registros da tabela ScaClawStatusGarantia.
        /// </summary>
        /// <returns>Retorna lista de registros.</returns>
        [HttpGet("Lista")]
        [ProducesResponseType(200, Type = typeof(List<ScaClawStatusGarantiaResult>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ScaClawStatusGarantiaResult>> ListaRegistrosScaStatusGarantia()
        {
            try
            {
                // null is passed as the module's only argument; which records come back depends on
                // ObterListaScaStatusGarantia.
                return Ok(scaIntegracaoClawModulo.ObterListaScaStatusGarantia(null));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// POST so that the identifier result type can be bound from the JSON body.
        /// </summary>
        [HttpPost("ObtemRegistro")]
        [ProducesResponseType(200, Type = typeof(ScaClawStatusGarantiaResult))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<ScaClawStatusGarantiaResult> ObtemRegistroScaStatusGarantia(ScaClawStatusGarantiaBaseResult Identificador)
        {
            try
            {
                return Ok(scaIntegracaoClawModulo.ObterRegistroScaStatusGarantia(Identificador));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// Insere um novo registro na tabela ScaClawStatusGarantia.
        /// </summary>
        [HttpPost("CriaRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> CriaRegistroScaStatusGarantia(ScaClawStatusGarantiaResult Registro)
        {
            try
            {
                // Unlike CriaRegistroScaCadGrupoDefeito, there is no GetRegistro conversion and no
                // unique-key check here; the posted object goes to the module as it is, and any
                // failure takes the generic mapping.
                return Ok(scaIntegracaoClawModulo.CriaRegistroScaStatusGarantia(Registro));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// Altera um registro na tabela ScaClawStatusGarantia.
        /// </summary>
        [HttpPut("AlteraRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlteraRegistroScaStatusGarantia(ScaClawStatusGarantiaEstruturaUpdateResult Registro)
        {
            try
            {
                // One wrapper carries both the new field values and the key of the row to change;
                // they reach the module as separate arguments, data first.
                return Ok(scaIntegracaoClawModulo.AlteraRegistroScaStatusGarantia(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }

        /// <summary>
        /// Remove um registro na tabela ScaClawStatusGarantia.
        /// </summary>
        [HttpDelete("ExcluiRegistro/{IdStatusGarantia}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ExcluiRegistroScaStatusGarantia(long IdStatusGarantia)
        {
            // IdStatusGarantia comes from the URL path; with no route constraint, a non-numeric
            // segment fails to bind to long and [ApiController] answers 400 before this action
            // runs.
            try
            {
                return Ok(scaIntegracaoClawModulo.ExcluiRegistroScaStatusGarantia(IdStatusGarantia));
            }
            catch (Exception ex)
            {
                var erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(erro.StatusCode ?? 500, erro.Value);
            }
        }
    }
}
