/*
 * Builds a seller's sales dashboard for one month, showing sales, contacts, profit, profitability
 * and average ticket. Each figure comes as a monthly goal against the realized value plus a daily
 * share, and the month gets sales and profit projections. ObtemGestaoVistaVendedorVep is the entry
 * point: it resolves the seller, normalizes the processing date and picks the month's goal. It
 * then loads invoice, contact and gerencial parts statistics into private fields. The
 * parameterless calculators further down read those fields, so they only give meaningful values
 * after the entry point has filled them on the same instance.
 */
using System;
using System.Collections.Generic;
using MelveLin.DTO.Models.Faturamento;
using MelveLin.DTO.Models.Gerencial;
using MelveLin.DTO.Models.Gerencial.Pecas;
using MelveLin.DTO.Models.VEP;
using MelveLin.Gerencial.Modulos.PecasPe;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Modulos.Faturamento;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Application.VEP.Modulo;

public class GestaoAVistaVendedorVepModulo : BaseModulo
{
	/// <summary>
	/// Per-invoice rows for the month so far and for the processing day. The sales and ticket
	/// calculators read them, subtracting rows whose transaction type is 'E' and adding all others.
	/// </summary>
	private List<EstatisticaVendasGestaoAVistaVendedorModel> EstatisticaVendasMensalGestaoAVistaVendedor;
	private List<EstatisticaVendasGestaoAVistaVendedorModel> EstatisticaVendasDiariaGestaoAVistaVendedor;
	/// <summary>
	/// Contact counts for the month so far and for the day; the summary query has no GROUP BY, so
	/// each list holds one count row.
	/// </summary>
	private List<EstatisticaContatosGestaoAVistaVendedorModel> EstatisticaMensalContatosGestaoAVistaVendedor;
	private List<EstatisticaContatosGestaoAVistaVendedorModel> EstatisticaDiariaContatosGestaoAVistaVendedor;
	/// <summary>
	/// Gerencial parts results already filtered to this seller; only the first row is read, for
	/// profit and profitability.
	/// </summary>
	private List<PecasVendasVendedorModel> EstatisticaMensalPecasVendedor;
	private List<PecasVendasVendedorModel> EstatisticaDiariaPecasVendedor;
	/// <summary>
	/// Goal row for the processing month, or an empty model when none matches, so nullable goal
	/// values fall back to zero.
	/// </summary>
	private FatObjetivoVendedorModel ObjetivoVendedorNoMes;

