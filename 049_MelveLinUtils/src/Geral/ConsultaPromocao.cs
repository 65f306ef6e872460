/*
 * Finds the active promotion price for one stock item. One method builds SQL that joins a
 * promotion header to its item rows and keeps only promotions whose start-to-end window contains a
 * reference moment. The other method runs that SQL through Conexao and then narrows the row by
 * department. The database type from Conexao.BancoDados is passed to CNPUtils.DataHoraPSql, which
 * renders each date bound.
 */
using MelveLin.Utils.CNPComponentes;
using MelveLin.Utils.Model;
using System;

namespace MelveLin.Utils.Geral
{
    public class ConsultaPromocao
    {
        public static string MontaSqlConsultaPromocao(string tipoDB, int empresa, int revenda, int codigoInternoItem, DateTime? dataProcessamento)
        {
            string sql = $"SELECT PP.PROMOCAO Promocao, PP.DEPARTAMENTOS_VALIDADE DepartamentosValidade, PIP.PRECO_PROMOCAO PrecoPromocao\n" +
                         $"FROM PEC_PROMOCAO PP, PEC_ITEM_PROMOCAO PIP\n" +
                         $"WHERE PP.EMPRESA = {empresa} AND PIP.EMPRESA = {empresa} \n" +
                         $"   AND PP.REVENDA = {revenda} AND PIP.REVENDA = {revenda} \n" +
                         $"   AND PP.PROMOCAO = PIP.PROMOCAO\n" +
                         $"   AND PIP.ITEM_ESTOQUE = {codigoInternoItem} " ;

            // The window includes both ends. Without a processing date, each bound takes its own
            // DateTime.Now reading.
            if (dataProcessamento.HasValue)
            {
                sql += $" AND PP.DTA_INICIO <= {CNPUtils.DataHoraPSql(dataProcessamento.Value, tipoDB)} \n" +
                       $"           AND PP.DTA_FIM >= {CNPUtils.DataHoraPSql(dataProcessamento.Value, tipoDB)} ";
            }
            else
            {
                sql += $" AND PP.DTA_INICIO <= {CNPUtils.DataHoraPSql(DateTime.Now, tipoDB)} \n" +
                       $"           AND PP.DTA_FIM >= {CNPUtils.DataHoraPSql(DateTime.Now, tipoDB)} ";
            }
            return sql;
        }

        public static ConsultaPromocaoModel VerificaItemPromocao(int empresa, int revenda, int codigoInternoItem, DateTime? dataProcessamento, int? departamento)
        {
            string sql = MontaSqlConsultaPromocao(Conexao.BancoDados(), empresa, revenda, codigoInternoItem, dataProcessamento);

            var result = Conexao.GetInstance().Obter<ConsultaPromocaoModel>(sql, false);
            // A DepartamentosValidade list limits the row to those departments: for "10, 20" and
            // departamento 20, the trimmed "20" matches and the row is returned, while for
            // departamento 30 the result becomes null. A null list, or no departamento, returns
            // the row unchanged.
            if (departamento != null)
            {
                if (result != null)
                {
                    if (result.DepartamentosValidade != null)
                    {
                        var arrDepartamentos = result.DepartamentosValidade.Split(",");
                        foreach (var depart in arrDepartamentos)
                        {
                            if (depart.Trim() == departamento.ToString())
                                return result;
                        }

                        return null;
                    }
                }
            }
            return result;
        }
    }
}
