/*
 * Serves the item screen of an incoming invoice. It prepares the screen state for adding or
 * editing an item, validates and saves the item, deletes it, and recalculates tax amounts as the
 * user leaves each input. The Prepara methods read the invoice header and parameters into
 * VariaveisDinamicas, which later requests send back, so flags set there (Devolucao, QdeInicial,
 * ControleRecebimentoCompra) steer validation. Insert and change both run VerificaInformacaoSalvar
 * first, then update the per-revenda stock record, write the item row, and recheck header
 * quantities and freight over all items. Confirmations work by throwing an exception that carries
 * a yes/no dialog and waiting for the request to return with the answer.
 */
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Fabrica.Drabetix.Modulo;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Infra.Utils;
using MelveLin.Pecas.Modulos;
using System;
using System.Collections.Generic;
using System.Linq;
using MelveLin.Utils.FENLEMEXComponentes;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Geral;
using MelveLin.Utils.Extensions;

namespace MelveLin.Application.Faturamento.Modulo
{
  /// <summary>
  /// Each method creates the modules it needs, so an instance keeps no state between calls; raw SQL
  /// goes through the inherited DbContext.
  /// </summary>
  public class FatApplicationMovimentoItemModulo : BaseModulo
  {
    #region PreparaInserirItemNotaEntrada
    /// <summary>
    /// Builds the state for adding an item to an existing incoming invoice: reads the header,
    /// checks the user may edit its items, copies header values into VariaveisDinamicas, sets
    /// screen flags and returns an item pre-filled with the header key and the next order number.
    /// Throws when the header is missing or has no supplier.
    /// </summary>
    public PreparaAlterarInserirItemNotaEntradaResult PreparaInserirItemNotaEntrada(PreparaAlterarInserirItemNotaEntradaRequest request)
    {
      PreparaAlterarInserirItemNotaEntradaResult result = new PreparaAlterarInserirItemNotaEntradaResult();
      FuncoesGerais funcoesGerais = new FuncoesGerais();
      PecParametroModel pecParametro = new PecParametroModulo().ObterRegistroPecParametro(request.Empresa, request.Revenda);
      GerRevendaModulo gerRevenda = new GerRevendaModulo(request.Empresa, request.Revenda);
      result.VariaveisDinamicas = new VariaveisDinamicasItemNota();
      result.ControleTela = new VariaveisControleTelaItemNota();
      FatMovimentoCapaDadosModel moviCapa = new FatMovimentoCapaModulo().ObterRegistroFatMovimentoCapa(request);
      if (moviCapa == null)
        throw new BeltaroException("Nenhuma nota de entrada encontrada!");
      FatTipoTransacaoModel transacao = new FatTipoTransacaoModulo().ObterRegistroFatTipoTransacao(moviCapa.TipoTransacao);
      if (!moviCapa.Cliente.HasValue)
        throw new BeltaroException("Necessário informar fornecedor.");
      // PermiteAlterar returns true or throws, so its result is ignored; the throw stops
      // preparation when neither the user permission nor the supplier's flag allows editing.
      this.PermiteAlterar(request.Usuario, moviCapa.Cliente.Value);
      result.VariaveisDinamicas.CodCliente = moviCapa.Cliente;
      result.VariaveisDinamicas.Transacao = moviCapa.TipoTransacao;
      // The supplier's UF is taken first; a missing client code is looked up as 0.
      result.VariaveisDinamicas.UFFornecedor = new FatClienteModulo().RetornaUF(moviCapa.Cliente.GetValueOrDefault(0));
      // When the revenda uses the partilha increment parameter and the header's presence indicator
      // returns 1, the revenda's own UF replaces the supplier's, and the tax-code and CFOP lists
      // are later filtered by it.
      if (gerRevenda.ObtemUsarPerACrescimoPartilha(request.Empresa, request.Revenda) == 'S' && new FatDadoAdicionalModulo().RetornaIndicadorPresencaOrigem(moviCapa.Empresa, moviCapa.Revenda, moviCapa.Contato, 'P') == 1)
      {
        result.VariaveisDinamicas.UFFornecedor = gerRevenda.ObterUF(moviCapa.Empresa, moviCapa.Revenda);
      }
      // Stores whether the user holds function permission 268; ObterInputVisiveisItemNota uses
      // this flag to show the tax-code input and preset CodTributacao.
      result.VariaveisDinamicas.PedeCodTributacao = funcoesGerais.PermissaoFuncao(request.Usuario, 268);
      result.VariaveisDinamicas.Fonte = moviCapa.Fonte;
      result.VariaveisDinamicas.UsarIntegracaoWMS = gerRevenda.ObtemIntegracaoWMS(request.Empresa, request.Revenda) == 'S';
      result.VariaveisDinamicas.ValPesoLiquidoTotal = moviCapa.ValPesoLiquido;
      result.VariaveisDinamicas.ValAfrmmTotal = moviCapa.ValAfrmm;
      result.VariaveisDinamicas.TaxaSiscomexTotal = moviCapa.ValTxsiscomex;
      result.VariaveisDinamicas.ValDespAduaneiraTotal = moviCapa.ValDespAduaneira;
      // Echoed back so later save and field-exit requests carry the same freight choice.
      result.VariaveisDinamicas.CkbUsarEsteVlrFrete = request.CkbUsarEsteVlrFrete;

      if (request.CkbUsarBasePisCofinsInformada == 'S')
      {
        result.ControleTela.GbxPisCofinsEnabled = false;
      }

      // -1 marks that no tax code was chosen; ObterInputVisiveisItemNota checks for -1 before
      // presetting the field and before locking XML-imported items.
      result.VariaveisDinamicas.CodTributacao = -1;

      // Only a header with an industrialization type copies that type and the note total;
      // ObterInputVisiveisItemNota then prefills the item total when that total is above zero.
      if (moviCapa.TipoIndustrializacao.HasValue)
      {
        result.VariaveisDinamicas.TipoIndustrializacao = moviCapa.TipoIndustrializacao;
        result.VariaveisDinamicas.VlrTotal = moviCapa.TotNotaFiscal;
      }

      if (moviCapa.CalcularIpi == 'S')
      {
        result.VariaveisDinamicas.CalcIpi = true;
      }

      result.VariaveisDinamicas.Serie = moviCapa.SerieNotaFiscal;
      result.VariaveisDinamicas.Contador = moviCapa.Contador;
      result.VariaveisDinamicas.NotaFiscal = moviCapa.NumeroNotaFiscal;
      result.VariaveisDinamicas.Contato = moviCapa.Contato;

      if (moviCapa.Cancelar == 'E' || !request.ImprimirNota)
      {
        result.ControleTela.DropDownSomaIcmsretTotalNotaVisible = true;
      }

      if (moviCapa.SomarIiTotalNf == 'S')
      {
        result.ControleTela.ImpostoImportacaoVisible = true;
      }

      // The per-item freight field is shown unless the header freight is used as typed; the same
      // flag decides whether saves compare summed item freight against the header.
      if (request.CkbUsarEsteVlrFrete != 'S')
      {
        result.ControleTela.ValFreteVisible = true;
      }


      // Purchase-receipt control applies only when the parameter is on and the transaction subtype
      // is not 'D'; with it set, VerificaInformacaoSalvar refuses items without a pedido.
      if (pecParametro.ControleRecebimentoCompra == 'S' && transacao.SubtipoTransacao != 'D')
      {
        result.VariaveisDinamicas.ControleRecebimentoCompra = 'S';
      }

      // The pre-created item carries the header key so the later insert targets this invoice.
      result.ItemPreCriado = new FatMovimentoItemEntradaModel();
      result.ItemPreCriado.Empresa = moviCapa.Empresa;
      result.ItemPreCriado.Revenda = moviCapa.Revenda;
      result.ItemPreCriado.NumeroNotaFiscal = moviCapa.NumeroNotaFiscal;
      result.ItemPreCriado.SerieNotaFiscal = moviCapa.SerieNotaFiscal;
      result.ItemPreCriado.TipoTransacao = moviCapa.TipoTransacao;
      result.ItemPreCriado.Contador = moviCapa.Contador;
      // Order number for the new line, obtained from FatMovimentoItemModulo for this header key.
      result.ItemPreCriado.Ordem = new FatMovimentoItemModulo().RetornaBrirazoOrdem(moviCapa.Empresa, moviCapa.Revenda, moviCapa.NumeroNotaFiscal, moviCapa.SerieNotaFiscal, moviCapa.TipoTransacao, moviCapa.Contador);
      result.ItemPreCriado.Pedido = "";
      result.ItemPreCriado.Calculado = 'N';
      result.ItemPreCriado.Conferencia = request.CkbConferencia ?? 'N';
      result.ItemPreCriado.OrdemTransacao = 0;
      // "SEM GTIN" is the text VerificaInformacaoSalvar accepts in place of a numeric EAN code.
      result.ItemPreCriado.CodEanGtin = "SEM GTIN";
      result.ItemPreCriado.CodEanribGtin = "SEM GTIN";
      // The empty Pedido set above is always overwritten here: "S" when the header sums retained
      // ICMS, otherwise null.
      if (moviCapa.SomaIcmsRetido == 'S')
      {
        result.ItemPreCriado.Pedido = "S";
      }
      else
      {
        result.ItemPreCriado.Pedido = null;
      }

      return result;
  }
    #endregion
    #region PreparaAlterarItemNotaEntrada
    /// <summary>
    /// Builds the same screen state as PreparaInserirItemNotaEntrada for an existing item picked by
    /// the request's Ordem, and returns that stored item as ItemPreCriado. Also sets QdeInicial,
    /// the Devolucao flag and the custo-medio and adjustment checkboxes, which
    /// AlterarItemNotaEntrada and VerificaInformacaoSalvar read later.
    /// </summary>
    public PreparaAlterarInserirItemNotaEntradaResult PreparaAlterarItemNotaEntrada(PreparaAlterarInserirItemNotaEntradaRequest request)
    {
      PreparaAlterarInserirItemNotaEntradaResult result = new PreparaAlterarInserirItemNotaEntradaResult();
      FuncoesGerais funcoesGerais = new FuncoesGerais();
      PecParametroModel pParametro = new PecParametroModulo().ObterRegistroPecParametro(request.Empresa, request.Revenda);
      GerRevendaModulo gerRevenda = new GerRevendaModulo(request.Empresa, request.Revenda);
      result.VariaveisDinamicas = new VariaveisDinamicasItemNota();
      result.ControleTela = new VariaveisControleTelaItemNota();

      FatMovimentoCapaDadosModel moviCapa = new FatMovimentoCapaModulo().ObterRegistroFatMovimentoCapa(request);
      if (moviCapa == null)
        throw new BeltaroException("Nenhuma nota de entrada encontrada!");
      // Ordem is required here because it picks the single line to edit.
      if (!request.Ordem.HasValue)
        throw new BeltaroException("Alimente o campo Ordem!");

      var moviItem = new FatMovimentoItemModulo().ConsultaItemNota(new FatMovimentoItemBaseModel()
      {
        Empresa = request.Empresa,
        Revenda = request.Revenda,
        NumeroNotaFiscal = request.NumeroNotaFiscal,
        SerieNotaFiscal = request.SerieNotaFiscal,
        Contador = request.Contador,
        TipoTransacao = request.TipoTransacao,
        Ordem = request.Ordem ?? 0
      });
      if (moviItem == null)
        throw new BeltaroException("Item não encontrado!");

      var transacao = new FatTipoTransacaoModulo().ObterRegistroFatTipoTransacao(moviCapa.TipoTransacao);
      // A missing checkbox value is treated as 'N'.
      char ckbConferencia = request.CkbConferencia ?? 'N';
      this.PermiteAlterar(request.Usuario, moviCapa.Cliente.Value);
      result.VariaveisDinamicas.CalcIpi = moviCapa.CalcularIpi == 'S';
      result.VariaveisDinamicas.CkbUsarEsteVlrFrete = request.CkbUsarEsteVlrFrete;
      result.VariaveisDinamicas.CodCliente = moviCapa.Cliente;
      result.VariaveisDinamicas.Transacao = moviCapa.TipoTransacao;
      result.VariaveisDinamicas.UFFornecedor = new FatClienteModulo().RetornaUF(moviCapa.Cliente.GetValueOrDefault(0));
      if (gerRevenda.ObtemUsarPerACrescimoPartilha(request.Empresa, request.Revenda) == 'S' && new FatDadoAdicionalModulo().RetornaIndicadorPresencaOrigem(moviCapa.Empresa, moviCapa.Revenda, moviCapa.Contato, 'P') == 1)
      {
        result.VariaveisDinamicas.UFFornecedor = gerRevenda.ObterUF(moviCapa.Empresa, moviCapa.Revenda);
      }
      result.VariaveisDinamicas.PedeCodTributacao = funcoesGerais.PermissaoFuncao(request.Usuario, 268);
      result.VariaveisDinamicas.Serie = moviCapa.SerieNotaFiscal;
      result.VariaveisDinamicas.Contador = moviCapa.Contador;
      result.VariaveisDinamicas.NotaFiscal = moviCapa.NumeroNotaFiscal;
      result.VariaveisDinamicas.Fonte = moviCapa.Fonte;
      result.VariaveisDinamicas.Contato = moviCapa.Contato;
      result.VariaveisDinamicas.UsarIntegracaoWMS = gerRevenda.ObtemIntegracaoWMS(request.Empresa, request.Revenda) == 'S';
      result.VariaveisDinamicas.ValPesoLiquidoTotal = moviCapa.ValPesoLiquido;
      result.VariaveisDinamicas.ValAfrmmTotal = moviCapa.ValAfrmm;
      result.VariaveisDinamicas.TaxaSiscomexTotal = moviCapa.ValTxsiscomex;
      result.VariaveisDinamicas.ValDespAduaneiraTotal = moviCapa.ValDespAduaneira;
      result.VariaveisDinamicas.CkbCustoMedio = request.CkbCustoMedio;
      result.VariaveisDinamicas.CkbAjusteEstorno = request.CkbAjusteEstorno;
      if (request.CkbUsarBasePisCofinsInformada == 'S')
      {
        result.ControleTela.GbxPisCofinsEnabled = false;
      }

      if (moviCapa.SomarIiTotalNf == 'S')
      {
        result.ControleTela.ImpostoImportacaoVisible = true;
      }

      if (request.CkbUsarEsteVlrFrete != 'S')
      {
        result.ControleTela.ValFreteVisible = true;
      }


      if (pParametro.ControleRecebimentoCompra == 'S' && transacao.SubtipoTransacao != 'D')
      {
        result.VariaveisDinamicas.ControleRecebimentoCompra = 'S';
      }

      // When the parameter demands a tax code and the stored item has none, the stock item's entry
      // tax code is offered; otherwise the item's own code, or -1 for none. Example: item with a
      // null code and parameter 'S' gives CodigoTributacaoE of the stock item; parameter 'N' gives
      // -1.
      if (pParametro.PedeCodtributacao == 'S' && moviItem.CodtributacaoItem == null)
      {
        var item = new PecItemEstoqueModulo().GetPecItemEstoque(request.Empresa, moviItem.ItemEstoque ?? 0);
        result.VariaveisDinamicas.CodTributacao = item.CodigoTributacaoE;
      }
      else
        result.VariaveisDinamicas.CodTributacao = moviItem.CodtributacaoItem ?? -1;

      if (moviCapa.Cancelar == 'E' || !request.ImprimirNota)
      {
        result.ControleTela.DropDownSomaIcmsretTotalNotaVisible = true;
      }

      // Tipo and SubtipoTransacao are chars compared with numeric codes; this pair sets Devolucao,
      // and the same test in AlterarItemNotaEntrada restores the stored average cost.
      if (transacao.Tipo == 69 && transacao.SubtipoTransacao == 68)
      {
        result.VariaveisDinamicas.Devolucao = true;
      }
      else
      {
        result.VariaveisDinamicas.Devolucao = false;
      }

      // Quantity as stored before editing; VerificaInformacaoSalvar caps the new quantity at this
      // value when Devolucao is set and rescales the partilha amounts to it.
      result.VariaveisDinamicas.QdeInicial = moviItem.Quantidade;
      // The stored item is returned as the editable item, with Conferencia replaced by the
      // checkbox value and OrdemTransacao reset to 0.
      result.ItemPreCriado = moviItem;
      result.ItemPreCriado.Conferencia = ckbConferencia;
      result.ItemPreCriado.OrdemTransacao = 0;

      return result;
    }
    #endregion
    #region InserirItemNotaEntrada
    /// <summary>
    /// Saves a new item: validates and adjusts it through VerificaInformacaoSalvar, creates or
    /// updates the per-revenda stock record with entry dates, inserts the item row, then rechecks
    /// header quantities and item freight against the header. Freight mismatches end up in
    /// MensagemToast rather than being thrown.
    /// </summary>
    public InsereAlteraItemNotaEntradaResult InserirItemNotaEntrada(InsereAlteraItemNotaEntradaRequest model)
    {
      PecItemRevendaModulo pecItemRevendaModulo = new PecItemRevendaModulo();
      PecParametroModulo pParametro = new PecParametroModulo();
      FatMovimentoItemModulo fatMoviItem = new FatMovimentoItemModulo();
      FatApplicationMovimentoCapaModulo fatMoviCapaApplication = new FatApplicationMovimentoCapaModulo(null);
      PecParametroModel pServico = pParametro.ObterRegistroPecParametro(model.Item.Empresa, model.Item.Revenda);
      // The header is read before validation; VerificaQtdes later receives it by ref together with
      // the full item list.
      FatMovimentoCapaDadosModel fatMoviCapa = new FatMovimentoCapaModulo().ObterRegistroFatMovimentoCapa(new FatMovimentoCapaBaseModel()
      {
        Empresa = model.Item.Empresa,
        Revenda = model.Item.Revenda,
        NumeroNotaFiscal = model.Item.NumeroNotaFiscal,
        SerieNotaFiscal = model.Item.SerieNotaFiscal,
        TipoTransacao = model.Item.TipoTransacao,
        Contador = model.Item.Contador
      });
      // Runs before any write, so missing fields, a refused pedido or an unconfirmed reactivation
      // abort the insert with no item saved; it may also change model.Item (pedido, quantity,
      // partilha amounts, FCI).
      InsereAlteraItemNotaEntradaResult result = this.VerificaInformacaoSalvar(ref model);
      DateTime dataBD = new FuncoesGerais().DataHoraBD();
      // 'I' means the stock record must be created, 'A' that the existing one is updated.
      char chr = 'I';
      PecItemRevendaModel itemRevenda = pecItemRevendaModulo.ObterRegistroPecItemRevenda(model.Item.Empresa, model.Item.Revenda, model.Item.ItemEstoque.Value);
      if (itemRevenda == null)
      {
        // A new per-revenda stock record starts with the first entry set to now, and takes each
        // default location part (zona, rua, estante, prateleira, numero) that the parameters
        // define.
        itemRevenda = pecItemRevendaModulo.InicializaItemRevenda(model.Item.Empresa, model.Item.Revenda, model.Item.ItemEstoque.Value);
        itemRevenda.DtaPrimEntrada = dataBD;
        if (!string.IsNullOrEmpty(pServico.LocacaoZonaDefault))
          itemRevenda.LocacaoZona = pServico.LocacaoZonaDefault;
        if (pServico.LocacaoRuaDefault.HasValue)
          itemRevenda.LocacaoRua = pServico.LocacaoRuaDefault.Value;
        if (pServico.LocacaoEstanteDefault.HasValue)
          itemRevenda.LocacaoEstante = pServico.LocacaoEstanteDefault.Value;
        if (!string.IsNullOrEmpty(pServico.LocacaoPrateleiraDefault))
          itemRevenda.LocacaoPrateleira = pServico.LocacaoPrateleiraDefault;
        if (pServico.LocacaoNumeroDefault.HasValue)
          itemRevenda.LocacaoNumero = pServico.LocacaoNumeroDefault.Value;
      }
      else
        chr = 'A';
      // A first-entry date equal to 1 January 1900 counts as never set and is replaced by the
      // DataHoraBD time.
      if (itemRevenda.DtaPrimEntrada == new DateTimeBeltaro(1, 1, 1900, 0, 0, 0).ToDateTime())
        itemRevenda.DtaPrimEntrada = dataBD;
      // Last-entry and stock-changed dates are stamped with the DataHoraBD time on every insert.
      itemRevenda.DtaUltEntrada = dataBD;
      itemRevenda.DtaEstoqueAlterado = new DateTime?(dataBD);
      if (chr == 'I')
      {
        pecItemRevendaModulo.CriaRegistroPecItemRevenda(itemRevenda, (IdentificadorBaseAtendimentoModel) null, (System.Data.IDbTransaction) null, true);
      }
      else
      {
        pecItemRevendaModulo.AlteraRegistroPecItemRevenda(itemRevenda, new PecItemRevendaBaseModel()
        {
          Empresa = model.Item.Empresa,
          Revenda = model.Item.Revenda,
          ItemEstoque = model.Item.ItemEstoque.Value
        });
      }
      // The item is written after the stock record; the list read next already includes it, so the
      // checks below cover every line of the invoice.
      fatMoviItem.CriaRegistroFatMovimentoItem(model.Item);
      List<ItemEntradaSimplificadoModel> list = fatMoviItem.ItensEntradaSimplificado(model.Item.Empresa, model.Item.Revenda, model.Item.NumeroNotaFiscal, model.Item.SerieNotaFiscal, model.Item.TipoTransacao, model.Item.Contador);
      fatMoviCapaApplication.VerificaQtdes(ref fatMoviCapa, list);
      Decimal somaFrete = 0M;
      // Both checks use the same flag: when the header freight is used as typed, summed item
      // freight is neither computed nor compared.
      if (model.VariaveisDinamicas.CkbUsarEsteVlrFrete != 'S')
        somaFrete = fatMoviCapaApplication.SomaFreteItens(list);
      if (model.VariaveisDinamicas.CkbUsarEsteVlrFrete != 'S')
      {
        // CompareValue gets 0.005 as its tolerance; a nonzero result appends
        // MostraErroTotalFrete's message to the toast instead of failing, so the item stays saved.
        if (FENLEMEXUtils.CompareValue(somaFrete, fatMoviCapa.ValFrete ?? 0M, 0.005) != 0)
        {
          string erros = "";
          fatMoviCapaApplication.MostraErroTotalFrete(somaFrete, fatMoviCapa.ValFrete ?? 0M, ref erros);
          result.MensagemToast += erros;
        }
      }
      return result;
    }
    #endregion
    #region AlterarItemNotaEntrada
    /// <summary>
    /// Changes an item by deleting its row and inserting the edited one under the same key. The
    /// stored version is read first because its quantity, total, average cost and IRRF discount
    /// feed the recalculation; the stock-record, quantity and freight steps of insert then follow.
    /// </summary>
    public InsereAlteraItemNotaEntradaResult AlterarItemNotaEntrada(InsereAlteraItemNotaEntradaRequest model)
    {
      var revenda = new GerRevendaModulo(model.Item.Empresa, model.Item.Revenda);
      PecItemRevendaModulo pecItemRevendaModulo = new PecItemRevendaModulo();
      PecParametroModulo pParametro = new PecParametroModulo();
      FatApplicationMovimentoCapaModulo fatMoviCapaApplication = new FatApplicationMovimentoCapaModulo(null);
      FatMovimentoItemModulo fatMoviItem = new FatMovimentoItemModulo();
      FatMovimentoCapaModulo fatMoviCapa = new FatMovimentoCapaModulo();
      FatMovimentoItemEntradaModel moviItemOld = fatMoviItem.ConsultaItemNota(new FatMovimentoItemBaseModel()
      {
        Empresa = model.Item.Empresa,
        Revenda = model.Item.Revenda,
        NumeroNotaFiscal = model.Item.NumeroNotaFiscal,
        SerieNotaFiscal = model.Item.SerieNotaFiscal,
        Contador = model.Item.Contador,
        TipoTransacao = model.Item.TipoTransacao,
        Ordem = model.Item.Ordem
      });
      FatMovimentoCapaBaseModel moviBaseModel = new FatMovimentoCapaBaseModel()
      {
        Empresa = model.Item.Empresa,
        Revenda = model.Item.Revenda,
        NumeroNotaFiscal = model.Item.NumeroNotaFiscal,
        SerieNotaFiscal = model.Item.SerieNotaFiscal,
        TipoTransacao = model.Item.TipoTransacao,
        Contador = model.Item.Contador
      };
      FatMovimentoCapaDadosModel moviCapa = fatMoviCapa.ObterRegistroFatMovimentoCapa(moviBaseModel);
      // Any change to quantity or total resets Calculado to 'N'.
      if (!(moviItemOld.Quantidade.Equals(model.Item.Quantidade) && moviItemOld.ValTotalNotaItem.Equals(model.Item.ValTotalNotaItem)))
        model.Item.Calculado = 'N';
      FatTipoTransacaoModel transacao = new FatTipoTransacaoModulo().ObterRegistroFatTipoTransacao(moviCapa.TipoTransacao);
      // Validation runs before the delete below, so a thrown error leaves the stored item
      // untouched.
      InsereAlteraItemNotaEntradaResult result = this.VerificaInformacaoSalvar(ref model);
      DateTime dataBD = new FuncoesGerais().DataHoraBD();
      Decimal custoUnitario;
      // Unit cost is the stored average cost over the stored quantity, scaled to the new quantity;
      // a zero stored quantity gives 0 and skips the division. Example: stored cost 100.00 for 4
      // units gives 25.00 each, and editing to 6 units yields custoMedio 150.00. Double quantities
      // are turned into decimals through their string form.
      if (MelveLin.Utils.Extensions.DoubleExtensions.IsEqual(moviItemOld.Quantidade, 0.0))
        custoUnitario = 0M;
      else
        custoUnitario = (moviItemOld.ValCustoMedio ?? 0M) / moviItemOld.Quantidade.ToString().ToDecimal();
      Decimal custoMedio = custoUnitario * model.Item.Quantidade.ToString().ToDecimal();
      // Kept before the delete because the row holding it is removed next.
      Decimal? valDescontoIrrf = moviItemOld.ValDescontoIrrf;
      // The new row is created further down with the same Ordem, so the line keeps its key.
      fatMoviItem.ExcluiRegistroFatMovimentoItem(model.Item.Empresa, model.Item.Revenda, model.Item.NumeroNotaFiscal, model.Item.SerieNotaFiscal, model.Item.TipoTransacao, model.Item.Contador, model.Item.Ordem);
      char chr = 'I';
      // A stock record created here gets only the first-entry date; no default location is
      // applied.
      PecItemRevendaModel itemRevenda = pecItemRevendaModulo.ObterRegistroPecItemRevenda(model.Item.Empresa, model.Item.Revenda, model.Item.ItemEstoque.Value);
      if (itemRevenda == null)
      {
        itemRevenda = pecItemRevendaModulo.InicializaItemRevenda(model.Item.Empresa, model.Item.Revenda, model.Item.ItemEstoque.Value);
        itemRevenda.DtaPrimEntrada = dataBD;
      }
      else
        chr = 'A';
      itemRevenda.DtaUltEntrada = dataBD;
      itemRevenda.DtaEstoqueAlterado = new DateTime?(dataBD);
      if (chr == 'I')
      {
        pecItemRevendaModulo.CriaRegistroPecItemRevenda(itemRevenda, (IdentificadorBaseAtendimentoModel) null, (System.Data.IDbTransaction) null, true);
      }
      else
      {
        pecItemRevendaModulo.AlteraRegistroPecItemRevenda(itemRevenda, new PecItemRevendaBaseModel()
        {
          Empresa = model.Item.Empresa,
          Revenda = model.Item.Revenda,
          ItemEstoque = model.Item.ItemEstoque.Value
        });
      }
      // For the transaction pair that sets Devolucao, the recomputed average cost and the stored
      // IRRF discount overwrite what the client sent.
      if (transacao.Tipo == 69 && transacao.SubtipoTransacao == 68)
      {
        model.Item.ValCustoMedio = new Decimal?(custoMedio);
        model.Item.ValDescontoIrrf = valDescontoIrrf;
      }
      // For the same transaction type with subtype code 78, the recomputed cost applies only when
      // both the custo-medio and the adjustment checkboxes are 'S'.
      if (model.VariaveisDinamicas.CkbCustoMedio == 'S' && model.VariaveisDinamicas.CkbAjusteEstorno == 'S' && transacao.Tipo == 69 && transacao.SubtipoTransacao == 78)
        model.Item.ValCustoMedio = new Decimal?(custoMedio);
      fatMoviItem.CriaRegistroFatMovimentoItem(model.Item);
      List<ItemEntradaSimplificadoModel> list = new FatMovimentoItemModulo().ItensEntradaSimplificado(model.Item.Empresa, model.Item.Revenda, model.Item.NumeroNotaFiscal, model.Item.SerieNotaFiscal, model.Item.TipoTransacao, model.Item.Contador);
      fatMoviCapaApplication.VerificaQtdes(ref moviCapa, list);
      Decimal somaFrete = 0M;
      if (model.VariaveisDinamicas.CkbUsarEsteVlrFrete != 'S')
        somaFrete = fatMoviCapaApplication.SomaFreteItens(list);
      if (model.VariaveisDinamicas.CkbUsarEsteVlrFrete != 'S')
      {
        if (FENLEMEXUtils.CompareValue(somaFrete, moviCapa.ValFrete ?? 0M, 0.005) != 0)
        {
          string erros = "";
          fatMoviCapaApplication.MostraErroTotalFrete(somaFrete, moviCapa.ValFrete ?? 0M, ref erros);
          result.MensagemToast += erros;
        }
      }

      // For one brand code, the header is written back when its discount equals its retained ICMS
      // within 0.001, saving the header as VerificaQtdes left it.
      if (revenda.Marca == "RENA")
      {
        if (FENLEMEXUtils.CompareValue(moviCapa.Valdesconto ?? 0M, moviCapa.ValIcmsRetido ?? 0M, 0.001) == 0)
        {
          fatMoviCapa.AlteraRegistroFatMovimentoCapa(moviCapa, moviBaseModel, (System.Data.IDbTransaction)null, false);
        }
      }
      return result;
    }
    #endregion
      #region VerificaInformacaoSalvar
    /// <summary>
    /// Checks the item before saving and prepares it in place: gathers missing-field names into one
    /// error, resolves or clears the pedido, asks to reactivate an excluded stock item, caps and
    /// rescales quantities for Devolucao, fills FCI data from per-revenda values and writes GTIN
    /// and FCI to the stock records. These writes happen before the caller saves the item.
    /// </summary>
    public InsereAlteraItemNotaEntradaResult VerificaInformacaoSalvar(ref InsereAlteraItemNotaEntradaRequest model)
    {
      PecItemEstoqueModulo pecItemEstoqueModulo = new PecItemEstoqueModulo();
      InsereAlteraItemNotaEntradaResult result = new InsereAlteraItemNotaEntradaResult();
      FatMovimentoItemEntradaModel itemOld = model.Item;
      VariaveisDinamicasItemNota variaveis = model.VariaveisDinamicas;
      FatMovimentoCapaDadosModel fatMoviCapa = new FatMovimentoCapaModulo().ObterRegistroFatMovimentoCapa(new FatMovimentoCapaBaseModel()
      {
        Empresa = itemOld.Empresa,
        Revenda = itemOld.Revenda,
        NumeroNotaFiscal = itemOld.NumeroNotaFiscal,
        SerieNotaFiscal = itemOld.SerieNotaFiscal,
        TipoTransacao = itemOld.TipoTransacao,
        Contador = itemOld.Contador
      });
      // Missing fields are joined with ", "; e.g. no CFOP and a zero total give "Referência de
      // CFOP., Valor Tot. c/ ICM s/ IPI" inside the [Erro 2385] message.
      string erros = "";
      if (!itemOld.CodfiscalOperacao.HasValue)
        erros += "Referência de CFOP.";
      if (!itemOld.ItemEstoque.HasValue)
      {
        if (string.IsNullOrEmpty(erros))
          erros += "Item Estoque";
        else
          erros += ", Item Estoque";
      }
      if (itemOld.ValTotalNotaItem == 0M)
      {
        if (string.IsNullOrEmpty(erros))
          erros += "Valor Tot. c/ ICM s/ IPI";
        else
          erros += ", Valor Tot. c/ ICM s/ IPI";
      }
      // A null discount counts as 0; a discount above the item total is refused.
      if ((itemOld.ValDesconto ?? 0M) > itemOld.ValTotalNotaItem)
      {
        if (string.IsNullOrEmpty(erros))
          erros += "Val. Desconto > Valor Tot. c/ ICM s/ IPI";
        else
          erros += ", Val. Desconto > Valor Tot. c/ ICM s/ IPI";
      }
      // Each EAN code must pass FENLEMEXUtils.IsNumber or equal the exact text "SEM GTIN".
      if (!FENLEMEXUtils.IsNumber(itemOld.CodEanGtin) && itemOld.CodEanGtin != "SEM GTIN")
      {
        if (string.IsNullOrEmpty(erros))
          erros += "Código EAN Gtin: informe o código ou 'SEM GTIN'";
        else
          erros += ", Código EAN Gtin: informe o código ou 'SEM GTIN'";
      }
      if (!FENLEMEXUtils.IsNumber(itemOld.CodEanribGtin) && itemOld.CodEanribGtin != "SEM GTIN")
      {
        if (string.IsNullOrEmpty(erros))
          erros += "Código EAN Trib Gtin: informe o código ou 'SEM GTIN'";
        else
          erros += ", Código EAN Trib Gtin:: informe o código ou 'SEM GTIN'";
      }
      // Headers flagged for imported products also check the DI number, the adição number and the
      // adição sequence.
      if (fatMoviCapa.NotaProdutoImportado == 'S')
      {
        if (string.IsNullOrEmpty(itemOld.NfeNumeroDi))
        {
          if (string.IsNullOrEmpty(erros))
            erros += "Item Estoque";
          else
            erros += ", Item Estoque";
        }
        if (!itemOld.NfeNumeroAdicao.HasValue)
        {
          if (string.IsNullOrEmpty(erros))
            erros += "Número (Aba Adição)";
          else
            erros += ", Número (Aba Adição)";
        }
        if (!itemOld.NfeSeqAdicao.HasValue)
        {
          if (string.IsNullOrEmpty(erros))
            erros += "Sequência (Aba Adição)";
          else
            erros += ", Sequência (Aba Adição)";
        }
      }
      // All gathered problems are reported together in one exception, and nothing below runs.
      if (!string.IsNullOrEmpty(erros))
        throw new BeltaroException(string.Format("[Erro 2385] É necessário preencher o(s) campo(s) {0}.", (object) erros));
      // With purchase-receipt control on, an item without a pedido is refused.
      if (variaveis.ControleRecebimentoCompra == 'S' && string.IsNullOrEmpty(itemOld.Pedido))
        throw new BeltaroException(string.Format(string.Format("Campo requerido não informado. {0}", (object) "Pedido"), (object) erros));
      // A pedido was typed: VerificaPedido may replace it with the first matching pedido or clear
      // it, and its ValidaPedido call throws for unknown, cancelled or unclosed pedidos.
      if (!string.IsNullOrEmpty(itemOld.Pedido))
      {
        this.VerificaPedido(ref model);
        // No quantity back means the item is not on that pedido; the link is cleared and a warning
        // set, which purchase-receipt control turns into an error.
        int? qtdePedida = new PecItemPedidoModulo().RetornaQtdePedida(itemOld.Empresa, itemOld.Revenda, itemOld.Pedido, itemOld.ItemEstoque);
        if (!qtdePedida.HasValue)
        {
          result.MensagemToast = string.Format("Item não consta no pedido [{0}]!", (object) itemOld.Pedido);
          itemOld.Pedido = null;
          itemOld.RevendaPedido = new int?();
          if (variaveis.ControleRecebimentoCompra == 'S')
            throw new BeltaroException(result.MensagemToast);
        }
        else
        {
          // Both quantities are compared as integers, so any nonzero difference sets the warning;
          // e.g. 10 on the pedido and 12 on the note show both numbers without blocking the save.
          int qtdeNota = itemOld.Quantidade.ToString().ToInt();
          int valor = qtdePedida.Value;
          int d = qtdeNota - valor;
          if (d > 0.01 || d < -0.01)
          {
            result.MensagemToast = string.Format("Atenção!\r\nQuantidade Pedida [{0}]. Quantidade na Nota [{1}]!", (object) valor, (object) qtdeNota);
          }
        }
      }
      else
      {
        // An empty pedido is stored as null together with its revenda.
        itemOld.Pedido = null;
        itemOld.RevendaPedido = new int?();
      }
      // A stock item with Situacao 'E' needs confirmation: the first call throws code 208 with a
      // yes/no dialog, the client repeats the request with PerguntaItemStatusExcluido set, "S"
      // reactivates the item as 'A', and any other answer aborts.
      if (pecItemEstoqueModulo.GetPecItemEstoque(itemOld.Empresa, itemOld.ItemEstoque.Value, (System.Data.IDbTransaction) null)?.Situacao == 'E')
      {
        if (string.IsNullOrEmpty(model.PerguntaItemStatusExcluido))
          throw new BeltaroException("Operação necessita de confirmação", "", (System.Diagnostics.StackTrace) null, 208, "", (object) ConfiguracoesComunsDeDialogo.PerguntaSimNao("Item com Status Excluido. Confirma Reativar Item?"));
        if (model.PerguntaItemStatusExcluido == "S")
          pecItemEstoqueModulo.AlteraSituacaoItemEstoque(itemOld.Empresa, itemOld.ItemEstoque.Value, 'A');
        else
          throw new BeltaroException("Ação não realizada!");
      }
      // With Devolucao set, a quantity above the stored one is capped back to it with a warning; a
      // QdeInicial of 0 skips the check. Example: stored 5, typed 8, saved as 5.
      if (variaveis.Devolucao && variaveis.QdeInicial > 0.0 && variaveis.QdeInicial < itemOld.Quantidade)
      {
        result.MensagemToast += "Quantidade maior que a da NF de venda.\r\nQuantidade não será atualizada.";
        itemOld.Quantidade = variaveis.QdeInicial;
      }
      // When the quantity now differs from the stored one under Devolucao, each positive partilha
      // and FCP amount is scaled by new over stored quantity. Example: ValIcmsPartilUfDest 30.00
      // at 3 stored units with a new quantity of 2 gives 30 / 3 × 2 = 20.00. Zero or null amounts
      // stay as they are.
      if (variaveis.Devolucao && variaveis.QdeInicial > 0.0 && !MelveLin.Utils.Extensions.DoubleExtensions.IsEqual(variaveis.QdeInicial, itemOld.Quantidade))
      {
        if ((itemOld.ValIcmsPartilUfRem ?? 0M) > 0M || (itemOld.ValIcmsPartilUfDest ?? 0M) > 0M || (itemOld.ValBcicmsUfDest ?? 0M) > 0M || (itemOld.ValBcFcp ?? 0M) > 0M || (itemOld.ValIcmsCombPobreza ?? 0M) > 0M)
        {
          Decimal qdeInicial;
          Decimal quantidade;
          if ((itemOld.ValIcmsPartilUfRem ?? 0M) > 0M)
          {
            qdeInicial = variaveis.QdeInicial.ToString().ToDecimal();
            quantidade = itemOld.Quantidade.ToString().ToDecimal();
            itemOld.ValIcmsPartilUfRem = new Decimal?((itemOld.ValIcmsPartilUfRem ?? 0M) / qdeInicial * quantidade);
          }
          if ((itemOld.ValIcmsPartilUfDest ?? 0M) > 0M)
          {
            qdeInicial = variaveis.QdeInicial.ToString().ToDecimal();
            quantidade = itemOld.Quantidade.ToString().ToDecimal();
            itemOld.ValIcmsPartilUfDest = new Decimal?((itemOld.ValIcmsPartilUfDest ?? 0M) / qdeInicial * quantidade);
          }
          if ((itemOld.ValBcicmsUfDest ?? 0M) > 0M)
          {
            qdeInicial = variaveis.QdeInicial.ToString().ToDecimal();
            quantidade = itemOld.Quantidade.ToString().ToDecimal();
            itemOld.ValBcicmsUfDest = new Decimal?((itemOld.ValBcicmsUfDest ?? 0M) / qdeInicial * quantidade);
          }
          if ((itemOld.ValBcFcp ?? 0M) > 0M)
          {
            qdeInicial = variaveis.QdeInicial.ToString().ToDecimal();
            quantidade = itemOld.Quantidade.ToString().ToDecimal();
            itemOld.ValBcFcp = new Decimal?((itemOld.ValBcFcp ?? 0M) / qdeInicial * quantidade);
          }
          if ((itemOld.ValIcmsCombPobreza ?? 0M) > 0M)
          {
            qdeInicial = variaveis.QdeInicial.ToString().ToDecimal();
            quantidade = itemOld.Quantidade.ToString().ToDecimal();
            itemOld.ValIcmsCombPobreza = new Decimal?((itemOld.ValIcmsCombPobreza ?? 0M) / qdeInicial * quantidade);
          }
        }
      }
      // The per-revenda import percentage fills PrcImportacaoCi as a whole-number string when it
      // is positive and CodigoFci converts to 0.
      if (itemOld.PrcImportacaoCiItemRevenda.ToInt() > 0 && itemOld.CodigoFci.ToInt() == 0)
        itemOld.PrcImportacaoCi = itemOld.PrcImportacaoCiItemRevenda.ToInt().ToString();
      // An empty FCI code is filled from the per-revenda one.
      if (!string.IsNullOrEmpty(itemOld.CodigoFciItemRevenda) && string.IsNullOrEmpty(itemOld.CodigoFci))
        itemOld.CodigoFci = itemOld.CodigoFciItemRevenda;
      // GTIN codes are written to the stock item whenever both are non-empty.
      if (!string.IsNullOrEmpty(itemOld.CodEanGtin) && !string.IsNullOrEmpty(itemOld.CodEanribGtin))
      {
        pecItemEstoqueModulo.AtualizaGTINItemEstoque(itemOld.Empresa, itemOld.ItemEstoque.Value, itemOld.CodEanGtin, itemOld.CodEanribGtin);
      }
      PecItemRevendaModulo pecItemRevendaModulo = new PecItemRevendaModulo();
      pecItemRevendaModulo.AtualizaFCIItem(itemOld.Empresa, itemOld.Revenda, itemOld.ItemEstoque.Value, itemOld.CodigoFciItemRevenda, string.IsNullOrEmpty(itemOld.PrcImportacaoCi) ? null : Convert.ToDouble(itemOld.PrcImportacaoCi));
      return result;
    }
    #endregion
    #region PermiteAlterar
    /// <summary>
    /// Returns true when the user holds function permission 836 or the client is marked 'S' for
    /// accepting XML changes; otherwise throws, so it never returns false.
    /// </summary>
    public bool PermiteAlterar(int usuario, int cliente)
    {
      bool func = new FuncoesGerais().PermissaoFuncao(usuario, 836);
      if (!func)
      {
        func = new FatClienteModulo().RetornaAceitaAlteracaoXML(cliente) == 'S';
        if (!func)
          throw new BeltaroException("Para alterar os itens da nota é necessário marcar o parâmetro 'Aceita Alteração de Itens do XML Importado (836)' no cadastro do cliente.");
      }
      return func;
    }
    #endregion
    #region DeletaItemNotaEntrada
    /// <summary>
    /// Deletes one item after a confirmation round trip, then rechecks header quantities and item
    /// freight over the remaining items and enables the totalize and payment-condition buttons.
    /// </summary>
    public DeletaItemNotaEntradaResult DeletaItemNotaEntrada(DeletaItemNotaEntradaRequest model)
    {
      DeletaItemNotaEntradaResult result = new DeletaItemNotaEntradaResult();
      PecParametroModulo pParametro = new PecParametroModulo();
      FatApplicationMovimentoCapaModulo fatMoviCapaApplication = new FatApplicationMovimentoCapaModulo(null);
      FatMovimentoCapaModulo fatMoviCapa = new FatMovimentoCapaModulo();
      FatMovimentoCapaBaseModel moviBaseModel = new FatMovimentoCapaBaseModel()
      {
        Empresa = model.Item.Empresa,
        Revenda = model.Item.Revenda,
        NumeroNotaFiscal = model.Item.NumeroNotaFiscal,
        SerieNotaFiscal = model.Item.SerieNotaFiscal,
        TipoTransacao = model.Item.TipoTransacao,
        Contador = model.Item.Contador
      };
      FatMovimentoCapaDadosModel moviCapa = fatMoviCapa.ObterRegistroFatMovimentoCapa(moviBaseModel);
      // A call without an answer throws code 208 with a yes/no dialog; the client resends with
      // PerguntaDeletar, where "S" deletes and any other value aborts.
      if (string.IsNullOrEmpty(model.PerguntaDeletar))
        throw new BeltaroException("Operação necessita de confirmação", "", (System.Diagnostics.StackTrace) null, 208, "", (object) ConfiguracoesComunsDeDialogo.PerguntaSimNao("Item com Status Excluido. Confirma Reativar Item?"));
      if (model.PerguntaDeletar == "S")
      {
        FatMovimentoItemModulo fatMoviItem = new FatMovimentoItemModulo();
        // A null Ordem is passed as 0.
        fatMoviItem.ExcluiRegistroFatMovimentoItem(model.Item.Empresa, model.Item.Revenda, model.Item.NumeroNotaFiscal, model.Item.SerieNotaFiscal, model.Item.TipoTransacao, model.Item.Contador, model.Item.Ordem ?? 0);
      }
      else
        throw new BeltaroException("Ação não realizada!");
      // The list is read after the delete, so the checks cover only the remaining items.
      List<ItemEntradaSimplificadoModel> list = new FatMovimentoItemModulo().ItensEntradaSimplificado(model.Item.Empresa, model.Item.Revenda, model.Item.NumeroNotaFiscal, model.Item.SerieNotaFiscal, model.Item.TipoTransacao, model.Item.Contador);
      fatMoviCapaApplication.VerificaQtdes(ref moviCapa, list);
      Decimal somaFrete = 0M;
      if (model.CkbUsarEsteVlrFrete != 'S')
        somaFrete = fatMoviCapaApplication.SomaFreteItens(list);
      if (model.CkbUsarEsteVlrFrete != 'S')
      {
        if (FENLEMEXUtils.CompareValue(somaFrete, moviCapa.ValFrete ?? 0M, 0.005) != 0)
        {
          string erros = "";
          fatMoviCapaApplication.MostraErroTotalFrete(somaFrete, moviCapa.ValFrete ?? 0M, ref erros);
          result.MensagemToast += erros;
        }
      }
      result.BtnTotalizaEnabled = true;
      result.BtnCondPagtoEnabled = true;
      return result;
    }
    #endregion

