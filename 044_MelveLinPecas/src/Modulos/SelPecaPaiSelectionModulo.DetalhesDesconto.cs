/*
 * Validates and prices parts being added to a service order or counter attendance, through
 * database lookups keyed by empresa and revenda, a raw-material rule for production orders, and
 * the discount and profitability calculation for one selected item. SelecionaNovoItem fills a
 * selection model step by step and then hands it to CalculaDetalhesDesconto. That method settles
 * the promotion-engine option first, then derives the totals, taxes, discount percentages, unit
 * cost and profitability, and logs the outcome. Most lookups accept an optional DbTransaction so
 * they can run inside the caller's transaction, while the routines at the end go through the
 * Conexao singleton. A Suframa path finds counter items carrying both a discount and
 * ICMS-as-discount and rewrites each one.
 */
#pragma warning disable
using MelveLin.CRM.Modulo;
using MelveLin.DTO.Interfaces;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.DTO.Models.CRM;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.BeltaroPromo.Motor;
using MelveLin.DTO.Models.Oficina;
using MelveLin.DTO.Models.Pecas;
using MelveLin.DTO.Interfaces.Pecas;
using MelveLin.DTO.Models.SisLog;
using MelveLin.Financeiro.Modulo;
using MelveLin.Infra.Modulos;
using MelveLin.SisLog.Modulo;
using MelveLin.Geral.Modulos;
using MelveLin.Geral.Compartilhado;
using MelveLin.DTO.Requests.BeltaroPromo.Motor;
using MelveLin.DTO.Requests.Geral;
using MelveLin.DTO.Requests.Oficina;
using MelveLin.Infra.Extensions;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.IdentityModel.Tokens;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using QRCoder;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using RouteAttribute = Microsoft.AspNetCore.Mvc.RouteAttribute;
using Microsoft.EntityFrameworkCore.Internal;
using MelveLin.DTO.Responses.Veiculo;
using MelveLin.DTO.Models.Base;
using MelveLin.Geral.Compartilhado;
using MetodosDictionaryList = System.Collections.Generic.Dictionary<int, string>;
using MetodosDictionary = System.Collections.Generic.Dictionary<string, int>;
using System.Security.Cryptography;
using MimeKit;
using MelveLin.DTO.Models.Seguranca;
using RestSharp;
using Newtonsoft.Json.Converters;
using System.IO.Compression;
using System.Runtime.InteropServices;
using MelveLin.Fabrica.VW.Modulos;
using MelveLin.DTO.Models.Geral.Compartilhado;
using MelveLin.DTO.Models.Veiculo;
using MelveLin.GestaoMateriaisConsumo.Modulos;
using MelveLin.DTO.Models.Atendimentos;
namespace MelveLin.Pecas.Modulos
{
    public partial class SelPecaPaiSelectionModulo : BaseModulo, ISelPecaPaiSelectionModulo
    {
        /// <summary>
        /// Returns the CLIENTE of the finalized invoice header (STATUS 'F', transaction TIPO 'E',
        /// SUBTIPO_TRANSACAO 'N') that contains this stock item and has the latest
        /// DTA_ENTRADA_SAIDA among such invoices. If several qualifying invoices share that latest
        /// date, the query has no ORDER BY, so which one is read is not fixed.
        /// </summary>
        private int BuscaCodigoClienteNotaDeCompra(int empresa, int revenda, int itemEstoque, DbTransaction dbTransaction = null)
		{
			// The subquery repeats the same joins and filters to get the maximum date. The outer
			// query then keeps only headers on that date, so the outer and inner filters must be
			// kept identical when either one changes.
			var consultaSql = @"Select FMC.CLIENTE
			from FAT_MOVIMENTO_ITEM FMI
			inner join FAT_MOVIMENTO_CAPA FMC
				on ( (FMI.EMPRESA = FMC.EMPRESA)
					and (FMI.REVENDA = FMC.REVENDA)
					and (FMI.NUMERO_NOTA_FISCAL = FMC.NUMERO_NOTA_FISCAL)
					and (FMI.SERIE_NOTA_FISCAL = FMC.SERIE_NOTA_FISCAL)
					and (FMI.TIPO_TRANSACAO = FMC.TIPO_TRANSACAO)
					and (FMI.CONTADOR = FMC.CONTADOR) )
			inner join FAT_TIPO_TRANSACAO FTT
				on (FMI.TIPO_TRANSACAO = FTT.TIPO_TRANSACAO)
			where FMI.EMPRESA = :empresa
				and FMI.REVENDA = :revenda
				and FMI.ITEM_ESTOQUE = :itemEstoque
				and FTT.TIPO = 'E'
				and FMC.STATUS = 'F'
				and FTT.SUBTIPO_TRANSACAO = 'N'
				and FMC.DTA_ENTRADA_SAIDA = (Select MAX(FMC2.DTA_ENTRADA_SAIDA )
					from FAT_MOVIMENTO_ITEM FMI2
					inner join FAT_MOVIMENTO_CAPA FMC2
						on ( (FMI2.EMPRESA = FMC2.EMPRESA)
							and (FMI2.REVENDA = FMC2.REVENDA)
							and (FMI2.NUMERO_NOTA_FISCAL = FMC2.NUMERO_NOTA_FISCAL)
							and (FMI2.SERIE_NOTA_FISCAL  = FMC2.SERIE_NOTA_FISCAL)
							and (FMI2.TIPO_TRANSACAO = FMC2.TIPO_TRANSACAO)
							and (FMI2.CONTADOR       = FMC2.CONTADOR) )
					inner join FAT_TIPO_TRANSACAO FTT2
						on (FMI2.TIPO_TRANSACAO = FTT2.TIPO_TRANSACAO)
					where FMI2.EMPRESA = :empresa
						and FMI2.REVENDA = :revenda
						and FMI2.ITEM_ESTOQUE = :itemEstoque
						and FTT2.TIPO = 'E'
						and FMC2.STATUS = 'F'
						and FTT2.SUBTIPO_TRANSACAO = 'N')";

			// The property names must match the :empresa, :revenda and :itemEstoque placeholders,
			// each of which appears twice, in the outer query and in the subquery.
			var parametros = new
			{
				empresa = empresa,
				revenda = revenda,
				itemEstoque = itemEstoque
			};

			var sqlResult = DbContext.ObterScalar<int>(consultaSql, parametros, dbTransaction);
			return sqlResult;
		}

