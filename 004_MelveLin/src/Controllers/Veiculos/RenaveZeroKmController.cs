/*
 * Publishes HTTP endpoints under the RenaveZeroKm route for the zero-km vehicle stock flow:
 * operator lookup, stock entry, rejection and return, transfers between establishments, branches
 * and ITE, stock exits, direct sales and an approval process. Every action is a thin pass-through.
 * ASP.NET Core binds the route, query and body values, the action hands them to one module method,
 * and the result is wrapped in a 200 response. Stock, transfer, exit and direct-sale work goes to
 * _moduloZero, the approval search and updates go to _modulo, and the approval-column flag goes to
 * _gerRevendaModulo. Any exception from a module is turned into an error status and body by
 * ExceptionManager.RetornaMensagemDeErro, with 500 used when no status is supplied. The controller
 * holds no state besides the three module objects and imposes no order on the calls.
 */
namespace MelveLin.Controllers.Veiculos;

using System.Collections.Generic;
using Microsoft.AspNetCore.Mvc;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Geral.Modulos;
using MelveLin.Utils.Enums;
using MelveLin.Veiculo.Modulo;

/// <summary>
/// [controller] resolves to the class name without the Controller suffix, so every route below
/// starts with RenaveZeroKm/. ApiController changes how parameters are bound. Complex parameters
/// are read from the request body. Simple ones are read from the route when the template names
/// them, and from the query string otherwise. It also answers 400 by itself when model validation
/// fails, before the action body runs.
/// </summary>
[Route("[controller]")]
[ApiController]
public class RenaveZeroKmController : ControllerBase
{
    /// <summary>
    /// _moduloZero serves every action except the approval ones. It is set by a field initializer,
    /// so each controller instance builds its own module object. The field is public and writable,
    /// so any code holding the controller can replace it.
    /// </summary>
    public RenaveZeroKmModulo _moduloZero = new RenaveZeroKmModulo();

    /// <summary>
    /// _modulo is used only by the approval actions at the end of the class: the search, the
    /// pending-stock check, the tab visibility check, authorizing and cancelling.
    /// </summary>
    public VeiRenaveAprovacaoModulo _modulo = new VeiRenaveAprovacaoModulo();

    /// <summary>
    /// _gerRevendaModulo is used only by HabilitaColunaAprovacao, to read whether the dealership
    /// uses the approval process for zero-km vehicles.
    /// </summary>
    public GerRevendaModulo _gerRevendaModulo = new GerRevendaModulo();

    #region Consultar CPF Operador

    /// <summary>
    /// Serve para consultar o CPF do usuario que ira realizar as consultas
    /// </summary>
    /// <param name="usuario"></param>
    /// <returns></returns>


    [AcceptVerbs("GET")]
    [Route("ObterCpfOperador/{usuario}")]
    [ProducesResponseType(typeof(InformacoesUsuario), 200)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 412)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    public ActionResult<InformacoesUsuario> ObterCpfOperador(int usuario)
    {
        // usuario is the int route segment of ObterCpfOperador/{usuario}. A segment that is not a
        // number fails binding, so ApiController answers 400 and this body never runs.
        try
        {
            // The InformacoesUsuario returned by the module becomes the 200 body unchanged; the
            // controller adds no checks of its own.
            return Ok(_moduloZero.ObterCpfOperador(usuario));
        }
        catch (System.Exception e)
        {
            // Catching System.Exception means every module failure, expected or not, is answered
            // here and not by the framework's exception handling. RetornaMensagemDeErro maps the
            // exception to a result whose nullable StatusCode and Value become the response. The
            // same two-line pattern closes every action in this class.
            var result = ExceptionManager.RetornaMensagemDeErro(e);
            // GetValueOrDefault(500) supplies the status when the mapped result carries none. A
            // result with StatusCode 412 answers 412, and one with null answers 500. The 412 and
            // 500 ProducesResponseType entries only describe these cases for API documentation and
            // are not enforced.
            return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
        }
    }

    #endregion

    #region Consultar Dropdown Saida

    /// <summary>
    /// Serve para consultar os campos do dropdown de saida
    /// </summary>
    /// <param name="chassi"></param>
    /// <returns></returns>
    [AcceptVerbs("GET")]
    [Route("DropdownSaida")]
    [ProducesResponseType(typeof(List<InformacoesDropdownVeiculo>), 200)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 412)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    public ActionResult<List<InformacoesDropdownVeiculo>> DropdownSaida(string chassi)
    {
        try
        {
            // chassi is not in the route template, so it is read from the query string, as in
            // DropdownSaida?chassi=value. The list from the module is returned as is.
            return Ok(_moduloZero.DropdownSaida(chassi));
        }
        catch (System.Exception e)
        {
            var result = ExceptionManager.RetornaMensagemDeErro(e);
            return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
        }
    }

    #endregion

    #region Veiculos com Saida
    /// <summary>
    /// Serve para obter os veiculos em estoque
    /// </summary>
    /// <param name="empresa"></param>
    /// <param name="revenda"></param>
    /// <param name="pesquisaSaida"></param>
    /// <returns></returns>
    [AcceptVerbs("POST")]
    [Route("ObterVeiculosComSaida/{empresa}/{revenda}")]
    [ProducesResponseType(typeof(List<InformacoesVeiculoZero>), 200)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 412)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    public ActionResult<List<InformacoesVeiculoZero>> ObterVeiculosComSaida(int empresa, int revenda, InformacoesParaPesquisaSaidaZero pesquisaSaida)
    {
        try
        {
            // This is a POST so the search filter can travel in the body, with empresa and revenda
            // in the path. The action and module names differ: the list comes from
            // ObterInformacoesVeiculoParaSaida.
            return Ok(_moduloZero.ObterInformacoesVeiculoParaSaida(empresa, revenda, pesquisaSaida));
        }
        catch (System.Exception e)
        {
            var result = ExceptionManager.RetornaMensagemDeErro(e);
            return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
        }
    }
    #endregion