    #region RetornaConsultaPedido
    /// <summary>
    /// Builds the SQL listing open pedido lines for the item screen. With a pedido number it
    /// searches that pedido; without one it searches every pedido holding the stock item. Rows are
    /// ordered by revenda, then emission date, so callers taking the first row get the earliest
    /// line of the lowest revenda.
    /// </summary>
    public string RetornaConsultaPedido(int empresa, int revenda, string pedido, int? itemEstoque, VariaveisDinamicasItemNota variaveis)
    {
      FatClienteModulo fatClienteModulo = new FatClienteModulo();
      // The client's CPF/CNPJ and the revenda brand decide whether the supplier rule is skipped.
      string cnpj = fatClienteModulo.ObterCpfCnpj(variaveis.CodCliente ?? 0);
      string marcaRevenda = new GerRevendaModulo(empresa, revenda).Marca;
      PecParametroModel pecParametro = new PecParametroModulo().ObterRegistroPecParametro(empresa, revenda);
      bool gmSpTransfManual = false;
      // A source type of null or 0 sets gmSpTransfManual.
      if (new FatFonteModulo().RetornaTipoFonte(variaveis.Fonte).GetValueOrDefault(0) == 0)
        gmSpTransfManual = true;
      string linhaaux = "";
      // With BuscaPedidoRevendaLogada 'S', only pedido lines of the current revenda are listed.
      if (pecParametro.BuscaPedidoRevendaLogada == 'S')
        linhaaux += $" and PIP.REVENDA = {revenda} ";
      string sql = "";
      if (!string.IsNullOrEmpty(pedido))
      {
        // Single quotes are doubled before the pedido is placed inside the SQL string literal.
        string pedidoSql = pedido.Replace("'", "''");
        // The supplier rule applies when ValidaFornecedorPedido is 'S', except for one brand code
        // with a manual source and one of three listed CNPJs; Devolucao always applies it. The
        // branch without a pedido below writes the same rule in negated form and has no Devolucao
        // case.
        if (variaveis.Devolucao || (pecParametro.ValidaFornecedorPedido == 'S' && !(marcaRevenda == "GM" && gmSpTransfManual && (cnpj == "59275792002799" || cnpj == "59275792008991" || cnpj == "59275792009700"))))
        {
          // The client filter is left out when VerificarMarcaUsoDrabetixRIM is true, so pedidos of
          // any client match.
          string filtroCliente = !this.VerificarMarcaUsoDrabetixRIM(empresa, revenda) ? $"and PPE.CLIENTE = {variaveis.CodCliente} " : "";
          // Lines with SITUACAO '3' or '9' are excluded; PedidoMontadora falls back from the line
          // to the pedido header, cast to text.
          sql = $"Select PIP.PEDIDO Pedido, PIP.DTA_EMISSAO DtaEmissao, PIP.QTDE_PEDIDA QtdePedida, PPE.REVENDA Revenda, \n                           coalesce(PIP.PEDIDO_MONTADORA, cast(PPE.PEDIDO_MONTADORA as varchar(20))) PedidoMontadora \n                      from PEC_ITEM_PEDIDO PIP, PEC_PEDIDO PPE\n                     where PIP.EMPRESA      = {empresa}\n                     {linhaaux}\n                       and PIP.SITUACAO    not in ('3', '9')\n                       and PIP.EMPRESA     = PPE.EMPRESA\n\n                       and PIP.REVENDA     = PPE.REVENDA\n                       and PIP.PEDIDO      = PPE.PEDIDO\n                        {filtroCliente}\n                       and PPE.PEDIDO      = '{pedidoSql}'\n                     order by PIP.REVENDA, PIP.DTA_EMISSAO";
        }
        else
        {
          sql = $"Select PIP.PEDIDO Pedido, PIP.DTA_EMISSAO DtaEmissao, PIP.QTDE_PEDIDA QtdePedida, PPE.REVENDA Revenda, \n                            coalesce(PIP.PEDIDO_MONTADORA, cast(PPE.PEDIDO_MONTADORA as varchar(20))) PedidoMontadora \n                       from PEC_ITEM_PEDIDO PIP, PEC_PEDIDO PPE\n                      where PIP.EMPRESA      = {empresa}\n                     {linhaaux}\n                        and PIP.SITUACAO    not in ('3', '9')\n                        and PIP.EMPRESA     = PPE.EMPRESA\n                        and PIP.REVENDA     = PPE.REVENDA\n                        and PIP.PEDIDO      = PPE.PEDIDO\n                        and PPE.PEDIDO      = '{pedidoSql}'\n                      order by PIP.REVENDA, PIP.DTA_EMISSAO";
        }
      }
      else
      {
        // With no pedido given, the query is keyed by ITEM_ESTOQUE and lists every open pedido
        // line of that stock item.
        if (pecParametro.ValidaFornecedorPedido == 'S' && (!(marcaRevenda == "GM" && gmSpTransfManual) || cnpj != "59275792002799" && cnpj != "59275792008991" && cnpj != "59275792009700"))
        {
          string filtroCliente = !this.VerificarMarcaUsoDrabetixRIM(empresa, revenda) ? $"and PPE.CLIENTE = {variaveis.CodCliente} " : "";
          sql = $"Select PIP.PEDIDO Pedido, PIP.DTA_EMISSAO DtaEmissao, PIP.QTDE_PEDIDA QtdePedida, PPE.REVENDA Revenda, \n                           coalesce(PIP.PEDIDO_MONTADORA, cast(PPE.PEDIDO_MONTADORA as varchar(20))) PedidoMontadora \n                      from PEC_ITEM_PEDIDO PIP, PEC_PEDIDO PPE\n                     where PIP.EMPRESA      = {empresa}\n                        {linhaaux}\n                       and PIP.ITEM_ESTOQUE = {itemEstoque}\n                       and PIP.SITUACAO    not in ('3', '9')\n                       and PIP.EMPRESA     = PPE.EMPRESA\n                       and PIP.REVENDA     = PPE.REVENDA\n                       and PIP.PEDIDO      = PPE.PEDIDO\n                     {filtroCliente}\n                     order by PIP.REVENDA, PIP.DTA_EMISSAO";
        }
        else
        {
          sql = $"Select PIP.PEDIDO Pedido, PIP.DTA_EMISSAO DtaEmissao, PIP.QTDE_PEDIDA QtdePedida, PPE.REVENDA Revenda, \n                            coalesce(PIP.PEDIDO_MONTADORA, cast(PPE.PEDIDO_MONTADORA as varchar(20))) PedidoMontadora \n                       from PEC_ITEM_PEDIDO PIP, PEC_PEDIDO PPE\n                      where PIP.EMPRESA      = {empresa}\n                       {linhaaux}\n                        and PIP.ITEM_ESTOQUE = {itemEstoque}\n                        and PIP.SITUACAO    not in ('3', '9')\n                        and PIP.EMPRESA     = PPE.EMPRESA\n                        and PIP.REVENDA     = PPE.REVENDA\n                        and PIP.PEDIDO      = PPE.PEDIDO\n                      order by PIP.REVENDA, PIP.DTA_EMISSAO";
        }
      }
      return sql;
    }
    #endregion

