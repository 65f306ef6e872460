/*
 * Exposes the "Grau de Atendimento" HTTP endpoints: settings, lookup lists for reasons and resale
 * records, and data for a set of charts. Each action creates a new module object for the request,
 * forwards the route or body values to it, and wraps the result in a 200 response, so no state is
 * kept between requests. The chart actions build RennotiaGrauAtendimentoModulo with the Empresa
 * and Revenda read from the request body before calling the chart method. Every action uses the
 * same error path: any exception goes through ExceptionManager.RetornaMensagemDeErro, and its
 * status code and value become the response, with 500 when no code is set.
 */
using System;
using MelveLin.DTO.Models.Fabrica.RENNOTIA;
using MelveLin.DTO.Requests.Fabrica.RENNOTIA;
using MelveLin.DTO.Requests.Geral;
using MelveLin.DTO.Results.Fabrica.RENNOTIA;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.RENNOTIA.Modulo;
using MelveLin.Geral.Modulo;
using MelveLin.Geral.Modulos;
using Microsoft.AspNetCore.Mvc;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Controllers.Fabrica.RENNOTIA
{
  /// <summary>
  /// All action routes are relative to this prefix, for example GET
  /// Fabrica/RENNOTIA/GrauAtendimento/ExibirGrauAtendimento/1/2. ApiController makes complex
  /// parameters bind from the JSON body and answers invalid model state with 400 before an action
  /// runs.
  /// </summary>
  [Route("Fabrica/RENNOTIA/GrauAtendimento")]
  [ApiController]
  public class RennotiaGrauAtendimentoController : ControllerBase
  {
    #region Grau Atendimento
    /// <summary>
    /// Exibição Menu Grau Atendimento
    /// </summary>
    /// <param name="empresa">Empresa</param>
    /// <param name="revenda">Revenda</param>
    /// <returns>Retorna True/False</returns>
    [AcceptVerbs("GET")]
    [Route("ExibirGrauAtendimento/{empresa}/{revenda}")]
    [ProducesResponseType(200, Type = typeof(bool))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<bool> ExibirGrauAtendimento(int empresa, int revenda)
    {
      // The try covers the module construction as well as the call, so a failure in either comes
      // back as a converted error response instead of an unhandled exception.
      try
      {
        // Here the module is built with its parameterless constructor, and empresa and revenda go
        // only to the method. The chart and filter actions pass both values to the constructor
        // instead. The boolean result becomes the 200 body as it is.
        return Ok(new RennotiaGrauAtendimentoModulo().ExibirGrauAtendimento(empresa, revenda));
      }
      catch (Exception ex)
      {
        // The caught exception of any type is turned into an object that carries an optional
        // status code and a response value. This lets the 412 responses declared on several
        // actions come from the exception rather than from the action itself.
        var excepConvertida = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
        // The null-coalescing fallback picks the status. A converted result with StatusCode 412 is
        // sent as 412, and one with StatusCode null is sent as 500, each carrying the converted
        // Value as the body.
        return StatusCode(excepConvertida.StatusCode ?? 500, excepConvertida.Value);
      }
    }

    /// <summary>
    /// Select registro de revenda
    /// </summary>
    /// <param name="pFiltro">Filtro revenda</param>
    /// <returns>Retorna objeto SelRegistro</returns>
    [AcceptVerbs("POST")]
    [Route("SelecionaRevenda")]
    [ProducesResponseType(200, Type = typeof(SelRegistro))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<SelRegistro> SelRegistroRevenda(GerRevendaModulo pFiltro)
    {
        // Same error path as the other actions: any exception from building the module or from the
        // query becomes a converted status code and body.
        try
        {
            // A separate, fresh GerRevendaModulo does the query. The bound request object pFiltro
            // is only passed in as the filter argument, not used to run the call.
            var revenda = new GerRevendaModulo();
            // The literal arguments 9 and false are fixed here on every call, so a client can
            // change only the values inside pFiltro.
            return Ok(revenda.SelRegistroGerRevenda(pFiltro, 9, false)); 
        }
        catch (Exception ex)
        {
            var excepConvertida = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
            return StatusCode(excepConvertida.StatusCode ?? 500, excepConvertida.Value);
        }
    }

    /// <summary>
    /// Retorna os filtro pré-existentes para a tela de "Grau de Atendimento".
    /// </summary>
    [AcceptVerbs("GET")]
    [Route("ObterFiltroPadrao/{empresa}/{revenda}")]
    [ProducesResponseType(200, Type = typeof(GrauAtendimentoFiltroPadraoResult))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<GrauAtendimentoFiltroPadraoResult> ObterFiltroPadrao(int empresa, int revenda)
    {
      // Exceptions raised while the module is built, for example while it reads data for the
      // empresa/revenda pair, are converted the same way as those from the query.
      try
      {
        // The module receives empresa and revenda at construction time and again as arguments of
        // RetornaFiltroPadrao on the next line. Changing one call without the other would let the
        // two disagree.
        var modulo = new RennotiaGrauAtendimentoModulo(empresa, revenda);
        // The filter object returned by the module is sent unchanged as a
        // GrauAtendimentoFiltroPadraoResult in the 200 body.
        return Ok(modulo.RetornaFiltroPadrao(empresa, revenda));
      }
      catch (Exception ex)
      {
        var excepConvertida = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
        return StatusCode(excepConvertida.StatusCode ?? 500, excepConvertida.Value);
      }
    }

    /// <summary>
    /// Retorna dados Tela Configurações Grau Atendimento
    /// </summary>
    /// <param name="empresa">Empresa</param>
    /// <param name="revenda">Revenda</param>
    /// <returns>Retorna Configurações da tela de Grau de Atendimento.</returns>
    [AcceptVerbs("GET")]
    [Route("ObterRegistroRennotiaParametroGrauAtendimento/{empresa}/{revenda}")]
    [ProducesResponseType(200, Type = typeof(RennotiaParametroGrauAtendimentoModel))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<RennotiaParametroGrauAtendimentoModel> ObterRegistroRennotiaParametroGrauAtendimento(int empresa, int revenda)
    {
      // Wraps the read so that a missing or failing configuration comes back as the converted
      // error response.
      try
      {
        // This action uses RENNOTIAParametroModulo, not RennotiaGrauAtendimentoModulo. The same
        // module class also saves the configuration in AlterarConfiguracaoGrauAtendimento.
        var modulo = new RENNOTIAParametroModulo();
        // The third argument is always null from this endpoint. The returned model is the same
        // type that the PUT action accepts, so a client can read it, edit it and send it back.
        return Ok(modulo.ObterRegistroRennotiaParametroGrauAtendimento(empresa, revenda, null));
      }
      catch (Exception ex)
      {
        var excepConvertida = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
        return StatusCode(excepConvertida.StatusCode ?? 500, excepConvertida.Value);
      }
    }

    /// <summary>
    /// Motivo Estoque Inexistente
    /// </summary>
    /// <param name="filtro">Filtro</param>
    /// <returns>Retorna objeto SelRegistro</returns>
    [AcceptVerbs("POST")]
    [Route("ObterSelRegistroEstoqueInexistente")]
    [ProducesResponseType(200, Type = typeof(SelRegistro))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<SelRegistro> ObterSelRegistroEstoqueInexistente(SelRegistroGerMotivoRequest filtro)
    {

      // Wraps the default step as well as the query, so an exception in either is converted.
      try
      {
        // Fills in the reason type only when the client left it out. A TipoMotivo of null or ""
        // becomes "P", while any other value, such as "X", is kept. The bound request object is
        // changed in place before it is passed on. If filtro itself were null, the dereference
        // would throw inside the try and be converted.
        filtro.TipoMotivo = string.IsNullOrEmpty(filtro.TipoMotivo) ? "P" : filtro.TipoMotivo;
        // A new GerMotivoModulo is built for each request and always receives true as the second
        // argument. The returned SelRegistro is the 200 body.
        return Ok(new GerMotivoModulo().SelRegistroGerMotivo(filtro, true));
      }
      catch (Exception ex)
      {
        var excepConvertida = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
        return StatusCode(excepConvertida.StatusCode ?? 500, excepConvertida.Value);
      }
    }

    /// <summary>
    /// Motivo Estoque Insuficiente
    /// </summary>
    /// <param name="filtro">Filtro</param>
    /// <returns>Retorna objeto SelRegistro</returns>
    [AcceptVerbs("POST")]
    [Route("ObterSelRegistroEstoqueInsuficiente")]
    [ProducesResponseType(200, Type = typeof(SelRegistro))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<SelRegistro> ObterSelRegistroEstoqueInsuficiente(SelRegistroGerMotivoRequest filtro)
    {

      // Same try and convert pattern as the other reason endpoints.
      try
      {
        // The same default applies: an empty or missing TipoMotivo becomes "P". This endpoint adds
        // no filter of its own, so the rows returned depend only on the request body.
        filtro.TipoMotivo = string.IsNullOrEmpty(filtro.TipoMotivo) ? "P" : filtro.TipoMotivo;
        // The query call is the same as in ObterSelRegistroEstoqueInexistente. Two clients sending
        // the same body to either route get the same result.
        return Ok(new GerMotivoModulo().SelRegistroGerMotivo(filtro, true));
      }
      catch (Exception ex)
      {
        var excepConvertida = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
        return StatusCode(excepConvertida.StatusCode ?? 500, excepConvertida.Value);
      }
    }

    /// <summary>
    /// Motivo Garantia em Fabrica
    /// </summary>
    /// <param name="filtro">Filtro</param>
    /// <returns>Retorna objeto SelRegistro</returns>
    [AcceptVerbs("POST")]
    [Route("ObterSelRegistroBoFabrica")]
    [ProducesResponseType(200, Type = typeof(SelRegistro))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<SelRegistro> ObterSelRegistroBoFabrica(SelRegistroGerMotivoRequest filtro)
    {

      // Any exception from defaulting or querying is converted and returned with its status code.
      try
      {
        // Defaults TipoMotivo to "P" when null or empty, in the same way as the other reason
        // lookups, and changes the incoming request object.
        filtro.TipoMotivo = string.IsNullOrEmpty(filtro.TipoMotivo) ? "P" : filtro.TipoMotivo;
        // Uses GerMotivoModulo.SelRegistroGerMotivo with the flag true, like every reason lookup
        // in this controller.
        return Ok(new GerMotivoModulo().SelRegistroGerMotivo(filtro, true));
      }
      catch (Exception ex)
      {
        var excepConvertida = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
        return StatusCode(excepConvertida.StatusCode ?? 500, excepConvertida.Value);
      }
    }

    /// <summary>
    /// Motivo Preco Superior
    /// </summary>
    /// <param name="filtro">Filtro</param>
    /// <returns>Retorna objeto SelRegistro</returns>
    [AcceptVerbs("POST")]
    [Route("ObterSelRegistroPrecoSuperior")]
    [ProducesResponseType(200, Type = typeof(SelRegistro))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<SelRegistro> ObterSelRegistroPrecoSuperior(SelRegistroGerMotivoRequest filtro)
    {

      // Exceptions follow the shared conversion path.
      try
      {
        // An empty or missing TipoMotivo becomes "P". A value supplied by the client passes
        // through unchanged.
        filtro.TipoMotivo = string.IsNullOrEmpty(filtro.TipoMotivo) ? "P" : filtro.TipoMotivo;
        // The result of the shared reason query is returned as this endpoint's SelRegistro.
        return Ok(new GerMotivoModulo().SelRegistroGerMotivo(filtro, true));
      }
      catch (Exception ex)
      {
        var excepConvertida = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
        return StatusCode(excepConvertida.StatusCode ?? 500, excepConvertida.Value);
      }
    }

    /// <summary>
    /// Motivo Restricao de Credito
    /// </summary>
    /// <param name="filtro">Filtro</param>
    /// <returns>Retorna objeto SelRegistro</returns>
    [AcceptVerbs("POST")]
    [Route("ObterSelRegistroRestricaoCredito")]
    [ProducesResponseType(200, Type = typeof(SelRegistro))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<SelRegistro> ObterSelRegistroRestricaoCredito(SelRegistroGerMotivoRequest filtro)
    {

      // Same conversion of any exception to a status code and body.
      try
      {
        // Applies the "P" default only when TipoMotivo is null or the empty string. A whitespace
        // value such as " " is not empty and is kept as sent.
        filtro.TipoMotivo = string.IsNullOrEmpty(filtro.TipoMotivo) ? "P" : filtro.TipoMotivo;
        // Same module and flag as the other reason lookups, so any change to the query inside
        // SelRegistroGerMotivo affects all six routes.
        return Ok(new GerMotivoModulo().SelRegistroGerMotivo(filtro, true));
      }
      catch (Exception ex)
      {
        var excepConvertida = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
        return StatusCode(excepConvertida.StatusCode ?? 500, excepConvertida.Value);
      }
    }

    /// <summary>
    /// Motivo Cotacao
    /// </summary>
    /// <param name="filtro">Filtro</param>
    /// <returns>Retorna objeto SelRegistro</returns>
    [AcceptVerbs("POST")]
    [Route("ObterSelRegistroCotacao")]
    [ProducesResponseType(200, Type = typeof(SelRegistro))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<SelRegistro> ObterSelRegistroCotacao(SelRegistroGerMotivoRequest filtro)
    {

      // Exceptions are converted exactly as in the other reason lookups.
      try
      {
        // Same in-place default of TipoMotivo to "P" when it is null or empty.
        filtro.TipoMotivo = string.IsNullOrEmpty(filtro.TipoMotivo) ? "P" : filtro.TipoMotivo;
        // Returns the shared reason query result for this route.
        return Ok(new GerMotivoModulo().SelRegistroGerMotivo(filtro, true));
      }
      catch (Exception ex)
      {
        var excepConvertida = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
        return StatusCode(excepConvertida.StatusCode ?? 500, excepConvertida.Value);
      }
    }

    /// <summary>
    /// Atualiza dados tela Configurações Grau Atendimento
    /// </summary>
    /// <param name="parametros">Parametros que vão ser salvos</param>
    /// <param name="usuario">Usuario que faz as alterações</param>
    /// <returns>Retorna mensagem de sucesso</returns>
    [AcceptVerbs("PUT")]
    [Route("AlterarConfiguracaoGrauAtendimento/{usuario}")]
    [ProducesResponseType(200, Type = typeof(string))]
    [ProducesResponseType(412, Type = typeof(string))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult AlterarConfiguracaoGrauAtendimento(RennotiaParametroGrauAtendimentoModel parametros, int usuario)
    {
      // The success message is reached only if the save call returns without throwing. Any
      // failure, including one carrying status 412, goes to the catch below.
      try
      {
        // A new module is used for the save, and nothing is cached from the earlier read action.
        RENNOTIAParametroModulo modulo = new RENNOTIAParametroModulo();
        // The acting user id comes from the route segment, and the settings come from the JSON
        // body. The third argument is always null here, as in the read action.
        modulo.AlterarConfiguracaoGrauAtendimento(parametros, usuario, null);
        // The response body is a fixed text, not the saved data. A client that needs the stored
        // values must call ObterRegistroRennotiaParametroGrauAtendimento again.
        return Ok("Parametros Grau de Atendimento alterados com sucesso!");
      }
      catch (Exception ex)
      {
        var excepConvertida = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
        return StatusCode(excepConvertida.StatusCode ?? 500, excepConvertida.Value);
      }
    }
    #endregion

    #region Grafico Grau Atendimento
    /// <summary>
    /// Gera informações do Gráfico por Período de Grau de Atendimento
    /// </summary>
    /// <param name="filtro">GrauAtendimentoRequest</param>
    /// <returns>Retorna GrauAtendimentoPeriodoResult</returns>
    [AcceptVerbs("POST")]
    [Route("GerarGraficoGrauAtendimentoPeriodo")]
    [ProducesResponseType(200, Type = typeof(GrauAtendimentoPeriodoResult))]
    [ProducesResponseType(412, Type = typeof(string))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<GrauAtendimentoPeriodoResult> GerarGraficoGrauAtendimentoPeriodo(GrauAtendimentoRequest filtro)
    {
      // Empresa and Revenda are read inside the try, so a failure while building the module is
      // converted like any other error.
      try
      {
        // The module is scoped to the empresa/revenda pair taken from the body. The whole filtro
        // is then passed again, so both calls see the same values.
        var modulo = new RennotiaGrauAtendimentoModulo(filtro.Empresa, filtro.Revenda);
        // The period chart data from the module is returned unchanged as
        // GrauAtendimentoPeriodoResult.
        return Ok(modulo.GrauAtendimentoPeriodo(filtro));
      }
      catch (Exception ex)
      {
        var excepConvertida = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
        return StatusCode(excepConvertida.StatusCode ?? 500, excepConvertida.Value);
      }
    }

    /// <summary>
    /// Gera informações do Gráfico por Período/Motivo Venda Perdida de Grau de Atendimento
    /// </summary>
    /// <param name="filtro">GrauAtendimentoRequest</param>
    /// <returns>Retorna GrauAtendimentoPeriodoMotivoVendaPerdidaResult</returns>
    [AcceptVerbs("POST")]
    [Route("GerarGraficoGrauAtendimentoPeriodoMotivoVendaPerdida")]
    [ProducesResponseType(200, Type = typeof(GrauAtendimentoPeriodoMotivoVendaPerdidaResult))]
    [ProducesResponseType(412, Type = typeof(string))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<GrauAtendimentoPeriodoMotivoVendaPerdidaResult> GrauAtendimentoPeriodoMotivoVendaPerdida(GrauAtendimentoRequest filtro)
    {
      // Same conversion path for errors raised by the module or the chart query.
      try
      {
        // Built from the body's Empresa and Revenda, like every chart endpoint.
        var modulo = new RennotiaGrauAtendimentoModulo(filtro.Empresa, filtro.Revenda);
        // The route name starts with GerarGrafico while the action method does not. Clients call
        // the route, so renaming the method does not change the URL.
        return Ok(modulo.GrauAtendimentoPeriodoMotivoVendaPerdida(filtro));
      }
      catch (Exception ex)
      {
        var excepConvertida = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
        return StatusCode(excepConvertida.StatusCode ?? 500, excepConvertida.Value);
      }
    }

    /// <summary>
    /// Gera informações do Gráfico por Período/Motivo Venda Perdida/Detalhes de Grau de Atendimento
    /// </summary>
    /// <param name="filtro">GrauAtendimentoRequest</param>
    /// <returns>Retorna GrauAtendimentoPeriodoMotivoVendaPerdidaDetalhesResult</returns>
    [AcceptVerbs("POST")]
    [Route("GerarGraficoGrauAtendimentoPeriodoMotivoVendaPerdidaDetalhes")]
    [ProducesResponseType(200, Type = typeof(GrauAtendimentoPeriodoMotivoVendaPerdidaDetalhesResult))]
    [ProducesResponseType(412, Type = typeof(string))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<GrauAtendimentoPeriodoMotivoVendaPerdidaDetalhesResult> GrauAtendimentoPeriodoMotivoVendaPerdidaDetalhes(GrauAtendimentoRequest filtro)
    {
      // Exceptions, including the 412 declared above, come from the converted exception.
      try
      {
        // Each request builds its own module instance, so concurrent chart requests share no
        // module state.
        var modulo = new RennotiaGrauAtendimentoModulo(filtro.Empresa, filtro.Revenda);
        // Returns the detail rows for the period and lost-sale reason chart as produced by the
        // module.
        return Ok(modulo.GrauAtendimentoPeriodoMotivoVendaPerdidaDetalhes(filtro));
      }
      catch (Exception ex)
      {
        var excepConvertida = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
        return StatusCode(excepConvertida.StatusCode ?? 500, excepConvertida.Value);
      }
    }

    /// <summary>
    /// Gera informações do Gráfico Curva ABC por Período de Grau de Atendimento
    /// </summary>
    /// <param name="filtro">GrauAtendimentoRequest</param>
    /// <returns>Retorna GrauAtendimentoPeriodoCurvaABCResult</returns>
    [AcceptVerbs("POST")]
    [Route("GerarGraficoGrauAtendimentoPeriodoCurvaABC")]
    [ProducesResponseType(200, Type = typeof(GrauAtendimentoPeriodoCurvaABCResult))]
    [ProducesResponseType(412, Type = typeof(string))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<GrauAtendimentoPeriodoCurvaABCResult> GrauAtendimentoPeriodoCurvaABC(GrauAtendimentoRequest filtro)
    {
      // Wraps module construction and the ABC curve query in the shared error handling.
      try
      {
        // Uses the Empresa and Revenda from the request body for the module scope.
        var modulo = new RennotiaGrauAtendimentoModulo(filtro.Empresa, filtro.Revenda);
        // The ABC curve result type is returned as the module builds it.
        return Ok(modulo.GrauAtendimentoPeriodoCurvaABC(filtro));
      }
      catch (Exception ex)
      {
        var excepConvertida = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
        return StatusCode(excepConvertida.StatusCode ?? 500, excepConvertida.Value);
      }
    }

    /// <summary>
    /// Gera informações do Gráfico Curva ABC/Detalhes por Período de Grau de Atendimento
    /// </summary>
    /// <param name="filtro">GrauAtendimentoRequest</param>
    /// <returns>Retorna GrauAtendimentoPeriodoCurvaABCDetalhesResult</returns>
    [AcceptVerbs("POST")]
    [Route("GerarGraficoGrauAtendimentoPeriodoCurvaABCDetalhes")]
    [ProducesResponseType(200, Type = typeof(GrauAtendimentoPeriodoCurvaABCDetalhesResult))]
    [ProducesResponseType(412, Type = typeof(string))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<GrauAtendimentoPeriodoCurvaABCDetalhesResult> GrauAtendimentoPeriodoCurvaABCDetalhes(GrauAtendimentoRequest filtro)
    {
      // Errors follow the same conversion to status code and body.
      try
      {
        // Same per-request module construction as the other chart actions.
        var modulo = new RennotiaGrauAtendimentoModulo(filtro.Empresa, filtro.Revenda);
        // Returns the ABC curve detail data for the filter sent in the body.
        return Ok(modulo.GrauAtendimentoPeriodoCurvaABCDetalhes(filtro));
      }
      catch (Exception ex)
      {
        var excepConvertida = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
        return StatusCode(excepConvertida.StatusCode ?? 500, excepConvertida.Value);
      }
    }

    /// <summary>
    /// Gera informações do Gráfico Mobilidade por Estoque por Período de Grau de Atendimento
    /// </summary>
    /// <param name="filtro">GrauAtendimentoRequest</param>
    /// <returns>Retorna GrauAtendimentoMobilidadeEstoqueResult</returns>
    [AcceptVerbs("POST")]
    [Route("GerarGraficoGrauAtendimentoMobilidadeEstoque")]
    [ProducesResponseType(200, Type = typeof(GrauAtendimentoMobilidadeEstoqueResult))]
    [ProducesResponseType(412, Type = typeof(string))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<GrauAtendimentoMobilidadeEstoqueResult> GrauAtendimentoMobilidadeEstoque(GrauAtendimentoRequest filtro)
    {
      // Same try and convert pattern as every chart endpoint.
      try
      {
        // Module scope comes from the Empresa and Revenda in the body.
        var modulo = new RennotiaGrauAtendimentoModulo(filtro.Empresa, filtro.Revenda);
        // Returns the stock mobility chart data produced by the module.
        return Ok(modulo.GrauAtendimentoMobilidadeEstoque(filtro));
      }
      catch (Exception ex)
      {
        var excepConvertida = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
        return StatusCode(excepConvertida.StatusCode ?? 500, excepConvertida.Value);
      }
    }

    /// <summary>
    /// Gera informações do Gráfico Mobilidade por Estoque Detalhes por Período de Grau de Atendimento
    /// </summary>
    /// <param name="filtro">GrauAtendimentoRequest</param>
    /// <returns>Retorna GrauAtendimentoMobilidadeEstoqueDetalhesResult</returns>
    [AcceptVerbs("POST")]
    [Route("GerarGraficoGrauAtendimentoMobilidadeEstoqueDetalhes")]
    [ProducesResponseType(200, Type = typeof(GrauAtendimentoMobilidadeEstoqueDetalhesResult))]
    [ProducesResponseType(412, Type = typeof(string))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<GrauAtendimentoMobilidadeEstoqueDetalhesResult> GrauAtendimentoMobilidadeEstoqueDetalhes(GrauAtendimentoRequest filtro)
    {
      // Exceptions during construction or the detail query are converted.
      try
      {
        // A fresh module is built for the detail request, independent of any earlier summary call.
        var modulo = new RennotiaGrauAtendimentoModulo(filtro.Empresa, filtro.Revenda);
        // Returns the stock mobility detail data for the same filter shape used by the summary
        // endpoint.
        return Ok(modulo.GrauAtendimentoMobilidadeEstoqueDetalhes(filtro));
      }
      catch (Exception ex)
      {
        var excepConvertida = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
        return StatusCode(excepConvertida.StatusCode ?? 500, excepConvertida.Value);
      }
    }

    /// <summary>
    /// Gera informações do Gráfico Star Class por Período de Grau de Atendimento
    /// </summary>
    /// <param name="filtro">GrauAtendimentoRequest</param>
    /// <returns>Retorna GrauAtendimentoConceitoStarClassResult</returns>
    [AcceptVerbs("POST")]
    [Route("GerarGraficoGrauAtendimentoStarClass")]
    [ProducesResponseType(200, Type = typeof(GrauAtendimentoConceitoStarClassResult))]
    [ProducesResponseType(412, Type = typeof(string))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<GrauAtendimentoConceitoStarClassResult> GrauAtendimentoStarClass(GrauAtendimentoRequest filtro)
    {
      // Last chart endpoint, with the same error conversion as the rest.
      try
      {
        // Built with the body's Empresa and Revenda before the chart is produced.
        var modulo = new RennotiaGrauAtendimentoModulo(filtro.Empresa, filtro.Revenda);
        // The route says StarClass, and the declared result type is
        // GrauAtendimentoConceitoStarClassResult, which is the type the module returns in the 200
        // body.
        return Ok(modulo.GrauAtendimentoStarClass(filtro));
      }
      catch (Exception ex)
      {
        var excepConvertida = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
        return StatusCode(excepConvertida.StatusCode ?? 500, excepConvertida.Value);
      }
    }
    #endregion
  }
}
