/*
 * Adjusts one part line on a selection screen: it decides which value, discount and quantity
 * fields the user may see or edit, and it validates and applies changes to quantity, unit price,
 * gratuity and discount. Each public change method takes a SelPecaPaiInsereNaSelecaoModel, changes
 * it in place and returns it. A refusal either throws BeltaroException with CodigoStatusWarning or
 * sets detalhesDesconto.Mensagem and returns early, leaving the value unchanged. Accepted changes
 * first pass VerificaDescontoMaximoPermitidoItem, then write the new value into dadosDoItem, and
 * then rebuild detalhesDesconto through CalculaDetalhesDesconto. When the company runs more than
 * one tax regime, quantity changes also split the line across entry invoices.
 */
using MelveLin.DTO.Exceptions;
using MelveLin.DTO.Interfaces.Pecas;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Pecas;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulos;
using MelveLin.Pecas.Modulos;
using MelveLin.Utils.CNPComponentes;
using Microsoft.EntityFrameworkCore;
using Microsoft.IdentityModel.Tokens;
using QRCoder;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Net.Http;
using System.Xml.Linq;
using Dapper;
using System.Runtime.CompilerServices;

namespace MelveLin.Pecas.Modulos
{
    public partial class SelPecaPaiSelectionModulo : BaseModulo, ISelPecaPaiSelectionModulo
    {
        #region Permissoes para visualizar e editar informações de valor na seleção

        /// <summary>
        /// Configura as exibições de acordo com as permissões do usuário que está executando a operação que chama a tela de seleção 
        /// </summary>
        public SelPecaPaiInsereNaSelecaoModel ConfiguraPermissoesSelecaoDeItem(int usuario, int empresa, int revenda,
                                                     int? codigoOrigem = null,
                                                     long? contato = null,
                                                     SelPecaPaiInsereItemModel dadosPesquisaItem = null)
        {
            // Sets the starting permissions. Three flags depend on whether the user holds a given
            // function (UsuarioPossuiFuncao == "S"), purchase-order visibility comes from a
            // company and dealer parameter, and four flags start as true. The blocks below narrow
            // these flags, except the last one, which can reopen editing.
            var permissoes = new SelPecaPaiInsereNaSelecaoModel()
            {
                exibirDescontoEValor = UsuariosModulo.VerificaFuncao(usuario, (int)EnumConst.PECAS_FUNCOES.PermissaoPorItemComercial)
                    .UsuarioPossuiFuncao == "S",
                exibeRentabilidade = UsuariosModulo.VerificaFuncao(usuario, (int)EnumConst.PECAS_FUNCOES.TemporarioDsbilVizCompraSugestao)
                    .UsuarioPossuiFuncao == "S",
                permiteEditarValorDesconto = UsuariosModulo.VerificaFuncao(usuario, (int)EnumConst.REMOVER_FUNCAO.ALTERA_PRECO_ITENS)
                    .UsuarioPossuiFuncao == "S",
                exibirOrdemDeCompra = PecParametroModulo.GetParametroVisualizaOrdemDeCompra(empresa, revenda),
                ExibirValores = true,
                HabilitaQuantidade = true,
                PermiteEditarPercentualDesconto = true,
                PermiteEditarValorUnitario = true
            };
            // Origin code 35 hides values and locks quantity. The valorizacao block further down
            // can still turn permiteEditarValorDesconto back to true for this origin.
            if (codigoOrigem == 35)
            {
                permissoes.exibirDescontoEValor = false;
                permissoes.permiteEditarValorDesconto = false;
                permissoes.ExibirValores = false;
                permissoes.HabilitaQuantidade = false;
            }

            //Validacao para usuario sem permissao para lançar preco e/ou desconto'

            if (codigoOrigem != (int)EnumConst.PECAS.OrigemTabChaveMaster &&
                codigoOrigem != (int)EnumConst.PECAS.OrigemTabChaveAutoshop &&
                contato > 0)
            {
                // This check runs only when a contact is given and the origin is neither of the
                // two key-table origins. A null contato makes "contato > 0" false, so the client
                // is never looked up in that case.
                int cliente = AchaClienteAtendimento(empresa, revenda, contato.Value);

                string query = $@"SELECT BLOQUEADO_PARA_DESCONTO
                               FROM FAT_CLIENTE
                              WHERE CLIENTE = {cliente}";

                // Reads the client's flag as a char. Only 'S' counts as blocked, and any other
                // value leaves discounts as they are.
                int? bloqueadoParaDesconto = Utils.Conexao.GetInstance().GetScalar<char?>(query, typeof(char)) == 'S' ? 1 : 0;

                // A client blocked for discount loses both the view and the editing of value and
                // discount, no matter which functions the user holds.
                if (bloqueadoParaDesconto == 1)
                {
                    permissoes.exibirDescontoEValor = false;
                    permissoes.permiteEditarValorDesconto = false;
                }
            }

            // Price-source rules apply only when a specific stock item is selected (CodigoEstoque
            // above zero). A search with no item keeps the flags from the blocks above.
            if (dadosPesquisaItem != null && dadosPesquisaItem.ItemSelecionado != null && dadosPesquisaItem.ItemSelecionado.CodigoEstoque > 0)
            {
                (bool usaPrecoConsignado, bool usaRelUnitFornecedor, bool usaTabelaComercial, bool usaPrecoTabela) =
                    VerificaPermissaoAlterarPreco(usuario, empresa, dadosPesquisaItem);

                // The unit price is editable when the consigned price or the supplier unit
                // relation applies together with the table price, or when the commercial table
                // applies on its own. For example, consigned true, table false and commercial
                // false gives false.
                permissoes.PermiteEditarValorUnitario = ((usaPrecoConsignado || usaRelUnitFornecedor) && usaPrecoTabela) ||
                                                        usaTabelaComercial;
                // Without a table price, both discount fields are locked, even for users whose
                // function allowed value discounts.
                if (!usaPrecoTabela)
                {
                    permissoes.PermiteEditarPercentualDesconto = false;
                    permissoes.permiteEditarValorDesconto = false;
                }

                // Filtro must be non-null here, because the transaction subtype is read from it.
                // When the item has a valorizacao and the subtype is neither "N" nor "I", all
                // three editing flags are forced to true, overriding origin 35, a blocked client
                // and the price-source rules.
                string subTipoTransacao = SubTipoTransacao(dadosPesquisaItem.Filtro.TipoTransacao);
                if (!string.IsNullOrEmpty(dadosPesquisaItem.ItemSelecionado.Valorizacao) &&
                     (subTipoTransacao != "N" && subTipoTransacao != "I"))
                {
                    permissoes.PermiteEditarValorUnitario = true;
                    permissoes.PermiteEditarPercentualDesconto = true;
                    permissoes.permiteEditarValorDesconto = true;
                }
            }
            // HabilitaQuantidade and ExibirValores are only ever turned off, and only by origin
            // 35.
            return permissoes;
        }

