/*
 * Reads and maintains the TOY_CLASSE_INATIVIDADE rows for each empresa/revenda pair; each row maps
 * a class letter and an S/N TEM_FREQUENCIA flag to an inclusive INATIVIDADE_DE..INATIVIDADE_ATE
 * range. Listing runs CargaInicial first, which uses VerificaBanco to look for class 'A'; when 'A'
 * is missing, it replaces all of the pair's rows with ten defaults, so a read can rewrite the
 * table. Post and Put bind the model to :name placeholders through Execute, while delete, the
 * existence check and the two Retorna queries build literal SQL for ManipulasiData, Obter or
 * GetData. RetornaClasseInatividade finds the class whose range holds a count, and
 * RetornaMenorInatividadeAte returns the smallest upper bound.
 */
using MelveLin.DTO.Models.Fabrica.Selrozo;
using MelveLin.Utils;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;

namespace MelveLin.Fabrica.Selrozo.Modulos
{
    /// <summary>
    /// The class has no fields, so instances hold nothing between calls; every method fetches the
    /// connection from Conexao.GetInstance() at the moment it runs.
    /// </summary>
    public class ToyClasseInatividadeModulo
    {
        /// <summary>
        /// Seeding runs before the select, so the first read for a new pair returns the ten default
        /// rows instead of an empty list. The aliases rename the columns to the same lower-camel
        /// names that the insert placeholders use.
        /// </summary>
        public List<ToyClasseInatividadeModel> GetToyClasseInatividade(int empresa, int revenda)
        {
            CargaInicial(empresa, revenda);
            string sqlTextObter = $@"select  EMPRESA as empresa, 
                                    REVENDA as revenda, 
                                    CLASSE as classe,
                                    TEM_FREQUENCIA as temFrequencia,
                                    INATIVIDADE_DE as inatividadeDe,
                                    INATIVIDADE_ATE as inatividadeAte
                               from TOY_CLASSE_INATIVIDADE
                              where EMPRESA = {empresa} and REVENDA = {revenda}"; ;
            return Conexao.GetInstance().ObterLista<ToyClasseInatividadeModel>(sqlTextObter);
        }

        /// <summary>
        /// Each :name placeholder is filled from the model passed to Execute. No existence check is
        /// made first, so whether a duplicate class for the same pair is rejected depends on the
        /// table itself.
        /// </summary>
        public void PostToyClasseInatividade(ToyClasseInatividadeModel classeInatividade)
        {
            string sqlTextObter = @"insert into TOY_CLASSE_INATIVIDADE 
                            (EMPRESA, REVENDA, CLASSE, TEM_FREQUENCIA, INATIVIDADE_DE, INATIVIDADE_ATE) values
                            (:empresa, :revenda, :classe, :temFrequencia, :inatividadeDe, :inatividadeAte)";
            Conexao.GetInstance().Execute(sqlTextObter, classeInatividade);
        }

        /// <summary>
        /// The row is located by the old class value, not by the model's classe, which is what lets
        /// a class be renamed; empresa and revenda in the where clause still come from the model.
        /// Single quotes in the old value are doubled because it is pasted inside a quoted literal
        /// (O'X becomes O''X). Renaming 'A' away means the next listing's CargaInicial finds no 'A'
        /// and reseeds the whole pair.
        /// </summary>
        public void PutToyClasseInatividade(ToyClasseInatividadeModel classeInatividade, string classeInatividadeAntigo)
        {
            string classeAntigoEscapada = classeInatividadeAntigo?.Replace("'", "''");
            string sqlTextObter = @"update TOY_CLASSE_INATIVIDADE set CLASSE = :classe,
                                                              TEM_FREQUENCIA = :temFrequencia,
                                                              INATIVIDADE_DE = :inatividadeDe,
                                                              INATIVIDADE_ATE = :inatividadeAte
                             where EMPRESA = :empresa and REVENDA = :revenda and CLASSE = '" + classeAntigoEscapada + "'";
            Conexao.GetInstance().Execute(sqlTextObter, classeInatividade);
        }

