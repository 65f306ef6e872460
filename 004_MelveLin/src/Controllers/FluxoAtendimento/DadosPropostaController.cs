/*
 * Serves HTTP endpoints for the proposal stage of the service flow: reading a proposal's
 * invoice-header data, validating it and sending it for approval, reading and updating delivery
 * and checklist data, confirming delivery, recording sales and after-sales collaboration, and
 * listing contact forms and reasons. Each action creates its module, makes one or two calls and
 * turns any exception into an error response. Older actions answer 400 with a user message from
 * the Conexao singleton. Newer ones let ExceptionManager pick the status code and fall back to
 * 500, so clients must handle both styles.
 */
using MelveLin.CRM.Compartilhado.Modulo;
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.CRM.Compartilhado;
using MelveLin.DTO.Models.Geral;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Utils;
using MelveLin.Veiculo.Modulo;
using MelveLin.VeiculoCompartilhado.Modulo;
using Microsoft.AspNetCore.Mvc;
using Swashbuckle.AspNetCore.Filters;

namespace MelveLin.Controllers.FluxoAtendimento
{
    [ApiController]
    [Route("FluxoAtendimento/DadosProposta")]
    public class DadosPropostaController : ControllerBase
    {
        /// <summary>
        /// Created with each controller instance, and ASP.NET Core builds a controller per request
        /// by default, so this module is not shared between requests; only ObterDados uses it.
        /// </summary>
        private readonly FatMovimentoCapaModulo movimentoModulo = new();

        #region Ver Ficha
        [HttpGet]
        [Route("ObterDados/{Empresa}/{Revenda}/{Proposta}")]
        public ActionResult<FatMovimentoCapaModel> ObterDados(int Empresa, int Revenda, int Proposta)
        {
            try
            {
                // The proposal number from the route is passed as the third argument, and the
                // model returned is sent back unchanged.
                FatMovimentoCapaModel movimento = movimentoModulo.GetDadosNotaFiscal(Empresa, Revenda, Proposta);
                return Ok(movimento);
            }
            catch (Exception ex) { return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(ex)); }
        }

