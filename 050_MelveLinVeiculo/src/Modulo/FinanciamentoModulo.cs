/*
 * Searches vehicle financing rate tables and works out installment and return values from them.
 * Procurar builds a SQL join over the rate header, return, term and finance-company tables and
 * narrows it with the request's filters. It then computes down payment, financed amount,
 * commission, returns and installment for each row in memory, and keeps only the rows that pass
 * the request's checks. CalcularFator runs Procurar with the same request and takes the first
 * match's return rate and financed value. It then lets explicit request values (factor,
 * installment, return) override the figures it would otherwise compute. ValorRetorno is the shared
 * percentage helper both paths use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using MelveLin.DTO.Requests.Veiculo.Financiamento;
using MelveLin.DTO.Results.Veiculo.Financiamento;
using MelveLin.ExceptionManager;
using MelveLin.Faturamento.Modulo;
using MelveLin.Geral;
using MelveLin.Infra.Modulos;
using MelveLin.Seguranca.Modulo;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Extensions;

namespace MelveLin.Veiculo.Modulo;

public class FinanciamentoModulo : BaseModulo
{
	private readonly FuncoesGerais funcoesGerais = new FuncoesGerais();

	public CalcularFatorResult CalcularFator(CalculaFatorRequest request)
	{
		// DefaultIfEmpty makes sure there is always an element, so when nothing matches, the
		// return rate and financed value come from a freshly constructed ProcurarResult rather
		// than failing. Procurar is called without its exception flag, so an empty search does not
		// throw here.
		ProcurarResult taxaResult = Procurar(request).DefaultIfEmpty(new ProcurarResult()).FirstOrDefault();
		int financeira = request.Financeira;
		int? prazo = request.Prazo;
		double? fator = request.Fator;
		double? parcela = request.Parcela;
		double? retorno = request.Retorno;
		double? taxaRetorno = request.TaxaRetorno;
		double? conPerEntrada = request.ConPerEntrada;
		double valEntrada = request.ConEntrada ?? 0.0;
		double valFinanciado = request.ConFinanciado;
		string tabela = request.Tabela;
		double tac = 0.0;
		double fatorPrestacoes = 0.0;
		double valRetorno = taxaResult?.TaxaRetorno ?? 0.0;
		double valFinanciamento = taxaResult?.ValFinanciado ?? 0.0;
		CalcularFatorResult result = new CalcularFatorResult();
		// The TAC is looked up only for a positive finance company. When the lookup yields null,
		// tac stays 0 and adds nothing to the financed base.
		if (request.Financeira > 0)
		{
			double? tacOrNull = new FatFinanceiraModulo().GetTacFinanceira(request.Financeira);
			if (tacOrNull.HasValue)
			{
				tac = Convert.ToDouble(tacOrNull);
			}
		}

		// A null or non-positive fator fails this comparison, so the factor is computed from rate
		// and term instead. If either of those is missing or zero, the factor stays 0.
		if (fator > 0.0)
		{
			fatorPrestacoes = fator.Value;
		}
		else if ((prazo ?? 0) != 0 && !(taxaRetorno ?? 0.0).IsEqual(0.0))
		{
			// Compound growth over the term, spread evenly per installment. For a rate of 2 and 12
			// months: 1.02^12 ≈ 1.26824, and 1.26824 / 12 ≈ 0.105687.
			fatorPrestacoes = Math.Pow(((taxaRetorno ?? 0.0) + 100.0) / 100.0, prazo ?? 0) / (double)(prazo ?? 0);
		}

		result.PercentualEntrada = conPerEntrada;
		result.ValEntrada = valEntrada;
		result.Financeira = financeira;
		result.Prazo = prazo ?? 0;
		result.TaxaPrestacoes = taxaRetorno ?? 0.0;
		result.TabelaRetorno = tabela;
		result.ValFinanciado = valFinanciado;
		// An explicit installment value wins. Otherwise (financed + TAC) × factor is used before
		// rounding. For example, 10000 with no TAC and a factor of 0.105687 gives about 1056.87.
		if (parcela > 0.0)
		{
			result.ValPrestacoes = parcela.Value;
		}
		else
		{
			result.ValPrestacoes = (valFinanciado + tac) * fatorPrestacoes;
			result.ValPrestacoes = result.ValPrestacoes.RoundToCNP();
		}

		result.FatorPrestacoes = fatorPrestacoes;
		// An explicit return wins. Otherwise it is the first match's return rate applied to that
		// match's financed value, for example 1.5% of 20000 = 300.
		if (retorno > 0.0)
		{
			result.ValRetorno = retorno.Value;
		}
		else
		{
			result.ValRetorno = ValorRetorno(valRetorno, valFinanciamento);
		}

		return result;
	}

	public IList<FinanceiraItemSelectResult> ObterFinanceirasSelect()
	{
		string sql = "SELECT  F.CLIENTE Cliente,  C.NOME Nome,  F.TAC Tac  FROM    FAT_FINANCEIRA F,   FAT_CLIENTE C WHERE   F.CLIENTE = C.CLIENTE ORDER BY C.NOME ASC ";
		return DbContext.ObterLista<FinanceiraItemSelectResult>(sql, true);
	}

	/// <summary>
	/// Passing exception = true makes an empty result throw instead of returning an empty list.
	/// </summary>
	public IList<ProcurarResult> Procurar(ProcurarRequest request, bool exception = false)
	{
		if (request == null)
		{
			throw new BeltaroException("Parâmetros não podem ser nulos!");
		}

		// The result of this permission check decides, further down, whether term rows not flagged
		// PADRAO = 'S' may appear.
		bool permiteTaxasNaoPadrao = funcoesGerais.PermissaoFuncao(request.Usuario, 141);
		int empresa = request.Empresa;
		int revenda = request.Revenda;
		int anoVeiculo = request.AnoVeiculo;
		string novoUsado = request.NovoUsado;
		string tipoVenda = request.Tipovenda;
		string numeroCliente = request.Cliente;
		string modelo = request.Modelo;
		// The char 'N' becomes "C". A digit is translated by the switch below, for example '2'
		// gives "F", and any other digit gives "C". Any other character is used as it is.
		string tipo = ((request.Tipo != 'N') ? request.Tipo.ToString() : "C");
		if (request.Tipo.ToString().IsNumber())
		{
			tipo = request.Tipo switch
			{
				'0' => "L", 
				'1' => "C", 
				'2' => "F", 
				'3' => "I", 
				'4' => "E", 
				'5' => "O", 
				'6' => "R", 
				_ => "C", 
			};
		}

		string sql = string.Empty;
		StringBuilder stringBuilder = new StringBuilder("");
		stringBuilder.Append("SELECT FC.NOME       Nome,");
		stringBuilder.Append("       coalesce(CP.TAC, FI.TAC) Tac,");
		stringBuilder.Append("       FI.REGRA_RETORNO_TAC  RegraRetornoTac,");
		stringBuilder.Append("       FI.VAL_RET_TAC        ValRetTac,");
		stringBuilder.Append("       FI.REGRA_PLUS         RegraPlus,");
		stringBuilder.Append("       FI.VAL_PLUS           ValPlus,");
		stringBuilder.Append("       FI.REGRA_SEGURO       RegraSeguro,");
		stringBuilder.Append("       FI.VAL_SEGURO         ValSeguro,");
		stringBuilder.Append("       FI.RETORNO_SEGURO     RetornoSeguro,");
		stringBuilder.Append("       FI.REGRA_OUTROS       RegraOutros,");
		stringBuilder.Append("       FI.VAL_OUTROS         ValOutros,");
		stringBuilder.Append("       FI.RETORNO_OUTROS     RetornoOutros,");
		stringBuilder.Append("       CP.CODIGO             Codigo,");
		stringBuilder.Append("       CP.FINANCEIRA         Financeira,");
		stringBuilder.Append("       CP.TIPO               Tipo,");
		stringBuilder.Append("       CP.NOVO_USADO         NovoUsado,");
		stringBuilder.Append("       TM.MODELO             Modelo,");
		stringBuilder.Append("       CP.ANO_VEICULO_INI    AnoVeiculoIni,");
		stringBuilder.Append("       CP.ANO_VEICULO_FIM    AnoVeiculoFim,");
		stringBuilder.Append("       CP.PERC_ENTRADA       PercEntrada,");
		stringBuilder.Append("       CP.REGRA_COMISSAO     RegraComissao,");
		stringBuilder.Append("       CP.VAL_COMISSAO       ValComissao,");
		stringBuilder.Append("       CP.COD_TABELA_FIN     CodTabelaFin,");
		stringBuilder.Append("       RT.TABELA_RETORNO     TabelaRetorno,");
		stringBuilder.Append("       RT.TAXA_RETORNO       TaxaRetorno,");
		stringBuilder.Append("       PZ.PRAZO              Prazo,");
		stringBuilder.Append("       PZ.FATOR_PRESTACOES   FatorPrestacoes,");
		stringBuilder.Append("       PZ.TAXA_PRESTACOES    TaxaPrestacoes,");
		stringBuilder.Append("       PZ.PADRAO     Padrao,");
		stringBuilder.Append("       CP.CARENCIA   Carencia");
		stringBuilder.Append("  FROM VEI_TAXA_RETORNO RT,");
		stringBuilder.Append("       VEI_TAXA_PRAZO PZ,");
		stringBuilder.Append("       FAT_FINANCEIRA FI,");
		stringBuilder.Append("       FAT_CLIENTE FC,");
		stringBuilder.Append("       VEI_TAXA_CAPA CP");
		stringBuilder.Append("  LEFT OUTER JOIN VEI_TAXA_MODELO TM");
		stringBuilder.Append("               ON (TM.EMPRESA = CP.EMPRESA");
		stringBuilder.Append("              AND  TM.CODIGO  = CP.CODIGO)");
		stringBuilder.Append(" WHERE CP.FINANCEIRA = FI.CLIENTE");
		stringBuilder.Append("   AND FI.CLIENTE = FC.CLIENTE");
		stringBuilder.Append("   AND CP.EMPRESA = " + empresa);
		// The vehicle year is cast to numeric and must fall inside the header's inclusive
		// start–end year range.
		stringBuilder.Append("   AND CAST('" + anoVeiculo + "' as numeric(13,2)) BETWEEN CP.ANO_VEICULO_INI and CP.ANO_VEICULO_FIM");
		// A header marked 'T' matches both new and used requests.
		stringBuilder.Append("   AND (CP.NOVO_USADO = :novoUsado or CP.NOVO_USADO = 'T')");
		stringBuilder.Append("   AND CP.TIPO = :tipo");
		stringBuilder.Append("   AND (FI.INATIVO_CONSULTAS = 'N' or FI.INATIVO_CONSULTAS IS NULL)");
		stringBuilder.Append("   AND CP.EMPRESA = RT.EMPRESA");
		stringBuilder.Append("   AND CP.CODIGO  = RT.CODIGO");
		stringBuilder.Append("   AND RT.EMPRESA = PZ.EMPRESA");
		stringBuilder.Append("   AND RT.CODIGO  = PZ.CODIGO");
		stringBuilder.Append("   AND RT.TABELA_RETORNO = PZ.TABELA_RETORNO");
		// A header applies to this revenda if it lists that revenda in VEI_TAXA_REVENDA. A header
		// with no VEI_TAXA_REVENDA rows at all applies to every revenda.
		stringBuilder.Append("   AND (EXISTS(SELECT TR.REVENDA FROM VEI_TAXA_REVENDA TR");
		stringBuilder.Append("                WHERE TR.EMPRESA = CP.EMPRESA");
		stringBuilder.Append("                  AND TR.CODIGO  = CP.CODIGO");
		stringBuilder.Append("                  AND TR.REVENDA = " + revenda + ")");
		stringBuilder.Append("           OR (SELECT count(TR.REVENDA) from VEI_TAXA_REVENDA TR");
		stringBuilder.Append("                WHERE TR.EMPRESA = CP.EMPRESA");
		stringBuilder.Append("                  AND TR.CODIGO  = CP.CODIGO) = 0)");
		// The model filter is added only when a model is given. Headers with no model row from the
		// left join still match.
		if (!string.IsNullOrEmpty(modelo))
		{
			stringBuilder.Append("   AND (TM.MODELO = :modelo or TM.MODELO IS NULL)");
		}

		if (!permiteTaxasNaoPadrao)
		{
			stringBuilder.Append("   AND PZ.PADRAO = 'S'");
		}

		// When a client is given, the header's person type must equal that client's FISJUR, or be
		// 'A' or null.
		if (!string.IsNullOrEmpty(numeroCliente))
		{
			stringBuilder.Append("   AND (CP.TIPO_PESSOA = (SELECT FC2.FISJUR");
			stringBuilder.Append("                       FROM FAT_CLIENTE FC2");
			stringBuilder.Append("                      WHERE FC2.CLIENTE = :numeroCliente) OR (cp.tipo_pessoa = 'A' OR cp.tipo_pessoa is null)) ");
		}

		if (!string.IsNullOrWhiteSpace(tipoVenda))
		{
			stringBuilder.Append("   AND (CP.TIPO_VENDA = :tipoVenda OR CP.TIPO_VENDA = 'T')");
		}

		sql = stringBuilder.ToString();
		List<SelectProcurarResult> source = DbContext.ObterLista<SelectProcurarResult>(sql, new { novoUsado, tipo, modelo, numeroCliente, tipoVenda });
		List<ProcurarResult> list = new List<ProcurarResult>();
		foreach (SelectProcurarResult item in source)
		{
			bool valida = true;
			double conValorVeiculo = request.ConValorVeiculo;
			double percEntrada = item.PercEntrada.GetValueOrDefault();
			double? tac = item.Tac.GetValueOrDefault();
			int prazo = item.Prazo;
			double fatorPrestacoes = item.FatorPrestacoes;
			string tabelaRetorno = item.TabelaRetorno;
			TaxaValidaFiltroDados taxaValidaFiltroDados = new TaxaValidaFiltroDados();
			// An explicit down payment wins. Otherwise it is the header's percentage of the
			// vehicle value: 50000 at 20% gives 10000, leaving 40000 to finance. A 2% return rate
			// then yields a return of 800.
			if (request.ConEntrada.HasValue)
			{
				taxaValidaFiltroDados.FValorEntrada = request.ConEntrada.GetValueOrDefault();
			}
			else
			{
				taxaValidaFiltroDados.FValorEntrada = conValorVeiculo * percEntrada / 100.0;
			}

			taxaValidaFiltroDados.FValorFinanciar = conValorVeiculo - taxaValidaFiltroDados.FValorEntrada;
			taxaValidaFiltroDados.FValorRetornoFin = ValorRetorno(item.TaxaRetorno, taxaValidaFiltroDados.FValorFinanciar);
			// Rule "V" is a fixed amount, and "F" is a percentage of the amount to finance. Any
			// other rule takes a percentage of the financing return.
			if (item.RegraComissao == "V")
			{
				taxaValidaFiltroDados.FValorComissao = item.ValComissao;
			}
			else if (item.RegraComissao == "F")
			{
				taxaValidaFiltroDados.FValorComissao = taxaValidaFiltroDados.FValorFinanciar * item.ValComissao / 100.0;
			}
			else
			{
				taxaValidaFiltroDados.FValorComissao = taxaValidaFiltroDados.FValorRetornoFin * item.ValComissao / 100.0;
			}

			// "N" gives no TAC return, and "V" is a fixed amount. Otherwise the percentage is
			// applied only when the row has a TAC. With no TAC, the field keeps its initial value.
			if (item.RegraRetornoTac == "N")
			{
				taxaValidaFiltroDados.FValorRetornoTAC = 0.0;
			}
			else if (item.RegraRetornoTac == "V")
			{
				taxaValidaFiltroDados.FValorRetornoTAC = item.ValRetTac;
			}
			else if (item.Tac.HasValue)
			{
				taxaValidaFiltroDados.FValorRetornoTAC = item.Tac.Value * item.ValRetTac / 100.0;
			}

			// Plus, insurance and other charges each use the same pattern: "V" means a fixed
			// value, and anything else means a percentage of the amount to finance.
			if (item.RegraPlus == "V")
			{
				taxaValidaFiltroDados.FValorPlus = item.ValPlus;
			}
			else
			{
				taxaValidaFiltroDados.FValorPlus = taxaValidaFiltroDados.FValorFinanciar * item.ValPlus / 100.0;
			}

			if (item.RegraSeguro == "V")
			{
				taxaValidaFiltroDados.FValorSeguro = item.ValSeguro;
			}
			else
			{
				taxaValidaFiltroDados.FValorSeguro = taxaValidaFiltroDados.FValorFinanciar * item.ValSeguro / 100.0;
			}

			if (item.RegraOutros == "V")
			{
				taxaValidaFiltroDados.FValorOutros = item.ValOutros;
			}
			else
			{
				taxaValidaFiltroDados.FValorOutros = taxaValidaFiltroDados.FValorFinanciar * item.ValOutros / 100.0;
			}

			// The installment base adds the TAC (null already turned into 0) and insurance to the
			// amount to finance. The installment is base × term factor, plus the "other" charges.
			taxaValidaFiltroDados.FFinanciado = conValorVeiculo - taxaValidaFiltroDados.FValorEntrada + tac + taxaValidaFiltroDados.FValorSeguro;
			taxaValidaFiltroDados.FValorPrestacao = taxaValidaFiltroDados.FFinanciado * fatorPrestacoes + taxaValidaFiltroDados.FValorOutros;
			// Each optional request field that is present can reject the row: a different term, a
			// required entry percentage above the requested one, an installment outside ±10% (for
			// a request of 1000, only 900 to 1100 passes), or a different return table.
			if (request.ConNrParcelas.HasValue && prazo != request.ConNrParcelas.Value)
			{
				valida = false;
			}

			if (request.ConPerEntrada.HasValue && percEntrada > request.ConPerEntrada.Value)
			{
				valida = false;
			}

			if (request.ConValParcelas.HasValue && (taxaValidaFiltroDados.FValorPrestacao < request.ConValParcelas * 0.9 || taxaValidaFiltroDados.FValorPrestacao > request.ConValParcelas * 1.1))
			{
				valida = false;
			}

			if (!string.IsNullOrEmpty(request.ConTabela) && tabelaRetorno != request.ConTabela)
			{
				valida = false;
			}

			// This query runs once per row, inside the loop. A null or empty TIPO_CONSULTA_FI
			// counts as return mode. Any other value counts as return mode only when it is "R".
			string tipoConsulta = DbContext.ExecuteScalar<string>("SELECT TIPO_CONSULTA_FI FROM GER_USUARIO WHERE USUARIO = :usuario", new { usuario = request.Usuario });
			bool consultaPorRetorno;
			if (string.IsNullOrEmpty(tipoConsulta))
			{
				consultaPorRetorno = true;
			}
			else
			{
				consultaPorRetorno = tipoConsulta == "R";
			}

			if (consultaPorRetorno)
			{
				// In return mode, the row is dropped when the sum of the raw configured values
				// reaches or exceeds the sum of the computed return amounts.
				double resultadoTaxa = 0.0 + item.ValRetTac + item.ValPlus + item.ValSeguro + item.ValOutros;
				double totalRetorno = taxaValidaFiltroDados.FValorRetornoFin + taxaValidaFiltroDados.FValorRetornoTAC + taxaValidaFiltroDados.FValorPlus + taxaValidaFiltroDados.FValorSeguro + taxaValidaFiltroDados.FValorOutros;
				if (resultadoTaxa >= totalRetorno)
				{
					valida = false;
				}
			}

			if (valida)
			{
				// Prioridade is always 1. Total is the same sum of computed returns used in the
				// return-mode check above.
				list.Add(new ProcurarResult
				{
					Prioridade = 1,
					Taxa = item.TaxaPrestacoes,
					Financeira = item.Financeira,
					Nome = item.Nome,
					TabelaRetorno = item.TabelaRetorno,
					Modelo = item.Modelo,
					NovoUsado = item.NovoUsado,
					AnoVeiculoIni = item.AnoVeiculoIni,
					AnoVeiculoFim = item.AnoVeiculoFim,
					Prazo = item.Prazo,
					TaxaPrestacoes = item.TaxaPrestacoes,
					FatorPrestacoes = item.FatorPrestacoes,
					Codigo = item.Codigo,
					CodTabelaFin = item.CodTabelaFin,
					TaxaRetorno = item.TaxaRetorno,
					ValTac = item.Tac,
					AnoVeiculo = anoVeiculo,
					ValEntrada = taxaValidaFiltroDados.FValorEntrada,
					PercEntrada = item.PercEntrada,
					ValPrestacoes = taxaValidaFiltroDados.FValorPrestacao,
					ValFinanciado = taxaValidaFiltroDados.FValorFinanciar,
					ValRetorno = taxaValidaFiltroDados.FValorRetornoFin,
					ComissaoVendedor = taxaValidaFiltroDados.FValorComissao,
					ValRetTac = taxaValidaFiltroDados.FValorRetornoTAC,
					ValPlus = taxaValidaFiltroDados.FValorPlus,
					ValSeguro = taxaValidaFiltroDados.FValorSeguro,
					ValOutros = taxaValidaFiltroDados.FValorOutros,
					Padrao = item.Padrao,
					Carencia = item.Carencia,
					Total = taxaValidaFiltroDados.FValorRetornoFin + taxaValidaFiltroDados.FValorRetornoTAC + taxaValidaFiltroDados.FValorPlus + taxaValidaFiltroDados.FValorSeguro + taxaValidaFiltroDados.FValorOutros
				});
			}
		}

		if (exception && list.Count == 0)
		{
			throw new BeltaroException("Nenhum registro foi encontrado para as opções informadas.");
		}

		return list;
	}

	/// <summary>
	/// Applies a percentage rate to an amount, for example 2.0 on 40000 gives 800.
	/// </summary>
	private static double ValorRetorno(double pTaxa, double pValorFinanciado)
	{
		return pValorFinanciado * pTaxa / 100.0;
	}
}
