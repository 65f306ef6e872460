/*
 * Builds the list of payment terms offered for a sale, each with its amount and installment
 * breakdown, and a simpler code-and-description list for a selection control.
 * ListaCondicoesPagamento puts together one SQL query from a shared column list plus a FROM/WHERE
 * tail. The tail depends on how many price policies apply, whether any term may be chosen, and
 * whether the consumables product is enabled. It then adds credit and special-customer filters,
 * runs the query, and filters the rows in memory by customer category and by the terms allowed for
 * the transaction type. It takes the base amount from CalculaValorDiferenca, adds each term's
 * extra fee, and asks RetornaParcelasCartao to split the result by the amortization rows that
 * BuscaDadosFatCondicaoDias reads. ObterSelRegistroFormaPagamento gets its rows from
 * ObterListaCondPagamento, which applies the same transaction-type filter to all of the company's
 * terms.
 */
using MelveLin.DTO.Models.Atendimentos;
using MelveLin.DTO.Interfaces.Pecas;
using CNPComponentes = MelveLin.Utils.CNPComponentes;
using MelveLin.DTO.Interfaces;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Models.Pecas.Compartilhado;
using MelveLin.Geral.Modulos;
using MelveLin.Infra.Modulos;
using MelveLin.Pecas.Modulos;
using MelveLin.Seguranca.Modulo;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using MelveLin.Utils.CNPComponentes;
using MelveLin.DTO.Interfaces.Oficina;