    #region VerificaPedido
    /// <summary>
    /// Resolves the item's pedido through RetornaConsultaPedido: the first row's pedido and revenda
    /// are written into model.Item, no rows clear both, and ValidaPedido then checks the result.
    /// </summary>
    public VerificaPedidoResult VerificaPedido(ref InsereAlteraItemNotaEntradaRequest model)
    {
        VerificaPedidoResult result = new VerificaPedidoResult();      

      string sql = this.RetornaConsultaPedido(model.Item.Empresa, model.Item.Revenda, model.Item.Pedido, model.Item.ItemEstoque, model.VariaveisDinamicas);
      List<ConsultaPedidoModel> listPedido = base.DbContext.ObterLista<ConsultaPedidoModel>(sql, (object) new { });
      if (listPedido.Count != 0)
      {
        model.Item.Pedido = listPedido.First<ConsultaPedidoModel>().Pedido;
        model.Item.RevendaPedido = new int?(listPedido.First<ConsultaPedidoModel>().Revenda);
        // The selection button is enabled when the resolved pedido is empty and several rows
        // matched.
        if (string.IsNullOrEmpty(model.Item.Pedido) && listPedido.Count > 1)
          result.BtnPedidoEnabled = true;
      }
      else
      {
        model.Item.Pedido = null;
        model.Item.RevendaPedido = new int?();
      }
      // Runs after the lookup; a cleared pedido passes without checks.
      this.ValidaPedido(model.Item.Empresa, model.Item.Revenda, model.Item.Pedido);
        return result;
    }

