/*
 * Builds the selection model for editing one part line in an attendance, and holds the checks that
 * either stop that line or ask the user to confirm it. Each SelecionaItem variant reads the stored
 * line from a different table: the selection table by order and item, the counter table by
 * contact, or the requested-parts table by request and entry number. Each variant then fills the
 * same model in the same order: permissions, contact, item data, valuation, origin data, discount
 * details and integer-quantity flag. A check that needs confirmation throws BeltaroException with
 * CodigoStatusConfirmationRequired and a yes/no dialog model for the caller to show. A check that
 * refuses the item throws BeltaroParametrosRequestInvalidos instead.
 */
using System;
using CNPComponentes = MelveLin.Utils.CNPComponentes;
using System.Linq;
using System.Collections.Generic;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.ExceptionManager;
using MelveLin.Utils.CNPComponentes;
using System.Data.Common;
using MelveLin.Geral;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Interfaces.Pecas;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Atendimentos;

namespace MelveLin.Pecas.Modulos
{
    public partial class SelPecaPaiSelectionModulo : BaseModulo, ISelPecaPaiSelectionModulo
    {
        /// <summary>
        /// Acts only when the item is flagged "S" as cancelled by the factory and the
        /// BLOQ_ITENS_CANCELADOS_VENDA parameter is on for this company and dealer. Stock on hand
        /// turns the block into a confirmation question; no stock is a hard refusal.
        /// </summary>
        private void VerificaBloqueioDeAtendimentoParaPecasCanceladas(int empresa, int revenda, string canceladoFabrica, double? quantidadeDisponivel)
        {
            if (canceladoFabrica == "S" && ObterParametroBloqueioPecas(empresa, revenda, "BLOQ_ITENS_CANCELADOS_VENDA"))
            {
                // Null availability becomes -1, so an unknown quantity falls into the refusal
                // branch. For example, null gives -1, which is not > 0, so the item is rejected,
                // while 3 units lead to the yes/no question.
                var disponibilidade = quantidadeDisponivel ?? -1;

                if (disponibilidade > 0)
                {
                    var modeloMensagem = ConfiguracoesComunsDeDialogo.PerguntaSimNao("Item cancelado com quantidade disponível. Deseja continuar?");

                    throw new BeltaroException("Operação necessita de confirmação", "", null, CodigoStatusConfirmationRequired, "", modeloMensagem);
                }
                else
                {
                    throw new BeltaroParametrosRequestInvalidos("Item Cancelado pela fábrica não pode ser incluído no pedido/atendimento.");
                }
            }
        }

        /// <summary>
        /// Follows PEC_ITEM_RELACAO from the given public code to the related stock item and
        /// returns that item's public code (ITEM_ESTOQUE_PUB). The optional transaction lets the
        /// lookup run inside the caller's unit of work.
        /// </summary>
        public string AchaCodigoItemSubstituto(int empresa, int codigoEstoque, DbTransaction dbTransaction = null)
        {
            string qSel = @"SELECT PIE.ITEM_ESTOQUE_PUB
                        FROM PEC_ITEM_ESTOQUE PIE, 
                            PEC_ITEM_RELACAO PIR
                        WHERE PIE.EMPRESA = PIR.EMPRESA 
                            AND PIE.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE 
                            AND PIR.EMPRESA = :empresa
                            AND PIR.ITEM_PUBLICO = :codigoEstoque";

            return DbContext.ObterScalar<string>(qSel, new { empresa, codigoEstoque }, dbTransaction);
        }