        /// <summary>
        /// Removes one class of the pair; deleting 'A' here likewise makes the next listing wipe
        /// and reseed the pair.
        /// </summary>
        public void DeleteToyClasseInatividade(int empresa, int revenda, string classeInatividade)
        {
            string classeEscapada = classeInatividade?.Replace("'", "''");
            string sqlTextObter = $@"delete from TOY_CLASSE_INATIVIDADE 
                             where EMPRESA = {empresa} and REVENDA = {revenda} and CLASSE = '{classeEscapada}'";
            Conexao.GetInstance().ManipulasiData(sqlTextObter);
        }

        /// <summary>
        /// Returns true when Obter gives back a non-null model for the exact pair and class.
        /// CargaInicial uses this check with class 'A' as its marker.
        /// </summary>
        public bool VerificaBanco(int empresa, int revenda, string classeInatividade)
        {
            string classeEscapada = classeInatividade?.Replace("'", "''");
            string sqlTextObter = $@"select EMPRESA as empresa, 
                                   REVENDA as revenda, 
                                   CLASSE as classe,
                                   TEM_FREQUENCIA as temFrequencia,
                                   INATIVIDADE_DE as inatividadeDe,
                                   INATIVIDADE_ATE as inatividadeAte
                              from TOY_CLASSE_INATIVIDADE
                             where EMPRESA = {empresa} and REVENDA = {revenda} and CLASSE = '{classeEscapada}'";
            var classeSubClasseModel = Conexao.GetInstance().Obter<ToyClasseInatividadeModel>(sqlTextObter);
            return classeSubClasseModel != null ? true : false;
        }

        /// <summary>
        /// Acts only when 'A' is absent. The delete first clears any rows left for the pair, so the
        /// ten inserts don't mix with custom classes, and after the inserts 'A' exists, so later
        /// calls skip this block.
        /// </summary>
        public void CargaInicial(int empresa, int revenda)
        {
            if (!VerificaBanco(empresa, revenda, "A"))
            {
                string sqlTextObter = $@"delete from TOY_CLASSE_INATIVIDADE 
                          where EMPRESA = {empresa} and REVENDA = {revenda}";
                Conexao.GetInstance().ManipulasiData(sqlTextObter);

                // Classes A to E all get flag 'S' and the same range 0..168, so an 'S' lookup
                // matches all five. The lookup query has no order by, so the database decides
                // which of them comes first.
                sqlTextObter = $@"insert into TOY_CLASSE_INATIVIDADE (EMPRESA, REVENDA, CLASSE, TEM_FREQUENCIA, INATIVIDADE_DE, INATIVIDADE_ATE)
                         values ({empresa},{revenda},'A','S',0,168)";
                Conexao.GetInstance().ManipulasiData(sqlTextObter);

                sqlTextObter = $@"insert into TOY_CLASSE_INATIVIDADE (EMPRESA, REVENDA, CLASSE, TEM_FREQUENCIA, INATIVIDADE_DE, INATIVIDADE_ATE)
                         values ({empresa},{revenda},'B','S',0,168)";
                Conexao.GetInstance().ManipulasiData(sqlTextObter);

                sqlTextObter = $@"insert into TOY_CLASSE_INATIVIDADE (EMPRESA, REVENDA, CLASSE, TEM_FREQUENCIA, INATIVIDADE_DE, INATIVIDADE_ATE)
                         values ({empresa},{revenda},'C','S',0,168)";
                Conexao.GetInstance().ManipulasiData(sqlTextObter);

                sqlTextObter = $@"insert into TOY_CLASSE_INATIVIDADE (EMPRESA, REVENDA, CLASSE, TEM_FREQUENCIA, INATIVIDADE_DE, INATIVIDADE_ATE)
                         values ({empresa},{revenda},'D','S',0,168)";
                Conexao.GetInstance().ManipulasiData(sqlTextObter);

                sqlTextObter = $@"insert into TOY_CLASSE_INATIVIDADE (EMPRESA, REVENDA, CLASSE, TEM_FREQUENCIA, INATIVIDADE_DE, INATIVIDADE_ATE)
                         values ({empresa},{revenda},'E','S',0,168)";
                Conexao.GetInstance().ManipulasiData(sqlTextObter);

                // From F on, the flag is 'N' and the ranges follow one another without gaps:
                // 169..336, 337..420, 421..504, 505..588 and finally 589..9999 for J.
                sqlTextObter = $@"insert into TOY_CLASSE_INATIVIDADE (EMPRESA, REVENDA, CLASSE, TEM_FREQUENCIA, INATIVIDADE_DE, INATIVIDADE_ATE)
                         values ({empresa},{revenda},'F','N',169,336)";
                Conexao.GetInstance().ManipulasiData(sqlTextObter);

                sqlTextObter = $@"insert into TOY_CLASSE_INATIVIDADE (EMPRESA, REVENDA, CLASSE, TEM_FREQUENCIA, INATIVIDADE_DE, INATIVIDADE_ATE)
                         values ({empresa},{revenda},'G','N',337,420)";
                Conexao.GetInstance().ManipulasiData(sqlTextObter);

                sqlTextObter = $@"insert into TOY_CLASSE_INATIVIDADE (EMPRESA, REVENDA, CLASSE, TEM_FREQUENCIA, INATIVIDADE_DE, INATIVIDADE_ATE)
                         values ({empresa},{revenda},'H','N',421,504)";
                Conexao.GetInstance().ManipulasiData(sqlTextObter);

                sqlTextObter = $@"insert into TOY_CLASSE_INATIVIDADE (EMPRESA, REVENDA, CLASSE, TEM_FREQUENCIA, INATIVIDADE_DE, INATIVIDADE_ATE)
                         values ({empresa},{revenda},'I','N',505,588)";
                Conexao.GetInstance().ManipulasiData(sqlTextObter);

                sqlTextObter = $@"insert into TOY_CLASSE_INATIVIDADE (EMPRESA, REVENDA, CLASSE, TEM_FREQUENCIA, INATIVIDADE_DE, INATIVIDADE_ATE)
                         values ({empresa},{revenda},'J','N',589,9999)";
                Conexao.GetInstance().ManipulasiData(sqlTextObter);
            }
        }

