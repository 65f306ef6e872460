/*
 * Reads and writes the PEC_MODELO_CONSUMO rows of one company, each holding a model code,
 * description, type and twelve monthly values MES01 to MES12. Listing, the existence check,
 * insert, update and delete run through Conexao.GetInstance(), with company and model codes
 * written into the SQL text as integers. Insert and update also pass the model object, whose
 * property names match the colon placeholders. ObtemModeloConsumoItem and SelecionarModeloConsumo
 * instead use the DbContext held by BaseModulo, with parameters bound from anonymous objects.
 */
using MelveLin.DTO.Models.Pecas;
using MelveLin.Infra.Modulos;
using MelveLin.Utils;
using System.Collections.Generic;

namespace MelveLin.Pecas.Modulos
{
    public class PecModeloConsumoModulo : BaseModulo
    {
        /// <summary>
        /// Chains to the DbContext constructor with null; the methods here that go through
        /// Conexao.GetInstance() do not read DbContext.
        /// </summary>
        public PecModeloConsumoModulo()
            : this (null)
        { }
        public PecModeloConsumoModulo(Infra.Interfaces.IMelveLinDbContext dbContext)
            : base(dbContext)
        { }

        /// <summary>
        /// Returns the company's consumption models ordered by model code; empresa is an int
        /// written straight into the text, so empresa 3 yields " WHERE EMPRESA = 3 order by
        /// EMPRESA,MODELO".
        /// </summary>
        public List<PecManutencaoModelosConsumoModel> GetPecManutencaoModelosConsumo(int empresa)
        {
            string sql;
            sql = GetSelectString();
            sql += $" WHERE EMPRESA = {empresa} order by EMPRESA,MODELO";

            return Conexao.GetInstance().ObterLista<PecManutencaoModelosConsumoModel>(sql);
        }

        /// <summary>
        /// Column list with no WHERE clause, ending at the table name so callers can append their
        /// own filter; the lower camel case aliases match the model's property names.
        /// </summary>
        static string GetSelectString()
        {
            return @"select
                        EMPRESA as empresa,
                        MODELO as modelo,
                        DES_MODELO as desModelo,
                        TIPO_MODELO as tipoModelo,
                        MES01 as mes01,
                        MES02 as mes02,
                        MES03  as mes03,
                        MES04 as mes04,
                        MES05 as mes05,
                        MES06 as mes06,
                        MES07 as mes07,
                        MES08 as mes08,
                        MES09 as mes09,
                        MES10 as mes10,
                        MES11 as mes11,
                        MES12 as mes12
                    from PEC_MODELO_CONSUMO";
        }

        /// <summary>
        /// Inserts one row; all sixteen values come from model, whose properties must stay named
        /// after the placeholders (empresa, modelo, desModelo, tipoModelo, mes01 to mes12).
        /// </summary>
        public void PostPecManutencaoModelosConsumo(PecManutencaoModelosConsumoModel model)
        {
            string sql = @"insert into PEC_MODELO_CONSUMO 
                                    ( EMPRESA , 
                                       MODELO , 
                                   DES_MODELO , 
                                  TIPO_MODELO , 
                                        MES01 , 
                                        MES02 ,     
                                        MES03 , 
                                        MES04 , 
                                        MES05 , 
                                        MES06 , 
                                        MES07 , 
                                        MES08 , 
                                        MES09 , 
                                        MES10 , 
                                        MES11 , 
                                        MES12 )
                                values
                                        (:empresa, :modelo, :desModelo, :tipoModelo, 
                                         :mes01, :mes02, :mes03, :mes04, :mes05, :mes06, 
                                         :mes07, :mes08, :mes09, :mes10, :mes11, :mes12)";

            Conexao.GetInstance().Execute<PecManutencaoModelosConsumoModel>(sql, model);
        }

