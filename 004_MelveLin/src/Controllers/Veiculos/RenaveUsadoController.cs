/*
 * Exposes the used-vehicle stock operations over HTTP: lookups of vehicles, stock, transfers and
 * approval state; recording stock entries, exits, transfers and cancellations; sending the ATPV
 * file and the invoice key; and building a PDF report. Each action binds values from the route,
 * query string or body and passes them, mostly unchanged, to one of three module objects held in
 * fields. It then wraps the module's result in a 200 response. The controller keeps no state
 * between calls and does no validation of its own beyond model binding. Every action catches any
 * exception and turns it into a status code and body through
 * ExceptionManager.RetornaMensagemDeErro.
 */
using MelveLin.DTO.Models.Seguranca;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils.Enums;
using MelveLin.Veiculo.Modulo;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Hosting;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Mime;

namespace MelveLin.Controllers.Veiculos
{
    /// <summary>
    /// The [controller] token resolves to RenaveUsado, so every action route below gets that
    /// prefix, e.g. RenaveUsado/ConsultaEstoque/1/2. [ApiController] binds complex parameters from
    /// the JSON body and simple ones from the route or the query string. It also answers 400 on its
    /// own when binding or model validation fails, before the action body and its catch run.
    /// </summary>
    [Route("[controller]")]
    [ApiController]
    public class RenaveUsadoController : ControllerBase
    {
        #region Instanciando Módulo
        /// <summary>
        /// The modules are created together with the controller. ASP.NET Core activates a new
        /// controller for each request by default, so every request works with fresh module
        /// instances. This one serves nearly every endpoint in the class.
        /// </summary>
        public RenaveUsadoModulo _moduloUsado = new RenaveUsadoModulo();
        /// <summary>
        /// Used only by the approval endpoints: PesquisaAprovacao, BuscaEstoquePendente,
        /// MostraAbaAprovacao, AutorizarProcesso and DesautorizarAprovacao.
        /// </summary>
        public VeiRenaveAprovacaoModulo _modulo = new VeiRenaveAprovacaoModulo();
        /// <summary>
        /// Used only by HabilitaColunaAprovacao, for a check that depends on empresa and revenda
        /// alone.
        /// </summary>
        public GerRevendaModulo _gerRevendaModulo = new GerRevendaModulo();
        #endregion
        #region Métodos Public

