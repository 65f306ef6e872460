/*
 * Maintains the day-range rows of a commercialization policy in FIN_POLITICA_DIAS, where each row
 * ties a DiasInicio to DiasFim range to a CondicaoPagamento. Unlike the policy module, it takes
 * its connection from Conexao.GetInstance() on each call and writes no change log. Rows are
 * identified by Empresa, Revenda, PoliticaComercializacao and DiasInicio. Reads share the column
 * list from GetSelectString, aliased to FinPoliticaDiasModel properties, and VerificaBanco reports
 * whether a given key exists.
 */
using MelveLin.DTO.Models.Financeiro;
using MelveLin.Utils;
using MelveLin.Utils.CNPComponentes;
using System.Collections.Generic;

namespace MelveLin.Financeiro.Modulo
{
    public class FinPoliticaDiasModulo
    {
        public List<FinPoliticaDiasModel> GetFinPoliticaDias(int Empresa, int Revenda, int PoliticaComercializacao)
        {
            // There is no order by, so the ranges come back in whatever order the database returns
            // them.
            var SQL = GetSelectString() + $" where EMPRESA = {Empresa} and REVENDA = {Revenda} and POLITICA_COMERCIALIZACAO = {PoliticaComercializacao}";

            return Conexao.GetInstance().ObterLista<FinPoliticaDiasModel>(SQL, false);
        }

        private static string GetSelectString()
        {
            return @"select  
                        EMPRESA as Empresa,
                        REVENDA as Revenda,
                        POLITICA_COMERCIALIZACAO as PoliticaComercializacao,
                        DIAS_INICIO as DiasInicio,
                        DIAS_FIM as DiasFim,
                        CONDICAO_PAGAMENTO as CondicaoPagamento
                     from FIN_POLITICA_DIAS ";
        }

        public void PostFinPoliticaDias(FinPoliticaDiasModel model)
        {
            // The placeholders carry the model's property names, and the model itself is passed as
            // the parameter object.
            var SQL = @"insert into FIN_POLITICA_DIAS 
                                    (EMPRESA, 
                                     REVENDA, 
                                     POLITICA_COMERCIALIZACAO, 
                                     DIAS_INICIO, 
                                     DIAS_FIM, 
                                     CONDICAO_PAGAMENTO)
                              values
                                    (:Empresa, 
                                     :Revenda, 
                                     :PoliticaComercializacao, 
                                     :DiasInicio, 
                                     :DiasFim, 
                                     :CondicaoPagamento)";

            var conexaoPadrao = Conexao.GetInstance();
            conexaoPadrao.Execute(SQL, model);
        }

        public void PutFinPoliticaDias(FinPoliticaDiasModel model, int DiasInicio)
        {
            // DiasInicio is part of the key yet is also updated, so the argument holds the stored
            // start day and the model holds the new one. For example, argument 0 with
            // model.DiasInicio 1 moves the range that began at day 0 so that it begins at day 1.
            // The other key columns come from the model and cannot be changed here.
            string SQL = $@"update FIN_POLITICA_DIAS set
                                    DIAS_INICIO = :DiasInicio,
                                    DIAS_FIM = :DiasFim,
                                    CONDICAO_PAGAMENTO = :CondicaoPagamento
                               where
                                    EMPRESA = :Empresa and
                                    REVENDA = :Revenda and
                                    POLITICA_COMERCIALIZACAO = :PoliticaComercializacao and
                                    DIAS_INICIO = {DiasInicio}";

            var conexaoPadrao = Conexao.GetInstance();
            conexaoPadrao.Execute(SQL, model); ;
        }

        public void DeleteFinPoliticaDias(int Empresa, int Revenda, int PoliticaComercializacao, int DiasInicio)
        {
            string SQL = $@"delete from FIN_POLITICA_DIAS 
                                where
                                    EMPRESA = {Empresa} and
                                    REVENDA = {Revenda} and
                                    POLITICA_COMERCIALIZACAO = {PoliticaComercializacao} and
                                    DIAS_INICIO = {DiasInicio}";

            var conexaoPadrao = Conexao.GetInstance();
            // Unlike the insert and the update, the delete builds its values into the SQL text and
            // runs it through ManipulasiData with no parameter object.
            conexaoPadrao.ManipulasiData(SQL);
        }

        public bool VerificaBanco(int Empresa, int Revenda, int PoliticaComercializacao, int DiasInicio)
        {
            var SQL = GetSelectString() + $@" where 
                                                     EMPRESA = {Empresa} and
                                                     REVENDA = {Revenda} and
                                                     POLITICA_COMERCIALIZACAO = {PoliticaComercializacao} and
                                                     DIAS_INICIO = {DiasInicio}";

            var conexaoPadrao = Conexao.GetInstance();
            // The whole row is read, and existence is judged by a non-null result rather than by a
            // select 1 scalar.
            var rec = conexaoPadrao.Obter<FinPoliticaDiasModel>(SQL, false);
            if (rec != null)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
