/*
 * Decides whether an item's discount stays within the maximum percentage set for its company and
 * stock item, returning an approval flag and a message. The limit is looked up and rounded to two
 * places. When it is zero or less, no check runs and the item is approved with an empty message.
 * Otherwise the item, passed by ref, is prepared and checked against the discount implied by a new
 * price or by a requested value or percentage. It then goes through the quantity, profitability
 * and recording steps. Last, both the stored discount and one recomputed from totals are compared
 * with the limit.
 */
using MelveLin.DTO.Interfaces;
using CNPComponentes = MelveLin.Utils.CNPComponentes;
using MelveLin.DTO.Interfaces.Pecas;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Infra.Modulos;
using MelveLin.Pecas.Model;
using MelveLin.Utils;
using System.Data.Common;
using System.Linq.Expressions;
using static MelveLin.Utils.CNPComponentes.DoubleExtensions;

namespace MelveLin.Pecas.Modulos
{
    using lock_type_indiceItemLock = System.Object;
    public partial class SelPecaPaiSelectionModulo : BaseModulo, MelveLin.DTO.Interfaces.Pecas.ISelPecaPaiSelectionModulo
    {
        static readonly lock_type_indiceItemLock indiceItemLock = new lock_type_indiceItemLock();

        #region Verifica Desconto Maximo Item

        public (bool liberado, string mensagem) VerificaDescontoMaximoPermitidoItem(SelPecaPaiInsereNaSelecaoModel dadosItem, double? novoPreco,
            PecItemEstoqueAcrescimo criteriosDesconto = null, PecParametroDescontoMaximoItem parametroDescontoMaximoItem = null, bool bloqueiaTela = false,
            DbTransaction dbTransaction = null)
        {
            // Liberado
            bool liberado = true;
            // Stays empty unless a limit applies and the final step fills it.
            string mensagem = string.Empty;

            // Busca o percentual maximo de desconto permitido
            PecItemEstoqueModulo pecItemEstoqueModulo = new PecItemEstoqueModulo();
            double percDescontoMaximoPermitido = pecItemEstoqueModulo.BuscaPercentualDescontoMaximoPermitido(dadosItem.dadosOrigem.configuracaoOrigem.Empresa, dadosItem.dadosDoItem.ItemEstoque)
                                                                .Arredonda(2);
            // A limit of zero or less means the item has no maximum, so the result is (true,
            // empty).
            if (percDescontoMaximoPermitido > 0)
            {
                // Prepara verificacao
                PreparaVerificacaoDescontoMaximoPermitidoItem(ref dadosItem);

                // Remains 0 when no requested discount is positive, so the comparison after the
                // requested-discount branch then tests 0.
                double descontoPercentual = 0;

                // Verifica desconto com o a alteracao do preco
                if (novoPreco.HasValue && novoPreco.Value > 0 && parametroDescontoMaximoItem == null)
                {
                    // The quantity cancels out: initial unit 100 and new price 85 give (1 -
                    // 85/100) * 100 = 15%.
                    descontoPercentual = ((1 - (novoPreco.Value * dadosItem.dadosDoItem.Quantidade) / (dadosItem.ValorUnitarioInicial.Value * dadosItem.dadosDoItem.Quantidade)) * 100).Arredonda(2);
                    ComparaDescontoComPermitido(ref liberado, descontoPercentual, percDescontoMaximoPermitido);

                    // The price-based check runs after the comparison, so the comparison sees the
                    // price as requested.
                    VerificaDescontoMaximoPermitidoAlteraPreco(ref dadosItem, novoPreco, criteriosDesconto);
                }

                // Verifica desconto com a alteracao do desconto
                if (novoPreco.HasValue && novoPreco.Value > 0 && parametroDescontoMaximoItem != null)
                {
                    // With neither value nor percentage given, this path adds no comparison.
                    if (parametroDescontoMaximoItem.ValorDescontoDesejado != null
                        || parametroDescontoMaximoItem.PercentualDescontoDesejado != null)
                    {
                        //valor
                        if (parametroDescontoMaximoItem.ValorDescontoDesejado != null && parametroDescontoMaximoItem.ValorDescontoDesejado > 0)
                        {
                            // A money value is turned into a percentage of the initial unit price:
                            // 12 off 80 gives 15%. A positive value wins over any percentage.
                            descontoPercentual = ((double)parametroDescontoMaximoItem.ValorDescontoDesejado / (double)dadosItem.ValorUnitarioInicial * 100)
                                                        .Arredonda(2);
                        }
                        else
                        {
                            //percentual
                            if (parametroDescontoMaximoItem.PercentualDescontoDesejado > 0)
                            {
                                // A percentage is used as given, only rounded to two places.
                                descontoPercentual = ((double)parametroDescontoMaximoItem.PercentualDescontoDesejado).Arredonda(2);
                            }
                        }

                        ComparaDescontoComPermitido(ref liberado, descontoPercentual, percDescontoMaximoPermitido);

                        // The price, criteria, parameters and transaction go on to the step that
                        // applies the discount to the item.
                        VerificaDescontoMaximoPermitidoAlteraPrecoPorDesconto(ref dadosItem, novoPreco, criteriosDesconto, parametroDescontoMaximoItem, dbTransaction);
                    }
                }

                // Verifica desconto com a alteracao da quantidade
                VerificaDescontoMaximoPermitidoAlteraQuantidade(ref dadosItem, parametroDescontoMaximoItem, dbTransaction);

                // Verifica desconto com a alteracao da rentabilidade
                VerificaDescontoMaximoPermitidoAlteraDescontoPorRentabilidade(ref dadosItem, novoPreco, parametroDescontoMaximoItem);

                // Efetiva a alteracao
                VerificaDescontoMaximoPermitidoGravarItem(ref dadosItem, parametroDescontoMaximoItem);

                // Valida o desconto atual
                ComparaDescontoComPermitido(ref liberado, dadosItem.detalhesDesconto.descontoPercentual, percDescontoMaximoPermitido);

                // Worked case: initial unit 50, quantity 2 gives total 100; current unit 48 with
                // discount 6 gives 96 - 6 = 90, so descontoAtual is 10%.
                double total = ((double)dadosItem.ValorUnitarioInicial * dadosItem.dadosDoItem.Quantidade).Trunca(2);
                double totalDesconto = (dadosItem.dadosDoItem.ValorUnitario * dadosItem.dadosDoItem.Quantidade - dadosItem.dadosDoItem.Desconto).Trunca(2);
                double descontoAtual = ((1 - totalDesconto / total) * 100).Arredonda(2);
                ComparaDescontoComPermitido(ref liberado, descontoAtual, percDescontoMaximoPermitido);

                // The message is built from the final flag, the recomputed discount and the limit;
                // bloqueiaTela is passed through unchanged.
                FinalizaVerificaoDescontoMaximoPermitido(ref mensagem, liberado, dadosItem, descontoAtual, percDescontoMaximoPermitido, bloqueiaTela);
            }

            return (liberado, mensagem);
        }
        #endregion
    }
}