		/// <summary>
		/// Pure validation with no return value: it either throws or does nothing. Because of the
		/// &amp;&amp; short-circuit the tax-code query runs only when the order is a production
		/// order and the raw-material parameter is non-empty.
		/// </summary>
		public void VerificaSomenteMateriaPrimaEmOsIndustrializacao(IdentificadorBaseAtendimentoModel configuracaoOrigem,
			int nroOs, int codigoTributacao, DbTransaction dbTransaction = null)
		{
			// ORDEM_PRODUCAO comes back as char?, and ?.ToString() turns a null into null, so the
			// "S" comparison is simply false for a missing value.
			var tipoOrdemServico = BuscaOrdemProducaoNaOfiOrdemServico(configuracaoOrigem.Empresa, configuracaoOrigem.Revenda, nroOs, dbTransaction);

			var sPbCodigoTributacaoMP = BuscaGerTributacaoMpNaOfiParametroInd(configuracaoOrigem.Empresa, configuracaoOrigem.Revenda, dbTransaction);
			
			// Throws only for production orders (ORDEM_PRODUCAO 'S') that have raw-material codes
			// configured, when the given tax code is not one of them. A missing order or parameter row
			// never blocks.
			if (tipoOrdemServico?.ToString() == "S"
				&& !string.IsNullOrEmpty(sPbCodigoTributacaoMP) &&
				BuscaCodigoTributacaoIndustrializacao(configuracaoOrigem.Empresa, codigoTributacao, sPbCodigoTributacaoMP) == 0)
			{
				throw new BeltaroParametrosRequestInvalidos($"Somente é permitido incluir matéria-prima em uma ordem de produção.");
			}
		}

		private char? BuscaOrdemProducaoNaOfiOrdemServico(int empresa, int revenda, int nroOs, DbTransaction dbTransaction = null)
		{
			var consultaSql = @"Select ORDEM_PRODUCAO from OFI_ORDEM_SERVICO where EMPRESA = :empresa AND REVENDA = :revenda AND NRO_OS = :nroOs";

			var parametros = new
			{
				empresa,
				revenda,
				nroOs
			};

			var sqlResult = DbContext.ObterScalar<char?>(consultaSql, parametros, dbTransaction);
			return sqlResult;
		}

		/// <summary>
		/// Returns the raw GER_TRIBUTACAO_MP text, which BuscaCodigoTributacaoIndustrializacao
		/// treats as a comma-separated list of tax codes that may be quoted.
		/// </summary>
		private string BuscaGerTributacaoMpNaOfiParametroInd(int empresa, int revenda, DbTransaction dbTransaction = null)
		{
			var consultaSql = @"Select GER_TRIBUTACAO_MP from OFI_PARAMETRO_IND where EMPRESA = :empresa AND REVENDA = :revenda";

			var parametros = new
			{
				empresa,
				revenda,
			};

			var sqlResult = DbContext.ObterScalar<string>(consultaSql, parametros, dbTransaction);
			return sqlResult;
		}