    #region Obter Informacões do Veiculo
    /// <summary>
    /// Serve para obter as informações do veiculo
    /// </summary>
    /// <param name="empresa"></param>
    /// <param name="revenda"></param>
    /// <param name="chassi"></param>
    /// <returns></returns>
    [AcceptVerbsAttribute("GET")]
    [Route("ObterInformacoesVeiculo/{empresa}/{revenda}/{chassi}")]
    [ProducesResponseType(typeof(InformacoesVeiculoZero), 200)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 412)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    public ActionResult<InformacoesVeiculoZero> ObterInformacoesVeiculo(int empresa, int revenda, string chassi, char tipo, string veiculo)
    {
        try
        {
            // empresa, revenda and chassi come from the path, while tipo and veiculo come from the
            // query string. tipo is bound as a single char. All five values reach the module in
            // signature order.
            return Ok(_moduloZero.ObterInformacoesVeiculo(empresa, revenda, chassi, tipo, veiculo));
        }
        catch (System.Exception e)
        {
            var result = ExceptionManager.RetornaMensagemDeErro(e);
            return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
        }
    }

    /// <summary>
    /// Serve para obter as informações do veiculo
    /// </summary>
    /// <param name="empresa"></param>
    /// <param name="revenda"></param>
    /// <param name="chassi"></param>
    /// <returns></returns>
    [AcceptVerbsAttribute("GET")]
    [Route("ObterInformacoesVeiculoTranferenciaEstabelecimento/{empresa}/{revenda}")]
    [ProducesResponseType(typeof(InformacoesVeiculoZero), 200)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 412)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    public ActionResult<InformacoesVeiculoZero> ObterInformacoesVeiculoTranferenciaEst(int empresa, int revenda, string chassi, string serie, int nota)
    {
        try
        {
            // Only empresa and revenda are path segments; chassi, serie and nota come from the
            // query. Here nota is a plain int, so the module always receives a number, unlike the
            // branch variant below, where it may receive null.
            return Ok(_moduloZero.ObterInformacoesVeiculoParaTranferenciaEstabelecimento(empresa, revenda, chassi, serie, nota));
        }
        catch (System.Exception e)
        {
            var result = ExceptionManager.RetornaMensagemDeErro(e);
            return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
        }
    }

    /// <summary>
    /// Serve para obter as informações do veiculo
    /// </summary>
    /// <param name="empresa"></param>
    /// <param name="revenda"></param>
    /// <param name="chassi"></param>
    /// <param name="serie"></param>
    /// <param name="nota"></param>
    /// <returns></returns>
    [AcceptVerbsAttribute("GET")]
    [Route("ObterInformacoesVeiculoTranferenciaFilial/{empresa}/{revenda}")]
    [ProducesResponseType(typeof(InformacoesVeiculoZero), 200)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 412)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    public ActionResult<InformacoesVeiculoZero> ObterInformacoesVeiculoTranferenciaFilial(int empresa, int revenda, string chassi, string serie, int? nota)
    {
        try
        {
            // nota is int? here, so a request without it passes null to
            // ObterInformacoesVeiculoParaTranferenciaFilial. chassi and serie are read from the
            // query, as in the establishment variant.
            return Ok(_moduloZero.ObterInformacoesVeiculoParaTranferenciaFilial(empresa, revenda, chassi, serie, nota));
        }
        catch (System.Exception e)
        {
            var result = ExceptionManager.RetornaMensagemDeErro(e);
            return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
        }
    }

    /// <summary>
    /// Serve para obter as informações do veiculo
    /// </summary>
    /// <param name="pesquisaAutorizacao"></param>
    /// <returns></returns>
    [AcceptVerbsAttribute("POST")]
    [Route("ObterInformacoesVeiculoParaAutorizacaoTranferencia")]
    [ProducesResponseType(typeof(InformacoesVeiculoZero), 200)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 412)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    public ActionResult<InformacoesVeiculoZero> ObterInformacoesVeiculoAutorizacao(PesquisaAutorizacaoTransferencia pesquisaAutorizacao)
    {
        try
        {
            // The whole search is a PesquisaAutorizacaoTransferencia read from the body. The route
            // has no segments, so empresa and revenda are not taken from the path for this lookup.
            return Ok(_moduloZero.ObterInformacoesVeiculoParaAutorizacaoTranferencia(pesquisaAutorizacao));
        }
        catch (System.Exception e)
        {
            var result = ExceptionManager.RetornaMensagemDeErro(e);
            return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
        }
    }
    #endregion

    #region Entrada Em Estoque
    /// <summary>
    /// Serve para dar entrada em estoque do veiculo selecionaD
    /// </summary>
    /// <param name="empresa"></param>
    /// <param name="revenda"></param>
    /// <param name="usuario"></param>
    /// <param name="informacaoEntrada"></param>
    /// <returns></returns>
    [AcceptVerbsAttribute("POST")]
    [Route("EntradaEmEstoque")]
    [ProducesResponseType(typeof(string), 200)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 412)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    public ActionResult<string> EntradaEmEstoque(int empresa, int revenda, int usuario, InformacaoEntrada informacaoEntrada)
    {
        try
        {
            // The route has no segments, so empresa, revenda and usuario are query values and
            // informacaoEntrada is the body. string.Format gets the module's text with no
            // arguments, so that text is parsed as a format pattern. Exceptions from that parsing,
            // or from a null text, are answered by the same catch as module failures.
            return Ok(string.Format(_moduloZero.EntradaEmEstoque(empresa, revenda, usuario, informacaoEntrada)));
        }
        catch (System.Exception e)
        {
            var result = ExceptionManager.RetornaMensagemDeErro(e);
            return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
        }
    }

