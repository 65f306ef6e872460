/*
 * Reads and maintains the competitor companies registered per empresa and revenda in
 * CAC_EMPRESA_CONCORRENTE. Reads, the existence check and delete build SQL by filling the {0}, {1}
 * and {2} slots of the constant templates with String.Format. Insert and update bind the model's
 * fields by name through Conexao. VerificaBanco lets a caller check whether a key already exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelveLin.DTO.Models.CRM;
using MelveLin.Utils;

namespace MelveLin.CRM.Modulo
{
    public class CacEmpresaConcorrenteModulo
    {

        public const String TABELA = "CAC_EMPRESA_CONCORRENTE";

        public const String SQL_GET_EMPRESACONCORRENTE = @"  select EMPRESA Empresa,
                                                                    REVENDA Revenda, 
                                                                    ID_CONCORRENTE IdConcorrente, 
                                                                    DES_CONCORRENTE DesConcorrente
                                                               from CAC_EMPRESA_CONCORRENTE";

        /// <summary>
        /// Format template in which {0} is the empresa and {1} the revenda, so (1, 2) gives "where
        /// EMPRESA = 1 and REVENDA = 2".
        /// </summary>
        public const String SQL_WHERE_EMPRESACONCORRENTE = @"  select EMPRESA Empresa,
                                                                    REVENDA Revenda, 
                                                                    ID_CONCORRENTE IdConcorrente, 
                                                                    DES_CONCORRENTE DesConcorrente
                                                               from CAC_EMPRESA_CONCORRENTE where EMPRESA = {0}
                                                                 and REVENDA = {1}";

        public const String SQL_WHERE_VERIFICABANCO = @"  select EMPRESA Empresa,
                                                                    REVENDA Revenda, 
                                                                    ID_CONCORRENTE IdConcorrente, 
                                                                    DES_CONCORRENTE DesConcorrente
                                                               from CAC_EMPRESA_CONCORRENTE where EMPRESA = {0}
                                                and REVENDA = {1}
                                                and ID_CONCORRENTE = {2}";

        /// <summary>
        /// Key filter appended to the update and delete statements; (1, 2, 3) gives "where EMPRESA
        /// = 1 and REVENDA = 2 and ID_CONCORRENTE = 3".
        /// </summary>
        public const String SQL_WHERE_PK = @" where EMPRESA = {0}
                                                and REVENDA = {1}
                                                and ID_CONCORRENTE = {2}";


        public List<CacEmpresaConcorrenteModel> GetCacEmpresaConcorrente(int Empresa, int Revenda)
        {
            return Conexao.GetInstance().ObterLista<CacEmpresaConcorrenteModel>(String.Format(SQL_WHERE_EMPRESACONCORRENTE, Empresa, Revenda), false);
        }

        /// <summary>
        /// Returns true when a row exists for the full key, judged by Obter returning non-null.
        /// </summary>
        public Boolean VerificaBanco(int Empresa, int Revenda, int IdConcorrente)
        {
            return Conexao.GetInstance().Obter<CacEmpresaConcorrenteModel>(String.Format(SQL_WHERE_VERIFICABANCO, Empresa, Revenda, IdConcorrente), true) != null;
        }

        /// <summary>
        /// Inserts one competitor with all four columns taken from the model's properties,
        /// including its key.
        /// </summary>
        public void PostCacEmpresaConcorrente(CacEmpresaConcorrenteModel model)
        {
            //construção do sql insert da tabela CAC_EMPRESA_CONCORRENTE
            String sql = @"insert into CAC_EMPRESA_CONCORRENTE
                                 ( EMPRESA, REVENDA, ID_CONCORRENTE, DES_CONCORRENTE )
                                values
                                 (:Empresa, :Revenda, :IdConcorrente, :DesConcorrente)";
            Conexao.GetInstance().Execute<CacEmpresaConcorrenteModel>(sql, model);
        }

        /// <summary>
        /// Only DES_CONCORRENTE is taken from the model. The row is chosen by the method's key
        /// parameters, not by the model's key fields, so those parameters decide which competitor
        /// gets the new description.
        /// </summary>
        public void PutCacEmpresaConcorrente(CacEmpresaConcorrenteModel model, int Empresa, int Revenda, int IdConcorrente)
        {
            //construção do sql update da tabela CAC_EMPRESA_CONCORRENTE
            String sql = @"update CAC_EMPRESA_CONCORRENTE set
                                     DES_CONCORRENTE = :DesConcorrente " + String.Format(SQL_WHERE_PK, Empresa, Revenda, IdConcorrente);
            Conexao.GetInstance().Execute<CacEmpresaConcorrenteModel>(sql, model);
        }

        /// <summary>
        /// Removes one competitor by full key. The key is formatted into the text, so
        /// ManipulasiData receives only the SQL string and no model.
        /// </summary>
        public void DeleteCacEmpresaConcorrente(int Empresa, int Revenda, int IdConcorrente)
        {
            //construção do sql delete da tabela CAC_EMPRESA_CONCORRENTE
            String sql = @"delete from CAC_EMPRESA_CONCORRENTE " + String.Format(SQL_WHERE_PK, Empresa, Revenda, IdConcorrente);
            Conexao.GetInstance().ManipulasiData(sql);
        }
    }
}