		/// <summary>
		/// Returns codigoTributacao when it belongs to the parameter list and exists in
		/// GER_CODIGO_TRIBUTACAO for the empresa, otherwise 0. The list is normalised first: "'10',
		/// 20 ,x" splits into "'10'", " 20 ", "x", is trimmed of spaces and quotes to "10", "20",
		/// "x", and is filtered to integers, giving "10,20". Only tokens that parse as int are put
		/// into the IN list.
		/// </summary>
		private int BuscaCodigoTributacaoIndustrializacao(int empresa, int codigoTributacao, string sPbCodigoTributacaoMP, DbTransaction dbTransaction = null)
		{
			var codigosMp = string.Join(",", (sPbCodigoTributacaoMP ?? "").Split(',')
				.Select(codigo => codigo.Trim().Trim('\'').Trim())
				.Where(codigo => int.TryParse(codigo, out _)));
			// When no token is numeric no query is run and 0 is returned, which makes
			// VerificaSomenteMateriaPrimaEmOsIndustrializacao throw for any tax code on a
			// production order.
			if (string.IsNullOrEmpty(codigosMp))
				return 0;

			var consultaSql = $"Select CODIGO_TRIBUTACAO from GER_CODIGO_TRIBUTACAO where EMPRESA = :empresa AND CODIGO_TRIBUTACAO = :codigoTributacao AND CODIGO_TRIBUTACAO in ({codigosMp})";

			var parametros = new
			{
				empresa,
				codigoTributacao
			};

			var sqlResult = DbContext.ObterScalar<int?>(consultaSql, parametros, dbTransaction);
			// No matching row gives null, which is mapped to 0, the value the caller treats as
			// "not a raw-material code".
			return sqlResult ?? 0;
		}


		/// <summary>
		/// Returns the service order number linked to a contact; the int? result lets a missing
		/// order number come back as null.
		/// </summary>
		public int? BuscaOsNaCacContato(IdentificadorBaseAtendimentoModel configuracaoOrigem, long contato, DbTransaction dbTransaction = null)
		{
			var consultaSql = @"Select NRO_OS from CAC_CONTATO where EMPRESA = :Empresa AND REVENDA = :Revenda AND CONTATO = :contato";

			var parametros = new
			{
				Empresa = configuracaoOrigem.Empresa,
				Revenda = configuracaoOrigem.Revenda,
				contato = contato
			};

			var sqlResult = DbContext.ObterScalar<int?>(consultaSql, parametros, dbTransaction);
			return sqlResult;
		}

		/// <summary>
		/// Builds the selection model for a newly picked item. The order matters: contato,
		/// valorizacao, dadosDoItem and dadosOrigem must all be set before CalculaDetalhesDesconto,
		/// which reads every one of them. PoliticaDePreco and QuantidadeInteira are set afterwards
		/// because the discount calculation does not read them.
		/// </summary>
		public SelPecaPaiInsereNaSelecaoModel SelecionaNovoItem(DadosIdentificacaoAtendimentoModel atendimentoModel, SelPecaPaiModel dadosPesquisaItem, string tipoTransacao, int precoAConsiderar, int? politicaPreco)
		{
			var configuracaoOrigem = new IdentificadorBaseAtendimentoModel()
			{
				CodigoOrigem = atendimentoModel.CodigoOrigem,
				Empresa = atendimentoModel.Empresa,
				Revenda = atendimentoModel.Revenda,
				Usuario = atendimentoModel.Usuario
			};

			// The price to use is decided from precoAConsiderar, the transaction type and the
			// contact, then rounded to two decimals before it is stored in dadosDoItem.
			var precoConsiderado = VerificaPrecoConsiderado(
				dadosPesquisaItem, configuracaoOrigem,
				precoAConsiderar, tipoTransacao, atendimentoModel.Contato).Arredonda(2);

			var selecao = ConfiguraPermissoesSelecaoDeItem(configuracaoOrigem.Usuario, configuracaoOrigem.Empresa, configuracaoOrigem.Revenda, configuracaoOrigem.CodigoOrigem, atendimentoModel.Contato);

			selecao.contato = atendimentoModel.Contato;
			selecao.valorizacao = VerificaValorizacao(dadosPesquisaItem.Valorizacao, dadosPesquisaItem.ItemEmPromocao);
			selecao.dadosDoItem = NovoItemParaSelecao(dadosPesquisaItem.CodigoEstoque, precoConsiderado);
			selecao.dadosOrigem = NovoItemParaSelecao(configuracaoOrigem, tipoTransacao);
			// Called without a transaction and with all flags false, so the plain rounding, the
			// unit-value tax base and the non-button percentage formula apply here.
			selecao.detalhesDesconto = CalculaDetalhesDesconto(selecao);
			selecao.PoliticaDePreco = politicaPreco;
			selecao.QuantidadeInteira = VerificaItemUsaQuantidadeSomenteInteira(selecao.dadosOrigem.configuracaoOrigem.Empresa, selecao.dadosDoItem.ItemEstoque);
			return selecao;
		}