    /// <summary>
    /// Serve para dar entrada em estoque em lote do veiculo selecionaD
    /// </summary>
    /// <param name="empresa"></param>
    /// <param name="revenda"></param>
    /// <param name="usuario"></param>
    /// <param name="chassi"></param>
    /// <param name="veiculo"></param>
    /// <returns></returns>
    [AcceptVerbsAttribute("POST")]
    [Route("EntradaEmEstoqueLote")]
    [ProducesResponseType(typeof(string), 200)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 412)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    public ActionResult<string> EntradaEmEstoqueLote(int empresa, int revenda, int usuario, string cpfOperador, string chassi, string veiculo)
    {
        try
        {
            // Nothing is read from the body here, unlike EntradaEmEstoque. All six values are
            // query parameters, including the operator CPF, chassi and veiculo, and the module
            // receives them in signature order. Its text goes through the same no-argument
            // string.Format.
            return Ok(string.Format(_moduloZero.EntradaEmEstoqueLote(empresa, revenda, usuario, cpfOperador, chassi, veiculo)));
        }
        catch (System.Exception e)
        {
            var result = ExceptionManager.RetornaMensagemDeErro(e);
            return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
        }
    }
    #endregion

    #region Rejeitar entrada em estoque
    /// <summary>
    /// Serve para Rejeitar a entrada em estoque do veiculo
    /// </summary>
    /// <param name="empresa"></param>
    /// <param name="revenda"></param>
    /// <param name="chassi"></param>
    /// <param name="motivoRejeicao"></param>
    /// <param name="cpfOperador"></param>
    /// <returns></returns>
    [AcceptVerbsAttribute("POST")]
    [Route("RejeitarEntradaEmEstoque/{empresa}/{revenda}")]
    [ProducesResponseType(typeof(string), 200)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 412)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    public ActionResult<string> RejeitarEntradaEmEstoque(int empresa, int revenda, string chassi, string motivoRejeicao, string cpfOperador)
    {
        try
        {
            // The rejection reason and the operator CPF travel in the query string alongside
            // chassi. They are passed as chassi, then motivoRejeicao, then cpfOperador. All three
            // are strings, so swapping them would still compile.
            return Ok(string.Format(_moduloZero.RejeitarEntradaEmEstoque(empresa, revenda, chassi, motivoRejeicao, cpfOperador)));
        }
        catch (System.Exception e)
        {
            var result = ExceptionManager.RetornaMensagemDeErro(e);
            return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
        }
    }
    #endregion

    #region Devolução para montadora
    /// <summary>
    /// Serve para devolver para montadora
    /// </summary>
    /// <param name="empresa"></param>
    /// <param name="revenda"></param>
    /// <param name="chassi"></param>
    /// <param name="cpfOperador"></param>
    /// <param name="motivoDevolucao"></param>
    /// <returns></returns>
    [AcceptVerbsAttribute("POST")]
    [Route("DevolucaoParaMontadora/{empresa}/{revenda}")]
    [ProducesResponseType(typeof(string), 200)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 412)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    public ActionResult<string> DevolucaoParaMontadora(int empresa, int revenda, string chassi, string cpfOperador, string motivoDevolucao)
    {
        try
        {
            // The argument order here is chassi, cpfOperador, then motivoDevolucao. That puts the
            // CPF before the reason, the reverse of RejeitarEntradaEmEstoque. Any change to either
            // module signature must keep the two call sites matched by hand.
            return Ok(string.Format(_moduloZero.DevolucaoParaMontadora(empresa, revenda, chassi, cpfOperador, motivoDevolucao)));
        }
        catch (System.Exception e)
        {
            var result = ExceptionManager.RetornaMensagemDeErro(e);
            return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
        }
    }
    #endregion

    #region Consultar PDF do ATPV
    /// <summary>
    /// Serve para consultar o PDF do documento ATPV
    /// </summary>
    /// <param name="empresa"></param>
    /// <param name="revenda"></param>
    /// <param name="chassi"></param>
    /// <returns></returns>
    [AcceptVerbsAttribute("GET")]
    [Route("ConsultarPdfDoAtpv/{empresa}/{revenda}")]
    [ProducesResponseType(typeof(string), 200)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 412)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    public ActionResult<string> ConsultarPdfDoAtpv(int empresa, int revenda, string chassi)
    {
        try
        {
            // chassi is read from the query on this GET. The module's string is returned as an
            // ordinary 200 text body through Ok, not as a file download.
            return Ok(string.Format(_moduloZero.ConsultarPdfDoAtpv(empresa, revenda, chassi)));
        }
        catch (System.Exception e)
        {
            var result = ExceptionManager.RetornaMensagemDeErro(e);
            return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
        }
    }
    #endregion

    #region Autorizar de Transferencia
    /// <summary>
    /// Serve para solicitar autorizaçao de transferencia de beneficio 
    /// </summary>
    /// <param name="empresa"></param>
    /// <param name="revenda"></param>
    /// <param name="usuario"></param>
    /// <param name="autorizacaoTransferencia"></param>
    /// <returns></returns>
    [AcceptVerbsAttribute("POST")]
    [Route("AutorizaTransferencia/{empresa}/{revenda}")]
    [ProducesResponseType(typeof(string), 200)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 412)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    public ActionResult<string> AutorizaTransferencia(int empresa, int revenda, int usuario, AutorizacaoTransferencia autorizacaoTransferencia)
    {
        try
        {
            // empresa and revenda come from the path, usuario from the query, and the
            // AutorizacaoTransferencia from the body. The module's text passes through the same
            // no-argument string.Format before Ok.
            return Ok(string.Format(_moduloZero.AutorizaTransferencia(empresa, revenda, usuario, autorizacaoTransferencia)));
        }
        catch (System.Exception e)
        {
            var result = ExceptionManager.RetornaMensagemDeErro(e);
            return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
        }
    }
    #endregion

