/*
 * Maintains the debit-reason table GMC_GWM_MOTIVO_DEBITO, which has no company column and no
 * modification date, and addresses each row by its MOTIVO_DEBITO text. Delete, existence check and
 * update embed that text as a quoted literal with its single quotes doubled, while insert and the
 * SET values take theirs from the model.
 */
using MelveLin.DTO.Models.Fabrica.GM;
using MelveLin.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelveLin.Fabrica.GM.Modulo
{
    public class MotivosDebitoModuloGWM
    {
        public List<MotivosDebitoModelGWM> GetMotivosDebitoModulo()
        {
            // Returns every reason, sorted by code.
            var sql = GetSelectString() + " order by MOTIVO_DEBITO";

            return Conexao.GetInstance().ObterLista<MotivosDebitoModelGWM>(sql);
        }

        private static string GetSelectString()
        {
            return @"select 
                        MOTIVO_DEBITO as motivoDebito,
                        DESCRICAO as descricao from GMC_GWM_MOTIVO_DEBITO";
        }

        public void PostMotivosDebito(MotivosDebitoModelGWM model)
        {
            string sql = @"insert into GMC_GWM_MOTIVO_DEBITO 
                                    (MOTIVO_DEBITO, DESCRICAO)
                                values (:motivoDebito, :descricao)";

            Conexao.GetInstance().Execute(sql, model);
        }

        public void DeleteMotivosDebito(string motivoDebito)
        {
            var sql = @"delete from GMC_GWM_MOTIVO_DEBITO 
                                where
                                    MOTIVO_DEBITO = '" + motivoDebito?.Replace("'", "''") + "'";

            Conexao.GetInstance().ManipulasiData(sql);
        }

        public bool VerificaBanco(string motivoDebito)
        {
            string sql = GetSelectString() + " WHERE MOTIVO_DEBITO = '" + motivoDebito?.Replace("'", "''") + "'";

            // Returns true when Obter finds a row with this code.
            return Conexao.GetInstance().Obter<MotivosDebitoModelGWM>(sql) != null;
        }

        public void UpdateMotivosDebito(MotivosDebitoModelGWM model, string motivoDebito)
        {
            // WHERE uses the previous code passed in and SET takes model.motivoDebito, so the code
            // itself can be renamed together with its description.
            string sql = @"update GMC_GWM_MOTIVO_DEBITO set
                                 MOTIVO_DEBITO = :motivoDebito,
                                 DESCRICAO = :descricao
                                    where
                                MOTIVO_DEBITO = '" + motivoDebito?.Replace("'", "''") + "'";

            Conexao.GetInstance().Execute(sql, model);
        }
    }
}