        /// <summary>
        /// Altera quantidade removendo os itens de duas tributacoes se preciso
        /// </summary>
        public SelPecaPaiInsereNaSelecaoModel ValidaAlteracaoQuantidadeBiTributacao(SelPecaPaiInsereNaSelecaoModel dadosItem)
        {

            // When the company and dealer use a single tax regime, the model comes back unchanged,
            // apart from the lookup below.
            bool UsaMaisDeUmaTributacao = pecParametroModulo.UsaMaisDeUmaTributacao(dadosItem.dadosOrigem.configuracaoOrigem.Empresa,
                                                                             dadosItem.dadosOrigem.configuracaoOrigem.Revenda);

            // The line already saved for this contact, stock item and counter supplies the
            // previous quantity. It is read before the regime check, so the lookup has to return a
            // line on every call.
            var itemJaInserido = AtendimentoBalcaoModulo.GetPecaSelecionada(dadosItem.dadosOrigem.configuracaoOrigem.Empresa,
                dadosItem.dadosOrigem.configuracaoOrigem.Revenda,
                dadosItem.contato,
                dadosItem.dadosDoItem.ItemEstoque,
                dadosItem.dadosDoItem.ContadorItem);
            // Both quantities are compared as double, so fractional quantities go through the same
            // arithmetic.
            var novaQuantidade = (double)dadosItem.dadosDoItem.Quantidade;
            var quantidadeAnterior = (double)itemJaInserido.Quantidade;

            if (UsaMaisDeUmaTributacao)
            {

                // Splitting applies only to an existing line (ContadorItem above zero) that is
                // tied to an entry invoice, and only when the quantity goes up. A decrease or an
                // equal quantity returns the model as it was.
                if (dadosItem.dadosDoItem.ContadorItem > 0)
                {
                    if (itemJaInserido.NumeroNotaFiscalEntrada > 0)
                    {
                        if (quantidadeAnterior < novaQuantidade)
                        {
                            //busca quantidade utilizada de um item com uma certa NF específica
                            double quantidadeDisponivelParaAlterarBiTributacaoPelaPrimeiraNota = new PecPecaDuasTributacoesModulo().BuscaSaldoAtualNotaAlteracaoQuantidade(itemJaInserido);

                            // If the previous quantity already exceeds the balance of that
                            // invoice, the bi-tax data is left alone and only the item quantity
                            // changes.
                            if(quantidadeAnterior > quantidadeDisponivelParaAlterarBiTributacaoPelaPrimeiraNota)
                            {
                                return dadosItem; // não alterar bitributacao, apenas a quantidade do item na primeria nota
                            }

                            //calcula quantidade e verifica se precisa alterar nota atual
                            var quantidadeAlterarBitributacao = novaQuantidade - quantidadeAnterior;
                            // After the previous quantity is subtracted, the remainder is how much
                            // more the first invoice can still absorb.
                            quantidadeDisponivelParaAlterarBiTributacaoPelaPrimeiraNota -= quantidadeAnterior; // retira quantidade anterior

                            // The line is split only when the remainder is non-negative but
                            // smaller than the increase. Example: balance 6, previous 4, new 9.
                            // The increase is 5 and the remainder is 2, so the flag is set, the
                            // difference is 3 and Quantidade becomes 6. With balance 10, the
                            // remainder of 6 covers the increase and nothing changes.
                            if (quantidadeDisponivelParaAlterarBiTributacaoPelaPrimeiraNota >= 0 &&
                                quantidadeDisponivelParaAlterarBiTributacaoPelaPrimeiraNota < quantidadeAlterarBitributacao)
                            {
                                //entrada
                                dadosItem.AlteracaoQtdBitributacaoComInclusaoNovosItens = true;
                                // The difference is the part of the increase that new items must
                                // take from other invoices. The caller reads this together with
                                // AlteracaoQtdBitributacaoComInclusaoNovosItens.
                                dadosItem.DiferencaAlteracaoQtdBitributacao = quantidadeAlterarBitributacao - quantidadeDisponivelParaAlterarBiTributacaoPelaPrimeiraNota;

                                dadosItem.dadosDoItem.Quantidade = quantidadeAnterior + quantidadeDisponivelParaAlterarBiTributacaoPelaPrimeiraNota;
                            }
                        }
                    }
                }
            }

            // All paths that do not split return the model with the quantity the caller typed.
            return dadosItem;
        }