    #region Cancelar Autorizaçao de Transferencia

    /// <summary>
    /// Serve para cancelar autorizaçao de transferencia
    /// </summary>
    /// <param name="empresa"></param>
    /// <param name="revenda"></param>
    /// <param name="usuario"></param>
    /// <param name="chassi"></param>
    /// <param name="idAutorizacao"></param>
    /// <param name="cpfOperador"></param>
    /// <returns></returns>
    [AcceptVerbsAttribute("POST")]
    [Route("CancelarAutorizacaoDeTransferencia/{empresa}/{revenda}")]
    [ProducesResponseType(typeof(string), 200)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 412)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    public ActionResult<string> CancelarAutorizacaoDeTransferencia(int empresa, int revenda, int usuario, string chassi, int idAutorizacao, string cpfOperador)
    {
        try
        {
            // idAutorizacao, chassi, cpfOperador and usuario are all query values. They reach
            // CancelarAutorizacaoDeTransferencia in the order of this signature.
            return Ok(string.Format(_moduloZero.CancelarAutorizacaoDeTransferencia(empresa, revenda, usuario, chassi, idAutorizacao, cpfOperador)));
        }
        catch (System.Exception e)
        {
            var result = ExceptionManager.RetornaMensagemDeErro(e);
            return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
        }
    }
    #endregion

    #region Realiza Transferencias
    /// <summary>
    /// Serve para Realizar transferencias de prop,pre e dev
    /// </summary>
    /// <param name="empresa"></param>
    /// <param name="revenda"></param>
    /// <param name="usuario"></param>
    /// <param name="transferencia"></param>
    /// <returns></returns>
    [AcceptVerbsAttribute("POST")]
    [Route("RealizaTransferenciaEstabelecimento/{empresa}/{revenda}")]
    [ProducesResponseType(typeof(string), 200)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 412)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    public ActionResult<string> RealizaTransferenciaEstabelecimento(int empresa, int revenda, int usuario, InformacaoTransferencia transferencia)
    {
        try
        {
            // The module result is returned without string.Format, although the action declares
            // string. The branch transfer below takes the same InformacaoTransferencia body but
            // does format its result.
            return Ok(_moduloZero.RealizaTransferenciaEstabelecimento(empresa, revenda, usuario, transferencia));
        }
        catch (System.Exception e)
        {
            var result = ExceptionManager.RetornaMensagemDeErro(e);
            return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
        }
    }

    /// <summary>
    /// Serve para Realizar transferencias de prop,pre e dev
    /// </summary>
    /// <param name="empresa"></param>
    /// <param name="revenda"></param>
    /// <param name="usuario"></param>
    /// <param name="transferencia"></param>
    /// <returns></returns>
    [AcceptVerbsAttribute("POST")]
    [Route("RealizaTransferenciaFilial/{empresa}/{revenda}")]
    [ProducesResponseType(typeof(string), 200)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 412)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    public ActionResult<string> RealizaTransferenciaFilial(int empresa, int revenda, int usuario, InformacaoTransferencia transferencia)
    {
        try
        {
            // The result passes through the no-argument string.Format before Ok. That is the only
            // difference in handling from RealizaTransferenciaEstabelecimento; inputs and error
            // mapping are the same.
            return Ok(string.Format(_moduloZero.RealizaTransferenciaFilial(empresa, revenda, usuario, transferencia)));
        }
        catch (System.Exception e)
        {
            var result =  ExceptionManager.RetornaMensagemDeErro(e);
            return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
        }
    }
    #endregion

    #region saida de estoque
    /// <summary>
    /// Serve para consultar informações do cliente e do beneficio 
    /// </summary>
    /// <param name="empresa"></param>
    /// <param name="revenda"></param>
    /// <param name="pesquisaCliente"></param>
    /// <returns></returns>
    [AcceptVerbsAttribute("POST")]
    [Route("ObterInformacoesSaidaEstoque/{empresa}/{revenda}")]
    [ProducesResponseType(typeof(InformacoesSaidaDeEstoque), 200)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 412)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    public ActionResult<InformacoesSaidaDeEstoque> ObterInformacoesSaidaEstoque(int empresa, int revenda, PesquisaCliente pesquisaCliente)
    {
        try
        {
            // The client search arrives as a PesquisaCliente body. The module's
            // InformacoesSaidaDeEstoque is returned unchanged, for use before
            // RealizaSaidaDeEstoque is called.
            return Ok(_moduloZero.ObterInformacoesSaidaEstoque(empresa, revenda, pesquisaCliente));
        }
        catch (System.Exception e)
        {
            var result = ExceptionManager.RetornaMensagemDeErro(e);
            return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
        }
    }

    /// <summary>
    /// Serve para realizar a saida de estoque do veiculo
    /// </summary>
    /// <param name="empresa"></param>
    /// <param name="revenda"></param>
    /// <param name="usuario"></param>
    /// <param name="cpfOperador"></param>
    /// <param name="informacoesSaida"></param>
    /// <returns></returns>
    [AcceptVerbsAttribute("POST")]
    [Route("RealizaSaidaDeEstoque/{empresa}/{revenda}")]
    [ProducesResponseType(typeof(string), 200)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 412)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    public ActionResult<string> RealizaSaidaDeEstoque(int empresa, int revenda, int usuario, string cpfOperador, [FromBody] SaidaZeroModel informacoesSaida)
    {
        try
        {
            // informacoesSaida is marked FromBody explicitly, while usuario and cpfOperador come
            // from the query. The module result is returned without string.Format.
            return Ok(_moduloZero.RealizaSaidaDeEstoque(empresa, revenda, usuario, cpfOperador, informacoesSaida));
        }
        catch (System.Exception e)
        {
            var result = ExceptionManager.RetornaMensagemDeErro(e);
            return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
        }
    }

