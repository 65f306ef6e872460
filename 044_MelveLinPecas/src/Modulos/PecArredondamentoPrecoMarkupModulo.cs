/*
 * Lists, inserts, updates, deletes and checks rows of PEC_ARREDONDA_MARKUP for one company, each
 * fetching the connection from Conexao.GetInstance() when it runs. The list and the existence
 * check share the SELECT from GetSelectString. The filter values empresa and codArredondaMarkup
 * are formatted into the SQL text, while inserted and updated values are bound by name from the
 * model.
 */
using System.Collections.Generic;
using MelveLin.DTO.Models.Pecas;
using MelveLin.Utils;

namespace MelveLin.Pecas.Modulos
{
    //Model está como PecArredondamentoPrecoMarkupModel classe PecArredondamentoPrecoMarkupModel
    //Tabela PEC_ARREDONDA_MARKUP
    public class PecArredondamentoPrecoMarkupModulo
    {
        public List<PecArredondamentoPrecoMarkupModel> GetArredondamentoPrecoMarkup(int empresa)
        {
            // For empresa 3 this yields the shared SELECT followed by "where EMPRESA = 3 order by
            // COD_ARREDONDA_MARKUP", so the codes come back in ascending order.
            string sql = $"{GetSelectString()} where EMPRESA = {empresa} order by COD_ARREDONDA_MARKUP";
            return Conexao.GetInstance().ObterLista<PecArredondamentoPrecoMarkupModel>(sql);
        }

        private static string GetSelectString()
        {
            // The aliases give the result columns lower camel-case names, the same names the
            // insert and update placeholders use.
            return @"select 
                        EMPRESA as empresa,
                        COD_ARREDONDA_MARKUP as codArredondaMarkup,
                        VALOR1 as valor1,
                        VALOR2 as valor2,
                        ARREDONDA_PARA as arredondaPara
                    from PEC_ARREDONDA_MARKUP";
        }

        public void PostPecArredondamentoPrecoMarkup(PecArredondamentoPrecoMarkupModel model)
        {
            string sql = @"insert into PEC_ARREDONDA_MARKUP 
                                    (EMPRESA, 
                                    COD_ARREDONDA_MARKUP, 
                                    VALOR1, 
                                    VALOR2, 
                                    ARREDONDA_PARA)
                                values
                                    (:empresa, :codArredondaMarkup, :valor1, :valor2, :arredondaPara)";
            Conexao.GetInstance().Execute(sql, model);
        }

        public void PutPecArredondamentoPrecoMarkup(PecArredondamentoPrecoMarkupModel model, int empresa, decimal codArredondaMarkup)
        {
            // SET takes codArredondaMarkup from the model but WHERE uses the method argument, so
            // the argument names the existing row and the model's value can move it to a new code;
            // EMPRESA itself is never changed.
            string sql = $@"update PEC_ARREDONDA_MARKUP set
                                    COD_ARREDONDA_MARKUP = :codArredondaMarkup,
                                    VALOR1 = :valor1,
                                    VALOR2 = :valor2,
                                    ARREDONDA_PARA = :arredondaPara
                                where
                                    EMPRESA = {empresa} and
                                    COD_ARREDONDA_MARKUP = {codArredondaMarkup}";
            Conexao.GetInstance().Execute(sql, model);
        }

        public void DeletePecArredondamentoPrecoMarkup(int empresa, decimal codArredondaMarkup)
        {
            string sql = $@"delete from PEC_ARREDONDA_MARKUP 
                                where
                                    EMPRESA = {empresa} and
                                    COD_ARREDONDA_MARKUP = {codArredondaMarkup}";
            // No parameter object is passed because both filter values are already in the SQL
            // text.
            Conexao.GetInstance().ManipulasiData(sql);
        }

        public bool VerificaBanco(int empresa, decimal codArredondaMarkup)
        {
            string sql = $@"{GetSelectString()} WHERE EMPRESA = {empresa} and COD_ARREDONDA_MARKUP = {codArredondaMarkup}";
            // Returns true when a matching row comes back and false when Obter returns null.
            return Conexao.GetInstance().Obter<PecArredondamentoPrecoMarkupModel>(sql) != null;
        }
    }
}