	/// <summary>
	/// When buscaVendedor is false, the usuario argument is taken as the seller code and the
	/// matching user is looked up, because the gerencial parts query needs a user. All statistic
	/// fields must be loaded before the result is built, since every calculator in the initializer
	/// reads them.
	/// </summary>
	public GestaoAVistaVendedorVepAgregadoModel ObtemGestaoVistaVendedorVep(int empresa, int revenda, int usuario, DateTime? dataProcessamento = null, bool buscaVendedor = true)
	{
		int vendedor = buscaVendedor ? new VisaoGeralVendedorModulo().ObtemVendedor(empresa, revenda, usuario) : usuario;
		if (!buscaVendedor)
		{
			usuario = ObtemUsuario(empresa, revenda, vendedor);
		}

		// A missing date means now. A date before the current month is moved to that month's last
		// day, so a past month is measured in full. Dates inside the current month are kept, so
		// the figures run up to that day.
		if (!dataProcessamento.HasValue)
		{
			dataProcessamento = DateTime.Now;
		}
		else if (dataProcessamento.Value < DateTime.Now.PrimeiroDia().Date)
		{
			dataProcessamento = dataProcessamento.Value.UltimoDia();
		}
		var objetivosDoVendedor = new FatObjetivoVendedor().GetFatObjetivoVendedor(empresa, revenda, vendedor);
		if (objetivosDoVendedor.Count > 0)
		{
			// AnoMes is compared as year*100 + month; if several goals match the same month, Find
			// keeps the first.
			ObjetivoVendedorNoMes = objetivosDoVendedor.Find(objetivo => TestaAnoMesObjetivo(objetivo.AnoMes, dataProcessamento.Value));
		}
		ObjetivoVendedorNoMes ??= new FatObjetivoVendedorModel();
		// The bool selects month-to-date (true) or the processing day alone (false); both windows
		// end at 23:59:59 of the processing day.
		EstatisticaVendasMensalGestaoAVistaVendedor = ObtemEstatisticaVendasGestaoAVista(empresa, revenda, vendedor, dataProcessamento.Value, true);
		EstatisticaVendasDiariaGestaoAVistaVendedor = ObtemEstatisticaVendasGestaoAVista(empresa, revenda, vendedor, dataProcessamento.Value, false);
		EstatisticaMensalContatosGestaoAVistaVendedor = ObtemEstatisticaContatosVendedor(empresa, revenda, vendedor, dataProcessamento.Value, true, true);
		EstatisticaDiariaContatosGestaoAVistaVendedor = ObtemEstatisticaContatosVendedor(empresa, revenda, vendedor, dataProcessamento.Value, false, true);
		CalculaRentabilidadesPelaConsultaGerencial(empresa, revenda, usuario, vendedor, dataProcessamento.Value);
		// Working-day totals drive the daily goal split, the projections and the daily need in the
		// note below.
		var diasDoPeriodo = CalculaDiasUteisPeriodo(empresa, revenda, vendedor, dataProcessamento.Value);
		var vendasDiaria = VendasDiariaVendedor();
		var vendasMensal = VendasMensalVendedor();
		// Rentabilidade and ticket pass 1 as the day count, so their daily goal equals the monthly
		// one. The projection scales month-to-date by total over passed days: 10000 sold after 11
		// of 22 days projects 10000 * 2 = 20000. With no day passed, sales fall back to the day's
		// sales times the total days.
		var resultado = new GestaoAVistaVendedorVepAgregadoModel()
		{
			Resultado = new GestaoAVistaVendedorVepModel()
			{
				VendasDiaria = MetaDiariaVendedor(ObjetivoVendedorNoMes.ValObjetivo, vendasDiaria, diasDoPeriodo.TotalDias, "Faturamento no dia: Meta vs Realizado"),
				VendasMensal = MetaMensalVendedor(ObjetivoVendedorNoMes.ValObjetivo, vendasMensal, "Faturamento no mês: Meta vs Realizado"),
				ContatosDiario = MetaDiariaVendedor((decimal)ObjetivoVendedorNoMes.MetaMensalContatos.GetValueOrDefault(0), ContatosDiarioVendedor(), diasDoPeriodo.TotalDias, "Contatos no Dia", usaMetaInteira: true),
				ContatosMensal = MetaMensalVendedor((decimal)ObjetivoVendedorNoMes.MetaMensalContatos.GetValueOrDefault(0), ContatosMensalVendedor(), "Contatos no Mês"),
				LucroDiario = MetaDiariaVendedor(ObjetivoVendedorNoMes.LucObjetivoValor.GetValueOrDefault(0), LucroDiarioVendedor(), diasDoPeriodo.TotalDias, "Lucro no Dia"),
				LucroMensal = MetaMensalVendedor(ObjetivoVendedorNoMes.LucObjetivoValor.GetValueOrDefault(0), LucroMensalVendedor(), "Lucro no Mês"),
				RentabilidadeDiaria = MetaDiariaVendedor(ObjetivoVendedorNoMes.LucObjetivo.GetValueOrDefault(0), RentabilidadeDiariaVendedor(), 1, "Rentabilidade no Dia", false),
				RentabilidadeMensal = MetaMensalVendedor(ObjetivoVendedorNoMes.LucObjetivo.GetValueOrDefault(0), RentabilidadeMensalVendedor(), "Rentabilidade no Mês", false),
				TicketDiario = MetaDiariaVendedor(ObjetivoVendedorNoMes.ValTicketMedio.GetValueOrDefault(0), TicketDiarioVendedor(vendasDiaria), 1, "Ticket Médio no Dia"),
				TicketMensal = MetaMensalVendedor(ObjetivoVendedorNoMes.ValTicketMedio.GetValueOrDefault(0), TicketMensalVendedor(vendasMensal), "Ticket Médio no Mês")
			},
			ProjecaoVendas = (diasDoPeriodo.DiasPassados > 0 ? VendasMensalVendedor() * (diasDoPeriodo.TotalDias / diasDoPeriodo.DiasPassados) : VendasDiariaVendedor() * diasDoPeriodo.TotalDias).Arredonda(2),
			ProjecaoLucro = (diasDoPeriodo.DiasPassados > 0 ? LucroMensalVendedor() * (diasDoPeriodo.TotalDias / diasDoPeriodo.DiasPassados) : LucroMensalVendedor() * diasDoPeriodo.TotalDias).Arredonda(2)
		};
		// The daily need spreads the missing goal over the remaining days, counting the processing
		// day itself, hence the +1. Goal 30000, realized 12000, 22 total and 10 passed days give
		// 18000 / 13 = 1384.62.
		resultado.Resultado.VendasDiaria.Nota = "Necessidade diária: R$ " + ((ObjetivoVendedorNoMes.ValObjetivo - resultado.Resultado.VendasMensal.Realizado) / (diasDoPeriodo.TotalDias - diasDoPeriodo.DiasPassados + 1)).Arredonda(2).ToString("F2");
		resultado.Resultado.VendasMensal.Nota = "Projeção de vendas no mês: R$ " + resultado.ProjecaoVendas.ToString("F2");
		return resultado;
	}