    /// <summary>
    /// Throws when the pedido does not exist, is cancelled (Situacao '9') or has no emission date,
    /// which the message treats as not yet closed; an empty pedido is accepted.
    /// </summary>
    public void ValidaPedido(int empresa, int revenda, string pedido)
    {
      if (!string.IsNullOrEmpty(pedido))
      {
        PecPedidoModulo pecPedidoModulo = new PecPedidoModulo();
        PecPedidoBaseModel pBaseModel = new PecPedidoBaseModel();
        pBaseModel.Empresa = empresa;
        pBaseModel.Revenda = revenda;
        pBaseModel.Pedido = pedido;
        PecPedidoModel pecPedido = pecPedidoModulo.ObterRegistroPecPedido(pBaseModel);
        if (pecPedido == null)
          throw new BeltaroException("Código do Pedido não encontrado!");
        if (pecPedido.Situacao == '9')
          throw new BeltaroException("Não é possível realizar a importação de um pedido que está cancelado.");
        DateTime? dtaEmissao = pecPedido.DtaEmissao;
        if (!dtaEmissao.HasValue)
          throw new BeltaroException("Não é possível realizar a importação de um pedido que não está fechado. \\r\\n\n          \\r\\n\n          Para realizar o fechamento do pedido, acesse o menu: \\r\\n\n          [Peças - Gerenciamento do Estoque - Compras - Pedidos de Itens - Manutenção do Pedido] e clique no botão [Fechar Pedido].");
      }
    }