    /// <summary>
    /// Serve para realizar a saida de estoque do veiculo pelo renovar
    /// </summary>
    /// <param name="empresa"></param>
    /// <param name="revenda"></param>
    /// <param name="usuario"></param>
    /// <param name="cpfOperador"></param>
    /// <param name="informacoesSaida"></param>
    /// <returns></returns>
    [AcceptVerbsAttribute("POST")]
    [Route("RealizaSaidaRenovar/{empresa}/{revenda}")]
    [ProducesResponseType(typeof(string), 200)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 412)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    public ActionResult<string> RealizaSaidaRenovar(int empresa, int revenda, int usuario, string cpfOperador, [FromBody] SaidaZeroModel informacoesSaida)
    {
        try
        {
            // Takes the same inputs and binding as RealizaSaidaDeEstoque but calls
            // RealizaSaidaRenovar. The two exits differ only in which module method does the work.
            return Ok(_moduloZero.RealizaSaidaRenovar(empresa, revenda, usuario, cpfOperador, informacoesSaida));
        }
        catch (System.Exception e)
        {
            var result = ExceptionManager.RetornaMensagemDeErro(e);
            return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
        }
    }
    /// <summary>
    /// Serve para cancelar a saida de estoque 
    /// </summary>
    /// <param name="empresa"></param>
    /// <param name="revenda"></param>
    /// <param name="usuario"></param>
    /// <param name="cancelarSaida"></param>
    /// <returns></returns>
    [AcceptVerbsAttribute("POST")]
    [Route("CancelarSaidaDeEstoque/{empresa}/{revenda}")]
    [ProducesResponseType(typeof(string), 200)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 412)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    public ActionResult<string> CancelarSaidaDeEstoque(int empresa, int revenda, int usuario, InformacaoCancelarSaida cancelarSaida)
    {
        try
        {
            // The cancellation data comes from the InformacaoCancelarSaida body and usuario from
            // the query. The module result goes back unformatted.
            return Ok(_moduloZero.CancelarSaidaDeEstoque(empresa,revenda,usuario,cancelarSaida));
        }
        catch (System.Exception e)
        {
            var result =  ExceptionManager.RetornaMensagemDeErro(e);
            return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
        }
    }
    #endregion

    #region Consultar Estoque

    /// <summary>
    /// Serve para consultar o estoque 
    /// </summary>
    /// <param name="empresa"></param>
    /// <param name="revenda"></param>
    /// <param name="pesquisaEstoque"></param>
    /// <returns></returns>
    [AcceptVerbsAttribute("POST")]
    [Route("ConsultaEstoque/{empresa}/{revenda}")]
    [ProducesResponseType(typeof(List<MostrarEstoque>), 200)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 412)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    public ActionResult<List<MostrarEstoque>> ConsultaEstoque(int empresa, int revenda, PesquisaEstoqueZero pesquisaEstoque)
    {
        try
        {
            // This is a POST so the PesquisaEstoqueZero filter can be sent as a body. The list of
            // MostrarEstoque rows is returned as the module builds it.
            return Ok(_moduloZero.ConsultaEstoque(empresa, revenda, pesquisaEstoque));
        }
        catch (System.Exception e)
        {
            var result = ExceptionManager.RetornaMensagemDeErro(e);
            return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
        }
    }

    #endregion

    #region Consultar Dados Transferencia

    /// <summary>
    /// Serve para consultar dados de transferencia
    /// </summary>
    /// <param name="empresa"></param>
    /// <param name="revenda"></param>
    /// <param name="chassi"></param>
    /// <param name="estadoAutorizacao"></param>
    /// <returns></returns>
    [AcceptVerbsAttribute("GET")]
    [Route("ConsultarDadosTransferencia/{empresa}/{revenda}")]
    [ProducesResponseType(typeof(List<RetornoDadosTransferenciaModel>), 200)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 412)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    public ActionResult<List<RetornoDadosTransferenciaModel>> ConsultarDadosTransferencia(int empresa, int revenda, string chassi, string estadoAutorizacao)
    {
        try
        {
            // chassi and estadoAutorizacao are query strings forwarded as given. The controller
            // does not check estadoAutorizacao against any set of accepted values.
            return Ok(_moduloZero.ConsultarDadosTransferencia(empresa, revenda, chassi, estadoAutorizacao));
        }
        catch (System.Exception e)
        {
                    var result = ExceptionManager.RetornaMensagemDeErro(e);
            return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
        }
    }
    #endregion

    #region CancelarEntradaEstoque

    /// <summary>
    /// Serve para consultar o Veiculos zero km pendentes em Entrada de estoque
    /// </summary>
    /// <param name="empresa"></param>
    /// <param name="revenda"></param>
    /// <param name="chassi"></param>
    /// <returns></returns>
    [AcceptVerbsAttribute("GET")]
    [Route("ConsultarVeiculosZeroKmPendentesEntradaEstoque/{empresa}/{revenda}")]
    [ProducesResponseType(typeof(List<VeiculosPendentesEntradaEstoqueModel>), 200)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 412)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    public ActionResult<List<VeiculosPendentesEntradaEstoqueModel>> ConsultarVeiculosZeroKmPendentesEntradaEstoque(int empresa, int revenda, string chassi)
    {
        try
        {
            // A GET with chassi in the query string. The pending list from the module is returned
            // as is.
            return Ok(_moduloZero.ConsultarVeiculosZeroKmPendentesEntradaEstoque(empresa, revenda, chassi));
        }
        catch (System.Exception e)
        {
                    var result = ExceptionManager.RetornaMensagemDeErro(e);
            return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
        }
    }