        #endregion Permissoes para editar informacoes de valor na selecao

        #region Quantidade

        /// <summary>
        /// Altera quantidade removendo os itens de duas tributacoes se preciso
        /// </summary>
        public SelPecaPaiInsereNaSelecaoModel AlteraQuantidade(SelPecaPaiInsereNaSelecaoModel dadosItem,
                                                           double novaQuantidade,
                                                           int? numeroDeOrdem = null,
                                                           int? contadorItem = null,
                                                           DbTransaction dbTransaction = null)
        {
            // Throws before anything is changed when the new quantity is not a whole multiple of
            // the item's sale multiple.
            VerificaNovaQuantidadeMultiplaDaQuantidadeVendida(dadosItem.dadosOrigem.configuracaoOrigem.Empresa,
                                                              dadosItem.dadosDoItem.ItemEstoque,
                                                              novaQuantidade);

            // The regime flag is passed to the discount check and also decides whether a first
            // entry invoice is picked below.
            bool UsaMaisDeUmaTributacao = pecParametroModulo.UsaMaisDeUmaTributacao(dadosItem.dadosOrigem.configuracaoOrigem.Empresa,
                                                                                 dadosItem.dadosOrigem.configuracaoOrigem.Revenda);

            // Carries the new quantity, order and counter into the maximum-discount check. Price 0
            // and a null surcharge selection are passed alongside it.
            var dadosDescontoAnterior = new PecParametroDescontoMaximoItem
            {
                NovaQuantidade = novaQuantidade,
                NumeroDeOrdem = numeroDeOrdem,
                ContadorItem = contadorItem,
                UsaMaisDeUmaTributacao = UsaMaisDeUmaTributacao
            };
            (bool descontoPermitido, string mensagem) =
                        VerificaDescontoMaximoPermitidoItem(dadosItem,
                                                            0,
                                                            null,
                                                            dadosDescontoAnterior,
                                                            dbTransaction: dbTransaction);

            //Valida se o novo Desconto Permitido para o item é maior que o calculado pela nova quantidade
            if (!descontoPermitido)
            {
                // On refusal, only the message changes. dadosDoItem.Quantidade still holds the old
                // value because it has not been assigned yet, and detalhesDesconto must already
                // exist.
                dadosItem.detalhesDesconto.Mensagem = mensagem;
                return dadosItem;
            }

            // The quantity is applied only after the discount check passes, so the calculations
            // below see the new value.
            dadosItem.dadosDoItem.Quantidade = novaQuantidade;

            if (UsaMaisDeUmaTributacao)
            {
                // A new line (ContadorItem null) under split regimes takes the first entry invoice
                // returned for the new quantity. Index 0 requires the lookup to return at least
                // one entry.
                if (dadosItem.dadosDoItem.ContadorItem == null)
                {
                    dadosItem.ItemNotaEntrada = new PecPecaDuasTributacoesModulo().BuscaNotasEntradaInclusaoItem(
                        dadosItem.dadosOrigem.configuracaoOrigem.Empresa,
                        dadosItem.dadosOrigem.configuracaoOrigem.Revenda,
                        dadosItem.dadosDoItem.ItemEstoque,
                        novaQuantidade,
                        dadosItem.contato,
                        false,
                        0)[0];


                    // Records how much of the new quantity that first invoice covers, for the
                    // later insertion of the bi-tax items.
                    dadosItem.QuantidadePrimeiroItemBiTributacao = dadosItem.ItemNotaEntrada.QuantidadeUtilizada;

                    // Temporarily swaps in the invoice portion so that CalculaDetalhesDesconto,
                    // which reads dadosDoItem.Quantidade, prices only that portion. The typed
                    // quantity is then put back. Example: typed 10 and invoice covers 6 gives a
                    // total for 6, then Quantidade returns to 10.
                    var quantidadeDigitada = dadosItem.dadosDoItem.Quantidade;
                    dadosItem.dadosDoItem.Quantidade = dadosItem.ItemNotaEntrada.QuantidadeUtilizada;
                    dadosItem.ItemNotaEntrada.ValorTotalItem = CalculaDetalhesDesconto(dadosItem,
                                                                                        dbTransaction: dbTransaction,
                                                                                        numeroDeOrdem,
                                                                                        contadorItem
                                                                                        ).valorTotal;
                    dadosItem.dadosDoItem.Quantidade = quantidadeDigitada;
                }
            }

            // Final details are computed on the full quantity and replace detalhesDesconto
            // entirely, including any message it held.
            dadosItem.detalhesDesconto = CalculaDetalhesDesconto(dadosItem,
                                                                    dbTransaction: dbTransaction,
                                                                    numeroDeOrdem,
                                                                    contadorItem);

            return dadosItem;
        }

