using System.Collections.Generic;
using MelveLin.Application.BeltaroPromo.Motor;
using MelveLin.Application.Oficina.Modulo;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.Pecas.Compartilhado;
using MelveLin.DTO.Requests.BeltaroPromo.Motor;
using MelveLin.DTO.Results.BeltaroPromo.Motor;
using MelveLin.ExceptionManager;
using MelveLin.Pecas.Compartilhado.Modulos;
using MelveLin.Utils;
using MelveLin.Infra.Atributos;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Extensions;
using Microsoft.AspNetCore.Mvc;
using MelveLin.Utils.Model;
using MelveLin.Utils.CNPComponentes;
using System;
using Newtonsoft.Json;

namespace MelveLin.Controllers.Faturamento
{
  /// <summary>
  /// [API Legada] MV2000.MSM.FRM_FormaPag
  /// </summary>
  [Route("Faturamento")]
  [ApiController]
  public class FormasPagamentoController : ControllerBase
  {
    /// <summary>
    /// One FormasPagamentoModulo is created per controller instance and shared by the actions that
    /// use this field. Some actions build their own instance instead, using other constructor
    /// arguments.
    /// </summary>
    private readonly FormasPagamentoModulo formaPagamento
      = new FormasPagamentoModulo();
    private readonly BeltaroPromoMotorPagamentoModulo beltaroPromoMotorPagamento
      = new BeltaroPromoMotorPagamentoModulo();
    private readonly EscolheAdiantamentosModulo escolheAdiantamentos
      = new EscolheAdiantamentosModulo();


