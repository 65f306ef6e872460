/*
 * Backs the request-registration screen of workshop scheduling: it searches, selects and removes
 * requests, initializes the screen and lists a contact's requests and a kit's parts and services.
 * Search, select, remove and initialization go through one registration module held in a field.
 * The listing and lookup actions instead create part, kit-service, problem-location or request
 * modules per call. The alias on OfiSolicitacaoModulo pins that name to the Oficina.Modulo type,
 * so types of the same name in the other imported namespaces cannot make it ambiguous. Every
 * action maps exceptions to a status code through ExceptionManager, with 500 as the default.
 */
using MelveLin.DTO.Interfaces.Pecas;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Requests.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Oficina.Modulo;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;
using OfiSolicitacaoModulo = MelveLin.Oficina.Modulo.OfiSolicitacaoModulo;

namespace MelveLin.Controllers.Oficina.ProgramacaoOficina
{
    [Route("Oficina/ProgramacaoOficina/RegistraSolicitacao")]
    [ApiController]
    public class RegistraSolicitacaoController : ControllerBase
    {
        /// <summary>
        /// With the default per-request controller lifetime, this registration module is used only
        /// within one request.
        /// </summary>
        private readonly RegistraSolicitacaoModulo _Modulo = new();

        [HttpPost("Procurar")]
        [ProducesResponseType(typeof(RegistraSolicitacaoResponseModel), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<RegistraSolicitacaoResponseModel> Procurar([FromBody] RegistraSolicitacaoRequestModel request)
        {
            try
            {
                return Ok(_Modulo.Procurar(request));
            }
            catch (Exception ex)
            {
                var error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(error.StatusCode.GetValueOrDefault(500), error.Value);
            }
        }

        [HttpPost("Selecionar")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> Selecionar([FromBody] SelecionarSolicitacaoRequestModel request)
        {
            try
            {
                // Selecting a request passes fresh kit-service and kit-parts modules to the
                // registration module, which therefore uses these instances for any kit lookups it
                // needs during selection.
                return Ok(_Modulo.Selecionar(request, new PecKitServicoModulo(), new PecPecasKitModulo()));
            }
            catch (Exception ex)
            {
                var error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(error.StatusCode.GetValueOrDefault(500), error.Value);
            }
        }

        [HttpPost("Remover")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> Remover([FromBody] RemoverSolicitacaoRequestModel request)
        {
            try
            {
                return Ok(_Modulo.Remover(request));
            }
            catch (Exception ex)
            {
                var error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(error.StatusCode.GetValueOrDefault(500), error.Value);
            }
        }

        [HttpPost("SelRegistroLocalizacaoProblema")]
        [ProducesResponseType(typeof(SelRegistro), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<SelRegistro> SelRegistroLocalizacaoProblema([FromBody] SelRegistroLocalizacaoProblemaRequest request)
        {
            try
            {
                // Unlike the other actions, this one returns the lookup result without Ok. The
                // implicit conversion to ActionResult wraps it in an object result, so a
                // successful call still answers 200 with the SelRegistro as its body.
                return new OfiLocalizacaoProblemaModulo().SelRegistroLocalizacaoProblema(request, false);
            }
            catch (Exception ex)
            {
                var error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(error.StatusCode.GetValueOrDefault(500), error.Value);
            }
        }

        [HttpGet("InicializaTela/{usuario}/{marca}")]
        [ProducesResponseType(typeof(RegistraSolicitacaoInicializaTelaModel), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<RegistraSolicitacaoInicializaTelaModel> InicializaTela(int usuario, string marca)
        {
            try
            {
                // The marca segment is bound as a string and usuario as an int, and both are
                // passed straight through to the module for the screen's initial data.
                return Ok(_Modulo.InicializaTela(usuario, marca));
            }
            catch (Exception ex)
            {
                var error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(error.StatusCode.GetValueOrDefault(500), error.Value);
            }
        }

        [HttpGet("ListarSolicitacoes/{empresa}/{revenda}/{contato}")]
        [ProducesResponseType(typeof(List<OfiSolicitacaoModel>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<OfiSolicitacaoModel>> ListarSolicitacoes(int empresa, int revenda, int contato)
        {
            try
            {
                // This listing reads the route values and passes null and true as the last two
                // arguments. It uses the aliased Oficina.Modulo type and creates a fresh instance
                // for each call.
                return Ok(new OfiSolicitacaoModulo().ObterListaOfiSolicitacao(empresa, revenda, contato, null, true));
            }
            catch (Exception ex)
            {
                var error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(error.StatusCode.GetValueOrDefault(500), error.Value);
            }
        }

        [HttpGet("ListarPecas/{empresa}/{kit}")]
        [ProducesResponseType(typeof(List<PecPecasKitPecItemEstoqueRequest>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<PecPecasKitPecItemEstoqueRequest>> ListarPecas(int empresa, int kit)
        {
            try
            {
                // Parts are listed for the given empresa and kit with null as the third argument,
                // and the module's list is returned as the 200 body.
                return Ok(new PecPecasKitModulo().ListasPecasKit(empresa, kit, null));
            }
            catch (Exception ex)
            {
                var error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(error.StatusCode.GetValueOrDefault(500), error.Value);
            }
        }

        [HttpGet("ListarServicos/{empresa}/{kit}")]
        [ProducesResponseType(typeof(List<PecServicosKitRequest>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<PecServicosKitRequest>> ListarServicos(int empresa, int kit)
        {
            try
            {
                // Services mirror the parts listing: they are looked up by the same empresa and
                // kit pair with null as the third argument, through a new PecKitServicoModulo for
                // each request.
                return Ok(new PecKitServicoModulo().GetServicosKit(empresa, kit, null));
            }
            catch (Exception ex)
            {
                var error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(error.StatusCode.GetValueOrDefault(500), error.Value);
            }
        }
    }
}