        /// <summary>
        /// Returns true when the item's sale multiple equals 1 within 0.000001. The multiple check
        /// below then accepts only whole quantities for that item.
        /// </summary>
        public bool VerificaItemUsaQuantidadeSomenteInteira(int empresa, int itemEstoque)
        {
            return MelveLin.Utils.Extensions.DoubleExtensions.IsEqual(PecItemEstoqueModulo.VerificaMultiploVenda(empresa, itemEstoque, true), 1, 0.000001f);
        }

        private void VerificaNovaQuantidadeMultiplaDaQuantidadeVendida(int empresa, int itemEstoque, double novaQuantidade)
        {
            // The quantity divided by the multiple must be within 0.001 of the nearest integer.
            // Example: multiple 0.5 and quantity 1.5 give 3, which passes. Multiple 2 and quantity
            // 3 give 1.5, which throws.
            double multiplo = PecItemEstoqueModulo.VerificaMultiploVenda(empresa, itemEstoque, true);
            //Verifica se a nova quantidade é multipla da quantidade que o item é vendido como Definida no Item
            double parteInteira = novaQuantidade / multiplo;
            if (Math.Abs(parteInteira - System.Convert.ToInt32(parteInteira)) > 0.001)
            {
                // RemoveEspacosExtras collapses the padding inside the message. The exception
                // carries the warning status like the other validations in this class.
                throw new BeltaroException(CNPUtils.RemoveEspacosExtras("Quantidade inválida.\n                                                                        " +
                                                                        "Verifique a Unidade de Medida informada no cadastro do item em: [Peças - Cadastros - Itens].\n                                                                        " +
                                                                        "E efetue o ajuste do campo [Múltiplo Venda] em [Peças - Cadastros - Unidades de Medida]."),
                                                                                "",
                                                                                null,
                                                                                CodigoStatusWarning);
            }
        }
        #endregion

        #region Preco

        /// <summary>
        /// Altera o preço com verificação de desconto máximo permitido com base na função 39
        /// </summary>
        public SelPecaPaiInsereNaSelecaoModel AlteraPreco(SelPecaPaiInsereNaSelecaoModel dadosItem, double novoPreco)
        {
            // A negative price is ignored, and the model is returned unchanged with no message.
            if (novoPreco >= 0)
            {
                // Prices from 0 up to but not including 0.01 are rejected, so 0 and 0.005 both
                // throw.
                if (novoPreco >= 0 && novoPreco < 0.01)
                {
                    throw new BeltaroException("Favor informar um valor maior do que R$0,00", null, CodigoStatusWarning);
                }

                // ValorUnitarioInicial is filled only on the first price change. It stays as the
                // reference for every later comparison, so repeated changes cannot creep below the
                // original price step by step.
                dadosItem.ValorUnitarioInicial ??= dadosItem.dadosDoItem.ValorUnitario;

                // The permitted surcharge and discount data for item, user and valorizacao feed
                // both the maximum-discount check and CalculaDesconto.
                var pecItemEstoqueAcrescimoSelecionado = PecItemEstoqueModulo.VerificaAcrescimoDescontoPermitido(dadosItem.dadosOrigem.configuracaoOrigem.Empresa, dadosItem.dadosDoItem.ItemEstoque, dadosItem.dadosOrigem.configuracaoOrigem.Usuario, dadosItem.valorizacao);
                (bool descontoPermitido, string mensagem) =
                        VerificaDescontoMaximoPermitidoItem(dadosItem, novoPreco, pecItemEstoqueAcrescimoSelecionado);

                //Valida se o novo Desconto Permitido calculado com base no preço é maior que o Desconto Permitido do usuario
                if (!descontoPermitido)
                {
                    // When the maximum-discount check fails, only the message is set, and the unit
                    // price keeps its old value.
                    dadosItem.detalhesDesconto.Mensagem = mensagem;
                    return dadosItem;
                }

                //Se o valor Unitario for menor que o valor permitido gera msg para inserir valor >= permitido. 
                if (novoPreco >= dadosItem.ValorUnitarioInicial)
                {
                    CalculaDesconto(novoPreco, dadosItem.ValorUnitarioInicial.Value, pecItemEstoqueAcrescimoSelecionado);

                    dadosItem.dadosDoItem.ValorUnitario = novoPreco;
                    dadosItem.dadosDoItem.Desconto = 0;

                    dadosItem.detalhesDesconto = CalculaDetalhesDesconto(dadosItem);
                }
                else if (UsuariosModulo.VerificaFuncao(dadosItem.dadosOrigem.configuracaoOrigem.Usuario, (int)EnumConst.PECAS_FUNCOES.AlterarPrecoAbaixoTabelaComercial).UsuarioPossuiFuncao == "S")
                {
                    // A price below the original needs the function for pricing below the
                    // commercial table, the one shown as 39 in the refusal message.
                    // ValidaAlteracaoPreco throws when the reduction exceeds the user's or the
                    // item's limit, so the assignments below run only inside both limits.
                    ValidaAlteracaoPreco(dadosItem, novoPreco);

                    CalculaDesconto(novoPreco, dadosItem.dadosDoItem.ValorUnitario, pecItemEstoqueAcrescimoSelecionado);

                    dadosItem.dadosDoItem.ValorUnitario = novoPreco;
                    dadosItem.dadosDoItem.Desconto = 0;

                    // The trailing true is passed only on this below-original path.
                    dadosItem.detalhesDesconto = CalculaDetalhesDesconto(dadosItem, null, null, null, null, true);
                }
                else
                {
                    // Without the function, the price is left as it was and the message shows the
                    // original price rounded to two decimals.
                    dadosItem.detalhesDesconto.Mensagem = $"Usuário não tem permissão (função [39]) para alterar o preço abaixo do valor de R$ {(dadosItem.ValorUnitarioInicial.Value.Arredonda(2))}";
                }
            }

            return dadosItem;
        }