        /// <summary>
        /// Asks for confirmation when the item has alternatives and either has no stock or is of
        /// brand "VOLV" with type "Q". It returns normally when no dialog message gets built.
        /// </summary>
        private void VerificaEncaminhamentoObrigatorioParaAlternativos(int empresa, int revenda, string marca, string tipoMarca, int codigoEstoque, double? quantidadeDisponivel, string substituidoRalretor, string itemEdicao)
        {
            string mensagemDialogo = "";

            // && binds tighter than ||, so a "VOLV"/"Q" item enters even with stock. For example,
            // 10 units on hand still leads to the alternatives count, while any other brand with
            // 10 units skips the whole block.
            if ((quantidadeDisponivel ?? -1) <= 0 || marca == "VOLV" && tipoMarca == "Q")
            {
                // For RALRETOR, an item already marked as replaced skips the alternative check and
                // shows no dialog at all.
                if (marca == "RALRETOR" && substituidoRalretor == "S")
                    return;

                int qtdDeAlternativos;

                // Only the "VOLV"/"Q" case limits the count to the current dealer. Every other
                // brand counts alternatives across the company.
                if (marca == "VOLV" && tipoMarca == "Q")
                {
                    qtdDeAlternativos = ObtemQuantidadeDeAlternativos(empresa, codigoEstoque, revenda);
                }
                else
                {
                    qtdDeAlternativos = ObtemQuantidadeDeAlternativos(empresa, codigoEstoque, null);
                }

                if (qtdDeAlternativos > 0)
                {
                    // Picks the wording that fits each case: "em Substituição" for "VOLV"/"Q",
                    // "alternativos" for the rest.
                    string alternativos = marca == "VOLV" && tipoMarca == "Q" ? "em Substituição" : "alternativos";

                    // A lifted comparison with null is false, so a null availability gets the "SEM
                    // quantidade disponível" text.
                    if (quantidadeDisponivel > 0)
                    {
                        mensagemDialogo = $"Item {itemEdicao} com quantidade disponível. Escolha SIM para prosseguir com o atendimento ou NÃO para analisar os itens {alternativos}!";
                    }
                    else
                    {
                        mensagemDialogo = $"Item {itemEdicao} SEM quantidade disponível. Escolha SIM para prosseguir com o atendimento ou NÃO para analisar os itens {alternativos}!";
                    }
                }
            }

            // The message stays empty when the outer condition fails or when no alternatives are
            // found. In both cases no exception is thrown.
            if (string.IsNullOrEmpty(mensagemDialogo) == false)
            {
                BeltaroDialogConfirmationModel modelo = ConfiguracoesComunsDeDialogo.PerguntaSimNao(mensagemDialogo);
                throw new BeltaroException("Operação necessita de confirmação", "", null, CodigoStatusConfirmationRequired, "", modelo);
            }
        }

        private int ObtemQuantidadeDeAlternativos(int empresa, int codigoEstoque, int? revenda)
        {
            // Counts the rows in PEC_ITEM_ALTERNATIVO whose ITEM_ESTOQUE is the given item and
            // whose referenced item exists in PEC_ITEM_ESTOQUE. When a dealer is passed, the join
            // to PEC_ITEM_REVENDA and the PIR.REVENDA filter are both spliced in. Alternatives
            // with no record for that dealer are then dropped, because their joined REVENDA is
            // null.
            string contagemQtdAexibir = $@"SELECT COUNT(PIE.ITEM_ESTOQUE) FROM
	                        PEC_ITEM_ESTOQUE PIE,
	                        PEC_ITEM_ALTERNATIVO PIA
	                        {(revenda != null ? "left join PEC_ITEM_REVENDA PIR ON (PIA.EMPRESA = PIR.EMPRESA AND PIA.ITEM_ESTOQUE_REFERENCIADO = PIR.ITEM_ESTOQUE)" : "")}
                        where PIA.EMPRESA = PIE.EMPRESA
	                        and PIA.ITEM_ESTOQUE_REFERENCIADO = PIE.ITEM_ESTOQUE
                            and PIA.EMPRESA = :empresa
	                        {(revenda != null ? "and PIR.REVENDA = :revenda" : "")}
	                        and PIA.ITEM_ESTOQUE = :codigoEstoque";

            return DbContext.ObterScalar<int>(contagemQtdAexibir, new { empresa, revenda, codigoEstoque });
        }

