/*
 * Builds the counter-sale item record for one attendance line from a selection payload. It either
 * creates a fresh record or loads the stored one for editing, then overwrites it with the
 * payload's quantity, prices, taxes and discounts. Quantity and item index are checked first, and
 * transaction type and sale type are resolved before the item is built. Expenses and profitability
 * are computed only after prices and quantity are set. The request flag is evaluated last, on the
 * fully filled item.
 */
using AspNetCore.Reporting;
using iTextSharp.text;
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Attributes;
using MelveLin.DTO.Enum;
using MelveLin.DTO.Interfaces.Pecas;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Financeiro;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Infra.Modulos;
using MelveLin.Seguranca;
using MelveLin.Utils;
using MelveLin.Utils.Extensions;
using Newtonsoft.Json;
using RestSharp;
using System;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Pecas.Modulos
{
    public partial class AtendimentoBalcaoModulo : BaseModulo, IAtendimentoBalcaoModulo
    {

        /// <summary>
        /// Returns the item for saving; with insereNovo false, any field not assigned below keeps
        /// the value loaded from storage.
        /// </summary>
        private PecPecaBalcaoModel PreencheDadosAtendimentoBalcaoEdicao(SelPecaPaiInsereNaSelecaoModel dadosDoItem, bool insereNovo, char? tipoVenda, bool usaMaisDeUmaTributacao)
        {
            // A negative quantity throws a warning and zero becomes 1, so Quantidade is always
            // positive afterwards; the expense division further down relies on this.
            if (dadosDoItem.dadosDoItem.Quantidade < 0)
            {
                throw new BeltaroException("Quantidade deve ser maior que zero!", "", null, CodigoStatusWarning);
            }
            else if (dadosDoItem.dadosDoItem.Quantidade.IsEqual(0.0d))
            {
                dadosDoItem.dadosDoItem.Quantidade = 1;
            }

            // ContadorItem is required in both modes: a new item uses it as Ordem, and an edit
            // uses it as the lookup key.
            int indice = dadosDoItem.dadosDoItem.ContadorItem ?? throw new BeltaroException("Indice do item (dadosDoItem.ContadorItem) é um campo obrigatório", "", null, CodigoStatusWarning);

            // Only the insert path checks contato explicitly, but the lines below read
            // contato.Value in both modes, so it must be set for edits too.
            if (insereNovo)
                _ = dadosDoItem.contato ?? throw new BeltaroException("Número de identificação do atendimento (contato) é um campo obrigatório para essa operação", "", null, CodigoStatusWarning);

            // The transaction type stored on the contact is used first; when it is null or empty,
            // the client code is looked up and the type is searched from it.
            string tipoTransacao = CacContatoModulo.ObterTipoTransacao(dadosDoItem.dadosOrigem.configuracaoOrigem.Empresa, dadosDoItem.dadosOrigem.configuracaoOrigem.Revenda, dadosDoItem.contato.Value);
            if (string.IsNullOrEmpty(tipoTransacao))
            {
                var IFModuloPrecoCusto = new PecPrecoCustoModulo();

                int? codcli = IFModuloPrecoCusto.AchaCodigoCliente(dadosDoItem.dadosOrigem.configuracaoOrigem.Empresa, dadosDoItem.dadosOrigem.configuracaoOrigem.Revenda, dadosDoItem.contato ?? 0);

                tipoTransacao = selPecaPai.PesquisaTipoTransacao(dadosDoItem.dadosOrigem.configuracaoOrigem, dadosDoItem.contato, codcli);
            }

            // With no sale type given, the default modality of the attendance's selected
            // department is used.
            if (!tipoVenda.HasValue)
            {
                var departamento = GetDepartamentoSelecionado(dadosDoItem.dadosOrigem.configuracaoOrigem.Empresa, dadosDoItem.dadosOrigem.configuracaoOrigem.Revenda, dadosDoItem.contato.Value);
                
                tipoVenda = ModalidadePadraoParaTipoVenda(departamento);
            }

            // A new item starts with zero committed and packing-list quantities, flags 'N' and
            // situation 'A'; the 'V' fallback applies only if tipoVenda is still null.
            var Item = insereNovo
                ? new PecPecaBalcaoModel
                {
                    Empresa = dadosDoItem.dadosOrigem.configuracaoOrigem.Empresa,
                    Revenda = dadosDoItem.dadosOrigem.configuracaoOrigem.Revenda,
                    Usuario = dadosDoItem.dadosOrigem.configuracaoOrigem.Usuario,
                    AtendeBalcao = dadosDoItem.contato.Value,
                    ItemEstoque = dadosDoItem.dadosDoItem.ItemEstoque,
                    QtdeRomaneio = 0,
                    Comprometido = 'N',
                    Romaneio = 'N',
                    Situacao = 'A',
                    TipoVenda = tipoVenda ?? 'V',
                    QtdeComprometida = 0,
                    CalculaIpi = 'N',
                    TipoTransacao = tipoTransacao,
                    Ordem = dadosDoItem.dadosDoItem.ContadorItem
                }
                : BuscaItemAtendimento(dadosDoItem.dadosOrigem.configuracaoOrigem.Empresa, dadosDoItem.dadosOrigem.configuracaoOrigem.Revenda, dadosDoItem.contato.Value, (int)dadosDoItem.dadosDoItem.ContadorItem);

            // The entry-invoice reference is copied only when several taxations are in use and an
            // entry item was supplied.
            if (usaMaisDeUmaTributacao && dadosDoItem.ItemNotaEntrada != null)
            {
                Item.EmpresaNotaFiscalEntrada = dadosDoItem.ItemNotaEntrada.Empresa;
                Item.RevendaNotaFiscalEntrada = dadosDoItem.ItemNotaEntrada.Revenda;
                Item.NumeroNotaFiscalEntrada = dadosDoItem.ItemNotaEntrada.NumeroNotaFiscal;
                Item.SerieNotaFiscalEntrada = dadosDoItem.ItemNotaEntrada.SerieNotaFiscal;
                Item.TipoTransacaoNotaFiscalEntrada = dadosDoItem.ItemNotaEntrada.TipoTransacao;
                Item.ContadorNotaFiscalEntrada = dadosDoItem.ItemNotaEntrada.Contador;
                Item.OrdemItemNf = dadosDoItem.ItemNotaEntrada.OrdemItemNf;
                Item.NfeChaveAcessoEntrada = dadosDoItem.ItemNotaEntrada.NfeChaveAcesso;
                Item.CodigoTributacaoItemEntrada = dadosDoItem.ItemNotaEntrada.CodigoTributacaoItem;
                Item.CodFisOpeItemEntrada = dadosDoItem.ItemNotaEntrada.CodigoFiscalOperacao;
            }

            // Available stock is read again on every call, including edits.
            Item.QtdeDisponivel = QuantidadeDisponivel(dadosDoItem.dadosOrigem.configuracaoOrigem.Empresa, dadosDoItem.dadosOrigem.configuracaoOrigem.Revenda, dadosDoItem.dadosDoItem.ItemEstoque);

            Item.Quantidade = Convert.ToDecimal(dadosDoItem.dadosDoItem.Quantidade);
            // The promotional discount is treated as 0 when null; for example, Desconto 5 plus
            // promo 2 gives 7 before Trunca(4).
            Item.ValDesconto = Convert.ToDecimal((dadosDoItem.dadosDoItem.Desconto + (dadosDoItem.dadosDoItem.DescontoBeltaroPromo ?? 0)).Trunca(4));
            Item.ValUnitario = Convert.ToDecimal((dadosDoItem.dadosDoItem.ValorUnitario).Trunca(2));
            // Holds the untrimmed unit price, while ValUnitario above goes through Trunca(2).
            Item.ValUnitario4Casas = Convert.ToDecimal(dadosDoItem.dadosDoItem.ValorUnitario);
            Item.BaseIcmsRetido = (decimal)dadosDoItem.detalhesDesconto.impostos.IcmsRetido.Base;

            // With multiple taxations and an entry-invoice item present, the total comes from
            // that item.
            if (usaMaisDeUmaTributacao && dadosDoItem.ItemNotaEntrada != null)
            {
                Item.ValTotal = (decimal)dadosDoItem.ItemNotaEntrada.ValorTotalItem;
            }
            else
            {
                Item.ValTotal = (decimal)dadosDoItem.detalhesDesconto.valorTotal;
            }

            Item.ValorIcmsRetido = (decimal)dadosDoItem.detalhesDesconto.impostos.IcmsRetido.Valor;
            Item.ValIpi = (decimal)dadosDoItem.detalhesDesconto.impostos.Ipi.Valor;
            // The IPI base from the details is per unit and is multiplied by quantity; for
            // example, base 50 with quantity 3 gives 150.
            Item.BaseIpi = (decimal)(dadosDoItem.detalhesDesconto.impostos.Ipi.Base * dadosDoItem.dadosDoItem.Quantidade);
            Item.ValCusto = (decimal)dadosDoItem.detalhesDesconto.custoUnitario;
            Item.AliquotaIpi = (decimal)dadosDoItem.detalhesDesconto.impostos.Ipi.Aliquota;
            if (dadosDoItem.detalhesDesconto.impostos.ValorIcmsOperacaoPropria.HasValue)
            {
                Item.ValIcmsOperPropria = (decimal)dadosDoItem.detalhesDesconto.impostos.ValorIcmsOperacaoPropria.Value;
            }
            else
            {
                // When no own-operation ICMS value is given, the item keeps what it already holds,
                // or zero if that is null.
                Item.ValIcmsOperPropria = Item.ValIcmsOperPropria ?? Decimal.Zero;
            }

            Item.PerDesconto = (decimal)dadosDoItem.detalhesDesconto.descontoPercentual;

            // With no value given, ValIcmsComoDesconto is left as it was, so an edited item keeps
            // its stored value.
            if (dadosDoItem.detalhesDesconto.impostos.ValorIcmsComoDesconto.HasValue)
            {
                Item.ValIcmsComoDesconto = (decimal)dadosDoItem.detalhesDesconto.impostos.ValorIcmsComoDesconto.Value;
            }

            // This receives the item as filled so far, so it must run after quantity, totals and
            // taxes are set.
            decimal despesaRateadaPorItem = new SelPecaPaiSelectionModulo().CalculaValorDespesa(Item, dadosDoItem.dadosOrigem.configuracaoOrigem, true);

            // The apportioned expense becomes a per-unit value; for example, 30 spread over
            // quantity 3 gives 10.00.
            Item.ValDespesas = (despesaRateadaPorItem / Item.Quantidade).Arredonda(2);
            // Totals of 0.009 or less skip the division and give zero profitability; for example,
            // total 200, expense 20, cost 40 and quantity 3 give 100*(200-20-120)/200 = 30.
            if (Item.ValTotal > 0.009M)
            {
                Item.Rentabilidade = (100 * (Item.ValTotal - despesaRateadaPorItem - ((Item.ValCusto ?? Decimal.Zero) * Item.Quantidade)) / Item.ValTotal).Arredonda(2);
            }
            else
            {
                Item.Rentabilidade = 0;
            }


            // Clearing Solicitacao first means the check receives the item without a previous
            // request value.
            Item.Solicitacao = null;
            Item.Solicitacao = VerificaCondicaoSolicitacao(Item);
            // New items start as not authorized; edits set Autorizado to null.
            Item.Autorizado = insereNovo
                    ? 'N'
                    : (char?)null;

            // An empty purchase order leaves the existing value alone, so an edit keeps its stored
            // order.
            if (!string.IsNullOrEmpty(dadosDoItem.dadosDoItem.OrdemCompraCliente))
            {
                Item.OrdemCompraCliente = dadosDoItem.dadosDoItem.OrdemCompraCliente;
            }

            // Unlike the order field above, a code of zero or less clears the purchase-order item
            // link.
            if (dadosDoItem.dadosDoItem.CodigoItemPedidoCompra > 0)
            {
                Item.CodItemPedidoCompra = dadosDoItem.dadosDoItem.CodigoItemPedidoCompra;
            }
            else
            {
                Item.CodItemPedidoCompra = null;
            }
            // The total discount percentage is preferred when present; otherwise the plain
            // percentage is used.
            Item.PerDesconto = (decimal)(dadosDoItem.detalhesDesconto.descontoPercentualTotal ?? dadosDoItem.detalhesDesconto.descontoPercentual);

            // The description is replaced only when a wildcard item is allowed and its text is not
            // blank.
            if (dadosDoItem?.dadosDoItem?.PermitirItemCoringa == true)
            {
                if (!string.IsNullOrWhiteSpace(dadosDoItem?.dadosDoItem?.ItemCoringa))
                {
                    Item.Descricao = dadosDoItem.dadosDoItem.ItemCoringa;
                }
            }

            Item.IndTot = dadosDoItem.dadosDoItem.IndTot;

            return Item;
        }

    }
}