	/// <summary>
	/// For each calendar date type, the first branch counts dates from the month start to the cut
	/// date (days passed) and the second counts dates to month end (total days). The outer query
	/// adds the two per type. The blank filter keeps the SQL valid when the branch calendar, which
	/// has no seller column, is used.
	/// </summary>
	private string MontaSqlDiasPeriodo(bool calendarioVendedor)
	{
		string calendario = calendarioVendedor ? "GER_CALENDARIO_VENDEDOR" : "GER_CALENDARIO";
        string cvs = calendarioVendedor ? "AND VENDEDOR = :vendedor" : " ";
        var sql = $@"SELECT 
                            C.TIPO_DA_DATA TipoData,
                            SUM(C.DIAS_PASSADOS) DiasPassados,
                            SUM(C.TOTAL_DIAS) TotalDias
                            FROM
                            (
	                            SELECT 
		                            TIPO_DA_DATA, 
		                            count(*) DIAS_PASSADOS,
		                            0 TOTAL_DIAS
	                            FROM {calendario}
	                            WHERE EMPRESA = :empresa AND REVENDA = :revenda {cvs} AND DTA_CALENDARIO between :dataInicio and :dataCorte 
	                            GROUP BY TIPO_DA_DATA
	                            UNION
	                            SELECT 
		                            TIPO_DA_DATA, 
		                            0  DIAS_PASSADOS,
		                            count(*) TOTAL_DIAS
	                            FROM {calendario}
	                            WHERE EMPRESA = :empresa AND REVENDA = :revenda {cvs} AND DTA_CALENDARIO between :dataInicio and :dataFinal 
	                            GROUP BY TIPO_DA_DATA
                            ) C
                            GROUP BY TIPO_DA_DATA
                        ";
        return sql;
    }

	/// <summary>
	/// Prefers the seller's own calendar and falls back to the branch calendar; with neither, it
	/// throws a 412 error. Type 'F' dates are left out and 'N' dates count as one day. Any other
	/// type is weighted by the half-shift value: 20 'N' days plus 4 others at 0.5 give 22 total
	/// days.
	/// </summary>
	public DiasDoPeriodoVendedorVepModel CalculaDiasUteisPeriodo(int empresa, int revenda, int vendedor, DateTime dataCorte)
	{
		// dataCorte keeps its time of day, so the calendar row for the processing date itself
		// falls inside the days-passed range.
		var parametros = new {
            empresa,
            revenda,
            vendedor,
            dataInicio = dataCorte.Date.PrimeiroDia().Date,
            dataCorte = dataCorte,
            dataFinal = dataCorte.Date.UltimoDia().Date
        };
		var listDiasPeriodo = DbContext.ObterLista<DiasDoPeriodoVendedorVepModel>(MontaSqlDiasPeriodo(true), parametros);
		if (listDiasPeriodo == null || listDiasPeriodo.Count == 0)
		{
			listDiasPeriodo = DbContext.ObterLista<DiasDoPeriodoVendedorVepModel>(MontaSqlDiasPeriodo(false), parametros);
			if (listDiasPeriodo == null || listDiasPeriodo.Count == 0)
			{
				throw new ExceptionManager.BeltaroException("Não existe calendário para cálculo do período solicitado", statusCode: 412);
			}
		}
		// Read once here and applied to every non-'N', non-'F' group in the loop.
		var valorMeioTurno = ValorMeioTurno(empresa, revenda);

		var dias = new DiasDoPeriodoVendedorVepModel()
		{
			DiasPassados = 0,
			TotalDias = 0
		};
		foreach (var diaDoPeriodo in listDiasPeriodo.FindAll(x => x.TipoData != 'F'))
		{
			if (diaDoPeriodo.TipoData == 'N')
			{
				dias.DiasPassados += diaDoPeriodo.DiasPassados;
				dias.TotalDias += diaDoPeriodo.TotalDias;
			}
			else
			{
				dias.DiasPassados += valorMeioTurno * diaDoPeriodo.DiasPassados;
				dias.TotalDias += valorMeioTurno * diaDoPeriodo.TotalDias;
			}
		}
		return dias;
	}

