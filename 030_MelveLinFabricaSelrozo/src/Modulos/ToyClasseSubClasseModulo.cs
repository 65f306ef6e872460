/*
 * Reads and maintains the TOY_CLASSE_SUBCLASSE rows for each empresa/revenda pair; each row is a
 * class-subclass code with an S/N FAZ_SUGESTAO flag, handled in the same way as the inactivity
 * classes. GetToyClasseSubClasse runs CargaInicial first, which asks VerificaBanco whether code
 * 'A1' exists for the pair; if it does not, it deletes the pair's rows and inserts twenty
 * defaults. Post and Put pass the model to Execute to fill :name placeholders, while delete and
 * the existence check build literal SQL for ManipulasiData or Obter, with single quotes in the
 * code doubled.
 */
using MelveLin.DTO.Models.Fabrica.Selrozo;
using MelveLin.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MelveLin.Fabrica.Selrozo.Modulos
{
    /// <summary>
    /// The class has no fields and fetches the connection per call, so calls for different pairs
    /// don't affect each other.
    /// </summary>
    public class ToyClasseSubClasseModulo
    {
        /// <summary>
        /// Because seeding happens before the select, a pair with no rows comes back with the
        /// twenty default codes; a listing can therefore write to the table.
        /// </summary>
        public List<ToyClasseSubClasseModel> GetToyClasseSubClasse(int empresa, int revenda)
        {
            CargaInicial(empresa, revenda);
            string sqlTextObter = $@"select  EMPRESA as empresa, 
                                    REVENDA as revenda, 
                                    CLASSE_SUBCLASSE as classeSubClasse,
                                    FAZ_SUGESTAO as fazSugestao
                               from TOY_CLASSE_SUBCLASSE
                              where EMPRESA = {empresa} and REVENDA = {revenda}"; ;
            return Conexao.GetInstance().ObterLista<ToyClasseSubClasseModel>(sqlTextObter);
        }

        /// <summary>
        /// The model supplies every placeholder, including empresa and revenda, and a second insert
        /// of an existing code is not checked here.
        /// </summary>
        public void PostToyClasseSubClasse(ToyClasseSubClasseModel classeSubClasse)
        {
            string sqlTextObter = @"insert into TOY_CLASSE_SUBCLASSE 
                            (EMPRESA, REVENDA, CLASSE_SUBCLASSE, FAZ_SUGESTAO) values
                            (:empresa, :revenda, :classeSubClasse, :fazSugestao)";
            Conexao.GetInstance().Execute(sqlTextObter, classeSubClasse);
        }

        /// <summary>
        /// The where clause matches on the old code, so this both edits FAZ_SUGESTAO and renames
        /// the code. Renaming or changing away 'A1' makes the next listing find no marker and
        /// replace the pair's rows with the defaults.
        /// </summary>
        public void PutToyClasseSubClasse(ToyClasseSubClasseModel classeSubClasse, string classeSubClasseAntigo)
        {
            string classeAntigoEscapada = classeSubClasseAntigo?.Replace("'", "''");
            string sqlTextObter = @"update TOY_CLASSE_SUBCLASSE set CLASSE_SUBCLASSE = :classeSubClasse,
                                                            FAZ_SUGESTAO = :fazSugestao
                             where EMPRESA = :empresa and REVENDA = :revenda and CLASSE_SUBCLASSE = '" + classeAntigoEscapada + "'";
            Conexao.GetInstance().Execute(sqlTextObter, classeSubClasse);
        }

        /// <summary>
        /// Deletes one code for the pair; if that code is 'A1', the next GetToyClasseSubClasse
        /// wipes and reseeds the pair.
        /// </summary>
        public void DeleteToyClasseSubClasse(int empresa, int revenda, string classeSubClasse)
        {
            string classeEscapada = classeSubClasse?.Replace("'", "''");
            string sqlTextObter = $@"delete from TOY_CLASSE_SUBCLASSE 
                             where EMPRESA = {empresa} and REVENDA = {revenda} and CLASSE_SUBCLASSE = '{classeEscapada}'";
            Conexao.GetInstance().ManipulasiData(sqlTextObter);
        }

        /// <summary>
        /// A non-null result from Obter means the exact pair and code exist. CargaInicial calls it
        /// with 'A1'.
        /// </summary>
        public bool VerificaBanco(int empresa, int revenda, string classeSubClasse)
        {
            string classeEscapada = classeSubClasse?.Replace("'", "''");
            string sqlTextObter = $@"select EMPRESA as empresa, 
                                   REVENDA as revenda, 
                                   CLASSE_SUBCLASSE as classeSubClasse,
                                   FAZ_SUGESTAO as fazSugestao
                              from TOY_CLASSE_SUBCLASSE
                             where EMPRESA = {empresa} and REVENDA = {revenda} and CLASSE_SUBCLASSE = '{classeEscapada}'";
            var classeSubClasseModel = Conexao.GetInstance().Obter<ToyClasseSubClasseModel>(sqlTextObter);
            return classeSubClasseModel != null ? true : false;
        }

        /// <summary>
        /// Runs its body only when 'A1' is missing. The delete removes whatever the pair still has,
        /// so the defaults replace custom codes instead of sitting beside them, and once 'A1' is
        /// inserted later calls skip the block.
        /// </summary>
        public void CargaInicial(int empresa, int revenda)
        {
            if (!VerificaBanco(empresa, revenda, "A1"))
            {
                string sqlTextObter = $@"delete from TOY_CLASSE_SUBCLASSE 
                          where EMPRESA = {empresa} and REVENDA = {revenda}";
                Conexao.GetInstance().ManipulasiData(sqlTextObter);

                // The A group has five codes, A1 to A5, all with flag 'S'; inserting A1 first is
                // what makes the marker present again.
                sqlTextObter = $@"insert into TOY_CLASSE_SUBCLASSE (EMPRESA,REVENDA,CLASSE_SUBCLASSE,FAZ_SUGESTAO)
                         values({empresa},{revenda},'A1','S')";
                Conexao.GetInstance().ManipulasiData(sqlTextObter);

                sqlTextObter = $@"insert into TOY_CLASSE_SUBCLASSE (EMPRESA,REVENDA,CLASSE_SUBCLASSE,FAZ_SUGESTAO)
                         values({empresa},{revenda},'A2','S')";
                Conexao.GetInstance().ManipulasiData(sqlTextObter);

                sqlTextObter = $@"insert into TOY_CLASSE_SUBCLASSE (EMPRESA,REVENDA,CLASSE_SUBCLASSE,FAZ_SUGESTAO)
                         values({empresa},{revenda},'A3','S')";
                Conexao.GetInstance().ManipulasiData(sqlTextObter);

                sqlTextObter = $@"insert into TOY_CLASSE_SUBCLASSE (EMPRESA,REVENDA,CLASSE_SUBCLASSE,FAZ_SUGESTAO)
                         values({empresa},{revenda},'A4','S')";
                Conexao.GetInstance().ManipulasiData(sqlTextObter);

                sqlTextObter = $@"insert into TOY_CLASSE_SUBCLASSE (EMPRESA,REVENDA,CLASSE_SUBCLASSE,FAZ_SUGESTAO)
                         values({empresa},{revenda},'A5','S')";
                Conexao.GetInstance().ManipulasiData(sqlTextObter);

                // The B group has four codes, B1 to B4, all with flag 'S'.
                sqlTextObter = $@"insert into TOY_CLASSE_SUBCLASSE (EMPRESA,REVENDA,CLASSE_SUBCLASSE,FAZ_SUGESTAO)
                         values({empresa},{revenda},'B1','S')";
                Conexao.GetInstance().ManipulasiData(sqlTextObter);

                sqlTextObter = $@"insert into TOY_CLASSE_SUBCLASSE (EMPRESA,REVENDA,CLASSE_SUBCLASSE,FAZ_SUGESTAO)
                         values({empresa},{revenda},'B2','S')";
                Conexao.GetInstance().ManipulasiData(sqlTextObter);

                sqlTextObter = $@"insert into TOY_CLASSE_SUBCLASSE (EMPRESA,REVENDA,CLASSE_SUBCLASSE,FAZ_SUGESTAO)
                         values({empresa},{revenda},'B3','S')";
                Conexao.GetInstance().ManipulasiData(sqlTextObter);

                sqlTextObter = $@"insert into TOY_CLASSE_SUBCLASSE (EMPRESA,REVENDA,CLASSE_SUBCLASSE,FAZ_SUGESTAO)
                         values({empresa},{revenda},'B4','S')";
                Conexao.GetInstance().ManipulasiData(sqlTextObter);

                // The C group has three codes, C1 to C3, again with flag 'S'.
                sqlTextObter = $@"insert into TOY_CLASSE_SUBCLASSE (EMPRESA,REVENDA,CLASSE_SUBCLASSE,FAZ_SUGESTAO)
                         values({empresa},{revenda},'C1','S')";
                Conexao.GetInstance().ManipulasiData(sqlTextObter);

                sqlTextObter = $@"insert into TOY_CLASSE_SUBCLASSE (EMPRESA,REVENDA,CLASSE_SUBCLASSE,FAZ_SUGESTAO)
                         values({empresa},{revenda},'C2','S')";
                Conexao.GetInstance().ManipulasiData(sqlTextObter);

                sqlTextObter = $@"insert into TOY_CLASSE_SUBCLASSE (EMPRESA,REVENDA,CLASSE_SUBCLASSE,FAZ_SUGESTAO)
                         values({empresa},{revenda},'C3','S')";
                Conexao.GetInstance().ManipulasiData(sqlTextObter);

                // The D group has two codes, D1 and D2, with flag 'S'.
                sqlTextObter = $@"insert into TOY_CLASSE_SUBCLASSE (EMPRESA,REVENDA,CLASSE_SUBCLASSE,FAZ_SUGESTAO)
                         values({empresa},{revenda},'D1','S')";
                Conexao.GetInstance().ManipulasiData(sqlTextObter);

                sqlTextObter = $@"insert into TOY_CLASSE_SUBCLASSE (EMPRESA,REVENDA,CLASSE_SUBCLASSE,FAZ_SUGESTAO)
                         values({empresa},{revenda},'D2','S')";
                Conexao.GetInstance().ManipulasiData(sqlTextObter);

                // E has a single code, E1, the last of the fifteen 'S' rows.
                sqlTextObter = $@"insert into TOY_CLASSE_SUBCLASSE (EMPRESA,REVENDA,CLASSE_SUBCLASSE,FAZ_SUGESTAO)
                         values({empresa},{revenda},'E1','S')";
                Conexao.GetInstance().ManipulasiData(sqlTextObter);

                // From F to J each letter has only the code ending in 0, and the flag turns to
                // 'N'. That makes five 'N' rows, for twenty rows in total.
                sqlTextObter = $@"insert into TOY_CLASSE_SUBCLASSE (EMPRESA,REVENDA,CLASSE_SUBCLASSE,FAZ_SUGESTAO)
                         values({empresa},{revenda},'F0','N')";
                Conexao.GetInstance().ManipulasiData(sqlTextObter);

                sqlTextObter = $@"insert into TOY_CLASSE_SUBCLASSE (EMPRESA,REVENDA,CLASSE_SUBCLASSE,FAZ_SUGESTAO)
                         values({empresa},{revenda},'G0','N')";
                Conexao.GetInstance().ManipulasiData(sqlTextObter);

                sqlTextObter = $@"insert into TOY_CLASSE_SUBCLASSE (EMPRESA,REVENDA,CLASSE_SUBCLASSE,FAZ_SUGESTAO)
                         values({empresa},{revenda},'H0','N')";
                Conexao.GetInstance().ManipulasiData(sqlTextObter);

                sqlTextObter = $@"insert into TOY_CLASSE_SUBCLASSE (EMPRESA,REVENDA,CLASSE_SUBCLASSE,FAZ_SUGESTAO)
                         values({empresa},{revenda},'I0','N')";
                Conexao.GetInstance().ManipulasiData(sqlTextObter);

                // J0 is the last default. There is no later check that all twenty inserts ran;
                // only 'A1' is tested.
                sqlTextObter = $@"insert into TOY_CLASSE_SUBCLASSE (EMPRESA,REVENDA,CLASSE_SUBCLASSE,FAZ_SUGESTAO)
                         values({empresa},{revenda},'J0','N')";
                Conexao.GetInstance().ManipulasiData(sqlTextObter);
            }
        }
    }
}