		/// <summary>
		/// True when at least one OFI_ATENDIMENTO row for the contact has SERVICO_EXTERNO 'S'.
		/// </summary>
		public bool AtendimentoExterno(int empresa, int revenda, long contato, DbTransaction dbTransaction = null)
		{
			var consultaSql = @"SELECT count(0) FROM OFI_ATENDIMENTO oa WHERE EMPRESA = :empresa AND REVENDA = :revenda AND CONTATO = :contato AND SERVICO_EXTERNO = 'S' ";
			var parametros = new
			{
				empresa = empresa,
				revenda = revenda,
				contato = contato
			};
			return DbContext.ObterScalar<int>(consultaSql, parametros, dbTransaction) > 0;
		}

		/// <summary>
		/// Recomputes the discount and profitability view of one selected item. The boolean flags
		/// choose the rounding style, the tax base and the percentage formula. As a side effect it
		/// can overwrite itemSelecionado.dadosDoItem.DescontoBeltaroPromo, which the later steps
		/// then read.
		/// </summary>
		public SelPecaPaiDetalhesDescontoRentabilidadeModel CalculaDetalhesDesconto(
		SelPecaPaiInsereNaSelecaoModel itemSelecionado,
		DbTransaction dbTransaction = null,
		int? numeroDeOrdem = null,
		int? contadorItem = null,
		double? rentabilidadeDesejada = null,
		bool calculaDescontoPercentual = false,
		bool calculaValorDesconto = false,
		bool calculaRentabilidadeDesejada = false,
		bool alteraQuantidadeButton = false,
		bool descontoDesejado = false,
		bool ajusteArredondamento = false,
		bool usuarioPodeAlterarPreco = false,
		bool ignoraCusto = false)
		{
			var resultado = new SelPecaPaiDetalhesDescontoRentabilidadeModel();
			// Defaults to true, so origins other than autoshop always qualify for the promotion
			// engine. An autoshop origin qualifies only when its attendance is flagged as external
			// service.
			var atendimentoExterno = true;

			if (SelPecaPaiOrigemModulo.TestaOrigem(itemSelecionado.dadosOrigem.configuracaoOrigem).AtendimentoAutoshop())
				atendimentoExterno =
					AtendimentoExterno(itemSelecionado.dadosOrigem.configuracaoOrigem.Empresa,
						itemSelecionado.dadosOrigem.configuracaoOrigem.Revenda, itemSelecionado.contato.GetValueOrDefault(), dbTransaction);

			// The promotion engine is consulted only when it is injected, active for the empresa,
			// and the attendance qualifies; in every other case an empty promotion option is
			// returned.
			if (beltaroPromoMotor != null && BeltaroPromoAtivo(itemSelecionado.dadosOrigem.configuracaoOrigem.Empresa) && atendimentoExterno)
			{
				// The quantity sent to the promotion engine is net of simplified transfers. For
				// example, a quantity of 5 with transfers of 2 and 3 gives 0, which produces an
				// empty option without calling the engine.
				decimal quantidade = Convert.ToDecimal(itemSelecionado.dadosDoItem.Quantidade);
				if (itemSelecionado.TransferenciaSimplificada.IsAny())
				{
					decimal transferencia = Convert.ToDecimal(itemSelecionado.TransferenciaSimplificada.Sum(x => x.QtdTransferencia));
					quantidade -= transferencia;
				}

				if (quantidade <= decimal.Zero)
				{
					resultado.BeltaroPromoOpcao = new BeltaroPromoItemPromocaoModel();
				}
				else
				{
					// Reuses the previous option without calling the engine when the requested
					// quantity and unit value are unchanged. For example, an option built for 3
					// units at 10.00 is reused for 3 units at 10.00, but 4 units triggers a new
					// query.
					if (itemSelecionado?.detalhesDesconto?.BeltaroPromoOpcao?.OpcaoSelecionada != null
						&& itemSelecionado.detalhesDesconto?.BeltaroPromoOpcao?.OpcaoSelecionada?.QuantidadeSolicitada ==
						quantidade
						&& itemSelecionado?.detalhesDesconto?.BeltaroPromoOpcao?.OpcaoSelecionada?.ValUnitario ==
						(decimal)itemSelecionado.dadosDoItem.ValorUnitario)
					{
						resultado.BeltaroPromoOpcao = itemSelecionado?.detalhesDesconto?.BeltaroPromoOpcao;
						if (resultado.BeltaroPromoOpcao.OpcaoSelecionada != null)
						{
							// An existing positive promotion discount is kept; it is filled from
							// the option's DescontoTotal only when it is zero or negative.
							if (itemSelecionado.dadosDoItem.DescontoBeltaroPromo <= 0)
								itemSelecionado.dadosDoItem.DescontoBeltaroPromo = resultado.BeltaroPromoOpcao.OpcaoSelecionada.DescontoTotal;
						}
					}
					else
					{
						// Cleared before the engine call so that a discount from an earlier option
						// does not survive when the new result has no selected option.
						itemSelecionado.dadosDoItem.DescontoBeltaroPromo = 0;
						resultado.BeltaroPromoOpcao = beltaroPromoMotor.ObterOpcoes(new BeltaroPromoBaseRequest()
						{
							Empresa = itemSelecionado.dadosOrigem.configuracaoOrigem.Empresa,
							Revenda = itemSelecionado.dadosOrigem.configuracaoOrigem.Revenda,
							Usuario = itemSelecionado.dadosOrigem.configuracaoOrigem.Usuario,
							CodigoOrigem = itemSelecionado.dadosOrigem.configuracaoOrigem.CodigoOrigem,
							Contato = itemSelecionado.contato.GetValueOrDefault(),
							Peca = new BeltaroPromoItemModel()
							{
								CodigoItem = itemSelecionado.dadosDoItem.ItemEstoque,
								Quantidade = (double)quantidade,
								ValorUnitario = itemSelecionado.dadosDoItem.ValorUnitario,
								RemoverItem = false
							},
							NroSolicitacao = itemSelecionado.dadosDoItem.NroSolicitacao,
							NroLancamentoSol = itemSelecionado.dadosDoItem.ContadorItem,
							NroOs = itemSelecionado.dadosOrigem.parametrosSelecao.OrdemServico,
							OpcaoSelecionada = itemSelecionado?.detalhesDesconto?.BeltaroPromoOpcao?.OpcaoSelecionada,
							Devolucao = false,
							InitTck = true,
							OrdemSel = numeroDeOrdem,
							ItemSel = contadorItem,
							Ordem = itemSelecionado.dadosDoItem.ContadorItem
						}, false, dbTransaction);
						if (resultado.BeltaroPromoOpcao.OpcaoSelecionada != null)
							itemSelecionado.dadosDoItem.DescontoBeltaroPromo = resultado.BeltaroPromoOpcao.OpcaoSelecionada.DescontoTotal;
					}
				}
            }
			else
			{
				resultado.BeltaroPromoOpcao = new BeltaroPromoItemPromocaoModel();
			}
            resultado.Mensagem = "";

            var valorBruto = 0.0;
			// The promotion discount is added to the manual discount here, so the promotion step
			// above must run first; it may reset DescontoBeltaroPromo to 0 or replace it with the
			// total of the newly selected option.
			var valorDescontoTotal = itemSelecionado.dadosDoItem.Desconto + itemSelecionado.dadosDoItem.DescontoBeltaroPromo.GetValueOrDefault(0);
			// These flags mean Desconto and DescontoBeltaroPromo hold per-unit values, so the sum
			// is scaled to the line. For example, 1.5 per unit with quantity 4 gives 6.
			if (ajusteArredondamento || descontoDesejado)
			{
				valorDescontoTotal = valorDescontoTotal * itemSelecionado.dadosDoItem.Quantidade;
			}

			// Three rounding modes apply to the same total. With a unit price of 3.333, quantity 3
			// and no discount, the default rounds to 10.00, calculaValorDesconto or
			// calculaRentabilidadeDesejada keeps 9.999, and calculaDescontoPercentual truncates to
			// 9.99.
			if (!calculaDescontoPercentual)
			{
				valorBruto = itemSelecionado.dadosDoItem.ValorUnitario * itemSelecionado.dadosDoItem.Quantidade;
				resultado.valorTotal = Math.Round(valorBruto - valorDescontoTotal, 2);
				if (calculaValorDesconto || calculaRentabilidadeDesejada)
				{
					resultado.valorTotal = valorBruto - valorDescontoTotal;
				}
			}
			else
			{
				valorBruto = (itemSelecionado.dadosDoItem.ValorUnitario * itemSelecionado.dadosDoItem.Quantidade).Trunca(2);
				resultado.valorTotal = (valorBruto - valorDescontoTotal).Trunca(2);
			}

			// The two calls differ only in the value argument: the line total when the quantity
			// button triggered the recalculation, and the unit value otherwise.
			if (alteraQuantidadeButton)
			{
				resultado.impostos = CalculaValorDeImpostos(
					itemSelecionado.dadosOrigem.configuracaoOrigem,
					itemSelecionado.dadosDoItem.ValorUnitario * itemSelecionado.dadosDoItem.Quantidade,
					valorDescontoTotal,
					itemSelecionado.dadosDoItem.Quantidade, 0, 
					itemSelecionado.dadosDoItem.ItemEstoque, 
					itemSelecionado.contato, dbTransaction, 
					itemSelecionado.dadosOrigem.parametrosSelecao,
					itemSelecionado.dadosDoItem.GetIndTotAsInt());
			}
			else
			{
				resultado.impostos = CalculaValorDeImpostos(
					itemSelecionado.dadosOrigem.configuracaoOrigem,
					itemSelecionado.dadosDoItem.ValorUnitario,
					valorDescontoTotal,
					itemSelecionado.dadosDoItem.Quantidade, 0,
					itemSelecionado.dadosDoItem.ItemEstoque, 
					itemSelecionado.contato, dbTransaction, 
					itemSelecionado.dadosOrigem.parametrosSelecao,
					itemSelecionado.dadosDoItem.GetIndTotAsInt());
			}
			// A unit price below one cent zeroes every percentage and skips the cost,
			// profitability and limit check, so custoUnitario and rentabilidadePercentual keep the
			// model's defaults.
			if (itemSelecionado.dadosDoItem.ValorUnitario < .01)
			{
				resultado.descontoPercentual = 0;
				resultado.descontoPercentualBeltaroPromo = 0;
				resultado.descontoPercentualTotal = 0;
				resultado.rentabilidadePercentual = 0;
			}
			else
			{
				resultado.descontoPercentualBeltaroPromo = 
					CalcularPercentualDesconto(itemSelecionado.dadosDoItem.DescontoUnitarioBeltaroPromo,
						itemSelecionado.dadosDoItem.ValorUnitario);
				double novoDescontoPercentual;
				// The two formulas give the same percentage from different bases. Without the
				// button, Desconto 10 over gross 100 minus promotion 20 gives 10/80*100 = 12.5.
				// With the button, Desconto 10, quantity 4, unit 25 and promotion unit 5 give
				// 10/4/20*100 = 12.5.
				if (!alteraQuantidadeButton)
				{
					novoDescontoPercentual = itemSelecionado.dadosDoItem.Desconto
					/ (valorBruto - itemSelecionado.dadosDoItem.DescontoBeltaroPromo.GetValueOrDefault(0)) * 100;
				}
				else
				{
					novoDescontoPercentual = itemSelecionado.dadosDoItem.Desconto
					/ itemSelecionado.dadosDoItem.Quantidade / (itemSelecionado.dadosDoItem.ValorUnitario - 
					itemSelecionado.dadosDoItem.DescontoUnitarioBeltaroPromo) * 100;
				}
				
				// A zero denominator, for example when the promotion discount equals the gross
				// value, yields NaN or infinity; either one becomes 0 here.
				if (double.IsNaN(novoDescontoPercentual) || double.IsInfinity(novoDescontoPercentual))
				{
					novoDescontoPercentual = 0;
				}

				// The button path truncates to two places, while the other path runs
				// CNPUtils.RoundToCNP with -2 and then truncates to four places.
				if (alteraQuantidadeButton)
				{
					resultado.descontoPercentual = novoDescontoPercentual.Trunca(2);

				}
				else
				{
					resultado.descontoPercentual = CNPUtils.RoundToCNP(novoDescontoPercentual, -2).Trunca(4);
				}
				
				// Combines the manual discount per unit with the promotion unit discount. For
				// example, Desconto 8 over quantity 4 gives 2, plus a promotion of 3, on a unit
				// price of 25 gives 5/25*100 = 20.
				resultado.descontoPercentualTotal =
					CalcularPercentualDesconto((itemSelecionado.dadosDoItem.Desconto
					/ itemSelecionado.dadosDoItem.Quantidade) + itemSelecionado.dadosDoItem.DescontoUnitarioBeltaroPromo,
						itemSelecionado.dadosDoItem.ValorUnitario);
				// With ignoraCusto the cost already worked out for the item is kept and not looked up again.
				var custoUnitario = ignoraCusto && itemSelecionado.detalhesDesconto != null
					? itemSelecionado.detalhesDesconto.custoUnitario
					: SelPecaPaiOrigemModulo.CalculaValorDeCusto(
					itemSelecionado.dadosOrigem.configuracaoOrigem, itemSelecionado.dadosDoItem.ItemEstoque,
					SelPecaPaiOrigemModulo.TestaOrigem(itemSelecionado.dadosOrigem.configuracaoOrigem)
						.DepartamentoOrigem(itemSelecionado.contato));
				resultado.custoUnitario = custoUnitario;
				// Contact data is loaded even when there is no contact, using 0 through
				// GetValueOrDefault; the code below tests the result for null.
				var dadosContato = new CacContatoModulo()
					.DadosContato(
					itemSelecionado.dadosOrigem.parametrosSelecao.Empresa,
					itemSelecionado.dadosOrigem.parametrosSelecao.Revenda,
					itemSelecionado.contato.GetValueOrDefault());

				var contato = 0L;
				var uf = "";
				int? departamento = 0;
				if (itemSelecionado.contato.HasValue) contato = itemSelecionado.contato.Value;
				// Without a contact, the UF comes from the revenda and the department from the
				// current user's FAT_VENDEDOR row. With a contact, the UF is the client's delivery
				// UF, and it stays empty if the contact data was not found.
				if (contato == 0)
				{
					uf = new Geral.Modulos.GerRevendaModulo().ObterUF(
						itemSelecionado.dadosOrigem.configuracaoOrigem.Empresa,
						itemSelecionado.dadosOrigem.configuracaoOrigem.Revenda);

					var sqlDepartamento = @"select DEPARTAMENTO from FAT_VENDEDOR where EMPRESA = :Empresa and REVENDA = :Revenda and USUARIO = :Usuario";
					departamento =
						DbContext.ExecuteScalar<int>(
							sqlDepartamento,
							new
							{
								Empresa = itemSelecionado.dadosOrigem.configuracaoOrigem.Empresa,
								Revenda = itemSelecionado.dadosOrigem.configuracaoOrigem.Revenda,
								Usuario = itemSelecionado.dadosOrigem.configuracaoOrigem.Usuario
							});
				}
				else
				{
					if (dadosContato != null)
						uf = new FatClienteModulo().ObterClienteSimplificado(dadosContato.Cliente).UfEntrega;
				}

				var icmsretido = 0.0;

				// Retained ICMS comes from the item's previous calculation, so a first calculation
				// uses 0.
				if (itemSelecionado.detalhesDesconto == null)
				{
					icmsretido = 0.0;
				}
				else
				{
					icmsretido = itemSelecionado.detalhesDesconto?.impostos?.IcmsRetido?.Valor ?? 0;

				}

				var codigoParametro = PecParametroModulo.GetParametroCalculoRentabilidade(
					itemSelecionado.dadosOrigem.parametrosSelecao.Empresa,
					itemSelecionado.dadosOrigem.parametrosSelecao.Revenda);
				var clienteAtendimento =
					AchaClienteAtendimento(
						itemSelecionado.dadosOrigem.parametrosSelecao.Empresa,
						itemSelecionado.dadosOrigem.parametrosSelecao.Revenda,
						itemSelecionado.contato.GetValueOrDefault(0), codigoParametro);
				// Profitability is computed from resultado.valorTotal above, so any change to the
				// rounding modes also changes this result. The department comes from the contact
				// when it was found and from the user's vendor row otherwise.
				var rentabilidade = CalculaRentabilidades(
					itemSelecionado.dadosOrigem.parametrosSelecao.Empresa, 
					itemSelecionado.dadosOrigem.parametrosSelecao.Revenda,
					itemSelecionado.dadosDoItem.ItemEstoque,
					dadosContato != null ? dadosContato.Departamento : departamento,
					clienteAtendimento,
					contato,
					uf,
					itemSelecionado.dadosOrigem.parametrosSelecao.TipoTransacao,
					dadosContato?.Origem,
					resultado.valorTotal,
					itemSelecionado.dadosDoItem.Quantidade,
					"",
					0,
					icmsretido,
					"",
					rentabilidadeDesejada,
					0,
					0.00,
					false,
					false,
					alteraQuantidadeButton,
					false,
					dbTransaction)
				.Rentabilidade;
				resultado.rentabilidadePercentual = rentabilidade.Arredonda(2);

				// The maximum discount percent depends on the item, the user and the selection's
				// valorizacao.
				var descontoMaximoPermitido = PecItemEstoqueModulo.VerificaAcrescimoDescontoPermitido(
					itemSelecionado.dadosOrigem.configuracaoOrigem.Empresa, 
					itemSelecionado.dadosDoItem.ItemEstoque,
					itemSelecionado.dadosOrigem.configuracaoOrigem.Usuario, 
					itemSelecionado.valorizacao).MaximoDescontoPermitido();

				// Going over the user's limit does not throw; it only fills Mensagem, so callers
				// must check it before accepting the discount.
				// A user the caller found allowed to change the price (usuarioPodeAlterarPreco) is not held to it.
				if (!usuarioPodeAlterarPreco && resultado.descontoPercentual > descontoMaximoPermitido)
				{
					resultado.Mensagem = $@"Usuário não tem permissão para conceder um desconto maior do que {descontoMaximoPermitido}%, 
                                            desconto solicitado {resultado.descontoPercentual}%, código interno do item [{itemSelecionado.dadosDoItem.ItemEstoque}] 
                                            valor unitário [{itemSelecionado.dadosDoItem.ValorUnitario}] valor total [{resultado.valorTotal}].";
				}
			}

			// Logged asynchronously; the calculation's result is returned without waiting for the
			// log write.
			SisLogSingleton.GravarLogAsync(new SisLogBaseModel()
			{
				Descricao = "SPPS.CDD: " + JsonConvert.SerializeObject(new
				{
					contato = itemSelecionado.contato,
					dadosDoItem = itemSelecionado.dadosDoItem,
					valorTotal = resultado.valorTotal,
					custoUnitario = resultado.custoUnitario,
					descontoPercentual = resultado.descontoPercentual,
					descontoPercentualBeltaroPromo = resultado.descontoPercentualBeltaroPromo,
					impostos_Icms_Valor = resultado.impostos.Icms.Valor,
					impostos_IcmsRetido_Valor = resultado.impostos.IcmsRetido.Valor,
					impostos_Ipi_Valor = resultado.impostos.Ipi.Valor,
					impostos_PisCofins_Valor = resultado.impostos.PisCofins.Valor,
					impostos_ValorIcmsComoDesconto = resultado.impostos.ValorIcmsComoDesconto,
					impostos_ValorIcmsOperacaoPropria = resultado.impostos.ValorIcmsOperacaoPropria,
					impostos_ValorImpostoGlobal = resultado.impostos.ValorImpostoGlobal
				}),
				Processo = EnumListaProcessos.PECAS_MANUTENCAO_DADOS_SPP_INSERTITEM,
				Operacao = EnumOperacoesSisLog.PROCESSAMENTO
			}, EnumListaSeveridades.LOGICA);

			return resultado;
		}