	/// <summary>
	/// Half-shift weight from the parts parameter table for this company and branch, used to scale
	/// non-'N' calendar days.
	/// </summary>
	public decimal ValorMeioTurno(int empresa, int revenda)
	{
		var sqlVendedor = $"SELECT VALOR_MEIO_TURNO FROM PEC_PARAMETRO WHERE EMPRESA = :empresa AND REVENDA = :revenda";
		return DbContext.ObterScalar<decimal>(sqlVendedor, new { empresa, revenda });
	}

	/// <summary>
	/// Runs the gerencial parts-by-seller query twice: once from the first of the month to the
	/// processing date, and once for that date alone. Both keep only the rows of this seller for
	/// the profit and profitability calculators. The user code, not the seller code, goes into the
	/// query model.
	/// </summary>
	private void CalculaRentabilidadesPelaConsultaGerencial(int empresa, int revenda, int usuario, int vendedor, DateTime dataProcessamento)
	{
		var pecasVendedorModulo = new PecasVendedorModulo();
		string empresaRevenda = empresa + "." + revenda;
		var filtros = new ParametrosConfiguracaoVepModulo().ObtemConfiguracaoRentabilidade(empresaRevenda);

		var consultaMensal = new GerencialConsultaModel()
		{
			codigoFilial = empresaRevenda,
			codigoUsuario = usuario,
			dataInicio = dataProcessamento.PrimeiroDia().Date,
			dataFim = dataProcessamento.Date,
			empresaRevenda = empresaRevenda
		};
		// The comparison window is the whole previous month: the month start minus five days
		// always lands in the prior month, so PrimeiroDia gives its first day, and the month start
		// minus one gives its last day.
		var usoMensal = pecasVendedorModulo.MontaConsultaPecasVendedor(consultaMensal, filtros, consultaMensal.dataInicio.AddDays(-5).PrimeiroDia(), consultaMensal.dataInicio.AddDays(-1));
		EstatisticaMensalPecasVendedor = pecasVendedorModulo.ExecutaConsultaPecasVendedor(usoMensal, consultaMensal, filtros).FindAll(x => x.Vendedor == vendedor);

		var consultaDiaria = new GerencialConsultaModel()
		{
			codigoFilial = empresaRevenda,
			codigoUsuario = usuario,
			dataInicio = dataProcessamento.Date,
			dataFim = dataProcessamento.Date,
			empresaRevenda = empresaRevenda
		};
		var usoDiario = pecasVendedorModulo.MontaConsultaPecasVendedor(consultaDiaria, filtros, consultaMensal.dataInicio.AddDays(-5).PrimeiroDia(), consultaMensal.dataInicio.AddDays(-1));
		EstatisticaDiariaPecasVendedor = pecasVendedorModulo.ExecutaConsultaPecasVendedor(usoDiario, consultaMensal, filtros).FindAll(x => x.Vendedor == vendedor);
    }

	/// <summary>
	/// Splits a monthly goal evenly over the working days, rounded to two places. Zero or negative
	/// days leave the whole goal as the daily one. With usaMetaInteira, 100 contacts over 22 days
	/// give 4.55 and then a whole number, 5.
	/// </summary>
	private GestaoIndicadorVendedorVepModel MetaDiariaVendedor(decimal valObjetivo, decimal valRealizado, decimal diasTotaisNoMes, string titulo, bool calculaPercentual = true, bool usaMetaInteira = false)
	{
		var metaCalculada = diasTotaisNoMes > 0 ? (valObjetivo / diasTotaisNoMes).Arredonda(2) : valObjetivo;
		if (usaMetaInteira)
		{
			metaCalculada = metaCalculada.Arredonda(0);
		}
		return new GestaoIndicadorVendedorVepModel()
		{
			Meta = metaCalculada,
			Realizado = valRealizado,
			Titulo = titulo,
			CalculaPercentual = calculaPercentual
		};
	}

