using MelveLin.CRM.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina.Gestao;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral.Modulo;
using MelveLin.Modulos.Faturamento;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils.CNPComponentes;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;
using System;
using MelveLin.Application.Veiculos;
using MelveLin.DTO.Models.Geral.Documentos;
using MelveLin.Geral.Modulos;
using MelveLin.Geral.Compartilhado;
using MelveLin.CRM.Compartilhado.Modulo;
using MelveLin.Contabilidade.Modulo;

namespace MelveLin.Controllers.Pecas
{
  [Route(rota)]
  [ApiController]
  public class PecParametroController : ControllerBase
  {
    private const string rota = "Pecas/PecParametro";
    /// <summary>
    /// The modules are created with the controller instance. ASP.NET Core creates a new controller
    /// for each request, so no module state is shared between requests.
    /// </summary>
    private readonly PecParametroModulo modulo = new();
    private readonly FatTipoTransacaoModulo fatTipoTransacaoModulo = new();
    private readonly CacTipoContatoModulo cacTipoContatoModulo = new();
    private readonly CacSubTipoContatoModulo cacSubTipoContatoModulo = new();
    private readonly CacFormaContatoModulo cacFormaContatoModulo = new();
    private readonly CacOrigemTrafegoModulo cacOrigemTrafegoModulo = new();
    private readonly FatVendedorModulo fatVendedorModulo = new();
    /// <summary>
    /// The payment-condition module is the only one built with an argument, and that argument is
    /// null. Any code added to it that uses the constructor argument would receive null from this
    /// controller.
    /// </summary>
    private readonly FatCondicaoPagamento fatCondicaoPagamentoModulo = new(null);
    private readonly PecCategoriaItensModulo pecCategoriaItensModulo = new();
    private readonly GerMotivoModulo gerMotivoModulo = new();
    private readonly VeiDespesaModulo veiDespesaModulo = new();
    private readonly GerDocumentoModulo gerDocumentosModulo = new();
    private readonly FatCategoriaClienteModulo fatCategoriaClienteModulo = new();
    private readonly PecParametroScaniaModulo moduloParametroScania = new();
    private readonly CTBContaModulo moduloConta = new();