		/// <summary>
		/// Returns 0 for a zero, negative or NaN discount, and otherwise the percentage rounded to
		/// two places. For example, 2.5 on 20 gives 12.5. Its callers here reach it only after the
		/// unit price was checked to be at least 0.01.
		/// </summary>
		private double CalcularPercentualDesconto(double desconto, double valorUnitario)
		{
			if (!(desconto > 0)) return 0;
			return Math.Round((desconto * 100) / valorUnitario, 2);
		}

		/// <summary>
		/// Throws a warning-coded BeltaroException unless SITUACAO_LANCAMENTO is 'F'. A missing row
		/// or a null value maps to ' ' and also throws. It runs through the Conexao singleton, not
		/// in any caller transaction.
		/// </summary>
		internal void VerificaSeOrdemServicoEstaFechada(int empresa, int revenda, long numeroOS)
		{
			var consultaSql = $@"SELECT SITUACAO_LANCAMENTO 
                        FROM OFI_ORDEM_SERVICO  
                        WHERE
                            EMPRESA = {empresa}
                            AND REVENDA = {revenda}
                            AND NRO_OS = {numeroOS} ";

			var situacaoLancamento = Conexao.GetInstance().GetScalar<char?>(consultaSql, typeof(char)) ?? ' ';

			if (situacaoLancamento != 'F')
			{
				throw new BeltaroException("O.S. deve estar fechada para novos lançamentos", "", null, CodigoStatusWarning);
			}
		}