        private void VerificaAlertaVolvoParaItensSubstituidos(int empresa, int revenda, string marca, string tipoMarca, int codigoEstoque, string itemEdicao)
        {
            // Searches in the opposite direction from ObtemQuantidadeDeAlternativos: it finds
            // items whose alternative entry references this item, restricted to the current
            // dealer.
            if (marca == "VOLV" && tipoMarca == "Q")
            {
                string busca = $@"SELECT MIN(PIE.ITEM_ESTOQUE_PUB) FROM
	                        PEC_ITEM_ESTOQUE PIE,
	                        PEC_ITEM_ALTERNATIVO PIA,
	                        PEC_ITEM_REVENDA PIR 
                        where PIA.EMPRESA = :empresa
	                        and PIA.ITEM_ESTOQUE_REFERENCIADO = :codigoEstoque
                            and PIA.EMPRESA = PIR.EMPRESA
	                        and PIA.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE
                            and PIA.EMPRESA = PIE.EMPRESA
                            and PIR.REVENDA = :revenda
	                        and PIA.ITEM_ESTOQUE = PIE.ITEM_ESTOQUE";

                // MIN picks the lowest public code when several items reference this one. The
                // dialog shows that single code.
                string itemSubstituto = DbContext.ObterScalar<string>(busca, new { empresa, revenda, codigoEstoque });

                if (string.IsNullOrEmpty(itemSubstituto) == false)
                {
                    BeltaroDialogConfirmationModel modelo;
                    modelo = ConfiguracoesComunsDeDialogo.PerguntaSimNao($"Item [{itemEdicao}] é substituto do item [{itemSubstituto}]. Deseja continuar ?");

                    throw new BeltaroException("Operação necessita de confirmação", "", null, CodigoStatusConfirmationRequired, "", modelo);
                }
            }
        }

        /// <summary>
        /// Loads the attendance origin first, because the selection parameters, the block check and
        /// the permission setup all depend on it. The block check runs before any model data is
        /// loaded, so a blocked item throws before any further lookups run.
        /// </summary>
        public SelPecaPaiInsereNaSelecaoModel SelecionaItem(int numeroDeOrdem, int contadorItem, int? usuario, ICompartilhadoPecasFaturamentoModulo pecasFaturamentoModulo = null)
        {

            var dadosOrigem = VerificaDadosOrigemAtendimento(numeroDeOrdem);

            var parametrosSelecao = AchaParametrosSelecao(dadosOrigem, numeroDeOrdem);

            this.VerificaQueItemNaoEstaBloqueado(dadosOrigem, numeroDeOrdem, contadorItem, false);

            SelPecaPaiInsereNaSelecaoModel model = ConfiguraPermissoesSelecaoDeItem(dadosOrigem.Usuario, dadosOrigem.Empresa, dadosOrigem.Revenda, dadosOrigem.CodigoOrigem, parametrosSelecao.Contato);
            model.contato = VerificaContatoDoAtendimento(numeroDeOrdem);
            model.dadosDoItem = ItemParaEdicao(numeroDeOrdem, contadorItem, usuario);
            model.valorizacao = VerificaValorizacao(model.dadosDoItem, model.contato, dadosOrigem, parametrosSelecao);
            model.dadosOrigem = NovoItemParaSelecao(dadosOrigem, "", numeroDeOrdem);
            // Runs after dadosDoItem, valorizacao and dadosOrigem are set, because the discount
            // calculation receives the partly built model.
            model.detalhesDesconto = CalculaDetalhesDesconto(model, null, numeroDeOrdem, contadorItem, null, false, false, false, true);
            AtualizaDetalhesDescontoMensagemComInformacaoDeAprovacao(model);
            model.PoliticaDePreco = null;
            model.QuantidadeInteira = VerificaItemUsaQuantidadeSomenteInteira(model.dadosOrigem.configuracaoOrigem.Empresa, model.dadosDoItem.ItemEstoque);

            // The mechanic is looked up only when the parameters carry both a contact and a
            // request number, since the requested-parts row is keyed by them.
            if (parametrosSelecao != null && parametrosSelecao.Contato != null && parametrosSelecao.Solicitacao != null)
            {
                var mecanico = VerificaMecanicoPeca(parametrosSelecao.Empresa, parametrosSelecao.Revenda, parametrosSelecao.Contato, parametrosSelecao.Solicitacao, model.dadosDoItem.ItemEstoque, contadorItem);
                // A zero result leaves Mecanico at whatever the permissions step set.
                if (mecanico > 0)
                    model.Mecanico = mecanico;
            }

            // The starting unit value is computed last because it reads the finished model.
            // Without a billing module, ValorUnitarioInicial is left unset.
            if (pecasFaturamentoModulo != null)
            {
                model.ValorUnitarioInicial = pecasFaturamentoModulo.ObterValorUnitarioInicialItem(model);
            }

            return model;
        }

