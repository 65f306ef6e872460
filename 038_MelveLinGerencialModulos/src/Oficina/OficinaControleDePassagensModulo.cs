/*
 * Builds a workshop pass-count report for a date range. It counts service orders per day, either
 * overall, per consultant or per mechanic, split by kind of service and by workshop section, and
 * then adds distinct vehicle counts. ConsultaOficinaControleDePassagens first reads the user's
 * saved options. It then takes the select list from MontaSQL1 or MontaSQL2, appends shared
 * filters, and folds each returned order into a keyed in-memory DataTable. A second grouped query
 * writes QTD_VEICULO into keys that already exist, rows whose order count ended at zero or below
 * are deleted, and the table is mapped to the model list. The Quebra option chooses the table key,
 * the SQL helper and the shape of both queries, so all three must stay in step.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using MelveLin.DTO.Models.Gerencial;
using MelveLin.DTO.Models.Gerencial.Oficina;
using MelveLin.Geral;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Geral;
using Newtonsoft.Json;
using System.Data.Common;

namespace MelveLin.Gerencial.Modulos.Oficina
{

	/// <summary>
	/// Has no fields; every call builds its own SQL text, DataTable and counters, so one instance
	/// can serve repeated calls.
	/// </summary>
	public class OficinaControleDePassagensModulo
	{
		/// <summary>
		/// Runs two queries through Conexao.GetInstance().GetData and aggregates both into the
		/// Dados table, then returns one model per key that survives. The filter supplies the date
		/// range and the empresa/revenda selection, plus the filial and user whose saved options
		/// are read.
		/// </summary>
		public List<OficinaControleDePassagensModel> ConsultaOficinaControleDePassagens(GerencialConsultaModel filtro)
		{
			//Definindo Variáveis
			string Banco = Conexao.BancoDados();
			// Used only to load the two saved option objects below.
			GerDefault _GerDefault = new GerDefault();
			// In closing-date mode DataIni and DataFim are used as given; in emission-date mode
			// the where clauses shift them.
			DateTime DataIni = filtro.dataInicio;
			DateTime DataFim = filtro.dataFim;
			string EmpRev = filtro.empresaRevenda;
			// True only for an empty string. The empresa/revenda clause is therefore added exactly
			// when EmpRev is non-empty, since both tests read the same value.
			bool EmpRevTodos = (filtro.empresaRevenda == "");
			// Saved options for this filial and user. A null result falls back to a new instance,
			// so the field reads below never dereference null.
			FiltrosOficinaParametros retorno = _GerDefault.ObterDefault<FiltrosOficinaParametros>(filtro.codigoFilial, "ConsultaGerencial/Oficina/Parametros", filtro.codigoUsuario);
			if (retorno == null) { retorno = new FiltrosOficinaParametros(); }
			string sDepartamentos = retorno.departamentos;
			// Reads the same key path a second time into another type, which carries
			// considerarVendasInternas, considerar and quebra.
			FiltrosOficinaControleDePassagens retorno2 = _GerDefault.ObterDefault<FiltrosOficinaControleDePassagens>(filtro.codigoFilial, "ConsultaGerencial/Oficina/Parametros", filtro.codigoUsuario);
			if (retorno2 == null) { retorno2 = new FiltrosOficinaControleDePassagens(); }
			// When false, internal-only orders are kept out of QTD_OS, and items of service type
			// 'I' are kept out of the section counts.
			bool ConsideraVendasInternas = retorno2.considerarVendasInternas;
			// 0 selects the emission date; any other value selects the closing date.
			int Considera = retorno2.considerar;
			// 0 gives one row per day, 1 one row per consultant and day, 2 one row per mechanic
			// and day. No other value gets a key or a query branch.
			int Quebra = retorno2.quebra;
			// Reused: it first holds the order-level query and is overwritten by the vehicle-count
			// query after the first pass.
			string Comando = "";
			string SQCancela = "";
			string SQData = "";
			string DataPassagem = "";
			// Running totals over all keys, raised alongside the per-row columns.
			double QtdOs = 0;
			double QtdExterna = 0;
			double QtdInterna = 0;
			double QtdRevisao = 0;
			double QtdGarantia = 0;
			double Mecanica = 0;
			double Funilaria = 0;
			double Pintura = 0;
			double Servico_Rapido = 0;
			double Revisao_Gratuita = 0;
			double Outros = 0;
			// Codes in the SERVICO_* columns that count an order as having that kind of service.
			// The same values appear literally as (1, 8, 9) in the vehicle queries, so both places
			// must change together.
			int[] ServSerPag = { 1, 8, 9 };
			// Aggregation table. Each row is one key, its int columns are counters, and the
			// consultant or mechanic columns are filled only in their own mode.
			DataTable Dados = new DataTable("PASSAGENS_OFICINA");
			Dados.Columns.Add("DATA", typeof(DateTime));
			Dados.Columns.Add("DATA_TEXTO", typeof(string));
			Dados.Columns.Add("QTD_OS", typeof(int));
			Dados.Columns.Add("QTD_VEICULO", typeof(int));
			Dados.Columns.Add("QTD_EXTERNA", typeof(int));
			Dados.Columns.Add("QTD_REVISAO", typeof(int));
			Dados.Columns.Add("QTD_GARANTIA", typeof(int));
			Dados.Columns.Add("QTD_INTERNA", typeof(int));
			Dados.Columns.Add("QTD_MECANICA", typeof(int));
			Dados.Columns.Add("QTD_FUNILARIA", typeof(int));
			Dados.Columns.Add("QTD_PINTURA", typeof(int));
			Dados.Columns.Add("QTD_SERVICO_RAPIDO", typeof(int));
			Dados.Columns.Add("QTD_REVISAO_GRATUITA", typeof(int));
			Dados.Columns.Add("QTD_OUTROS", typeof(int));
			// Only ever set to an empty string here.
			Dados.Columns.Add("_ORDEMLINHA", typeof(string));
			Dados.Columns.Add("CONSULTOR", typeof(int));
			Dados.Columns.Add("NOME_CONSULTOR", typeof(string));
			Dados.Columns.Add("MECANICO", typeof(int));
			Dados.Columns.Add("NOME_MECANICO", typeof(string));
			// The primary key is the aggregation key that Rows.Find uses in both passes. With
			// Quebra 1, a consultant 12 with two orders on the same day ends as one row with
			// QTD_OS 2. Primary key columns reject DBNull, so every new row must fill them before
			// Rows.Add.
			if (Quebra == 1) { Dados.PrimaryKey = new DataColumn[] { Dados.Columns["CONSULTOR"], Dados.Columns["DATA"] }; }
			if (Quebra == 2) { Dados.PrimaryKey = new DataColumn[] { Dados.Columns["MECANICO"], Dados.Columns["DATA"] }; }
			if (Quebra == 0) { Dados.PrimaryKey = new DataColumn[] { Dados.Columns["DATA"] }; }

			//primeiro faz a contagem das ODS que foram emitidas no dia escolhido
			if (ConsideraVendasInternas) { SQCancela = ""; } else { SQCancela = " and TPS.TIPO_SERVICO_OS <> 'I'"; }
			// DataPassagem is the column selected (always aliased DTA_EMISSAO) and ordered on;
			// SQData is the column the range applies to. They match here, but after the first pass
			// DataPassagem becomes a day-level expression while SQData keeps the raw column.
			if (Considera == 0) { DataPassagem = "OOS.DTA_EMISSAO"; SQData = "OOS.DTA_EMISSAO"; }
			else { DataPassagem = "OOS.DTA_ENCERRAMENTO"; SQData = "OOS.DTA_ENCERRAMENTO"; }
			//Montando SQL
			if (Quebra == 0 || Quebra == 1)
			{
				// MontaSQL1 returns only the select list and from clause. Everything from the
				// where keyword on is appended here, so the helper output must end right after its
				// from list.
				Comando = MontaSQL1(DataPassagem, SQCancela);
				if (Considera == 0)
				{
					// Emission-date mode widens the bounds. With dataInicio 01/03 00:00 and
					// dataFim 05/03 00:00 the range runs from 01/03 00:01 to 05/03 23:59, reaching
					// into the last day, while an order stamped exactly 00:00 on the first day
					// falls outside.
					Comando = Comando + " where " + SQData + " between " + CNPUtils.DataHoraPSql(DataIni.AddMinutes(1), Banco) + " and " + CNPUtils.DataHoraPSql(DataFim.AddHours(23).AddMinutes(59), Banco);
				}
				else
				{
					// Closing-date mode uses the filter bounds unchanged, so their own time parts
					// decide the edges.
					Comando = Comando + " where " + SQData + " between " + CNPUtils.DataHoraPSql(DataIni, Banco) + " and " + CNPUtils.DataHoraPSql(DataFim, Banco);
				}
				// Orders in situation 7 are excluded. Each order joins its attendance by empresa,
				// revenda and contato, and the attendance seller joins FAT_VENDEDOR. Even with
				// Quebra 0, an order therefore appears only when its attendance has a matching
				// seller row.
				Comando = Comando +
					"   and OOS.SITUACAO_OS <> 7" +
					"   and ATE.EMPRESA = OOS.EMPRESA" +
					"   and ATE.REVENDA = OOS.REVENDA" +
					"   and ATE.CONTATO = OOS.CONTATO" +
					"   and ATE.EMPRESA  = FVE.EMPRESA " +
					"   and ATE.REVENDA  = FVE.REVENDA " +
					"   and ATE.VENDEDOR = FVE.VENDEDOR " +
					"";
				if ((EmpRev != "") && (!EmpRevTodos))
				{
					// GeralUtils.SQLEmpresaRevenda builds the condition on the order's EMPRESA and
					// REVENDA columns. The surrounding parentheses keep any or inside it bound to
					// this and.
					Comando = Comando + " and (" + GeralUtils.SQLEmpresaRevenda(EmpRev, "OOS.EMPRESA", "OOS.REVENDA") + ")";
				}
				if ((sDepartamentos != ""))
				{
					// sDepartamentos is inserted exactly as stored, so it must already be a list
					// the database accepts inside in (...).
					Comando = Comando + " and ATE.DEPARTAMENTO in (" + sDepartamentos + ")";
				}
				// Keeps only orders whose category row exists in OFI_CATEGORIA_OS with
				// TIPO_INDUSTRIALIZACAO null.
				Comando = Comando +
					"   and exists (select TIPO_INDUSTRIALIZACAO from OFI_CATEGORIA_OS " +
					"               where EMPRESA = OOS.EMPRESA " +
					"                  and REVENDA = OOS.REVENDA " +
					"                  and CATEGORIA_OS = OOS.CATEGORIA_OS " +
					"                 and TIPO_INDUSTRIALIZACAO is null)";

				if (Quebra == 1)
				{
					// Rows come sorted by seller, then date. The aggregation does not depend on
					// this order, because Rows.Find merges any rows with the same key.
					Comando = Comando + " order by FVE.VENDEDOR, " + DataPassagem;
				}
				else
				{
					Comando = Comando + " order by " + DataPassagem;
				}
			}
			else if (Quebra == 2)
			{
				// MontaSQL2 adds OFI_SERVICO_OS as OSO and OFI_MECANICO as OMC to the from list,
				// so the query yields one row per mechanic who has a service item on the order.
				Comando = MontaSQL2(DataPassagem, SQCancela);
				if (Considera == 0)
				{
					Comando = Comando + " where " + SQData + " between " + CNPUtils.DataHoraPSql(DataIni.AddMinutes(1), Banco) + " and " + CNPUtils.DataHoraPSql(DataFim.AddHours(23).AddMinutes(59), Banco);
				}
				else
				{
					Comando = Comando + " where " + SQData + " between " + CNPUtils.DataHoraPSql(DataIni, Banco) + " and " + CNPUtils.DataHoraPSql(DataFim, Banco);
				}
				// These joins tie each service item to its order and its mechanic. An order with
				// no service item has no mechanic and gets no row in this mode.
				Comando = Comando +
					"   and OOS.SITUACAO_OS <> 7" +
					"   and ATE.EMPRESA = OOS.EMPRESA" +
					"   and ATE.REVENDA = OOS.REVENDA" +
					"   and ATE.CONTATO = OOS.CONTATO" +
					"   and OSO.EMPRESA       = OOS.EMPRESA" +
					"   and OSO.REVENDA       = OOS.REVENDA" +
					"   and OSO.NRO_OS        = OOS.NRO_OS" +
					"   and OMC.EMPRESA       = OSO.EMPRESA" +
					"   and OMC.REVENDA       = OSO.REVENDA" +
					"   and OMC.MECANICO      = OSO.MECANICO " +
					"";
				if ((EmpRev != "") && (!EmpRevTodos))
				{
					Comando = Comando + " and (" + GeralUtils.SQLEmpresaRevenda(EmpRev, "OOS.EMPRESA", "OOS.REVENDA") + ")";
				}
				if ((sDepartamentos != ""))
				{
					Comando = Comando + " and ATE.DEPARTAMENTO in (" + sDepartamentos + ")";
				}
				Comando = Comando +
					"   and exists (select TIPO_INDUSTRIALIZACAO from OFI_CATEGORIA_OS " +
					"               where EMPRESA = OOS.EMPRESA " +
					"                  and REVENDA = OOS.REVENDA " +
					"                  and CATEGORIA_OS = OOS.CATEGORIA_OS " +
					"                 and TIPO_INDUSTRIALIZACAO is null)";
				// The group by must list every non-aggregated column that MontaSQL2 selects. With
				// the section counts wrapped in max, one row remains per date, order and mechanic.
				// An order with three service items by one mechanic becomes one row; one with
				// items by two mechanics becomes two, and counts once for each.
				Comando = Comando + " group by " + DataPassagem + ", OOS.NRO_OS, OMC.MECANICO,  OMC.NOME , " +
									"          OOS.SERVICO_EXTERNO, OOS.SERVICO_INTERNO, " +
									"          OOS.SERVICO_REVISAO, OOS.SERVICO_GARANTIA ";
				// Sorted by mechanic, then date; the keyed lookup below would merge rows in any
				// order.
				Comando = Comando + " order by OMC.MECANICO, " + DataPassagem;
			}

			// First pass: each row is one order, or one order-mechanic pair with Quebra 2. Its key
			// finds or creates a row in Dados, and every counter rises by at most one per order.
			foreach (DataRow Linha in Conexao.GetInstance().GetData(Comando).Tables[0].Rows)
			{
				DataRow DL = null;
				//acho a data na tabela
				if (Quebra == 1) { DL = Dados.Rows.Find(new object[] { Linha["CONSULTOR"].ToString().ToInt(), Linha["DTA_EMISSAO"].ToString().ToDate() }); }
				if (Quebra == 2) { DL = Dados.Rows.Find(new object[] { Linha["MECANICO"].ToString().ToInt(), Linha["DTA_EMISSAO"].ToString().ToDate() }); }
				// With Quebra 0 the date alone is the key, so every order of the day lands in one
				// row whatever its consultant.
				if (Quebra == 0) { DL = Dados.Rows.Find(Linha["DTA_EMISSAO"].ToString().ToDate()); }
				// The found branch adds one to the stored counters, while the else branch sets
				// them to 1 on a new row. Both branches run the same tests and must be changed
				// together.
				if (DL != null)
				{//se achou
					DL["QTD_OS"] = DL["QTD_OS"].ToString().ToInt() + 1;
					QtdOs += 1;
					// A service column counts when its code is in ServSerPag. One order can count
					// in several of external, internal, revision and warranty at once.
					if (ServSerPag.Contains(Linha["SERVICO_EXTERNO"].ToString().ToInt()))
					{
						DL["QTD_EXTERNA"] = DL["QTD_EXTERNA"].ToString().ToInt() + 1;
						QtdExterna += 1;
					}

					// When internal sales are not considered and the order has no external,
					// revision or warranty code in ServSerPag, the QTD_OS increment made above is
					// taken back, while QTD_INTERNA still rises. For example, a row at QTD_OS 3
					// that meets an internal-only order goes 3+1-1 and stays at 3.
					if (ServSerPag.Contains(Linha["SERVICO_INTERNO"].ToString().ToInt()))
					{
						if (!ConsideraVendasInternas)
						{
							if (
								!ServSerPag.Contains(Linha["SERVICO_EXTERNO"].ToString().ToInt()) &&
								!ServSerPag.Contains(Linha["SERVICO_REVISAO"].ToString().ToInt()) &&
								!ServSerPag.Contains(Linha["SERVICO_GARANTIA"].ToString().ToInt())
								)
							{
								DL["QTD_OS"] = DL["QTD_OS"].ToString().ToInt() - 1;
							}
						}
						// Counted even when the QTD_OS increment was taken back, so QTD_INTERNA
						// can exceed the orders reflected in QTD_OS.
						DL["QTD_INTERNA"] = DL["QTD_INTERNA"].ToString().ToInt() + 1;
						QtdInterna += 1;
					}

					// Revision and warranty follow the same rule as external: one per order whose
					// code is in ServSerPag.
					if (ServSerPag.Contains(Linha["SERVICO_REVISAO"].ToString().ToInt()))
					{
						DL["QTD_REVISAO"] = DL["QTD_REVISAO"].ToString().ToInt() + 1;
						QtdRevisao += 1;
					}

					if (ServSerPag.Contains(Linha["SERVICO_GARANTIA"].ToString().ToInt()))
					{
						DL["QTD_GARANTIA"] = DL["QTD_GARANTIA"].ToString().ToInt() + 1;
						QtdGarantia += 1;
					}

					// Section values come from the subquery sums in MontaSQL1 or MontaSQL2, and
					// any positive count marks the order once. An order with four mechanical items
					// adds 1, not 4, to QTD_MECANICA.
					if (Linha["MECANICA"].ToString().ToInt() > 0)
					{
						DL["QTD_MECANICA"] = DL["QTD_MECANICA"].ToString().ToInt() + 1;
						Mecanica += 1;
					}

					if (Linha["FUNILARIA"].ToString().ToInt() > 0)
					{
						DL["QTD_FUNILARIA"] = DL["QTD_FUNILARIA"].ToString().ToInt() + 1;
						Funilaria += 1;
					}

					if (Linha["PINTURA"].ToString().ToInt() > 0)
					{
						DL["QTD_PINTURA"] = DL["QTD_PINTURA"].ToString().ToInt() + 1;
						Pintura += 1;
					}

					if (Linha["SERVICO_RAPIDO"].ToString().ToInt() > 0)
					{
						DL["QTD_SERVICO_RAPIDO"] = DL["QTD_SERVICO_RAPIDO"].ToString().ToInt() + 1;
						Servico_Rapido += 1;
					}

					if (Linha["REVISAO_GRATUITA"].ToString().ToInt() > 0)
					{
						DL["QTD_REVISAO_GRATUITA"] = DL["QTD_REVISAO_GRATUITA"].ToString().ToInt() + 1;
						Revisao_Gratuita += 1;
					}

					if (Linha["OUTROS"].ToString().ToInt() > 0)
					{
						DL["QTD_OUTROS"] = DL["QTD_OUTROS"].ToString().ToInt() + 1;
						Outros += 1;
					}
				}
				else
				{
					// New key: columns not assigned below stay DBNull until a later order for the
					// same key increments them through ToString().ToInt().
					DL = Dados.NewRow();
					DL["_ORDEMLINHA"] = "";
					// DATA belongs to the primary key in every mode, so it must be set before
					// Rows.Add.
					DL["DATA"] = Linha["DTA_EMISSAO"].ToString().ToDate();
					// Display text in day/month/year order, taken from the same parsed value as
					// DATA.
					DL["DATA_TEXTO"] = Linha["DTA_EMISSAO"].ToString().ToDate().ToString("dd/MM/yyyy");
					// Only the columns of the chosen breakdown are filled. CONSULTOR is part of
					// the key with Quebra 1 and MECANICO with Quebra 2, so each must be set in its
					// own mode.
					if (Quebra == 1)
					{
						DL["CONSULTOR"] = Linha["CONSULTOR"].ToString().ToInt();
						DL["NOME_CONSULTOR"] = Linha["NOME_CONSULTOR"].ToString();
					}
					else if (Quebra == 2)
					{
						DL["MECANICO"] = Linha["MECANICO"].ToString().ToInt();
						DL["NOME_MECANICO"] = Linha["NOME_MECANICO"].ToString();
					}
					// Starts at 1 for this order; the internal-only test below may bring it back
					// to 0.
					DL["QTD_OS"] = 1;
					QtdOs += 1;

					if (ServSerPag.Contains(Linha["SERVICO_EXTERNO"].ToString().ToInt()))
					{
						DL["QTD_EXTERNA"] = 1;
						QtdExterna += 1;
					}

					if (ServSerPag.Contains(Linha["SERVICO_INTERNO"].ToString().ToInt()))
					{
						if (!ConsideraVendasInternas)
						{
							if (
								!ServSerPag.Contains(Linha["SERVICO_EXTERNO"].ToString().ToInt()) &&
								!ServSerPag.Contains(Linha["SERVICO_REVISAO"].ToString().ToInt()) &&
								!ServSerPag.Contains(Linha["SERVICO_GARANTIA"].ToString().ToInt())
							)
							{
								// An internal-only first order leaves QTD_OS at 0. If no later
								// order for the key raises it, the deletion step after the second
								// pass removes the row.
								DL["QTD_OS"] = DL["QTD_OS"].ToString().ToInt() - 1;
							}
						}
						DL["QTD_INTERNA"] = 1;
						QtdInterna += 1;
					}

					if (ServSerPag.Contains(Linha["SERVICO_REVISAO"].ToString().ToInt()))
					{
						DL["QTD_REVISAO"] = 1;
						QtdRevisao += 1;
					}

					if (ServSerPag.Contains(Linha["SERVICO_GARANTIA"].ToString().ToInt()))
					{
						DL["QTD_GARANTIA"] = 1;
						QtdGarantia += 1;
					}

					if (Linha["MECANICA"].ToString().ToInt() > 0)
					{
						DL["QTD_MECANICA"] = 1;
						Mecanica += 1;
					}

					if (Linha["FUNILARIA"].ToString().ToInt() > 0)
					{
						DL["QTD_FUNILARIA"] = 1;
						Funilaria += 1;
					}

					if (Linha["PINTURA"].ToString().ToInt() > 0)
					{
						DL["QTD_PINTURA"] = 1;
						Pintura += 1;
					}

					if (Linha["SERVICO_RAPIDO"].ToString().ToInt() > 0)
					{
						DL["QTD_SERVICO_RAPIDO"] = 1;
						Servico_Rapido += 1;
					}

					if (Linha["REVISAO_GRATUITA"].ToString().ToInt() > 0)
					{
						DL["QTD_REVISAO_GRATUITA"] = 1;
						Revisao_Gratuita += 1;
					}

					if (Linha["OUTROS"].ToString().ToInt() > 0)
					{
						DL["QTD_OUTROS"] = 1;
						Outros += 1;
					}
					// Added only after all columns are set. The key cannot already exist, because
					// Find returned null for it.
					Dados.Rows.Add(DL);
				}
			}

			// DataPassagem becomes a day-level expression for the known databases: text in
			// dd/mm/yyyy for ORACLE and for SQLSERVER style 103, and a DATE cast for INTERBASE. It
			// is both selected as DTA_EMISSAO and grouped on, so vehicles are counted per day. For
			// any other Banco value the raw column from the first pass stays.
			if (Considera == 0)
			{
				if (Banco == "ORACLE") { DataPassagem = " TO_CHAR(OOS.DTA_EMISSAO,'DD/MM/YYYY') "; }
				if (Banco == "INTERBASE") { DataPassagem = " CAST(OOS.DTA_EMISSAO AS DATE) "; }
				if (Banco == "SQLSERVER") { DataPassagem = " CONVERT(VARCHAR, OOS.DTA_EMISSAO, 103) "; }
			}
			else
			{
				if (Banco == "ORACLE") { DataPassagem = " TO_CHAR(OOS.DTA_ENCERRAMENTO,'DD/MM/YYYY') "; }
				if (Banco == "INTERBASE") { DataPassagem = " CAST(OOS.DTA_ENCERRAMENTO AS DATE) "; }
				if (Banco == "SQLSERVER") { DataPassagem = " CONVERT(VARCHAR, OOS.DTA_ENCERRAMENTO, 103) "; }
			}

			//agora pegando a quantidade de veículos (placa)
			if (Quebra == 0 || Quebra == 1)
			{//consultor
				// Vende adds the seller to the select list as CONSULTOR, and Vende2 adds the same
				// column to the group by. Both stay empty with Quebra 0, so the count is per day
				// only.
				string Vende = "";
				string Vende2 = "";
				if (Quebra == 1) { Vende = "FVE.VENDEDOR CONSULTOR, "; Vende2 = "FVE.VENDEDOR, "; } else { Vende = ""; Vende2 = ""; }
				// Counts distinct chassis per key, so one vehicle with two orders on the same day
				// counts once: orders 101 and 102 on the same chassis give QTD_OS 2 but
				// QTD_VEICULO 1.
				Comando = "Select " + Vende + DataPassagem + " DTA_EMISSAO, Count(Distinct(ATE.CHASSI)) VEICULOS" +
					"  from OFI_ORDEM_SERVICO OOS, OFI_ATENDIMENTO ATE, FAT_VENDEDOR FVE";
				// Same range rules as the first pass, still applied to the raw column held in
				// SQData.
				if (Considera == 0)
				{
					Comando = Comando + " where " + SQData + " between " + CNPUtils.DataHoraPSql(DataIni.AddMinutes(1), Banco) + " and " + CNPUtils.DataHoraPSql(DataFim.AddHours(23).AddMinutes(59), Banco);
				}
				else
				{
					Comando = Comando + " where " + SQData + " between " + CNPUtils.DataHoraPSql(DataIni, Banco) + " and " + CNPUtils.DataHoraPSql(DataFim, Banco);
				}
				// Same joins and exclusions as the first pass, so both passes see the same set of
				// orders before the service filter below.
				Comando = Comando +
					"   and OOS.SITUACAO_OS <> 7" +
					"   and ATE.EMPRESA = OOS.EMPRESA" +
					"   and ATE.REVENDA = OOS.REVENDA" +
					"   and ATE.CONTATO = OOS.CONTATO" +
					"   and ATE.EMPRESA  = FVE.EMPRESA " +
					"   and ATE.REVENDA  = FVE.REVENDA " +
					"   and ATE.VENDEDOR = FVE.VENDEDOR " +
					"";
				if (EmpRev != "" && !EmpRevTodos) { Comando = Comando + " and (" + GeralUtils.SQLEmpresaRevenda(EmpRev, "OOS.EMPRESA", "OOS.REVENDA") + ")"; }
				if (sDepartamentos != "") { Comando = Comando + " and ATE.DEPARTAMENTO in (" + sDepartamentos + ")"; }
				Comando = Comando +
					"   and exists (select TIPO_INDUSTRIALIZACAO from OFI_CATEGORIA_OS " +
					"               where EMPRESA = OOS.EMPRESA " +
					"                  and REVENDA = OOS.REVENDA " +
					"                  and CATEGORIA_OS = OOS.CATEGORIA_OS " +
							 "                 and TIPO_INDUSTRIALIZACAO is null)";
				// Instead of adjusting counts afterwards, this query filters orders. With internal
				// sales considered, an order qualifies through any of the four service columns;
				// otherwise only through external, warranty or revision. The literal codes mirror
				// ServSerPag.
				if (ConsideraVendasInternas)
				{
					Comando = Comando + " and ( ( OOS.SERVICO_INTERNO  in (1, 8, 9) ) or " +
					   "       ( OOS.SERVICO_EXTERNO  in (1, 8, 9) ) or " +
					   "       ( OOS.SERVICO_GARANTIA in (1, 8, 9) ) or " +
					   "       ( OOS.SERVICO_REVISAO  in (1, 8, 9) ) ) ";
				}
				else
				{
					Comando = Comando + " and ( ( OOS.SERVICO_EXTERNO  in (1, 8, 9) ) or " +
										  "       ( OOS.SERVICO_GARANTIA in (1, 8, 9) ) or " +
										  "       ( OOS.SERVICO_REVISAO  in (1, 8, 9) ) ) ";
				}
				// Vende2 plus the day expression must match the non-aggregated columns of the
				// select list.
				Comando = Comando + " group by " + Vende2 + DataPassagem;
			}
			else if (Quebra == 2)
			{//mecanico
				// Mechanic mode links items and mechanics through OFI_SERVICO_OS as SOS and
				// OFI_MECANICO as MEC, the same link the first pass made through OSO and OMC, so
				// vehicles are counted per mechanic who worked on them.
				Comando = "Select MEC.MECANICO, " + DataPassagem + " DTA_EMISSAO, Count(Distinct(ATE.CHASSI)) VEICULOS" +
					"  from OFI_ORDEM_SERVICO OOS, OFI_ATENDIMENTO ATE, OFI_MECANICO MEC, OFI_SERVICO_OS SOS";
				if (Considera == 0)
				{
					Comando = Comando + " where " + SQData + " between " + CNPUtils.DataHoraPSql(DataIni.AddMinutes(1), Banco) + " and " + CNPUtils.DataHoraPSql(DataFim.AddHours(23).AddMinutes(59), Banco);
				}
				else
				{
					Comando = Comando + " where " + SQData + " between " + CNPUtils.DataHoraPSql(DataIni, Banco) + " and " + CNPUtils.DataHoraPSql(DataFim, Banco);
				}
				// Same order and attendance filters as the first pass, plus the joins that attach
				// each service item's mechanic.
				Comando = Comando +
					"   and OOS.SITUACAO_OS <> 7" +
					"   and ATE.EMPRESA = OOS.EMPRESA" +
					"   and ATE.REVENDA = OOS.REVENDA" +
					"   and ATE.CONTATO = OOS.CONTATO" +
					"   and SOS.EMPRESA       = OOS.EMPRESA" +
					"   and SOS.REVENDA       = OOS.REVENDA" +
					"   and SOS.NRO_OS        = OOS.NRO_OS" +
					"   and MEC.EMPRESA       = SOS.EMPRESA" +
					"   and MEC.REVENDA       = SOS.REVENDA" +
					"   and MEC.MECANICO      = SOS.MECANICO " +
					"";
				if ((EmpRev != "") && (!EmpRevTodos)) { Comando = Comando + " and (" + GeralUtils.SQLEmpresaRevenda(EmpRev, "OOS.EMPRESA", "OOS.REVENDA") + ")"; }
				if ((sDepartamentos != "")) { Comando = Comando + " and ATE.DEPARTAMENTO in (" + sDepartamentos + ")"; }
				Comando = Comando +
					"   and exists (select TIPO_INDUSTRIALIZACAO from OFI_CATEGORIA_OS " +
					"               where EMPRESA = OOS.EMPRESA " +
					"                  and REVENDA = OOS.REVENDA " +
					"                  and CATEGORIA_OS = OOS.CATEGORIA_OS " +
					"                 and TIPO_INDUSTRIALIZACAO is null)";
				// Same qualifying rule as the consultant branch: SERVICO_INTERNO only counts when
				// internal sales are considered.
				if (ConsideraVendasInternas)
				{
					Comando = Comando + " and ( ( OOS.SERVICO_INTERNO  in (1, 8, 9) ) or " +
					   "       ( OOS.SERVICO_EXTERNO  in (1, 8, 9) ) or " +
					   "       ( OOS.SERVICO_GARANTIA in (1, 8, 9) ) or " +
					   "       ( OOS.SERVICO_REVISAO  in (1, 8, 9) ) ) ";
				}
				else
				{
					Comando = Comando + " and ( ( OOS.SERVICO_EXTERNO  in (1, 8, 9) ) or " +
					   "       ( OOS.SERVICO_GARANTIA in (1, 8, 9) ) or " +
					   "       ( OOS.SERVICO_REVISAO  in (1, 8, 9) ) ) ";
				}
				// Groups per mechanic and day, so the result key matches the MECANICO and DATA
				// primary key of Dados.
				Comando = Comando + " group by MEC.MECANICO, " + DataPassagem;
			}

			// Second pass: only writes QTD_VEICULO into rows the first pass created. A key
			// returned here but absent from Dados is ignored, and rows without a match keep
			// QTD_VEICULO unset.
			foreach (DataRow Linha in Conexao.GetInstance().GetData(Comando).Tables[0].Rows)
			{
				DataRow DL = null;
				//acho a data na tabela
				if (Quebra == 1) { DL = Dados.Rows.Find(new object[] { Linha["CONSULTOR"].ToString().ToInt(), Linha["DTA_EMISSAO"].ToString().ToDate() }); }
				if (Quebra == 2) { DL = Dados.Rows.Find(new object[] { Linha["MECANICO"].ToString().ToInt(), Linha["DTA_EMISSAO"].ToString().ToDate() }); }
				if (Quebra == 0) { DL = Dados.Rows.Find(Linha["DTA_EMISSAO"].ToString().ToDate()); }

				// Assigns rather than adds, since the query already returns one total per key.
				if (DL != null)
					DL["QTD_VEICULO"] = Linha["VEICULOS"].ToString().ToInt();
			}

			// Rows whose QTD_OS ended at 0 or below are marked deleted, such as keys holding only
			// internal-only orders when internal sales are not considered. Their other counters go
			// with them.
			DataRow[] Deletar = Dados.Select("QTD_OS <= 0");
			foreach (DataRow DD in Deletar) { DD.Delete(); }

			// DataTableMapper turns the table into OficinaControleDePassagensModel objects.
			var ListObj = new DataTableMapper<OficinaControleDePassagensModel>().DataTableToClass(Dados);

			return ListObj;
		}


		/// <summary>
		/// Returns the select list and from clause of the order-level query for Quebra 0 and 1: the
		/// chosen date as DTA_EMISSAO, the order number, the consultant from FAT_VENDEDOR and the
		/// four service code columns, plus six section columns. Each section column adds service
		/// items from OFI_SERVICO_OS to part items from OFI_PECA_OS whose mechanic's section has
		/// the given IDENTIFICACAO letter. For example, 2 service items and 1 part item in section
		/// 'M' give MECANICA 3.
		/// </summary>
		private string MontaSQL1(string DataPassagem, string Comando)
		{
			// The parameter named Comando carries the SQCancela text and follows the service-type
			// join in all twelve subqueries. The subqueries correlate only on OOS columns, so each
			// section count covers the whole order. No where clause is returned; the caller
			// appends it together with the OOS, ATE and FVE joins.
			return
					"Select " + DataPassagem + " DTA_EMISSAO " +
					", OOS.NRO_OS, FVE.VENDEDOR CONSULTOR, " +
					" FVE.NOME NOME_CONSULTOR, " +
					"      OOS.SERVICO_EXTERNO, OOS.SERVICO_INTERNO, OOS.SERVICO_REVISAO, OOS.SERVICO_GARANTIA, " +
					"       ((SELECT count(SEC.IDENTIFICACAO) " +
					"        from OFI_SERVICO_OS SOS, " +
					"             OFI_MECANICO MEC, " +
					"             OFI_SECAO SEC, " +
					"             OFI_TIPO_SERVICO TPS " +
					"        where SOS.EMPRESA       = OOS.EMPRESA " +
					"           and SOS.REVENDA       = OOS.REVENDA " +
					"           and SOS.NRO_OS        = OOS.NRO_OS " +
					"           and MEC.EMPRESA       = SOS.EMPRESA " +
					"           and MEC.REVENDA       = SOS.REVENDA " +
					"           and MEC.MECANICO      = SOS.MECANICO " +
					"           and TPS.EMPRESA       = SOS.EMPRESA " +
					"           and TPS.REVENDA       = SOS.REVENDA " +
					"           and TPS.TIPO_SERVICO  = SOS.TIPO_SERVICO" + Comando +
					"           and SEC.EMPRESA       = MEC.EMPRESA " +
					"           and SEC.REVENDA       = MEC.REVENDA " +
					"           and SEC.SECAO_OFICINA = MEC.SECAO_OFICINA " +
					"           and SEC.IDENTIFICACAO = 'M') + " +
					"        (SELECT count(SEC.IDENTIFICACAO) " +
					"        from OFI_PECA_OS SOS, " +
					"             OFI_MECANICO MEC, " +
					"             OFI_SECAO SEC, " +
					"             OFI_TIPO_SERVICO TPS " +
					"        where SOS.EMPRESA       = OOS.EMPRESA " +
					"           and SOS.REVENDA       = OOS.REVENDA " +
					"           and SOS.NRO_OS        = OOS.NRO_OS " +
					"           and MEC.EMPRESA       = SOS.EMPRESA " +
					"           and MEC.REVENDA       = SOS.REVENDA " +
					"           and MEC.MECANICO      = SOS.MECANICO " +
					"           and TPS.EMPRESA       = SOS.EMPRESA " +
					"           and TPS.REVENDA       = SOS.REVENDA " +
					"           and TPS.TIPO_SERVICO  = SOS.TIPO_SERVICO" + Comando +
					"           and SEC.EMPRESA       = MEC.EMPRESA " +
					"           and SEC.REVENDA       = MEC.REVENDA " +
					"           and SEC.SECAO_OFICINA = MEC.SECAO_OFICINA " +
					"           and SEC.IDENTIFICACAO = 'M')) MECANICA, " +
					"       ((SELECT count(SEC.IDENTIFICACAO) " +
					"         from OFI_SERVICO_OS SOS, " +
					"              OFI_MECANICO MEC, " +
					"              OFI_SECAO SEC, " +
					"              OFI_TIPO_SERVICO TPS " +
					"         where SOS.EMPRESA       = OOS.EMPRESA " +
					"           and SOS.REVENDA       = OOS.REVENDA " +
					"           and SOS.NRO_OS        = OOS.NRO_OS " +
					"           and MEC.EMPRESA       = SOS.EMPRESA " +
					"           and MEC.REVENDA       = SOS.REVENDA " +
					"           and MEC.MECANICO      = SOS.MECANICO " +
					"           and TPS.EMPRESA       = SOS.EMPRESA " +
					"           and TPS.REVENDA       = SOS.REVENDA " +
					"           and TPS.TIPO_SERVICO  = SOS.TIPO_SERVICO" + Comando +
					"           and SEC.EMPRESA       = MEC.EMPRESA " +
					"           and SEC.REVENDA       = MEC.REVENDA " +
					"           and SEC.SECAO_OFICINA = MEC.SECAO_OFICINA " +
					"           and SEC.IDENTIFICACAO = 'F') + " +
					"          (SELECT count(SEC.IDENTIFICACAO) " +
					"          from OFI_PECA_OS SOS, " +
					"               OFI_MECANICO MEC, " +
					"               OFI_SECAO SEC, " +
					"               OFI_TIPO_SERVICO TPS " +
					"          where SOS.EMPRESA       = OOS.EMPRESA " +
					"           and SOS.REVENDA       = OOS.REVENDA " +
					"           and SOS.NRO_OS        = OOS.NRO_OS " +
					"           and MEC.EMPRESA       = SOS.EMPRESA " +
					"           and MEC.REVENDA       = SOS.REVENDA " +
					"           and MEC.MECANICO      = SOS.MECANICO " +
					"           and TPS.EMPRESA       = SOS.EMPRESA " +
					"           and TPS.REVENDA       = SOS.REVENDA " +
					"           and TPS.TIPO_SERVICO  = SOS.TIPO_SERVICO" + Comando +
					"           and SEC.EMPRESA       = MEC.EMPRESA " +
					"           and SEC.REVENDA       = MEC.REVENDA " +
					"           and SEC.SECAO_OFICINA = MEC.SECAO_OFICINA " +
					"           and SEC.IDENTIFICACAO = 'F')) FUNILARIA, " +
					"       ((SELECT count(SEC.IDENTIFICACAO) " +
					"         from OFI_SERVICO_OS SOS, " +
					"              OFI_MECANICO MEC, " +
					"              OFI_SECAO SEC, " +
					"              OFI_TIPO_SERVICO TPS " +
					"         where SOS.EMPRESA       = OOS.EMPRESA " +
					"           and SOS.REVENDA       = OOS.REVENDA " +
					"           and SOS.NRO_OS        = OOS.NRO_OS " +
					"           and MEC.EMPRESA       = SOS.EMPRESA " +
					"           and MEC.REVENDA       = SOS.REVENDA " +
					"           and MEC.MECANICO      = SOS.MECANICO " +
					"           and TPS.EMPRESA       = SOS.EMPRESA " +
					"           and TPS.REVENDA       = SOS.REVENDA " +
					"           and TPS.TIPO_SERVICO  = SOS.TIPO_SERVICO" + Comando +
					"           and SEC.EMPRESA       = MEC.EMPRESA " +
					"           and SEC.REVENDA       = MEC.REVENDA " +
					"           and SEC.SECAO_OFICINA = MEC.SECAO_OFICINA " +
					"           and SEC.IDENTIFICACAO = 'P') + " +
					"         (SELECT count(SEC.IDENTIFICACAO) " +
					"         from OFI_PECA_OS SOS, " +
					"              OFI_MECANICO MEC, " +
					"              OFI_SECAO SEC, " +
					"              OFI_TIPO_SERVICO TPS " +
					"         where SOS.EMPRESA       = OOS.EMPRESA " +
					"           and SOS.REVENDA       = OOS.REVENDA " +
					"           and SOS.NRO_OS        = OOS.NRO_OS " +
					"           and MEC.EMPRESA       = SOS.EMPRESA " +
					"           and MEC.REVENDA       = SOS.REVENDA " +
					"           and MEC.MECANICO      = SOS.MECANICO " +
					"           and TPS.EMPRESA       = SOS.EMPRESA " +
					"           and TPS.REVENDA       = SOS.REVENDA " +
					"           and TPS.TIPO_SERVICO  = SOS.TIPO_SERVICO" + Comando +
					"           and SEC.EMPRESA       = MEC.EMPRESA " +
					"           and SEC.REVENDA       = MEC.REVENDA " +
					"           and SEC.SECAO_OFICINA = MEC.SECAO_OFICINA " +
					"           and SEC.IDENTIFICACAO = 'P')) PINTURA, " +
					"       ((SELECT count(SEC.IDENTIFICACAO) " +
					"         from OFI_SERVICO_OS SOS, " +
					"              OFI_MECANICO MEC, " +
					"              OFI_SECAO SEC, " +
					"              OFI_TIPO_SERVICO TPS " +
					"         where SOS.EMPRESA       = OOS.EMPRESA " +
					"           and SOS.REVENDA       = OOS.REVENDA " +
					"           and SOS.NRO_OS        = OOS.NRO_OS " +
					"           and MEC.EMPRESA       = SOS.EMPRESA " +
					"           and MEC.REVENDA       = SOS.REVENDA " +
					"           and MEC.MECANICO      = SOS.MECANICO " +
					"           and TPS.EMPRESA       = SOS.EMPRESA " +
					"           and TPS.REVENDA       = SOS.REVENDA " +
					"           and TPS.TIPO_SERVICO  = SOS.TIPO_SERVICO" + Comando +
					"           and SEC.EMPRESA       = MEC.EMPRESA " +
					"           and SEC.REVENDA       = MEC.REVENDA " +
					"           and SEC.SECAO_OFICINA = MEC.SECAO_OFICINA " +
					"           and SEC.IDENTIFICACAO = 'R') + " +
					"         (SELECT count(SEC.IDENTIFICACAO) " +
					"         from OFI_PECA_OS SOS, " +
					"              OFI_MECANICO MEC, " +
					"              OFI_SECAO SEC, " +
					"              OFI_TIPO_SERVICO TPS " +
					"         where SOS.EMPRESA       = OOS.EMPRESA " +
					"           and SOS.REVENDA       = OOS.REVENDA " +
					"           and SOS.NRO_OS        = OOS.NRO_OS " +
					"           and MEC.EMPRESA       = SOS.EMPRESA " +
					"           and MEC.REVENDA       = SOS.REVENDA " +
					"           and MEC.MECANICO      = SOS.MECANICO " +
					"           and TPS.EMPRESA       = SOS.EMPRESA " +
					"           and TPS.REVENDA       = SOS.REVENDA " +
					"           and TPS.TIPO_SERVICO  = SOS.TIPO_SERVICO" + Comando +
					"           and SEC.EMPRESA       = MEC.EMPRESA " +
					"           and SEC.REVENDA       = MEC.REVENDA " +
					"           and SEC.SECAO_OFICINA = MEC.SECAO_OFICINA " +
					"           and SEC.IDENTIFICACAO = 'R')) SERVICO_RAPIDO, " +
					"       ((SELECT count(SEC.IDENTIFICACAO) " +
					"         from OFI_SERVICO_OS SOS, " +
					"              OFI_MECANICO MEC, " +
					"              OFI_SECAO SEC, " +
					"              OFI_TIPO_SERVICO TPS " +
					"         where SOS.EMPRESA       = OOS.EMPRESA " +
					"           and SOS.REVENDA       = OOS.REVENDA " +
					"           and SOS.NRO_OS        = OOS.NRO_OS " +
					"           and MEC.EMPRESA       = SOS.EMPRESA " +
					"           and MEC.REVENDA       = SOS.REVENDA " +
					"           and MEC.MECANICO      = SOS.MECANICO " +
					"           and TPS.EMPRESA       = SOS.EMPRESA " +
					"           and TPS.REVENDA       = SOS.REVENDA " +
					"           and TPS.TIPO_SERVICO  = SOS.TIPO_SERVICO" + Comando +
					"           and SEC.EMPRESA       = MEC.EMPRESA " +
					"           and SEC.REVENDA       = MEC.REVENDA " +
					"           and SEC.SECAO_OFICINA = MEC.SECAO_OFICINA " +
					"           and SEC.IDENTIFICACAO = 'G') + " +
					"         (SELECT count(SEC.IDENTIFICACAO) " +
					"         from OFI_PECA_OS SOS, " +
					"              OFI_MECANICO MEC, " +
					"              OFI_SECAO SEC, " +
					"              OFI_TIPO_SERVICO TPS " +
					"         where SOS.EMPRESA       = OOS.EMPRESA " +
					"           and SOS.REVENDA       = OOS.REVENDA " +
					"           and SOS.NRO_OS        = OOS.NRO_OS " +
					"           and MEC.EMPRESA       = SOS.EMPRESA " +
					"           and MEC.REVENDA       = SOS.REVENDA " +
					"           and MEC.MECANICO      = SOS.MECANICO " +
					"           and TPS.EMPRESA       = SOS.EMPRESA " +
					"           and TPS.REVENDA       = SOS.REVENDA " +
					"           and TPS.TIPO_SERVICO  = SOS.TIPO_SERVICO" + Comando +
					"           and SEC.EMPRESA       = MEC.EMPRESA " +
					"           and SEC.REVENDA       = MEC.REVENDA " +
					"           and SEC.SECAO_OFICINA = MEC.SECAO_OFICINA " +
					"           and SEC.IDENTIFICACAO = 'G')) REVISAO_GRATUITA, " +
					"       ((SELECT count(SEC.IDENTIFICACAO) " +
					"        from OFI_SERVICO_OS SOS, " +
					"             OFI_MECANICO MEC, " +
					"             OFI_SECAO SEC, " +
					"             OFI_TIPO_SERVICO TPS " +
					"        where SOS.EMPRESA       = OOS.EMPRESA " +
					"           and SOS.REVENDA       = OOS.REVENDA " +
					"           and SOS.NRO_OS        = OOS.NRO_OS " +
					"           and MEC.EMPRESA       = SOS.EMPRESA " +
					"           and MEC.REVENDA       = SOS.REVENDA " +
					"           and MEC.MECANICO      = SOS.MECANICO " +
					"           and TPS.EMPRESA       = SOS.EMPRESA " +
					"           and TPS.REVENDA       = SOS.REVENDA " +
					"           and TPS.TIPO_SERVICO  = SOS.TIPO_SERVICO" + Comando +
					"           and SEC.EMPRESA       = MEC.EMPRESA " +
					"           and SEC.REVENDA       = MEC.REVENDA " +
					"           and SEC.SECAO_OFICINA = MEC.SECAO_OFICINA " +
					"           and SEC.IDENTIFICACAO = 'O') + " +
					"         (SELECT count(SEC.IDENTIFICACAO) " +
					"          from OFI_PECA_OS SOS, " +
					"               OFI_MECANICO MEC, " +
					"               OFI_SECAO SEC, " +
					"               OFI_TIPO_SERVICO TPS " +
					"         where SOS.EMPRESA       = OOS.EMPRESA " +
					"           and SOS.REVENDA       = OOS.REVENDA " +
					"           and SOS.NRO_OS        = OOS.NRO_OS " +
					"           and MEC.EMPRESA       = SOS.EMPRESA " +
					"           and MEC.REVENDA       = SOS.REVENDA " +
					"           and MEC.MECANICO      = SOS.MECANICO " +
					"           and TPS.EMPRESA       = SOS.EMPRESA " +
					"           and TPS.REVENDA       = SOS.REVENDA " +
					"           and TPS.TIPO_SERVICO  = SOS.TIPO_SERVICO" + Comando +
					"           and SEC.EMPRESA       = MEC.EMPRESA " +
					"           and SEC.REVENDA       = MEC.REVENDA " +
					"           and SEC.SECAO_OFICINA = MEC.SECAO_OFICINA " +
					"           and SEC.IDENTIFICACAO = 'O')) OUTROS " +
					"  from OFI_ORDEM_SERVICO OOS, " +
					"       OFI_ATENDIMENTO ATE, " +
					"       FAT_VENDEDOR FVE " +
					"";
		}

		/// <summary>
		/// Same per-order section counts as MontaSQL1, but for the mechanic breakdown. It selects
		/// OMC.MECANICO and OMC.NOME instead of the consultant and adds OFI_SERVICO_OS OSO and
		/// OFI_MECANICO OMC to the from list. The caller groups the result, so each section sum is
		/// wrapped in max, and the caller's group by must match the non-aggregated columns here.
		/// </summary>
		private string MontaSQL2(string DataPassagem, string Comando)
		{
			// The subqueries correlate only on OOS columns, so every joined row of one order
			// carries the same value and max returns it unchanged. An order split between two
			// mechanics therefore shows the same section flags in both mechanics' rows.
			return
				"Select " + DataPassagem + " DTA_EMISSAO " +
					", OOS.NRO_OS, OMC.MECANICO,  OMC.NOME NOME_MECANICO, " +
					"      OOS.SERVICO_EXTERNO, OOS.SERVICO_INTERNO, OOS.SERVICO_REVISAO, OOS.SERVICO_GARANTIA, " +
					"   max(((SELECT count(SEC.IDENTIFICACAO) " +
					"        from OFI_SERVICO_OS SOS, " +
					"             OFI_MECANICO MEC, " +
					"             OFI_SECAO SEC, " +
					"              OFI_TIPO_SERVICO TPS " +
					"        where SOS.EMPRESA       = OOS.EMPRESA " +
					"           and SOS.REVENDA       = OOS.REVENDA " +
					"           and SOS.NRO_OS        = OOS.NRO_OS " +
					"           and MEC.EMPRESA       = SOS.EMPRESA " +
					"           and MEC.REVENDA       = SOS.REVENDA " +
					"           and MEC.MECANICO      = SOS.MECANICO " +
					"           and TPS.EMPRESA       = SOS.EMPRESA " +
					"           and TPS.REVENDA       = SOS.REVENDA " +
					"           and TPS.TIPO_SERVICO  = SOS.TIPO_SERVICO" + Comando +
					"           and SEC.EMPRESA       = MEC.EMPRESA " +
					"           and SEC.REVENDA       = MEC.REVENDA " +
					"           and SEC.SECAO_OFICINA = MEC.SECAO_OFICINA " +
					"           and SEC.IDENTIFICACAO = 'M') + " +
					"       (SELECT count(SEC.IDENTIFICACAO) " +
					"        from OFI_PECA_OS SOS, " +
					"             OFI_MECANICO MEC, " +
					"             OFI_SECAO SEC, " +
					"              OFI_TIPO_SERVICO TPS " +
					"        where SOS.EMPRESA       = OOS.EMPRESA " +
					"           and SOS.REVENDA       = OOS.REVENDA " +
					"           and SOS.NRO_OS        = OOS.NRO_OS " +
					"           and MEC.EMPRESA       = SOS.EMPRESA " +
					"           and MEC.REVENDA       = SOS.REVENDA " +
					"           and MEC.MECANICO      = SOS.MECANICO " +
					"           and TPS.EMPRESA       = SOS.EMPRESA " +
					"           and TPS.REVENDA       = SOS.REVENDA " +
					"           and TPS.TIPO_SERVICO  = SOS.TIPO_SERVICO" + Comando +
					"           and SEC.EMPRESA       = MEC.EMPRESA " +
					"           and SEC.REVENDA       = MEC.REVENDA " +
					"           and SEC.SECAO_OFICINA = MEC.SECAO_OFICINA " +
					"           and SEC.IDENTIFICACAO = 'M'))) MECANICA, " +
					"   max(((SELECT count(SEC.IDENTIFICACAO) " +
					"         from OFI_SERVICO_OS SOS, " +
					"              OFI_MECANICO MEC, " +
					"              OFI_SECAO SEC, " +
					"               OFI_TIPO_SERVICO TPS " +
					"         where SOS.EMPRESA       = OOS.EMPRESA " +
					"           and SOS.REVENDA       = OOS.REVENDA " +
					"           and SOS.NRO_OS        = OOS.NRO_OS " +
					"           and MEC.EMPRESA       = SOS.EMPRESA " +
					"           and MEC.REVENDA       = SOS.REVENDA " +
					"           and MEC.MECANICO      = SOS.MECANICO " +
					"           and TPS.EMPRESA       = SOS.EMPRESA " +
					"           and TPS.REVENDA       = SOS.REVENDA " +
					"           and TPS.TIPO_SERVICO  = SOS.TIPO_SERVICO" + Comando +
					"           and SEC.EMPRESA       = MEC.EMPRESA " +
					"           and SEC.REVENDA       = MEC.REVENDA " +
					"           and SEC.SECAO_OFICINA = MEC.SECAO_OFICINA " +
					"           and SEC.IDENTIFICACAO = 'F') + " +
					"          (SELECT count(SEC.IDENTIFICACAO) " +
					"          from OFI_PECA_OS SOS, " +
					"               OFI_MECANICO MEC, " +
					"               OFI_SECAO SEC, " +
					"               OFI_TIPO_SERVICO TPS " +
					"          where SOS.EMPRESA       = OOS.EMPRESA " +
					"           and SOS.REVENDA       = OOS.REVENDA " +
					"           and SOS.NRO_OS        = OOS.NRO_OS " +
					"           and MEC.EMPRESA       = SOS.EMPRESA " +
					"           and MEC.REVENDA       = SOS.REVENDA " +
					"           and MEC.MECANICO      = SOS.MECANICO " +
					"           and TPS.EMPRESA       = SOS.EMPRESA " +
					"           and TPS.REVENDA       = SOS.REVENDA " +
					"           and TPS.TIPO_SERVICO  = SOS.TIPO_SERVICO" + Comando +
					"           and SEC.EMPRESA       = MEC.EMPRESA " +
					"           and SEC.REVENDA       = MEC.REVENDA " +
					"           and SEC.SECAO_OFICINA = MEC.SECAO_OFICINA " +
					"           and SEC.IDENTIFICACAO = 'F'))) FUNILARIA, " +
					"   max(((SELECT count(SEC.IDENTIFICACAO) " +
					"         from OFI_SERVICO_OS SOS, " +
					"              OFI_MECANICO MEC, " +
					"              OFI_SECAO SEC, " +
					"              OFI_TIPO_SERVICO TPS " +
					"         where SOS.EMPRESA       = OOS.EMPRESA " +
					"           and SOS.REVENDA       = OOS.REVENDA " +
					"           and SOS.NRO_OS        = OOS.NRO_OS " +
					"           and MEC.EMPRESA       = SOS.EMPRESA " +
					"           and MEC.REVENDA       = SOS.REVENDA " +
					"           and MEC.MECANICO      = SOS.MECANICO " +
					"           and TPS.EMPRESA       = SOS.EMPRESA " +
					"           and TPS.REVENDA       = SOS.REVENDA " +
					"           and TPS.TIPO_SERVICO  = SOS.TIPO_SERVICO" + Comando +
					"           and SEC.EMPRESA       = MEC.EMPRESA " +
					"           and SEC.REVENDA       = MEC.REVENDA " +
					"           and SEC.SECAO_OFICINA = MEC.SECAO_OFICINA " +
					"           and SEC.IDENTIFICACAO = 'P') + " +
					"          (SELECT count(SEC.IDENTIFICACAO) " +
					"          from OFI_PECA_OS SOS, " +
					"               OFI_MECANICO MEC, " +
					"               OFI_SECAO SEC, " +
					"               OFI_TIPO_SERVICO TPS " +
					"          where SOS.EMPRESA       = OOS.EMPRESA " +
					"           and SOS.REVENDA       = OOS.REVENDA " +
					"           and SOS.NRO_OS        = OOS.NRO_OS " +
					"           and MEC.EMPRESA       = SOS.EMPRESA " +
					"           and MEC.REVENDA       = SOS.REVENDA " +
					"           and MEC.MECANICO      = SOS.MECANICO " +
					"           and TPS.EMPRESA       = SOS.EMPRESA " +
					"           and TPS.REVENDA       = SOS.REVENDA " +
					"           and TPS.TIPO_SERVICO  = SOS.TIPO_SERVICO" + Comando +
					"           and SEC.EMPRESA       = MEC.EMPRESA " +
					"           and SEC.REVENDA       = MEC.REVENDA " +
					"           and SEC.SECAO_OFICINA = MEC.SECAO_OFICINA " +
					"           and SEC.IDENTIFICACAO = 'P'))) PINTURA, " +
					"   max(((SELECT count(SEC.IDENTIFICACAO) " +
					"         from OFI_SERVICO_OS SOS, " +
					"              OFI_MECANICO MEC, " +
					"              OFI_SECAO SEC, " +
					"              OFI_TIPO_SERVICO TPS " +
					"         where SOS.EMPRESA       = OOS.EMPRESA " +
					"           and SOS.REVENDA       = OOS.REVENDA " +
					"           and SOS.NRO_OS        = OOS.NRO_OS " +
					"           and MEC.EMPRESA       = SOS.EMPRESA " +
					"           and MEC.REVENDA       = SOS.REVENDA " +
					"           and MEC.MECANICO      = SOS.MECANICO " +
					"           and TPS.EMPRESA       = SOS.EMPRESA " +
					"           and TPS.REVENDA       = SOS.REVENDA " +
					"           and TPS.TIPO_SERVICO  = SOS.TIPO_SERVICO" + Comando +
					"           and SEC.EMPRESA       = MEC.EMPRESA " +
					"           and SEC.REVENDA       = MEC.REVENDA " +
					"           and SEC.SECAO_OFICINA = MEC.SECAO_OFICINA " +
					"           and SEC.IDENTIFICACAO = 'R') + " +
					"          (SELECT count(SEC.IDENTIFICACAO) " +
					"          from OFI_PECA_OS SOS, " +
					"               OFI_MECANICO MEC, " +
					"               OFI_SECAO SEC, " +
					"               OFI_TIPO_SERVICO TPS " +
					"          where SOS.EMPRESA       = OOS.EMPRESA " +
					"           and SOS.REVENDA       = OOS.REVENDA " +
					"           and SOS.NRO_OS        = OOS.NRO_OS " +
					"           and MEC.EMPRESA       = SOS.EMPRESA " +
					"           and MEC.REVENDA       = SOS.REVENDA " +
					"           and MEC.MECANICO      = SOS.MECANICO " +
					"           and TPS.EMPRESA       = SOS.EMPRESA " +
					"           and TPS.REVENDA       = SOS.REVENDA " +
					"           and TPS.TIPO_SERVICO  = SOS.TIPO_SERVICO" + Comando +
					"           and SEC.EMPRESA       = MEC.EMPRESA " +
					"           and SEC.REVENDA       = MEC.REVENDA " +
					"           and SEC.SECAO_OFICINA = MEC.SECAO_OFICINA " +
					"           and SEC.IDENTIFICACAO = 'R'))) SERVICO_RAPIDO,  " +
					"  max(((SELECT count(SEC.IDENTIFICACAO) " +
					"          from OFI_SERVICO_OS SOS, " +
					"               OFI_MECANICO MEC, " +
					"               OFI_SECAO SEC, " +
					"                  OFI_TIPO_SERVICO TPS " +
					"         where SOS.EMPRESA       = OOS.EMPRESA " +
					"           and SOS.REVENDA       = OOS.REVENDA " +
					"           and SOS.NRO_OS        = OOS.NRO_OS " +
					"           and MEC.EMPRESA       = SOS.EMPRESA " +
					"           and MEC.REVENDA       = SOS.REVENDA " +
					"           and MEC.MECANICO      = SOS.MECANICO " +
					"           and TPS.EMPRESA       = SOS.EMPRESA " +
					"           and TPS.REVENDA       = SOS.REVENDA " +
					"           and TPS.TIPO_SERVICO  = SOS.TIPO_SERVICO" + Comando +
					"           and SEC.EMPRESA       = MEC.EMPRESA " +
					"           and SEC.REVENDA       = MEC.REVENDA " +
					"           and SEC.SECAO_OFICINA = MEC.SECAO_OFICINA " +
					"           and SEC.IDENTIFICACAO = 'G') + " +
					"           (SELECT count(SEC.IDENTIFICACAO) " +
					"          from OFI_PECA_OS SOS, " +
					"               OFI_MECANICO MEC, " +
					"               OFI_SECAO SEC, " +
					"                  OFI_TIPO_SERVICO TPS " +
					"         where SOS.EMPRESA       = OOS.EMPRESA " +
					"           and SOS.REVENDA       = OOS.REVENDA " +
					"           and SOS.NRO_OS        = OOS.NRO_OS " +
					"           and MEC.EMPRESA       = SOS.EMPRESA " +
					"           and MEC.REVENDA       = SOS.REVENDA " +
					"           and MEC.MECANICO      = SOS.MECANICO " +
					"           and TPS.EMPRESA       = SOS.EMPRESA " +
					"           and TPS.REVENDA       = SOS.REVENDA " +
					"           and TPS.TIPO_SERVICO  = SOS.TIPO_SERVICO" + Comando +
					"           and SEC.EMPRESA       = MEC.EMPRESA " +
					"           and SEC.REVENDA       = MEC.REVENDA " +
					"           and SEC.SECAO_OFICINA = MEC.SECAO_OFICINA " +
					"           and SEC.IDENTIFICACAO = 'G'))) REVISAO_GRATUITA,  " +
					"  max(((SELECT count(SEC.IDENTIFICACAO) " +
					"           from OFI_SERVICO_OS SOS, " +
					"                OFI_MECANICO MEC, " +
					"                OFI_SECAO SEC, " +
					"                  OFI_TIPO_SERVICO TPS " +
					"         where SOS.EMPRESA       = OOS.EMPRESA " +
					"           and SOS.REVENDA       = OOS.REVENDA " +
					"           and SOS.NRO_OS        = OOS.NRO_OS " +
					"           and MEC.EMPRESA       = SOS.EMPRESA " +
					"           and MEC.REVENDA       = SOS.REVENDA " +
					"           and MEC.MECANICO      = SOS.MECANICO " +
					"           and TPS.EMPRESA       = SOS.EMPRESA " +
					"           and TPS.REVENDA       = SOS.REVENDA " +
					"           and TPS.TIPO_SERVICO  = SOS.TIPO_SERVICO" + Comando +
					"           and SEC.EMPRESA       = MEC.EMPRESA " +
					"           and SEC.REVENDA       = MEC.REVENDA " +
					"           and SEC.SECAO_OFICINA = MEC.SECAO_OFICINA " +
					"           and SEC.IDENTIFICACAO = 'O') + " +
					"           (SELECT count(SEC.IDENTIFICACAO) " +
					"           from OFI_PECA_OS SOS, " +
					"                OFI_MECANICO MEC, " +
					"                OFI_SECAO SEC, " +
					"                  OFI_TIPO_SERVICO TPS " +
					"         where SOS.EMPRESA       = OOS.EMPRESA " +
					"           and SOS.REVENDA       = OOS.REVENDA " +
					"           and SOS.NRO_OS        = OOS.NRO_OS " +
					"           and MEC.EMPRESA       = SOS.EMPRESA " +
					"           and MEC.REVENDA       = SOS.REVENDA " +
					"           and MEC.MECANICO      = SOS.MECANICO " +
					"           and TPS.EMPRESA       = SOS.EMPRESA " +
					"           and TPS.REVENDA       = SOS.REVENDA " +
					"           and TPS.TIPO_SERVICO  = SOS.TIPO_SERVICO" + Comando +
					"           and SEC.EMPRESA       = MEC.EMPRESA " +
					"           and SEC.REVENDA       = MEC.REVENDA " +
					"           and SEC.SECAO_OFICINA = MEC.SECAO_OFICINA " +
					"           and SEC.IDENTIFICACAO = 'O')))OUTROS " +
					"  from OFI_ORDEM_SERVICO OOS, OFI_ATENDIMENTO ATE, " +
					"       OFI_SERVICO_OS OSO, OFI_MECANICO OMC " +
					"";
		}
	}
}
