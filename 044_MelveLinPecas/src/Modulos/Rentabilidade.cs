/*
 * Looks up a profitability percentage for an item, department, month, company and dealer. It first
 * fetches the item's economic lot. It then queries the per-lot table when a lot exists, or the
 * general table otherwise. If the per-lot table has no row it falls back to the general table, and
 * if that finds nothing the result is 0.
 */
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using System.Data;
using System.Data.Common;

namespace MelveLin.Pecas.Modulos
{
	public class Rentabilidade
	{
		public double CalculaCustoRentabilidades(int CodItem, int CodDepto, string AnoMes, int Empresa, int Revenda)
		{
			string strLoteEconomico = "";
			long anoMes;
			// Non-numeric text such as "2024-03" becomes the literal NULL in the filters, so
			// ANO_MES = NULL matches no row under standard SQL and the result ends as 0, while
			// "202403" passes through as 202403.
			string strAnoMes = long.TryParse(AnoMes, out anoMes) ? anoMes.ToString() : "NULL";
			double Percentual;
			string strSQL = "select PIE.LOTE_ECONOMICO "
				+ "   from PEC_ITEM_ESTOQUE PIE "
				+ " inner JOIN PEC_ITEM_RELACAO PIR ON (PIE.EMPRESA = PIR.EMPRESA) "
				+ "AND (PIE.ITEM_ESTOQUE = PIR.ITEM_ESTOQUE) "
				+ " where ((PIR.EMPRESA=" + Empresa + ") "
				+ "  and  (PIR.ITEM_PUBLICO=" + CodItem + "))";

			DataTable TmpTable = Conexao.GetInstance().GetData(strSQL).Tables[0];
			// Only the first matching row's lot is used, and a blank lot counts as no lot.
			if (TmpTable.Rows.Count > 0)
				strLoteEconomico = TmpTable.Rows[0]["LOTE_ECONOMICO"].ToString();

			strSQL = " select LOT.PERCENTUAL  ";
			if (strLoteEconomico.Trim() != "")
				strSQL = strSQL + "  from  GER_CUSTO_RENTABILIDADE_LOTE LOT";
			else
				strSQL = strSQL + "  from  GER_CUSTO_RENTABILIDADE LOT";

			strSQL = strSQL + " where  LOT.EMPRESA=" + Empresa +
							  "   and  LOT.REVENDA  =" + Revenda +
							  "   and  LOT.ANO_MES   = " + strAnoMes +
							  "   and  LOT.DEPARTAMENTO  = " + CodDepto;

			if (strLoteEconomico.Trim() != "")
				strSQL = strSQL + "   and  LOT.LOTE_ECONOMICO = '" + strLoteEconomico.Replace("'", "''") + "'";

			TmpTable = Conexao.GetInstance().GetData(strSQL).Tables[0];

			if (TmpTable.Rows.Count > 0)
				Percentual = TmpTable.Rows[0]["PERCENTUAL"].ToString().ToFloat();
			else
				if (strLoteEconomico.Trim() != "")
				{
					strSQL = " select LOT.PERCENTUAL " +
							 "   from  GER_CUSTO_RENTABILIDADE LOT" +
							 " where  LOT.EMPRESA=" + Empresa + "" +
							 "   and  LOT.REVENDA  =" + Revenda + "" +
							 "   and  LOT.ANO_MES   = " + strAnoMes + "" +
							 "   and  LOT.DEPARTAMENTO  = " + CodDepto;

					TmpTable = Conexao.GetInstance().GetData(strSQL).Tables[0];
					if (TmpTable.Rows.Count > 0)
						Percentual = TmpTable.Rows[0]["PERCENTUAL"].ToString().ToFloat();
					else
						Percentual = 0;
				}
				else
					Percentual = 0;

			return Percentual;
		}
	}
}