	/// <summary>
	/// The monthly indicator shows the goal as stored, with no per-day split.
	/// </summary>
	private GestaoIndicadorVendedorVepModel MetaMensalVendedor(decimal valObjetivo, decimal valRealizado, string titulo, bool calculaPercentual = true)
	{
		return new GestaoIndicadorVendedorVepModel()
		{
			Meta = valObjetivo,
			Realizado = valRealizado,
			Titulo = titulo,
			CalculaPercentual = calculaPercentual
		};
	}

	/// <summary>
	/// Integer division takes the year from a year*100 + month value and the remainder takes the
	/// month.
	/// </summary>
	private bool TestaAnoMesObjetivo(int anoMes, DateTime dataProcessamento)
	{
		return dataProcessamento.Year == anoMes / 100 && dataProcessamento.Month == anoMes % 100;
	}

	/// <summary>
	/// Counts active contacts ('A') in the window whose attendance row belongs to the seller. The
	/// non-summary field list returns one row per contact instead, but every call in this class
	/// asks for the summary.
	/// </summary>
	private List<EstatisticaContatosGestaoAVistaVendedorModel> ObtemEstatisticaContatosVendedor(int empresa, int revenda, int vendedor, DateTime dataFim, bool mensal, bool sintetico)
	{
		string campos = sintetico ?
			"COUNT(CC.CONTATO) AS QuantidadeContatos" :
			"CC.CONTATO AS Contato, CC.DTA_CONTATO AS DataContato, FC.NOME AS NomeCliente";
		var sql = $@"SELECT {campos} 
                 FROM CAC_CONTATO CC
                 INNER JOIN OFI_ATENDIMENTO OA on (CC.EMPRESA = OA.EMPRESA AND CC.REVENDA = OA.REVENDA AND CC.CONTATO = OA.CONTATO)
                 INNER JOIN FAT_CLIENTE FC on (FC.CLIENTE = CC.CLIENTE)
                 WHERE CC.EMPRESA = :Empresa
                    and CC.REVENDA = :Revenda
                    and OA.VENDEDOR = :Vendedor
                    and CC.ATIVO_PASSIVO = 'A'
                    and CC.DTA_CONTATO BETWEEN :DataInicio AND :DataFim ";
		// DataFim is stretched to 23:59:59 so contacts timestamped during the processing day are
		// included by BETWEEN.
		return DbContext.ObterLista<EstatisticaContatosGestaoAVistaVendedorModel>(sql,
			new
			{
				Empresa = empresa,
				Revenda = revenda,
				Vendedor = vendedor,
				DataInicio = mensal ? dataFim.PrimeiroDia().Date : dataFim.Date,
				DataFim = dataFim.Date.AddHours(23).AddMinutes(59).AddSeconds(59)
			});
	}

