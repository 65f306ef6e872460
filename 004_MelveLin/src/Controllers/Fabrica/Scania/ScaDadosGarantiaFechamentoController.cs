/*
 * Exposes endpoints under Fabrica/Scania/ScaDadosGarantiaFechamento to search, view details of,
 * close, reconsider and read conference data for ScaDadosGarantia records. Records are addressed
 * in two ways: singly by the long idRetornoGarantia, or as a group by the empresa/revenda/nroOs
 * path key. Each way has its own detail and closing actions. Every action forwards to one
 * ScaDadosGarantiaFechamentoService and converts exceptions through RetornaMensagemDeErro, falling
 * back to 500 when no status is given.
 */
using MelveLin.Application.Fabrica.Scania.Services;
using MelveLin.DTO.Attributes;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.DTO.Results.Fabrica.Scania;
using MelveLin.DTO.Results.Fabrica.Ixrano;
using MelveLin.ExceptionManager;
using MelveLin.Infra;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Fabrica.Scania
{
    [Route("Fabrica/Scania/ScaDadosGarantiaFechamento")]
    [ApiController]
    public class ScaDadosGarantiaFechamentoController : ControllerBase
    {
        /// <summary>
        /// Built with new() per controller instance, and ASP.NET Core creates controllers per
        /// request by default, so no service state is kept between requests here.
        /// </summary>
        private readonly ScaDadosGarantiaFechamentoService modulo = new();

        private const string rota = "Fabrica/Scania/ScaDadosGarantiaFechamento";

        [AcceptVerbs("POST")]
        [Route("BuscaDadosGarantiaFechamento")]
        [ProducesResponseType(typeof(List<ScaDadosGarantiaFechamentoAgrupadoOsResult>), (int)MelveLinCore.BeltaroHttpStatusCode.Success_OK)]
        [ProducesResponseType(typeof(string), (int)MelveLinCore.BeltaroHttpStatusCode.ClientError_PreconditionFailed)]
        [ProducesResponseType(typeof(MelveLin.ExceptionManager.BeltaroExceptionModel), (int)MelveLinCore.BeltaroHttpStatusCode.ServerError_InternalServerError)]
        public ActionResult<List<ScaDadosGarantiaFechamentoAgrupadoOsResult>> BuscaDadosGarantiaFechamento(ScaDadosGarantiaFechamentoRequest filtro)
        {
            try
            {
                // The filter arrives as the POST body and goes to the service's
                // BuscaDadosGarantiaFechamentoAgrupadoOs. The response is therefore a list of
                // ScaDadosGarantiaFechamentoAgrupadoOsResult, not per-record details.
                return Ok(modulo.BuscaDadosGarantiaFechamentoAgrupadoOs(filtro));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // This is the same generic mapping used by every action in this class. There is no
                // UNIQUE KEY special case here, so constraint errors get whatever status
                // RetornaMensagemDeErro assigns, or 500.
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Returns detail for a single record, keyed by the long idRetornoGarantia in the path. For
        /// example, GET .../BuscaDadosGarantiaDetalhesFechamentoIndividual/1001 passes 1001 to the
        /// service.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("BuscaDadosGarantiaDetalhesFechamentoIndividual/{idRetornoGarantia}")]
        [ProducesResponseType(typeof(ScaDadosGarantiaFechamentoDetalheResult), (int)MelveLinCore.BeltaroHttpStatusCode.Success_OK)]
        [ProducesResponseType(typeof(string), (int)MelveLinCore.BeltaroHttpStatusCode.ClientError_PreconditionFailed)]
        [ProducesResponseType(typeof(MelveLin.ExceptionManager.BeltaroExceptionModel), (int)MelveLinCore.BeltaroHttpStatusCode.ServerError_InternalServerError)]
        public ActionResult<ScaDadosGarantiaFechamentoDetalheResult> BuscaDadosGarantiaDetalhesFechamentoIndividual(long idRetornoGarantia)
        {
            try
            {
                return Ok(modulo.BuscaDadosGarantiaDetalhesFechamentoIndividual(idRetornoGarantia));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// This is the grouped counterpart of the individual detail action, and its three int path
        /// segments form the key. GET .../BuscaDadosGarantiaDetalhesFechamentoAgrupado/1/2/345
        /// calls the service with empresa 1, revenda 2 and nroOs 345 and returns a list of detail
        /// results.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("BuscaDadosGarantiaDetalhesFechamentoAgrupado/{empresa}/{revenda}/{nroOs}")]
        [ProducesResponseType(typeof(ScaDadosGarantiaFechamentoDetalheResult), (int)MelveLinCore.BeltaroHttpStatusCode.Success_OK)]
        [ProducesResponseType(typeof(string), (int)MelveLinCore.BeltaroHttpStatusCode.ClientError_PreconditionFailed)]
        [ProducesResponseType(typeof(MelveLin.ExceptionManager.BeltaroExceptionModel), (int)MelveLinCore.BeltaroHttpStatusCode.ServerError_InternalServerError)]
        public ActionResult<List<ScaDadosGarantiaFechamentoDetalheResult>> BuscaDadosGarantiaDetalhesFechamentoAgrupado(int empresa, int revenda, int nroOs)
        {
            try
            {
                return Ok(modulo.BuscaDadosGarantiaDetalhesFechamentoAgrupado(empresa, revenda, nroOs));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }


        /// <summary>
        /// Closing is a POST with no body. The only input is the path id, and the service's string
        /// result becomes the 200 response body.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("FechamentoIndividual/{idRetornoGarantia}")]
        [ProducesResponseType(typeof(string), (int)MelveLinCore.BeltaroHttpStatusCode.Success_OK)]
        [ProducesResponseType(typeof(string), (int)MelveLinCore.BeltaroHttpStatusCode.ClientError_PreconditionFailed)]
        [ProducesResponseType(typeof(MelveLin.ExceptionManager.BeltaroExceptionModel), (int)MelveLinCore.BeltaroHttpStatusCode.ServerError_InternalServerError)]
        public ActionResult<string> FechamentoIndividual(long idRetornoGarantia)
        {
            try
            {
                return Ok(modulo.FechamentoIndividual(idRetornoGarantia));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Closes by the same empresa/revenda/nroOs key as the grouped detail action, so a caller
        /// can view and then close a group using the same path values.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("FechamentoAgrupado/{empresa}/{revenda}/{nroOs}")]
        [ProducesResponseType(typeof(string), (int)MelveLinCore.BeltaroHttpStatusCode.Success_OK)]
        [ProducesResponseType(typeof(string), (int)MelveLinCore.BeltaroHttpStatusCode.ClientError_PreconditionFailed)]
        [ProducesResponseType(typeof(MelveLin.ExceptionManager.BeltaroExceptionModel), (int)MelveLinCore.BeltaroHttpStatusCode.ServerError_InternalServerError)]
        public ActionResult<string> FechamentoAgrupado(int empresa, int revenda, int nroOs)
        {
            try
            {
                return Ok(modulo.FechamentoAgrupado(empresa, revenda, nroOs));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }


        /// <summary>
        /// This is the only action here besides the search that takes a body model. The whole
        /// reconsideration request is forwarded unchanged, and its string result is returned.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("Reconsideracao")]
        [ProducesResponseType(typeof(string), (int)MelveLinCore.BeltaroHttpStatusCode.Success_OK)]
        [ProducesResponseType(typeof(string), (int)MelveLinCore.BeltaroHttpStatusCode.ClientError_PreconditionFailed)]
        [ProducesResponseType(typeof(MelveLin.ExceptionManager.BeltaroExceptionModel), (int)MelveLinCore.BeltaroHttpStatusCode.ServerError_InternalServerError)]
        public ActionResult<string> Reconsideracao(ScaDadosGarantiaReconsideracaoRequest reconsideracaoRequest)
        {
            try
            {
                return Ok(modulo.Reconsideracao(reconsideracaoRequest));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Adds nroSolicitacao to the grouped key. All four path segments must parse as int, for
        /// example .../RegravaSituacaoRRAnterior/1/2/345/7; otherwise [ApiController] rejects the
        /// request with 400 before the service is called.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("RegravaSituacaoRRAnterior/{empresa}/{revenda}/{nroOs}/{nroSolicitacao}")]
        [ProducesResponseType(typeof(string), (int)MelveLinCore.BeltaroHttpStatusCode.Success_OK)]
        [ProducesResponseType(typeof(string), (int)MelveLinCore.BeltaroHttpStatusCode.ClientError_PreconditionFailed)]
        [ProducesResponseType(typeof(MelveLin.ExceptionManager.BeltaroExceptionModel), (int)MelveLinCore.BeltaroHttpStatusCode.ServerError_InternalServerError)]
        public ActionResult<string> RegravaSituacaoRRAnterior(int empresa, int revenda, int nroOs, int nroSolicitacao)
        {
            try
            {
                return Ok(modulo.RegravaSituacaoRRAnterior(empresa, revenda, nroOs, nroSolicitacao));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// A GET keyed by idRetornoGarantia, like the individual detail action, but it calls a
        /// separate service method and returns a ScaDadosGarantiaFechamentoConferenciaResult.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("RetornaDadosOsSolicitacaoConferencia/{idRetornoGarantia}")]
        [ProducesResponseType(typeof(ScaDadosGarantiaFechamentoConferenciaResult), (int)MelveLinCore.BeltaroHttpStatusCode.Success_OK)]
        [ProducesResponseType(typeof(string), (int)MelveLinCore.BeltaroHttpStatusCode.ClientError_PreconditionFailed)]
        [ProducesResponseType(typeof(MelveLin.ExceptionManager.BeltaroExceptionModel), (int)MelveLinCore.BeltaroHttpStatusCode.ServerError_InternalServerError)]
        public ActionResult<ScaDadosGarantiaFechamentoConferenciaResult> RetornaDadosOsSolicitacaoConferencia(long idRetornoGarantia)
        {
            try
            {
                return Ok(modulo.RetornaDadosOsSolicitacaoConferencia(idRetornoGarantia));
            }
            catch (Exception ex)
            {
                var retorno = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }
    }
}