    /// <summary>
    /// Serve para Cancelar a Entrada do Veiculo Zero em estoque
    /// </summary>
    /// <param name="empresa"></param>
    /// <param name="revenda"></param>
    /// <param name="chassi"></param>
    /// <param name="cpfOperador"></param>
    /// <param name="idEstoque"></param>
    /// <returns></returns>
    [AcceptVerbsAttribute("POST")]
    [Route("CancelarEntradaEstoqueZero/{empresa}/{revenda}")]
    [ProducesResponseType(typeof(string), 200)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 412)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    public ActionResult<string> CancelarEntradaEstoqueZero(int empresa, int revenda, string chassi, string cpfOperador,int idEstoque)
    {
        try
        {
            // idEstoque is an int query value. chassi, cpfOperador and idEstoque reach
            // CancelarEntradaEstoqueZero in signature order.
            return Ok(_moduloZero.CancelarEntradaEstoqueZero(empresa, revenda, chassi,cpfOperador, idEstoque));
        }
        catch (System.Exception e)
        {
                    var result = ExceptionManager.RetornaMensagemDeErro(e);
            return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
        }
    }

    /// <summary>
    /// Serve para Cancelar as Rejeicoes do Veiculo Zero
    /// </summary>
    /// <param name="empresa"></param>
    /// <param name="revenda"></param>
    /// <param name="chassi"></param>
    /// <param name="cpfOperador"></param>
    /// <returns></returns>
    [AcceptVerbsAttribute("POST")]
    [Route("CancelarRejeicoesVeiculoZero/{empresa}/{revenda}")]
    [ProducesResponseType(typeof(string), 200)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 412)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    public ActionResult<string> CancelarRejeicoesVeiculoZero(int empresa, int revenda, string cpfOperador, string chassi)
    {
        try
        {
            // The controller signature lists cpfOperador before chassi, but the module is called
            // with chassi first and cpfOperador second. Both are strings, so this reordering must
            // be kept by hand whenever either signature changes.
            return Ok(_moduloZero.CancelarRejeicoesVeiculoZero(empresa, revenda, chassi, cpfOperador));
        }
        catch (System.Exception e)
        {
                    var result = ExceptionManager.RetornaMensagemDeErro(e);
            return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
        }
    }
    #endregion

    #region TransferenciaEstoqueParaITE
    /// <summary>
    /// Serve para enviar autorizacao de transferencia de estoque para uma ITE
    /// </summary>
    /// <param name="empresa"></param>
    /// <param name="revenda"></param>
    /// <param name="autorizacaoTransferencia"></param>
    /// <returns></returns>
    [AcceptVerbsAttribute("POST")]
    [Route("AutorizaTransferenciaEstoqueParaITE/{empresa}/{revenda}")]
    [ProducesResponseType(typeof(string), 200)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 412)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    public ActionResult<string> EnviaAutorizacaoTransferenciaEstoqueParaITE(int empresa, int revenda, TransferenciaITE autorizacaoTransferencia)
    {
        try
        {
            // The action is named EnviaAutorizacaoTransferenciaEstoqueParaITE, but clients reach
            // it through the route AutorizaTransferenciaEstoqueParaITE. The TransferenciaITE body
            // is the same type that the receiving endpoint below reads.
            return Ok(_moduloZero.EnviaAutorizacaoTransferenciaEstoqueParaITE(empresa, revenda, autorizacaoTransferencia));
        }
        catch (System.Exception e)
        {
            var result = ExceptionManager.RetornaMensagemDeErro(e);
            return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
        }
    }

    /// <summary>
    /// Serve para receber a transferencia de estoque vinda de uma ITE
    /// </summary>
    /// <param name="empresa"></param>
    /// <param name="revenda"></param>
    /// <param name="transferenciaVindoDeITE"></param>
    /// <returns></returns>
    [AcceptVerbsAttribute("POST")]
    [Route("TransferenciaEstoqueVindoDeITE/{empresa}/{revenda}")]
    [ProducesResponseType(typeof(string), 200)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 412)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    public ActionResult<string> TransferenciaEstoqueVindoDaITE(int empresa, int revenda, TransferenciaITE transferenciaVindoDeITE)
    {
        try
        {
            // The outgoing and incoming ITE endpoints share the TransferenciaITE body type and
            // differ only in the module method called. The action name says VindoDaITE while the
            // route and module say VindoDeITE.
            return Ok(_moduloZero.TransferenciaEstoqueVindoDeITE(empresa, revenda, transferenciaVindoDeITE));
        }
        catch (System.Exception e)
        {
            var result = ExceptionManager.RetornaMensagemDeErro(e);
            return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
        }
    }
    #endregion

    #region ObterSeRevendaUsaVendaInacabado

    /// <summary>
    /// Serve para verificar se a revenda usa Venda de produtos inacabados FAT_VDI
    /// </summary>
    /// <param name="empresa"></param>
    /// <param name="revenda"></param>
    /// <returns></returns>
    [AcceptVerbsAttribute("GET")]
    [Route("ObterSeRevendaVendeInacabado/{empresa}/{revenda}")]
    [ProducesResponseType(typeof(char), 200)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 412)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    public ActionResult<char> ObterSeRevendaVendeInacabado(int empresa, int revenda)
    {
        try
        {
            // The module's answer is a single char sent as the 200 body. The controller does not
            // interpret or map its value.
            return Ok(_moduloZero.ObterSeRevendaVendeInacabado(empresa, revenda));
        }
        catch (System.Exception e)
        {
                    var result = ExceptionManager.RetornaMensagemDeErro(e);
            return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
        }
    }