        /// <summary>
        /// The counter variant takes identification data already held by the caller instead of
        /// reading the attendance origin by order number.
        /// </summary>
        public SelPecaPaiInsereNaSelecaoModel SelecionaItemFromAtendimentoBalcao(DadosIdentificacaoPecaModel dadosDoItem, double quantidadeItemNovoBiTributacao = -1)
        {
            SelPecaPaiInsereNaSelecaoModel model = ConfiguraPermissoesSelecaoDeItem(dadosDoItem.Usuario, dadosDoItem.Empresa, dadosDoItem.Revenda, dadosDoItem.CodigoOrigem, dadosDoItem.Contato);
            model.contato = dadosDoItem.Contato;
            model.dadosDoItem = ItemParaEdicaoDoAtendimento(dadosDoItem.Empresa, dadosDoItem.Revenda, dadosDoItem.Contato, dadosDoItem.ItemEstoque, dadosDoItem.ContadorItem);

            // The default of -1 keeps the stored quantity. A positive value replaces it before
            // valuation and discount are computed, so both use the new quantity. For example,
            // passing 4 for a line stored with 10 makes the discount details reflect 4.
            if (quantidadeItemNovoBiTributacao > 0)
            {
                model.dadosDoItem.Quantidade = quantidadeItemNovoBiTributacao;
            }

            model.valorizacao = VerificaValorizacao(model.dadosDoItem, model.contato, dadosDoItem);
            model.dadosOrigem = NovoItemParaSelecao(dadosDoItem, "");
            model.detalhesDesconto = CalculaDetalhesDesconto(model);
            model.PoliticaDePreco = null;
            model.QuantidadeInteira = VerificaItemUsaQuantidadeSomenteInteira(model.dadosOrigem.configuracaoOrigem.Empresa, model.dadosDoItem.ItemEstoque);

            return model;
        }

        /// <summary>
        /// Passes a null origin code to the permission setup. The transaction reaches only the
        /// origin and discount steps.
        /// </summary>
        public SelPecaPaiInsereNaSelecaoModel SelecionaItemFromAtendimentoAutoShop(DadosIdentificacaoPecaModel dadosDoItem, int numeroSolicitacao, DbTransaction dbTransaction = null)
        {
            SelPecaPaiInsereNaSelecaoModel model = ConfiguraPermissoesSelecaoDeItem(dadosDoItem.Usuario, dadosDoItem.Empresa, dadosDoItem.Revenda, null, dadosDoItem.Contato);
            model.contato = dadosDoItem.Contato;
            // A null ContadorItem becomes 0, so the query then looks for entry number 0.
            model.dadosDoItem = ItemParaEdicaoDoAtendimentoAutoShop(dadosDoItem.Empresa, dadosDoItem.Revenda, dadosDoItem.Contato, dadosDoItem.ItemEstoque, numeroSolicitacao, dadosDoItem.ContadorItem ?? 0);
            model.valorizacao = VerificaValorizacao(model.dadosDoItem, model.contato, dadosDoItem);
            model.dadosOrigem = NovoItemParaSelecao(dadosDoItem, "", null, dadosDoItem.Contato, dbTransaction);
            model.detalhesDesconto = CalculaDetalhesDesconto(model, dbTransaction);
            model.PoliticaDePreco = null;
            model.QuantidadeInteira = VerificaItemUsaQuantidadeSomenteInteira(model.dadosOrigem.configuracaoOrigem.Empresa, model.dadosDoItem.ItemEstoque);

            return model;
        }