        public void ValidaAlteracaoPreco(SelPecaPaiInsereNaSelecaoModel dadosItem, double novoPreco)
        {
            //Valida se o novo Preco (novoPreco) abaixa mais que o permitido pelo usuario
            var permitido = UsuariosModulo.MaximoPercentualDescontoUsuario(dadosItem.dadosOrigem.configuracaoOrigem.Usuario);
            // The reduction is taken against the original price. Example: original 100 and new 85
            // give 15.00.
            var calculado = ((1 - (novoPreco / dadosItem.ValorUnitarioInicial.Value)) * 100).Arredonda(2);

            // Calcula o preco minimo com base no percentual que o usuario possui escolhendo o Preco que sera inserido no campo
            var precoMinimo = ((1 - (permitido / 100)) * (dadosItem.ValorUnitarioInicial.Value) + 0.01).Arredonda(2);

            // Usuario inseriu um valor menor que o permitido resulta em erro 
            if (calculado > permitido)
            {
                throw new BeltaroException(
                $"Alteração do preço ocasionou uma relação percentual abaixo da permitida para seu usuário. Altere valor ou utilize desconto percentual solicitando autorização.\r\n" +
                $"Seu (%%) Permitido [{permitido}]\r\n" +
                $"(%%) Calculado [{calculado}]\r\nPreço Mínimo [{precoMinimo}]", "", null, CodigoStatusWarning);
            }

            PecPrecosAuxiliar item = null;
            // The item's limit comes from discount-group prices, or from economic-lot prices when
            // the lot-consistency parameter is on.
            if (!new PecParametroModulo().GetParametroConsisteDescontoLote(dadosItem.dadosOrigem.configuracaoOrigem.Empresa, dadosItem.dadosOrigem.configuracaoOrigem.Revenda))
            {
                item = PecAnalisaDescontoIndividual.ObtemPrecosGrupoDesconto(dadosItem.dadosOrigem.configuracaoOrigem.Empresa, dadosItem.dadosOrigem.configuracaoOrigem.Revenda, dadosItem.dadosDoItem.ItemEstoque);
            }
            else
            {
                item = PecAnalisaDescontoIndividual.ObtemPrecosLoteEconomico(dadosItem.dadosOrigem.configuracaoOrigem.Empresa, dadosItem.dadosDoItem.ItemEstoque);
            }

            // With no price record, the item limit is 100, so any reduction of up to 100 percent
            // passes this second check. Example: item limit 12, original 100 and new 85 give 15 >
            // 12, which throws with a minimum price of 88.01.
            permitido = item != null ? item.PercentualDescontoVenda : 100;
            precoMinimo = ((1 - (permitido / 100)) * dadosItem.ValorUnitarioInicial.Value + 0.01).Arredonda(2);


            if (calculado > permitido)
            {
                throw new BeltaroException(
                $"Alteração do preço ocasionou uma relação percentual abaixo da permitida para o item. Altere valor ou utilize desconto percentual solicitando autorização.\r\n" +
                $"(%%) Permitido do Item [{permitido}]\r\n" +
                $"(%%) Calculado [{calculado}]\r\n" +
                $"Preço Mínimo [{precoMinimo}]", "", null, CodigoStatusWarning);
            }
        }

        #endregion

        #region Tipo subst. tributaria

        /// <summary>
        /// Gratuidade do Immobilizado
        /// </summary>
        public SelPecaPaiInsereNaSelecaoModel AlteraGratuidade(SelPecaPaiInsereNaSelecaoModel selPecaPaiInsereNaSelecaoModel, DbTransaction dbTransaction = null)
        {
            // The flag is set only when validation does not throw. Any failed rule leaves IndTot
            // as it was.
            ValidaGratuidade(selPecaPaiInsereNaSelecaoModel, dbTransaction);
            selPecaPaiInsereNaSelecaoModel.dadosDoItem.IndTot = true;
            return selPecaPaiInsereNaSelecaoModel;
        }

