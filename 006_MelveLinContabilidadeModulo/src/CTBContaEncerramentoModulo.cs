/*
 * Reads and writes rows of CTB_CONTA_ENCERRAMENTO, each pairing an EMPRESA and REVENDA with one
 * CONTA. Every call goes through the shared Conexao instance. Reads reuse the column list from
 * GetSelectString, whose aliases match the model's property names. Insert and update pass the
 * model so :Empresa, :Revenda and :Conta bind from its properties, while delete and the existence
 * check place the integers directly into the SQL text.
 */
using MelveLin.DTO.Models.Contabilidade;
using MelveLin.Utils;
using System.Collections.Generic;

namespace MelveLin.Contabilidade.Modulo
{
    public class CTBContaEncerramentoModulo
    {

        public List<CTBContaEncerramentoModel> GetCTBContaEncerramento(int Empresa, int Revenda)
        {
            // The appended Where works because the select string ends at the table name with no
            // filter of its own.
            var listaCargos = GetSelectString() + $" Where EMPRESA = {Empresa} and REVENDA = {Revenda}";
            return Conexao.GetInstance().ObterLista<CTBContaEncerramentoModel>(listaCargos);
        }

        private static string GetSelectString()
        {
            return @"Select 
                        EMPRESA as Empresa,
                        REVENDA as Revenda,
                        CONTA as Conta
                    from CTB_CONTA_ENCERRAMENTO";
        }

        public void PostCTBContaEncerramento(CTBContaEncerramentoModel model)
        {
            var query = @"insert into CTB_CONTA_ENCERRAMENTO 
                                    (EMPRESA, REVENDA, CONTA)
                                values
                                    (:Empresa, :Revenda, :Conta)";
            Conexao.GetInstance().Execute(query, model);
        }

        /// <summary>
        /// Only CONTA changes, and the row is matched by EMPRESA and REVENDA alone, so every row
        /// for that pair gets the new account and an absent pair changes nothing.
        /// </summary>
        public void PutCTBContaEncerramento(CTBContaEncerramentoModel model)
        {
            var query = @"update CTB_CONTA_ENCERRAMENTO set
                                        CONTA = :Conta
                                where
                                    EMPRESA = :Empresa and
                                    REVENDA = :Revenda ";
            Conexao.GetInstance().Execute(query, model);
        }

        public void DeleteCTBContaEncerramento(int Empresa, int Revenda)
        {
            var query = @$"delete from CTB_CONTA_ENCERRAMENTO 
                                where
                                    EMPRESA = {Empresa} and
                                    REVENDA = {Revenda}";
            Conexao.GetInstance().ManipulasiData(query);
        }

        /// <summary>
        /// Returns true only when Obter yields a non-null model for the pair.
        /// </summary>
        public bool VerificaBanco(int Empresa, int Revenda)
        {
            var query = GetSelectString() + $" where EMPRESA = {Empresa} and Revenda = {Revenda}";
            var result = Conexao.GetInstance().Obter<CTBContaEncerramentoModel>(query);
            return result != null;
        }
    }
}