        /// <summary>
        /// Carrega os seguintes campos do Banco de dados:
        /// <code>ItemEstoque, Quantidade, ValorUnitario, Desconto e DescontoBeltaroPromo</code>       
        /// /// </summary>
        /// <returns>Retorna campos necessários para edição.</returns>
        private SelPecaPaiDadosOrigemParaSelecao ItemParaEdicaoDoAtendimento(int empresa, int revenda, long contato, int itemEstoque, int? ordem)
        {
            // ContadorItem is the argument echoed back (0 when null), not a column. Desconto
            // excludes the promotion share. For example, VAL_DESCONTO 15 with a promotion discount
            // of 5 gives Desconto 10 and DescontoBeltaroPromo 5. With no promotion row, both
            // COALESCEs yield 0, so Desconto equals VAL_DESCONTO. A null INDTOT reads as
            // Gratuidade 1.
            string sql = $@"SELECT
                        ITEM.ITEM_ESTOQUE ItemEstoque,
                        ITEM.QUANTIDADE Quantidade,
                        ITEM.VAL_UNITARIO ValorUnitario,
                        (ITEM.VAL_DESCONTO - COALESCE(LPP.VAL_DESCONTO,0)) Desconto,
                        COALESCE(LPP.VAL_DESCONTO,0) DescontoBeltaroPromo,
                        cast ({ordem.GetValueOrDefault(0)} as numeric (7, 0)) ContadorItem,
                        coalesce(ITEM.INDTOT,1) Gratuidade
                    FROM PEC_PECA_BALCAO ITEM
                        LEFT JOIN NORVINO_PROMO_PECA LPP ON (LPP.EMPRESA = ITEM.EMPRESA AND LPP.REVENDA = ITEM.REVENDA AND LPP.ORDEM = ITEM.ORDEM AND LPP.ITEM_ESTOQUE = ITEM.ITEM_ESTOQUE AND LPP.CONTATO = ITEM.ATENDE_BALCAO)
                    WHERE  
                        ITEM.EMPRESA = {empresa}
                        AND ITEM.REVENDA = {revenda}
                        AND ITEM.ATENDE_BALCAO = {contato}
                        AND ITEM.ITEM_ESTOQUE = {itemEstoque} ";

            // A null order must be matched with IS NULL, because ORDEM = NULL would match no row.
            if (ordem.HasValue)
            {
                sql += $" AND ITEM.ORDEM = {ordem.Value} ";
            }
            else
            {
                sql += " AND ITEM.ORDEM IS NULL ";
            }

            return Conexao.GetInstance().Obter<SelPecaPaiDadosOrigemParaSelecao>(sql);
        }