namespace MelveLin.Pecas.Compartilhado.Modulos
{
    public partial class FormasPagamentoModulo : BaseModulo, IFormasPagamentoModulo
    {
        /// <summary>
        /// O método abaixo busca as formas de pagamento, conforme o cliente, a transação e a marca a ser atendida.
        /// </summary>
        /// <param name="model">Parâmetros para a execução da consulta.</param>
        /// <param name="transaction">É uma transação de acesso ao banco de dados (opcional).</param>
        /// <returns>Listagem de Formas de pagamento</returns>
        public FormasPagamentoModel ListaCondicoesPagamento(DadosCondicoesPagamentoModel model, DbTransaction transaction = null, IFuncoesGeraisOficinaApplicationModulo funcoesGeraisOficinaApplication = null, IOfiOrcamentoServico ofiOrcamentoServico = null)
        {
            // Button access is validated before any query, except when the call comes from the
            // vehicle exit screen or from origin 8. A null OrigemTelaSaidaVeiculos counts as not
            // coming from that screen.
            if (model.OrigemTelaSaidaVeiculos != true && model.CodigoOrigem != 8)
            {
                atendimentoBalcaoModulo.ValidaAcessoBotoes(model);
            }

            FormasPagamentoModel retorno = new FormasPagamentoModel();

            // When product "GMA" is enabled for the company, the term list comes from the
            // consumables order payments (GMA_PEDIDO_PAGAMENTO) instead of the branch's expense
            // process payments.
            var materialConsumo = ChaveMelveLinModulo.ProdutoLiberado(model.Empresa, "GMA");

            SelPecaPaiModulo pecaPai = new SelPecaPaiModulo();

            // A result above zero marks a customer with special terms. It adds the join below and
            // the CONDICAO_ESPECIAL = 'S' filter near the end, and it is passed on to
            // BuscaCondicoesPagamentoPorTransacao.
            var clienteEspecial = DbContext.ExecuteScalar<int>(sqlClienteEspecial(),
                        new
                        {
                            Empresa = model.Empresa,
                            Cliente = model.Cliente
                        });

            // For ordinary customers this stays empty, so the interpolations in the FROM clauses
            // below add only blanks.
            string strParcelaFat = "";
            if (clienteEspecial > 0)
            {
                // The inner join keeps only the terms registered for this customer in
                // FAT_CLIENTE_PAGTO_ESPECIAL. The customer code is written into the SQL text
                // instead of being bound as a parameter.
                strParcelaFat = $" INNER JOIN FAT_CLIENTE_PAGTO_ESPECIAL FCPE ON  " +
                                $"                   (FCPE.EMPRESA = FCP.EMPRESA                    " +
                                $"                   AND FCPE.CONDICAO = FCP.CONDICAO                    " +
                                $"                   AND FCPE.CLIENTE =  {model.Cliente} )  ";
            }

            retorno.ListaCondicaoPagamento = new List<OfiFormaPagamentoModel>();

            // This is the shared column list and has no FROM. Every branch below appends its own
            // extra columns and its FROM/WHERE tail. The empty text columns and the zero fee let
            // rows map onto OfiFormaPagamentoModel, and the loop at the end fills Parcela and
            // ValorTaxaAdicional. DISTINCT applies to the whole selected row, so a term can appear
            // twice if the columns added by a branch differ.
            string sql = @"SELECT DISTINCT(FCP.CONDICAO) Condicao,
                                FCP.EMPRESA Empresa,
                                FCP.DES_CONDICAO DescricaoPagamento, 
                                FCP.NROPAGAMENTOS NumeroPagamentos, 
                                FCP.PERACRESCIMO PercentualAcrescimo, 
                                FCP.PERDESCONTO PercentualDesconto, 
                                FCP.PERDES_ENCARGO PercentualDescricaoEncargo, 
                                FCP.TIPO_PAGTO TipoPagamento, 
                                FCP.CODIGO_ECF CodigoECF, 
                                FCP.REVENDA_ORIGEM Revenda,
                                FCP.ORIGEM NumeroOrigem,
                                FCP.GRUPO_PAGTO GrupoPagamento,
                                FCP.VAL_MINIMO_FATURAMENTO ValorMinimoFaturamento,
                                FCP.BLOQUEIA_CREDITO BloqueiaCredito,
                                FCP.DIAS_MINIMO DiasMinimo,
                                FCP.DIAS_MAXIMO DiasMaximo,
                                FCP.SOLICITA_APROVACAO SolicitaAprovacao,
                                FCP.POSICAO_PAGAMENTO_ECF PosicaoPagamentoECF,
                                FCP.CONTRA_APRESENTACAO ContraApresentacao,
                                FCP.TIPO_CARTAO TipoCartao,
                                FCP.CATEGORIAS_VALIDAS CategoriasValidas,
                                FCP.DEVOLUCAO_AUTOMATICA DevolucaoAutomatica,
                                FCP.DTA_BASE_PAGAMENTO DataBasePagamento,
                                FCP.ADMIN_CARTAO_CRED AdminCartaoCredito,
                                FCP.CONSIDERA_DEFLACAO ConsideraDeflacao,
                                FCP.RESTRICAO_NFE RestricaoNFE,
                                FCP.TIPO_DATA_ADIANTAMENTO_CR TipoDataAdiantamentoCR,
                                FCP.FINAME Finame,
                                FCP.OBSERVACAO_ORCAMENTO ObservacaoOrcamento,
                                FCP.BLOQUEAR_DESCONTO BloquearDesconto,
                                FCP.REQUISITAR_NRO_PAC RequisitarNroPac,
                                FCP.SOLICITA_DDBANCARIOS SolicitaDadosBancarios,
                                FCP.VERIFICA_AVALIACAO_USADO VerificaAvaliacaoUsado,
                                FCP.QTDE_PARCELAS_CARTAO_MIN QuantidadeParcelasCartaoMinimo,
                                FCP.QTDE_PARCELAS_CARTAO_MAX QuantidadeParcelasCartaoMaximo,
                                FCP.COD_INSTIT_CONSORCIO CodigoINSTITConsorcio,
                                FCP.ENVIA_EMAIL_BOLETO_NF EnviaEmailBoletoNF,
                                FCP.IMPRIME_DADOS_CHEQUE_DANFE ImprimeDadosChequeDanfe,
                                FCP.COD_OPV Codigo_OPV,
                                FCP.UTILIZA_TAXA_ACESSORIOS UtilizaTaxaAcessorios,
                                FCP.INDICADOR_TIPO_PAGAMENTO IndicadorTipoPagamento,
                                FCP.PER_TAXA_ADICIONAL PercentualTaxaAdicional,
                                FCP.INDICE Indice,
                                FCP.INDICE_CUSTO_FINANC IndiceCustoFinanceiro,
                                FCP.USA_LIMITE_DIAS_DESPESAS UsaLimiteDiasDespesas,
                                FCP.CONFIRMA_CONDICAO_1VEZ ConfirmaCondicao1Vez,
                                FCP.USUARIO_APROV_COND_PORTARIA UsuarioAprovadoCondPortaria,
                                FCP.DEVOLUCAO_AUTOMATICA_CARTAO DevolucaoAutomaticaCartao,
                                FCP.UTILIZAR_TAXA_CARTAO_CUSTO UtilizarTaxaCartaoCusto,
                                FCP.ENVIA_PAYHUB EnviaPayHub,
                                FCP.NRO_DIAS_CONDICAO_FINAME NroDiasCondicaoFinName,
                                FCP.FINANCIAMENTO_VEICULO FinanciamentoVeiculo,
                                FCP.CONSORCIO_VEICULO ConsorcioVeiculo,
                                FCP.CONDICAO_PAGAMENTO_AVALIACAO CondicaoPagamentoAvaliacao,
                                Cast('' AS VARCHAR(50))  ValorParcela, 
                                Cast('' AS VARCHAR(50))  Parcela, 
                                Cast('' AS VARCHAR(100)) Vencimentos, 
                                Cast('' AS VARCHAR(50))  DiasVencimentos, 
                                0.00                     ValorTaxaAdicional,
                                FCP.VERIFICA_CREDITO_DEPS VerificaCreditoDeps ";

            // With more than one price policy, every query tail joins FAT_POLITICA_CONDICAO and
            // binds PoliticaSelecionada as :Politica. With one or none, no policy filter is
            // applied.
            var politicaRetorno = pecaPai.SelecionaPoliticaPreco(model, model.Contato, null);
            // When true, the query takes the company's terms directly, with no join to expense
            // process or order payments.
            var qualquerCondicaoPagamento = PodeSelecionarQualquerCondicao(model);

            string sqlCondicaoEspecial = @"select NRO_PROCESSO  from FAT_PROCESSO_DESPESA
                        where EMPRESA      = :Empresa
                        and REVENDA      = :Revenda";
            // The branch's expense process number. It is used as :NroProcesso only by the
            // non-consumables tails that join FAT_PROCESSO_DESPESA_PAGTO.
            var _NroProcessoCondEspecial = DbContext.ExecuteScalar<int>(sqlCondicaoEspecial,
                                                   new
                                                   {
                                                       Empresa = model.Empresa,
                                                       Revenda = model.Revenda
                                                   }, transaction: transaction);

            // Origin 24 with no transaction type takes the type from the contact's
            // highest-numbered budget. The type stays empty if the contact has no budgets, and
            // stays null when the lookup returns null.
            if (string.IsNullOrEmpty(model.TipoTransacao) && model.CodigoOrigem == 24 && funcoesGeraisOficinaApplication != null)
            {
                ManipulaOrcamentoModulo manipulaOrcamento = new ManipulaOrcamentoModulo();

                List<NumeroOrcamentoModel> orcamentos = manipulaOrcamento.AchaOrcamentosDoContato(model);

                if (orcamentos.Count > 0)
                {
                    long orcamentoMaior = orcamentos.Max(x => x.NumeroOrcamento);

                    model.TipoTransacao = funcoesGeraisOficinaApplication.ObterContatoTipoTransacao(model.Empresa, model.Revenda, null, (int)orcamentoMaior)?.Descricao;
                }
            }

            // The origin letter worked out from the model. Here it is used only to decide, in
            // OcultaCondicoes, whether terms that block credit are hidden.
            char origem = SelPecaPaiOrigemModulo
                .TestaOrigem(model)
                .RetornaOrigem();

            // May be null. The credit filters and the category filter are then skipped, and every
            // term the query returns is kept.
            DadosClienteAtendimentoBalcao dadosCliente = BuscaDados(model.Empresa, model.Revenda, model.Cliente, model.Contato, transaction);

            // Only when this is true can the customer's credit situation add the BLOQUEIA_CREDITO
            // = 'N' filter.
            bool somenteQueBloqueiaCredito = OcultaCondicoes(model.Empresa, model.Revenda, model.Contato, origem, transaction);
            // This must run after the origin-24 block, because it reads TipoTransacao, which that
            // block may have just filled. It returns term codes as strings, and an empty result
            // means no restriction.
            var condicoes = BuscaCondicoesPagamentoPorTransacao(model.Empresa, model.Revenda, model.TipoTransacao, model.Cliente, transaction, false, clienteEspecial);

            if (politicaRetorno.PoliticasDePreco.Count > 1)
            {
                if (qualquerCondicaoPagamento == false)
                {
                    if (materialConsumo == true)
                    {
						// Keeps only the terms recorded for this single consumables order, joined
						// to the selected policy. The order number is placed inside quotes in the
						// IN list.
						int formaPagAplicada = ObterPedidosMateriaisConsumo(model, transaction);

						sql = sql + @" , gpp.pedido Pedido, gpp.NRO_DIAS NumeroDeDias, gpp.PERCENTUAL Percentual, gpp.VAL_PAGTO ValorPagamento from FAT_CONDICAO_PAGAMENTO FCP " +
                            $" {strParcelaFat} " +
                            @" inner join FAT_POLITICA_CONDICAO FPC ON (FCP.EMPRESA = FPC.EMPRESA) AND (FCP.CONDICAO = FPC.CONDICAO) 
                        inner join GMA_PEDIDO_PAGAMENTO GPP on (GPP.CONDICAO = FCP.CONDICAO)
                        where fcp.empresa = :Empresa
                        and gpp.pedido in  ('" + formaPagAplicada + @"')
                        and fpc.politica = :Politica";
                    }
                    else
                    {
                        // Keeps only the terms in this branch's expense process, restricted to the
                        // selected policy. The process's day, percentage and value columns come
                        // along. The special-customer join follows FCP so that its ON clause can
                        // refer to FCP.
                        sql = sql + @", PDP.NRO_PROCESSO NumeroProcesso, PDP.NRO_DIAS NumeroDeDias, PDP.PERCENTUAL Percentual, PDP.VAL_PAGTO ValorPagamento from FAT_PROCESSO_DESPESA_PAGTO PDP, FAT_CONDICAO_PAGAMENTO FCP " +
                        $" {strParcelaFat} " +
                        @" INNER JOIN FAT_POLITICA_CONDICAO FPC ON (FCP.EMPRESA = FPC.EMPRESA) AND (FCP.CONDICAO = FPC.CONDICAO)
                        where FCP.EMPRESA      = :Empresa
                        and FCP.EMPRESA      = PDP.EMPRESA 
                        and PDP.REVENDA      = :Revenda
                        and FCP.CONDICAO     = PDP.CONDICAO
                        and PDP.NRO_PROCESSO = :NroProcesso
                        AND FPC.POLITICA = :Politica";
                    }
                }
                else
                {
                    // Any term of the company linked to the selected policy, with no branch
                    // filter.
                    sql = sql + @"FROM FAT_CONDICAO_PAGAMENTO FCP INNER JOIN FAT_POLITICA_CONDICAO FPC ON (FCP.EMPRESA = FPC.EMPRESA) AND (FCP.CONDICAO = FPC.CONDICAO) " +
                    $"{strParcelaFat}" +
                    $" WHERE FCP.EMPRESA = :Empresa AND FPC.POLITICA = :Politica ";
                }

                if (dadosCliente != null)
                {
                    // Terms that block credit are hidden when the customer's credit situation is
                    // 0. The same happens when the group's situation is 0 and
                    // ValidaSituacaoCadastro is 'S'. Example: SituacaoCredito 1,
                    // SituacaoCreditoGrupo 0, 'S', flag true gives the filter.
                    if ((dadosCliente.SituacaoCredito == 0 || (dadosCliente.SituacaoCreditoGrupo == 0 && dadosCliente.ValidaSituacaoCadastro == 'S')) && somenteQueBloqueiaCredito)
                    {
                        sql += " and  FCP.BLOQUEIA_CREDITO = 'N'";
                    }

                    // A second rule: the situation is 1 for the customer or the group, and the
                    // customer's block code is neither 0 nor 1 (or the group's is neither, under
                    // 'S'). Example: SituacaoCredito 1 with BloqueioCredito 2 adds the filter.
                    // Both rules can fire, and the repeated predicate does not change the result.
                    if ((dadosCliente.SituacaoCredito == 1 || dadosCliente.SituacaoCreditoGrupo == 1) && (!(dadosCliente.BloqueioCredito == 0 || dadosCliente.BloqueioCredito == 1) || (!(dadosCliente.BloqueioCreditoGrupo == 0 || dadosCliente.BloqueioCreditoGrupo == 1) && dadosCliente.ValidaSituacaoCadastro == 'S')) && somenteQueBloqueiaCredito)
                    {
                        sql += " and  FCP.BLOQUEIA_CREDITO = 'N'";
                    }
                }
            }
            else
            {
                if (qualquerCondicaoPagamento == false)
                {
                    if (materialConsumo == true)
                    {
						int formaPagAplicada = ObterPedidosMateriaisConsumo(model, transaction);
						// Single-policy version of the consumables query: the same order filter
						// with no policy join.
						sql = sql + @" , gpp.pedido Pedido, gpp.NRO_DIAS NumeroDeDias, gpp.PERCENTUAL Percentual, gpp.VAL_PAGTO ValorPagamento 
                        from FAT_CONDICAO_PAGAMENTO FCP 
                        inner join GMA_PEDIDO_PAGAMENTO GPP on (GPP.CONDICAO = FCP.CONDICAO) " +
                            $" {strParcelaFat} " +
                            @" where fcp.empresa = :Empresa
                        and gpp.pedido in  ('" + formaPagAplicada + "')";
                    }
                    else
                    {
                        // Single-policy version of the expense process query: the same process and
                        // branch filters with no policy join.
                        sql = sql + @", PDP.NRO_PROCESSO NumeroProcesso, PDP.NRO_DIAS NumeroDeDias, PDP.PERCENTUAL Percentual, PDP.VAL_PAGTO ValorPagamento 
                        from FAT_PROCESSO_DESPESA_PAGTO PDP, FAT_CONDICAO_PAGAMENTO FCP " +
                    $" {strParcelaFat} " +
                    @" 
                        where FCP.EMPRESA      = :Empresa
                        and FCP.EMPRESA      = PDP.EMPRESA 
                        and PDP.REVENDA      = :Revenda
                        and FCP.CONDICAO     = PDP.CONDICAO
                        and PDP.NRO_PROCESSO = :NroProcesso";
                    }
                }
                else
                {
                    // Every term of the company, narrowed only by the special-customer join when
                    // present.
                    sql = sql + "FROM FAT_CONDICAO_PAGAMENTO FCP " + strParcelaFat + " WHERE FCP.EMPRESA = :Empresa";
                }

                if (dadosCliente != null)
                {
                    // Unlike the multi-policy branch, only the customer's own credit fields are
                    // checked, not the group's. Because of the else-if, the clause is added at
                    // most once.
                    if (dadosCliente.SituacaoCredito == 0 && somenteQueBloqueiaCredito)
                    {
                        sql += " and  FCP.BLOQUEIA_CREDITO = 'N'";
                    }
                    else if (dadosCliente.SituacaoCredito == 1 && !(dadosCliente.BloqueioCredito == 0 || dadosCliente.BloqueioCredito == 1) && somenteQueBloqueiaCredito)
                    {
                        sql += " and  FCP.BLOQUEIA_CREDITO = 'N'";
                    }
                }
            }

            // Special customers see only terms flagged as special, on top of the per-customer join
            // above.
            if (clienteEspecial > 0)
            {
                sql += " AND FCP.CONDICAO_ESPECIAL = 'S' ";
            }

            // The in-memory Where filters below keep this order, so the result stays sorted by
            // term code.
            sql = sql + " ORDER BY FCP.CONDICAO";

            // One parameter object serves every branch. Each query text uses only some of the four
            // values.
            retorno.ListaCondicaoPagamento = DbContext.ObterLista<OfiFormaPagamentoModel>(sql
               , new
               {
                   Empresa = model.Empresa,
                   Revenda = model.Revenda,
                   Politica = politicaRetorno.PoliticaSelecionada,
                   NroProcesso = _NroProcessoCondEspecial
               },
              transaction);

            if (dadosCliente?.Categoria != null)
            {
                // A term with empty CategoriasValidas is open to every category. Otherwise the
                // category number must exactly equal one of the numbers in the list. The filter
                // is skipped when the customer or the category is null.
                retorno.ListaCondicaoPagamento = retorno.ListaCondicaoPagamento.Where(x => string.IsNullOrEmpty(x.CategoriasValidas) || Regex.Split(x.CategoriasValidas, @"\D+").Contains(dadosCliente.Categoria.Value.ToString())).ToList();
            }

            // Narrows the rows to the codes allowed for the transaction type, comparing as
            // strings. Example: codes {"1","5"} keep terms 1 and 5. With no codes, every row
            // stays.
            if (condicoes.Any())
            {
                retorno.ListaCondicaoPagamento = retorno.ListaCondicaoPagamento.Where(x => condicoes.Contains(x.Condicao.ToString())).ToList();
            }

            // Valores.Diferenca is the base amount that every term's payment value starts from.
            retorno.Valores = CalculaValorDiferenca(model, transaction, ofiOrcamentoServico);

            foreach (OfiFormaPagamentoModel item in retorno.ListaCondicaoPagamento)
            {
                // Reset for each term, so one term's extra fee never adds onto the next.
                decimal valorParcelaComTaxaAdicional = retorno.Valores.Diferenca;

                item.ValorPagamento = Convert.ToDecimal(retorno.Valores.Diferenca);

                if (item.PercentualTaxaAdicional != null && item.PercentualTaxaAdicional > 0)
                {
                    // The fee is a percentage of the base amount. Example: base 200 at 2.5% gives
                    // 5, so ValorPagamento becomes 205 and the installments are computed on 205.
                    decimal valorTaxaAdicional = (decimal)item.PercentualTaxaAdicional * retorno.Valores.Diferenca / 100;
                    item.ValorPagamento += valorTaxaAdicional;
                    item.ValorTaxaAdicional = (double)valorTaxaAdicional;
                    valorParcelaComTaxaAdicional = Convert.ToDecimal(retorno.Valores.Diferenca) + valorTaxaAdicional;
                }

                // The per-term installment text built from FAT_CONDICAO_DIAS, using the amount
                // that already includes any fee.
                item.Parcela = RetornaParcelasCartao(model.Empresa, item.Condicao, valorParcelaComTaxaAdicional, transaction);
            }

            return retorno;
        }

