/*
 * Reads the GER_CALENDARIO table, which holds one TIPO_DA_DATA code per date for each EMPRESA and
 * REVENDA pair, and turns it into working-day answers. These include counts over a month, one date
 * or a range, the next or previous working date, holiday minutes, and plain row lists. Every query
 * filters by EMPRESA and REVENDA, so each branch pair reads only its own calendar. Counting
 * methods weigh an 'N' row as one day and a '1' or '2' row as VALOR_MEIO_TURNO from PEC_PARAMETRO.
 * Some methods use the static Conexao singleton with SQL text built inline, and others use the
 * injected DbContext with named parameters. ObterDiaUtilPeriodo and ProximoDiaUtil build on
 * DiasUteisPeriodoIniFim, and CalcularNumeroFeriados builds on RetornaInfoGerCalendarioPorPeriodo.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using MelveLin.DTO.Models.Geral;
using MelveLin.DTO.Models.Gerencial;
using MelveLin.DTO.Models.Oficina;
using MelveLin.Infra.Interfaces;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;

namespace MelveLin.Geral
{
	public class GerCalendario : BaseModulo
	{
		
		/// <summary>
		/// Passes a null context to the base, so only the methods that go through Conexao, never
		/// DbContext, are used from an instance built this way.
		/// </summary>
		public GerCalendario() : this(null)
		{
		}
		
		public GerCalendario(IMelveLinDbContext _dbContext) : base(_dbContext)
		{
		}

		/// <summary>
		/// Static, so it needs no DbContext; it takes the calendar through the Conexao singleton
		/// and adds only the date part of the query text from CNPUtils.DataPSql.
		/// </summary>
		public static DateTime CalculaDataValidade(
			int empresa,
			int revenda,
			DateTime data,
			int diasPrazoValidade)
		{
			// A negative term moves the date back; .Date drops the time, so a start at day 10,
			// 15:00 plus 5 days becomes day 15 at midnight and the >= test takes in all of day 15.
			DateTime aPrazoValidade = data.AddDays(diasPrazoValidade).Date;

			var data_aux = Conexao.
				GetInstance().
				GetScalar<DateTime?>($@"
                    SELECT DTA_CALENDARIO 
                    FROM GER_CALENDARIO
                    WHERE EMPRESA = {empresa}
                        AND REVENDA = {revenda}
                        AND TIPO_DA_DATA <> 'F'
                        AND DTA_CALENDARIO >= {CNPUtils.DataPSql(aPrazoValidade, Conexao.BancoDados())}
                    ORDER BY DTA_CALENDARIO ", typeof(DateTime));

			// The query sorts matches ascending from the computed day while skipping 'F' rows;
			// when the lookup yields null the computed day itself is returned, so a branch without
			// calendar rows still gets a date.
			return data_aux ?? aPrazoValidade;
		}

		/* 	Verifica se data do calendario é dia util que deverá ser marcado como 2 (Completo) ou 1 (Meio)
			Retorno será 2 (Completo) ou 1 (Meio) ou 3 (Dia de semana 'N') ou 0 (Calendario Inexistente)
		*/
		public int VerificaDiaUtil(int empresa, int revenda, DateTime data)
		{
			// Only the first row's TIPO_DA_DATA is read; a row whose type is none of '1', '2' or
			// 'N' also yields 0, the same as a date missing from the calendar.
			string vSql = " select * from GER_CALENDARIO " +
						  "                            where EMPRESA = " + empresa + "\n" +
						  "                            and   REVENDA = " + revenda + "\n" +
						  "                            and   DTA_CALENDARIO = " +
						  CNPUtils.DataPSql(data, Conexao.BancoDados()) + "\n" +
						  "                       ";
			DataTable _Dados = Conexao.GetInstance().GetData(vSql).Tables[0];
			int retorno = 0;
			if (_Dados.Rows.Count > 0)
			{
				// ToInt turns the text '1' or '2' into 1 or 2, so for these types the result
				// equals the stored code.
				if (_Dados.Rows[0]["TIPO_DA_DATA"].ToString() == "1" || _Dados.Rows[0]["TIPO_DA_DATA"].ToString() == "2")
				{
					retorno = _Dados.Rows[0]["TIPO_DA_DATA"].ToString().ToInt();
				}

				if (_Dados.Rows[0]["TIPO_DA_DATA"].ToString() == "N")
				{
					retorno = 3;
				}
			}

			return retorno;
		}

		/// <summary>
		/// Total de dias uteis de um mês completo
		/// Considera dias de semana e meios turnos do mês.
		/// Dias úteis: Dias de semana possuem padrão 'N' na tab GER_CALENDARIO
		/// Meios turnos: somente sábados possuem padrão '1' ou '2' na tab GER_CALENDARIO, considerando a config do param
		/// </summary>
		public double DiasUteis(int Empresa, int Revenda, int Mes, int Ano)
		{
			string sExecutaSql;
			double _DiaUtil = 0;
			// String concatenation, not addition: Empresa 1 and Revenda 2 give "12"; it is used
			// only in the error text.
			string vFilial = Empresa + Revenda.ToString();
			int iAno = Ano;
			int iMes = Mes;
			int iDiaIni = 1;
			DateTime dPvDataIni;
			DateTime dPvDataFim;

			// Adding one month and subtracting a day always lands on the month's last day, so Mes
			// 2 in a leap year spans days 1 to 29; a Mes outside 1 to 12 throws from the DateTime
			// constructor.
			dPvDataIni = new DateTime(iAno, iMes, iDiaIni);
			dPvDataFim = dPvDataIni.AddMonths(1);
			dPvDataFim = dPvDataFim.AddDays(-1);

			sExecutaSql = "select COALESCE(VALOR_MEIO_TURNO,0)" + 
						  "   from PEC_PARAMETRO" +
						  "  where EMPRESA = " + Empresa +
						  "   and REVENDA = " + Revenda;
			// COALESCE turns a null VALOR_MEIO_TURNO into 0, so half-shift rows then add nothing
			// to the total.
			double meioTurno = base.DbContext.ExecuteScalar<double>(sExecutaSql, new { });
			
			sExecutaSql = " select TIPO_DA_DATA" +
						  "   from GER_CALENDARIO" +
						  "  where EMPRESA = " + Empresa +
						  "    and REVENDA = " + Revenda +
						  "    and DTA_CALENDARIO between " + CNPUtils.DataPSql(dPvDataIni, Conexao.BancoDados()) +
						  "    and " + CNPUtils.DataPSql(dPvDataFim, Conexao.BancoDados()) +
						  "  order by DTA_CALENDARIO ";
			List<IDictionary<string, object>> listaCalendario = DbContext.ToListDictionary(sExecutaSql, new { });
			// An empty month throws instead of returning 0, which keeps a missing calendar apart
			// from a month that simply has no working days.
			if (listaCalendario == null || listaCalendario.Count < 1)
			{
				throw new Exception($"[Erro 2043] Emp/Rev/Mes/Ano [{vFilial}] [{Mes}] [{Ano}] não possui calendário definido.");
			}

			foreach (IDictionary<string, object> dr in listaCalendario)
			{
				// With meioTurno 0.5, a month of 21 'N' rows and 4 '1' rows gives 21 + 4 × 0.5 =
				// 23; rows of any other type add nothing, and ?. keeps a null type from throwing.
				if (dr["TIPO_DA_DATA"]?.ToString() == "1" || dr["TIPO_DA_DATA"]?.ToString() == "2")
				{
					_DiaUtil = _DiaUtil + meioTurno;
				}
				else if (dr["TIPO_DA_DATA"]?.ToString() == "N")
				{
					_DiaUtil++;
				}
			}

			return _DiaUtil;
		}

		/// <summary>
		/// Total de dias uteis da data informada
		/// Considera dias de semana e meios turnos na data informada.
		/// Dias úteis: Dias de semana possuem padrão 'N' na tab GER_CALENDARIO
		/// Meios turnos: somente sábados possuem padrão '1' ou '2' na tab GER_CALENDARIO, considerando a config do param
		/// </summary>
		public double DiasUteis(int Empresa, int Revenda, DateTime DataRef)
		{
			string sExecutaSql;
			double _DiaUtil = 0;

			sExecutaSql = "select COALESCE(VALOR_MEIO_TURNO,0)" +
						  "   from PEC_PARAMETRO" +
						  "  where EMPRESA = " + Empresa +
						  "   and REVENDA = " + Revenda;
			double meioTurno = base.DbContext.ExecuteScalar<double>(sExecutaSql, new { });

			sExecutaSql = " select TIPO_DA_DATA" +
						  "   from GER_CALENDARIO" +
						  "  where EMPRESA = " + Empresa +
						  "    and REVENDA = " + Revenda +
						  "    and DTA_CALENDARIO = " + CNPUtils.DataPSql(DataRef, Conexao.BancoDados()) +
						  "  order by DTA_CALENDARIO ";

			var registro = base.DbContext.ToDictionary(sExecutaSql, new { });
			// Same weighting as the monthly overload applied to one row: the result is 1 for 'N',
			// meioTurno for '1' or '2', and 0 otherwise.
			if (registro["TIPO_DA_DATA"]?.ToString() == "1" || registro["TIPO_DA_DATA"]?.ToString() == "2")
			{
				_DiaUtil = _DiaUtil + meioTurno;
			}
			else if (registro["TIPO_DA_DATA"]?.ToString() == "N")
			{
				_DiaUtil++;
			}

			return _DiaUtil;
		}

		/// <summary>
		/// Total de dias uteis de um determinado período
		/// Considera dias de semana e meios turnos até a data informada. Informa dias uteis do mês e do periodo.
		/// Dias úteis: Dias de semana possuem padrão 'N' na tab GER_CALENDARIO
		/// Meios turnos: somente sábados possuem padrão '1' ou '2' na tab GER_CALENDARIO, considerando a config do param
		/// Estes valores serao usados como parametro em cálculos
		/// </summary>
		public void DiasUteisPeriodo(int Empresa, 
										int Revenda, 
										DateTime edtDataFim, 
										out double dPvDiasUteisMes,
										out double dPvDiasUteisPeriodo)
		{
			string sExecutaSql;

			DateTime dPvDataFim = edtDataFim;

			dPvDiasUteisMes = 0;
			dPvDiasUteisPeriodo = 0;

			sExecutaSql = "select VALOR_MEIO_TURNO" +
						"   from PEC_PARAMETRO" +
						"  where EMPRESA = " + Empresa +
						"   and REVENDA = " + Revenda;
			// Reads Rows[0] directly, so a PEC_PARAMETRO row must exist for the branch; an empty
			// value is mapped to "0" before double.Parse.
			string meioTurno = Conexao.GetInstance().GetData(sExecutaSql).Tables[0].Rows[0]["VALOR_MEIO_TURNO"].ToString();

			double _ValorMeioTurno = double.Parse((meioTurno == "" ? "0" : meioTurno));

			// The range is the whole month of edtDataFim whatever its day, so both totals come
			// from this one query.
			sExecutaSql = " select TIPO_DA_DATA, DTA_CALENDARIO" +
						  "   from GER_CALENDARIO" +
						  "  where EMPRESA = " + Empresa +
						  "    and REVENDA = " + Revenda +
						  "    and DTA_CALENDARIO between " + CNPUtils.DataPSql(edtDataFim.PrimeiroDia(), Conexao.BancoDados()) +
						  "    and " + CNPUtils.DataPSql(edtDataFim.UltimoDia(), Conexao.BancoDados());
			DataTable dtSql = Conexao.GetInstance().GetData(sExecutaSql).Tables[0];
			foreach (DataRow dr in dtSql.Rows)
			{
				if (dr["TIPO_DA_DATA"].ToString() == "1" || dr["TIPO_DA_DATA"].ToString() == "2")
				{
					dPvDiasUteisMes = dPvDiasUteisMes + _ValorMeioTurno;
					// Every working row adds to the month total, but only rows up to edtDataFim
					// add to the period; with edtDataFim on day 10 and 'N' on days 2–6 and 9–13,
					// the month gets 10 and the period 7.
					if (dr["DTA_CALENDARIO"].ToString().ToDateTime() <= dPvDataFim)
					{
						dPvDiasUteisPeriodo = dPvDiasUteisPeriodo + _ValorMeioTurno;
					}
				}
				else if (dr["TIPO_DA_DATA"].ToString() == "N")
				{
					dPvDiasUteisMes = dPvDiasUteisMes + 1;
					if (dr["DTA_CALENDARIO"].ToString().ToDateTime() <= dPvDataFim)
					{
						dPvDiasUteisPeriodo = dPvDiasUteisPeriodo + 1;
					}
				}
			}
		}

		/// <summary>
		/// Total de dias uteis entre a data inicial e a data final informadas
		/// Dias úteis: Dias de semana possuem padrão 'N' na tab GER_CALENDARIO
		/// </summary>
		public void DiasUteisPeriodoIniFim(int Empresa, int Revenda, DateTime dataIni, DateTime dataFim, out int dPvDiasUteisPeriodo)
		{
			// Counts only 'N' rows with both ends included by between; half-shift rows are ignored
			// here, unlike DiasUteis, and a dataIni after dataFim matches no rows and leaves 0.
			string sExecutaSql;
			dPvDiasUteisPeriodo = 0;
			sExecutaSql = " select TIPO_DA_DATA, DTA_CALENDARIO" + 
						  "   from GER_CALENDARIO" + 
						  "  where EMPRESA = " + Empresa +
						  "    and REVENDA = " + Revenda +
						  "    and DTA_CALENDARIO between " + CNPUtils.DataPSql(dataIni, Conexao.BancoDados()) +
						  "    and " + CNPUtils.DataPSql(dataFim, Conexao.BancoDados());
			foreach (DataRow dr in Conexao.GetInstance().GetData(sExecutaSql).Tables[0].Rows)
			{
				if (dr["TIPO_DA_DATA"].ToString() == "N")
				{
					dPvDiasUteisPeriodo = dPvDiasUteisPeriodo + 1;
				}
			}
		}

		public TotalDiaUteis ObterDiaUtilPeriodo(GerPosicaoVendasDataUtil dados)
		{
			// Wraps the range count from DiasUteisPeriodoIniFim in a TotalDiaUteis built from the
			// request's fields.
			DiasUteisPeriodoIniFim(dados.Empresa, dados.Revenda, dados.DataIni, dados.DataFinal, out int diasUteis);

			return new TotalDiaUteis { TotalDias = diasUteis };
		}

		public DateTime ProximoDiaUtil(int Empresa, int Revenda, DateTime Data)
		{
			int iDiasUteis = 0;
			int i = 0;
			DateTime dProxDia = Data;

			// Checks one day per query, starting with Data itself, so a working Data comes back
			// unchanged with its time part kept.
			while (iDiasUteis < 1)
			{
				DiasUteisPeriodoIniFim(Empresa, Revenda, dProxDia, dProxDia, out iDiasUteis);

				if (iDiasUteis == 0)
				{
					dProxDia = dProxDia.AddDays(1);
					i++;

					// After 31 non-working days in a row the search gives up, returns the original
					// Data and sets iDiasUteis to 1 only to end the loop.
					if (i > 30)
					{
						dProxDia = Data;
						iDiasUteis = 1;
					}
				}
			}
			return dProxDia;
		}

		public DateTime BuscaDiaUtilAnterior(int Empresa, int Revenda, DateTime Data)
		{
			// Both bounds are exclusive and taken from the date part: for Data on day 31 the
			// window is days 2 to 30; 'N' and '1' qualify but '2' does not, and the newest match
			// comes first.
			string sql = "SELECT DTA_CALENDARIO dtaCalendario " +
			             "FROM GER_CALENDARIO " +
			             "WHERE EMPRESA = :Empresa " +
			             "AND REVENDA = :Revenda " +
			             "AND DTA_CALENDARIO < :DataInicial " +
			             "AND DTA_CALENDARIO > :DataFinal " +
			             "AND TIPO_DA_DATA in ('N','1') order by 1 desc ";
			var resultado = DbContext.Obter<DiaUtilAnterior>(sql, new {Empresa, Revenda, DataInicial=Data.Date, DataFinal=Data.AddDays(-30).Date});
			return resultado.dtaCalendario;
		}
		
		public DateTime BuscaProximoDiaUtil(DateTime data, int empresa, int revenda)
		{
			string sql = "";
			// Strictly after data, so a working data is not returned itself, unlike
			// ProximoDiaUtil; only 'N' qualifies, there is no upper bound, and data comes first in
			// the parameter list.
			sql = @"select 
                        DTA_CALENDARIO 
                        from GER_CALENDARIO
                        where EMPRESA = :empresa
                        and REVENDA = :revenda
                        and DTA_CALENDARIO > :data
                        and TIPO_DA_DATA = 'N'
                        order by 1
                    ";
			var resultado = DbContext.ObterScalar<DateTime>(sql, new { empresa, revenda, data});
			return resultado.Date;
		}
		
		public List<string> RetornaListaTipoDataPeriodo(int empresa, int revenda, DateTime dtIni, DateTime dtFim)
		{
			// Truncating both ends makes between cover whole days; the list holds one code per
			// existing row in date order, so dates missing from the table leave no placeholder.
			dtIni = dtIni.Date;
			dtFim = dtFim.Date;
				
			string sql = @" select TIPO_DA_DATA     
                      from GER_CALENDARIO   
                     where EMPRESA = :empresa
                       and REVENDA = :revenda
                       and DTA_CALENDARIO between :dtIni
                       and :dtFim 
                     order by DTA_CALENDARIO ";
			
			var resultado = DbContext.ObterListaScalar<string>(sql, new {empresa, revenda, dtIni, dtFim});
			return resultado;
		}
		
		public GerCalendarioModel ObterCalendario(int empresa, int revenda, DateTime data)
		{
			string sql = @"SELECT EMPRESA Empresa, 
                                REVENDA Revenda, 
                                DTA_CALENDARIO DtaCalendario, 
                                TIPO_DA_DATA TipoDaData,
                                ULTIMO_DIA UltimoDia,
                                TIPO_FERIADO TipoFeriado
                           FROM GER_CALENDARIO 
                          WHERE EMPRESA = :empresa
                            AND REVENDA = :revenda
                            AND DTA_CALENDARIO = :data";
			
			// The aliases map columns onto GerCalendarioModel properties; data is passed without
			// .Date, unlike RetornaTipoData.
			var resultado = DbContext.Obter<GerCalendarioModel>(sql, new { empresa, revenda,data });
			return resultado;
		}
		
		public char? RetornaTipoData(
			int empresa,
			int revenda,
			DateTime dtIni,
			IDbTransaction transaction = null)
		{
			dtIni = dtIni.Date;
			
			string sql = @" select TIPO_DA_DATA     
                      from GER_CALENDARIO   
                     where EMPRESA = :empresa
                       and REVENDA = :revenda
                       and DTA_CALENDARIO = :dtIni ";
			
			// The optional transaction is handed to ExecuteScalar so the read can run inside a
			// caller's open transaction.
			var resultado = DbContext.ExecuteScalar<char?>(sql, new {empresa, revenda, dtIni}, transaction);
			return resultado;
		}
		
		public List<GerCalendarioModel> RetornaInfoGerCalendarioPorPeriodo(
			int empresa,
			int revenda,
			DateTime dtIni,
			DateTime dtFim)
		{
			dtIni = dtIni.Date;
			dtFim = dtFim.Date;
				
			// Aliased to GerCalendarioModel properties; CalcularNumeroFeriados reads TipoDaData,
			// TipoFeriado and DtaCalendario from these rows.
			string sql = @" select DTA_CALENDARIO DtaCalendario, TIPO_DA_DATA TipoDaData, ULTIMO_DIA UltimoDia, TIPO_FERIADO TipoFeriado
                      from GER_CALENDARIO   
                     where EMPRESA = :empresa
                       and REVENDA = :revenda
                       and DTA_CALENDARIO between :dtIni
                       and :dtFim 
                     order by DTA_CALENDARIO ";
			
			var resultado = DbContext.ObterLista<GerCalendarioModel>(sql, new {empresa, revenda, dtIni, dtFim});
			return resultado;
		}
		
		public List<DtaTipoCalendarioModel> RetornaCalendarioAposData(int empresa, int revenda, DateTime data)
		{
			string sql = @" select DTA_CALENDARIO DtaCalendario, TIPO_DA_DATA TipoDaData
                    from GER_CALENDARIO   
                    where EMPRESA = :empresa
                      and REVENDA = :revenda
                      and DTA_CALENDARIO > :data
                    order by DTA_CALENDARIO ";
			
			// Strictly after the date's day with no upper bound, and rows of every type are
			// returned.
			var resultado = DbContext.ObterLista<DtaTipoCalendarioModel>(sql, new {empresa, revenda, data = data.Date});
			return resultado;
		}
		
		/// <summary>
		/// Calcula o total de minutos de feriados no período informado
		/// </summary>
		public int CalcularNumeroFeriados(int empresa, int revenda, DateTime dataIni, DateTime dataFim)
		{
			bool lancaFeriadoNacional = true;
			
			// Verificar a preferência (config do cliente)
			int vlrFeriado = 0;
			string vlrParametro = DbContext.ObterScalar<string>(
				"SELECT FERIADO_NACIONAL FROM CAC_PARAMETRO WHERE EMPRESA = :empresa and REVENDA = :revenda",
				new { empresa, revenda }
			);
			// Only the exact value "S" turns off counting of rows whose TipoFeriado is 'R'; any
			// other or missing value keeps them in.
			if(!string.IsNullOrEmpty(vlrParametro) && vlrParametro == "S")
			{
				lancaFeriadoNacional = false;
			}
			
			// Busca o calendario
			List<GerCalendarioModel> gerCalendario = RetornaInfoGerCalendarioPorPeriodo(empresa, revenda, dataIni, dataFim);
			
			// Desconsidera o tempo da data entre o periodo informado, ou seja, lança apenas os feriados completos até o dia informado
			int minDescontoDataFim = (int)(dataFim.Date.AddDays(1) - dataFim).TotalMinutes;
			// Verifica se a data informada é igual a do dia que está lançando, caso seja igual o sistema desconta os minutos percorridos pelo dia
			bool dataIgualHoje = DateTime.Today.Date == dataFim.Date;
			
			foreach (GerCalendarioModel cal in gerCalendario)
			{
				// Each non-'N' row counts 1440 minutes, a full day, including '1' and '2'
				// half-shift rows.
				if (cal.TipoDaData != 'N')
				{
					if (!lancaFeriadoNacional && cal.TipoFeriado == 'R')
					{
						continue;
					}
					vlrFeriado += 1440;
					// minDescontoDataFim is the minutes left in dataFim's day: 14:30 leaves 570,
					// so that date counts 870; a dataFim at exactly midnight leaves 1440 and that
					// date counts 0, and when dataFim is not today its date counts in full.
					if (dataIgualHoje && dataFim.Date.Equals(cal.DtaCalendario))
					{
						// When dataFim is today, this is subtracted only for dataFim's own date.
						// For example, two holidays ending today at 14:30 give 1440 + 870 = 2310.
						vlrFeriado -= minDescontoDataFim;
					}
				}
			}
			return vlrFeriado;
		}
		
		public DateTime? PegaUltimaDtaCalendario(int empresa, int revenda)
		{
			string sql = "SELECT MAX(DTA_CALENDARIO) FROM GER_CALENDARIO WHERE EMPRESA = :empresa AND REVENDA  = :revenda ";
			
			// SQL MAX yields NULL for a branch with no rows, hence the nullable result; otherwise
			// it is the last date the calendar covers.
			var resultado = DbContext.ExecuteScalar<DateTime?>(sql, new {empresa, revenda});
			return resultado;
		}
		
		public List<DateTime> RetornaTipoDataPeriodo(int empresa, int revenda, DateTime dataInicialContato)
		{
			dataInicialContato = dataInicialContato.Date;
			// The window runs from the given day through 120 days later, both ends included, so it
			// spans up to 121 dates, of which only 'N' rows are returned.
			var dataInicial2 = dataInicialContato.Date.AddDays(120);
				
			string sql = @" Select DTA_CALENDARIO from GER_CALENDARIO
                      where EMPRESA = :empresa
                        and REVENDA = :revenda
                        and TIPO_DA_DATA = 'N'
                        and DTA_CALENDARIO between :dataInicialContato
                        and :dataInicialContato2
                      order by DTA_CALENDARIO ";
			
			var resultado = DbContext.ObterListaScalar<DateTime>(sql, new { empresa,revenda, dataInicialContato, dataInicialContato2 = dataInicial2  });
			return resultado;            
		}
	}
}