        /// <summary>
        /// Carrega os seguintes campos do Banco de dados:
        /// <code>ItemEstoque, Quantidade, ValorUnitario, Desconto e DescontoBeltaroPromo</code>       
        /// /// </summary>
        /// <returns>Retorna campos necessários para edição.</returns>
        private SelPecaPaiDadosOrigemParaSelecao ItemParaEdicaoDoAtendimentoAutoShop(int empresa, int revenda, long contato, int itemEstoque, int numeroSolicitacao, int ordem)
        {
            // Same discount split as the counter query, but the promotion row is matched by
            // request and entry number. ContadorItem and ItemCoringa come from the row's
            // NRO_LANCAMENTO and DESCRICAO.
            string sql = $@"SELECT
                        ITEM.ITEM_ESTOQUE ItemEstoque,
                        ITEM.QUANTIDADE Quantidade,
                        ITEM.VAL_UNITARIO ValorUnitario,
                        (ITEM.VAL_DESCONTO - COALESCE(LPP.VAL_DESCONTO,0)) Desconto,
                        COALESCE(LPP.VAL_DESCONTO,0) DescontoBeltaroPromo,
                        ITEM.NRO_LANCAMENTO ContadorItem,
                        ITEM.DESCRICAO ItemCoringa
                   FROM OFI_PECA_SOLICITADA ITEM
                   LEFT JOIN NORVINO_PROMO_PECA LPP ON (LPP.EMPRESA = ITEM.EMPRESA AND LPP.REVENDA = ITEM.REVENDA AND LPP.ITEM_ESTOQUE = ITEM.ITEM_ESTOQUE AND LPP.CONTATO = ITEM.CONTATO AND LPP.NRO_SOLICITACAO = ITEM.NRO_SOLICITACAO AND LPP.NRO_LANCAMENTO_SOL = ITEM.NRO_LANCAMENTO)
                  WHERE  
                        ITEM.EMPRESA = {empresa}
                        AND ITEM.REVENDA = {revenda}
                        AND ITEM.CONTATO = {contato}
                        AND ITEM.NRO_SOLICITACAO = {numeroSolicitacao}
                        AND ITEM.ITEM_ESTOQUE = {itemEstoque} 
                        AND ITEM.NRO_LANCAMENTO = {ordem}";

            return Conexao.GetInstance().Obter<SelPecaPaiDadosOrigemParaSelecao>(sql);
        }


        /// <summary>
        /// Verifica o tipo de Valorização usado na pesquisa de preço e custo.
        /// </summary>
        /// <param name="dadosDoItem">Dados do item a ser selecionado.</param>
        /// <param name="contato">Contato do atendimento.</param>
        /// <param name="configuracaoOrigem">Configurações da Origem.</param>
        /// <param name="parametrosSelecao">Parâmetros de pesquisa.</param>
        /// <returns>A valorização</returns>
        public string VerificaValorizacao(SelPecaPaiDadosOrigemParaSelecao dadosDoItem, long? contato, IdentificadorBaseAtendimentoModel configuracaoOrigem, ParametrosSelecaoPecasModel parametrosSelecao = null)
        {
            // The transaction type depends on the client code, which comes from the contact (0
            // when the contact is null). The department comes from the origin type.
            PecPrecoCustoModulo modulo = new PecPrecoCustoModulo();
            int? codigoCliente = modulo.AchaCodigoCliente(configuracaoOrigem.Empresa, configuracaoOrigem.Revenda, contato ?? 0L);
            string codigoTransacao = PesquisaTipoTransacao(configuracaoOrigem, contato, codigoCliente, parametrosSelecao);

            PecTipoTransacaoModel tipoTransacaoModel = modulo.CarregaDadosTransacao(codigoTransacao, true);
            SelPecaPaiOrigemModulo origemModulo = SelPecaPaiOrigemModulo.TestaOrigem(configuracaoOrigem);
            int codigoDepartamento = origemModulo.DepartamentoOrigem(contato);

            var promo = PecPrecoCustoModulo.VerificaPrecoPromocao(configuracaoOrigem.Empresa, configuracaoOrigem.Revenda, codigoDepartamento.ToString(), null, dadosDoItem.ItemEstoque);

            // Any promotional price found for the item in that department sends "S" to the
            // overload; otherwise "N".
            return VerificaValorizacao(tipoTransacaoModel.Valorizacao, promo != null ? "S" : "N");
        }

        public int VerificaMecanicoPeca(int empresa, int revenda, long? contato, int? numeroSolicitacao, int itemEstoque, int ordem, DbTransaction dbTransaction = null)
        {
            string sql = $@"SELECT
                            MECANICO
                    FROM OFI_PECA_SOLICITADA
                    WHERE
                        EMPRESA = :empresa
                        AND REVENDA = :revenda
                        AND CONTATO = :contato
                        AND NRO_SOLICITACAO = :numeroSolicitacao
                        AND ITEM_ESTOQUE = :itemEstoque
                        AND NRO_LANCAMENTO = :ordem ";

            // Returns the mechanic stored on the requested-parts row identified by company,
            // dealer, contact, request, item and entry number.
            return DbContext.ExecuteScalar<int>(sql, new { empresa, revenda, contato, numeroSolicitacao, itemEstoque, ordem }, dbTransaction);
        }

