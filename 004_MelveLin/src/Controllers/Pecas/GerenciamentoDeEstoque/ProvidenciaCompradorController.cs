/*
 * Exposes HTTP endpoints under Pecas/GerenciamentoDeEstoque/ProvidenciaComprador. Each endpoint
 * forwards its request to a module and wraps the result in an HTTP response. Most actions call the
 * providenciaCompradorModulo field, while ObrigaMotivoProcedencia, ListarMotivo and
 * ObterCodigoOrdemCompra each build their own module for the call. Every action shares one error
 * path: the exception goes to ExceptionManager.RetornaMensagemDeErro, and the status code it
 * yields is returned with its Value, falling back to 500 when no code is set. The only field is
 * the module, created when the controller is constructed.
 */
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Pecas.Modulos;
using Microsoft.AspNetCore.Mvc;

namespace MelveLin.Controllers.Pecas.GerenciamentoDeEstoque
{
    [Route("Pecas/GerenciamentoDeEstoque/ProvidenciaComprador")]
    [ApiController]
    public class ProvidenciaCompradorController : ControllerBase
    {
        /// <summary>
        /// Created together with the controller. ASP.NET Core activates a controller per request by
        /// default, so each request normally works with its own module instance rather than one
        /// shared across requests.
        /// </summary>
        ProvidenciaCompradorModulo providenciaCompradorModulo = new ProvidenciaCompradorModulo();