    /// <summary>
    /// True only for the brand code tested here when UtilizaRimDrabetix returns "S".
    /// </summary>
    public bool VerificarMarcaUsoDrabetixRIM(int empresa, int revenda)
    {
      GerRevendaModulo gerRevendaModulo = new GerRevendaModulo(empresa, revenda);
      if (!(gerRevendaModulo.Marca == "NISS"))
        return false;
      return new NisParametroModulo().UtilizaRimDrabetix(empresa, revenda) == "S";
    }
    #endregion

    #region SelRegistroPedido
    /// <summary>
    /// Configures and runs a single-choice selection grid over RetornaConsultaPedido's query; the
    /// five column titles follow the query's five selected columns, and choices are keyed by Pedido
    /// and Revenda with "." as field separator and "," as record separator. A null stock item is
    /// queried as 0.
    /// </summary>
    public SelRegistro SelRegistroPedido(SelRegistroPedidoRequest request)
    {
      
      SelRegistro selRegistro = new SelRegistro();
      selRegistro.fChaveTipoString = false;
      selRegistro.fSeparadorCampo = ".";
      selRegistro.fSeparadorRegistro = ",";
      selRegistro.fCampoChave = "Pedido;Revenda";
      selRegistro.Colunas = new string[5]
      {
        "Pedido",
        "Revenda",
        "Data",
        "Qtde",
        "Pedido Montadora"
      };
      selRegistro.fCommandText = this.RetornaConsultaPedido(request.Empresa, request.Revenda, request.Pedido, new int?(request.ItemEstoque ?? 0), request.Variaveis);
      selRegistro.fIndice = 0;
      selRegistro.fMultiplaEscolha = false;
      selRegistro.fSelecionados = request.Selecionados;
      selRegistro.execute();
      return selRegistro;
    }
    #endregion