		/// <summary>
		/// Rewrites the discounts only when the attendance's client has a Suframa registration.
		/// </summary>
		internal void AtualizaIcmsComoDescontoSuframa(int empresa, int revenda, long contato)
		{
			int cliente = AchaClienteAtendimento(empresa, revenda, contato);
			if (InscricaoSuframaDoCliente(cliente).HasValue)
			{
				VerificaValICMSComoDesconto(empresa, revenda, contato);
			}
		}

		/// <summary>
		/// Each matching counter item is rewritten separately, by stock item and its ORDEM counter.
		/// </summary>
		private void VerificaValICMSComoDesconto(int empresa, int revenda, long contato)
		{
			var itensPecasSuframa = AchaItensComIcmsComoDesconto(empresa, revenda, contato);
			foreach (var itemPeca in itensPecasSuframa)
			{
				GravaAtualizacaoDoDesconto(empresa, revenda, contato, itemPeca.ItemEstoque, itemPeca.ContadorItem);
			}
		}

		/// <summary>
		/// The column aliases match the DadosIdentificacaoPecaModel property names so that
		/// ObterLista can map them. Only rows with both VAL_DESCONTO and VAL_ICMS_COMO_DESCONTO
		/// greater than zero are returned.
		/// </summary>
		private List<DadosIdentificacaoPecaModel> AchaItensComIcmsComoDesconto(int empresa, int revenda, long contato)
		{
			var consultaSql = $@"SELECT
                        PPB.EMPRESA Empresa,
                        PPB.REVENDA Revenda,
                        PPB.ATENDE_BALCAO Contato,
                        PPB.ORDEM ContadorItem,
                        PPB.ITEM_ESTOQUE ItemEstoque
                    FROM PEC_PECA_BALCAO PPB
                    WHERE PPB.EMPRESA = {empresa}
                        AND PPB.REVENDA = {revenda}
                        AND PPB.ATENDE_BALCAO = {contato} 
                        AND PPB.VAL_DESCONTO > 0
                        AND PPB.VAL_ICMS_COMO_DESCONTO > 0 ";

			return Conexao.GetInstance().ObterLista<DadosIdentificacaoPecaModel>(consultaSql, true);
		}
	}
}
#pragma warning restore