        private void ValidaGratuidade(SelPecaPaiInsereNaSelecaoModel selPecaPaiInsereNaSelecaoModel, DbTransaction dbTransaction = null)
        {

            // Gathers the client, the dealer's state, the transaction type and the presence
            // indicator, which the CFOP lookup needs.
            var parametrosDoAtendimento = CalculaParametrosParaCalculoDoImposto(selPecaPaiInsereNaSelecaoModel.dadosOrigem.configuracaoOrigem,
                                                               selPecaPaiInsereNaSelecaoModel.contato,
                                                               "",
                                                               dbTransaction: dbTransaction,
                                                               selPecaPaiInsereNaSelecaoModel.dadosOrigem.parametrosSelecao);

            var parametrosDaRevendaParaCFO = GerRevendaModulo.GetParametrosParaCalculoCodigoTributacao(selPecaPaiInsereNaSelecaoModel.dadosOrigem.configuracaoOrigem.Empresa,
                selPecaPaiInsereNaSelecaoModel.dadosOrigem.configuracaoOrigem.Revenda);

            var parametrosClienteParaCFO = GerRetornaCodigoFiscalDeOperacao.GetParametrosCliente(parametrosDoAtendimento.CodigoCliente);

            var parametrosItem = ObtemPaParametrosItemParaCalculoDeImpostos(selPecaPaiInsereNaSelecaoModel.dadosOrigem.configuracaoOrigem.Empresa, selPecaPaiInsereNaSelecaoModel.dadosDoItem.ItemEstoque, dbTransaction);


            // NCM is null when the item has no tax parameters, and in that case the whole gratuity
            // check is skipped.
            long? ncmDoItem = parametrosItem?.Ncm;

            if (parametrosItem != null)
            {
                // The item must have a gratuity exit tax code greater than zero, otherwise error
                // e3720 stops the change.
                int codigoTributacaoSaidaGratuidade = ObtemCodigoTributacaoSaidaGratuidade(selPecaPaiInsereNaSelecaoModel.dadosOrigem.configuracaoOrigem.Empresa,
                    selPecaPaiInsereNaSelecaoModel.dadosDoItem.ItemEstoque);

                if (codigoTributacaoSaidaGratuidade <= 0)
                {
                    throw new BeltaroException($"[Erro e3720] Peça não possui campo Código Tributação de saída com Gratuidade informado no seu cadastro!", null, CodigoStatusWarning);
                }

                // The CFOP is derived from the gratuity tax code, not from the item's normal tax
                // code, together with the dealer and client parameters collected above.
                var finalidadeCfop = GerRetornaCodigoFiscalDeOperacao.RetornaCFO(selPecaPaiInsereNaSelecaoModel.dadosOrigem.configuracaoOrigem.Empresa,
                                                              selPecaPaiInsereNaSelecaoModel.dadosOrigem.configuracaoOrigem.Revenda,
                                                              parametrosDoAtendimento.UfRevenda,
                                                              parametrosDoAtendimento.TipoTransacao,
                                                              (long)parametrosDoAtendimento.CodigoCliente,
                                                              codigoTributacaoSaidaGratuidade,
                                                              "P",
                                                              "",
                                                              ncmDoItem,
                                                              parametrosDoAtendimento.IndicadorDePresenca,
                                                              parametrosDaRevendaParaCFO,
                                                              parametrosClienteParaCFO);

                // A true result here means the CFOP lacks the "do not add to invoice total" flag,
                // so error e3721 is raised with that CFOP.
                if (new FuncoesGerais().ValidaGratuidadeCFOP(selPecaPaiInsereNaSelecaoModel.dadosOrigem.configuracaoOrigem.Empresa,
                                                   selPecaPaiInsereNaSelecaoModel.dadosOrigem.configuracaoOrigem.Revenda,
                                                   finalidadeCfop,
                                                   dbTransaction))
                {
                    throw new BeltaroException($"[Erro e3721] CFOP [{finalidadeCfop}] associado a este item, não possui campo <Não Somar ao Total da NF> marcado, no (Menu 15020) Configuração => Cadastro => Código Fiscal => Outras opções!", null, CodigoStatusWarning);
                }
            }
        }
        #endregion

        #region desconto

        /// <summary>
        /// Returns an explanatory message when the requested percentage exceeds the item's
        /// discount-group percentage, otherwise an empty string. A null request compares as false
        /// and yields "". Example: requested 12 against group 10 gives the message.
        /// </summary>
        public string VerificaPercentualGrupoDescontoPermitido(int empresa, int itemEstoque, double? pctDescontoSolicitado, PecItemEstoqueModulo pecItemEstoqueModulo, DbTransaction dbTransaction = null)
        {
            PecGrupoDescontoModulo pecGrupoDescontoModulo = new PecGrupoDescontoModulo(DbContext);

            var grupoDesconto = pecItemEstoqueModulo.ObterGrupoDescontoItem(empresa, itemEstoque, dbTransaction);
            var pctGrupo = pecGrupoDescontoModulo.ObterPercentualDesconto(grupoDesconto, empresa, dbTransaction);

            if (pctDescontoSolicitado > pctGrupo)
            {
                return $"Desconto solicitado ultrapassa limite do Grupo de Desconto/Lote Econômico!\n\t\t                                                         Desconto solicitado: {pctDescontoSolicitado}%, \n" +
                       $"\t\t                                                         Percentual do grupo ({grupoDesconto}) de desconto: {pctGrupo}%";
            }
            return "";
        }