    /// <summary>
    /// Serve para Obter a chave da nota, pelo numero de serie do veiculo
    /// </summary>
    /// <param name="empresa"></param>
    /// <param name="revenda"></param>
    /// <param name="informacoesNotaSerie"></param>
    /// <returns></returns>
    [AcceptVerbsAttribute("POST")]
    [Route("ObterChaveDaNota/{empresa}/{revenda}")]
    [ProducesResponseType(typeof(InformacoesNotaFiscal), 200)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 412)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    public ActionResult<InformacoesNotaFiscal> ObterChaveDaNota(int empresa, int revenda, InformacoesNotaSerie informacoesNotaSerie)
    {
        try
        {
            // The serial-number data arrives as an InformacoesNotaSerie body, and the module's
            // InformacoesNotaFiscal is returned unchanged.
            return Ok(_moduloZero.ObterChaveDaNota(empresa, revenda, informacoesNotaSerie));
        }
        catch (System.Exception e)
        {
            var result = ExceptionManager.RetornaMensagemDeErro(e);
            return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
        }
    }
    #endregion

    #region VendaDiretaZeroKM
    /// <summary>
    /// Serve para mostrar Ddeal de veiculo zero km
    /// </summary>
    /// <param name="empresa"></param>
    /// <param name="revenda"></param>
    /// <param name="vendaDireta"></param>
    /// <returns></returns>
    [AcceptVerbsAttribute("POST")]
    [Route("ObterVeiculosVendaDireta/{empresa}/{revenda}")]
    [ProducesResponseType(typeof(MostrarVeiculosVendaDireta), 200)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 412)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    public ActionResult<MostrarVeiculosVendaDireta> ObterVeiculosVendaDireta(int empresa, int revenda, InformacoesVendaDireta vendaDireta)
    {
        try
        {
            // The route and action say ObterVeiculosVendaDireta, but the module method called is
            // ConsultaVeiculosVendaDireta. The InformacoesVendaDireta filter is read from the
            // body.
            return Ok(_moduloZero.ConsultaVeiculosVendaDireta(empresa, revenda, vendaDireta));
        }
        catch (System.Exception e)
        {
            var result = ExceptionManager.RetornaMensagemDeErro(e);
            return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
        }
    }

    /// <summary>
    /// Serve para cancelar a entrega de veiculo para venda direta
    /// </summary>
    /// <param name="empresa"></param>
    /// <param name="revenda"></param>
    /// <param name="cpfOperador"></param>
    /// <param name="veiculosVendaDireta"></param>
    /// <returns></returns>
    [AcceptVerbsAttribute("POST")]
    [Route("CancelarEntregaVendaDireta/{empresa}/{revenda}")]
    [ProducesResponseType(typeof(string), 200)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 412)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    public ActionResult<string> CancelarEntregaVendaDireta(int empresa, int revenda, MostrarVeiculosVendaDireta veiculosVendaDireta, string cpfOperador)
    {
        try
        {
            // The MostrarVeiculosVendaDireta body comes after cpfOperador in the module call, the
            // reverse of the controller signature. cpfOperador itself is read from the query.
            return Ok(_moduloZero.CancelarEntregaVendaDireta(empresa,revenda, cpfOperador,veiculosVendaDireta));
        }
        catch (System.Exception e)
        {
                    var result = ExceptionManager.RetornaMensagemDeErro(e);
            return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
        }
    }

    /// <summary>
    /// Serve para realizar a entrega de veiculo para venda direta
    /// </summary>
    /// <param name="empresa"></param>
    /// <param name="revenda"></param>
    /// <param name="usuario"></param>
    /// <param name="veiculosVendaDireta"></param>
    /// <param name="cpfOperador"></param>
    /// <returns></returns>
    [AcceptVerbsAttribute("POST")]
    [Route("RealizarEntregaVendaDireta/{empresa}/{revenda}")]
    [ProducesResponseType(typeof(InformacoesEntregaVendaDireta), 200)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 412)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    public ActionResult<InformacoesEntregaVendaDireta> RealizarEntregaVendaDireta(int empresa, int revenda, int usuario, MostrarVeiculosVendaDireta veiculosVendaDireta, string cpfOperador)
    {
        try
        {
            // The module receives usuario, then cpfOperador, then the vehicle body, a different
            // order from this signature. The InformacoesEntregaVendaDireta it returns is the 200
            // body.
            return Ok(_moduloZero.RealizarEntregaVendaDireta(empresa, revenda, usuario, cpfOperador,veiculosVendaDireta));
        }
        catch (System.Exception e)
        {
                    var result = ExceptionManager.RetornaMensagemDeErro(e);
            return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
        }
    }
    #endregion

    #region Processo de Aprovacao
    /// <summary>
    /// Serve para pegar os veiculos pendente de aprovar pelo operador 
    /// </summary>
    /// <param name="pesquisaAprovacaoModel"></param>
    /// <returns></returns>
    [AcceptVerbsAttribute("POST")]
    [Route("PesquisaAprovacao")]
    [ProducesResponseType(typeof(RenaveProcessoAprovacaoModel), 200)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 412)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    public ActionResult<RenaveProcessoAprovacaoModel> PesquisaAprovacao(ObterInfomacoesPesquisaAprovacaoModel pesquisaAprovacaoModel)
    {
        try
        {
            // The search model comes from the body, and empresa and revenda are not in the route.
            // The approval module does the lookup, and its RenaveProcessoAprovacaoModel is
            // returned as is.
            var ListaRetorno = _modulo.ConsultaProcessoAprovacao(pesquisaAprovacaoModel);
            return Ok(ListaRetorno);
        }
        catch (System.Exception e)
        {
            var result = ExceptionManager.RetornaMensagemDeErro(e);
            return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
        }
    }