        public SelRegistro ObterSelRegistroMecanico(IdentificadorBaseAtendimentoModel dadosOrigem)
        {
            // Sets up a single-choice list of productive mechanics for this company and dealer
            // whose STATUS is not 2, sorted by name. The key is the numeric Mecanico column and
            // the label is Nome. Nothing starts out selected.
            MelveLin.Utils.CNPComponentes.SelRegistro selRegistro = new SelRegistro();
            selRegistro.fChaveTipoString = false;
            selRegistro.fCampoChave = "Mecanico";
            selRegistro.fSeparadorCampo = ".";
            selRegistro.fSeparadorRegistro = ",";
            selRegistro.fCommandText = $@"SELECT MECANICO, NOME 
                                    FROM OFI_MECANICO
                                   WHERE EMPRESA = {dadosOrigem.Empresa} 
                                     AND REVENDA = {dadosOrigem.Revenda}
                                     AND PRODUTIVO = 'S'
                                     AND STATUS != 2
                                ORDER BY NOME";
            selRegistro.Colunas = new string[] { "Mecanico", "Nome" };
            selRegistro.fIndice = 0;
            selRegistro.fMultiplaEscolha = false;
            selRegistro.fSelecionados = "";
            selRegistro.fCampoDescricao = "Nome";

            // execute() runs before the return, so the caller receives the list already loaded.
            selRegistro.execute();
            return selRegistro;
        }

        private SelPecaPaiDadosOrigemParaSelecao ItemParaEdicao(int numeroDeOrdem, int contadorItem, int? usuario)
        {
            // ContadorItem echoes the argument. PermitirItemCoringa is the count of matching stock
            // items flagged ITEM_CORINGA = 'S'. IndTot is 'TRUE' only when INDTOT is 0, since a
            // null INDTOT is coalesced to 1 and gives 'FALSE'. Gratuidade keeps the raw INDTOT,
            // which may be null here, unlike the counter query.
            string sql = $@"SELECT
                            ITEM_ESTOQUE ItemEstoque,
                            QUANTIDADE Quantidade,
                            VALOR_UNITARIO ValorUnitario,
                            VALOR_DESCONTO Desconto,
                            VALOR_DESCONTO_BELTARO_PROMO DescontoBeltaroPromo,
                            cast ({contadorItem} as numeric (7, 0)) ContadorItem,
                            COD_ITEM_PEDIDO_COMPRA CodigoItemPedidoCompra,
                            ORDEM_COMPRA_CLIENTE OrdemCompraCliente,
                            NRO_SOLICITACAO NroSolicitacao,
                            ( SELECT COUNT(*) FROM PEC_ITEM_ESTOQUE ie WHERE ie.EMPRESA = pps.EMPRESA AND ie.ITEM_ESTOQUE = pps.ITEM_ESTOQUE AND ie.ITEM_CORINGA = 'S' ) PermitirItemCoringa,
                            DES_ITEM_ESTOQUE ItemCoringa,
                            INDTOT Gratuidade,
                            CASE
                                WHEN COALESCE(PPS.INDTOT, 1) = 0 THEN 'TRUE'
                                ELSE 'FALSE'
                            END AS IndTot
                        FROM PEC_PECA_SELECAO pps
                        WHERE  
                            ORDEM = {numeroDeOrdem}
                            AND ITEM = {contadorItem} ";

            var dados = Conexao.GetInstance().Obter<SelPecaPaiDadosOrigemParaSelecao>(sql);

            /// Se o item selecionado encontrado aceita item coringa, verifica se o usuário tem a função 906-(Incluir Item Coringa)
            if (dados != null && dados.PermitirItemCoringa && usuario >= 0)
            {
                dados.PermitirItemCoringa = (new FuncoesGerais()).PermissaoFuncao(usuario.Value, 906);
                if (dados.PermitirItemCoringa == false)
                    dados.ItemCoringa = null;
            }
            else if (dados != null)
            {
                dados.ItemCoringa = null;
            }

            return dados;
        }