        /// <summary>
        /// The row is found by the empresa and modelo arguments, while MODELO is set from
        /// model.modelo, so a differing value changes the key: with modelo 5 and model.modelo 7,
        /// row 5 becomes row 7. EMPRESA is not in the SET list and is left unchanged.
        /// </summary>
        public void PutManutencaoModelosConsumo(PecManutencaoModelosConsumoModel model, int empresa, int modelo)
        {
            string sql;

            sql = $@"update PEC_MODELO_CONSUMO set
                                    MODELO = :modelo,
                                    DES_MODELO = :desModelo,
                                    TIPO_MODELO = :tipoModelo,
                                    MES01 = :mes01,
                                    MES02 = :mes02,
                                    MES03 = :mes03,
                                    MES04 = :mes04,
                                    MES05 = :mes05,
                                    MES06 = :mes06,
                                    MES07 = :mes07,
                                    MES08 = :mes08,
                                    MES09 = :mes09,
                                    MES10 = :mes10,
                                    MES11 = :mes11,
                                    MES12 = :mes12
                                where
                                    EMPRESA = {empresa} and
                                    MODELO = {modelo}";


            Conexao.GetInstance().Execute<PecManutencaoModelosConsumoModel>(sql, model);
        }

        /// <summary>
        /// Both keys are ints already written into the text, so ManipulasiData receives only the
        /// SQL string and no parameter object.
        /// </summary>
        public void DeletePecManutencaoModelosConsumo(int empresa, int modelo)
        {
            string sql;

            sql = $@"delete from PEC_MODELO_CONSUMO 
                                where
                                    EMPRESA = {empresa} and
                                     MODELO = {modelo}";

            Conexao.GetInstance().ManipulasiData(sql);
        }

        /// <summary>
        /// True when the select filtered on company and model returns a non-null row, false when
        /// Obter yields null.
        /// </summary>
        public bool VerificaBanco(int empresa, int modelo)
        {
            var sql = $"{GetSelectString()} WHERE EMPRESA = {empresa} and MODELO = {modelo}";
            return Conexao.GetInstance().Obter<PecManutencaoModelosConsumoModel>(sql) != null;
        }

        /// <summary>
        /// Finds the consumption model for one stock item: the item's MARCA and GRUPO pick its
        /// PEC_GRUPO row, and that row's MODELO_CONSUMO points at the PEC_MODELO_CONSUMO row.
        /// :empresa and :itemEstoque are bound from the anonymous object rather than written into
        /// the text.
        /// </summary>
        public PecManutencaoModelosConsumoModel ObtemModeloConsumoItem(int empresa, int itemEstoque)
        {
            var sql = @" SELECT PMC.EMPRESA as Empresa,
                                    PMC.MODELO as modelo,
                                    PMC.DES_MODELO as desModelo,
                                    PMC.TIPO_MODELO as tipoModelo,
                                    PMC.MES01 as mes01,
                                    PMC.MES02 as mes02,
                                    PMC.MES03  as mes03,
                                    PMC.MES04 as mes04,
                                    PMC.MES05 as mes05,
                                    PMC.MES06 as mes06,
                                    PMC.MES07 as mes07,
                                    PMC.MES08 as mes08,
                                    PMC.MES09 as mes09,
                                    PMC.MES10 as mes10,
                                    PMC.MES11 as mes11,
                                    PMC.MES12 as mes12
                             FROM PEC_MODELO_CONSUMO PMC
                             INNER JOIN PEC_GRUPO PG ON (PG.EMPRESA = PMC.EMPRESA
                                                     AND PG.MODELO_CONSUMO = PMC.MODELO)
                             INNER JOIN PEC_ITEM_ESTOQUE PIE ON (PIE.EMPRESA = PG.EMPRESA
                                                             AND PIE.MARCA = PG.MARCA
                                                             AND PIE.GRUPO = PG.GRUPO)
                             WHERE PMC.EMPRESA = :empresa
                               AND PIE.ITEM_ESTOQUE = :itemEstoque ";

            return DbContext.Obter<PecManutencaoModelosConsumoModel>(sql, new { empresa, itemEstoque });
        }
    

        /// <summary>
        /// Code and description of one company's consumption models, for the model choice of the
        /// part groups.
        /// </summary>
        public List<PecModeloConsumoModel> SelecionarModeloConsumo(int empresa)
        {
            var sql = @"select MODELO as modelo,
                               DES_MODELO as desModelo
                          from PEC_MODELO_CONSUMO
                         where EMPRESA = :empresa
                         order by MODELO ";
            return DbContext.ObterLista<PecModeloConsumoModel>(sql, new { empresa });
        }
    }
}
