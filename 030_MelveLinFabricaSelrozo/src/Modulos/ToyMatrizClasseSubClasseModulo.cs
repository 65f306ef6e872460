/*
 * Stores, edits, deletes and lists demand-and-frequency ranges, one row per class per company and
 * dealer. It also uses those ranges to find the class for a given demand and frequency, and to
 * report overlapping ranges. Each method builds SQL text and hands it to the shared Conexao
 * instance, so the methods share no state and may be called in any order.
 * GetToyMatrizClasseSubClasse and GetConflitoMatriz alias their columns to the same lower-camel
 * names, and the conflict check reads its rows by those aliases.
 */
using MelveLin.Utils;
using MelveLin.Utils.Geral;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace MelveLin.Fabrica.Selrozo.Modulos
{
    public class ToyMatrizClasseSubClasseModulo
    {
        /// <summary>
        /// Writes one row using named placeholders. The text returned by MapeiaPropriedadesParaSQL,
        /// given the statement and the model, is what actually gets executed.
        /// </summary>
        public void PostToyMatrizClasseSubClasse(DTO.Models.Fabrica.Selrozo.ToyMatrizClasseSubClasseModel matrizClasseSubClasse)
        {
            string SQL_POST = @"insert into TOY_MATRIZ_CLASSE_SUBCLASSE 
                            (EMPRESA, REVENDA, CLASSE_SUBCLASSE, DEMANDA_INICIAL, DEMANDA_FINAL, FREQUENCIA_INICIAL, FREQUENCIA_FINAL) values
                            (:empresa, :revenda, :classeSubClasse, :demandaInicial, :demandaFinal, :frequenciaInicial, :frequenciaFinal)";

            SQL_POST = Conexao.GetInstance().MapeiaPropriedadesParaSQL<DTO.Models.Fabrica.Selrozo.ToyMatrizClasseSubClasseModel>(SQL_POST, matrizClasseSubClasse);
            Conexao.GetInstance().ManipulasiData(SQL_POST);
        }

        /// <summary>
        /// The WHERE clause matches on classeSubClasseAntigo instead of the model's value, so the
        /// class name itself can be changed. For example, renaming A1 to A2 passes the model with
        /// A2 and "A1" as the old name. Single quotes in the old name are doubled, and a null old
        /// name becomes an empty quoted literal.
        /// </summary>
        public void PutToyMatrizClasseSubClasse(DTO.Models.Fabrica.Selrozo.ToyMatrizClasseSubClasseModel matrizClasseSubClasse, string classeSubClasseAntigo)
        {
            string SQL_PUT = @"update TOY_MATRIZ_CLASSE_SUBCLASSE set CLASSE_SUBCLASSE = :classeSubClasse,
                                                                   DEMANDA_INICIAL = :demandaInicial,
                                                                   DEMANDA_FINAL = :demandaFinal,
                                                                   FREQUENCIA_INICIAL = :frequenciaInicial,
                                                                   FREQUENCIA_FINAL = :frequenciaFinal
                             where EMPRESA = :empresa and REVENDA = :revenda and CLASSE_SUBCLASSE = '" + classeSubClasseAntigo?.Replace("'", "''") + "'";

            SQL_PUT = Conexao.GetInstance().MapeiaPropriedadesParaSQL<DTO.Models.Fabrica.Selrozo.ToyMatrizClasseSubClasseModel>(SQL_PUT, matrizClasseSubClasse);
            Conexao.GetInstance().ManipulasiData(SQL_PUT);
        }

        /// <summary>
        /// Passing an empty string leaves out the class filter, so every row of that company and
        /// dealer is deleted. Null is not equal to "", so null still adds the filter, and ?.Replace
        /// turns it into CLASSE_SUBCLASSE = ''.
        /// </summary>
        public void DeleteToyMatrizClasseSubClasse(int empresa, int revenda, string classeSubClasse)
        {
            string classeSubClasseFiltro = "";
            if (classeSubClasse != "")
            {
                classeSubClasseFiltro = "and CLASSE_SUBCLASSE = '" + classeSubClasse?.Replace("'", "''") + "'";
            }

            string SQL_DELETE = $@"delete from TOY_MATRIZ_CLASSE_SUBCLASSE 
                             where EMPRESA = {empresa}
                               and REVENDA = {revenda}
                               {classeSubClasseFiltro}";

            Conexao.GetInstance().ManipulasiData(SQL_DELETE);
        }

        /// <summary>
        /// Returns all ranges of one company and dealer in no set order. The company and dealer
        /// ints go straight into the SQL text.
        /// </summary>
        public List<DTO.Models.Fabrica.Selrozo.ToyMatrizClasseSubClasseModel> GetToyMatrizClasseSubClasse(int empresa, int revenda)
        {
            string SQL_RETORNA_SELROZO = $@"select  EMPRESA as empresa, 
                                    REVENDA as revenda, 
                                    CLASSE_SUBCLASSE as classeSubClasse,
                                    DEMANDA_INICIAL as demandaInicial,
                                    DEMANDA_FINAL as demandaFinal,
                                    FREQUENCIA_INICIAL as frequenciaInicial,
                                    FREQUENCIA_FINAL as frequenciaFinal
                               from TOY_MATRIZ_CLASSE_SUBCLASSE
                              where EMPRESA = {empresa} and REVENDA = {revenda}";

            return Conexao.GetInstance().ObterLista<DTO.Models.Fabrica.Selrozo.ToyMatrizClasseSubClasseModel>(SQL_RETORNA_SELROZO);
        }

        /// <summary>
        /// Reports every pair of classes whose ranges overlap. A row conflicts when another class
        /// has its starting demand inside this row's demand range while the frequency ranges
        /// overlap, or has its ending point inside this row's demand and frequency box.
        /// </summary>
        public List<ConflitoMatriz> GetConflitoMatriz(int empresa, int revenda)
        {
            // A class pair can be added more than once. If A covers demand 0–100 and frequency
            // 1–5, and B covers demand 50–200 and frequency 3–8, then A's pass adds (A, B,
            // Inicial) because 50 lies in 0–100 and the frequencies overlap. B's pass adds (B, A,
            // Final) because A's end point (100, 5) lies inside B's box.
            List<ConflitoMatriz> lstConflito = new List<ConflitoMatriz>();

            string SQL_SELECIONA = $@"select  EMPRESA as empresa, 
                                    REVENDA as revenda, 
                                    CLASSE_SUBCLASSE as classeSubClasse,
                                    DEMANDA_INICIAL as demandaInicial,
                                    DEMANDA_FINAL as demandaFinal,
                                    FREQUENCIA_INICIAL as frequenciaInicial,
                                    FREQUENCIA_FINAL as frequenciaFinal
                               from TOY_MATRIZ_CLASSE_SUBCLASSE
                              where EMPRESA = {empresa} and REVENDA = {revenda}
                              order by CLASSE_SUBCLASSE";

            // The outer rows come back ordered by class, so the conflicts are grouped by analysed
            // class in that order. Two more queries run for each row.
            foreach (System.Data.DataRow rowAnalisado in Conexao.GetInstance().GetData(SQL_SELECIONA).Tables[0].Rows)
            {
                // Decimal values are formatted with NumberToString, and any comma is swapped for a
                // dot so the number is valid SQL. The class filter skips the analysed row itself.
                // Candidate rows whose four bounds are all zero are never reported, but such a row
                // is still analysed as the outer row.
                SQL_SELECIONA = $@"select  CLASSE_SUBCLASSE as classeSubClasse
                           from  TOY_MATRIZ_CLASSE_SUBCLASSE
                          where  EMPRESA             = {empresa}
                            and  REVENDA             = {revenda}
                            and  CLASSE_SUBCLASSE   != '{rowAnalisado["classeSubClasse"].ToString().Replace("'", "''")}'
                            and  DEMANDA_INICIAL    >= {GeralUtils.NumberToString(rowAnalisado["demandaInicial"]).Replace(",", ".")}
                            and  DEMANDA_INICIAL    <= {GeralUtils.NumberToString(rowAnalisado["demandaFinal"]).Replace(",", ".")}
                            and  FREQUENCIA_FINAL   >= {GeralUtils.NumberToString(rowAnalisado["frequenciaInicial"]).Replace(",", ".")}
                            and  FREQUENCIA_INICIAL <= {GeralUtils.NumberToString(rowAnalisado["frequenciaFinal"]).Replace(",", ".")}
                            and (DEMANDA_INICIAL    != 0
                             or  DEMANDA_FINAL      != 0
                             or  FREQUENCIA_INICIAL != 0
                             or  FREQUENCIA_FINAL   != 0)";

                foreach (System.Data.DataRow rowSobreposto in Conexao.GetInstance().GetData(SQL_SELECIONA).Tables[0].Rows)
                {
                    lstConflito.Add(new ConflitoMatriz(rowAnalisado["classeSubClasse"].ToString(), rowSobreposto["classeSubClasse"].ToString(), "Demanda/Frequencia Inicial"));
                }

                // Tests whether another class's end point, its final demand together with its
                // final frequency, falls inside the analysed row's demand and frequency box, with
                // inclusive bounds.
                SQL_SELECIONA = $@"select  CLASSE_SUBCLASSE as classeSubClasse
                           from  TOY_MATRIZ_CLASSE_SUBCLASSE
                          where  EMPRESA             = {empresa}
                            and  REVENDA             = {revenda}
                            and  CLASSE_SUBCLASSE   != '{rowAnalisado["classeSubClasse"].ToString().Replace("'", "''")}'
                            and  DEMANDA_FINAL      >= {GeralUtils.NumberToString(rowAnalisado["demandaInicial"]).Replace(",", ".")}
                            and  DEMANDA_FINAL      <= {GeralUtils.NumberToString(rowAnalisado["demandaFinal"]).Replace(",", ".")}
                            and  FREQUENCIA_FINAL   >= {GeralUtils.NumberToString(rowAnalisado["frequenciaInicial"]).Replace(",", ".")}
                            and  FREQUENCIA_FINAL   <= {GeralUtils.NumberToString(rowAnalisado["frequenciaFinal"]).Replace(",", ".")}
                            and (DEMANDA_INICIAL    != 0
                             or  DEMANDA_FINAL      != 0
                             or  FREQUENCIA_INICIAL != 0
                             or  FREQUENCIA_FINAL   != 0)";

                foreach (System.Data.DataRow rowSobreposto in Conexao.GetInstance().GetData(SQL_SELECIONA).Tables[0].Rows)
                {
                    lstConflito.Add(new ConflitoMatriz(rowAnalisado["classeSubClasse"].ToString(), rowSobreposto["classeSubClasse"].ToString(), "Demanda/Frequencia Final"));
                }
            }
            
            // Callers always get at least one entry. With no overlap, a single placeholder with
            // empty class names and "Nenhum conflito." is returned.
            if(lstConflito.Count == 0)
            {
                lstConflito.Add(new ConflitoMatriz("", "", "Nenhum conflito."));
            }

            return lstConflito;
        }

        /// <summary>
        /// All four bounds are inclusive, so demand 100 matches a range ending at 100. The query
        /// has no ORDER BY, so when several ranges match, the database decides which first row is
        /// used. Returns "" when nothing matches.
        /// </summary>
        public string RetornaClasseSubClasseMatriz(int empresa, int revenda, double qtdeDemanda, int qtdeFrequencia)
        {
            string classeSubClasse = "";
            // If NumberToString gives "12,5", the replace yields 12.5, which can be placed in the
            // SQL as a numeric literal.
            string qtdeDemandaString = GeralUtils.NumberToString(qtdeDemanda).Replace(",", ".");

            string SQL_RETORNA_CLASSESUBCLASSE = $@"select CLASSE_SUBCLASSE as classeSubClasse
                              from TOY_MATRIZ_CLASSE_SUBCLASSE
                             where EMPRESA = {empresa}
                               and REVENDA = {revenda}
                               and DEMANDA_INICIAL <= {qtdeDemandaString.Trim()}
                               and DEMANDA_FINAL >= {qtdeDemandaString.Trim()}
                               and FREQUENCIA_INICIAL <= {qtdeFrequencia}
                               and FREQUENCIA_FINAL >= {qtdeFrequencia}";

            System.Data.DataSet dtCLSSC = Conexao.GetInstance().GetData(SQL_RETORNA_CLASSESUBCLASSE);

            if (dtCLSSC.Tables[0].Rows.Count > 0)
            {
                classeSubClasse = dtCLSSC.Tables[0].Rows[0]["classeSubClasse"].ToString();
            }

            return classeSubClasse;
        }

        /// <summary>
        /// Existence check for one class key: true when Obter returns a non-null model for the
        /// query.
        /// </summary>
        public bool VerificaBanco(int empresa, int revenda, string classeSubClasse)
        {
            string SQL_SELECIONA = $@"select  EMPRESA as empresa, 
                                    REVENDA as revenda, 
                                    CLASSE_SUBCLASSE as classeSubClasse,
                                    DEMANDA_INICIAL as demandaInicial,
                                    DEMANDA_FINAL as demandaFinal,
                                    FREQUENCIA_INICIAL as frequenciaInicial,
                                    FREQUENCIA_FINAL as frequenciaFinal
                               from TOY_MATRIZ_CLASSE_SUBCLASSE
                              where EMPRESA = {empresa} and REVENDA = {revenda} and CLASSE_SUBCLASSE = '{classeSubClasse?.Replace("'", "''")}'";

            return Conexao.GetInstance().Obter<DTO.Models.Fabrica.Selrozo.ToyMatrizClasseSubClasseModel>(SQL_SELECIONA) != null;
        }

        /// <summary>
        /// One reported overlap. classeSubClasseAnalisado is the row being tested and
        /// classeSubClasseSobrepondo is the other class found. informacao names which test matched,
        /// or carries the no-conflict text with both names empty.
        /// </summary>
        public class ConflitoMatriz
        {
            public ConflitoMatriz(string classeSubClasseAnalisado, string classeSubClasseSobrepondo, string informacao)
            {
                this.classeSubClasseAnalisado = classeSubClasseAnalisado;
                this.classeSubClasseSobrepondo = classeSubClasseSobrepondo;
                this.informacao = informacao;
            }

            public string classeSubClasseAnalisado { get; set; }
            public string classeSubClasseSobrepondo { get; set; }
            public string informacao { get; set; }
        }
    }
}