        /// <summary>
        /// Verificar se a última compra do produto (PPC047) foi realizada na fábrica (COD_CLIENTE) e se o atendimento for PMS ou GARANTIA, e retornar uma exception caso seja de fábrica.
        /// </summary>
        public void VerificaAtendimentoGarantiaComProdutoCompradoNaFabrica(IdentificadorBaseAtendimentoModel configuracaoOrigem, int nroOs, int itemEstoque, DbTransaction dbTransaction = null)
        {
            // Both attendance-type flags are taken before the supplier lookup, and the database is
            // queried only when one of them is true.
            bool tipoAtendimentoGarantia = VerificaOsTipoGarantia(configuracaoOrigem, nroOs);
            bool tipoAtendimentoPms = VerificaOsTipoPms(configuracaoOrigem, nroOs);


            /// Verificar se atendimento é tipo de atendimento garantia
            /// Verificar se a última compra do produto (PPC047) foi realizada na fábrica (COD_CLIENTE) e se o atendimento for PMS ou GARANTIA, e retornar uma exception caso seja de fábrica.
            if (tipoAtendimentoGarantia || tipoAtendimentoPms)
            {
                // The parameter holds the supplier code text read from OFI_PARAMETRO for this
                // company and dealer. An empty or null value skips the check entirely.
                string dadosFornecedorUltimaCompraOfiParametro = BuscaFornecedorUltimaCompraOfiParametro(configuracaoOrigem, dbTransaction);
                if (string.IsNullOrEmpty(dadosFornecedorUltimaCompraOfiParametro) == false)
                {
                    int codigoFornecedorUltimaCompra = BuscaCodigoClienteNotaDeCompra(configuracaoOrigem.Empresa, configuracaoOrigem.Revenda, itemEstoque, dbTransaction);

                    // The match is a substring test on the raw parameter text, not a comparison
                    // against separate codes. A supplier code of 0 or below never matches.
                    if (codigoFornecedorUltimaCompra > 0 && dadosFornecedorUltimaCompraOfiParametro.Contains(codigoFornecedorUltimaCompra.ToString()))
                    {
                        ///Itens comprados da fabrica não podem ser adicionados aos atendimentos de Garantia e PMS
                        throw new BeltaroParametrosRequestInvalidos($@"Última compra do item não foi realizada na fábrica.");
                    }
                }
            }
        }

        private bool VerificaOsTipoGarantia(IdentificadorBaseAtendimentoModel configuracaoOrigem, int nroOs)
        {
            return false;
        }

        private bool VerificaOsTipoPms(IdentificadorBaseAtendimentoModel configuracaoOrigem, int nroOs)
        {
            return false;
        }

        private string BuscaFornecedorUltimaCompraOfiParametro(IdentificadorBaseAtendimentoModel configuracaoOrigem, DbTransaction dbTransaction = null)
        {
            string sql = "Select FORNECEDOR_ULTIMA_COMPRA from OFI_PARAMETRO where EMPRESA = :Empresa AND REVENDA = :Revenda";
            // Empresa and Revenda are bound by name from the properties of the origin model passed
            // as the parameter object.
            return DbContext.ObterScalar<string>(sql, configuracaoOrigem, dbTransaction);
        }
        private bool BuscaAprovacaoPecaOfiParametro(IdentificadorBaseAtendimentoModel configuracaoOrigem, DbTransaction dbTransaction = null)
        {
            // A null setting reads as 'N', so the method returns true only when
            // AUTOSHOP_APROVACAO_PECA is 'S'.
            string sql = "Select coalesce(AUTOSHOP_APROVACAO_PECA,'N') from OFI_PARAMETRO where EMPRESA = :Empresa AND REVENDA = :Revenda";
            return DbContext.ObterScalar<char>(sql, configuracaoOrigem, dbTransaction) == 'S';
        }
    }
}
