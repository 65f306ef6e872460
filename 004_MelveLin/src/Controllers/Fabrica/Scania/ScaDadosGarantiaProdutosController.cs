/*
 * Exposes HTTP endpoints for ScaDadosGarantiaProdutos records. Besides list, single lookup,
 * create, update and delete, it offers lookups by guarantee identifier, separate services and
 * parts queries, and a save action that takes a whole list of items in one request. Each action
 * passes its bound input straight to one method of the service in the modulo field and wraps the
 * result in a 200 response. Any exception is turned into an error response by the same catch block
 * in every action. The controller keeps no other state, so the endpoints carry no required call
 * order.
 */
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Fabrica.Ixrano;
using MelveLin.DTO.Requests.Fabrica.Scania;
using MelveLin.DTO.Requests.Fabrica.Ixrano;
using MelveLin.ExceptionManager;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Fabrica.Scania
{
    /// <summary>
    /// Every action path is appended to the rota constant; for example, the parts query answers
    /// POST Fabrica/Scania/ScaDadosGarantiaProdutos/ObtemPecas.
    /// </summary>
    [Route(rota)]
    [ApiController]
    public class ScaDadosGarantiaProdutosController : ControllerBase
    {
        private const string rota = "Fabrica/Scania/ScaDadosGarantiaProdutos";

        /// <summary>
        /// The field initializer creates the service instead of dependency injection, so each
        /// controller instance has its own copy, and a constructor change on the service must be
        /// reflected here.
        /// </summary>
        private readonly MelveLin.Application.Fabrica.Scania.Services.ScaDadosGarantiaProdutosService modulo = new();

        [HttpGet("Lista")]
        [ProducesResponseType(200, Type = typeof(List<ScaDadosGarantiaProdutosModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ScaDadosGarantiaProdutosModel>> ListaRegistrosScaDadosGarantiaProdutos()
        {
            try
            {
                return Ok(modulo.ObterListaScaDadosGarantiaProdutos());
            }
            catch (Exception ex)
            {
                // RetornaMensagemDeErro picks the status code and body for the failure; only those
                // two values are reused to build a fresh response.
                ObjectResult falhaResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // If the returned result has no status code, GetValueOrDefault(500) falls back to
                // 500; the ! suppresses a compiler warning and performs no check.
                return StatusCode(falhaResult.StatusCode!.GetValueOrDefault(500), falhaResult.Value);
            }
        }

        /// <summary>
        /// The single lookup returns ScaDadosGarantiaProdutosResult, whereas the list action
        /// returns ScaDadosGarantiaProdutosModel items, so the two endpoints give callers different
        /// shapes.
        /// </summary>
        [HttpPost("ObtemRegistro")]
        [ProducesResponseType(200, Type = typeof(DTO.Results.Fabrica.Scania.ScaDadosGarantiaProdutosResult))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<DTO.Results.Fabrica.Scania.ScaDadosGarantiaProdutosResult> ObtemRegistroScaDadosGarantiaProdutos(ScaDadosGarantiaProdutosBaseModel Identificador)
        {
            try
            {
                return Ok(modulo.ObterRegistroScaDadosGarantiaProdutos(Identificador));
            }
            catch (Exception ex)
            {
                ObjectResult falhaResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(falhaResult.StatusCode!.GetValueOrDefault(500), falhaResult.Value);
            }
        }

        /// <summary>
        /// The key model is bound from the JSON body, and the action's return type is a list of
        /// ScaDadosGarantiaProdutosIDGarantiaResult, so several entries can come back for one key.
        /// </summary>
        [HttpPost("ObtemGarantia")]
        [ProducesResponseType(200, Type = typeof(List<DTO.Results.Fabrica.Scania.ScaDadosGarantiaProdutosResult>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<DTO.Results.Fabrica.Scania.ScaDadosGarantiaProdutosIDGarantiaResult>> ObtemRegistroScaDadosGarantiaProdutosIDGarantia(ScaDadosGarantiaProdutosIDGarantiaModel Identificador)
        {
            try
            {
                return Ok(modulo.ObterRegistroScaDadosGarantiaProdutosIDGarantia(Identificador));
            }
            catch (Exception ex)
            {
                ObjectResult falhaResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(falhaResult.StatusCode!.GetValueOrDefault(500), falhaResult.Value);
            }
        }

        /// <summary>
        /// ObtemServicos and ObtemPecas bind the same identifier model and declare the same result
        /// type; which rows each returns is decided only by the two separate service methods they
        /// call.
        /// </summary>
        [HttpPost("ObtemServicos")]
        [ProducesResponseType(200, Type = typeof(List<DTO.Results.Fabrica.Scania.ScaDadosGarantiaProdutosPecasServicoResult>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<DTO.Results.Fabrica.Scania.ScaDadosGarantiaProdutosPecasServicoResult>> ObtemRegistroScaDadosGarantiaProdutosServicos(ScaDadosGarantiaProdutosIDGarantiaModel Identificador)
        {
            try
            {
                return Ok(modulo.ObterRegistroScaDadosGarantiaProdutosServicos(Identificador));
            }
            catch (Exception ex)
            {
                ObjectResult falhaResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(falhaResult.StatusCode!.GetValueOrDefault(500), falhaResult.Value);
            }
        }

        [HttpPost("ObtemPecas")]
        [ProducesResponseType(200, Type = typeof(List<DTO.Results.Fabrica.Scania.ScaDadosGarantiaProdutosPecasServicoResult>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<DTO.Results.Fabrica.Scania.ScaDadosGarantiaProdutosPecasServicoResult>> ObtemRegistroScaDadosGarantiaProdutosPecas(ScaDadosGarantiaProdutosIDGarantiaModel Identificador)
        {
            try
            {
                return Ok(modulo.ObterRegistroScaDadosGarantiaProdutosPecas(Identificador));
            }
            catch (Exception ex)
            {
                ObjectResult falhaResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(falhaResult.StatusCode!.GetValueOrDefault(500), falhaResult.Value);
            }
        }

        /// <summary>
        /// Creation returns a string from the service as the 200 body rather than the stored
        /// record.
        /// </summary>
        [HttpPost("CriaRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> CriaRegistroScaDadosGarantiaProdutos(ScaDadosGarantiaProdutosModel Registro)
        {
            try
            {
                return Ok(modulo.CriaRegistroScaDadosGarantiaProdutos(Registro));
            }
            catch (Exception ex)
            {
                ObjectResult falhaResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(falhaResult.StatusCode!.GetValueOrDefault(500), falhaResult.Value);
            }
        }

        [HttpPut("AlteraRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlteraRegistroScaDadosGarantiaProdutos(ScaDadosGarantiaProdutosEstruturaUpdateModel Registro)
        {
            try
            {
                // The update wrapper is split into the key of the record to change and its
                // replacement data before reaching the service.
                return Ok(modulo.AlteraRegistroScaDadosGarantiaProdutos(Registro.IdentificadorRegistro, Registro.NovosDadosRegistro));
            }
            catch (Exception ex)
            {
                ObjectResult falhaResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(falhaResult.StatusCode!.GetValueOrDefault(500), falhaResult.Value);
            }
        }

        /// <summary>
        /// The route parameter name must match the action parameter IdGarantiaProduto for binding;
        /// a value that is not a valid long gets an automatic 400 from [ApiController].
        /// </summary>
        [HttpDelete("ExcluiRegistro/{IdGarantiaProduto}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ExcluiRegistroScaDadosGarantiaProdutos(long IdGarantiaProduto)
        {
            try
            {
                return Ok(modulo.ExcluiRegistroScaDadosGarantiaProdutos(IdGarantiaProduto));
            }
            catch (Exception ex)
            {
                ObjectResult falhaResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(falhaResult.StatusCode!.GetValueOrDefault(500), falhaResult.Value);
            }

        }

        /// <summary>
        /// This PUT passes the whole ListaItensGarantiaProdutosRequest to the service unchanged;
        /// unlike AlteraRegistro, it does not split key from data, so the request's list is read by
        /// the service itself.
        /// </summary>
        [HttpPut("SalvaRegistro")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> SalvaItensScaDadosGarantiaProdutos(ListaItensGarantiaProdutosRequest Registro)
        {
            try
            {
                // The whole list is saved in one service call, so an exception while saving any
                // item produces a single error response for the entire request.
                return Ok(modulo.SalvaItensScaDadosGarantiaProdutos(Registro));
            }
            catch (Exception ex)
            {
                ObjectResult falhaResult = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(falhaResult.StatusCode!.GetValueOrDefault(500), falhaResult.Value);
            }
        }
    }
}
