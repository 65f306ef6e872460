/*
 * Exposes the vehicle order endpoints under the VeiPedido route as thin HTTP wrappers over module
 * classes. Each action binds route or body values, hands them to one module method and returns the
 * result, mostly wrapped in Ok. Most order actions share the _veiPedidoModulo field. The lookup
 * actions for the select lists create their own module or call a static one. Every action ends in
 * the same catch block, which turns any exception into the status and body chosen by
 * ExceptionManager.RetornaMensagemDeErro. GravaVeiPedido is the one action that chains several
 * module calls in a fixed order.
 */
using MelveLin.DTO.Enums;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Models.VeiculoCompartilhado;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Enums;
using MelveLin.Utils.Model;
using MelveLin.Veiculo.Modulo;
using MelveLin.VeiculoCompartilhado.Modulo;
using VeiModeloModulo = MelveLin.Veiculo.Modulo.VeiModeloModulo;
using Microsoft.AspNetCore.Mvc;
using Swashbuckle.AspNetCore.Filters;
using System;
using System.Collections.Generic;

namespace MelveLin.Controllers.Veiculos
{
    /// <summary>
    /// Routing is attribute-based, so each action's path is appended to VeiPedido. With
    /// ApiController, ASP.NET Core answers model binding and validation failures with its own 400
    /// response before the action body runs, so those failures never reach the catch blocks below.
    /// </summary>
    [Route("VeiPedido")]
    [ApiController]
    public class VeiPedidoController : ControllerBase
    {
        /// <summary>
        /// Used by most order actions. ASP.NET Core creates a controller per request by default, so
        /// this module instance normally lives for a single request.
        /// </summary>
        private VeiPedidoModulo _veiPedidoModulo = new VeiPedidoModulo();