        /// <summary>
        /// The filter is read from the JSON body, since ApiController infers body binding for
        /// complex types. The module's list is returned as 200. The declared 412 is never set by
        /// this action itself; it appears only if RetornaMensagemDeErro maps the exception to that
        /// code.
        /// </summary>
        [HttpPost]
        [Route("LisarPecas")]
        [ProducesResponseType(typeof(List<ProvidenciaCompradorModel>), 200)]
        [ProducesResponseType(typeof(String), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<ProvidenciaCompradorModel>> ListarPecas(ProvidenciaCompradorFiltroModel providenciaComprador)
        {
            try
            {
                return Ok(providenciaCompradorModulo.ListarPecas(providenciaComprador));
            }
            catch (Exception ex)
            {
                // Translates the exception into a status code and payload. The same pattern
                // repeats in every action below, so a change to error handling must be made in
                // each catch.
                var mensagemErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                // When RetornaMensagemDeErro leaves StatusCode null, the ?? sends 500. When it
                // sets, say, 412, that code is sent with Value as the body.
                return StatusCode(mensagemErro.StatusCode ?? 500, mensagemErro.Value);
            }
        }

        /// <summary>
        /// Returns the CRM attendance info produced by the module. No 412 is declared here, though
        /// the shared catch can still return whatever code the exception manager yields.
        /// </summary>
        [HttpPost]
        [Route("ObterAtendimento")]
        [ProducesResponseType(typeof(DTO.Models.CRM.CacContatoInfoAtendimento), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<DTO.Models.CRM.CacContatoInfoAtendimento> ObterAtendimento(DTO.Models.CRM.InformacaoAtendimentoParametros parametros)
        {
            try
            {
                return Ok(providenciaCompradorModulo.ObterInformacoesAtendimento(parametros));
            }
            catch (Exception ex)
            {
                var mensagemErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(mensagemErro.StatusCode ?? 500, mensagemErro.Value);
            }
        }

        /// <summary>
        /// The module call's result is not used. Success is signalled only by reaching the fixed
        /// confirmation text, so any failure must surface as an exception to reach the catch.
        /// </summary>
        [HttpPost]
        [Route("Requisitar")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(String), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<String> Requisitar(DTO.Models.CRM.InformacaoAtendimentoParametros parametros)
        {
            try
            {
                providenciaCompradorModulo.Requisitar(parametros);

                return Ok("Peça Requistada com Sucesso!");
            }
            catch (Exception ex)
            {
                var mensagemErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(mensagemErro.StatusCode ?? 500, mensagemErro.Value);
            }
        }

        /// <summary>
        /// Takes the same parameter type as Requisitar and ObterAtendimento but calls the module's
        /// Vincular. The fixed message is returned only after that call completes without throwing.
        /// </summary>
        [HttpPost]
        [Route("Vincular")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(String), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<String> Vincular(DTO.Models.CRM.InformacaoAtendimentoParametros parametros)
        {
            try
            {
                providenciaCompradorModulo.Vincular(parametros);

                return Ok("Peça vinculada com Sucesso!");
            }
            catch (Exception ex)
            {
                var mensagemErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(mensagemErro.StatusCode ?? 500, mensagemErro.Value);
            }
        }

        /// <summary>
        /// CancelarParametros is bound from the body. Like the other command actions, it answers
        /// with fixed text only when the module call does not throw.
        /// </summary>
        [HttpPost]
        [Route("Cancelar")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<String> Cancelar(CancelarParametros parametros)
        {
            try
            {
                providenciaCompradorModulo.Cancelar(parametros);

                return Ok("Peça Cancelada com Sucesso!");
            }
            catch (Exception ex)
            {
                var mensagemErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(mensagemErro.StatusCode ?? 500, mensagemErro.Value);
            }
        }

        /// <summary>
        /// Answers with fixed text rather than any order identifier. A client that needs the order
        /// code can query ObterCodigoOrdemCompra.
        /// </summary>
        [HttpPost]
        [Route("Comprar")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(String), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<String> Comprar(ComprarParametros parametros)
        {
            try
            {
                providenciaCompradorModulo.Comprar(parametros);

                return Ok("Ordem de Compra realizada com sucesso!");
            }
            catch (Exception ex)
            {
                var mensagemErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(mensagemErro.StatusCode ?? 500, mensagemErro.Value);
            }
        }

        /// <summary>
        /// empresa, revenda and selecionados come from the route, and selecionados is handed to the
        /// module as a raw string without parsing here. abriuConfirmationDialog is not in the
        /// template, so ApiController binding reads it from the query string, and it is null when
        /// absent.
        /// </summary>
        [HttpPost]
        [Route("Pedido/{empresa}/{revenda}/{selecionados}")]
        [ProducesResponseType(typeof(ResponsePedidoProvidenciaModel), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<ResponsePedidoProvidenciaModel> Pedido(int empresa, int revenda, string selecionados, string abriuConfirmationDialog)
        {
            try
            {
                // A new ToyDemandaSemanaModulo is built for each call from the same empresa and
                // revenda, with its other constructor arguments fixed to an empty string, 0 and
                // false. It is passed to the module as a collaborator.
                return Ok(providenciaCompradorModulo.Pedido(
                    empresa,
                    revenda,
                    selecionados,
                    abriuConfirmationDialog,
                    new MelveLin.Fabrica.Selrozo.Modulos.ToyDemandaSemanaModulo(
                        empresa,
                        revenda,
                        string.Empty,
                        0,
                        false
                    )
                ));
            }
            catch (Exception ex)
            {
                var mensagemErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(mensagemErro.StatusCode ?? 500, mensagemErro.Value);
            }
        }

        /// <summary>
        /// Takes the same filter type as ListarPecas, so the body sent to the listing can also
        /// produce the PDF.
        /// </summary>
        [HttpPost]
        [Route("GerarRelatorio")]
        [ProducesResponseType(typeof(byte[]), 200)]
        [ProducesResponseType(typeof(String), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<byte[]> GerarRelatorio(ProvidenciaCompradorFiltroModel providenciaComprador)
        {
            try
            {

                // Overwrites whatever Relatorio value the client sent, so the module always
                // receives 'S' on this path. The caller's filter object is changed in place before
                // the call.
                providenciaComprador.Relatorio = 'S';
                var pdfRelatorio = providenciaCompradorModulo.GerarRelatorio(providenciaComprador);

                // File sends the bytes with an application/pdf content type and a download file
                // name. A 200 response therefore carries raw PDF bytes, not JSON.
                return File(pdfRelatorio, "application/pdf", "Providencia de Compra.pdf");
            }
            catch (Exception ex)
            {
                var mensagemErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(mensagemErro.StatusCode ?? 500, mensagemErro.Value);
            }
        }

        /// <summary>
        /// GET with empresa and revenda in the path. Returns the bool from
        /// PecParametroModulo.ObrigaMotivoProcedencia unchanged.
        /// </summary>
        [HttpGet]
        [Route("ObrigaMotivo/{empresa}/{revenda}")]
        [ProducesResponseType(typeof(bool), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<bool> ObrigaMotivoProcedencia(int empresa, int revenda)
        {
            try
            {
                // Created per call rather than held as a field; no other action here uses this
                // module.
                var _modulo = new MelveLin.Pecas.Modulos.PecParametroModulo();
                return Ok(_modulo.ObrigaMotivoProcedencia(empresa, revenda));
            }
            catch (Exception ex)
            {
                var mensagemErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(mensagemErro.StatusCode ?? 500, mensagemErro.Value);
            }
        }

        [HttpGet]
        [Route("ListarMotivo/{empresa}/{revenda}")]
        [ProducesResponseType(typeof(List<DTO.Models.Geral.GerMotivoModel>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<DTO.Models.Geral.GerMotivoModel>> ListarMotivo(int empresa, int revenda)
        {
            try
            {
                var _modulo = new MelveLin.Geral.Modulo.GerMotivoModulo();
                // The trailing string.Empty, true and false are fixed, so clients cannot vary them
                // through this endpoint; only empresa and revenda come from the route.
                return Ok(_modulo.SelecionarMotivo(empresa, revenda, string.Empty, true, false));
            }
            catch (Exception ex)
            {
                var mensagemErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(mensagemErro.StatusCode ?? 500, mensagemErro.Value);
            }
        }

        /// <summary>
        /// All four route values must parse as int, because the template has no constraints. A
        /// non-numeric segment fails model binding, and ApiController then answers with an
        /// automatic 400 before the action runs.
        /// </summary>
        [HttpGet]
        [Route("ObterCodigoOrdemCompra/{empresa}/{revenda}/{contato}/{statusProvidencia}")]
        [ProducesResponseType(typeof(int), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<int> ObterCodigoOrdemCompra(
            int empresa,
            int revenda,
            int contato,
            int statusProvidencia
        )
        {
            try
            {
                var _modulo = new MelveLin.Pecas.Modulos.PecOrdemCompraModulo();
                // The last two arguments are fixed to true and null for this endpoint, so only the
                // four route values reach the module from the caller.
                return Ok(_modulo.ObterCodigoOrdemCompra(
                    empresa,
                    revenda,
                    contato,
                    statusProvidencia,
                    true,
                    null
                ));
            }
            catch (Exception ex)
            {
                var mensagemErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(mensagemErro.StatusCode ?? 500, mensagemErro.Value);
            }
        }

        /// <summary>
        /// Takes no input and returns the module's LegendaProvidenciaModel as is.
        /// </summary>
        [HttpGet]
        [Route("ObterLegenda")]
        [ProducesResponseType(typeof(LegendaProvidenciaModel), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<LegendaProvidenciaModel> ObterLegenda()
        {
            try
            {
                return Ok(providenciaCompradorModulo.ObterLegenda());
            }
            catch (Exception ex)
            {
                var mensagemErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(mensagemErro.StatusCode ?? 500, mensagemErro.Value);
            }
        }

        /// <summary>
        /// Returns the module's status list unfiltered, typed as
        /// List&lt;StatusProvidenciaModel&gt;.
        /// </summary>
        [HttpGet]
        [Route("ListarStatusProvidenciaDropDown")]
        [ProducesResponseType(typeof(List<StatusProvidenciaModel>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<StatusProvidenciaModel>> ListarStatusProvidenciaDropDown()
        {
            try
            {
                return Ok(providenciaCompradorModulo.ListarStatusProvidencia());
            }
            catch (Exception ex)
            {
                var mensagemErro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(mensagemErro.StatusCode ?? 500, mensagemErro.Value);
            }
        }
    }
}