	/// <summary>
	/// Returns one row per invoice of the seller in the window. Each row holds totals for items,
	/// quantities, discounts, costs, taxes and net sale value.
	/// </summary>
	private List<EstatisticaVendasGestaoAVistaVendedorModel> ObtemEstatisticaVendasGestaoAVista(int empresa, int revenda, int vendedor, DateTime dataFim, bool mensal)
	{
		// Only status 'F' invoices with positive item value and quantity count. Seller rows must
		// be type 'N' or null, and transactions must be exits of subtype 'N'/'I' or entries of
		// subtype 'D'. Grouping by the invoice keys makes each row a single invoice, which the
		// ticket calculators count.
		var sql = @"SELECT FNV.VENDEDOR as Vendedor,
		                       FTT.TIPO as TipoDoTipoTransacao,
                               COUNT(FMI.ITEM_ESTOQUE) as ItensVendidos,
                               cast(sum(FMI.QUANTIDADE) as numeric(10, 2)) as QuantidadeDeItens,
                               cast(sum(coalesce(FMI.VAL_DESCONTO, 0)) as numeric(17, 2)) as ValorDesconto,
                               cast(sum(coalesce(FMI.VAL_DEVERIA, 0)) as numeric(17, 2)) as ValorDeveria,
                               cast(sum(FMI.VAL_TOTAL_REAL_ITEM / FMI.QUANTIDADE) as numeric(17, 2)) as ValorUnitario,
                               cast(sum(coalesce(FMI.VAL_FRETE_PF, 0)) as numeric(17, 2)) as ValorFretePf,
                               cast(sum(coalesce(FMI.VAL_FRETE, 0)) as numeric(17, 2)) as ValorFrete,
                               cast(sum(coalesce(FMI.VAL_CUSTO_REPOSICAO, 0)) as numeric(17, 2)) as CustoReposicao,
                               cast(sum(coalesce(FMI.VAL_CUSTO_MEDIO, 0)) as numeric(17, 2)) as CustoMedio,
                               cast(sum((coalesce(FMI.VAL_PIS, 0) + coalesce(FMI.VAL_COFINS, 0))) as numeric(17, 2)) as ValorImpostos,
                               cast(sum((FMI.VAL_TOTAL_REAL_ITEM - coalesce(FMI.VAL_DESCONTO, 0))) as numeric(17, 2)) as ValorVenda,
                               COUNT(FMC.NUMERO_NOTA_FISCAL) AS QuantidadeDeNotas
	                      FROM FAT_MOVIMENTO_CAPA FMC 
		                    INNER JOIN FAT_NOTAS_VENDEDOR FNV ON (FMC.EMPRESA = FNV.EMPRESA 
			                    AND FMC.REVENDA = FNV.REVENDA 
                                AND FMC.NUMERO_NOTA_FISCAL = FNV.NUMERO_NOTA_FISCAL 
                                AND FMC.SERIE_NOTA_FISCAL = FNV.SERIE_NOTA_FISCAL 
                                AND FMC.TIPO_TRANSACAO = FNV.TIPO_TRANSACAO 
                                AND FMC.CONTADOR = FNV.CONTADOR 
                                AND ((FNV.TIPO_VENDEDOR = 'N') OR (FNV.TIPO_VENDEDOR is null))) 
                            INNER JOIN FAT_MOVIMENTO_ITEM FMI ON (FMC.EMPRESA = FMI.EMPRESA 
			                    AND FMC.REVENDA = FMI.REVENDA 
                                AND FMC.NUMERO_NOTA_FISCAL = FMI.NUMERO_NOTA_FISCAL 
                                AND FMC.SERIE_NOTA_FISCAL = FMI.SERIE_NOTA_FISCAL 
                                AND FMC.TIPO_TRANSACAO = FMI.TIPO_TRANSACAO 
                                AND FMC.CONTADOR = FMI.CONTADOR) 
                            INNER JOIN FAT_TIPO_TRANSACAO FTT ON (FMC.TIPO_TRANSACAO = FTT.TIPO_TRANSACAO)
                        WHERE FMC.STATUS = 'F'
                            AND FMI.VAL_TOTAL_REAL_ITEM > 0
                            AND FMI.QUANTIDADE > 0
                            AND ((FTT.TIPO = 'S' and FTT.SUBTIPO_TRANSACAO in ('N', 'I')) or (FTT.TIPO = 'E' and FTT.SUBTIPO_TRANSACAO = 'D')) 
                            AND ((FMC.EMPRESA = :Empresa) AND (FMC.REVENDA = :Revenda))
                            AND FNV.VENDEDOR = :Vendedor
                            AND FMC.DTA_ENTRADA_SAIDA BETWEEN :DataInicio AND :DataFim
	                    GROUP BY FTT.TIPO,
		                    FNV.VENDEDOR,
		                    FNV.NUMERO_NOTA_FISCAL,
		                    FNV.SERIE_NOTA_FISCAL,
		                    FNV.TIPO_TRANSACAO,
		                    FNV.CONTADOR ";
		return DbContext.ObterLista<EstatisticaVendasGestaoAVistaVendedorModel>(sql,
			new
			{
				Empresa = empresa,
				Revenda = revenda,
				Vendedor = vendedor,
				DataInicio = mensal ? dataFim.PrimeiroDia().Date : dataFim.Date,
				DataFim = dataFim.Date.AddHours(23).AddMinutes(59).AddSeconds(59)
			});
	}

