/*
 * Exposes HTTP endpoints for pending proposal payments. Each action forwards route or body data
 * either to the module field or to another module created for that call, and wraps the result in a
 * 200 response. Every action runs its call inside a try block, and any exception goes to
 * ExceptionManager.RetornaMensagemDeErro, which chooses the status code and body. The report
 * action is the only one that returns raw bytes as a PDF download instead of a serialized model.
 * The only member the actions share is the module field.
 */
using MelveLin.DTO.Models.Veiculo.Atendimento;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.Geral.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Model;
using MelveLin.Veiculo.Modulo;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Veiculos.Atendimento
{
    using ExceptionManager = MelveLin.ExceptionManager.ExceptionManager;

    [Route("Veiculos/Atendimento/Proposta/PagamentosPendentes")]
    [ApiController]
    public class VeiPropostaPagPendenteController : ControllerBase
    {
        /// <summary>
        /// Repeats the route template from the class attribute by hand, so changing one does not
        /// change the other.
        /// </summary>
        private const string rota = "Veiculos/Atendimento/Proposta/PagamentosPendentes";

        /// <summary>
        /// Created by a field initializer rather than injected. Under ASP.NET Core's default
        /// per-request controller activation, each request therefore gets a fresh module.
        /// </summary>
        private readonly VeiPropostaPagPendenteModulo modulo = new VeiPropostaPagPendenteModulo();

        /// <summary>
        /// usuario is bound from the path into an int; a non-numeric segment fails model binding,
        /// and [ApiController] answers with 400 before the try block runs.
        /// </summary>
        [HttpGet("Configuracao/{usuario}")]
        [ProducesResponseType(200, Type = typeof(VeiConfiguracaoPropostaPagPendenteModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<VeiConfiguracaoPropostaPagPendenteModel> ObterConfiguracao(int usuario)
        {
            try
            {
                return Ok(modulo.ObterConfiguracao(usuario));
            }
            catch (Exception ex)
            {
                // The manager decides how the exception maps to a response, so the 412 declared on
                // other actions can only arise from this path.
                var messageBeltaro = ExceptionManager.RetornaMensagemDeErro(ex);
                // A null StatusCode means the manager gave no code, and the ?? turns that case
                // into a 500.
                return StatusCode(messageBeltaro.StatusCode ?? 500, messageBeltaro.Value);
            }
        }

        /// <summary>
        /// parametros is a complex type, so [ApiController] binds it from the JSON body; that is
        /// why this list query is a POST.
        /// </summary>
        [HttpPost("ObterLista")]
        [ProducesResponseType(200, Type = typeof(List<VeiPropostaPagPendenteModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<VeiPropostaPagPendenteModel>> ObterListaPropostaPagPendente(VeiParametrosPropostaPagPendenteModel parametros)
        {
            try
            {
                return Ok(modulo.ObterListaPropostaPagPendente(parametros));
            }
            catch (Exception ex)
            {
                var messageBeltaro = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(messageBeltaro.StatusCode ?? 500, messageBeltaro.Value);
            }
        }

        /// <summary>
        /// The three path integers together identify one proposal, and they are passed to the
        /// module in the same order.
        /// </summary>
        [HttpGet("ObterRegistro/{empresa}/{revenda}/{proposta}")]
        [ProducesResponseType(200, Type = typeof(VeiPropostaPagPendenteItemModel))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<VeiPropostaPagPendenteItemModel> ObterPropostaPagamentoPendente(int empresa, int revenda, int proposta)
        {
            try
            {
                return Ok(modulo.ObterPropostaPagamentoPendente(empresa, revenda, proposta));
            }
            catch (Exception ex)
            {
                var messageBeltaro = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(messageBeltaro.StatusCode ?? 500, messageBeltaro.Value);
            }
        }

        /// <summary>
        /// opcaoImpressao comes from the path and the filters come from the body, so one filter set
        /// can be printed with different options.
        /// </summary>
        [HttpPost("ImprimirRelatorio/{opcaoImpressao}")]
        [ProducesResponseType(200, Type = typeof(byte[]))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<byte[]> ImprimirRelatorio(VeiParametrosPropostaPagPendenteModel parametros, int opcaoImpressao)
        {
            try
            {
                // The report module receives both inputs at construction, so GeraRelatorio runs on
                // them without further arguments.
                RelatorioVeiPropostaPagPendenteModulo relatorio = new RelatorioVeiPropostaPagPendenteModulo(parametros, opcaoImpressao);
                var arquivo = relatorio.GeraRelatorio();

                // The format string itself starts with a hyphen, so the name holds two hyphens
                // before the local server date and time, as in
                // RelatorioPropostaPagamentosPendentes--yyyyMMdd-HHmmss.pdf. File returns an
                // ActionResult, which converts implicitly to ActionResult<byte[]>.
                return File(arquivo, "application/pdf", $"RelatorioPropostaPagamentosPendentes-{DateTime.Now:-yyyyMMdd-HHmmss}.pdf");
            }
            catch (Exception ex)
            {
                var messageBeltaro = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(messageBeltaro.StatusCode ?? 500, messageBeltaro.Value);
            }
        }

        [HttpPost("SelRegistroEmpresaRevendaUsuario/{usuario}")] //teste para verificar se os dados da unidades da empresa do usuario estão corretos.
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(503, Type = typeof(BeltaroExceptionModel))]
        public ActionResult SelRegistroEmpresaRevendaUsuario(UsuariosModulo parametros, int usuario)
        {
            try
            {
                // Passes the body-bound parametros back into a new UsuariosModulo, together with
                // the fixed values 91610, 0 and true and the usuario taken from the path.
                var result = new UsuariosModulo().SelRegistroEmpresaRevendaUsuario(parametros, 91610, usuario, 0, true);

                return Ok(result);
            }
            catch (Exception ex)
            {
                var messageBeltaro = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(messageBeltaro.StatusCode ?? 500, messageBeltaro.Value);
            }
        }

        [HttpPost("SelRegistroDepartamento")] //teste para verificar se os dados dos departamentos estão corretos.
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult SelRegistroDepartamento(GerDepartamentoModuloSelRegistro parametros)
        {
            try
            {
                // Static call with a fixed second argument of 1; the result is returned unchanged.
                var result = GerDepartamentoModulo.SelRegistroGerDepartamentoModulo(parametros, 1);
                return Ok(result);
            }
            catch (Exception ex)
            {
                var messageBeltaro = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(messageBeltaro.StatusCode ?? 500, messageBeltaro.Value);
            }
        }

        [HttpGet("ObterListaDescricaoPropostaSituacao")]
        [ProducesResponseType(200, Type = typeof(List<ListaSelectAux>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ListaSelectAux>> ObterListaDescricaoPropostaSituacao()
        {
            try
            {
                // Takes no input, so the response depends only on what a fresh VeiPropostaModulo
                // returns.
                return Ok(new VeiPropostaModulo().ObterListaDescricaoPropostaSituacao());
            }
            catch (Exception ex)
            {
                var messageBeltaro = ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(messageBeltaro.StatusCode ?? 500, messageBeltaro.Value);
            }
        }
    }
}