        [HttpPost]
        [Route("EnviaAprovacaoEGravaPrevisoesProposta")]
        public ActionResult EnviaAprovacaoEGravaPrevisoesProposta(FiltroDadosPropostaModel Filtro)
        {
            try
            {
                DadosPropostaModulo modulo = new DadosPropostaModulo();
                // One call covers both steps named in the success message; any exception skips
                // that message and returns 400.
                modulo.EnviaAprovacaoEGravaPrevisoesProposta(Filtro);

                return Ok("Proposta enviada para aprovação e Previsões da Proposta atualizadas com sucesso!");

            }
            catch (Exception Ex) { return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(Ex)); }
        }

        [HttpPost]
        [Route("ValidarDadosProposta")]
        public ActionResult ValidarDadosProposta(FiltroDadosPropostaModel Filtro)
        {
            try
            {
                DadosPropostaModulo modulo = new DadosPropostaModulo();
                // Proposal data is validated before its forecasts, and the first check that throws
                // ends the request, so forecast validation runs only when this call succeeds.
                modulo.ValidarDadosProposta(Filtro.Empresa, Filtro.Revenda, Filtro.Proposta);
                modulo.ValidaPrevisoesProposta(Filtro);

                // An empty 200 is the only signal that both validations passed.
                return Ok();

            }
            catch (Exception Ex) { return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(Ex)); }
        }
        #endregion

        #region Ver Proposta
        [HttpGet]
        [Route("ObterDadosEntregaCheckList/{Empresa}/{Revenda}/{Ficha}")]
        public ActionResult<DadosPropostaEntrega> ObterDadosPrevisaoEntrega(int Empresa, int Revenda, long Ficha)
        {
            try
            {
                // The result is a data object, not a module, and the route segment
                // ObterDadosEntregaCheckList is what clients call, not the method name.
                DadosPropostaEntrega modulo = new DadosPropostaModulo().ObterDadosPrevisaoEntrega(Empresa, Revenda, Ficha);
                return Ok(modulo);
            }
            catch (Exception Ex) { return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(Ex)); }
        }

        [HttpPost]
        [Route("AtualizarDataEntregaCheckList")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult AtualizarDataEntregaCheckList(FiltroDadosPrevisaoEntregaModel Filtro)
        {
            try
            {
                DadosPropostaModulo modulo = new DadosPropostaModulo();

                // Validation runs first so that a rejected filter throws before
                // AtualizarEntregaCheckList writes anything.
                modulo.ValidarEntregaCheckList(Filtro);

                modulo.AtualizarEntregaCheckList(Filtro);

                return Ok("Data de Entrega, Check-List e Confirmação de Check-List atualizadas com sucesso!");

            }
            catch (Exception Ex)
            {
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(Ex);
                // The mapped status is used when present, for example the documented 412 for a
                // string message, and 500 otherwise.
                return StatusCode(msg.StatusCode ?? 500, msg.Value);
            }
        }

        [HttpGet]
        [Route("ObterPropostaFicha/{Empresa}/{Revenda}/{Ficha}")]
        public ActionResult ObterPropostaFicha(int Empresa, int Revenda, long Ficha)
        {
            try
            {
                // The ficha is first resolved to its main contact, because the proposal lookup
                // below is keyed by contact and not by ficha.
                long Contato = new CacFichaModulo().ObterContatoPrincipal(Empresa, Revenda, Ficha);

                // Whatever proposal number the lookup returns for that contact is sent as the
                // response body without checks.
                int Proposta = new VeiPropostaModulo().ObterPropostaFicha(Empresa, Revenda, Contato);
                return Ok(Proposta);
            }
            catch (Exception Ex) { return BadRequest(Conexao.GetInstance().RetornaMensagemUsuario(Ex)); }
        }
        #endregion

        #region Confirmação de Entrega e Colaboração Vendas PosVendas
        [HttpPost]
        [Route("RealizarConfirmacaoEntrega")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult RealizarConfirmacaoEntrega(RealizarConfirmacaoEntregaModel Filtro)
        {
            try
            {
                DadosPropostaModulo modulo = new DadosPropostaModulo();

                // The whole confirmation is a single module call, and success text is returned
                // only if it does not throw.
                modulo.RealizarConfirmacaoEntrega(Filtro);

                return Ok("Confirmação de entrega realizada com sucesso!");

            }
            catch (Exception Ex)
            {
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(Ex);
                return StatusCode(msg.StatusCode ?? 500, msg.Value);
            }
        }

        [HttpPost]
        [Route("RealizarColaboracaoVendasPosVendas")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult RealizarColaboracaoVendasPosVendas(RealizarColaboracaoVendasModel Filtro)
        {
            try
            {
                DadosPropostaModulo modulo = new DadosPropostaModulo();
                // Like the confirmation above, this is one delegated call with ExceptionManager
                // mapping any failure.
                modulo.RealizarColaboracaoVendasPosVendas(Filtro);

                return Ok("Colaboração de vendas pós-vendas realizada com sucesso!");

            }
            catch (Exception Ex)
            {
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(Ex);
                return StatusCode(msg.StatusCode ?? 500, msg.Value);
            }
        }
        #endregion

        #region Cancelar Proposta
        [HttpGet]
        [Route("SelecionarFormaDeContato/{Empresa}")]
        public ActionResult<List<CacFormaContatoModel>> SelecionarFormaDeContato(int Empresa)
        {
            try
            {
                var modulo = new CacFormaContatoModulo();

                // The three true flags are passed fixed, the same call DesistenciaController
                // makes.
                var listaFormaDeContato = modulo.SelecionarFormaDeContato(Empresa, true, true, true);

                return Ok(listaFormaDeContato);
            }
            catch (Exception ex) { return BadRequest(Conexao.GetInstance().RetornaMensagemWarning(ex.Message)); }
        }

        [HttpGet]
        [Route("SelecionarMotivoAlteracaoEntrega/{empresa}/{revenda}")]
        [ProducesResponseType(200, Type = typeof(List<GerMotivoModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<GerMotivoModel>> SelecionarMotivoCancelarProposta(int empresa, int revenda)
        {
            try
            {
                // Clients reach this through the SelecionarMotivoAlteracaoEntrega path although
                // the method is named for cancelling proposals, and the literal "9" is passed
                // unchanged as the third argument to SelecionaMotivos.
                return Ok(new PropostaModulo().SelecionaMotivos(empresa, revenda, "9"));
            }
            catch (Exception e)
            {
                var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
                return StatusCode(msg.StatusCode ?? 500, msg.Value);
            }
        }
        #endregion
    }
}