	/// <summary>
	/// Maps a seller code back to its user in FAT_VENDEDOR and throws a 412 error when the seller
	/// has no linked user.
	/// </summary>
	internal int ObtemUsuario(int empresa, int revenda, int vendedor)
	{
		var sql = @"SELECT
                          USUARIO
                        FROM
                          FAT_VENDEDOR
                        WHERE
                          EMPRESA = :empresa
                          AND REVENDA = :revenda
                          AND vendedor = :vendedor";
		var usuario = DbContext.ObterScalar<int?>(sql, new
		{
			empresa,
			revenda,
			vendedor
		});

		if (!usuario.HasValue)
		{
			throw new ExceptionManager.BeltaroException($"Vendedor selecionado não possui cadastro de usuário para a empresa.revenda ({empresa}.{revenda})", statusCode: 412);
		}

		return usuario.Value;
	}

	/* Métodos para cálculo dos dados da tela */
	private decimal VendasMensalVendedor()
	{
		decimal retorno = 0;
       	// Rows typed 'E' reduce the total and every other row adds to it, giving net sales.
       	EstatisticaVendasMensalGestaoAVistaVendedor.FindAll(x => x.TipoDoTipoTransacao == 'E').ForEach(x => retorno -= x.ValorVenda);
		EstatisticaVendasMensalGestaoAVistaVendedor.FindAll(x => x.TipoDoTipoTransacao != 'E' ).ForEach(x => retorno += x.ValorVenda);
		return retorno;
    }

    private decimal VendasDiariaVendedor()
    {
        decimal retorno = 0;
        EstatisticaVendasDiariaGestaoAVistaVendedor.FindAll(x => x.TipoDoTipoTransacao == 'E').ForEach(x => retorno -= x.ValorVenda);
        EstatisticaVendasDiariaGestaoAVistaVendedor.FindAll(x => x.TipoDoTipoTransacao != 'E' ).ForEach(x => retorno += x.ValorVenda);
		return retorno;
    }

    private decimal ContatosMensalVendedor()
	{
		decimal retorno = 0;
		// Adds every count row; with the summary query this is just the single count.
		EstatisticaMensalContatosGestaoAVistaVendedor.ForEach(x => retorno += x.QuantidadeContatos);
		return retorno;
	}

	private decimal ContatosDiarioVendedor()
	{
		decimal retorno = 0;
		EstatisticaDiariaContatosGestaoAVistaVendedor.ForEach(x => retorno += x.QuantidadeContatos);
		return retorno;
	}

	private decimal RentabilidadeMensalVendedor()
	{
		// Reads only the first gerencial row for the seller, and gives 0 when the query returned
		// nothing.
		return EstatisticaMensalPecasVendedor.Count > 0 ? EstatisticaMensalPecasVendedor[0].RentabilidadePercentual : 0;
	}

	private decimal RentabilidadeDiariaVendedor()
	{
		return EstatisticaDiariaPecasVendedor.Count > 0 ? EstatisticaDiariaPecasVendedor[0].RentabilidadePercentual : 0;
	}

	private decimal LucroMensalVendedor()
	{
		return EstatisticaMensalPecasVendedor.Count > 0 ? EstatisticaMensalPecasVendedor[0].Rentabilidade : 0;
	}

	private decimal LucroDiarioVendedor()
	{
		return EstatisticaDiariaPecasVendedor.Count > 0 ? EstatisticaDiariaPecasVendedor[0].Rentabilidade : 0;
	}

	private decimal TicketMensalVendedor(decimal vendasTotais)
	{
		// The invoice count is sales invoices minus 'E' invoices. For example, 10 sales and 2 'E'
		// invoices with net 8000 give a ticket of 8000 / 8 = 1000. A count of zero or less gives
		// 0.
		var qtdVendas = EstatisticaVendasMensalGestaoAVistaVendedor.FindAll(x => x.TipoDoTipoTransacao != 'E').Count
			- EstatisticaVendasMensalGestaoAVistaVendedor.FindAll(x => x.TipoDoTipoTransacao == 'E').Count;
		return qtdVendas > 0 ? (vendasTotais / qtdVendas).Arredonda(2) : 0;
	}

	private decimal TicketDiarioVendedor(decimal vendasTotais)
	{
		var qtdVendas = EstatisticaVendasDiariaGestaoAVistaVendedor.FindAll(x => x.TipoDoTipoTransacao != 'E').Count
			- EstatisticaVendasDiariaGestaoAVistaVendedor.FindAll(x => x.TipoDoTipoTransacao == 'E').Count;
		return qtdVendas > 0 ? (vendasTotais / qtdVendas).Arredonda(2) : 0;
	}
}
