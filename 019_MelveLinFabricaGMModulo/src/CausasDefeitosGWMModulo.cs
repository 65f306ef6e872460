/*
 * Reads and writes defect codes and descriptions in GMC_GWM_DEFEITO through the shared Conexao
 * instance. Listing and the existence check reuse one SELECT text. Filters append a key literal
 * built by FormataValor, while insert and update bind model properties to :defeito and :descricao.
 */
using MelveLin.DTO.Models.Fabrica.GM;
using MelveLin.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelveLin.Fabrica.GM.Modulo
{
    public class CausasDefeitosGWMModulo
    {
        /// <summary>
        /// Returns every row ordered by DEFEITO, with columns aliased to the model's lowercase
        /// property names.
        /// </summary>
        public List<CausasDefeitosGWMModel> GetCausasDefeitosGWM()
        {
            string strSQL = GetSelectString()
                + " order by DEFEITO";

            return Conexao.GetInstance().ObterLista<CausasDefeitosGWMModel>(strSQL);
        }

        private static string GetSelectString()
        {
            return @"select 
                         DEFEITO as defeito,
                            DESCRICAO as descricao
                    from GMC_GWM_DEFEITO";
        }

        /// <summary>
        /// Turns a value into an SQL string literal by doubling embedded single quotes, so O'B
        /// becomes 'O''B', and null becomes an empty literal ''.
        /// </summary>
        private static string FormataValor(string valor)
        {
            return "'" + (valor ?? string.Empty).Replace("'", "''") + "'";
        }

        public void PostCausasDefeitos(CausasDefeitosGWMModel model)
        {
            string strSQL = @"insert into GMC_GWM_DEFEITO 
                                ( DEFEITO , DESCRICAO )
                                values
                                (:defeito, :descricao)";

            Conexao.GetInstance().Execute(strSQL, model);
        }

        /// <summary>
        /// Returns true when Obter yields a row for this exact code and false when it yields null.
        /// </summary>
        public bool VerificaBanco(string defeito)
        {
            string strSQL = GetSelectString()
                                   +
                                " WHERE DEFEITO = " + FormataValor(defeito);

            return Conexao.GetInstance().Obter<CausasDefeitosGWMModel>(strSQL) != null;

        }

        /// <summary>
        /// The SET clause can change DEFEITO itself, so the row is found by the old code passed
        /// separately rather than by the model's value.
        /// </summary>
        public void UpdateCausasDefeitosGWM(CausasDefeitosGWMModel model, string defeito)
        {
            string strSQL = @"update GMC_GWM_DEFEITO set
                                    DEFEITO = :defeito,
                                    DESCRICAO = :descricao
                                where
                                    DEFEITO = " + FormataValor(defeito);

            Conexao.GetInstance().Execute(strSQL,model);
        }

        public void DeleteCausasDefeitos(string defeito)
        {
            string strSQLDelete = @"delete from GMC_GWM_DEFEITO 
                                      where
                                       DEFEITO = " + FormataValor(defeito);

            Conexao.GetInstance().ManipulasiData(strSQLDelete);
        }
    }
}