        /// <summary>
        /// Both range ends are inclusive. For example, with the seeded rows, flag 'N' and diasInat
        /// 400 match G (337..420), while 'S' with 400 matches nothing and leaves the result as "".
        /// A count below 0 or above 9999 also gives "".
        /// </summary>
        public string RetornaClasseInatividade(int empresa, int revenda, string temFrequencia, int diasInat)
        {
            string retorno = "";
            string temFrequenciaEscapada = temFrequencia?.Replace("'", "''");
            string sqlTextObter = $@"select CLASSE as classe
                              from TOY_CLASSE_INATIVIDADE
                             where EMPRESA = {empresa}
                               and REVENDA = {revenda}
                               and TEM_FREQUENCIA = '{temFrequenciaEscapada}'
                               and INATIVIDADE_DE <= {diasInat}
                               and INATIVIDADE_ATE >= {diasInat}";
            DataSet dsconsulta = Conexao.GetInstance().GetData(sqlTextObter);
            // When several ranges overlap for the flag, only the first returned row is used.
            if (dsconsulta.Tables[0].Rows.Count > 0)
            {
                retorno = dsconsulta.Tables[0].Rows[0]["classe"].ToString();
            }
            return retorno;
        }

        /// <summary>
        /// With the seeded rows the result is 168. For a pair with no rows, min yields one row
        /// holding null, whose text is empty, so TryParse fails and sets retorno to 0; the
        /// Rows.Count check covers a result with no rows at all.
        /// </summary>
        public int RetornaMenorInatividadeAte(int empresa, int revenda)
        {
            int retorno = 0;
            string sqlTextObter = $@"select min(INATIVIDADE_ATE) as inatividadeAte
                              from TOY_CLASSE_INATIVIDADE
                             where EMPRESA = {empresa}
                               and REVENDA = {revenda}";
            DataSet dsconsulta = Conexao.GetInstance().GetData(sqlTextObter);
            if (dsconsulta.Tables[0].Rows.Count > 0)
            {
                int.TryParse(dsconsulta.Tables[0].Rows[0]["inatividadeAte"].ToString(), out retorno);
            }
            return retorno;
        }
    }
}