    #region ValorUnitarioExit
    /// <summary>
    /// Runs on leaving the unit value: with a stock item code and CalcIpi, import tax is
    /// recalculated from the item's rate, and IPI value and base are filled only where they are
    /// zero. Example: total 1000.00, import rate 10 and IPI rate 5 give import tax 100.00, IPI base
    /// 1100.00 and IPI 55.00. Otherwise the request's values come back unchanged.
    /// </summary>
    public ValorUnitarioExitResult ValorUnitarioExit(ValorUnitarioExitRequest request)
    {
      ValorUnitarioExitResult result = new ValorUnitarioExitResult();
      result.ValIpi = request.ValIpi;
      result.ValBaseIpi = request.ValBaseIpi;
      result.ImpostoImportacao = request.ImpostoImportacao;
      if (!string.IsNullOrEmpty(request.ItemEstoquePub) && request.VariaveisDinamicas.CalcIpi)
      {
        RetornaImpostoModel retImposto = new PecItemEstoqueModulo().RetornaImposto(request.Empresa, request.ItemEstoquePub);
        // No tax data or a zero import rate resets import tax to 0.
        if (retImposto != null && retImposto.ImpostoImportacao > 0.0)
          result.ImpostoImportacao = new Decimal?(request.ValTotalNotaItem * ((Decimal) retImposto.ImpostoImportacao.GetValueOrDefault(0.0) / new Decimal(100)));
        else
          result.ImpostoImportacao = new Decimal?(0M);
        if (retImposto != null && retImposto.AliquotaIpi > 0.0)
        {
          // A nonzero value already entered is kept; only a zero IPI value or base is filled.
          if (FENLEMEXUtils.CompareValue(request.ValIpi.GetValueOrDefault(0M), 0M, 0.0) == 0)
            result.ValIpi = new Decimal?((request.ValTotalNotaItem + result.ImpostoImportacao.GetValueOrDefault(0M)) * ((Decimal) retImposto.AliquotaIpi / new Decimal(100)));
          if (FENLEMEXUtils.CompareValue(request.ValBaseIpi.GetValueOrDefault(0M), 0M, 0.0) == 0)
            result.ValBaseIpi = new Decimal?(request.ValTotalNotaItem + result.ImpostoImportacao.GetValueOrDefault(0M));
        }
      }
      return result;
    }
    #endregion

      #region BaseCofinsExit
    /// <summary>
    /// COFINS value = base × percentage / 100, e.g. base 200.00 at 7.6 gives 15.20; without a
    /// percentage the incoming value is returned, and a missing base counts as 0.
    /// </summary>
    public BaseCofinsExitResult BaseCofinsExit(BaseCofinsExitRequest request)
    {
      BaseCofinsExitResult result = new BaseCofinsExitResult();
      result.ValCofins = request.ValCofins;
      if (request.PctCofins.HasValue)
      {
        BaseCofinsExitResult cofinsExitResult = result;
        cofinsExitResult.ValCofins = new Decimal?(request.BaseCofins.GetValueOrDefault(0M) * ((Decimal) request.PctCofins.GetValueOrDefault(0.0) / new Decimal(100)));
      }
      return result;
    }
    #endregion

    #region BasePisExit
    /// <summary>
    /// PIS value = base × percentage / 100 when a base is present, e.g. 200.00 at 1.65 gives 3.30;
    /// a missing percentage counts as 0.
    /// </summary>
    public BasePisExitResult BasePisExit(BasePisExitRequest request)
    {
      BasePisExitResult result = new BasePisExitResult();          
      result.ValPis = request.ValPis;
      if (request.BasePis.HasValue)
      {
        BasePisExitResult pisExitResult = result;
        pisExitResult.ValPis = new Decimal?(request.BasePis.GetValueOrDefault(0M) * ((Decimal) request.PctPis.GetValueOrDefault(0.0) / new Decimal(100)));
      }
      return result;
    }
    #endregion

    #region PctCofinsExit
    /// <summary>
    /// Same COFINS formula as BaseCofinsExit, but guarded by a present base instead of a present
    /// percentage.
    /// </summary>
    public PctCofinsExitResult PctCofinsExit(PctCofinsExitRequest request)
    {
      PctCofinsExitResult result = new PctCofinsExitResult();
      result.ValCofins = request.ValCofins;
      if (request.BaseCofins.HasValue)
      {
        PctCofinsExitResult cofinsExitResult = result;
        cofinsExitResult.ValCofins = new Decimal?(request.BaseCofins.GetValueOrDefault(0M) * ((Decimal) request.PctCofins.GetValueOrDefault(0.0) / new Decimal(100)));
      }
      return result;
    }
    #endregion

