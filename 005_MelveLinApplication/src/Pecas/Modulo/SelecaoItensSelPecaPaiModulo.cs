/*
 * Builds the line that is added to a parts selection when a user picks a new stock item for a
 * service order, counter quote, self-order or another origin. SelecionaItemNovo resolves the
 * origin and its selection parameters, runs the validations, swaps in a registered substitute
 * item, prices the item and has SelPecaPaiSelectionModulo fill permissions, contact, origin data
 * and discount details. Quantity is then shaped by simplified transfers and purchase provisions,
 * in that order, and Scania-brand stores get a percentage discount and a warranty factor taken off
 * the price. The incoming request model is changed in place along the way, entry and exit
 * snapshots go to SisLog, and failed checks raise BeltaroParametrosRequestInvalidos.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using MelveLin.Application.Fabrica.Scania.Services;
using MelveLin.Application.BeltaroPromo.Motor;
using MelveLin.DTO.Models.Fabrica.Scania;
using MelveLin.DTO.Models.Financeiro;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.SisLog;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.DTO.Responses.Oficina;
using MelveLin.ExceptionManager;
using MelveLin.Geral;
using MelveLin.Geral.Modulos;
using MelveLin.Infra;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Pecas.Compartilhado.Modulos;
using MelveLin.Pecas.Modulos;
using MelveLin.SisLog.Modulo;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Application.Pecas.Modulo
{
    /// <summary>
    /// Most collaborators are created with their parameterless constructors;
    /// SelPecaPaiSelectionModulo is built in the constructor with this instance's DbContext and the
    /// two promotion-engine modules it needs.
    /// </summary>
    public class SelecaoItensSelPecaPaiModulo : BaseModulo
    {
        public CompartilhadoPecasFaturamentoModulo CompartilhadoPecasModulo = new CompartilhadoPecasFaturamentoModulo();
        public PecParametroModulo PecParametroModulo = new PecParametroModulo();

        public const int CodigoStatusWarning = 412;

        private readonly GerRevendaModulo gerRevendaModulo = new GerRevendaModulo();
        /// <summary>
        /// Assigned in the constructor and used for every selection step in SelecionaItemNovo.
        /// </summary>
        private readonly SelPecaPaiSelectionModulo SelPecaPaiSelectionModulo;
        private readonly OfiSolicitacaoModulo ofiSolicitacaoModulo = new OfiSolicitacaoModulo();
        private readonly PecItemEstoqueModulo pecItemEstoqueModulo = new PecItemEstoqueModulo();

        private readonly ScaTipoServicoDescontoPecaService scaTipoServicoDescontoPecaService = new ScaTipoServicoDescontoPecaService();
        private readonly SelPecaPaiSelectionModulo selPecaPaiSelectionModulo = new SelPecaPaiSelectionModulo();

        #region MÉTODO CONSTRUTOR

        /// <summary>
        /// Passes a null context on to BaseModulo; what DbContext holds afterwards is decided by
        /// the base class.
        /// </summary>
        public SelecaoItensSelPecaPaiModulo() : this(null) { }

        public SelecaoItensSelPecaPaiModulo(IMelveLinDbContext dbContext) : base(dbContext)
        {
            // The promotion engine and the selection module both receive the context, so the
            // pricing and discount lookups share it.
            SelPecaPaiSelectionModulo = new SelPecaPaiSelectionModulo(new BeltaroPromoMotorModulo(DbContext), new BeltaroPromoMotorAlteraOpcaoModulo(), base.DbContext);
        }

        #endregion

        #region MÉTODOS DE NEGÓCIO

        /// <summary>
        /// Returns the fully built selection line for one item. dbTransaction, when given, is
        /// passed to most lookups so they run inside the caller's transaction, but some calls, such
        /// as the validations, ConsultaItens and the permission lookup, are made without it.
        /// </summary>
        public SelPecaPaiInsereNaSelecaoModel SelecionaItemNovo
            (SelPecaPaiInsereItemModel dadosPesquisaItem, DbTransaction dbTransaction = null)
        {
            // The origin found through NumeroDeOrdem supplies Empresa, Revenda, Usuario and
            // CodigoOrigem for every later step.
            IdentificadorBaseAtendimentoModel configuracaoOrigem = SelPecaPaiSelectionModulo.VerificaDadosOrigemAtendimento(dadosPesquisaItem.NumeroDeOrdem, dbTransaction);

            // These parameters (contact, service order, kit code) drive the pricing below; the
            // switch further down reads them again into the returned item.
            ParametrosSelecaoPecasModel parametrosSelecao = SelPecaPaiSelectionModulo.AchaParametrosSelecao(configuracaoOrigem, dadosPesquisaItem.NumeroDeOrdem, dbTransaction);

            // Each of the three validations throws BeltaroParametrosRequestInvalidos, so nothing
            // is priced, logged or messaged for a part that fails any of them.
            ValidacaoItemCatalogo(dadosPesquisaItem, configuracaoOrigem);
            ValidaItensInventario(dadosPesquisaItem, configuracaoOrigem);
            // ValidaItemNF only acts when the filter asks for available items only.
            ValidaItemNF(dadosPesquisaItem, configuracaoOrigem);
            
            
            int codigoOS;
            double valorTotalItem;
            bool hasTransf;
            // The validations above ran against the item as first selected; when it has a
            // substitute, the request's search text and ItemSelecionado are overwritten, so
            // everything below prices and logs the substitute instead.
            if (dadosPesquisaItem.ItemSelecionado.ItemEstoqueSubstituto > 0)
            {
                string itemSubstituto = SelPecaPaiSelectionModulo.AchaCodigoItemSubstituto(configuracaoOrigem.Empresa, (int)dadosPesquisaItem.ItemSelecionado.ItemEstoqueSubstituto!, dbTransaction);
                dadosPesquisaItem.Filtro.TextoPesquisa = itemSubstituto;
                // Runs the normal item search with the substitute's code and takes the first hit,
                // so which item is used depends on the order ConsultaItens returns.
                List<SelPecaPaiModel> lista = CompartilhadoPecasModulo.ConsultaItens(new SelPecaPaiModulo(), dadosPesquisaItem.Filtro, dataProcessamento: null, codigoDepartamento: dadosPesquisaItem.Departamento);
                if (lista != null && lista.Count > 0)
                {
                    dadosPesquisaItem.ItemSelecionado = lista[0];
                }
                else
                {
                    // No hit means the substitute cannot be found with the current filter, so the
                    // user is told to search for it directly.
                    throw new BeltaroParametrosRequestInvalidos($"O Item desejado [{dadosPesquisaItem.ItemSelecionado.ItemEstoque} - {dadosPesquisaItem.ItemSelecionado.DescricaoItemEstoque}] foi substituido pelo Item [{itemSubstituto}]. Refaça a pesquisa para o item substituto antes de inserir o item no atendimento");
                }
            }

            // Snapshot of the inputs that drive pricing, written before any price is computed so
            // it can be set against the exit log at the end.
            SisLogSingleton.GravarLogAsync(new SisLogBaseModel    { Descricao = $"SPPS.SNI - entrada: {Newtonsoft.Json.JsonConvert.SerializeObject(new
            {
                Empresa = configuracaoOrigem.Empresa,
                Revenda = configuracaoOrigem.Revenda,
                CodigoOrigem = configuracaoOrigem.CodigoOrigem,
                Contato = parametrosSelecao.Contato,
                PrecoAConsiderar = dadosPesquisaItem.PrecoAConsiderar,
                PoliticaPreco = dadosPesquisaItem.PoliticaPreco,
                dadosPesquisaItem.ItemSelecionado.CodigoEstoque,
                Preco = dadosPesquisaItem.ItemSelecionado.Preco,
                PrecoPolitica = dadosPesquisaItem.ItemSelecionado.PrecoPolitica,
                PrecoAcrescimoPartilha = dadosPesquisaItem.ItemSelecionado.PrecoAcrescimoPartilha,
                PrecoSugerido = dadosPesquisaItem.ItemSelecionado.PrecoSugerido,
                PrecoMedioContabil = dadosPesquisaItem.ItemSelecionado.PrecoMedioContabil,
                CustoMedio = dadosPesquisaItem.ItemSelecionado.CustoMedio,
                ItemCoringa = dadosPesquisaItem.ItemSelecionado.ItemCoringa
            })}", Processo = EnumListaProcessos.FATURAMENTO_PECAS, Operacao = EnumOperacoesSisLog.CONSULTA }, severidade: EnumListaSeveridades.INFORMACAO);

            // configura o valor a considerar,  de acordo com regra de preço do ODS órigem.
            if (SelPecaPaiOrigemModulo.TestaOrigem(configuracaoOrigem).ConsideraPoliticaDePrecoOficina())
            {
                // achando a OS
                codigoOS = parametrosSelecao.OrdemServico ?? -1;

                // -1 marks an order missing from the parameters; the contact lookup then gets -1
                // for a missing contact, a null answer keeps codigoOS at -1, and the two checks
                // below still receive that value.
                if (codigoOS < 0)
                {
                    //Setando OS com  base na origem e no contato
                    codigoOS = SelPecaPaiSelectionModulo.BuscaOsNaCacContato(configuracaoOrigem, parametrosSelecao.Contato ?? -1, dbTransaction) ?? -1;

                }

                // Verifica se a OS é do tipo industrialização, e a peça selecionada é algo "diferente" de MP
                SelPecaPaiSelectionModulo.VerificaSomenteMateriaPrimaEmOsIndustrializacao(configuracaoOrigem, codigoOS, dadosPesquisaItem.ItemSelecionado.CodigoTributacao, dbTransaction);

                // Verificar se o produto é de garantia
                SelPecaPaiSelectionModulo.VerificaAtendimentoGarantiaComProdutoCompradoNaFabrica(configuracaoOrigem, codigoOS, dadosPesquisaItem.ItemSelecionado.CodigoEstoque, dbTransaction);
            }

            // The price is chosen from PrecoAConsiderar, the transaction type and the contact,
            // then passed through Arredonda(2); it is computed after the substitute swap, so it
            // always belongs to the item actually inserted.
            valorTotalItem = SelPecaPaiSelectionModulo.VerificaPrecoConsiderado(dadosPesquisaItem.ItemSelecionado, configuracaoOrigem, dadosPesquisaItem.PrecoAConsiderar, dadosPesquisaItem.Filtro.TipoTransacao, parametrosSelecao.Contato).Arredonda(2);


            // configura o cancelamento de item.
            SelPecaPaiInsereNaSelecaoModel item = SelPecaPaiSelectionModulo.ConfiguraPermissoesSelecaoDeItem(configuracaoOrigem.Usuario, configuracaoOrigem.Empresa, configuracaoOrigem.Revenda, configuracaoOrigem.CodigoOrigem, dadosPesquisaItem.Filtro.Contato, dadosPesquisaItem);
            // The contact comes from the order itself, not from the Filtro.Contato used for the
            // permissions just above.
            item.contato = SelPecaPaiSelectionModulo.VerificaContatoDoAtendimento(dadosPesquisaItem.NumeroDeOrdem, dbTransaction);
            item.valorizacao = SelPecaPaiSelectionModulo.VerificaValorizacao(dadosPesquisaItem.ItemSelecionado.Valorizacao, dadosPesquisaItem.ItemSelecionado.ItemEmPromocao);
            // The item line carries the stock code, the computed price and the kit code from the
            // selection parameters.
            item.dadosDoItem = SelPecaPaiSelectionModulo.NovoItemParaSelecao(dadosPesquisaItem.ItemSelecionado.CodigoEstoque, valorTotalItem, parametrosSelecao.CodigoKit);
            item.dadosOrigem = SelPecaPaiSelectionModulo.NovoItemParaSelecao(configuracaoOrigem, dadosPesquisaItem.Filtro.TipoTransacao, null, null, dbTransaction);
            // Captured before the Scania adjustments at the end lower ValorUnitario, so it keeps
            // the price as first computed.
            item.ValorUnitarioInicial = item.dadosDoItem.ValorUnitario;

            // Transfers must run first: ProvidenciaCompraNovoItem adds to the quantity they set
            // when hasTransf is true and otherwise restarts from local stock.
            // TransferenciaSimplificadaNovoItem reads dadosOrigem.parametrosSelecao as
            // NovoItemParaSelecao left it, because the switch below runs later.
            hasTransf = TransferenciaSimplificadaNovoItem(dadosPesquisaItem, item);
            ProvidenciaCompraNovoItem(dadosPesquisaItem, item, hasTransf);

            // configura os parâmetros de seleção apenas em alguns tipos de origens que estão sendo utilizado no momento.
            switch (item.dadosOrigem.configuracaoOrigem.CodigoOrigem)
            {
                // Every listed origin reloads the same parameters into the returned item; any
                // origin not listed keeps what NovoItemParaSelecao set.
                case (int)EnumListaOrigensPedido.OS_OFICINA_TIPO_NA:
                    item.dadosOrigem.parametrosSelecao = SelPecaPaiSelectionModulo.AchaParametrosSelecao(item.dadosOrigem.configuracaoOrigem, dadosPesquisaItem.NumeroDeOrdem, dbTransaction);
                    break;
                case (int)EnumListaOrigensPedido.OS_OFICINA_TIPO_MOV_CI:
                    item.dadosOrigem.parametrosSelecao = SelPecaPaiSelectionModulo.AchaParametrosSelecao(item.dadosOrigem.configuracaoOrigem, dadosPesquisaItem.NumeroDeOrdem, dbTransaction);
                    break;
                case (int)EnumListaOrigensPedido.ORCAMENTO_BALCAO_TIPO_NA:
                    item.dadosOrigem.parametrosSelecao = SelPecaPaiSelectionModulo.AchaParametrosSelecao(item.dadosOrigem.configuracaoOrigem, dadosPesquisaItem.NumeroDeOrdem, dbTransaction);
                    break;
                case (int)EnumListaOrigensPedido.AUTOPEDIDO_TIPO_NA:
                case (int)EnumListaOrigensPedido.AUTOPEDIDO_TIPO_NA_PALM:
                    item.dadosOrigem.parametrosSelecao = SelPecaPaiSelectionModulo.AchaParametrosSelecao(item.dadosOrigem.configuracaoOrigem, dadosPesquisaItem.NumeroDeOrdem, dbTransaction);
                    break;
                case (int)EnumListaOrigensPedido.AVULSO_AUTOCENTER_COMERCIAL:
                case (int)EnumListaOrigensPedido.AVULSO_AUTOCENTER_OFICINA:
                    item.dadosOrigem.parametrosSelecao = SelPecaPaiSelectionModulo.AchaParametrosSelecao(item.dadosOrigem.configuracaoOrigem, dadosPesquisaItem.NumeroDeOrdem, dbTransaction);
                    break;
                case (int)EnumListaOrigensPedido.ORDEM_FINALIZADA_PDV_TIPO_NA:
                case (int)EnumListaOrigensPedido.ORDEM_FINALIZADA_MAXIPECAS_TIPO_NA:
                    item.dadosOrigem.parametrosSelecao = SelPecaPaiSelectionModulo.AchaParametrosSelecao(item.dadosOrigem.configuracaoOrigem, dadosPesquisaItem.NumeroDeOrdem, dbTransaction);
                    break;
            }

            // calcula desconto de venda no item novo
            item.detalhesDesconto = SelPecaPaiSelectionModulo.CalculaDetalhesDesconto(item, dbTransaction);
            item.PoliticaDePreco = dadosPesquisaItem.PoliticaPreco;
            item.QuantidadeInteira = SelPecaPaiSelectionModulo.VerificaItemUsaQuantidadeSomenteInteira(item.dadosOrigem.configuracaoOrigem.Empresa, item.dadosDoItem.ItemEstoque);

            // Compared with the literal "S"; any other value, null included, skips the warning. A
            // base-trade item posts an internal message from the user to themselves, with the
            // stock item appended, inside the caller's transaction, and also sets a dialog text
            // for the screen.
            if (dadosPesquisaItem.ItemSelecionado.BaseTroca == "S")
            {
                new GerMensagemModulo(DbContext, dbTransaction).PostGerMensagem(new GerMensagemModel()
                {
                    DtaMensagem = DateTime.Now,
                    UsuarioOrigem = configuracaoOrigem.Usuario,
                    UsuarioDestino = configuracaoOrigem.Usuario,
                    Assunto = "Venda Item Troca",
                    Mensagem = "Atenção! Item selecionado é na base da troca." + dadosPesquisaItem.ItemSelecionado.ItemEstoque,
                    Situacao = 'N'
                });

                item.MensagemDialog = "Atenção! Item selecionado é na base da troca.";

            }

            //Item Coringa
            if (dadosPesquisaItem?.ItemSelecionado?.ItemCoringa == 'S' &&
                 dadosPesquisaItem?.Filtro?.ConfiguracaoBase?.Usuario >= 0)
            {
                // Reached only with the 'S' flag and a Usuario of zero or more; the
                // null-conditional chain skips the block when the filter or its base configuration
                // is missing. Without the permission, PermitirItemCoringa stays false and
                // ItemCoringa keeps what NovoItemParaSelecao set.
                item.dadosDoItem.PermitirItemCoringa = new FuncoesGerais().PermissaoFuncao(dadosPesquisaItem.Filtro.ConfiguracaoBase.Usuario, EnumPermissaoFuncao.PERMITIR_ITEM_CORINGA);

                if (item.dadosDoItem.PermitirItemCoringa)
                {
                    item.dadosDoItem.ItemCoringa = dadosPesquisaItem?.ItemSelecionado?.DescricaoItemEstoque;
                }

            }

            #region SCANIA
            // Only stores whose brand matches "SCA" get the two Scania adjustments, and their
            // order matters: the warranty factor is computed on the price already lowered by the
            // discount.
            if (CNPMarcas.VerificaMarca(gerRevendaModulo.ObterMarca(item.dadosOrigem.configuracaoOrigem.Empresa, item.dadosOrigem.configuracaoOrigem.Revenda), "SCA"))
            {
                AplicaPercentualDescontoScania(ref dadosPesquisaItem, ref item, dbTransaction);
                AplicaFatorGarantiaScania(ref dadosPesquisaItem, ref item, dbTransaction);
            }
            #endregion
            // Exit snapshot with the final unit value, discounts, quantity and
            // rentabilidadePercentual, taken after every adjustment above.
            SisLogSingleton.GravarLogAsync(new SisLogBaseModel() { Descricao = $"SPPS.SNI - saída: {Newtonsoft.Json.JsonConvert.SerializeObject(new { Empresa = item.dadosOrigem.configuracaoOrigem.Empresa, Revenda = item.dadosOrigem.configuracaoOrigem.Revenda, Contato = item.contato, ItemEstoque = item.dadosDoItem.ItemEstoque, ValorUnitario = item.dadosDoItem.ValorUnitario, Desconto = item.dadosDoItem.Desconto, DescontoBeltaroPromo = item.dadosDoItem.DescontoBeltaroPromo, Quantidade = item.dadosDoItem.Quantidade, PermitirItemCoringa = item.dadosDoItem.PermitirItemCoringa, ItemCoringa = item.dadosDoItem.ItemCoringa, rentabilidadePercentual = item.detalhesDesconto.rentabilidadePercentual })}", Processo = EnumListaProcessos.FATURAMENTO_PECAS, Operacao = EnumOperacoesSisLog.CONSULTA }, severidade: EnumListaSeveridades.INFORMACAO);
            return item;
        }


        /// <summary>
        /// Rejects an item with CodigoEstoque 0 that still carries a ProdutoTordavo, which the
        /// message describes as catalogue-only, then applies the same inventory block as
        /// ValidaItensInventario.
        /// </summary>
        private void ValidacaoItemCatalogo(SelPecaPaiInsereItemModel dadosPesquisaItem, IdentificadorBaseAtendimentoModel configuracaoOrigem)
        {
            if (dadosPesquisaItem.ItemSelecionado.CodigoEstoque == 0 && dadosPesquisaItem.ItemSelecionado.ProdutoTordavo != null)
            {
                throw new BeltaroParametrosRequestInvalidos("Item disponível apenas no catálogo, não esta cadastrado no Autoshop.");
            }

            // The inventory block applies only when the store's parameter for blocking inventoried
            // items is on.
            if (PecParametroModulo.BloquerItensInventariados(configuracaoOrigem.Empresa, configuracaoOrigem.Revenda))
            {
                if (CompartilhadoPecasModulo.IsItemInventario(configuracaoOrigem.Empresa, configuracaoOrigem.Revenda, dadosPesquisaItem.ItemSelecionado.CodigoEstoque))
                {
                    throw new BeltaroParametrosRequestInvalidos("O item não pode ser utilizado, pois encontra-se em processo de inventário no momento. Conforme marcação do parâmetro em: [Peças - Parâmetros - Aba Peças] o campo [Bloquear a utilização de itens que estão com processo de inventário em andamento.]");
                }
            }
        }
        /// <summary>
        /// Runs only when SomenteDisponiveis is true, while null or false skip it; the item must
        /// then have entry invoices with balance left for this Empresa and Revenda, or the
        /// selection is refused.
        /// </summary>
        private static void ValidaItemNF(SelPecaPaiInsereItemModel dadosPesquisaItem, IdentificadorBaseAtendimentoModel configuracaoOrigem)
        {
            if (dadosPesquisaItem.Filtro.SomenteDisponiveis == true)
            {
                if (new PecPecaDuasTributacoesModulo().ItemDisponivelParaSelecao(configuracaoOrigem.Empresa, configuracaoOrigem.Revenda, dadosPesquisaItem.ItemSelecionado.CodigoEstoque) == false)
                {
                    throw new BeltaroParametrosRequestInvalidos("O Item não possui notas fiscais de entrada com saldo disponível para seleção.");
                }
            }
        }
        /// <summary>
        /// Throws when the blocking parameter is on for this Empresa and Revenda and the item is
        /// currently under inventory there.
        /// </summary>
        private void ValidaItensInventario(SelPecaPaiInsereItemModel dadosPesquisaItem, IdentificadorBaseAtendimentoModel configuracaoOrigem)
        {
            if (PecParametroModulo.BloquerItensInventariados(configuracaoOrigem.Empresa, configuracaoOrigem.Revenda))
            {
                if (CompartilhadoPecasModulo.IsItemInventario(configuracaoOrigem.Empresa, configuracaoOrigem.Revenda, dadosPesquisaItem.ItemSelecionado.CodigoEstoque))
                {
                    throw new BeltaroParametrosRequestInvalidos("O item não pode ser utilizado, pois encontra-se em processo de inventário no momento. Conforme marcação do parâmetro em: [Peças - Parâmetros - Aba Peças] o campo [Bloquear a utilização de itens que estão com processo de inventário em andamento.]");
                }
            }
        }
        /// <summary>
        /// Returns true only when an Autoshop origin brings a positive transfer total; the quantity
        /// then becomes local stock plus every requested transfer, and the item's transfer list
        /// records where each unit comes from.
        /// </summary>
        private bool TransferenciaSimplificadaNovoItem(SelPecaPaiInsereItemModel dadosPesquisaItem, SelPecaPaiInsereNaSelecaoModel item)
        {
            if (SelPecaPaiOrigemModulo.TestaOrigem(item.dadosOrigem.configuracaoOrigem).AtendimentoAutoshop() == true
                && dadosPesquisaItem.TransferenciaSimplificada.IsAny())
            {
                // Created before the total is checked, so a zero or negative total still leaves an
                // empty list on the item.
                item.TransferenciaSimplificada = new List<RevendaTransfSimplificadaModel>();

                // The int cast drops any fractional part of the sum, so a total that only comes to
                // a fraction counts as zero.
                int totalQtdTransferencia = (int)dadosPesquisaItem.TransferenciaSimplificada.Sum(x => x.QtdTransferencia);

                if (totalQtdTransferencia <= 0)
                {
                    return false;
                }

                // The quantity field is locked because the quantity is now derived from the
                // transfer split, and it restarts from zero before the parts are added.
                item.HabilitaQuantidade = false;
                item.dadosDoItem.Quantidade = 0;

                // When the selling store has stock, it becomes entry Ordem 0 covering all of its
                // available units, ahead of the requested transfers.
                if (dadosPesquisaItem.ItemSelecionado.QuantidadeDisponivel > 0)
                {
                    item.TransferenciaSimplificada.Add(new RevendaTransfSimplificadaModel
                    {
                        EmpresaTransf = item.dadosOrigem.parametrosSelecao.Empresa,
                        RevendaTransf = item.dadosOrigem.parametrosSelecao.Revenda,
                        ItemEstoque = dadosPesquisaItem.ItemSelecionado.CodigoEstoque,
                        QtdDisponivel = dadosPesquisaItem.ItemSelecionado.QuantidadeDisponivel ?? 0,
                        NomeFantasia = new GerRevendaModulo().RetornaNomeFantasia(item.dadosOrigem.parametrosSelecao.Empresa, item.dadosOrigem.parametrosSelecao.Revenda),
                        QtdTransferencia = dadosPesquisaItem.ItemSelecionado.QuantidadeDisponivel ?? 0,
                        Ordem = 0
                    });
                    item.dadosDoItem.Quantidade = dadosPesquisaItem.ItemSelecionado.QuantidadeDisponivel ?? 0;
                }

                item.TransferenciaSimplificada.AddRange(dadosPesquisaItem.TransferenciaSimplificada);

                // For example, 3 units available locally and transfers of 2 and 4 give three list
                // entries and a quantity of 3 + 6 = 9.
                item.dadosDoItem.Quantidade += totalQtdTransferencia;

                // If the result still comes to zero, the quantity falls back to 1 and the method
                // reports no transfer.
                if (item.dadosDoItem.Quantidade.Equals(0d))
                {
                    item.dadosDoItem.Quantidade = 1;
                    return false;
                }

                return true;
            }

            return false;
        }
        /// <summary>
        /// Acts only for Autoshop origins with a positive QuantidadeProvidencia, null counting as
        /// not positive; the units to be bought are added on top of the units sold now.
        /// </summary>
        private void ProvidenciaCompraNovoItem(SelPecaPaiInsereItemModel dadosPesquisaItem, SelPecaPaiInsereNaSelecaoModel item, bool hasTransf)
        {
            if (SelPecaPaiOrigemModulo.TestaOrigem(item.dadosOrigem.configuracaoOrigem).AtendimentoAutoshop())
            {
                if (dadosPesquisaItem.QuantidadeProvidencia > 0)
                {
                    item.HabilitaQuantidade = false;
                    // With transfers, the purchase amount is added to the transfer-based quantity;
                    // without them the quantity restarts from local available stock, so 3
                    // available plus 5 to buy gives 8.
                    if (hasTransf)
                    {
                        item.dadosDoItem.Quantidade += (double)dadosPesquisaItem.QuantidadeProvidencia;
                    }
                    else
                    {
                        item.dadosDoItem.Quantidade = dadosPesquisaItem.ItemSelecionado.QuantidadeDisponivel ?? 0;
                        item.dadosDoItem.Quantidade += (double)dadosPesquisaItem.QuantidadeProvidencia;
                    }
                    // Also stored on its own, apart from the summed quantity, with null stored as
                    // 0.
                    item.QuantidadeProvidencia = dadosPesquisaItem.QuantidadeProvidencia ?? 0;
                }
            }
        }
        /// <summary>
        /// Looks up the service type of the order's solicitation and the part's category, then the
        /// discount percentage configured for that pair in this Empresa and Revenda.
        /// </summary>
        public void AplicaPercentualDescontoScania(ref SelPecaPaiInsereItemModel dadosPesquisaItem, ref SelPecaPaiInsereNaSelecaoModel resultado, DbTransaction transaction)
        {
            //Buscar o campo SoliCodTipServ da tabela ofiSolicitacao para obter o código do serviço
            OfiSolicitacaoResponse tipoServicoSolicitacao = ofiSolicitacaoModulo.ObterTipoServicoSolicitacao(
                resultado.dadosOrigem.configuracaoOrigem.Empresa,
                resultado.dadosOrigem.configuracaoOrigem.Revenda,
                (int)resultado.contato,
                (int)resultado.dadosOrigem.parametrosSelecao.Solicitacao,
                transaction: transaction);

            //Obter a categoria da peça
            int categoriaPeca = pecItemEstoqueModulo.ObterCategoriaPeca(resultado.dadosOrigem.configuracaoOrigem.Empresa, resultado.dadosDoItem.ItemEstoque, transaction: transaction);
             //Verificar na tabela scaTipoServicoDescontoPeca o PerDesconto     
            ScaTipoServicoDescontoPecaModel scaTipoServicoDescontoPecaModel = scaTipoServicoDescontoPecaService.ObterRegistroScaTipoServicoDescontoPeca(new ScaTipoServicoDescontoPecaBaseModel
            {
                Empresa = resultado.dadosOrigem.configuracaoOrigem.Empresa,
                Revenda = resultado.dadosOrigem.configuracaoOrigem.Revenda,
                TipoServico = tipoServicoSolicitacao.TipoServico,
                CategoriaPeca = categoriaPeca
            });

            // No matching record, or a percentage of zero or less, leaves every value untouched.
            if (scaTipoServicoDescontoPecaModel != null && scaTipoServicoDescontoPecaModel.PerDesconto > 0)
            {
                #region CALCULO % DESCONTO
                // The amount comes from ItemSelecionado.Preco and is then subtracted from that
                // price, the unit value and the discount total alike; Preco 200 with PerDesconto
                // 10 gives 20, leaving Preco at 180.
                var result = dadosPesquisaItem.ItemSelecionado.Preco * (scaTipoServicoDescontoPecaModel.PerDesconto / 100);
                dadosPesquisaItem.ItemSelecionado.Preco -= result;                
                resultado.dadosDoItem.ValorUnitario -= result;                
                resultado.detalhesDesconto.valorTotal -= result;
                #endregion
            }            
        }
        /// <summary>
        /// Works like the percentage discount but takes the item's own FatorGarantiaScania instead
        /// of a configured percentage, so no lookup is made.
        /// </summary>
        public void AplicaFatorGarantiaScania(ref SelPecaPaiInsereItemModel dadosPesquisaItem, ref SelPecaPaiInsereNaSelecaoModel resultado, DbTransaction transaction)
        {
            #region SE FatorGarantiaScania > 0
            // A null factor, or one of zero or less, changes nothing.
            if (dadosPesquisaItem.ItemSelecionado.FatorGarantiaScania != null)
            {
                if (dadosPesquisaItem.ItemSelecionado.FatorGarantiaScania > 0)
                {
                    #region CALCULO % FatorGarantiaScania
                    var preco = dadosPesquisaItem.ItemSelecionado.Preco;
                    // Runs after the discount, so with Preco already at 180 a factor of 5 gives 9
                    // and Preco ends at 171; result is nullable because the factor is, hence the
                    // casts to double below.
                    var result = preco * (dadosPesquisaItem.ItemSelecionado.FatorGarantiaScania / 100);

                    dadosPesquisaItem.ItemSelecionado.Preco -= (double)result;
                    resultado.dadosDoItem.ValorUnitario -= (double)result;
                    resultado.detalhesDesconto.valorTotal -= (double)result;
                    #endregion
                }
            }
            #endregion
        }
        #endregion



    }
}