    [AcceptVerbs("POST")]
    [Route("ObtemRegistro")]
    [ProducesResponseType(200, Type = typeof(PecParametroModel))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<PecParametroModel> ObtemRegistroPecParametro(PecParametroBaseModel Identificador)
    {
      try
      {
        // Lookup of the parts settings is left entirely to the module. An identifier that matches
        // no record produces whatever the module returns or throws.
        return Ok(modulo.ObterRegistroPecParametro(Identificador));
      }
      catch (Exception ex)
      {
        // Every catch block follows the same rule: ExceptionManager maps the exception to an
        // ObjectResult. When that result has no status code, the response falls back to 500, and
        // the body is always the mapped message. The only exception to this rule is the Selrozo
        // category search.
        ObjectResult msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
        return StatusCode(msg.StatusCode ?? 500, msg.Value);
      }
    }

    [AcceptVerbs("PUT")]
    [Route("AlteraRegistro")]
    [ProducesResponseType(200, Type = typeof(string))]
    [ProducesResponseType(412, Type = typeof(string))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<string> AlteraRegistroPecParametro(PecParametroEstruturaUpdateModel Registro)
    {
      try
      {
        // The body carries both the new data and the identifier of the record to change, and they
        // are passed to the module in that order: new data first, identifier second. Validation
        // failures are expected to reach the client as 412 through ExceptionManager.
        return Ok(modulo.AlteraRegistroPecParametro(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro));
      }
      catch (Exception ex)
      {
        ObjectResult msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
        return StatusCode(msg.StatusCode ?? 500, msg.Value);
      }
    }


    [AcceptVerbs("GET")]
    [Route("ObterInputsInvisiveisPecasParametros/{Empresa}/{Revenda}")]
    [ProducesResponseType(200, Type = typeof(InputsInvisiveisPecasParametrosResult))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<InputsInvisiveisPecasParametrosResult> ObterInputsInvisiveisPecasParametros(int Empresa, int Revenda)
    {
      try
      {
        // Empresa and Revenda are bound from the route, so both segments must be present for this
        // route to match.
        return Ok(modulo.ObterInputsInvisiveisPecasParametros(Empresa, Revenda));
      }
      catch (Exception ex)
      {
        ObjectResult msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
        return StatusCode(msg.StatusCode ?? 500, msg.Value);
      }
    }

    [AcceptVerbs("PUT")]
    [Route("ObterInputRentabilidadeFaixa1")]
    [ProducesResponseType(200, Type = typeof(FaixasRentabilidadeResult))]
    [ProducesResponseType(412, Type = typeof(string))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<FaixasRentabilidadeResult> ObterInputRentabilidadeFaixa1(int QtdMesestoquemaxD1, int QtdMesestoquemaxD2)
    {
      try
      {
        // Both month counts are simple ints. With [ApiController] they bind from the query string
        // even though the verb is PUT. A missing value binds as 0 and is passed to the module as
        // 0.
        return Ok(modulo.ObterInputRentabilidadeFaixa1(QtdMesestoquemaxD1, QtdMesestoquemaxD2));
      }
      catch (Exception ex)
      {
        ObjectResult msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
        return StatusCode(msg.StatusCode ?? 500, msg.Value);
      }
    }

    [AcceptVerbs("PUT")]
    [Route("ObterInputRentabilidadeFaixa2")]
    [ProducesResponseType(200, Type = typeof(FaixasRentabilidadeResult))]
    [ProducesResponseType(412, Type = typeof(string))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<FaixasRentabilidadeResult> ObterInputRentabilidadeFaixa2(int QtdMesestoquemaxD1, int QtdMesestoquemaxD2)
    {
      try
      {
        // This uses the same binding as band 1: both counts come from the query string and default
        // to 0 when absent. Only the module method called is different.
        return Ok(modulo.ObterInputRentabilidadeFaixa2(QtdMesestoquemaxD1, QtdMesestoquemaxD2));
      }
      catch (Exception ex)
      {
        ObjectResult msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
        return StatusCode(msg.StatusCode ?? 500, msg.Value);
      }
    }

    [AcceptVerbs("GET")]
    [Route("ComboBoxTipoTransacaoPecas")]
    [ProducesResponseType(200, Type = typeof(List<ComboFatTipoTransacao>))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<List<ComboFatTipoTransacao>> ComboBoxTipoTransacaoPecas()
    {
      try
      {
        // The fixed 0 is the only argument this parts combo gives the module.
        return Ok(fatTipoTransacaoModulo.ComboBoxTipoTransacaoPecas(0));
      }
      catch (Exception ex)
      {
        var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
        return StatusCode(msg.StatusCode ?? 500, msg.Value);
      }
    }

    [AcceptVerbs("GET")]
    [Route("ComboBoxTipoTransacaoFullfilment/{Subtipotransacao}")]
    [ProducesResponseType(200, Type = typeof(List<ComboFatTipoTransacao>))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<List<ComboFatTipoTransacao>> ComboBoxTipoTransacaoFulfillment(string subtipotransacao)
    {
      try
      {
        // The route template names the segment Subtipotransacao and the parameter is
        // subtipotransacao. Route binding ignores case, so the value still arrives. If one of the
        // two names is renamed without the other, the value binds as null.
        return Ok(fatTipoTransacaoModulo.ComboBoxTipoTransacaoFulfillment(subtipotransacao));
      }
      catch (Exception ex)
      {
        var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
        return StatusCode(msg.StatusCode ?? 500, msg.Value);
      }
    }

    #region RetornaListaContatosTipos
    [AcceptVerbs("GET")]
    [Route("GetTiposContato/{Empresa}")]
    [ProducesResponseType(200, Type = typeof(List<CacTipoContatoModel>))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<List<CacTipoContatoModel>> GetTiposContato(int Empresa)
    {
      try
      {
        // The contact-type list is filtered only by Empresa, which comes from the route.
        return Ok(cacTipoContatoModulo.GetTiposContato(Empresa));
      }
      catch (Exception ex)
      {
        var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
        return StatusCode(msg.StatusCode ?? 500, msg.Value);
      }
    }
    #endregion RetornaListaContatosTipos
    #region RetornaListaContatosSubTipos
    [AcceptVerbs("GET")]
    [Route("GetSubTiposContato/{Empresa}/{TipoContato}")]
    [ProducesResponseType(200, Type = typeof(List<CacSubTipoContatoModel>))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<List<CacSubTipoContatoModel>> GetSubTiposContato(int Empresa, int TipoContato)
    {
      try
      {
        // Sub-types are filtered by both Empresa and TipoContato. Both route segments are required
        // for the route to match.
        return Ok(cacSubTipoContatoModulo.GetSubTiposContato(Empresa, TipoContato));
      }
      catch (Exception ex)
      {
        var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
        return StatusCode(msg.StatusCode ?? 500, msg.Value);
      }
    }
    #endregion RetornaListaContatosSubTipos
    #region RetornaListaContatosFormasContato
    [AcceptVerbs("GET")]
    [Route("GetFormaContato/{Empresa}")]
    [ProducesResponseType(200, Type = typeof(List<CacFormaContatoSimplesModel>))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<List<CacFormaContatoSimplesModel>> GetFormaContato(int Empresa)
    {
      try
      {
        return Ok(cacFormaContatoModulo.GetFormaContato(Empresa));
      }
      catch (Exception ex)
      {
        var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
        return StatusCode(msg.StatusCode ?? 500, msg.Value);
      }
    }
    #endregion RetornaListaContatosFormasContato
    #region Origem Trafego
    [AcceptVerbs("GET")]
    [Route("GetOrigemTrafego/{Empresa}")]
    [ProducesResponseType(200, Type = typeof(List<OrigemTrafegoResponse>))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<List<OrigemTrafegoResponse>> GetOrigemTrafego(int Empresa)
    {
      try
      {
        // The list is built entirely from Empresa.
        return Ok(cacOrigemTrafegoModulo.RetornaListaOrigemTrafego(Empresa));
      }
      catch (Exception ex)
      {
        var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
        return StatusCode(msg.StatusCode ?? 500, msg.Value);
      }
    }
    #endregion Origem Trafego
    #region FatVendedor
    /// <summary>
    /// Modal genérica para Seleção de Vendedores
    /// </summary>
    [AcceptVerbs("POST")]
    [Route("SelRegistroVendedor")]
    [ProducesResponseType(200, Type = typeof(SelRegistro))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<SelRegistro> SelRegistroVendedor(FatVendedorSelRegistro pFiltro)
    {
      try
      {

        SelRegistro componente = FatVendedorModulo.SelRegistroBuscaVendedor(pFiltro);
        // The vendor search is run by execute() here, before it is returned, so the response
        // already holds the rows. The department, user and price-table searches below return
        // whatever their module builds without calling execute() in this controller. Whether they
        // return rows therefore depends on those modules.
        componente.execute();
        return Ok(componente);
      }
      catch (Exception ex)
      {
        ObjectResult msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
        return StatusCode(msg.StatusCode ?? 500, msg.Value);
      }
    }
    #endregion FatVendedor
    #region ComboBoxFatCondicaopagamento
    /// <summary>
    /// Captura a lista da condicao de pagamento                
    /// </summary>
    [AcceptVerbs("GET")]
    [Route("GetCondicaoPagamento/{Empresa}")]
    [ProducesResponseType(200, Type = typeof(List<ComboFatCondicaoPagamentoModel>))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<List<ComboFatCondicaoPagamentoModel>> RetornaComboFatCondicaoPagamento(int Empresa)
    {
      try
      {
        return Ok(fatCondicaoPagamentoModulo.RetornaComboFatCondicaoPagamento(Empresa));
      }
      catch (Exception ex)
      {
        var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
        return StatusCode(msg.StatusCode ?? 500, msg.Value);
      }
    }
    #endregion ComboBoxFatCondicaopagamento
    #region GerDepartamentoModulo
    /// <summary>
    /// Modal genérica para Seleção de Departamento (Módulo DMS)
    /// </summary>
    [AcceptVerbs("POST")]
    [Route("SelRegistroDepartamento")]
    [ProducesResponseType(200, Type = typeof(SelRegistro))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<SelRegistro> SelRegistroGerDepartamentoModulo(MelveLin.Geral.Modulos.GerDepartamentoModuloSelRegistro pFiltro)
    {
      try
      {

        // Several department endpoints share SelRegistroGerDepartamentoModulo and differ only in
        // the second argument: 1 here, 6, 7 and 8 further down. Changing one of these numbers
        // changes which department search a screen gets, so keep each number tied to its route.
        SelRegistro componente = GerDepartamentoModulo.SelRegistroGerDepartamentoModulo(pFiltro, 1);
        return Ok(componente);
      }
      catch (Exception ex)
      {
        ObjectResult msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
        return StatusCode(msg.StatusCode ?? 500, msg.Value);
      }

    }
    #endregion GerDepartamentoModulo
    #region PecTabelaPreco
    /// <summary>
    /// Preenche o componente de seleção de preço de tabela 
    /// </summary>
    [AcceptVerbs("POST")]
    [Route("SelRegistroPrecoTabela")]
    [ProducesResponseType(200, Type = typeof(SelRegistro))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<SelRegistro> SelRegistroPrecoTabela(int Empresa)
    {
      try
      {

        // Empresa is a simple type on a POST, so it binds from the query string rather than the
        // body. When it is absent it binds as 0.
        var resultado = PecTabelaPrecoModulo.SelRegistroPecTabelaPreco(Empresa);
        return Ok(resultado);
      }
      catch (Exception ex)
      {
        var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
        return StatusCode(msg.StatusCode ?? 500, msg.Value);
      }

    }
    #endregion PecTabelaPreco

    #region PecCategoria
    /// <summary>
    /// Captura a lista da Categoria de Item
    /// </summary>
    [AcceptVerbs("GET")]
    [Route("ObterListaPecCategoria/{Empresa}")]
    [ProducesResponseType(200, Type = typeof(List<PecCategoriaModel>))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<List<PecCategoriaModel>> ObterListaPecCategoria(int Empresa)
    {
      try
      {
        // The second argument is always null here, so this list is filtered only by Empresa.
        return Ok(pecCategoriaItensModulo.ObterListaPecCategoria(Empresa, null));
      }
      catch (Exception ex)
      {
        var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
        return StatusCode(msg.StatusCode ?? 500, msg.Value);
      }
    }
    #endregion PecCategoria

    #region GerUsuario

    /// <summary>
    /// Realiza a busca de usuários através do SelRegistro
    /// </summary>
    /// <param name="model">Filtro para consulta</param>
    /// <response code="200">O serviço retorna os usuários com base na consulta. Retorna a Grid.</response>
    /// <response code="500">Ocorre um erro interno, você pode chamar o suporte para auxiliá-lo.</response>
    [AcceptVerbs("POST")]
    [Route("SelRegistroUsuario")]
    [ProducesResponseType(200, Type = typeof(SelRegistro))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<SelRegistro> SelRegistroUsuario(GerUsuarioSelRegistroModel model)
    {
      try
      {
        // GerUsuario is created for each call. The true and 1 arguments are fixed for every caller
        // of this route.
        var result = new MelveLin.Geral.Compartilhado.Modulo.GerUsuario().GerUsuarioSelRegistro(model, true, 1);
        return Ok(result);
      }
      catch (Exception ex)
      {
        ObjectResult msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
        return StatusCode(msg.StatusCode ?? 500, msg.Value);
      }
    }

    #endregion GerUsuario

    #region FatFonte

    /// <summary>
    /// Modal genérica para Seleção de fonte. 
    /// </summary>        
    /// <response code="200">O serviço retorna um objeto com a relação de registros existentes de acordo com os filtros</response>
    /// <response code="500">Ocorre um erro interno, você pode chamar o suporte para auxiliá-lo.</response>
    [AcceptVerbs("GET")]
    [Route("SelRegistroFontesFornecedoras")]
    [ProducesResponseType(200, Type = typeof(SelRegistro))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<SelRegistro> SelRegistroFontesFornecedoras()
    {
      try
      {
        // The arguments are fixed at true and an empty filter. No request data reaches this
        // search.
        var result = FatFonteModulo.SelRegistroFontesFornecedoras(true, "");
        return Ok(result);
      }
      catch (Exception ex)
      {
        ObjectResult msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
        return StatusCode(msg.StatusCode ?? 500, msg.Value);
      }
    }
    #endregion FatFonte

    #region GerMotivo

    /// <summary>
    /// Realiza o preenchimento do SelRegistro com os motivos para o WEBDMS.
    /// </summary>
    /// <param name="empresa">Empresa do usuario</param>
    /// <param name="revenda">Revenda do usuario</param>
    /// <response code="200">O serviço retorna a lista de motivos.</response>
    /// <response code="500">Ocorre um erro interno, você pode chamar o suporte para auxiliá-lo.</response>
    [HttpGet("ObterListaMotivos")]
    [ProducesResponseType(200, Type = typeof(List<GerMotivoModel>))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<List<GerMotivoModel>> ObterListaMotivos(int empresa, int revenda)
    {
      try
      {
        // empresa and revenda bind from the query string because the route has no segments for
        // them. Missing values become 0. The remaining arguments are fixed: an empty string and
        // two false flags.
        return Ok(gerMotivoModulo.SelecionarMotivo(empresa, revenda, "", false, false));
      }
      catch (Exception ex)
      {
        var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
        return StatusCode(msg.StatusCode ?? 500, msg.Value);
      }
    }
    #endregion GerMotivo

    #region SelRegistroDepartamentoPecas
    /// <summary>
    /// Modal genérica para Seleção de Departamento Padrão Atacado (Módulo DMS)
    /// </summary>
    /// <response code="500">Ocorre um erro interno, você pode chamar o suporte para auxiliá-lo.</response>
    [AcceptVerbs("POST")]
    [Route("SelRegistroDepartamentoPadraoAtacado")]
    [ProducesResponseType(200, Type = typeof(SelRegistro))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<SelRegistro> SelRegistroDepartamentoPadraoAtacado(GerDepartamentoModuloSelRegistro model)
    {
      try
      {
        return Ok(GerDepartamentoModulo.SelRegistroGerDepartamentoModulo(model, 6));
      }
      catch (Exception ex)
      {
        ObjectResult msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
        return StatusCode(msg.StatusCode ?? 500, msg.Value);
      }
    }

    /// <summary>
    /// Modal genérica para Seleção de Departamento Padrão Varejo (Módulo DMS)
    /// </summary>
    /// <response code="500">Ocorre um erro interno, você pode chamar o suporte para auxiliá-lo.</response>
    [AcceptVerbs("POST")]
    [Route("SelRegistroDepartamentoPadraoVarejo")]
    [ProducesResponseType(200, Type = typeof(SelRegistro))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<SelRegistro> SelRegistroDepartamentoPadraoVarejo(GerDepartamentoModuloSelRegistro model)
    {
      try
      {
        return Ok(GerDepartamentoModulo.SelRegistroGerDepartamentoModulo(model, 7));
      }
      catch (Exception ex)
      {
        ObjectResult msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
        return StatusCode(msg.StatusCode ?? 500, msg.Value);
      }
    }

    /// <summary>
    /// Modal genérica para Seleção de Observação Padrão.
    /// </summary>
    /// <response code="500">Ocorre um erro interno, você pode chamar o suporte para auxiliá-lo.</response>
    [AcceptVerbs("POST")]
    [Route("SelRegistroObservacaoPadrao")]
    [ProducesResponseType(200, Type = typeof(SelRegistro))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<SelRegistro> SelRegistroObservacaoPadrao(GerObservacaoPadraoSelRegistro request)
    {
      try
      {
        // GerObservacaoPadraoModulo is created for each call, and the request is passed through
        // unchanged.
        return Ok(new GerObservacaoPadraoModulo().SelRegistroObservacaoPadrao(request));

      }
      catch (Exception ex)
      {
        ObjectResult msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
        return StatusCode(msg.StatusCode ?? 500, msg.Value);
      }
    }

    /// <summary>
    /// Modal genérica para Seleção de Tipo de Transação.
    /// </summary>
    /// <response code="500">Ocorre um erro interno, você pode chamar o suporte para auxiliá-lo.</response>
    [AcceptVerbs("POST")]
    [Route("SelRegistroTipoTransacao")]
    [ProducesResponseType(200, Type = typeof(SelRegistro))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult SelRegistroTipoTransacao(BuscaSelRegistro filtro)
    {
      try
      {
        return Ok(fatTipoTransacaoModulo.SelRegistroTipoTransacao(filtro, 0, true));
      }
      catch (Exception ex)
      {
        ObjectResult msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
        return StatusCode(msg.StatusCode ?? 500, msg.Value);
      }
    }

    /// <summary>
    /// Captura a lista de despesas 
    /// </summary>
    /// <response code="200">Retorna a lista de despesas</response>
    /// <response code="500">Ocorre um erro interno, você pode chamar o suporte para auxiliá-lo.</response>
    [AcceptVerbs("GET")]
    [Route("RetornaDespesas/{Empresa}")]
    [ProducesResponseType(200, Type = typeof(List<VeiDespesaModel>))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<List<VeiDespesaModel>> RetornaDespesas(int Empresa)
    {
      try
      {
        // The second argument is always null, so the expense list depends only on Empresa.
        return Ok(veiDespesaModulo.ObterListaVeiDespesa(Empresa, null));
      }
      catch (Exception ex)
      {
        var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
        return StatusCode(msg.StatusCode ?? 500, msg.Value);
      }
    }

    /// <summary>
    /// Captura a lista de formularios da impressora VW 
    /// </summary>    
    /// <response code="200">Retorna a lista de formulario impressora VW</response>
    /// <response code="500">Ocorre um erro interno, você pode chamar o suporte para auxiliá-lo.</response>
    [AcceptVerbs("GET")]
    [Route("RetornaListaFormularioVW")]
    [ProducesResponseType(200, Type = typeof(List<FormularioVwModel>))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<List<FormularioVwModel>> RetornaListaFormularioVW()
    {
      try
      {
        // This list takes no input, so every caller gets the same forms.
        return Ok(gerDocumentosModulo.ListaFormulariosFixaVW());
      }
      catch (Exception ex)
      {
        var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
        return StatusCode(msg.StatusCode ?? 500, msg.Value);
      }
    }

    /// <summary>
    /// Busca tipos de Transação
    /// </summary>
    /// <response code="200">Retorna um selRegistro de Tipos de Transação</response>
    /// <response code="500">Ocorre um erro interno, você pode chamar o suporte para auxiliá-lo.</response>
    [AcceptVerbs("POST")]
    [Route("SelRegistroTransacaoTransferencia")]
    [ProducesResponseType(200, Type = typeof(SelRegistro))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<SelRegistro> SelRegistroTransacaoTransferencia(BuscaSelRegistro filtro)
    {
      try
      {
        // The transaction-type searches share SelRegistroTipoTransacao and differ only in the
        // number and the flag: 0 with true, 13 with false, 14 with true, and 15 with true. Each
        // route must keep its own pair. This transfer search is the only one that passes false.
        return Ok(fatTipoTransacaoModulo.SelRegistroTipoTransacao(filtro, 13, false));
      }
      catch (Exception ex)
      {
        var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
        return StatusCode(msg.StatusCode ?? 500, msg.Value);
      }
    }

    /// <summary>
    /// Seleção de Departamento para Emissão de Pedido de NF
    /// </summary>
    /// <response code="200">Retorna um selRegistro de Departamentos com o tipo do filtro</response>
    /// <response code="500">Ocorre um erro interno, você pode chamar o suporte para auxiliá-lo.</response>
    [AcceptVerbs("POST")]
    [Route("SelRegistroDepartamentoNF")]
    [ProducesResponseType(200, Type = typeof(SelRegistro))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<SelRegistro> SelRegistroDepartamentoNF(GerDepartamentoModuloSelRegistro model)
    {
      try
      {
        return Ok(GerDepartamentoModulo.SelRegistroGerDepartamentoModulo(model, 8));
      }
      catch (Exception ex)
      {
        ObjectResult msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
        return StatusCode(msg.StatusCode ?? 500, msg.Value);
      }
    }
    #endregion SelRegistroDepartamentoPecas

    /// <summary>
    /// Modal genérica para seleção de categoria de cliente Selrozo.
    /// </summary>
    /// <param name="dados">Objeto com os dados necessarios para fazer a consulta.</param>
    /// <response code="200">Retorna um SelRegistro de categoria de cliente Selrozo</response>
    /// <response code="500">Ocorre um erro interno, você pode chamar o suporte para auxiliá-lo.</response>
    [AcceptVerbs("POST")]
    [Route("SelRegistroCategoriaClienteSelrozo")]
    [ProducesResponseType(200, Type = typeof(SelRegistro))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<SelRegistro> SelRegistroCategoriaClienteSelrozo(MelveLin.DTO.Models.Faturamento.SelecionadosCategoria dados)
    {
      try
      {
        return Ok(fatCategoriaClienteModulo.SelecionarCategoriasCliente(dados));
      }
      catch (Exception ex)
      {
        // This endpoint differs from the rest of the controller: any failure becomes a 400
        // carrying the user message built by Conexao. It does not go through ExceptionManager, so
        // callers never get the 500 that the ProducesResponseType attribute declares. Keep this in
        // mind if error handling is ever made uniform across the controller.
        return BadRequest(MelveLin.Utils.Conexao.GetInstance().RetornaMensagemUsuario(ex));
      }
    }


    /// <summary>
    /// Busca tipos de Transação
    /// </summary>
    /// <response code="200">Retorna um selRegistro de Tipos de Transação</response>
    /// <response code="500">Ocorre um erro interno, você pode chamar o suporte para auxiliá-lo.</response>
    [AcceptVerbs("POST")]
    [Route("SelRegistroTipoTransacaoScaniaRecompra")]
    [ProducesResponseType(200, Type = typeof(SelRegistro))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult SelRegistroTipoTransacaoScaniaRecompra(BuscaSelRegistro filtro)
    {
      try
      {
        return Ok(fatTipoTransacaoModulo.SelRegistroTipoTransacao(filtro, 14, true));
      }
      catch (Exception ex)
      {
        ObjectResult msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
        return StatusCode(msg.StatusCode ?? 500, msg.Value);
      }
    }

    /// <summary>
    /// Busca tipos de Transação
    /// </summary>
    /// <response code="200">Retorna um selRegistro de Tipos de Transação</response>
    /// <response code="500">Ocorre um erro interno, você pode chamar o suporte para auxiliá-lo.</response>
    [AcceptVerbs("POST")]
    [Route("SelRegistroTipoTransacaoScaniaInventario")]
    [ProducesResponseType(200, Type = typeof(SelRegistro))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult SelRegistroTipoTransacaoScaniaInventario(BuscaSelRegistro filtro)
    {
      try
      {
        return Ok(fatTipoTransacaoModulo.SelRegistroTipoTransacao(filtro, 15, true));
      }
      catch (Exception ex)
      {
        ObjectResult msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
        return StatusCode(msg.StatusCode ?? 500, msg.Value);
      }
    }

    #region PecParametroEstruturaScania
    /// <summary>
    /// Obtem registro PecParametroScania
    /// </summary>
    /// <returns>Registro com componente de pesquisa</returns>
    /// <response code="200">Retorna o registro consultado.</response>
    /// <response code="412">Campo inválido no BODY.</response>
    /// <response code="500">Ocorre um erro interno, você pode chamar o suporte para auxiliá-lo.</response>
    [AcceptVerbs("POST")]
    [Route("ObtemRegistroScania")]
    [ProducesResponseType(200, Type = typeof(PecParametroScaniaModel))]
    [ProducesResponseType(412, Type = typeof(string))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<PecParametroScaniaModel> ObtemRegistroPecParametroScania(PecParametroScaniaBaseModel Identificador)
    {
      try
      {
        // The Scania settings use their own module but the same pattern as the general settings:
        // the module resolves the identifier, and missing records are handled there.
        return Ok(moduloParametroScania.ObterRegistroPecParametro(Identificador));
      }
      catch (Exception ex)
      {
        ObjectResult msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
        return StatusCode(msg.StatusCode ?? 500, msg.Value);
      }
    }

    /// <summary>
    /// Altera o registro PecParametroScania
    /// </summary>
    /// <response code="200">Retorna o resultado do update.</response>
    /// <response code="412">Campo inválido no BODY.</response>
    /// <response code="500">Ocorre um erro interno, você pode chamar o suporte para auxiliá-lo.</response>
    [AcceptVerbs("PUT")]
    [Route("AlteraRegistroScania")]
    [ProducesResponseType(200, Type = typeof(string))]
    [ProducesResponseType(412, Type = typeof(string))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<string> AlteraRegistroPecParametroScania(PecParametroScaniaEstruturaUpdateModel Registro)
    {
      try
      {
        // The arguments follow the same order as the general update: new data first, identifier
        // second.
        return Ok(moduloParametroScania.AlteraRegistroPecParametro(Registro.NovosDadosRegistro, Registro.IdentificadorRegistro));
      }
      catch (Exception ex)
      {
        ObjectResult msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
        return StatusCode(msg.StatusCode ?? 500, msg.Value);
      }
    }
    #endregion PecParametroEstruturaScania

    /// <summary>
    /// Captura a lista da tabela fixa Polita Preco Etka
    /// </summary>
    /// <response code="200">Retorna a lista da tabela</response>
    /// <response code="500">Ocorre um erro interno, você pode chamar o suporte para auxiliá-lo.</response>
    [AcceptVerbs("GET")]
    [Route("RetornaListaFixaPolitaPrecoEtka")]
    [ProducesResponseType(200, Type = typeof(List<ListaFixaPolitaPrecoEtkaResult>))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<List<ListaFixaPolitaPrecoEtkaResult>> RetornaListaFixaPolitaPrecoEtka()
    {
      try
      {
        // This list takes no input and is the same for every caller.
        return Ok(modulo.RetornaListaFixaPolitaPrecoEtka());
      }
      catch (Exception ex)
      {
        var msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
        return StatusCode(msg.StatusCode ?? 500, msg.Value);
      }
    }

    #region SelRegistroContaCredito
    /// <summary>
    /// Modal genérica para Seleção de Contas Crédito (Módulo Financeiro)
    /// </summary>
    /// <response code="200">Modal de Conta</response>
    /// <response code="500">Ocorre um erro interno, você pode chamar o suporte para auxiliá-lo.</response>
    [AcceptVerbs("POST")]
    [Route("SelRegistroContaCredito")]
    [ProducesResponseType(200, Type = typeof(SelRegistro))]
    [ProducesResponseType(500, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<SelRegistro> SelRegistroContaCredito(CTBContaModulo pFiltro)
    {
      try
      {
        // The account search is filled by execute() before it leaves the method, so the client
        // gets the result rows and not an empty search definition. Returning the SelRegistro
        // directly relies on the implicit conversion to ActionResult<SelRegistro>, which sends it
        // as a 200 the same way Ok would. The literal "CONTA" is passed to the module exactly as
        // written.
        SelRegistro componente = moduloConta.SelRegistroContaTransitoriaFilial(pFiltro, "CONTA");
        componente.execute();
        return componente;
      }
      catch (Exception ex)
      {
        ObjectResult msg = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(ex);
        return StatusCode(msg.StatusCode ?? 500, msg.Value);
      }
    }
    #endregion
  }
}
