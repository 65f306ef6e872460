/*
 * Handles parts-selection items: discount approval, discounts derived from a target margin,
 * choosing the unit price, and reading and updating PEC_PECA_SELECAO rows. Discount approval runs
 * in two steps that share one gate. AutorizacaoDescontoPorItem files one approval request and
 * stores its number on the item. AtualizaDetalhesDescontoMensagemComInformacaoDeAprovacao asks
 * whether an approval is still pending and appends that status to the discount message.
 * VerificaPrecoConsiderado picks the price through a chain of rules in which each later step may
 * override the one before. The query helpers read the first selection line of an order, and
 * AtualizaRegistroPecaSelecionada writes one line back by its key.
 */
using MelveLin.DTO.Interfaces.Pecas;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Geral;
using MelveLin.Geral.Modulos.Cadastro.Usuarios;
using MelveLin.Infra.Modulos;
using MelveLin.Oficina.Modulo;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using MelveLin.Geral.Modulos;
using MelveLin.DTO.Models.Geral;
using MelveLin.Pecas.Modulos;
using MelveLin.ExceptionManager;

namespace MelveLin.Pecas.Modulos
{
    /// <summary>
    /// Classe criada para atender ao modulo de seleção de peças e manipular as peças em seleção.
    /// Craida para seguir o exemplo da OsModulo da oficina.
    /// Tem o objetivo de concentrar tudo que for relacionado a manipulação de seleção de peças neste modulo
    /// </summary>