        /// <summary>
        /// Saves an order built from the body and links it to the proposal in the route. The three
        /// dates in the body go through ObterDatasValidacao for the given empresa, revenda and
        /// model. The returned values overwrite those in pFiltro, so the order is stored with the
        /// module's dates rather than the ones the client sent. PostVeiPedido then inserts the
        /// order and returns its number, and GravaPedidoProposta ties that number to the proposal.
        /// </summary>
        [HttpPost]
        [Route("GravaVeiPedido/{empresa}/{revenda}/{proposta}")]
        [SwaggerRequestExample(typeof(VeiPedidoModel), typeof(VeiPedidoModelExample))]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> GravaVeiPedido(int empresa, int revenda, int proposta, [FromBody] VeiPedidoModel pFiltro)
        {
            try
            {
                VeiPedidoModulo _veiPedidoModulo = new VeiPedidoModulo();
                // Runs before PostVeiPedido so that pFiltro already carries the adjusted dates
                // when it is handed to the insert. A null body throws here and is reported through
                // the catch block.
                PedidoDtasValRev DtasValRevAux = _veiPedidoModulo.ObterDatasValidacao(empresa, revenda, pFiltro.Modelo, new PedidoDtasValRev(pFiltro.DtaPedido, pFiltro.DtaValidacao, pFiltro.DtaRevalidacao));
                pFiltro.DtaPedido = DtasValRevAux.DtaPedido;
                pFiltro.DtaValidacao = DtasValRevAux.DtaValidacao;
                pFiltro.DtaRevalidacao = DtasValRevAux.DtaRevalidacao;

                // The third argument is fixed at false. The returned number is used both for the
                // proposal link and for the success message.
                int pedido = _veiPedidoModulo.PostVeiPedido(pFiltro, proposta, false);
                // Runs only after PostVeiPedido has returned. If this call throws, the insert has
                // already completed, and the client receives only the error response.
                _veiPedidoModulo.GravaPedidoProposta(empresa, revenda, proposta, pedido);
                // Example: pedido 123 gives "Pedido 123  inserido(a) com sucesso!" with two
                // spaces, because the trailing space added to the argument meets the space in the
                // format string.
                return Ok(string.Format("{0} inserido(a) com sucesso!", "Pedido " + pedido.ToString() + " "));
            }
            catch (Exception ex)
            {
                // This is the error path shared by every action. RetornaMensagemDeErro maps the
                // exception to a result whose StatusCode may be null. The ?? falls back to 500,
                // and Value becomes the response body.
                var retorno = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        [HttpGet]
        [Route("ObterTelaPedido/{empresa}/{revenda}/{proposta}")]
        [ProducesResponseType(200, Type = typeof(TelaPedidoModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<TelaPedidoModel> ObterTelaPedido(int empresa, int revenda, int proposta)
        {
            try
            {
                return Ok(_veiPedidoModulo.ObterTelaPedido(empresa, proposta));
            }
            catch (Exception ex)
            {
                var retorno = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// The body is bound straight into a VeiCorModulo, which then serves as the filter for a
        /// fresh VeiCorModulo's SelRegistroVeiCor. The action is a POST because the filter travels
        /// in the body.
        /// </summary>
        [HttpPost]
        [Route("SelRegistroVeiCor")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroVeiCor([FromBody] VeiCorModulo pFiltro)
        {
            try
            {
                VeiCorModulo _veiCorModulo = new VeiCorModulo();
                // The three flags are fixed at false, false and true for every request.
                return Ok(_veiCorModulo.SelRegistroVeiCor(pFiltro, false, false, true));
            }
            catch (Exception ex)
            {
                var retorno = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        [HttpPost]
        [Route("SelRegistroVeiModelo")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroVeiModelo([FromBody] VeiModeloModulo pFiltro)
        {
            try
            {
                VeiModeloModulo _veiModeloModulo = new VeiModeloModulo();
                // VeiModeloModulo is the alias for MelveLin.Veiculo.Modulo.VeiModeloModulo
                // declared in the usings. A using alias takes precedence over types brought in by
                // the other using directives. The call passes false, an empty string and three
                // more false values as fixed arguments.
                return Ok(_veiModeloModulo.SelRegistroVeiModelo(pFiltro, false, "", false, false, false));
            }
            catch (Exception ex)
            {
                var retorno = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Retorna as opções de combustível
        /// </summary>
        [HttpPost]
        [Route("SelRegistroVeiCombustivel")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroVeiCombustivel([FromBody] VeiCombustivelModulo pFiltro)
        {
            try
            {
                VeiCombustivelModulo _veiCombustivelModulo = new VeiCombustivelModulo();
                // The filter travels with the fixed arguments 0 and false, so callers cannot
                // change those two values through this endpoint.
                return Ok(_veiCombustivelModulo.SelRegistroVeiCombustivel(pFiltro, 0, false));
            }
            catch (Exception ex)
            {
                var retorno = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Retorna dados de Aba Filtro
        /// </summary>
        [HttpPost]
        [Route("SelRegistroGerRevendaAbaFiltro")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroGerRevendaAbaFiltro([FromBody] SelRegistroEmpresaRevendaUsuarioRequest pFiltro)
        {
            try
            {
                // Unlike most actions, the module's return value is returned as it is, without Ok,
                // so the client receives whatever result it carries. The arguments 95100, true and
                // 2 are passed as they stand.
                return new GerRevendaModulo().SelRegistroBuscaEmpresaRevendaUsuario(pFiltro, 95100, true, 2);
            }
            catch (Exception ex)
            {
                var retorno = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Retorna dados de Aba Manutenção
        /// </summary>
        [HttpPost]
        [Route("SelRegistroGerRevendaAbaManutencao")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroGerRevendaAbaManutencao(GerRevendaModulo pFiltro)
        {
            try
            {
                // pFiltro has no binding attribute. Under ApiController, a complex-type parameter
                // is inferred as FromBody, so it binds from the body like the other filters. As in
                // the filter-tab action, the module result is returned without Ok, here with the
                // fixed arguments 2 and false.
                return new GerRevendaModulo().SelRegistroGerRevenda(pFiltro, 2, false);
            }
            catch (Exception ex)
            {
                var retorno = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Monta dados do painel da tela de controle de pedido, aplicando o filtro informado no paramêtro da consulta.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("ObterDadosTelaPedido")]
        [ProducesResponseType(200, Type = typeof(List<VeiTelaPedidoModel>))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<VeiTelaPedidoModel>> ObterDadosTelaPedido([FromBody] VeiFiltroPedidoModel filtro)
        {
            try
            {
                // The 412 declared above is not produced by this method directly. The only non-200
                // path is the shared catch, so a 412 appears only when RetornaMensagemDeErro
                // returns that code for the module's exception.
                return Ok(_veiPedidoModulo.ObterDadosTelaPedido(filtro));
            }
            catch (Exception ex)
            {
                var retorno = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Route segments bind by name to empresa and pedido. A segment that is not an integer
        /// fails model binding, and ApiController rejects the request with 400 before the module is
        /// called.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("ObterDetalhePedido/{empresa}/{pedido}")]
        [ProducesResponseType(200, Type = typeof(VeiDadosPedidoModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<VeiDadosPedidoModel> ObterDetalhePedido(int empresa, int pedido)
        {
            try
            {
                return Ok(_veiPedidoModulo.ObterDetalheDadosTelaPedido(empresa, pedido));
            }
            catch (Exception ex)
            {
                var retorno = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        [AcceptVerbs("GET")]
        [Route("ObterTiposPedido")]
        [ProducesResponseType(200, Type = typeof(List<ListaSelectModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ListaSelectModel>> ObterTiposPedido()
        {
            try
            {
                // The options are built from TipoVeiPedidoEnum with
                // ObterListaTextoOpcoesSelectDeEnum. ObterSituacaoPedido below uses a different
                // EnumExtension helper, so a change to one helper does not affect the other list.
                return Ok(EnumExtension.ObterListaTextoOpcoesSelectDeEnum<TipoVeiPedidoEnum>());
            }
            catch (Exception ex)
            {
                var retorno = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        [AcceptVerbs("GET")]
        [Route("ObterSituacaoPedido")]
        [ProducesResponseType(200, Type = typeof(List<ListaSelectModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<ListaSelectModel>> ObterSituacaoPedido()
        {
            try
            {
                // The options come from SituacaoVeiPedidoTelaPedidoEnum through
                // ObterOpcoesSelectDeEnum. No module call is involved, so only the enum definition
                // and the helper shape this list.
                return Ok(EnumExtension.ObterOpcoesSelectDeEnum<SituacaoVeiPedidoTelaPedidoEnum>());
            }
            catch (Exception ex)
            {
                var retorno = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// This is the read side of an order's optionals. AlteraOpcionaisPedido below writes them
        /// through a separate VeiPedidoOpcionalModulo rather than the shared order module.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("ObterOpcionaisPedido/{empresa}/{pedido}")]
        [ProducesResponseType(200, Type = typeof(List<VeiOpcionalPedidoModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<VeiOpcionalPedidoModel>> ObterOpcionaisPedido(int empresa, int pedido)
        {
            try
            {
                return Ok(_veiPedidoModulo.ObterOpcionaisPedido(empresa, pedido));
            }
            catch (Exception ex)
            {
                var retorno = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        [AcceptVerbs("PUT")]
        [Route("AlteraOpcionaisPedido")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlteraOpcionaisPedido([FromBody] AlteraOpcionaisPedidoRequest request)
        {
            try
            {
                
                // Changes go through VeiPedidoOpcionalModulo, not _veiPedidoModulo. The success
                // message is fixed text and does not depend on what the request changed.
                VeiPedidoOpcionalModulo _veiPedidoOpcionalModulo = new VeiPedidoOpcionalModulo();
                _veiPedidoOpcionalModulo.AlteraOpcionaisPedido(request);
                return Ok(string.Format("{0} alterado com sucesso!", "Opcionais"));
            }
            catch (Exception ex)
            {
                var retorno = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        [AcceptVerbs("GET")]
        [Route("ObterPropostasVinculadasPedido/{empresa}/{pedido}")]        
        [ProducesResponseType(200, Type = typeof(List<VeiPropostaPedidoModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<VeiPropostaPedidoModel>> ObterPropostasVinculadasPedido(int empresa, int pedido)
        {
            try
            {
                return Ok(_veiPedidoModulo.ObterPropostasVinculadasPedido(empresa,pedido));
            }
            catch (Exception ex)
            {
                var retorno = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// The filter for the reservation detail arrives in the body, so this read is exposed as
        /// POST rather than GET.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("ObterDetalheReservaPedido")]
        [ProducesResponseType(200, Type = typeof(VeiReservaPedidoModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<VeiReservaPedidoModel> ObterDetalheReservaPedido([FromBody] VeiReservaPedidoFiltroModel filtro)
        {
            try
            {
                return Ok(_veiPedidoModulo.ObterDetalheReservaPedido(filtro));
            }
            catch (Exception ex)
            {
                var retorno = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// The route segment and parameter are both named Empresa. Route values bind
        /// case-insensitively, so the casing differs from the other actions without affecting
        /// binding.
        /// </summary>
        [AcceptVerbs("GET")]
        [Route("Lista/{Empresa}")]
        [ProducesResponseType(200, Type = typeof(List<VeiPedidoModel>))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<List<VeiPedidoModel>> ListaRegistrosVeiPedido(Int32 Empresa)
        {
            try
            {
                return Ok(_veiPedidoModulo.ObterListaVeiPedido(Empresa));
            }
            catch (Exception ex)
            {
                var retorno = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("ObtemRegistro")]
        [ProducesResponseType(200, Type = typeof(VeiPedidoModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<VeiPedidoModel> ObtemRegistroVeiPedido([FromBody] VeiDadosPedidoBaseModel Identificador)
        {
            try
            {
                // Takes the identifying fields as a VeiDadosPedidoBaseModel body and returns the
                // VeiPedidoModel the module finds for them.
                return Ok(_veiPedidoModulo.ObterRegistroVeiPedido(Identificador));
            }
            catch (Exception ex)
            {
                var retorno = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("IncluirPedido")]
        [ProducesResponseType(200, Type = typeof( VeiPedidoInclusaoResult))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<VeiPedidoInclusaoResult> IncluirPedido([FromBody] VeiDadosPedidoModel Registro)
        {
            try
            {
                // Returns the module's VeiPedidoInclusaoResult unchanged as the 200 body. As with
                // the other actions, the declared 412 can only come from the shared catch.
                return Ok(_veiPedidoModulo.IncluirPedido(Registro));
            }
            catch (Exception ex)
            {
                var retorno = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }
        /// <summary>
        /// The body wraps both the new values and the key of the record to change.
        /// NovosDadosRegistro goes first and IdentificadorRegistro second in the module call. A
        /// body that binds to null makes the property access throw, which ends in the shared catch.
        /// </summary>
        [AcceptVerbs("PUT")]
        [Route("AlterarPedido")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> AlterarPedido([FromBody] VeiPedidoEstruturaUpdateModel Registro)
        {
            try
            {
                return Ok(_veiPedidoModulo.AlterarPedido(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro));
            }
            catch (Exception ex)
            {
                var retorno = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Two delete endpoints exist. ExcluiPedido here calls ExcluiRegistroVeiPedido, while
        /// ExcluirPedido below calls the module's ExcluirPedido. The routes differ by a single
        /// letter, so a client chooses the module method through the path it calls.
        /// </summary>
        [AcceptVerbs("DELETE")]
        [Route("ExcluiPedido/{Empresa}/{Pedido}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ExcluiRegistroVeiPedido(Int32 Empresa, Int32 Pedido)
        {
            try
            {
                return Ok(_veiPedidoModulo.ExcluiRegistroVeiPedido(Empresa, Pedido));
            }
            catch (Exception ex)
            {
                var retorno = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// The string produced by the module's ExcluirPedido becomes the 200 body unchanged.
        /// </summary>
        [AcceptVerbs("DELETE")]
        [Route("ExcluirPedido/{empresa}/{pedido}")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(412, Type = typeof(string))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<string> ExcluirPedido(int empresa, int pedido)
        {
            try
            {
                return Ok(_veiPedidoModulo.ExcluirPedido(empresa, pedido));
            }
            catch (Exception ex)
            {
                var retorno = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        [AcceptVerbs("GET")]
        [Route("InicializarTelaPedido/{empresa}/{revenda}/{usuario}")]
        [ProducesResponseType(200, Type = typeof(VeiIncializacaoTelaPedidoModel))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<VeiIncializacaoTelaPedidoModel> InicializarTelaPedido(int empresa, int revenda,
            int usuario)
        {
            try
            {
                // Gathers the initial screen state for the given empresa, revenda and usuario in a
                // single module call.
                return Ok(_veiPedidoModulo.InicializarTelaPedido(empresa, revenda, usuario));
            }
            catch (Exception ex)
            {
                var retorno = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        [AcceptVerbs("POST")]
        [Route("SelRegistroOpcionaisModelo")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroOpcionaisModelo([FromBody] SelRegistroOpcionaisModelo model)
        {
            try
            {
                // A new VeiOpcionalModeloModulo is created on each call, and the body is passed
                // with the fixed flag true.
                return Ok(new VeiOpcionalModeloModulo().SelRegistroOpcionaisModelo(model, true));
               
            }
            catch (Exception ex)
            {
                var retorno = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }

        /// <summary>
        /// Busca os dados do vendedor.
        /// </summary>
        [AcceptVerbs("POST")]
        [Route("SelRegistroVendedor")]
        [ProducesResponseType(200, Type = typeof(SelRegistro))]
        [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
        public ActionResult<SelRegistro> SelRegistroVendedor([FromBody] SelRegistroDepartamentoVendedorRequest request)
        {
            try
            {
                // SelRegistroDepartamentoVendedor is called statically on FatVendedorModulo, so no
                // module instance is created. The second argument is fixed at false.
                return Ok(FatVendedorModulo.SelRegistroDepartamentoVendedor(request, false));
            }
            catch (Exception ex)
            {
                var retorno = MelveLin.ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(retorno.StatusCode ?? 500, retorno.Value);
            }
        }
    }
}