    #region PctPisExit
    /// <summary>
    /// Same PIS formula as BasePisExit, also guarded by a present base.
    /// </summary>
    public PctPisExitResult PctPisExit(PctPisExitRequest request)
    {
      PctPisExitResult result = new PctPisExitResult();
      result.ValPis = request.ValPis;
      if (request.BasePis.HasValue)
      {
        PctPisExitResult pctPisExitResult = result;
        pctPisExitResult.ValPis = new Decimal?(request.BasePis.GetValueOrDefault(0M) * ((Decimal) request.PctPis.GetValueOrDefault(0.0) / new Decimal(100)));
      }
      return result;
    }
    #endregion

    #region AliquotaIpiExit
    /// <summary>
    /// With CalcIpi, IPI value becomes (item total + import tax) × the request's ValIpi / 100;
    /// otherwise ValIpi is echoed.
    /// </summary>
    public AliquotaIpiExitResult AliquotaIpiExit(AliquotaIpiExitRequest request)
    {
      AliquotaIpiExitResult result = new AliquotaIpiExitResult();
      result.ValIpi = request.ValIpi;
      if (request.VariaveisDinamicas.CalcIpi)
      {
        result.ValIpi = new Decimal?((request.ValTotalNotaItem + request.ImpostoImportacao.GetValueOrDefault(0M)) * (request.ValIpi.GetValueOrDefault(0M) / new Decimal(100)));
      }
      return result;
    }
    #endregion

    #region ValBaseMajoracaoCofinsExit
    /// <summary>
    /// Majoração COFINS value = base × rate / 100, only when both are present; otherwise the
    /// incoming value stays. Example: base 500.00 at 1 gives 5.00.
    /// </summary>
    public ValBaseMajoracaoCofinsExitResult ValBaseMajoracaoCofinsExit(ValBaseMajoracaoCofinsExitRequest request)
    {
      ValBaseMajoracaoCofinsExitResult result = new ValBaseMajoracaoCofinsExitResult();
      result.ValMajoracaoCofins = request.ValMajoracaoCofins;
      if (request.ValBaseMajoracaoCofins.HasValue && request.AliqMajoracaoCofins.HasValue)
      {
        ValBaseMajoracaoCofinsExitResult cofinsExitResult = result;
        cofinsExitResult.ValMajoracaoCofins = new Decimal?(request.ValBaseMajoracaoCofins.GetValueOrDefault(0M) * ((Decimal) request.AliqMajoracaoCofins.GetValueOrDefault(0.0) / new Decimal(100)));
      }
      return result;
    }
    #endregion

    #region ImpostoImportacaoExit
    /// <summary>
    /// The incoming import tax is read as a percentage of the item total and replaced by the
    /// amount, e.g. 8 on a 250.00 total gives 20.00; null is echoed.
    /// </summary>
    public ImpostoImportacaoExitResult ImpostoImportacaoExit(ImpostoImportacaoExitRequest request)
    {
      ImpostoImportacaoExitResult result = new ImpostoImportacaoExitResult();
      result.ImpostoImportacao = request.ImpostoImportacao;
      if (request.ImpostoImportacao.HasValue)
      {
        result.ImpostoImportacao = new Decimal?(request.ValTotalNotaItem * (request.ImpostoImportacao.GetValueOrDefault(0M) / new Decimal(100)));
      }
      return result;
    }
    #endregion

      #region ImportacaoClick
    /// <summary>
    /// When the import checkbox is 'S', loads import fields (DI, exporter, clearance place and
    /// date, manufacturer code) from the invoice's items and returns the last row read, or the
    /// request itself when no row comes back or the box is unchecked.
    /// </summary>
    public ImportacaoNotaItemClickResult ImportacaoClick(ImportacaoNotaItemClickRequest request)
    {
      ImportacaoNotaItemClickResult result = request;
      if (request.CkbImportacao == 'S')
      {
        // Filters by invoice key only, so every item row matches and LastOrDefault picks the last
        // one returned.
        string sql = "select NFE_NUMERO_DI NfeNumeroDi,\n                                    NFE_COD_EXPORTADOR NfeCodExportador,\n                                    NFE_UF_DESEMBARACO NfeUfDesembaraco,\n                                    IMPOSTO_IMPORTACAO,\n                                    NFE_DATA_DI NfeDataDi,\n                                    NFE_LOCAL_DESEMBARACO NfeLocalDesembaraco, \n                                    NFE_DATA_DESEMBARACO NfeDataDesembaraco, \n                                    NFE_CODITEM_FABRICANTE  NfeCoditemFabricante\n                        from FAT_MOVIMENTO_ITEM \n                        where EMPRESA = :Empresa\n                          and REVENDA = :Revenda\n                          and NUMERO_NOTA_FISCAL = :NumeroNotaFiscal\n                          and SERIE_NOTA_FISCAL = :SerieNotaFiscal\n                          and TIPO_TRANSACAO = :TipoTransacao\n                          and CONTADOR = :Contador ";
        // The request is passed as the parameter object for the named placeholders.
        result = base.DbContext.ObterLista<ImportacaoNotaItemClickResult>(sql, (object) request).LastOrDefault<ImportacaoNotaItemClickResult>() ?? result;
      }
      return result;
    }
    #endregion

      #region CodtributacaoItemExit
    /// <summary>
    /// Runs when the item's tax code changes: derives the CFOP from revenda UF, transaction,
    /// client, tax code and the stock item's fiscal position, then the profit margin and PIS/COFINS
    /// percentages from the same inputs.
    /// </summary>
    public CodtributacaoItemExitResult CodtributacaoItemExit(CodtributacaoItemExitRequest request)
    {
      CodtributacaoItemExitResult result = new CodtributacaoItemExitResult();
      GerRevendaModulo gerRevenda = new GerRevendaModulo(request.Empresa, request.Revenda);
      string uf = gerRevenda.ObterUf(request.Empresa, request.Revenda);
      PecItemEstoqueCompletoModel pecItemEstoque = new PecItemEstoqueModulo().GetPecItemEstoque(request.Empresa, request.ItemEstoque ?? 0);
      int codfiscalOperacao = GerRetornaCodigoFiscalDeOperacao.RetornaCFO(request.Empresa, request.Revenda, uf, request.VariaveisDinamicas.Transacao, request.VariaveisDinamicas.CodCliente ?? 0, request.CodtributacaoItem ?? 0, "P", "", pecItemEstoque.PosicaoFiscal, 0, (ParametrosRevendaParaCalculoCodigoTributacaoModel) null, (ParametrosClienteParaCodigoTributacaoModel) null, 0);
      // RetornaCFO returns -1 when no fiscal operation fits; the item cannot go on until a
      // reference is registered.
      if (codfiscalOperacao == -1)
        throw new BeltaroException("Não foram encontradas operações fiscais para esta situação. \r\n\r\nA referência deve ser cadastrada em [Faturamento - Cadastros - Referência Código Fiscal Operação] ou [Faturamento - Cadastros - Ref. NCM x Cód. Trib x CFOP].");
      result.CodfiscalOperacao = new int?(codfiscalOperacao);
      result.PctMargemLucroItem = new double?((double) FuncoesGerais.BuscaPercMargemLucro(request.Empresa, request.Revenda, request.VariaveisDinamicas.CodCliente ?? 0, request.CodtributacaoItem ?? 0, request.VariaveisDinamicas.Transacao, uf, pecItemEstoque.PosicaoFiscal, (pecItemEstoque.ItemDeFabrica ?? 'N').ToString()));
      double pPct = 0.0;
      double cPct = 0.0;
      // Both percentages come back through ref variables that start at 0.
      new FatRefNcmCodTribModulo().RetornaPctPisPctCofins(request.Empresa, request.Revenda, uf, request.VariaveisDinamicas.Transacao, request.VariaveisDinamicas.CodCliente ?? 0, request.CodtributacaoItem ?? 0, "P", "", pecItemEstoque.PosicaoFiscal, ref pPct, ref cPct);
      result.PctPis = new double?(pPct);
      result.PctCofins = new double?(cPct);
      return result;
    }
    #endregion

      #region ValPesoLiquidoExit
    /// <summary>
    /// Splits header import costs by net-weight share: each value = item weight / total weight ×
    /// header total. Example: 20 kg of 100 kg with a SISCOMEX total of 50.00 gives 10.00. A zero
    /// item weight or zero total weight sets all three to 0 and skips the division.
    /// </summary>
    public ValPesoLiquidoExitResult ValPesoLiquidoExit(ValPesoLiquidoExitRequest request)
    {
      ValPesoLiquidoExitResult result = new ValPesoLiquidoExitResult();
      if (request.ValPesoLiquido > 0M && request.Variaveis.ValPesoLiquidoTotal > 0M)
      {
        result.ValTxsiscomex = request.ValPesoLiquido / request.Variaveis.ValPesoLiquidoTotal * request.Variaveis.TaxaSiscomexTotal;
        result.ValDespAduaneira = request.ValPesoLiquido / request.Variaveis.ValPesoLiquidoTotal * request.Variaveis.ValDespAduaneiraTotal;
        result.ValAfrmm = request.ValPesoLiquido / request.Variaveis.ValPesoLiquidoTotal * request.Variaveis.ValAfrmmTotal;
      }
      else
      {
        result.ValTxsiscomex = new Decimal?(0M);
        result.ValDespAduaneira = new Decimal?(0M);
        result.ValAfrmm = new Decimal?(0M);
      }
      return result;
    }
    #endregion

      #region RetornaListaCodigoTributacaoNotaEntrada
    /// <summary>
    /// Lists entry-note tax codes filtered by the UF held in VariaveisDinamicas, the transaction
    /// and the client category (0 when missing).
    /// </summary>
    public List<RetornaCodigoTributacao> RetornaListaCodigoTributacaoNotaEntrada(RetornaListaCodigoNotaEntradaRequest request)
    {
      FatClienteModel fatCliente = new FatClienteModulo().GetFatCliente(request.Variaveis.CodCliente ?? 0);
      return new GerCodigoTributacaoModulo().RetornaListaCodigoTributacaoNotaEntrada(request.Empresa, request.Revenda, request.Variaveis.UFFornecedor, request.Variaveis.Transacao, new int?(fatCliente.Categoria ?? 0));
    }
    #endregion

    #region RetornaListaCodfiscalOperacaoNotaEntrada
    /// <summary>
    /// Same filters, returning CFOP options.
    /// </summary>
    public List<FatCodfiscalOperacaoCombo> RetornaListaCodfiscalOperacaoNotaEntrada(RetornaListaCodigoNotaEntradaRequest request)
    {
      FatClienteModel fatCliente = new FatClienteModulo().GetFatCliente(request.Variaveis.CodCliente ?? 0);
      return new FatCodfiscalOperacaoModulo().RetornaListaCodfiscalOperacaoNotaEntrada(request.Empresa, request.Revenda, request.Variaveis.UFFornecedor, request.Variaveis.Transacao, new int?(fatCliente.Categoria ?? 0));
    }
    #endregion