		/// <summary>
		/// Code and description of every term of the company, narrowed by the transaction type the
		/// same way as the main list. It passes customer 0, the flag true and special count 0. No
		/// credit, policy or category filters apply here.
		/// </summary>
		private List<FormaPagamentoTransfSimplificada> ObterListaCondPagamento(int empresa, int revenda, string transacao, DbTransaction transaction = null)
		{
			string sql = @"SELECT DISTINCT(FCP.CONDICAO) Codigo,
                                  FCP.DES_CONDICAO Descricao
                           FROM FAT_CONDICAO_PAGAMENTO FCP 
                           WHERE FCP.EMPRESA = :Empresa
                           ORDER BY FCP.CONDICAO";

			var retorno = DbContext.ObterLista<FormaPagamentoTransfSimplificada>(sql,
				  new
				  {
					  Empresa = empresa
				  },
				 transaction);

			// An empty result leaves the company's full list unchanged.
			var condicoes = BuscaCondicoesPagamentoPorTransacao(empresa, revenda, transacao, 0, transaction, true, 0);

			if (condicoes.Any())
			{
				retorno = retorno.Where(x => condicoes.Contains(x.Codigo.ToString())).ToList();
			}
			return retorno;
		}

		/// <summary>
		/// Obtém as informações básicas do Select Registro de Forma de Pagamento
		/// </summary>
		public SelRegistroListaFixa<SelRegistroListaFixaModel> ObterSelRegistroFormaPagamento(ObterSelRegistroFormaPagamentoRequest request, DbTransaction transaction = null)
		{
			// Sets up a single-choice fixed list with a numeric key, columns "Código" and
			// "Descrição", "." between fields and "," between records.
			SelRegistroListaFixa<SelRegistroListaFixaModel> retorno = new SelRegistroListaFixa<SelRegistroListaFixaModel>();
			retorno.fChaveTipoString = false;
			retorno.fCampoChave = "Código";
			retorno.fCampoDescricao = "Descrição";
			retorno.fSeparadorCampo = ".";
			retorno.fSeparadorRegistro = ",";
			retorno.Colunas = new string[] { "Código", "Descrição" };
			retorno.fIndice = 1;
			retorno.fMultiplaEscolha = false;

			List<SelRegistroListaFixaModel> condicoesPagamento = new List<SelRegistroListaFixaModel>();

			// Each term becomes a list item holding its code and description, in the term-code
			// order of the query.
			var listaCondicoesPagamento = ObterListaCondPagamento(request.Empresa, request.Revenda, request.Transacao, transaction);

			foreach (var forma in listaCondicoesPagamento)
			{
				condicoesPagamento.Add(new SelRegistroListaFixaModel(forma.Codigo, forma.Descricao));
			}

			return retorno.SelRegistroDadosMocados(condicoesPagamento, new List<string>()
			{
				"codigo",
				"descricao"
			}, retorno);
		}
		/// <summary>
		/// Splits an amount into installments, one per FAT_CONDICAO_DIAS row in order of days, each
		/// being the amount times PerAmortiza divided by 100, rounded with RoundToCNP at -2. A null
		/// PerAmortiza counts as 0. The last installment takes up any difference between the
		/// running total and the amount. The values are joined with " / ". Example: 100 over three
		/// rows of 33.33% where each rounds to 33.33 gives a total of 99.99, so the last is 33.33 -
		/// (99.99 - 100) = 33.34, giving "33.33 / 33.33 / 33.34".
		/// </summary>
		public string RetornaParcelasCartao(int empresa, int condicao, decimal valor, DbTransaction transaction = null)
        {
            decimal valoresParcelas = valor;
            decimal valorParcelasDecimal = 0;

            var dadosFatCondDias = BuscaDadosFatCondicaoDias(empresa, condicao, transaction);

            if (dadosFatCondDias.Count == 0)
            {
                // A term with no day rows shows the whole amount as one value. Invariant culture
                // keeps the decimal separator a dot whatever the server culture.
                return valoresParcelas.ToString("F2", System.Globalization.CultureInfo.InvariantCulture);
            }

            string parcelas = "";

            for (int i = 0; i < dadosFatCondDias.Count; i++)
            {
                // The product is computed in double and rounded by RoundToCNP before being turned
                // back into decimal, so sums are compared in decimal.
                decimal valorParcela = Convert.ToDecimal(Utils.CNPComponentes.CNPUtils.RoundToCNP((
                    Convert.ToDouble(valor) * dadosFatCondDias[i].PerAmortiza.GetValueOrDefault(0.00)) / 100, -2));

                // The running total is compared with the amount only on the last row.
                valorParcelasDecimal += valorParcela;

                //Caso esteja na última iteração
                if (i == dadosFatCondDias.Count - 1)
                {
                    //E tenha sobrado centimo ou sido a menos (por motivos de CNP, virar o valor em float)
                    if (valorParcelasDecimal != valor)
                    {
                        //Subtrai o centimo, enquanto exibe a string
                        parcelas += (valorParcela - (valorParcelasDecimal - valor)).ToString("F2", System.Globalization.CultureInfo.InvariantCulture) + " / ";
                        // The break skips the ordinary append below, so the adjusted last
                        // installment is not written twice.
                        break;
                    }
                }

                parcelas += valorParcela.ToString("F2", System.Globalization.CultureInfo.InvariantCulture) + " / ";
            }

            if (string.IsNullOrEmpty(parcelas))
            {
                return parcelas;
            }

            // Drops the trailing " / " (three characters) left by the last append.
            return parcelas.Substring(0, parcelas.Length - 3);
        }

        /// <summary>
        /// O método abaixo busca informações sobre as condições de pagamento, ordenado pelos dias para vencimento.
        /// </summary>
        /// <param name="empresa">Empresa a ser consultada.</param>
        /// <param name="condicao">Condição de pagamento a ser selecionada.<param>
        /// <param name="transaction">É uma transação com o banco de dados (opcional).</param>
        /// <returns>Lista com os dados da condição de pagamento</returns>
        private List<FatCondicaoDiasModel> BuscaDadosFatCondicaoDias(int empresa, int condicao, DbTransaction transaction = null)
        {
            // Sorting by QUANTIDADE_DIAS sets the installment order, so the row with the most days
            // is the one that absorbs the rounding adjustment.
            var sql = @"Select CONDICAO Condicao, QUANTIDADE_DIAS QuantidadeDias, PERAMORTIZA PerAmortiza from FAT_CONDICAO_DIAS
                     where EMPRESA  = :Empresa
                       and CONDICAO = :Condicao
                     order by QUANTIDADE_DIAS";

            return DbContext.ObterLista<FatCondicaoDiasModel>(
                 sql
                , new
                {
                    Empresa = empresa,
                    Condicao = condicao
                }
                , transaction
            );
        }
    }
}