        /// <summary>
        /// Obter documento gerado
        /// </summary>
        /// <param name="empresa">Empresa</param>
        /// <param name="revenda">Revenda</param>
        /// <param name="tipo">Tipo</param>
        /// <param name="estoque">Modelo Mostrar Estoque</param>
        [AcceptVerbs("POST")]
        [Route("ObterDocumentoGerado/{empresa}/{revenda}")]
        [ProducesResponseType(typeof(InformacoesDocumento), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 400)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<InformacoesDocumento> ObterDocumentoGerado(int empresa, int revenda, string tipo, MostrarEstoque estoque)
        {
            // empresa and revenda come from the route, tipo from the query string, and estoque
            // from the JSON body, because MostrarEstoque is a complex type.
            try
            {
                // Ok wraps the module result unchanged; the controller adds no check on what comes
                // back.
                return Ok(_moduloUsado.ObterDocumentoGerado(empresa, revenda, tipo, estoque));
            }
            catch (Exception ex)
            {
                // Every action sends any exception, of any type, through RetornaMensagemDeErro.
                // That call builds an ObjectResult whose status and value describe the error, so
                // the mapping from exception to status lives there rather than in this class.
                ObjectResult error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                // When the built result carries no status code, 500 is used. The
                // ProducesResponseType attributes are only API metadata; the real status is
                // whatever error.StatusCode holds, so it can differ from the 400, 412 or 500
                // listed above each action.
                return StatusCode(error.StatusCode ?? 500, error.Value);
            }
        }

        /// <summary>
        /// Obter Informações Usuario
        /// </summary>
        /// <param name="usuario">Usuario</param>
        [AcceptVerbs("GET")]
        [Route("ObterCpfOperador/{usuario}")]
        [ProducesResponseType(typeof(InformacoesUsuario), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<InformacoesUsuario> ObterCpfOperador(int usuario)
        {
            // usuario is the only input and comes from the route segment. A segment that cannot
            // bind as an int is rejected with 400 by [ApiController] before this block runs.
            try
            {
                return Ok(_moduloUsado.ObterCpfOperador(usuario));
            }
            catch (Exception ex)
            {
                ObjectResult error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(error.StatusCode ?? 500, error.Value);
            }
        }

        /// <summary>
        /// Obter os dados veículo às saida.
        /// </summary>   
        /// <param name="empresa">Empresa</param>
        /// <param name="revenda">Revenda</param>
        /// <param name="pesquisaSaida">Pesquisa</param>
        [AcceptVerbsAttribute("POST")]
        [Route("ObterVeiculosComSaida/{empresa}/{revenda}")]
        [ProducesResponseType(typeof(List<InformacoesVeiculoUsado>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<InformacoesVeiculoUsado>> ObterVeiculosComSaida(int empresa, int revenda, InformacoesParaPesquisa pesquisaSaida)
        {
            // Declared as POST, with the InformacoesParaPesquisa filter read from the body. The
            // route name ObterVeiculosComSaida and the module method
            // ObterInformacoesVeiculoParaSaida differ, which matters when tracing a call from the
            // client into the module.
            try
            {
                return Ok(_moduloUsado.ObterInformacoesVeiculoParaSaida(empresa, revenda, pesquisaSaida));
            }
            catch (Exception ex)
            {
                ObjectResult error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(error.StatusCode ?? 500, error.Value);
            }
        }

        /// <summary>
        /// Obter os dados veículo à entrada pendente.
        /// </summary>   
        /// <param name="empresa">Empresa</param>
        /// <param name="revenda">Revenda</param>
        /// <param name="pesquisaEntrada">Pesquisa</param>
        [AcceptVerbsAttribute("POST")]
        [Route("ObterVeiculosComEntradaPedente/{empresa}/{revenda}")]
        [ProducesResponseType(typeof(List<InformacoesVeiculoUsado>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<InformacoesVeiculoUsado>> ObterVeiculosComEntradaPedente(int empresa, int revenda, InformacoesParaPesquisa pesquisaEntrada)
        {
            // The route literal ObterVeiculosComEntradaPedente must be matched exactly as spelled
            // by clients. The body filter is forwarded as is to
            // ObterInformacoesVeiculoParaEntradaPedente.
            try
            {
                return Ok(_moduloUsado.ObterInformacoesVeiculoParaEntradaPedente(empresa, revenda, pesquisaEntrada));
            }
            catch (Exception ex)
            {
                ObjectResult error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(error.StatusCode ?? 500, error.Value);
            }
        }

        /// <summary>
        /// Obtém informações vinculadas com a saída
        /// </summary>
        /// <param name="empresa">Empresa</param>
        /// <param name="revenda">Revenda</param>
        /// <param name="documento">documento - opcional</param>
        /// <param name="cliente">cliente - opcional</param>
        /// <param name="placa">placa - opcional</param>
        [AcceptVerbsAttribute("GET")]
        [Route("ObterInformacoesSaidaEstoque/{empresa}/{revenda}")]
        [ProducesResponseType(typeof(InformacoesSaidaDeEstoque), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<InformacoesSaidaDeEstoque> ObterInformacoesSaidaEstoque(int empresa, int revenda, string documento, int? cliente, string placa)
        {
            // documento, cliente and placa are optional query values. A missing documento or placa
            // arrives as null, and a missing cliente as a null int?. All three are passed on that
            // way, so any filtering on them happens inside the module.
            try
            {
                return Ok(_moduloUsado.ObterInformacoesSaidaEstoque(empresa, revenda, documento, cliente, placa));
            }
            catch (Exception ex)
            {
                ObjectResult error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(error.StatusCode ?? 500, error.Value);
            }
        }

        /// <summary>
        /// Obter Informações de Entrada do veículo.
        /// </summary>
        /// <param name="empresa">Empresa</param>
        /// <param name="revenda">Revenda</param>
        /// <param name="placa">Placa</param>
        /// <param name="tipo">Tipo</param>
        /// <param name="veiculo">Veículo</param>
        [AcceptVerbsAttribute("GET")]
        [Route("ObterInformacoesVeiculo/{empresa}/{revenda}")]
        [ProducesResponseType(typeof(InformacoesVeiculoUsado), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<InformacoesVeiculoUsado> ObterInformacoesVeiculo(int empresa, int revenda, string placa, char tipo, string veiculo)
        {
            // tipo has to bind from a query value that fits a single char. Between tipo and
            // veiculo, the call also passes a fixed Portuguese message as an argument. Editing
            // that text changes only what the module receives, not any logic in the controller.
            try
            {
                return Ok(_moduloUsado.ObterInformacoesVeiculo(empresa, revenda, placa, tipo, "Nenhum veículo encontrado.", veiculo));
            }
            catch (Exception ex)
            {
                ObjectResult error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(error.StatusCode ?? 500, error.Value);
            }
        }

        /// <summary>
        /// Obtém informações básicas do veículo
        /// </summary>
        /// <param name="placa">Placa</param>
        [AcceptVerbsAttribute("GET")]
        [Route("ObterInformacoesBasicaVeiculo")]
        [ProducesResponseType(typeof(InformacoesVeiculoUsado), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<InformacoesVeiculoUsado> ObterInformacoesBasicaVeiculo(string placa)
        {
            // Unlike most actions, this one has no empresa or revenda in the route. Only placa,
            // taken from the query string, reaches the module.
            try
            {
                return Ok(_moduloUsado.ObterInformacoesBasicaVeiculo(placa));
            }
            catch (Exception ex)
            {
                ObjectResult error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(error.StatusCode ?? 500, error.Value);
            }
        }

        /// <summary>
        /// Obtém informações do veiculo para realizar a autorização de transferência
        /// </summary>
        /// <param name="empresa">Empresa</param>
        /// <param name="revenda">Revenda</param>
        /// <param name="placa">Placa</param>
        [AcceptVerbsAttribute("GET")]
        [Route("ObterInformacoesVeiculoParaAutorizacaoTranferencia/{empresa}/{revenda}")]
        [ProducesResponseType(typeof(InformacoesVeiculoUsado), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<InformacoesVeiculoUsado> ObterInformacoesVeiculoParaAutorizacaoTranferencia(int empresa, int revenda, string placa)
        {
            // empresa and revenda come from the route and placa from the query string. The module
            // alone decides what a missing or unknown plate yields.
            try
            {
                return Ok(_moduloUsado.ObterInformacoesVeiculoParaAutorizacaoTranferencia(empresa, revenda, placa));
            }
            catch (Exception ex)
            {
                ObjectResult error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(error.StatusCode ?? 500, error.Value);
            }
        }

        /// <summary>
        /// Obtém informações do veiculo para realizar a transferência entre estabelecimentos
        /// </summary>
        /// <param name="empresa">Empresa</param>
        /// <param name="revenda">Revenda</param>
        /// <param name="placa">Placa</param>
        /// <param name="serie">Serie</param>
        /// <param name="nota">Nota</param>
        [AcceptVerbsAttribute("GET")]
        [Route("ObterInformacoesVeiculoParaTranferenciaEstabelecimento/{empresa}/{revenda}")]
        [ProducesResponseType(typeof(InformacoesVeiculoUsado), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<InformacoesVeiculoUsado> ObterInformacoesVeiculoParaTranferenciaEstabelecimento(int empresa, int revenda, string placa, string serie, int? nota)
        {
            // nota is nullable, so the query may omit it and the module then receives null; serie
            // may also arrive null. The parameters have the same shape as the branch-transfer
            // lookup below.
            try
            {
                return Ok(_moduloUsado.ObterInformacoesVeiculoParaTranferenciaEstabelecimento(empresa, revenda, placa, serie, nota));
            }
            catch (Exception ex)
            {
                ObjectResult error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(error.StatusCode ?? 500, error.Value);
            }
        }

        /// <summary>
        /// Obtém informações do veiculo para realizar a transferência entre filiais
        /// </summary>
        /// <param name="empresa">Empresa</param>
        /// <param name="revenda">Revenda</param>
        /// <param name="placa">Placa</param>
        /// <param name="serie">Serie</param>
        /// <param name="nota">Nota</param>
        [AcceptVerbsAttribute("GET")]
        [Route("ObterInformacoesVeiculoParaTranferenciaFilial/{empresa}/{revenda}")]
        [ProducesResponseType(typeof(InformacoesVeiculoUsado), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<InformacoesVeiculoUsado> ObterInformacoesVeiculoParaTranferenciaFilial(int empresa, int revenda, string placa, string serie, int? nota)
        {
            // Differs from the establishment lookup above only in the module method it calls;
            // binding and error handling are identical.
            try
            {
                return Ok(_moduloUsado.ObterInformacoesVeiculoParaTranferenciaFilial(empresa, revenda, placa, serie, nota));
            }
            catch (Exception ex)
            {
                ObjectResult error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(error.StatusCode ?? 500, error.Value);
            }
        }

        /// <summary>
        /// Método para consultar Aptidao do veiculo na entrada de estoque
        /// </summary>
        /// <param name="empresa">Empresa 1.</param>
        /// <param name="revenda">Revenda 1.</param>
        /// <param name="placa">Placa.</param>
        /// <param name="numeroCrv">Numero CRV.</param>
        /// <param name="renavam">Renavam.</param>
        /// <param name="tipoCrv">Tipo CRV</param>
        [AcceptVerbsAttribute("GET")]
        [Route("ConsultarAptidao/{empresa}/{revenda}")]
        [ProducesResponseType(typeof(MostrarAptidao), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<MostrarAptidao> ConsultarAptidao(int empresa, int revenda, string placa, string numeroCrv, string renavam, string tipoCrv)
        {
            // All four vehicle identifiers are optional query strings and none is checked here. An
            // absent one therefore reaches ConsultarAptidao as null.
            try
            {
                return Ok(_moduloUsado.ConsultarAptidao(empresa, revenda, placa, numeroCrv, renavam, tipoCrv));
            }
            catch (Exception ex)
            {
                ObjectResult error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(error.StatusCode ?? 500, error.Value);
            }
        }

        /// <summary>
        /// POST action that takes a PesquisaEstoqueUsado filter from the body and returns the list
        /// the module builds for empresa and revenda.
        /// </summary>
        [AcceptVerbsAttribute("POST")]
        [Route("ConsultaEstoque/{empresa}/{revenda}")]
        [ProducesResponseType(typeof(IList<MostrarEstoque>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<IList<MostrarEstoque>> ConsultaEstoque(int empresa, int revenda, PesquisaEstoqueUsado pesquisaEstoque)
        {
            try
            {
                // The last argument is always true from this endpoint; what it switches is decided
                // inside ConsultaEstoque.
                return Ok(_moduloUsado.ConsultaEstoque(empresa, revenda, pesquisaEstoque, true));
            }
            catch (Exception ex)
            {
                ObjectResult error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(error.StatusCode ?? 500, error.Value);
            }
        }

        /// <summary>
        /// Obtém informações da transferência do veiculo 
        /// </summary>
        /// <param name="empresa">Empresa</param>
        /// <param name="revenda">Revenda</param>
        /// <param name="placa">Placa</param>
        /// <param name="estadoAutorizacao">Estado Autorização - 1 Aguardando Analise, 2 Autorizado e 3 Reprovado</param>
        [AcceptVerbsAttribute("GET")]
        [Route("ConsultarDadosTransferencia/{empresa}/{revenda}")]
        [ProducesResponseType(typeof(List<RetornoDadosTransferenciaModel>), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<List<RetornoDadosTransferenciaModel>> ConsultarDadosTransferencia(int empresa, int revenda, string placa, string estadoAutorizacao)
        {
            try
            {
                // estadoAutorizacao is forwarded as text, with no parsing or range check here. The
                // trailing argument is fixed to true, as in ConsultaEstoque.
                return Ok(_moduloUsado.ConsultarDadosTransferencia(empresa, revenda, placa, estadoAutorizacao, true));
            }
            catch (Exception ex)
            {
                ObjectResult error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(error.StatusCode ?? 500, error.Value);
            }
        }

        /// <summary>
        /// Envia Atpv ao detran
        /// </summary>
        /// <param name="idRenave">ID RENAVE</param>
        /// <param name="empresa">Empresa</param>
        /// <param name="revenda">Revenda</param>
        /// <param name="placa">Placa</param>
        /// <param name="renavam">Renavam</param>
        /// <param name="tipoCrv">Tipo do CRV</param>
        /// <param name="tipoAssinatura">Tipo da Assinatura</param>
        /// <param name="numeroCRV">Numero CRV</param>
        /// <param name="usuario">Código do usuario</param>
        [AcceptVerbsAttribute("PUT")]
        [Route("EnviarATPV/{empresa}/{revenda}")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 400)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult EnviarATPV(int idRenave, int empresa, int revenda, string placa, string renavam, string tipoCrv, string tipoAssinatura, string numeroCRV, int usuario)
        {
            try
            {
                // file stays null when the request has no uploaded file, and the module is still
                // called in that case. Only the first uploaded file is forwarded; any others are
                // ignored.
                IFormFile file = null;

                // Request.Form reads the body as form data, and reading it on a request whose
                // content type is not a form throws; that exception lands in the catch like any
                // module failure. The nine scalar parameters still bind from the route and query
                // string, not from form fields.
                if (Request.Form.Files.ToList().Count > 0)
                {
                    file = Request.Form.Files.ToList()[0];
                }

                // The arguments are reordered for the module, with the file placed second, between
                // idRenave and empresa.
                return Ok(_moduloUsado.RealizarEnvioATPV(idRenave, file, empresa, revenda, placa, renavam, tipoCrv, tipoAssinatura, numeroCRV, usuario));
            }
            catch (Exception ex)
            {
                ObjectResult error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(error.StatusCode ?? 500, error.Value);
            }
        }

        /// <summary>
        /// Habilita Margem DetranNet 
        /// </summary>
        /// <param name="empresa">Empresa</param>
        /// <param name="revenda">Revenda</param>
        [AcceptVerbsAttribute("GET")]
        [Route("HabilitaDetranNet/{empresa}/{revenda}")]
        [ProducesResponseType(typeof(bool), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 400)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<bool> HabilitaDetranNet(int empresa, int revenda)
        {
            // The flag is computed by the module from empresa and revenda alone; there is no body
            // and no other input.
            try
            {
                return Ok(_moduloUsado.HabilitaDetranNet(empresa, revenda));
            }
            catch (Exception ex)
            {
                ObjectResult error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(error.StatusCode ?? 500, error.Value);
            }
        }

        /// <summary>
        /// Acessar informações DETRANNet
        /// </summary>
        /// <param name="empresa">Empresa</param>
        /// <param name="revenda">Revenda</param>
        /// <param name="estoque">Modelo Mostrar Estoque</param>
        [AcceptVerbsAttribute("POST")]
        [Route("AcessarDetranNet/{empresa}/{revenda}")]
        [ProducesResponseType(typeof(InformacoesDetranNet), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 400)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<InformacoesDetranNet> AcessarDetranNet(int empresa, int revenda, MostrarEstoque estoque)
        {
            // estoque is read from the body. The route name AcessarDetranNet leads to the module
            // method AcessaDetranNet, one letter shorter.
            try
            {
                return Ok(_moduloUsado.AcessaDetranNet(empresa, revenda, estoque));
            }
            catch (Exception ex)
            {
                ObjectResult error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(error.StatusCode ?? 500, error.Value);
            }
        }

        /// <summary>
        /// Realiza a entrada no estoque
        /// </summary>
        /// <param name="empresa">Empresa</param>
        /// <param name="revenda">Revenda</param>
        /// <param name="usuario">Usuario</param>
        /// <param name="entradaUsado">Informações Veículo</param>
        [AcceptVerbsAttribute("POST")]
        [Route("RealizarEntrada/{empresa}/{revenda}")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 400)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> RealizarEntrada(int empresa, int revenda, int usuario, EntradaUsadoModel entradaUsado)
        {
            // usuario comes from the query string and entradaUsado is the JSON body. If the body
            // is missing or does not bind, [ApiController] answers 400 before this runs.
            try
            {
                return Ok(_moduloUsado.RealizarEntrada(empresa, revenda, usuario, entradaUsado));
            }
            catch (Exception ex)
            {
                ObjectResult error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(error.StatusCode ?? 500, error.Value);
            }
        }

        /// <summary>
        /// Realiza a entrada de veículo proprio - DClick.
        /// </summary>
        /// <param name="empresa">Empresa</param>
        /// <param name="revenda">Revenda</param>
        /// <param name="usuario">Usuario</param>
        /// <param name="entradaUsado">Informações Veículo</param>
        [AcceptVerbsAttribute("POST")]
        [Route("RealizarEntradaProprio/{empresa}/{revenda}")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 400)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> EntradaProprio(int empresa, int revenda, int usuario, EntradaUsadoModel entradaUsado)
        {
            // Takes the same inputs as RealizarEntrada, but the route RealizarEntradaProprio maps
            // to the action EntradaProprio and on to the module's RealizarEntradaVeiculoProprio.
            try
            {
                return Ok(_moduloUsado.RealizarEntradaVeiculoProprio(empresa, revenda, usuario, entradaUsado));
            }
            catch (Exception ex)
            {
                ObjectResult error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(error.StatusCode ?? 500, error.Value);
            }
        }

        /// <summary>
        /// Realiza a saída no estoque.
        /// </summary>
        /// <param name="empresa">Empresa</param>
        /// <param name="revenda">Revenda</param>
        /// <param name="usuario">Usuario</param>
        /// <param name="saidaUsado">Dados da saída</param>
        [AcceptVerbsAttribute("POST")]
        [Route("RealizarSaida/{empresa}/{revenda}")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 400)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> RealizarSaida(int empresa, int revenda, int usuario, SaidaUsadoModel saidaUsado)
        {
            // The SaidaUsadoModel body and the query-string usuario go to the module, and its
            // string result is returned as is.
            try
            {
                return Ok(_moduloUsado.RealizarSaida(empresa, revenda, usuario, saidaUsado));
            }
            catch (Exception ex)
            {
                ObjectResult error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(error.StatusCode ?? 500, error.Value);
            }
        }

        /// <summary>
        /// Realiza a transferência de estoque entre filiais
        /// </summary>
        /// <param name="empresa">Empresa</param>
        /// <param name="revenda">Revenda</param>
        /// <param name="usuario">Usuario</param>
        /// <param name="entradaUsado">Dados da tranferência</param>
        [AcceptVerbsAttribute("POST")]
        [Route("TransferenciaFilial/{empresa}/{revenda}")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 400)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> TransferenciaFilial(int empresa, int revenda, int usuario, EntradaUsadoModel entradaUsado)
        {
            // The RENAVE id is looked up first, through a new OfiFichaSeguimentoModulo, using the
            // plate from the body. C# evaluates arguments left to right, so this lookup runs
            // before RealizarTransferenciaEntreFiliais is invoked. If the lookup throws, the
            // transfer never starts and the catch builds the error response.
            try
            {
                return Ok(_moduloUsado.RealizarTransferenciaEntreFiliais(empresa, revenda, usuario, entradaUsado, new OfiFichaSeguimentoModulo().ObterIdRenave(entradaUsado.Placa)));
            }
            catch (Exception ex)
            {
                ObjectResult error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(error.StatusCode ?? 500, error.Value);
            }
        }

        /// <summary>
        /// Realiza a transferência de estoque entre estabelecimentos
        /// </summary>
        /// <param name="empresa">Empresa</param>
        /// <param name="revenda">Revenda</param>
        /// <param name="usuario">Usuario</param>
        /// <param name="entradaUsado">Dados da tranferência</param>
        [AcceptVerbsAttribute("POST")]
        [Route("TransferenciaEstabelecimento/{empresa}/{revenda}")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 400)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> TransferenciaEstabelecimento(int empresa, int revenda, int usuario, EntradaUsadoModel entradaUsado)
        {
            // Unlike TransferenciaFilial, this action resolves and passes no RENAVE id; the module
            // gets only the four bound values. The module method is spelled
            // RealizarTranferenciaEntreEstabelecimentos.
            try
            {

                return Ok(_moduloUsado.RealizarTranferenciaEntreEstabelecimentos(empresa, revenda, usuario, entradaUsado));
            }
            catch (Exception ex)
            {
                ObjectResult error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(error.StatusCode ?? 500, error.Value);
            }
        }

        /// <summary>
        /// Realiza a autorização de transferência
        /// </summary>
        /// <param name="empresa">Empresa</param>
        /// <param name="revenda">Revenda</param>
        /// <param name="usuario">Usuario</param>
        /// <param name="saidaUsado">Dados da tranferência</param>
        [AcceptVerbsAttribute("POST")]
        [Route("AutorizacaoDeTranferencia/{empresa}/{revenda}")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 400)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult AutorizacaoDeTranferencia(int empresa, int revenda, int usuario, SaidaUsadoModel saidaUsado)
        {
            // Returns the non-generic ActionResult, so the string response type is known only from
            // the attribute. The body is whatever the module returns.
            try
            {
                return Ok(_moduloUsado.RealizarAutorizacaoDeTranferencia(empresa, revenda, usuario, saidaUsado));
            }
            catch (Exception ex)
            {
                ObjectResult error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(error.StatusCode ?? 500, error.Value);
            }
        }

        /// <summary>
        /// Realiza o envio da chave da nota fiscal para o Detran para realizar a transferência.
        /// </summary>
        /// <param name="empresa">Empresa</param>
        /// <param name="revenda">Revenda</param>
        /// <param name="informacoesChaveNota">Informações da chave da nota fiscal</param>
        [AcceptVerbsAttribute("POST")]
        [Route("EnviarChaveNotaFiscal")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 400)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult EnviarChaveNotaFiscal(int empresa, int revenda, InformacoesChaveNotaFiscal informacoesChaveNota)
        {
            // The route has no placeholders, so empresa and revenda must be supplied in the query
            // string, while informacoesChaveNota is read from the body.
            try
            {
                return Ok(_moduloUsado.RealizarEnvioDaChaveNotaFiscal(empresa, revenda, informacoesChaveNota));
            }
            catch (Exception ex)
            {
                ObjectResult error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(error.StatusCode ?? 500, error.Value);
            }
        }



        /// <summary>
        /// The body model is the only input; no empresa, revenda or user code is bound for this
        /// registration call.
        /// </summary>
        [AcceptVerbsAttribute("POST")]
        [Route("CadastrarEstabelecimento")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 400)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> CadastrarEstabelecimento(EstabelecimentoDataStock estabelecimentoData)
        {
            try
            {
                return Ok(_moduloUsado.CadastrarEstabelecimentoNaDataStock(estabelecimentoData));
            }
            catch (Exception ex)
            {
                ObjectResult error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(error.StatusCode ?? 500, error.Value);
            }
        }

        /// <summary>
        /// Atualiza o Certificado Data Stock.
        /// </summary>
        /// <param name="atualiza">Dados do certificado</param>
        [AcceptVerbsAttribute("POST")]
        [Route("AtualizaCertificadoDataStock")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 400)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> AtualizaCertificado(AtualizaCertificadoDataStock atualiza)
        {
            // Route AtualizaCertificadoDataStock, action AtualizaCertificado and module method
            // EnviarCertificadoParaDataStock are three names for one path.
            try
            {
                return Ok(_moduloUsado.EnviarCertificadoParaDataStock(atualiza));
            }
            catch (Exception ex)
            {
                ObjectResult error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(error.StatusCode ?? 500, error.Value);
            }
        }

        /// <summary>
        /// Enviar Cancelamento - Veiculo Usado
        /// </summary>
        /// <param name="empresa">Empresa</param>
        /// <param name="revenda">Revenda</param>
        /// <param name="usuario">Usuario</param>
        /// <param name="tipo">Tipo</param>
        /// <param name="placa">Placa</param>
        /// <param name="cpfOperadorResponsavel">CPF do operador responsavel</param>
        [AcceptVerbsAttribute("POST")]
        [Route("Cancelar/{empresa}/{revenda}")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 400)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> Cancelar(int empresa, int revenda, int usuario, char tipo, string placa, string cpfOperadorResponsavel)
        {
            // No body is read. empresa and revenda come from the route and the other four values
            // from the query string. tipo must bind as a single char, otherwise [ApiController]
            // returns 400 before this runs.
            try
            {
                return Ok(_moduloUsado.Cancelar(empresa, revenda, usuario, tipo, placa, cpfOperadorResponsavel));
            }
            catch (Exception ex)
            {
                ObjectResult error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(error.StatusCode ?? 500, error.Value);
            }
        }

        /// <summary>
        /// Verifica se a empresa/revenda possui integração com DataStock.
        /// </summary>
        /// <param name="empresa">Número da empresa</param>
        /// <param name="revenda">Número da revenda</param>
        [AcceptVerbsAttribute("GET")]
        [Route("VerificarIntegracaoDataStock/{empresa}/{revenda}")]
        [ProducesResponseType(typeof(bool), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<bool> ConsultarIntegracaoDataStock(int empresa, int revenda)
        {
            // Route VerificarIntegracaoDataStock reaches the action ConsultarIntegracaoDataStock,
            // and the module's answer is relayed as a bool.
            try
            {
                return Ok(_moduloUsado.VerificaSePossuiIntegracaoDataStockEstaAtiva(empresa, revenda));
            }
            catch (Exception ex)
            {
                ObjectResult error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(error.StatusCode ?? 500, error.Value);
            }

        }

        /// <summary>
        /// Verifica se a empresa/revenda possui envio da ATPV.
        /// </summary>
        /// <param name="idRenave">Id Renave.</param>
        [AcceptVerbsAttribute("GET")]
        [Route("VerificarEnvioAtpv")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> ConsultarEnvioAtpv(int? idRenave)
        {
            // idRenave is nullable, so omitting it from the query sends null to
            // VerificaSePossuiAtpvEnviada, and that method decides how a missing id is treated.
            try
            {
                return Ok(_moduloUsado.VerificaSePossuiAtpvEnviada(idRenave));
            }
            catch (Exception ex)
            {
                ObjectResult error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(error.StatusCode ?? 500, error.Value);
            }

        }

        /// <summary>
        /// Verifica se o estado é São Paulo.
        /// </summary>
        /// <param name="empresa">Número da empresa</param>
        /// <param name="revenda">Número da revenda</param>
        [AcceptVerbsAttribute("GET")]
        [Route("EstadoSP/{empresa}/{revenda}")]
        [ProducesResponseType(typeof(bool), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<bool> EstadoSP(int empresa, int revenda)
        {
            // The state check is worked out by the module from empresa and revenda; the controller
            // only relays the bool.
            try
            {
                return Ok(_moduloUsado.VerificaSeEstadoESaoPaulo(empresa, revenda));
            }
            catch (Exception ex)
            {
                ObjectResult error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(error.StatusCode ?? 500, error.Value);
            }
            
        }


        /// <summary>
        /// Verifica o tipo de cancelamento.
        /// </summary>
        /// <param name="estoque">Estoque.</param>
        /// <param name="tipo">Tipo.</param>
        [AcceptVerbsAttribute("POST")]
        [Route("VerificaTipoDeCancelamento")]
        [ProducesResponseType(typeof(InformacoesCancelamento), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<InformacoesCancelamento> VerificaTipoDeCancelamento(MostrarEstoque estoque, string tipo)
        {
            // estoque is the body and tipo comes from the query string; both reach the module
            // unchanged.
            try
            {
                return Ok(_moduloUsado.VerificaTipoDeCancelamento(estoque, tipo));
            }
            catch (Exception ex)
            {
                ObjectResult error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(error.StatusCode ?? 500, error.Value);
            }
        }


        /// <summary>
        /// Pesquisa aprovação
        /// </summary>
        /// <param name="pesquisaAprovacaoModel">Modelo ObterInformacoes Pesquisa Aprovacao Model em string.</param>
        [AcceptVerbsAttribute("POST")]
        [Route("PesquisaAprovacao")]
        [ProducesResponseType(typeof(RenaveProcessoAprovacaoModel), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<RenaveProcessoAprovacaoModel> PesquisaAprovacao(ObterInfomacoesPesquisaAprovacaoModel pesquisaAprovacaoModel)
        {
            try
            {
                // From here down, the approval endpoints call _modulo rather than _moduloUsado.
                // The body model passes through unchanged.
                return Ok(_modulo.ConsultaProcessoAprovacao(pesquisaAprovacaoModel));
            }
            catch (Exception ex)
            {
                ObjectResult error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(error.StatusCode ?? 500, error.Value);
            }
        }

        /// <summary>
        /// Busca estoque pendente.
        /// </summary>
        /// <param name="buscaAprovacaoModel">Modelo ObterInformacoes Pesquisa Aprovacao Model.</param>
        [AcceptVerbsAttribute("POST")]
        [Route("BuscaEstoquePendente")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<string> BuscaEstoquePendente(ObterInfomacoesPesquisaAprovacaoModel buscaAprovacaoModel)
        {
            try
            {
                // ConsultarEstoqueConfirmado reports problems by returning a message instead of
                // throwing, and an empty string means nothing was reported.
                string mensagemErro = this._modulo.ConsultarEstoqueConfirmado(buscaAprovacaoModel);

                // Only the exact empty string counts as success. A null return does not match and
                // falls through to the Ok(mensagemErro) line. Both branches answer with status
                // 200, so a caller has to read the text to tell success from a reported problem.
                if (mensagemErro == "")
                {
                    return Ok($"Atualização Efetuada com Sucesso.");
                }

                return Ok(mensagemErro);
            }
            catch (Exception ex)
            {
                // Thrown exceptions still take the shared error path, separate from the messages
                // returned above.
                ObjectResult error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(error.StatusCode ?? 500, error.Value);
            }
        }

        /// <summary>
        /// Mostra aba de aprovação.
        /// </summary>
        /// <param name="usuario">Código do usuário.</param>
        /// <param name="empresa">Empresa 1.</param>
        /// <param name="revenda">Revenda 1.</param>
        [AcceptVerbsAttribute("GET")]
        [Route("MostraAbaAprovacao/{usuario}/{empresa}/{revenda}")]
        [ProducesResponseType(typeof(bool), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<bool> MostraAbaAprovacao(int usuario, int empresa, int revenda)
        {
            try
            {
                // The approval process is identified by the text that ObterDescricao yields for
                // EnumRenaveZeroUsado.Aprovacao. HabilitaColunaAprovacao passes the same value, so
                // both checks refer to the same process.
                return Ok(this._modulo.MostraAbaAprovacao(usuario, empresa, revenda, EnumRenaveZeroUsado.Aprovacao.ObterDescricao()));
            }
            catch (Exception ex)
            {
                ObjectResult error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(error.StatusCode ?? 500, error.Value);
            }
        }

        /// <summary>
        /// Indica que renave tem processo de aprovação.
        /// </summary>
        /// <param name="empresa">Empresa 1.</param>
        /// <param name="revenda">Revenda 1.</param>
        [AcceptVerbsAttribute("GET")]
        [Route("HabilitaColunaAprovacao/{empresa}/{revenda}")]
        [ProducesResponseType(typeof(bool), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 412)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult<bool> HabilitaColunaAprovacao(int empresa, int revenda)
        {
            try
            {
                // Unlike MostraAbaAprovacao, this check is not tied to a user; only empresa,
                // revenda and the same Aprovacao description reach _gerRevendaModulo.
                return Ok(this._gerRevendaModulo.VerificaSeUtilizaProcessoAprovacao(empresa, revenda, EnumRenaveZeroUsado.Aprovacao.ObterDescricao()));
            }
            catch (Exception ex)
            {
                ObjectResult error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);

                return StatusCode(error.StatusCode ?? 500, error.Value);
            }
        }

        /// <summary>
        /// Autoriza Processo de aprovação para Sefaz.
        /// </summary>
        /// <param name="empresa">Empresa 1.</param>
        /// <param name="revenda">Revenda 1.</param>
        /// <param name="chassi">Chassi.</param>
        /// <param name="placa">Placa.</param>
        /// <param name="usuario">Código do usuario.</param>
        /// <param name="idRenave">Id Renave.</param>
        [AcceptVerbsAttribute("PUT")]
        [Route("AutorizarProcesso/{empresa}/{revenda}/{usuario}")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 400)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult AutorizarProcesso(int empresa, int revenda, string chassi, string placa, int usuario, int idRenave)
        {
            // usuario is a route segment here, while chassi, placa and idRenave come from the
            // query string. idRenave is a non-nullable int, so a query that omits it binds 0
            // instead of failing.
            try
            {
                return Ok(this._modulo.AtualizaProcessoAprovar(empresa, revenda, chassi, placa, usuario, idRenave));
            }
            catch (Exception ex)
            {
                ObjectResult error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(error.StatusCode ?? 500, error.Value);
            }
        }

        /// <summary>
        /// Desautoriza Processo de aprovação para Sefaz.
        /// </summary>
        /// <param name="empresa">empresa 1.</param>
        /// <param name="revenda">Revenda 1.</param>
        /// <param name="chassi">Chassi</param>
        /// <param name="placa">Placa.</param>
        [AcceptVerbsAttribute("PUT")]
        [Route("DesautorizarAprovacao/{empresa}/{revenda}")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 400)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult DesautorizarAprovacao(int empresa, int revenda, string chassi, string placa)
        {
            try
            {
                // CancelarAprovacao receives only the location and the vehicle identifiers; unlike
                // AutorizarProcesso, no user code or RENAVE id is passed.
                return Ok(this._modulo.CancelarAprovacao(empresa, revenda, chassi, placa));
            }
            catch (Exception ex)
            {
                ObjectResult error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(error.StatusCode ?? 500, error.Value);
            }
        }

        /// <summary>
        /// Gera relatório pdf do espelho do veiculo.
        /// </summary>
        /// <param name="espelhoDemostrativo">Espelho Demostrativo Model.</param>
        [AcceptVerbsAttribute("POST")]
        [Route("GerarRelatorioDemostrativo")]
        [ProducesResponseType(typeof(string), 200)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 400)]
        [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
        public ActionResult GerarRelatorioDemostrativo(EspelhoDemostrativoModel espelhoDemostrativo)
        {
            try
            {
                // The module returns the whole PDF in memory as a byte array, and this action
                // writes it in a single response.
                byte[] bytes = _moduloUsado.RelatorioEspelhoDemostrativo(espelhoDemostrativo);

                // With Inline = true the header value becomes inline plus a filename, so browsers
                // show the PDF instead of saving it. Every report gets the same fixed filename.
                ContentDisposition cd = new ContentDisposition
                {
                    FileName = $"EspelhoDemostrativoDadosVeiculo.pdf",
                    Inline = true,
                };

                // Headers are set on Response before the File result runs. File is given no
                // download name, so it adds no Content-Disposition of its own and this header is
                // the only one. IHeaderDictionary.Add throws if the header already exists, which
                // would also end in the catch.
                Response.Headers.Add("Content-Disposition", cd.ToString());
                // nosniff tells browsers to keep to the declared application/pdf type instead of
                // guessing one from the content.
                Response.Headers.Add("X-Content-Type-Options", "nosniff");
                // File sets the content type to application/pdf and writes the bytes with status
                // 200.
                return File(bytes, "application/pdf");
            }
            catch (Exception ex)
            {
                // On failure the client gets the usual error object instead of a PDF. It should
                // therefore check the status or the content type before treating the body as a
                // file.
                ObjectResult error = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
                return StatusCode(error.StatusCode ?? 500, error.Value);
            }
        }

        #endregion
    }
}