    #region PecaEquivalenteSelecionadaClick
    /// <summary>
    /// Checks that the equivalent stock item exists and appears on the invoice, then copies its
    /// code, description and public code into the receiving/transfer fields of the model.
    /// </summary>
    public PecaEquivalenteModel PecaEquivalenteSelecionadaClick(PecaEquivalenteSelecionadaClickRequest request)
    {
      PecaEquivalenteModel pecaEquivalente = request.PecaEquivalente;
      PecItemEstoqueCompletoModel pecItemEstoque = new PecItemEstoqueModulo().GetPecItemEstoque(request.Empresa, request.ItemEstoque);
      if (pecItemEstoque == null)
        throw new BeltaroException("Item não cadastrado.");
      if (new FatMovimentoItemModulo().ObtemDadosItemNota(pecaEquivalente.Empresa, pecaEquivalente.Revenda, request.ItemEstoque, pecaEquivalente.NumeroNotaFiscal, pecaEquivalente.SerieNotaFiscal, pecaEquivalente.TipoTransacao, pecaEquivalente.Contador) == null)
        throw new BeltaroException("Item informado não se encontra na nota");
      pecaEquivalente.ItemEstoqueRecebTransf = pecItemEstoque.ItemEstoque;
      pecaEquivalente.DesItemEstoqueRt = pecItemEstoque.DesItemEstoque;
      pecaEquivalente.ItemEstoquePubRt = pecItemEstoque.ItemEstoquePub;
      return pecaEquivalente;
    }
    #endregion

    #region AtualizarPedidoItens
    /// <summary>
    /// Fills the pedido on invoice items that lack one, after a confirmation round trip. Each such
    /// item gets the pedido found for its stock item, limited to the note's client when
    /// ValidaFornecedorPedido is 'S'.
    /// </summary>
    public void AtualizarPedidoItens(AtualizarPedidoItensRequest pFiltro)
    {
      PecParametroModel pParametro = new PecParametroModulo().ObterRegistroPecParametro(pFiltro.Empresa, pFiltro.Revenda);
      FatMovimentoCapaDadosModel notaCapa = new FatMovimentoCapaModulo().ObterRegistroFatMovimentoCapa(pFiltro);
      List<ItemEntradaSimplificadoModel> itensEntrada = new FatMovimentoItemModulo().ItensEntradaSimplificado(pFiltro.Empresa, pFiltro.Revenda, pFiltro.NumeroNotaFiscal, pFiltro.SerieNotaFiscal, pFiltro.TipoTransacao, pFiltro.Contador);
      // An invoice with no items returns before asking for confirmation.
      if (itensEntrada.Count == 0)
        return;
      // The first call throws code 208 with a yes/no dialog; only a resend answered "S" updates,
      // any other answer returns without changes.
      if (string.IsNullOrEmpty(pFiltro.PerguntaItensPossuemPedidoAssociado))
      {
        string msg = "Confirma atualização do pedido no item ?\r\nPara os itens que não possuem pedido associado será gravado o primeiro pedido válido.";
        throw new BeltaroException("Operação necessita de confirmação", "", (System.Diagnostics.StackTrace) null, 208, "", (object) ConfiguracoesComunsDeDialogo.PerguntaSimNao(msg));
      }
      if (pFiltro.PerguntaItensPossuemPedidoAssociado == "S")
      {
        foreach (ItemEntradaSimplificadoModel itemEntrada in itensEntrada)
        {
          if (string.IsNullOrEmpty(itemEntrada.Pedido))
          {
            string pedido = "";
            if (pParametro.ValidaFornecedorPedido == 'S')
            {
              PecPedidoModulo pecPedidoFornecedorModulo = new PecPedidoModulo();
              pedido = pecPedidoFornecedorModulo.RetornaPedidoPecaCliente(pFiltro.Empresa, pFiltro.Revenda, itemEntrada.ItemEstoque, notaCapa.Cliente ?? 0);
            }
            else
              pedido = new PecPedidoModulo().RetornaPedidoPeca(pFiltro.Empresa, pFiltro.Revenda, itemEntrada.ItemEstoque);
            if (!string.IsNullOrEmpty(pedido))
            {
              // The update matches by ITEM_ESTOQUE, so every line of this invoice with that stock
              // item gets the pedido, including lines that already had one.
              string sql = "update FAT_MOVIMENTO_ITEM \n                          set PEDIDO = :pedido\n                          where EMPRESA = :Empresa\n                            and REVENDA = :Revenda\n                            and NUMERO_NOTA_FISCAL = :NumeroNotaFiscal\n                            and SERIE_NOTA_FISCAL = :SerieNotaFiscal\n                            and TIPO_TRANSACAO = :TipoTransacao\n                            and CONTADOR = :Contador\n                            and  ITEM_ESTOQUE = :ItemEstoque ";
              base.DbContext.Execute(sql, (object) new
              {
                pedido = pedido,
                Empresa = pFiltro.Empresa,
                Revenda = pFiltro.Revenda,
                NumeroNotaFiscal = pFiltro.NumeroNotaFiscal,
                SerieNotaFiscal = pFiltro.SerieNotaFiscal,
                TipoTransacao = pFiltro.TipoTransacao,
                Contador = pFiltro.Contador,
                ItemEstoque = itemEntrada.ItemEstoque
              }, (System.Data.IDbTransaction) null, true, false);
            }
          }
        }
      }
    }
    #endregion
      #region ObterInputVisiveisItemNota
    /// <summary>
    /// Computes visibility and enabled flags for the item inputs from VariaveisDinamicas, the
    /// parameters, user permission 588 and the XML-import state of the note.
    /// </summary>
    public ObterInputVisiveisItemNotaResult ObterInputVisiveisItemNota(ObterInputVisiveisItemNotaRequest request)
    {
      ObterInputVisiveisItemNotaResult result = new ObterInputVisiveisItemNotaResult();
      PecParametroModulo pParametro = new PecParametroModulo();
      PecParametroModel pecParametro = pParametro.ObterRegistroPecParametro(request.Empresa, request.Revenda);
      if (request.VariaveisDinamicas.CkbUsarEsteVlrFrete == 'S')
        result.ValFreteVisible = false;
      else
        result.ValFreteVisible = true;
      result.CodtributacaoItemVisible = request.VariaveisDinamicas.PedeCodTributacao;
      result.TabDadosOSNFDevolucaoVisible = pecParametro.PecaMaisDeUmaTributacao == 'S';
      // The tax code is preset only when the user may pick it and one was chosen (not -1).
      if (request.VariaveisDinamicas.PedeCodTributacao && request.VariaveisDinamicas.CodTributacao != -1)
        result.CodtributacaoItem = new int?(request.VariaveisDinamicas.CodTributacao);
      // A null VlrTotal fails the comparison, so only a positive total prefills the item value.
      if (request.VariaveisDinamicas.VlrTotal > 0M)
        result.ValTotalNotaItem = request.VariaveisDinamicas.VlrTotal.GetValueOrDefault(0M);
      if (new FuncoesGerais().PermissaoFuncao(request.Usuario, 588))
      {
        result.PctPisEnabled = true;
        result.PctCofinsEnabled = true;
      }
      else
      {
        result.PctPisEnabled = false;
        result.PctCofinsEnabled = false;
      }
      FatClienteModel fatCliente = new FatClienteModulo().GetFatCliente(request.VariaveisDinamicas.CodCliente ?? 0);
      bool xML = this.VerificaXMLImportado(request.Empresa, request.Revenda, request.VariaveisDinamicas.NotaFiscal, request.VariaveisDinamicas.Serie, request.VariaveisDinamicas.Contador, request.VariaveisDinamicas.Transacao);
      // Items of an XML-imported note with a chosen tax code and a client accepting XML changes
      // are locked: values, item search and include are disabled, and the stock and quantity tabs
      // are shown.
      if (request.VariaveisDinamicas.CodTributacao > -1 && xML && fatCliente.AceitaAlteracaoXml == 'S')
      {
        result.TabItemEstoqueVisible = true;
        result.TabQuantidadesVisible = true;
        result.ItemEstoquePubEnabled = false;
        result.DesItemEstoqueEnabled = false;
        result.QuantidadeEnabled = false;
        result.ValTotalNotaItemEnabled = false;
        result.ValBaseIpiEnabled = false;
        result.AliquotaIpiEnabled = false;
        result.ValIpiEnabled = false;
        result.PerDescontoEnabled = false;
        result.ValDescontoEnabled = false;
        result.PctMargemLucroItemEnabled = false;
        result.ValFreteEnabled = false;
        result.ProcurarEnabled = false;
        result.BtnIncluiEnabled = false;
      }
      else
      {
        result.ItemEstoquePubEnabled = true;
        result.DesItemEstoqueEnabled = true;
        result.QuantidadeEnabled = true;
        result.ValTotalNotaItemEnabled = true;
        result.ValBaseIpiEnabled = true;
        result.AliquotaIpiEnabled = true;
        result.ValIpiEnabled = true;
        result.PerDescontoEnabled = true;
        result.ValDescontoEnabled = true;
        result.PctMargemLucroItemEnabled = true;
        result.ValFreteEnabled = true;
        result.ProcurarEnabled = true;
        result.BtnIncluiEnabled = true;
      }
      // The OS number field appears only with WMS integration and an OS number in the request.
      if (request.VariaveisDinamicas.UsarIntegracaoWMS)
      {
        int? nroOs = request.NroOs;
        if (nroOs.HasValue)
          result.NroOsVisible = true;
      }
      return result;
    }
    #endregion

    #region VerificaXMLImportado
    /// <summary>
    /// True only when the header exists, has an NfeChaveAcesso, TipoNf 'E' and model code "55" or
    /// "57".
    /// </summary>
    public bool VerificaXMLImportado(int empresa, int revenda, long numeroNotaFiscal, string serieNotaFiscal, int contador, string tipoTransacao)
    {
      bool NotaImportadaPorXML = false;
      FatMovimentoCapaDadosModel notaCapa = new FatMovimentoCapaModulo().ObterRegistroFatMovimentoCapa(new FatMovimentoCapaBaseModel()
      {
        Empresa = empresa,
        Revenda = revenda,
        NumeroNotaFiscal = numeroNotaFiscal,
        SerieNotaFiscal = serieNotaFiscal,
        Contador = contador,
        TipoTransacao = tipoTransacao
      });
      if (notaCapa != null && !string.IsNullOrEmpty(notaCapa.NfeChaveAcesso))
      {
        if (notaCapa.TipoNf == 'E' && (notaCapa.CodModeloNfUsofiscal == "55" || notaCapa.CodModeloNfUsofiscal == "57"))
          NotaImportadaPorXML = true;
      }
      return NotaImportadaPorXML;
    }
    #endregion
    }
}