    public partial class SelPecaPaiSelectionModulo : BaseModulo, ISelPecaPaiSelectionModulo
    {
        /// <summary>
        /// Shared gate for both approval steps. It returns true only when the item has a positive
        /// discount, the discount details carry a message, and the origin's configuration asks for
        /// discount approval.
        /// </summary>
        private bool ValidarSolicitacaoAprovacaoDesconto(SelPecaPaiInsereNaSelecaoModel dadosItem)
        {
            // If dadosDoItem is null, the lifted comparison null <= 0 is false, so this first test
            // alone does not stop the request; the message and origin tests still apply.
            if (dadosItem.dadosDoItem?.Desconto <= 0 ||
                string.IsNullOrEmpty(dadosItem.detalhesDesconto.Mensagem) ||
                !SelPecaPaiOrigemModulo.TestaOrigem(dadosItem.dadosOrigem.configuracaoOrigem).SolicitarAprovacaoDesconto())
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Sends one approval request for the item's discount and writes the returned request
        /// number into dadosDoItem.Aprovacao. It returns without any call when the shared gate
        /// fails.
        /// </summary>
        private void AutorizacaoDescontoPorItem(SelPecaPaiInsereNaSelecaoModel dadosOperacao, DbTransaction dbTransaction = null)
        {
            if (!ValidarSolicitacaoAprovacaoDesconto(dadosOperacao))
                return;

            // The parameter read here is passed as the last argument to
            // SolicitaAprovacaoParaItens.
            var exibirMensagem = BuscaAprovacaoPecaOfiParametro(dadosOperacao.dadosOrigem.configuracaoOrigem, dbTransaction);

            var origemModulo = new PecItemEstoqueModulo(DbContext);
            var descontoItemEstoque = origemModulo.ObterItemEstoquePub(dadosOperacao.dadosOrigem.configuracaoOrigem.Empresa, dadosOperacao.dadosDoItem.ItemEstoque, dbTransaction);

            // The list holds exactly one item, which is why only index 0 of the result is read
            // below.
            var itemAprovarLista = new List<ItemParaAprovacaoModel>() {new ItemParaAprovacaoModel()
                                    {Empresa = dadosOperacao.dadosOrigem.configuracaoOrigem.Empresa,
                                     Revenda =  dadosOperacao.dadosOrigem.configuracaoOrigem.Revenda,
                                     Contato = dadosOperacao.dadosOrigem.parametrosSelecao.Contato ?? 0,
                                     Usuario = dadosOperacao.dadosOrigem.configuracaoOrigem.Usuario,
                                     NroOs = dadosOperacao.dadosOrigem.parametrosSelecao.OrdemServico,
                                     Quantidade = (decimal?) dadosOperacao.dadosDoItem.Quantidade,
                                     ValUnitario = (decimal?)(dadosOperacao.dadosDoItem.ValorUnitario - dadosOperacao.dadosDoItem.DescontoUnitarioBeltaroPromo),
                                     ValorSolicitado = (decimal)dadosOperacao.dadosDoItem.Desconto,
                                     PercentualSolicitado = dadosOperacao.detalhesDesconto.descontoPercentual,
                                     TipoServicoOs = 'E',
                                     Funcao = 2,
                                     RetDesc = 2,
                                     Tipo = 'P',
                                     CodItem = dadosOperacao.dadosDoItem.ItemEstoque,
                                     DesItem = descontoItemEstoque,
                                     Pergunta = $"Desconto para Item [{descontoItemEstoque}]\r\nUltrapassa limite de Desconto do Usuário!\r\nSolicitar autorização?",
                                     Mensagem = dadosOperacao.detalhesDesconto.Mensagem
                                    }
                                };
            // The item list, the approval function and approver from detalhesDesconto, and the
            // open transaction all go to the approval module in one call.
            var resultadoSolicitacao = new GerAprovacaoModulo(DbContext).SolicitaAprovacaoParaItens(itemAprovarLista, dadosOperacao.detalhesDesconto.FuncaoAprovacao, dadosOperacao.detalhesDesconto.UsuarioAprovador, false, dbTransaction, exibirMensagem);
            // A null first result or a null Aprovacao leaves Aprovacao set to null rather than
            // throwing.
            dadosOperacao.dadosDoItem.Aprovacao = resultadoSolicitacao[0]?.Aprovacao?.NumeroSolicitacaoAprovacao;
        }
        /// <summary>
        /// Asks the approval module whether this discount is already approved. If it is not, and
        /// the module reports through the ref flag that a request is waiting, the module's text is
        /// appended to the item's discount message.
        /// </summary>
        private void AtualizaDetalhesDescontoMensagemComInformacaoDeAprovacao(SelPecaPaiInsereNaSelecaoModel dadosItem)
        {
            if (!ValidarSolicitacaoAprovacaoDesconto(dadosItem))
                return;

            bool solicitar = false;
            string msg = "";

            GerAprovacaoModulo gerAprovacaoModulo = new GerAprovacaoModulo();
            // The contact falls back from the selection parameters to dadosItem.contato and then
            // to 0. The requested value is the discount times the quantity, for example 2.50 × 4 =
            // 10.00, and labour values are passed as zero.
            var result = gerAprovacaoModulo.SolicitacaoAprovada(
                dadosItem.dadosOrigem.configuracaoOrigem.Empresa,
                dadosItem.dadosOrigem.configuracaoOrigem.Revenda,
                contato: dadosItem.dadosOrigem.parametrosSelecao.Contato ?? dadosItem.contato ?? 0,
                funcao: 2,
                usuario: dadosItem.dadosOrigem.configuracaoOrigem.Usuario,
                aguardandoAprovacao: ref solicitar,
                vlrSolicitado: (decimal)(dadosItem.dadosDoItem.Desconto * dadosItem.dadosDoItem.Quantidade),
                vlrSolicitadoMO: 0,
                perSolicitado: (decimal)dadosItem.detalhesDesconto.descontoPercentual,
                perSolicitadoMO: 0,
                verificaTipoTela: true,
                mensagem: ref msg,
                codItem: dadosItem.dadosDoItem.ItemEstoque);
            // When the call reports approval, or nothing is pending, the message is left
            // untouched.
            if (!result)
            {
                if (solicitar)
                {
                    var exibirMensagem = BuscaAprovacaoPecaOfiParametro(dadosItem.dadosOrigem.configuracaoOrigem);
                    // When the parameter is on, the sentence asking the user to wait and repeat
                    // the operation is cut from the module's text before it is appended.
                    if (exibirMensagem)
                        msg = msg.Replace(" Aguarde autorização do usuário aprovador e depois repita a operação.", "");

                    // The status is appended on a new line, so any text already in Mensagem is
                    // kept.
                    dadosItem.detalhesDesconto.Mensagem += Environment.NewLine + msg;
                }
            }
        }
        /// <summary>
        /// Turns a desired margin into a new unit price and then into a discount for the item. The
        /// item is returned with either the rejection message set, or the new total discount and
        /// recomputed discount details.
        /// </summary>
        public SelPecaPaiInsereNaSelecaoModel AlteraDescontoPorRentabilidade(SelPecaPaiInsereNaSelecaoModel dadosItem, double rentabilidadeDesejada)
        {
            // The replacement cost depends on the department that the origin derives from the
            // selection contact.
            double custoReposicao = SelPecaPaiOrigemModulo.CalculaValorDeCusto(dadosItem.dadosOrigem.configuracaoOrigem, dadosItem.dadosDoItem.ItemEstoque, SelPecaPaiOrigemModulo.TestaOrigem(dadosItem.dadosOrigem.configuracaoOrigem).DepartamentoOrigem(dadosItem.dadosOrigem.parametrosSelecao.Contato));
            // Taxes are computed for a base value of 100 with quantity 1. The total can therefore
            // sit beside the margin as a share of 100 in the price formula below.
            double impostos = ImpostoTotal(CalculaValorDeImpostos(dadosItem.dadosOrigem.configuracaoOrigem, 100, 0, 1, 0, dadosItem.dadosDoItem.ItemEstoque, dadosItem.contato, null, null, dadosItem.dadosDoItem.Gratuidade));
            // Cost is divided by what remains of 100 after margin and taxes. Example: cost 100,
            // margin 20, taxes 10 gives 100 × 100 / 70 ≈ 142.857. If margin plus taxes reaches
            // 100, the divisor is zero or negative.
            double novoPreco = custoReposicao * (100 / (100 - rentabilidadeDesejada - impostos)); //Matemática fora do comum
            PecParametroDescontoMaximoItem parametrosMaximoDesconto = new PecParametroDescontoMaximoItem
            {
                RentabilidadeDesejada = rentabilidadeDesejada
            };
            // The check returns a pair: Item1 says whether the price is allowed and Item2 carries
            // the reason.
            var desconto = VerificaDescontoMaximoPermitidoItem(dadosItem, novoPreco, null, parametrosMaximoDesconto);
            var permitido = desconto.Item1;
            var mensagem = desconto.Item2;

            // When the price is rejected, only the message is changed. Desconto and the other
            // details keep their previous values.
            if (!permitido)
            {
                dadosItem.detalhesDesconto.Mensagem = mensagem;
                return dadosItem;
            }
            // The unit discount is the current unit price minus the new price, checked against the
            // item's valuation rules. Example: 150 − 142.857142… = 7.142857…, then Trunca(4) and
            // Trunca(2) are applied.
            dadosItem.dadosDoItem.Desconto = CalculaDesconto(novoPreco, dadosItem.dadosDoItem.ValorUnitario, PecItemEstoqueModulo.VerificaAcrescimoDescontoPermitido(dadosItem.dadosOrigem.configuracaoOrigem.Empresa, dadosItem.dadosDoItem.ItemEstoque, dadosItem.dadosOrigem.configuracaoOrigem.Usuario, dadosItem.valorizacao)).Trunca(2);
            // Desconto then holds the line total, not the unit value. Example: a unit discount of
            // 7.14 with quantity 3 gives 21.42.
            dadosItem.dadosDoItem.Desconto = (dadosItem.dadosDoItem.Desconto * dadosItem.dadosDoItem.Quantidade).Trunca(2);
            // The details are recomputed from the new discount, with the target margin passed in
            // and cost ignored.
            dadosItem.detalhesDesconto = CalculaDetalhesDesconto(dadosItem, rentabilidadeDesejada: rentabilidadeDesejada, ignoraCusto: true);
            return dadosItem;
        }
        /// <summary>
        /// Returns the unit price minus the new price, so the result is positive for a discount and
        /// negative for an increase. When valuation criteria are given, it first throws a warning
        /// BeltaroException for any change the criteria forbid.
        /// </summary>
        private double CalculaDesconto(double novoPreco, double valorUnitario, Model.PecItemEstoqueAcrescimo criteriosDesconto)
        {
            if(criteriosDesconto != null)
            {
                // A gap of more than 0.001 counts as a change of price. The exception is raised
                // when the criteria neither allow a price change nor accept a discount.
                if (Math.Abs(valorUnitario - novoPreco) > 0.001 && !criteriosDesconto.PermiteAlterarPreco() && !criteriosDesconto.AceitaDesconto)
                    throw new BeltaroException("Tipo de valorização não permite desconto", "", default, CodigoStatusWarning);

                // A raise is rejected only when the new price is above the current one and the
                // item does not accept increases.
                if (novoPreco > valorUnitario && !criteriosDesconto.AceitaAcrescimo)
                    throw new BeltaroException("Item não aceita acréscimo", "", default, CodigoStatusWarning);

                if (novoPreco < valorUnitario && !criteriosDesconto.AceitaDesconto)
                    throw new BeltaroException("Item não aceita desconto", "", default, CodigoStatusWarning);

                // Valuation "X" blocks the change unless the user holds function 55 or function
                // 190.
                if (UsuariosModulo.VerificaFuncao(criteriosDesconto.Usuario, 55).UsuarioPossuiFuncao != "S" && 
                    UsuariosModulo.VerificaFuncao(criteriosDesconto.Usuario, 190).UsuarioPossuiFuncao != "S" && 
                    criteriosDesconto.Valorizacao == "X")
                    throw new BeltaroException("Item em promoção não permite desconto", "", default, CodigoStatusWarning);
            }

            // This floor applies whether or not criteria were given, so a price below 0.01 always
            // throws.
            if (novoPreco < 0.01)
                throw new BeltaroException("Item não aceita valor menor que R$ 0,01", "", default, CodigoStatusWarning);
            // The difference is passed through Trunca(4) before it is returned.
            return (valorUnitario - novoPreco).Trunca(4);
        }

        /// <summary>
        /// Salva as propriedades necessarias para poder abrir uma seleção de peças
        /// Também cria a estrutura do ParametrosSelecaoPecasModel, caso necessário
        /// </summary> 
        public SelPecaPaiConfiguraOrigemModel NovoItemParaSelecao(
            IdentificadorBaseAtendimentoModel configuracaoOrigem,
            string tipoTransacao = "",
            int? numeroDeOrdem = null,
            long? contato = null,
            DbTransaction dbTransaction = null)
        {
            // Builds the origin model that a new selection is opened with.
            SelPecaPaiConfiguraOrigemModel resultado = new SelPecaPaiConfiguraOrigemModel();
            resultado.configuracaoOrigem = configuracaoOrigem;
            resultado.parametrosSelecao = new ParametrosSelecaoPecasModel();
            // With an order number, the stored selection parameters replace the empty model;
            // without one, the empty model is kept.
            if (numeroDeOrdem != null)
                resultado.parametrosSelecao = AchaParametrosSelecao(configuracaoOrigem, numeroDeOrdem.Value, dbTransaction);

            // Empresa and Revenda are always taken from configuracaoOrigem, even after stored
            // parameters were loaded. The transaction type and contact are overwritten only when
            // they are provided.
            resultado.parametrosSelecao.Empresa = configuracaoOrigem.Empresa;
            resultado.parametrosSelecao.Revenda = configuracaoOrigem.Revenda;
            if (!string.IsNullOrEmpty(tipoTransacao))
                resultado.parametrosSelecao.TipoTransacao = tipoTransacao;
            if (contato != null)
                resultado.parametrosSelecao.Contato = contato;

            return resultado;
        }
        /// <summary>
        /// Permite que se insira peça na seleção que não existam na tabela de peças
        /// </summary>
        public SelPecaPaiDadosOrigemParaSelecao NovoItemParaSelecao(int codigoEstoque, double preco, int? kit = null)
        {
            // Builds an item with quantity 1, no discount, no Beltaro promotion discount,
            // Gratuidade 1, and the given code, price and kit.
            return new SelPecaPaiDadosOrigemParaSelecao
            {
                Desconto = 0.0,
                DescontoBeltaroPromo = 0,
                ItemEstoque = codigoEstoque,
                Quantidade = 1.0,
                ValorUnitario = preco,
                Kit = kit,
                Gratuidade = 1
            };
        }

        /// <summary>
        /// Retorna em valor através dos parametros que foi passado
        /// </summary>
        public double VerificaPrecoConsiderado(
            SelPecaPaiModel dadosItem,
            IdentificadorBaseAtendimentoModel configuracaoOrigem,
            int precoAConsiderar,
            string tipoTransacao,
            long? contato)
        {
            var custo = new PecPrecoCustoModulo();

            // Starts from the item's own price. Each block below may replace it, and the last
            // block that applies wins.
            double PrecoEscolhido = dadosItem.Preco;

            // For valuation "G" under the workshop price policy, the base price is kept as it is.
            if (dadosItem.Valorizacao == "G" && SelPecaPaiOrigemModulo.TestaOrigem(configuracaoOrigem).ConsideraPoliticaDePrecoOficina())
            {

            }
            else
            {
                // Promotional items are re-marked "X" unless their valuation is "A". This changes
                // the caller's dadosItem.
                if ((dadosItem.ItemEmPromocao == "S") && (dadosItem.Valorizacao != "A"))
                    dadosItem.Valorizacao = "X";

                PrecoEscolhido = dadosItem.PrecoPolitica ?? PrecoEscolhido;

            }

            // For average cost, the cost is recalculated and stored in dadosItem.CustoMedio. It
            // replaces the price only when it is positive.
            if (dadosItem.Valorizacao == "M") //Custo Médio
            {
                // The PIS/COFINS flag is true only when both bases are present and above zero.
                bool temBase = dadosItem.BasePis != null && dadosItem.BasePis > 0
                                                      && dadosItem.BaseCofins != null && dadosItem.BaseCofins > 0;
                int cliente = contato != null ? AchaClienteAtendimento(configuracaoOrigem.Empresa, configuracaoOrigem.Revenda, contato.Value) : 0;

                // A negative accounting average is passed as null, so the cost module does not
                // receive it.
                if (dadosItem.PrecoMedioContabil < 0)
                    dadosItem.CustoMedio = custo.CalculaPrecoCusto(configuracaoOrigem.Empresa, configuracaoOrigem.Revenda, dadosItem.CodigoEstoque, tipoTransacao, null, temBase, cliente, null);
                else
                    dadosItem.CustoMedio = custo.CalculaPrecoCusto(configuracaoOrigem.Empresa, configuracaoOrigem.Revenda, dadosItem.CodigoEstoque, tipoTransacao, dadosItem.PrecoMedioContabil, temBase, cliente, null);
                var valor = dadosItem.CustoMedio ?? 0;
                if (valor > 0) PrecoEscolhido = valor;
            }

            // For replacement cost, a null result from the revenue module keeps the current price.
            if (dadosItem.Valorizacao == "R") //Custo de Reposicao
            {
                PrecoEscolhido = PecItemRevendaModulo.CustoReposicao(configuracaoOrigem.Empresa, configuracaoOrigem.Revenda, dadosItem.CodigoEstoque) ?? PrecoEscolhido;
            }

            if (dadosItem.Valorizacao == "U") //UVM
            {
                PrecoEscolhido = dadosItem.PrecoPolitica ?? PrecoEscolhido;
            }

            // Tipo de OS que o preço é outro
            // -1 = desconsidera
            if (precoAConsiderar >= (int)SelPecaPaiPrecoEnumModulo.PrecoPublico && 
                SelPecaPaiOrigemModulo.TestaOrigem(configuracaoOrigem).TestaSePermiteSimulacaoDeItens() <= 0 
                && UsuariosModulo.VerificaFuncao(configuracaoOrigem.Usuario, 189).UsuarioPossuiFuncao == "S")
            {
                // This point is reached only when precoAConsiderar is at least PrecoPublico, item
                // simulation returns zero or less, and the user holds function 189. Values below
                // PrecoPublico, such as −1, skip the override.
                switch (precoAConsiderar)
                {
                    case (int)SelPecaPaiPrecoEnumModulo.PrecoPublico:
                        // The public price is read directly from stock, without the fallback to
                        // the earlier price that the other cases use.
                        PrecoEscolhido = BuscaPrecoPublico(
                            configuracaoOrigem.Empresa,
                            dadosItem.CodigoEstoque);
                        break;

                    case (int)SelPecaPaiPrecoEnumModulo.PrecoPolitica:
                        PrecoEscolhido = dadosItem.PrecoPolitica ?? PrecoEscolhido;
                        break;

                    case (int)SelPecaPaiPrecoEnumModulo.PrecoSugerido:
                        PrecoEscolhido = dadosItem.PrecoSugerido ?? PrecoEscolhido;
                        break;
                }

                // A positive partilha increase puts the policy price back, even after the switch
                // chose another price.
                if(dadosItem.PrecoAcrescimoPartilha > 0)
                {
                    PrecoEscolhido = dadosItem.PrecoPolitica ?? PrecoEscolhido;
                }
            }

            // Range(16, 16) covers origin codes 16 through 31.
            if (Enumerable.Range(16, 16).Contains(configuracaoOrigem.CodigoOrigem))
                PrecoEscolhido = VerificaCategoriaPecaRENNOTIA(dadosItem.CodigoEstoque, configuracaoOrigem.Empresa, configuracaoOrigem.Revenda, tipoTransacao, PrecoEscolhido);

            // The transaction-type increase is applied last, on whichever price was chosen.
            PrecoEscolhido = FuncoesGerais.CalculaPrecoAcrescimo(tipoTransacao, PrecoEscolhido);
            return PrecoEscolhido;
        }
        /// <summary>
        /// Returns the replacement cost plus the service type's percentage when the dealership
        /// brand is RENNOTIA and the part's category is listed for that service type. In every
        /// other case the price passed in is returned unchanged.
        /// </summary>
        private double VerificaCategoriaPecaRENNOTIA(int itemEstoque, int codigoEmpresa, int codigoRevenda, string tipoServico, double valorPeca, DbTransaction dbTransaction = null)
        {
            var modulo = new GerRevendaModulo(codigoEmpresa, codigoRevenda);

            // A stock item of 0 or less is never repriced.
            if (modulo.Marca == "RENNOTIA" && itemEstoque > 0)
            {
                //Verificar parametro tipo de serviço
                var tipoServicoModel = new OfiTipoServicoModulo().GetTipoServicoModelByTipoServico(codigoEmpresa, codigoRevenda, tipoServico);

                if (tipoServicoModel != null)
                {
                    // Both a category list and a positive percentage are needed, or the price is
                    // left as it is.
                    if (!string.IsNullOrEmpty(tipoServicoModel.CategoriasPeca) && tipoServicoModel.PercentualPrecoRepos > 0)
                    {
                        int categoria = new PecItemEstoqueModulo().GetCategoriaPecItemEstoqueByEmpresaItemEstoque(codigoEmpresa, itemEstoque);
                        // Each run of digits in the category list is read as one code.
                        if (System.Text.RegularExpressions.Regex.Split(tipoServicoModel.CategoriasPeca, @"\D+").Any(c => int.TryParse(c, out var codigo) && codigo == categoria))
                        {
                            // Example: replacement cost 80 with a percentage of 25 gives 80 × 125
                            // / 100 = 100.
                            return new FuncoesGerais().CalculaCustoReposicao(codigoEmpresa, codigoRevenda, itemEstoque, dbTransaction) * (Convert.ToDouble(tipoServicoModel.PercentualPrecoRepos) + 100) / 100;
                        }
                    }
                }
            }

            return valorPeca;
        }

        /// <summary>
        /// Reads the current public price of one stock item by company and item code.
        /// </summary>
        private double BuscaPrecoPublico(int empresa, int codigoEstoque)
        {
            var comando = $"SELECT PRECO_PUBLICO_ATUAL FROM PEC_ITEM_ESTOQUE WHERE EMPRESA = {empresa} AND ITEM_ESTOQUE = {codigoEstoque}";
            return Conexao.GetInstance().GetScalar<double>(comando);
        }

        /// <summary>
        /// Returns the item's price, using the markup price when markup pricing is enabled and the
        /// department qualifies. It rewrites dadosItem.DepartamentoOrigem along the way.
        /// </summary>
        private double BuscaPreco(SelPecaPaiModel dadosItem, IdentificadorBaseAtendimentoModel configuracaoOrigem)
        {

            var parametrosConsulta = PecParametroModulo.GetParametrosConsultaItens(configuracaoOrigem.Empresa, configuracaoOrigem.Revenda);
            AuxModel departamentos = null;

            // With no department on the item and markup enabled, the origin's department is used
            // as the item's department.
            if (String.IsNullOrEmpty(dadosItem.DepartamentoOrigem))
            {
                if (parametrosConsulta.UsaPrecoMarkup.GetValueOrDefault('N') == 'S')
                {
                    dadosItem.DepartamentoOrigem = SelPecaPaiOrigemModulo
                                                       .TestaOrigem(configuracaoOrigem).DepartamentoOrigem()
                                                       .ToString();
                }
            }

            // Looks up the item's department only among the departments listed for markup. The
            // list text is placed directly inside IN (...).
            if (!string.IsNullOrEmpty(parametrosConsulta.DepartamentosComPrecoMarkup))
            {
                // Doubling single quotes keeps a quote in the department value inside the SQL
                // string literal.
                departamentos = Conexao.GetInstance().Obter<AuxModel>($"select DEPARTAMENTO aux FROM GER_DEPARTAMENTO WHERE \n" +
                        $"                        EMPRESA = {configuracaoOrigem.Empresa}\n" +
                        $"                        AND REVENDA = {configuracaoOrigem.Revenda}\n" +
                        $"                        AND DEPARTAMENTO = '{dadosItem.DepartamentoOrigem?.Replace("'", "''")}'\n" +
                        $"                        AND DEPARTAMENTO IN ( {parametrosConsulta.DepartamentosComPrecoMarkup} )\n" +
                        $"                    ", true);
            }
            // On a match, the department becomes the text "{aux} DepartamentoOrigem,". Otherwise
            // it is cleared, including when no markup list is configured.
            if (departamentos != null && departamentos.aux != null && departamentos.aux.Trim().Length > 0)
                dadosItem.DepartamentoOrigem = $"{departamentos.aux} DepartamentoOrigem,";
            else
                dadosItem.DepartamentoOrigem = "";


            // By default the current public price is read.
            var comando = $"SELECT PRECO_PUBLICO_ATUAL FROM PEC_ITEM_ESTOQUE WHERE EMPRESA = {configuracaoOrigem.Empresa} AND ITEM_ESTOQUE = {dadosItem.CodigoEstoque}";

            // The markup query runs when markup is on and either the department matched or no
            // department list exists. It takes PRECO_MARKUP when that is above zero and the public
            // price otherwise, both cast to numeric(15,2).
            if (parametrosConsulta.UsaPrecoMarkup.GetValueOrDefault('N') == 'S')
            {
                if (!String.IsNullOrEmpty(dadosItem.DepartamentoOrigem) ||
                    String.IsNullOrEmpty(parametrosConsulta.DepartamentosComPrecoMarkup))
                {
                    comando =
                        $"SELECT CASE WHEN PRECO_MARKUP > 0 THEN CAST(PRECO_MARKUP as numeric (15, 2) ) ELSE CAST(PRECO_PUBLICO_ATUAL as numeric (15, 2) ) END preco FROM PEC_ITEM_ESTOQUE WHERE EMPRESA = {configuracaoOrigem.Empresa} AND ITEM_ESTOQUE = {dadosItem.CodigoEstoque}";
                }
            }

            return Conexao.GetInstance().GetScalar<double>(comando);
        }
        public long? VerificaContatoDoAtendimento(int numeroDeOrdem, DbTransaction dbTransaction = null)
        {
            // Reads the contact stored on the first selection line of the order.
            var comando = $"SELECT CONTATO\n" +
                          $"                    FROM PEC_PECA_SELECAO\n" +
                          $"                    WHERE ORDEM = {numeroDeOrdem}\n" +
                          $"                        AND ITEM = {(int)SelPecaPaiItemSelecionado.PrimeiraPosicao} ";
            // se a consulta retornar 0, significa que por ora não há peça em seleção, nesse caso, retornamos nulo para a verificação ser válida
            return DbContext.ObterScalar<long?>(comando, null, dbTransaction);
        }
        /// <summary>
        /// Returns the selection order for an origin by taking the first selection line from the
        /// origin's SQL.
        /// </summary>
        public int ObtemOrdemSelecao(SelPecaPaiConfiguraOrigemModel dadosOrigem, DbTransaction dbTransaction = null)
        {
            var comando = ObterSQLOrdemSelecaoPorOrigem(dadosOrigem);

            // The added condition begins with "and" and has no leading space, so the base SQL must
            // end in whitespace and accept one more AND condition.
            comando = comando +
                      $"and ITEM = {(int)SelPecaPaiItemSelecionado.PrimeiraPosicao}";

            return DbContext.ObterScalar<int>(comando, null, dbTransaction);
        }
        public IdentificadorBaseAtendimentoModel VerificaDadosOrigemAtendimento(int numeroDeOrdem, DbTransaction dbTransaction = null)
        {
            // The column aliases match the property names of IdentificadorBaseAtendimentoModel, so
            // Obter can map the first line of the order onto it.
            var comando = $"SELECT \n" +
                          $"                        EMPRESA Empresa,\n" +
                          $"                        REVENDA Revenda,\n" +
                          $"                        ORIGEM CodigoOrigem,\n" +
                          $"                        USUARIO Usuario\n" +
                          $"                    FROM PEC_PECA_SELECAO\n" +
                          $"                    WHERE ORDEM = {numeroDeOrdem}\n" +
                          $"                        AND ITEM = {(int)SelPecaPaiItemSelecionado.PrimeiraPosicao} ";
            return DbContext.Obter<IdentificadorBaseAtendimentoModel>(comando, null, dbTransaction);
        }
        /// <summary>
        /// Writes one selection line back, matched on company, dealership, origin, order and item
        /// counter. Values named with a colon are bound from the properties of registro.
        /// </summary>
        private void AtualizaRegistroPecaSelecionada(SelPecaPaiSelectionModel registro, DateTime? dataProcessamento, DbTransaction dbTransaction = null)
        {
            // When wildcard items are allowed and a wildcard text is present, that text is saved
            // as the item description.
            if (registro.PermitirItemCoringa && !string.IsNullOrWhiteSpace(registro.ItemCoringa))
            {
                registro.DescricaoItemEstoque = registro.ItemCoringa;
            }


            // The processing date is turned into SQL text by CNPUtils.PreparaSqlGravaData and
            // placed in DTA_EDICAO.
            string dataAtual = CNPUtils.PreparaSqlGravaData(dataProcessamento);
            // Numbers are formatted with the invariant culture, so the decimal point is always "."
            // (quantity 1.5 becomes 1.500). Nullable amounts are written as 0 when null.
            string atualizarRegistroPecaSelecionada = $@"UPDATE PEC_PECA_SELECAO SET 
                            USUARIO = :Usuario, 
                            ITEM_ESTOQUE = :ItemEstoque,
                            QUANTIDADE = {registro.Quantidade.ToString("F3", System.Globalization.CultureInfo.InvariantCulture)},
                            ORDEM_COMPRA_CLIENTE = :OrdemCompraCliente,
                            COD_ITEM_PEDIDO_COMPRA = :CodigoItemPedidoCompra,
                            ITEM_ESTOQUE_PUB = :ItemEstoquePublico,
                            DES_ITEM_ESTOQUE = :DescricaoItemEstoque,
                            LOCACAO = :Localizacao,
                            ITEM_ESTOQUE_PUB_PAF = :ItemEstoquePaf,
                            VALOR_UNITARIO = {registro.ValorUnitario.ToString("F4", System.Globalization.CultureInfo.InvariantCulture)},
                            VALOR_DESCONTO = {registro.Desconto.ToString("F4", System.Globalization.CultureInfo.InvariantCulture)},
                            VALOR_DESCONTO_BELTARO_PROMO = {(registro.DescontoBeltaroPromo ?? 0).ToString("F4", System.Globalization.CultureInfo.InvariantCulture)},
                            VALOR_TOTAL = {registro.ValorTotal.ToString("F4", System.Globalization.CultureInfo.InvariantCulture)},
                            PCT_DESCONTO = {(registro.PercentualDescontoTotal ?? 0).ToString("F2", System.Globalization.CultureInfo.InvariantCulture)},
                            QTD_DISPONIVEL = {registro.QuantidadeDisponivel.ToString("F3", System.Globalization.CultureInfo.InvariantCulture)},
                            QTD_PERTENCE_TERCEIROS = {registro.QuantidadePertenceTerceiros.ToString("F3", System.Globalization.CultureInfo.InvariantCulture)},
                            VALOR_IPI = {registro.ValorIPI.ToString("F4", System.Globalization.CultureInfo.InvariantCulture)},
                            VALOR_ICMS = {registro.ValorIcms.ToString("F4", System.Globalization.CultureInfo.InvariantCulture)},
                            VALOR_PIS_COFINS = {registro.ValorPisCofins.ToString("F4", System.Globalization.CultureInfo.InvariantCulture)},
                            VALOR_ICMS_RETIDO = {registro.ValorIcmsRetido.ToString("F4", System.Globalization.CultureInfo.InvariantCulture)},
                            VALOR_ICMS_COMO_DESCONTO = {(registro.ValorIcmsComoDesconto ?? 0).ToString("F4", System.Globalization.CultureInfo.InvariantCulture)},
                            VALOR_RENTABILIDADE = {registro.Rentabilidade.ToString("F4", System.Globalization.CultureInfo.InvariantCulture)},
                            LOTE_ECONOMICO = :LoteEconomico,
                            FORNECEDOR = :Fornecedor,
                            DTA_EDICAO = {dataAtual},
                            APROVACAO = :Aprovacao,
                            INDTOT = {registro.GetIndTotAsInt()}
                        WHERE
                            EMPRESA = :Empresa
                            AND REVENDA = :Revenda
                            AND ORIGEM = :Origem
                            AND ORDEM = :Ordem
                            AND ITEM = :ContadorItem
                        ";
            // The UPDATE runs inside the given transaction when one is passed.
            DbContext.Execute(atualizarRegistroPecaSelecionada, registro, dbTransaction);
        }
    }
}
