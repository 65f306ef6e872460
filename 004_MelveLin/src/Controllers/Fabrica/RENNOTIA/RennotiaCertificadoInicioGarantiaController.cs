/*
 * Exposes HTTP endpoints under the fixed route prefix for maintaining CIG records and loading the
 * lookup data their screens use. Each action passes its bound input to a module class from the
 * Fabrica or Faturamento layers and returns the result with 200 OK. The only state is the module
 * held in a field, and only ObterListaCIG uses it. The other actions create a new module per call,
 * or call a static method. Every action catches any exception and turns it into a status code and
 * body through the shared exception manager, so no action lets an exception escape. No action
 * depends on another having been called first.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Fabrica.RENNOTIA.Modulo;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Fabrica.RENNOTIA
{
    /// <summary>
    /// The route takes the constant below, so every action path is that prefix plus the action's
    /// own template, for example "Fabrica/RENNOTIA/CIG/Manutencao/ObterListaCIG".
    /// </summary>
    [Route(rota)]
    [ApiController]
    public class RennotiaCertificadoInicioGarantiaController : ControllerBase
    {
        /// <summary>
        /// Created once per controller instance and read only by ObterListaCIG; the other actions
        /// do not share it.
        /// </summary>
        private readonly RennotiaCertificadoInicioGarantiaModulo modulo;
        /// <summary>
        /// Must be a const because attribute arguments have to be compile-time constants.
        /// </summary>
        private const string rota = "Fabrica/RENNOTIA/CIG/Manutencao";

        /// <summary>
        /// Has no parameters, so nothing is injected and the module is built directly here.
        /// </summary>
        public RennotiaCertificadoInicioGarantiaController()
        {
            modulo = new RennotiaCertificadoInicioGarantiaModulo();
        }

        /// <summary>
        /// Uses POST even though it only reads, so the filter model can travel in the JSON body.
        /// </summary>
        [HttpPost("ObterListaCIG")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(List<RennotiaCertificadoInicioGarantiaConsultaModel>))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult ObterListaCIG([FromBody] RennotiaCertificadoInicioGarantiaParametrosModel parametros)
        {
            try
            {
                // Whatever the module returns is serialized as is, so an empty list comes back as
                // 200 with an empty array.
                var result = modulo.ObterListaCIG(parametros);
                return Ok(result);
            }
            catch (Exception e)
            {
                // The class name is qualified twice because, inside this namespace, a bare
                // ExceptionManager resolves to the imported namespace and not to the class.
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                // StatusCode is nullable; when the manager gives none, the response falls back to
                // 500 with the manager's Value as the body.
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        [HttpPost("ObterCIG")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(RennotiaCigModel))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult ObterCIG([FromBody] RennotiaCigBaseModel parametros)
        {
            try
            {
                // Uses a new RennotiaCigModulo rather than the field, so nothing carries over
                // between this call and others.
                var result = new RennotiaCigModulo().ObterCIG(parametros);
                return Ok(result);
            }
            catch (Exception e)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        [HttpPut("AlterarCIG")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult AlterarCIG([FromBody] RennotiaCigModel registro)
        {
            // Used only to build the success text, giving "CIG alterado com sucesso!".
            var nomeManutencao = "CIG";

            try
            {
                // Any return value is discarded; the success message is sent only if the call
                // finishes without throwing.
                new RennotiaCigModulo().AlterarCIG(registro);

                return Ok($"{nomeManutencao} alterado com sucesso!");
            }
            catch (Exception e)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Unlike the update and delete actions, this returns the module's result model instead of
        /// a fixed text.
        /// </summary>
        [HttpPost("InserirCIG")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(RennotiaCigBaseResultModel))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult InserirCIG([FromBody] RennotiaCigModel registro)
        {
            try
            {
                // The module's return value becomes the response body unchanged.
                var result = new RennotiaCigModulo().InserirCIG(registro);

                return Ok(result);
            }
            catch (Exception e)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Deletion is a POST with the key model in the body, not an HTTP DELETE.
        /// </summary>
        [HttpPost("ExcluirCIG")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult ExcluirCIG([FromBody] RennotiaCigBaseModel registro)
        {
            var nomeManutencao = "CIG";

            try
            {
                // Only completion without an exception matters here; failures go through the catch
                // like every other action.
                new RennotiaCigModulo().ExcluirCIG(registro);

                // Produces "CIG excluído(s) com sucesso!" once the module returns.
                return Ok($"{nomeManutencao} excluído(s) com sucesso!");
            }
            catch (Exception e)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Builds its own module instance instead of reusing the field, the same as the combos
        /// action below.
        /// </summary>
        [HttpPost("ObterDadosAdicionaisGIG")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(RennotiaCertificadoInicioGarantiaDadosAdicionaisModel))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult ObterDadosAdicionaisGIG([FromBody] RennotiaCertificadoInicioGarantiaDadosAdicionaisParametrosModel parametros)
        {
            try
            {
                var result = new RennotiaCertificadoInicioGarantiaModulo().ObterDadosAdicionaisGIG(parametros);

                return Ok(result);
            }
            catch (Exception e)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Takes a parameter model in the body and returns one combos model, not a list.
        /// </summary>
        [HttpPost("ObterCombosRennotia")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(RennotiaCertificadoInicioGarantiaCombosModel))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult ObterCombosRennotia([FromBody] RennotiaCertificadoInicioGarantiaCombosParametrosModel parametros)
        {
            try
            {
                var result = new RennotiaCertificadoInicioGarantiaModulo().ObterCombosRennotia(parametros);

                return Ok(result);
            }
            catch (Exception e)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// The {cliente} segment binds to an int; a segment that is not numeric fails model
        /// binding, and under ApiController the framework answers 400 before this method runs.
        /// </summary>
        [HttpGet("ObterClienteCIG/{cliente}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(FatClienteCigModel))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult ObterClienteCIG(int cliente)
        {
            try
            {
                // Reads the customer through the Faturamento module, so this controller also
                // depends on that layer.
                var result = new FatClienteModulo().ObterClienteCIG(cliente);
                return Ok(result);
            }
            catch (Exception e)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Another read sent as POST so its parameter model can be posted in the body.
        /// </summary>
        [HttpPost("ObterListaNfVendaCIG")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(List<FatMovimentoVeiculoNfVendaCigModel>))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult ObterListaNfVendaCIG([FromBody] FatMovimentoVeiculoNfVendaCigParametrosModel parametros)
        {
            try
            {
                // Delegates to the vehicle movement module in Faturamento and returns its list
                // unchanged.
                var result = new FatMovimentoVeiculoModulo().ObterListaNfVendaCIG(parametros);
                return Ok(result);
            }
            catch (Exception e)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// All three keys come from path segments; empresa and numeroCig must parse as int, while
        /// veiculo is kept as a string.
        /// </summary>
        [HttpGet("ObterListaCigErro/{empresa}/{veiculo}/{numeroCig}")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(List<RennotiaCigErroModel>))]
        [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult ObterListaCigErro(int empresa, string veiculo, int numeroCig)
        {
            try
            {
                // The three values are passed in the same order as the route, so empresa, veiculo
                // and numeroCig must stay aligned with the module's parameters.
                var result = new RennotiaCigErroModulo().ObterListaCigErro(empresa, veiculo, numeroCig);

                return Ok(result);
            }
            catch (Exception e)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Takes no input and returns the whole list the type below produces.
        /// </summary>
        [HttpGet("ObterListaUtilizacao")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(List<RennotiaUtilizacaoModel>))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult ObterListaUtilizacao()
        {
            try
            {
                // The type is named RennotiaUtilizacaoModelo, and a new instance is created on
                // every request.
                var result = new RennotiaUtilizacaoModelo().ObterListaUtilizacao();

                return Ok(result);
            }
            catch (Exception e)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Takes no parameters; the module decides the full content of the list.
        /// </summary>
        [HttpGet("ObterListaAreaAtuacao")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(List<RennotiaAreaAtuacaoModel>))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult ObterListaAreaAtuacao()
        {
            try
            {
                // A fresh RennotiaAreaAtuacaoModulo is built per request, and its list is returned
                // as is.
                var result = new RennotiaAreaAtuacaoModulo().ObterListaAreaAtuacao();

                return Ok(result);
            }
            catch (Exception e)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }

        /// <summary>
        /// Takes no input; the response type declared below is what the API description will show
        /// for this action.
        /// </summary>
        [HttpGet("ObterListaRecursosFinanceiros")]
        [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(List<RennotiaUtilizacaoModel>))]
        [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
        public ActionResult ObterListaRecursosFinanceiros()
        {
            try
            {
                // A static call, so it uses neither the field nor a new instance of the module.
                var result = RennotiaCertificadoInicioGarantiaModulo.ObterListaRecursosFinanceiros();

                return Ok(result);
            }
            catch (Exception e)
            {
                var exception = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(exception.StatusCode ?? 500, exception.Value);
            }
        }
    }
}