    /// <summary>
    /// Retorna a lista de formas de pagamento da condição de pagamento completa.
    /// </summary>
    /// <param name="atendimento">Model com os dados de identificação do atendimento.</param>
    /// <returns>Informações de pagamento a lista no formato Json.</returns>
    [HttpPost]
    [Route("ListaPagamentos")]
    [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(InformacoesPagamentoPecPecaBalcaoModel))]
    [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
    [MethodGroup("Catalogo.E-Commerce.E-CommercePremium")]
    public ActionResult<InformacoesPagamentoPecPecaBalcaoModel> ListaCondicoesPagamentoSelecionadas(
      DadosIdentificacaoAtendimentoModel atendimento)
    {
      try
      {
        return Ok(formaPagamento.ListaPagamentos(atendimento));
      }
      catch (Exception e)
      {
        // ExceptionManager turns the exception into an ObjectResult. When it carries no status
        // code, the fallback is 500. The same pattern repeats in every action below, so changing
        // the error contract means changing ExceptionManager and not each catch block.
        ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
        // Only the status code and value of the mapped result are reused. Headers or other fields
        // that RetornaMensagemDeErro may set on the ObjectResult are not copied.
        return StatusCode(erro.StatusCode ?? 500, erro.Value);
      }
    }

    /// <summary>
    /// Retorna o valor alterado de acordo com a condição escolhida ou aberta do cliete e comparando o total de itens.
    /// </summary>
    /// <param name="valorAlterado">Valor alterado que o usuário colocou no input.</param>
    /// <param name="diferenca">Diferença entre o total de itens e o valor restante.</param>
    /// <param name="percentual">Se o percentual é escolhido como padrão.</param>
    /// <returns>Novo valor a pagar no formato string.</returns>
    [Obsolete("Substituir pelo end-point CondicoesPagamento/ValorPagamento/AlteraValores")]
    [HttpGet("CondicoesPagamento/ValorPagamento/MudaValores/{valorAlterado}/{diferenca}")]
    [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
    [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
    public ActionResult<string> AlteraValores(decimal valorAlterado, decimal diferenca, bool percentual = true)
    {
      try
      {
        // A new ValorPagamentoModulo is created for each call, so no state from this calculation
        // is kept between requests.
        ValorPagamentoModulo alteraValor = new ValorPagamentoModulo();
        // When the query string leaves out percentual, it defaults to true, as set by the
        // parameter default.
        return Ok(alteraValor.RetornaValorAlterado(valorAlterado, diferenca, percentual));
      }
      catch (Exception e)
      {
        ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
        return StatusCode(erro.StatusCode ?? 500, erro.Value);
      }
    }

    /// <summary>
    /// Retorna o valor alterado de acordo com a condição escolhida ou aberta do cliete e comparando o total de itens.
    /// </summary>
    /// <param name="request">Dados do modelo da requisição do BeltaroPromo Motor Pagamento.</param>
    /// <returns>Novo valor a pagar no formato string.</returns>
    [HttpPost("CondicoesPagamento/ValorPagamento/AlteraValores")]
    [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(BeltaroPromoMotorPagamentoResult))]
    [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
    [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<BeltaroPromoMotorPagamentoResult> AlteraValoresBeltaroPromo(BeltaroPromoMotorPagamentoRequest request)
    {
      try
      {
        ValorPagamentoModulo alteraValor = new ValorPagamentoModulo();
        BeltaroPromoMotorPagamentoResult resultValorAlterado = alteraValor.RetornaValorAlterado(request);

        // This runs after RetornaValorAlterado and gets the same result object, so it works on the
        // recalculated amount and not on the raw request. Running it first or with a new result
        // would lose that link.
        beltaroPromoMotorPagamento.AlteraValoresBeltaroPromo(request, resultValorAlterado);

        // The object sent back is the one already passed to AlteraValoresBeltaroPromo, so anything
        // that step sets on it is part of the response.
        return Ok(resultValorAlterado);
      }
      catch (Exception e)
      {
        ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
        return StatusCode(erro.StatusCode ?? 500, erro.Value);
      }
    }

    /// <summary>
    /// Método utilizado para alterar e calcular os empos e os valores dos dias na condição do cliente.
    /// </summary>
    /// <param name="dataPagamento">Data que o usuário digitou ou escolheu na condição de pagamento.</param>
    /// <param name="numeroDias">Número de dias que o usuário digitou ou escolheu na condição de pagamento.</param>
    /// <returns>Retorna as informações dos campos do prazo médio e valor por dia no formato object.</returns>
    [HttpGet("CondicoesPagamento/ValorPagamento/AlteraNumeroDiasOuData")]
    [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(object))]
    [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
    [ProducesResponseType(StatusCodes.Status503ServiceUnavailable, Type = typeof(string))]
    public ActionResult<object> AlteraValorDias(DateTime? dataPagamento, int? numeroDias)
    {
      try
      {
        ValorPagamentoModulo numeroDiasAuto = new ValorPagamentoModulo();
        // Both arguments are nullable and are passed on unchanged. Working out days from a date,
        // or a date from days, is decided inside the module according to which one is set.
        return Ok(numeroDiasAuto.RetornaNumeroDiasDeAcordoComAData(dataPagamento, numeroDias));
      }
      catch (Exception e)
      {
        ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
        return StatusCode(erro.StatusCode ?? 500, erro.Value);
      }
    }

    /// <summary>
    /// Botão Ok (Tela de condicões de pagamento da venda peça), o qual grava todos os dados digitados/selecionados pelo usuário.
    /// </summary>
    /// <param name="model">Camposad dos objeto de entrada model.</param>
    /// <returns>Sucesso ao gravar as informações da condição de pagamento da venda peça.</returns>
    [HttpPost]
    [Route("CondicoesPagamento/BotaoOkCondicoesPagamento")]
    [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
    [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
    public ActionResult<string> BotaoOkCondicoesPagamento(DadosConfirmarPagamentosModel model)
    {
      try
      {
        // The save is done entirely by the module. The fixed success text is sent only when
        // nothing is thrown.
        formaPagamento.SalvarInformacoesCondicaoPagamento(model);
        return Ok("Dados salvos com sucesso!");
      }
      catch (Exception e)
      {
        ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
        return StatusCode(erro.StatusCode ?? 500, erro.Value);
      }
    }

    /// <summary>
    /// Botão Voltar, Próximo e Avançar na tela de condição de pagamento e descontos da venda peça. O método traz para a tela anterior ou próxima.
    /// </summary>
    /// <param name="model">Modelo no formato valorPagamentoModel, das informações atuais das condições.</param>
    /// <param name="condicao">Tipo da condicão do valor que está sendo avançado para a próxima janela.</param>
    /// <returns>Tela de condições de pagamentos e descontos da venda peça com as informações de acordo com a opção clicada no menu vertical do lado esquerdo.</returns>
    [HttpPost]
    [Route("CondicoesPagamento/ValidacoesBotoes/{condicao}")]
    [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(ValidacaoInputsValorPagamentoModel))]
    [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
    public ActionResult<ValidacaoInputsValorPagamentoModel> ValidacoesBotoesCondicaoPagamento(ValorPagamentoModel model, int condicao)
    {
      try
      {
        ValorPagamentoModulo valorPagamaentoModulo = new ValorPagamentoModulo();
        // The condicao route value tells ValidacaoBotoes which step of the screen is being moved
        // to.
        return Ok(valorPagamaentoModulo.ValidacaoBotoes(model, condicao));
      }
      catch (Exception e)
      {
        ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
        return StatusCode(erro.StatusCode ?? 500, erro.Value);
      }
    }

    /// <summary>
    /// Retorna as informações da condição de pagamento da venda peça (petição o FRM_FORMA_PAGAMENTO).
    /// </summary>
    /// <param name="model">Dados de entrada para gerar a condição de pagamento da venda peça (informar o resultado do método inicializarValoresCondicao).</param>
    /// <returns>FormasPagamentoModel com todos os dados necessários para montar a tela de pagamento da venda peça.</returns>
    [HttpPost]
    [Route("CondicoesPagamento/Lista")]
    [MelveLin.Utils.MethodGroup("Catalogo.E-Commerce.E-CommercePremium")]
    [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(FormasPagamentoModel))]
    [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
    public ActionResult<FormasPagamentoModel> ListaCondicoesPagamento(DadosCondicoesPagamentoModel model)
    {
      try
      {
        // This action needs a FormasPagamentoModulo that is given a ProcessaFechamentoOsModulo, so
        // the default instance in the shared field is not used here.
        FormasPagamentoModulo formaPagamentoModulo = new FormasPagamentoModulo(new ProcessaFechamentoOsModulo());
        // The second argument is passed as null, and the Oficina helpers are built with null
        // dependencies. ListaCondicoesPagamento has to accept those nulls for this endpoint to
        // work.
        return Ok(formaPagamentoModulo.ListaCondicoesPagamento(model, null, new FuncoesGeraisOficinaApplicationModulo(null), new OfiOrcamentoServico(null)));
      }
      catch (Exception e)
      {
        ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
        return StatusCode(erro.StatusCode ?? 500, erro.Value);
      }
    }
    /// <summary>
    /// Retorna os dados dos orçamentos que o cliente possui em aberto.
    /// </summary>
    /// <param name="model">Dados de entrada para gerar a busca do orçamento do cliente.</param>
    /// <returns>Modelo com os dados dos orçamentos.</returns>
    [HttpPost]
    [Route("CondicoesPagamento/Orcamentos")]
    [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(List<RetornoOrcamentoModel>))]
    [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
    public ActionResult<List<RetornoOrcamentoModel>> ListaOrcamento(DadosCondicoesPagamentoModel model)
    {
      try
      {
        // The orçamento service is built with a null dependency just for this call, while the
        // shared formaPagamento instance is reused.
        List<RetornoOrcamentoModel> resultado = formaPagamento.RetornaDadosOrcamentoCondicoesPagamento(
            model,
            new OfiOrcamentoServico(null));
        return Ok(resultado);
      }
      catch (Exception e)
      {
        ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
        return StatusCode(erro.StatusCode ?? 500, erro.Value);
      }
      }
      /// <summary>
      /// Gravar as informações na tabela FAT_OUT primeiro e depois do botão OK.
      /// </summary>
      /// <returns>Retorna uma window com a pergunta se o usuário deseja utilizar o adiantamento do cliente no faturamento atual.</returns>
      [AcceptVerbs("POST")]
      [Route("CondicoesPagamento/ClientePossuiAdiantamentosAberto")]
      [ProducesResponseType(StatusCodes.Status200OK)]
      [ProducesResponseType(StatusCodes.Status208AlreadyReported, Type = typeof(BeltaroDialogConfirmationModel))]
      [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<BeltaroDialogConfirmationModel> ClientePossuiAdiantamentosAberto(FatAdiantamentoAbertoClienteModel model)
    {
      try
      {
        FormasPagamentoModulo formaPagamentoModulo = new FormasPagamentoModulo();
        // Nothing is returned from this call. The outcome reaches the client only by success,
        // which gives an empty 200, or by an exception mapped in the catch block. The declared 208
        // with a dialog model can only come from that mapping.
        formaPagamentoModulo.ClientePossuiAdiantamentoAberto(
                    model.Empresa,
                    model.Revenda,
                    model.Contato,
                    model.TipoTransacao,
                    model.Cliente);

        // An empty 200 means the check finished without raising anything.
        return Ok();
      }
      catch (Exception e)
      {
        ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
        return StatusCode(erro.StatusCode ?? 500, erro.Value);
      }
    }
    /// <summary>
    /// Método para ser executado apenas quando houver uma alerta de suspensão ou quando o usuário já possuir 3
    /// formas de pagamentos já definidos, para o botão da opção escolher condição de pagamento ou limpar a tabela FAT_CONDICAO_PAG.
    /// </summary>
    /// <param name="model">Model com as informações da condição e depois dessa informação, executar um recartiva try-catch com o bloco de código do método Listar_Condicao_Pagamento_Grid.</param>
    /// <returns>Tela de condição de pagamento da venda peça, porém agora sem a possibilidade do usuário ir para a condição de pagamento da venda balcão.</returns>
    [HttpPost]
    [Route("CondicoesPagamento/RemoverCondicaoPagamento")]
    [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
    [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
    public ActionResult<string> RemoverCondicaoPagamento(DadosRemocaoCondicaoModel model, int? fonte = null, char? tipoComercializacao = null)
    {
      try
      {
        // The condition is removed from the billing module first and only then from the
        // BeltaroPromo motor. If RemoverCondicao throws, RemovePagamento never runs. If
        // RemovePagamento throws after it, the first removal has already been done and the client
        // still gets an error status.
        formaPagamento.RemoverCondicao(model, fonte, tipoComercializacao);
        // Only the model is passed here. The fonte and tipoComercializacao filters used by
        // RemoverCondicao do not reach the motor removal.
        beltaroPromoMotorPagamento.RemovePagamento(model);


        // The confirmation text is fixed and does not depend on how many rows were removed.
        return Ok(string.Format("{0} excluído(s) com sucesso!", "Condição de Pagamento"));
      }
      catch (Exception e)
      {
        ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
        return StatusCode(erro.StatusCode ?? 500, erro.Value);
      }
    }

    /// <summary>
    /// Metodo que relaciona as condições de pagamentos(FAT_CONDICAO_PAG).
    /// </summary>
    /// <returns>Retorna tela de condições de pagamento dependendo do botão clicado, podendo ser botão "Menu Lateral" ou botão "Continuar". Caso clicar em "Continuar" na tela de condições de pagamentos da peça e não tiver nenhuma condição de pagamento no grid, cai em uma validação.</returns>
    [HttpPost]
    [MethodGroup("Catalogo.E-Commerce.E-CommercePremium")]
    [Route("CondicoesPagamento/SelecionaCondicaoPagamento")]
    [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
    [ProducesResponseType(StatusCodes.Status208AlreadyReported, Type = typeof(BeltaroDialogConfirmationModel))]
    [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
    [ProducesResponseType(StatusCodes.Status204NoContent)]
    public ActionResult<string> SelecionaCondicaoPagamento(ValorPagamentoRequest item)
    {
      try
      {
        // Validation and insertion happen in this one call. The success text is sent only when it
        // returns normally, and any dialog or precondition answer comes back through the exception
        // path.
        formaPagamento.ValidacaoCondicaoPagamento(item);
        return Ok(string.Format("{0} inserido(a) com sucesso!", "Condição de Pagamento"));
      }
      catch (Exception e)
      {
        ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
        return StatusCode(erro.StatusCode ?? 500, erro.Value);
      }
    }

    /// <summary>
    /// Método para inserir adiantamentos selecionados via requisição.
    /// </summary>
    /// <param name="item">Model com os itens.</param>
    /// <returns>Se a condição de pagamento foi válida inserida com sucesso.</returns>
    [HttpPost("CondicoesPagamento/SelecionaCondicaoAdiantamento")]
    [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
    [ProducesResponseType(StatusCodes.Status208AlreadyReported, Type = typeof(BeltaroDialogConfirmationModel))]
    [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
    public ActionResult<string> SelecionaCondicaoAdiantamento(AdiantamentoSelecionadoRequest item)
    {
      try
      {
        // The selected advances are inserted by this call. If it throws, the success message is
        // skipped and the mapped error status is returned instead.
        formaPagamento.SelecionarFormaPagamentoAdiantamento(item);
        return Ok(string.Format("{0} inserido(a) com sucesso!", "Condição de Pagamento"));
      }
      catch (Exception e)
      {
        ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
        return StatusCode(erro.StatusCode ?? 500, erro.Value);
      }
    }

    /// <summary>
    /// Método para verificar a data de vencimento do chque e enviar uma solicitação.
    /// </summary>
    /// <param name="item">Item solicitação com informações do cheque.</param>
    /// <param name="condicao">Condição a ser escolhida (foureiro, etc).</param>
    /// <param name="cliente">Código de usuário do cliente logado.</param>
    /// <returns>Se tudo certo retorna uma string sucesso.</returns>
    [HttpPost]
    [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(string))]
    [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
    [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
    [Route("SolicitaAutorizacaoCondicaoPagamento/{condicao}/{cliente}")]
    public ActionResult<string> SolicitaAutorizacaoCondicaoPagamento(SolicitaAutorizacaoModel item, int condicao, int cliente)
    {
      try
      {
        // The string returned by SolicitaAutorizacao is sent to the client as the 200 body without
        // any change.
        return Ok(formaPagamento.SolicitaAutorizacao(item, condicao, cliente));
      }
      catch (Exception e)
      {
        ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
        return StatusCode(erro.StatusCode ?? 500, erro.Value);
      }
    }

    /// <summary>
    /// Método que vai trazer as informações para a comproar o lançamento de adiantamentos.
    /// </summary>
    /// <param name="item">Item com informações coletadas do header.</param>
    /// <returns>AdiantamentoResponse.</returns>
    [HttpPost]
    [Route("CondicoesPagamento/ListaAdiantamento")]
    [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(AdiantamentoResponse))]
    [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
    public ActionResult<AdiantamentoResponse> ListaAdiantamentos(ValorPagamentoRequest item)
    {
      try
      {
        // The shared escolheAdiantamentos instance is used here and by the two list actions below.
        return Ok(escolheAdiantamentos.ObterListaAdiantamentos(item));
      }
      catch (Exception e)
      {
        ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
        return StatusCode(erro.StatusCode ?? 500, erro.Value);
      }
    }

    /// <summary>
    /// Método que vai trazer as informações paginadas para a comprovar o lançamento de adiantamentos.
    /// </summary>
    [HttpPost]
    [Route("CondicoesPagamento/ListaAdiantamentoPaginada")]
    [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(SQLPaginacaoResultado<AdiantamentoModel>))]
    [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<SQLPaginacaoResultado<AdiantamentoModel>> ListaAdiantamentosPaginada(
      SQLPaginacaoRequest<SQLPaginacaoFiltroModel, ValorPagamentoRequest> item)
    {
      try
      {
        return Ok(escolheAdiantamentos.ObterListaAdiantamentosPaginada(item));
      }
      catch (Exception e)
      {
        ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
        return StatusCode(erro.StatusCode ?? 500, erro.Value);
      }
    }

    /// <summary>
    /// Método que vai trazer as informações de ListaAdiantamentos e parametros importantes para ser usado no client.
    /// </summary>
    /// <param name="item">Item com informações coletadas do header.</param>
    /// <returns>AdiantamentoResponseParametro.</returns>
    [HttpPost]
    [Route("CondicoesPagamento/ListaAdiantamentoParametro")]
    [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(AdiantamentoResponseParametro))]
    [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<AdiantamentoResponseParametro> ListaAdiantamentosParametros(ValorPagamentoRequest item)
    {
      try
      {
        return Ok(escolheAdiantamentos.ObterListaAdiantamentoParametros(item));
      }
      catch (Exception e)
      {
        ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
        return StatusCode(erro.StatusCode ?? 500, erro.Value);
      }
    }
    /// <summary>
    /// Método para retornar o cliente de NF da Fatura referente a TipoTransacao.
    /// </summary>
    /// <param name="empresa">Empresa.</param>
    /// <param name="revenda">Revenda.</param>
    /// <param name="contato">Usuario.</param>
    /// <returns>Cliente.</returns>
    [AcceptVerbs("GET")]
    [Route("CondicoesPagamento/RetornarClienteNF/{empresa}/{revenda}/{contato}")]
    [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(int))]
    [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
    [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
    public ActionResult<int> RetornarClienteNF(int empresa,int revenda,long contato)
    {
      try
      {
        // The customer number is returned with 200. The declared 412 can only come from the
        // exception mapping.
        return Ok(formaPagamento.RetornarClienteNF(empresa, revenda, contato));
      }
      catch (Exception e)
      {
        ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
        return StatusCode(erro.StatusCode ?? 500, erro.Value);
      }
    }
    /// <summary>
    /// Método que faz a seleção da linha de obs e utilização de credito na tabela CNP_REGISTRO.
    /// </summary>
    /// <param name="empresa">Empresa.</param>
    /// <param name="revenda">Revenda.</param>
    /// <param name="contato">Contato.</param>
    /// <returns>SelRegistro.</returns>
    [AcceptVerbs("GET")]
    [Route("CondicoesPagamento/SelRegistroClientes/{empresa}/{revenda}/{contato}")]
    [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(SelRegistro))]
    [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<SelRegistro> SelRegistroClientes(int empresa, int revenda, long contato)
    {
      try
      {
        // The SelRegistro is returned directly, so the implicit ActionResult conversion yields a
        // 200 with that object. A null result would be serialised as-is and would not become a
        // 404.
        return formaPagamento.SelRegistroClientes(empresa, revenda, contato);
      }
      catch (Exception e)
      {
        ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
        return StatusCode(erro.StatusCode ?? 500, erro.Value);
      }
    }
    /// <summary>
    /// Método para atualizar o cliente de NF da Fatura.
    /// </summary>
    /// <param name="model">AlterarClienteNfModel.</param>
    /// <returns>Retorna se atualizou ou não.</returns>
    [AcceptVerbs("POST")]
    [Route("CondicoesPagamento/AtualizaClienteNF")]
    [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(bool))]
    [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<bool> AtualizaClienteNF(AlterarClienteNfModel model)
    {
      try
      {
        // The boolean from the module is returned as-is. A false result is still a 200.
        return Ok(formaPagamento.AtualizaClienteNF(model));
      }
      catch (Exception e)
      {
        ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
        return StatusCode(erro.StatusCode ?? 500, erro.Value);
      }
    }

    /// <summary>
    /// Retorna a Lista de formas de pagamento para Oficina
    /// </summary>
    /// <param name="Empresa">Empresa do atendimento</param>
    /// <param name="Revenda">Revenda do atendimento</param>
    /// <param name="Contato">Contato do atendimento</param>
    /// <returns>Lista de Formas de pagamento para atendimento de oficina</returns>
    [HttpGet]
    [Route("CondicoesPagamento/ObterLista/Oficina/{Empresa}/{Revenda}/{Contato}")]
    [ProducesResponseType(StatusCodes.Status200OK, Type = typeof(List<BuscaFormaPagamentoDisponivelModel>))]
    [ProducesResponseType(StatusCodes.Status500InternalServerError, Type = typeof(BeltaroExceptionModel))]
    public ActionResult<List<BuscaFormaPagamentoDisponivelModel>> ObterListaCondicoesPagamentoOficina(int Empresa, int Revenda, long Contato)
    {
      try
      {
        // A new FuncoesGeraisOficinaApplicationModulo is built for each request, and it is not the
        // instance used by ListaCondicoesPagamento.
        List<BuscaFormaPagamentoDisponivelModel> result = new FuncoesGeraisOficinaApplicationModulo()
          .ObterFormasPagamentoDisponiveis(Empresa, Revenda, Contato);

        // The request is logged only after the list is built, with the route keys in a readable
        // form and the serialised result as the response.
        CNPUtils.GravaLogRequest(
          Request.GetDisplayUrl(),
          $"Empresa: {Empresa} / Revenda: {Revenda} / Contato: {Contato}",
          JsonConvert.SerializeObject(result),
          "",
          "log",
          false);

        return Ok(result);
      }
      catch (Exception e)
      {
        ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);

        // On failure the log entry gets a null request text and the exception message in place of
        // a response. It is written before the error status is returned.
        CNPUtils.GravaLogRequest(
        Request.GetDisplayUrl(),
        null,
        e.Message,
        "",
        "log",
        false);

        return StatusCode(erro.StatusCode ?? 500, erro.Value);
      }
    }

    /// <summary>
    /// Método para consultar se a condição de pagamento possui dependências.
    /// </summary>
    /// <param name="item">Condição de pagamento.</param>
    /// <returns>Se possui dependências.</returns>
    [HttpPost]
    [Route("CondicoesPagamento/ConsultaDepsCondicaoPagamento")]
    [ProducesResponseType(StatusCodes.Status200OK)]
    [ProducesResponseType(StatusCodes.Status208AlreadyReported, Type = typeof(BeltaroDialogConfirmationModel))]
    [ProducesResponseType(StatusCodes.Status412PreconditionFailed, Type = typeof(string))]
    [ProducesResponseType(StatusCodes.Status204NoContent)]
    [MethodGroup("Catalogo.E-Commerce.E-CommercePremium")]
    public ActionResult<BeltaroDialogConfirmationModel> ConsultaDepsCondicaoPagamento(ValorPagamentoRequest item)
    {
      try
      {
        // A string result is returned with 200, even though the declared ActionResult type is a
        // dialog model. Dialog and precondition answers only come from the catch block.
        string resultado = formaPagamento.ConsultaDepsCondicaoPagamento(item);
        return Ok(resultado);
      }
      catch (Exception e)
      {
        ObjectResult erro = ExceptionManager.ExceptionManager.RetornaMensagemDeErro(e);
        return StatusCode(erro.StatusCode ?? 500, erro.Value);
      }
    }

    /// <summary>
    /// Método para verificar se a condição de pagamento possui o prazo de dias comsiderado atual.
    /// </summary>
    /// <param name="item">ValorPagamentoRequest.</param>
    /// <returns>Mensagem de erro caso tenha.</returns>
    [HttpPostBeltaro("CondicoesPagamento/CheckDiasMinimosCondicaoPagamento", new int[] { 412 })]
    public ActionResult<string> CheckDiasMinimosCondicaoPagamento(ValorPagamentoRequest item)
    {
      // Unlike every other action here, this call has no try/catch, so any exception leaves the
      // action unhandled instead of passing through ExceptionManager. The 412 status is declared
      // in the HttpPostBeltaro attribute rather than by a ProducesResponseType list, so the
      // message it returns reaches the client as-is.
      return Ok(formaPagamento.CheckDiasMinimosCondicaoPagamento(item));
    }
  }
}