        public SelPecaPaiInsereNaSelecaoModel AlteraPrecoPorDesconto(SelPecaPaiInsereNaSelecaoModel dadosItem,
                                                                                double? valorDescontoDesejado,
                                                                                double? percentualDescontoDesejado,
                                                                                bool calculaDescontoPercentual = false,
                                                                                bool calculaValorDesconto = false,
                                                                                bool ajusteArredondamento = false,
                                                                                DbTransaction dbTransaction = null)
        {
            // One module instance serves both the surcharge lookup and the group check at the end,
            // sharing DbContext.
            PecItemEstoqueModulo pecItemEstoqueModulo = new PecItemEstoqueModulo(DbContext);
            // Keeps the requested percentage so it can be written back into detalhesDesconto after
            // recalculation.
            var pctDescontoDesejadoItem = percentualDescontoDesejado;

            // Only a positive value discount is blocked by the permission. Percentage-only changes
            // and a zero value discount pass.
            if (!dadosItem.permiteEditarValorDesconto && valorDescontoDesejado > 0)
            {
                throw new BeltaroException("Usuário não pode alterar o valor de desconto", "", null, CodigoStatusWarning);
            }
            // A selected promotion option stores its total discount on the item before the base
            // price is derived.
            if (dadosItem.detalhesDesconto?.BeltaroPromoOpcao?.OpcaoSelecionada != null)
            {
                dadosItem.dadosDoItem.DescontoBeltaroPromo = dadosItem.detalhesDesconto.BeltaroPromoOpcao.OpcaoSelecionada.DescontoTotal;
            }

            // The base is the unit price minus the unit promotion discount, truncated to four
            // decimals.
            var valorSemDescontoBeltaroPromo = ((dadosItem.dadosDoItem.ValorUnitario - dadosItem.dadosDoItem.DescontoUnitarioBeltaroPromo)
                        .Trunca(4));
            var novoDesconto = 0d;

            // A value discount takes precedence. When both a value and a percentage are given, the
            // percentage is not used to derive the price.
            if (valorDescontoDesejado != null)
            {
                // O CALCULO DO PRECO ESTA SENDO FEITO COM O USUARIO INFORMANDO NO VALOR DO DESCONTO O VALOR DESEJADO, E RECALCULANDO O PRECO. 
                // QUANDO FOR INFORMADO QUALQUER COISA NO VALOR DO DESCONTO, O CAMPO DE PERCENTUAL SERA RECALCULADO COM BASE NO PRECO RESULTANTE DO DESCONTO.

                valorSemDescontoBeltaroPromo = ((valorSemDescontoBeltaroPromo) - valorDescontoDesejado.Value).Trunca(4); // valor desejado de desconto
            }
            else if (percentualDescontoDesejado != null)
            {
                if (!calculaDescontoPercentual)
                {
                    // The percentage is applied to the line total rounded to cents, then spread
                    // back per unit at four decimals. Example: base 9.99, 10 percent and quantity
                    // 3 give 2.997 + 0.005 = 3.002, truncated to 3.00. Divided by 3 and truncated,
                    // that gives 1.0000, so the base becomes 8.99.
                    novoDesconto = (((valorSemDescontoBeltaroPromo * ((double)percentualDescontoDesejado / 100)) * dadosItem.dadosDoItem.Quantidade + 0.005).Trunca(2) / dadosItem.dadosDoItem.Quantidade + 0.00005).Trunca(4);
                    valorSemDescontoBeltaroPromo -= novoDesconto;
                }
                else
                {
                    // The percentage is taken on the whole line, price times quantity, not on the
                    // unit. valorSemDescontoBeltaroPromo is scaled to the line total next, so from
                    // here on it holds a line value and not a unit price.
                    novoDesconto = Math.Round(((double)percentualDescontoDesejado / 100) * (valorSemDescontoBeltaroPromo * dadosItem.dadosDoItem.Quantidade), 2);
                    valorSemDescontoBeltaroPromo *= dadosItem.dadosDoItem.Quantidade;
                }
            }

            // This lookup runs inside the caller's transaction. Its result is used by the discount
            // check, by CalculaDesconto and by the permission-message test below.
            var itemEstoqueAcrescimoSelecionado = pecItemEstoqueModulo.ObterAcrescimoDescontoPermitido(dadosItem.dadosOrigem.configuracaoOrigem.Empresa, dadosItem.dadosDoItem.ItemEstoque, dadosItem.dadosOrigem.configuracaoOrigem.Usuario, dadosItem.valorizacao, dbTransaction);

            // Packs the requested discounts and flags so the maximum-discount check can judge the
            // change as the user asked for it.
            var dadosDescontoAnterior = new PecParametroDescontoMaximoItem
            {
                ValorDescontoDesejado = valorDescontoDesejado,
                PercentualDescontoDesejado = percentualDescontoDesejado,
                CalculaDescontoPercentual = calculaDescontoPercentual,
                CalculaValorDesconto = calculaValorDesconto,
                AjusteArredondamento = ajusteArredondamento,
                Desconto = novoDesconto
            };

            (bool descontoPermitido, string mensagem) =
                        VerificaDescontoMaximoPermitidoItem(dadosItem,
                                                            valorSemDescontoBeltaroPromo,
                                                            itemEstoqueAcrescimoSelecionado,
                                                            dadosDescontoAnterior,
                                                            dbTransaction: dbTransaction);

            //Valida se o novo Desconto Permitido para o item é maior que o calculado pelo novo Valor Unitario
            if (!descontoPermitido)
            {
                // On refusal, only the message is set. Desconto and detalhesDesconto values stay
                // as they were.
                dadosItem.detalhesDesconto.Mensagem = mensagem;
                return dadosItem;
            }

            // Three paths set Desconto: value discount, plain percentage, or line-level
            // percentage, which is the else branch.
            if (!calculaDescontoPercentual)
            {
                if (calculaValorDesconto)
                {
                    // When the value discount exceeds the base, the base is negative. Desconto is
                    // then computed from the pair 1 and the desired value plus 1 instead of from
                    // the negative base.
                    if (valorSemDescontoBeltaroPromo < 0)
                    {
                        dadosItem.dadosDoItem.Desconto = CalculaDesconto(1, valorDescontoDesejado.GetValueOrDefault() + 1, itemEstoqueAcrescimoSelecionado);
                    }
                    else
                    {
                        dadosItem.dadosDoItem.Desconto = CalculaDesconto(valorSemDescontoBeltaroPromo, ((dadosItem.dadosDoItem.ValorUnitario - dadosItem.dadosDoItem.DescontoUnitarioBeltaroPromo).Trunca(4)), itemEstoqueAcrescimoSelecionado);
                    }
                    dadosItem.detalhesDesconto = CalculaDetalhesDesconto(dadosItem, dbTransaction, calculaValorDesconto: true);
                }
                else
                {
                    // This path passes whether a percentage was requested, plus the rounding
                    // adjustment, into CalculaDetalhesDesconto.
                    dadosItem.dadosDoItem.Desconto = CalculaDesconto(valorSemDescontoBeltaroPromo, (dadosItem.dadosDoItem.ValorUnitario - dadosItem.dadosDoItem.DescontoUnitarioBeltaroPromo).Trunca(4), itemEstoqueAcrescimoSelecionado);
                    dadosItem.detalhesDesconto = CalculaDetalhesDesconto(dadosItem,
                        dbTransaction,
                        null, null, null, false, false, false, false,
                        percentualDescontoDesejado != null,
                        ajusteArredondamento);
                }
            }
            else
            {
                // The line-level discount goes through the same 1 and value-plus-1 pair as the
                // negative value case.
                dadosItem.dadosDoItem.Desconto = CalculaDesconto(1, novoDesconto + 1, itemEstoqueAcrescimoSelecionado);
                dadosItem.detalhesDesconto = CalculaDetalhesDesconto(dadosItem, dbTransaction, calculaDescontoPercentual: true);
            }

            //Tratamento para quando o desconto percentual solicitado é maior que o percentual permitido, mas é aprovado na trava. 
            //Neste caso, não pode apresentar msg de "usuário não tem permissão", porém o descontoPercentual vem do linxpromo e ele, por enquanto, ainda calcula o desconto percentual.
            if (pctDescontoDesejadoItem != null && pctDescontoDesejadoItem < dadosItem.detalhesDesconto.descontoPercentual && !string.IsNullOrEmpty(dadosItem.detalhesDesconto.Mensagem) && dadosItem.detalhesDesconto.Mensagem.Contains(@"Usuário não tem permissão para conceder um desconto maior do que") && itemEstoqueAcrescimoSelecionado.MaximoDescontoPermitido() >= pctDescontoDesejadoItem)
            {
                // The permission message is cleared only when all of these hold: a percentage was
                // requested, the recomputed percentage is higher, the message is that specific
                // permission text, and the item's maximum discount covers the request.
                dadosItem.detalhesDesconto.Mensagem = "";
            }

            // The requested percentage replaces the recomputed one, so rounding in the
            // recalculation does not change what the user sees.
            if (pctDescontoDesejadoItem.HasValue)
            {
                dadosItem.detalhesDesconto.descontoPercentual = pctDescontoDesejadoItem.Value;
            }

            // The group limit is checked only when no message is pending and the origin is a
            // workshop, autoshop or counter attendance. Its result overwrites the message, which
            // stays empty when the request is within the group limit.
            if (dadosItem.detalhesDesconto.Mensagem.IsNullOrEmpty())
            {
                if (SelPecaPaiOrigemModulo.TestaOrigem(dadosItem.dadosOrigem.configuracaoOrigem).AtendimentoOficina() ||
                SelPecaPaiOrigemModulo.TestaOrigem(dadosItem.dadosOrigem.configuracaoOrigem).AtendimentoAutoshop() ||
                SelPecaPaiOrigemModulo.TestaOrigem(dadosItem.dadosOrigem.configuracaoOrigem).VerificaSeAtendimentoBalcao())
                {
                    dadosItem.detalhesDesconto.Mensagem = VerificaPercentualGrupoDescontoPermitido(dadosItem.dadosOrigem.configuracaoOrigem.Empresa,
                                                                                                   dadosItem.dadosDoItem.ItemEstoque,
                                                                                                   dadosItem.detalhesDesconto.descontoPercentual,
                                                                                                   pecItemEstoqueModulo,
                                                                                                   dbTransaction);
                }
            }

            // Runs on every path that reaches this point, after the message has been settled, so
            // approval information is added to the final message.
            AtualizaDetalhesDescontoMensagemComInformacaoDeAprovacao(dadosItem);

            return dadosItem;
        }
        #endregion
    }
}