    /// <summary>
    /// Serve para buscar o estoque pendencente de aprovação
    /// </summary>
    /// <param name="buscaAprovacaoModel"></param>
    /// <returns></returns>
    [AcceptVerbsAttribute("POST")]
    [Route("BuscaEstoquePendente")]
    [ProducesResponseType(typeof(string), 200)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 412)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    public ActionResult<string> BuscaEstoquePendente(ObterInfomacoesPesquisaAprovacaoModel buscaAprovacaoModel)
    {
        try
        {
            // ConsultarEstoqueConfirmado returns text, and only its emptiness decides what is sent
            // back. The response is 200 either way.
            var ListaRetorno = _modulo.ConsultarEstoqueConfirmado(buscaAprovacaoModel);
            // Comparing with "" means only an empty string takes this branch. A null result does
            // not match and goes to the else branch.
            if (ListaRetorno == "")
            {
                // For an empty result the client gets this fixed confirmation text instead of an
                // empty body.
                return Ok(string.Format("Atualização Efetuada com Sucesso."));
            }
            else
            {
                // Any other text from the module, including null, is returned unchanged as the 200
                // body.
                return Ok(ListaRetorno);
            }
        }
        catch (System.Exception e)
        {
            var result = ExceptionManager.RetornaMensagemDeErro(e);
            return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
        }
    }

    /// <summary>
    /// Serve para verificar se mostra a aba de aprovação jundo com a configuração ativa 
    /// </summary>
    /// <param name="empresa"></param>
    /// <param name="revenda"></param>
    /// <param name="usuario"></param>
    /// <returns></returns>
    [AcceptVerbsAttribute("GET")]
    [Route("MostraAbaAprovacao/{usuario}/{empresa}/{revenda}")]
    [ProducesResponseType(typeof(bool), 200)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 412)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    public ActionResult<bool> MostraAbaAprovacao(int usuario, int empresa, int revenda)
    {
        try
        {
            // The route puts usuario first, but binding is done by name, so the order of path
            // segments and parameters does not need to match. The description of
            // EnumRenaveZeroUsado.Zero is passed to select the zero-km scope of the check.
            return Ok(_modulo.MostraAbaAprovacao(usuario,empresa,revenda,Utils.Enums.EnumRenaveZeroUsado.Zero.ObterDescricao()));
        }
        catch (System.Exception e)
        {
            var result = ExceptionManager.RetornaMensagemDeErro(e);
            return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
        }
    }

    /// <summary>
    /// Serve para verificar se a revenda utiliza o processo de aprovação
    /// </summary>
    /// <param name="empresa"></param>
    /// <param name="revenda"></param>
    /// <returns></returns>
    [AcceptVerbsAttribute("GET")]
    [Route("HabilitaColunaAprovacao/{empresa}/{revenda}")]
    [ProducesResponseType(typeof(bool), 200)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 412)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    public ActionResult<bool> HabilitaColunaAprovacao(int empresa, int revenda)
    {
        try
        {
            // The same Zero description is passed here, so this answer covers only zero-km
            // vehicles. The bool from _gerRevendaModulo is returned as is.
            return Ok(_gerRevendaModulo.VerificaSeUtilizaProcessoAprovacao(empresa, revenda, Utils.Enums.EnumRenaveZeroUsado.Zero.ObterDescricao()));
        }
        catch (System.Exception e)
        {
            var result = ExceptionManager.RetornaMensagemDeErro(e);
            return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
        }
    }

    /// <summary>
    /// Serve para realizar a aprovação do estoque
    /// </summary>
    /// <param name="empresa"></param>
    /// <param name="revenda"></param>
    /// <param name="usuario"></param>
    /// <param name="chassi"></param>
    /// <param name="placa"></param>
    /// <param name="idRenave"></param>
    /// <returns></returns>
    [AcceptVerbsAttribute("PUT")]
    [Route("AutorizarProcesso/{empresa}/{revenda}/{usuario}")]
    [ProducesResponseType(typeof(string), 200)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 400)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    public ActionResult AutorizarProcesso(int empresa, int revenda, string chassi, string placa, int usuario, int idRenave)
    {
        try
        {
            // empresa, revenda and usuario come from the path; chassi, placa and idRenave come
            // from the query. This action returns a non-generic ActionResult and documents 400
            // instead of the 412 used elsewhere, but its errors still get whatever status the
            // mapper gives them.
            return Ok(_modulo.AtualizaProcessoAprovar(empresa, revenda, chassi, placa,usuario, idRenave));
        }
        catch (System.Exception e)
        {
            var result = ExceptionManager.RetornaMensagemDeErro(e);
            return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
        }
    }

    /// <summary>
    /// Serve para cancelar aprovação de estoque 
    /// </summary>
    /// <param name="empresa"></param>
    /// <param name="revenda"></param>
    /// <param name="chassi"></param>
    /// <returns></returns>
    [AcceptVerbsAttribute("PUT")]
    [Route("DesautorizarAprovacao/{empresa}/{revenda}")]
    [ProducesResponseType(typeof(string), 200)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 400)]
    [ProducesResponseType(typeof(BeltaroExceptionModel), 500)]
    public ActionResult DesautorizarAprovacao(int empresa, int revenda, string chassi, string placa)
    {
        try
        {
            // chassi and placa are query values passed straight to CancelarAprovacao. Its result
            // is the 200 body, and failures follow the same status mapping as AutorizarProcesso.
            return Ok(_modulo.CancelarAprovacao(empresa, revenda, chassi, placa));
        }
        catch (System.Exception e)
        {
            var result = ExceptionManager.RetornaMensagemDeErro(e);
            return StatusCode(result.StatusCode.GetValueOrDefault(500), result.Value);
        }
    }
    #endregion
}
